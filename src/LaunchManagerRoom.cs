/*
 * Runs the menu scene's Photon lobby: login, creating and browsing rooms, a two-team waiting room
 * and game launch. ActivatePanel shows one of five panels by comparing GameObject names. Photon
 * callbacks keep dictionaries and UI rows matched: cached room info and room rows keyed by room
 * name, and player rows keyed by actor number. A player's team is held both as a PunTeams property
 * and as the parent its row sits under, with red rows under the team 1 parent and blue rows under
 * team 2, and UpdateTeam reconciles the two. On start, the master client turns the team rows into
 * a Room for the Singleton and loads Multiplayer.
 */
using System.Collections.Generic;
using Photon.Pun;
using System;
using Photon.Pun.UtilityScripts;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Photon.Realtime;
using Random = UnityEngine.Random;

public class LaunchManagerRoom : MonoBehaviourPunCallbacks
{
    [Header("Pannels")]
    public GameObject LoginPanel;
    public GameObject TitlePanel;
    public GameObject CreateRoomPanel;
    public GameObject RoomListPanel;
    public GameObject InsideRoomPanel;

    [Header("InputField")]
    public GameObject IfPlayerName;
    public InputField IfRoomName;
    public InputField IfMaxPlayer;

    [Header(" ")]
    public GameObject roomListprefab;
    public GameObject roomListParent;
    public GameObject playerListPrefab;
    public GameObject playerListTeam1Parent;
    public GameObject playerListTeam2Parent;
    public GameObject startGameButton;
    public GameObject playButton;
    public GameObject loginButton;
    public GameObject textConnecting;
    public Text RoomName;

    /// <summary>
    /// Last RoomInfo seen for each room name, so OnRoomListUpdate can tell a new room from a change
    /// to one already listed.
    /// </summary>
    private Dictionary<string, RoomInfo> catchedRoomList;
    /// <summary>
    /// UI row for each room name, added and removed together with the catchedRoomList entry of the
    /// same name.
    /// </summary>
    private Dictionary<string, GameObject> roomListGameobjects;
    private Dictionary<int, GameObject> playerListGameobjects;

    /// <summary>
    /// Counts FixedUpdate calls so the periodic work below runs on every 60th one. At Unity's
    /// default 0.02 s fixed step that is about every 1.2 s.
    /// </summary>
    private int timerFixedUpdate;

    public Room roomToSend;
    public Singleton singleton;
    private SoundManagerFMOD FMOD;


    private void Awake() {

        // With this on, PhotonNetwork.LoadLevel called by the master client also loads that scene
        // on the other clients in the room.
        PhotonNetwork.AutomaticallySyncScene = true;
        catchedRoomList = new Dictionary<string, RoomInfo>();
        roomListGameobjects = new Dictionary<string, GameObject>();
        singleton = Singleton.GetInstance();
        PhotonNetwork.AutomaticallySyncScene = true;

    }

    void Start() {
        FMOD = SoundManagerFMOD.GetInstance();
        playerListGameobjects = new Dictionary<int, GameObject>();

    }

    void FixedUpdate() {

        timerFixedUpdate++;
        if (timerFixedUpdate == 60) {

            

            // Moves player rows whose parent disagrees with the player's team property. This is
            // how team switches made by other players reach this client's lists.
            UpdateTeam();

            // The room list only arrives while in the lobby, so the lobby is rejoined whenever the
            // room list panel is open and the connection is ready.
            if (RoomListPanel.activeSelf && !PhotonNetwork.InLobby && PhotonNetwork.IsConnectedAndReady) {
                PhotonNetwork.JoinLobby();
            }

            // Leaving fires OnLeftLobby, which clears the rows and the cache. Rejoining makes
            // Photon send the room list again through OnRoomListUpdate, so the view is rebuilt
            // each period.
            if (RoomListPanel.activeSelf) {
                PhotonNetwork.LeaveLobby();
                PhotonNetwork.JoinLobby();
            }

            timerFixedUpdate = 0;
        }


        if (LoginPanel.activeSelf) {

            if (IfPlayerName.GetComponent<InputField>().text != "") {

                loginButton.GetComponent<Button>().interactable = true;

            }
            else {

                loginButton.GetComponent<Button>().interactable = false;

            }

        }

    }


    #region LanceParti

    public void ConnectToPhotonServer(string _username) {

        SetPlayerNickName(_username);
        FMOD.PlayUIForward(transform);
        if (!PhotonNetwork.IsConnected) {
            PhotonNetwork.ConnectUsingSettings();
        }


    }

    /// <summary>
    /// When not yet connected, this starts connecting and moves to the title panel.
    /// OnConnectedToMaster later enables the play button and hides the connecting text.
    /// </summary>
    public void SetPlayerNickName(string _userName) {

        PhotonNetwork.LocalPlayer.NickName = _userName;
        if (!PhotonNetwork.IsConnected) {
            PhotonNetwork.ConnectUsingSettings();
            ActivatePanel(TitlePanel.name);
        }

    }

    public void JoinToRandomRoom() {
        FMOD.PlayUIForward(transform);
        PhotonNetwork.JoinRandomRoom();
    }

    /// <summary>
    /// Each panel is active only if its GameObject name equals the argument. A name matching no
    /// panel hides all five.
    /// </summary>
    public void ActivatePanel(string panelToBeActivated) {

        LoginPanel.SetActive(panelToBeActivated.Equals(LoginPanel.name));
        TitlePanel.SetActive(panelToBeActivated.Equals(TitlePanel.name));
        CreateRoomPanel.SetActive(panelToBeActivated.Equals(CreateRoomPanel.name));
        RoomListPanel.SetActive(panelToBeActivated.Equals(RoomListPanel.name));
        InsideRoomPanel.SetActive(panelToBeActivated.Equals(InsideRoomPanel.name));

    }

    #endregion

    #region HOST

    public void OnClickCreateRoom() {
        FMOD.PlayUIForward(transform);
        if (SceneManager.GetActiveScene().name == "Menu") {
            ActivatePanel("CreateRoomPannel");
        }
    }

    public void CreateRoom() {
        string _roomName = IfRoomName.text;
        if (string.IsNullOrEmpty(_roomName)) {
            // Blank names become Room followed by 0 to 999, for example Room42. The integer
            // overload of Range excludes its upper bound.
            _roomName = "Room" + UnityEngine.Random.Range(0, 1000);

        }

        RoomOptions roomOptions = new RoomOptions();
        roomOptions.IsOpen = true;
        roomOptions.IsVisible = true;
        // Max players: blank gives 4, values above 9 are capped at 9 (12 gives 9, 6 stays 6). Text
        // that is not a number makes int.Parse throw before the room is created.
        if (string.IsNullOrEmpty(IfMaxPlayer.text)) {
            roomOptions.MaxPlayers = 4;
        }
        else {
            if (int.Parse(IfMaxPlayer.text) > 9) {
                roomOptions.MaxPlayers = 9;
            }
            else {
                roomOptions.MaxPlayers = (byte)int.Parse(IfMaxPlayer.text);
            }
        }


        FMOD.PlayUIForward(transform);

        PhotonNetwork.CreateRoom(_roomName, roomOptions);

    }


    public void OnShowRoomListButtonClicked() {

        if (!PhotonNetwork.InLobby && PhotonNetwork.IsConnectedAndReady) {
            PhotonNetwork.JoinLobby();
        }
        FMOD.PlayUIForward(transform);
        ActivatePanel(RoomListPanel.name);

    }

    #endregion

    #region Back bouttons 

    public void OnBackButtonClicked() {

        if (PhotonNetwork.InLobby) {
            PhotonNetwork.LeaveLobby();
        }
        FMOD.PlayUIBackward(transform);
        ActivatePanel(RoomListPanel.name);

    }

    public void OnBackFromRoomSelectionClicked() {

        FMOD.PlayUIBackward(transform);
        ActivatePanel(TitlePanel.name);
    }


    public void OnLeaveGameButtonClicked() {
        FMOD.PlayUIBackward(transform);
        PhotonNetwork.LeaveRoom(true);
        // Stale room rows are cleared before rejoining the lobby, which sends a fresh list.
        ClearRoomListView();

        if (!PhotonNetwork.InLobby) {
            PhotonNetwork.JoinLobby();
        }

        ActivatePanel(RoomListPanel.name);

    }

    #endregion

    #region Start/Stop Game

    public void OnStartGameButtonClicked() {
        FMOD.PlayUIForward(transform);
        // Only the master client builds the launch data and loads the level. The scene sync set in
        // Awake takes the other clients along.
        if (PhotonNetwork.IsMasterClient) {

            roomToSend = CreateRoomToSend();

            // Actor numbers are appended to the Singleton's team lists in row order, without
            // clearing the lists first.
            for (int i = 0; i < roomToSend.team1.Count; i++) {
                Singleton.GetInstance().playerInformationsT1.Add(roomToSend.team1[i].playerID);
            }

            for (int i = 0; i < roomToSend.team2.Count; i++) {
                Singleton.GetInstance().playerInformationsT2.Add(roomToSend.team2[i].playerID);
            }

            // OnLaunchGame reads roomToSend, so this call must follow the assignment above.
            singleton.OnLaunchGame();

            PhotonNetwork.LoadLevel("Multiplayer");

        }

        // Runs for whoever presses the button, closing the room to joins and hiding it from lobby
        // lists.
        PhotonNetwork.CurrentRoom.IsOpen = false;
        PhotonNetwork.CurrentRoom.IsVisible = false;


        FMOD.StopSound();

    }

    #endregion

    #region 

    public void OnChangeTeamButtonClicked() {

        foreach (Player p in PhotonNetwork.PlayerList) {

            if (p.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber) {

                

                // Finds the row that OnJoinedRoom named LocalPlayer. GameObject.Find returns null
                // if no such row exists.
                GameObject playerGameob = GameObject.Find("LocalPlayer");

                // A row under the team 1 parent switches to blue and moves to team 2. Any other
                // row switches to red and moves to team 1.
                if (playerGameob.transform.parent.name == playerListTeam1Parent.name) {

                    TeamExtensions.SetTeam(PhotonNetwork.LocalPlayer, PunTeams.Team.blue);
                    playerGameob.transform.SetParent(playerListTeam2Parent.transform);
                    Debug.Log(playerGameob.transform.parent);

                }
                else {

                    TeamExtensions.SetTeam(PhotonNetwork.LocalPlayer, PunTeams.Team.red);
                    playerGameob.transform.SetParent(playerListTeam1Parent.transform);
                    Debug.Log(playerGameob.transform.parent);

                }
            }

        }

        FMOD.PlayUIForward(transform);

    }

    /// <summary>
    /// For each player, a team 1 row whose player is blue moves to team 2, and a team 2 row whose
    /// player is red moves to team 1. Rows of players with neither team stay where they are.
    /// </summary>
    public void UpdateTeam() {

        GameObject team1 = playerListTeam1Parent;
        GameObject team2 = playerListTeam2Parent;

        foreach (Player p in PhotonNetwork.PlayerList) {

            for (int i = 0; i < team1.transform.childCount; i++) {

                if (team1.transform.GetChild(i).GetComponent<PlayerLink>().playerID == p.ActorNumber && TeamExtensions.GetTeam(p) == PunTeams.Team.blue) {

                    team1.transform.GetChild(i).SetParent(team2.transform);

                }
            }

            for (int i = 0; i < team2.transform.childCount; i++) {

                if (team2.transform.GetChild(i).GetComponent<PlayerLink>().playerID == p.ActorNumber && TeamExtensions.GetTeam(p) == PunTeams.Team.red) {

                    team2.transform.GetChild(i).SetParent(team1.transform);

                }

            }
        }


    }

    #endregion

    #region Quit Aplication

    public void AplicationQuitClicked() {
        FMOD.StopSound();
        Application.Quit();
    }

    #endregion

    #region Photon Callbacks

    //Overrrides

    public override void OnConnectedToMaster() {

        Debug.Log("ServerAdress = " + PhotonNetwork.ServerAddress);

        // Play is enabled only once the master server connection is up, since creating or joining
        // rooms needs it.
        playButton.GetComponent<Button>().interactable = true;
        textConnecting.SetActive(false);

    }

    public override void OnConnected() {

    }

    public override void OnJoinRandomFailed(short returnCode, string message) {
        base.OnJoinRandomFailed(returnCode, message);

    }

    /// <summary>
    /// Builds a row for every player already in the room, including the local one, placed by their
    /// current team property: red goes under team 1 and anything else under team 2.
    /// </summary>
    public override void OnJoinedRoom() {
        ActivatePanel(InsideRoomPanel.name);

        // Every player who joins starts on red.
        TeamExtensions.SetTeam(PhotonNetwork.LocalPlayer, PunTeams.Team.red);

        if (PhotonNetwork.LocalPlayer.IsMasterClient) {
            startGameButton.SetActive(true);
        }
        else {
            startGameButton.SetActive(false);
        }

        RoomName.text = "Room :" + PhotonNetwork.CurrentRoom.Name + " => " + PhotonNetwork.CurrentRoom.PlayerCount + "/" + PhotonNetwork.CurrentRoom.MaxPlayers;

        // OnLeftRoom sets the dictionary to null, so a later join recreates it here.
        if (playerListGameobjects == null) {

            playerListGameobjects = new Dictionary<int, GameObject>();
        }

        

        foreach (Player p in PhotonNetwork.PlayerList) {

            GameObject playerListing = Instantiate(playerListPrefab);

            playerListing.GetComponent<PlayerLink>().playerID = p.ActorNumber;
            playerListing.GetComponent<PlayerLink>().playerName = p.NickName;

            if (TeamExtensions.GetTeam(p) == PunTeams.Team.red) {

                playerListing.transform.SetParent(playerListTeam1Parent.transform);

            }
            else {

                playerListing.transform.SetParent(playerListTeam2Parent.transform);

            }



            // SetParent keeps world scale by default, so the row's local scale is reset to 1 after
            // reparenting.
            playerListing.transform.localScale = Vector3.one;
            

            playerListing.transform.Find("PlayerNameText").GetComponent<Text>().text = p.NickName;

            if (p.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber) {
                // This name lets OnChangeTeamButtonClicked find the local row with
                // GameObject.Find.
                playerListing.name = "LocalPlayer";
                playerListing.transform.Find("PlayerIndicator").gameObject.SetActive(true);
            }
            else {
                playerListing.transform.Find("PlayerIndicator").gameObject.SetActive(false);

            }

            playerListGameobjects.Add(p.ActorNumber, playerListing);

        }

    }

    public override void OnLeftRoom() {

        // Destroys every player row and drops the dictionary. OnJoinedRoom creates a new one on
        // the next join.
        foreach (GameObject playerListing in playerListGameobjects.Values) {
            Destroy(playerListing);
        }



        playerListGameobjects.Clear();
        playerListGameobjects = null;

    }


    public override void OnPlayerEnteredRoom(Player newPlayer) {
        RoomName.text = "Room :" + PhotonNetwork.CurrentRoom.Name + " => " + PhotonNetwork.CurrentRoom.PlayerCount + "/" + PhotonNetwork.CurrentRoom.MaxPlayers;
        GameObject playerListing = Instantiate(playerListPrefab);
        // Newcomers are always placed under team 1. If their team property is blue, UpdateTeam
        // moves the row on its next pass.
        playerListing.transform.SetParent(playerListTeam1Parent.transform);
        playerListing.transform.localScale = Vector3.one;

        playerListing.GetComponent<PlayerLink>().playerID = newPlayer.ActorNumber;
        playerListing.GetComponent<PlayerLink>().playerName = newPlayer.NickName;

        playerListing.transform.Find("PlayerNameText").GetComponent<Text>().text = newPlayer.NickName;

        if (newPlayer.ActorNumber == PhotonNetwork.LocalPlayer.ActorNumber) {
            playerListing.transform.Find("PlayerIndicator").gameObject.SetActive(true);
        }
        else {
            playerListing.transform.Find("PlayerIndicator").gameObject.SetActive(false);

        }

        // Dictionary.Add throws if this actor number already has a row.
        playerListGameobjects.Add(newPlayer.ActorNumber, playerListing);





    }

    public override void OnPlayerLeftRoom(Player otherPlayer) {


        // Only updates the waiting room while the Menu scene is active and the client is still in
        // a room.
        if (SceneManager.GetActiveScene().name.Equals("Menu") && PhotonNetwork.InRoom) {

            RoomName.text = "Room :" + PhotonNetwork.CurrentRoom.Name + " => " + PhotonNetwork.CurrentRoom.PlayerCount + "/" + PhotonNetwork.CurrentRoom.MaxPlayers;
            Destroy(playerListGameobjects[otherPlayer.ActorNumber].gameObject);
            playerListGameobjects.Remove(otherPlayer.ActorNumber);

            // Shows the start button whenever the local client is master. This covers the case
            // where the master role passed to it when the previous master left.
            if (PhotonNetwork.LocalPlayer.IsMasterClient) {
                startGameButton.SetActive(true);
            }
        }

    }

    /// <summary>
    /// Photon passes only rooms that changed, so each entry is merged into the cache. Closed,
    /// hidden or removed rooms lose their entry and row, a known room gets its player count
    /// refreshed, and a new room gets a row with a join button.
    /// </summary>
    public override void OnRoomListUpdate(List<RoomInfo> roomList) {

        foreach (RoomInfo room in roomList) {

            if (!room.IsOpen || !room.IsVisible || room.RemovedFromList) {

                if (catchedRoomList.ContainsKey(room.Name)) {

                    catchedRoomList.Remove(room.Name);
                    Destroy(roomListGameobjects[room.Name]);
                    roomListGameobjects.Remove(room.Name);

                }

            }
            else {

                if (catchedRoomList.ContainsKey(room.Name)) {

                    catchedRoomList[room.Name] = room;
                    roomListGameobjects[room.Name].transform.Find("RoomPlayersText").GetComponent<Text>().text = room.PlayerCount + " / " + room.MaxPlayers;

                }
                else {

                    catchedRoomList.Add(room.Name, room);

                    GameObject _roomlist = Instantiate(roomListprefab);
                    _roomlist.transform.SetParent(roomListParent.transform);
                    _roomlist.transform.localScale = Vector3.one;

                    _roomlist.transform.Find("RoomNameText").GetComponent<Text>().text = room.Name;
                    _roomlist.transform.Find("RoomPlayersText").GetComponent<Text>().text = room.PlayerCount + " / " + room.MaxPlayers;

                    // The foreach variable is fresh on each iteration, so each button's lambda
                    // joins its own room's name.
                    _roomlist.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() => OnJoinRoomButtonClicked(room.Name));

                    roomListGameobjects.Add(room.Name, _roomlist);

                }

            }
        }
    }

    /// <summary>
    /// Clears both the rows and the cache, so a later lobby join starts from an empty list.
    /// </summary>
    public override void OnLeftLobby() {
        ClearRoomListView();
        catchedRoomList.Clear();

    }
    #endregion

    #region PrivateMethods


    void OnJoinRoomButtonClicked(string _roomName) {

        if (PhotonNetwork.InLobby) {
            PhotonNetwork.LeaveLobby();
        }

        PhotonNetwork.JoinRoom(_roomName);

    }

    void ClearRoomListView() {

        foreach (GameObject roomListing in roomListGameobjects.Values) {
            Destroy(roomListing);
        }

        roomListGameobjects.Clear();
        catchedRoomList.Clear();

    }

    #endregion


    #region ROOMTOSEND


    /// <summary>
    /// Snapshots the current room name and the PlayerLink components of each team's rows, in child
    /// order. The lists hold the components themselves.
    /// </summary>
    private Room CreateRoomToSend() {

        GameObject team1 = playerListTeam1Parent;
        GameObject team2 = playerListTeam2Parent;

        Room TEMP_Room = new Room();

        TEMP_Room.rName = PhotonNetwork.CurrentRoom.Name;
        for (int i = 0; i < team1.transform.childCount; i++) {

            TEMP_Room.team1.Add(team1.transform.GetChild(i).GetComponent<PlayerLink>());

        }
        for (int i = 0; i < team2.transform.childCount; i++) {

            TEMP_Room.team2.Add(team2.transform.GetChild(i).GetComponent<PlayerLink>());


        }


        return TEMP_Room;

    }

    #endregion


}
