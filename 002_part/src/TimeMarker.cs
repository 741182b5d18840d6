/*
 * Lets the user drag the marker along the keyframe bar to scrub time. A press from touch or mouse
 * starts a drag. Each Update then moves the marker to the pointer, clamped to the bar. It converts
 * the marker's x to a time through KeyFrameManager, updates the time text and poses all scene
 * icons at that time. The drag ends on release, or after 0.8 seconds without an OnTouch call.
 */
using UnityEngine;

public class TimeMarker : MonoBehaviour, Touchable {

	private KeyFrameManager keyFrameManager;
	private StoryEditor storyEditor;
	private bool isBeingDrug = false;
	private float leftThreshhold;
	private float rightThreshhold;
	private float timeSinceLastTouch = 0f;
	private int touchableLayerMask;
	private RaycastHit hit;

	public Camera mainCamera;
	// Use this for initialization
	void Start () {
		this.gameObject.layer = LayerMask.NameToLayer("Touchable");
		keyFrameManager = GameObject.Find("KeyFrameManager").GetComponent<KeyFrameManager>();
		storyEditor = GameObject.Find("StoryEditor").GetComponent<StoryEditor>();
		// Bar bounds are fixed at Start. With the bar at x 0 and a length of 4, the marker is kept
		// within -2 to 2.
		this.leftThreshhold = keyFrameManager.transform.position.x - (keyFrameManager.LengthOfBar / 2f);
		this.rightThreshhold = this.leftThreshhold + keyFrameManager.LengthOfBar;
		this.touchableLayerMask = 1 << LayerMask.NameToLayer("Touchable");
	}
	
	void Update() {
		if (isBeingDrug) {
			timeSinceLastTouch += Time.deltaTime;
			// OnTouch resets this timer, so a drag lapses when touch updates stop arriving.
			if (timeSinceLastTouch > .8f) {
				isBeingDrug = false;
				return;
			}
			MoveToInput();
		}
	}
	/** Touchable interface **/
	public void OnTouchBegin(int fingerID) {
		OnMouseDown();
	}
	public void OnTouch(int fingerID) {
		this.timeSinceLastTouch = 0f;
		
	}
	public void OnTouchEnd(int fingerID) {
		OnMouseUp();
		
	}

	void OnMouseDown() {
		timeSinceLastTouch = 0f;
		isBeingDrug = true;
	}

	void OnMouseUp() {
		isBeingDrug = false;
	}

	private void MoveToInput() {
		Vector3 screenPosition = InputManager.GetInput();
		// Depth from the camera to the marker, so the converted point lies in the marker's plane.
		screenPosition.z = this.transform.position.z - mainCamera.transform.position.z;
		screenPosition = mainCamera.ScreenToWorldPoint(screenPosition);
		screenPosition.z = this.transform.position.z;
		screenPosition.y = this.transform.position.y;
		if (screenPosition.x < leftThreshhold) {
			screenPosition.x = leftThreshhold;
		} else if (screenPosition.x > rightThreshhold) {
			screenPosition.x = rightThreshhold;
		} 
		this.transform.position = screenPosition;
		UpdateKeyFrameManagerTime();
	}

	public void UpdateKeyFrameManagerTime() {
		// Only the shown time and the icon poses change; the active keyframe and the event text
		// stay as they were.
		float time = keyFrameManager.XPositionToTime(this.transform.position.x);
		keyFrameManager.UpdateTimeText(time);
		storyEditor.CurrentScene.MoveAllAnimatedIconsToExactTime(time);
	}


}
