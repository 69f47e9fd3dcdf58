using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The arena: puts the current level's AI cars in, counts those that are down, and ends the level
/// as a win once all are.
/// </summary>
public class TCS_ArenaHandler : MonoBehaviour
{
    /// <summary>
    /// Lazy lookup: the first access finds the arena in the scene and caches it.
    /// </summary>
    private static TCS_ArenaHandler _Instance;
    public static TCS_ArenaHandler Instance
    {
        get
        {
            if (_Instance == null)
                _Instance = GameObject.FindObjectOfType<TCS_ArenaHandler>();
            return _Instance;
        }
    }

    [System.Serializable]
    public class Level
    {
        /// <summary>
        /// The level's AI car prefabs, each placed where the prefab stands.
        /// </summary>
        public GameObject[] AiCars;
    }

    public Level[] Levels;
    public GameObject sparkPrefab;
    internal GameObject playerVehicle;
    internal List<GameObject> allAiCars = new List<GameObject>();
    internal int diedAICars;

    void Start()
    {
        foreach (GameObject aiCar in Levels[TCS_GameplayHandler.Instance.CurrentLevel].AiCars)
        {
            allAiCars.Add(Instantiate(aiCar, aiCar.transform.position, aiCar.transform.rotation));
        }
    }

    void Update()
    {
        // A killed car is deactivated, so the cars no longer active are the ones down.
        diedAICars = allAiCars.Count(aiCar => !aiCar.activeSelf);

        if (diedAICars == allAiCars.Count && TCS_GameplayHandler.Instance.gameStarted)
        {
            TCS_GameplayHandler.Instance.GameOver(TCS_GameplayHandler.GameOverState.Win);
        }
    }

    public void SpawnSparkPS(Vector3 point)
    {
        Instantiate(sparkPrefab, point, Quaternion.identity);
    }
}
