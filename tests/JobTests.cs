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
public class JobTests
{
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        PlayerPrefs.DeleteAll();
        Console.SetOut(log);
        Scenes.Register();
    }

    static TCS_MenuHandlerGameplay Hud => TCS_MenuHandlerGameplay.Instance;
    static string Title => Hud.gameoverCanvas.GetComponent<TCS_GameOverPanel>().titleText.text;
    static string Message => GameObject.FindObjectOfType<HitText>().GetComponent<Text>().text;

    static TCS_PlayerHandler Play(int scene)
    {
        SceneManager.LoadScene(scene);
        Host.Frame(0.02f);
        return GameObject.FindObjectOfType<TCS_PlayerHandler>();
    }

    static void Run(float seconds)
    {
        for (int i = 0; i < seconds * 50; i++)
            Host.Frame(0.02f);
    }

    /// <summary>
    /// Drives the car through the object, from 5 m before it to 5 m past it.
    /// </summary>
    static void Ram(TCS_PlayerHandler player, GameObject target, float speed)
    {
        Rigidbody body = player.GetComponent<Rigidbody>();
        player.transform.position = target.transform.position - new Vector3(0, 0, 5);
        body.velocity = new Vector3(0, 0, speed);
        Run(10f / speed);
        body.velocity = Vector3.zero;
    }

    [Theory]
    [InlineData(Scenes.FreeRoam, "FreeRoamPlays", 12)]
    [InlineData(Scenes.Highway, "TotalHighwayPlays", 3)]
    [InlineData(Scenes.Arena, "TotalArenaPlays", 1)]
    public void StartARound(int scene, string playsKey, int coins)
    {
        TCS_PlayerHandler player = Play(scene);
        TCS_GameplayHandler handler = TCS_GameplayHandler.Instance;
        RCC_CarControllerV3 car = player.GetComponent<RCC_CarControllerV3>();

        Assert.True(handler.gameStarted && car.canControl && AdsHandler.Instance.bannerShown);
        Assert.Equal(scene == Scenes.Arena, car.lightsOn); // the arena is played at night
        Assert.Equal(0.75f, player.transform.position.y, 3); // on the ground
        Assert.Same(player, Hud.playerHandler);
        Assert.Equal(1, PlayerPrefs.GetInt(playsKey));
        Assert.Equal(1, PlayerPrefs.GetInt("TotalPlays"));
        Assert.Equal("0/" + coins, handler.CoinsLeftTxt.text);
        Assert.Equal(scene != Scenes.Arena, handler.vehicleCamera.playerCar == player.transform);
        if (scene == Scenes.Highway)
        {
            Assert.Equal(100f, player.GetComponent<Rigidbody>().velocity.z);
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
        Assert.InRange(player.totalEnergy, 97.9f, 98.1f);
        Ram(player, GameObject.Find("Battery"), 10f);
        Assert.InRange(player.totalEnergy, 128.9f, 129.1f); // 98, less 2 on the way, plus 33

        player.totalEnergy = 0.01f;
        Run(1f);
        Assert.Equal(0f, player.totalEnergy);
        Assert.Equal("Out Of Battery", Title);
        RCC_CarControllerV3 car = player.GetComponent<RCC_CarControllerV3>();
        Assert.False(car.engineRunning || car.canControl);
        Assert.Equal(1, PlayerPrefs.GetInt("ratenow")); // one game over
    }
}
