/*
 * Runs a motorcycle level's HUD and flow. Each frame it sets the health bar width from
 * healthPower, copies the player's speed and gear into labels, mutes or unmutes three audio
 * objects from the saved "Sound" value, and picks which panel is shown from the isPause,
 * isGameOver and isLevelCompleted flags. Game over and completion are checked before pause, so
 * they win over it. Button handlers set these flags, load scenes, or write throttle and steering
 * onto the controller of the object tagged "Player", which is looked up again on each call.
 * Completing a level saves an L1–L4 key that LevelSelection reads to unlock later levels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class FunctionScript : MonoBehaviour {
	public bool isPause;
	public GameObject gamePanel;
	public GameObject pausePanel;
	public GameObject completePanel;
	public GameObject failPanel;
	public bool isGameOver;
	public bool isLevelCompleted;
	public int totalTime;
	public int healthPower;
	public GameObject healthBar;
	public GameObject next;
	public GameObject mainCamera;
	/// <summary>
	/// Set to 1 in Start and switched to 2 the first time the fail or complete panel shows, so
	/// ShowAd(3) runs at most once per scene load.
	/// </summary>
	public int abAds;
	public int abAds1;

	public GameObject speed;
	public GameObject gear;

	public GameObject engineSound;
	private GameObject engineStartSound;
	public GameObject skidSound;

	// Use this for initialization
	void Start () 
	{
		abAds1 = 1;
		abAds = 1;
		isPause = false;
		// The same value is used as the bar's width, so full health gives a 450-wide sprite;
		// Update starts the game-over countdown once it drops below 4.
		healthPower = 450; 
		healthBar.GetComponent<UISprite>().width = healthPower;
		engineSound = GameObject.Find ("engineSound");
		engineStartSound = GameObject.Find ("engineStartSound");
		skidSound = GameObject.Find ("skidSound");
		ConsoliAds.Instance.hideAdmobBanner();
		ConsoliAds.Instance.LogScreen ("Level"+ Application.loadedLevelName);
	}
	
	// Update is called once per frame
	void Update ()
	{
		healthBar.GetComponent<UISprite>().width = healthPower;
		// engineSound and skidSound are looked up again every frame, while engineStartSound keeps
		// the first object found and is searched for only while it is missing.
		engineSound = GameObject.Find ("engineSound");
		if (!engineStartSound) {
			engineStartSound = GameObject.Find ("engineStartSound");
		}
		skidSound = GameObject.Find ("skidSound");
		speed.GetComponent<UILabel>().text = GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().SpeedInt.ToString ();
		gear.GetComponent<UILabel>().text = GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().currentGear.ToString ();

		// WaitForGameOver sets isGameOver after one second of scaled time, and the next Update
		// then shows the fail panel.
		if (healthPower < 4) {
			StartCoroutine (WaitForGameOver ());
		} 

		if (Input.GetKeyDown (KeyCode.Escape)) {
			ConsoliAds.Instance.ShowAd(2);
			isPause = true;
		}

		// A stored 1 means muted; MainMenuScript.SoundOff writes it. A missing key reads as 0, so
		// sound is on by default.
		if (PlayerPrefs.GetInt ("Sound") == 1) {
			engineSound.GetComponent<AudioSource> ().mute = true;
			skidSound.GetComponent<AudioSource> ().mute = true;
			engineStartSound.GetComponent<AudioSource> ().mute = true;
		} else {
			engineSound.GetComponent<AudioSource> ().mute = false;
			skidSound.GetComponent<AudioSource> ().mute = false;
			engineStartSound.GetComponent<AudioSource> ().mute = false;
		}

		if (isPause == false && isGameOver == false && isLevelCompleted == false) 
		{
			mainCamera.GetComponent<AudioListener> ().enabled = true;
			if (abAds1 == 1) {
				abAds1 = 2;
			}
			// timeScale is set back to 1 on every frame of normal play, so Resume only has to
			// clear isPause.
			Time.timeScale = 1;
			pausePanel.SetActive(false);
			gamePanel.SetActive(true);			
		} 
		else if (isGameOver == true) 
		{
			mainCamera.GetComponent<AudioListener> ().enabled = false;
			Time.timeScale = 0;
			gamePanel.SetActive(false);
			failPanel.SetActive(true);
			if (abAds==1) {
				abAds = 2;
				ConsoliAds.Instance.ShowAd(3);
			}
		} 
		else if (isLevelCompleted == true) 
		{
			mainCamera.GetComponent<AudioListener> ().enabled = false;
			Time.timeScale = 0;
			// Build indices 1 to 4 map to keys L1 to L4; completing a scene at any other index
			// saves nothing.
			if (Application.loadedLevel == 1) {
				PlayerPrefs.SetInt ("L1", 1);
			} else if (Application.loadedLevel == 2) {
				PlayerPrefs.SetInt ("L2", 1);
			} else if (Application.loadedLevel == 3) {
				PlayerPrefs.SetInt ("L3", 1);
			} else if (Application.loadedLevel == 4) {
				PlayerPrefs.SetInt ("L4", 1);
			}
			gamePanel.SetActive(false);
			completePanel.SetActive(true);
			if (abAds==1) {
				abAds = 2;
				ConsoliAds.Instance.ShowAd(3);
			}
		} 
		else if (isPause == true) 
		{
			mainCamera.GetComponent<AudioListener> ().enabled = false;
			Time.timeScale = 0;
			pausePanel.SetActive(true);
			gamePanel.SetActive(false);
		}
		// Next loads the following build index, so its button is shown only on indices 1 to 3.
		if (Application.loadedLevel == 1 || Application.loadedLevel == 2 || Application.loadedLevel == 3) {
			next.SetActive (true);
		} else {
			next.SetActive (false);
		}
	}

	public void Pause()
	{
		isPause = true;
		ConsoliAds.Instance.ShowAd(2);
	}

	public void Resume()
	{
		isPause = false;
	}

	public void Restart()
	{
		// The panels freeze time with timeScale 0, and that value stays in effect after a scene
		// load, so it is reset before loading.
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel);
	}

	public void Menu()
	{
		Time.timeScale = 1;
		Application.LoadLevel ("MainMenu");
	}

	public void Next()
	{
		Time.timeScale = 1;
		Application.LoadLevel(Application.loadedLevel + 1);
	}

	public void Yes()
	{
		Application.Quit ();
	}
	public void No()
	{

	}
	public void RacePressed()
	{
		// The pedal handlers set accel to 1 for throttle, -1 for brake and 0 on release; the
		// steering handlers set steerInput to -0.8 or 0.8 and back to 0.
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().accel = 1;
	}

	public void RaceUnpressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().accel = 0;
	}
	public void BrakePressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().accel = -1;
	}

	public void BrakeUnpressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().accel = 0;
	}

	public void LeftPressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().steerInput = -0.8f;
	}

	public void LeftUnpressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().steerInput =0;
	}

	public void RightPressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().steerInput = 0.8f;
	}

	public void RightUnpressed()
	{
		GameObject.FindGameObjectWithTag ("Player").GetComponent<RMCRealisticMotorcycleController> ().steerInput = 0;
	}



	public IEnumerator WaitForGameOver()
	{
		yield return new WaitForSeconds (1f);
		isGameOver = 	true;
	}

	/// <summary>
	/// After 0.6 seconds of scaled time this sets the flag that makes Update save progress and show
	/// the complete panel.
	/// </summary>
	public IEnumerator WaitForGameCompleted()
	{
		yield return new WaitForSeconds (0.6f);
		isLevelCompleted = true;
	}

	public void BulletHit() {
		
	}
}
