// Stand-in for the Unity engine (UnityEngine): Microphone, a device, written from the game's callers. Its one device
// records, as unscaled time passes and at the rate asked, from the WAV file the host names in SourceFile (silence when
// there is none); the clip fills whenever the game asks for the position, the state or the clip's data.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Microphone
	{
		const string Device = "Built-in Microphone";
		// The WAV file the device hears; null or a missing file is silence.
		public static string SourceFile;

		static AudioClip clip;
		static bool recording, looping;
		static float startedAt;
		static long written;
		static float[] source;
		static int sourceRate;

		public static string[] devices { get { return new[] { Device }; } }

		static bool Known(string deviceName) { return string.IsNullOrEmpty(deviceName) || deviceName == Device; }

		public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
		{
			if (!Known(deviceName)) { Debug.LogError("Starting Microphone failed. Unknown device: " + deviceName); return null; }
			End(deviceName);
			source = null;
			if (!string.IsNullOrEmpty(SourceFile) && File.Exists(SourceFile))
			{
				var data = AudioClip.DecodeWav(File.ReadAllBytes(SourceFile), out int ch, out sourceRate);
				if (data != null)
				{
					source = new float[data.Length / ch];
					for (int i = 0; i < source.Length; i++)
					{
						float sum = 0f;
						for (int c = 0; c < ch; c++) sum += data[i * ch + c];
						source[i] = sum / ch;
					}
				}
			}
			clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
			looping = loop;
			recording = true;
			startedAt = Time.unscaledTime;
			written = 0;
			return clip;
		}

		// Writes the samples heard since the last fill; a recording that is not looping stops when its clip is full.
		static void Fill()
		{
			if (!recording) return;
			if (Time.unscaledTime < startedAt) { recording = false; return; }
			long target = (long)((Time.unscaledTime - startedAt) * (double)clip.frequency);
			for (; written < target; written++)
			{
				if (!looping && written >= clip.samples) { recording = false; return; }
				clip.data[written % clip.samples] = Heard(written);
			}
		}
		// The source at sample n of the recording, linearly resampled to the recording's rate.
		static float Heard(long n)
		{
			if (source == null) return 0f;
			double at = (double)n * sourceRate / clip.frequency;
			long i = (long)at;
			if (i >= source.Length) return 0f;
			float next = i + 1 < source.Length ? source[i + 1] : 0f;
			return (float)(source[i] + (next - source[i]) * (at - i));
		}

		// A fresh player: the device is not recording.
		internal static void Reset() { recording = false; }

		public static void End(string deviceName)
		{
			if (!Known(deviceName)) return;
			Fill();
			recording = false;
		}
		public static bool IsRecording(string deviceName) { Fill(); return recording && Known(deviceName); }
		public static int GetPosition(string deviceName)
		{
			Fill();
			if (!recording || !Known(deviceName)) return 0;
			return (int)(written % clip.samples);
		}
		// 0 and 0: the device takes any rate.
		public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq) { minFreq = maxFreq = 0; }
	}
}
