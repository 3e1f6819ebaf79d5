/*
 * Plays the level scenes and the main menu through Play, driving scripts with the console's
 * commands (set, click, key, trigger, collide and frame counts) and reading results from UI
 * components, shown panels, Time.timeScale and PlayerPrefs. Frames are stepped between commands
 * because most effects appear only after a step. Functions reads the FunctionScript on
 * ScriptObject, whose healthPower the HUD and the penalties use.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
	static FunctionScript Functions { get { return Play.Get<FunctionScript>("ScriptObject"); } }

	[Fact]
	public void HudFollowsHealthAndPauseStopsTheGame()
	{
		Play.Start("Level1");
		// One frame runs before any set, since set, unlike trigger and collide, runs no pending
		// Start.
		Play.Run("1");
		// The bar's width follows healthPower: 450 at the start, 300 after the set.
		Assert.Equal(450, Play.Get<UISprite>("healthBar").width);
		Assert.True(Play.Shown("gamePanel"));
		Assert.False(Play.Get<AudioSource>("engineSound").mute);
		Play.Run("set ScriptObject FunctionScript healthPower 300", "1");
		Assert.Equal(300, Play.Get<UISprite>("healthBar").width);

		// Escape swaps the game panel for the pause panel, stops time and disables the camera's
		// listener; Resume undoes it and Pause does it again.
		Play.Run("key Escape", "1");
		Assert.True(Play.Shown("pausePanel"));
		Assert.False(Play.Shown("gamePanel"));
		Assert.Equal(0, Time.timeScale);
		Assert.False(Play.Get<AudioListener>("MainCamera").enabled);
		Play.Run("click Resume", "1");
		Assert.True(Play.Shown("gamePanel"));
		Assert.False(Play.Shown("pausePanel"));
		Assert.Equal(1, Time.timeScale);
		Play.Run("click Pause", "1");
		Assert.True(Play.Shown("pausePanel"));
	}

	[Fact]
	public void FinishingLevel1ShowsCompletionAndUnlocksLevel2()
	{
		Play.Start("Level1");
		// After the finish trigger the completion panel is still hidden 29 frames later and shown
		// 2 frames after that.
		Play.Run("1", "trigger Player Finish", "29");
		Assert.False(Play.Shown("completePanel"));
		Play.Run("2");
		Assert.True(Play.Shown("completePanel"));
		Assert.Equal(0, Time.timeScale);
		Assert.Equal(1, PlayerPrefs.GetInt("L1"));

		// With L1 stored as 1, the level menu hides level2Upper and still shows level3Upper.
		Play.Run("click Menu", "2", "click Play", "2");
		Assert.False(Play.Shown("level2Upper"));
		Assert.True(Play.Shown("level3Upper"));
	}

	[Theory]
	[InlineData("Level2", "L2", true)]
	[InlineData("Level4", "L4", false)]
	public void CompletionStoresTheLevelsKeyAndOffersNextBeforeLevel4(string level, string key, bool next)
	{
		Play.Start(level);
		Play.Run("1", "set ScriptObject FunctionScript isLevelCompleted 1", "1");
		Assert.Equal(1, PlayerPrefs.GetInt(key));
		Assert.Equal(next, Play.Shown("completePanel/next"));
	}

	[Fact]
	public void LowHealthFailsASecondLaterAndFailOutranksCompletion()
	{
		Play.Start("Level1");
		// Health 3 fails the level only after 50 to 52 frames, about a second at the rate the
		// health-drain test shows.
		Play.Run("1", "set ScriptObject FunctionScript healthPower 3", "50");
		Assert.False(Play.Shown("failPanel"));
		Play.Run("2");
		Assert.True(Play.Shown("failPanel"));
		Assert.Equal(0, Time.timeScale);

		// Once failed, completion neither shows its panel nor stores L1.
		Play.Run("set ScriptObject FunctionScript isLevelCompleted 1", "1");
		Assert.False(Play.Shown("completePanel"));
		Assert.Equal(0, PlayerPrefs.GetInt("L1"));
	}

	[Fact]
	public void RestartNextAndMenuLoadTheirScenes()
	{
		Play.Start("Level3");
		Play.Run("1", "click Pause", "1", "click Restart", "2");
		// Restart from pause reloads Level3, index 3, with timeScale back at 1.
		Assert.Equal(3, Application.loadedLevel);
		Assert.Equal(1, Time.timeScale);
		Play.Run("click Next", "1");
		Assert.Equal("Level4", Application.loadedLevelName);
		Play.Run("click Menu", "1");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void SoundOffInTheMenuMutesTheEngineSounds()
	{
		Play.Start("MainMenu");
		// The sound-off choice made in the menu carries into Level1, where all three bike sounds
		// start muted.
		Play.Run("1", "click SoundOff", "click Play", "2", "click Level1", "3");
		foreach (string sound in new[] { "engineSound", "engineStartSound", "skidSound" })
		{
			Assert.True(Play.Get<AudioSource>(sound).mute);
		}
	}

	[Fact]
	public void DrivingButtonsDriveTheBikeAndTheHudShowsItsSpeedAndGear()
	{
		Play.Start("Level1");
		RMCRealisticMotorcycleController bike = Play.Get<RMCRealisticMotorcycleController>("Player");
		Play.Run("1", "click RacePressed", "100");
		Assert.Equal(1, bike.accel);
		Assert.True(bike.SpeedInt > 0 && bike.transform.position.z > 0);
		Assert.Equal(bike.SpeedInt.ToString(), Play.Get<UILabel>("speed").text);
		Assert.Equal(bike.currentGear.ToString(), Play.Get<UILabel>("gear").text);
		Play.Run("click RaceUnpressed");
		Assert.Equal(0, bike.accel);
		Play.Run("click BrakePressed", "100");
		Assert.Equal(-1, bike.accel);
		// 100 frames of braking bring the shown speed to 0.
		Assert.Equal("0", Play.Get<UILabel>("speed").text);
		Play.Run("click BrakeUnpressed");
		Assert.Equal(0, bike.accel);

		Play.Run("click LeftPressed");
		// Steering buttons set 0.8 or -0.8, not a full 1, and release returns 0.
		Assert.Equal(-0.8f, bike.steerInput);
		Play.Run("click LeftUnpressed");
		Assert.Equal(0, bike.steerInput);
		Play.Run("click RightPressed");
		Assert.Equal(0.8f, bike.steerInput);
		Play.Run("click RightUnpressed");
		Assert.Equal(0, bike.steerInput);
	}

	[Fact]
	public void PlayerLosesOneHealthEveryThreeSeconds()
	{
		Play.Start("Level1");
		// 151 frames cross the first three-second mark and 150 more the next, so 150 frames stand
		// for three seconds.
		Play.Run("151");
		Assert.Equal(449, Functions.healthPower);
		Play.Run("150");
		Assert.Equal(448, Functions.healthPower);
	}

	[Fact]
	public void RunningARedSignalCosts55AndHitsCost40()
	{
		Play.Start("Level1");
		// From 450, running the red stop costs 55, leaving 395; with the post set to Green the
		// same trigger costs nothing.
		Play.Run("1", "trigger Player SignalPost/SignalStop");
		Assert.Equal(395, Functions.healthPower);
		Play.Run("set SignalPost SignalPost SignalLight Green", "trigger Player SignalPost/SignalStop");
		Assert.Equal(395, Functions.healthPower);

		// Barrier and car hits cost 40 each; a building costs nothing.
		Play.Run("collide Player Barrier");
		Assert.Equal(355, Functions.healthPower);
		Play.Run("collide Player Car");
		Assert.Equal(315, Functions.healthPower);
		Play.Run("collide Player Building");
		Assert.Equal(315, Functions.healthPower);
	}
}
