// Stand-in for the Unity engine (UnityEngine.Audio): AudioMixer and AudioMixerGroup, written from the game's callers.
// A mixer keeps its exposed parameters' values; nothing is mixed.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) { return parameters.TryGetValue(name, out value); }
	}

	public class AudioMixerGroup : Object
	{
		public AudioMixerGroup(AudioMixer audioMixer) { this.audioMixer = audioMixer; }
		public AudioMixer audioMixer { get; private set; }
	}
}
