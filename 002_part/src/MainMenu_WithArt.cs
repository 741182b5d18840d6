/*
 * Runs the main menu. Start hooks press and release handlers onto four shell buttons, writes any
 * missing default settings, starts or stops looping background music from the stored sound
 * setting, and launches the logo animation. Each frame, Update reopens shells left closed too
 * long. While the age gate object is active, it also forces all four shells to state 2 and hides
 * them, showing them again otherwise. The Load methods are the menu's exits: each records an
 * analytics event and switches scene, and settings are reached only through the age gate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof (AudioSource))]
public class MainMenu_WithArt : MonoBehaviour {

	public UIButton mActivitiesButton;
	public UIButton mReadToMe;
	public UIButton mReadToMyself;
	public UIButton mSetting;
	public AudioClip mBGMusic = null;

	public UIButton mAlrizoLogo;
	public UIButton mNemoLogo;

	/// <summary>
	/// Seconds each shell has sat in state 1 with no touches; keyed by the four buttons added in
	/// Start, which UpdateShell relies on.
	/// </summary>
	private Dictionary<UIButton,float> timeClosed;
	
	// Use this for initialization
	void Start () 
	{
		mActivitiesButton.AddInputDelegate( ActivitiesDelegte );
		mReadToMe.AddInputDelegate( ReadToMeDelegte );
		mReadToMyself.AddInputDelegate( ReadToMyselfDelegte );
		mSetting.AddInputDelegate( SettingsDelegte );
		
		timeClosed = new Dictionary<UIButton,float>();
		
		timeClosed.Add(mActivitiesButton,0f);
		timeClosed.Add(mReadToMe,0f);
		timeClosed.Add(mReadToMyself,0f);
		timeClosed.Add(mSetting,0f);
		
		// Must run before the music check below, since it gives the sound key its default on first
		// launch; a missing key would read as 0 and stop the music.
		CheckForGameDefaultSettings();	
				
		// Play background music
		if (PlayerPrefs.GetInt (Globals.SettingsUseMusicSFXString) == 1) {
			GetComponent<AudioSource>().loop = true; 
			GetComponent<AudioSource>().clip = mBGMusic;
			GetComponent<AudioSource>().Play();
		}
		else {
			GetComponent<AudioSource>().Stop();
		}
		
		StoryPlayer.ReadType = StoryPlayer.ReadMode.NONE;
		
		StartCoroutine(PlayLogoSequence());
	}

	/// <summary>
	/// Hides the Alrizo logo and shrinks the Nemo logo, waits until the splash has destroyed its
	/// backer sheet, then grows Nemo and fades Alrizo in.
	/// </summary>
	private IEnumerator PlayLogoSequence()
	{
		// prep the two logo objects
		mAlrizoLogo.GetComponent<Renderer>().material.color = new Color(1,1,1,0);
		mNemoLogo.transform.localScale = new Vector3(.0220262f,.0220262f,.0220262f);
		// wait for the backer sheet...
		while (GameObject.Find("BackerSheet") != null)
		{
			yield return new WaitForSeconds(0.1f);
		}
		// wait... for dramatic effect 
		yield return new WaitForSeconds(1f);
		
		// scale in the nemo
		float maxScale = .027f;
		float scaleSpeed = 0.2f;
		while (mNemoLogo.transform.localScale.x < maxScale)
		{
			// Grows by 1+0.2*deltaTime per frame; from 0.0220262 to 0.027 is a ratio of about
			// 1.226, so this takes roughly one second.
			mNemoLogo.transform.localScale *= 1+ Time.deltaTime * scaleSpeed;
			yield return null;
		}
		// snap to the final scale
		mNemoLogo.transform.localScale =new Vector3(maxScale,maxScale,maxScale);
		
		// wait, again... for dramatic effect 
		yield return new WaitForSeconds(1f);
		// slowly alpha in the alrizo logo
		while (mAlrizoLogo.GetComponent<Renderer>().material.color.a < 1)
		{
			Color col = mAlrizoLogo.GetComponent<Renderer>().material.color;
			// Adds 0.35 alpha per second, so about 2.9 seconds from transparent to opaque; the
			// last step may pass 1 before the loop ends.
			col.a += Time.deltaTime*.35f;
			mAlrizoLogo.GetComponent<Renderer>().material.color = col;
			yield return null;	
		}
	}	
	
	// Update is called once per frame
	void Update () 
	{	
		UpdateShell(mSetting);
		UpdateShell(mReadToMe);
		UpdateShell(mReadToMyself);
		UpdateShell(mActivitiesButton);

		// Reapplied every frame: while the gate is showing, the shells are sent to state 2 and
		// hidden, and they are reactivated as soon as it is gone.
		if (gate.gameObject.activeSelf){
			mReadToMyself.GetComponent<Generic2State>().GoToState2();
			mReadToMyself.gameObject.SetActive(false);
			mReadToMe.GetComponent<Generic2State>().GoToState2();
			mReadToMe.gameObject.SetActive(false);
			mActivitiesButton.GetComponent<Generic2State>().GoToState2();
			mActivitiesButton.gameObject.SetActive(false);
			mSetting.GetComponent<Generic2State>().GoToState2();
			mSetting.gameObject.SetActive(false);
		}else {
			mReadToMyself.gameObject.SetActive(true);
			mReadToMe.gameObject.SetActive(true);
			mActivitiesButton.gameObject.SetActive(true);
			mSetting.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Forces a shell that has opened before back to state 2 once it has stayed in state 1 for over
	/// 0.8 seconds with no fingers on the screen. Any other state, or a touch, resets its timer.
	/// </summary>
	private void UpdateShell( UIButton shell) {
		if (shell.GetComponent<Generic2State>().GetState() == Generic2State.AnimState.STATE1
			&& shell.GetComponent<MainMenuButtonScript>().HasOpened 
			&& Input.touchCount == 0)
		{
			timeClosed[shell] += Time.deltaTime;
			
			if (timeClosed[shell] > 0.8f)
			{
				// Skips the forced opening while any age gate is active.
				AgeGate[] gates = NGUITools.FindActive<AgeGate>();
				if (gates.Length == 0 || gates[0] == null)
				{
					shell.GetComponent<Generic2State>().GoToState2();
					AudioManagerScript.PlayClip(shell.GetComponent<MainMenuButtonScript>().OpenClamSound,
						true,false);
					print (shell.name + " Force Opened!");
				}
			}
		}
		else
		{
			timeClosed[shell] = 0;
		}
	}

	public void LoadActivities()
	{
		Analytics.DMOAnalyticsNavigationAction("main_menu","activity_selection");
		// Both keys are set to -1 before the scene switch; the activities scene is chosen by
		// device.
		PlayerPrefs.SetInt("ComeFromStory", -1);
		PlayerPrefs.SetInt("ActivityIndex", -1);
		if( GlobalChecks.IsOnIpad() ) {
			UnloadCoroutine.SwitchScene( "ActivitiesHome" );
		}
		else {
			UnloadCoroutine.SwitchScene( "ActivitiesHome_Iphone" );
		}
	}

	public void LoadReadToMe()
	{
		// Read To Me and Read To Myself differ only in ReadType and in the audio path prefix,
		// narrated or not.
		StoryPlayer.ReadType = StoryPlayer.ReadMode.READTOME;
		Analytics.DMOAnalyticsNavigationAction("main_menu","activity_selection");
		Scene.AudioPath = "Audio/Scenes/Nemo_App_Scene_";
		UnloadCoroutine.SwitchScene("Story");
	}

	public void LoadReadToMyself()
	{
		StoryPlayer.ReadType = StoryPlayer.ReadMode.READITMYSELF;
		Analytics.DMOAnalyticsNavigationAction("main_menu","activity_selection");
		Scene.AudioPath = "Audio/Scenes_No_Narrator/Nemo_App_Scene_";
		UnloadCoroutine.SwitchScene("Story");
	}

	public void LoadMore()
	{
		//Load Settings Menu
		Analytics.DMOAnalyticsNavigationAction("main_menu","settings");
		// The scene switch is passed as a callback, so settings open only once the age gate
		// invokes it.
		gate.ShowAgeGate(delegate() { UnloadCoroutine.SwitchScene("SettingsMenu"); });
	}

	public AgeGate gate;
	
	//Button Touch Delegates
	void ActivitiesDelegte( ref POINTER_INFO ptr ){
		// Press sends the shell to state 1 and a release off the button sends it to state 2; other
		// events are ignored. The three delegates below follow the same pattern.
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ){
			mActivitiesButton.GetComponent<Generic2State>().BroadcastMessage("GoToState2");
		}
		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ){
			mActivitiesButton.GetComponent<Generic2State>().BroadcastMessage("GoToState1");
		}
	}
	
	void ReadToMeDelegte( ref POINTER_INFO ptr ){
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ){
			mReadToMe.GetComponent<Generic2State>().BroadcastMessage("GoToState2");
		}
		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ){
			mReadToMe.GetComponent<Generic2State>().BroadcastMessage("GoToState1");
		}
	}
	
	void ReadToMyselfDelegte( ref POINTER_INFO ptr ){
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ){
			mReadToMyself.GetComponent<Generic2State>().BroadcastMessage("GoToState2");
		}
		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ){
			mReadToMyself.GetComponent<Generic2State>().BroadcastMessage("GoToState1");
		}
	}
	
	void SettingsDelegte( ref POINTER_INFO ptr ){
		if( ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE_OFF ){
			mSetting.GetComponent<Generic2State>().BroadcastMessage("GoToState2");
		}
		else if( ptr.evt == POINTER_INFO.INPUT_EVENT.PRESS ){
			mSetting.GetComponent<Generic2State>().BroadcastMessage("GoToState1");
		}
	}
	
	void CheckForGameDefaultSettings()
	{
		// Each key is written only if absent, so saved choices survive; Save flushes them at once.
		if (!PlayerPrefs.HasKey(Globals.SettingsUseAutoPlayString)) {
			PlayerPrefs.SetInt(Globals.SettingsUseAutoPlayString,Globals.SettingsDefaultAutoPlayValue);
		}
		if (!PlayerPrefs.HasKey(Globals.SettingsUseMusicSFXString)) {
			PlayerPrefs.SetInt(Globals.SettingsUseMusicSFXString,Globals.SettingsDefaultUseMusicSFXValue);
		}
		if (!PlayerPrefs.HasKey(Globals.SettingsUseMyRecString)) {
			PlayerPrefs.SetInt(Globals.SettingsUseMyRecString,Globals.SettingsDefaultUseMyRecValue);
		}
		PlayerPrefs.Save();	
	}
}
