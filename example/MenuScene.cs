using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// The "Menu" scene (build index 0): login, title, room creation, room list, inside a room, settings,
/// language and goblin skin, as the lobby scripts expect to find them. Art is left blank.
/// </summary>
public static class MenuScene
{
    static GameObject roomItem;
    static GameObject playerItem;

    /// <summary>The list items the lobby clones: a room of the room list and a player of a team.</summary>
    public static void BuildPrefabs()
    {
        roomItem = Engine.MakePrefab(() =>
        {
            GameObject item = Make.Object("RoomItem");
            Make.Text("RoomNameText", item, "");
            Make.Text("RoomPlayersText", item, "");
            Make.Text("Label", Make.Button("Button", item, null).gameObject, "Join");
            return item;
        });
        playerItem = Engine.MakePrefab(() =>
        {
            GameObject item = Make.Object("PlayerItem");
            item.AddComponent<PlayerLink>();
            Make.Text("PlayerNameText", item, "");
            Make.Object("PlayerIndicator", item, false).AddComponent<Image>();
            return item;
        });
    }

    public static void Build()
    {
        // Skins: the Customisation choices, and the Singleton's list the match applies (ApplyMaterial).
        Material[] skins = new Material[3];
        for (int i = 0; i < skins.Length; i++)
        {
            skins[i] = new Material(Shader.Find("Standard"));
            skins[i].name = "Skin" + i;
        }

        // Created before Chester, whose Awake asks for the instance.
        Singleton singleton = Make.Object("Singleton").AddComponent<Singleton>();
        singleton.gobMats = new List<Material>(skins);
        Make.Object("MenuSoundManager").AddComponent<MenuSoundManager>();
        Make.Object("EventSystem").AddComponent<EventSystem>();
        LaunchManagerRoom lobby = Make.Object("Chester").AddComponent<LaunchManagerRoom>();

        GameObject canvas = Make.Object("Canvas");
        MenuLocalisation localisation = canvas.AddComponent<MenuLocalisation>();
        Make.Set(localisation, "menus", new List<GameObject> { canvas });

        // Login
        GameObject login = Make.Object("LoginPanel", canvas);
        Label(login, "Title", "Les Navires Volants", "The Flying Ships", "Grok Bato Vol");
        InputField userName = Make.InputField("UserName", login);
        InputField password = Make.InputField("Password", login);
        userName.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnDown = password };
        password.navigation = new Navigation { mode = Navigation.Mode.Explicit, selectOnUp = userName };
        PlayfabLoginRegister register = login.AddComponent<PlayfabLoginRegister>();
        Make.Set(register, "username", userName);
        Make.Set(register, "password", password);
        Button loginButton = Make.Button("Login", login, register.OnClickLogin);
        loginButton.interactable = false;
        Label(loginButton.gameObject, "Label", "Connexion", "Login", "Entrak");
        ChangeInputField tab = login.AddComponent<ChangeInputField>();
        Make.Set(tab, "username", userName);
        Make.Set(tab, "password", password);
        Make.Set(tab, "bValidate", loginButton);
        CheatMenu cheat = login.AddComponent<CheatMenu>();
        Make.Set(cheat, "username", userName);
        Make.Set(cheat, "password", password);
        Make.Set(cheat, "loginCanvas", login);
        Button quitFromLogin = Make.Button("QuitFromLogin", login, null);
        quitFromLogin.onClick.AddListener(quitFromLogin.gameObject.AddComponent<Quit>().Kill);
        Label(quitFromLogin.gameObject, "Label", "Quitter", "Quit", "Partir");
        Button settingsFromLogin = Make.Button("SettingsFromLogin", login, null);
        Label(settingsFromLogin.gameObject, "Label", "Options", "Settings", "Reglaj");

        // Title
        GameObject title = Make.Object("TitleCanvas", canvas, false);
        title.AddComponent<TitleCanvas>();
        Label(title, "Title", "Les Navires Volants", "The Flying Ships", "Grok Bato Vol");
        Button play = Make.Button("Play", title, lobby.OnShowRoomListButtonClicked);
        play.interactable = false;
        Label(play.gameObject, "Label", "Jouer", "Play", "Zog");
        GameObject connecting = Make.Text("ConnectingText", title, "Connecting...").gameObject;
        Button settingsFromTitle = Make.Button("SettingsFromTitle", title, null);
        Label(settingsFromTitle.gameObject, "Label", "Options", "Settings", "Reglaj");
        Label(Make.Button("Quit", title, lobby.AplicationQuitClicked).gameObject, "Label", "Quitter", "Quit", "Partir");

        // The goblin preview: three skins and a slider that turns it.
        GameObject goblin = Make.Object("GoblinPreview");
        goblin.AddComponent<SkinnedMeshRenderer>().material = skins[0];
        Customisation customisation = goblin.AddComponent<Customisation>();
        Make.Set(customisation, "matPeau", skins);
        Make.Set(customisation, "gob", goblin);
        Rotator rotator = goblin.AddComponent<Rotator>();
        Make.Set(rotator, "toRotate", goblin);
        for (int i = 0; i < skins.Length; i++)
        {
            int skin = i;
            Make.Text("Label", Make.Button("Skin" + i, title, () => customisation.ChangeCustomPeau(skin)).gameObject, "Skin " + (i + 1));
        }
        Slider rotate = Make.Slider("RotateSlider", title, 0, 360, 0);
        rotate.onValueChanged.AddListener(v => rotator.UpdateRotation(rotate));

        // Create a room
        GameObject create = Make.Object("CreateRoomPannel", canvas, false);
        InputField roomName = Make.InputField("RoomNameField", create);
        InputField maxPlayers = Make.InputField("MaxPlayersField", create);
        maxPlayers.gameObject.AddComponent<SizeIFValidation>();
        Label(Make.Button("CreateRoomConfirm", create, lobby.CreateRoom).gameObject, "Label", "Creer", "Create", "Fabrik");
        Label(Make.Button("BackToRoomList", create, lobby.OnBackButtonClicked).gameObject, "Label", "Retour", "Back", "Arriere");

        // Room list
        GameObject roomList = Make.Object("RoomListPanel", canvas, false);
        GameObject rooms = Make.Object("RoomList", roomList);
        Label(Make.Button("CreateRoomButton", roomList, lobby.OnClickCreateRoom).gameObject, "Label", "Creer une salle", "Create room", "Fabrik kaverne");
        Label(Make.Button("RandomRoom", roomList, lobby.JoinToRandomRoom).gameObject, "Label", "Au hasard", "Random", "Pif");
        Label(Make.Button("BackToTitle", roomList, lobby.OnBackFromRoomSelectionClicked).gameObject, "Label", "Retour", "Back", "Arriere");

        // Inside a room: the two team lists hold only player items (UpdateTeam reads each child's PlayerLink).
        GameObject inside = Make.Object("InsideRoomPanel", canvas, false);
        Text roomTitle = Make.Text("RoomTitle", inside, "");
        Make.Text("Team1Label", inside, "Team 1");
        GameObject team1 = Make.Object("Team1", inside);
        Make.Text("Team2Label", inside, "Team 2");
        GameObject team2 = Make.Object("Team2", inside);
        Button start = Make.Button("StartGame", inside, lobby.OnStartGameButtonClicked, false);
        Label(start.gameObject, "Label", "Lancer", "Start", "Go go");
        Label(Make.Button("ChangeTeam", inside, lobby.OnChangeTeamButtonClicked).gameObject, "Label", "Changer d'equipe", "Change team", "Otr klan");
        Label(Make.Button("LeaveRoom", inside, lobby.OnLeaveGameButtonClicked).gameObject, "Label", "Quitter la salle", "Leave", "Sortir");

        // Settings: opened from the login and the title panels, back to the one it came from.
        GameObject settings = Make.Object("SettingsCanvas", canvas, false);
        GetSlidersValue sliders = settings.AddComponent<GetSlidersValue>();
        SettingMenu settingMenu = settings.AddComponent<SettingMenu>();
        Make.Set(settingMenu, "loggingCanvas", login);
        Make.Set(settingMenu, "titleCanvas", title);
        PlayerPrefWriter writer = settings.AddComponent<PlayerPrefWriter>();
        Make.Set(sliders, "MainSetLog", Make.Slider("MainVolume", settings, 0, 1, 1));
        Make.Set(sliders, "FXSetLog", Make.Slider("FxVolume", settings, 0, 1, 1));
        Make.Set(sliders, "MusicSetLog", Make.Slider("MusicVolume", settings, 0, 1, 1));
        Slider sensitivity = Make.Slider("MouseSensitivity", settings, 0.1f, 5, 1);
        sensitivity.onValueChanged.AddListener(v => writer.SetMouseSensitivity(sensitivity));
        Make.Set(sliders, "mouseSensitivity", sensitivity);
        Make.Text("Label", Make.Button("French", settings, () => localisation.SetCurrentLanguage("fr")).gameObject, "Francais");
        Make.Text("Label", Make.Button("English", settings, () => localisation.SetCurrentLanguage("en")).gameObject, "English");
        Make.Text("Label", Make.Button("Goblin", settings, () => localisation.SetCurrentLanguage("gob")).gameObject, "Gobelin");
        Label(Make.Button("SettingsBack", settings, () =>
        {
            settings.SetActive(false);
            settingMenu.EnableTargetCanvas();
        }).gameObject, "Label", "Retour", "Back", "Arriere");
        settingsFromLogin.onClick.AddListener(() => OpenSettings(settingMenu, true, login, settings));
        settingsFromTitle.onClick.AddListener(() => OpenSettings(settingMenu, false, title, settings));

        LoginCanvas loginCanvas = login.AddComponent<LoginCanvas>();
        loginCanvas.playButton = play.gameObject;
        loginCanvas.textConnecting = connecting;

        lobby.LoginPanel = login;
        lobby.TitlePanel = title;
        lobby.CreateRoomPanel = create;
        lobby.RoomListPanel = roomList;
        lobby.InsideRoomPanel = inside;
        lobby.IfPlayerName = userName.gameObject;
        lobby.IfRoomName = roomName;
        lobby.IfMaxPlayer = maxPlayers;
        lobby.roomListprefab = roomItem;
        lobby.roomListParent = rooms;
        lobby.playerListPrefab = playerItem;
        lobby.playerListTeam1Parent = team1;
        lobby.playerListTeam2Parent = team2;
        lobby.startGameButton = start.gameObject;
        lobby.playButton = play.gameObject;
        lobby.loginButton = loginButton.gameObject;
        lobby.textConnecting = connecting;
        lobby.RoomName = roomTitle;
    }

    static void OpenSettings(SettingMenu menu, bool fromLogin, GameObject from, GameObject settings)
    {
        menu.IsLoggingSettings = fromLogin;
        from.SetActive(false);
        settings.SetActive(true);
    }

    /// <summary>A label with one text per language (Language), shown by MenuLocalisation.</summary>
    static void Label(GameObject parent, string name, string french, string english, string goblin)
    {
        GameObject label = Make.Object(name, parent);
        Translation(label, "fr", french, ELanguage.french);
        Translation(label, "en", english, ELanguage.english);
        Translation(label, "gob", goblin, ELanguage.goblin);
    }

    static void Translation(GameObject label, string name, string text, ELanguage language)
    {
        Text t = Make.Text(name, label, text);
        t.gameObject.AddComponent<Language>().language = language;
        t.enabled = language == MenuLocalisation.currentLanguage;
    }
}
