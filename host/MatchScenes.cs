// The shell-matching game: a camera looking down on the board, the board's manager with its shell materials and the
// cover it copies, the difficulty toggles, the win panel with its next-level and play-again buttons, and the home button.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static void RegisterMatch()
		{
			EngineDriver.Scenes["MatchGame"] = MatchGame;
		}

		static void MatchGame()
		{
			// The project's layer for objects InputManager hit-tests.
			// MatchGameManager moves the camera over the middle of each new board.
			var cam = Obj("Main Camera", null, 0, 2.1f, 0);
			cam.tag = "MainCamera";
			cam.transform.rotation = Quaternion.Euler(90, 0, 0);
			Add<Camera>(cam);
			Add<AudioListener>(cam);
			Add<UIManager>(Obj("UIManager"));
			Add<InputManager>(Obj("InputManager"));

			var top = ShellMaterial("ShellTop");
			var bottom = ShellMaterial("ShellBottom");
			// The closed shell each cover copies (a prefab): a flat box lying on the board.
			var cover = EngineDriver.BuildPrefab(() =>
			{
				var go = GameObject.CreatePrimitive(PrimitiveType.Cube);
				go.name = "ShellCover";
				go.GetComponent<Renderer>().sharedMaterial = top;
				go.transform.localScale = new Vector3(0.4f, 0.05f, 0.4f);
				return go;
			});
			var manager = Add<MatchGameManager>(Obj("MatchGameManager"), m =>
			{
				m.mCoverObject = cover;
				m.mShellTopMaterial = top;
				m.mShellBottomMaterial = bottom;
			});

			// The buttons sit one unit in front of the camera, left of the board.
			var diff = Add<DifficultyButton_Script>(Obj("DifficultyManager"), d => d.mGameManager = manager);
			diff.easyButton = WiredButton<UIStateToggleBtn>("EasyButton", cam.transform, -0.66f, 0.3f, 0.16f, 0.1f, diff, "SetUpEasyGame", 1);
			diff.mediumButton = WiredButton<UIStateToggleBtn>("MediumButton", cam.transform, -0.66f, 0.15f, 0.16f, 0.1f, diff, "SetUpMediumGame", 1);
			diff.hardButton = WiredButton<UIStateToggleBtn>("HardButton", cam.transform, -0.66f, 0f, 0.16f, 0.1f, diff, "SetUpHardGame", 1);
			var home = WiredButton<UIButton>("HomeButton", cam.transform, -0.66f, -0.45f, 0.16f, 0.1f, null, "GoHome", 1);
			home.scriptWithMethodToInvoke = Add<LoadMainMenu>(home.gameObject);
			ExitButton(cam.transform, -0.66f, -0.3f, 1, 0.16f, 0.1f);

			// The win panel waits behind the camera; ShowPanel brings it in front and slides in its control panel.
			var plane = Picture("FinishedPlane", cam.transform, 0, 0, 1, 1, false, -1);
			plane.GetComponent<Renderer>().sharedMaterial.color = new Color(0, 0, 0, 0);
			var panel = Add<MatchingFinishedPanel>(plane);
			var controls = Obj("ControlPanel", plane.transform, 0, 0, -0.05f);
			WiredButton<UIButton>("NextLevel", controls.transform, 0, -0.2f, 0.16f, 0.1f, panel, "PlayNextLevel");
			WiredButton<UIButton>("PlayAgain", controls.transform, 0, -0.2f, 0.16f, 0.1f, panel, "ReplayLevel");
			controls.SetActive(false);
		}


		/// <summary>A shell material with a blank placeholder picture of the same name.</summary>
		static Material ShellMaterial(string name)
		{
			return new Material(Shader.Find("Unlit/Transparent")) { name = name, mainTexture = new Texture2D(4, 4) { name = name } };
		}
	}
}
