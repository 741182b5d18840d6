// The activities menu: a scrolling list of four panels (whale toy, coloring pages, puzzles, matching game) whose buttons
// the scene wires to MiniGameLoaderScript, the backer that marks the last activity, and the nav buttons. The camera keeps
// the iPad's width on every screen (ForceCameraWidth); the background fills its view, the title switches per device, the
// music plays with sound on, and EZ GUI input waits a second after the screen wakes.
using System.Linq;
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static void RegisterActivities()
		{
			EngineDriver.Scenes["ActivitiesHome"] = ActivitiesHome;
			EngineDriver.Scenes["ActivitiesHome_Iphone"] = ActivitiesHome;
		}

		static void ActivitiesHome()
		{
			float halfWidth = Screen.width / 2f, halfHeight = Screen.height / 2f;
			var cam = Camera("Main Camera", 0, 0, halfHeight, 0, "MainCamera");
			Add<AudioListener>(cam.gameObject);
			Add<ForceCameraWidth>(cam.gameObject, f => f.Width = 1024);
			Add<BlockInput>(Add<UIManager>(Obj("UIManager")).gameObject);
			Add<BGMusicPlayer>(Add<AudioSource>(Obj("BGMusic"), a => a.playOnAwake = false).gameObject, m => m.music = Clip("ActivitiesMusic", 60));
			// A 10-unit plane facing the camera, behind the panels.
			var background = GameObject.CreatePrimitive(PrimitiveType.Plane);
			background.name = "Background";
			background.transform.SetParent(cam.transform, false);
			background.transform.localPosition = new Vector3(0, 0, 100);
			background.transform.localRotation = Quaternion.Euler(-90, 0, 0);
			background.GetComponent<Renderer>().sharedMaterial = ListMaterial("ActivitiesBackground");
			Object.DestroyImmediate(background.GetComponent<Collider>());
			Add<BackgroundSizer>(background);
			var titles = Obj("Title", null, 0, halfHeight - 60);
			Add<UISwitcher>(titles, u => { u.iPadUI = Picture("Title_iPad", titles.transform, 0, 0, 400, 80); u.iPhoneUI = Picture("Title_iPhone", titles.transform, 0, 0, 300, 60); });
			var loader = Add<MiniGameLoaderScript>(Obj("MiniGameLoader"));
			// Until the script places it, the backer waits below the screen.
			loader.backer = Picture("Backer", null, 0, -Screen.height, 260, 220);
			// One panel a screen wide; MiniGameLoaderScript scrolls to panel 0 (whale toy), 1 (coloring), 2 (puzzles) or 3 (matching).
			var list = Add<UIScrollList>(Obj("GameScrollList"), l => { l.horizontal = true; l.itemSpacing = Screen.width; });
			list.sceneItems = new[] { "DoryPanel", "ColoringPanel", "PuzzlePanel", "MatchingPanel" }
				.Select(n => Add<UIListItem>(Obj(n, list.transform), item => Add<BoxCollider>(item.gameObject, b => { b.center = new Vector3(0, 0, 1); b.size = new Vector3(Screen.width, Screen.height, 1); })).gameObject).ToArray();
			Transform dory = list.sceneItems[0].transform, coloring = list.sceneItems[1].transform;
			Transform puzzles = list.sceneItems[2].transform, matching = list.sceneItems[3].transform;
			// Slot i holds the button MiniGameLoaderScript names for activity i, wired to that activity's load: the first
			// slot is the button named 3, then those named 1 and 2, so the backer lands on the button that was tapped.
			int[] names = { 3, 1, 2, 4, 5, 6 };
			for (int i = 0; i < 6; i++)
			{
				float x = (i % 3 - 1) * 300, y = i < 3 ? 110 : -150;
				WiredButton<UIButton>("PuzzleButton" + names[i], puzzles, x, y, 240, 200, loader, "LoadPuzzle" + (i + 1));
				WiredButton<UIButton>("ColoringButton" + names[i], coloring, x, y, 240, 200, loader, "LoadColoring" + (i + 1));
			}
			WiredButton<UIButton>("MatchingButton", matching, 0, -20, 400, 300, loader, "LoadMatching");
			WiredButton<UIButton>("DoryButton", dory, 0, -20, 400, 300, loader, "LoadDory");
			NavButton("MainMenuButton", -halfWidth + 60, halfHeight - 60, 80, "GoMainMenu");
			ExitButton(null, halfWidth - 60, halfHeight - 60, 0, 80, 80);
		}

		/// <summary>The button back to the story page the reader came from (ExitButtonScript hides it when there is none).</summary>
		static void ExitButton(Transform parent, float x, float y, float z, float w, float h)
		{
			Add<ExitButtonScript>(WiredButton<UIButton>("ExitButton", parent, x, y, w, h, z: z).gameObject);
		}


		/// <summary>A nav button: LoadMainMenu on the button, its tap wired to GoHome (activities) or GoMainMenu.</summary>
		static UIButton NavButton(string name, float x, float y, float size, string method, float z = 0)
		{
			var button = WiredButton<UIButton>(name, null, x, y, size, size, null, method, z);
			button.scriptWithMethodToInvoke = Add<LoadMainMenu>(button.gameObject);
			return button;
		}
	}
}
