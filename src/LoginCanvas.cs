/*
 * When the login canvas is enabled while already connected to Photon, it switches to the title
 * canvas, enables the play button, hides the connecting text and frees the cursor.
 */
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

public class LoginCanvas : MonoBehaviour
{
    private LaunchManagerRoom LMR;
    public GameObject playButton;
    public GameObject textConnecting;
    private void Start()
    {
        LMR = GameObject.Find("Chester").GetComponent<LaunchManagerRoom>();
    }

    private void OnEnable()
    {
        // OnEnable runs before Start, so on the first enable the lookup has to be done here.
        if (LMR == null)
        {
            LMR = GameObject.Find("Chester").GetComponent<LaunchManagerRoom>();
        }
        if (PhotonNetwork.IsConnected)
        {
            Debug.Log("Pannel activate from LonginCanvas's Callback");
            LMR.ActivatePanel("TitleCanvas");
            playButton.GetComponent<Button>().interactable = true;
            textConnecting.SetActive(false);
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }
    }
}
