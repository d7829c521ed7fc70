/*
 * Plays whole matches through the example program: the master signs in and creates a room, a
 * remote player joins, the master moves to team 2 and starts, and timed movement fragments walk
 * the master's goblin to the helm, a cannon, the ammunition crate and the repair zones. Match runs
 * that setup, then cuts the output to begin after the setup's final wait, so the indices passed to
 * Seen count only runs inside the match. Field and Vector read the numbers that inspect prints,
 * using invariant culture, and fail with the printed text when the name is absent. The fragments
 * depend on each other's end points, so they must be chained in the order used.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The match's jobs (10-20 of JOBS.md), each played from sign-in and Start with bob, a remote player, on
/// the other team: alice is the master and flies ShipNumero2 (bob joins team 1, she changes to team 2).
/// Then the rules and error paths they rest on.
/// </summary>
public class MatchTests
{
    /// <summary>
    /// The final "wait 0.1" is the marker Match looks for after the StartGame echo. Tests that
    /// change these lines call ExampleRun.Play directly instead of Match.
    /// </summary>
    static readonly string[] Start =
    {
        "type UserName alice", "type Password secret1", "click Login", "wait 0.2", "click Play", "wait 0.1",
        "click CreateRoomButton", "click CreateRoomConfirm", "wait 0.1", "remote join bob", "wait 0.1",
        "click ChangeTeam", "click StartGame", "wait 0.1",
    };

    // Walks from alice's spawn point (ShipNumero2/SpawnPoint/Point1, deck centre) to the stations.
    static readonly string[] ToHelm = { "axis Horizontal -1", "wait 0.8", "axis Horizontal 0" };
    /// <summary>
    /// The walks are timed, so they only arrive if the walk speed stays as it is. Job11 measures 5
    /// units a second.
    /// </summary>
    static readonly string[] ToCannon = { "axis Vertical 1", "wait 0.4", "axis Vertical 0", "axis Horizontal 1", "wait 1", "axis Horizontal 0" };
    /// <summary>
    /// Assumes the goblin starts at the cannon spot where ToCannon ends. CrateToCannon only
    /// reverses the horizontal leg.
    /// </summary>
    static readonly string[] CannonToCrate = { "axis Vertical 1", "wait 0.2", "axis Vertical 0", "axis Horizontal -1", "wait 0.5", "axis Horizontal 0" };
    static readonly string[] CrateToCannon = { "axis Horizontal 1", "wait 0.5", "axis Horizontal 0" };
    static readonly string[] ToSailRepair = { "axis Vertical -1", "wait 0.6", "axis Vertical 0", "axis Horizontal -1", "wait 0.4", "axis Horizontal 0" };
    /// <summary>
    /// Starts where ToSailRepair ends.
    /// </summary>
    static readonly string[] SailToThrustersRepair = { "axis Horizontal -1", "wait 1", "axis Horizontal 0" };
    /// <summary>
    /// Takes the helm and holds the lift axis at -1 without ever setting it back, so the ship keeps
    /// descending for the rest of the script.
    /// </summary>
    static readonly string[] Dive = ToHelm.Concat(new[] { "press Interact", "axis VerticalProp -1" }).ToArray();

    /// <summary>Plays the lines after sign-in and Start; gives what was printed from the match's first frame on.</summary>
    static string Match(params object[] parts)
    {
        // Each part is either a string array or one string. Any other object makes the cast throw.
        string output = ExampleRun.Play(Start.Concat(parts.SelectMany(p => p as string[] ?? new[] { (string)p })).ToArray());
        // 11 is the length of "> wait 0.1\n". Searching from the StartGame echo skips the earlier
        // "wait 0.1" lines of the setup.
        return output.Substring(output.IndexOf("> wait 0.1\n", output.IndexOf("> click StartGame\n")) + 11);
    }

    /// <summary>
    /// Index n is the n-th run of the command within the match output only.
    /// </summary>
    static string Seen(string output, string command, int index = 0)
    {
        return ExampleRun.Printed(output, command)[index];
    }

    /// <summary>A number an inspect printed: "name = 1.5".</summary>
    static float Field(string printed, string name)
    {
        // The \b keeps a short name from matching the tail of a longer one, so "speed" does not
        // match inside "iXspeed = 1.4". Only plain decimals such as "-0.25" are read, without
        // exponents.
        Match m = Regex.Match(printed, "\\b" + name + " = (-?[0-9.]+)");
        Assert.True(m.Success, name + " not in:\n" + printed);
        return float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture);
    }

    /// <summary>A vector an inspect printed: "position (x, y, z)".</summary>
    static float[] Vector(string printed, string name)
    {
        // The optional " =" covers both forms, "position (x, y, z)" and "velocity = (x, y, z)".
        // With no \b, the first occurrence of the name in the text wins.
        Match m = Regex.Match(printed, name + "(?: =)? \\((-?[0-9.]+), (-?[0-9.]+), (-?[0-9.]+)\\)");
        Assert.True(m.Success, name + " not in:\n" + printed);
        return new[] { 1, 2, 3 }.Select(i => float.Parse(m.Groups[i].Value, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Repeat(2, "a", "b") gives a, b, a, b.
    /// </summary>
    static string[] Repeat(int times, params string[] lines)
    {
        return Enumerable.Repeat(lines, times).SelectMany(l => l).ToArray();
    }

    [Fact]
    public void Job10_MasterSpawnsEachCrewOnItsShip()
    {
        // Take(4) are the sign-in lines, so Skin2 is chosen on the title before the room exists.
        // The remote player never picks a skin and so shows None.
        string output = ExampleRun.Play(Start.Take(4).Concat(new[] { "click Skin2" }).Concat(Start.Skip(4))
            .Concat(new[] { "inspect alice", "inspect bob", "inspect alice/Model/Skin", "inspect bob/Model/Skin", "inspect Main Camera", "show" }).ToArray());
        // The ships stand 60 apart on x, ShipNumero2 at -30 and ShipNumero1 at +30. Each goblin
        // starts on its own ship at the same height, 52.
        Assert.Contains("alice (active, tag Player, layer 0)\n  position (-30, 52, 0), rotation (-0, 0, 0), scale (1, 1, 1), parent ShipNumero2", output);
        Assert.Contains("bob (active, tag Player, layer 0)\n  position (30, 52, 0), rotation (-0, 0, 0), scale (1, 1, 1), parent ShipNumero1", output);
        Assert.Contains("boatAssign = ShipNumero2", Seen(output, "inspect alice"));
        Assert.Contains("material = Skin2", Seen(output, "inspect alice/Model/Skin"));
        Assert.Contains("material = None", Seen(output, "inspect bob/Model/Skin"));
        string camera = Seen(output, "inspect Main Camera");
        // The camera sits 1.6 above the master's goblin.
        Assert.Contains("position (-30, 53.6, 0)", camera);
        Assert.Contains("playerGood = alice", camera);
        string screen = Seen(output, "show");
        // In the match the cursor is confined and hidden, unlike the menu's free, visible cursor
        // checked in Job18.
        Assert.Contains("cursor: Confined, hidden", screen);
        Assert.DoesNotContain("SettingsCanvas", screen);
    }

    [Fact]
    public void Job11_WalkAndTurnOnTheDeck()
    {
        // Worked numbers: Horizontal held for 0.5 s moves x from -30 to -27.5, which is 5 units a
        // second. Mouse X held for 0.9 s turns 90 degrees, which is 100 a second. After the turn,
        // Vertical held for 0.4 s moves 2 more units along +x, to -25.5.
        string output = Match("axis Horizontal 1", "wait 0.5", "axis Horizontal 0", "inspect alice", "inspect bob",
            "axis Mouse X 1", "wait 0.9", "axis Mouse X 0", "axis Vertical 1", "wait 0.4", "axis Vertical 0", "inspect alice", "inspect Main Camera");
        Assert.Contains("position (-27.5, 52, 0), rotation (-0, 0, 0)", Seen(output, "inspect alice"));
        // The remote player's goblin does not move with the local input.
        Assert.Contains("position (30, 52, 0)", Seen(output, "inspect bob"));
        Assert.Contains("position (-25.5, 52, -0), rotation (-0, 90, 0), scale (1, 1, 1), parent ShipNumero2", Seen(output, "inspect alice", 1));
        Assert.Contains("rotation (-0, 90, 0)", Seen(output, "inspect Main Camera"));
    }

    [Fact]
    public void Job12_SteerTheShipFromTheHelm()
    {
        // Thrust (Vertical) is held for 3 s in all, 0.5 + 0.5 + 2. The lift axis is held at -1 for
        // 0.5 s, and the last assertions read iYspeed at -0.25. Both fit a rise of about 0.5 a
        // second, with iXspeed near 1.5. The three inspections after Jump and Stop are read below
        // as indices 1, 2 and 3.
        string output = Match(ToHelm, "press Interact", "inspect alice", "axis Vertical 1", "axis Horizontal 1", "axis VerticalProp -1",
            "wait 0.5", "axis VerticalProp 0", "wait 0.5", "axis Horizontal 0", "wait 2", "inspect ShipNumero2", "inspect alice",
            "inspect ShipNumero2/LeverPanel/ThrustLever", "inspect ShipNumero2/LeverPanel/TurnLever",
            "wait 7", "axis Vertical 0", "press Jump", "inspect ShipNumero2", "press Stop", "inspect ShipNumero2", "wait 0.1",
            "inspect ShipNumero2", "press Interact", "inspect alice");
        Assert.Contains("state = Helm", Seen(output, "inspect alice"));
        string ship = Seen(output, "inspect ShipNumero2");
        Assert.InRange(Field(ship, "iXspeed"), 1.45f, 1.5f);
        Assert.Contains("iYspeed = -0.25; iRotation = -0.25", ship);
        float[] position = Vector(ship, "position");
        Assert.True(position[0] > -28 && position[1] < 50, ship);
        Assert.True(Field(ship, "carburant") < 300, ship);
        float turned = Vector(ship, "rotation")[1];
        Assert.True(turned > 2 && turned < 90, ship);
        // Yaw is compared on the printed rotations, so the crew member's yaw must be at least the
        // ship's.
        Assert.True(Vector(Seen(output, "inspect alice", 1), "rotation")[1] >= turned, "the crew turns with the ship");
        // Full thrust puts the thrust lever at -50 degrees, a quarter turn the turn lever at -12.5.
        Assert.InRange(Vector(Seen(output, "inspect ShipNumero2/LeverPanel/ThrustLever"), "rotation")[0], 309, 312);
        Assert.InRange(Vector(Seen(output, "inspect ShipNumero2/LeverPanel/TurnLever"), "rotation")[0], 347, 348);
        Assert.Contains("canBoost = True", Seen(output, "inspect ShipNumero2", 1));
        string braking = Seen(output, "inspect ShipNumero2", 2);
        Assert.Contains("clockBoost = 0; canBoost = False", braking);
        Assert.Contains("drag = 1;", braking);
        string boosted = Seen(output, "inspect ShipNumero2", 3);
        Assert.Contains("drag = 0.5;", boosted);
        Assert.True(Vector(boosted, "velocity")[0] > 30, boosted);
        Assert.Contains("state = Free", Seen(output, "inspect alice", 2));
    }

    [Fact]
    public void Job13_ManFireRunDryAndReloadACannon()
    {
        // Eight presses come before the cannon runs dry. The first fires, the second, 1.5 s later,
        // is refused with RELOAD, five more fire, and the last only clicks empty. Together with
        // the one shot after reloading, that makes the 7 CanonFire sounds counted below.
        string output = Match(ToCannon, "press Interact", "show", "inspect Main Camera", "axis Mouse X 1", "wait 0.02", "axis Mouse X 0",
            "inspect Ship2CannonLeft/CC_Socle", "press Fire", "wait 1.5", Repeat(7, "press Fire", "wait 2.1"),
            "press Interact", "show", CannonToCrate, "press Interact", "inspect alice/CarriedBall", CrateToCannon, "press Interact",
            "wait 0.1", "inspect alice/CarriedBall", "press Interact", "press Fire", "wait 0.1",
            "axis Mouse Y 1", "axis Mouse X 1", "wait 0.5", "axis Mouse Y 0", "axis Mouse X 0", "inspect Ship2CannonLeft/CC_Socle/CC_CanonPivot");
        Assert.Contains("Viseur: image", Seen(output, "show"));
        Assert.Contains("positionCameraCanon = CameraPosition", Seen(output, "inspect Main Camera"));
        Assert.Equal(7, Regex.Matches(output, "sound: event:/FX/Main/CanonFire").Count);
        Assert.Contains("sound: event:/FX/Secondary/NoAmmo", output);
        // The message printed when the cannon is fired empty.
        Assert.Contains("c'est vide", output);
        Assert.DoesNotContain("Viseur", Seen(output, "show", 1));
        // Interact at the crate gives the goblin a visible ball, and loading it at the cannon
        // hides that ball again.
        Assert.Contains("CarriedBall (active", Seen(output, "inspect alice/CarriedBall"));
        Assert.Contains("sound: event:/FX/Secondary/Reload\nReload", output);
        Assert.Contains("CarriedBall (inactive", Seen(output, "inspect alice/CarriedBall", 1));
        // Index 1 is the "wait 0.1" after the reload, so the refilled cannon fires at once.
        Assert.Contains("sound: event:/FX/Main/CanonFire", Seen(output, "wait 0.1", 1));
        // 4 degrees a frame, and 2 s between shots: 1.5 s after the first the cannon still reloads.
        Assert.Contains("rotation (-0, 94, 0)", Seen(output, "inspect Ship2CannonLeft/CC_Socle"));
        Assert.Contains("RELOAD", Seen(output, "wait 2.1"));
        // Aimed as far up and right as it goes: 45 degrees each way.
        float[] aim = Vector(Seen(output, "inspect Ship2CannonLeft/CC_Socle/CC_CanonPivot"), "rotation");
        Assert.Equal(new float[] { 315, 135 }, aim.Take(2));
    }

    [Fact]
    public void Job14_ABallHitsTheHullAndAMissExpires()
    {
        // The first ball is fired straight along the ship's heading, and 1.5 s is long enough for
        // it to reach the enemy hull. The second ball is aimed 0.6 s upward so that it misses.
        string output = Match(ToCannon, "press Interact", "press Fire", "wait 1.5", "inspect ShipNumero1", "inspect FX_Degats_Coque(Clone)",
            "axis Mouse Y 1", "wait 0.6", "axis Mouse Y 0", "press Fire", "wait 0.5", "inspect Boulet(Clone)", "wait 20", "inspect Boulet(Clone)");
        string hit = Seen(output, "wait 1.5");
        // One hull hit takes the ship's life from 10 to 9.
        Assert.Contains(" Ship Life : 9", hit);
        Assert.Contains("sound: event:/FX/Secondary/BulletHit", hit);
        Assert.Contains("sound: event:/FX/Secondary/HitFeedback", hit);
        string ship = Seen(output, "inspect ShipNumero1");
        Assert.Contains("shipLife = 9;", ship);
        // The hit pushes the enemy ship along +x, away from the shooter.
        Assert.True(Vector(ship, "velocity")[0] > 0.1, "the hit pushes the ship:\n" + ship);
        Assert.Contains("parent ShipNumero1", Seen(output, "inspect FX_Degats_Coque(Clone)"));
        Assert.Contains("Boulet(Clone) (active", Seen(output, "inspect Boulet(Clone)"));
        // The missed ball still exists after 0.5 s but is gone 20 s later.
        Assert.Contains("no object Boulet(Clone)", Seen(output, "inspect Boulet(Clone)", 1));
    }

    [Fact]
    public void Job15_RepairTheSailToFull()
    {
        // Each 2.1 s wait raises sailLife by one point, to 3 and then 4. At 4 the repair ends by
        // itself: the goblin is Free again and the repair effect is removed.
        string output = Match(ToSailRepair, "press Interact", "inspect alice", "inspect FX_Repair(Clone)", "wait 2.1", "inspect ShipNumero2",
            "wait 2.1", "inspect ShipNumero2", "inspect alice", "inspect FX_Repair(Clone)");
        Assert.Contains("Repare la voile\nsound: event:/FX/Main/HammerTime", output);
        Assert.Contains("state = Repair", Seen(output, "inspect alice"));
        Assert.Contains("ParticleSystem: isEmitting = True", Seen(output, "inspect FX_Repair(Clone)"));
        Assert.Contains("sailLife = 3;", Seen(output, "inspect ShipNumero2"));
        Assert.Contains("sailLife = 4;", Seen(output, "inspect ShipNumero2", 1));
        Assert.Contains("state = Free", Seen(output, "inspect alice", 1));
        Assert.Contains("no object FX_Repair(Clone)", Seen(output, "inspect FX_Repair(Clone)", 1));
    }

    [Fact]
    public void Job16_FuelRunsOutAndTheBoostCoolsDown()
    {
        // Thrust is held for 3 s, then the ship coasts for 10 s and then 30 s more. That is long
        // enough for the boost to cool down and for the fuel to run out.
        string output = Match(ToHelm, "press Interact", "inspect ShipNumero2", "inspect ShipNumero2/Dashboard/AltitudeNeedle",
            "inspect ShipNumero2/Dashboard/EnemyNeedle", "axis Vertical 1", "wait 3", "axis Vertical 0", "wait 10", "inspect ShipNumero2",
            "wait 30", "inspect ShipNumero2", "inspect ShipNumero2/PropHorizontale/EngineSmoke/Left",
            "inspect ShipNumero2/PropHorizontale/EngineFlames/Left");
        string start = Seen(output, "inspect ShipNumero2");
        // The boost is not available at the start of the match. By the second inspection, 13 s
        // later, it is.
        Assert.Contains("canBoost = False", start);
        Assert.Contains("carburant = 300;", start);
        Assert.Contains("position (-36.5, 53.17, -1.5)", Seen(output, "inspect ShipNumero2/Dashboard/AltitudeNeedle"));
        // The enemy bearing needle points its right at ShipNumero1, straight ahead along +X.
        float bearing = Vector(Seen(output, "inspect ShipNumero2/Dashboard/EnemyNeedle"), "rotation")[1];
        Assert.True(bearing < 2 || bearing > 358, "bearing " + bearing);
        Assert.Contains("canBoost = True", Seen(output, "inspect ShipNumero2", 1));
        string dry = Seen(output, "inspect ShipNumero2", 2);
        // With the tank at 0, accelValueX reads 1000, and the engines show smoke but no flames.
        Assert.Contains("accelValueX = 1000", dry);
        Assert.Contains("fuelJaugeIndicator = 0; carburant = 0;", dry);
        Assert.Contains("isEmitting = True", Seen(output, "inspect ShipNumero2/PropHorizontale/EngineSmoke/Left"));
        Assert.Contains("isEmitting = False", Seen(output, "inspect ShipNumero2/PropHorizontale/EngineFlames/Left"));
    }

    [Fact]
    public void Job17_LeavingTheArenaBringsTheStorm()
    {
        // Dive keeps descending, and after 8 s the ship has left the arena. The inspections then
        // check what the storm brings: a fog bank, a speed zone under Hazard, the balloon moved
        // away from its starting spot, and clouds under Clouds.
        string output = Match("inspect StormCloud/LowDetail", "inspect ShipsView", Dive, "wait 8", "inspect FogBank", "wait 2",
            "inspect ShipNumero2", "inspect SpeedZone(Clone)", "inspect Balloon", "inspect FX_Cloud05(Clone)", "wait 5", "inspect ShipNumero2", "inspect FogBank");
        Assert.Contains("isEmitting = True", Seen(output, "inspect StormCloud/LowDetail"));
        Assert.Contains("position (0, 50, 0)", Seen(output, "inspect ShipsView"));
        Assert.Contains("isEmitting = True", Seen(output, "inspect FogBank"));
        Assert.Contains("parent Hazard", Seen(output, "inspect SpeedZone(Clone)"));
        Assert.True(Field(Seen(output, "inspect SpeedZone(Clone)"), "LifeTime") > 170);
        Assert.DoesNotContain("position (0, 110, 180)", Seen(output, "inspect Balloon"));
        Assert.Contains("parent Clouds", Seen(output, "inspect FX_Cloud05(Clone)"));
        // Ten seconds after leaving, the ship is not yet unstable. Five seconds later it is
        // unstable, damaged and turning, and the fog bank has stopped emitting.
        Assert.Contains("unstable = False", Seen(output, "inspect ShipNumero2"));
        Assert.Contains("sound: event:/Ambiant/Storm", Seen(output, "wait 5"));
        string outside = Seen(output, "inspect ShipNumero2", 1);
        Assert.Contains("unstable = True", outside);
        Assert.True(Field(outside, "shipLife") < 10, outside);
        Assert.NotEqual(0, Field(outside, "iRotation"));
        Assert.Contains("isEmitting = False", Seen(output, "inspect FogBank", 1));
    }

    [Fact]
    public void Job18_SunkShipLosesAndTheMasterReturnsToTheMenu()
    {
        // Dive for 25 s brings the ship below -70 with gravity on, which loses the match. 5 s
        // after the defeat screen, the master is back on the title.
        string output = Match(Dive, "wait 25", "inspect ShipNumero2", "show", "wait 5", "show");
        string sunk = Seen(output, "inspect ShipNumero2");
        Assert.True(Vector(sunk, "position")[1] < -70, sunk);
        Assert.Contains("useGravity = True", sunk);
        Assert.Contains("sound: event:/FX/Secondary/Alarm0hp", output);
        Assert.Contains("sound: event:/FX/Main/FuzeDefeat", output);
        string end = Seen(output, "show");
        Assert.Contains("DefeatImage: image", end);
        Assert.DoesNotContain("WinImage: image", end);
        string menu = Seen(output, "show", 1);
        Assert.Contains("TitleCanvas", menu);
        Assert.Contains("Play: button\n", menu);
        Assert.DoesNotContain("ConditionEndGame", menu);
        // The title frees the cursor and leaves the room: back on the master server (job 9).
        Assert.Contains("cursor: None, visible", menu);
        Assert.Contains("ServerAdress = localhost", Seen(output, "wait 5"));
    }

    [Fact]
    public void Job19_AGoblinThatFallsOffComesBackAtTheSpawnPoint()
    {
        // Off the port edge (z = 4) after 0.8 s, 20 units below the ship 2 s later, back 5 s after that.
        string output = Match("axis Vertical 1", "wait 1.2", "axis Vertical 0", "wait 2", "inspect alice", "wait 4", "inspect alice",
            "wait 1", "inspect alice");
        float[] fallen = Vector(Seen(output, "inspect alice"), "position");
        // 1.2 s at 5 units a second moves the goblin 6 along z, and the test requires z to be
        // exactly 6 while it falls.
        Assert.True(fallen[1] < 30 && fallen[2] == 6, "below its ship:\n" + Seen(output, "inspect alice"));
        Assert.True(Vector(Seen(output, "inspect alice", 1), "position")[1] < 30, "still falling before 5 s");
        // The goblin returns to its starting spawn pose on ShipNumero2.
        Assert.Contains("position (-30, 52, 0), rotation (-0, 0, 0), scale (1, 1, 1), parent ShipNumero2", Seen(output, "inspect alice", 2));
    }

    [Fact]
    public void Job20_CancelPausesAndResumes()
    {
        // While paused, the mouse and walk inputs are held for 0.5 s, yet the camera and the
        // goblin stay where they were.
        string output = Match("press Cancel", "show", "slide MouseSensitivity 2", "axis Mouse Y 1", "axis Horizontal 1", "wait 0.5", "axis Mouse Y 0", "axis Horizontal 0",
            "inspect Main Camera", "inspect alice", "press Cancel", "show", "axis Mouse Y 1", "wait 0.1", "axis Mouse Y 0", "inspect Main Camera");
        string paused = Seen(output, "show");
        Assert.Contains("cursor: None, visible", paused);
        Assert.Contains("SettingsCanvas\n  Title: \"Settings\"\n  MainVolume: slider 1", paused);
        Assert.Contains("rotation (-0, 0, 0)", Seen(output, "inspect Main Camera"));
        Assert.Contains("position (-30, 52, 0)", Seen(output, "inspect alice"));
        Assert.Contains("state = Pause", Seen(output, "inspect alice"));
        string resumed = Seen(output, "show", 1);
        Assert.Contains("cursor: Confined, hidden", resumed);
        Assert.DoesNotContain("SettingsCanvas", resumed);
        // The sensitivity set while paused doubles the camera's turn: 36 degrees up in 0.1 s.
        Assert.Contains("rotation (324, 0, 0)", Seen(output, "inspect Main Camera", 1));
    }

    [Fact]
    public void EachPartTakesItsHitsUntilBrokenThenTheHull()
    {
        // Down 2 degrees: the generator on the bow; down 5: the thrusters under it; up 5: the sail.
        string output = Match(ToCannon, "press Interact", "wait 1",
            "axis Mouse Y -0.5", "wait 0.02", "axis Mouse Y 0", "press Fire", "wait 2.1",
            "axis Mouse Y -0.75", "wait 0.02", "axis Mouse Y 0", "press Fire", "wait 2.1",
            "axis Mouse Y 2.5", "wait 0.02", "axis Mouse Y 0", Repeat(3, "press Fire", "wait 2.1"), "inspect ShipNumero1");
        // shots[i] is what the i-th 2.1 s wait printed, one shot each. The sail takes two hits and
        // breaks on the second. The fifth shot, at the same aim, then hits the hull, which gives a
        // shipLife of 9.
        string[] shots = ExampleRun.Printed(output, "wait 2.1");
        Assert.Contains("sound: event:/FX/Main/GeneratorHit", shots[0]);
        Assert.Contains("sound: event:/FX/Main/MotorHit", shots[1]);
        Assert.Contains("sound: event:/FX/Main/SailHit", shots[2]);
        Assert.Contains("sound: event:/FX/Main/SailHit", shots[3]);
        Assert.Contains("sound: event:/FX/Main/SailBroken", shots[3]);
        Assert.DoesNotContain("SailHit", shots[4]);
        // One hit broke the thrusters and one took the generator to 2, which the final values
        // show.
        Assert.Contains("thrustersLife = 0; generatorLife = 2; shipLife = 9; sailLife = 0;", Seen(output, "inspect ShipNumero1"));
    }

    [Fact]
    public void ABallThatHitsTheRockShowsTheRockImpactAndFliesOn()
    {
        // 28 degrees to the left.
        string output = Match(ToCannon, "press Interact", "wait 1", "axis Mouse X -1", "wait 0.14", "axis Mouse X 0", "press Fire", "wait 1.5",
            "inspect ImpactFXRock", "inspect ImpactFXWood", "inspect RockDust");
        // With no "Ship Life" line anywhere, the ball never reached a hull.
        Assert.DoesNotContain("Ship Life", output);
        Assert.Contains("ImpactFXRock (active", Seen(output, "inspect ImpactFXRock"));
        Assert.Contains("ImpactFXWood (inactive", Seen(output, "inspect ImpactFXWood"));
        // The rock dust has no parent.
        Assert.Contains("parent none", Seen(output, "inspect RockDust"));
    }

    [Fact]
    public void TheCrewOfATurningShipTurnsWithItsHelmsman()
    {
        // Both on team 1: alice steers ShipNumero1 (facing -X, so its helm is to her +X) and bob stands on its deck.
        string output = ExampleRun.Play(Start.Where(line => line != "click ChangeTeam").Concat(new[] { "axis Horizontal 1", "wait 0.8",
            "axis Horizontal 0", "press Interact", "axis Vertical 1", "axis Horizontal 1", "wait 3", "inspect ShipNumero1", "inspect alice", "inspect bob" }).ToArray());
        float ship = Vector(Seen(output, "inspect ShipNumero1"), "rotation")[1];
        float alice = Vector(Seen(output, "inspect alice"), "rotation")[1];
        // ShipNumero1 starts at yaw 180, so a value above 182 means it turned by more than 2
        // degrees.
        Assert.True(ship > 182, "the ship turns");
        Assert.True(alice > ship - 180, "the helmsman turns with the ship");
        // The other crew member's yaw must equal the helmsman's exactly.
        Assert.Equal(alice, Vector(Seen(output, "inspect bob"), "rotation")[1]);
    }

    [Fact]
    public void ACannonWaitsTwoSecondsAndReloadsOnlyWithABall()
    {
        // The second press, 1 s after the first, falls inside the 2 s wait, so only one CanonFire
        // is heard.
        string output = Match(ToCannon, "press Interact", "press Fire", "wait 1", "press Fire", "wait 1.2", "press Interact",
            CannonToCrate, "press Interact", "key P", "wait 0.1", CrateToCannon, "press Interact", "inspect alice");
        // The shots and the crate visit follow each other in the order the script gives.
        Assert.Single(Regex.Matches(output, "sound: event:/FX/Main/CanonFire"));
        Assert.Contains("RELOAD", Seen(output, "wait 1.2"));
        // There is no Reload sound, so the last Interact only mans the cannon again (state Canon).
        Assert.DoesNotContain("sound: event:/FX/Secondary/Reload", output);
        Assert.Contains("state = Canon", Seen(output, "inspect alice"));
    }

    [Fact]
    public void RepairStopsOnInteractAndNeedsTheZoneAndThePart()
    {
        // The first Interact, away from any zone, leaves the goblin Free. Walking on to the
        // thrusters zone starts a thruster repair. An Interact 1 s later stops it and removes its
        // effect, leaving thrustersLife at 1. After the 90-degree turn, a last Interact starts
        // nothing.
        string output = Match("press Interact", "inspect alice", ToSailRepair, SailToThrustersRepair, "press Interact", "wait 1",
            "press Interact", "inspect alice", "inspect FX_Repair(Clone)", "wait 2", "inspect ShipNumero2",
            "axis Mouse X 1", "wait 0.9", "axis Mouse X 0", "press Interact", "inspect alice");
        Assert.Contains("state = Free", Seen(output, "inspect alice"));
        Assert.Contains("Repare le Thruster", output);
        Assert.Contains("state = Free", Seen(output, "inspect alice", 1));
        Assert.Contains("no object FX_Repair(Clone)", Seen(output, "inspect FX_Repair(Clone)"));
        Assert.Contains("thrustersLife = 1;", Seen(output, "inspect ShipNumero2"));
        Assert.Contains("state = Free", Seen(output, "inspect alice", 2));
        // "Repare le Thruster" already contains "Repare", so a single match proves that no other
        // repair started.
        Assert.Single(Regex.Matches(output, "Repare"));
    }

    [Fact]
    public void MiniStormRefuelsTurbulenceShakesAndTheSpeedZonePushes()
    {
        // Climbing at full lift from the helm: the mini-storm above the ship, the turbulence above it, the speed zone on top.
        string output = Match(ToHelm, "press Interact", "axis VerticalProp 1", "wait 4", "axis VerticalProp 0", "wait 1", "inspect ShipNumero2",
            "wait 5", "inspect ShipNumero2", "wait 4", "inspect ShipNumero2");
        string storm = Seen(output, "inspect ShipNumero2");
        Assert.Contains("miniStorm = True", storm);
        Assert.True(Field(storm, "carburant") > 300, storm);
        string turbulence = Seen(output, "inspect ShipNumero2", 1);
        // Higher up, the turbulence makes the ship unstable, damages it and adds a turn. At the
        // top, the speed zone pushes the ship above 10 along x.
        Assert.Contains("unstable = True", turbulence);
        Assert.True(Field(turbulence, "shipLife") < 10, turbulence);
        Assert.NotEqual(0, Field(turbulence, "iRotation"));
        string pushed = Seen(output, "inspect ShipNumero2", 2);
        Assert.Contains("speed = True", pushed);
        Assert.True(Vector(pushed, "velocity")[0] > 10, pushed);
    }

    [Fact]
    public void SinkingTheEnemyWinsTheMatch()
    {
        // Six shots 2.1 s apart each clear the 2 s wait. Together with the five after the reload,
        // that makes eleven shots against a hull that starts at 10 and, per Job14, loses 1 per
        // hit. The Interact after "wait 0.1" mans the reloaded cannon again.
        string output = Match(ToCannon, "press Interact", Repeat(6, "press Fire", "wait 2.1"), "press Interact", CannonToCrate,
            "press Interact", CrateToCannon, "press Interact", "wait 0.1", "press Interact", Repeat(5, "press Fire", "wait 2.1"),
            "wait 6", "inspect ShipNumero1", "show", "inspect alice");
        Assert.Contains(" Ship Life : 0", output);
        // The sunk ShipNumero1 ends below -70 and the match is won.
        Assert.True(Vector(Seen(output, "inspect ShipNumero1"), "position")[1] < -70);
        Assert.Contains("sound: event:/FX/Main/CitadelleHit", output);
        Assert.Contains("WinImage: image", Seen(output, "show"));
        Assert.Contains("isWin = True", Seen(output, "inspect alice"));
    }
}
