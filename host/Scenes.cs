// The game's scenes, as the Unity scene files would hold them: the objects the scripts look up by
// name and tag, their components, and the fields and button listeners set in the inspector.
using SolviTro;
using SolviTro.Enviroment.Cars;
using SolviTro.Environment;
using SolviTro.Environment.BusStops;
using SolviTro.Environment.Pedestrians;
using SolviTro.Player;
using SolviTro.Preload;
using SolviTro.Save;
using SolviTro.Spawners;
using SolviTro.Store.Structure;
using SolviTro.Tools.Info;
using SolviTro.Tools.ObjectPoolSystem;
using SolviTro.UI;
using SolviTro.UI.About;
using SolviTro.UI.CameraControl;
using UnityEngine;
using UnityEngine.UI;
using static BusGame.Host.Inspector;

namespace BusGame.Host
{
    public static class Scenes
    {
        /// <summary>
        /// The index of each name here is its build index in Register, and scripts that load a
        /// scene by name must use these exact strings, as the "Credits" and "SolviTroGame"
        /// listeners below do.
        /// </summary>
        public static readonly string[] Names = { "_preload", "SolviTroGame", "Store", "Credits", "Sandbox" };

        /// <summary>
        /// Only records builders: the engine runs one inside Engine.Build when its scene loads, so
        /// nothing built here gets Awake until the builder returns. Update then reaches behaviours
        /// in the order their components were registered with the engine, across the whole builder.
        /// </summary>
        public static void Register(GameAssets assets)
        {
            // The preload scene builds no buttons, so it is the one scene given no EventSystem.
            Engine.RegisterScene(0, Names[0], () => Preload(assets));
            Engine.RegisterScene(1, Names[1], () => { Game(assets); WithEventSystem(); });
            Engine.RegisterScene(2, Names[2], () => { Store(assets); WithEventSystem(); });
            Engine.RegisterScene(3, Names[3], () => { Credits(); WithEventSystem(); });
            Engine.RegisterScene(4, Names[4], () => { Sandbox.Build(assets); WithEventSystem(); });
        }

        /// <summary>Last in the scene, so it delivers input after the scene's scripts have updated.</summary>
        static void WithEventSystem() => Obj("EventSystem").AddComponent<EventSystem>();

        static void Preload(GameAssets assets)
        {
            GameObject app = Obj("__app");
            Add<App>(app);
            Add<DDOL>(app);
            // GameManager is handed the same inventory asset that LevelManager and the store's
            // back end receive below, so all three hold one object.
            Add<GameManager>(app, ("playerInventory", assets.inventory));
            Add<SaveLoad>(app);
        }

        static void Game(GameAssets a)
        {
            // Loads _preload first when the scene is played without the __app object.
            Add<DevPreload>(Obj("DevPreload"));
            GameObject spawnPoint = Obj("PlayerStartPos");
            // Bounds take a centre and a full size: recycleBound spans x and y from -20 to 20 and
            // z from -20 to 100, so the spawners placed at z 50 and 60 lie inside it; deathBounds
            // spans -5 to 5 on each axis around the origin.
            Add<LevelManager>(Obj("LevelManager"), ("initSpeed", 1f), ("maxSpeed", 3f), ("acceleration", 0.1f),
                ("playerObj", a.busPrefab), ("playerStartPos", spawnPoint.transform),
                ("recycleBound", new Bounds(new Vector3(0, 0, 40), new Vector3(40, 40, 120))),
                ("deathBounds", new Bounds(Vector3.zero, new Vector3(10, 10, 10))),
                ("scoreConstants", a.scoreConstants), ("playerInventory", a.inventory),
                ("curveRadius", 400f), ("curveTop_Z", 40f), ("zoneDuration", 6f), ("transitionDuration", 3f));

            // The bus: its controller is added by PlayerBuilder when it wakes.
            GameObject bus = a.Mesh(Obj("Bus", tag: "Player"));
            // The count label is parented to the bus and starts at "0"; Bus receives it as its
            // count field.
            Text count = Label("PassengerCount", bus.transform, "0");
            Add<Bus>(bus, ("passengers", a.passengers), ("count", count));
            Add<PlayerBuilder>(bus);
            // A trigger on the bus, together with its Rigidbody, meets the physics step's rule
            // that a pair needs one trigger and at least one body, so colliders with no body, such
            // as the bound grid's, still raise trigger messages against it.
            BoxCollider body = bus.AddComponent<BoxCollider>();
            body.isTrigger = true;
            // Centred 1 up with height 2, the box spans y 0 to 2 above the bus origin; it is 1.8
            // wide and 4.5 long.
            body.size = new Vector3(1.8f, 2, 4.5f);
            body.center = new Vector3(0, 1, 0);
            // Kinematic, so the physics step never moves the bus by velocity or force; only
            // scripts move it.
            Add<Rigidbody>(bus, ("isKinematic", true));

            GameObject grid = Obj("BoundGrid");
            // This box is neither a trigger nor on a body, so it raises trigger messages only
            // against colliders that are triggers and have a body, such as the bus's and the
            // camera's.
            Add<BoxCollider>(grid, ("size", new Vector3(6, 2, 6)));
            Add<BoundGrid>(grid, ("LeftBound", new Bounds(Vector3.zero, new Vector3(1.5f, 2, 5))),
                ("CenterBound", new Bounds(Vector3.zero, new Vector3(1.5f, 2, 5))), ("RightBound", new Bounds(Vector3.zero, new Vector3(1.5f, 2, 5))));

            Add<InputManager>(Obj("InputManager"));
            GUI(a);
            Camera();

            // Spawners along the road, each with its pool.
            foreach (var (name, x) in new[] { ("PedestrianSpawnerLeft", -4f), ("PedestrianSpawnerRight", 4f) })
            {
                // The two spawners stand 4 to each side of the road centre and 50 ahead, each with
                // its own MutiplePooling of poolSize 4 over the passenger prefabs.
                GameObject spawner = Obj(name, null, new Vector3(x, 0, 50));
                Add<MutiplePooling>(spawner, ("poolSize", 4), ("ObjsToPool", a.passengerPrefabs));
                Add<PedestrianSpawner>(spawner, ("minGap", new Vector3(0, 0, 0)), ("maxGap", new Vector3(0, 0, 6)));
            }
            // Both stop spawns sit 3.5 from the centre, 60 ahead; a yaw of +90 on the left and -90
            // on the right turns each one's forward axis toward the road centre.
            Obj("LeftBusStopSpawn", null, new Vector3(-3.5f, 0, 60)).transform.eulerAngles = new Vector3(0, 90, 0);
            Obj("RightBusStopSpawn", null, new Vector3(3.5f, 0, 60)).transform.eulerAngles = new Vector3(0, -90, 0);
            GameObject stops = Obj("BusStopSpawner");
            Add<MutiplePooling>(stops, ("poolSize", 2), ("ObjsToPool", a.busStopPrefabs));
            Add<BusStopInstantiation>(stops);

            GameObject traffic = Obj("AIManager");
            var lanes = new Transform[3];
            // x = 2 * (i - 1) places the lanes at x -2, 0 and 2, all 60 ahead, as children of
            // AIManager.
            for (int i = 0; i < 3; i++) lanes[i] = Obj("Lane" + i, traffic.transform, new Vector3(2 * (i - 1), 0, 60)).transform;
            Add<MutiplePooling>(traffic, ("poolSize", 3), ("ObjsToPool", a.cars));
            Add<AIManager>(traffic, ("laneTransforms", lanes));

            GameObject road = Obj("RoadSpawner");
            // Road prefabs come from the engine's resources: LoadAll matches "prefabs/roads"
            // itself and every key under "prefabs/roads/", so road assets must be registered under
            // those paths.
            Add<ResourcePooling>(road, ("poolSize", 5), ("resourceDir", "prefabs/roads"));
            Add<RoadSpawner>(road);

            GameObject skyline = a.Mesh(Obj("Skyline", null, new Vector3(0, 20, 300)));
            Add<Parallax>(skyline, ("localSpeed", 0.2f));
            Add<RollerSpin>(a.Mesh(Obj("Roller", null, new Vector3(-8, 0, 20))));
        }

        static void Camera()
        {
            // CameraDuck is placed at (0, -1.5, 1) while CameraNormal gets no position; both are
            // bare objects whose transforms CameraTransitionDucking receives.
            GameObject normal = Obj("CameraNormal"), duck = Obj("CameraDuck", null, new Vector3(0, -1.5f, 1));
            GameObject target = Obj("CameraTarget", null, new Vector3(0, 1, 4));
            GameObject camera = Obj("Main Camera", null, new Vector3(0, 5, -7));
            camera.AddComponent<Camera>();
            // A trigger box 4 wide, 12 tall and 4 deep on a kinematic body lets TunnelTrigger, on
            // the same object, receive trigger messages without the physics step ever moving the
            // camera.
            Add<BoxCollider>(camera, ("size", new Vector3(4, 12, 4)), ("isTrigger", true));
            Add<Rigidbody>(camera, ("isKinematic", true));
            // This one TunnelTrigger instance is also handed to CameraTransitionDucking as trigr.
            TunnelTrigger trigger = Add<TunnelTrigger>(camera);
            Add<CamInterpMovement>(camera, ("source", camera.transform), ("target", target.transform), ("finalAngle", 16f));
            Add<CameraTransitionDucking>(camera, ("DuckTarget", duck.transform), ("Normal", normal.transform), ("trigr", trigger));
            Add<CameraMovement>(camera, ("timeUntilDestination", 0.5f));
        }

        /// <summary>
        /// Every screen canvas gets a one-second fadeIn; the out parameter hands it back, so GUI
        /// can pass each fade to GUIManager alongside its canvas.
        /// </summary>
        static GameObject Screen(string name, Transform parent, out fadeIn fade)
        {
            GameObject canvas = Canvas(name, parent);
            fade = Add<fadeIn>(canvas, ("totalTime", 1f));
            return canvas;
        }

        static void GUI(GameAssets a)
        {
            GameObject gui = Obj("GUIManager");

            GameObject menu = Screen("MainMenuCanvas", gui.transform, out fadeIn menuFade);
            // The CreditsScript on the menu exists for the Credits button, whose scene name must
            // equal Names[3].
            CreditsScript credits = Add<CreditsScript>(menu);
            Button play = Button("PlayButton", menu.transform, "Play");
            Button leader = Button("LeaderButton", menu.transform, "Leaderboard");
            Button store = Button("StoreButton", menu.transform, "Store");
            Button("CreditsButton", menu.transform, "Credits", () => credits.LoadScene("Credits"));
            GameObject leaderboard = Panel("LeaderboardPanel", menu.transform);
            Label("LeaderboardTitle", leaderboard.transform, "Leaderboard");
            Button exitLeader = Button("ExitLeaderButton", leaderboard.transform, "Back");
            // OptionsPanel is the one panel made with false, and only OptionsButton and its Back
            // button switch it; while it is inactive the engine wakes none of its behaviours,
            // SettingsScript included.
            GameObject options = Panel("OptionsPanel", menu.transform, false);
            Button("OptionsButton", menu.transform, "Options", () => options.SetActive(true));
            SettingsScript settings = Add<SettingsScript>(options);
            Button("MusicOff", options.transform, "Music off", settings.MusicOff);
            Button("MusicOn", options.transform, "Music on", settings.MusicOn);
            Button("HudDebugOn", options.transform, "HUD debug on", settings.HudDebugOn);
            Button("HUDDebugOff", options.transform, "HUD debug off", settings.HUDDebugOff);
            Button("ExitOptionsButton", options.transform, "Back", () => options.SetActive(false));
            GameObject about = Panel("AboutPanel", menu.transform);
            Add<About>(about);
            Label("VersionInfo", about.transform);
            Add<MainMenuHandler>(menu, ("playButton", play), ("leaderButton", leader), ("exitLeaderButton", exitLeader),
                ("storeButton", store), ("LeaderboardPanel", leaderboard));

            GameObject hud = Screen("HUDCanvas", gui.transform, out fadeIn hudFade);
            Label("score_num", hud.transform, "0");
            Label("coins_earned", hud.transform, "0");
            Label("Multiplier", hud.transform, "x1");
            Picture("mult_timer_bar", hud.transform);
            // The four colour buttons start at "0" and reach HUDHandler only as GameObjects.
            GameObject orange = Button("Orange", hud.transform, "0").gameObject, purple = Button("Purple", hud.transform, "0").gameObject;
            GameObject yellow = Button("Yellow", hud.transform, "0").gameObject, green = Button("Green", hud.transform, "0").gameObject;
            GameObject pause = Button("Pause", hud.transform, "II").gameObject;
            GameObject radar = Panel("BusStopRadar", hud.transform);
            GameObject[] images = new GameObject[6];
            // The order matters: HUDHandler below reads images[0] as orange through images[5] as
            // left, so these names and those indices must change together.
            string[] imageNames = { "OrangeImage", "PurpleImage", "YellowImage", "GreenImage", "RightImage", "LeftImage" };
            for (int i = 0; i < images.Length; i++) images[i] = Picture(imageNames[i], radar.transform).gameObject;
            GameObject fuel = Panel("FuelPointer", hud.transform);
            Label("FrameCounter", hud.transform).gameObject.AddComponent<FrameCounter>();
            // Each zone gets a CanvasGroup and a TouchEvents bound to its action; SendPressedEvent
            // is true only for LeftZone and RightZone.
            foreach (var (zone, action) in new[] { ("LeftZone", TouchEvents.TouchZoneActions.Left), ("RightZone", TouchEvents.TouchZoneActions.Right),
                ("ActionZone", TouchEvents.TouchZoneActions.ActionButton), ("PauseZone", TouchEvents.TouchZoneActions.Pause) })
            {
                GameObject z = Panel(zone, hud.transform);
                z.AddComponent<CanvasGroup>();
                Add<TouchEvents>(z, ("TouchBindings", action), ("SendPressedEvent", zone == "LeftZone" || zone == "RightZone"));
            }
            // emptyAngle 90 and fullAngle -90 lie 180 degrees apart for the FuelPointer transform.
            Add<HUDHandler>(hud, ("Orange", orange), ("Purple", purple), ("Yellow", yellow), ("Green", green), ("Pause", pause),
                ("OrangeImage", images[0]), ("PurpleImage", images[1]), ("YellowImage", images[2]), ("GreenImage", images[3]),
                ("RightImage", images[4]), ("LeftImage", images[5]), ("FuelPointer", fuel.transform),
                ("emptyAngle", 90f), ("fullAngle", -90f));

            GameObject paused = Screen("PauseCanvas", gui.transform, out fadeIn pauseFade);
            Label("PausedTitle", paused.transform, "Paused");
            // PausePauseButton belongs to the pause canvas and is a different button from the
            // HUD's Pause.
            Add<PauseMenuHandler>(paused, ("resumeButton", Button("ResumeButton", paused.transform, "Resume")),
                ("mainMenuButton", Button("PauseMainMenuButton", paused.transform, "Main menu")),
                ("restartButton", Button("PauseRestartButton", paused.transform, "Restart")),
                ("pauseButton", Button("PausePauseButton", paused.transform, "II")));

            GameObject over = Screen("GameOverCanvas", gui.transform, out fadeIn overFade);
            Label("GameOverTitle", over.transform, "Game over");
            Add<GameOverMenuHandler>(over, ("scoreText", Label("FinalScore", over.transform)), ("multiplierText", Label("FinalMultiplier", over.transform)),
                ("distanceText", Label("FinalDistance", over.transform)), ("currencyText", Label("FinalCurrency", over.transform)),
                ("restartButton", Button("RestartButton", over.transform, "Restart")), ("mainMenuButton", Button("MainMenuButton", over.transform, "Main menu")));

            // Added last in GUI, once every canvas, panel and fade it is given already exists.
            Add<GUIManager>(gui, ("mainMenuCanvas", menu), ("PauseCanvas", paused), ("HUDCanvas", hud), ("GameOverCanvas", over),
                ("LeaderboardPanel", leaderboard), ("OptionsPanel", options),
                ("mainMenuFade", menuFade), ("pauseFade", pauseFade), ("HUDFade", hudFade), ("gameOverFade", overFade));
        }

        static void Store(GameAssets a)
        {
            // The store's back end is loaded with the scene, so it starts fresh on every visit.
            StoreBackEnd backEnd = Asset<StoreBackEnd>("StoreBackEnd", ("mainShelf", a.mainShelf), ("_inventory", a.inventory));
            GameObject canvas = Canvas("StoreCanvas");
            GameObject display = a.Mesh(Obj("Display", null, new Vector3(0, 0, 5)));
            // The display mesh sits 5 ahead of the origin and is given a rotationSpeed of 30.
            Add<SolviTro.Store.Display.Rotation>(display, ("rotationSpeed", 30f));
            Button action = Button("ActionButton", canvas.transform, "Buy");
            // The highlight Light is on its own root object, not under the store canvas.
            Add<SolviTro.Store.Display.Store>(Obj("Store"), ("backEnd", backEnd), ("display", display),
                ("left", Button("LeftButton", canvas.transform, "<")), ("right", Button("RightButton", canvas.transform, ">")),
                ("action", action), ("exit", Button("ExitButton", canvas.transform, "Exit")),
                ("playerMoney", Label("Money", canvas.transform)), ("itemCost", Label("Cost", canvas.transform)),
                ("highlight", Obj("Highlight").AddComponent<Light>()), ("lockPanel", Panel("LockPanel", canvas.transform)));
        }

        static void Credits()
        {
            GameObject canvas = Canvas("CreditsCanvas");
            Panel("CreditsText", canvas.transform);
            CreditsScript credits = Add<CreditsScript>(Obj("Credits"));
            // "SolviTroGame" must equal Names[1] for Back to reach the game scene.
            Button("BackButton", canvas.transform, "Back", () => credits.LoadScene("SolviTroGame"));
            Button("WebsiteButton", canvas.transform, "Website", () => credits.OpenURL("https://www.example.com/"));
            Button("ShowCreditsButton", canvas.transform, "Credits", credits.ReadCreditsFile);
        }
    }
}
