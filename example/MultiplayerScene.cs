using System.Collections.Generic;
using FMODUnity;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;
using Make = Build;

/// <summary>
/// The match: two ships facing each other above the clouds, the arena around them, and the prefabs
/// that the match spawns (goblins, cannonballs, effects, clouds, hazards). Ships fly along their own
/// +X (their right); decks are at local y = 2 and everything on them is placed in ship coordinates.
/// </summary>
public static class MultiplayerScene
{
    const int RepairLayer = 8;

    static GameObject goblin;
    static GameObject cannonball;
    static GameObject miniStorm;
    static GameObject turbulence;
    static GameObject speedZone;

    public static void BuildPrefabs()
    {
        goblin = Register(Engine.MakePrefab(Goblin));
        cannonball = Register(Engine.MakePrefab(Cannonball));
        Register(Engine.MakePrefab(() => Effect("FX_Degats_Coque", null, Vector3.zero, true)));
        Register(Engine.MakePrefab(() => Effect("FX_Repair", null, Vector3.zero, true)));
        foreach (int i in new[] { 1, 2, 3, 5, 6 })
        {
            Register(Engine.MakePrefab(() => Cloud("FX_Cloud0" + i)));
        }
        miniStorm = Register(Engine.MakePrefab(() => Hazard("MiniStorm", "MiniStorm", null, Vector3.zero)));
        turbulence = Register(Engine.MakePrefab(() => Hazard("TurbulenceZone", "Turbulence", null, Vector3.zero)));
        speedZone = Register(Engine.MakePrefab(() => Hazard("SpeedZone", "Speed", null, Vector3.zero)));
    }

    static GameObject Register(GameObject prefab)
    {
        PhotonServer.RegisterPrefab(prefab.name, prefab);
        return prefab;
    }

    /// <summary>
    /// The goblin: feet at its origin, 1 x 2 x 1. Child order is what ControllerNetworkPlayer reads:
    /// 0 the model (0 the skin, 2 the arms' animator), 3 the carried ball. Under gravity it stands on
    /// its ship's hull (the physics lets a falling body rest on a solid collider below it) and falls
    /// when it walks off the deck's edge.
    /// </summary>
    static GameObject Goblin()
    {
        GameObject gob = Make.Object("Goblin");
        gob.tag = "Player";
        gob.AddComponent<PhotonView>();
        gob.AddComponent<Rigidbody>().useGravity = true;
        BoxCollider box = gob.AddComponent<BoxCollider>();
        box.center = new Vector3(0, 1, 0);
        box.size = new Vector3(1, 2, 1);
        gob.AddComponent<Animator>();
        gob.AddComponent<StudioListener>();
        GameObject model = Make.Object("Model", gob);
        Make.Object("Skin", model).AddComponent<SkinnedMeshRenderer>();
        Make.Object("Eyes", model);
        Make.Object("Arms", model).AddComponent<Animator>();
        Make.Object("camPos", gob, new Vector3(0, 1.6f, 0));
        GameObject rain = Make.Object("FX_Rain", gob, new Vector3(0, 4, 0));
        Effect("Drops", Make.Object("RainNear", rain), Vector3.zero);
        Effect("Drops", Make.Object("RainFar", rain), Vector3.zero);
        Make.Object("CarriedBall", gob, new Vector3(0, 1, 0.5f)).SetActive(false);
        Make.Set(gob.AddComponent<ControllerNetworkPlayer>(), "FX_Rain", rain);
        return gob;
    }

    static GameObject Cannonball()
    {
        GameObject ball = Make.Object("Boulet");
        ball.AddComponent<PhotonView>();
        ball.AddComponent<Rigidbody>();
        ball.AddComponent<SphereCollider>().radius = 0.25f;
        Effect("FX_Canon_blast", ball, Vector3.zero, true).AddComponent<LifeTimeEffect>().LifeTime = 2;
        Boulet boulet = ball.AddComponent<Boulet>();
        Make.Set(boulet, "impactFX", Impact("ImpactFX", ball, "Sparks", "Flash"));
        Make.Set(boulet, "impactFXWood", Impact("ImpactFXWood", ball, "Splinters"));
        Make.Set(boulet, "impactFXRock", Impact("ImpactFXRock", ball, "RockDust"));
        // Left behind at the impact; it outlives the ball's 20 s so the ball never loses it in flight.
        GameObject smoke = Effect("SmokeTrail", ball, Vector3.zero, true);
        smoke.AddComponent<LifeTimeEffect>().LifeTime = 25;
        Make.Set(boulet, "smokeTrailFX", smoke);
        return ball;
    }

    /// <summary>An impact effect, hidden until the ball hits; its parts outlive the ball for 2 s.</summary>
    static GameObject Impact(string name, GameObject ball, params string[] parts)
    {
        GameObject impact = Make.Object(name, ball, false);
        foreach (string part in parts)
        {
            Effect(part, impact, Vector3.zero, true).AddComponent<LifeTimeEffect>().LifeTime = 2;
        }
        return impact;
    }

    static GameObject Cloud(string name)
    {
        GameObject cloud = Effect(name, null, Vector3.zero, true);
        cloud.AddComponent<MoveCloud>();
        return cloud;
    }

    static GameObject Hazard(string name, string tag, GameObject parent, Vector3 position)
    {
        GameObject hazard = Effect(name, parent, position, true);
        hazard.tag = tag;
        Box(hazard, Vector3.zero, new Vector3(30, 6, 20), true);
        return hazard;
    }

    /// <summary>A particle effect; one that plays on awake is started here, so its clones start playing.</summary>
    static GameObject Effect(string name, GameObject parent, Vector3 position, bool playOnAwake = false)
    {
        GameObject go = Make.Object(name, parent, position);
        ParticleSystem particles = go.AddComponent<ParticleSystem>();
        if (playOnAwake)
        {
            particles.Play();
        }
        return go;
    }

    static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = trigger;
        return box;
    }

    static GameObject Rotated(GameObject go, float yaw)
    {
        go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        return go;
    }

    /// <summary>A station on the deck: a 2 x 3 x 2 trigger (1.6 wide for the small ones) standing on its point.</summary>
    static T Station<T>(string name, GameObject parent, Vector3 position, float width = 2) where T : Component
    {
        GameObject go = Make.Object(name, parent, position);
        Box(go, new Vector3(0, 1.5f, 0), new Vector3(width, 3, width), true);
        return go.AddComponent<T>();
    }

    public static void Build()
    {
        // The lobby puts a joining player in team 1, so the master who changed team flies ShipNumero2.
        // ShipNumero2 comes first, so the ships' tag search gives it first: the crews' turning reads
        // listBoat[1] as ship 1 and listBoat[0] as ship 2.
        GameObject ship2 = Ship("ShipNumero2", 2, new Vector3(-30, 50, 0), 0);
        GameObject ship1 = Ship("ShipNumero1", 1, new Vector3(30, 50, 0), 180);

        Make.Object("TopWarning", null, new Vector3(0, 140, 0));
        Make.Object("BottomWarning", null, new Vector3(0, 20, 0));

        // Above ShipNumero2, met in this order when it climbs: a mini-storm, turbulence, a speed zone. The
        // arena adds more from 10 s on.
        GameObject hazards = Make.Object("Hazard");
        Hazard("MiniStorm", "MiniStorm", hazards, new Vector3(-30, 66, 0));
        Hazard("TurbulenceZone", "Turbulence", hazards, new Vector3(-30, 82, 0));
        Hazard("SpeedZone", "Speed", hazards, new Vector3(-30, 98, 0));
        GameObject clouds = Make.Object("Clouds");

        // The playing field: 600 x 600, y 20 to 150 (the warnings: below 30 each second, below 20 each frame).
        // Outside it the storm damages the ship; below -70 a ship is lost.
        GameObject arenaObject = Make.Object("Arena", null, new Vector3(0, 85, 0));
        Box(arenaObject, Vector3.zero, new Vector3(600, 130, 600), true);
        Arena arena = arenaObject.AddComponent<Arena>();
        Make.Set(arena, "prefabMiniStorm", miniStorm);
        Make.Set(arena, "prefabTurbulence", turbulence);
        Make.Set(arena, "prefabSpeed", speedZone);
        Make.Set(arena, "clouds", clouds);

        // A floating rock 32 degrees left of ShipNumero2's cannons, for a ball that misses the ships.
        GameObject rock = Make.Object("Rock", null, new Vector3(12, 50, 24));
        Box(rock, Vector3.zero, new Vector3(8, 8, 8), false);

        // The fog layer the ships cross on the way down, y 28 to 36.
        GameObject fog = Effect("FogBank", null, new Vector3(0, 32, 0));
        Box(fog, Vector3.zero, new Vector3(300, 8, 300), true);
        fog.AddComponent<FogNoJutsu>();

        // Particle detail of the storm cloud between the ships: low far away, medium within 15, full within 5.
        GameObject stormCloud = Make.Object("StormCloud", null, new Vector3(0, 50, 0));
        Box(stormCloud, Vector3.zero, new Vector3(30, 30, 30), true);
        Box(stormCloud, Vector3.zero, new Vector3(10, 10, 10), true);
        LOD lod = stormCloud.AddComponent<LOD>();
        Make.Set(lod, "particles", Effect("FullDetail", stormCloud, Vector3.zero).GetComponent<ParticleSystem>());
        Make.Set(lod, "particlesLOD1", Effect("MediumDetail", stormCloud, Vector3.zero).GetComponent<ParticleSystem>());
        Make.Set(lod, "particlesLOD2", Effect("LowDetail", stormCloud, Vector3.zero).GetComponent<ParticleSystem>());

        GameObject particles = Make.Object("ParticleManager");
        particles.AddComponent<ParticleManager>();
        ControllerParticle controller = particles.AddComponent<ControllerParticle>();
        controller.particlePosition = particles.transform;
        Make.Set(controller, "repairParticle", Effect("RepairSparks", particles, Vector3.zero));
        Make.Set(controller, "canonParticle", Effect("CannonSmoke", particles, Vector3.zero));
        Make.Set(controller, "fireParticle", Effect("Fire", particles, Vector3.zero));
        Make.Set(controller, "trailBoatParticles", new[] { Effect("Ship1Trail", particles, Vector3.zero) });
        Make.Set(controller, "trailBoatParticles2", new[] { Effect("Ship2Trail", particles, Vector3.zero) });

        GameObject balloon = Make.Object("Balloon");
        List<Transform> waypoints = new List<Transform>();
        foreach (Vector3 p in new[] { new Vector3(-60, 110, 120), new Vector3(60, 110, 120), new Vector3(0, 110, 180) })
        {
            waypoints.Add(Make.Object("BalloonWaypoint" + (waypoints.Count + 1), null, p).transform);
        }
        simpleWaypointMovement mover = balloon.AddComponent<simpleWaypointMovement>();
        Make.Set(mover, "waypoints", waypoints);
        Make.Set(mover, "speeds", new List<float> { 5, 5, 5 });
        Make.Set(mover, "loop", true);
        Make.Object("ShipsView").AddComponent<ShipsView>();

        GameObject settings = Make.Object("SettingsCanvas");
        Make.Text("Title", settings, "Settings");
        GetSlidersValue sliders = settings.AddComponent<GetSlidersValue>();
        Make.Set(sliders, "MainSetLog", Make.Slider("MainVolume", settings, 0, 1, 1));
        Make.Set(sliders, "FXSetLog", Make.Slider("FxVolume", settings, 0, 1, 1));
        Make.Set(sliders, "MusicSetLog", Make.Slider("MusicVolume", settings, 0, 1, 1));
        Slider sensitivity = Make.Slider("MouseSensitivity", settings, 0.1f, 5, 1);
        Make.Set(sliders, "mouseSensitivity", sensitivity);

        // The end screen: InformationData.canvasDeath; child 0 holds the win image, child 1 the defeat one.
        GameObject end = Make.Object("ConditionEndGame");
        Make.Object("WinImage", Make.Object("WinPanel", end)).AddComponent<Image>().enabled = false;
        Make.Object("DefeatImage", Make.Object("DefeatPanel", end)).AddComponent<Image>().enabled = false;

        InformationData data = Make.Object("InformationData").AddComponent<InformationData>();
        data.playerPrefab = goblin;
        data.boat1Prefab = ship1;
        data.boat2Prefab = ship2;
        data.cannonBallPrefab = cannonball;
        data.spawnPointsShipA = SpawnPoints(ship1);
        data.spawnPointsShipB = SpawnPoints(ship2);
        data.canvasDeath = end;

        GameObject network = Make.Object("NetworkController");
        network.AddComponent<PhotonView>();
        network.AddComponent<NetworkController>();

        GameObject camera = Make.Object("Main Camera", null, new Vector3(0, 80, -70));
        camera.tag = "MainCamera";
        camera.transform.localRotation = Quaternion.Euler(20, 0, 0);
        camera.AddComponent<Camera>();
        camera.AddComponent<PhotonView>();
        ControllerCamera cameraControl = camera.AddComponent<ControllerCamera>();
        // The camera takes the new sensitivity before it is saved, as ChangeMouseSensitivity asks.
        PlayerPrefWriter writer = settings.AddComponent<PlayerPrefWriter>();
        sensitivity.onValueChanged.AddListener(value => cameraControl.ChangeMouseSensitivity(value));
        sensitivity.onValueChanged.AddListener(value => writer.SetMouseSensitivity(sensitivity));
    }

    static Transform[] SpawnPoints(GameObject ship)
    {
        Transform points = ship.transform.Find("SpawnPoint");
        Transform[] list = new Transform[points.childCount];
        for (int i = 0; i < list.Length; i++)
        {
            list[i] = points.GetChild(i);
        }
        return list;
    }

    /// <summary>
    /// A ship, 20 long (x), 4 high, 8 wide, deck at y = 2. Bow at +X: two cannons there, the ammunition
    /// crate to port (+Z) between them and the spawn points, the helm and the lever panel aft; the repair
    /// zones along the starboard (-Z) rail, each facing its part across the deck. A goblin is spawned
    /// unturned, so on ShipNumero2 it faces port: Vertical walks across the deck, Horizontal along it.
    /// </summary>
    static GameObject Ship(string name, int number, Vector3 position, float yaw)
    {
        GameObject ship = Rotated(Make.Object(name, null, position), yaw);
        ship.tag = "Ship";
        ship.AddComponent<PhotonView>();
        ship.AddComponent<PhotonRigidbodyView>();
        Rigidbody body = ship.AddComponent<Rigidbody>();
        body.mass = 1000;
        body.drag = 0.5f;
        body.angularDrag = 2;
        body.useGravity = false;
        Box(ship, Vector3.zero, new Vector3(20, 4, 8), false);

        GameObject prop = Rotated(Make.Object("PropHorizontale", ship, new Vector3(-10, 0, 0)), 90);
        Make.Object("PropulsionZone", prop);
        Rotated(Make.Object("BabordProp", ship, new Vector3(0, 0, 4.5f)), 90);
        Rotated(Make.Object("TribordProp", ship, new Vector3(0, 0, -4.5f)), 90);
        Make.Object("FlotteurARD", ship, new Vector3(-8, 0, -3));
        Make.Object("FlotteurARG", ship, new Vector3(-8, 0, 3));
        Make.Object("FlotteurAVD", ship, new Vector3(8, 0, -3));
        Make.Object("FlotteurAVG", ship, new Vector3(8, 0, 3));

        // What a ball can hit before the hull: the sails above the deck, the generator on the bow's
        // lower half, the thrusters under the fore hull.
        GameObject zones = Make.Object("DamageZone", ship);
        Box(Make.Object("SailAv", zones), new Vector3(4, 6.5f, 0), new Vector3(0.6f, 7, 7), false);
        Box(Make.Object("SailAr", zones), new Vector3(-4, 6.5f, 0), new Vector3(0.6f, 7, 7), false);
        Box(Make.Object("Generator", zones), new Vector3(11, -1, 0), new Vector3(2, 2, 5), false);
        Box(Make.Object("Thrusters", zones), new Vector3(7, -3, 0), new Vector3(6, 2, 5), false);

        GameObject spawn = Make.Object("SpawnPoint", ship);
        Make.Object("Point1", spawn, new Vector3(0, 2, 0));
        Make.Object("Point2", spawn, new Vector3(0, 2, 1.5f));
        Make.Object("Point3", spawn, new Vector3(-1.5f, 2, -1.5f));

        Cannon("Ship" + number + "CannonLeft", ship, new Vector3(5, 2, 2));
        Cannon("Ship" + number + "CannonRight", ship, new Vector3(5, 2, -2));
        Station<Reload>("AmmunitionCrate", ship, new Vector3(2.5f, 2, 3.2f), 1.6f);
        Station<Drive>("Helm", ship, new Vector3(-5, 2, 0));

        GameObject repair = Make.Object("RepairZone", ship);
        Station<Repair>("SailRepair", repair, new Vector3(-2, 2, -3), 1.6f);
        Station<Repair>("ThrustersRepair", repair, new Vector3(-7, 2, -3), 1.6f);
        Station<Repair>("GeneratorRepair", repair, new Vector3(8, 2, -3), 1.6f);
        // The parts a goblin looks at to repair (layer 8), eye height 3.6 across the deck from their zones.
        RepairPart("MatRepair", ship, new Vector3(-2, 6, 0), new Vector3(1.6f, 8, 0.6f));
        RepairPart("ThrustersRepair", ship, new Vector3(-7, 3.5f, 0), new Vector3(1.6f, 3, 1.6f));
        RepairPart("GeneratorRepair", ship, new Vector3(8, 3.5f, 0), new Vector3(1.6f, 3, 1.6f));

        GameObject panel = Make.Object("LeverPanel", ship, new Vector3(-6.5f, 2, 1.5f));
        PanelMovement levers = panel.AddComponent<PanelMovement>();
        Make.Set(levers, "lever1", Make.Object("ThrustLever", panel));
        Make.Set(levers, "lever2", Make.Object("LiftLever", panel));
        Make.Set(levers, "lever3", Make.Object("TurnLever", panel));
        Make.Set(levers, "jauge", Make.Object("FuelGauge", panel));

        GameObject dashboard = Make.Object("Dashboard", ship, new Vector3(-6.5f, 3, -1.5f));
        ControllerBoat boat = ship.AddComponent<ControllerBoat>();
        boat.needleLogPos = Make.Object("EnemyNeedle", dashboard);
        boat.needleAltimeter = Make.Object("AltitudeNeedle", dashboard);
        boat.needleThrustRotation = Make.Object("TurnNeedle", dashboard);
        // A small tank (half full at start) so that fuel counts in a short match: 40 s at full thrust.
        boat.carburantMax = 600;
        Make.Set(boat, "hasSideThrust", true);
        Make.Set(boat, "multiplierAccel", 1f);
        Make.Set(boat, "FXPropulseurNormaux", Exhaust("EngineFlames", prop));
        Make.Set(boat, "FXPropulseurSmoke", Exhaust("EngineSmoke", prop));
        Make.Set(boat, "FXPropulseurBoost", Exhaust("EngineBoost", prop));
        return ship;
    }

    static GameObject Exhaust(string name, GameObject prop)
    {
        GameObject fx = Make.Object(name, prop);
        Effect("Left", fx, new Vector3(-1, 0, -1));
        Effect("Right", fx, new Vector3(1, 0, -1));
        return fx;
    }

    static void RepairPart(string name, GameObject ship, Vector3 position, Vector3 size)
    {
        GameObject part = Make.Object(name, ship, position);
        part.layer = RepairLayer;
        Box(part, Vector3.zero, size, true);
    }

    /// <summary>
    /// A cannon pointing along the ship's +X. Children as the scripts index them: 1 CC_Socle (the
    /// turning mount), whose child 1 is CC_CanonPivot (the barrel's pitch) with SpawnBoulet 2 ahead of
    /// it, CameraPosition behind it and the sight (Viseur), hidden until manned.
    /// </summary>
    static void Cannon(string name, GameObject ship, Vector3 position)
    {
        GameObject cannon = Rotated(Make.Object(name, ship, position), 90);
        cannon.tag = "Canon";
        cannon.AddComponent<PhotonView>();
        Make.Object("Base", cannon);
        GameObject socle = Make.Object("CC_Socle", cannon, new Vector3(0, 0.5f, 0));
        Make.Object("Mount", socle);
        GameObject pivot = Make.Object("CC_CanonPivot", socle, new Vector3(0, 1, 0));
        Make.Object("Barrel", pivot);
        Make.Object("SpawnBoulet", pivot, new Vector3(0, 0, 2));
        Make.Object("CameraPosition", pivot, new Vector3(0, 0.5f, -1.5f));
        Make.Object("Viseur", pivot, false).AddComponent<Image>();
        Box(cannon, new Vector3(0, 1.5f, 0), new Vector3(2, 3, 2), true);
        cannon.AddComponent<Tir>();
    }
}
