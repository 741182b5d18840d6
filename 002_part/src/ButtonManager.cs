/*
 * Runs the settings screen of the main menu: four tabs (Settings, Help, Credits, More Apps) and
 * three settings toggles stored in PlayerPrefs. Start finds every object by name, hooks the tap
 * delegates, syncs the toggles from saved values and opens on the Settings tab. Each tab tap calls
 * ClearOtherScreens, which hides every page and turns every tab Off, and then shows only its own
 * page. Each toggle tap flips a stored 0/1 value, reports the new state to analytics and saves
 * PlayerPrefs at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// This script is attached to an empty game object "ButtonsManager" in scene - 'MainMenu'
/// Controls the functionality of all the Buttons in PTholes on the main menu screen.
/// 
/// </summary>
public class ButtonManager : MonoBehaviour
{
    /// <summary>
    /// SubmitClicked sends this field's text as the address to opt in.
    /// </summary>
    public UITextField EmailTextField;

    // Credits screen
    private GameObject CreditsScrollList;
    private GameObject HelpScrollList;
    public GameObject moreAppsScreen;
	
	/// <summary>
	/// Root of the settings page; it is shown and hidden recursively, so every toggle under it goes
	/// with it.
	/// </summary>
	private GameObject mButtonParent;

    private GameObject _connectScreen;
    private UITextField _connectTextField;
    private GameObject mExitButton;

    /// <summary>
    /// Order matters: index 0 is Settings and index 1 is Help, and Start and EZGUICanGoDie turn
    /// those tabs On by index.
    /// </summary>
    private List<GameObject> mButtons = new List<GameObject>();

    // Use this for initialization
    private void Start()
    {
        CreditsScrollList   = GameObject.Find("CreditsScrollList");
        HelpScrollList      = GameObject.Find("HelpScrollList");

        GameObject.Find("Button_Settings").GetComponent<UIStateToggleBtn>().AddInputDelegate(SettingsDelegate);
        GameObject.Find("Button_Help").GetComponent<UIStateToggleBtn>().AddInputDelegate(HelpDelegate);
        GameObject.Find("Button_Credits").GetComponent<UIStateToggleBtn>().AddInputDelegate(CreditsDelegate);
        GameObject.Find("Button_MoreApps").GetComponent<UIStateToggleBtn>().AddInputDelegate(MoreAppsDelegate);

        mButtons.Add(GameObject.Find("Button_Settings"));
        mButtons.Add(GameObject.Find("Button_Help"));
        mButtons.Add(GameObject.Find("Button_Credits"));
        mButtons.Add(GameObject.Find("Button_MoreApps"));

        mButtonParent = GameObject.Find("Settings_Buttons_Parent");

        SetSettingsButtonStates();
        GameObject.Find("Settings_Button_AutoPlay").GetComponent<UIStateToggleBtn>().SetInputDelegate(Settings_AutoPlay);
        GameObject.Find("Settings_Button_MyRec"  ).GetComponent<UIStateToggleBtn>().SetInputDelegate(Settings_MyRec);
        GameObject.Find("Settings_Button_Sound"  ).GetComponent<UIStateToggleBtn>().SetInputDelegate(Settings_Sound);

        mButtonParent.SetActiveRecursively(false);

        mExitButton = GameObject.Find("ExitButton_Ipad");
        if (!GlobalChecks.IsOnIpad())
        {
            // On devices other than the iPad, the background and button backer are stretched 1.34
            // times along X only.
            GameObject.Find("Background").transform.localScale = new Vector3(1.34f, 1, 1);
            GameObject.Find("ButtonBacker").transform.localScale = new Vector3(1.34f, 1, 1);
        }

        // Opens with the Settings tab: everything is hidden and all tabs set Off, then the
        // settings page is shown (without the recording toggle on low-memory devices) and tab 0
        // is set On.
        ClearOtherScreens();
        mButtonParent.SetActiveRecursively(true);
        // This must follow the recursive activation on the line above, which would otherwise turn
        // the recording toggle back on.
        if (StoryPlayer.IsLowMemoryDevice())
        {
            GameObject.Find("Settings_Button_MyRec").active = false;
        }
        mButtons[0].GetComponent<UIStateToggleBtn>().SetToggleState("On");
    }
    
    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Leaves every page hidden and every tab Off. The More Apps screen is turned off only at its
    /// root, not recursively.
    /// </summary>
    private void ClearOtherScreens()
    {
        CreditsScrollList.SetActiveRecursively(false);
        HelpScrollList.SetActiveRecursively(false);
        moreAppsScreen.active = false;
        TurnAllButtonsOff();
        mButtonParent.SetActiveRecursively(false);
    }
    /// <summary>
    /// Only TAP events act; other pointer events on the tab are ignored.
    /// </summary>
    private void CreditsDelegate(ref POINTER_INFO ptr) 
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ClearOtherScreens();
            CreditsScrollList.SetActiveRecursively(true);
            Analytics.DMOAnalyticsNavigationAction("settings_screen", "tab_selection");

        }
    }
    private void ConnectFocusDelegate(IKeyFocusable field) 
    {
        _connectTextField.Text = string.Empty;
    }
    /// <summary>
    /// Repeats Start's page setup, including hiding the recording toggle on low-memory devices
    /// after the page is reactivated.
    /// </summary>
    private void SettingsDelegate(ref POINTER_INFO ptr) 
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            ClearOtherScreens();
            mButtonParent.SetActiveRecursively(true);
			
			if(StoryPlayer.IsLowMemoryDevice())
			{
				GameObject.Find("Settings_Button_MyRec").active = false;
			}
            Analytics.DMOAnalyticsNavigationAction("settings_screen", "tab_selection");

        }
    }
    private IEnumerator EZGUICanGoDie()
    {
        ClearOtherScreens();
        HelpScrollList.SetActiveRecursively(true);

        // StartCoroutine runs the code before this yield at once, inside the input callback. After
        // the yield, the clear and show are repeated on the next frame, outside that callback.
        yield return null;

        ClearOtherScreens();
        HelpScrollList.SetActiveRecursively(true);

        // ClearOtherScreens just set every tab Off, so the Help tab (index 1) has to be turned On
        // again here.
        mButtons[1].GetComponent<UIStateToggleBtn>().SetToggleState("On");
    }
    private void HelpDelegate(ref POINTER_INFO ptr) 
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            // Break one of EZGui's rules - don't muck with the scroll list
			// in this context or IT KILLS YOUR CODE!! SO DEAD
            StartCoroutine(EZGUICanGoDie());
            Analytics.DMOAnalyticsNavigationAction("settings_screen", "tab_selection");

        }        
    }
    private void MoreAppsDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            Debug.Log("MoreAppsDelegate");
            // Unlike the other tabs, this one does not clear pages or change tab states.
            ShowMoreCyteraOnClick.showMoreCytera();
        }
    }
    private void Exit()
    {
            StartCoroutine(SetButtonStateToHighlight());
            
    }
    /// <summary>
    /// Set the exit button to highlight then unload the game
    /// </summary>
    private IEnumerator SetButtonStateToHighlight()
    {
        // Waits one frame, puts the exit button in its Active state, then waits one more frame
        // before the scene switch, so the highlight shows.
        yield return null;
        mExitButton.GetComponent<UIButton>().SetState(mExitButton.GetComponent<UIButton>().GetStateIndex("Active"));

        yield return null;        

        // The menu scene loaded next depends on whether the device is an iPad.
        if (GlobalChecks.IsOnIpad())
        {
            UnloadCoroutine.SwitchScene("MainMenu_WithArt");
        }
        else
        {
            UnloadCoroutine.SwitchScene("MainMenu_Iphone_WithArt");
        }
    }
    private void TurnAllButtonsOff()
    {
        foreach (GameObject g in mButtons)
        {
            // The null check skips any tab whose name Find did not match in Start.
            if (g != null)
            {
                g.GetComponent<UIStateToggleBtn>().SetToggleState("Off");
            }
        }
    }
    /// <summary>
    /// A stored 0 sets a toggle Off and any other value sets it On. With the Globals defaults, a
    /// first run shows AutoPlay Off (default 0) and both recording and sound On (default 1).
    /// </summary>
    private void SetSettingsButtonStates()
    {
        //this condition check will only be false the first time run because PlayerPrefs won't be defined
        if (PlayerPrefs.GetInt(Globals.SettingsUseAutoPlayString, Globals.SettingsDefaultAutoPlayValue) == 0)
        {
            Debug.Log("AutoPlay Set Off");
            GameObject.Find("Settings_Button_AutoPlay").GetComponent<UIStateToggleBtn>().SetToggleState("Off");
        }
        else
        {
            Debug.Log("AutoPlay Set On");
            GameObject.Find("Settings_Button_AutoPlay").GetComponent<UIStateToggleBtn>().SetToggleState("On");
        }
        if (PlayerPrefs.GetInt(Globals.SettingsUseMyRecString, Globals.SettingsDefaultUseMyRecValue) == 0)
        {
            GameObject.Find("Settings_Button_MyRec").GetComponent<UIStateToggleBtn>().SetToggleState("Off");
        }
        else
        {
            GameObject.Find("Settings_Button_MyRec").GetComponent<UIStateToggleBtn>().SetToggleState("On");
        }
        if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString, Globals.SettingsDefaultUseMusicSFXValue) == 0)
        {
            GameObject.Find("Settings_Button_Sound").GetComponent<UIStateToggleBtn>().SetToggleState("Off");
        }
        else
        {
            GameObject.Find("Settings_Button_Sound").GetComponent<UIStateToggleBtn>().SetToggleState("On");
        }

    }
    /// <summary>
    /// Flips the stored sound value: 0 becomes 1 and any other value becomes 0. isSettingOn holds
    /// the new state.
    /// </summary>
    private void Settings_Sound(ref POINTER_INFO ptr)
    {
        if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            bool isSettingOn = false;
            if(PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString, Globals.SettingsDefaultUseMusicSFXValue) == 0)
            {
                isSettingOn = true;
                PlayerPrefs.SetInt(Globals.SettingsUseMusicSFXString, 1);   
            }
            else
            {
                isSettingOn = false;
                PlayerPrefs.SetInt(Globals.SettingsUseMusicSFXString, 0);
            }
    
			// For example, a stored 0 becomes 1 and is reported as "music_sfx_ON".
			Analytics.DMOAnalyticsGameAction("tab_settings", "music_sfx_"+(isSettingOn == false ? "OFF" : "ON"), string.Empty,string.Empty);
            Debug.Log("tab_settings"+" "+" music_sfx_"+(isSettingOn == false ? "OFF" : "ON"));            
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Same flip as Settings_Sound, applied to the use-my-recording value, whose default is 1.
    /// </summary>
    private void Settings_MyRec(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
            bool isSettingOn = false;
            if (PlayerPrefs.GetInt(Globals.SettingsUseMyRecString, Globals.SettingsDefaultUseMyRecValue) == 0)
            {
                isSettingOn = true;
                PlayerPrefs.SetInt(Globals.SettingsUseMyRecString, 1);
            }
            else
            {
                isSettingOn = false;
                PlayerPrefs.SetInt(Globals.SettingsUseMyRecString, 0);
            }
            Analytics.DMOAnalyticsGameAction("tab_settings", "use_my_recording_"+(isSettingOn == false ? "OFF" : "ON"), string.Empty,string.Empty);
            Debug.Log("tab_settings" + " " + " use_my_recording_" + (isSettingOn == false ? "OFF" : "ON"));            
            PlayerPrefs.Save();
        }
    }
    /// <summary>
    /// Same flip for AutoPlay. If it was never set, the default 0 turns into 1 and "autoplay_ON" is
    /// reported.
    /// </summary>
    private void Settings_AutoPlay(ref POINTER_INFO ptr)
    {
        if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
        {
    
            bool isSettingOn = false;
            if (PlayerPrefs.GetInt(Globals.SettingsUseAutoPlayString, Globals.SettingsDefaultAutoPlayValue) == 0)
            {
                isSettingOn = true;
                PlayerPrefs.SetInt(Globals.SettingsUseAutoPlayString, 1);   
            }
            else
            {
                isSettingOn = false;
                PlayerPrefs.SetInt(Globals.SettingsUseAutoPlayString, 0);   
            }
			Analytics.DMOAnalyticsGameAction("tab_settings", "autoplay_"+(isSettingOn == false ? "OFF" : "ON") ,string.Empty,string.Empty);
            Debug.Log("tab_settings"+" autoplay_"+(isSettingOn == false ? "OFF" : "ON"));            
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Each of these handlers opens a fixed external address with Application.OpenURL.
    /// </summary>
    private void TwitterClicked()
    {
        Application.OpenURL("https://twitter.com/examplestorybooks");
    }

    private void FacebookClicked()
    {
        Application.OpenURL("http://www.facebook.com/ExampleStoryBooks");
    }

    private void YoutubeClicked()
    {
        Application.OpenURL("http://www.youtube.com/examplestorybooks");
    }

    private void PrivacyPolicyClicked()
    {
        // The navigation event is logged before the browser opens.
        Analytics.DMOAnalyticsNavigationAction("settings_screen", "privacy_policy");
        Application.OpenURL("http://www.storybooks.example/privacy.html");

    }

    private void GiftAppClicked()
    {
        Application.OpenURL(
            "itms-appss://buy.itunes.apple.com/WebObjects/MZFinance.woa/wa/giftSongsWizard?gift=1" +
            "&salableAdamId=YOUR_APP_ID&productType=C&pricingParameter=STDQ&mt=8&ign-mscache=1");
    }
	
	private void SubmitClicked()
	{
		// The consent flag shares its PlayerPrefs key and default (1) with ConnectPage's check
		// box. The analytics event is sent only when OptInUser returns true.
		if(VidiEmi.OptInUser(EmailTextField.Text,PlayerPrefs.GetInt("ConnectCheckBoxClicked",1) == 1))
		{
            Analytics.DMOAnalyticsGameAction("tab_connect","email_submitted",string.Empty, string.Empty);
		}
	}
	
	private void HelpEmailClicked()
	{

	}
}
