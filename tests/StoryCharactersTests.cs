// Job 8: the story's characters react to taps and to their pages' keyframe events.
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StoryCharactersTests
	{
		/// <summary>The story opened at a page (as the nav bar or an activity's exit opens it), with sound on.</summary>
		static GameRun OpenAt(int page)
		{
			Globals.CurrentSceneID = page;
			return new GameRun("--scene", "Story").Prefs("GameMusicSFX", 1).Start();
		}

		/// <summary>The look line of an object on the current page (the scene object named "Scene id").</summary>
		static string Line(string name)
		{
			string page = "  Scene " + StoryPlayer.instance.CurrentScene.Id + "\n";
			var look = GameHost.Look().Replace("\r", "");
			return look.Substring(look.IndexOf(page)).Split('\n').FirstOrDefault(l => l.Trim().StartsWith(name)) ?? "";
		}

		static bool Shows(string piece) { return GameRun.Find(piece) != null; }

		[Fact]
		public void TapsFlashWithSoundAndPartnersTheChainClanksAndMarlinTurnsThePageOnceNarrationIsDone()
		{
			using var run = OpenAt(2);
			run.Do("wait 0.5");
			run.Do("tap Marlin(Clone)");
			run.Do("wait 0.1");
			Assert.Equal("    Marlin(Clone)", Line("Marlin"));
			run.Do("wait 3");
			run.Do("tap Chain(Clone)");
			Assert.Contains("playing ChainClank", Line("Chain"));
			Assert.True(Shows("ChainSwing0") || Shows("ChainSwing1"));
			run.Do("wait 1");
			Assert.True(Shows("ChainStill"));
			run.Do("tap Marlin(Clone)");
			run.Do("wait 0.1");
			Assert.Equal("    Marlin(Clone)  (flash, playing MarlinTap)", Line("Marlin"));
			Assert.Equal("    Nemo(Clone)  (flash)", Line("Nemo"));
			run.Do("wait 4");
			Assert.Equal("Scene 4a", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void KeyframeEventsSwitchNemosStatesAtTheirTimesAndTheSadStateBlinks()
		{
			using var run = OpenAt(3);
			run.Do("wait 0.9");
			Assert.True(Shows("Nemo2Swim0") || Shows("Nemo2Swim1"));
			run.Do("wait 0.2");
			// "state:Turn" at 1 s; Turn hands back to Swim a second later (its NextState).
			Assert.True(Shows("Nemo2Turn0") || Shows("Nemo2Turn1"));
			Assert.False(Shows("Nemo2Swim0") || Shows("Nemo2Swim1"));
			run.Do("wait 1.2");
			Assert.True(Shows("Nemo2Swim0") || Shows("Nemo2Swim1"));
			// "GoToSad" at 2.5 s: the page script picks the sad state for Nemo's facing, whose second frame forces a blink.
			run.Do("wait 0.4");
			Assert.True(Shows("Nemo2Sad1"));
			Assert.True(Shows("Nemo2EyesHalf") || Shows("Nemo2EyesClosed"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TouchedNemoWinksWithoutTurningThePageAndTheTankFishSwimAfter()
		{
			using var run = OpenAt(21);
			run.Do("wait 4");
			Assert.True(Shows("NemoIdle0") || Shows("NemoIdle1"));
			run.Do("tap Nemo(Clone)");
			run.Do("wait 0.1");
			Assert.Equal("    Nemo(Clone)  (flash, playing NemoTap)", Line("Nemo"));
			Assert.True(Shows("NemoWink0") || Shows("NemoWink1"));
			Assert.False(Shows("FishSwim1"));
			run.Do("wait 4.6");
			bool swam = false;
			for (int i = 0; i < 3; i++) { run.Do("wait 0.2"); swam |= Shows("FishSwim1"); }
			Assert.True(swam);
			Assert.True(Shows("NemoIdle0") || Shows("NemoIdle1"));
			Assert.Equal("Scene 21", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TouchedMarlinReplaysHisSwingAndSwingsTheNet()
		{
			using var run = OpenAt(26);
			run.Do("wait 4");
			Assert.True(Shows("MarlinSwing2"));
			Assert.True(Shows("NetSwing0"));
			run.Do("tap Marlin(Clone)");
			Assert.True(Shows("MarlinSwing0") || Shows("MarlinSwing1"));
			Assert.Contains("playing MarlinTap", Line("Marlin"));
			Assert.True(Shows("NetSwing0"));
			run.Do("wait 1.2");
			Assert.True(Shows("NetSwing2"));
			Assert.True(Shows("MarlinSwing2"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TheScanEndsPage20sTransitionEarlyAndOnPage22TheFishJumpInAndTouchedNemoWinks()
		{
			using var run = OpenAt(20);
			run.Do("wait 4");
			// "TransitionOut" at 1 s of a 6 s transition: the scan ends its bob, shows its red beam and ends the transition.
			Assert.Equal("        RedBeam", Line("RedBeam"));
			string stopped = GameRun.Find("TimeInfo").GetComponent<GUIText>().text;
			Assert.True(float.Parse(stopped, System.Globalization.CultureInfo.InvariantCulture) < 3f);
			run.Do("wait 0.5");
			Assert.Equal(stopped, GameRun.Find("TimeInfo").GetComponent<GUIText>().text);
			run.Do("tap NavBar", "wait 1", "tap ListItem23", "wait 1");
			Assert.False(Shows("Dory"));
			run.Do("wait 4");
			Assert.True(Shows("Dory") && Shows("MarlinSplash1"));
			run.Do("tap Nemo(Clone)", "wait 0.1");
			Assert.Equal("    Nemo(Clone)  (flash, playing NemoTap)", Line("Nemo"));
			Assert.True(Shows("Nemo22Wink0") || Shows("Nemo22Wink1"));
			Assert.Empty(EngineDriver.Exceptions);
		}
	}
}
