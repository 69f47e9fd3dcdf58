using UnityEngine;

/// <summary>
/// Keeps the highway's road pieces ahead of the player.
/// </summary>
public class TCS_RoadPooling : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the road pool in the scene and caches it.
    /// </summary>
    private static TCS_RoadPooling _Instance;
    public static TCS_RoadPooling Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_RoadPooling>();
            return _Instance;
        }
    }

    internal Transform reference;
    public GameObject[] roads;
    /// <summary>
    /// Length of road that each pooled object stands for; the pool's whole length is this times
    /// the number of objects.
    /// </summary>
    public float length = 100f;

    void Update()
    {
        Recycle(reference, roads, length);
    }

    /// <summary>
    /// An object that the reference has left behind by more than length moves ahead along the road
    /// (+z) by the pool's whole length, active again.
    /// </summary>
    internal static void Recycle(Transform reference, GameObject[] pool, float length)
    {
        if (!reference)
            return;

        foreach (GameObject item in pool)
        {
            if (reference.position.z - item.transform.position.z > length)
            {
                item.transform.position += new Vector3(0, 0, length * pool.Length);
                item.SetActive(true);
            }
        }
    }
}
