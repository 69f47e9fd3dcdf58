using UnityEngine;
using UnityEngine.UI;

public class PowerUps : MonoBehaviour {
	public Image PowerUp_Speed;
	public Image PowerUp_Damage;
	public PowerUp[] PU;

	/// <summary>
	/// Starting at 7, the first pickup appears after about 3 seconds.
	/// </summary>
	float timer = 7f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > 10.0f) {
			timer = 0f;
			PU[Random.Range(0, PU.Length)].gameObject.SetActive(true);
		}
	}
}
