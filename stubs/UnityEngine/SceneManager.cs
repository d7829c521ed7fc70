// Stand-in for Unity's scene management (UnityEngine.SceneManagement), written for this project:
// scenes are the ones the example registers with Engine.RegisterScene; a load happens at the end
// of the frame.
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
    }

    public struct Scene
    {
        internal Scene(string name, int buildIndex)
        {
            this.name = name;
            this.buildIndex = buildIndex;
        }

        public string name { get; }
        public int buildIndex { get; }
        public bool isLoaded => name != null && name == Engine.ActiveScene.name;
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string sceneName)
        {
            if (Engine.SceneIndex(sceneName) < 0)
            {
                Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            Engine.PendingScene = sceneName;
        }

        public static Scene GetActiveScene() => Engine.ActiveScene;

        /// <summary>
        /// Builds a Scene for any name, loaded or not, unlike Unity, which searches only loaded
        /// scenes and otherwise returns an invalid Scene.
        /// </summary>
        public static Scene GetSceneByName(string name) => new Scene(name, Engine.SceneIndex(name));

        internal static void Loaded(Scene scene)
        {
            try
            {
                sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }
    }
}
