using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Does the host's part for one short round of the mode named on the command line: loads its scene,
// steers the car by setting its velocity, runs the frames and prints what the HUD and panels show.
string mode = args.Length > 0 ? args[0] : "freeRoamMode";
Scenes.Register();
SceneManager.LoadScene(mode == "highwayMode" ? Scenes.Highway : mode == "arenaMode" ? Scenes.Arena : Scenes.FreeRoam);
Console.WriteLine("Scene " + SceneManager.GetActiveScene().name);
Host.Frame(0.02f);

TCS_GameplayHandler handler = TCS_GameplayHandler.Instance;
TCS_MenuHandlerGameplay hud = TCS_MenuHandlerGameplay.Instance;
TCS_GameOverPanel panel = hud.gameoverCanvas.GetComponent<TCS_GameOverPanel>();
Rigidbody car = GameObject.FindObjectOfType<TCS_PlayerHandler>().GetComponent<Rigidbody>();
Text message = GameObject.FindObjectOfType<HitText>().GetComponent<Text>();
Text points = GameObject.FindObjectOfType<TCS_Viewport>().pointsText;
string lastMessage = null, lastPoints = null;

for (int frame = 1; frame <= 3000 && panel.titleText.text == null; frame++)
{
    if (mode == "freeRoamMode" && handler.CoinList.Count > 0)
    {
        // Fast to one coin, slow to the next, so that overspeed coins build up and are paid.
        Steer(handler.CoinList[0].transform.position, handler.CoinsCollected % 2 == 0 ? 30f : 15f);
    }
    if (mode == "arenaMode")
    {
        // Rams through the car, and turns back once 8 m past it.
        RCC_AICarController enemy = GameObject.FindObjectOfType<RCC_AICarController>();
        if (enemy && Vector3.Distance(enemy.transform.position, car.transform.position) > 8f)
            Steer(enemy.transform.position, 55f);
    }
    Host.Frame(0.02f);

    // Each message is a new string, so one shown again is told apart by reference.
    if (!ReferenceEquals(message.text, lastMessage))
        Console.WriteLine("  message: " + (lastMessage = message.text));
    if (!ReferenceEquals(points.text, lastPoints))
        Console.WriteLine("  points: " + (lastPoints = points.text));
    if (frame % 50 == 0)
        Console.WriteLine($"{frame / 50}s HUD: energy {hud.totalEnergyBar.value:0.00}, points {hud.totalPointsLabel.text}, coins {handler.CoinsLeftTxt.text}, overspeed {(hud.overSpeedBarAnimator.GetBool("BarEnabled") ? hud.overSpeedBarText.text : "off")}" + (mode == "arenaMode" ? ", cars down " + hud.enemiesLeftLabel.text : ""));
}

Console.WriteLine("Round over: " + panel.titleText.text + ", coins " + panel.coinsText.text);
hud.MainMenu();
Host.Frame(0.02f);
Console.WriteLine("Main menu: house ad shown: " + (GameObject.Find("HouseAd") != null));

void Steer(Vector3 target, float speed)
{
    Vector3 way = target - car.transform.position;
    way.y = 0f;
    car.velocity = way.normalized * speed;
}
