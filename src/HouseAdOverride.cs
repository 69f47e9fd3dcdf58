/*
 * Counts this object's starts in PlayerPrefs, keyed by its name, and keeps it active only from the
 * second start on.
 */
using UnityEngine;

public class HouseAdOverride : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
		PlayerPrefs.SetInt ("HouseAdOveride" + transform.name, PlayerPrefs.GetInt ("HouseAdOveride" + transform.name) + 1);

		// A missing key reads as 0, so the first start stores 1 and hides the object, and the
		// second stores 2 and shows it.
		if (PlayerPrefs.GetInt("HouseAdOveride" + transform.name) >= 2) {

			gameObject.SetActive(true);

		}else{

			gameObject.SetActive(false);

		}

	}

}
