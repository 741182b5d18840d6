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
			diff.easyButton = Add<UIStateToggleBtn>(Button("EasyButton", cam.transform, -0.66f, 0.3f), b => Wire(b, diff, "SetUpEasyGame"));
			diff.mediumButton = Add<UIStateToggleBtn>(Button("MediumButton", cam.transform, -0.66f, 0.15f), b => Wire(b, diff, "SetUpMediumGame"));
			diff.hardButton = Add<UIStateToggleBtn>(Button("HardButton", cam.transform, -0.66f, 0f), b => Wire(b, diff, "SetUpHardGame"));
			var home = Button("HomeButton", cam.transform, -0.66f, -0.45f);
			Add<UIButton>(home, b => Wire(b, Add<LoadMainMenu>(home), "GoHome"));
			ExitButton(cam.transform, -0.66f, -0.3f, 1, 0.16f, 0.1f);

			// The win panel waits behind the camera; ShowPanel brings it in front and slides in its control panel.
			var plane = Picture("FinishedPlane", cam.transform, 0, 0, 1, 1);
			plane.transform.localPosition = new Vector3(0, 0, -1);
			plane.GetComponent<Renderer>().sharedMaterial.color = new Color(0, 0, 0, 0);
			var panel = Add<MatchingFinishedPanel>(plane);
			var controls = Obj("ControlPanel", plane.transform, 0, 0, -0.05f);
			Add<UIButton>(Button("NextLevel", controls.transform, 0, -0.2f, 0), b => Wire(b, panel, "PlayNextLevel"));
			Add<UIButton>(Button("PlayAgain", controls.transform, 0, -0.2f, 0), b => Wire(b, panel, "ReplayLevel"));
			controls.SetActive(false);
		}

		static GameObject Button(string name, Transform parent, float x, float y, float z = 1)
		{
			var go = Picture(name, parent, x, y, 0.16f, 0.1f, true);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		static void Wire(UIControl control, MonoBehaviour script, string method)
		{
			control.scriptWithMethodToInvoke = script;
			control.methodToInvoke = method;
		}

		/// <summary>A shell material with a blank placeholder picture of the same name.</summary>
		static Material ShellMaterial(string name)
		{
			return new Material(Shader.Find("Unlit/Transparent")) { name = name, mainTexture = new Texture2D(4, 4) { name = name } };
		}
	}
}
