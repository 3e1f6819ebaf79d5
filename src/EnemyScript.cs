using UnityEngine;

public class EnemyScript : MonoBehaviour {
	public float timer;
	public bool timerBool;
	public int timerInt;
	public GameObject bullet;
	public GameObject muzzle1;
	public GameObject muzzle2;
	public GameObject muzzle3;
	public GameObject bulletSpawnPoint;
	public GameObject muzzleSpawnPoint;
	public AudioClip fire;
	public int isDead;
	public bool isFiring;
	public int ab;
	public float distance;

	public GameObject player;

	// Use this for initialization
	void Start () {
		isFiring = false;
		ab = 1;
		timer = 1.0f;
		timerBool = false;
		timerInt = 1;
		isDead = 0;
		// These names must match assets under a Resources folder.
		bullet = Resources.Load ("Bullet", typeof(GameObject)) as GameObject;
		muzzle1 = Resources.Load ("Muzzle1", typeof(GameObject)) as GameObject;
		muzzle2 = Resources.Load ("Muzzle2", typeof(GameObject)) as GameObject;
		muzzle3 = Resources.Load ("Muzzle3", typeof(GameObject)) as GameObject;
		fire = Resources.Load ("AK47", typeof(AudioClip)) as AudioClip;
		// Update needs an object tagged Player to exist when this runs.
		player = GameObject.FindGameObjectWithTag ("Player");
	}
	
	// Update is called once per frame
	void Update () {
		distance = Vector3.Distance (transform.position, player.transform.position); //get distance between player and me

		//if distance is less than 50 then is firing is true else false
		if (distance < 50f) {
			isFiring = true;
		} else {
			isFiring = false;
		}

		//if dead is less than 1 keep looking at the player
		if (isDead < 1) {
					transform.LookAt (GameObject.FindGameObjectWithTag ("Player").transform.position); //make me look at player
					timer -= Time.deltaTime; //decrease by time

					//when timer is less than 0 then set timer as 1 and timer int as 1
					if (timer < 0) {
							timer = 1f;
							timerInt = 1;
					}

					//if timer greater than 0 and less than 1 and timerint is 1
					if (timer > 0 && timer < 1 && timerInt == 1) {
							timerInt = 2; //make timerint as 2 so this if condition will run only once

							//if sound setting is 1 then sound off else on
							if (PlayerPrefs.GetInt ("Sound") == 1) {
									GetComponent<AudioSource> ().enabled = false;
							} else {
									GetComponent<AudioSource> ().enabled = true;
									if (isFiring) GetComponent<AudioSource> ().PlayOneShot (fire);
							}

							//only instatinate bullet and muzzles when isfiring is true
							if (isFiring) {	
								Instantiate (bullet, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation);
								Instantiate (muzzle1, muzzleSpawnPoint.transform.position, muzzleSpawnPoint.transform.rotation);
								Instantiate (muzzle2, muzzleSpawnPoint.transform.position, muzzleSpawnPoint.transform.rotation);
								Instantiate (muzzle3, muzzleSpawnPoint.transform.position, muzzleSpawnPoint.transform.rotation);		
							}
					}
			}
				//if dead is 1 or greater
				else {
						//check if ab is 1
						if (ab == 1) {
						ab = 2; //make ab 2 so this condition runs only once
						} 
					GetComponent<Animation>().CrossFade("Death", 0.2f); //play death animation
					Destroy (gameObject, 10f); //destroy character game objec in 10 seconds
			}

	}
}
