/*
 * Editor that extends StoryPlayer. Start loads the scene chosen in Globals in edit mode and opens
 * its transition in. The toolbar callbacks mostly forward to CurrentScene and its KeyFrameManager.
 * Switching transitions creates the In or Out transition on first use and highlights the chosen
 * tab by scale. Opening the out transition seeds each icon's first out pose from its last in pose.
 */
using UnityEngine;
using System.Collections;

public class StoryEditor : StoryPlayer {

	public GameObject ListItemPrefab;
	private Transform transitionInObj;
	private Transform transitionOutObj;
	private UITextField eventTextField;

	#region initialization
	protected override IEnumerator Start () {
		transitionInObj = GameObject.Find("TransitionIn").transform;
		transitionOutObj = GameObject.Find("TransitionOut").transform;
		eventTextField = GameObject.Find("EventTextField").GetComponent<UITextField>();
		
		CurrentSceneId = Globals.CurrentSceneID;
		CurrentScene = InstantiateScene(CurrentSceneId, new Vector3(0, 0, 0), true);
		// Set before the transition is chosen, so later scene calls run in edit mode.
		Scene.isEditMode = true;
		CurrentScene.ListItemPrefab = ListItemPrefab;
		ChangeToTransitionIn();
		yield break;
	}
	#endregion
	
	#region toolbar callbacks
	public void Save () {
		// The focused icon's current pose is written as a keyframe before the scene is written
		// out.
		CurrentScene.FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
		CurrentScene.SaveXML();
	}

	public void Play () {
		// The current pose is only committed when a keyframe already exists at the shown time.
		// Otherwise playback starts without adding one.
		if (CurrentScene.FocusedAnimatedIcon.HasKeyFrameAtTime(CurrentScene.KeyFrameManager.GetCurrentTime())) {
			CurrentScene.FocusedAnimatedIcon.InsertOrUpdateCurrentFrame();
		}
		CurrentScene.PlayFromEditor();
	}

	public void MoveZBackward () {
		CurrentScene.MoveZBackward();
	}

	public void MoveZForward () {
		CurrentScene.MoveZForward();
	}

	public void RotateRight () {
		CurrentScene.RotateRight();
	}

	public void RotateLeft () {
		CurrentScene.RotateLeft();
	}

	public void ChangeToTransitionIn () {
		if (CurrentScene.TransitionIn == null) {
			Transition transitionIn = new Transition();
			transitionIn.Phase = Phase.In;
			transitionIn.Scene = CurrentScene;
			CurrentScene.TransitionIn = transitionIn;
		}
		CurrentScene.CurrentTransition = CurrentScene.TransitionIn;
		CurrentScene.MoveAllAnimatedIconsToExactTime(0f);
		// The chosen transition's button is enlarged and the other shrunk.
		transitionInObj.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		transitionOutObj.localScale = new Vector3(.6f, .6f, .6f);
		UpdateSceneLengthText();
	}

	public void UpdateSceneWithNewKeyTime(float time) {
		CurrentScene.MoveAllAnimatedIconsToExactTime(time);
		// The key is only read: GetKeyFrameAtTime would add one where there is none (for the
		// camera, at the editor's own view rather than the frame's).
		KeyFrame key = CurrentScene.FocusedAnimatedIcon.HasKeyFrameAtTime(time) ? CurrentScene.FocusedAnimatedIcon.GetKeyFrameAtTime(time) : null;
		if (key != null && key.EventName != null) {
			eventTextField.Text = key.EventName;
		} else {
			eventTextField.Text = string.Empty;
		}
	}

	public void ChangeSceneLength () {
		// Empty, non-numeric and non-positive text is not taken (a zero length breaks the time and
		// position mapping); the field shows the current length again.
		float newLength;
		// For example "abc", "" or "0" are rejected and "2.5" is accepted.
		if (!float.TryParse(GameObject.Find("SceneTime").GetComponent<UITextField>().Text, out newLength) || !(newLength > 0)) {
			UpdateSceneLengthText();
			return;
		}
		CurrentScene.CurrentTransition.Length = newLength;
		// Only the icon positions depend on the length, so they are redrawn. Key times are kept,
		// so a key past a shorter length lands beyond the bar.
		CurrentScene.KeyFrameManager.DrawKeyFramePoints(CurrentScene.FocusedAnimatedIcon.KeyFrames[CurrentScene.CurrentTransition]);
	}

	public void UpdateSceneLengthText () {
		GameObject.Find("SceneTime").GetComponent<UITextField>().Text = CurrentScene.CurrentTransition.Length.ToString();
	}

	public void UpdateKeyframeEventName () {
		// GetCurrentKeyFrameTime creates an icon at time 0 when none is active, so the name goes
		// to the key at 0 in that case.
		KeyFrame key = CurrentScene.FocusedAnimatedIcon.GetKeyFrameAtTime(CurrentScene.KeyFrameManager.GetCurrentKeyFrameTime());
		if (key != null) {
			key.EventName = eventTextField.Text;
		}
	}

	public void Home () {
		Application.LoadLevel("MainMenu");
	}

	public void ChangeToTransitionOut () {
		if (CurrentScene.TransitionOut == null) {
			Transition transitionOut = new Transition();
			transitionOut.Phase = Phase.Out;
			transitionOut.Scene = CurrentScene;
			CurrentScene.TransitionOut = transitionOut;
		}
		CurrentScene.CurrentTransition = CurrentScene.TransitionOut;
		if (CurrentScene.TransitionIn != null) {
			foreach (AnimatedIcon icon in CurrentScene.AnimatedIcons) {
				// Icons with no in keyframes are left as they are.
				if (icon.KeyFrames[CurrentScene.TransitionIn].Count == 0) {
					continue;
				} else {
					// The last in keyframe is used as the pose the out transition starts from.
					// Event names are not copied.
					KeyFrame keyframe = icon.KeyFrames[CurrentScene.TransitionIn][icon.KeyFrames[CurrentScene.TransitionIn].Count - 1];
					// With no out keyframes, a copy of that pose is added at time 0. Otherwise the
					// first out keyframe's pose is overwritten and its time kept.
					if (icon.KeyFrames[icon.CurrentTransition].Count == 0) {
						KeyFrame keyframeNew = new KeyFrame() {
							KeyTime = 0f,
							Position = keyframe.Position,
							Rotation = keyframe.Rotation,
							Scale = keyframe.Scale
						};
						icon.KeyFrames[icon.CurrentTransition].Add(keyframeNew);
					} else {
						icon.KeyFrames[CurrentScene.TransitionOut][0].Position = keyframe.Position;
						icon.KeyFrames[CurrentScene.TransitionOut][0].Rotation = keyframe.Rotation;
						icon.KeyFrames[CurrentScene.TransitionOut][0].Scale = keyframe.Scale;
					}
					
				}
			}
		}
		CurrentScene.MoveAllAnimatedIconsToExactTime(0f);
		transitionInObj.localScale = new Vector3(.6f, .6f, .6f);
		transitionOutObj.localScale = new Vector3(1.1f, 1.1f, 1.1f);
		UpdateSceneLengthText();
		CurrentScene.KeyFrameManager.DrawKeyFramePoints(CurrentScene.FocusedAnimatedIcon.KeyFrames[CurrentScene.CurrentTransition]);
	}

	public void SelectPreviousKeyFrame () {
		CurrentScene.KeyFrameManager.MoveToPrevKeyFrame();
	}

	public void SelectNextKeyFrame () {
		CurrentScene.KeyFrameManager.MoveToNextKeyFrame();
	}

	#endregion
}
