// Job 1: start-up, from the splash to the main menu.
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The start-up checks run the host in-process through GameRun, except the launch count, which
	/// starts the host twice as separate processes.
	/// </summary>
	public class StartUpTests
	{
		[Fact]
		public void SplashGivesWayToTheOpenMenuWithDefaultsAndMusic()
		{
			using var run = new GameRun().Start();
			run.Do("wait 10");
			Assert.Null(GameRun.Find("SplashLogo"));
			Assert.Null(GameRun.Find("BackerSheet"));
			Assert.Null(GameRun.Find("Splash Camera"));
			Assert.True(GameRun.Find("Bubbles").GetComponent<ParticleSystem>().isPlaying);
			foreach (var clam in new[] { "ReadToMe", "ReadItMyself", "Activities", "Settings" })
				Assert.NotNull(GameRun.Find(clam + "_Open"));
			// The logo's scale is compared to four decimal places.
			Assert.Equal(0.027f, GameRun.Find("NemoLogo").transform.localScale.x, 4);
			Assert.True(GameRun.Find("AlrizoLogo").GetComponent<Renderer>().material.color.a >= 1f);
			// Prefs are stored as tab-separated name, type and value lines in the run's data
			// directory, and a fresh start writes these three defaults.
			var saved = File.ReadAllText(Path.Combine(run.DataDir, "PlayerPrefs.txt"));
			Assert.Contains("AutoPlay\tint\t0", saved);
			Assert.Contains("MyRec\tint\t1", saved);
			Assert.Contains("GameMusicSFX\tint\t1", saved);
			var music = GameRun.Find("MainMenu").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.Equal("MainMenuMusic", music.clip.name);
		}

		[Fact]
		public void WithSoundOffTheMenuIsSilent()
		{
			using var run = new GameRun().Prefs("GameMusicSFX", 0).Start();
			run.Do("wait 8");
			Assert.NotNull(GameRun.Find("Settings_Open"));
			Assert.False(GameRun.Find("MainMenu").GetComponent<AudioSource>().isPlaying);
		}

		[Fact]
		public void EachStartOfTheProgramCountsOneLaunch()
		{
			// This run is never started. Its DataDir is shared so that the second process reads
			// the count saved by the first, giving 1 and then 2.
			using var run = new GameRun();
			Assert.Contains("Launched 1", StartProgram(run.DataDir));
			Assert.Contains("Launched 2", StartProgram(run.DataDir));
		}

		static string StartProgram(string dataDir)
		{
			// The paths are quoted so that spaces in them survive, and input and output are
			// redirected so the host can be driven by text.
			var info = new ProcessStartInfo("dotnet", "\"" + typeof(Host.GameHost).Assembly.Location + "\" --data \"" + dataDir + "\"")
			{
				RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false
			};
			using var process = Process.Start(info);
			// Sending wait and then quit makes the process end. All output is read before
			// WaitForExit so that a full output pipe cannot stall it.
			process.StandardInput.WriteLine("wait 1");
			process.StandardInput.WriteLine("quit");
			string output = process.StandardOutput.ReadToEnd();
			process.WaitForExit();
			return output;
		}
	}
}
