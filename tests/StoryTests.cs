// Job 5: reading the story, page after page, to the end of the book.
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StoryTests
	{
		/// <summary>The menu walk into the story, with the book at page 1 as a fresh start leaves it.</summary>
		static GameRun OpenBook(GameRun run, string clam)
		{
			Globals.CurrentSceneID = 0;
			run.Start();
			run.Do("wait 8");
			run.Do("tap " + clam);
			return run;
		}

		[Fact]
		public void ReadToMeHighlightsTheNarrationAndNextTurnsToPageTwo()
		{
			using var run = OpenBook(new GameRun(), "ReadToMe");
			run.Do("wait 1.5");
			string page1 = GameHost.Look();
			Assert.Contains("PageInfo  (text \"Scene 1\"", page1);
			Assert.Contains("TextManager  (text \"Page 1 begins here. / Placeholder [words.]\"", page1);
			Assert.DoesNotContain("NextButton", page1);
			run.Do("wait 5");
			Assert.Contains("TextManager  (text \"The second part of page 1.\"", GameHost.Look());
			Assert.True(run.Host.Tap("NextButton"));
			run.Do("wait 6");
			string page2 = GameHost.Look();
			Assert.Contains("PageInfo  (text \"Scene 2\"", page2);
			Assert.Contains("TextManager  (text \"Page 2 begins here. / Placeholder [words.]\"", page2);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void AutoPlayReadsToTheLastPageWhereTheEndPanelOpensAndPlayAgainStartsOver()
		{
			using var run = OpenBook(new GameRun().Prefs("AutoPlay", 1).Prefs("GameMusicSFX", 1), "ReadToMe");
			run.Do("wait 300");
			Assert.Equal("Scene 28", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.NotNull(GameRun.Find("CongratsPanel"));
			Assert.NotNull(GameRun.Find("HomeButtonForEnd"));
			Assert.Null(GameRun.Find("NextButton"));
			run.Do("tap PlayAgainButton");
			run.Do("wait 4");
			Assert.Equal("Scene 1", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Null(GameRun.Find("CongratsPanel"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void ReadItMyselfShowsAllTheTextAtOnceOverTheMusicWithoutNarrator()
		{
			using var run = OpenBook(new GameRun(), "ReadItMyself");
			run.Do("wait 0.5");
			Assert.Contains("TextManager  (text \"Page 1 begins here. / Placeholder words. / The second part of page 1.\"", GameHost.Look());
			var audio = StoryPlayer.instance.CurrentScene._sceneAudio;
			var playing = GameRun.Find("AudioManager").GetComponent<AudioSource>();
			Assert.True(playing.isPlaying);
			Assert.Same(audio.NoNarrationSceneAudio, playing.clip);
			Assert.NotSame(audio.NarrationSceneAudio, playing.clip);
		}

		[Fact]
		public void HomeFromTheLastPageReturnsToTheMenuAndTheNextReadStartsAtPageOne()
		{
			// The last page, as an activity's exit button returns to it.
			Globals.CurrentSceneID = 28;
			using var run = new GameRun("--scene", "Story").Prefs("GameMusicSFX", 1).Start();
			run.Do("wait 4");
			run.Do("tap HomeButtonForEnd");
			run.Do("wait 3");
			Assert.Equal("MainMenu_WithArt", Application.loadedLevelName);
			run.Do("wait 8");
			run.Do("tap ReadToMe");
			run.Do("wait 1");
			Assert.Equal("Scene 1", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void CloseWhileTheEndPanelSlidesInTurnsItBackFromWhereItIs()
		{
			Globals.CurrentSceneID = 28;
			using var run = new GameRun("--scene", "Story").Start();
			for (int i = 0; i < 200 && GameRun.Find("CongratsPanel") == null; i++) run.Do("wait 0.1");
			run.Do("wait 0.2");
			var panel = GameRun.Find("CongratsPanel").transform;
			float x = panel.position.x;
			run.Do("tap CloseButton", "wait 0.1");
			Assert.InRange(panel.position.x, x - 100f, x);
			Assert.InRange(GameRun.Find("CongratsBackdrop").GetComponent<Renderer>().material.color.a, 0.1f, 0.5f);
		}
	}
}
