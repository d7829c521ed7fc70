/*
 * Drives the camera each frame from the local networked player's state. Update finds the player
 * object named after the local Photon nickname and its "camPos" child. It then picks a pose by
 * ControllerNetworkPlayer state: follow the head with mouse pitch, lock to a cannon anchor, or
 * allow a limited side look as well. The PlayerPrefs sensitivity scales rotationSpeed at Start,
 * and ChangeMouseSensitivity later swaps that factor.
 */
using UnityEngine;
using Photon.Pun;

public class ControllerCamera : MonoBehaviour {

    private PhotonView pv;
    /// <summary>
    /// Degrees per second for one unit of raw mouse axis, before the sensitivity factor is applied.
    /// </summary>
    [SerializeField] private float rotationSpeed = 180;

    [SerializeField] private float hautMax = 45;
    [SerializeField] private float basMax = -45;

    private float timer = 0;

    private float timeNoSet = 1;

    /// <summary>
    /// Accumulated pitch, kept across frames so each head-following state resumes the last vertical
    /// look.
    /// </summary>
    private float rotationTeteY = 0;
    /// <summary>
    /// Accumulated side-look offset, changed only in the Repair, Reload and Helm states.
    /// </summary>
    private float rotationTeteX = 0;

    private Singleton singleton;

    public GameObject playerGood;
    private Transform positonCameraPlayer;

    public GameObject positionCameraCanon;

    private void Start() {
        pv = GetComponent<PhotonView>();

        singleton = Singleton.GetInstance();

        // With a sensitivity of 2, the default speed becomes 360.
        rotationSpeed *= PlayerPrefs.GetFloat("mouseSensitivity", 1);
    }

    private void Update()
    {
        // The lookup is retried every frame until an object with the nickname exists.
        if (playerGood == null)
        {
            playerGood = GameObject.Find(PhotonNetwork.LocalPlayer.NickName);

            if (playerGood != null)
            {
                positonCameraPlayer = playerGood.transform.Find("camPos");
            }
        }

        // The body acts only for the list entry equal to the local player.
        for (int i = 0; i < PhotonNetwork.PlayerList.Length; i++)
        {
            if (PhotonNetwork.LocalPlayer == PhotonNetwork.PlayerList[i])
            {
                if (playerGood != null)
                {
                    if (playerGood.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Pause)
                    {
                        // Pause follows the player but reapplies the stored pitch without reading
                        // the mouse.
                        this.transform.position = positonCameraPlayer.position;
                        this.transform.rotation = playerGood.transform.rotation;

                        this.transform.localEulerAngles = new Vector3(rotationTeteY, this.transform.localEulerAngles.y, 0);
                    }

                    if (playerGood.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Free)
                    {
                        this.transform.position = positonCameraPlayer.position;
                        this.transform.rotation = playerGood.transform.rotation;

                        // Mouse Y 0.1 at speed 180 and deltaTime 0.02 lowers the pitch by 0.36
                        // degrees, tilting the view upward.
                        rotationTeteY -= Input.GetAxisRaw("Mouse Y") * rotationSpeed * Time.deltaTime;
                        rotationTeteY = Mathf.Clamp(rotationTeteY, basMax, hautMax);

                        this.transform.localEulerAngles = new Vector3(rotationTeteY, this.transform.localEulerAngles.y, 0);
                    }
                    else if (playerGood.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Canon && positionCameraCanon != null)
                    {
                        // The anchor's world position, raised by 0.2, is written to localPosition.
                        this.transform.localPosition = new Vector3(positionCameraCanon.transform.position.x, positionCameraCanon.transform.position.y + 0.2f, positionCameraCanon.transform.position.z);
                        this.transform.rotation = positionCameraCanon.transform.rotation;
                    }
                    else if (playerGood.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Repair ||
                        playerGood.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Reload ||
                        playerGood.GetComponent<ControllerNetworkPlayer>().state == ControllerNetworkPlayer.PlayerState.Helm)
                    {
                        this.transform.position = positonCameraPlayer.position;
                        this.transform.rotation = playerGood.transform.rotation;

                        rotationTeteY -= Input.GetAxisRaw("Mouse Y") * rotationSpeed * Time.deltaTime;
                        rotationTeteY = Mathf.Clamp(rotationTeteY, basMax, hautMax);

                        rotationTeteX += Input.GetAxisRaw("Mouse X") * rotationSpeed * Time.deltaTime;
                        // With the default bounds, the side look is clamped to -25 through 65
                        // degrees.
                        rotationTeteX = Mathf.Clamp(rotationTeteX, basMax + 20, hautMax + 20);

                        // The offset is added to the yaw just copied from the player, so the side
                        // look is relative to the body.
                        this.transform.localEulerAngles = new Vector3(rotationTeteY, this.transform.localEulerAngles.y + rotationTeteX, 0);
                    }
                }
            }
        }

    }

    public void ChangeMouseSensitivity(float newSensitivity)
    {
        // This assumes PlayerPrefs still holds the factor currently in rotationSpeed: 360 divided
        // by 2, then multiplied by a new value of 3, gives 540.
        rotationSpeed /= PlayerPrefs.GetFloat("mouseSensitivity", 1);
        rotationSpeed *= newSensitivity;
    }
}
