/*
 * Drives the navigation bar's scene picker. Start wires the numbered list items to tap handling
 * and places the bar for the device. Update watches the parent panel each frame to play open and
 * close sounds and to keep the current scene's item highlighted and in view. A tap runs a
 * coroutine that plays a select sound, then asks the story player to jump to the chosen scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class NavBarScrollListManager : MonoBehaviour {
	public UIScrollList list;
	public GameObject listItem;
	public UIBistateInteractivePanel ParentTween;
	/// <summary>
	/// Read once when the component is created; it sets how many ListItemN objects LoadListItems
	/// looks up.
	/// </summary>
	private int SceneCount = Globals.NumberOfScenes;
	private StoryPlayer player;
	private UIScrollList scrollList;
	public AudioClip mSceneSelectSound;
	public AudioClip mDropDownSound;
	public AudioClip mSlideUpSound;
	public GameObject mHitPanel;
	public Material orangeMaterial;
	public Material blueMaterial;
	/// <summary>
	/// Index of the item last coloured blue; it starts at 0, so the first highlight recolours item
	/// 0 orange.
	/// </summary>
	int mCurrentlySelectedScene=0;
	/// <summary>
	/// Panel shown state from the previous frame, so each open or close sound plays once per
	/// transition rather than every frame.
	/// </summary>
	private bool mShowingLastFrame = false;
	private bool mSelectorEnabled = true;
	public GameObject mPlayBar;
	public GameObject mEffectsSource;
	public GameObject mActivitiesButton;
	public GameObject mHomeButton;
	// Use this for initialization
	void Start() {
		player = GameObject.Find("StoryPlayer").GetComponent<StoryPlayer>();
		scrollList = GameObject.Find("SceneScroll").GetComponent<UIScrollList>();
		// Replaces any object assigned in the inspector with a new audio holder placed at the
		// camera.
		mEffectsSource = new GameObject ("NavBarAudio");
		mEffectsSource.transform.position = Camera.main.transform.position;
		mEffectsSource.AddComponent<AudioSource> ();
		LoadListItems();
		if(!GlobalChecks.IsOnIpad()){
			transform.position = new Vector3(212.737f, -27.85556f, -514.8909f);
			transform.localScale = new Vector3 (1.126f, 1.126f, 1f);
			mActivitiesButton.transform.localScale = new Vector3 (.58f, .58f, .58f);
			mHomeButton.transform.localScale = new Vector3 (.58f, .58f, .58f);
		}
		else{
			transform.position = new Vector3(-37.38327f, 0.1632462f, 29.6927f);
			transform.localScale = new Vector3 (1f, 1f, 1f);
		}
	}
	
	/// <summary>
	/// Expects objects named ListItem1 to ListItemN to exist; each gets its number as text, so the
	/// item labelled 5 later switches to scene index 4.
	/// </summary>
	void LoadListItems() {
		for (int i = 1; i <= SceneCount; ++i) {
			UIListItem item = GameObject.Find("ListItem" + i).GetComponent<UIListItem>();
			item.AddInputDelegate(ListItemClicked);
			item.text = i.ToString();
			scrollList.AddItem(item);
			item.transform.localPosition = new Vector3(item.transform.localPosition.x, item.transform.localPosition.y, item.transform.localPosition.z-1f);
		}
	}
	
	// Update is called once per frame
	void Update() {
		if(ParentTween.IsShowing){
			if(!mShowingLastFrame&&PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString)==1){
				mEffectsSource.transform.position = Camera.main.transform.position; 
				StartCoroutine(playMenuDownSound());
			}
			mHitPanel.active=true;
			 if(player.CurrentScene.Id>0){
				UIListItem item = scrollList.GetItem(player.CurrentScene.Id) as UIListItem;
				if(player.CurrentScene.Id!=mCurrentlySelectedScene){
					(scrollList.GetItem(mCurrentlySelectedScene) as UIListItem).TextObj.GetComponent<Renderer>().material = orangeMaterial;
					item.TextObj.GetComponent<Renderer>().material = blueMaterial;
					scrollList.ScrollToItem(item, 1.0f);
					mCurrentlySelectedScene = player.CurrentScene.Id;
				}
			}
			mShowingLastFrame=true;
		}
		else{
			mHitPanel.active=false;
			if(mShowingLastFrame){
				if(PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString)==1){
					mEffectsSource.transform.position = Camera.main.transform.position; 
					StartCoroutine(playMenuUpSound());
				}
			}
			mShowingLastFrame=false;
		}
	}
	
	// Load the clicked scene
	void ListItemClicked(ref POINTER_INFO ptr) {
		Scene.SceneState currentSceneStatus = player.CurrentScene.CurrentSceneState;
		// Only taps count, and only while the three-second lockout is off and the current scene is
		// not already leaving or finished.
		if (ptr.evt == POINTER_INFO.INPUT_EVENT.TAP && mSelectorEnabled &&  !(currentSceneStatus == Scene.SceneState.TRANS_OUT || currentSceneStatus == Scene.SceneState.DONE) ) {
			CongratsScene28.instance.StartTransitionOut();
			UIListItem listItem = (UIListItem)ptr.targetObj;
			StartCoroutine(SwitchScene(listItem));
			StartCoroutine(DisableSelector());
		}
	}
	
	IEnumerator DisableSelector() {
		mSelectorEnabled = false;
		// Taps arriving during this wait are ignored, which keeps a second switch from starting on
		// top of the first.
		yield return new WaitForSeconds(3f);
		mSelectorEnabled = true;
	}
	
	IEnumerator SwitchScene(UIListItem li) {
		mPlayBar.GetComponent<PlayBarScript>().HideNarratorBar();
		TapInteraction tapIntearction = li.GetComponent<TapInteraction>();
		// Items without a TapInteraction do nothing here apart from hiding the narrator bar.
		if(tapIntearction!=null){
			tapIntearction.OnTap();
			Camera.main.gameObject.GetComponent<AudioSource>().volume = 0f;
			AudioManagerScript.PlayClip(mSceneSelectSound, true);
			// The scene switch waits for this delay while the select sound plays with the camera's
			// own audio muted.
			yield return new WaitForSeconds(.847f);
			Camera.main.gameObject.GetComponent<AudioSource>().volume = 1f;
			ParentTween.Hide();
			player.SwitchDirectlyToSceneById((Convert.ToInt32(li.text) - 1));
		}
	}
	
	/// <summary>
	/// Mutes the camera's audio for the length of the clip, then sets its volume to 1.
	/// </summary>
	IEnumerator playMenuUpSound() {
		Camera.main.GetComponent<AudioSource>().volume = 0f;
		mEffectsSource.GetComponent<AudioSource>().clip = mSlideUpSound;
		mEffectsSource.GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(mSlideUpSound.length);
		Camera.main.GetComponent<AudioSource>().volume = 1f;
		yield return null;
	}
	
	IEnumerator playMenuDownSound() {
		Camera.main.GetComponent<AudioSource>().volume = 0f;
		mEffectsSource.GetComponent<AudioSource>().clip = mDropDownSound;
		mEffectsSource.GetComponent<AudioSource>().Play();
		yield return new WaitForSeconds(mDropDownSound.length);
		Camera.main.GetComponent<AudioSource>().volume = 1f;
		yield return null;
	}
}
