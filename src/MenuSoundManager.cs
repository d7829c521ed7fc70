/*
 * Keeps one persistent menu sound object, which applies the stored volumes (default 1.0) when it
 * is first created; any later copy destroys itself in Awake.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuSoundManager : MonoBehaviour
{
    private static MenuSoundManager instance;
    SoundManagerFMOD FMOD;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
            SceneManager.sceneLoaded += OnSceneLoaded;
            FMOD = SoundManagerFMOD.GetInstance();
            FMOD.SetVolumeMaster(PlayerPrefs.GetFloat("mainVolume", 1.0f));
            FMOD.SetVolumeFX(PlayerPrefs.GetFloat("fxVolume", 1.0f));
            FMOD.SetVolumeSoundTrack(PlayerPrefs.GetFloat("soundtrackVolume", 1.0f));
        }
        else
        {
            Destroy(gameObject);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if(SceneManager.GetSceneByName("Multiplayer").isLoaded)
        {
            // Unsubscribing first stops the static sceneLoaded event from calling back into the
            // destroyed object. This runs once the Multiplayer scene is loaded.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            Destroy(gameObject);
        }
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
}
