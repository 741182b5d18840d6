// Job 12: the shell-matching game.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class MatchGameTests
	{
		/// <summary>
		/// Every match test starts in MatchGame with the GameMusicSFX pref stored as 1 before the
		/// start, and the win checks read the clip name from the AudioManager source.
		/// </summary>
		static GameRun Start() { return new GameRun("--scene", "MatchGame").Prefs("GameMusicSFX", 1).Start(); }

		static List<GameObject> Shells()
		{
			// Only live, active objects with a MatchItemCover count as shells, so the count is the
			// size of the board in play: 6, 12 or 16.
			return EngineDriver.LiveObjects().Where(g => g.activeInHierarchy && g.GetComponent<MatchItemCover>() != null).ToList();
		}
		/// <summary>
		/// A shell counts as open when its renderer shows the ShellBottom texture.
		/// </summary>
		static bool IsOpen(GameObject shell) { return shell.GetComponent<Renderer>().sharedMaterial.mainTexture.name == "ShellBottom"; }
		// The shells by the picture under them, as a player learns them by opening shells.
		static List<GameObject[]> Pairs()
		{
			// Shells are grouped by the texture on their first child; on the easy board this gives
			// three groups of two, checked below.
			return Shells().GroupBy(s => s.transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.mainTexture.name)
				.Select(g => g.ToArray()).ToList();
		}
		static string Playing() { return GameRun.Find("AudioManager").GetComponent<AudioSource>().clip.name; }

		[Fact]
		public void AWrongPairClosesThePairsStayOpenAndTheWinLeadsToTheNextLevel()
		{
			using var run = Start();
			run.Do("wait 1");
			var pairs = Pairs();
			Assert.Equal(6, Shells().Count);
			Assert.Equal(new[] { 2, 2, 2 }, pairs.Select(p => p.Length));
			Assert.Equal("On", GameRun.Find("EasyButton").GetComponent<UIStateToggleBtn>().StateName);

			// The first shells of two different groups make a wrong pair, which stays open until
			// the 2.2 s wait closes both.
			run.Do("tap " + pairs[0][0].name);
			run.Do("tap " + pairs[1][0].name);
			Assert.True(IsOpen(pairs[0][0]) && IsOpen(pairs[1][0]));
			run.Do("wait 2.2");
			Assert.DoesNotContain(Shells(), IsOpen);

			foreach (var pair in pairs)
			{
				run.Do("tap " + pair[0].name);
				run.Do("tap " + pair[1].name);
				run.Do("wait 1.1");
				Assert.True(IsOpen(pair[0]) && IsOpen(pair[1]));
				// Each match plays a clip named after the matched picture.
				Assert.Equal(pair[0].transform.GetChild(0).GetComponent<Renderer>().sharedMaterial.mainTexture.name, Playing());
			}
			Assert.Null(GameRun.Find("NextLevel"));
			// The NextLevel button is missing at the moment of the last match and appears within
			// five seconds, without PlayAgain.
			run.Do("wait 5");
			Assert.NotNull(GameRun.Find("NextLevel"));
			Assert.Null(GameRun.Find("PlayAgain"));

			run.Do("tap NextLevel");
			run.Do("wait 0.5");
			// The medium board has 12 shells, all closed, with the Medium toggle on and the
			// control panel gone.
			Assert.Equal(12, Shells().Count);
			Assert.DoesNotContain(Shells(), IsOpen);
			Assert.Equal("On", GameRun.Find("MediumButton").GetComponent<UIStateToggleBtn>().StateName);
			Assert.Null(GameRun.Find("ControlPanel"));
		}

		[Fact]
		public void TapsOnTheOpenShellOrAMatchedPairChangeNothing()
		{
			using var run = Start();
			run.Do("wait 1");
			var pairs = Pairs();
			run.Do("tap " + pairs[0][0].name);
			// A second tap on the open shell leaves it open, so the tap on its partner still makes
			// the match.
			run.Do("tap " + pairs[0][0].name);
			run.Do("tap " + pairs[0][1].name);
			Assert.True(IsOpen(pairs[0][0]) && IsOpen(pairs[0][1]));
			// Taps on a matched shell change nothing; the two unmatched shells opened after it
			// close again after 2.2 s.
			run.Do("tap " + pairs[0][0].name);
			run.Do("tap " + pairs[1][0].name);
			run.Do("tap " + pairs[2][0].name);
			run.Do("wait 2.2");
			Assert.Equal(new[] { true, true, false, false }, new[] { pairs[0][0], pairs[0][1], pairs[1][0], pairs[2][0] }.Select(IsOpen));
		}

		[Fact]
		public void TheHardBoardEndsWithPlayAgainWhichDealsItAfresh()
		{
			using var run = Start();
			run.Do("wait 1");
			run.Do("tap HardButton");
			run.Do("wait 0.5");
			var pairs = Pairs();
			// The hard board has eight pairs, 16 shells; after its win only PlayAgain is offered,
			// and it deals 16 closed shells again.
			Assert.Equal(8, pairs.Count);
			Assert.Equal("On", GameRun.Find("HardButton").GetComponent<UIStateToggleBtn>().StateName);
			Assert.Equal("Off", GameRun.Find("EasyButton").GetComponent<UIStateToggleBtn>().StateName);
			foreach (var pair in pairs)
			{
				run.Do("tap " + pair[0].name);
				run.Do("tap " + pair[1].name);
			}
			run.Do("wait 8");
			Assert.Null(GameRun.Find("NextLevel"));
			run.Do("tap PlayAgain");
			run.Do("wait 0.5");
			Assert.Equal(16, Shells().Count);
			Assert.DoesNotContain(Shells(), IsOpen);
			Assert.Null(GameRun.Find("PlayAgain"));
		}
	}
}
