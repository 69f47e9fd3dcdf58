using UnityEngine;
using UnityEngine.UI;

public class PowerUps : MonoBehaviour {
	public Image PowerUp_Speed;
	public Image PowerUp_Damage;
	public PowerUp[] PU;

	/// <summary>
	/// Starting at 7, the first pickup appears after about 3 seconds.
	/// </summary>
	float tim = 7f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		tim += Time.deltaTime;
		if (tim > 10.0f) {
			tim = 0f;
			PU[Random.Range(0, PU.Length)].gameObject.SetActive(true);
		}
	}
}
