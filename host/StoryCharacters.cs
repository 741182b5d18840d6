// The story's characters: the page prefabs the scene XML of pages 3, 4a, 21 and 26 names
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
			// Page 3: Marlin turns the page and flashes Nemo with him; Nemo flashes Marlin; the chain clanks.
			Prefab(2, "Marlin", () => Tapped<TapInteraction>(Body("Marlin", true), "MarlinTap", t => { t.AdvancesScene = true; t.othersInGroup = new[] { "Nemo(Clone)" }; }).gameObject);
			Prefab(2, "Nemo", () => Tapped<TapInteraction>(Body("Nemo", true), "NemoTap", t => t.othersInGroup = new[] { "Marlin(Clone)" }).gameObject);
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
				Add<Blink>(nemo, b => { b.BlinkHalf = Picture("Nemo2EyesHalf", nemo.transform, 0, 0.2f, 0.3f, 0.1f); b.BlinkClosed = Picture("Nemo2EyesClosed", nemo.transform, 0, 0.2f, 0.3f, 0.1f); });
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

			// A body with its page script, and its one piece cycler when it has pieces.
			GameObject Scripted<T>(string name, params string[] pieces) where T : MonoBehaviour
			{
				var body = Body(name, false);
				if (pieces.Length > 0) Cycler(body, "", PieceCycler.LoopType.LOOP, pieces);
				Add<T>(body);
				return body;
			}
			// A blink's half-closed and closed eyes on the body.
			void Eyes(GameObject body, string name)
			{
				Add<Blink>(body, b => { b.BlinkHalf = Picture(name + "EyesHalf", body.transform, 0, 0.2f, 0.3f, 0.1f); b.BlinkClosed = Picture(name + "EyesClosed", body.transform, 0, 0.2f, 0.3f, 0.1f); });
			}
			// A volcano whose script's BubbleSystem is the ShurikenBubbleEmitter, with its ParticleSystem, on its `Bubbles` child.
			GameObject Volcano<T>(Action<T, ShurikenBubbleEmitter> set) where T : MonoBehaviour
			{
				var volcano = Body("Volcano", false);
				var bubbles = Obj("Bubbles", volcano.transform, 0, 0.5f);
				Add<ParticleSystem>(bubbles);
				var emitter = Add<ShurikenBubbleEmitter>(bubbles);
				Add<T>(volcano, v => set(v, emitter));
				return volcano;
			}
		}

		static void Prefab(int page, string name, Func<GameObject> build)
		{
			EngineDriver.Prefabs["Prefabs/Scenes/Scene_" + page + "/" + name] = build;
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

		/// <summary>A two-state prop (Generic2State): its first piece held still, or its pieces cycling.</summary>
		static GameObject TwoState(GameObject body, PieceCycler.LoopType loop, params string[] pieces)
		{
			Cycler(body, "", loop, pieces);
			Add<Generic2State>(body);
			return body;
		}
	}
}
