/*
 * Switches between the main, options and exit panels from two flags, and stores the sound setting.
 * Update gives isExit priority, then isOption, and otherwise shows the main panel. Escape and
 * ExitButton set isExit, and ExitNo clears it. The "Sound" PlayerPrefs value, where 1 means muted,
 * is written by the sound buttons and read by FunctionScript on every frame of a level.
 */
using UnityEngine;

public class MainMenuScript : MonoBehaviour {

	public GameObject MainPanel;
	public GameObject ExitPanel;
	public GameObject optionPanel;
	public GameObject soundOffButton;
	public GameObject soundOnButton;
	public bool isExit;
	public bool isOption;
	

	// Use this for initialization
	void Start () 
	{
		ConsoliAds.Instance.showAdmobBanner();
		ConsoliAds.Instance.ShowAd(0);
		ConsoliAds.Instance.LogScreen ("Level"+ Application.loadedLevelName);
		isExit = false;
		isOption = false;
		// When sound is muted (1), only the button that turns it back on is shown; otherwise only
		// the mute button is shown.
		if (PlayerPrefs.GetInt ("Sound") == 1) 
		{
			soundOffButton.SetActive (false);
			soundOnButton.SetActive (true);
		}
		else 
		{
			soundOffButton.SetActive (true);
			soundOnButton.SetActive (false);
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			isExit = true;
		}
		// Because isExit is checked first, pressing Escape while the options panel is open swaps
		// it for the exit panel; isOption stays set, so ExitNo returns to the options panel.
		if (isExit == true) {
			MainPanel.SetActive (false);
			optionPanel.SetActive (false);
			ExitPanel.SetActive (true);
		} else if (isOption == true) {
			optionPanel.SetActive (true);
			MainPanel.SetActive (false);
			ExitPanel.SetActive (false);
		} else if (isExit == false && isOption == false) {
			optionPanel.SetActive (false);
			MainPanel.SetActive (true);
			ExitPanel.SetActive (false);
		}
	}

	public void Play()
	{
		Application.LoadLevel("LevelSelection");
	}

	public void moreGames()
	{
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Sample+Studio");
	}

	public void Rate()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=com.samplestudio.bike.transport.driving");
	}


	public void PrivacyPolicy()
	{
		Application.OpenURL ("http://www.samplestudio.example/privacy-policy.php");
	}
		
	public void ExitButton()
	{
		isExit = true;
	}

	public void SoundOff()
	{
		// Writing 1 here makes FunctionScript mute its engine, skid and start sounds.
		PlayerPrefs.SetInt ("Sound", 1);
		soundOffButton.SetActive (false);
		soundOnButton.SetActive (true);
	}
	public void SoundOn()
	{
		PlayerPrefs.SetInt ("Sound", 0);
		soundOffButton.SetActive (true);
		soundOnButton.SetActive (false);
	}
		
	public void ExitYes()
	{
		Application.Quit ();
	}
	public void ExitNo()
	{
		isExit = false;
	}
		
	public void OptionButton()
	{
		isOption = true;
	}

	public void OptionCross()
	{
		isOption = false;
	}
}
