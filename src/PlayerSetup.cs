/*
 * When its object starts, shows the owning network player's nickname on the assigned text label,
 * if one is set.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;

public class PlayerSetup : MonoBehaviourPunCallbacks
{
    [SerializeField]
    GameObject FPSCamera;

    [SerializeField]
    TextMeshProUGUI playerNameText;

    void Start()
    {
         SetPlayerUI();
    }

    public void SetPlayerUI()
    {
        if (playerNameText != null)
        {
            playerNameText.text = photonView.Owner.NickName;
        }
    }
}
