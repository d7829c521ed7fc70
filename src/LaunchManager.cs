/*
 * Drives the launcher. The player enters a nickname and connects to Photon, and the lobby panel
 * appears once the master server is reached. A random-join request falls back to creating a new
 * room when it fails. Joining any room shows a status line and loads the Multiplayer scene.
 */
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.UI;

public class LaunchManager : MonoBehaviourPunCallbacks
{
    public GameObject IFname;
    public GameObject EnterGamePanel;
    public GameObject ConnectionStatusPanel;
    public GameObject LobbyPanel;
    public GameObject createRoom;

    void Awake()
    {
        // With scene sync on, every client in the room follows the master client's LoadLevel.
        PhotonNetwork.AutomaticallySyncScene = true;
    }
    void Start()
    {
        EnterGamePanel.SetActive(true);
        ConnectionStatusPanel.SetActive(false);
        LobbyPanel.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void ConnectToPhotonServer()
    {
        PhotonNetwork.NickName = IFname.GetComponent<InputField>().text;

        // When already connected, nothing happens apart from the nickname change above.
        if (!PhotonNetwork.IsConnected)
        {
            PhotonNetwork.ConnectUsingSettings();
            ConnectionStatusPanel.SetActive(true);
            EnterGamePanel.SetActive(false);
        }
    }
    public void JoinToRandomRomm()
    {
        PhotonNetwork.JoinRandomRoom();

    }
    public override void OnConnectedToMaster()
    {
        Debug.Log(PhotonNetwork.NickName + "Connected to photon server ");
        LobbyPanel.SetActive(true);
        ConnectionStatusPanel.SetActive(false);
    }
    public override void OnConnected()
    {
        Debug.Log("Connected to THIS internet ");
    }
    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        base.OnJoinRandomFailed(returnCode, message);
        Debug.Log(message);
        // A failed random join, for example when no open room exists, creates a fresh room
        // instead, which this client then joins.
        CreateAndJoinRoom();
    }
    public override void OnJoinedRoom()
    {
        createRoom.SetActive(true);
        createRoom.GetComponent<Text>().text = PhotonNetwork.NickName + " joined to " + PhotonNetwork.CurrentRoom.Name ;
        Debug.Log(PhotonNetwork.NickName + " joined to " + PhotonNetwork.CurrentRoom);
        PhotonNetwork.LoadLevel("Multiplayer");
    }
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {

        Debug.Log(newPlayer.NickName + "joined to " + PhotonNetwork.CurrentRoom.Name + PhotonNetwork.CurrentRoom.PlayerCount);
    }
    void CreateAndJoinRoom()
    {
        // Random.Range with int arguments excludes the upper bound, so names run from Room0 to
        // Room9999, for example Room4821.
        string randomRoomName = "Room" + Random.Range(0, 10000);
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.IsOpen = true;
        roomOptions.IsVisible = true;
        roomOptions.MaxPlayers = 20;
        PhotonNetwork.CreateRoom(randomRoomName, roomOptions);

    }
}
