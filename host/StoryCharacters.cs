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
			RegisterPages18To27();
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

		/// <summary>Pages 18 to 27: the characters and props whose page scripts act on their keyframe events, taps and timers.</summary>
		static void RegisterPages18To27()
		{
			// A blink's two eye pictures on a body; a stream of bubbles (a Bubbles child with its particle system).
			void Blinks(GameObject body) => Add<Blink>(body, b => { b.BlinkHalf = Picture(body.name + "EyesHalf", body.transform, 0, 0.2f, 0.3f, 0.1f); b.BlinkClosed = Picture(body.name + "EyesClosed", body.transform, 0, 0.2f, 0.3f, 0.1f); });
			ShurikenBubbleEmitter Bubbles(GameObject body) { var bubbles = Obj("Bubbles", body.transform, 0, 0.5f); Add<ParticleSystem>(bubbles); return Add<ShurikenBubbleEmitter>(bubbles); }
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
					Blinks(body);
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
				Blinks(dory);
				return Add<DoryScene27>(dory).gameObject;
			});
		}
	}
}
