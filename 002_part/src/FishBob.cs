/*
 * Makes an object bob back and forth along a direction and rock about z by chaining iTween tweens.
 * Start fills defaults and precomputes half times, step vectors and reusable parameter tables.
 * BeginFishBob then launches a half-length first move and rotation, and each finished tween calls
 * Bob or Rotate by name through its oncomplete entry. That method reverses the step and launches
 * the next tween, so the motion keeps going until stopped. EndBob stops the tweens and may snap
 * back to the stored start pose, while ResetPosition stops them and lets Update ease back to that
 * pose.
 */
using UnityEngine;
using System.Collections;

/// <summary>
///		Gives the affect of a fish bobbing in the water.
/// </summary>
public class FishBob : MonoBehaviour
{	
	public float BobTime = 1.0f;
	public float BobDelay = 0.0f;
	
	public float RotTime = 1.0f;
	public float RotDelay = 0.0f;
		
	/// <summary>
	/// Full travel of one bob swing; the object swings half of it to each side of its starting
	/// point.
	/// </summary>
	public float BobDistance = 1.0f;
	/// <summary>
	/// Full rocking angle in degrees, likewise split half to each side of the start.
	/// </summary>
	public float BobRotation = 0.0f;
	
	public Vector2 BobDirection = Vector2.up;
	public enum StartRotationDir { RIGHT, LEFT }
	public StartRotationDir InitialRotationDir = StartRotationDir.RIGHT;
	
	public iTween.EaseType[] BobAnimationEaseType = null;
	public iTween.EaseType[] RotAnimationEaseType = null;
	
	public bool AutoStart = false;
	/// <summary>
	/// When true, Start overwrites RotTime with BobTime so both motions stay in step.
	/// </summary>
	public bool UseOnlyBobTime = true;
	public bool EndBackAtOriginalPos = true;
	
	public Space BobSpace = Space.Self;
	public bool EndAtOutro;
	
	#region State.
	private bool _isBobbing= false;
	#endregion
	
	#region Param Holders
	private Hashtable _BobParams = null;
	private Hashtable _RotateParams = null;
	#endregion
	
	#region Step Parameters
	private float _halfBobTime = 0.0f;
	private float _halfRotTime = 0.0f;
	private float _halfScaleTime = 0.0f;
	
	private Vector2 _currentBobDir = new Vector2();
	private float _currentRotDir = 0;
	
	private int _currentBobEaseIndex = 0;
	private int _currentRotEaseIndex = 0;
	#endregion
	
	#region End Bob Parameters
	private Vector3 _originalPos = new Vector3();
	private Quaternion _originalRot = new Quaternion();
	private bool _resetToOriginalPos = false;
	/// <summary>
	/// Length of a ResetPosition return and the time still left in it.
	/// </summary>
	private float _resetTime = 0.0f;
	private float _currentResetTime = 0.0f;
	/// <summary>
	/// Pose captured when ResetPosition stops the tweens; Update blends from it back to the
	/// original pose.
	/// </summary>
	private Vector3 _endPos = new Vector3();
	private Quaternion _endRot = new Quaternion();
	#endregion
	///<summary>
	/// returns if the fish is bobbing
	///</summary>
	public bool IsRunning()
	{
		return _isBobbing;
	}
	
	/// <summary>
	/// Begin fish animation bob.
	/// </summary>
	public void BeginFishBob()
	{
		// Do all the math up here so its done once
		Vector2 curDir = _currentBobDir * 0.5f;
		// Divided by 360 because iTween rotate-by amounts are fractions of a whole turn.
		float curRot = (this.BobRotation/360.0f) * 0.5f;
		// The first leg covers half the distance in half a step's time, so it runs at the same
		// speed as later legs. With BobTime 1 and BobDistance 2 it moves 1 unit in 0.25 s, then
		// each later leg moves 2 units in 0.5 s.
		float halfTime = this._halfBobTime * 0.5f;
		float halfRotTime = this._halfRotTime * 0.5f;
		

		// Assumes that the initial y location is the base of the transform.
		if (this.BobSpace == Space.World)
		{
			// The pose is stored in the space the tweens use, so EndBob and the reset compare and
			// restore like with like.
			this._originalPos = this.transform.position;
			this._originalRot = this.transform.rotation;
		}
		else
		{
			this._originalPos = this.transform.localPosition;
			this._originalRot = this.transform.localRotation;
		}
		
		if (this.BobDistance != 0)
		{
			// Reads the ease arrays, which Start guarantees hold at least one entry, so this
			// relies on Start having run.
			iTween.MoveBy
			(
				this.gameObject,
				iTween.Hash
				(
					"x", curDir.x,
					"y", curDir.y,
					"time", halfTime,
					"space", this.BobSpace,
					"delay", this.BobDelay,
					"easetype", this.BobAnimationEaseType[this._currentBobEaseIndex],
					"oncomplete", "Bob"
				)
			);
			NextBobEaseIndex();
			this._isBobbing = true;
		}
		
		// LEFT turns by plus half the angle first and RIGHT by minus half. This matches the sign
		// Start gave _currentRotDir before Rotate flips it, so rocking stays centred on the start
		// angle.
		if (this.BobRotation != 0)
		{
			switch (this.InitialRotationDir)
			{
				case StartRotationDir.LEFT:
					iTween.RotateBy
					(
						this.gameObject,
						iTween.Hash
						(
							"z", curRot,
							"time", halfRotTime,
							"oncomplete", "Rotate",
							"space", this.BobSpace,
							"easetype", this.RotAnimationEaseType[this._currentRotEaseIndex],
							"delay", this.RotDelay
						)
					);
					break;
				case StartRotationDir.RIGHT:
					iTween.RotateBy
					(
						this.gameObject,
						iTween.Hash
						(
							"z", -curRot,
							"time", halfRotTime,
							"oncomplete", "Rotate",
							"space", this.BobSpace,
							"easetype", this.RotAnimationEaseType[this._currentRotEaseIndex],
							"delay", this.RotDelay
						)
					);
					break;
			}
			NextRotEaseIndex();
			
			this._isBobbing = true;
		}
	}
	
	/// <summary>
	/// End the bobbin'.
	/// </summary>
	public void EndBob()
	{
		// Cleared first so IsRunning reports false even when no tweens are found.
		this._isBobbing = false;
		
		// Stop all itween's active on this gameobject
		iTween[] tweens = this.GetComponentsInChildren<iTween>();
		// With no iTween components on the object or its children, nothing is stopped and the pose
		// is left as is.
		if (tweens == null || tweens.Length <= 0) return;
		// Stops the tweens on this object and its children, which also ends the Bob and Rotate
		// chains because no further oncomplete fires.
		for (int i = 0; i < tweens.Length; i++) iTween.Stop(this.transform.gameObject, true);
		
		// end bob at original position
		if (Vector3.Distance(this.BobSpace == Space.World ? this.transform.position : this.transform.localPosition, this._originalPos) > this.BobDistance*2) return;
		// Reaching here means the object is within twice BobDistance of the stored start; if it is
		// farther away, the return above leaves it where it is.
		if (this.EndBackAtOriginalPos == true)
		{
			if (this.BobSpace == Space.World)
			{
				this.transform.position = this._originalPos;
				this.transform.rotation = this._originalRot;
			}
			else
			{
				this.transform.localPosition = this._originalPos;
				this.transform.localRotation = this._originalRot;
			}
		}
	}
	
	/// <summary>
	/// Stops bobbing and starts a timed blend back to the stored start pose, which Update carries
	/// out.
	/// </summary>
	public void ResetPosition( float lerpTime )
	{
		this._resetToOriginalPos = true;
		this._currentResetTime = this._resetTime = lerpTime;
		
		// Turned off for this call so EndBob does not snap back at once and undo the smooth return.
		bool endBack = this.EndBackAtOriginalPos;
		this.EndBackAtOriginalPos = false;
		this.EndBob();
		this.EndBackAtOriginalPos = endBack;
		
		// The stopped pose is recorded after EndBob so the blend starts from wherever the tweens
		// left the object.
		if (this.BobSpace == Space.World)
		{
			this._endPos = this.transform.position;
			this._endRot = this.transform.rotation;
		}
		else
		{
			this._endPos = this.transform.localPosition;
			this._endRot = this.transform.localRotation;
		}
	}
	
	/// <summary>
	/// Initial Setup
	/// </summary>
	void Start ()
	{
		this._isBobbing = false;
		this._resetToOriginalPos = false;
		
		// The world pose is stored here first; BeginFishBob replaces it with the pose in BobSpace.
		this._originalPos = this.transform.position;
		this._originalRot = this.transform.rotation;
		
		// set the rotation times if they should equal bob time
		if (UseOnlyBobTime) RotTime = BobTime;
		
		// Setup the half time holders and current easetype
		this._halfBobTime = this.BobTime * 0.5f;
		this._halfRotTime = this.RotTime * 0.5f;
		
		this._currentBobEaseIndex = 0;
		if (this.BobAnimationEaseType == null || this.BobAnimationEaseType.Length == 0)
		{
			this.BobAnimationEaseType = new iTween.EaseType[1];
			this.BobAnimationEaseType[0] = iTween.EaseType.easeInOutQuad;
		}
		
		this._currentRotEaseIndex = 0;
		if (this.RotAnimationEaseType == null || this.RotAnimationEaseType.Length == 0)
		{
			this.RotAnimationEaseType = new iTween.EaseType[1];
			this.RotAnimationEaseType[0] = iTween.EaseType.easeInOutQuad;
		}
		
		// Normalize the bob direction
		this.BobDirection.Normalize();
		
		// Setup the current bob direction
		this._currentBobDir = this.BobDirection * this.BobDistance;
		
		// and the rotation direction
		this._currentRotDir = ((this.InitialRotationDir == StartRotationDir.LEFT ? this.BobRotation : -this.BobRotation)/360.0f);
		
		// Setup the animation params
		this.SetupAnimationParams();
				
		// AutoStart runs last because BeginFishBob needs the ease arrays and step values set
		// above.
		if (AutoStart) BeginFishBob();
	}
	
	/// <summary>
	///	Update
	/// </summary>
	void Update ()
	{
		if (_resetToOriginalPos)
		{
			// The countdown and the test share one expression. With lerpTime 0.5, after 0.2 s the
			// time left is 0.3 and the blend factor is 1 - 0.3/0.5 = 0.4.
			if ((_currentResetTime-=Time.deltaTime) > 0.0f)
			{
				if (this.BobSpace == Space.World)
				{
					this.transform.position = Vector3.Lerp( this._endPos, this._originalPos, 1f - _currentResetTime / _resetTime );
					this.transform.rotation = Quaternion.Slerp( this._endRot, this._originalRot, 1f - _currentResetTime / _resetTime );
				}
				else
				{
					this.transform.localPosition = Vector3.Lerp( this._endPos, this._originalPos, 1f - _currentResetTime / _resetTime );
					this.transform.localRotation = Quaternion.Slerp( this._endRot, this._originalRot, 1f - _currentResetTime / _resetTime );						
				}
			}
			else
			{
				// Once time runs out the pose is set exactly, so a last large frame cannot leave
				// it short of the start.
				if (this.BobSpace == Space.World)
				{
					this.transform.position = this._originalPos;
					this.transform.rotation = this._originalRot;
				}
				else
				{
					this.transform.localPosition = this._originalPos;
					this.transform.localRotation = this._originalRot;
				}
				this._resetToOriginalPos = false;
			}
		}
	}

	#region Bob Methods.
	/// <summary>
	/// Sets up the Animation Parameter Hash's.
	/// </summary>
	private void SetupAnimationParams()
	{		
		// Setup the Bob Parameters
		this._BobParams = new Hashtable();		
		// Bob and Rotate overwrite the x, y, z and easetype entries before every use, so only
		// name, space, time and oncomplete carry over from here. There is no delay entry, so only
		// the first leg waits for BobDelay or RotDelay.
		this._BobParams.Add("name", "Bobbing");
		this._BobParams.Add("x", 0);
		this._BobParams.Add("y", this.BobDistance);
		this._BobParams.Add("space", this.BobSpace);
		this._BobParams.Add("time", this._halfBobTime);
		this._BobParams.Add("easetype", iTween.EaseType.linear);
		this._BobParams.Add("oncomplete", "Bob");

		// Setup Rotate Parameters
		this._RotateParams = new Hashtable();		
		this._RotateParams.Add("name", "Rotating");
		this._RotateParams.Add("z", 0);
		this._RotateParams.Add("time", this._halfRotTime);
		this._RotateParams.Add("space", this.BobSpace);
		this._RotateParams.Add("easetype", iTween.EaseType.linear);
		this._RotateParams.Add("oncomplete", "Rotate");
	}
	
	/// <summary>
	/// Bob Step.
	/// </summary>
	private void Bob()
	{
		// Modify the direction vector
		this._currentBobDir *= -1;
		
		// Setup the bob parameters.
		this._BobParams["x"] = this._currentBobDir.x;
		this._BobParams["y"] = this._currentBobDir.y;
		this._BobParams["easetype"] = this.BobAnimationEaseType[this._currentBobEaseIndex];
		
		// Each step reverses the full vector, so after the half-length first leg the object swings
		// between plus and minus half of BobDistance; with distance 2 it goes 0, +1, -1, +1 and so
		// on.
		iTween.MoveBy(this.gameObject, this._BobParams);
		NextBobEaseIndex();
	}
	
	/// <summary>
	/// Rotation Step.
	/// </summary>
	private void Rotate()
	{
		// Modify direction.
		this._currentRotDir *= -1;
		
		// Setup the rotation params.
		this._RotateParams["z"] = this._currentRotDir;
		this._RotateParams["easetype"] = this.RotAnimationEaseType[this._currentRotEaseIndex];
		
		// Same reversal for rotation, using a z amount already in fractions of a turn.
		iTween.RotateBy(this.gameObject, this._RotateParams);
		NextRotEaseIndex();
	}
	
	private void NextBobEaseIndex()
	{
		// Cycles through the ease list and wraps to 0; with three entries the index goes 0, 1, 2,
		// 0.
		this._currentBobEaseIndex = ((this._currentBobEaseIndex + 1) >= this.BobAnimationEaseType.Length ? 0 : this._currentBobEaseIndex + 1);
	}
	
	private void NextRotEaseIndex()
	{
		this._currentRotEaseIndex = ((this._currentRotEaseIndex + 1) >= this.RotAnimationEaseType.Length ? 0 : this._currentRotEaseIndex + 1);
	}
	#endregion
}
