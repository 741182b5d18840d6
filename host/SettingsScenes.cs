// The settings screen (ButtonManager): four tabs, the three settings toggles, the help page with the email sign-up
// (ConnectPage) and the links, the credits and more-apps pages, and the exit button.
using UnityEngine;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		// The connect page's check mark is hidden by moving it to this layer, which the camera does not draw.
		const int HiddenLayer = 14;

		static void RegisterSettings()
		{
			EngineDriver.Scenes["SettingsMenu"] = SettingsMenu;
		}

		static void SettingsMenu()
		{
			var cam = Camera("Main Camera", 0, 0, Screen.height / 2f, 0, "MainCamera");
			cam.cullingMask = ~(1 << HiddenLayer);
			Add<AudioListener>(cam.gameObject);
			// The screen is laid out 960 units high on every device; ButtonManager stretches the backdrop and the tab
			// backer 1.34 times on a phone, so each is a mesh of its own size at scale 1.
			Add<CameraScaler>(cam.gameObject);
			Add<UIManager>(Obj("UIManager"));
			Picture("BackgroundArt", Obj("Background").transform, 0, 0, 1280, 960);
			Picture("ButtonBackerArt", Obj("ButtonBacker", null, 0, 250).transform, 0, 0, 900, 100);
			var manager = Add<ButtonManager>(Obj("ButtonsManager"));
			string[] tabs = { "Button_Settings", "Button_Help", "Button_Credits", "Button_MoreApps" };
			for (int i = 0; i < tabs.Length; i++) Control<UIStateToggleBtn>(tabs[i], null, -300 + 200 * i, 250, 180, 80);
			Control<UIButton>("ExitButton_Ipad", null, -460, 250, 80, 80, manager, "Exit");

			var settings = Obj("Settings_Buttons_Parent").transform;
			string[] toggles = { "Settings_Button_AutoPlay", "Settings_Button_MyRec", "Settings_Button_Sound" };
			for (int i = 0; i < toggles.Length; i++) Control<UIStateToggleBtn>(toggles[i], settings, 0, 100 - 100 * i, 300, 80);

			var help = Obj("HelpScrollList");
			Add<UIScrollList>(help);
			manager.EmailTextField = Control<UITextField>("EmailTextField", help.transform, -100, 120, 400, 60);
			Control<UIButton>("SubmitButton", help.transform, 200, 120, 150, 60, manager, "SubmitClicked");
			var box = Control<UIButton>("CheckBox", help.transform, -250, 40, 60, 60);
			var checkMark = Picture("CheckMark", box.transform, 0, 0, 50, 50);
			// ConnectPage is internal to the game's assembly: added and wired by its type name, as the engine does.
			var page = (MonoBehaviour)Obj("ConnectPage", help.transform).AddComponent(typeof(ButtonManager).Assembly.GetType("ConnectPage"));
			page.GetType().GetField("CheckMark").SetValue(page, checkMark);
			box.scriptWithMethodToInvoke = page;
			box.methodToInvoke = "CheckBoxClicked";
			string[] links = { "Twitter", "Facebook", "Youtube", "PrivacyPolicy", "GiftApp" };
			for (int i = 0; i < links.Length; i++)
				Control<UIButton>(links[i] + "Button", help.transform, -300 + 150 * i, -150, 120, 80, manager, links[i] + "Clicked");

			// The credits: pages one under another; the list scrolls no further than a quarter of the way.
			var credits = Add<UIScrollList>(Obj("CreditsScrollList", null, 0, 200), l => { l.itemSpacing = 400; l.viewLength = 400; });
			credits.sceneItems = new GameObject[4];
			for (int i = 0; i < 4; i++)
			{
				credits.sceneItems[i] = Picture("CreditsPage" + (i + 1), credits.transform, 0, 0, 800, 300, true);
				credits.sceneItems[i].GetComponent<Renderer>().sharedMaterial = ListMaterial("CreditsPage" + (i + 1));
				Add<UIListItem>(credits.sceneItems[i]);
			}
			Add<ScrollListLimiter>(credits.gameObject);
			manager.moreAppsScreen = Obj("MoreAppsScreen");
			SettingsExtras();
		}

	}
}
