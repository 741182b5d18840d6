// Job 4: the settings screen behind the parental gate.
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test drives the game with text commands on a GameRun, then checks the loaded scene, the
	/// toggle states and the saved prefs.
	/// </summary>
	public class SettingsTests
	{
		/// <summary>
		/// Toggles and Keys are parallel arrays: the button at each index saves its state under the
		/// key at the same index, so reorder both or neither.
		/// </summary>
		static readonly string[] Toggles = { "Settings_Button_AutoPlay", "Settings_Button_MyRec", "Settings_Button_Sound" };
		static readonly string[] Keys = { Globals.SettingsUseAutoPlayString, Globals.SettingsUseMyRecString, Globals.SettingsUseMusicSFXString };

		/// <summary>
		/// Walks in as a user does: tap Settings, answer the parental gate with its clue, then wait
		/// for the load. The scene is asserted so that later lookups fail here first.
		/// </summary>
		static void OpenSettings(GameRun run)
		{
			run.Do("tap Settings");
			ParentalGateTests.Enter(run, ParentalGateTests.Clue());
			run.Do("wait 1");
			Assert.Equal("SettingsMenu", Application.loadedLevelName);
		}
		static string State(string name) { return GameRun.Find(name).GetComponent<UIStateToggleBtn>().StateName; }

		[Fact]
		public void TogglesFlipAndAreKeptAndSoundOffSilencesTheMenu()
		{
			using var run = new GameRun().Start();
			run.Do("wait 8");
			OpenSettings(run);
			// The defaults are autoplay off and recording and sound on. Tapping each toggle once
			// inverts all three, and each is saved as 1 for On and 0 for Off.
			Assert.Equal(new[] { "Off", "On", "On" }, System.Array.ConvertAll(Toggles, State));
			foreach (var toggle in Toggles) run.Do("tap " + toggle);
			Assert.Equal(new[] { "On", "Off", "Off" }, System.Array.ConvertAll(Toggles, State));
			Assert.Equal(new[] { 1, 0, 0 }, System.Array.ConvertAll(Keys, k => PlayerPrefs.GetInt(k)));
			run.Do("tap ExitButton_Ipad");
			run.Do("wait 2");
			Assert.Equal("MainMenu_WithArt", Application.loadedLevelName);
			Assert.NotNull(GameRun.Find("Settings_Open"));
			Assert.False(GameRun.Find("MainMenu").GetComponent<AudioSource>().isPlaying);
			// The ?? false counts a missing AudioManager as silent.
			Assert.False(GameRun.Find("AudioManager")?.GetComponent<AudioSource>().isPlaying ?? false);
			// Reopening through the gate shows the flipped states, so they were read back rather
			// than reset.
			OpenSettings(run);
			Assert.Equal(new[] { "On", "Off", "Off" }, System.Array.ConvertAll(Toggles, State));
		}

		[Fact]
		public void TheEmailSignUpRefusesABadAddressAndOptsInAGoodOne()
		{
			using var run = new GameRun("--scene", "SettingsMenu").Start();
			run.Do("wait 0.2");
			run.Do("tap Button_Help");
			run.Do("type EmailTextField not-an-address");
			run.Do("tap SubmitButton");
			// A bad address is only logged as invalid and sends no email_submitted line; a good
			// one is opted in and logged with context tab_connect.
			Assert.Contains("Vidi Edi: Email address is invalid not-an-address", EngineDriver.LogLines);
			Assert.DoesNotContain(EngineDriver.LogLines, l => l.Contains("email_submitted"));
			run.Do("type EmailTextField kid@example.com");
			run.Do("tap SubmitButton");
			Assert.Contains("Vidi Edi: Opt In User kid@example.com", EngineDriver.LogLines);
			Assert.Contains(EngineDriver.LogLines, l => l.Contains("context=tab_connect action=email_submitted"));
		}
	}
}
