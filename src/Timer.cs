using UnityEngine;

public class Timer : MonoBehaviour {
	public float timer = 20f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Requested every frame, so Shot_Rifle stays the active clip.
		gameObject.GetComponent<Animation>().CrossFade("Shot_Rifle", 0.1f);
	}
}
