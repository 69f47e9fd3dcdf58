using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The panel on the game-over canvas that tells how the round ended.
/// </summary>
public class TCS_GameOverPanel : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the game-over panel in the scene and caches it.
    /// </summary>
    private static TCS_GameOverPanel _Instance;
    public static TCS_GameOverPanel Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_GameOverPanel>();
            return _Instance;
        }
    }

    public GameObject panel;
    public Text titleText;
    public Text coinsText;

    public void Show(string title, int coins)
    {
        panel.SetActive(true);
        titleText.text = title;
        coinsText.text = coins.ToString();
    }
}
