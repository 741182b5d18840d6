// Jobs 14 and 15: the story editor, opened from the IMGUI scene picker, and the debug overlay.
using System.Globalization;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class EditorTests
	{
		const string EditPage3 = "tap Edit Scene 3 XML, Art, Pref. 2";

		/// <summary>The scene picker, its data a copy of the shipped page XML so that a save leaves the shipped pages as they are,
		/// with new art ("Shell") dropped into page 3's prefab folder, which the editor adds to the page.</summary>
		static GameRun Picker(GameRun run, string assets)
		{
			run.Start();
			string xml = Path.Combine(assets, "Resources", "SceneXML");
			if (!Directory.Exists(xml))
			{
				Directory.CreateDirectory(xml);
				foreach (var file in Directory.GetFiles(Path.Combine(Application.dataPath, "Resources", "SceneXML")))
					File.Copy(file, Path.Combine(xml, Path.GetFileName(file)));
			}
			Application.dataPath = assets;
			EngineDriver.Prefabs["Prefabs/Scenes/Scene_2/Shell"] = () => SceneKit.Picture("Shell", null, 0, 0, 1, 1, true);
			run.Do(EditPage3);
			run.Do("wait 0.5");
			return run;
		}

		static Scene Page() { return GameRun.Find("StoryEditor").GetComponent<StoryEditor>().CurrentScene; }
		static AnimatedIcon Icon(string name) { return Page().AnimatedIcons.Single(i => i.PrefabName == name); }
		static string TimeText() { return GameRun.Find("TimeText").GetComponent<SpriteText>().Text; }

		[Fact]
		public void AnIconMovedAtOneSecondIsSavedPlayedAndLoadsBackWithThatKeyframe()
		{
			using var first = new GameRun("--scene", "MainMenu");
			string assets = Path.Combine(first.DataDir, "Assets");
			Picker(first, assets);
			var listed = GameRun.Find("ScrollList").GetComponentsInChildren<UIListItem>().Select(i => i.Text).ToList();
			Assert.Equal("Main Camera", listed[0]);
			Assert.Contains("Shell", listed);
			Assert.DoesNotContain("BG", listed);
			first.Do("tap Shell");
			Assert.Same(Icon("Shell"), Page().FocusedAnimatedIcon);
			first.Do("tap KeyFrameManager");
			Assert.Equal("1.00 /", TimeText());
			first.Do("drag Shell(Clone) 700,400");
			first.Do("tap MoveZForward");
			first.Do("tap RotateLeft");
			first.Do("type EventTextField Wave");
			first.Do("tap UpdateKeyframeEventName");
			var shell = Icon("Shell").transform;
			Vector3 moved = shell.position;
			Quaternion turned = shell.rotation;
			// Dragged away from where new art starts (-1, -3, -2), a unit nearer and turned 5 degrees.
			Assert.NotEqual(new Vector2(-1, -3), new Vector2(moved.x, moved.y));
			Assert.Equal(-1f, moved.z);
			Assert.Equal(5f, turned.eulerAngles.z, 3);
			first.Do("type SceneTime 3");
			first.Do("tap ChangeSceneLength");
			first.Do("tap Save");
			first.Do("tap Play");
			first.Do("wait 1");
			Assert.False(GameRun.Find("GUICamera").GetComponent<Camera>().enabled);
			first.Do("wait 2.5");
			first.Do("tap Home");
			first.Do("wait 0.5");
			Assert.Equal("MainMenu", Application.loadedLevelName);
			Assert.Empty(EngineDriver.Exceptions);

			using var second = Picker(new GameRun("--scene", "MainMenu"), assets);
			Assert.Equal(3f, Page().TransitionIn.Length);
			var keys = Icon("Shell").KeyFrames[Page().TransitionIn];
			Assert.Equal(new[] { 0f, 1f }, keys.Select(k => k.KeyTime));
			Assert.Equal((moved, turned, "Wave"), (keys[1].Position, keys[1].Rotation, keys[1].EventName));
		}

		[Fact]
		public void ScrubbingTheMarkerMovesTheIconsToTheirPoseAtThatTimeAndStopsAtTheBarsEnds()
		{
			using var run = new GameRun("--scene", "MainMenu");
			Picker(run, Path.Combine(run.DataDir, "Assets"));
			run.Do("tap Shell");
			run.Do("tap KeyFrameManager");
			run.Do("drag Shell(Clone) 700,400");
			Vector3 moved = Icon("Shell").transform.position;
			var frame = GameRun.Find("CameraView").transform;
			// Dragged past either end of the bar (x 162 to 862), the marker stops at that end.
			run.Do("drag TimeMarker 0,63");
			Assert.Equal("0.00 /", TimeText());
			Assert.Equal(new Vector3(-1, -3, -2), Icon("Shell").transform.position);
			Assert.Equal(-38f, frame.position.z, 3);
			run.Do("drag TimeMarker 512,63");
			Assert.Equal(moved, Icon("Shell").transform.position);
			run.Do("drag TimeMarker 1000,63");
			Assert.Equal("2.00 /", TimeText());
			Assert.Equal(-36f, frame.position.z, 3);
		}

		// A pinch whose two fingers lift in the same frame ends the zoom, so the next pinch zooms from its own spread.
		[Fact]
		public void APinchLiftedWithBothFingersAtOnceLeavesTheNextPinchToZoomFromItsOwnSpread()
		{
			using var run = new GameRun("--scene", "MainMenu");
			Picker(run, Path.Combine(run.DataDir, "Assets"));
			Assert.IsType<AnimatedCamera>(Page().FocusedAnimatedIcon);
			var frame = GameRun.Find("CameraView").transform;
			void Pinch(params (TouchPhase phase, int spread)[] steps)
			{
				foreach (var (phase, spread) in steps)
				{
					Input.QueueTouch(0, new Vector2(512 - spread, 384), phase);
					Input.QueueTouch(1, new Vector2(512 + spread, 384), phase);
					EngineDriver.Step();
				}
				run.Do("wait 0.1");
			}
			Pinch((TouchPhase.Began, 100), (TouchPhase.Moved, 150), (TouchPhase.Ended, 150));
			// Spread by 100 pixels: the frame moves 12 units back.
			Assert.Equal(-50f, frame.position.z, 3);
			Pinch((TouchPhase.Began, 50), (TouchPhase.Ended, 50));
			Assert.Equal(-50f, frame.position.z, 3);
		}

		// Holding Control with no key selected (the focused icon's last key removed) does nothing; a length that is empty,
		// not a number or zero is not taken and the field shows the length again.
		[Fact]
		public void ControlWithNoSelectedKeyAndABadSceneLengthLeaveTheEditorAsItWas()
		{
			using var run = new GameRun("--scene", "MainMenu");
			Picker(run, Path.Combine(run.DataDir, "Assets"));
			var bar = GameRun.Find("KeyFrameManager").GetComponent<KeyFrameManager>();
			bar.RemoveKeyframe();
			bar.RemoveKeyframe();
			Assert.Empty(Page().FocusedAnimatedIcon.KeyFrames[Page().TransitionIn]);
			run.Do("key LeftControl");
			foreach (var text in new[] { "", "abc", "0" })
			{
				run.Do("type SceneTime " + text);
				run.Do("tap ChangeSceneLength");
				Assert.Equal(2f, Page().TransitionIn.Length);
				Assert.Equal("2", GameRun.Find("SceneTime").GetComponent<UITextField>().Text);
			}
			Assert.Empty(EngineDriver.Exceptions);
		}

		// A page saved where the decimal point is a dot loads with the same length where it is a comma, and saved there keeps its dots.
		[Fact]
		public void ASceneSavedWithADotLoadsTheSameUnderACommaLocaleAndIsSavedWithDotsThere()
		{
			var (culture, uiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
			try
			{
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("en-US");
				using var first = new GameRun("--scene", "MainMenu");
				string assets = Path.Combine(first.DataDir, "Assets");
				Picker(first, assets);
				first.Do("type SceneTime 3.5");
				first.Do("tap ChangeSceneLength");
				first.Do("tap Save");
				CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
				using var second = Picker(new GameRun("--scene", "MainMenu"), assets);
				Assert.Equal(3.5f, Page().TransitionIn.Length);
				Assert.Equal("3,5", GameRun.Find("SceneTime").GetComponent<UITextField>().Text);
				// Saved again there, its keyframes keep their dots and load back the same.
				var keys = Page().AnimatedIcons.SelectMany(i => i.KeyFrames[Page().TransitionIn]).Select(k => k.KeyTime).ToList();
				second.Do("tap Save");
				using var third = Picker(new GameRun("--scene", "MainMenu"), assets);
				Assert.Equal(keys, Page().AnimatedIcons.SelectMany(i => i.KeyFrames[Page().TransitionIn]).Select(k => k.KeyTime));
				Assert.Empty(EngineDriver.Exceptions);
			}
			finally
			{
				(CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (culture, uiCulture);
			}
		}

		[Fact]
		public void TheOverlayListsTheLoadedPageAndItsObjectsSpawnsStressObjectsAndPagesAndWritesItsLog()
		{
			Globals.CurrentSceneID = 0;
			using var run = new GameRun("--scene", "StoryDebug").Start();
			// By 4 s page 1's intro is over and page 2 has loaded behind it.
			run.Do("wait 4");
			run.Do("tap Show");
			run.Do("wait 0.1");
			string shown = GameHost.Look();
			Assert.Contains("[Label] Scene 0 Mem - 0\n  [Label] Scene 1 Mem - 0\n  [Button] <", shown);
			Assert.Contains("[Label] BG(Clone) Mem - 0", shown);
			run.Do("tap Stress!");
			run.Do("tap Scene!");
			run.Do("wait 4");
			Assert.Contains("[Label] Scene 2 Mem - 0", GameHost.Look());
			run.Do("tap Log");
			var log = File.ReadAllLines(Path.Combine(run.DataDir, "DebugLog"));
			var objects = log.SkipWhile(l => l != "----Object List----").Skip(1).ToList();
			Assert.Equal("Objects Loaded - " + objects.Count, log[0]);
			Assert.Equal(3, objects.Count(l => l == "BG(Clone) Mem - 0"));
			Assert.Contains("Stress Object Mem - 0", objects);
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TheOverlayPagesForwardWithNothingLoadedYet()
		{
			using var run = new GameRun("--scene", "AgeGateTest").Start();
			new GameObject("DebugSystem").AddComponent<DebugSystem>();
			// The object list's forward button, then the page list's.
			run.Do("wait 0.1", "tap Show", "wait 0.1", "press 420,693", "release", "wait 0.1", "tap >", "wait 0.1");
			Assert.Contains("[Button] Hide", GameHost.Look());
			Assert.Empty(EngineDriver.Exceptions);
		}

		[Fact]
		public void TheOverlayDropsTheObjectsOfAPageThatGoesThoughAnotherPageSharesTheirNames()
		{
			Globals.CurrentSceneID = 0;
			using var run = new GameRun("--scene", "StoryDebug").Start();
			run.Do("wait 4", "tap NavBar", "wait 1", "tap ListItem5", "wait 6", "tap NavBar", "wait 1", "tap ListItem2", "wait 6");
			run.Do("tap Show", "wait 0.1", "tap Log");
			var log = File.ReadAllLines(Path.Combine(run.DataDir, "DebugLog"));
			Assert.Equal(new[] { "BG(Clone) Mem - 0", "Nemo(Clone) Mem - 0" }, log.SkipWhile(l => l != "----Object List----").Skip(1));
		}
	}
}
