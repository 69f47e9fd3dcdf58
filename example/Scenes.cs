/*
 * Registers four scenes with the host by build index, each with a builder that creates its objects
 * in code while the host is loading, so nothing wakes until the whole scene stands. Free roam,
 * highway and arena each call the shared gameplay builder first, for the settings, light, camera,
 * inactive car prefab, HUD, panels and gameplay handler. They then add their own ground, coins and
 * mode pieces. Small helpers make named objects, tagged trigger pickups and box colliders.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part: the build's scenes, made as Unity would load them from the scene files, with
/// blank placeholder clips, sprites and prefabs.
/// </summary>
public static class Scenes
{
    public const int MainMenu = 1, FreeRoam = 2, Highway = 3, Arena = 4;

    /// <summary>
    /// Free roam takes these by i % 4, so its twelve coins cycle through the four tags, three of
    /// each.
    /// </summary>
    static readonly string[] CoinTags = { "TwentyFiveCoins", "FiftyCoins", "HundredCoins", "FiveHundredCoins" };

    public static void Register()
    {
        // Layer 8 must be named before any scene builds, because the highway gives its traffic
        // cars their layer by this name.
        Host.Layers[8] = "TrafficCar";
        // Registering only stores the builder; it runs on each LoadScene of that index.
        Host.Register(MainMenu, "MainMenu", BuildMainMenu);
        Host.Register(FreeRoam, "FreeRoam", BuildFreeRoam);
        Host.Register(Highway, "Highway", BuildHighway);
        Host.Register(Arena, "Arena", BuildArena);
    }

    public static void BuildMainMenu()
    {
        // The main menu holds just this object, whose presence the program checks after returning
        // to the menu.
        Make("HouseAd").AddComponent<HouseAdOverride>();
    }

    /// <summary>
    /// Twelve coins along the road ahead, a battery, a dead zone and a magic box beside it.
    /// </summary>
    public static void BuildFreeRoam()
    {
        // The shared pieces are made first, and waking follows creation order, so they wake ahead
        // of this scene's ground and coins.
        BuildGameplay(TCS_GameplayHandler.GameType.freeRoamMode, TCS_GameplayHandler.DayType.day);
        // The ground is centred at y -0.5 and is 1 m tall, so its top lies at y 0; it spans x -200
        // to 200 and z -100 to 300.
        Box(Make("Ground", new Vector3(0, -0.5f, 100)), new Vector3(400, 1, 400), false);
        for (int i = 0; i < 12; i++)
            MakeCoin(CoinTags[i % 4], new Vector3(i % 2 == 0 ? -3 : 3, 0.75f, 20 + 15 * i));
        Pickup("Battery", new Vector3(20, 0.75f, 40));
        Pickup("DeadZone", new Vector3(-40, 0.75f, 100));
        Pickup("MagicBox", new Vector3(40, 0.75f, 100));
        // An empty object 30 m behind the origin; only its name and place are set.
        Make("platform02", new Vector3(0, 0, -30));
    }

    /// <summary>
    /// Three road pieces of 100 m, a traffic car on each side of the lane and one in it, and three
    /// coins, each kind in its pool.
    /// </summary>
    public static void BuildHighway()
    {
        BuildGameplay(TCS_GameplayHandler.GameType.highwayMode, TCS_GameplayHandler.DayType.day);
        GameObject[] roads = new GameObject[3];
        for (int i = 0; i < roads.Length; i++)
            roads[i] = Box(Make("Road" + i, new Vector3(0, -0.5f, 50 + 100 * i)), new Vector3(20, 1, 100), false).gameObject;
        // The field is set after AddComponent, but the pool does not wake until loading ends, so
        // it wakes with its roads in place.
        Make("RoadPooling").AddComponent<TCS_RoadPooling>().roads = roads;
        // Cars stand at z 60, 160 and 260, one on each road piece.
        GameObject[] trafficCars = { Make("TrafficCar0", new Vector3(2.2f, 0.75f, 60)), Make("TrafficCar1", new Vector3(-2.2f, 0.75f, 160)), Make("TrafficCar2", new Vector3(0, 0.75f, 260)) };
        foreach (GameObject trafficCar in trafficCars)
        {
            trafficCar.layer = LayerMask.NameToLayer("TrafficCar");
            Box(trafficCar, new Vector3(2, 1, 4), false);
        }
        Make("TrafficPooling").AddComponent<TCS_TrafficPooling>().trafficCars = trafficCars;
        // The coins stand at z 30, 130 and 230, again one per 100 m of pool length.
        Make("CoinsPooling").AddComponent<TCS_CoinsPooling>().coins = new[] { MakeCoin(CoinTags[0], new Vector3(0, 0.75f, 30)), MakeCoin(CoinTags[1], new Vector3(5, 0.75f, 130)), MakeCoin(CoinTags[2], new Vector3(5, 0.75f, 230)) };
    }

    /// <summary>
    /// Level 0 brings two AI cars; one coin stands aside, since a scene with none is won at Start.
    /// </summary>
    public static void BuildArena()
    {
        BuildGameplay(TCS_GameplayHandler.GameType.arenaMode, TCS_GameplayHandler.DayType.night);
        Box(Make("Ground", new Vector3(0, -0.5f, 0)), new Vector3(200, 1, 200), false);
        MakeCoin(CoinTags[2], new Vector3(40, 0.75f, -40));
        TCS_ArenaHandler arena = Make("ArenaHandler").AddComponent<TCS_ArenaHandler>();
        // A single level, index 0. The AI cars are made inactive, so only the copies the arena
        // handler instantiates at Start drive.
        arena.Levels = new[] { new TCS_ArenaHandler.Level { AiCars = new[] { AiCar(new Vector3(-15, 0.75f, 25)), AiCar(new Vector3(15, 0.75f, 25)) } } };
        arena.sparkPrefab = Make("Sparks");
        // The spark object is kept inactive as a template; Instantiate makes each copy active.
        arena.sparkPrefab.SetActive(false);
    }

    static void BuildGameplay(TCS_GameplayHandler.GameType gameType, TCS_GameplayHandler.DayType dayType)
    {
        TCS_Properties properties = Make("Properties").AddComponent<TCS_Properties>();
        properties.earnedCoin = new AudioClip("EarnedCoin");
        properties.energyBuzz = new AudioClip("EnergyBuzz");
        properties.nearMissAudioClip = new AudioClip("NearMiss");

        Make("Directional Light").AddComponent<Light>().flare = new Flare();
        GameObject camera = Make("Main Camera", new Vector3(0, 5, -10));
        camera.AddComponent<Camera>();
        camera.AddComponent<FlareLayer>();
        camera.AddComponent<TCS_VehicleCamera>();

        // The vehicle prefab, kept inactive as a prefab is.
        GameObject car = Make("PlayerCar");
        // The car is deactivated before its components are added, so none of them wakes, even
        // after loading, while the object stays inactive.
        car.SetActive(false);
        car.AddComponent<Rigidbody>();
        Box(car, new Vector3(2, 1, 4), false);
        car.AddComponent<RCC_CarControllerV3>();
        // Make sets the local position, so the wheel sits relative to the car.
        WheelCollider wheel = Make("FrontLeftWheel", new Vector3(-0.9f, -0.3f, 1.3f), car.transform).AddComponent<WheelCollider>();
        wheel.radius = 0.35f;
        wheel.suspensionDistance = 0.2f;
        Transform[] arrows = new Transform[3];
        for (int i = 0; i < arrows.Length; i++)
            arrows[i] = Make("Arrow" + i, new Vector3(0, 1.5f, 0), car.transform).transform;
        TCS_PlayerHandler player = car.AddComponent<TCS_PlayerHandler>();
        player.ArrowPointers = arrows;
        // The one vehicle sits at index 0.
        Make("PlayerVehicles").AddComponent<TCS_PlayerVehicles>().vehicles = new[] { new TCS_PlayerVehicles.PlayerVehicle { vehicle = player } };

        GameObject hud = Make("GameplayCanvas");
        TCS_MenuHandlerGameplay menu = Make("MenuHandler").AddComponent<TCS_MenuHandlerGameplay>();
        menu.gameplayCanvas = hud;
        menu.totalEnergyBar = Widget<Slider>("EnergyBar", hud);
        menu.nosBar = Widget<Slider>("NosBar", hud);
        menu.totalPointsLabel = Widget<Text>("PointsLabel", hud);
        menu.enemiesLeftLabel = Widget<Text>("EnemiesLeftLabel", hud);
        menu.overSpeedBarAnimator = Widget<Animator>("OverSpeedBar", hud);
        menu.overSpeedBarText = Widget<Text>("OverSpeedText", hud);
        menu.soundSprite = Widget<Image>("SoundButton", hud);
        menu.soundsONSprite = new Sprite { name = "SoundsOn" };
        menu.soundsOFFSprite = new Sprite { name = "SoundsOff" };
        menu.tiltInfo = Make("TiltInfo", Vector3.zero, hud.transform);
        menu.tiltInfo.SetActive(false);
        menu.optionsMenu = Make("OptionsMenu", Vector3.zero, hud.transform);
        menu.optionsMenu.SetActive(false);
        menu.gameoverCanvas = Make("GameOverCanvas");
        // FindObjectOfType looks only at active objects. While this canvas is hidden, its panel is
        // reached through gameoverCanvas, as the program does.
        menu.gameoverCanvas.SetActive(false);
        TCS_GameOverPanel panel = menu.gameoverCanvas.AddComponent<TCS_GameOverPanel>();
        panel.panel = Make("Panel", Vector3.zero, menu.gameoverCanvas.transform);
        // The panel stays hidden inside the canvas until TCS_GameOverPanel.Show activates it.
        panel.panel.SetActive(false);
        panel.titleText = Widget<Text>("Title", panel.panel);
        panel.coinsText = Widget<Text>("Coins", panel.panel);

        ScreenFader fader = Make("ScreenFader").AddComponent<ScreenFader>();
        fader.fadeImage = Widget<Image>("FadeImage", fader.gameObject);
        // Alpha 0 keeps the fade image transparent until ScreenFader raises it toward 1.
        fader.fadeImage.color = new Color(0, 0, 0, 0);
        GameObject viewport = Make("Viewport");
        viewport.AddComponent<TCS_Viewport>().pointsText = Widget<Text>("Points", viewport);
        GameObject hitText = Make("HitText");
        hitText.AddComponent<Text>();
        // The Text is added first because HitText.ShowText finds it with GetComponent.
        hitText.AddComponent<HitText>();

        PowerUps powerUps = Make("PowerUps").AddComponent<PowerUps>();
        powerUps.PowerUp_Speed = Widget<Image>("SpeedFill", hud);
        powerUps.PowerUp_Damage = Widget<Image>("DamageFill", hud);
        // The two power-ups stand 10 m to each side and 10 m ahead, and each is given the camera
        // as its target.
        powerUps.PU = new[] { MakePowerUp("PU_Speed", new Vector3(10, 0.75f, 10), camera.transform), MakePowerUp("PU_Damage", new Vector3(-10, 0.75f, 10), camera.transform) };
        Make("GoogleAnalytics").AddComponent<GoogleAnalyticsV4>();

        // The handler is made last among the shared pieces, so it wakes after everything it may
        // look up in them.
        TCS_GameplayHandler handler = Make("GameplayHandler").AddComponent<TCS_GameplayHandler>();
        handler._gameType = gameType;
        handler._dayType = dayType;
        handler.spawnPoint = Make("SpawnPoint", new Vector3(0, 1, 0)).transform;
        handler.CoinsLeftTxt = Widget<Text>("CoinsLeftLabel", hud);
    }

    /// <summary>
    /// With no parent, the local position is also the world position; it defaults to the origin.
    /// </summary>
    static GameObject Make(string name, Vector3 position = default, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = position;
        return go;
    }

    /// <summary>
    /// The new() constraint is required because AddComponent has it.
    /// </summary>
    static T Widget<T>(string name, GameObject parent) where T : Component, new()
    {
        return Make(name, Vector3.zero, parent.transform).AddComponent<T>();
    }

    static BoxCollider Box(GameObject go, Vector3 size, bool isTrigger)
    {
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    static GameObject Pickup(string tag, Vector3 position)
    {
        GameObject pickup = Make(tag, position);
        pickup.tag = tag;
        // A 1.5 m trigger cube. The object's name is also its tag, so pickups are told apart by
        // either.
        Box(pickup, new Vector3(1.5f, 1.5f, 1.5f), true);
        return pickup;
    }

    static GameObject MakeCoin(string tag, Vector3 position)
    {
        GameObject coin = Pickup(tag, position);
        coin.AddComponent<Coin>();
        return coin;
    }

    static PowerUp MakePowerUp(string tag, Vector3 position, Transform target)
    {
        PowerUp powerUp = Pickup(tag, position).AddComponent<PowerUp>();
        powerUp.Tar = target;
        return powerUp;
    }

    static GameObject AiCar(Vector3 position)
    {
        GameObject aiCar = Make("AiCar", position);
        // Deactivated at once, so this template never takes part itself; KillCar deactivates the
        // copies, and the arena counts inactive copies as down.
        aiCar.SetActive(false);
        aiCar.tag = "AiCar";
        Box(aiCar, new Vector3(2, 1, 4), false);
        aiCar.AddComponent<RCC_AICarController>();
        return aiCar;
    }
}
