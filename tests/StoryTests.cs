// Job 5: reading the story, page after page, to the end of the book.
using System.Globalization;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test reads the story through the running game and checks page labels, narration text,
	/// audio sources and the end panel.
	/// </summary>
	public class StoryTests
	{
		/// <summary>The menu walk into the story, with the book at page 1 as a fresh start leaves it.</summary>
		static GameRun OpenBook(GameRun run, string clam)
		{
			// CurrentSceneID is static, so it is reset to 0 (page 1) before Start rather than
			// relying on what an earlier test left.
			Globals.CurrentSceneID = 0;
			run.Start();
			// Eight seconds gets past the splash to the menu. Callers add their own wait after the
			// clam tap for the story to load.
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
			// No NextButton exists while the first passage is narrated. It shows only after the
			// second passage is reached.
			Assert.DoesNotContain("NextButton", page1);
			run.Do("wait 5");
			Assert.Contains("TextManager  (text \"The second part of page 1.\"", GameHost.Look());
			// Asserting Tap's bool makes a missed tap fail at this step.
			Assert.True(run.Host.Tap("NextButton"));
			run.Do("wait 6");
			string page2 = GameHost.Look();
			Assert.Contains("PageInfo  (text \"Scene 2\"", page2);
			Assert.Contains("TextManager  (text \"Page 2 begins here. / Placeholder [words.]\"", page2);
			Assert.Empty(EngineDriver.Exceptions);
		}

		// Under a comma-decimal locale the story's text and timing files (written with dots) read as anywhere; once the
		// first passage flocks out, the second gathers in over its half second.
		[Fact]
		public void ReadToMeUnderACommaLocaleHighlightsAsAnywhereAndTheSecondPassageGathersInOverHalfASecond()
		{
			// Both cultures are saved and restored in finally because they are thread-wide and
			// would leak into later tests on this thread.
			var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
			try
			{
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
				using var run = OpenBook(new GameRun(), "ReadToMe");
				run.Do("wait 1.5");
				Assert.Contains("TextManager  (text \"Page 1 begins here. / Placeholder [words.]\"", GameHost.Look());
				var text = TextManager.instance;
				// Polls in 0.03 s steps: up to 300 steps (9 s) for FLOCKOUT to begin, then up to
				// 30 steps (0.9 s) for it to end. Both loops stop early, so the GATHERIN check
				// lands right after the switch.
				for (int i = 0; i < 300 && text.State != TextManager.TextManagerState.FLOCKOUT; i++) run.Do("wait 0.03");
				for (int i = 0; i < 30 && text.State == TextManager.TextManagerState.FLOCKOUT; i++) run.Do("wait 0.03");
				Assert.Equal(TextManager.TextManagerState.GATHERIN, text.State);
				// 0.6 s covers the half-second gather-in, after which the manager should be in
				// DELAY2 with the second passage shown.
				run.Do("wait 0.6");
				Assert.Equal(TextManager.TextManagerState.DELAY2, text.State);
				Assert.Contains("TextManager  (text \"The second part of page 1.\"", GameHost.Look());
				Assert.Empty(EngineDriver.Exceptions);
			}
			finally
			{
				(CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
			}
		}

		[Fact]
		public void AutoPlayReadsToTheLastPageWhereTheEndPanelOpensAndPlayAgainStartsOver()
		{
			// The prefs are applied before Start, and 300 s of game time is enough for autoplay to
			// reach the last page.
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
			// Read It Myself joins all three passages at once instead of highlighting them in
			// turn.
			Assert.Contains("TextManager  (text \"Page 1 begins here. / Placeholder words. / The second part of page 1.\"", GameHost.Look());
			var audio = StoryPlayer.instance.CurrentScene._sceneAudio;
			var playing = GameRun.Find("AudioManager").GetComponent<AudioSource>();
			Assert.True(playing.isPlaying);
			// The clips are compared by reference: the no-narration clip plays, not the narrated
			// one.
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
			// The menu needs its full start-up wait again before a clam can be tapped.
			run.Do("wait 8");
			run.Do("tap ReadToMe");
			run.Do("wait 1");
			// Home reset the page, so a new read starts on Scene 1 rather than on the last page.
			Assert.Equal("Scene 1", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Empty(EngineDriver.Exceptions);
		}

		/// <summary>
		/// Makes a mono, non-streamed clip of seconds × 44100 samples at 44100 Hz; for example, 3 s
		/// gives 132300 samples.
		/// </summary>
		static AudioClip Clip(string name, float seconds) { return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false); }

		[Fact]
		public void APageLeftBeforeItsLoopStartsLeavesTheLoopToTheNextPageEvenWithoutMusicOnlyAudio()
		{
			using var run = OpenBook(new GameRun().Prefs("GameMusicSFX", 1), "ReadToMe");
			run.Do("wait 2");
			// A page with a 3 s intro is left at once for one whose music-only clip is absent.
			var left = new SceneAudio(null, Clip("Intro", 3), null, Clip("LeftLoop", 1), null, 1);
			var next = new SceneAudio(null, null, Clip("Narration", 3), Clip("NextLoop", 1), null, 2);
			SceneAudioSystem.PlayClip(ref left, 1, null, false);
			SceneAudioSystem.StopClip(ref left, null);
			SceneAudioSystem.PlayClip(ref next, 2, null, false);
			// After 3 s the loop source must be playing the next page's loop clip, not the clip of
			// the page that was left.
			run.Do("wait 3");
			var loop = StoryPlayer.instance.LoopaudioSource;
			Assert.True(loop.isPlaying);
			Assert.Same(next.LoopAudio, loop.clip);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void NarrationPausedWithAFadeResumesAtFullVolume()
		{
			using var run = new GameRun("--scene", "Story").Prefs("GameMusicSFX", 1).Start();
			run.Do("wait 1");
			var source = AudioManagerScript.Instance.GetComponent<AudioSource>();
			AudioManagerScript.PlayClip(Clip("Narration", 10));
			AudioManagerScript.PauseAudio(0.5f);
			// Paused with a half-second fade, the source has stopped after a full second.
			run.Do("wait 1");
			Assert.False(source.isPlaying);
			AudioManagerScript.ResumeAudio(1, 0.5f);
			// One second after a resume with a half-second fade, the volume is expected to be
			// exactly 1.
			run.Do("wait 1");
			Assert.True(source.isPlaying);
			Assert.Equal(1f, source.volume);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void CloseWhileTheEndPanelSlidesInTurnsItBackFromWhereItIs()
		{
			Globals.CurrentSceneID = 28;
			using var run = new GameRun("--scene", "Story").Start();
			// Polls every 0.1 s up to 200 times (20 s) for the panel. The extra 0.2 s puts it
			// part-way through its slide.
			for (int i = 0; i < 200 && GameRun.Find("CongratsPanel") == null; i++) run.Do("wait 0.1");
			run.Do("wait 0.2");
			var panel = GameRun.Find("CongratsPanel").transform;
			float x = panel.position.x;
			run.Do("tap CloseButton", "wait 0.1");
			// The panel stays within 100 units to the left of where it was, and the backdrop is
			// partly faded. This shows the slide reverses from its current place instead of
			// jumping.
			Assert.InRange(panel.position.x, x - 100f, x);
			Assert.InRange(GameRun.Find("CongratsBackdrop").GetComponent<Renderer>().material.color.a, 0.1f, 0.5f);
		}
	}
}
