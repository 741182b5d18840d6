// The splash and the main menu with its clams, logos and parental gate.
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static void RegisterMenus()
		{
			EngineDriver.Scenes["Splash"] = Splash;
			EngineDriver.Scenes["MainMenu_WithArt"] = () => MainMenu(false);
			EngineDriver.Scenes["MainMenu_Iphone_WithArt"] = () => MainMenu(true);
			EngineDriver.Scenes["AgeGateTest"] = AgeGateTestScene;
		}

		static void Splash()
		{
			// The splash sits away from the menu so its camera sees only the splash.
			Camera("Splash Camera", 1000, 0, 14.05f, 10);
			var backer = Picture("BackerSheet", null, 1000, 0, 60, 40, false, 1);
			var logo = Picture("SplashLogo", null, 1000, 0, 1, 1);
			var bubbles = Obj("Bubbles", null, 1000, -10);
			Add<ParticleSystem>(bubbles);
			var emitter = Add<ShurikenBubbleEmitter>(bubbles);
			Add<SplashLogoScript>(logo, s => { s.backerSheet = backer; s.Emitter = emitter; });
		}

		static void MainMenu(bool iphone)
		{
			float halfHeight = Screen.height / 2f;
			var cam = Camera("Main Camera", 0, 0, halfHeight, 0, "MainCamera");
			Add<AudioListener>(cam.gameObject);
			Add<UIManager>(Obj("UIManager"));
			// The backdrop, switched to its wide picture and size on a 16:9 screen.
			Add<ScaleAndSwitch>(Picture("MenuBackground", null, 0, 0, 1, 1, false, 100), s =>
			{
				s.normalScale = new Vector3(1024, 768, 1); s.wideScale = new Vector3(1136, 640, 1);
				s.normalMaterial = ListMaterial("MenuBackground"); s.wideMaterial = ListMaterial("MenuBackgroundWide");
			});
			var menuObj = Obj("MainMenu");
			var menu = Add<MainMenu_WithArt>(menuObj, m => m.mBGMusic = Clip("MainMenuMusic", 60));
			float spacing = iphone ? 260 : 250;
			menu.mReadToMe = Clam("ReadToMe", menu, "LoadReadToMe", -1.5f * spacing, 0.2f);
			menu.mReadToMyself = Clam("ReadItMyself", menu, "LoadReadToMyself", -0.5f * spacing, 0.4f);
			menu.mActivitiesButton = Clam("Activities", menu, "LoadActivities", 0.5f * spacing, 0.6f);
			menu.mSetting = Clam("Settings", menu, "LoadMore", 1.5f * spacing, 0.8f);
			menu.mNemoLogo = Add<UIButton>(Picture("NemoLogo", null, -150, halfHeight - 180, 9000, 6000, true));
			menu.mAlrizoLogo = Add<UIButton>(Picture("AlrizoLogo", null, 300, halfHeight - 120, 200, 100, true));
			menu.gate = AgeGate();
			Add<LaunchCounter>(Obj("LaunchCounter"));
			MenuExtras(menu, halfHeight);
		}

		/// <summary>A clam button: three frames (closed, opening, open) cycled by PieceCycler, wired to the menu's method.</summary>
		static UIButton Clam(string name, MainMenu_WithArt menu, string method, float x, float openDelay)
		{
			var clam = Obj(name, null, x, -150);
			Add<BoxCollider>(clam, b => b.size = new Vector3(200, 200, 1));
			var frames = new GameObject[3];
			string[] frameNames = { "Closed", "Opening", "Open" };
			for (int i = 0; i < 3; i++)
			{
				frames[i] = Obj(name + "_" + frameNames[i], clam.transform);
				Add<MeshRenderer>(frames[i]);
			}
			Add<AudioSource>(clam);
			Add<PieceCycler>(clam, c => { c.Pieces = frames; c.LType = PieceCycler.LoopType.HOLD_AT_END; c.StateDelay = 0.1f; });
			Add<Generic2State>(clam);
			Add<MainMenuButtonScript>(clam, s => { s.waitForSeconds = openDelay; s.OpenClamSound = Clip("OpenClam"); s.CloseClamSound = Clip("CloseClam"); });
			return Add<UIButton>(clam, b => { b.scriptWithMethodToInvoke = menu; b.methodToInvoke = method; });
		}

		/// <summary>The parental gate on a screen-space canvas (positions in pixels from the screen's centre): clue and guess
		/// texts, ten digit buttons calling Guess(0..9) and a close button calling Quit.</summary>
		static AgeGate AgeGate()
		{
			var canvas = Obj("AgeGateCanvas", null, Screen.width / 2f, Screen.height / 2f);
			var gateObj = Obj("AgeGate", canvas.transform);
			var gate = Add<AgeGate>(gateObj);
			var clue = Obj("ClueText", gateObj.transform, 0, 200);
			gate.clueText = Add<Text>(clue);
			Add<Text>(Obj("ClueTextShadow", clue.transform));
			gate.guessText = Add<Text>(Obj("GuessText", gateObj.transform, 0, 120));
			for (int i = 0; i < 10; i++)
			{
				int digit = i;
				GateButton("Digit" + i, gateObj.transform, -360 + 80 * i, -50, 70).onClick.AddListener(() => gate.Guess(digit));
			}
			var close = GateButton("CloseButton", gateObj.transform, 400, 300, 60);
			close.onClick.AddListener(gate.Quit);
			Add<EscapeButton>(close.gameObject);
			return gate;
		}

		static Button GateButton(string name, Transform parent, float x, float y, float size)
		{
			var go = Obj(name, parent, x, y);
			Add<RectTransform>(go, r => r.sizeDelta = new Vector2(size, size));
			return Add<Button>(go);
		}

		/// <summary>A tool scene: AgeGateTest opens the gate at its start.</summary>
		static void AgeGateTestScene()
		{
			var gate = AgeGate();
			Add<AgeGateTest>(Obj("AgeGateTest"), t => t.gate = gate);
		}
	}
}
