/*
 * Keyframes a camera's position by letting the user move a separate CameraView object while
 * editing, while this component's own transform stays at the position stored in Awake. Update
 * counts touches, and once every touch and the left mouse button are released it calls OnTouchEnd.
 * OnTouchEnd moves the view to the touched point, and InsertOrUpdateCurrentFrame records the
 * view's position at the keyframe manager's current time. MoveToExactTime lets the base class
 * place this transform, then copies that result onto the view. Awake must find the CameraView and
 * KeyFrameManager objects by name.
 */
using UnityEngine;

public class AnimatedCamera: AnimatedIcon

{
	public CameraView CameraView{ get; set;}
	private bool isZooming = false;
	private bool isSingleTouching = false;
	private Vector3 cameraPosition;
	private bool _isEditing = false;
	/// <summary>
	/// Setting this shows or hides the view; with no view, only the flag changes.
	/// </summary>
	public override bool IsEditing
	{
		get
		{
			return _isEditing;
		}
	
		set
		{
			_isEditing = value;
			if(this.CameraView == null)
			{
				return;	
			}
			if(_isEditing)
			{
				this.CameraView.Show();
			}
			else
			{
				this.CameraView.Hide();
			}
		}
	}
	private bool _isPlaying = false;
	public override bool IsPlaying
	{
		get 
		{
			return _isPlaying;
		}
		set
		{
			// The camera snaps back only on a change from playing to stopped, so it doesn't stay
			// where playback left it.
			if(_isPlaying && !value)
			{
				transform.position = cameraPosition;
			}
			_isPlaying = value;
		}
	}
	
	protected override void Awake () 
	{
		base.Awake();
		XMLName = "AnimatedCamera";
		PrefabName = "Main Camera";
		if(GameObject.Find("CameraView")!=null)
		{
			this.CameraView = GameObject.Find("CameraView").GetComponent<CameraView>();
			this.CameraView.Hide();
		}
		// Captured once; IsPlaying and MoveToExactTime both restore the transform to this
		// position.
		cameraPosition = this.transform.position;
		GameObject obj = GameObject.Find("KeyFrameManager");
		if(obj != null)
		{
			keyFrameManager = obj.GetComponent<KeyFrameManager>();
		}
	}
	
	//mobile only 
	public override void OnTouchEnd(int fingerID)
	{
		// A pinch that just ended is not treated as a move.
		if(!isZooming && IsTouchAcceptibleForMove()) //its also touch end for "single finger motion"
		{
			Vector3 touchedScreenCoord = InputManager.GetInput();
			touchedScreenCoord.z = Camera.main.nearClipPlane;
			Ray camRay = Camera.main.ScreenPointToRay(touchedScreenCoord);
			// The ray is followed as far as the background is from the main camera, then z is
			// replaced by the view's own z, so a tap changes only x and y.
			Vector3 touchedPoint = camRay.GetPoint(Vector3.Distance(CameraView.Background.transform.position, Camera.main.transform.position));
			touchedPoint.z = this.CameraView.transform.position.z;
			this.CameraView.transform.position = touchedPoint;
		
			InsertOrUpdateCurrentFrame();
		}
		scaleBeginDist = 0.0f;
	}
		
	protected override void Update()
	{
		if(IsEditing)
		{
			if(Input.touchCount == 2)
			{
				isZooming = true;
				float deltaFingerDist = GetDeltaFingerScale();
				//Nasty hack, should be done by the scene manager...but oh well
				this.CameraView.transform.Translate(Vector3.forward*deltaFingerDist*120); 
				keyFrameManager.StoryEditor.CurrentScene.UpdateZIndexText();
			}
			else if(Input.touchCount == 1)
			{
				isSingleTouching = true;
			}
			
			else if(Input.touchCount == 0 && (isSingleTouching || isZooming) && !Input.GetMouseButton(0))
			{
				OnTouchEnd(0);
				isZooming = false;
				isSingleTouching = false;
			}
		}
	}
	
	private bool IsTouchAcceptibleForMove()
	{
		if(!IsEditing || CameraView.Background == null)
		{
			return false;
		}
		
		Vector3 touchedViewPoint = Camera.main.ScreenToViewportPoint(InputManager.GetInput());
		
		// Viewport coordinates run from 0 to 1; for example (0.5, 0.5) passes, but (0.1, 0.5) is
		// rejected.
		if(touchedViewPoint.x < 0.23 || touchedViewPoint.x > 0.77 ||  touchedViewPoint.y > 0.8 || touchedViewPoint.y < 0.2)
		{
			return false;
		}
		
		return true;
	}
	
	public override void InsertOrUpdateCurrentFrame()
	{
		float curTime = keyFrameManager.GetCurrentTime();
		// i counts the keyframes earlier than curTime; with times 0, 2 and 5 and curTime 3, i
		// becomes 2 and the new frame goes between 2 and 5. An exact time match overwrites that
		// keyframe instead.
		int i = 0;
		foreach(KeyFrame keyFrame in KeyFrames[CurrentTransition])
		{
			if(keyFrame.KeyTime == curTime)
			{
				keyFrame.Position = this.CameraView.transform.position;
				return;
			}
			else if(keyFrame.KeyTime < curTime)
			{
				i++;
			}
		}
		
		KeyFrames[CurrentTransition].Insert(i, new KeyFrame() {KeyTime = curTime, 
			   Position = this.CameraView.transform.position});
		keyFrameManager.SetActiveKeyFrameTime(curTime);
	}
	
	public override void SetCurrentTime(float time)
	{
		MoveToExactTime(time);
	}	
	
	public override void MoveToExactTime(float exactTime)
	{
		base.MoveToExactTime(exactTime);
		// Outside playback the interpolated position goes to the view and the camera returns to
		// its start.
		if(!_isPlaying && this.CameraView != null)
		{
			CameraView.transform.position = transform.position;	
			transform.position = cameraPosition;
		}
	}
	
	protected override void HandleEditorScaling()
	{
		if(Input.GetKey(KeyCode.LeftAlt))	
		{
			// Holding Alt and scrolling moves the view along its forward axis and records the
			// frame.
			this.CameraView.transform.Translate(Vector3.forward*Input.GetAxis("Mouse ScrollWheel")*10); 
			InsertOrUpdateCurrentFrame();
		}
	}
	
	private void HandleArrowKeyMovement()
	{
		float maxVelocity = 0.001f;
		
		if(Input.GetKey(KeyCode.DownArrow))
		{
			this.CameraView.transform.Translate(Vector3.down*maxVelocity);
		}
		if(Input.GetKey(KeyCode.UpArrow))
		{
			this.CameraView.transform.Translate(Vector3.up*maxVelocity);
		}
		if(Input.GetKey(KeyCode.LeftArrow))
		{
			this.CameraView.transform.Translate(Vector3.left*maxVelocity);
		}
		if(Input.GetKey(KeyCode.RightArrow))
		{
			this.CameraView.transform.Translate(Vector3.right*maxVelocity);
		}
	}
}
