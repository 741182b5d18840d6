/*
 * Controls the story play bar: the narrator bar, the my-voice bar and the play, record and stop
 * buttons, shown together or apart depending on whether the current scene forces all text. The
 * whole bar is switched off when auto-play is set or the device counts as low memory. On non-iPad
 * devices it is scaled and moved, and the home and next buttons are shrunk and repositioned. The
 * three buttons share one handler that only logs taps.
 */
using UnityEngine;

public class PlayBarScript : MonoBehaviour 
{
	public GameObject NarratorBar;
	public GameObject MyVoiceBar;
	public GameObject playButton;
	public GameObject recordButton;
	public GameObject stopButton;
	public GameObject micButton;
	
	public StoryPlayer StoryPlayer;
	
	private TextManager textManager;
	
	private GameObject mHomeButton;
	private GameObject mArrowButton;
	
	// Use this for initialization
	void Start () 
	{
		// Returning here also skips the textManager lookup at the end of Start.
		if (PlayerPrefs.GetInt(Globals.SettingsUseAutoPlayString) == 1 || StoryPlayer.IsLowMemoryDevice()) {
			gameObject.SetActiveRecursively(false);
			return;
		}
		else
		{
			NarratorBar.active = false;
			MyVoiceBar.active = false;
	
			playButton.GetComponent<UIStateToggleBtn>().AddInputDelegate(PlayButtonClicked);
			recordButton.GetComponent<UIStateToggleBtn>().AddInputDelegate(PlayButtonClicked);
			stopButton.GetComponent<UIStateToggleBtn>().AddInputDelegate(PlayButtonClicked);
		
			InitializeBarState ();
			if( !GlobalChecks.IsOnIpad() ) {
				gameObject.transform.localScale = Vector3.one * 1.3f;
				Vector3 v = gameObject.transform.position;
				v.y = 185.1375f;
				v.x = -2122.552f;
				gameObject.transform.position  = v;
				
				mHomeButton = GameObject.Find("HomeButtonForEnd");
				mArrowButton = GameObject.Find("NextButton");
				
				mHomeButton.transform.localScale = Vector3.one * 0.65f;
				mArrowButton.transform.localScale = Vector3.one * 0.65f;
				
				// Keeps the arrow button's z and puts both the home and next buttons at this fixed
				// x and y.
				v = mArrowButton.transform.position;
				v.y = 195.8379f;
				v.x = -1717.055f;
				
				mHomeButton.transform.position	= v;
				mArrowButton.transform.position = v;
			}
		}
		textManager = TextManager.instance;
	}
	
	// Initializes the display state for the bar based on if the scene forces all text
	
	private void InitializeBarState ()
	{
		// A scene that forces all text starts with the narrator toggle Off and the my-voice bar
		// and its buttons shown; otherwise the reverse.
		if (StoryPlayer.CurrentSceneShouldForceAllText()) {
			NarratorBar.GetComponent<UIStateToggleBtn>().SetToggleState("Off");
			MyVoiceBar.active = true;
			SetPlayRecordStop(true);
		} else {
			NarratorBar.GetComponent<UIStateToggleBtn>().SetToggleState("On");
			MyVoiceBar.active = false;
			SetPlayRecordStop(false);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	
	
	// Read to me
	private void ShowHideBarNarratorBar()
	{
		
		if (NarratorBar.active == true)	{
			
			NarratorBar.active = false;
			MyVoiceBar.active = false;
			SetPlayRecordStop(false);
			
			// Hiding resets the mic toggle to On; showing leaves the layout to InitializeBarState.
			micButton.GetComponent<UIStateToggleBtn>().SetToggleState("On");
		} else {
			NarratorBar.active = true;
			InitializeBarState();
			Analytics.DMOAnalyticsGameAction("book_scene_" + StoryPlayer.CurrentSceneId, "microphone",string.Empty, string.Empty);
		}
	}
	
	public void HideNarratorBar()
	{
		if (NarratorBar.active == true)	{
			ShowHideBarNarratorBar();
		}
	}
	
	// read to myself
	
	private void ShowMyVoiceBar()
	{
		
		// The narrator toggle's state decides: On hides my-voice; anything else shows it, stops
		// scene audio and forces all text.
		if (NarratorBar.GetComponent<UIStateToggleBtn>().StateName == "On") {
			MyVoiceBar.active = false;
			SetPlayRecordStop(false);
		} else {
			MyVoiceBar.active = true;
			SetPlayRecordStop (true);
			StoryPlayer.CurrentScene.StopSceneAudio ();
			textManager.ForceAllText();
			Analytics.DMOAnalyticsGameAction("book_scene_" + StoryPlayer.CurrentSceneId, "my_voice",string.Empty, string.Empty);
		}
	}
	
	private void SetPlayRecordStop(bool active)
	{
		playButton.active = active;
		recordButton.active = active;
		stopButton.active = active;
	}
	
	void PlayButtonClicked (ref POINTER_INFO ptr) {
		switch (ptr.evt)
		{
		case POINTER_INFO.INPUT_EVENT.TAP :
			Debug.Log ("Play button " + ptr.targetObj.name + " hit.");
			break;
		}
	}
	
}
