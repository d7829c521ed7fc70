/*
 * Saves a slider's value as the mouseSensitivity float in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerPrefWriter : MonoBehaviour
{
    public void SetMouseSensitivity(Slider slider)
    {
        PlayerPrefs.SetFloat("mouseSensitivity", slider.value);
    }
}
