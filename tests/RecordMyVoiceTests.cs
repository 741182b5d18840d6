// Job 7: recording my voice for a page in read-it-myself mode, and read-to-me with my recordings.
using System;
using System.IO;
using System.Reflection;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RecordMyVoiceTests
	{
		/// <summary>A fresh run whose recordings go to its own data folder (the game keeps the folder it first saw in a static).</summary>
		static GameRun NewRun()
		{
			typeof(SceneAudioSystem).GetField("_g_recordingsPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			Globals.CurrentSceneID = 0;
			return new GameRun();
		}

		/// <summary>A 440 Hz tone of the given length at 44100 Hz (the game's recording rate), written as a 16-bit WAV; returns its samples.</summary>
		static float[] ToneBurst(string wav, float seconds)
		{
			var samples = new float[(int)(44100 * seconds)];
			using var w = new BinaryWriter(File.Create(wav));
			w.Write(0x46464952); w.Write(36 + samples.Length * 2); w.Write(0x45564157);
			w.Write(0x20746d66); w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(44100); w.Write(88200); w.Write((short)2); w.Write((short)16);
			w.Write(0x61746164); w.Write(samples.Length * 2);
			for (int i = 0; i < samples.Length; i++)
			{
				short s = (short)(16000 * Math.Sin(2 * Math.PI * i / 100));
				w.Write(s);
				samples[i] = s / 32768f;
			}
			return samples;
		}

		static float[] Saved(GameRun run, int page)
		{
			byte[] bytes = File.ReadAllBytes(Path.Combine(run.DataDir, "ReadToMyself_" + page + ".mysound"));
			var floats = new float[bytes.Length / 4];
			Buffer.BlockCopy(bytes, 0, floats, 0, bytes.Length);
			return floats;
		}

		/// <summary>Read it myself, the my-voice bar opened, and a second of tone recorded (with half a second of silence after it); returns the tone.</summary>
		static float[] RecordOnPageOne(GameRun run)
		{
			run.Start();
			string wav = Path.Combine(run.DataDir, "speech.wav");
			var heard = ToneBurst(wav, 1f);
			run.Do("mic " + wav);
			run.Do("wait 8", "tap ReadItMyself", "wait 3", "tap MicButton", "tap NarratorBar", "tap RecordButton", "wait 1.5");
			return heard;
		}

		[Fact]
		public void RecordThenStopSavesTheMicrophonesSamplesForThePageAndPlayPlaysThem()
		{
			using var run = NewRun();
			var heard = RecordOnPageOne(run);
			run.Do("tap StopButton");
			// The trailing silence after the tone is left out.
			Assert.Equal(heard, Saved(run, 0));
			var source = GameRun.Find("MyVoiceRecording").GetComponent<AudioSource>();
			Assert.True(source.isPlaying);
			run.Do("wait 1.5");
			Assert.False(source.isPlaying);
			run.Do("tap PlayButton");
			Assert.True(source.isPlaying);
			Assert.Equal(heard.Length, source.clip.samples);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TurningThePageWhileRecordingSavesTheRecordingToThePageLeft()
		{
			using var run = NewRun();
			var heard = RecordOnPageOne(run);
			run.Do("tap NextButton");
			run.Do("wait 4");
			Assert.Equal(heard, Saved(run, 0));
			Assert.Equal(1, StoryPlayer.instance.CurrentScene.Id);
			Assert.Null(GameRun.Find("MyVoiceBar"));
		}

		[Theory]
		[InlineData(1)]
		[InlineData(0)]
		public void ReadToMePlaysTheSavedRecordingWithAllTheTextOnlyWithUseMyRecordingsOn(int useMyRecordings)
		{
			using var run = NewRun().Prefs("MyRec", useMyRecordings);
			var recording = ToneBurst(Path.Combine(run.DataDir, "speech.wav"), 3f);
			var bytes = new byte[recording.Length * 4];
			Buffer.BlockCopy(recording, 0, bytes, 0, bytes.Length);
			File.WriteAllBytes(Path.Combine(run.DataDir, "ReadToMyself_0.mysound"), bytes);
			run.Start();
			run.Do("wait 8", "tap ReadToMe", "wait 1.5");
			var mine = GameRun.Find("MyVoiceRecording").GetComponent<AudioSource>();
			var music = GameRun.Find("AudioManager").GetComponent<AudioSource>();
			var audio = StoryPlayer.instance.CurrentScene._sceneAudio;
			string look = GameHost.Look();
			if (useMyRecordings == 1)
			{
				Assert.True(mine.isPlaying);
				Assert.Equal(recording.Length, mine.clip.samples);
				Assert.Same(audio.NoNarrationSceneAudio, music.clip);
				Assert.Contains("TextManager  (text \"Page 1 begins here. / Placeholder words. / The second part of page 1.\"", look);
			}
			else
			{
				Assert.False(mine.isPlaying);
				Assert.Same(audio.NarrationSceneAudio, music.clip);
				Assert.Contains("TextManager  (text \"Page 1 begins here. / Placeholder [words.]\"", look);
			}
		}
	}
}
