// The whale toy: the fish that listens at the microphone and talks back, its record indicator, speak prompts,
// help overlay, the IMGUI control panel and the nav buttons.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		/// <summary>
		/// Stores the builder under its scene name; no objects exist until the stored method is
		/// called.
		/// </summary>
		static void RegisterWhale()
		{
			EngineDriver.Scenes["WhaleTranslator"] = WhaleTranslator;
		}

		// The fish's legacy animation clips: name, length in seconds, wrap mode.
		static readonly (string name, float length, WrapMode wrap)[] DoryClips =
		{
			("entrance_idle", 3f, WrapMode.Loop), ("entrance_idle delay", 1f, WrapMode.Loop),
			("listen intro", 0.5f, WrapMode.ClampForever), ("listen exit", 0.5f, WrapMode.Once),
			("tap 1", 1f, WrapMode.Once), ("tap 2", 1.2f, WrapMode.Once), ("think", 1f, WrapMode.Once), ("giggle", 1.5f, WrapMode.Once),
			("talk swim", 2f, WrapMode.Loop), ("talk swim long", 6f, WrapMode.Loop),
			("syllable in", 0.2f, WrapMode.Once), ("syllable out", 0.2f, WrapMode.Once),
			("syllable short 1", 0.2f, WrapMode.Once), ("syllable short 2", 0.2f, WrapMode.Once),
			("syllable medium", 0.2f, WrapMode.Once), ("syllable long", 0.2f, WrapMode.Once),
		};

		/// <summary>
		/// Builds the scene in dependency order: the recorder and prompter come first because the
		/// fish's animator is handed both, and the recorder's message targets are set only once the
		/// animator and indicator exist.
		/// </summary>
		static void WhaleTranslator()
		{
			// Controls are placed in pixels from the screen centre. On a 1024x768 screen halfWidth
			// is 512 and halfHeight 384, so a corner control at halfHeight - 60 sits at y 324.
			float halfHeight = Screen.height / 2f, halfWidth = Screen.width / 2f;
			var cam = Camera("Main Camera", 0, 0, halfHeight, 0, "MainCamera");
			Add<AudioListener>(cam.gameObject);
			Add<UIManager>(Obj("UIManager"));
			Add<InputManager>(Obj("InputManager"));

			// The recorder plays its capture through a mixer group whose mixer exposes "pitch".
			var mixer = new AudioMixer { name = "WhaleMixer" };
			mixer.SetFloat("pitch", 1f);
			var recorderObj = Obj("MicRecorder");
			Add<AudioSource>(recorderObj, a => { a.playOnAwake = false; a.outputAudioMixerGroup = new AudioMixerGroup(mixer) { name = "Master" }; });
			var recorder = Add<DynamicMicRecorder>(recorderObj, r =>
			{
				r.MicrophoneDevice = ""; r.MicBufferLength = 15; r.DecibelChunkSamples = 1000; r.MouthDecibleChunkSamples = 1000;
				r.BeginRecordChunks = 3; r.EndRecordChunks = 12; r.BeginRecordDecibelThreshold = 0; r.EndRecordDecibelThreshold = -10;
				r.GlideChunkSamples = 882;
				// The list holds one default set, so that ChunkManipulations[0] on the next line
				// exists.
				r.ChunkManipulations = new List<AudioManipulationSet> { new AudioManipulationSet() };
				r.ChunkManipulations[0].Manipulations.Add(new AudioManipulationParameters());
			});

			var prompts = new GameObject[4];
			string[] promptNames = { "PromptLeft", "PromptRight", "PromptLeftIPad", "PromptRightIPad" };
			for (int i = 0; i < 4; i++)
			{
				// Even indices go left (-1) and odd ones right (+1), matching the name order. With
				// halfWidth 512 this gives x = -362 or 362, and y = -264 for a 768 high screen.
				prompts[i] = Picture(promptNames[i], null, (i % 2 == 0 ? -1 : 1) * (halfWidth - 150), -halfHeight + 120, 250, 120);
				// Every prompt starts inactive.
				prompts[i].SetActive(false);
			}
			var prompter = Add<DoryMicPrompter>(Obj("MicPrompter"), p =>
			{
				p.MaxIdleTime = 10; p.PromptLeft = prompts[0]; p.PromptRight = prompts[1]; p.PromptLeftIPad = prompts[2]; p.PromptRightIPad = prompts[3];
			});

			// The fish: its animations, voice, mouth and body joints, and the collider its taps land on. Syllable
			// buckets go from the shortest limit up, the first being the shortest syllables.
			var dory = Obj("Dory", null, 0, 20);
			Add<BoxCollider>(dory, b => b.size = new Vector3(420, 260, 10));
			Add<AudioSource>(dory, a => a.playOnAwake = false);
			var anim = Add<Animation>(dory);
			// Each clip is an empty AnimationClip carrying only its name, length and wrap mode. It
			// is added under its own name, so every animation name given to DoryAnimator below
			// must appear in DoryClips, and each one does.
			foreach (var c in DoryClips)
			{
				var clip = new AnimationClip { name = c.name, length = c.length, wrapMode = c.wrap };
				anim.AddClip(clip, c.name);
				// entrance_idle becomes the Animation's default clip.
				if (c.name == "entrance_idle") anim.clip = clip;
			}
			var body = Obj("Body", dory.transform);
			var jaw = Obj("Jaw", body.transform, -150, -20);
			var tail = Obj("Tail", body.transform, 180, 0);
			var animator = Add<DoryAnimator>(dory, d =>
			{
				d.MicRecorder = recorder; d.MicPrompter = prompter;
				// An empty array, not null, for the animator's property list.
				d.AnimationProperties = new DoryAnimator.AnimationProperty[0];
				d.TapAnimations = new[] { "tap 1", "tap 2" };
				d.DelayChance = 0.5f; d.NoDelayTime = 0.3f; d.DelayAnimations = new[] { "think" };
				d.ResponseChance = 0.5f; d.ResponseTime = 0.5f; d.ResponseAnimations = new[] { "giggle" };
				d.MouthJoints = new[] { jaw.transform }; d.NonMouthJoints = new[] { body.transform, tail.transform };
				d.TalkBackSwimAnimation = "talk swim"; d.AltTalkBackSwimAnimations = new[] { "talk swim long" };
				d.SyllableInAnimation = "syllable in"; d.SyllableOutAnimation = "syllable out";
				d.SyllableAnimations = new[]
				{
					new SyllableAnimation { AnimationNames = new[] { "syllable short 1", "syllable short 2" }, MaxSyllableLength = 0.25f },
					new SyllableAnimation { AnimationNames = new[] { "syllable medium" }, MaxSyllableLength = 0.5f },
					new SyllableAnimation { AnimationNames = new[] { "syllable long" }, MaxSyllableLength = 1f },
				};
			});
			// Taps on the collider are resolved with the main camera and sent to the animator.
			Add<DoryTap>(dory, t => { t.TapCamera = cam; t.SendMessageTo = animator; });

			// The record light: listening and recording states, hidden while the fish talks back.
			var indicator = Picture("Indicator", null, -halfWidth + 60, halfHeight - 60, 60, 60);
			// Two named states; a tap advances the toggle to the next state, wrapping back to the
			// first.
			Add<UIStateToggleBtn>(indicator, b => b.stateNames = new[] { "Listen", "Record" });
			var indicatorScript = Add<Indicator>(indicator);
			// Assigned here rather than in the recorder's initializer because the animator and
			// indicator did not exist when the recorder was made.
			recorder.SendMessagesTo = new MonoBehaviour[] { animator, indicatorScript };

			var bubbles = Obj("TouchBubbles");
			// The emitter is created with emit off, so it produces no particles on its own.
			Add<ParticleEmitter>(Obj("Bubbles", bubbles.transform), e => e.emit = false);
			Add<TouchBubbleManager>(bubbles);

			// The help overlay, shown by the help button's wired method; any tap closes it.
			var help = Picture("HelpPlane", null, 0, 0, Screen.width, Screen.height, false, -1);
			var close = Picture("CloseButton", help.transform, 0.4f, 0.4f, 0.08f, 0.1f);
			var closeIPad = Picture("CloseButtonIPad", help.transform, 0.4f, 0.4f, 0.1f, 0.1f);
			var helpPlane = Add<DoryHelpPlane>(help, h =>
			{
				// Both sources named here were created earlier: the fish's voice and the
				// recorder's playback.
				h.AudioToPause = new[] { dory.GetComponent<AudioSource>(), recorderObj.GetComponent<AudioSource>() };
				h.MicPrompter = prompter; h.CloseButton = close; h.CloseButtonIPad = closeIPad;
			});
			// Deactivated only after DoryHelpPlane is added and wired, so the component already
			// holds its references while the overlay starts hidden.
			help.SetActive(false);
			var helpButton = Picture("HelpButton", null, halfWidth - 60, halfHeight - 60, 80, 80, true);
			// On a tap, the default whenToInvoke, UIControl calls helpPlane.Invoke("Show", 0).
			Add<UIButton>(helpButton, b => { b.scriptWithMethodToInvoke = helpPlane; b.methodToInvoke = "Show"; });
			// The top-left row is spaced 100 pixels apart: exit, home, then main menu. On a 1024
			// wide screen they sit at x -452, -352 and -252.
			ExitButton(null, -halfWidth + 60, halfHeight - 60, 0, 80, 80);
			NavButton("HomeButton", -halfWidth + 160, halfHeight - 60, 80, "GoHome");
			NavButton("MainMenuButton", -halfWidth + 260, halfHeight - 60, 80, "GoMainMenu");

			// The IMGUI panel is given the same recorder the fish and indicator listen to.
			Add<WhaleControlPanel>(Obj("WhaleControlPanel"), p => p.Recorder = recorder);
		}
	}
}
