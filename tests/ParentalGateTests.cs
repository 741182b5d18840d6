// Job 3: the parental gate in front of the settings.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class ParentalGateTests
	{
		/// <summary>The digits the gate's clue spells out, read from the screen.</summary>
		public static int[] Clue()
		{
			var gate = GameRun.Find("AgeGate").GetComponent<AgeGate>();
			// The clue is words joined by " - "; each word's index in the gate's clueList is the
			// digit to enter, and a word not in the list gives -1.
			return GameRun.Find("ClueText").GetComponent<Text>().text.Split(" - ").Select(w => Array.IndexOf(gate.clueList, w)).ToArray();
		}
		public static void Enter(GameRun run, int[] digits)
		{
			foreach (int d in digits) run.Do("tap Digit" + d);
		}
		/// <summary>
		/// Only the first digit changes, by one modulo 10: a clue of 9, 3, 5 becomes 0, 3, 5.
		/// </summary>
		static int[] Wrong(int[] clue) { return clue.Select((d, i) => i == 0 ? (d + 1) % 10 : d).ToArray(); }
		/// <summary>
		/// Scene switches are counted by log lines that start with "Start Unload Coroutine".
		/// </summary>
		static int Switches() { return EngineDriver.LogLines.Count(l => l.StartsWith("Start Unload Coroutine")); }

		[Fact]
		public void AWrongSetShakesAndStartsAgainAndTheShownDigitsOpenSettingsOnce()
		{
			using var run = new GameRun("--scene", "MainMenu_WithArt").Start();
			run.Do("wait 2");
			run.Do("tap Settings");
			run.Do("wait 0.1");
			Assert.Null(GameRun.Find("Settings"));
			var home = GameRun.Find("AgeGate").transform.position;
			Enter(run, Wrong(Clue()));
			run.Do("wait 0.1");
			// After a wrong set the gate has moved away from its place and the guess is cleared;
			// within half a second more it is back.
			Assert.True(Vector3.Distance(home, GameRun.Find("AgeGate").transform.position) > 0.01f);
			Assert.Equal("", GameRun.Find("GuessText").GetComponent<Text>().text);
			run.Do("wait 0.5");
			Assert.True(Vector3.Distance(home, GameRun.Find("AgeGate").transform.position) < 0.01f);
			Enter(run, Clue());
			// The right digits log "correct!" and lead to SettingsMenu with exactly one switch.
			Assert.Contains("correct!", EngineDriver.LogLines);
			run.Do("wait 1");
			Assert.Equal("SettingsMenu", Application.loadedLevelName);
			Assert.Equal(1, Switches());
		}

		[Fact]
		public void ThreeWrongSetsCloseTheGateWithoutOpeningSettings()
		{
			using var run = new GameRun("--scene", "MainMenu_WithArt").Start();
			run.Do("wait 2");
			run.Do("tap Settings");
			for (int i = 0; i < 3; i++)
			{
				Assert.NotNull(GameRun.Find("AgeGate"));
				Enter(run, Wrong(Clue()));
				// Each 0.6 s wait lets the shake after a wrong set finish before the next clue is
				// read.
				run.Do("wait 0.6");
			}
			// After the third wrong set the gate is gone, the menu stays loaded and no switch
			// happens.
			Assert.Null(GameRun.Find("AgeGate"));
			run.Do("wait 1");
			Assert.NotNull(GameRun.Find("Settings_Open"));
			Assert.Equal("MainMenu_WithArt", Application.loadedLevelName);
			Assert.Equal(0, Switches());
		}
	}
}
