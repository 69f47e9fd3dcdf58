using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the game's messages on the Text beside it.
/// </summary>
public class HitText : MonoBehaviour
{
    public void ShowText(string text)
    {
        GetComponent<Text>().text = text;
    }
}
