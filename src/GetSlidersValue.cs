/*
 * Binds the options sliders to stored settings. OnEnable loads the three volumes from the sound
 * manager and the mouse sensitivity from PlayerPrefs, defaulting to 1. OnDisable saves all four
 * under the same keys that MenuSoundManager reads, then pushes the saved volumes back to the sound
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class GetSlidersValue : MonoBehaviour
{
    SoundManagerFMOD FMOD;

    [SerializeField]
    Slider MainSetLog, FXSetLog, MusicSetLog;

    [SerializeField] Slider mouseSensitivity;



    private void OnEnable()
    {
        FMOD = SoundManagerFMOD.GetInstance();       
        MainSetLog.value = FMOD.GetVolumeMaster();
        FXSetLog.value = FMOD.GetVolumeFX();
        MusicSetLog.value = FMOD.GetVolumeSoundTrack();
        mouseSensitivity.value = PlayerPrefs.GetFloat("mouseSensitivity", 1f);
    }

    private void OnDisable()
    {
        PlayerPrefs.SetFloat("mainVolume", MainSetLog.value);
        PlayerPrefs.SetFloat("fxVolume", FXSetLog.value);
        PlayerPrefs.SetFloat("soundtrackVolume", MusicSetLog.value);
        FMOD.SetVolumeMaster(PlayerPrefs.GetFloat("mainVolume", 1.0f));
        FMOD.SetVolumeFX(PlayerPrefs.GetFloat("fxVolume", 1.0f));
        FMOD.SetVolumeSoundTrack(PlayerPrefs.GetFloat("soundtrackVolume", 1.0f));
        PlayerPrefs.SetFloat("mouseSensitivity", mouseSensitivity.value);
    }
}
