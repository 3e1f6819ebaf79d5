/*
 * Drives the main menu and level selection scenes through Play, which starts a scene and runs
 * frames and commands and returns a log of effects such as URL opens, scene loads and quits. The
 * tests then check which panels show, the stored Sound preference and the scene that ends up
 * loaded.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void MainMenuSwitchesPanelsStoresSoundOpensUrlsAndPlays()
	{
		Play.Start("MainMenu");
		// A bare number runs that many frames, and one frame is enough for the scene to set its
		// starting panels.
		Play.Run("1");
		Assert.True(Play.Shown("MainPanel") && Play.Shown("soundOffButton"));
		Assert.False(Play.Shown("optionPanel") || Play.Shown("ExitPanel") || Play.Shown("soundOnButton"));

		Play.Run("click OptionButton", "1");
		Assert.True(Play.Shown("optionPanel"));
		Assert.False(Play.Shown("MainPanel"));
		// Escape opens the exit prompt over options; No goes back to options.
		Play.Run("key Escape", "1");
		Assert.True(Play.Shown("ExitPanel"));
		Assert.False(Play.Shown("optionPanel"));
		Play.Run("click ExitNo", "1");
		Assert.True(Play.Shown("optionPanel"));
		Play.Run("click OptionCross", "1");
		Assert.True(Play.Shown("MainPanel"));

		// Sound is stored as 1 for muted and 0 for on, and the two sound buttons swap to match it.
		Play.Run("click SoundOff");
		Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
		Assert.True(Play.Shown("soundOnButton"));
		Assert.False(Play.Shown("soundOffButton"));
		Play.Run("click SoundOn");
		Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
		Assert.True(Play.Shown("soundOffButton"));

		string urls = Play.Run("click Rate", "click moreGames", "click PrivacyPolicy");
		Assert.Contains("open URL https://play.google.com/store/apps/details?id=com.samplestudio.bike.transport.driving", urls);
		Assert.Contains("open URL https://play.google.com/store/apps/developer?id=Sample+Studio", urls);
		Assert.Contains("open URL http://www.samplestudio.example/privacy-policy.php", urls);

		// The scene loads a frame after the click.
		Assert.Contains("load LevelSelection (index 5)", Play.Run("click Play", "1"));
		Assert.Equal("LevelSelection", Application.loadedLevelName);
	}

	[Fact]
	public void MainMenuStartedMutedShowsSoundOnAndExitYesQuits()
	{
		Play.Start("MainMenu");
		// The preference is set before the first frame runs, so the scene starts muted.
		PlayerPrefs.SetInt("Sound", 1);
		Play.Run("1");
		Assert.True(Play.Shown("soundOnButton"));
		Assert.False(Play.Shown("soundOffButton"));

		Play.Run("click ExitButton", "1");
		Assert.True(Play.Shown("ExitPanel"));
		Assert.Contains("quit", Play.Run("click ExitYes"));
		Assert.True(Engine.quitRequested);
	}

	[Fact]
	public void LevelSelectionLocksFollowClearedLevelsAndLevelButtonsLoad()
	{
		Play.Start("LevelSelection");
		Play.Run("1");
		Assert.True(Play.Shown("level2Upper") && Play.Shown("level3Upper") && Play.Shown("level4Upper"));

		// Each Ln key unlocks level n+1 only, so level 3 stays locked here because L2 is unset.
		PlayerPrefs.SetInt("L1", 1);
		PlayerPrefs.SetInt("L3", 1);
		Play.Run("1");
		Assert.False(Play.Shown("level2Upper"));
		Assert.True(Play.Shown("level3Upper"));
		Assert.False(Play.Shown("level4Upper"));

		// The level loads a frame after the loading screen appears, not on the click itself.
		Play.Run("click Level2");
		Assert.True(Play.Shown("loadingObj"));
		Assert.Contains("load Level2 (index 2)", Play.Run("1"));
	}

	[Theory]
	[InlineData("click Back")]
	[InlineData("key Escape")]
	public void LevelSelectionReturnsToMainMenu(string command)
	{
		Play.Start("LevelSelection");
		// Either command returns to the main menu one frame later.
		Play.Run("1", command, "1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}
}
