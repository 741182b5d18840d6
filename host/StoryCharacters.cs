// The story's characters and page effects: the page prefabs each page's scene XML names
// (Prefabs/Scenes/Scene_<id>/<name>), as the prefabs hold them: a body with its box collider, its tap interaction
// (sound, flash materials, group partners, page turn), its piece cyclers with their pieces, its blink and its page script.
using System;
using System.Linq;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		// Runs after RegisterStory (by name), so page 21's BG, with the tank's script, takes the plain one's place.
		static void RegisterStoryCharacters()
		{
			RegisterPageEffects();
			RegisterPages1To4b();
			RegisterPages18To27();
			// Page 3: the chain clanks (Marlin and Nemo, with their page scripts, are in RegisterPages1To4b).
			Prefab(2, "Chain", () =>
			{
				var chain = Body("Chain", true);
				Cycler(chain, "Idle", PieceCycler.LoopType.LOOP, "ChainStill");
				Cycler(chain, "Moving", PieceCycler.LoopType.LOOP, "ChainSwing0", "ChainSwing1");
				return Tapped<ChainScene3>(chain, "ChainClank").gameObject;
			});

			// Page 4a: Nemo's states (Nemo2Animation) switch on the keyframe events; the sad state forces a blink.
			Prefab(3, "Nemo2", () =>
			{
				var nemo = Body("Nemo2", false);
				Cycler(nemo, "Swim", PieceCycler.LoopType.LOOP, "Nemo2Swim0", "Nemo2Swim1");
				Cycler(nemo, "Turn", PieceCycler.LoopType.HOLD_AT_END, "Nemo2Turn0", "Nemo2Turn1");
				Cycler(nemo, "Sad", PieceCycler.LoopType.HOLD_AT_END, "Nemo2Sad0", "Nemo2Sad1");
				Eyes(nemo, "Nemo2");
				Add<AppearDissapear>(nemo);
				Add<Nemo2Scene4a>(nemo);
				return nemo;
			});

			// Page 21: Nemo in the tank winks (on a tap, and on his keyframe event some time later); the tank's fish swim after.
			EngineDriver.Prefabs["Prefabs/Scenes/Scene_21/BG"] = () =>
			{
				var bg = Picture("BG", null, 0, 0, 1, 1);
				Add<FishInTankScene21>(bg);
				return bg;
			};
			Prefab(21, "Nemo", () =>
			{
				var nemo = Body("Nemo", true);
				Cycler(nemo, "Idle", PieceCycler.LoopType.LOOP, "NemoIdle0", "NemoIdle1");
				Cycler(nemo, "Wink", PieceCycler.LoopType.HOLD_AT_END, "NemoWink0", "NemoWink1");
				var tap = Tapped<TapInteraction>(nemo, "NemoTap");
				Add<NemoScene21>(nemo, n => n.myTapInteraction = tap);
				return nemo;
			});
			Prefab(21, "Fish", () => TwoState(Body("Fish", false), PieceCycler.LoopType.LOOP, "FishSwim0", "FishSwim1"));

			// Page 26: a tap on Marlin replays his swing along his keyframes and swings the net.
			Prefab(26, "Marlin", () =>
			{
				var marlin = Body("Marlin", true);
				Cycler(marlin, "Swing", PieceCycler.LoopType.HOLD_AT_END, "MarlinSwing0", "MarlinSwing1", "MarlinSwing2");
				Tapped<TapInteraction>(marlin, "MarlinTap", t => t.WatchInput = false);
				Add<GyroDeviation>(marlin);
				Add<MarlinScene26>(marlin);
				return marlin;
			});
			Prefab(26, "Net", () => TwoState(Body("Net", false), PieceCycler.LoopType.HOLD_AT_END, "NetSwing0", "NetSwing1", "NetSwing2"));
			RegisterPages7To15();
		}

		/// <summary>Pages 7 to 15: each page script on the icon (or child) its code expects, driven by the page's keyframe events.</summary>
		static void RegisterPages7To15()
		{
			// Page 7: caught Dory switches her frame sets; the peach, once attached, follows the shark's body named "Bruce".
			Prefab(7, "Dory", () =>
			{
				var dory = Body("Dory", false);
				foreach (var part in new[] { "Body1", "Body2", "CloseFin", "FarFin", "Tail", "EyePatch" })
					Cycler(dory, part, PieceCycler.LoopType.LOOP, "Dory" + part);
				Eyes(dory, "Dory");
				Add<DoryCaughtScene7>(dory);
				return dory;
			});
			Prefab(7, "Shark", () => { var shark = Obj("Shark"); Picture("Bruce", shark.transform, 0, 0, 1, 1); return shark; });
			Prefab(7, "Peach", () => Scripted<ParentToBruceScene7>("Peach"));

			// Page 8: the glint sprite (an EZ GUI button, for its colour) pulses as the narration passes each glint time.
			Prefab(8, "Glint", () =>
			{
				var glint = Obj("Glint");
				var sprite = Picture("GlintSprite", glint.transform, 0, 0, 1, 1);
				var button = Add<UIButton>(sprite);
				Add<GlintScene8>(sprite, g => { g.button = button; g.glintTimes = new[] { 0.2f, 0.6f }; });
				return glint;
			});

			// Page 10: the peach holds its first frame until it peeks.
			Prefab(10, "Peach", () => Scripted<PeachScene10>("Peach", "PeachPeek0", "PeachPeek1", "PeachPeek2"));

			// Pages 11 and 12: the volcano's bubbles (a ParticleSystem) blow and stop; page 12's swoosh shows and fades.
			Prefab(11, "Volcano", () => Volcano<VolcanoScene11>((v, e) => v.BubbleSystem = e));
			Prefab(12, "Volcano", () => Volcano<VolcanoScene12>((v, e) => v.BubbleSystem = e));
			Prefab(12, "Swoosh", () =>
			{
				var swoosh = Scripted<SwooshScene12>("Swoosh");
				swoosh.GetComponent<Renderer>().sharedMaterial.color = new Color(1, 1, 1, 0);
				return swoosh;
			});

			// Page 13: the angler chomps at its timed moments; the lure's glow copies its frame.
			Prefab(13, "Angler", () => Scripted<AnglerScene13>("Angler", "AnglerChomp0", "AnglerChomp1", "AnglerChomp2"));
			Prefab(13, "Glow", () => Scripted<GlowScene13>("Glow", "Glow0", "Glow1", "Glow2"));

			// Page 14: Dory's node plays its "in" and "out" clips; one of four iris sets (shown whole) shows, hidden while her eyes are closed.
			Prefab(14, "Dory", () =>
			{
				var dory = Body("Dory", false);
				var anim = Add<Animation>(Obj("DoryNode", dory.transform));
				foreach (var clip in new[] { "in", "out" }) anim.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
				for (int i = 1; i <= 4; i++) Cycler(dory, "Ireses0" + i, PieceCycler.LoopType.NONE, "DoryIris" + i);
				Eyes(dory, "Dory");
				Add<DoryScene14>(dory);
				return dory;
			});

			// Page 15, in pixel units (its icons are keyed at scale 0.01): Marlin and Dory switch states from their state
			// XML, the walkie-talkie and Dory's body get their tap areas, and the dark overlay fades in.
			Prefab(15, "DoryMarlin", () =>
			{
				var pair = Obj("DoryMarlin");
				var marlin = Obj("Marlin", pair.transform, -150, 0);
				Add<BoxCollider>(marlin, b => b.size = new Vector3(200, 150, 1));
				foreach (var state in new[] { "Idle", "Swim", "Talk" }) Cycler(marlin, state, PieceCycler.LoopType.LOOP, "Marlin" + state).Pieces[0].transform.localScale = new Vector3(200, 150, 1);
				Add<MarlinScene15>(marlin);
				var dory = Obj("Dory", pair.transform, 150, 0);
				foreach (var state in new[] { "Idle", "Talk" }) Cycler(dory, state, PieceCycler.LoopType.LOOP, "Dory" + state).Pieces[0].transform.localScale = new Vector3(200, 150, 1);
				Add<BoxCollider>(Obj("Dory_sc15_body_01_(189,98)", dory.transform), b => b.size = new Vector3(200, 150, 1));
				Add<DoryMarlinScene15>(pair);
				return pair;
			});
			Prefab(15, "WalkieTalkie", () =>
			{
				var walkie = Obj("WalkieTalkie");
				Picture("WalkieTalkiePicture", walkie.transform, 0, 0, 100, 150);
				Add<BoxCollider>(walkie, b => b.size = new Vector3(100, 150, 1));
				Add<DoryScene15>(walkie);
				return walkie;
			});
			Prefab(15, "Darkness", () => Scripted<TheDarknessScene15>("Darkness"));

			// A volcano whose script's BubbleSystem is the ShurikenBubbleEmitter, with its ParticleSystem, on its `Bubbles` child.
			GameObject Volcano<T>(Action<T, ShurikenBubbleEmitter> set) where T : MonoBehaviour
			{
				var volcano = Body("Volcano", false);
				var emitter = Bubbles(volcano);
				Add<T>(volcano, v => set(v, emitter));
				return volcano;
			}
		}

		// Pages 1 to 4b: each page script on the icon its code looks up, with its piece cyclers (one piece each, named
		// <icon>_<identifier>), its blink, its `Bubbles` child and its siblings' AppearDissapear.
		static void RegisterPages1To4b()
		{
			GameObject Fish(GameObject body, string pieces, params string[] identifiers)
			{
				foreach (var id in identifiers) Cycler(body, id, PieceCycler.LoopType.LOOP, pieces + "_" + id);
				return body;
			}
			// Pages 1 to 3 bubble through the legacy particle emitter.
			void EmitterBubbles(GameObject body) { var bubbles = Obj("Bubbles", body.transform); Add<ParticleEmitter>(bubbles); Add<BubbleEmitter>(bubbles); }
			string[] Frames(string name, int count) { return Enumerable.Range(0, count).Select(i => name + i).ToArray(); }

			// Page 1: Marlin tugs, lets go and then bobs with Nemo; Nemo looks down and at his dad, tugs and swims off in bubbles; the shadow fades in.
			Prefab(0, "Marlin", () =>
			{
				var marlin = Fish(Body("Marlin", false), "Marlin1", "FinOver", "FarFinIdle", "FarFinTugging", "FarFinLetGo", "HeadFin", "DorsalFin", "Tail");
				Add<MarlinScene1>(marlin);
				return marlin;
			});
			Prefab(0, "Nemo", () =>
			{
				var nemo = Fish(Body("Nemo", false), "Nemo1", "FinUnderPoint", "DorsalFin", "EyeWhite", "HeadFin", "LookDad", "GoToLookDown", "LookDown", "GoToLookAtDad",
					"SmallFinIdle", "TailIdle", "BigFinTug1", "BigFinTug2", "SmallFinTug1", "SmallFinTug2", "TailTug1", "FinUnderSwim", "SmallFinSwim", "TailSwim");
				Eyes(nemo, "Nemo1_");
				EmitterBubbles(nemo);
				Add<NemoScene1>(nemo);
				return nemo;
			});
			Prefab(0, "Shadow", () => Scripted<ShadowScene1>("Shadow"));

			// Page 2: Nemo swims in, thinks, turns (his body's fifth frame flips him) and swims out in bubbles.
			Prefab(1, "Nemo", () =>
			{
				var nemo = Fish(Body("Nemo", false), "Nemo2", "FullBody", "BigFinSwim", "DorsalFinSwim", "SmallFinSwim", "TailSwim", "DorsalFinTransitionToIdle", "TailSwimToIdle", "DorsalFinIdle", "TailIdle");
				Cycler(nemo, "TransitionBody", PieceCycler.LoopType.HOLD_AT_END, Frames("Nemo2_TransitionBody", 5)).StateDelay = 0.1f;
				Fish(nemo, "Nemo2", "EyePatchThinkingToExit", "BigFinExit2", "SmallFinExit2", "DorsalFinTransitionToExit", "TailIdleToExit", "ThinkingToExitBlink", "EyePatchUp", "BigFinExit");
				Eyes(nemo, "Nemo2_");
				EmitterBubbles(nemo);
				Add<NemoScene2>(nemo);
				return nemo;
			});

			// Page 3: a tap on Marlin (who turns the page) or Nemo flashes both; Marlin gets angry in bubbles; Nemo swims in and
			// settles; as the page turns his second pose takes his place, points twice (its big fin's PointEnd) and swims off.
			Prefab(2, "Marlin", () =>
			{
				var marlin = Fish(Body("Marlin", true), "Marlin3", "Dorsal", "Tail", "FinOver", "FinUnderIdle", "FinUnderToAngry", "FinUnderAngry", "FinUnderFromAngry");
				Tapped<TapInteraction>(marlin, "MarlinTap", t => { t.AdvancesScene = true; t.othersInGroup = new[] { "Nemo(Clone)" }; });
				EmitterBubbles(marlin);
				Add<MarlinScene3>(marlin);
				return marlin;
			});
			Prefab(2, "Nemo", () =>
			{
				var nemo = Fish(Body("Nemo", true), "Nemo3", "Dorsal", "TailSwim", "FinOverSwim", "LookUp", "TailSwimToIdle", "FinOverTransition", "LookTransition", "TailIdle", "FinOverIdle", "LookDown");
				Tapped<TapInteraction>(nemo, "NemoTap", t => t.othersInGroup = new[] { "Marlin(Clone)" });
				Eyes(nemo, "Nemo3_");
				EmitterBubbles(nemo);
				Add<GyroDeviation>(nemo);
				Add<AppearDissapear>(nemo);
				Add<NemoScene3>(nemo);
				return nemo;
			});
			Prefab(2, "NemoPose2", () =>
			{
				var nemo = Fish(Body("NemoPose2", false), "NemoPose2", "BodyFull", "TailReact1", "BigFinReact1", "DorsalReact1", "TailAngry", "DorsalAngry", "BodyTurning",
					"BigFinToSwim", "SmallFinToSwim", "LookAngryToSwim", "ForcedAngryToSwimBlink", "TailSwim", "BigFinSwim", "SmallFinSwim", "LookUp");
				Cycler(nemo, "BigFinAngry", PieceCycler.LoopType.HOLD_AT_END, Frames("NemoPose2_BigFinAngry", 2)).AtEndBroadcast = "PointEnd";
				Cycler(nemo, "TailAngryToSwim", PieceCycler.LoopType.HOLD_AT_END, Frames("NemoPose2_TailAngryToSwim", 5)).StateDelay = 0.05f;
				Eyes(nemo, "NemoPose2_");
				EmitterBubbles(nemo);
				Add<AppearDissapear>(nemo);
				Add<Nemo2Scene3>(nemo);
				return nemo;
			});

			// Page 4a: Nemo waits alone until his second pose (Nemo2, grouped in its state XML) shows; as the page turns the
			// diver vanishes with Nemo2.
			Prefab(3, "Nemo", () =>
			{
				var nemo = Fish(Body("Nemo", false), "Nemo4a", "Eyes1", "RearDorsalFinUnder", "SmallFinOver", "TailUnder");
				Add<AppearDissapear>(nemo);
				Add<NemoScene4a>(nemo);
				return nemo;
			});
			Prefab(3, "Diver", () => Scripted<DiverScene4a>("Diver"));

			// Page 4b: the first marlin shows one pose at a time; the watching pose follows with its eyes, the sad one closes
			// them; the last pose steps back during the page's transition overlay (the one to page 5).
			Prefab(4, "Marlin4b-1", () =>
			{
				var marlin = Body("Marlin4b-1", false);
				Add<AppearDissapear>(marlin);
				Add<MarlinManagerScene4b>(marlin);
				return marlin;
			});
			Prefab(4, "Marlin4b-2", () =>
			{
				var marlin = Fish(Body("Marlin4b-2", false), "Marlin4b-2", "Wet01", "WhiteEyePatch", "IrisFollow");
				Eyes(marlin, "Marlin4b-2_");
				Add<AppearDissapear>(marlin);
				Add<Marlin2Scene4b>(marlin);
				return marlin;
			});
			Prefab(4, "Marlin4b-2b", () =>
			{
				var marlin = Fish(Body("Marlin4b-2b", false), "Marlin4b-2b", "Wet02", "Wet03", "SadEyePatch", "Eyeballs", "EyesHalf", "EyesClosed");
				Add<AppearDissapear>(marlin);
				Add<Marlin2bScene4b>(marlin);
				return marlin;
			});
			Prefab(4, "Marlin4b-3", () =>
			{
				var marlin = Body("Marlin4b-3", false);
				Add<AppearDissapear>(marlin);
				Add<TransitionFixerScene4b>(marlin);
				return marlin;
			});
			EngineDriver.Prefabs["Prefabs/Scenes/Transitions/Transition4-5"] = () => Picture("Transition4-5", null, 0, 0, 1, 1);
		}

		static void Prefab(int page, string name, Func<GameObject> build)
		{
			EngineDriver.Prefabs["Prefabs/Scenes/Scene_" + page + "/" + name] = build;
		}

		/// <summary>The story's generic effects, on pages no page script fills: page 5's drifting sky, bobbing waves and flickering
		/// caustics; page 6's bobbing bag with its fish, a shell that wobbles and a pulsing jellyfish; page 9's Dory (swim frames with
		/// a blink for each, a fin that follows them, swim sounds on her keyframe events) and a fish school; page 16's fading glow
		/// and a turtle that carries its rider and ripples as it swims.</summary>
		static void RegisterPageEffects()
		{
			Prefab(5, "Sky", () => { var sky = Body("Sky", false); Add<SkyScroller>(sky); return sky; });
			Prefab(5, "Waves", () =>
			{
				var waves = Body("Waves", false);
				for (int i = 0; i < 2; i++) Add<WaterBob>(Picture("Wave" + i, waves.transform, i * 0.5f - 0.25f, 0, 0.05f, 0.5f));
				return waves;
			});
			Prefab(5, "Caustics", () =>
			{
				var caustics = Body("Caustics", false);
				var textures = Enumerable.Range(0, 3).Select(i => new Texture2D(4, 4) { name = "Caustic" + i }).ToArray();
				Add<SpriteFrameAnimator>(caustics, s => { s.SpriteFrameMaterial = caustics.GetComponent<Renderer>().sharedMaterial; s.Textures = textures; s.FPS = 4; });
				return caustics;
			});

			Prefab(6, "Bag", () =>
			{
				// The bag's front bobs in its icon (which it waits for); the fish inside follows it late, the back at once.
				var bag = Obj("Bag");
				var back = Picture("BagBack", bag.transform, 0, 0, 1, 1);
				var fish = Picture("Fish", bag.transform, 0, 0, 0.5f, 0.3f);
				Add<BagBob>(Picture("BagFront", bag.transform, 0, 0, 1, 1), b =>
				{
					b.BagBack = back; b.Fish = fish; b.FishShouldBob = b.FishShouldRot = b.AutoStart = true;
					b.BobTime = 2; b.Multiplier = 1; b.BobDistance = 0.4f; b.FishBobDistance = 0.2f; b.BobRotation = 10; b.FishBobFrameDelay = b.FishRotFrameDelay = 10;
					b.BobAnimationEaseType = new[] { iTween.EaseType.easeInOutSine }; b.RotAnimationEaseType = iTween.EaseType.easeInOutSine;
				});
				return bag;
			});
			Prefab(6, "Shell", () =>
			{
				var shell = Obj("Shell");
				Add<PunchRotator>(Picture("ShellBody", shell.transform, 0, 0, 1, 1), p => { p.RotateBy = 25; p.RotateTime = 1.5f; p.RotateSpace = Space.Self; });
				return shell;
			});
			Prefab(6, "Jelly", () => Add<Scaler>(Body("Jelly", false), s => { s.ScaleBy = new Vector3(1.15f, 0.9f, 1); s.ScaleTime = 2; s.AutoStart = true; }).gameObject);

			Prefab(9, "Dory", () =>
			{
				var dory = Body("Dory", false);
				Cycler(dory, "Swim", PieceCycler.LoopType.LOOP, "DorySwim0", "DorySwim1", "DorySwim2", "DorySwim3");
				GameObject[] Eyes(string name) => Enumerable.Range(0, 4).Select(i => Picture(name + i, dory.transform, 0.3f, 0.1f + 0.02f * i, 0.15f, 0.1f)).ToArray();
				Add<BlinkByFrame>(dory, b => { b.BlinkHalf = Eyes("DoryEyesHalf"); b.BlinkClosed = Eyes("DoryEyesClosed"); b.BlinkDelay = 1; });
				// The fin swings between its two poses as the swim frames go round (frames 0 and 2).
				AnimCycleState FinPose(int frame, float y)
				{
					var pose = Obj("FinPose" + frame, dory.transform, -0.3f, y);
					pose.transform.localScale = new Vector3(0.3f, 0.2f, 1);
					return new AnimCycleState { State = pose, Frame = frame };
				}
				var fin = Picture("DoryFin", dory.transform, -0.3f, 0, 0.3f, 0.2f);
				Add<PieceCyclerAnimationShadower>(dory, s => { s.CyclerName = "Swim"; s.AnimatedObject = fin; s.States = new[] { FinPose(0, -0.2f), FinPose(2, 0.2f) }; });
				Add<AudioSource>(dory);
				Add<DorySwimSounds>(dory, d => { d.BigSwimSounds = new[] { Clip("DorySwim0"), Clip("DorySwim1") }; d.SmallSwimSounds = new[] { Clip("DorySmallSwim") }; });
				return dory;
			});
			// The school's box (its keyframed scale) holds the spawned fish; they swim right and start over past x 5.
			Prefab(9, "School", () =>
			{
				var fish = Picture("SchoolFish", null, 0, 0, 0.4f, 0.2f);
				return Add<FishSchool>(Obj("School"), f => { f.NumFishes = 5; f.FishPrefabs = new[] { fish }; f.MoveSpeed = 0.8f; f.MoveSpeedOffset = 0.3f; f.BoundaryLimit = 5; }).gameObject;
			});

			Prefab(16, "Glow", () => Add<AlphaFader>(Body("Glow", false), a => { a.FadeTime = 2; a.EndAlpha = 0.8f; }).gameObject);
			Prefab(16, "Rider", () => Body("Rider", false));
			Prefab(16, "Turtle", () =>
			{
				var turtle = Body("Turtle", false);
				var ripple = Picture("TurtleRipple", turtle.transform, -0.6f, 0, 0.3f, 0.5f);
				ripple.SetActive(false);
				var swim = Cycler(turtle, "Swim", PieceCycler.LoopType.LOOP, "TurtleSwim0", "TurtleSwim1");
				swim.StateDelay = 0.5f;
				Add<ToggleOthersOnActive>(swim.Pieces[1], t => t.toToggle = new[] { ripple });
				return Add<ControlAnotherPosition>(turtle, c => c.otherObject = "Rider(Clone)").gameObject;
			});
		}

		/// <summary>A character's body: a unit picture the keyframes scale, with a box collider when it can be tapped.</summary>
		static GameObject Body(string name, bool tappable)
		{
			var body = Picture(name, null, 0, 0, 1, 1);
			if (tappable) Add<BoxCollider>(body);
			return body;
		}

		/// <summary>The body's tap interaction: its sound (and the source it plays on), its flash material for the body and no group unless set.</summary>
		static T Tapped<T>(GameObject body, string sound, Action<T> set = null) where T : TapInteraction
		{
			var renderer = body.GetComponent<Renderer>();
			var flash = new Material(Shader.Find("Diffuse")) { name = body.name + "Flash" };
			Add<AudioSource>(body);
			return Add<T>(body, t =>
			{
				t.AudioToPlay = Clip(sound);
				t.BlinkRenderers = new[] { renderer };
				t.OriginalMaterialsMap = new[] { renderer.sharedMaterial };
				t.BlinkMaterials = new[] { flash };
				t.othersInGroup = new string[0];
				set?.Invoke(t);
			});
		}

		/// <summary>A piece cycler on the body with its pieces, one picture each, shown one at a time.</summary>
		static PieceCycler Cycler(GameObject body, string identifier, PieceCycler.LoopType loop, params string[] pieces)
		{
			var cycler = body.AddComponent<PieceCycler>();
			cycler.Identifier = identifier;
			cycler.LType = loop;
			cycler.StateDelay = 0.2f;
			cycler.Pieces = pieces.Select(p => Picture(p, body.transform, 0, 0, 1, 1)).ToArray();
			return cycler;
		}

		/// <summary>A body with its page script, and its one piece cycler when it has pieces.</summary>
		static GameObject Scripted<T>(string name, params string[] pieces) where T : MonoBehaviour
		{
			var body = Body(name, false);
			if (pieces.Length > 0) Cycler(body, "", PieceCycler.LoopType.LOOP, pieces);
			Add<T>(body);
			return body;
		}

		/// <summary>A blink's half-closed and closed eye pictures on the body, named after the prefix.</summary>
		static void Eyes(GameObject body, string prefix)
		{
			Add<Blink>(body, b => { b.BlinkHalf = Picture(prefix + "EyesHalf", body.transform, 0, 0.2f, 0.3f, 0.1f); b.BlinkClosed = Picture(prefix + "EyesClosed", body.transform, 0, 0.2f, 0.3f, 0.1f); });
		}

		/// <summary>A stream of bubbles: a `Bubbles` child with its particle system and the emitter a script's BubbleSystem names.</summary>
		static ShurikenBubbleEmitter Bubbles(GameObject body)
		{
			var bubbles = Obj("Bubbles", body.transform, 0, 0.5f);
			Add<ParticleSystem>(bubbles);
			return Add<ShurikenBubbleEmitter>(bubbles);
		}

		/// <summary>A two-state prop (Generic2State): its first piece held still, or its pieces cycling.</summary>
		static GameObject TwoState(GameObject body, PieceCycler.LoopType loop, params string[] pieces)
		{
			Cycler(body, "", loop, pieces);
			Add<Generic2State>(body);
			return body;
		}

		/// <summary>Pages 18 to 27: the characters and props whose page scripts act on their keyframe events, taps and timers.</summary>
		static void RegisterPages18To27()
		{
			// One of the scan's movers: its pose markers (one y each) and the object it moves, playing from the start or not.
			void Mover(GameObject scan, GameObject moved, string identifier, bool playing, AnimationCycler.LoopType loop, params float[] ys)
			{
				var mover = scan.AddComponent<AnimationCycler>();
				mover.Identifier = identifier;
				mover.IsPlaying = playing;
				mover.LType = loop;
				mover.TimeBetweenStates = 0.5f;
				mover.AnimatedObject = moved;
				mover.States = ys.Select((y, i) => Obj(identifier + i, scan.transform, 0, y)).ToArray();
			}

			// Page 18: Nigel rocks; the picture cracks on its event.
			Prefab(18, "Nigel", () => Add<NigelScene18>(Body("Nigel", false)).gameObject);
			Prefab(18, "Picture", () =>
			{
				var picture = Obj("Picture");
				Picture("picture_normal", picture.transform, 0, 0, 1, 1);
				Picture("picture_cracked", picture.transform, 0, 0, 1, 1).SetActive(false);
				return Add<PictureScene18>(picture).gameObject;
			});

			// Page 19: the splash fades in and out; the water cycles faster while it splashes.
			Prefab(19, "Splash", () => { var splash = Body("Splash", false); Add<SplashScene19>(splash, s => { s.button = Add<UIButton>(splash); s.button.SetColor(new Color(1, 1, 1, 0)); }); return splash; });
			Prefab(19, "Water", () =>
			{
				var water = Body("Water", false);
				var cycler = Cycler(water, "", PieceCycler.LoopType.LOOP, "Water0", "Water1", "Water2");
				return Add<WaterScene19>(water, w => w.cycler = cycler).gameObject;
			});

			// Page 20: the scan bobs; on its event it finishes a bob, drops away with its red beam showing and ends the page's transition.
			Prefab(20, "Scan", () =>
			{
				var scan = Obj("Scan");
				var moved = Picture("Obj", scan.transform, 0, 0, 1, 1);
				Obj("Bottom", moved.transform, 0, -0.5f);
				var red = Obj("RedScanBG", scan.transform);
				Picture("RedBeam", red.transform, 0, -1, 0.2f, 2).GetComponent<Renderer>().enabled = false;
				Obj("Top", red.transform);
				Mover(scan, moved, "ScanNormal", true, AnimationCycler.LoopType.LOOP, 0.1f, -0.1f);
				Mover(scan, moved, "TransitionOut", false, AnimationCycler.LoopType.HOLD_AT_END, 0, -2);
				return Add<ScanScene20>(scan).gameObject;
			});

			// Page 22: Nemo winks on a tap once the narration is done; the fish jump in after their splashes; the glint spins and glints with the narration.
			Prefab(22, "Nemo", () =>
			{
				var nemo = Body("Nemo", true);
				Cycler(nemo, "Idle", PieceCycler.LoopType.LOOP, "Nemo22Idle0", "Nemo22Idle1");
				Cycler(nemo, "Wink", PieceCycler.LoopType.HOLD_AT_END, "Nemo22Wink0", "Nemo22Wink1");
				return Add<NemoScene22>(nemo, n => n.myTapInteraction = Tapped<TapInteraction>(nemo, "NemoTap")).gameObject;
			});
			Prefab(22, "Nigel", () =>
			{
				var nigel = Body("Nigel", false);
				foreach (var (fish, x) in new[] { ("Dory", -0.3f), ("Marlin", 0.3f) })
				{
					var body = Picture(fish, nigel.transform, x, 0.4f, 0.4f, 0.3f);
					Add<BoxCollider>(body);
					Tapped<TapInteraction>(body, fish + "Tap");
					Eyes(body, body.name);
					TwoState(Picture(fish + "Splash", nigel.transform, x, 0.2f, 0.4f, 0.2f), PieceCycler.LoopType.HOLD_AT_END, fish + "Splash0", fish + "Splash1");
				}
				Picture("Marlin_Dory_Fins00_(205,310)", nigel.transform, 0, 0.5f, 0.6f, 0.1f);
				return Add<NigelScene22>(nigel).gameObject;
			});
			Prefab(22, "Glint", () => { var glint = Body("Glint", false); Add<GlintScene22>(glint, g => { g.button = Add<UIButton>(glint); g.glintTimes = new[] { 0.2f }; }); return glint; });

			// Page 23: Dory shrugs and shrugs back on her events.
			Prefab(23, "Dory", () =>
			{
				var dory = Body("Dory", false);
				foreach (var id in new[] { "RightIdle", "Tail" }) Cycler(dory, id, PieceCycler.LoopType.LOOP, id + "0", id + "1");
				foreach (var id in new[] { "RightShrug", "LeftShrug", "RightShrugReverse", "LeftShrugReverse" }) Cycler(dory, id, PieceCycler.LoopType.HOLD_AT_END, id + "0", id + "1");
				return Add<DoryScene23>(dory).gameObject;
			});

			// Page 24: the crab's claws snap at their times; the pipe blows bubbles on its events. Page 25: Marlin's bubbles.
			Prefab(24, "Crab", () =>
			{
				var crab = Body("Crab", false);
				foreach (var claw in new[] { "LeftClaw", "RightClaw" }) Cycler(crab, claw, PieceCycler.LoopType.LOOP, claw + "0", claw + "1", claw + "2");
				return Add<CrabScene24>(crab).gameObject;
			});
			Prefab(24, "Pipe", () => { var pipe = Body("Pipe", false); Add<PipeScene24>(pipe, p => p.BubbleSystem = Bubbles(pipe)); return pipe; });
			Prefab(25, "Marlin", () => { var marlin = Body("Marlin", false); Add<MarlinScene25>(marlin, m => m.BubbleSystem = Bubbles(marlin)); return marlin; });

			// Page 27: Dory looks at Nemo (with her eye patch and a blink) and back.
			Prefab(27, "Dory", () =>
			{
				var dory = Body("Dory", false);
				foreach (var id in new[] { "DoryLeft", "DoryRight", "DoryTail", "DoryEyePatch" }) Cycler(dory, id, PieceCycler.LoopType.LOOP, id + "0", id + "1");
				Eyes(dory, dory.name);
				return Add<DoryScene27>(dory).gameObject;
			});
		}
	}
}
