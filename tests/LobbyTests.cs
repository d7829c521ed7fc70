/*
 * Runs the example program through scripted input lines and checks what it prints for the lobby:
 * signing in, creating, listing, joining and leaving rooms, changing teams, starting the match,
 * saved settings, language, skin and quitting, then the error paths. Each test builds its script
 * from the shared SignIn and NewRoom fragments, and lines that begin with "remote" act for other
 * players, such as opening a room or joining and leaving. ExampleRun.Printed cuts the output at
 * each echo of a command, so index n is what the n-th run of that command printed. Each run is a
 * new process, so no state carries from one test to the next.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// The lobby's jobs (1-9 of JOBS.md) played through the example's input in the Menu scene, then the
/// rules and error paths they rest on.
/// </summary>
public class LobbyTests
{
    /// <summary>
    /// The 0.2 s wait gives the login time to finish before the next line. The 8-character password
    /// fits the 6-to-100 range that TooShortPasswordKeepsTheLoginPanel shows being enforced.
    /// </summary>
    static readonly string[] SignIn = { "type UserName bob", "type Password secret99", "click Login", "wait 0.2" };
    /// <summary>
    /// Stops short of CreateRoomConfirm, so a caller can still type a room name or maximum before
    /// confirming.
    /// </summary>
    static readonly string[] NewRoom = { "click Play", "wait 0.1", "click CreateRoomButton" };

    /// <summary>
    /// Joins the fragments in the order given: Play(SignIn, NewRoom, extra) runs the sign-in lines,
    /// then the room lines, then extra.
    /// </summary>
    static string Play(params string[][] parts)
    {
        return ExampleRun.Play(parts.SelectMany(p => p).ToArray());
    }

    /// <summary>
    /// Element n is what the n-th "show" printed, which lets a test compare screens before and
    /// after a step.
    /// </summary>
    static string[] Shows(string output)
    {
        return ExampleRun.Printed(output, "show");
    }

    [Fact]
    public void Job1_SignInWithTabAndEnter()
    {
        // The first Tab moves the selection from UserName to Password and the second wraps it back
        // to UserName, which is what selected[0] and selected[1] check. The later Return submits
        // the form without a click on Login.
        string output = ExampleRun.Play("type UserName bob", "key Tab", "wait 0.1", "inspect EventSystem",
            "key Tab", "wait 0.1", "inspect EventSystem", "type Password secret99", "key Return", "wait 0.2", "show");
        string[] selected = ExampleRun.Printed(output, "inspect EventSystem");
        Assert.Contains("currentSelectedGameObject = Password", selected[0]);
        Assert.Contains("currentSelectedGameObject = UserName", selected[1]);
        Assert.Contains("ServerAdress = localhost", output);
        string screen = Shows(output)[0];
        Assert.Contains("TitleCanvas", screen);
        // The trailing newline rules out "Play: button, not interactable", so the button must be
        // usable.
        Assert.Contains("Play: button\n", screen);
        Assert.DoesNotContain("LoginPanel", screen);
        Assert.DoesNotContain("Connecting", screen);
    }

    [Fact]
    public void Job1_PresetAccountOnNumpadSetsTheNickname()
    {
        // Keypad4 signs in a preset account with no typing, and its nickname is what the new room
        // then lists.
        string output = Play(new[] { "key Keypad4", "wait 0.2" }, NewRoom, new[] { "click CreateRoomConfirm", "wait 0.1", "show" });
        Assert.Contains("PlayerNameText: \"TestPilot4\"", Shows(output)[0]);
    }

    [Fact]
    public void Job2_CreateRoomListsTheMasterInTeam1()
    {
        // With name Fleet and maximum 3, the title reads "Room :Fleet => 1/3": the name, then
        // players present over the maximum.
        string output = Play(SignIn, NewRoom, new[] { "type RoomNameField Fleet", "type MaxPlayersField 3", "click CreateRoomConfirm", "wait 0.1", "show" });
        string screen = Shows(output)[0];
        Assert.Contains("RoomTitle: \"Room :Fleet => 1/3\"", screen);
        // The tree printed by show indents children two spaces per level, so this exact text puts
        // the local player directly under Team1, with its indicator image.
        Assert.Contains("Team1\n      LocalPlayer\n        PlayerNameText: \"bob\"\n        PlayerIndicator: image", screen);
        Assert.Contains("StartGame: button", screen);
    }

    [Fact]
    public void Job3_RoomListShowsRoomsJoinsTheChosenOneAndGoesBack()
    {
        // Both rooms exist before sign-in, so the list is full on the first visit. Button#2 must
        // be Beta's entry, because the last screen shows Beta with 2 of its 2 places taken.
        string output = Play(new[] { "remote room Alpha 4 ann", "remote room Beta 2 joe" }, SignIn,
            new[] { "click Play", "wait 0.1", "show", "click BackToTitle", "wait 0.1", "show", "click Play", "wait 0.1", "click Button#2", "wait 0.1", "show" });
        string[] screens = Shows(output);
        Assert.Contains("RoomNameText: \"Alpha\"\n        RoomPlayersText: \"1 / 4\"", screens[0]);
        Assert.Contains("RoomNameText: \"Beta\"\n        RoomPlayersText: \"1 / 2\"", screens[0]);
        Assert.Contains("TitleCanvas", screens[1]);
        Assert.Contains("RoomTitle: \"Room :Beta => 2/2\"", screens[2]);
        // A remote player shows as a PlayerItem(Clone) row, while the local one is the LocalPlayer
        // row.
        Assert.Contains("Team1\n      PlayerItem(Clone)\n        PlayerNameText: \"joe\"", screens[2]);
    }

    [Fact]
    public void Job4_TeamsFollowChangesArrivalsAndDepartures()
    {
        // ChangeTeam and the remote departure come in the same frame before one wait, so the
        // second screen reflects both.
        string output = Play(SignIn, NewRoom, new[] { "click CreateRoomConfirm", "wait 0.1", "remote join zed", "wait 0.1", "show",
            "click ChangeTeam", "remote leave zed", "wait 0.1", "show", "click LeaveRoom", "wait 0.1", "show" });
        string[] screens = Shows(output);
        Assert.Contains("=> 2/4", screens[0]);
        Assert.Contains("Team1\n      LocalPlayer\n        PlayerNameText: \"bob\"\n        PlayerIndicator: image\n      PlayerItem(Clone)\n        PlayerNameText: \"zed\"", screens[0]);
        Assert.Contains("=> 1/4", screens[1]);
        Assert.Contains("Team2\n      LocalPlayer\n", screens[1]);
        Assert.DoesNotContain("zed", screens[1]);
        Assert.Contains("RoomListPanel", screens[2]);
    }

    [Fact]
    public void Job5_StartKeepsTheTeamsAndLoadsTheMatch()
    {
        // Once the master has moved to team 2, each team has one member. The printed 2 and 1 are
        // therefore player numbers, not counts: the joiner in team 1 and the master in team 2.
        string output = Play(SignIn, NewRoom, new[] { "click CreateRoomConfirm", "wait 0.1", "remote join zed", "wait 0.1",
            "click ChangeTeam", "click StartGame", "wait 0.3", "inspect Singleton", "inspect ShipNumero1", "inspect Chester" });
        Assert.Contains("playerInformationsT1 = [2]; playerInformationsT2 = [1]", output);
        Assert.Contains("rooms = [Room]", output);
        Assert.Contains("ShipNumero1 (active", output);
        Assert.Contains("no object Chester", output);
    }

    [Fact]
    public void Job6_SettingsAreSavedAppliedAtNextStartAndUsedInTheMatch()
    {
        // Both runs share this file so the settings saved in the first run are read by the second.
        // The finally block deletes it even when an assertion fails.
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
        try
        {
            string first = ExampleRun.Play(prefs, new[] { "click SettingsFromLogin", "show", "slide MainVolume 0.5", "slide FxVolume 0.25",
                "slide MusicVolume 0", "slide MouseSensitivity 2", "click SettingsBack", "show" });
            // A fresh settings file starts every slider at 1.
            Assert.Contains("MainVolume: slider 1\n    FxVolume: slider 1\n    MusicVolume: slider 1\n    MouseSensitivity: slider 1", Shows(first)[0]);
            Assert.Contains("LoginPanel", Shows(first)[1]);
            string second = ExampleRun.Play(prefs, new[] { "click SettingsFromLogin", "show", "click SettingsBack" }
                .Concat(SignIn).Concat(NewRoom).Concat(new[] { "click CreateRoomConfirm", "wait 0.1", "click StartGame", "wait 0.3", "inspect bob" }).ToArray());
            // The second run reopens the panel only to read the values saved by the first run.
            Assert.Contains("MainVolume: slider 0.5\n    FxVolume: slider 0.25\n    MusicVolume: slider 0\n    MouseSensitivity: slider 2", Shows(second)[0]);
            // The sensitivity of 2 saved earlier reaches the player object in the match as
            // speedStandardRotation 200.
            Assert.Contains("speedStandardRotation = 200", second);
        }
        finally
        {
            File.Delete(prefs);
        }
    }

    [Fact]
    public void Job7_LanguageShowsOnlyItsTexts()
    {
        // The first screen is checked before any language choice, so French is the default.
        string output = ExampleRun.Play("show", "click SettingsFromLogin", "click English", "click SettingsBack", "show",
            "click SettingsFromLogin", "click Goblin", "click SettingsBack", "show");
        string[] screens = Shows(output);
        Assert.Contains("fr: \"Les Navires Volants\"", screens[0]);
        Assert.DoesNotContain("en: ", screens[0]);
        Assert.Contains("en: \"The Flying Ships\"", screens[1]);
        Assert.Contains("en: \"Login\"", screens[1]);
        Assert.DoesNotContain("fr: ", screens[1]);
        Assert.Contains("gob: \"Grok Bato Vol\"", screens[2]);
        Assert.DoesNotContain("en: ", screens[2]);
    }

    [Fact]
    public void Job8_SkinAndTurnOnThePreviewAndInTheMatch()
    {
        // The skin and the turn are set on the title's preview before the room exists. The match
        // model then shows the same material.
        string output = Play(SignIn, new[] { "click Skin1", "slide RotateSlider 90", "inspect GoblinPreview" }, NewRoom,
            new[] { "click CreateRoomConfirm", "wait 0.1", "click StartGame", "wait 0.3", "inspect bob/Model/Skin" });
        string preview = ExampleRun.Printed(output, "inspect GoblinPreview")[0];
        // The slider value 90 shows up as the preview's y rotation.
        Assert.Contains(", 90, 0), scale", preview);
        Assert.Contains("SkinnedMeshRenderer: material = Skin1", preview);
        Assert.Contains("SkinnedMeshRenderer: material = Skin1", ExampleRun.Printed(output, "inspect bob/Model/Skin")[0]);
    }

    [Fact]
    public void Job9_QuitEndsTheProgram()
    {
        // Quit ends the process before the show line is read, so that line is never echoed.
        // ExampleRun still requires exit code 0.
        string output = Play(SignIn, new[] { "click Quit", "show" });
        Assert.Contains("> click Quit", output);
        Assert.DoesNotContain("> show", output);
    }

    [Fact]
    public void TooShortPasswordKeepsTheLoginPanel()
    {
        // "123" has 3 characters, below the minimum of 6, so the login is refused before any
        // connection.
        string output = ExampleRun.Play("type UserName bob", "type Password 123", "click Login", "wait 0.2", "show");
        Assert.Contains("error: Invalid input parameters; Password: must be 6 to 100 characters", output);
        Assert.Contains("LoginPanel", Shows(output)[0]);
        Assert.DoesNotContain("ServerAdress", output);
    }

    [Fact]
    public void EmptyUserNameDisablesLogin()
    {
        // Typing UserName with no text clears the field. Both the click and the Return key are
        // then refused.
        string output = ExampleRun.Play("type Password secret99", "type UserName bob", "type UserName", "click Login", "key Return", "wait 0.2", "show");
        Assert.Contains("Login is not interactable", output);
        Assert.Contains("Login: button, not interactable", Shows(output)[0]);
        Assert.DoesNotContain("ServerAdress", output);
    }

    [Fact]
    public void TakenRoomNameFailsAndStaysOnTheCreatePanel()
    {
        // Alpha already exists on the server, so creating a second room with that name fails.
        string output = Play(new[] { "remote room Alpha 4 ann" }, SignIn, NewRoom, new[] { "type RoomNameField Alpha", "click CreateRoomConfirm", "wait 0.1", "show" });
        Assert.Contains("error: CreateRoom failed", output);
        Assert.Contains("CreateRoomPannel", Shows(output)[0]);
    }

    [Fact]
    public void EmptyNameAndMaximumGiveRoomNumberAndFour()
    {
        string output = Play(SignIn, NewRoom, new[] { "click CreateRoomConfirm", "wait 0.1", "show" });
        // With no name and no maximum, the name is "Room" followed by digits and the maximum is 4.
        Assert.Matches("RoomTitle: \"Room :Room[0-9]+ => 1/4\"", Shows(output)[0]);
    }

    [Fact]
    public void MaximumPlayersFieldTakesOneDigitFromZeroToSix()
    {
        // The field keeps a single digit from 0 to 6. "789" gives an empty field, because all
        // three digits are above 6, and "35" keeps only the "3".
        string output = Play(SignIn, NewRoom, new[] { "type MaxPlayersField 789", "show", "type MaxPlayersField 35", "show" });
        Assert.Contains("MaxPlayersField: field \"\"", Shows(output)[0]);
        Assert.Contains("MaxPlayersField: field \"3\"", Shows(output)[1]);
    }

    [Fact]
    public void RandomJoinsAnOpenRoomWithRoomLeftElseLogs()
    {
        // The first random join fails because there are no rooms. The second fails because Full
        // has a maximum of 1 and its owner already fills it. The third joins Open, giving 2/3.
        string output = Play(SignIn, new[] { "click Play", "wait 0.1", "click RandomRoom", "wait 0.1", "remote room Full 1 ann",
            "click RandomRoom", "wait 0.1", "remote room Open 3 kim", "click RandomRoom", "wait 0.1", "show",
            "click LeaveRoom", "wait 0.1", "show" });
        // A text that occurs k times splits into k + 1 pieces, so this counts exactly two
        // failures.
        Assert.Equal(2, output.Split("error: JoinRandomRoom failed").Length - 1);
        Assert.Contains("RoomTitle: \"Room :Open => 2/3\"", Shows(output)[0]);
        // Back in the list at once, though the room was known before the random join.
        Assert.Contains("RoomNameText: \"Open\"\n        RoomPlayersText: \"1 / 3\"", Shows(output)[1]);
    }

    [Fact]
    public void FullRoomCannotBeJoined()
    {
        // A maximum of 1 with its owner inside leaves no place, so the join is refused and the
        // list stays on screen.
        string output = Play(new[] { "remote room Full 1 ann" }, SignIn, new[] { "click Play", "wait 0.1", "click Button", "wait 0.1", "show" });
        Assert.Contains("error: JoinRoom failed: Game full", output);
        Assert.Contains("RoomListPanel", Shows(output)[0]);
    }

    [Fact]
    public void RoomGoneLeavesTheList()
    {
        // The departing player owned Alpha, so Alpha leaves the list while Beta stays.
        string output = Play(new[] { "remote room Alpha 4 ann", "remote room Beta 4 joe" }, SignIn,
            new[] { "click Play", "wait 0.1", "show", "remote leave ann", "wait 0.1", "show" });
        Assert.Contains("RoomNameText: \"Alpha\"", Shows(output)[0]);
        Assert.DoesNotContain("Alpha", Shows(output)[1]);
        Assert.Contains("RoomNameText: \"Beta\"", Shows(output)[1]);
    }

    [Fact]
    public void SettingsFromTheTitleReturnToTheTitle()
    {
        // The settings panel opened from the title must lead back to the title, not to the login
        // panel.
        string output = Play(SignIn, new[] { "click SettingsFromTitle", "show", "click SettingsBack", "show" });
        Assert.Contains("SettingsCanvas", Shows(output)[0]);
        Assert.Contains("TitleCanvas", Shows(output)[1]);
        Assert.DoesNotContain("LoginPanel", Shows(output)[1]);
    }
}
