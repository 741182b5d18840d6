// Job 13: the whale toy, with what the microphone hears made here as a WAV file.
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class WhaleToyTests
	{
		/// <summary>A 44.1 kHz mono WAV: silence, then each burst a tone of that amplitude and length, then silence.</summary>
		static string Wav(string dir, float amplitude, params float[] bursts)
		{
			// Half a second of silence (22050 samples at 44100 per second) comes first, then each
			// burst of b seconds gives b*44100 samples of a 237 Hz sine whose loudness rises and
			// falls along half a sine wave, followed by 3528 zero samples (0.08 s); for example, a
			// 0.2 s burst is 8820 samples plus that gap.
			var samples = new short[22050].Concat(bursts.SelectMany(b => Enumerable.Range(0, (int)(b * 44100))
				.Select(i => (short)(amplitude * 32767 * Math.Sin(2 * Math.PI * 237 * i / 44100) * Math.Sin(Math.PI * i / (b * 44100))))
				.Concat(new short[3528]))).ToArray();
			string path = Path.Combine(dir, "speech.wav");
			using var w = new BinaryWriter(File.Create(path));
			// The RIFF size is the 36 header bytes after this field plus the data bytes;
			// BinaryWriter writes these ints little-endian, as WAV expects.
			w.Write("RIFF".ToCharArray()); w.Write(36 + samples.Length * 2); w.Write("WAVEfmt ".ToCharArray());
			// fmt chunk: 16 bytes long, PCM, one channel, 44100 Hz, 88200 bytes per second (44100
			// times 2), 2-byte frames of 16 bits.
			w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
			w.Write("data".ToCharArray()); w.Write(samples.Length * 2);
			foreach (var s in samples) w.Write(s);
			return path;
		}

		/// <summary>
		/// With no bursts no MicFile is set, so the run hears no file; the WAV path is set on the
		/// options before Start is called.
		/// </summary>
		static GameRun Whale(float amplitude = 0, params float[] bursts)
		{
			var run = new GameRun("--scene", "WhaleTranslator");
			if (bursts.Length > 0) run.Host.Options.MicFile = Wav(run.DataDir, amplitude, bursts);
			return run.Start();
		}

		/// <summary>
		/// Looked up again on each access rather than kept.
		/// </summary>
		static DynamicMicRecorder Recorder { get { return GameRun.Find("MicRecorder").GetComponent<DynamicMicRecorder>(); } }

		[Fact]
		public void SpeechIsRecordedUntilSilenceAndTalkedBackWithLipSync()
		{
			// Four 0.2 s bursts at 0.6 make a file of 0.5 + 4 * 0.28 = 1.62 s.
			using var run = Whale(0.6f, 0.2f, 0.2f, 0.2f, 0.2f);
			var indicator = GameRun.Find("Indicator");
			var playback = GameRun.Find("MicRecorder").GetComponent<AudioSource>();
			bool recorded = false, talked = false, pitchSwept = false;
			// At most 80 waits of 0.1 s, about 8 s, ending early once the fish has talked and the
			// recorder is back in Listen.
			for (int i = 0; i < 80 && !(talked && Recorder.State == MicRecorderState.Listen); i++)
			{
				run.Do("wait 0.1");
				// Recording only has to be seen at one of the 0.1 s checks.
				recorded |= indicator.GetComponent<UIStateToggleBtn>().StateName == "Record";
				if (playback.isPlaying)
				{
					Assert.Equal("TranslateClip", playback.clip.name);
					Assert.False(indicator.GetComponent<Renderer>().enabled);
					talked |= GameRun.Find("Dory").GetComponent<Animation>().IsPlaying("talk swim long");
					// The pitch counts as swept if the mixer's "pitch" value is below 0.9 at any
					// check during playback.
					playback.outputAudioMixerGroup.audioMixer.GetFloat("pitch", out float pitch);
					pitchSwept |= pitch < 0.9f;
				}
			}
			Assert.True(recorded && talked && pitchSwept);
			Assert.InRange(playback.clip.length, 1.1f, 1.6f);
			Assert.Contains(EngineDriver.LogLines, l => l.StartsWith("talk animation: syllable short"));
			Assert.True(indicator.GetComponent<Renderer>().enabled);
			Assert.Equal("Listen", indicator.GetComponent<UIStateToggleBtn>().StateName);
			Assert.Empty(EngineDriver.Exceptions);
			// Idle after talking back: the speak prompt shows, on the side away from the home button.
			Assert.Null(GameRun.Find("PromptLeftIPad"));
			// After 13 more seconds with no speech the prompt appears.
			run.Do("wait 13");
			Assert.NotNull(GameRun.Find("PromptLeftIPad"));
		}

		[Fact]
		public void SilenceRecordsNothing()
		{
			using var run = Whale();
			run.Do("wait 5");
			Assert.Equal(MicRecorderState.Listen, Recorder.State);
			// Checks that no log line equals exactly "Record".
			Assert.DoesNotContain("Record", EngineDriver.LogLines);
			Assert.Equal("Listen", GameRun.Find("Indicator").GetComponent<UIStateToggleBtn>().StateName);
		}

		[Fact]
		public void LongQuietSpeechIsSplitIntoSyllablesAndTheFishListensAgain()
		{
			// One 3 s burst at a quarter of full loudness.
			using var run = Whale(0.25f, 3f);
			run.Do("wait 12");
			Assert.Empty(EngineDriver.Exceptions);
			// Syllable lines other than "syllable in" are counted, and at least four are needed.
			Assert.True(EngineDriver.LogLines.Count(l => l.StartsWith("talk animation: syllable ") && l != "talk animation: syllable in") >= 4);
			Assert.Equal("Idle", EngineDriver.LogLines.Last());
			Assert.True(Recorder.CanRecord);
		}

		[Fact]
		public void HelpPausesTheToyAndAnyTapClosesIt()
		{
			using var run = Whale(0.6f, 0.2f, 0.2f);
			run.Do("tap HelpButton");
			Assert.Equal(0f, Time.timeScale);
			Assert.NotNull(GameRun.Find("CloseButtonIPad"));
			Assert.NotNull(GameRun.Find("PromptLeftIPad"));
			// Three seconds pass while time is stopped, and no recording may start in that time.
			run.Do("wait 3");
			Assert.DoesNotContain("Record", EngineDriver.LogLines);
			run.Do("tap HelpPlane");
			Assert.Equal(1f, Time.timeScale);
			Assert.Null(GameRun.Find("HelpPlane"));
			Assert.Null(GameRun.Find("PromptLeftIPad"));
		}

		[Fact]
		public void ControlPanelSavesItsNumbersToAFileAndLoadsThemBack()
		{
			using var run = Whale();
			run.Do("tap Open Control Panel");
			run.Do("wait 0.1");
			run.Do("type 1000 2500");
			run.Do("type 0 -3");
			run.Do("tap Save");
			// The saved file starts with these numbers, whatever further text follows.
			Assert.StartsWith("-3 1 500 2500", File.ReadAllText(Path.Combine(run.DataDir, "Numbers1.txt")));
			// Changes a field after saving, so the next assertion shows that Load brought back
			// 2500 from the file and not 700.
			run.Do("type 2500 700");
			run.Do("tap Load");
			var first = Recorder.ChunkManipulations[0].Manipulations[0];
			Assert.Equal((2500, -3), (first.ChunkDuration, first.PitchSemitones));
			Assert.Equal(5, Recorder.ChunkManipulations[0].Manipulations.Count);
			// A file that isn't there keeps the steps loaded before.
			run.Do("type Numbers1 Missing");
			run.Do("tap Load");
			Assert.Equal(5, Recorder.ChunkManipulations[0].Manipulations.Count);
			Assert.Equal(2500, Recorder.ChunkManipulations[0].Manipulations[0].ChunkDuration);
		}

		[Fact]
		public void ControlPanelRowsRemovedAndAddedComeBackAsShownOnTheNextStart()
		{
			using var first = new GameRun("--scene", "WhaleTranslator").Prefs("Duration 0", 2500).Prefs("Duration 1", 1500)
				.Prefs("Duration 2", 1200).Prefs("Duration 3", 1100).Prefs("Duration 4", 900).Start();
			// The removed row is the first one (2500), as the durations asserted at the end show.
			first.Do("tap Open Control Panel", "wait 0.1", "tap -");
			// The frame of the tap still lays out the whole panel.
			Assert.Contains("[Button] Save", GameHost.Look());
			first.Do("tap Add chunk manipulation");
			using var second = new GameRun("--scene", "WhaleTranslator");
			// The second run reads the prefs saved by the first, copied in before it starts.
			File.Copy(Path.Combine(first.DataDir, "PlayerPrefs.txt"), Path.Combine(second.DataDir, "PlayerPrefs.txt"));
			second.Start();
			// The four rows that remain keep their order, and the added row comes last with 1000.
			Assert.Equal(new[] { 1500, 1200, 1100, 900, 1000 }, Recorder.ChunkManipulations[0].Manipulations.Select(m => m.ChunkDuration));
		}
	}
}
