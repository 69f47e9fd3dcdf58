using UnityEngine;

/// <summary>
/// Keeps the highway's traffic cars ahead of the player (see TCS_RoadPooling.Recycle).
/// </summary>
public class TCS_TrafficPooling : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the traffic cars pool in the scene and caches it.
    /// </summary>
    private static TCS_TrafficPooling _Instance;
    public static TCS_TrafficPooling Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_TrafficPooling>();
            return _Instance;
        }
    }

    internal Transform playerVehicle;
    public GameObject[] trafficCars;
    public float length = 100f;

    void Update()
    {
        TCS_RoadPooling.Recycle(playerVehicle, trafficCars, length);
    }
}
