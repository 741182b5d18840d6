// Job 8: the story's characters react to taps and to their pages' keyframe events.
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class StoryCharactersTests
	{
		/// <summary>The story opened at a page (as the nav bar or an activity's exit opens it), with sound on.</summary>
		static GameRun OpenAt(int page)
		{
			Globals.CurrentSceneID = page;
			return new GameRun("--scene", "Story").Prefs("GameMusicSFX", 1).Start();
		}

		/// <summary>The look line of an object on the current page (the scene object named "Scene id").</summary>
		static string Line(string name)
		{
			string page = "  Scene " + StoryPlayer.instance.CurrentScene.Id + "\n";
			var look = GameHost.Look().Replace("\r", "");
			return look.Substring(look.IndexOf(page)).Split('\n').FirstOrDefault(l => l.Trim().StartsWith(name)) ?? "";
		}

		static bool Shows(string piece) { return GameRun.Find(piece) != null; }

		/// <summary>A new object with one component, set up before it wakes (as a prefab's fields are).</summary>
		static T Built<T>(string name, System.Action<T> set) where T : Component
		{
			var go = new GameObject(name);
			go.SetActive(false);
			var c = go.AddComponent<T>();
			set(c);
			go.SetActive(true);
			return c;
		}

		sealed class EndCounter : MonoBehaviour { public int Count; void AtEnd() { Count++; } }

		[Fact]
		public void TapsFlashWithSoundAndPartnersTheChainClanksAndMarlinTurnsThePageOnceNarrationIsDone()
		{
			using var run = OpenAt(2);
			run.Do("wait 0.5");
			run.Do("tap Marlin(Clone)");
			run.Do("wait 0.1");
			Assert.Equal("    Marlin(Clone)", Line("Marlin"));
			run.Do("wait 3");
			run.Do("tap Chain(Clone)");
			Assert.Contains("playing ChainClank", Line("Chain"));
			Assert.True(Shows("ChainSwing0") || Shows("ChainSwing1"));
			run.Do("wait 1");
			Assert.True(Shows("ChainStill"));
			run.Do("tap Marlin(Clone)");
			run.Do("wait 0.1");
			Assert.Equal("    Marlin(Clone)  (flash, playing MarlinTap)", Line("Marlin"));
			Assert.Equal("    Nemo(Clone)  (flash)", Line("Nemo"));
			run.Do("wait 4");
			Assert.Equal("Scene 4a", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void KeyframeEventsSwitchNemosStatesAtTheirTimesAndTheSadStateBlinks()
		{
			using var run = OpenAt(3);
			run.Do("wait 0.9");
			Assert.True(Shows("Nemo2Swim0") || Shows("Nemo2Swim1"));
			run.Do("wait 0.2");
			// "state:Turn" at 1 s; Turn hands back to Swim a second later (its NextState).
			Assert.True(Shows("Nemo2Turn0") || Shows("Nemo2Turn1"));
			Assert.False(Shows("Nemo2Swim0") || Shows("Nemo2Swim1"));
			run.Do("wait 1.2");
			Assert.True(Shows("Nemo2Swim0") || Shows("Nemo2Swim1"));
			// "GoToSad" at 2.5 s: the page script picks the sad state for Nemo's facing, whose second frame forces a blink.
			run.Do("wait 0.4");
			Assert.True(Shows("Nemo2Sad1"));
			Assert.True(Shows("Nemo2EyesHalf") || Shows("Nemo2EyesClosed"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TouchedNemoWinksWithoutTurningThePageAndTheTankFishSwimAfter()
		{
			using var run = OpenAt(21);
			run.Do("wait 4");
			Assert.True(Shows("NemoIdle0") || Shows("NemoIdle1"));
			run.Do("tap Nemo(Clone)");
			run.Do("wait 0.1");
			Assert.Equal("    Nemo(Clone)  (flash, playing NemoTap)", Line("Nemo"));
			Assert.True(Shows("NemoWink0") || Shows("NemoWink1"));
			Assert.False(Shows("FishSwim1"));
			run.Do("wait 4.6");
			bool swam = false;
			for (int i = 0; i < 3; i++) { run.Do("wait 0.2"); swam |= Shows("FishSwim1"); }
			Assert.True(swam);
			Assert.True(Shows("NemoIdle0") || Shows("NemoIdle1"));
			Assert.Equal("Scene 21", GameRun.Find("PageInfo").GetComponent<GUIText>().text);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TouchedMarlinReplaysHisSwingAndSwingsTheNet()
		{
			using var run = OpenAt(26);
			run.Do("wait 4");
			Assert.True(Shows("MarlinSwing2"));
			Assert.True(Shows("NetSwing0"));
			run.Do("tap Marlin(Clone)");
			Assert.True(Shows("MarlinSwing0") || Shows("MarlinSwing1"));
			Assert.Contains("playing MarlinTap", Line("Marlin"));
			Assert.True(Shows("NetSwing0"));
			run.Do("wait 1.2");
			Assert.True(Shows("NetSwing2"));
			Assert.True(Shows("MarlinSwing2"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void PageOneActsAtItsEventTimesAfterAJumpToItselfAndPageFourBShowsOneMarlinPoseAtATime()
		{
			using (var run = OpenAt(0))
			{
				// The nav bar's page 1 on page 1 restarts it before Marlin's bob has started.
				run.Do("tap NavBar", "tap ListItem1", "wait 1.4");
				Assert.True(Shows("Marlin1_FarFinIdle"));
				// GoToLetGo at 1.3 s, StartBobWithNemo at 1.6 s, Nemo's bubbles at 1.75 s, the shadow faded in from 1 s.
				run.Do("wait 1.6");
				Assert.True(Shows("Marlin1_FarFinLetGo"));
				Assert.Equal("MarlinNemoBob", GameRun.Find("Nemo(Clone)").transform.parent.name);
				Assert.Contains("bubbling", Line("Bubbles"));
				Assert.Contains("alpha 0.85", Line("Shadow(Clone)"));
				Assert.Empty(EngineDriver.Exceptions);
			}
			using (var run = OpenAt(4))
			{
				// ShowMarlin2 at 0.4 s, its GoToWatching at 0.5 s; ShowMarlin3 at 1 s, its GoToSad2 at 1.2 s closing the eyes.
				run.Do("wait 0.7");
				Assert.Equal("    Marlin4b-1(Clone)  (hidden)", Line("Marlin4b-1(Clone)"));
				Assert.Equal("    Marlin4b-2(Clone)", Line("Marlin4b-2(Clone)"));
				Assert.True(Shows("Marlin4b-2_IrisFollow"));
				run.Do("wait 0.65");
				Assert.Equal("    Marlin4b-2(Clone)  (hidden)", Line("Marlin4b-2(Clone)"));
				Assert.Equal("    Marlin4b-2b(Clone)", Line("Marlin4b-2b(Clone)"));
				Assert.True(Shows("Marlin4b-2b_EyesClosed"));
				Assert.False(Shows("Marlin4b-2b_Eyeballs"));
				Assert.Empty(EngineDriver.Exceptions);
			}
		}

		[Fact]
		public void TheSchoolSpawnsItsFishInItsBoxOnItsEventAndDorysFinKeepsToHerSwimFrames()
		{
			using var run = OpenAt(9);
			run.Do("wait 0.5");
			var school = GameRun.Find("School(Clone)").transform;
			Assert.Equal(0, school.childCount);
			run.Do("wait 1");
			// SpawnFishes at 1 s: five fish inside the school's unit box (they swim along x only).
			Assert.Equal(5, school.childCount);
			Assert.All(school.Cast<Transform>(), f => Assert.InRange(school.InverseTransformPoint(f.position).y, -0.5f, 0.5f));
			// The fin's pose is keyed to frames 0 and 2 of the swim, half-way between on frames 1 and 3.
			var fin = GameRun.Find("DoryFin").transform;
			for (int i = 0; i < 8; i++)
			{
				run.Do("wait 0.1");
				float y = Shows("DorySwim0") ? -0.2f : Shows("DorySwim2") ? 0.2f : 0f;
				Assert.Equal(y, fin.localPosition.y, 2);
			}
			Assert.Contains("playing DorySmallSwim", Line("Dory"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void BagsAndFishBobWhereverTheyAreAndEndBackAtTheirRestPlace()
		{
			using var run = OpenAt(5);
			run.Do("wait 1");
			BagBob rootBag = null, ownBag = null, sceneBag = null;
			FishBob fish = null;
			EngineDriver.Build(() =>
			{
				BagBob Bag(string name, Transform parent, float x, Space space) => SceneKit.Add<BagBob>(SceneKit.Picture(name, parent, x, 1, 1, 1), b =>
				{
					b.Fish = SceneKit.Picture(name + "Fish", parent, x, 1, 0.5f, 0.3f); b.FishShouldBob = b.FishShouldRot = b.AutoStart = true;
					b.BobSpace = space; b.BobTime = 2; b.Multiplier = 1; b.BobDistance = 0.4f; b.FishBobDistance = 0.2f; b.BobRotation = 10;
				});
				// A bag with no icon at the root, one bobbing in its own space and one in world space, in a scene away from the origin.
				rootBag = Bag("RootBag", null, -4, Space.World);
				var far = SceneKit.Obj("Scene Far", null, 3, -2);
				ownBag = Bag("OwnBag", far.transform, 1, Space.Self);
				sceneBag = Bag("FarBag", far.transform, 2, Space.World);
				fish = SceneKit.Add<FishBob>(SceneKit.Picture("BobFish", far.transform, 3, 1, 1, 1), f => { f.BobDistance = 0.4f; f.BobRotation = 5; f.AutoStart = true; });
			});
			run.Do("wait 1.2");
			Assert.NotEqual(1f, rootBag.transform.position.y, 2);
			Assert.NotEqual(1f, fish.transform.localPosition.y, 2);
			ownBag.EndBob();
			sceneBag.EndBob();
			fish.EndBob();
			Assert.Equal(new Vector3(1, 1, 0), ownBag.transform.localPosition);
			Assert.Equal(new Vector3(5, -1, 0), sceneBag.transform.position);
			Assert.Equal(new Vector3(5, -1, 0), sceneBag.Fish.transform.position);
			Assert.Equal(new Vector3(3, 1, 0), fish.transform.localPosition);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void ASchoolAwayFromTheOriginStartsOverInItsBoxAndPage1sGodRayLeavesItsBackground()
		{
			using var run = OpenAt(0);
			run.Do("wait 2");
			// Page 1 is scene 0: its god ray goes under the page's background and back to the beams.
			var rays = Object.FindObjectOfType<GodRaySceneManager>();
			var ray = rays.SceneGodRays[0].transform;
			rays.AttachToBG();
			Assert.Equal("BG(Clone)", ray.parent.name);
			rays.DetachFromBG();
			Assert.Equal("Light Beam Scenes", ray.parent.name);
			Assert.Equal(new Vector3(3, 3, 0), ray.position);
			// Three fish swim right at 3 a second from x 2..4 and start over once all are past x 6.
			FishSchool school = null;
			EngineDriver.Build(() =>
			{
				var reef = SceneKit.Obj("Reef", null, 3, -2);
				var fish = EngineDriver.BuildPrefab(() => SceneKit.Picture("ReefFish", null, 0, 0, 0.4f, 0.2f));
				school = SceneKit.Add<FishSchool>(SceneKit.Picture("ReefSchool", reef.transform, 0, 0, 2, 1), f => { f.NumFishes = 3; f.FishPrefabs = new[] { fish }; f.MoveSpeed = 3; f.BoundaryLimit = 3; });
			});
			school.SendMessage("SpawnFishes");
			run.Do("wait 2");
			Assert.All(school.transform.Cast<Transform>(), f =>
			{
				Assert.InRange(f.position.x, 2f, 7f);
				Assert.InRange(school.transform.InverseTransformPoint(f.position).y, -0.5f, 0.5f);
			});
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void Page15sDarknessFallsAfterItsDelayWithoutTheOutro()
		{
			using var run = OpenAt(15);
			var dark = SceneKit.Add<TheDarknessScene15>(SceneKit.Picture("Dusk", null, 0, 0, 1, 1));
			run.Do("wait 14.5");
			Assert.True(dark.GetComponent<Renderer>().material.color.a > 0.1f);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TheAnglerChompsAtItsTimesWithItsGlowAndPage15sFishSwitchStatesAsTheNightFalls()
		{
			using (var run = OpenAt(13))
			{
				// Chomps at 0.2 s and 4.44 s: each plays the jaw's frames once and holds the last; the glow copies the frame.
				run.Do("wait 0.1");
				Assert.True(Shows("AnglerChomp0") && Shows("Glow0"));
				run.Do("wait 0.3");
				Assert.True(Shows("AnglerChomp1") && Shows("Glow1"));
				run.Do("wait 3");
				Assert.True(Shows("AnglerChomp2") && Shows("Glow2"));
				run.Do("wait 1.2");
				Assert.True(Shows("AnglerChomp1") && Shows("Glow1"));
			}
			using (var run = OpenAt(15))
			{
				run.Do("wait 1");
				Assert.True(Shows("MarlinSwim") && Shows("DoryIdle"));
				Assert.Equal(410, GameRun.Find("WalkieTalkie(Clone)").GetComponent<BoxCollider>().size.x);
				// "state:Talk" at 2.5 s reaches both fish; "Fade" at 3 s darkens the page.
				run.Do("wait 2.5");
				Assert.True(Shows("MarlinTalk") && Shows("DoryTalk"));
				Assert.False(Shows("MarlinSwim") || Shows("MarlinIdle") || Shows("DoryIdle"));
				run.Do("wait 1");
				Assert.Contains("alpha 0.2", Line("Darkness"));
				Assert.Empty(EngineDriver.Exceptions);
			}
		}

		[Fact]
		public void TheScanEndsPage20sTransitionEarlyAndOnPage22TheFishJumpInAndTouchedNemoWinks()
		{
			using var run = OpenAt(20);
			run.Do("wait 4");
			// "TransitionOut" at 1 s of a 6 s transition: the scan ends its bob, shows its red beam and ends the transition.
			Assert.Equal("        RedBeam", Line("RedBeam"));
			string stopped = GameRun.Find("TimeInfo").GetComponent<GUIText>().text;
			Assert.True(float.Parse(stopped, System.Globalization.CultureInfo.InvariantCulture) < 3f);
			run.Do("wait 0.5");
			Assert.Equal(stopped, GameRun.Find("TimeInfo").GetComponent<GUIText>().text);
			run.Do("tap NavBar", "wait 1", "tap ListItem23", "wait 1");
			Assert.False(Shows("Dory"));
			run.Do("wait 4");
			Assert.True(Shows("Dory") && Shows("MarlinSplash1"));
			run.Do("tap Nemo(Clone)", "wait 0.1");
			Assert.Equal("    Nemo(Clone)  (flash, playing NemoTap)", Line("Nemo"));
			Assert.True(Shows("Nemo22Wink0") || Shows("Nemo22Wink1"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void AnOutroKeyedFromHalfASecondActsAtItsTimeAfterTheIntroHasPlayed()
		{
			using var run = OpenAt(0);
			run.Do("wait 7");
			// Nemo's outro without its 0 s key (as the editor's RemoveKeyframe leaves it): he swims off at 0.5 s of the
			// outro, which starts 2 s after the tap, however long his intro's last step took.
			var page = StoryPlayer.instance.CurrentScene;
			page.AnimatedIcons.Single(i => i.PrefabName == "Nemo").KeyFrames[page.TransitionOut].RemoveAt(0);
			run.Do("tap NextButton", "wait 2.35");
			Assert.False(Shows("Nemo1_TailSwim"));
			run.Do("wait 0.4");
			Assert.True(Shows("Nemo1_TailSwim"));
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void CyclersHeldAtTheEndReachTheirLastStateAndTellItOnce()
		{
			using var run = OpenAt(20);
			GameObject Pose(float x) { var pose = new GameObject("Pose"); pose.transform.position = new Vector3(x, 0, 0); return pose; }
			var eased = Built<AnimationCycler>("Eased", a => { a.LType = AnimationCycler.LoopType.HOLD_AT_END; a.UseEasing = true; a.TimeBetweenStates = 0.3f;
				a.States = new[] { Pose(0), Pose(1), Pose(2) }; a.AnimatedObject = new GameObject("EasedMoved"); });
			var slow = Built<AnimationCycler>("Slow", a => { a.LType = AnimationCycler.LoopType.HOLD_AT_END; a.TimeBetweenStates = 1.5f;
				a.States = new[] { Pose(0), Pose(1) }; a.AnimatedObject = new GameObject("SlowMoved"); });
			var counter = Built<PieceCycler>("Pieces", p => { p.LType = PieceCycler.LoopType.HOLD_AT_END; p.AtEndBroadcast = "AtEnd"; p.Pieces = new[] { Pose(0), Pose(0), Pose(0) }; })
				.gameObject.AddComponent<EndCounter>();
			run.Do("wait 2");
			Assert.Equal(2f, eased.AnimatedObject.transform.position.x, 3);
			Assert.Equal(1f, slow.AnimatedObject.transform.position.x, 3);
			Assert.Equal(1, counter.Count);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void AStateDelaySavedUnderOneCultureLoadsTheSameUnderAnother()
		{
			using var run = OpenAt(3);
			run.Do("wait 0.5");
			var states = GameRun.Find("Nemo2(Clone)").GetComponent<StateAnimationManager>();
			states.States["Turn"].NextStateDelay = 1.5f;
			var (culture, dataPath) = (CultureInfo.CurrentCulture, Application.dataPath);
			Application.dataPath = Path.Combine(run.DataDir, "Assets");
			Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
			try
			{
				foreach (var (saved, loaded) in new[] { ("de-DE", "en-US"), ("en-US", "de-DE") })
				{
					CultureInfo.CurrentCulture = new CultureInfo(saved);
					states.SaveXML(Path.Combine(Application.dataPath, "Resources", "Nemo2" + saved + ".prefab"));
					CultureInfo.CurrentCulture = new CultureInfo(loaded);
					states.LoadXML("Assets/Resources/Nemo2" + saved + ".prefab");
					Assert.Equal(1.5f, states.States["Turn"].NextStateDelay);
				}
			}
			finally { (CultureInfo.CurrentCulture, Application.dataPath) = (culture, dataPath); }
		}
	}
}
