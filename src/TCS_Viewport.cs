using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the points just earned.
/// </summary>
public class TCS_Viewport : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the viewport in the scene and caches it.
    /// </summary>
    private static TCS_Viewport _Instance;
    public static TCS_Viewport Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_Viewport>();
            return _Instance;
        }
    }

    public Text pointsText;

    public void ShowPoints(int points)
    {
        pointsText.text = "+" + points;
    }
}
