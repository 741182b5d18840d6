// Job 9: the activities menu.
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test starts a GameRun, optionally in a given scene with seeded PlayerPrefs, drives it
	/// with text commands through Do, and then checks the loaded scene, named objects and prefs.
	/// </summary>
	public class ActivitiesTests
	{
		[Fact]
		public void FromTheMainMenuNothingIsMarkedTheWhaleToysHomeComesBackAndTheMainMenuButtonGoesBack()
		{
			using var run = new GameRun().Start();
			run.Do("wait 8", "tap Activities", "wait 2");
			Assert.Equal("ActivitiesHome", Application.loadedLevelName);
			// Coming from the main menu no activity is marked: the backer hangs at the top level
			// rather than under a button, and the Dory panel is the one in view at x 0.
			Assert.Null(GameRun.Find("Backer").transform.parent);
			Assert.Equal(0f, GameRun.Find("DoryPanel").transform.localPosition.x, 3);
			Assert.Null(GameRun.Find("ExitButton"));
			// DoryButton opens WhaleTranslator, as the theory below shows, and its HomeButton has
			// to bring the game back to ActivitiesHome.
			run.Do("tap DoryButton", "wait 1", "tap HomeButton", "wait 2");
			Assert.Equal("ActivitiesHome", Application.loadedLevelName);
			run.Do("tap MainMenuButton");
			run.Do("wait 1");
			Assert.Equal("MainMenu_WithArt", Application.loadedLevelName);
		}

		// The last activity's button carries the backer and its panel is in view; a tap saves the button's indexes and opens it.
		[Theory]
		[InlineData(0, "PuzzleButton3", "PuzzlePanel", "Puzzle(1.5)-Puzzle1", "PuzzleIndex", 0)]
		[InlineData(7, "ColoringButton1", "ColoringPanel", "Coloring", "ColoringIndex", 1)]
		[InlineData(12, "MatchingButton", "MatchingPanel", "MatchGame", null, 0)]
		[InlineData(13, "DoryButton", "DoryPanel", "WhaleTranslator", null, 0)]
		public void TheLastActivityIsMarkedAndItsButtonOpensIt(int activity, string button, string panel, string scene, string key, int index)
		{
			// The prefs are seeded before Start so the scene reads them on load; both indexes
			// start at -1, so a matching value at the end can only come from the tap, e.g. row 7
			// needs ColoringIndex 1.
			using var run = new GameRun("--scene", "ActivitiesHome").Prefs("ActivityIndex", activity)
				.Prefs("PuzzleIndex", -1).Prefs("ColoringIndex", -1).Start();
			run.Do("wait 1");
			Assert.Equal(button, GameRun.Find("Backer").transform.parent.name);
			Assert.Equal(0f, GameRun.Find(panel).transform.localPosition.x, 3);
			PlayerPrefs.SetInt("ActivityIndex", -1);  // forgotten, so only the tap can save it again
			run.Do("tap " + button);
			run.Do("wait 1");
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Equal(activity, PlayerPrefs.GetInt("ActivityIndex"));
			if (key != null) Assert.Equal(index, PlayerPrefs.GetInt(key));
		}

		[Fact]
		public void AnInputBlockerGoneBeforeItsTimeLeavesTheButtonsWorking()
		{
			using var run = new GameRun("--scene", "ActivitiesHome").Prefs("ActivityIndex", 13).Start();
			run.Do("wait 1.5");
			// The blocker is made at 1.5 seconds and destroyed half a second later; the DoryButton
			// tap still opening WhaleTranslator shows that its early removal left input working.
			var blocker = new GameObject("Blocker").AddComponent<BlockInput>();
			run.Do("wait 0.5");
			Object.Destroy(blocker.gameObject);
			run.Do("wait 1", "tap DoryButton", "wait 1");
			Assert.Equal("WhaleTranslator", Application.loadedLevelName);
		}
	}
}
