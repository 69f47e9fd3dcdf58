using UnityEngine;

/// <summary>
/// The game's settings, one object in the scene.
/// </summary>
public class TCS_Properties : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the settings in the scene and caches it.
    /// </summary>
    private static TCS_Properties _Instance;
    public static TCS_Properties Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_Properties>();
            return _Instance;
        }
    }

    public float timeScale = 1f;
    /// <summary>
    /// km/h at and over which overspeed coins build up and near misses count.
    /// </summary>
    public float minimumSpeedForOverSpeed = 100f;
    public string trafficCarsLayer = "TrafficCar";

    public AudioClip earnedCoin;
    public AudioClip energyBuzz;
    public AudioClip nearMissAudioClip;
}
