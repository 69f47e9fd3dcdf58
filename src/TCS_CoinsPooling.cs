using UnityEngine;

/// <summary>
/// Keeps the highway's coins ahead of the player (see TCS_RoadPooling.Recycle).
/// </summary>
public class TCS_CoinsPooling : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the coins pool in the scene and caches it.
    /// </summary>
    private static TCS_CoinsPooling _Instance;
    public static TCS_CoinsPooling Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_CoinsPooling>();
            return _Instance;
        }
    }

    internal Transform playerVehicle;
    public GameObject[] coins;
    public float length = 100f;

    void Update()
    {
        TCS_RoadPooling.Recycle(playerVehicle, coins, length);
    }
}
