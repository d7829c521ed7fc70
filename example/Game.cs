using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Registers the two scenes and the prefabs, then loads the Menu as the engine does at start.
/// </summary>
public static class Game
{
    public static void Start()
    {
        Random.InitState(1);
        Engine.RegisterScene("Menu", MenuScene.Build);
        Engine.RegisterScene("Multiplayer", MultiplayerScene.Build);
        MenuScene.BuildPrefabs();
        MultiplayerScene.BuildPrefabs();
        SceneManager.LoadScene("Menu");
        Engine.RunFrame();
    }
}
