/*
 * Runs one gameplay session. On load it applies the configured time scale and may strip lens
 * flares, then spawns the selected vehicle at the spawn point and wires it into the camera or the
 * systems for the current game type. Coins in the scene are counted at start, and each SetCoinText
 * call refreshes the counter and declares a win once the collected count reaches the total.
 * GameOver clears gameStarted and runs a coroutine that raises OnPlayerDied, fades the screen,
 * shows the result panel and then freezes time and audio, unless ContinueToGame stops it first.
 * Play counters and unlocked levels persist in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TCS_GameplayHandler : MonoBehaviour
{
    private static TCS_GameplayHandler _Instance;
    /// <summary>
    /// Lazily finds the first handler in the scene and caches it; this stays null if none exists.
    /// </summary>
    public static TCS_GameplayHandler Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_GameplayHandler>();
            return _Instance;
        }
    }

    internal TCS_PlayerHandler playerHandler;
    public int CurrentLevel;

    public enum GameType
    {
        freeRoamMode,
        highwayMode,
        arenaMode
    };

    public enum DayType
    {
        day,
        night
    };

    public enum GameOverState
    {
        OutOfBattery,
        GameOver,
        Win
    };

    public GameType _gameType;
    public DayType _dayType;
    public Transform spawnPoint;
    internal GameObject[] playerCars;
    internal TCS_VehicleCamera vehicleCamera;
    internal bool gameStarted;
    private GameOverState gameOverState;

    public delegate void onPlayerDied();

    /// <summary>
    /// Raised at the start of DelayedGameOver for every end state, Win included.
    /// </summary>
    public static event onPlayerDied OnPlayerDied;

    public delegate void onPlayerSpawned(TCS_PlayerHandler player);
    /// <summary>
    /// Raised from SpawnPlayer before playerHandler is assigned, so subscribers should use the
    /// argument rather than that field.
    /// </summary>
    public static event onPlayerSpawned OnPlayerSpawned;

    void Awake()
    {
        // Awake runs before Start, so the time scale is set before the player spawns.
        Time.timeScale = TCS_Properties.Instance.timeScale;

        vehicleCamera = FindObjectOfType<TCS_VehicleCamera>();

        Light[] flaresLights = FindObjectsOfType<Light>();

        // The preference defaults to 1, so only an explicit 0 strips flares, and only from lights
        // and cameras that exist at this moment.
        if (PlayerPrefs.GetInt("LensFlares", 1) == 0)
        {
            foreach (Light light in flaresLights)
            {
                light.flare = null;
            }
            Camera[] flaresCameras = FindObjectsOfType<Camera>();
            foreach (Camera camera in flaresCameras)
            {
                if (camera.GetComponent<FlareLayer>())
                {
                    camera.GetComponent<FlareLayer>().enabled = false;
                }
            }
        }

        AdsHandler.Instance.ShowBanner();
    }

    void Start()
    {
        StartGame();

        // CoinsTotal is fixed at the coins present now; with none, 0 >= 0 makes the SetCoinText
        // call below end the round as a win at once.
        Coin[] coins = FindObjectsOfType<Coin>();
        CoinList = coins.ToList();
        CoinsTotal = CoinList.Count;
        SetCoinText();
    }
    public Text CoinsLeftTxt;
    [HideInInspector]
    public List<Coin> CoinList = new List<Coin>();

    public int CoinsCollected;
    public int CoinsTotal;

    public void SetCoinText()
    {
        string totalCoin = string.Empty;
        string coinsCollected = string.Empty;
        if (CoinsCollected < 10)
        {
            coinsCollected = "0" + CoinsCollected;
        }
        else
        {
            coinsCollected = CoinsCollected.ToString();
        }
        if (CoinsTotal < 10)
        {
            totalCoin = "0" + CoinsTotal;
        }
        else
        {
            totalCoin = CoinsTotal.ToString();
        }

        // The label uses the raw integers, so 3 of 12 collected shows "3/12".
        CoinsLeftTxt.text = CoinsCollected + "/" + CoinsTotal;

        if (CoinsCollected >= CoinsTotal)
        {
            Debug.Log("Area finished!");
            RCC_CreateAudioSource.NewAudioSource(this.gameObject, TCS_Properties.Instance.earnedCoin.ToString(), 0f, 0f, .3f, TCS_Properties.Instance.earnedCoin, false, true, true);
            // DontRequireReceiver makes this a no-op if nothing on this GameObject handles the
            // message.
            this.gameObject.SendMessage ("DisableController", SendMessageOptions.DontRequireReceiver);
			Instance.GameOver(GameOverState.Win);
        }
    }
	
    public void StartGame()
    {
        // An unset preference reads as 0, so the first vehicle in the list is spawned.
        SpawnPlayer(PlayerPrefs.GetInt("SelectedVehicleIndex"));
    }

    /// <summary>
    /// Counts seconds since the last continue; it starts at 60 and ContinueToGame resets it to 0.
    /// </summary>
    float cooldownTimeForVideoAd = 60;
    void Update()
    {
        cooldownTimeForVideoAd += Time.deltaTime;
    }

    void SpawnPlayer(int carIndex)
    {
        // carIndex indexes the vehicle list directly, so an out-of-range stored index throws here.
        GameObject player = Instantiate(TCS_PlayerVehicles.Instance.vehicles[carIndex].vehicle.gameObject, spawnPoint.position, spawnPoint.rotation);
        player.SendMessage("EnableController", SendMessageOptions.DontRequireReceiver);

        if (_dayType == DayType.night)
        {
            player.SendMessage("EnableLights", SendMessageOptions.DontRequireReceiver);
        }

        OnPlayerSpawned(player.GetComponent<TCS_PlayerHandler>());

        playerHandler = player.GetComponent<TCS_PlayerHandler>();

        // Free roam only attaches the camera; highway hands the player to road, traffic and coin
        // pooling, launches it, limits high-speed steering to 15 and moves the camera higher and
        // closer; arena gives the vehicle to the scene's arena handler and leaves the camera
        // alone. Each case sets gameStarted and increments its own play counter.
        switch (_gameType)
        {
            case GameType.freeRoamMode:
                vehicleCamera.SetPlayerCar(player.gameObject);
                PlayerPrefs.SetInt("FreeRoamPlays", PlayerPrefs.GetInt("FreeRoamPlays") + 1);
                gameStarted = true;
                break;

            case GameType.highwayMode:
                TCS_RoadPooling.Instance.reference = player.transform;
                TCS_TrafficPooling.Instance.playerVehicle = player.transform;
                TCS_CoinsPooling.Instance.playerVehicle = player.transform;
                // VelocityChange ignores mass, so the car starts already moving 100 units per
                // second along its forward axis.
                player.GetComponent<Rigidbody>().AddRelativeForce(Vector3.forward * 100f, ForceMode.VelocityChange);
                player.GetComponent<RCC_CarControllerV3>().highspeedsteerAngle = 15f;
                vehicleCamera.SetPlayerCar(player.gameObject);
                vehicleCamera.distance = 6.5f;
                vehicleCamera.height = 7.5f;
                vehicleCamera.reverseCam = false;
                PlayerPrefs.SetInt("TotalHighwayPlays", PlayerPrefs.GetInt("TotalHighwayPlays") + 1);
                gameStarted = true;
                break;

            case GameType.arenaMode:
                TCS_ArenaHandler arenaHandler = FindObjectOfType<TCS_ArenaHandler>();
                arenaHandler.playerVehicle = player.gameObject;
                PlayerPrefs.SetInt("TotalArenaPlays", PlayerPrefs.GetInt("TotalArenaPlays") + 1);
                gameStarted = true;
                break;
        }

        PlayerPrefs.SetInt("TotalPlays", PlayerPrefs.GetInt("TotalPlays") + 1);
    }
	public void GameOver(GameOverState state)
	{
		gameStarted = false;
		// Started by name so ContinueToGame can stop it with the same string.
		StartCoroutine("DelayedGameOver", state);
	}
	
    IEnumerator DelayedGameOver(GameOverState state)
    {
        OnPlayerDied();
        ScreenFader screenFader = FindObjectOfType<ScreenFader>();

        screenFader.StartFadeIn();
        // Waits frame by frame for the fade-in, shows an ad, then lets two frames pass before
        // fading back out.
        while(!screenFader.FadingInDone)
        {
              yield return null;
        }
       screenFader.ShowAdvertisement();
        yield return null;
        yield return null;

        screenFader.StartFadeOut();
        // Every third game over resets the counter and opens the rating prompt, e.g. a stored 2
        // becomes 3, which triggers it and stores 0.
        PlayerPrefs.SetInt("ratenow", PlayerPrefs.GetInt("ratenow") + 1);
        if (PlayerPrefs.GetInt("ratenow") >= 3)
        {
            PlayerPrefs.SetInt("ratenow", 0);
            WelbeVel.Rateme.RatemeHandler.Instance.SecureShowNow();
        }

        AdsHandler.Instance.HideBanner();

        switch (state)
        {
            case GameOverState.OutOfBattery:
                TCS_GameOverPanel.Instance.Show("Out Of Battery",playerHandler.totalCoins);
				playerHandler.gameObject.SendMessage("DisableEngine", SendMessageOptions.DontRequireReceiver);
                break;

            case GameOverState.GameOver:
                TCS_GameOverPanel.Instance.Show("Game Over", playerHandler.totalCoins);
                
                if (GoogleAnalyticsV4.instance != null)
                {
                    GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Player", "FAILED level: " + Instance.CurrentLevel, 1L);
                }

                break;

            case GameOverState.Win:
                TCS_GameOverPanel.Instance.Show("You Win", playerHandler.totalCoins);

                // The per-scene unlock count only ever rises to CurrentLevel + 1: winning level 2
                // with 2 unlocked stores 3, while with 5 unlocked nothing changes.
                if (Instance.CurrentLevel + 1 >= PlayerPrefs.GetInt("Game_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_LevelsUnlocked"))
                {
                    PlayerPrefs.SetInt("Game_" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "_LevelsUnlocked", Instance.CurrentLevel + 1);
                }

                if (GoogleAnalyticsV4.instance != null)
				{
					GoogleAnalyticsV4.instance.LogEvent("Gameplay", "Player", "WIN level: " + Instance.CurrentLevel, 1L);
				}

                break;
        }

        // Freezing comes last, after the panel is shown; WaitForSeconds loops such as the HUD
        // refresh stop advancing while the time scale is 0.
        Time.timeScale = 0f;
        AudioListener.pause = true;

    }

    /// <summary>
    /// Halts DelayedGameOver if it is still running, refills energy to 100, re-enables controller
    /// and engine, and restarts the ad cooldown.
    /// </summary>
    public void ContinueToGame()
    {
        StopCoroutine("DelayedGameOver");

        FindObjectOfType<TCS_PlayerHandler>().totalEnergy = 100;
        FindObjectOfType<TCS_PlayerHandler>().SendMessage("EnableController", SendMessageOptions.DontRequireReceiver);
        playerHandler.gameObject.SendMessage("EnableEngine", SendMessageOptions.DontRequireReceiver);
        cooldownTimeForVideoAd = 0;
        gameStarted = true;
    }
}
