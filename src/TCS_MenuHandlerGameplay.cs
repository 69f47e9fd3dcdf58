/*
 * Runs the in-game HUD and pause menu. While enabled it listens to the gameplay handler's static
 * spawn and death events, caches the spawned player and its car controller, and a coroutine
 * refreshes the energy, nitro, coin, arena and over-speed displays every 0.04 seconds. The options
 * toggle pauses time and audio and hides the banner, and toggling again restores them. The
 * "PlayerVolume" preference uses 0 for sound on and 1 for off. Other buttons reset the car to the
 * spawn point, reload the scene or load scene index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;

public class TCS_MenuHandlerGameplay : MonoBehaviour
{
    private static TCS_MenuHandlerGameplay _Instance;
    public static TCS_MenuHandlerGameplay Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_MenuHandlerGameplay>();
            return _Instance;
        }
    }

    internal TCS_PlayerHandler playerHandler;
    RCC_CarControllerV3 playerCar;
    public Slider totalEnergyBar;
    public Text totalPointsLabel;
    public Slider nosBar;
    public Text enemiesLeftLabel;

    public Animator overSpeedBarAnimator;
    public Text overSpeedBarText;

    public GameObject gameplayCanvas, gameoverCanvas;
    public GameObject optionsMenu;
    public Image soundSprite;
    public Sprite soundsONSprite, soundsOFFSprite;
    public bool optionsMenuOn = false;
    public bool soundsOn = false;
    public GameObject tiltInfo;

    void Start()
    {
		// A missing key and 0 both mean sound on; any other stored value mutes.
		if (PlayerPrefs.HasKey("PlayerVolume") == false) {
			AudioListener.volume = 1;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;
		} else {
			if (PlayerPrefs.GetInt("PlayerVolume") == 0) {
				AudioListener.volume = 1;
				soundSprite.sprite = soundsONSprite;
				soundsOn = true;
			} else {
				AudioListener.volume = 0;
				soundSprite.sprite = soundsOFFSprite;
				soundsOn = false;
			}
		}

        // AudioListener.pause is global and game over or the options menu leave it true, so it is
        // cleared when this scene starts.
        AudioListener.pause = false;
        StartCoroutine("LateDisplay");
    }

    void OnEnable()
    {
		// The events are static, so handlers are added here and removed in OnDisable to avoid
		// holding on to a disabled or destroyed menu.
		TCS_GameplayHandler.OnPlayerSpawned += GameplayHandler_OnPlayerSpawned;
		TCS_GameplayHandler.OnPlayerDied += GameplayHandler_OnPlayerDied;
        // Stopping first keeps an earlier LateDisplay loop from running next to the new one when
        // the menu is re-enabled.
        StopAllCoroutines();
        StartCoroutine("LateDisplay");
    }

	private void GameplayHandler_OnPlayerSpawned(TCS_PlayerHandler player)
	{
		playerHandler = player;

        // Vehicles without a car controller leave playerCar unset, and LateDisplay then shows an
        // empty nitro bar.
        if (player.GetComponent<RCC_CarControllerV3>())
        {
            playerCar = player.GetComponent<RCC_CarControllerV3>();
        }

        // A chopper player shows the tilt hint and hides an object named "platform02" if one
        // exists.
        if (player.GetComponent<ChopperController>())
        {
            if (tiltInfo)
            {
                tiltInfo.SetActive(true);
            }
            if (GameObject.Find("platform02"))
            {
                GameObject.Find("platform02").SetActive(false);
            }
        }
    }

	private void GameplayHandler_OnPlayerDied()
	{
		gameplayCanvas.SetActive(false);
		gameoverCanvas.SetActive(true);
	}

	/// <summary>
	/// Uses scaled time, so it pauses while the time scale is 0, and it updates nothing until a
	/// player has spawned.
	/// </summary>
	IEnumerator LateDisplay()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.04f);
            
            if (playerHandler)
            {
                // Energy and nitro are 0 to 100 values scaled to 0 to 1, e.g. energy 75 sets 0.75.
                totalEnergyBar.value = playerHandler.totalEnergy / 100f;

                if (playerCar)
                {
                    nosBar.value = playerCar.NoS / 100f;
                }
                else
                {
                    nosBar.value = 0f;
                }

                totalPointsLabel.text = playerHandler.totalCoins.ToString();

                if (TCS_ArenaHandler.Instance)
                {
                    // Shows destroyed AI cars over the AI car count of the current level, e.g.
                    // "2/5"; CurrentLevel indexes Levels directly.
                    enemiesLeftLabel.text = TCS_ArenaHandler.Instance.diedAICars.ToString() + "/" + TCS_ArenaHandler.Instance.Levels[TCS_GameplayHandler.Instance.CurrentLevel].AiCars.Length.ToString();
                }

                // The over-speed bar stays up while speed is at or above the configured minimum
                // and shows the coins earned from it.
                if (playerHandler.speed >= TCS_Properties.Instance.minimumSpeedForOverSpeed)
                {
                    overSpeedBarAnimator.SetBool("BarEnabled", true);
                    overSpeedBarText.text = playerHandler.overSpeedCoins.ToString();
                }
                else
                {
                    overSpeedBarAnimator.SetBool("BarEnabled", false);
                }
            }

        }
    }

    /// <summary>
    /// Hides the options menu first, then activates the given menu; null only hides it.
    /// </summary>
    public void EnableMenu(GameObject activeMenu)
    {
        if (activeMenu == null)
        {
            optionsMenu.SetActive(false);
            return;
        }

        optionsMenu.SetActive(false);
        activeMenu.SetActive(true);
    }


    /// <summary>
    /// Each call flips between paused-with-options-open and resumed at the configured time scale.
    /// </summary>
    public void OptionsMenu()
    {
        if (!optionsMenuOn)
        {
            AdsHandler.Instance.HideBanner();
            EnableMenu(optionsMenu);
            Time.timeScale = 0f;
            optionsMenuOn = true;
            AudioListener.pause = true;
        }
        else
        {
            AdsHandler.Instance.ShowBanner();
            EnableMenu(null);
            Time.timeScale = TCS_Properties.Instance.timeScale;
            optionsMenu.SetActive(false);
            optionsMenuOn = false;
            AudioListener.pause = false;
        }
    }

    /// <summary>
    /// Flips the stored preference; since an unset key reads as 0, the first press mutes.
    /// </summary>
    public void EnableSound()
    {
		if (PlayerPrefs.GetInt("PlayerVolume") == 0) {
			PlayerPrefs.SetInt("PlayerVolume", 1);
			AudioListener.volume = 0f;
			soundSprite.sprite = soundsOFFSprite;
			soundsOn = false;
		} else {
			PlayerPrefs.SetInt("PlayerVolume", 0);
			AudioListener.volume = 1f;
			soundSprite.sprite = soundsONSprite;
			soundsOn = true;
		}
    }

    /// <summary>
    /// Moves the first TCS_PlayerHandler found back to the spawn point and zeroes linear and
    /// angular velocity so it carries no momentum.
    /// </summary>
    public void ResetCar()
    {
        FindObjectOfType<TCS_PlayerHandler>().transform.position = TCS_GameplayHandler.Instance.spawnPoint.transform.position;
        FindObjectOfType<TCS_PlayerHandler>().transform.rotation = TCS_GameplayHandler.Instance.spawnPoint.transform.rotation;
        FindObjectOfType<TCS_PlayerHandler>().GetComponent<Rigidbody>().velocity = Vector3.zero;
        FindObjectOfType<TCS_PlayerHandler>().GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
    }

    public void RestartScene()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
    }

    public void MainMenu()
    {
        // Audio pause is global, so it is cleared before leaving for build index 1.
        AudioListener.pause = false;
        SceneManager.LoadScene(1);
    }

    void OnDisable()
    {
        TCS_GameplayHandler.OnPlayerSpawned -= GameplayHandler_OnPlayerSpawned;
        TCS_GameplayHandler.OnPlayerDied -= GameplayHandler_OnPlayerDied;
    }
}
