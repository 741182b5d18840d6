using UnityEngine;
using System;
using System.Collections;

/*
	This is the main class for the story, it keeps track of the current scene and also handles all of the transitions between 
	scenes. It houses a reference to the TextManager and VoiceOptionBar objects, and handles all button input from the font and back
	button. To instantiate a new scene, use the InstantiateScene() function. Destroying a scene is as simple as destorying it's 
	gameobject, however that won't stop the audio from playing.
*/

public class StoryPlayer : MonoBehaviour
{
	public static StoryPlayer instance;
	
	public static TextManager textManager;
	
	public enum ReadMode:byte {NONE=0, READTOME, READITMYSELF, COUNT };
	public static ReadMode ReadType = ReadMode.NONE;
	
	public AudioSource LoopaudioSource;
	
	public	ParticulateSystem[] Particulates;					// list of all the particulate systems
	public 	GodRaySceneManager GodRayManager;
	public  ReadToMyselfScript VoiceOptionBar;
	
	private bool readyForPageTurn = false;						// when true, the next scene is loaded in
	private TransitionManager transitionManager;	
	private float autoPilotDelayTime = 1.0f;
	private float autoPilotTimeDelayed = 0; // when autopilot is on, it moves on when all of the audio for the scene is done playing, so we use this variable to implement a small delay
	
	private GameObject NextButton;							// reference to the ui button for next scene
	private GameObject homeButton;							// reference to the ui button for home (only available in scene 28)
	
	private int numOfScenes = Globals.NumberOfScenes;	

	/// <summary>
	/// One flag per scene id, indexed by scene; scene ids at or past its 30 entries, or negative,
	/// turn every particulate system off.
	/// </summary>
	private readonly bool[] _enableParticulates = new[] {true, true, true, true, false, true, true, true, true, false, true, false, true, true, true, true, false, false, false, false, true, false, false, true, true, true, true, true, false, true};
	
	public static bool CurrentSceneHasRecording()
	{
		return instance && instance.CurrentScene && instance.CurrentScene._sceneAudio.PersonalRecording;
	}
	
	public static bool CurrentSceneShouldForceAllText()
	{
		if (ReadType == ReadMode.READITMYSELF)
			return CurrentSceneHasRecording();
		else if (ReadType == ReadMode.READTOME)
			return PlayerPrefs.GetInt( Globals.SettingsUseMyRecString ) == 1 && CurrentSceneHasRecording();
		else 
			return false;
	}
	
	public int CurrentSceneId { get; set; }														// id of the current scene
	public bool ReadyForTurn{get{return readyForPageTurn;}} 									// private instance	
	public Scene CurrentScene { get; set; }														// Reference to the current scene
	public Scene NextScene { get; set; }														// Reference to the next scene
	public Scene PreviousScene { get; set; }													// Refernce to the scene we just left
	public bool AutoPilot { get; set; }															// Auto next scene on or off
	
	protected virtual IEnumerator Start()
	{

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		instance = this;
		
		Scene.isEditMode = false;
		AutoPilot = PlayerPrefs.GetInt(Globals.SettingsUseAutoPlayString) == 1 ? true : false;

		CurrentSceneId = Globals.CurrentSceneID;
		readyForPageTurn = false;

		CurrentScene = InstantiateScene( CurrentSceneId, new Vector3(0,0,0), true );

		PreviousScene = null;
		NextScene = null;
		
		// grab instance of text manager
		textManager = GameObject.Find("TextManager").GetComponent<TextManager>();
		
 		// Created at runtime rather than found in the scene; MoveToNextScene depends on this
 		// instance for pans.
 		transitionManager = new GameObject("TransitionManager",typeof(TransitionManager)).GetComponent<TransitionManager>();
		
		NextButton = GameObject.Find("NextButton");
		NextButton.GetComponent<UIButton>().AddInputDelegate( NextButtonDelegate );
		NextButton.active = false;
		
		homeButton = GameObject.Find("HomeButtonForEnd");
		homeButton.GetComponent<UIButton>().AddInputDelegate ( NextButtonDelegate );
		homeButton.active = false;
		
		UpdateParticulates( CurrentSceneId );
		
		// Polls every 0.05 s until the first scene reports LOADED, so the page label and
		// StartNormalMode only run on a loaded scene.
		while(CurrentScene.CurrentSceneState != Scene.SceneState.LOADED)
			yield return new WaitForSeconds(0.05f);
		
		pageInfo.text = CurrentSceneText();

		// Start the Scene
		CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_IN);
	}
	
	public void TransitionOut()
	{
		Debug.Log ("StoryPlayer: TransitionOut");
		CurrentScene.CurrentTransition = CurrentScene.TransitionOut;
		
		CurrentScene.Play();
	}
	
	// unloads the reference to the scene of 2 ago (the one we are no longer considering for next scene)
	protected void UnloadPreviousScene()
	{

			if (PreviousScene == null) 
				return;
			
			PreviousScene.Cleanup();
		
	}
	
	// instantiates the next scene
	protected void LoadNextScene()
	{
		if(IsLowMemoryDevice())
		{
			readyForPageTurn = true;
			if(!AutoPilot)
				NextButton.active = true;
			return;
		}
		
		// The id is advanced here, before the bounds check, so after the last scene CurrentSceneId
		// sits at numOfScenes and NextScene becomes null.
		CurrentSceneId = CurrentSceneId + 1;

		// check if the next scene is valid, if not we are at the end of the story and should not load any more scenes
		if (CurrentSceneId < numOfScenes)
		{
			// The next scene is placed just off-screen on the side the outgoing transition moves
			// toward, 12.5 units sideways or 9.5 units vertically; MoveToNextScene later lerps it
			// to the origin.
			if (CurrentScene.CurrentTransition.TransitionType == TransitionMethod.PanRight)
			{	
				NextScene = InstantiateScene ( CurrentSceneId, new Vector3(-12.5f,0,0) );
			}
			else if (CurrentScene.CurrentTransition.TransitionType == TransitionMethod.PanLeft)
			{	
					NextScene = InstantiateScene ( CurrentSceneId, new Vector3(12.5f,0,0) );
			}
			else if (CurrentScene.CurrentTransition.TransitionType == TransitionMethod.PanUp)
			{	
					NextScene = InstantiateScene ( CurrentSceneId, new Vector3(0,-9.5f,0) );
			}
			else if (CurrentScene.CurrentTransition.TransitionType == TransitionMethod.PanDown)
			{	
					NextScene = InstantiateScene ( CurrentSceneId, new Vector3(0,9.5f,0) );
			}
			else if (CurrentScene.CurrentTransition.TransitionType == TransitionMethod.CrossFade) // if current transition is fade, fade in the new one
			{	
					NextScene = InstantiateCrossFadeScene( CurrentSceneId );
			}
		}
		else
			NextScene = null;

	}
	
	// builds a new scene, given an id and a location
	protected Scene InstantiateScene( int id, Vector3 location )
	{
		return InstantiateScene( id, location, false );
	}
	
	protected Scene InstantiateScene( int id, Vector3 location, bool skipLoadDelay )
	{
		// Returns null for ids at or past Globals.NumberOfScenes; callers that read members of the
		// result need the id checked first.
		if (id < Globals.NumberOfScenes)
		{
			var obj = new GameObject( GetSceneName (id, true), typeof(Scene));
			Scene sc = obj.GetComponent<Scene>();
			sc.Id = id;
			sc.GodRayManager = GodRayManager;
			sc.VoiceOptionBar = VoiceOptionBar;
			sc.IgnoreLoadDelay = skipLoadDelay;
			
			obj.transform.position = location;
			
			return sc;
		}
		
		return null;
	}
	
	protected Scene InstantiateCrossFadeScene( int id, bool skipLoadDelay = false )
	{
		// Parked 100 units to the right so it stays out of the main camera's view while its own
		// camera renders it for the cross-fade.
		var sc = InstantiateScene(id, new Vector3( 100, 0.0f, 0 ), skipLoadDelay );

		var cam = new GameObject("Camera", typeof(Camera)).GetComponent<Camera>();
		cam.transform.parent = sc.transform;
		// Depth -5 keeps this camera below the main camera until the fade swaps them.
		cam.depth = -5;
		cam.fov = Camera.main.fov;
		
		return sc;
	}
	
	private string GetSceneName( int id, bool startAtZero )
	{
		// startAtZero names by raw id ("Scene 0"); otherwise the name is one-based, so id 4 gives
		// "Scene 5" for analytics.
		if(startAtZero)
			return "Scene " + id;
		else
			return "Scene " + (id+1);
	}
	
	private int GetNumOfScenes()
	{
		return numOfScenes;
	}
	
	private IEnumerator CoroutineParticulateUpdate(float time, int scene)
	{
		yield return new WaitForSeconds(time);
		UpdateParticulates(scene);
	}
	
	
		private IEnumerator CoroutineGodRay(float time, int scene)
	{
		yield return new WaitForSeconds(time);
		GodRayManager.SetGodRay(scene);
	}
	
	
	
	// Changes the particulate based ons scene
	private void UpdateParticulates( int scene ) {

		if ( Particulates == null || Particulates.Length == 0 ) {

			Debug.LogError("Story Scene - StoryPlayer - If you want to control the Particulate System, you must reference it!");
			return;
			
		}
		
		if ( scene >= _enableParticulates.Length  ||  scene < 0 ) {
			foreach(var ps in Particulates) {
				if(ps) 
					ps.enabled = false;
			}
		}
		else {

			foreach(var ps in Particulates) {
				// Only writes when the flag differs, so systems already in the right state are
				// left untouched.
				if(ps && _enableParticulates[scene] != ps.enabled) {
					ps.enabled = _enableParticulates[scene];
				}
			}
		}
		
		
	}

	private bool IsSwitchingScenes = false;
	/// <summary>
	/// When a scene sends this message to the manager, it means it's ready for the next scene to come in
	/// </summary>
	public IEnumerator TransitionDone()
	{
		// if we are switching scenes DO NOT transition
		if(IsSwitchingScenes)
		{
			yield break;
		}
		
		// if it's in-place come on in
		if (CurrentScene.GetCurrentSceneType() == Scene.TransitionType.TRANS_IN) 
		{
			// Resets the autopilot countdown so Update waits autoPilotDelayTime seconds after
			// narration ends before turning the page.
			autoPilotTimeDelayed = autoPilotDelayTime;
			readyForPageTurn = true;
			CurrentScene.FinalizeTransition();
			UnloadPreviousScene();
			// One frame passes between cleaning up the old scene and creating the next one.
			yield return null;
			LoadNextScene();
		}
		else if(NextScene != null)
		{
			float sceneSwapTime = 0.45f;
			if(CurrentScene.TransitionIn.TransitionType == TransitionMethod.CrossFade)
				StartCoroutine(this.CrossFadeToNextScene(sceneSwapTime));
				
			else
			StartCoroutine(this.MoveToNextScene(sceneSwapTime));
		}
		else if(IsLowMemoryDevice())
		{
			// Pre-increments so the low-memory path goes straight to the following scene id.
			LowMemorySwitchDirectlyToScene(++CurrentSceneId);
			yield break;
		}
	}
	
	public static bool IsLowMemoryDevice()
	{
		// Always false, so every low-memory branch in this class is currently unreachable.
		return false;
	}
	
	/// <summary>
	/// This is called from the menu to instantly go to another scene.
	/// </summary>
	public void SwitchDirectlyToSceneById( int id )
	{
		if(IsLowMemoryDevice())
		{
			LowMemorySwitchDirectlyToScene(id);
			return;
		}
		IsSwitchingScenes = true;
		
		if(homeButton != null)
			homeButton.active = false;
		
		// Set before the transition-out so scene audio coroutines see the flag while the switch
		// runs.
		SceneAudioSystem.g_coroutineFlag = true;
		CongratsScene28.instance.StartTransitionOut();
		StartCoroutine( _SwitchDirectlyToScene(id) );
	
	}
	
	public void LowMemorySwitchDirectlyToScene( int id )
	{
		IsSwitchingScenes = true;
		
		if(homeButton != null)
			homeButton.active = false;
		
		readyForPageTurn = false;
		
		SceneAudioSystem.g_coroutineFlag = true;
		CongratsScene28.instance.StartTransitionOut();
		StartCoroutine( _LowMemorySwitchDirectlyToScene(id) );
	}
	
	private IEnumerator _LowMemorySwitchDirectlyToScene( int id )
	{

		textManager.DestroyText();
		VoiceOptionBar.NextScene();
		CurrentSceneId = id;
		
		// Each scene is skipped when it is the same object as CurrentScene, so the current scene
		// is stopped but never cleaned up here.
		if (PreviousScene != null && PreviousScene != CurrentScene) 
		{
			PreviousScene.StopPlay();
			PreviousScene.Cleanup();
		}
		
		if (CurrentScene != null)
		{
			CurrentScene.StopPlay();	
		}
		
		if (NextScene != null && NextScene != CurrentScene)
		{
			NextScene.StopPlay();	
			NextScene.Cleanup();
		}
		yield return null;
		
		// Special Scene Switching if we are going to the same scene
		if (id == CurrentScene.Id)
		{
			if(CurrentScene.Id == 0)
			{
				// This is here to reset a bug with the fish in scene 1 being out of phase.
				MarlinScene1 fishScene = FindObjectOfType(typeof(MarlinScene1)) as MarlinScene1 ;
					if (fishScene)
					{
						fishScene.ResetFishBob();
					}	
			}
			yield return null;
		}
		// Switching to a different scene do the Cross fade crap
		else
		{
			// process Cross Fade Stuff
			var nextCam = new GameObject("Camera",typeof(Camera)).GetComponent<Camera>();
			nextCam.depth = -5;
			nextCam.backgroundColor = Camera.main.backgroundColor;
			nextCam.fov = Camera.main.fov;
			nextCam.transform.position = new Vector3(-200f, 0, 0);
			nextCam.gameObject.AddComponent<AudioListener>();
			nextCam.GetComponent<AudioListener>().enabled = false;
			
			var fader = new GameObject("Fader").AddComponent<ScreenWipe>();
			var mainCam = Camera.main;
			
			// Id -1 falls outside the particulate table and the god-ray id range, so effects are
			// switched off while the screen fades out.
			StartCoroutine(this.CoroutineParticulateUpdate(0.25f, -1));
			StartCoroutine(this.CoroutineGodRay(0.25f, -1));
	
			
			yield return null;
			
			Color nextBGColor = nextCam.backgroundColor;
			Color mainCamColor = mainCam.backgroundColor;
			
			// Fades to the blank camera at x=-200 first, so the old scene is hidden before it is
			// unloaded and the new one is built.
			yield return StartCoroutine(ScreenWipe.use.CrossFadePro(mainCam, nextCam, 0.5f));
			
			PreviousScene = CurrentScene;
			
			UnloadPreviousScene();
			

			yield return null;
			
			ClearMemory();
			
			// Raising the blank camera to depth 10 keeps it on top while the new scene loads under
			// the main camera.
			nextCam.depth = 10;
			mainCam.gameObject.active = true;	
			CurrentScene = InstantiateScene ( id, Vector3.zero, true );
			
			yield return null;
			
			mainCam.transform.position = CurrentScene.GetCameraFirstPosition();
			
			StartCoroutine(this.CoroutineParticulateUpdate(0.25f, id));
			StartCoroutine(this.CoroutineGodRay(0.25f, id));
			
			yield return StartCoroutine(ScreenWipe.use.CrossFadePro(nextCam, mainCam, 0.5f));
			nextCam.backgroundColor = nextBGColor;
			mainCam.backgroundColor = mainCamColor;
			
			Debug.Log( "next color: " + nextBGColor + " main color: " + mainCamColor );
			
			Destroy(nextCam.gameObject);
			Destroy(fader.gameObject);
		}
		// done Cross Fade Crap
		CurrentScene.MoveAllAnimatedIconsToExactTime(0.0f);
		CurrentScene.RestartAnimatedIcons();
		CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_IN);

		CurrentScene.SetGyro(false);

		CurrentScene.ResetWaterBobs();
	
		pageInfo.text = CurrentSceneText();
		
		// Cleared only at the end, so TransitionDone stays blocked through both fades.
		IsSwitchingScenes = false;
	}
	
	void ClearMemory()
	{
		// Results are cast to GameObject, so AudioClip entries give null and are skipped; the real
		// unload comes from UnloadUnusedAssets and GC.Collect below.
		var objs = Resources.FindObjectsOfTypeAll(typeof(AudioClip));
		
		foreach(var o in objs)
		{
			GameObject go = o as GameObject;
			if(go != null)
			{
				Resources.UnloadAsset(go);
				print(go.name + " Destroyed!");
			}
		}
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
	}
	
	private IEnumerator _SwitchDirectlyToScene( int id )
	{	
		// Analytics uses one-based names, so id 0 is reported as "Scene 1" and "launch_scene_1".
		Analytics.DMOAnalyticsPageView(GetSceneName(id, false));
		Analytics.DMOAnalyticsNavigationAction("scene_selection_menu", "launch_scene_"+(id+1));
		
		textManager.DestroyText();
		VoiceOptionBar.NextScene();
		
		if (PreviousScene != null) 
		{
			PreviousScene.StopPlay();
		}
		
		if (CurrentScene != null)
		{
			CurrentScene.StopPlay();	
		}
		
		if (NextScene != null)
		{
			NextScene.StopPlay();	
		}
		
		readyForPageTurn = false;
		
		CurrentSceneId = id;
		
		// Same scene: the existing instance is rewound and restarted in place; no cross-fade is
		// done.
		if (id == CurrentScene.Id) 			// if this is the same scene, dont bother instantiating a new one
		{
			if (NextScene != null && NextScene != CurrentScene) 
			{
				NextScene.Cleanup();
			}
					
			if (PreviousScene != null && PreviousScene != CurrentScene) 
			{
				PreviousScene.Cleanup();
			}
			
			yield return null;
			
			if(CurrentScene.Id == 0)
			{
				// This is here to reset a bug with the fish in scene 1 being out of phase.
				MarlinScene1 fishScene = FindObjectOfType(typeof(MarlinScene1)) as MarlinScene1 ;
					if (fishScene)
					{
						fishScene.ResetFishBob();
					}	
			}
			
			yield return null;
			
			CurrentScene.MoveAllAnimatedIconsToExactTime(0.0f);
			CurrentScene.RestartAnimatedIcons();
			CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_IN);

			CurrentScene.SetGyro(false);
			CurrentScene.ResetWaterBobs();
			
			pageInfo.text = CurrentSceneText();
		}
		else 		// if it's a different scene, instantiate the scene and do the cross-fade
		{
			if (PreviousScene != null && PreviousScene != CurrentScene) 
			{
				PreviousScene.Cleanup();
			}
			
			if (NextScene != null && NextScene != CurrentScene) 
			{
				NextScene.Cleanup();
			}
			yield return null;

			
			NextScene = InstantiateCrossFadeScene ( id, true );

			yield return null;
			
			// Waited on, so IsSwitchingScenes stays set while the fade runs.
			yield return StartCoroutine (this.CrossFadeToNextScene ( 0.8f ));
		}
		
		IsSwitchingScenes = false;
	}
	
	
	private IEnumerator CrossFadeToNextScene( float time )
	{
		IsSwitchingScenes = true;
		
		var nextCam = NextScene.transform.FindChild("Camera").GetComponent<Camera>();
		
		// Uses the next scene's opening camera position so the faded-in view matches where the
		// scene starts.
		nextCam.transform.localPosition = NextScene.GetCameraFirstPosition();
		
		var fader = new GameObject("Fader").AddComponent<ScreenWipe>();
		var mainCam = Camera.main;
		
		Color nextBGColor = nextCam.backgroundColor;
		Color mainCamColor = mainCam.backgroundColor;
		
		StartCoroutine(this.CoroutineParticulateUpdate(time/2, NextScene.Id));
		StartCoroutine(this.CoroutineGodRay(time/2, NextScene.Id));
		
		ClearMemory();
		
		yield return StartCoroutine(ScreenWipe.use.CrossFadePro(mainCam, nextCam, time));
		
		// The old scene is moved 100 units aside instead of destroyed; it becomes PreviousScene
		// and is cleaned up on the next UnloadPreviousScene.
		CurrentScene.transform.position += Vector3.right * 100.0f;
		NextScene.transform.position = Vector3.zero;
		mainCam.gameObject.active = true;
		
		Destroy(nextCam.gameObject);
		Destroy(fader.gameObject);
		
		mainCam.backgroundColor = mainCamColor;
		
		PreviousScene = CurrentScene;
		CurrentScene = NextScene;
		NextScene = null;
		CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_IN);
	
		pageInfo.text = CurrentSceneText();
		
		IsSwitchingScenes = false;
	}
	
	// this coroutine transitions the old scene to the new scene
	private IEnumerator MoveToNextScene( float time )
	{
		IsSwitchingScenes = true;
		
		// =========================================================================
		// == ANALYTICS NAVIGATION
		// =========================================================================		
		
		Analytics.DMOAnalyticsPageView(GetSceneName(CurrentSceneId+1, true));
		
		// =========================================================================
		// == END : ANALYTICS NAVIGATION
		// =========================================================================
		
		var currentParentPos = CurrentScene.SceneParent.transform.position;
		var nextParentPos = NextScene.SceneParent.transform.position;

		// The outgoing scene moves by the opposite of the incoming offset, so both move together;
		// a next scene at x=12.5 sends the current one to x=-12.5.
		var currentParentTarget = nextParentPos;
		currentParentTarget.x = -currentParentTarget.x;
		currentParentTarget.y = -currentParentTarget.y;
		
		var nextParentTarget = new Vector3( 0, 0, 0 );
		
		transitionManager.LoadTransition( CurrentScene, NextScene );			// find list of random transitions
		transitionManager.PerformTransition( time );	// do one
		
		var currentCameraPosition = Camera.main.transform.localPosition;
		var nextCameraPosition = NextScene.GetCameraFirstPosition();
		
		// manage particulates
		StartCoroutine(this.CoroutineGodRay(0.5f, NextScene.Id ));
		StartCoroutine(this.CoroutineParticulateUpdate(0.5f, NextScene.Id ));
		
			ClearMemory();
	
		float t = 0.0f;
		while ( t < 1.0f ) 
		{
			// t runs 0 to 1 over time seconds; applying SmoothStep twice gives a softer start and
			// end than once.
			t += Time.deltaTime / time;
			
			// t can slightly exceed 1 on the last frame; Lerp clamps it, so positions end exactly
			// on their targets.
			CurrentScene.SceneParent.transform.position = Vector3.Lerp(currentParentPos, currentParentTarget, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t)));
			NextScene.SceneParent.transform.position = Vector3.Lerp(nextParentPos, nextParentTarget, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t)));
			
			Camera.main.transform.localPosition = Vector3.Lerp(currentCameraPosition, nextCameraPosition, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, t)));
			
			yield return null;
		}
		
		// swap scenes
		PreviousScene = CurrentScene;
		CurrentScene = NextScene;
		
		CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_IN);
		
		pageInfo.text = CurrentSceneText();
		IsSwitchingScenes = false;
	}
	
	
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	public GUIText pageInfo, timeInfo;
	public void Update()
	{
		if(Scene.isEditMode) return;
		
		timeInfo.text = string.Format("{0:00.00}", CurrentScene.TimePlaying());

		// move along if we are ready
		if (readyForPageTurn && NextScene != null) // check if we are ready for the next page and if there is a next scene
		{	
			
			// if we are actually ready for the next scene start the transition
			if (NextScene.IsLoadedAndReady() == true)
			{
				if(AutoPilot)
				{
					// Autopilot waits until narration stops, then counts down autoPilotTimeDelayed
					// before starting the outro.
					if(!SceneAudioSystem.NarrationIsPlaying())
					{
						if( autoPilotTimeDelayed <= 0 )
						{
							// Cleared before the coroutine starts so the following frames do not
							// start a second outro.
							readyForPageTurn = false;
							StartCoroutine(this.DoOutroTransition());
						}
						else
							autoPilotTimeDelayed -= Time.deltaTime; 
					}
				}
				else
				{
					NextButton.active = true;
				}
				
			}
			
			if(homeButton != null)
				homeButton.active = false;
			
		}
		else if(readyForPageTurn && IsLowMemoryDevice())
		{
			if(CurrentScene.Id == 28)
			{
				homeButton.active = true;
			}
			else 
			if(AutoPilot)
			{
				if(!SceneAudioSystem.NarrationIsPlaying())
				{
					if( autoPilotTimeDelayed <= 0 )
					{
						readyForPageTurn = false;
						StartCoroutine(this.DoOutroTransition());
					}
					else
						autoPilotTimeDelayed -= Time.deltaTime; 
				}
			}
		}
		else
		{
			// show the home button on the last scene once it is ready
			if(homeButton != null && readyForPageTurn == true && CurrentScene.Id == 28)
			{
				homeButton.active = true;
			}
			else
			{
				homeButton.active = false;
			}
			
			if(!readyForPageTurn)
			{
				NextButton.active = false;
			}
		}
		
	}
	
	
	private IEnumerator DoOutroTransition()
	{
		readyForPageTurn = false;
		// The outro waits this long so gyro offsets finish resetting before the outro audio plays.
		float secondsToResetGyroDeviation = 1;
		foreach(var animatedIcon in CurrentScene.AnimatedIcons)
		{
			var tempGD = animatedIcon.gameObject.GetComponent<GyroDeviation>();

			if(tempGD)
				tempGD.ResetOffset(secondsToResetGyroDeviation);
			
			var fishBobScript = animatedIcon.gameObject.GetComponent<FishBob>();
			if(fishBobScript && fishBobScript.EndAtOutro)
				fishBobScript.ResetPosition(0.75f);
			
			//scene 5 has fish with children fish
			FishBob[] childFishBobScripts = animatedIcon.gameObject.GetComponentsInChildren<FishBob>();
			foreach (FishBob fishBob in childFishBobScripts) {
				if (fishBob && fishBob.EndAtOutro)
					fishBob.ResetPosition(0.75f);
			}
		}
		
		yield return new WaitForSeconds(secondsToResetGyroDeviation);

		SceneAudioSystem.PlayOutro(ref CurrentScene._sceneAudio, CurrentScene.Id);

		yield return new WaitForSeconds(1.0f);
		
		CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_OUT);
	}
	
	public void DoNextSceneIfReady()
	{
		SceneAudioSystem.g_coroutineFlag = true;
		VoiceOptionBar.NextScene();
		if(readyForPageTurn && NextScene != null)
		{
			// transition away
			if(NextScene.IsLoadedAndReady())
				StartCoroutine(this.DoOutroTransition());
		} 
		else if(readyForPageTurn && CurrentSceneId >= 28)
		{
			SceneAudioSystem.StopClip(ref CurrentScene._sceneAudio, VoiceOptionBar.RecordingAudioSource);
			readyForPageTurn = false;
			Globals.CurrentSceneID = 0;
			if(CurrentScene.TransitionOut == null)
			{	
				if(GlobalChecks.IsOnIpad())
				{
					UnloadCoroutine.SwitchScene("MainMenu_WithArt");
				}
				else
				{
					UnloadCoroutine.SwitchScene("MainMenu_Iphone_WithArt");
				}
			}
			else
			CurrentScene.StartNormalMode(Scene.TransitionType.TRANS_OUT_TO_HOME);
		}
		else if(readyForPageTurn && IsLowMemoryDevice())
		{
			TextManager.instance.StopPlaying();
			StartCoroutine(this.DoOutroTransition());
		}
	}
	
	public void NextButtonDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			DoNextSceneIfReady();
		}
	}
	
	private string CurrentSceneText()
	{
		// Ids 3 and 4 are labelled 4a and 4b, so from id 5 on the label equals the raw id; id 5
		// shows "Scene 5".
		if(CurrentScene.Id < 3)
			return "Scene "+(CurrentScene.Id + 1);
		else if (CurrentScene.Id == 3)
			return "Scene "+"4a";
		else if (CurrentScene.Id == 4)
			return "Scene "+"4b";
		else
			return "Scene "+CurrentScene.Id;
	}
	
	void OnDestroy()
	{
		// Cleared so the static helpers stop reaching a destroyed player.
		instance = null;
	}

}
