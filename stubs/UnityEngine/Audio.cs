// Stand-in for the Unity engine (UnityEngine): AudioClip, AudioSource and AudioListener, written from the game's callers.
// Clips hold real samples; a source's playback is kept as time (measured on the unscaled clock, as the engine's audio
// runs regardless of Time.timeScale); nothing is heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Audio;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float[] data;
		int sampleCount, channelCount, rate;

		AudioClip() { }

		public int samples { get { return sampleCount; } }
		public int channels { get { return channelCount; } }
		public int frequency { get { return rate; } }
		public float length { get { return rate > 0 ? (float)sampleCount / rate : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return Create(name, lengthSamples, channels, frequency, stream);
		}
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			if (lengthSamples <= 0 || channels <= 0 || frequency <= 0) throw new ArgumentException("AudioClip.Create: length, channels and frequency must be greater than zero");
			return new AudioClip { name = name, sampleCount = lengthSamples, channelCount = channels, rate = frequency, data = new float[lengthSamples * channels] };
		}

		// Reads (or writes) data.Length interleaved values from offsetSamples on, wrapping around the clip's end.
		public bool GetData(float[] data, int offsetSamples)
		{
			if (this.data.Length == 0) return false;
			int start = (offsetSamples % sampleCount + sampleCount) % sampleCount * channelCount;
			for (int i = 0; i < data.Length; i++) data[i] = this.data[(start + i) % this.data.Length];
			return true;
		}
		public bool SetData(float[] data, int offsetSamples)
		{
			if (this.data.Length == 0) return false;
			int start = (offsetSamples % sampleCount + sampleCount) % sampleCount * channelCount;
			for (int i = 0; i < data.Length; i++) this.data[(start + i) % this.data.Length] = data[i];
			return true;
		}

		// The asset loader: an empty (or undecodable) file is one silent second at 44100 Hz mono; a PCM WAV is decoded.
		internal static AudioClip FromFile(string file)
		{
			var samples = DecodeWav(File.ReadAllBytes(file), out int ch, out int hz);
			if (samples == null || samples.Length < ch) return Create(Path.GetFileNameWithoutExtension(file), 44100, 1, 44100, false);
			var clip = Create(Path.GetFileNameWithoutExtension(file), samples.Length / ch, ch, hz, false);
			Array.Copy(samples, clip.data, clip.data.Length);
			return clip;
		}

		// Interleaved samples of an 8, 16, 24 or 32-bit PCM or 32-bit float WAV; null when the bytes are not one.
		internal static float[] DecodeWav(byte[] b, out int channels, out int sampleRate)
		{
			channels = sampleRate = 0;
			if (b == null || b.Length < 12 || BitConverter.ToUInt32(b, 0) != 0x46464952 || BitConverter.ToUInt32(b, 8) != 0x45564157) return null;
			int format = 0, bits = 0;
			for (int p = 12; p + 8 <= b.Length;)
			{
				string id = System.Text.Encoding.ASCII.GetString(b, p, 4);
				int size = BitConverter.ToInt32(b, p + 4), d = p + 8;
				if (size < 0) return null;
				if (id == "fmt " && d + 16 <= b.Length)
				{
					format = BitConverter.ToUInt16(b, d);
					channels = BitConverter.ToUInt16(b, d + 2);
					sampleRate = BitConverter.ToInt32(b, d + 4);
					bits = BitConverter.ToUInt16(b, d + 14);
					if (format == 0xFFFE && size >= 26) format = BitConverter.ToUInt16(b, d + 24);
				}
				else if (id == "data")
				{
					if (channels <= 0 || sampleRate <= 0 || !(format == 1 && (bits == 8 || bits == 16 || bits == 24 || bits == 32) || format == 3 && bits == 32)) return null;
					int bytes = bits / 8, count = (int)Math.Min(size, b.Length - d) / bytes;
					count -= count % channels;
					var result = new float[count];
					for (int i = 0; i < count; i++)
					{
						int o = d + i * bytes;
						result[i] = bits == 8 ? (b[o] - 128) / 128f
							: bits == 16 ? BitConverter.ToInt16(b, o) / 32768f
							: bits == 24 ? ((b[o] | b[o + 1] << 8 | (sbyte)b[o + 2] << 16)) / 8388608f
							: format == 3 ? BitConverter.ToSingle(b, o) : BitConverter.ToInt32(b, o) / 2147483648f;
					}
					return result;
				}
				p = d + size + (size & 1);
			}
			return null;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		AudioClip playingClip;
		float vol = 1f, pitchValue = 1f;
		// Playback: position (seconds) as of the unscaled time 'since'; it runs on from there while playing and not paused.
		bool playing, paused;
		float position, since;

		public bool loop;
		public bool playOnAwake = true;
		public float spatialBlend;
		public float dopplerLevel = 1f;
		public AudioMixerGroup outputAudioMixerGroup;
		// Every one-shot played (PlayOneShot) with the unscaled time it ends; Stop clears it.
		public readonly List<(AudioClip clip, float volumeScale, float end)> oneShots = new List<(AudioClip, float, float)>();

		static float Now { get { return Time.unscaledTime; } }

		public AudioClip clip
		{
			get { return playingClip; }
			set { if (value == playingClip) return; playing = paused = false; position = 0f; playingClip = value; }
		}
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }
		public float pitch { get { return pitchValue; } set { Sync(); pitchValue = Mathf.Clamp(value, -3f, 3f); } }

		public bool isPlaying
		{
			get { Sync(); return playing && !paused || oneShots.Any(s => s.end > Now); }
		}
		public float time
		{
			get { Sync(); return position; }
			set { Sync(); position = playingClip == null ? 0f : Mathf.Clamp(value, 0f, playingClip.length); }
		}
		public int timeSamples
		{
			get { return playingClip == null ? 0 : Math.Min((int)(time * playingClip.frequency), Math.Max(playingClip.samples - 1, 0)); }
			set { time = playingClip == null ? 0f : (float)value / playingClip.frequency; }
		}

		// Folds the time played since the last sync into the position; a clip that ran out (or was destroyed) stops and rewinds unless it loops.
		void Sync()
		{
			float now = Now;
			if (playing && playingClip == null) { playing = paused = false; position = 0f; }
			if (playing && !paused)
			{
				float length = playingClip.length;
				position += Math.Max(0f, now - since) * pitchValue;
				if (loop && length > 0f) position = (position % length + length) % length;
				else if (position >= length || position < 0f) { playing = false; position = 0f; }
			}
			since = now;
		}

		bool CanPlay()
		{
			if (isActiveAndEnabled) return true;
			Debug.LogWarning("Can not play a disabled audio source");
			return false;
		}

		// Starts the clip from its current position (rewound by Stop or by its end); resumes a paused source; restarts a playing one.
		public void Play()
		{
			Sync();
			if (playingClip == null || !CanPlay()) return;
			if (playing && !paused) position = 0f;
			playing = true;
			paused = false;
		}
		public void Stop()
		{
			Sync();
			playing = paused = false;
			position = 0f;
			oneShots.Clear();
		}
		public void Pause() { Sync(); if (playing) paused = true; }
		public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			if (clip == null || !CanPlay()) return;
			oneShots.Add((clip, volumeScale, Now + clip.length / Math.Max(Math.Abs(pitchValue), 0.01f)));
		}

		// The samples just played on one channel: the clip and the one-shots still sounding, at their volume.
		public void GetOutputData(float[] samples, int channel)
		{
			Array.Clear(samples, 0, samples.Length);
			if (isPlaying && playing && !paused) Mix(samples, channel, playingClip, position, vol);
			foreach (var s in oneShots.Where(s => s.end > Now))
				Mix(samples, channel, s.clip, s.clip.length - (s.end - Now) * Math.Abs(pitchValue), vol * s.volumeScale);
		}
		static void Mix(float[] samples, int channel, AudioClip c, float at, float gain)
		{
			if (c.samples == 0 || channel >= c.channels) return;
			int end = (int)(at * c.frequency);
			for (int i = 0; i < samples.Length; i++)
			{
				int frame = end - samples.Length + i;
				if (frame >= 0 && frame < c.samples) samples[i] += c.data[frame * c.channels + channel] * gain;
			}
		}

		// Plays on becoming active and enabled when playOnAwake is set; stops when it stops being so.
		internal override void EngineEnabled(bool on)
		{
			if (on && playOnAwake && playingClip != null) Play();
			else if (!on) Stop();
		}
	}

	public sealed class AudioListener : Behaviour { }
}
