// The story: StoryPlayer and its text, play bar, page buttons, god rays and the end-of-book panel, and the page
// prefabs the scene XML names (Prefabs/Scenes/Scene_<id>/<icon>).
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		/// <summary>The layer of the EZ GUI controls, seen only by the GUI camera.</summary>
		const int GuiLayer = 5;
		/// <summary>Where the GUI camera looks, away from the pages.</summary>
		const float GuiX = -2000;

		static void RegisterStory()
		{
			// The project's layer for what InputManager raycasts; AnimatedIcon puts each page icon on it.
			EngineDriver.Scenes["Story"] = Story;
			for (int i = 0; i < Globals.NumberOfScenes; i++)
				EngineDriver.Prefabs["Prefabs/Scenes/Scene_" + i + "/BG"] = () => Picture("BG", null, 0, 0, 1, 1);
			EngineDriver.Prefabs["Prefabs/Scenes/Scene_28/TheEnd"] = () =>
			{
				var end = Picture("TheEnd", null, 0, 0, 1, 1);
				Add<CongratsScene28Icon>(end);
				return end;
			};
		}

		static void Story()
		{
			// 36 units from the pages, a 15 degree view shows 9.5 units high: the pan offsets StoryPlayer uses.
			var main = Add<Camera>(Obj("Main Camera", null, 0, 0, -36), c => { c.fieldOfView = 15; c.cullingMask = ~(1 << GuiLayer); });
			main.tag = "MainCamera";
			Add<AudioListener>(main.gameObject);
			Add<AudioSource>(main.gameObject);
			var gui = Camera("GUICamera", GuiX, 0, Screen.height / 2f, 1);
			gui.cullingMask = 1 << GuiLayer;
			Add<UIManager>(Obj("UIManager"));
			Add<InputManager>(Obj("InputManager"));

			// Created before the play bar, which keeps TextManager.instance (set in TextManager's Start) from its own Start.
			Add<TextManager>(Obj("TextManager"), t =>
			{
				t.character_ipad = Letter(0.14f);
				t.character_iphone = Letter(0.16f);
				t.textMatNormal = new Material(Shader.Find("Diffuse")) { name = "TextNormal" };
				t.textMatHighlight = new Material(Shader.Find("Diffuse")) { name = "TextHighlight" };
			});

			// Created before StoryPlayer so the play bar finds the page buttons before StoryPlayer hides them.
			var bar = PlayBar();
			NavBar(bar.gameObject);
			var next = GuiButton("NextButton", null, GuiX + 400, 300);
			GuiButton("HomeButtonForEnd", null, GuiX + 400, 300);

			var lightBeams = Obj("Light Beam System");
			var rays = Obj("Light Beam Scenes", lightBeams.transform);
			var godRays = Add<GodRaySceneManager>(lightBeams, g =>
			{
				for (int i = 0; i < Globals.NumberOfScenes; i++)
				{
					// Each beam's god-ray shader values (a pale, flickering shaft fading with distance), turned toward the camera.
					var beam = Picture("Light Beam " + i, rays.transform, 3, 3, 2, 6);
					Add<GodRayScript>(beam, r =>
					{
						r.GodRayColor = new Color(1, 0.95f, 0.8f, 0.4f); r.NearFadeoutDist = 2; r.FarFadeoutDist = 40; r.ColorMultiplier = 1.5f;
						r.ONDuration = 4; r.OFFDuration = 2; r.BlinkingTimeOffsetScaleSeconds = 3; r.SizeGrowStartDist = 10; r.SizeGrowEndDist = 40; r.MaxGrowSize = 1.5f; r.NoiseAmount = 0.3f;
					});
					Add<LightBeamScript>(beam);
					g.SceneGodRays.Add(beam);
				}
			});

			var particulates = Add<ParticulateSystem>(Obj("Particulates", null, 0, 0, 1), p =>
			{
				p.ParticulateMat = new Material(Shader.Find("Diffuse")) { name = "Particulate" };
				p.NumParticulates = 20; p.Mass = 1; p.MinForce = 0.2f; p.MaxForce = 0.5f; p.Scale = 0.03f; p.BoundaryFrameDelay = 2;
				p.SpawnRegion = p.BoundaryLimit = new Rect(-6.5f, -4.75f, 13, 9.5f);
			});

			var player = Obj("StoryPlayer");
			Add<StoryPlayer>(player, s =>
			{
				s.LoopaudioSource = Add<AudioSource>(player);
				s.Particulates = new[] { particulates };
				s.GodRayManager = godRays;
				s.VoiceOptionBar = bar;
				s.pageInfo = Add<GUIText>(Obj("PageInfo"));
				s.timeInfo = Add<GUIText>(Obj("TimeInfo"));
			});
			bar.GetComponent<PlayBarScript>().StoryPlayer = player.GetComponent<StoryPlayer>();

			// The end of the book: a backdrop and a panel that slides in with its close and play-again buttons.
			var congrats = Obj("CongratsScene28");
			var panelObj = Obj("CongratsPanel", null, GuiX, 0);
			var panel = Add<CongratsPanelScene28>(panelObj);
			GuiButton("PlayAgainButton", panelObj.transform, -150, -100, panel, "PlayAgain");
			GuiButton("CloseButton", panelObj.transform, 250, 200, panel, "CloseButton");
			panelObj.SetActive(false);
			var backdrop = Picture("CongratsBackdrop", null, GuiX, 0, Screen.width, Screen.height, false, 200);
			backdrop.layer = GuiLayer;
			Add<CongratsScene28>(congrats, c => { c.alphaBG = backdrop; c.GUIPanel = panel; c.guiCamera = gui; });

			// A uGUI side panel on the screen-space canvas, at the left edge: it fills the strip a wide screen shows beside
			// the page and goes on a 4:3 screen.
			var sidebar = Obj("StorySidebar", Obj("SidebarCanvas").transform, 65, Screen.height / 2f);
			Add<RectTransform>(sidebar, r => r.sizeDelta = new Vector2(100, Screen.height));
			Add<StorySidebarResizer>(sidebar, r => r.reactions = new[]
			{
				new ResolutionReaction { minAspectRatio = 1f, maxAspectRatio = 1.4f, destroy = true },
				new ResolutionReaction { minAspectRatio = 1.4f, maxAspectRatio = 2f, newWidth = 130 },
			});
		}

		/// <summary>The read-it-myself bar: narrator and microphone toggles, the my-voice bar with play, record and stop, and the recording's source.</summary>
		static ReadToMyselfScript PlayBar()
		{
			var barObj = Obj("VoiceOptionBar", null, GuiX - 400, Screen.height / 2f - 84);
			barObj.layer = GuiLayer;
			var narrator = GuiToggle("NarratorBar", barObj.transform, 0, 0);
			var mic = GuiToggle("MicButton", barObj.transform, -80, 0);
			mic.stateNames = new[] { "On", "Off" };
			var myVoice = Obj("MyVoiceBar", barObj.transform, 0, -80);
			var play = GuiToggle("PlayButton", myVoice.transform, 0, 0);
			var record = GuiToggle("RecordButton", myVoice.transform, 80, 0);
			record.stateNames = new[] { "Off", "On", "Highlight" };
			var stop = GuiToggle("StopButton", myVoice.transform, 160, 0);
			Add<AudioSource>(Obj("MyVoiceRecording", barObj.transform));
			var playBar = Add<PlayBarScript>(barObj, p =>
			{
				p.NarratorBar = narrator.gameObject; p.MyVoiceBar = myVoice; p.micButton = mic.gameObject;
				p.playButton = play.gameObject; p.recordButton = record.gameObject; p.stopButton = stop.gameObject;
			});
			// The microphone toggle shows and hides the narrator toggle, which shows the my-voice bar when switched off.
			mic.scriptWithMethodToInvoke = narrator.scriptWithMethodToInvoke = playBar;
			mic.methodToInvoke = "ShowHideBarNarratorBar";
			narrator.methodToInvoke = "ShowMyVoiceBar";
			return Add<ReadToMyselfScript>(barObj, r => { r.recoredBtn = record; r.stopBtn = stop; r.playBtn = play; r.narratorMyVoiceBtn = narrator; });
		}

		/// <summary>The nav bar: a tab that drops down the home and activities buttons, the page numbers (NavBarScrollListManager
		/// fills SceneScroll with ListItem1..29) and the page icons SceneIconManager wires (SceneList: Scene0..28), with a hit
		/// panel behind them that keeps taps off the page while the list is down.</summary>
		static void NavBar(GameObject playBar)
		{
			// The tab sits at the top edge of the screen, whichever its height.
			var tab = GuiObject("NavBar", null, GuiX, Screen.height / 2f - 34);
			var panel = Add<UIBistateInteractivePanel>(tab);
			var home = GuiObject("HomeButton", tab.transform, -150, -80);
			Add<UIButton>(home, b => { b.scriptWithMethodToInvoke = Add<NavBarHomeButton>(home); b.methodToInvoke = "LoadMainMenu"; });
			var activities = GuiObject("ActivitiesButton", tab.transform, 150, -80);
			Add<UIButton>(activities, b => { b.scriptWithMethodToInvoke = Add<NavBarActivitiesButton>(activities); b.methodToInvoke = "LoadActivities"; });
			Material orange = ListMaterial("NavListOrange"), blue = ListMaterial("NavListBlue");
			var numbers = Add<UIScrollList>(Obj("SceneScroll", tab.transform, -476, -150), l => { l.horizontal = true; l.itemSpacing = 34; l.viewLength = 28 * 34; });
			var icons = Add<UIScrollList>(Obj("SceneList", tab.transform, -476, -200), l => { l.horizontal = true; l.itemSpacing = 34; l.viewLength = 28 * 34; });
			icons.sceneItems = new GameObject[Globals.NumberOfScenes];
			for (int i = 0; i < Globals.NumberOfScenes; i++)
			{
				var number = ListItem("ListItem" + (i + 1), numbers.transform);
				var text = Obj("Text", number.transform);
				text.layer = GuiLayer;
				Add<MeshRenderer>(text, r => r.sharedMaterial = orange);
				Add<SpriteText>(text);
				// The list's own tap sound and flash; the EZ GUI list, not this, watches the touches.
				Add<TapInteraction>(number, t => { t.WatchInput = false; t.BlinkRenderers = new Renderer[0]; t.OriginalMaterialsMap = t.BlinkMaterials = new Material[0]; t.othersInGroup = new string[0]; });
				icons.sceneItems[i] = ListItem("Scene" + i, icons.transform);
			}
			Add<SceneIconManager>(Obj("SceneIconManager"));
			var hitPanel = Obj("NavBarHitPanel", null, GuiX, 0, 10);
			hitPanel.layer = GuiLayer;
			Add<BoxCollider>(hitPanel, b => b.size = new Vector3(Screen.width, Screen.height, 1));
			Add<UIButton>(hitPanel);
			Add<NavBarScrollListManager>(Obj("NavBarScrollListManager"), m =>
			{
				m.ParentTween = panel; m.mHitPanel = hitPanel; m.mPlayBar = playBar; m.orangeMaterial = orange; m.blueMaterial = blue;
				m.mHomeButton = home; m.mActivitiesButton = activities;
				m.mSceneSelectSound = Clip("SceneSelect"); m.mDropDownSound = Clip("DropDown"); m.mSlideUpSound = Clip("SlideUp");
			});
		}

		static GameObject ListItem(string name, Transform list)
		{
			var item = GuiObject(name, list, 0, 0);
			item.GetComponent<BoxCollider>().size = new Vector3(30, 30, 1);
			Add<UIListItem>(item);
			return item;
		}

		/// <summary>The list's font material in one colour, its blank placeholder picture named after it.</summary>
		static Material ListMaterial(string name)
		{
			return new Material(Shader.Find("Diffuse")) { name = name, mainTexture = new Texture2D(4, 4) { name = name } };
		}

		/// <summary>The letter prefab TextManager lays the text out with: one SpriteText character and its renderer.</summary>
		static GameObject Letter(float size)
		{
			return EngineDriver.BuildPrefab(() =>
			{
				var letter = new GameObject("Letter");
				Add<MeshRenderer>(letter);
				Add<SpriteText>(letter, s => s.characterSize = size);
				return letter;
			});
		}

		static GameObject GuiObject(string name, Transform parent, float x, float y)
		{
			var go = Obj(name, parent, x, y);
			go.layer = GuiLayer;
			Add<MeshRenderer>(go);
			Add<BoxCollider>(go, b => b.size = new Vector3(70, 70, 1));
			return go;
		}

		static UIButton GuiButton(string name, Transform parent, float x, float y, MonoBehaviour target = null, string method = "")
		{
			return Add<UIButton>(GuiObject(name, parent, x, y), b => { b.scriptWithMethodToInvoke = target; b.methodToInvoke = method; });
		}

		static UIStateToggleBtn GuiToggle(string name, Transform parent, float x, float y)
		{
			return Add<UIStateToggleBtn>(GuiObject(name, parent, x, y));
		}
	}
}
