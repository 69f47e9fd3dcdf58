using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test loads one of the example's scenes and plays as the host and the player would.
/// </summary>
public class GameplayTests
{
    readonly StringWriter log = new StringWriter();

    public GameplayTests()
    {
        Scenes.Register();
        // The last test's scene is unloaded first, so its player banks its coins before the reset.
        SceneManager.LoadScene(Scenes.MainMenu);
        // Cleared after the menu load, so keys such as TotalPlays and ratenow start at zero and
        // the checks can expect exactly 1 after one round.
        PlayerPrefs.DeleteAll();
        // Redirected last, so output from the reset goes to the previous writer and log holds only
        // this test's lines.
        Console.SetOut(log);
    }

    static TCS_MenuHandlerGameplay Hud => TCS_MenuHandlerGameplay.Instance;
    static string Title => Hud.gameoverCanvas.GetComponent<TCS_GameOverPanel>().titleText.text;
    static string Message => GameObject.FindObjectOfType<HitText>().GetComponent<Text>().text;

    static TCS_PlayerHandler Play(int scene)
    {
        // Loading alone is not enough: the test looks up the player only after one 0.02 s frame,
        // the point at which StartARound expects the round to have begun.
        SceneManager.LoadScene(scene);
        Host.Frame(0.02f);
        return GameObject.FindObjectOfType<TCS_PlayerHandler>();
    }

    static void Run(float seconds)
    {
        // The count of frames is found by comparing i with seconds * 50, so a fractional count
        // rounds up. For example, Run(10f / 60f) gives 8.33, which becomes 9 frames, and Ram at
        // 4.9 m/s asks for 102.04 frames and runs 103.
        for (int i = 0; i < seconds * 50; i++)
            Host.Frame(0.02f);
    }

    /// <summary>
    /// Drives the car through the object, from 5 m before it to 5 m past it.
    /// </summary>
    static void Ram(TCS_PlayerHandler player, GameObject target, float speed)
    {
        // The car is set 5 m before the target on the world z axis and drives along +z, whatever
        // the car's heading.
        Rigidbody body = player.GetComponent<Rigidbody>();
        player.transform.position = target.transform.position - new Vector3(0, 0, 5);
        body.velocity = new Vector3(0, 0, speed);
        // Covering 10 m at this speed takes 10 / speed seconds: at 10 m/s that is 1 s, or 50
        // frames. The car ends 5 m past the target.
        Run(10f / speed);
        // Stopped here so that the car does not drift into other objects during later Run calls.
        body.velocity = Vector3.zero;
    }

    [Theory]
    [InlineData(Scenes.FreeRoam, "FreeRoamPlays", 12)]
    [InlineData(Scenes.Highway, "TotalHighwayPlays", 3)]
    [InlineData(Scenes.Arena, "TotalArenaPlays", 1)]
    public void StartARound(int scene, string playsKey, int coins)
    {
        SceneManager.LoadScene(scene);
        // The spawn point is turned before the first frame, which is when the test expects the
        // player to be placed.
        TCS_GameplayHandler.Instance.spawnPoint.rotation = Quaternion.Euler(0, 90, 0);
        Host.Frame(0.02f);
        TCS_PlayerHandler player = GameObject.FindObjectOfType<TCS_PlayerHandler>();
        TCS_GameplayHandler handler = TCS_GameplayHandler.Instance;
        RCC_CarControllerV3 car = player.GetComponent<RCC_CarControllerV3>();

        Assert.True(handler.gameStarted && car.canControl && AdsHandler.Instance.bannerShown);
        // The light check compares with scene == Arena, so it requires lights on in the arena and
        // off in the other two scenes.
        Assert.Equal(scene == Scenes.Arena, car.lightsOn); // the arena is played at night
        Assert.Equal(0.75f, player.transform.position.y, 3); // on the ground
        Assert.Same(player, Hud.playerHandler);
        Assert.Equal(1, PlayerPrefs.GetInt(playsKey));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalPlays"));
        Assert.Equal("0/" + coins, handler.CoinsLeftTxt.text);
        // The vehicle camera is expected to follow the player everywhere except the arena.
        Assert.Equal(scene != Scenes.Arena, handler.vehicleCamera.playerCar == player.transform);
        if (scene == Scenes.Highway)
        {
            Vector3 push = player.GetComponent<Rigidbody>().velocity;
            // A yaw of 90 makes Transform.Rotate turn forward (0,0,1) into (1,0,0): Spin on z and
            // x with 90° gives z = 0 and x = 1. The push of 100 therefore lands on x, not z.
            Assert.Equal(100f, push.x, 2); // along the rotated spawn point
            Assert.Equal(0f, push.z, 2);
            Assert.Equal(15f, car.highspeedsteerAngle);
            Assert.Equal((6.5f, 7.5f), (handler.vehicleCamera.distance, handler.vehicleCamera.height));
            Assert.Same(player.transform, TCS_TrafficPooling.Instance.playerVehicle);
        }
        if (scene == Scenes.Arena)
            Assert.Same(player.gameObject, TCS_ArenaHandler.Instance.playerVehicle);
    }

    [Fact]
    public void StartWithoutLensFlaresInAChopper()
    {
        // The preference and the extra controller are both put in place before the first frame, so
        // they are already there when the round starts.
        PlayerPrefs.SetInt("LensFlares", 0);
        SceneManager.LoadScene(Scenes.FreeRoam);
        TCS_PlayerVehicles.Instance.vehicles[0].vehicle.gameObject.AddComponent<ChopperController>();
        Host.Frame(0.02f);

        Assert.True(GameObject.FindObjectOfType<Light>().flare == null);
        Assert.False(GameObject.FindObjectOfType<FlareLayer>().enabled);
        Assert.True(Hud.tiltInfo.activeSelf);
        Assert.Null(GameObject.Find("platform02"));
    }

    static PowerUp PowerUp(string tag)
    {
        // Single throws unless exactly one power-up has the tag. The object is switched on
        // directly rather than waiting for the game to show one.
        PowerUp powerUp = GameObject.FindObjectOfType<PowerUps>().PU.Single(pu => pu.CompareTag(tag));
        powerUp.gameObject.SetActive(true);
        return powerUp;
    }

    [Fact]
    public void PowerUpsShowUpAndLastFiveSeconds()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        PowerUps powerUps = GameObject.FindObjectOfType<PowerUps>();
        RCC_CarControllerV3 car = player.GetComponent<RCC_CarControllerV3>();
        // None is active at 2.52 s and one is active at 3.52 s, so the first power-up must appear
        // between those times.
        Run(2.5f);
        Assert.DoesNotContain(powerUps.PU, pu => pu.gameObject.activeSelf);
        Run(1f);
        Assert.Single(powerUps.PU, pu => pu.gameObject.activeSelf);

        Ram(player, PowerUp("PU_Speed").gameObject, 10f);
        Assert.Equal("Double speed!", Message);
        Assert.Equal(2f, car._boostInput);
        Assert.InRange(car.NoS, 2f, 100f);
        Assert.InRange(powerUps.PowerUp_Speed.fillAmount, 0.5f, 0.99f);
        Run(5f);
        // NoS is emptied after the effect has run out, so the next check sees boost input back at
        // 1 from the power-up ending, not from spent nitro.
        car.NoS = 0f;
        Run(0.5f);
        Assert.Equal((1f, 0f), (car._boostInput, car.NoS));

        Ram(player, PowerUp("PU_Damage").gameObject, 10f);
        Assert.Equal("Double damage!", Message);
        Assert.True(player.Power_DoubleDamage);
        Run(5f);
        Assert.False(player.Power_DoubleDamage);
    }

    [Fact]
    public void EnergyDrainsRefillsAndRunsOut()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        Run(1f);
        // The range allows for the extra frame that Play runs. At about 2 per second, 51 frames
        // leave 97.96.
        Assert.InRange(player.totalEnergy, 97.9f, 98.1f);
        Ram(player, GameObject.Find("Battery"), 10f);
        Assert.InRange(player.totalEnergy, 128.9f, 129.1f); // 98, less 2 on the way, plus 33

        // This small remainder runs out within the second. The check then expects energy held at
        // exactly 0, not below it.
        player.totalEnergy = 0.01f;
        Run(1f);
        Assert.Equal(0f, player.totalEnergy);
        Assert.Equal("Out Of Battery", Title);
        RCC_CarControllerV3 car = player.GetComponent<RCC_CarControllerV3>();
        Assert.False(car.engineRunning || car.canControl);
        // ratenow counts game overs. RatingEveryThirdGameOverAndUnlocksNeverGoDown expects it back
        // at 0 after the third one.
        Assert.Equal(1, PlayerPrefs.GetInt("ratenow")); // one game over
    }

    [Fact]
    public void CollectCoinsOnceTheGameHasStarted()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        TCS_GameplayHandler handler = TCS_GameplayHandler.Instance;
        Coin[] coins = handler.CoinList.ToArray();
        // With the round marked as not started, driving through a coin must leave it active. The
        // flag is restored before the same coin is rammed again.
        handler.gameStarted = false;
        Ram(player, coins[0].gameObject, 10f);
        Assert.True(coins[0].gameObject.activeSelf);
        handler.gameStarted = true;

        Ram(player, coins[0].gameObject, 10f);
        // One coin pays 25 and is removed from CoinList, leaving 11 of 12.
        Assert.Equal((25, "+25", "1/12", 11), (player.totalCoins, TCS_Viewport.Instance.pointsText.text, handler.CoinsLeftTxt.text, handler.CoinList.Count));
        Assert.True(player.GetComponentInChildren<AudioSource>().isPlaying);
        Ram(player, coins[1].gameObject, 10f);
        Assert.Equal("10 Coins left!", Message);
        // Skip(2).Take(8) drives through coins 2 to 9, so 10 are collected. The two that remain
        // are expected to have one active arrow each.
        foreach (Coin coin in coins.Skip(2).Take(8))
            Ram(player, coin.gameObject, 10f);
        Assert.Equal(2, player.ArrowPointers.Count(arrow => arrow.gameObject.activeSelf));
        Ram(player, coins[10].gameObject, 10f);
        Ram(player, coins[11].gameObject, 10f);
        Run(1f);
        Assert.Equal((2025, "12/12", "You Win"), (player.totalCoins, handler.CoinsLeftTxt.text, Title));
    }

    [Fact]
    public void OverspeedCoinsRoundUpAndArePaidOnce()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        Rigidbody body = player.GetComponent<Rigidbody>();
        body.velocity = new Vector3(30, 0, 0); // 108 km/h
        Run(0.02f);
        Assert.Equal(1, player.overSpeedCoins); // 0.2 rounded up
        // Play's frame plus Run(0.02f) gives 1 frame at 30 m/s, and 25 more follow here. That
        // makes 26 frames at 0.2 each, or 5.2, which rounds up to 6.
        Run(0.5f);
        Assert.Equal(6, player.overSpeedCoins); // 5.2
        Assert.True(Hud.overSpeedBarAnimator.GetBool("BarEnabled"));
        // Only a range is checked for the bar's text, so it may show either 5 or 6.
        Assert.InRange(int.Parse(Hud.overSpeedBarText.text), 5, 6);

        body.velocity = Vector3.zero;
        Run(0.5f);
        // Stopping pays the rounded 6 into the total once and resets the overspeed count.
        Assert.Equal((6, 0, "+6"), (player.totalCoins, player.overSpeedCoins, TCS_Viewport.Instance.pointsText.text));
        Assert.False(Hud.overSpeedBarAnimator.GetBool("BarEnabled"));
    }

    [Fact]
    public void HighwayNearMissesCrashAndPools()
    {
        TCS_PlayerHandler player = Play(Scenes.Highway);
        Run(4f);
        // A coin, near misses at combo 1 and 2, and 26 overspeed coins paid at the crash.
        Assert.Equal(25 + 100 + 133 + 26, player.totalCoins);
        Assert.Equal("Game Over", Title);
        // These are the exact z positions the test expects the traffic, road and coin pools to
        // have moved their first items to by the time the crash ends the round.
        Assert.Equal(360f, TCS_TrafficPooling.Instance.trafficCars[0].transform.position.z);
        Assert.Equal(350f, TCS_RoadPooling.Instance.roads[0].transform.position.z);
        GameObject coin = TCS_CoinsPooling.Instance.coins[0];
        Assert.True(coin.activeSelf && coin.transform.position.z == 330f);
    }

    [Fact]
    public void NearMissRewardIsClampedAndComboDropsAfterTwoSeconds()
    {
        TCS_PlayerHandler player = Play(Scenes.Highway);
        // The next near miss raises the combo to 30.
        player.combo = 29;
        Run(0.7f);
        Assert.Equal("+2000", TCS_Viewport.Instance.pointsText.text); // 100 x 30 / 1.5, clamped to 20
        // Stopping prevents further near misses, so the combo is left to decay.
        player.GetComponent<Rigidbody>().velocity = Vector3.zero;
        Run(1.5f);
        // The combo is still 30 1.5 s after stopping and 0 after 2.1 s, so it must drop somewhere
        // between the two.
        Assert.Equal(30, player.combo);
        Run(0.6f);
        Assert.Equal(0, player.combo);
    }

    [Fact]
    public void RamTheArenaCarsDown()
    {
        TCS_PlayerHandler player = Play(Scenes.Arena);
        GameObject[] aiCars = TCS_ArenaHandler.Instance.allAiCars.ToArray();
        // The wait gives the arrow pointers time to turn on, one for each of the two AI cars.
        Run(0.1f);
        Assert.Equal(2, player.ArrowPointers.Count(arrow => arrow.gameObject.activeSelf));

        Ram(player, aiCars[0], 60f);
        // A ram at 60 m/s takes health from 100 to 40. The second ram at the same speed destroys
        // the car.
        Assert.Equal(40, aiCars[0].GetComponent<RCC_AICarController>().CarHealth);
        Ram(player, aiCars[0], 60f);
        Assert.Equal((false, "Cars left: 1", "1/2"), (aiCars[0].activeSelf, Message, Hud.enemiesLeftLabel.text));
        Assert.Equal(1, player.ArrowPointers.Count(arrow => arrow.gameObject.activeSelf));
        // Two hits are expected to leave two objects named Sparks in the scene.
        Assert.Equal(2, GameObject.FindObjectsOfType<Transform>().Count(t => t.name == "Sparks"));
        Ram(player, aiCars[1], 60f);
        Ram(player, aiCars[1], 60f);
        Run(1f);
        Assert.Equal("You Win", Title);
    }

    [Fact]
    public void SlowImpactsAreIgnoredAndDoubleDamageHitsTwice()
    {
        TCS_PlayerHandler player = Play(Scenes.Arena);
        RCC_AICarController aiCar = TCS_ArenaHandler.Instance.allAiCars[0].GetComponent<RCC_AICarController>();
        // At 4.9 m/s the ram must do no damage at all.
        Ram(player, aiCar.gameObject, 4.9f);
        Assert.Equal(100, aiCar.CarHealth);
        Ram(player, PowerUp("PU_Damage").gameObject, 10f);
        // Under double damage, a 30 m/s ram leaves 40, the same result as a single 60 m/s ram
        // without it.
        Ram(player, aiCar.gameObject, 30f);
        Assert.Equal(40, aiCar.CarHealth);
    }

    [Fact]
    public void DeadZoneLosesAndMagicBoxWins()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        Ram(player, GameObject.Find("DeadZone"), 10f);
        Run(1f);
        Assert.Equal("Game Over", Title);

        // Loading the scene again within the same test starts a new round with a new player, so
        // the first result does not carry over.
        player = Play(Scenes.FreeRoam);
        Ram(player, GameObject.Find("MagicBox"), 10f);
        Run(1f);
        Assert.Equal((5000, "You Win"), (player.totalCoins, Title));
    }

    [Fact]
    public void GameOverFadesShowsAnAdAndThePanelThenPauses()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        Ram(player, GameObject.Find("MagicBox"), 10f);
        // Both canvases must switch at once on the win, before any further frame runs. The fade,
        // the ad and the pause come during the next second.
        Assert.False(Hud.gameplayCanvas.activeSelf);
        Assert.True(Hud.gameoverCanvas.activeSelf);
        Run(1f);

        Assert.True(GameObject.FindObjectOfType<ScreenFader>().FadingInDone);
        Assert.Contains("Ads: interstitial shown", log.ToString());
        Assert.Contains("WIN level: 0", log.ToString());
        Assert.DoesNotContain("Rate me", log.ToString());
        Assert.False(AdsHandler.Instance.bannerShown);
        Assert.Equal("5000", Hud.gameoverCanvas.GetComponent<TCS_GameOverPanel>().coinsText.text);
        // Winning level 0 raises the stored unlock count from 0 to 1.
        Assert.Equal(1, PlayerPrefs.GetInt("Game_FreeRoam_LevelsUnlocked"));
        Assert.Equal((0f, true), (Time.timeScale, AudioListener.pause));
    }

    [Fact]
    public void RatingEveryThirdGameOverAndUnlocksNeverGoDown()
    {
        // Starting at 3 unlocked, three wins on level 0 must leave the count at 3 rather than
        // lower it.
        PlayerPrefs.SetInt("Game_FreeRoam_LevelsUnlocked", 3);
        for (int round = 1; round <= 3; round++)
        {
            Assert.DoesNotContain("Rate me", log.ToString());
            Ram(Play(Scenes.FreeRoam), GameObject.Find("MagicBox"), 10f);
            Run(1f);
        }
        Assert.Contains("Rate me", log.ToString());
        // The third game over shows the rating prompt and puts the counter back to 0.
        Assert.Equal(0, PlayerPrefs.GetInt("ratenow"));
        Assert.Equal(3, PlayerPrefs.GetInt("Game_FreeRoam_LevelsUnlocked"));
    }

    [Fact]
    public void ContinueAfterTheBatteryRanOut()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        player.totalEnergy = 0.01f;
        Run(1f);
        // Called after the battery has run out and the game-over state has set in.
        TCS_GameplayHandler.Instance.ContinueToGame();
        RCC_CarControllerV3 car = player.GetComponent<RCC_CarControllerV3>();
        Assert.Equal((100f, true, true, true), (player.totalEnergy, car.canControl, car.engineRunning, TCS_GameplayHandler.Instance.gameStarted));
    }

    [Fact]
    public void HudShowsEnergyNosAndPoints()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        player.GetComponent<RCC_CarControllerV3>().NoS = 50f;
        player.totalCoins = 120;
        Run(0.5f);
        // The energy bar shows energy as a 0 to 1 fraction. Likewise NoS 50 shows as a bar value
        // of 0.5.
        Assert.Equal(player.totalEnergy / 100f, Hud.totalEnergyBar.value, 2);
        Assert.Equal((0.5f, "120"), (Hud.nosBar.value, Hud.totalPointsLabel.text));
    }

    [Fact]
    public void OptionsMenuPausesAndRestoresTheSettings()
    {
        Play(Scenes.FreeRoam);
        Hud.OptionsMenu();
        Assert.Equal((0f, true, false, true), (Time.timeScale, AudioListener.pause, AdsHandler.Instance.bannerShown, Hud.optionsMenu.activeSelf));
        TCS_Properties.Instance.timeScale = 0.5f;
        Hud.OptionsMenu();
        Assert.Equal((0.5f, false, true, false), (Time.timeScale, AudioListener.pause, AdsHandler.Instance.bannerShown, Hud.optionsMenu.activeSelf));
    }

    [Fact]
    public void SoundTogglesAndTheStoredChoiceApplies()
    {
        PlayerPrefs.SetInt("PlayerVolume", 1); // 1 is muted
        Play(Scenes.FreeRoam);
        Assert.Equal((0f, "SoundsOff"), (AudioListener.volume, Hud.soundSprite.sprite.name));
        // Each call flips the stored choice and the listener volume together, along with the
        // sprite.
        Hud.EnableSound();
        Assert.Equal((0, 1f, "SoundsOn"), (PlayerPrefs.GetInt("PlayerVolume"), AudioListener.volume, Hud.soundSprite.sprite.name));
        Hud.EnableSound();
        Assert.Equal((1, 0f, "SoundsOff"), (PlayerPrefs.GetInt("PlayerVolume"), AudioListener.volume, Hud.soundSprite.sprite.name));
    }

    [Fact]
    public void ResetCarToTheSpawnPoint()
    {
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        Rigidbody body = player.GetComponent<Rigidbody>();
        body.velocity = new Vector3(5, 0, 5);
        Run(0.5f);
        Hud.ResetCar();
        // The test expects the car to be back at the spawn point (0, 1, 0) with its velocity
        // cleared.
        Assert.Equal((0f, 1f, 0f, 0f), (player.transform.position.x, player.transform.position.y, player.transform.position.z, body.velocity.magnitude));
    }

    [Fact]
    public void RestartAndMainMenu()
    {
        Play(Scenes.Highway);
        TCS_GameplayHandler first = TCS_GameplayHandler.Instance;
        Hud.RestartScene();
        Assert.Equal("Highway", SceneManager.GetActiveScene().name);
        // The old handler must compare equal to null, as destroyed engine objects do, and a new
        // one must be in place.
        Assert.True(TCS_GameplayHandler.Instance && first == null);

        AudioListener.pause = true;
        Hud.MainMenu();
        // The main menu is expected at build index 1, and leaving must also lift the audio pause.
        Assert.Equal((1, false), (SceneManager.GetActiveScene().buildIndex, AudioListener.pause));
    }

    [Fact]
    public void LeavingTheSceneBanksThePoints()
    {
        PlayerPrefs.SetInt("PlayerCoins", 100);
        TCS_PlayerHandler player = Play(Scenes.FreeRoam);
        player.totalCoins = 250;
        // Disabling and enabling the player must not bank the 250 twice. The expected total is 100
        // stored + 250 + 50 = 400, not 650.
        player.gameObject.SetActive(false);
        player.gameObject.SetActive(true);
        player.totalCoins += 50;
        Hud.MainMenu();
        Assert.Equal(400, PlayerPrefs.GetInt("PlayerCoins")); // each coin is banked once
    }

    [Fact]
    public void HouseAdShowsFromTheSecondLaunch()
    {
        // The first launch shows no house ad and the second one does. PlayerPrefs are not cleared
        // between the two loads.
        Play(Scenes.MainMenu);
        Assert.Null(GameObject.Find("HouseAd"));
        Play(Scenes.MainMenu);
        Assert.NotNull(GameObject.Find("HouseAd"));
    }
}
