using UnityEngine;

/// <summary>
/// Follows the player's car from behind and above, looking at it.
/// </summary>
public class TCS_VehicleCamera : MonoBehaviour
{
    internal Transform playerCar;
    public float distance = 10f;
    public float height = 5f;
    /// <summary>
    /// Looks at the car from the front instead of from behind.
    /// </summary>
    public bool reverseCam;

    public void SetPlayerCar(GameObject player)
    {
        playerCar = player.transform;
    }

    void LateUpdate()
    {
        if (!playerCar)
            return;

        float side = reverseCam ? -1f : 1f;
        transform.position = playerCar.position - playerCar.forward * (distance * side) + Vector3.up * height;
        transform.LookAt(playerCar);
    }
}
