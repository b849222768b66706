/*
 * Drives the level popup through simulated frames and checks what the player sees and where the
 * game goes next. Each test writes PlayerPrefs, the Facebook login state and the static level
 * number and star count, then builds and enables the popup through Open. It then advances time
 * with Engine.Frame or SceneBuilder.Frames and reads back texts, star sprites, transforms,
 * tutorial steps, the active build index and the last clip on the shared SoundManager. Prefs must
 * be written before Open, because the popup is built from them there.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class LevelScreenTests : GameTest
{
	/// <summary>
	/// Null until Open runs, so every helper and assertion needs Open first.
	/// </summary>
	LevelScreen screen;

	void Open(int level, int stars = 0)
	{
		GameSetting.Num_Levels = level;
		LevelScreen.numberStar = stars;
		screen = SceneBuilder.LevelPopup();
		screen.gameObject.SetActive(true);
	}

	/// <summary>
	/// A star counts as lit when its Image shows the sprite named "star-level"; with two stars it
	/// goes from 0 to 2 once the animation has run.
	/// </summary>
	int LitStars()
	{
		return screen.star.Count(star => star.GetComponent<Image>().sprite.name == "star-level");
	}

	bool Loading()
	{
		// The loading overlay is detected by its instantiated clone name under the scene root.
		return screen.transform.root.FindChild("Loading(Clone)") != null;
	}

	[Fact]
	public void OpenShowsTheLevelAndSlidesIn()
	{
		// Only Pan1 and Disk2 are set, so the expected 3,1,1,4 shows that the unset counts Disk1
		// and Pan2 come back as 1.
		SettingSoundMusic.volumSound = 0.5f;
		PlayerPrefs.SetInt("Pan1", 3);
		PlayerPrefs.SetInt("Disk2", 4);
		Open(12, 2);
		Assert.Equal("LEVEL 12", screen.transform.FindChild("txtLevel").GetComponent<Text>().text);
		Assert.Equal(0.5f, screen.audio.volume);
		Assert.True(screen.blue.enabled);
		Assert.False(screen.buttonUpgrade.activeSelf);
		Assert.True(screen.lockUpgrade.activeSelf);
		Assert.True(screen.btnFacebook.activeSelf);
		Assert.False(screen.highScores.activeSelf);
		Assert.Equal(new[] { 3, 1, 1, 4 }, new[] { GameSetting.Round_Pan_Num, GameSetting.Dish_Bugger_Num, GameSetting.Square_Pan_Num, GameSetting.Dish_Hotdog_Num });
		Assert.Equal(0, LitStars());

		// Thirty frames of 0.05s cover 1.5s: the popup overshoots to x=100, swings back to -40 and
		// settles at 0. SkipWhile limits the minimum to samples after the peak, so start positions
		// left of 0 don't count.
		List<float> xs = new List<float>();
		for (int i = 0; i < 30; i++)
		{
			Engine.Frame(0.05f);
			xs.Add(screen.transform.localPosition.x);
		}
		Assert.Equal(100f, xs.Max());
		Assert.Equal(-40f, xs.SkipWhile(x => x < 100f).Min());
		Assert.Equal(0f, xs.Last());
		Assert.True(screen._FBFunctions.activeSelf);
		Assert.Equal(0, screen._FBFunctions.GetComponent<GS.FBManager>().scoresPosted);
		Assert.Equal(2, LitStars());
		// With no tutorial prefs set, level 12 leaves map tutorial step 3 showing.
		Assert.True(TutorialMap.instance.steps[3].activeSelf);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	[InlineData(3)]
	public void StarsLightOneAfterAnother(int stars)
	{
		Open(12, stars);
		// At 0.6s only the first star is lit and still scaled above 1; by 1.5s all requested stars
		// are lit and the first is back at scale 1. With zero stars, nothing lights and no star
		// grows.
		SceneBuilder.Frames(0.6f);
		Assert.Equal(stars == 0 ? 0 : 1, LitStars());
		Assert.Equal(stars > 0, screen.star[0].transform.localScale.x > 1f);
		SceneBuilder.Frames(0.9f);
		Assert.Equal(stars, LitStars());
		Assert.Equal(1f, screen.star[0].transform.localScale.x);
	}

	[Theory]
	[InlineData(30, "", 3)]
	[InlineData(31, "Up", 6)]
	public void TheDayDecidesTheUpgradesAndTheScene(int level, string day, int scene)
	{
		// The matching suffix gets 2..5 and the other gets 12..15. For level 31 and "Up", Pan1Up=2
		// and Pan1=12, so reading 2,3,4,5 proves the popup used only that day's keys.
		foreach (string other in new[] { "", "Up" })
		{
			int offset = other == day ? 0 : 10;
			PlayerPrefs.SetInt("Pan1" + other, 2 + offset);
			PlayerPrefs.SetInt("Disk1" + other, 3 + offset);
			PlayerPrefs.SetInt("Pan2" + other, 4 + offset);
			PlayerPrefs.SetInt("Disk2" + other, 5 + offset);
		}
		Open(level);
		Assert.Equal(new[] { 2, 3, 4, 5 }, new[] { GameSetting.Round_Pan_Num, GameSetting.Dish_Bugger_Num, GameSetting.Square_Pan_Num, GameSetting.Dish_Hotdog_Num });
		screen.Play();
		// At 2.9s after Play the scene is still 0; by 3.1s level 30 has loaded scene 3 and level
		// 31 scene 6.
		SceneBuilder.Frames(2.9f);
		Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
		SceneBuilder.Frames(0.2f);
		Assert.Equal(scene, SceneManager.GetActiveScene().buildIndex);
	}

	[Theory]
	[InlineData(5, false, true, true)]
	[InlineData(5, true, true, false)]
	[InlineData(12, true, true, false)]
	public void TheUpgradeTutorialBlocksPlay(int level, bool tutorialDone, bool upgradeShown, bool tutorial)
	{
		// TutorialMap1 keeps map step 3 hidden. Only level 5 without TutorialUpgrade opens upgrade
		// step 4, and then Play plays its clip but creates no loading overlay.
		PlayerPrefs.SetInt("TutorialMap1", 1);
		if (tutorialDone)
		{
			PlayerPrefs.SetInt("TutorialUpgrade", 1);
		}
		Open(level);
		Assert.Equal(upgradeShown, screen.buttonUpgrade.activeSelf);
		Assert.False(screen.lockUpgrade.activeSelf);
		SceneBuilder.Frames(1f);
		Assert.Equal(tutorial, TutorialMap.instance.steps[4].activeSelf);
		Assert.False(TutorialMap.instance.steps[3].activeSelf);
		screen.Play();
		Assert.Equal("play", sound.audioSource.clip.name);
		Assert.Equal(!tutorial, Loading());
	}

	[Fact]
	public void LoggedInPostsTheScoreAndShowsHighScores()
	{
		// Both the SDK flag and the isLoginFB pref are set; this hides the Facebook button, shows
		// high scores and posts one score within a second.
		FB.IsLoggedIn = true;
		PlayerPrefs.SetInt("isLoginFB", 1);
		Open(12);
		Assert.False(screen.btnFacebook.activeSelf);
		Assert.True(screen.highScores.activeSelf);
		SceneBuilder.Frames(1f);
		Assert.Equal(1, screen._FBFunctions.GetComponent<GS.FBManager>().scoresPosted);
	}

	[Fact]
	public void PlayShowsLoadingAndLoadsTheDay()
	{
		Open(12);
		SceneBuilder.Frames(1f);
		screen.Play();
		Assert.Equal("play", sound.audioSource.clip.name);
		// Play stores the TutorialMap1 key, hides wave2 and adds the loading overlay, whose logo
		// is scaled above 1 by 0.2s.
		Assert.True(PlayerPrefs.HasKey("TutorialMap1"));
		Assert.True(Loading());
		Assert.False(screen.transform.root.FindChild("wave2").gameObject.activeSelf);
		Transform logo = screen.transform.root.FindChild("Loading(Clone)").FindChild("Animlogo");
		SceneBuilder.Frames(0.2f);
		Assert.True(logo.localScale.x > 1f);
		// By 3.1s after Play, level 12 has loaded scene 3 and the popup is destroyed, so its Unity
		// null check is false.
		SceneBuilder.Frames(2.9f);
		Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
		Assert.False(screen);
	}

	[Fact]
	public void CloseParksThePopup()
	{
		Open(12);
		SceneBuilder.Frames(1f);
		screen.LoginFBFunctions();
		Assert.Equal("click", sound.audioSource.clip.name);
		// Closing plays "closed", hides the Facebook panel and the blue image, shrinks the popup
		// within 0.2s and by 0.4s leaves it at x=-1024 with scale 1 and inactive.
		screen.Closed();
		Assert.Equal("closed", sound.audioSource.clip.name);
		Assert.False(screen._FBFunctions.activeSelf);
		Assert.False(screen.blue.enabled);
		SceneBuilder.Frames(0.2f);
		Assert.True(screen.transform.localScale.x < 1f);
		SceneBuilder.Frames(0.2f);
		Assert.Equal(-1024f, screen.transform.localPosition.x);
		Assert.Equal(1f, screen.transform.localScale.x);
		Assert.False(screen.gameObject.activeSelf);
	}

	[Fact]
	public void AfterLoadingGoesToSceneTwo()
	{
		Open(12);
		// afterLoading plays a click and loads scene 2 on the next frame.
		screen.afterLoading();
		Assert.Equal("click", sound.audioSource.clip.name);
		Engine.Frame(0.05f);
		Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
	}
}
