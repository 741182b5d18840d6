/*
 * Rocks its GameObject with chained iTween tweens, a vertical bob and a z-axis tilt. An optional
 * Fish follows the motion a set number of frames late, and BagBack copies it every frame. Start
 * waits for an AnimatedIcon on this object or its parent to load, then Initialize records the rest
 * pose, computes half times, builds the cached tween tables and may start the motion. BeginFishBob
 * issues the first half-size tweens, and each finished tween calls Bob or Rotate by name to issue
 * the next one the other way. EndBob destroys the tweens and snaps everything back to rest.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BagBob : MonoBehaviour
{	
	public enum StartRotationDir
	{
		RIGHT,
		LEFT
	}
	
	public GameObject	BagBack;
	public GameObject	Fish;
	
	public bool 		FishShouldBob;
	public bool 		FishShouldRot;
	
	public float 		BobTime;
	public bool 		UseOnlyBobTime = true;
	/// <summary>
	/// Update divides the bag's offset by this when mapping it to a 0..1 fraction, and in local
	/// space multiplies the fish offset back by it.
	/// </summary>
	public float 		Multiplier = 100.0f;
	public float 		BobDistance;		
	public float 		FishBobDistance;
	public iTween.EaseType[] BobAnimationEaseType;	
	
	public float 		RotTime;
	public float		BobRotation;
	public StartRotationDir InitialRotationDir;
	public float 		RotDelay;
	public iTween.EaseType 	RotAnimationEaseType;
	
	/// <summary>
	/// Frames the fish lags behind the bag. Update dequeues only once a history holds more than
	/// this many entries, so 0 means no lag.
	/// </summary>
	public int 			FishBobFrameDelay;
	public int 			FishRotFrameDelay;
	
	public bool			AutoStart;
	public Space		BobSpace;
	
	/// <summary>
	/// Rest pose recorded in Initialize. In world space, positions are stored relative to the scene
	/// object, and Update adds that object's position back each frame.
	/// </summary>
	private Vector3  	_originalBagPos;
	private Vector3  	_originalFishPos;
	private Quaternion	_originalBagRot;
	private Quaternion 	_originalFishRot;
	
	private Queue		_posHistory;
	private Queue		_rotHistory;
	private int			_currentBobEaseIndex;
	
	private float 		_halfBobTime;
	private float 		_halfBobDist;
	private float 		_halfRotTime;
	/// <summary>
	/// Signed full step for the next Bob or Rotate call. Each call negates it before use, and the
	/// rotation value is a fraction of a full turn.
	/// </summary>
	private float 		_currentBobDir;
	private float 		_currentRotDir;

	private bool 		isInitialized = false;
	
	/// <summary>
	/// Nearest ancestor, or this object itself, whose name contains "Scene", or a created TempScene
	/// at the origin. It is only set in world space.
	/// </summary>
	private GameObject	scene;
	
	// Cached animation parameters
	private Hashtable 	_bobParams;
	private Hashtable 	_rotateParams;

	//-----------------------------------------------------------------------------------------	
	public void BeginFishBob()
	{			
		// Make sure the time is Half because we need to apply up/down
		float lHalfBobDist = BobDistance * 0.5f;
		// Dividing by 360 gives a fraction of a full turn, the unit iTween's RotateBy takes. It is
		// halved because the first tilt only goes from rest to one side.
		float rotInDegrees = (BobRotation/360) * 0.5f;
		
		
		// The opening moves cover half the distance, so they take half of a half time: with
		// BobTime 4, _halfBobTime is 2 and this move lasts 1. _halfBobTime is only set in
		// Initialize, so an earlier call gets zero time.
		float lHalfBobTime = _halfBobTime * 0.5f;
		float lHalfRotTime = _halfRotTime * 0.5f;
		
		if( BobDistance != 0.0f )
		{				
			// Moves up by half, then Bob alternates full-distance moves, so the bag swings between
			// +half and -half around rest. For example, BobDistance 2 gives +1, then -2, then +2.
			iTween.MoveBy(gameObject, iTween.Hash("y", lHalfBobDist,
			                                      "time", lHalfBobTime,
			                                      "space", BobSpace,
			    								  "easetype", BobAnimationEaseType[_currentBobEaseIndex],
			                                      "oncomplete", "Bob"));	
			
			NextBobEaseIndex();
		}
		
		if( BobRotation == 0.0f ) 
			return;		
		
		// Make sure the time is Half because we need to apply left/right
		switch( InitialRotationDir )
		{
			case StartRotationDir.LEFT:
			{				
				// Only this first tilt carries RotDelay, because the cached table that Rotate uses
				// has no delay.
				iTween.RotateBy(gameObject, iTween.Hash("z", rotInDegrees,
				                                        "time", lHalfRotTime,
				                                        "space", Space.World,
				                                        "easetype", RotAnimationEaseType,
				    									"oncomplete", "Rotate",
				                                        "delay", RotDelay));					
			}
			break;		
			
			case StartRotationDir.RIGHT:
			{
				iTween.RotateBy(gameObject, iTween.Hash("z", -rotInDegrees,
				                                        "time", lHalfRotTime,
				                                        "space", Space.World,
				                                        "easetype", RotAnimationEaseType,
				    									"oncomplete", "Rotate",
				                                        "delay", RotDelay));		
			}
			break;
		}
	}
	public void EndBob()
	{
		// Destroys every iTween on this object and its children, which ends the Bob and Rotate
		// chains because no tween finishes to call them.
		iTween[] lTweens = GetComponentsInChildren<iTween>();
							    
		if(lTweens == null || lTweens.Length <= 0)
			return;
		
		for(int i = 0; i < lTweens.Length; i++)
			Destroy (lTweens[i]);
		
		
		// If the bag is more than twice BobDistance from its rest point, it is left where it is
		// and nothing is reset.
		var InSceneNow = false;
		
		if(BobSpace == Space.World)
			InSceneNow = Vector3.Distance(transform.position, _originalBagPos + scene.transform.position) > (BobDistance*2);
		else
			InSceneNow = Vector3.Distance(transform.localPosition, _originalBagPos) > (BobDistance*2);
		
		if(InSceneNow)
			return;
		
		if(BobSpace == Space.World)
			transform.position = _originalBagPos + scene.transform.position;
		else
			transform.localPosition = _originalBagPos;
		
		if(BobSpace == Space.World)
			transform.rotation = _originalBagRot;
		else
			transform.localRotation = _originalBagRot;
		
		if(Fish)
		{
			if(BobSpace == Space.World)
				Fish.transform.position = _originalFishPos + scene.transform.position;
			else
				Fish.transform.localPosition = _originalFishPos;
			
			if(BobSpace == Space.World)
				Fish.transform.rotation = _originalFishRot;
			else
				Fish.transform.localRotation = _originalFishRot;
		}
	}
	
	//-----------------------------------------------------------------------------------------
	IEnumerator Start()
	{				
		AnimatedIcon icon = gameObject.GetComponent<AnimatedIcon>();
		
		if(icon == null && transform.parent != null)
			icon = transform.parent.GetComponent<AnimatedIcon>();
		
		if(icon != null)
		{
			while(!icon.IsLoaded)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		Initialize();
	}
	
	void Initialize()
	{				
		// Cache the original parameters
		if(BobSpace == Space.World)
		{
			scene = transform.gameObject;
			while(!scene.gameObject.name.Contains("Scene"))
			{
				if(scene.transform.parent == null)
				{
					scene = new GameObject("TempScene");
					scene.transform.position = Vector3.zero;
					break;
				}

				scene = scene.transform.parent.gameObject;
			}
			
			_originalBagPos = transform.position-scene.transform.position;
			_originalBagRot = transform.rotation;			
		}
		else
		{
			_originalBagPos = transform.localPosition;
			_originalBagRot = transform.localRotation;
		}
		
		if(Fish)
		{			
			if(BobSpace == Space.World)
			{
				_originalFishPos = Fish.transform.position-scene.transform.position;
				_originalFishRot = Fish.transform.rotation;
			}
			else
			{
				_originalFishPos = Fish.transform.localPosition;
				_originalFishRot = Fish.transform.localRotation;
			}
		}
		
		// Temporary frame histories
		_posHistory	= new Queue();
		_rotHistory = new Queue();
		_currentBobEaseIndex = 0;
		
		// Ensure atleast linear if not ease type is provided
		if(BobAnimationEaseType == null || BobAnimationEaseType.Length == 0)
		{
			BobAnimationEaseType = new iTween.EaseType[1];
			BobAnimationEaseType[0] =  iTween.EaseType.linear;
		}
		
		// With UseOnlyBobTime set, the tilt shares the bob period and overwrites RotTime.
		if(UseOnlyBobTime)
			RotTime = BobTime;
		
		_halfBobTime = BobTime*0.5f;
		_halfRotTime = RotTime*0.5f;		
		
		// Ensure a starting rotation. Default left
		_currentBobDir = BobDistance;
		_halfBobDist = BobDistance*0.5f;
		// Positive for LEFT, matching the sign of the first tilt, so Rotate's first negation
		// swings back past rest to the other side.
		_currentRotDir = ((InitialRotationDir == StartRotationDir.LEFT) ? BobRotation : -BobRotation)/360;		
		
		SetupAnimationParams();
		
		if(AutoStart)
		{			
			BeginFishBob();		
		}
		
		isInitialized = true;
	}		
	
	void SetupAnimationParams() 
	{
		// Cache the bob parameters
		_bobParams = new Hashtable();
		// These tables are reused by every Bob and Rotate call. Only y and easetype, or z, are
		// replaced, so the linear ease and zero z here are overwritten before use.
		_bobParams.Add("name", "Bobbing");
		_bobParams.Add("y", BobDistance);
		_bobParams.Add("space", BobSpace);
		_bobParams.Add("time", _halfBobTime);
		_bobParams.Add("easetype",  iTween.EaseType.linear);
		_bobParams.Add("oncomplete", "Bob");
		
		// Cache the rotate parameters
		_rotateParams = new Hashtable();
		_rotateParams.Add("name", "Rotating");
		_rotateParams.Add("z", 0);
		_rotateParams.Add("space", Space.World);
		_rotateParams.Add("time", _halfRotTime);
		_rotateParams.Add("easetype", RotAnimationEaseType);
		_rotateParams.Add("oncomplete", "Rotate");
		
	}
	
	// Handle the motion
	// Just count the same amount of frames and draw out the fish's position/rotation at this point
	void Update() 
	{	
		if(!isInitialized)return;
		// Store the Fish position/rotation per frame
		Vector3 startingPos = Vector3.zero;
		
		if(BobSpace == Space.World)
			startingPos = scene.transform.position;
		
		if( FishShouldBob && BobDistance != 0 )
		{
			if(BobSpace == Space.World)
				_posHistory.Enqueue(transform.position );
			else
				_posHistory.Enqueue(transform.localPosition );
			
			// Have we counted enough frames?
			if(_posHistory.Count > FishBobFrameDelay)
			{
				// Oldest queued bag position, taken as an offset from the bag's rest point.
				Vector3 currPos = (Vector3)_posHistory.Dequeue() - (_originalBagPos+startingPos);	
				
				// With halfBobDist 1 and Multiplier 100, an offset of 50 gives 0.5, and anything
				// beyond 100 clamps to 1.
				float percent = (Mathf.Abs(currPos.y) / _halfBobDist)/Multiplier;
				percent = Mathf.Clamp(percent, 0, 1);
				
				float yDir = currPos.y < 0 ? -1 : 1;
						
				// Only y moves from the fish's own rest point, by sign times fraction times
				// FishBobDistance.
				Vector3 newPos = _originalFishPos + startingPos;
				
				if(BobSpace == Space.World)
					newPos.y += yDir * percent * FishBobDistance;
				else
					newPos.y += yDir * percent * FishBobDistance * Multiplier;
					
					
				if(BobSpace == Space.World)
					Fish.transform.position = newPos;
				else
					Fish.transform.localPosition = newPos;
			}
		}
		
		if( FishShouldRot && BobRotation != 0 )
		{
			// Rotation is queued and applied in world space whatever BobSpace is, so the fish
			// copies the bag's tilt exactly, only delayed.
			_rotHistory.Enqueue(transform.rotation );	
			
			if(_rotHistory.Count > FishRotFrameDelay)	
			{
				Fish.transform.rotation = (Quaternion)_rotHistory.Dequeue();	
			}
		}
		
		if(BagBack)
		{
			if(BobSpace == Space.World)
				BagBack.transform.position = transform.position;
			else
				BagBack.transform.localPosition = transform.localPosition;
			
			BagBack.transform.rotation = transform.rotation;
		}		
	}
	
	//-----------------------------------------------------------------------------------------
	// Private methods - animation is restarted using [oncomplete]
	private void Bob()
	{
		_currentBobDir *= -1;
		_bobParams["y"] = _currentBobDir;
		_bobParams["easetype"] = BobAnimationEaseType[_currentBobEaseIndex];
		iTween.MoveBy (gameObject, _bobParams );
		NextBobEaseIndex();
	}
	
	private void Rotate()
	{
		_currentRotDir *= -1;
		_rotateParams["z"] = _currentRotDir;
		iTween.RotateBy (gameObject, _rotateParams );
	}
	
	private void NextBobEaseIndex()
	{
		// Cycles through the ease types and wraps to 0 after the last one.
		_currentBobEaseIndex = (_currentBobEaseIndex+1) >= BobAnimationEaseType.Length ? 0 : _currentBobEaseIndex+1;
	}
}
