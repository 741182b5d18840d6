/*
 * Shows the focused animated icon's keyframes for the current transition as icons along a
 * horizontal bar, and maps between bar x positions and times. The dictionary of icons keyed by key
 * time is the shared state: GetOrInsertKeyFrameIcon fills it, and DrawKeyFramePoints, the drag
 * code in Update and RemoveKeyframe clear or rebuild it. Selecting a time goes through
 * SetActiveKeyFrameTime, which poses the scene through StoryEditor and moves the time text and
 * marker. Clicking the bar selects a time and snaps it to a nearby key. Dragging the active icon
 * with Control held moves one keyframe, or with Left Shift also every later one.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyFrameManager : MonoBehaviour, Touchable {

	public Camera mainCamera;

	public KeyFrameIcon KeyFrameIconPrefab;

	/// <summary>
	/// Keyed by exact float key time, so a lookup only finds an icon when the time matches bit for
	/// bit.
	/// </summary>
	private Dictionary<float, KeyFrameIcon> icons;

	public StoryEditor StoryEditor {get; set;}

	private KeyFrameIcon activeKeyFrameIcon;

	private SpriteText timeText;

	private TimeMarker timeMarker;

	/// <summary>
	/// The time shown on the bar. It can differ from the active icon's KeyTime once the marker or a
	/// drag moves the time text.
	/// </summary>
	private float activeKeyFrameTime;

	private bool isDraggingIcon = false;

	/// <summary>
	/// Once Left Shift is seen during a Control drag, this stays true until the drag is released.
	/// </summary>
	private bool isDraggingIconGroup = false;

	public float LengthOfBar {get; set;}

	private float newKeyTimeFromDrag;


	private void Awake () {
		icons = new Dictionary<float, KeyFrameIcon>();
		this.gameObject.layer = LayerMask.NameToLayer("Touchable");
		this.StoryEditor = GameObject.Find("StoryEditor").GetComponent<StoryEditor>();
		timeText = GameObject.Find("TimeText").GetComponent<SpriteText>();
		timeMarker = GameObject.Find("TimeMarker").GetComponent<TimeMarker>();
		// Captured once here, so later changes to the bar's scale are not reflected in the
		// conversions that use it.
		LengthOfBar = this.transform.localScale.x;
	}

	public float GetCurrentTime() {
		// With no active icon the shown time is reset to 0 as well as returned.
		if (activeKeyFrameIcon == null) {
			activeKeyFrameTime = 0f;
		}
		return activeKeyFrameTime;
	}

	public float GetCurrentKeyFrameTime() {
		if (activeKeyFrameIcon == null) {
			// Creates and registers an icon at time 0 if none is active, without marking it active
			// or updating the scene.
			activeKeyFrameIcon = GetOrInsertKeyFrameIcon(0f);
		}
		return activeKeyFrameIcon.KeyTime;
	}

	#region keyframe functions
	public void RemoveKeyframe () {
		// Only removes when the shown time is still the active icon's key time; moving the marker
		// off the key makes this a no-op.
		if (activeKeyFrameIcon != null && activeKeyFrameTime == activeKeyFrameIcon.KeyTime) {
			Destroy(activeKeyFrameIcon.gameObject);
			icons.Remove(activeKeyFrameTime);
			// remove keyframe at current time
			this.StoryEditor.CurrentScene.FocusedAnimatedIcon.RemoveKeyFrame(activeKeyFrameTime);
			activeKeyFrameIcon = null;
			activeKeyFrameTime = 0f;
			// After removal, jumps to the first keyframe left in the list, if any; with none left
			// the shown time stays 0.
			if (this.StoryEditor.CurrentScene.FocusedAnimatedIcon.KeyFrames[this.StoryEditor.CurrentScene.FocusedAnimatedIcon.CurrentTransition].Count > 0) {
				float time = this.StoryEditor.CurrentScene.FocusedAnimatedIcon.KeyFrames[this.StoryEditor.CurrentScene.FocusedAnimatedIcon.CurrentTransition][0].KeyTime;
				this.StoryEditor.CurrentScene.MoveAllAnimatedIconsToExactTime(time);
				SetActiveKeyFrameTime(time);
			}
			
		}
	}

	public void DrawKeyFramePoints(List<KeyFrame> keyFrames) {
		// Destroys every existing icon first, so the bar shows only the given list.
		ClearIcons();
		foreach (KeyFrame keyFrame in keyFrames) {
			GetOrInsertKeyFrameIcon(keyFrame.KeyTime);
		}
		if (keyFrames.Count > 0) {
			SetActiveKeyFrameTime(keyFrames[0].KeyTime);
		}
	}

	public void SetActiveKeyFrameTime (float time) {
		if (activeKeyFrameIcon != null) {
			activeKeyFrameIcon.SetAsInactive();
		}
		KeyFrameIcon keyFrameIcon = GetOrInsertKeyFrameIcon(time);
		keyFrameIcon.SetAsActive();
		activeKeyFrameIcon = keyFrameIcon;
		activeKeyFrameTime = keyFrameIcon.KeyTime;
		// The editor poses all icons at this time and refreshes the event text field.
		this.StoryEditor.UpdateSceneWithNewKeyTime(time);
		UpdateTimeText(time);
	}

	public void UpdateTimeText(float time) {
		activeKeyFrameTime = time;
		// For example 1.5 shows as "1.50 /".
		timeText.Text = string.Format("{0:0.00}", time) + " /";
		// Example with LengthOfBar 4 and a transition length of 2: time 1.5 gives 2 * 1.5 - 2 = 1.
		float x = TimeToXPositionOnBar(time);
		timeMarker.transform.position = new Vector3(x, timeMarker.transform.position.y, timeMarker.transform.position.z);
	}
	#endregion

	void Update() {
		// Holding Control drags the active icon along the bar, once an icon is active.
		if ((Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl)) && activeKeyFrameIcon != null) {
			float minX = this.transform.position.x - (LengthOfBar / 2f);
			float maxX = minX + LengthOfBar;
			Vector3 screenPosition = InputManager.GetInput();
			// Distance from the camera to the icon's plane, so ScreenToWorldPoint lands at the
			// icon's depth; y and z are then pinned so the icon only slides along the bar.
			screenPosition.z = activeKeyFrameIcon.transform.position.z - mainCamera.transform.position.z;
			screenPosition = mainCamera.ScreenToWorldPoint(screenPosition);
			screenPosition.z = activeKeyFrameIcon.transform.position.z;
			screenPosition.y = activeKeyFrameIcon.transform.position.y;
			if (screenPosition.x < minX) {
				screenPosition.x = minX;
			} else if (screenPosition.x > maxX) {
				screenPosition.x = maxX;
			} 
			activeKeyFrameIcon.transform.position = screenPosition;
			// Only the shown time follows the drag; the keyframe data is changed on release.
			newKeyTimeFromDrag = XPositionToTime(screenPosition.x);
			UpdateTimeText(newKeyTimeFromDrag);
			isDraggingIcon = true;
			isDraggingIconGroup = Input.GetKey(KeyCode.LeftShift) ? true : isDraggingIconGroup;
		} else if (isDraggingIcon) {
			// Release: diff is how far the key moved. The old icon is dropped from the dictionary
			// so SetActiveKeyFrameTime can create one at the new time.
			float diff = newKeyTimeFromDrag - activeKeyFrameIcon.KeyTime;
			float time = activeKeyFrameIcon.KeyTime;
			isDraggingIcon = false;
			icons.Remove(time);
			Destroy(activeKeyFrameIcon.gameObject);

			// Group drag shifts every keyframe at or after the dragged one by diff. The list is
			// rebuilt in its original order, then redrawn.
			if (isDraggingIconGroup) {
				List<KeyFrame> oldKeyFrames = StoryEditor.CurrentScene.FocusedAnimatedIcon.KeyFrames[StoryEditor.CurrentScene.CurrentTransition];
				StoryEditor.CurrentScene.FocusedAnimatedIcon.KeyFrames[StoryEditor.CurrentScene.CurrentTransition] = new List<KeyFrame>();
				foreach (KeyFrame k in oldKeyFrames) {
					if (k.KeyTime >= time) {
						k.KeyTime += diff;
					}
					StoryEditor.CurrentScene.FocusedAnimatedIcon.KeyFrames[StoryEditor.CurrentScene.CurrentTransition].Add (k);
				}
				DrawKeyFramePoints (oldKeyFrames);
			} else {
				// Destroy only takes effect at the end of the frame, so the old icon's KeyTime can
				// still be read here.
				this.StoryEditor.CurrentScene.FocusedAnimatedIcon.UpdateKeyFrame(activeKeyFrameIcon.KeyTime, newKeyTimeFromDrag);
			}
			
			isDraggingIconGroup = false;
			SetActiveKeyFrameTime(newKeyTimeFromDrag);
		}
	}

	private KeyFrameIcon GetOrInsertKeyFrameIcon(float time) {
		KeyFrameIcon keyFrameIcon;
		if (!icons.ContainsKey(time)) {
			float minX = -(this.transform.localScale.x / 2f);
			// Example with localScale.x and LengthOfBar 4 and a transition length of 2: time 1
			// gives x = -2 + (4 / 2) * 1 = 0.
			float x = minX + ((this.LengthOfBar / this.StoryEditor.CurrentScene.CurrentTransition.Length) * time);
			keyFrameIcon = (KeyFrameIcon) Instantiate(KeyFrameIconPrefab);
			keyFrameIcon.transform.parent = this.transform;
			// Placed slightly below the bar and one unit nearer the camera.
			keyFrameIcon.transform.position = new Vector3(x, this.transform.position.y - .04f, this.transform.position.z - 1f);
			// New icons start inactive; SetActiveKeyFrameTime activates the one it selects.
			keyFrameIcon.SetAsInactive();
			keyFrameIcon.KeyTime = time;
			keyFrameIcon.KeyFrameManager = this;
			icons.Add(time, keyFrameIcon);
		} else {
			keyFrameIcon = icons[time];
		}
		return keyFrameIcon;
	}

	public void MoveToNextKeyFrame () {
		KeyFrameIcon nextIcon = null;
		foreach (KeyFrameIcon icon in icons.Values) {
			// Picks the smallest key time greater than the active icon's. This expects an active
			// icon.
			if (icon.KeyTime <= activeKeyFrameIcon.KeyTime) {
				continue;
			} else if (nextIcon == null) {
				nextIcon = icon;
			} else if (icon.KeyTime < nextIcon.KeyTime) {
				nextIcon = icon;
			}
		}
		if (nextIcon != null) {
			SetActiveKeyFrameTime(nextIcon.KeyTime);
		}
	}

	public void MoveToPrevKeyFrame () {
		KeyFrameIcon prevIcon = null;
		foreach (KeyFrameIcon icon in icons.Values) {
			// Picks the largest key time smaller than the active icon's.
			if (icon.KeyTime >= activeKeyFrameIcon.KeyTime) {
				continue;
			} else if (prevIcon == null) {
				prevIcon = icon;
			} else if (icon.KeyTime > prevIcon.KeyTime && icon.KeyTime < activeKeyFrameIcon.KeyTime) {
				prevIcon = icon;
			}
		}
		if (prevIcon != null) {
			SetActiveKeyFrameTime(prevIcon.KeyTime);
		}
	}

	private void ClearIcons () {
		foreach (KeyFrameIcon icon in icons.Values) {
			Destroy(icon.gameObject);
		}
		icons.Clear();
	}
	
	void OnMouseDown() {
		OnTouchBegin(0);
	}

	/** Touchable functions **/
	public void OnTouchBegin(int fingerID) {
		RaycastHit hit = new RaycastHit();
		float time = 0f;
		// This mask selects only the Touchable layer for the raycast.
		int touchableLayerMask = 1 << LayerMask.NameToLayer("Touchable");
		// The ray reaches 10 units beyond the bar's depth. If nothing is hit, time stays 0 and the
		// bar selects time 0.
		if (Physics.Raycast(mainCamera.ScreenPointToRay(InputManager.GetInput()), out hit, this.transform.position.z - mainCamera.transform.position.z + 10f, touchableLayerMask)) {
			// A hit on another touchable object leaves the selection unchanged.
			if (hit.collider.GetComponent<KeyFrameManager>() == null) {
				return;
			}
			time = XPositionToTime(hit.point.x);
			// Snap range is 5% of the transition length. With a length of 10 it is 0.5, so a click
			// at 3.3 snaps to a key at 3.0. If several keys are in range, the last one enumerated
			// wins.
			float deltaX = StoryEditor.CurrentScene.CurrentTransition.Length * .05f;
			// snapping to nearby keyframe
			foreach (float keyTime in icons.Keys) {
				if (Mathf.Abs(keyTime - time) < deltaX) {
					time = keyTime;
				}
			}
		}
		SetActiveKeyFrameTime(time);
	}

	public float XPositionToTime(float x) {
		x -= this.transform.position.x;
		float offset = this.transform.localScale.x / 2f;
		// Inverse of TimeToXPositionOnBar, measured from the bar's own x. With the bar at 0, a
		// width of 4 and a length of 2, x = 1 gives (1 + 2) / 2 = 1.5.
		return ((x + offset) / (LengthOfBar / this.StoryEditor.CurrentScene.CurrentTransition.Length));
	}

	public float TimeToXPositionOnBar(float time) {
		float offset = this.transform.localScale.x / 2f;
		return (((LengthOfBar / this.StoryEditor.CurrentScene.CurrentTransition.Length) * time) - offset);
	}
	
	public void OnTouchEnd(int fingerID) {

	}
	
	public void OnTouch(int fingerID) {
	}
}
