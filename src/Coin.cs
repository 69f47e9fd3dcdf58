using UnityEngine;

/// <summary>
/// Marks a coin pickup; its tag (TwentyFiveCoins, FiftyCoins, HundredCoins, FiveHundredCoins)
/// gives its value, and TCS_GameplayHandler counts the coins present at Start.
/// </summary>
public class Coin : MonoBehaviour
{
}
