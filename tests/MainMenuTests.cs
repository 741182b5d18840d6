// Job 2: the main menu's four clams.
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MainMenuTests
	{
		/// <summary>
		/// Each row gives the clam to tap, the level it should load, the read mode StoryPlayer
		/// should then hold, and the prefix Scene.AudioPath should start with; a null prefix, as
		/// for Activities, skips the audio check.
		/// </summary>
		[Theory]
		[InlineData("ReadToMe", "Story", StoryPlayer.ReadMode.READTOME, "Audio/Scenes/")]
		[InlineData("ReadItMyself", "Story", StoryPlayer.ReadMode.READITMYSELF, "Audio/Scenes_No_Narrator/")]
		[InlineData("Activities", "ActivitiesHome", StoryPlayer.ReadMode.NONE, null)]
		public void EachClamClearsTheMenuAndOpensItsScene(string clam, string scene, StoryPlayer.ReadMode mode, string audioPath)
		{
			using var run = new GameRun("--scene", "MainMenu_WithArt").Start();
			// The tap comes two seconds after the start, and half a second later the test checks
			// that the level named in the row has loaded and the MainMenu object is gone.
			run.Do("wait 2");
			run.Do("tap " + clam);
			run.Do("wait 0.5");
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.Null(GameRun.Find("MainMenu"));
			Assert.Equal(mode, StoryPlayer.ReadType);
			if (audioPath != null) Assert.StartsWith(audioPath, Scene.AudioPath);
		}

		[Fact]
		public void PressingClosesAClamAndReleasingOffItReopensIt()
		{
			using var run = new GameRun("--scene", "MainMenu_WithArt").Start();
			run.Do("wait 2");
			// Pressing alone swaps the open clam for Settings_Closed, before any release.
			run.Do("press Settings");
			Assert.NotNull(GameRun.Find("Settings_Closed"));
			// Released at 10,10, away from the clam, it reopens within 0.3 s and the press opens
			// no parental gate.
			run.Do("release 10,10");
			run.Do("wait 0.3");
			Assert.NotNull(GameRun.Find("Settings_Open"));
			Assert.Null(GameRun.Find("AgeGate"));
		}
	}
}
