/*
 * Emits a bubble particle effect where the user is touching and keeps it going briefly after
 * release, with a random bubble sound in story levels. FixedUpdate counts consecutive touch steps
 * not claimed by a tap interaction. In story levels it also requires the current StoryPlayer scene
 * to be idle and not excluded. Start resolves the emitter, StoryPlayer and audio source that
 * FixedUpdate relies on.
 */
using UnityEngine;

public class TouchBubbleManager : MonoBehaviour {
	
	public float TimeToDisplayBubblesAfterTouchRelease = 1.0f;
	public float BubblesPositionZ = 35.0f;
	public AudioClip[] BubbleSFX;
	
	private ParticleEmitter bubbles;
	private float timeLeftToDisplayBubbles;
	private StoryPlayer storyPlayer;
	/// <summary>
	/// Scene ids with touch bubbles turned off, checked against StoryPlayer.CurrentScene.Id by
	/// ShowBubblesOnTouch.
	/// </summary>
	private int[] scenesToNotDisplayBubbles;
	private int currentBubbleSFX;

	private AudioSource bubbleAudioSource;

	/// <summary>
	/// Touch steps in a row not used by a tap interaction, reset to zero otherwise; bubbles need 2
	/// in the whale levels and 3 in story levels.
	/// </summary>
	private int touchedFrames;
	// Use this for initialization
	void Start ()
	{
		bubbles = transform.GetChild(0).GetComponent<ParticleEmitter>();
		
		if(Application.loadedLevelName != "WhaleTranslator" && Application.loadedLevelName != "WhaleTranslator_VR")
		{
			// The whale levels skip this, leaving storyPlayer and bubbleAudioSource null, so later
			// uses sit behind the same level-name check.
			storyPlayer = GameObject.Find("StoryPlayer").GetComponent<StoryPlayer>();
			bubbleAudioSource = Camera.main.gameObject.AddComponent<AudioSource>();
			bubbleAudioSource.playOnAwake = false;
		}
		scenesToNotDisplayBubbles = new int[] {4,18,19,21,22, 28};	
	}
	
	// Update is called once per frame
	void FixedUpdate ()
	{
		
		// The scene seems to have issues when touch toucn happens before the scene is done loading so I added a touch count, scene 11, I am looking at you.
		if(InputManager.IsTouching())
		{
			if(!InputManager.GetTouchUsedByTapInteraction(0))
			{
				touchedFrames++;
			}
			else
			{
				touchedFrames = 0;
			}
			
		}
		else
		{
			touchedFrames = 0;
		}
		

		if(((Application.loadedLevelName == "WhaleTranslator" || Application.loadedLevelName == "WhaleTranslator_VR") && touchedFrames >= 2) || (Application.loadedLevelName != "WhaleTranslator" && Application.loadedLevelName != "WhaleTranslator_VR" && storyPlayer.CurrentScene.CurrentSceneState == Scene.SceneState.IDLE && touchedFrames >= 3 && ShowBubblesOnTouch(storyPlayer.CurrentScene.Id)))
		{
			if(IsTouchingTappableOrUI())
				return;
			
			// Each qualifying step refills the timer. After release it counts down by
			// Time.deltaTime, so 1.0 keeps bubbles for about a second before StopBubbles.
			timeLeftToDisplayBubbles = TimeToDisplayBubblesAfterTouchRelease;
			MoveBubblesToInput();
			StartBubbles();
			if((Application.loadedLevelName != "WhaleTranslator" && Application.loadedLevelName != "WhaleTranslator_VR" && PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1) && !bubbleAudioSource.isPlaying)
			{
				bubbleAudioSource.clip = GetRandBubbleSFX();
				bubbleAudioSource.Play();
			}
		}
		else if(timeLeftToDisplayBubbles > 0)
		{
			timeLeftToDisplayBubbles -= Time.deltaTime;
		}
		else
		{
			StopBubbles();
		}
	
	}
	
	private bool IsTouchingTappableOrUI()
	{
		if(Application.loadedLevelName == "WhaleTranslator" || Application.loadedLevelName == "WhaleTranslator_VR")
			return false;
		
		// if the user hit an interactable, return out
		if(InputManager.GetTouchUsedByTapInteraction(0))
		{		 		
			return true;
		}
		
		if(UIManager.instance.DidAnyPointerHitUI())
			return true;
		
		return false;
	}
	
	private bool ShowBubblesOnTouch(int sceneId)
	{
		for(int i=0; i < scenesToNotDisplayBubbles.Length; i++)
		{
			if(sceneId == scenesToNotDisplayBubbles[i])
				return false;
		}
		
		return true;
	}
	
	private void MoveBubblesToInput()
	{
		Vector3 input = InputManager.GetInput();
		

		// Takes the point at distance BubblesPositionZ along the camera ray through the touch, so
		// bubbles stay at a fixed depth.
		input = (Camera.main.ScreenPointToRay(input)).GetPoint( BubblesPositionZ);
		
		
		bubbles.transform.position = input;
	}
	
	private void StartBubbles()
	{
		bubbles.emit = true;
	}
	
	private void StopBubbles()
	{
		bubbles.emit = false;
	}
	
	private AudioClip GetRandBubbleSFX()
	{
		if(BubbleSFX.Length == 0)
		return null;
		
		// Integer Random.Range excludes its upper bound, so with 3 clips this gives 0 or 1. A
		// repeat of the last pick is bumped by one, e.g. 1 becomes 2.
		int rand = Random.Range(0, BubbleSFX.Length-1);
		
		if(rand == currentBubbleSFX && BubbleSFX.Length > 1)
			rand++;
		
		currentBubbleSFX = rand;
		
		return BubbleSFX[rand];
	}

}
