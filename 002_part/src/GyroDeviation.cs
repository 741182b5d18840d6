/*
 * Shifts an object's local position by an offset driven by finger touches or device tilt, clamped
 * around a stored base position. FixedUpdate prefers touch: a finger held for at least two fixed
 * steps, not used for a tap and not over UI, nudges the offset and skips tilt for that step.
 * Otherwise the accelerometer nudges it. ResetOffset stops the nudging, and Update blends the
 * object back to the base over the given time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
///		Moves text modestly to the tilt of the iPhone or touch.
///		
///		Works by storing base position and modulating amount in which the text
///		offsets from that base position.
/// </summary>
public class GyroDeviation : MonoBehaviour
{
	public float shiftSpeed = 0.04f;
	public float shiftClamp = 0.6f;
	public Vector3 BaseAcceleration = Vector3.zero;
	public float BaseAccelThreshold = 0.005f;
	
	public bool lockUpDown;
	public bool lockLeftRight;
	
	private Vector3 basePosition;
	private bool isRunning;
	private float accelModifier;
	public Vector3 offset;
	
	private bool resettingBeforeOutro;
	private float timeToReset;
	private float resetTimeLeft;
	
	private float shiftIphoneMultiplier = 1;
	public float hackMultiplier = 1;
	
	private Dictionary<int,int> touchedFrames = new Dictionary<int, int>();
	
	void Awake ()
	{
		// Speed and clamp are scaled once here, before any input is read.
		shiftSpeed *= hackMultiplier;
		shiftClamp *= hackMultiplier;
		
		// do we need to kill our transform push because of fading
		resettingBeforeOutro = false;
		timeToReset = 0f;
		resetTimeLeft = 0f;
		offset = Vector3.zero;
		basePosition = this.transform.localPosition;
		
		if ( Scene.isEditMode )
		{
			this.isRunning = false;
		}
		
		// Only the two landscape orientations set the sign; in any other orientation it keeps its
		// previous value, which starts at 0.
		if (Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			accelModifier = 1.0f;
		}
		else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
		{
			accelModifier = -1.0f;
		}
	
		var ipadScreenRatio = .75f;
		var screenRatio = Screen.height / (float)Screen.width;
	
		// A 1024 by 768 screen gives exactly 0.75. Any other ratio cuts the horizontal clamp to a
		// fifth of shiftClamp, while the vertical clamp is unchanged.
		if(ipadScreenRatio != screenRatio)
		{
			shiftIphoneMultiplier = .2f;
		}
	}
	
	void OnEnable()
	{
		// Each enable puts the object back at the base, discarding any offset shown before it was
		// disabled.
		this.transform.localPosition = basePosition;
	}
	
	private void EnableGyroDeviation()
	{
		basePosition = this.transform.localPosition;
		offset = Vector3.zero;
		this.isRunning = true;
	}

	public void DisableGyroDeviation()
	{
		this.isRunning = false;
	}
	
	public void ResetOffset(float secondsToResetGyroDeviation)
	{
		// The flag stays set, so FixedUpdate keeps ignoring input after the reset.
		this.resettingBeforeOutro = true;
		this.timeToReset = this.resetTimeLeft = secondsToResetGyroDeviation;
	}
	
	void Update()
	{
		if (this.resettingBeforeOutro)
		{
			if ( (this.resetTimeLeft -= Time.deltaTime) > 0f )
			{
				// With 1 s to reset and 0.25 s left the factor is 0.75, three quarters of the way
				// from the shifted position to the base.
				this.transform.localPosition = Vector3.Lerp(this.basePosition + this.offset, this.basePosition,1f - this.resetTimeLeft/this.timeToReset);
			}
			else
			{
				// set to final values
				this.transform.localPosition = this.basePosition;
			}
		}
	}

	void FixedUpdate()
	{
		if (this.lockLeftRight)
		{
			// With horizontal movement locked, the base follows the current x, so moves made
			// elsewhere are kept instead of pulled back.
			this.basePosition.x = this.transform.localPosition.x;
		}

		if (!this.isRunning || this.resettingBeforeOutro)
		{
			return;
		}

		// Fingers that are no longer down have their held count reset, so a new press must again
		// last two steps.
		for (int i = 0; i < this.touchedFrames.Count; i++)
		{
			KeyValuePair<int, int> touch = this.touchedFrames.ElementAt(i);			
			int curTouchId = touch.Key;
			if (!InputManager.HasInput(curTouchId))
			{
				this.touchedFrames[curTouchId] = 0;
			}
		}
		
 		foreach (Touch touch in Input.touches)
		{
			if (!InputManager.GetTouchUsedByTapInteraction(touch.fingerId))
			{
				if (!this.touchedFrames.ContainsKey(touch.fingerId))
				{
					this.touchedFrames.Add(touch.fingerId, 0);
				}
				
				// The count must reach 2, so a touch only shifts the object from its second fixed
				// step on, and a tap lasting one step moves nothing.
				if (++this.touchedFrames[touch.fingerId] >= 2)
				{
					// A handled touch returns at once, so tilt is ignored for this step and later
					// touches are not counted this step.
					if(this.HandleTouchInput(touch.fingerId))
					{
						return;
					}
				}
			}
			else
			{
				if (!this.touchedFrames.ContainsKey(touch.fingerId))
				{
					this.touchedFrames.Add(touch.fingerId, 0);
				}
				// Touches taken by a tap interaction restart their count at 0.
				this.touchedFrames[touch.fingerId] = 0;
			}
		}
		
		this.HandleAccelerometerInput();
	}

	private bool HandleTouchInput(int touchID)
	{
		// Touches over UI are left alone and return false, so the loop tries the next touch or
		// falls through to tilt.
		if (!UIManager.instance.DidPointerHitUI(touchID))
		{
			if (!this.lockLeftRight)
			{
				// The push grows with distance from the screen centre and points away from the
				// touch. With shiftSpeed 0.04, a touch three quarters across the width adds (0.75
				// - 0.5) * 0.04 * -2 = -0.02 per step.
				this.offset.x += (InputManager.GetInput(touchID).x / Screen.width -0.5f) * this.shiftSpeed * -2f;
				this.offset.x = Mathf.Clamp(this.offset.x, -this.shiftClamp * this.shiftIphoneMultiplier, this.shiftClamp * this.shiftIphoneMultiplier);
			}
			
			if (!this.lockUpDown)
			{
				this.offset.y += (InputManager.GetInput(touchID).y / Screen.height -0.5f) * this.shiftSpeed * -2f;
				this.offset.y = Mathf.Clamp(this.offset.y, -this.shiftClamp, this.shiftClamp);
			}
			
			this.transform.localPosition = this.basePosition + this.offset;
			
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Each arrow pair is exclusive within a call, right over left and up over down. Each press
	/// moves the object by shiftSpeed within the same clamps as touch.
	/// </summary>
	private void HandleKeyboardInput()
	{
		if (Input.GetKey(KeyCode.RightArrow))
		{
			if (!this.lockLeftRight)
			{
				this.offset.x += this.shiftSpeed;
				this.offset.x = Mathf.Clamp(this.offset.x, -(this.shiftClamp * this.shiftIphoneMultiplier), this.shiftClamp * this.shiftIphoneMultiplier);
				this.transform.localPosition = this.basePosition + this.offset;
			}
		}
		else if (Input.GetKey(KeyCode.LeftArrow))
		{
			if (!this.lockLeftRight)
			{
				this.offset.x -= this.shiftSpeed;
				this.offset.x = Mathf.Clamp(this.offset.x, -(this.shiftClamp * this.shiftIphoneMultiplier), this.shiftClamp * this.shiftIphoneMultiplier);
				this.transform.localPosition = this.basePosition + this.offset;
			}
		}
		
		if (Input.GetKey(KeyCode.UpArrow))
		{
			if (!this.lockUpDown)
			{
				this.offset.y += this.shiftSpeed;
				this.offset.y = Mathf.Clamp(this.offset.y, -this.shiftClamp, this.shiftClamp);
				this.transform.localPosition = this.basePosition + this.offset;
			}
		}
		else if (Input.GetKey(KeyCode.DownArrow))
		{
			if (!this.lockUpDown)
			{
				this.offset.y -= this.shiftSpeed;
				this.offset.y = Mathf.Clamp(this.offset.y, -this.shiftClamp, this.shiftClamp);
				this.transform.localPosition = this.basePosition + this.offset;
			}
		}
	}
	
	private void HandleAccelerometerInput()
	{
		if (Screen.orientation == ScreenOrientation.LandscapeRight)
		{
			accelModifier = 1.0f;
		}
		else if (Screen.orientation == ScreenOrientation.LandscapeLeft)
		{
			accelModifier = -1.0f;
		}
			
		//Handle iPhone/iPad input
		Vector3 acceleration = Vector3.zero;
		// In landscape the device's y tilt drives screen x and its x tilt drives screen y. The
		// sign comes from accelModifier, and BaseAcceleration is subtracted as the rest pose.
		acceleration.x = (accelModifier * Input.acceleration.y) - this.BaseAcceleration.x;
		acceleration.y = ((-accelModifier * Input.acceleration.x) - this.BaseAcceleration.y);
		
		acceleration.x = Mathf.Clamp(acceleration.x, -1f, 1f);
		acceleration.y = Mathf.Clamp(acceleration.y, -1f, 1f);


		// After clamping to -1..1, tilts at or under BaseAccelThreshold are ignored. Larger ones
		// add tilt times shiftSpeed each step, so holding a tilt keeps pushing until the clamp.
		if (!lockLeftRight && Mathf.Abs(acceleration.x) > this.BaseAccelThreshold)
		{
			this.offset.x += acceleration.x * this.shiftSpeed;
			this.offset.x = Mathf.Clamp(this.offset.x, -(shiftClamp * this.shiftIphoneMultiplier), this.shiftClamp * this.shiftIphoneMultiplier);
		}
		
		if (!lockUpDown && Mathf.Abs(acceleration.y) > this.BaseAccelThreshold)
		{
			this.offset.y += acceleration.y * this.shiftSpeed;			
			this.offset.y = Mathf.Clamp(this.offset.y, -this.shiftClamp, this.shiftClamp);
		}
		
		this.transform.localPosition = this.basePosition + this.offset;
	}
	
}
