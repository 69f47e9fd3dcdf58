// Stand-in for the helicopter controller: the game only checks for its type on the player's vehicle.
using UnityEngine;

public class ChopperController : MonoBehaviour { }
