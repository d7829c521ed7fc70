/*
 * While the title canvas is shown, the cursor is unlocked every frame, and enabling the canvas
 * leaves any Photon room.
 */
using Photon.Pun;
using UnityEngine;

public class TitleCanvas : MonoBehaviour
{
    void Update()
    {
        if(Cursor.lockState != CursorLockMode.None)
        {
            Cursor.lockState = CursorLockMode.None;
        }
    }
    public void OnEnable()
    {
        if (PhotonNetwork.InRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
    }
}
