// Stand-in for the Unity engine (UnityEngine): the legacy Animation component, its states and clips, written from the game's callers.
// Playback is timed state and poses nothing: a playing state's time follows Time.time; the host adds the scene's clips with their lengths.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length;
		public WrapMode wrapMode;
	}

	public class AnimationState
	{
		internal Animation owner;
		internal AnimationClip clip;
		internal bool playing;
		internal float baseTime, anchor, stopAt = float.PositiveInfinity;
		internal readonly List<(Transform mix, bool recursive)> mixing = new List<(Transform, bool)>();
		float stateSpeed = 1f;
		WrapMode wrap;

		internal AnimationState(Animation owner, AnimationClip clip, string name)
		{
			this.owner = owner; this.clip = clip; this.name = name; wrap = clip.wrapMode;
		}

		public string name { get; }
		public float length { get { return clip.length; } }
		public WrapMode wrapMode { get { return wrap; } set { owner.Sync(); wrap = value; } }
		public float speed
		{
			get { return stateSpeed; }
			set
			{
				owner.Sync();
				if (playing) { baseTime = TimeAt(Time.time); anchor = Time.time; }
				stateSpeed = value;
			}
		}
		public void AddMixingTransform(Transform mix, bool recursive = true) { mixing.Add((mix, recursive)); }

		float TimeAt(float t) { return baseTime + (t - anchor) * stateSpeed; }
		// The moment this state stops by itself: the end of a fade-out, or the clip's end when it plays once.
		internal float EndTime()
		{
			float end = stopAt;
			if ((wrap == WrapMode.Default || wrap == WrapMode.Once) && stateSpeed != 0f)
				end = Mathf.Min(end, anchor + ((stateSpeed > 0f ? length : 0f) - baseTime) / stateSpeed);
			return end;
		}
		internal void Start(float at)
		{
			playing = true; anchor = at; stopAt = float.PositiveInfinity;
		}
		internal void Stop()
		{
			playing = false; baseTime = 0f; stopAt = float.PositiveInfinity;
		}
	}

	public sealed class Animation : Behaviour
	{
		List<AnimationClip> clips = new List<AnimationClip>();
		List<string> clipNames = new List<string>();
		readonly List<AnimationState> states = new List<AnimationState>();
		readonly List<AnimationState> queue = new List<AnimationState>();
		public AnimationClip clip;
		public bool playAutomatically = true;

		public AnimationState this[string name] { get { return State(name); } }

		public void AddClip(AnimationClip clip, string newName)
		{
			clips.Add(clip);
			clipNames.Add(newName);
		}

		// States are made from the clip list on first use, so an instantiated copy gets states of its own.
		List<AnimationState> States()
		{
			for (int i = states.Count; i < clips.Count; i++) states.Add(new AnimationState(this, clips[i], clipNames[i]));
			return states;
		}
		AnimationState State(string name) { return States().FirstOrDefault(s => s.name == name); }
		AnimationState Playable(string name)
		{
			var s = State(name);
			if (s == null) Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
			return s;
		}

		// Brings every state up to Time.time: states that ended stop at their end, and the queue starts when nothing plays.
		internal void Sync()
		{
			while (true)
			{
				var ending = States().Where(s => s.playing).OrderBy(s => s.EndTime()).FirstOrDefault();
				if (ending == null || ending.EndTime() > Time.time) return;
				float end = ending.EndTime();
				ending.Stop();
				if (queue.Count > 0 && !states.Any(s => s.playing))
				{
					var next = queue[0];
					queue.RemoveAt(0);
					next.Start(end);
				}
			}
		}

		public bool isPlaying { get { Sync(); return States().Any(s => s.playing); } }
		public bool IsPlaying(string name) { Sync(); var s = State(name); return s != null && s.playing; }

		public bool Play(string name, PlayMode mode = PlayMode.StopSameLayer)
		{
			Sync();
			var s = Playable(name);
			if (s == null) return false;
			// Every state is on layer 0 here, so stopping the same layer stops all the others.
			StopAllBut(s);
			if (!s.playing) s.Start(Time.time);
			s.stopAt = float.PositiveInfinity;
			return true;
		}
		public AnimationState PlayQueued(string name)
		{
			Sync();
			var s = Playable(name);
			if (s == null) return null;
			if (States().Any(x => x.playing)) queue.Add(s);
			else s.Start(Time.time);
			return s;
		}
		public void CrossFade(string name, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer)
		{
			Sync();
			var s = Playable(name);
			if (s == null) return;
			queue.Clear();
			foreach (var other in States())
				if (other != s && other.playing)
				{
					if (fadeLength <= 0f) other.Stop();
					else other.stopAt = Mathf.Min(other.stopAt, Time.time + fadeLength);
				}
			if (!s.playing) s.Start(Time.time);
			s.stopAt = float.PositiveInfinity;
		}
		// Blends a state in on top of the others (the weight is not kept: nothing is posed).
		public void Blend(string name, float targetWeight = 1f, float fadeLength = 0.3f)
		{
			Sync();
			var s = Playable(name);
			if (s == null) return;
			if (!s.playing) s.Start(Time.time);
			s.stopAt = float.PositiveInfinity;
		}
		public void Stop()
		{
			queue.Clear();
			foreach (var s in States()) s.Stop();
		}
		void StopAllBut(AnimationState keep)
		{
			queue.Clear();
			foreach (var s in States()) if (s != keep && s.playing) s.Stop();
		}

		// The default clip plays when the component becomes active and enabled; playback stops when it goes off.
		internal override void EngineEnabled(bool on)
		{
			if (!on) { Stop(); return; }
			if (!playAutomatically || clip == null) return;
			if (!clips.Contains(clip)) AddClip(clip, clip.name);
			Play(clipNames[clips.IndexOf(clip)]);
		}
	}
}
