using UnityEngine;

public class PowerUp : MonoBehaviour {

	Transform Tr;
	public Transform Tar;

	// Use this for initialization
	void Start () {
		Tr = transform;
		// Starts hidden; Start runs only once, so later activation stays visible.
		gameObject.SetActive (false);
	}
	
	// Update is called once per frame
	void Update () {
		Tr.LookAt (Tar);
	}
}
