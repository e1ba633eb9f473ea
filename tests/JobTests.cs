/*
 * Drives the example's Scene with typed commands, as a player would, and checks what the game's
 * scripts leave in the UI objects, the saved settings and the console. Before each test the
 * constructor deletes the settings file, resets the ad service's ready placements and result,
 * sends console output to a StringWriter and switches to a culture with a decimal comma. Helpers
 * chain commands: Round reaches a running round of a level, and FindAll finds all five differences
 * and waits one second. The engine, the settings and AllPanel.levelNumber are static, so each test
 * starts from a new Scene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test builds the example's scene, taps as a player would and runs frames.</summary>
public class JobTests
{
	/// <summary>
	/// Holds the console output of one test. Tests clear it before the step whose printing they
	/// check.
	/// </summary>
	readonly StringWriter output = new StringWriter();

	public JobTests()
	{
		// With no file, the first scene reads no settings, so every GetInt returns its default.
		File.Delete("PlayerPrefs.txt");
		Advertisement.readyPlacements = new List<string> { "rewardedVideo", "video" };
		Advertisement.showResult = ShowResult.Finished;
		Console.SetOut(output);
		// As on a device whose numbers take a decimal comma.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
	}

	static Scene Play(Scene scene, params string[] commands)
	{
		foreach (string command in commands)
			scene.Do(command);
		return scene;
	}

	/// <summary>A start after a run that saved these settings.</summary>
	Scene Restart(params (string key, int value)[] saved)
	{
		// This scene's NewScene clears the cached settings, and its values are then written to the
		// file. The second scene's NewScene drops the cache again, so the settings come back from
		// the file, as on a fresh start.
		new Scene();
		foreach (var (key, value) in saved)
			PlayerPrefs.SetInt(key, value);
		PlayerPrefs.Save();
		output.GetStringBuilder().Clear();
		return new Scene();
	}

	/// <summary>The level's round, with its timer running.</summary>
	static Scene Round(Scene scene, int level) => Play(scene, "start", "wait 5", "set " + ((level - 1) / 100 + 1), "level " + level, "wait 3");

	/// <summary>
	/// Alternates pictures: differences 1, 3 and 5 are found on the first picture, and 2 and 4 on
	/// the second.
	/// </summary>
	static Scene FindAll(Scene scene) => Play(scene, "find 1", "find2 2", "find 3", "find2 4", "find 5", "wait 1");

	static string[] Sprites(IEnumerable<Image> images) => images.Select(image => image.sprite.name).ToArray();

	[Fact]
	public void HomeShowsSavedMagnifiersAndCompletion()
	{
		var scene = Restart(("magnifier", 3), ("LevelCount", 7));
		Assert.All(scene.allPanel.magTexts, text => Assert.Equal("3", text.text));
		// 7 of 300 levels won is 2.33 percent, shown as 2%.
		Assert.Equal("Completion: 2%", scene.allPanel.completion.text);
		Assert.Equal("banner hidden", output.ToString().Trim());
	}

	[Fact]
	public void LevelListHolds300LevelsInThreeSetsWithSavedStars()
	{
		// level150 is saved with 2 stars. Index 149, level 150, shows two stars, and index 150,
		// level 151, shows none.
		var scene = Play(Restart(("level150", 2)), "start", "wait 5");
		Assert.All(scene.allPanel.transformLevels, set => Assert.Equal(100, set.Cast<Transform>().Count()));
		var levels = scene.allPanel.transformLevels.SelectMany(set => set.Cast<Transform>()).Select(button => button.GetComponent<LevelInfos>()).ToList();
		Assert.Equal(Enumerable.Range(1, 300).Select(i => "level" + i + " Level " + i), levels.Select(level => level.gameObject.name + " " + level._text.text));
		Assert.Equal(new[] { "star", "star", "bstar" }, Sprites(levels[149].stars));
		Assert.Equal(new[] { "bstar", "bstar", "bstar" }, Sprites(levels[150].stars));
	}

	[Fact]
	public void SetShowsOnlyTheChosenSetAndScrollsIt()
	{
		var scene = Play(new Scene(), "start", "set 2");
		var sets = scene.allPanel.transformLevels;
		Assert.Equal(new[] { false, true, false }, sets.Select(set => set.gameObject.activeSelf));
		Assert.Same(sets[1], scene.allPanel.scrollLevels.content);
	}

	[Fact]
	public void LevelLoadsItsPicturesAndDifferencesThenTimesTheRound()
	{
		// Level 100 is the last of set 1, which is shown by default, so no set command is needed.
		var scene = Play(new Scene(), "start", "wait 1", "level 100");
		Assert.True(scene.allPanel.Game.activeSelf);
		Assert.False(scene.allPanel.Home.activeSelf);
		Assert.Equal(new[] { "Images1/100_1", "Images1/100_1", "Images1/100_2" }, scene.game._image.Select(image => image.texture.name));
		var positions = new[] { (120.5f, -45f), (-30f, 100f), (-140f, 10f), (70f, 75f), (0f, -130f) };
		foreach (var buttons in new[] { scene.game.btn, scene.game.btn3 })
			Assert.Equal(positions, buttons.Select(button => (button.transform.localPosition.x, button.transform.localPosition.y)));
		Assert.Equal("120", scene.game.countTime.text);
		scene.Do("wait 13");
		Assert.InRange(int.Parse(scene.game.countTime.text), 108, 110);
	}

	[Fact]
	public void FiveFindsWinWithThreeStars()
	{
		var scene = Round(new Scene(), 1);
		var seen = new List<string>();
		for (int i = 0; i < 5; i++)
		{
			scene.Do((i % 2 == 0 ? "find " : "find2 ") + (i + 1));
			// Finding a difference on either picture makes both of its buttons non-interactable.
			Assert.False(scene.game.btn[i].interactable || scene.game.btn3[i].interactable);
			seen.Add(scene.allPanel.counts.text + " " + scene.allPanel.score.text);
		}
		// The score rises by 100 times the new count: 100, 300, 600, 1000, 1500.
		Assert.Equal(new[] { "Count: 1 Score: 100", "Count: 2 Score: 300", "Count: 3 Score: 600", "Count: 4 Score: 1000", "Count: 5 Score: 1500" }, seen);
		scene.Do("wait 1");
		Assert.True(scene.game.win.activeSelf);
		Assert.Equal(new[] { "star", "star", "star" }, Sprites(scene.game.stars));
		Assert.Equal((3, 1), (PlayerPrefs.GetInt("level1"), PlayerPrefs.GetInt("LevelCount")));
		Assert.Equal("Images1/2_1", scene.game.nextLevel.texture.name);
	}

	[Fact]
	public void TimeOutLosesUnderThreeFindsAndWinsCountMinusTwoStars()
	{
		// Two finds, then 122 seconds, outlast the 120-second timer. That is a loss, whose first
		// button reads Replay and which adds nothing to LevelCount.
		var scene = Play(Round(new Scene(), 1), "find 1", "find 2", "wait 122");
		Assert.True(scene.game.lose.activeSelf);
		Assert.Equal("Replay", scene.game.buttons.transform.GetChild(0).GetComponentInChildren<Text>().text);
		Assert.Equal(0, PlayerPrefs.GetInt("LevelCount"));

		// After the loss, next starts level 1 again. Three finds at timeout win with 3 − 2 = 1
		// star.
		Play(scene, "next", "wait 3", "find 1", "find 2", "find 3", "wait 122");
		Assert.True(scene.game.win.activeSelf);
		Assert.Equal(new[] { "star", "bstar", "bstar" }, Sprites(scene.game.stars));
		Assert.Equal((1, 1), (PlayerPrefs.GetInt("level1"), PlayerPrefs.GetInt("LevelCount")));

		// A second win of a level counts no more towards completion, and a lower result keeps the saved stars.
		FindAll(Play(scene, "replay", "wait 3"));
		Play(scene, "replay", "wait 3");
		// After the replay, no difference button keeps a child object from the round before.
		Assert.All(scene.game.btn.Concat(scene.game.btn3), button => Assert.Empty(button.transform.Cast<Transform>()));
		Play(scene, "find 1", "find 2", "find 3", "wait 122");
		Assert.Equal(new[] { "star", "bstar", "bstar" }, Sprites(scene.game.stars));
		// The full replay saved 3 stars. The later one-star win leaves them, and LevelCount stays
		// at 1.
		Assert.Equal((3, 1), (PlayerPrefs.GetInt("level1"), PlayerPrefs.GetInt("LevelCount")));
	}

	[Fact]
	public void NextLoadsTheNextLevelOrReplaysTheLast()
	{
		var scene = FindAll(Round(new Scene(), 1));
		Play(scene, "next", "wait 3");
		Assert.Equal(2, AllPanel.levelNumber);
		Assert.Equal("Images1/2_1", scene.game._image[0].texture.name);
		Assert.All(scene.game.btn.Concat(scene.game.btn3), button => Assert.True(button.interactable && !button.transform.Cast<Transform>().Any()));
		output.GetStringBuilder().Clear();
		Play(scene, "menu", "wait 1");
		Assert.Contains("interstitial shown", output.ToString());

		// Level 300 is the last, so next plays it again with the count back at 0.
		FindAll(Play(scene, "set 3", "level 300", "wait 3"));
		Play(scene, "next", "wait 3");
		Assert.Equal(300, AllPanel.levelNumber);
		Assert.Equal("Count: 0", scene.allPanel.counts.text);
	}

	[Fact]
	public void HomeShowsTheStarsJustWonAndBackWaitsForTheMagnifierPanel()
	{
		// Two saved wins plus this first win of level 1 make 3 of 300 levels, shown as 1%.
		var scene = Play(FindAll(Round(Restart(("LevelCount", 2)), 1)), "home", "wait 1");
		Assert.True(scene.allPanel.Home.activeSelf && scene.allPanel.All_Levels.activeSelf);
		Assert.False(scene.allPanel.Game.activeSelf);
		Assert.Equal(new[] { "star", "star", "star" }, Sprites(scene.allPanel.transformLevels[0].GetChild(0).GetComponent<LevelInfos>().stars));
		Assert.Equal("Completion: 1%", scene.allPanel.completion.text);

		output.GetStringBuilder().Clear();
		// With no magnifiers, mag opens the offer panel. While it is open, back leaves the game
		// running; after close, back returns Home and shows an interstitial.
		Play(scene, "level 1", "wait 3", "mag", "back");
		Assert.True(scene.allPanel.Game.activeSelf);
		Assert.DoesNotContain("interstitial shown", output.ToString());
		Play(scene, "close", "back");
		Assert.Contains("interstitial shown", output.ToString());
		Assert.True(scene.allPanel.Home.activeSelf);
		Assert.False(scene.allPanel.Game.activeSelf);
	}

	[Fact]
	public void MagnifierFindsTheFirstUnfoundDifferenceOrOpensTheOffer()
	{
		// One saved magnifier: after difference 1 is found, mag finds difference 2, the first
		// unfound one, and spends the magnifier.
		var scene = Play(Round(Restart(("magnifier", 1)), 1), "find 1", "mag");
		Assert.All(scene.allPanel.magTexts, text => Assert.Equal("0", text.text));
		Assert.Equal(new[] { false, false, true, true, true }, scene.game.btn.Select(button => button.interactable));
		Assert.Equal("Count: 2", scene.allPanel.counts.text);

		output.GetStringBuilder().Clear();
		scene.Do("mag");
		Assert.True(scene.allPanel.magPanel.activeSelf);
		Assert.All(scene.allPanel.magTexts, text => Assert.Equal("0", text.text));
		Play(scene, "close");
		// Opening the offer hides the banner, and closing it shows the banner again.
		Assert.Equal("banner hidden\nbanner shown", output.ToString().Trim());

		// With the result showing, closing the panel leaves the banner hidden.
		Play(scene, "mag", "wait 122");
		output.GetStringBuilder().Clear();
		scene.Do("close");
		Assert.DoesNotContain("banner shown", output.ToString());
	}

	[Fact]
	public void OnlyAFinishedVideoAddsAMagnifier()
	{
		var scene = Play(Round(new Scene(), 1), "mag", "video");
		Assert.All(scene.allPanel.magTexts, text => Assert.Equal("1", text.text));
		foreach (var result in new[] { ShowResult.Skipped, ShowResult.Failed })
		{
			Advertisement.showResult = result;
			scene.Do("video");
		}
		Assert.All(scene.allPanel.magTexts, text => Assert.Equal("1", text.text));

		Advertisement.showResult = ShowResult.Finished;
		// With rewardedVideo not ready, the video plays on the video placement. A fresh scene
		// reading 2 shows that the count was saved.
		Advertisement.readyPlacements = new List<string> { "video" };
		output.GetStringBuilder().Clear();
		scene.Do("video");
		Assert.StartsWith("video video", output.ToString());
		Assert.Equal("2", new Scene().allPanel.magTexts[0].text);
	}

	[Fact]
	public void RatePromptOpensTheStoreOnlyForFiveStars()
	{
		var scene = FindAll(Round(new Scene(), 1));
		Assert.True(scene.rates.animtor.enabled);
		Play(scene, "stars 3", "gorate");
		// Three stars show the first three star objects. GoRate then opens nothing and shows the
		// thanks, which is hidden within the next two seconds.
		Assert.Equal(new[] { true, true, true, false, false }, scene.rates.stars.Select(star => star.activeSelf));
		Assert.DoesNotContain("open", output.ToString());
		Assert.True(scene.rates.tks.activeSelf);
		scene.Do("wait 2");
		Assert.False(scene.rates.tks.activeSelf);

		Play(scene, "stars 5", "gorate");
		Assert.Contains("open market://details?id=" + Application.identifier, output.ToString());
		FindAll(Play(scene, "next", "wait 3"));
		// After a five-star rating, the prompt still appears on the next win, but its animator
		// stays disabled.
		Assert.True(scene.rates.gameObject.activeSelf);
		Assert.False(scene.rates.animtor.enabled);
	}

	[Fact]
	public void PinchZoomsOnlyInGameWithinItsLimits()
	{
		var scene = Play(new Scene(), "pinch -4");
		// The camera starts at 5, and a pinch on Home leaves it there.
		Assert.Equal(5f, Camera.main.orthographicSize);
		Play(Round(scene, 1), "pinch 10");
		Assert.Equal(4f, Camera.main.orthographicSize);
		scene.Do("pinch -4");
		Assert.Equal(5.55f, Camera.main.orthographicSize, 3);
	}

	[Fact]
	public void StoreLinksOpenTheirPages()
	{
		Play(new Scene(), "rate", "more", "link fd12");
		// The opened addresses, in order: the store page, the developer page, then the fd12 link.
		Assert.Equal(new[] { "https://play.google.com/store/apps/details?id=" + Application.identifier, "https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID",
			"market://details?id=com.TorvoVex.FindDifferencesDeliciousFood12" }, output.ToString().Split('\n').Where(line => line.StartsWith("open ")).Select(line => line.Substring(5)));
	}
}
