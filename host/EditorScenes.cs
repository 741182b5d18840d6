// The authoring tools: the IMGUI scene picker (MainMenu), the story editor (StoryEditor) and the story with the debug
// overlay (StoryDebug, a tool scene like PuzzleCutter).
// The editor's main camera stands back from the page, so the page, the story camera's frame (CameraView's corners) and
// the time bar under the page are all in its view; the page fills the middle of the screen (x 23% to 77%), where a tap
// moves the camera's frame. The toolbar, the two text fields, the time texts and the icon list are EZ GUI controls on the
// GUI camera, along the top and the left edge. The time bar is 12 units long, centred under the page: on the iPad screen
// it runs from x 162 to 862 at y 63, so with a 2 s transition the bar's middle (512, 63) is 1 s.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static void RegisterEditor()
		{
			EngineDriver.Scenes["MainMenu"] = () =>
			{
				Camera("Main Camera", 0, 0, Screen.height / 2f, 0, "MainCamera");
				Add<MainMenu>(Obj("MainMenu"));
			};
			EngineDriver.Scenes["StoryEditor"] = StoryEditorScene;
			EngineDriver.Scenes["StoryDebug"] = () => { Story(); DebugOverlay(); };
		}

		static void StoryEditorScene()
		{
			// 60 units from the page, a 15 degree view shows 15.8 units high: the page with the time bar below it.
			var main = Add<Camera>(Obj("Main Camera", null, 0, -1.5f, -60), c => { c.fieldOfView = 15; c.cullingMask = ~(1 << GuiLayer); });
			main.tag = "MainCamera";
			var gui = Camera("GUICamera", GuiX, 0, Screen.height / 2f, 1);
			gui.cullingMask = 1 << GuiLayer;
			Add<UIManager>(Obj("UIManager"));

			// The story camera's frame: a camera seeing as the story's does, whose four corner markers show its view.
			var view = Obj("CameraView");
			Add<Camera>(view, c => { c.fieldOfView = 15; c.enabled = false; });
			foreach (var corner in new[] { "TopLeft", "TopRight", "BottomLeft", "BottomRight" }) Picture(corner, view.transform, 0, 0, 10, 10);
			Add<CameraView>(view);

			var editor = Add<StoryEditor>(Obj("StoryEditor"), e => e.ListItemPrefab = EditorListItem());
			var scroll = Obj("ScrollList", null, GuiX - 440, 200);
			scroll.tag = "ScrollList";
			Add<UIScrollList>(scroll, l => l.itemSpacing = 60);

			// Toolbar: each button named after the editor method it calls; the transition buttons are the ones it scales.
			string[] top = { "TransitionIn", "TransitionOut", "SceneTime", "ChangeSceneLength", "EventTextField", "UpdateKeyframeEventName", "Save", "Play", "Home" };
			for (int i = 0; i < top.Length; i++)
			{
				float x = GuiX - 300 + i * 85;
				if (top[i] == "SceneTime" || top[i] == "EventTextField") EditorTextField(top[i], x, 340);
				else GuiButton(top[i], null, x, 340, editor, top[i].StartsWith("Transition") ? "ChangeTo" + top[i] : top[i]);
			}
			string[] second = { "SelectPreviousKeyFrame", "SelectNextKeyFrame", "MoveZBackward", "MoveZForward", "RotateLeft", "RotateRight" };
			for (int i = 0; i < second.Length; i++) GuiButton(second[i], null, GuiX - 300 + i * 85, 260, editor, second[i]);
			foreach (var (name, x) in new[] { ("TimeText", 320f), ("ZIndexText", 440f) })
			{
				var text = Obj(name, null, GuiX + x, 260);
				text.layer = GuiLayer;
				Add<SpriteText>(text);
				Add<SpriteTextFontChanger>(text, f => f.FontSize = 24);
			}
			CameraPreview();

			// The time bar, with the time marker in front of it (the bar's key icons sit between the two).
			var marker = Picture("TimeMarker", null, -6, -7, 0.2f, 0.8f, true, -12);
			Add<TimeMarker>(marker, t => t.mainCamera = main);
			var bar = Picture("KeyFrameManager", null, 0, -7, 12, 0.3f, true, -10);
			var keyIcon = EngineDriver.BuildPrefab(() =>
			{
				var icon = Picture("KeyFrameIcon", null, 0, 0, 0.25f, 0.25f, true);
				Add<KeyFrameIcon>(icon);
				return icon;
			});
			Add<KeyFrameManager>(bar, k => { k.mainCamera = main; k.KeyFrameIconPrefab = keyIcon.GetComponent<KeyFrameIcon>(); });
		}

		/// <summary>A live preview of the story camera's frame at the right: a camera copying CameraView draws into a texture
		/// that a plane shows (sized to CameraView's pixels), and a toggle cycles the preview and movie planes.</summary>
		static void CameraPreview()
		{
			var texture = new RenderTexture(256, 256, 24) { name = "CameraPreview" };
			Add<CameraCloneScript>(Add<Camera>(Obj("PreviewCamera", null, 0, 0, -36), c =>
			{
				c.fieldOfView = 15; c.depth = -1; c.cullingMask = ~(1 << GuiLayer); c.targetTexture = texture;
			}).gameObject);
			var preview = Picture("CameraPreviewPlane", null, GuiX + 400, -200, 200, 150);
			preview.GetComponent<Renderer>().sharedMaterial.mainTexture = texture;
			Add<RenderTextureResolutionManager>(preview);
			var movie = Picture("MoviePlane", null, GuiX + 400, -30, 200, 150);
			movie.GetComponent<Renderer>().sharedMaterial = ListMaterial("Movie");
			preview.layer = movie.layer = GuiLayer;
			var toggle = GuiButton("MovieToggle", null, GuiX + 400, 120);
			toggle.scriptWithMethodToInvoke = Add<MovieToggleScript>(toggle.gameObject, m => { m.cameraPreviewPlane = preview; m.moviePlane = movie; });
			toggle.methodToInvoke = "ToggleButtonHit";
		}

		/// <summary>The icon list's item: an EZ GUI list item whose first child shows the icon's name.</summary>
		static GameObject EditorListItem()
		{
			return EngineDriver.BuildPrefab(() =>
			{
				var item = GuiObject("ListItem", null, 0, 0);
				item.GetComponent<BoxCollider>().size = new Vector3(140, 50, 1);
				var text = Obj("Text", item.transform);
				text.layer = GuiLayer;
				Add<SpriteText>(text);
				Add<UIListItem>(item);
				return item;
			});
		}

		static UITextField EditorTextField(string name, float x, float y)
		{
			var field = GuiObject(name, null, x, y);
			var text = Obj("Text", field.transform);
			text.layer = GuiLayer;
			Add<SpriteText>(text);
			return Add<UITextField>(field);
		}

		/// <summary>The debug overlay: its Show button at the top right, a blank stress material and every page to stress.</summary>
		static void DebugOverlay()
		{
			var texture = new Texture2D(64, 64) { name = "StressTexture" };
			Add<DebugSystem>(Obj("DebugSystem"), d =>
			{
				d.StressTestMaterial = new Material(Shader.Find("Diffuse")) { name = "StressTest", mainTexture = texture };
				d.StressibleScenes = new System.Collections.Generic.List<string>();
				for (int i = 0; i < Globals.NumberOfScenes; i++) d.StressibleScenes.Add("Scene " + i);
			});
		}
	}
}
