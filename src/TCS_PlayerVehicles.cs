using UnityEngine;

/// <summary>
/// The selectable vehicles, one object in the scene. SelectedVehicleIndex indexes vehicles.
/// </summary>
public class TCS_PlayerVehicles : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the vehicle list in the scene and caches it.
    /// </summary>
    private static TCS_PlayerVehicles _Instance;
    public static TCS_PlayerVehicles Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_PlayerVehicles>();
            return _Instance;
        }
    }

    [System.Serializable]
    public class PlayerVehicle
    {
        public TCS_PlayerHandler vehicle;
    }

    public PlayerVehicle[] vehicles;
}
