/*
 * Reopens either the logging canvas or the title canvas, depending on a write-only flag that
 * starts true and is set from outside.
 */
using UnityEngine;

public class SettingMenu : MonoBehaviour
{
    public bool IsLoggingSettings
    {
        set
        {
            this.isLoggingSettings = value;
        }
    }
    private bool isLoggingSettings = true;
    [SerializeField] private GameObject loggingCanvas;
    [SerializeField] private GameObject titleCanvas;

    public void EnableTargetCanvas()
    {
        if(isLoggingSettings)
        {
            loggingCanvas.SetActive(true);
            return;
        }
        titleCanvas.SetActive(true);
    }
}
