// The store and platform extras as the scenes hold them: the main menu's ad warning, leave-app button, website logo,
// more-apps button and volume check; the settings' back key, email capture, store label, iOS-only gift link and version
// label; and a tool scene for the ad reader and its web view.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using static Host.SceneKit;

namespace Host
{
	public static partial class SceneRegistry
	{
		static void RegisterStore()
		{
			EngineDriver.Scenes["AdReaderTest"] = AdReaderTest;
		}

		static void MenuExtras(MainMenu_WithArt menu, float halfHeight)
		{
			Add<AdWarning>(Obj("AdWarning"));
			var leave = Control<UIButton>("LeaveAppButton", null, 60 - Screen.width / 2f, halfHeight - 60, 80, 80);
			leave.scriptWithMethodToInvoke = Add<LeaveAppButton>(leave.gameObject);
			leave.methodToInvoke = "LeaveApp";
			Add<EscapeButton>(leave.gameObject);

			var logo = menu.mAlrizoLogo;
			Add<Text>(Obj("AddressText", logo.transform, 0, -0.7f));
			logo.scriptWithMethodToInvoke = Add<OpenWebsiteOnClick>(logo.gameObject, w =>
			{
				w.iosAddress = "http://www.storybooks.example/ios";
				w.androidAddress = "http://www.storybooks.example/android";
			});
			logo.methodToInvoke = "OnClick";
			// Beside the logo, the more-apps button: made larger and nudged on a phone.
			var more = Control<UIButton>("MoreAppsButton", null, 440, halfHeight - 120, 80, 80);
			Picture("MoreAppsArt", more.transform, 0, 0, 80, 80);
			more.scriptWithMethodToInvoke = Add<ShowMoreCyteraOnClick>(more.gameObject);
			more.methodToInvoke = "OnClick";
			Add<ButtonNudger>(more.gameObject);

			var popup = Obj("VolumePopup");
			var check = Add<VolumeCheck>(Obj("VolumeCheck"), v => v.volumePopup = popup);
			Control<UIButton>("DismissButton", popup.transform, 0, 0, 200, 80, check, "Dismiss");
			popup.SetActive(false);
		}

		static void SettingsExtras()
		{
			Add<EscapeButton>(GameObject.Find("ExitButton_Ipad"));
			var help = GameObject.Find("HelpScrollList").transform;
			var email = Control<UIButton>("EmailCaptureButton", help, 250, 40, 150, 60);
			email.scriptWithMethodToInvoke = Add<EmailCaptureButton>(email.gameObject);
			email.methodToInvoke = "ShareEmail";
			var store = Obj("StoreText", help, 0, -230);
			Add<Text>(store, t => t.text = "Rate us on the App Store");
			Add<TextOnBuildType>(store, t =>
			{
				t.ios = "Rate us on the App Store";
				t.googlePlay = "Rate us on Google Play";
				t.amazon = "Rate us on the Amazon Appstore";
				t.amazonFTU = "Included with Amazon FreeTime";
			});
			Add<DestroyOnBuildType>(GameObject.Find("GiftAppButton"), d => d.validTypes = new List<BuildData.BuildType> { BuildData.BuildType.IOS });
			var version = Obj("VersionText", GameObject.Find("CreditsScrollList").transform, 0, -300);
			Add<GUIText>(version);
			Add<NemoVersion>(version);
		}

		/// <summary>A tool scene: the ad reader loads its ad list from Ads.xml in the data folder and shows one ad in the web
		/// view; the web view's receiver tells the reader of a clicked link.</summary>
		static void AdReaderTest()
		{
			var reader = Add<CyteraAdReader>(Obj("CyteraAdReader"), r =>
			{
				r.XmlUrl = "file://" + Path.Combine(Application.persistentDataPath, "Ads.xml");
				r.WebViewAreaIPhone = new Rect(88, 0, 960, 100);
				r.WebViewAreaIPad = new Rect(32, 0, 960, 120);
			});
			Add<WebViewReceiver>(Obj("WebViewReceiver"), w => w.NotifyOnClick = new MonoBehaviour[] { reader });
		}
	}
}
