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
