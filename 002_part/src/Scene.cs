/*
 * Runs one numbered story scene in Unity. Start finds the scene's parent object, and LoadFromXML
 * reads the scene's in and out Transitions from a Resources text asset. The scene then moves
 * through SceneState values, and Update advances every AnimatedIcon until the current transition's
 * Length is exceeded. EndPlay then picks the next state and either hands control back to the story
 * player or returns to the main menu. In edit mode the same class also loads all of the scene's
 * prefabs, fills a scroll list, tracks a focused icon for keyframe editing, and writes the
 * transitions back to XML with SaveXML.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;


public class Scene : MonoBehaviour
{

	public static string AudioPath;
	
	/// <summary>
	/// Folder under Application.dataPath that SaveXML writes into. Loading goes through Resources
	/// instead.
	/// </summary>
	private string scenePath;
		
	/// <summary>
	/// Static, so one value is shared by every Scene instance. It decides between editor behaviour
	/// and player behaviour in LoadAndSetupScene, Play and EndPlay.
	/// </summary>
	public static bool isEditMode;
	
	/// <summary>
	/// Prefix for Resources paths. Appending Id and a name gives, for Id 3 and "Tree",
	/// "Prefabs/Scenes/Scene_3/Tree".
	/// </summary>
	private string scenePrefabPath;
	
	private Transition _currentTransition;

	public readonly bool AddToDebug = true;
	
	public Transition CurrentTransition
	{
		get	{ return _currentTransition; }
		// Storing a transition pushes it to every icon and redraws the focused icon's keyframes
		// for it. A null value is stored but not passed on to the icons.
		set	
		{
			_currentTransition = value;
			if (_currentTransition == null)
				return;
			foreach (AnimatedIcon icon in AnimatedIcons)
				icon.CurrentTransition = value;
			if(FocusedAnimatedIcon != null)
				SetFocusedAnimatedIcon(FocusedAnimatedIcon);
		}
	}
	
	public Transition TransitionIn
	{
		get;
		set;
	}

	public Transition TransitionOut
	{
		get;
		set;
	}
	
	public int Id
	{
		get;
		set;
	}

	public List<AnimatedIcon> AnimatedIcons
	{
		get;
		private set;
	}


	public AnimatedCamera sceneCamera;
		
	public GodRaySceneManager GodRayManager;

    public ReadToMyselfScript VoiceOptionBar;
    
    // Hide whether we're in transition in or out from outside class
    public SceneState CurrentSceneState
    {
        get;
        private set;
    }
    
    /// <summary>
    /// When set, the scene does not wait for its XML and transitions to finish loading.
    /// </summary>
    public bool IgnoreLoadDelay
    {
        get;
        set;
    }
    
    public GameObject Background
    {
        get
        {
            return null;
        }
    }

	#region Edit Mode Objects
		
	private SpriteText focusedAnimatedIconText;
		
		/// <summary>
		/// Seconds since the last Play call. Update compares it against CurrentTransition.Length.
		/// </summary>
		private float timeSpentPlaying;
		
		private UIScrollList scrollList;
		
		private SpriteText zIndexText;
		
		/// <summary>
		/// World units added to or removed from the focused icon's z by MoveZForward and
		/// MoveZBackward.
		/// </summary>
		private float zIndexChangeAmmount = 1.0f;

        public GameObject SceneParent;
		
		public GameObject ListItemPrefab
		{
			get;
			set;
		}
		
		public AnimatedIcon FocusedAnimatedIcon
		{
			get;
			private set;
		}
		
		public KeyFrameManager KeyFrameManager
		{
			get;
			set;
		}
	#endregion Edit Mode Objects
		
	#region Audio
    private AudioClip audioClip;

		/// <summary>
		/// Passed by ref to SceneAudioSystem, which loads, plays and stops the clips held in it.
		/// </summary>
		public SceneAudio _sceneAudio;

		public void StopSceneAudio()
		{
			SceneAudioSystem.StopClip(ref _sceneAudio, VoiceOptionBar.RecordingAudioSource);
		}
	#endregion

	
	public enum TransitionType
	{
		TRANS_IN,
		TRANS_OUT,
		TRANS_OUT_TO_HOME
	}
	
	public enum SceneState
	{
		NONE,
		LOADED,
		TRANS_IN,
		IDLE,
		TRANS_OUT,
        TRANS_OUT_TO_HOME,
		PLAY_FROM_EDITOR,
		DONE
	}

	/// <summary>
	/// Creates the icon list here, before Start, so AddAnimatedIcon works as soon as the component
	/// exists. Id must be assigned before Start runs.
	/// </summary>
	private void Awake() {
		scenePath = Application.dataPath + "/Resources/SceneXML";
		scenePrefabPath = "Prefabs/Scenes/Scene_";
		AnimatedIcons = new List<AnimatedIcon>();
		CurrentSceneState = SceneState.NONE;
	}
	
	
	void Start ()
	{
		CurrentSceneState = SceneState.NONE;
		
		// This is not a property, IT IS IRREVERSIBLE!!!
		SceneParent = GameObject.Find("Scene " + Id);

		// Mirrors the parent through the origin in x and y, so (3, -2, 5) becomes (-3, 2, 5).
		// Running this a second time would flip it back, which is why it must happen only once.
		Vector3 vec = SceneParent.transform.position;
		vec.x = -vec.x;
		vec.y = -vec.y;

		SceneParent.transform.position = vec;


        StartCoroutine(LoadAndSetupScene());
    }
    
    IEnumerator LoadAndSetupScene()
    {
        // LoadFromXML has no yield on the IgnoreLoadDelay path, so it finishes inside this call
        // anyway. Each Transition's own loading may still be running at that point.
        if (IgnoreLoadDelay)
            StartCoroutine(LoadFromXML());
        else
		    yield return StartCoroutine(LoadFromXML());

		// With no in-transition found, none of the setup below runs and the state stays NONE, so
		// IsLoadedAndReady never returns true.
		if (TransitionIn != null) {
			_sceneAudio = SceneAudioSystem.LoadClip(Id);
			CurrentTransition = TransitionIn;
			UpdateAnimatedIconCurrentTransition();
			if (isEditMode)
				StartEditMode();
			if(AddToDebug)
				DebugSystem.AddScene(this);
			CurrentSceneState = SceneState.LOADED;
		}
    }

	public void StopPlay ()
	{
		// Keeps audio from being stopped a second time once the scene is already DONE.
		if (CurrentSceneState != SceneState.DONE)
		{
			StopSceneAudio();
		}
		CurrentSceneState = SceneState.DONE;
	}

	// Playing using next and back buttons
	public bool IsLoadedAndReady()
	{
		return CurrentSceneState == SceneState.LOADED;
	}
	
	void Update()
	{
		// If we didn't call start play, return no need to perform any
		if((CurrentSceneState != SceneState.IDLE) && (CurrentSceneState != SceneState.DONE)) {
            if (CurrentSceneState == SceneState.NONE ||
			    CurrentSceneState == SceneState.LOADED)
				return;
			
			if(CurrentTransition == null)
				return;
			// The check comes before the time is advanced. With Length 2 and 0.5 s frames, icons
			// update at 0, 0.5, 1, 1.5 and 2.0, and EndPlay fires on the frame where the time
			// reaches 2.5.
			if(timeSpentPlaying > CurrentTransition.Length)
			{
				EndPlay();
				return;
			}
			
			foreach(AnimatedIcon icon in AnimatedIcons)
			{
				icon.UpdatePosition(Time.deltaTime);
			}
			timeSpentPlaying = timeSpentPlaying + Time.deltaTime;
			
			if(KeyFrameManager != null)
				KeyFrameManager.UpdateTimeText(timeSpentPlaying);
		}
	}
		
	/// <summary>
	/// Chooses the in or out transition and its state, starts the matching text effect, then calls
	/// Play. Both TRANS_OUT and TRANS_OUT_TO_HOME use TransitionOut and differ only in the state
	/// recorded for EndPlay.
	/// </summary>
	public void StartNormalMode(TransitionType trans)
	{
		if(trans == TransitionType.TRANS_IN) {
			GodRayManager.SetGodRay(Id);
			CurrentTransition = TransitionIn;
			CurrentSceneState = SceneState.TRANS_IN;

			StoryPlayer.textManager.GatherIn(Id);
		}
		else {
			
			SetGyro(false);
			CurrentTransition = TransitionOut;
			if (trans == TransitionType.TRANS_OUT_TO_HOME)
			{
				CurrentSceneState = SceneState.TRANS_OUT_TO_HOME;
			}
			else
			{
				CurrentSceneState = SceneState.TRANS_OUT;
			}

			StoryPlayer.textManager.FlockOut();
		}
		Play();
	}

	public void ResetWaterBobs(){
		foreach(AnimatedIcon ani in AnimatedIcons){
			FishBob bob = ani.GetComponent<FishBob>();
			// Bobs with AutoStart set are left running.
			if(bob != null && !bob.AutoStart){
				bob.EndBob();
			}	
		}
	}

	public void SetGyro(bool enable){
		foreach(AnimatedIcon ani in AnimatedIcons){
			GyroDeviation gyro = ani.GetComponent<GyroDeviation>();
			if(gyro){
				gyro.enabled = enable;
			}
		}
	}

	/// <summary>
	/// Any transition other than TransitionIn reports TRANS_OUT. TRANS_OUT_TO_HOME is never
	/// returned.
	/// </summary>
	public TransitionType GetCurrentSceneType() {
		if(CurrentTransition == TransitionIn)
			return TransitionType.TRANS_IN;
		else
			return TransitionType.TRANS_OUT;
	}
	
	/// <summary>
	/// Called only when isEditMode is set, after CurrentTransition has been assigned, because
	/// LoadAllNewAnimatedIcons indexes KeyFrames with it. The final EndPlay call takes the
	/// edit-mode branch: it snaps icons to the keyframe manager's time and re-enables the GUI
	/// camera.
	/// </summary>
	void StartEditMode()
	{
		KeyFrameManager = GameObject.Find("KeyFrameManager").GetComponent<KeyFrameManager>();
		
		zIndexText = GameObject.Find("ZIndexText").GetComponent<SpriteText>();
			
		scrollList = GameObject.FindGameObjectWithTag("ScrollList").GetComponent<UIScrollList>();
		
		LoadAllNewAnimatedIcons();
		
		if(AnimatedIcons.Count == 0)
			return;
		
		UpdateAnimatedIconCurrentTransition();
		
		SetFocusedAnimatedIcon(AnimatedIcons[0]);
		
		LoadAnimatedScrollList();
		
		EndPlay();
		
		// Update
		GameObject.Find("StoryEditor").GetComponent<StoryEditor>().UpdateSceneLengthText();
	}
	
	/// <summary>
	/// Returns the first icon whose PrefabName matches. Otherwise it instantiates the scene prefab
	/// of that name.
	/// </summary>
	public AnimatedIcon GetAnimatedIcon(string name)
	{
		foreach(AnimatedIcon icon in AnimatedIcons)
		{
			if(icon.PrefabName == name)
				return icon;
		}
		
		return InstantiateAnimatedIcon(name);
	}
	
	// Gets the after effects animated icon
	public AnimatedIcon GetAEAnimatedIcon(string name)
	{
		foreach(AnimatedIcon icon in AnimatedIcons)
		{
			if(icon.PrefabName == name)
				return icon;
		}
		
		GameObject gameObj;
		// Every after effects icon comes from the same generic sprite prefab. Only the name tells
		// them apart.
		gameObj = Resources.Load("AfterEffects/GenericSprite") as GameObject;
		GameObject newGameObj = GameObject.Instantiate(gameObj) as GameObject;
		AnimatedIcon aniIcon = newGameObj.GetComponent<AnimatedIcon>();
		if(aniIcon == null)
		{
			aniIcon = newGameObj.AddComponent<AnimatedIcon>();
		}
		
		// PrefabName is set too, so a later call with the same name finds this sprite.
		aniIcon.name = name;
		aniIcon.PrefabName = name;
		
		AddAnimatedIcon(aniIcon);
		
		return aniIcon;
	}
	
	/// <summary>
	/// Instantiates the animated icon.
	/// </summary>
	/// <returns>The animated icon.</returns>
	/// <param name="name">Name.</param>
	AnimatedIcon InstantiateAnimatedIcon(string name)
	{
		// Low memory devices need to use a different prefab path for low res assets.
		GameObject prefab = null;
		// For Id 3 and "Tree", this is "Prefabs/Scenes/Scene_3/Tree", and the low-res path is
		// "Prefabs/Scenes/Scene_3_LowRes/Tree". The full-res path is used when low-res loading
		// yields nothing.
		string prefabPath = scenePrefabPath + Id + "/" + name;
		
		if(StoryPlayer.IsLowMemoryDevice())
		{
			string lowMemoryPrefabPath = scenePrefabPath + Id + "_LowRes/" + name;
			prefab = Resources.Load(lowMemoryPrefabPath) as GameObject;
		}
		
		if(prefab == null)
		{
			prefab = Resources.Load(prefabPath) as GameObject;
		}
	
		// The animation XML is always looked up in the full-res folder, even when the prefab came
		// from the low-res one.
		string animationPath = scenePrefabPath + Id + "/" + name + "Animation";
		return InstantiateAnimatedIcon(prefab, animationPath);
		
	}

	AnimatedIcon InstantiateAnimatedIcon(GameObject prefab, string animationPath){
		GameObject newGameObj = GameObject.Instantiate(prefab) as GameObject;

		// New icons start at a fixed spot with zero scale, so they stay invisible until their
		// keyframes move them.
		newGameObj.transform.position = new Vector3(-1, -3, -2);
		newGameObj.transform.localScale =  Vector3.zero;

		AnimatedIcon aniIcon = newGameObj.GetComponent<AnimatedIcon>();
		if(aniIcon == null)
		{
			aniIcon = newGameObj.AddComponent<AnimatedIcon>();
		}

		// A state animation manager is added only when a "<name>Animation" resource exists.
		// LoadXML is given the path under Assets/Resources.
		if(Resources.Load(animationPath) != null) {
			StateAnimationManager stateMgr = newGameObj.GetComponent<StateAnimationManager>();
			if(stateMgr == null)
			{
				stateMgr = newGameObj.AddComponent<StateAnimationManager>();
			}
			stateMgr.LoadXML("Assets/Resources/" + animationPath);
		}

		// Storing the prefab's name lets GetAnimatedIcon and LoadAllNewAnimatedIcons match this
		// icon later instead of creating a duplicate.
		aniIcon.PrefabName = prefab.name;    		

		AddAnimatedIcon(aniIcon);

		return aniIcon;
	}
	
	/// <summary>
	/// Clones the prefab as a glow outline parented to the icon, scaled by 1.02 so it shows around
	/// the edges. It is pushed back 50 units in local z for animated taps and 10 otherwise, with
	/// every blink material's _Blink set to 1. The outline starts hidden.
	/// </summary>
	void SetupGlowOutline(GameObject icon, GameObject prefab)
	{
		TapInteraction tInteraction = GetTapInteractionObject(icon);

		if(tInteraction == null)
			return;

		GameObject glowObj = GameObject.Instantiate(prefab) as GameObject;
		TapInteraction glowObjTapInteraction = GetTapInteractionObject(glowObj);
		glowObj.transform.parent = icon.transform;
		glowObj.transform.localScale = new Vector3(1.02f, 1.02f, 1.02f);
		
		if(tInteraction.Animated)
			glowObj.transform.localPosition = new Vector3(0.0f, 0.0f, 50.0f);
		else
			glowObj.transform.localPosition = new Vector3(0.0f, 0.0f, 10.0f);
		
		for(int i = 0; i < glowObjTapInteraction.BlinkRenderers.Length; i++)
		{
			glowObjTapInteraction.BlinkRenderers[i].material = glowObjTapInteraction.GetBlinkMaterial(i);
			glowObjTapInteraction.BlinkRenderers[i].material.SetFloat("_Blink", 1);
		}
		
		tInteraction.Outline = glowObj;
		
		tInteraction.RecursivelyToggleRenderer(tInteraction.Outline, false);
	}

	/// <summary>
	/// Gets the tap interaction component of an object.
	/// </summary>
	/// <returns>The tap interaction object.</returns>
	/// <param name="go">Go.</param>
	TapInteraction GetTapInteractionObject(GameObject go)
	{
		// Searches depth first: the object itself, then each child's subtree in order. It returns
		// the first TapInteraction found, or null.
		TapInteraction tInteraction = go.GetComponent<TapInteraction>();

		// If the tInteraction is null locate it through recursion.
		if(tInteraction == null) {
			foreach(Transform child in go.transform)
			{
				tInteraction = GetTapInteractionObject(child.gameObject);
				if(tInteraction != null) return tInteraction;
			}
		}

		return tInteraction;
	}

	/// <summary>
	/// Null icons are ignored. Any other icon is appended even if an icon with the same PrefabName
	/// is already present.
	/// </summary>
	public void AddAnimatedIcon(AnimatedIcon newIcon) {
		if (newIcon == null)
			return;

		AnimatedIcons.Add(newIcon);

		var parentTransform = newIcon.gameObject.transform;
		
		// Added to check for scene camera ... This now works
		if(newIcon.XMLName != "AnimatedCamera")
		{
			 // Set parent transform to SceneParent by SceneXXX Prefab
			parentTransform.parent = SceneParent.transform;
		}
		else
		{
			// Downcast for convenience
			sceneCamera = (AnimatedCamera)newIcon;
		}
	}
	
	/// <summary>
	/// Unregisters from debugging and removes the god ray. It then destroys each non-camera
	/// AnimatedIcon component with its tap audio source, unloads the scene's audio clips, and
	/// destroys SceneParent, which takes the reparented icon objects with it.
	/// </summary>
	public void Cleanup()
	{
		if(AddToDebug)
			DebugSystem.RemoveScene(this);

		// On last iphone we're running out of memory.
		// must clean up more aggressively.

		if(GodRayManager)
		{
			GodRayManager.RemoveGodRay(Id);
		}

	   foreach(AnimatedIcon icon in AnimatedIcons)
		{
			// Camera icons are skipped so the camera object keeps its AnimatedCamera.
			if(icon is AnimatedCamera)
			{
				continue;
			}
			 TapInteraction t = icon.GetComponentInChildren<TapInteraction>();
			 if (t != null)
             {
				 DestroyImmediate(t.GetComponent<AudioSource>());
			   	
			 }
			
			Destroy (icon);
		}

		AnimatedIcons.Clear();


		
		if(_sceneAudio.NarrationSceneAudio)
		{
			Resources.UnloadAsset(_sceneAudio.NarrationSceneAudio);
		}
		if(_sceneAudio.NoNarrationSceneAudio)
		{
			Resources.UnloadAsset(_sceneAudio.NoNarrationSceneAudio);
		}
		if(_sceneAudio.OutroAudio)
		{
			Resources.UnloadAsset(_sceneAudio.OutroAudio);
		}
		if(_sceneAudio.LoopAudio)
		{
			Resources.UnloadAsset(_sceneAudio.LoopAudio);
		}
		_sceneAudio.NarrationSceneAudio = null;
		_sceneAudio.NoNarrationSceneAudio = null;
		_sceneAudio.PersonalRecording = null;
		
		Destroy(SceneParent);

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	/// <summary>
	/// Waits for the asynchronous unload to finish before collecting and destroying the scene
	/// parent.
	/// </summary>
	IEnumerator GarbageCollect()
	{
		AsyncOperation op = Resources.UnloadUnusedAssets();

		// Wait until all assets are unloaded

		while(!op.isDone)
			yield return 0;

		// Perform GC to clean up container
		System.GC.Collect();

		Destroy(SceneParent);
		SceneParent = null;
	}
	
	IEnumerator LoadFromXML() {

		string ReadFile = scenePath + "/Scene_" + Id + ".xml.txt";

			// our xml file to load
		TextAsset textAsset = (TextAsset)Resources.Load("SceneXML/" + "Scene_" + Id + ".xml",typeof(TextAsset));
		string xmlString = textAsset.ToString();
		Debug.Log(xmlString.ToString());
		// convert the string to a stream
		StringReader stringReader = new StringReader(xmlString);

		// read the stream with an xmlreader object
		using(XmlReader reader = new XmlTextReader(stringReader)) {

			// parse the file and display each of the nodes.
			while(reader.Read()) {
				switch(reader.NodeType) {
				case XmlNodeType.Element:
					if(reader.Name == "Transitions") {
						// Reaching the Transitions element replaces the icon list. Icons added
						// before this point are no longer in AnimatedIcons.
						AnimatedIcons = new List<AnimatedIcon>();
						
						// Reads nodes until the closing Transitions tag. Each Transition element
						// is handed to Transition.LoadFromXML, which reads from the same reader.
						while (reader.Read ()) {
							
							if(reader.NodeType == XmlNodeType.EndElement && reader.Name == "Transitions")
								break;
							
							if (reader.Name == "Transition") {
								Transition transition = new Transition();
								transition.Scene = this;
                                // Wait inside of LoadFromXML if set to do so
                                if (IgnoreLoadDelay)
                                    StartCoroutine(transition.LoadFromXML(reader, IgnoreLoadDelay));
                                else
								    yield return StartCoroutine(transition.LoadFromXML(reader, IgnoreLoadDelay));
								// A phase of In fills TransitionIn and any other phase fills
								// TransitionOut. A later transition of the same phase replaces an
								// earlier one.
								if(transition.Phase == Phase.In)
									TransitionIn = transition;
								else
								{
									TransitionOut = transition;
								}
							}
						}
					}
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// Instantiates every prefab in the scene folder that has no icon yet and gives it a first
	/// keyframe at time 0 with scale 0.01. It then makes sure the scene has an animated camera.
	/// </summary>
	void LoadAllNewAnimatedIcons()
	{
		Object[] icons = Resources.LoadAll(scenePrefabPath + Id, typeof(GameObject));
		foreach(Object icon in icons)
		{
			GameObject iconGameObj = icon as GameObject;
		
			bool animatedIconFound = false;
			
			foreach(AnimatedIcon existingIcon in AnimatedIcons)
			{
				if(existingIcon.PrefabName == iconGameObj.name)
				{
					animatedIconFound = true;
					break;
				}
			}
			
			if(!animatedIconFound)
			{
				AnimatedIcon aniIcon = InstantiateAnimatedIcon(iconGameObj.name);
				aniIcon.CurrentTransition = CurrentTransition;
				
				// The prefab named BG is centred at the origin and tagged as the background.
				// LoadAnimatedScrollList later leaves it out of the list.
				if(iconGameObj.name == "BG")
				{
					aniIcon.transform.position = Vector3.zero;
					aniIcon.transform.tag = "Background";
				}
				
				aniIcon.KeyFrames[CurrentTransition].Add(
					new KeyFrame() { 
					KeyTime = 0.0f,
					Position = aniIcon.transform.position,
					Rotation = Quaternion.identity,
					Scale = new Vector3(0.01f, 0.01f, 0.01f) });
			}
		}
		
		bool foundCamera = false;
		
		// The first AnimatedCamera found becomes sceneCamera and the method returns.
		foreach (AnimatedIcon ani in AnimatedIcons)
		{
			if (ani is AnimatedCamera)
			{
				sceneCamera = (AnimatedCamera)ani;
				foundCamera = true;
				return;
			}
		}
		
		if (!foundCamera)
		{
			// With no camera icon, the main camera gets an AnimatedCamera whose first keyframe
			// holds its current position at full scale.
			AnimatedCamera cam = GameObject.FindGameObjectWithTag("MainCamera").AddComponent<AnimatedCamera>();
			cam.CurrentTransition = CurrentTransition;
			
			cam.KeyFrames[CurrentTransition].Add(
				new KeyFrame() { 
				KeyTime = 0.0f,
				Position = cam.transform.position,
				Rotation = Quaternion.identity,
				Scale = Vector3.one });
	
			AddAnimatedIcon(cam);
			
			sceneCamera = cam;
		}
	}
	
	/// <summary>
	/// Side effect: switches the scene camera to TransitionIn before reading its keyframe at time
	/// 0. Needs sceneCamera to be set.
	/// </summary>
	public Vector3 GetCameraFirstPosition()
	{
		sceneCamera.CurrentTransition = TransitionIn;
		return sceneCamera.GetKeyFrameAtTime(0).Position;
	}
			
	
	
	// Ignore if it is background item, manually added
	void LoadAnimatedScrollList()
	{
		foreach(AnimatedIcon icon in AnimatedIcons)
		{
			if(icon.PrefabName == "BG")
				continue;
			// Each list item keeps its icon in Data, which AnimatedIconClickDelegate reads back
			// when the item is tapped.
			IUIListObject newListItem = scrollList.CreateItem(ListItemPrefab);
			newListItem.AddInputDelegate(AnimatedIconClickDelegate);
			newListItem.Data = icon;
			newListItem.Text = icon.PrefabName;
			SpriteText newItemText = newListItem.transform.GetChild(0).GetComponent<SpriteText>();
			newItemText.SetCharacterSize(30.0f);
			newItemText.SetColor(Color.red);
		}

		// Afrer loading list & adding inputdelegates, set the first animated icon
		// to focused.
		if(scrollList.Count > 0) {
            // Simulates a tap on the first item so it becomes focused and its text turns green.
            POINTER_INFO p = new POINTER_INFO();
            p.evt = POINTER_INFO.INPUT_EVENT.TAP;
            p.targetObj = scrollList.GetItem(0);
            AnimatedIconClickDelegate(ref p);
		}
		
		scrollList.RepositionItems();
	}

	public void SaveXML()
	{
			// Save CurrentTransition, during foreach enumeration CurrentTransition will change
		Transition curTrans = CurrentTransition;
			// Indent the document because I want it to look nice
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Indent = true;
		
		string filePath = scenePath + "/Scene_" + Id + ".xml.txt";
		
		// Writes one Transitions element holding the in transition, then the out transition.
		// Either one is left out when it is null.
		using(XmlWriter writer = XmlWriter.Create(filePath, settings)) { 
			// Begin writing to file
			writer.WriteStartDocument();
			writer.WriteStartElement("Transitions");
			if(TransitionIn != null)
				TransitionIn.SaveXML(writer);
			if(TransitionOut != null)
				TransitionOut.SaveXML(writer);
			writer.WriteFullEndElement();
			writer.WriteEndDocument();
		}
		
		CurrentTransition = curTrans;
	}
	
	
	public void Play ()
	{
		timeSpentPlaying = 0.0f;
		// Only the in transition resets icons to their start, finishes the voice bar and starts
		// narration. Narration uses the personal recording when the setting's int equals 1.
		if(CurrentTransition == TransitionIn)
		{
			RestartAnimatedIcons();
			if(VoiceOptionBar != null)
				VoiceOptionBar.FinishTransition();

			if(!isEditMode)
				SceneAudioSystem.PlayClip(ref _sceneAudio, Id, VoiceOptionBar.RecordingAudioSource, PlayerPrefs.GetInt(Globals.SettingsUseMyRecString) == 1);
		}
		
		foreach(AnimatedIcon icon in AnimatedIcons)
		{
			icon.IsPlaying = true;
			icon.IsEditing = false;
			icon.SetCurrentTime(0.0f);
		}
		
		// The GUI camera is hidden while playing in the editor. EndPlay's edit-mode branch turns
		// it back on.
		if(isEditMode)
			GameObject.Find("GUICamera").GetComponent<Camera>().enabled = false;
	}
	
	public void PlayRecording(bool instant)
	{
		SceneAudioSystem.PlayRecording(ref _sceneAudio, VoiceOptionBar.RecordingAudioSource, Id, true);
	}

	// Added to play scene during edit mode.
	public void PlayFromEditor ()
	{
		CurrentSceneState = SceneState.PLAY_FROM_EDITOR;
		// Sets the state first so Update animates and EndPlay takes the PLAY_FROM_EDITOR branch.
		RestartAnimatedIcons();
		Play ();
	}
	
	public void RestartAnimatedIcons()
	{
		foreach(AnimatedIcon icon in AnimatedIcons)
 		{
			icon.MoveToExactTime(0.0f);
 			icon.BroadcastMessage ("StartOver", SendMessageOptions.DontRequireReceiver);
 		}
	}
	
	void UpdateAnimatedIconCurrentTransition()
	{
		foreach(AnimatedIcon icon in AnimatedIcons)
		{
			// The camera keeps its own transition and position.
			if(icon is AnimatedCamera)
			{
				// Don't do anything with the camera.
			}
			else {
	            // Sets to the beginning key frame positions
                icon.CurrentTransition = CurrentTransition;
				icon.MoveToExactTime(0.0f);
				icon.IsLoaded = true;

                StateAnimationManager stateMgr = icon.GetComponent<StateAnimationManager>();
                // Of grouped state animations, only the first in its group is shown here.
                if (stateMgr != null && stateMgr.IsInGroup && stateMgr.IsFirstAnimation)
                {
                    stateMgr.ShowMe();
                }

			}
		}
	}
	
	/// <summary>
	/// Called by Update once the transition's time runs out. The in transition moves to IDLE, the
	/// out transition removes bubbles, god ray and audio, and an editor run restores default
	/// states. The first branch leaves TRANS_OUT_TO_HOME as it is, so the check further down still
	/// sees it.
	/// </summary>
	public void EndPlay()
	{
		if(CurrentSceneState == SceneState.TRANS_IN)
		{
				// Idle phase if entering from TRANSITION IN
			CurrentSceneState = SceneState.IDLE;
		}
		else if(CurrentSceneState == SceneState.TRANS_OUT)
		{
			DisableBubbles();
			GodRayManager.RemoveGodRay(Id);

			SceneAudioSystem.StopClip(ref _sceneAudio, VoiceOptionBar.RecordingAudioSource);
			CurrentSceneState = SceneState.DONE;
		}
		else if(CurrentSceneState == SceneState.PLAY_FROM_EDITOR)
		{
			foreach(AnimatedIcon icon in AnimatedIcons)
			{
				icon.BroadcastMessage("Appear", SendMessageOptions.DontRequireReceiver);
				icon.BroadcastMessage("GoToDefaultState", SendMessageOptions.DontRequireReceiver);
			}
			
			if(GodRayManager != null)
				GodRayManager.RemoveGodRay(Id);
			
			CurrentSceneState = SceneState.DONE;
		}
		
		
		// Only gets called in edit mode.
		if(isEditMode)
		{
			// In the editor, every icon goes back to the time of the keyframe being edited and
			// stops playing.
			float time = KeyFrameManager.GetCurrentKeyFrameTime();
			KeyFrameManager.SetActiveKeyFrameTime(time);
			foreach(AnimatedIcon icon in AnimatedIcons)
			{
				icon.IsPlaying = false; // For when we are in play from editor
				icon.MoveToExactTime(time);
			}
			
			if(FocusedAnimatedIcon != null)
				FocusedAnimatedIcon.IsEditing = true;
			
			GameObject.Find("GUICamera").GetComponent<Camera>().enabled = true;
		}
		else {
			// In the player, colliders are turned back on, which SetFocusedAnimatedIcon can have
			// turned off.
			foreach (AnimatedIcon icon in AnimatedIcons)
				if (icon.GetComponent<Collider>() != null)
					icon.GetComponent<Collider>().enabled = true;

			if(CurrentSceneState == SceneState.TRANS_OUT_TO_HOME)
			{
				// Returning home loads the iPad or iPhone main menu. Every other end reports
				// TransitionDone to the story player.
				if(GlobalChecks.IsOnIpad())
					UnloadCoroutine.SwitchScene("MainMenu_WithArt");
				else
					UnloadCoroutine.SwitchScene("MainMenu_Iphone_WithArt");

			}
			else
			{
				// Send to the story player's scene manager to initiate reload.
				GameObject.Find ("StoryPlayer").BroadcastMessage ("TransitionDone");
			}
		}
	}
	
	public void MoveAllAnimatedIconsToExactTime(float time)
	{
		foreach(AnimatedIcon icon in AnimatedIcons)
		{
			icon.MoveToExactTime(time);
		}
	}
		// Renamed from SetFocusedObject, you get the idea.
	public void SetFocusedAnimatedIcon(AnimatedIcon animatedIcon)
	{
		// The previous focus stops editing and loses its collider, so only the focused icon has an
		// enabled collider.
		if(FocusedAnimatedIcon != null)
		{
			FocusedAnimatedIcon.IsEditing = false;
			
			if(FocusedAnimatedIcon.GetComponent<Collider>() != null)
				FocusedAnimatedIcon.GetComponent<Collider>().enabled = false;
		}
		
		FocusedAnimatedIcon = animatedIcon;
		
		// Needs KeyFrameManager, which StartEditMode sets. Outside edit mode this call has nothing
		// to draw into.
		KeyFrameManager.DrawKeyFramePoints(animatedIcon.KeyFrames[CurrentTransition]);
		
		FocusedAnimatedIcon.IsEditing = true;
		
		if(FocusedAnimatedIcon.GetComponent<Collider>() != null)
			FocusedAnimatedIcon.GetComponent<Collider>().enabled = true;
		
		UpdateZIndexText();		
	}
	
	public void MoveZForward()
	{
		// Each press moves the icon one unit in z (zIndexChangeAmmount) and records the change in
		// the current keyframe.
		FocusedAnimatedIcon.transform.position += Vector3.forward * zIndexChangeAmmount;
		FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
		UpdateZIndexText();
	}
	
	public void MoveZBackward()
	{
		FocusedAnimatedIcon.transform.position += Vector3.back * zIndexChangeAmmount;
		FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
		UpdateZIndexText();
	}
	
	public void RotateRight()
	{
		// Turns the icon 5 degrees about z: negative for right, positive for left. The result is
		// stored in the current keyframe.
		FocusedAnimatedIcon.transform.Rotate(0, 0, -5);
		FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
	}
	
	public void RotateLeft()
	{
		FocusedAnimatedIcon.transform.Rotate(0, 0, 5);
		FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
	}
	
	public void UpdateZIndexText()
	{
		zIndexText.Text = FocusedAnimatedIcon.transform.position.z.ToString();
	}
	
	/// <summary>
	/// Taps save the focused icon's current frame before focus moves, so unsaved edits are kept.
	/// The old item's text is reset to red and the new one turns green.
	/// </summary>
	void AnimatedIconClickDelegate(ref POINTER_INFO pointer)
	{
		if(pointer.evt == POINTER_INFO.INPUT_EVENT.TAP)
		{
			if(FocusedAnimatedIcon != null)
				FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
			
			SetFocusedAnimatedIcon(((IEZDragDrop)pointer.targetObj).Data as AnimatedIcon);

			if(focusedAnimatedIconText != null)
				focusedAnimatedIconText.SetColor(Color.red);
			
			focusedAnimatedIconText = pointer.targetObj.transform.GetChild(0).GetComponent<SpriteText>();
			focusedAnimatedIconText.SetColor(Color.green);
		}
	}
	
	public void FinalizeTransition()
	{
		foreach(AnimatedIcon icon in AnimatedIcons) 
		{
			icon.BroadcastMessage("EnableGyroDeviation", SendMessageOptions.DontRequireReceiver);	
		}
		
		// Sets gyro deviations via onEnable function in GyroDeviation.cs
		SetGyro(false);
		SetGyro(true);
	}

	public void DisableBubbles()
	{
		foreach(AnimatedIcon icon in AnimatedIcons) 
		{
			// Looks only for a direct child named Bubbles. Icons without one are skipped.
			Transform bubblesContainer = icon.transform.FindChild("Bubbles");
			if(bubblesContainer == null) {
				// Bubble system doesn't exist for icon, carry on
				continue;
			}
			
			// Get rid of them.
			Destroy(bubblesContainer.gameObject);
		
		}
	}

	public float TimePlaying()
	{
		return timeSpentPlaying;
	}
		
}
