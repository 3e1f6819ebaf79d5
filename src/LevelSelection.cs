/*
 * Level picker screen. Each frame it hides the lock overlay of level 2, 3 or 4 once the
 * PlayerPrefs key of the level before it (L1, L2 or L3) equals 1; FunctionScript saves those keys
 * when a level is finished. Buttons load a level scene by name and show a loading object, and
 * Escape returns to the main menu.
 */
using UnityEngine;

public class LevelSelection : MonoBehaviour {

	public GameObject LevelScreen;
	/// <summary>
	/// Starts false and No sets it back to false; while it is true, Update hides LevelScreen.
	/// </summary>
	public bool isExit;
	public GameObject loadingObj;
	public GameObject level2Upper;
	public GameObject level3Upper;
	public GameObject level4Upper;

	// Use this for initialization
	void Start () 
	{
		ConsoliAds.Instance.ShowAd(1);
		ConsoliAds.Instance.LogScreen ("Level"+ Application.loadedLevelName);
		isExit = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.LoadLevel("MainMenu");
		}
		if (isExit)
		{
			LevelScreen.SetActive(false);
		}
		else
		{
			LevelScreen.SetActive(true);
		}

		if (PlayerPrefs.GetInt ("L1") == 1) 
		{
			level2Upper.SetActive (false);
		}
		else
		{
			level2Upper.SetActive (true);
		}

		if (PlayerPrefs.GetInt ("L2") == 1) 
		{
			level3Upper.SetActive (false);
		}
		else
		{
			level3Upper.SetActive (true);
		}

		if (PlayerPrefs.GetInt ("L3") == 1) 
		{
			level4Upper.SetActive (false);
		}
		else
		{
			level4Upper.SetActive (true);
		}

	}

	/// <summary>
	/// Scenes are loaded by name here, but FunctionScript saves progress by build index, so
	/// "Level1" must be at index 1, "Level2" at index 2, and so on.
	/// </summary>
	public void Level1()
	{
		Application.LoadLevel ("Level1");
		loadingObj.SetActive (true);
	}

	public void Level2()
	{
		Application.LoadLevel ("Level2");
		loadingObj.SetActive (true);
	}

	public void Level3()
	{
		Application.LoadLevel ("Level3");
		loadingObj.SetActive (true);
	}

	public void Level4()
	{
		Application.LoadLevel ("Level4");
		loadingObj.SetActive (true);
	}

	public void Back()
	{
		Application.LoadLevel ("MainMenu");
	}

	public void Yes()
	{
		Application.Quit ();
	}
	public void No()
	{
		isExit = false;
	}

}
