/*
 * Plays back, scrubs and edits keyframe animation for one scene object, keeping a separate
 * time-sorted keyframe list per Transition. LoadFromXML configures the object, its sprite and its
 * nested child icons and fills that list, and WriteXML writes the name and current keyframes back.
 * During play a caller feeds UpdatePosition frame deltas; it advances keyFrameIndex and two
 * segment timers and interpolates anchor, position, rotation, scale and opacity. SetCurrentTime
 * and MoveToExactTime reset those timers when seeking. In edit mode drags and two-finger pinches
 * move or scale the object, and releasing stores the pose as a keyframe at the KeyFrameManager's
 * current time.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

public class AnimatedIcon : MonoBehaviour, Touchable {
	/// <summary>
	/// Backing field for CurrentTransition; the keyframe methods look up KeyFrames through it.
	/// </summary>
	private Transition _currentTransition;
	public Transition CurrentTransition {
		get { return _currentTransition; }
		// Assigning a transition also creates the dictionary and an empty list for it when
		// missing, so later KeyFrames[CurrentTransition] lookups find a list; an existing list is
		// kept, not cleared.
		set { 
			_currentTransition = value;
			if(KeyFrames == null) {
				KeyFrames = new Dictionary<Transition, List<KeyFrame>>();
			}
			
			if(!KeyFrames.ContainsKey(_currentTransition)) {
				KeyFrames.Add(_currentTransition, new List<KeyFrame>());
			}
		}
	}
	
	/// <summary>
	/// One keyframe list per transition, kept in ascending KeyTime order by AddKeyframeToList,
	/// GetKeyFrameAtTime and InsertOrUpdateCurrentFrame; playback and seeking rely on that order.
	/// </summary>
	public Dictionary<Transition, List<KeyFrame>> KeyFrames { get; set; }
	public virtual bool IsPlaying { get; set; }
	public virtual bool IsEditing { get; set; }
	public string PrefabName { get; set; }
	public bool IsLoaded { get; set; }
	public float IconWidth { get; set; }
	public float IconHeight { get; set; }
	public bool IsAECamera { get; set; }
	public bool IsAEIcon { get; set; }
	public Vector3 AEAnchorPoint { get; set; }
	/// <summary>
	/// Set true when UpdatePosition interpolates an anchor or MoveToExactTime finds one;
	/// SetPositionWithAnchorPoint offsets by AEAnchorPoint only while it is set, and Start clears
	/// it.
	/// </summary>
	public bool HasAnchorPoint { get; set; }
	public string ParentName { get; set; }
	public bool HasAEParent { get; set; }
	/// <summary>
	/// Position as last passed to SetPositionWithAnchorPoint, before the anchor and parent offsets
	/// are added.
	/// </summary>
	public Vector3 CurrentAEPosition { get; set; }
	public float CompositionWidth { get; set; }
	public float CompositionHeight { get; set; }

	/// <summary>
	/// Set by a touch that begins in edit mode away from the time marker; Update follows the
	/// pointer while it holds, and OnTouchEnd clears it.
	/// </summary>
	private bool isBeingDrug;
	/// <summary>
	/// Index of the last keyframe reached during playback; -1 when the time lies before the first
	/// keyframe.
	/// </summary>
	private int keyFrameIndex;
	/// <summary>
	/// Keeps UpdatePosition from reapplying the final pose on every call after the end is reached.
	/// </summary>
	private bool hasSetLastPos;
	/// <summary>
	/// Duration of the current segment, from keyframe keyFrameIndex to the next one.
	/// </summary>
	private float timeLengthBetweenKeyFrames;
	/// <summary>
	/// Time elapsed inside that segment; UpdatePosition adds each delta and resets it to 0 when
	/// moving on.
	/// </summary>
	private float timeSpentOnCurrentKeyFrame;
	/// <summary>
	/// Found by object name in Awake and left null when no such object exists;
	/// InsertOrUpdateCurrentFrame needs it for the current time.
	/// </summary>
	protected KeyFrameManager keyFrameManager;
	/// <summary>
	/// World-space distance from the icon to the touch point at touch begin, subtracted while
	/// dragging so the icon does not jump to the finger.
	/// </summary>
	private Vector3 anchorOffset;

	/// <summary>
	/// Finger distance at the previous pinch frame; 0 means no baseline yet.
	/// </summary>
	protected float scaleBeginDist;
	
	/// <summary>
	/// Element name that WriteXML writes and that ends LoadFromXML's read loop;
	/// GetLerpTimeBetweenKeyFrames also compares it with "AnimatedCamera".
	/// </summary>
	public string XMLName;
	
	public List<IconComment> IconComments = new List<IconComment>();
	
	/// <summary>
	/// A text note tied to a time, read from Comment elements.
	/// </summary>
	public class IconComment {
		public string 	Comment;
		public float 	Time;
	}
	
	/// <summary>
	/// Icons loaded from nested AnimatedIcon elements and reparented under this one.
	/// </summary>
	private List<AnimatedIcon> childrenIcons = new List<AnimatedIcon>();
	
	/// <summary>
	/// Sets XMLName before any XML is read or written, and looks up the shared KeyFrameManager by
	/// object name.
	/// </summary>
	protected virtual void Awake () {
		XMLName = "AnimatedIcon";

		GameObject keyFrameManagerObject = GameObject.Find("KeyFrameManager");
		if(keyFrameManagerObject != null) {
			keyFrameManager = keyFrameManagerObject.GetComponent<KeyFrameManager>();
		}
	}

	/// <summary>
	/// Unity runs this as a coroutine because it returns IEnumerator. Colliders and segment timing
	/// are set up only when a transition was assigned before Start.
	/// </summary>
	protected IEnumerator Start() {
		gameObject.layer = LayerMask.NameToLayer("Touchable");
		
		if(CurrentTransition != null) {
			if(GetComponent<Collider>() != null) {
				// Only the icon the scene currently focuses keeps its own collider enabled.
				if(CurrentTransition.Scene.FocusedAnimatedIcon != this) {
					GetComponent<Collider>().enabled = false;
				}
				
				BoxCollider bc = GetComponent<Collider>() as BoxCollider;
				
				if(bc) {
					bc.size += new Vector3(0, 0, 5); 
				}
			}
			
			/* Set time laps between frames */
			if(KeyFrames[CurrentTransition].Count > 1 && timeLengthBetweenKeyFrames == 0) {
				// Left alone when a seek already set a segment length. The first segment runs from
				// 0 to the first keyframe when that lies after 0, otherwise between the first two:
				// frames at 0.5 and 2 give 0.5, frames at 0 and 1.5 give 1.5.
				if(KeyFrames[CurrentTransition][0].KeyTime > 0) {
					timeLengthBetweenKeyFrames = KeyFrames[CurrentTransition][0].KeyTime;
				} else {
					timeLengthBetweenKeyFrames = KeyFrames[CurrentTransition][1].KeyTime - KeyFrames[CurrentTransition][0].KeyTime;
				}
			}
			// Descendant colliders are disabled one frame later, so children attached during the
			// first frame are included.
			yield return null;
			
			DisableChildrenBoxColliders(transform);
		}
		// Cleared on every Start, with or without a transition, so positioning ignores the anchor
		// until playback or a seek supplies one.
		HasAnchorPoint = false;
	}
	
	/// <summary>
	/// Walks the whole hierarchy below parent depth-first, disabling every collider found; the
	/// parent's own collider is untouched.
	/// </summary>
	private void DisableChildrenBoxColliders(Transform parent) {
		foreach(Transform child in parent) {
			if(child.GetComponent<Collider>()) {
				child.GetComponent<Collider>().enabled = false;
			}
			DisableChildrenBoxColliders(child);
		}
	}
	
	/// <summary>
	/// Writes only the prefab name and the keyframes of the current transition, each through
	/// KeyFrame.WriteXML, inside an element named by XMLName.
	/// </summary>
	public void WriteXML(XmlWriter writer)	{
		writer.WriteStartElement(XMLName);
		writer.WriteAttributeString("Name", PrefabName);
		
		
		writer.WriteStartElement("KeyFrames");
		
		foreach(KeyFrame kFrame in KeyFrames[CurrentTransition]) {
			kFrame.WriteXML(writer);
		}
		
		
		writer.WriteFullEndElement();
		
		writer.WriteFullEndElement();
	}
	
	/// <summary>
	/// Expects the reader on this icon's start element; reads its attributes, then consumes child
	/// nodes until the end element named by XMLName, where the reader is left.
	/// </summary>
	public void LoadFromXML(XmlReader reader) { 
		PrefabName 			= reader.GetAttribute("Name");
		
		string iconWidth = reader.GetAttribute("Width");
		string iconHeight = reader.GetAttribute("Height");
		string iconPath = reader.GetAttribute("path");
		string compWidth = reader.GetAttribute("CompositionWidth");
		string compHeight = reader.GetAttribute("CompositionHeight");
		IsAECamera = false;
		IsAEIcon = false;
		
		// Width and Height together mark an AE icon; CompositionWidth and CompositionHeight must
		// then be present too, since float.Parse throws on null.
		if(iconWidth != null && iconHeight != null) {
			IsAEIcon = true;
			
			// The invariant culture makes "1.5" parse with a dot as the decimal separator on every
			// system locale.
			IconWidth = float.Parse(iconWidth, System.Globalization.CultureInfo.InvariantCulture);
			IconHeight = float.Parse(iconHeight, System.Globalization.CultureInfo.InvariantCulture);
			
			CompositionWidth = float.Parse(compWidth, System.Globalization.CultureInfo.InvariantCulture);
			CompositionHeight = float.Parse(compHeight, System.Globalization.CultureInfo.InvariantCulture);
			
			if(PrefabName == "Main Camera") {
				IsAECamera = true;
				
				GetComponent<Camera>().orthographic = true;
				// An orthographic size of half the height makes the camera's view exactly
				// IconHeight units tall.
				GetComponent<Camera>().orthographicSize = IconHeight / 2;
				

			} else if(iconPath != null && iconPath != string.Empty) {
				/* Set sprite */
				UISprite sprite = GetComponentInChildren<UISprite>();
				
				if(sprite == null) {
					Debug.LogWarning("'" + name + "' probably is missing png in Resources/AfterEffects/Scene_XX/...");
				} else {
					// The atlas path is built from Globals.CurrentSceneID, which must already hold
					// the scene being loaded.
					UIAtlas atlas = (UIAtlas)Resources.Load("AfterEffects/Scene_" + Globals.CurrentSceneID + "/scene_" + Globals.CurrentSceneID + "_atlas", typeof(UIAtlas));
	
					sprite.atlas = atlas;
					
					// The sprite name comes from the GameObject's name, not PrefabName, with the
					// part from the last dot removed: "tree.png" gives "tree".
					int spriteExtPos = name.LastIndexOf(".");
					
					if(name.LastIndexOf(".") < 0) {
						Debug.LogWarning("'" + name + "' is probably using a psd as the source, not a png");
						// Without a dot the first sprite in the atlas is used.
						sprite.spriteName = sprite.atlas.spriteList[0].name;
					} else {
						string spriteName = name.Substring(0, spriteExtPos);
						
						// When no atlas sprite matches, the sprite keeps whatever spriteName it
						// already had.
						foreach(UIAtlas.Sprite sp in sprite.atlas.spriteList) {
							if(spriteName == sp.name) {
								sprite.spriteName = sp.name;
								break;
							}
						}
					}
					
					
					sprite.transform.localScale = new Vector3(IconWidth, IconHeight, 1);
				}
			}
		} 
		
		if(PrefabName == "BG" || PrefabName == "bg") {
			tag = "Background";
		}
		
		// Stops on the first end element named XMLName; nested elements are consumed inside the
		// loop, so their end elements never reach this check.
		while(reader.Read() && (reader.NodeType != XmlNodeType.EndElement || (reader.NodeType == XmlNodeType.EndElement && reader.Name != XMLName))) {
			if(reader.Name == "KeyFrames") {
				// Replaces any existing list for the transition, then reads KeyFrame children up
				// to the KeyFrames end element, inserting each in time order.
				KeyFrames[CurrentTransition] = new List<KeyFrame>();
				
				while(reader.Read() && (reader.NodeType != XmlNodeType.EndElement || (reader.NodeType == XmlNodeType.EndElement && reader.Name != "KeyFrames") )) {
					if(reader.Name == "KeyFrame") {
						KeyFrame keyFrame = new KeyFrame();
						keyFrame.LoadFromXML(reader);
						
						AddKeyframeToList(KeyFrames[CurrentTransition], keyFrame);
					}
				}
			}
			else if(reader.Name == "AnimatedIcon") {
				string iconName = reader.GetAttribute("Name");
				string width = reader.GetAttribute("Width");
				
				AnimatedIcon aIcon;
				
				if(width != null && width != string.Empty) { // Is an after effects icon
					aIcon = CurrentTransition.Scene.GetAEAnimatedIcon(iconName);
				} else {
					aIcon = CurrentTransition.Scene.GetAnimatedIcon(iconName);
				}
				
				// A non-empty parent attribute makes the child offset its position by this icon's
				// size in SetPositionWithAnchorPoint.
				aIcon.ParentName = reader.GetAttribute("parent");
				if(aIcon.ParentName != null && aIcon.ParentName != string.Empty) {
					aIcon.HasAEParent = true;
				}
				aIcon.CurrentTransition = CurrentTransition;
				// The child shares this transition and reads its own element recursively, leaving
				// the reader on the child's end element before this loop continues.
				aIcon.LoadFromXML(reader);
				childrenIcons.Add(aIcon);
				// Reparenting happens after the child loads; SetPositionWithAnchorPoint needs this
				// parent once HasAEParent is set.
				aIcon.transform.parent = transform;
			}
			else if(reader.Name == "Comment") {
				IconComment comment = new IconComment();
				comment.Time = float.Parse(reader.GetAttribute("time"), System.Globalization.CultureInfo.InvariantCulture);
				// ReadInnerXml returns the element's content as text and moves the reader past the
				// element.
				comment.Comment = reader.ReadInnerXml();
				IconComments.Add(comment);
			}
		}
	}
	
	/// <summary>
	/// Inserts before the first frame with a strictly later time, so a frame with an existing time
	/// goes after its equals: inserting 1 into 0, 1, 2 gives 0, 1, 1, 2.
	/// </summary>
	public void AddKeyframeToList(List<KeyFrame> list, KeyFrame keyFrame) {
		int addPointForFrame = list.Count;
		for(int i = 0; i < list.Count; i++) {
			if(list[i].KeyTime > keyFrame.KeyTime) {
				addPointForFrame = i;
				break;
			} 
		}
		
		list.Insert(addPointForFrame, keyFrame);
	}
	
	/// <summary>
	/// Exact float comparison; when several frames share the time the loop keeps the last match,
	/// and only that one is removed.
	/// </summary>
	public void RemoveKeyFrame(float time) {
		KeyFrame keyframeToRemove = null;
		
		foreach(KeyFrame k in KeyFrames[CurrentTransition]) {
			if(k.KeyTime == time) {
					keyframeToRemove = k;	
			}
		}
		if(keyframeToRemove != null) {
			KeyFrames[CurrentTransition].Remove(keyframeToRemove);
		}
	}
	
	/// <summary>
	/// Removes the frame at oldTime, applies its pose to the transform and records that pose
	/// through InsertOrUpdateCurrentFrame, which uses the KeyFrameManager's current time. Event
	/// name and ease type are then copied to the frame at newTime, created by GetKeyFrameAtTime if
	/// absent; these are the same frame when the manager's time equals newTime. Nothing happens
	/// when no frame has exactly oldTime.
	/// </summary>
	public void UpdateKeyFrame(float oldTime, float newTime) {
		KeyFrame keyFrameToUpdate = null;
		
		foreach(KeyFrame k in KeyFrames[CurrentTransition]) {
			if(k.KeyTime == oldTime) {
				keyFrameToUpdate = k;	
			}
		}
		 if(keyFrameToUpdate != null) {
			KeyFrames[CurrentTransition].Remove(keyFrameToUpdate);
			SetPositionWithAnchorPoint(keyFrameToUpdate.Position);
			transform.rotation = keyFrameToUpdate.Rotation;
			transform.localScale = keyFrameToUpdate.Scale;
			InsertOrUpdateCurrentFrame();
			
			KeyFrame newKeyFrame = GetKeyFrameAtTime(newTime);
			newKeyFrame.EventName = keyFrameToUpdate.EventName;
			newKeyFrame.EaseType = keyFrameToUpdate.EaseType;
		}
	}

	
	/// <summary>
	/// Advances playback by deltaTime; a caller invokes it per frame, and it does nothing unless
	/// IsPlaying.
	/// </summary>
	public void UpdatePosition(float deltaTime) {
		if(!IsPlaying)
			return;
		
		// At or past the last keyframe the final pose is applied once and the method returns;
		// scale is skipped when that frame's scale is zero.
		if(keyFrameIndex + 1 >= KeyFrames[CurrentTransition].Count) {
			if(!hasSetLastPos) { // Nifty hack to make sure the last position is set
				SetPositionWithAnchorPoint(KeyFrames[CurrentTransition][KeyFrames[CurrentTransition].Count - 1].Position);
				transform.rotation = KeyFrames[CurrentTransition][KeyFrames[CurrentTransition].Count - 1].Rotation;
				
				if(KeyFrames[CurrentTransition][KeyFrames[CurrentTransition].Count - 1].Scale != Vector3.zero) {
					transform.localScale = KeyFrames[CurrentTransition][KeyFrames[CurrentTransition].Count - 1].Scale;		
				}
					
				hasSetLastPos = true;	
			}
			return;
		} else {
			// Cleared while playback is before the end, so a later replay applies the final pose
			// again.
			hasSetLastPos = false;
		}

	
		// Entering the next keyframe fires its event: a name containing "state:" in any letter
		// case sends ChangeState with the text after the first colon, so "State:Idle" sends
		// "Idle"; any other name is broadcast as a method name to this object and its children.
		if(timeSpentOnCurrentKeyFrame >= timeLengthBetweenKeyFrames) {
			keyFrameIndex++; // Move to next keyframe
			string keyframeEvent = KeyFrames[CurrentTransition][keyFrameIndex].EventName;
			if(keyframeEvent != null && keyframeEvent.Length > 0) {
				if(keyframeEvent.ToLower().IndexOf("state:") != -1) {
					BroadcastMessage("ChangeState", keyframeEvent.Substring(keyframeEvent.IndexOf(":") + 1));
				} else {
					BroadcastMessage(keyframeEvent);
				}
			}
			
			// Reaching the last keyframe returns early; the next call applies the final pose.
			if(keyFrameIndex + 1 >= KeyFrames[CurrentTransition].Count) {
				return;
			}
			
			timeLengthBetweenKeyFrames = KeyFrames[CurrentTransition][keyFrameIndex+1].KeyTime - KeyFrames[CurrentTransition][keyFrameIndex].KeyTime;
			// Resetting to 0 drops any overshoot past the previous segment.
			timeSpentOnCurrentKeyFrame = 0;
		}
		
		// At -1 the time lies before the first keyframe and the pose is left alone. The anchor
		// goes first because the position step reads AEAnchorPoint.
		if(keyFrameIndex >= 0) {
			SetAnchorPointWithEasing(timeSpentOnCurrentKeyFrame);
			SetPositioningWithEasing(timeSpentOnCurrentKeyFrame);
			SetRotationWithEasing(timeSpentOnCurrentKeyFrame);
			SetScaleWithEasing(timeSpentOnCurrentKeyFrame);
			SetOpacityWithEasing(timeSpentOnCurrentKeyFrame);
		}

		// Added after interpolating, so the pose shown uses the time before this delta.
		timeSpentOnCurrentKeyFrame += deltaTime;
	}
	
	/// <summary>
	/// Each channel interpolates between its own nearest keyframes: the backward loop finds the
	/// latest frame at or before keyFrameIndex with the channel, adding skipped segment lengths to
	/// currentTime, and the forward loop finds the next frame with it. With position at 0 and 2 but
	/// not 1, being 0.3 into segment 1 gives currentTime 1.3 over a length of 2. The other
	/// Set...WithEasing methods follow this scheme.
	/// </summary>
	private void SetAnchorPointWithEasing(float currentTime) {
		KeyFrame startKeyFrame 	= null;
		KeyFrame endKeyFrame	= null;
		
		for(int i = keyFrameIndex; i >= 0; i--) {
			KeyFrame keyFrame 	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasAnchorPoint) {
				startKeyFrame 	= keyFrame;
				break;
			} else if((i-1) >= 0) {
				currentTime += keyFrame.KeyTime - KeyFrames[CurrentTransition][i-1].KeyTime;
			}
		}
		
		for(int i = keyFrameIndex + 1; i < KeyFrames[CurrentTransition].Count; i++) {
			KeyFrame keyFrame	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasAnchorPoint) {
				endKeyFrame 	= keyFrame;
				break;
			}
		}
		
		// With one side found, the anchor takes that frame's value without setting HasAnchorPoint;
		// with neither, it is unchanged.
		if(startKeyFrame == null || endKeyFrame == null) {
			if(startKeyFrame != null) {
				AEAnchorPoint = startKeyFrame.AnchorPoint;	
			}
			if(endKeyFrame != null) {
				AEAnchorPoint = endKeyFrame.AnchorPoint;	
			}
			return;
		}
		
		float totalKeyFrameTime 	= endKeyFrame.KeyTime - startKeyFrame.KeyTime;
		float t 					= GetLerpTimeBetweenKeyFrames(startKeyFrame, endKeyFrame, currentTime, totalKeyFrameTime);
		
		HasAnchorPoint = true;
		AEAnchorPoint = Vector3.Lerp(startKeyFrame.AnchorPoint, endKeyFrame.AnchorPoint, t);
	}
	
	protected void SetPositioningWithEasing(float currentTime) {
		KeyFrame startKeyFrame 	= null;
		KeyFrame endKeyFrame	= null;
		
		for(int i = keyFrameIndex; i >= 0; i--) {
			KeyFrame keyFrame 	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasPosition) {
				startKeyFrame 	= keyFrame;
				break;
			} else if((i-1) >= 0) {
				currentTime += keyFrame.KeyTime - KeyFrames[CurrentTransition][i-1].KeyTime;
			}
		}
		
		for(int i = keyFrameIndex + 1; i < KeyFrames[CurrentTransition].Count; i++) {
			KeyFrame keyFrame	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasPosition) {
				endKeyFrame 	= keyFrame;
				break;
			}
		}
		
		// Without a position frame on both sides the position stays as it is.
		if(startKeyFrame == null || endKeyFrame == null) {
			return;
		}
		
		float totalKeyFrameTime 	= endKeyFrame.KeyTime - startKeyFrame.KeyTime;
		float t 					= GetLerpTimeBetweenKeyFrames(startKeyFrame, endKeyFrame, currentTime, totalKeyFrameTime);
		
		SetPositionWithAnchorPoint(Vector3.Lerp(startKeyFrame.Position, endKeyFrame.Position, t));
	}
	
	protected void SetRotationWithEasing(float currentTime) {
		KeyFrame startKeyFrame 	= null;
		KeyFrame endKeyFrame	= null;
		
		for(int i = keyFrameIndex; i >= 0; i--) {
			KeyFrame keyFrame 	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasRotation) {
				startKeyFrame 	= keyFrame;
				break;
			} else if((i-1) >= 0) {
				currentTime += keyFrame.KeyTime - KeyFrames[CurrentTransition][i-1].KeyTime;
			}
		}
		
		for(int i = keyFrameIndex + 1; i < KeyFrames[CurrentTransition].Count; i++) {
			KeyFrame keyFrame	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasRotation) {
				endKeyFrame 	= keyFrame;
				break;
			}
		}
		
		if(startKeyFrame == null || endKeyFrame == null) {
			return;
		}
		
		float totalKeyFrameTime 	= endKeyFrame.KeyTime - startKeyFrame.KeyTime;
		float t 					= GetLerpTimeBetweenKeyFrames(startKeyFrame, endKeyFrame, currentTime, totalKeyFrameTime);
		
		transform.rotation = Quaternion.Slerp(startKeyFrame.Rotation, endKeyFrame.Rotation, t);
	}

	protected void SetScaleWithEasing(float currentTime) {
		KeyFrame startKeyFrame 	= null;
		KeyFrame endKeyFrame	= null;
		
		for(int i = keyFrameIndex; i >= 0; i--) {
			KeyFrame keyFrame 	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasScale) {
				startKeyFrame 	= keyFrame;
				break;
			} else if((i-1) >= 0) {
				currentTime += keyFrame.KeyTime - KeyFrames[CurrentTransition][i-1].KeyTime;
			}
		}
		
		for(int i = keyFrameIndex + 1; i < KeyFrames[CurrentTransition].Count; i++) {
			KeyFrame keyFrame	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasScale) {
				endKeyFrame 	= keyFrame;
				break;
			}
		}
		
		if(startKeyFrame == null || endKeyFrame == null) {
			return;
		}
		
		float totalKeyFrameTime 	= endKeyFrame.KeyTime - startKeyFrame.KeyTime;
		float t 					= GetLerpTimeBetweenKeyFrames(startKeyFrame, endKeyFrame, currentTime, totalKeyFrameTime);

		// A zero scale at either end leaves the scale unchanged.
		if(endKeyFrame.Scale != Vector3.zero && startKeyFrame.Scale != Vector3.zero) {
			transform.localScale = Vector3.Lerp(startKeyFrame.Scale, endKeyFrame.Scale, t);
		}
	}
	
	private void SetOpacityWithEasing(float currentTime) {
		KeyFrame startKeyFrame 	= null;
		KeyFrame endKeyFrame	= null;
		
		for(int i = keyFrameIndex; i >= 0; i--) {
			KeyFrame keyFrame 	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasOpacity) {
				startKeyFrame 	= keyFrame;
				break;
			} else if((i-1) >= 0) {
				currentTime += keyFrame.KeyTime - KeyFrames[CurrentTransition][i-1].KeyTime;
			}
		}
		
		for(int i = keyFrameIndex + 1; i < KeyFrames[CurrentTransition].Count; i++) {
			KeyFrame keyFrame	= KeyFrames[CurrentTransition][i];
			
			if(keyFrame.HasOpacity) {
				endKeyFrame 	= keyFrame;
				break;
			}
		}
		
		if(startKeyFrame == null || endKeyFrame == null) {
			return;
		}
		
		float totalKeyFrameTime 	= endKeyFrame.KeyTime - startKeyFrame.KeyTime;
		float t 					= GetLerpTimeBetweenKeyFrames(startKeyFrame, endKeyFrame, currentTime, totalKeyFrameTime);
		
		// Expects a UISprite among the children whenever opacity frames lie on both sides.
		GetComponentInChildren<UISprite>().alpha = Mathf.Lerp(startKeyFrame.Opacity, endKeyFrame.Opacity, t);
	}
	
	/// <summary>
	/// Picks the curve in this order: start In, start InOut, end Out, so start In with end Out uses
	/// EaseIn. Otherwise the result is linear, currentTime over length: 0.5 into a segment of 2
	/// gives 0.25.
	/// </summary>
	protected float GetLerpTimeBetweenKeyFrames(KeyFrame start, KeyFrame end, float currentTime, float length) {
		float t;
		if(start.EaseType == KeyFrameEaseType.In) {
			t = (float) Cubic.EaseIn(currentTime, 0, 1, length);
		} else if(start.EaseType == KeyFrameEaseType.InOut) {
			t = (float) Cubic.EaseInOut(currentTime, 0, 1, length);
		} else if(end.EaseType == KeyFrameEaseType.Out) {
			t = (float) Cubic.EaseOut(currentTime, 0, 1, length);
		} else {		
			if(this.XMLName == "AnimatedCamera") { // Hack to get linear easing for camera effect
				// For AnimatedCamera an Ignore ease on the end picks EaseIn, on the start EaseOut,
				// and otherwise EaseInOut.
				if(end.EaseType == KeyFrameEaseType.Ignore) {
					t = (float) Cubic.EaseIn(currentTime, 0, 1, length);
				} else if(start.EaseType == KeyFrameEaseType.Ignore) {
					t = (float) Cubic.EaseOut(currentTime, 0, 1, length);
				} else {
					t = (float) Cubic.EaseInOut(currentTime, 0, 1, length);
				}
			} else {
				t = currentTime / length;
			}
		}
		
		return t;
	}
	
	/// <summary>
	/// Seeks playback to time, clamped at 0, setting keyFrameIndex and both timers without moving
	/// the object; it writes the current transform pose into the keyframe that starts the segment.
	/// Frames at exactly time count as passed.
	/// </summary>
	public virtual void SetCurrentTime(float time) {
		if(KeyFrames[CurrentTransition].Count == 0)
			return;
		
		if(time < 0) {
			time = 0;
		}
		
		KeyFrame previousKeyFrame 	= null;
		float totalLengthSoFar 		= 0f;
		int keyFrameCounter			= 0;
		
		foreach(KeyFrame keyFrame in KeyFrames[CurrentTransition]) {
			if(keyFrame.KeyTime > time) {
				// Before the first keyframe, that keyframe takes the current pose, the index
				// becomes -1 and the segment runs from 0 to it.
				if(previousKeyFrame == null) {
					keyFrame.Position 	= transform.localPosition;
					keyFrame.Rotation 	= transform.rotation;
					keyFrame.Scale		= transform.localScale;
					
					keyFrameIndex		= keyFrameCounter - 1;
					timeSpentOnCurrentKeyFrame = time;
					timeLengthBetweenKeyFrames = KeyFrames[CurrentTransition][0].KeyTime;
					return;
				}
				
				
				// totalLengthSoFar holds the previous frame's time; with frames 0, 2, 5 and time 3
				// this gives 1 spent of a segment of 3, and index 1.
				timeSpentOnCurrentKeyFrame 	= time - totalLengthSoFar;
				timeLengthBetweenKeyFrames	= keyFrame.KeyTime - previousKeyFrame.KeyTime;
				
				previousKeyFrame.Position 	= transform.localPosition;
				previousKeyFrame.Rotation 	= transform.rotation;
				previousKeyFrame.Scale		= transform.localScale;
				
				keyFrameIndex			= keyFrameCounter - 1;
				
				return;
			}
			
			totalLengthSoFar = keyFrame.KeyTime;
			previousKeyFrame = keyFrame;
			keyFrameCounter++;
		}
		
		// Past the last keyframe, that frame takes the pose and the index points at it; the
		// segment length is unchanged.
		if(previousKeyFrame != null) {
			previousKeyFrame.Position 	= transform.localPosition;
			previousKeyFrame.Rotation 	= transform.rotation;
			previousKeyFrame.Scale		= transform.localScale;
			keyFrameIndex			= keyFrameCounter - 1;
			timeSpentOnCurrentKeyFrame 	= time - previousKeyFrame.KeyTime;
			return;
		}
	}
	
	/// <summary>
	/// Scrubs to exactTime by placing the object directly, with linear interpolation on every
	/// channel instead of playback easing. Negative times and empty lists are ignored.
	/// </summary>
	public virtual void MoveToExactTime(float exactTime) {
		if(exactTime < 0 || KeyFrames[CurrentTransition].Count == 0) {
			return;
		}
		
		KeyFrame previousKeyFrame 	= null;
		
		float totalLengthSoFar 		= 0f;
		
		KeyFrame startAnchorPoint 	= null;
		KeyFrame endAnchorPoint		= null;
		
		KeyFrame startPoint			= null;
		KeyFrame endPoint			= null;
		
		KeyFrame startRotation		= null;
		KeyFrame endRotation		= null;
		
		KeyFrame startScale		 	= null;
		KeyFrame endScale			= null;
		
		KeyFrame startOpacity		= null;
		KeyFrame endOpacity			= null;
		
		bool hasStartAnchor			= false;
		bool hasStartPoint			= false;
		bool hasStartRotation		= false;
		bool hasStartScale			= false;
		bool hasStartOpacity		= false;
		
		bool hasEndAnchor			= false;
		bool hasEndPoint			= false;
		bool hasEndRotation			= false;
		bool hasEndScale			= false;
		bool hasEndOpacity			= false;
		
		bool hasSetTime 			= false;
		
		int keyFrameCounter			= 0;
		
		// One pass in time order: frames at or before exactTime overwrite each channel's start,
		// and the first later frame carrying a channel becomes its end. The loop stops early only
		// once all ten are found.
		foreach(KeyFrame keyFrame in KeyFrames[CurrentTransition]) {
			if(keyFrame.KeyTime > exactTime) {
				if(keyFrame.HasAnchorPoint && !hasEndAnchor) {
					endAnchorPoint 	= keyFrame;
					hasEndAnchor 	= true;	
				}
				
				if(keyFrame.HasPosition && !hasEndPoint) {
					endPoint 		= keyFrame;
					hasEndPoint 	= true;
				}
				
				if(keyFrame.HasRotation && !hasEndRotation) {
					endRotation 	= keyFrame;	
					hasEndRotation 	= true;
				}
				
				if(keyFrame.HasScale && !hasEndScale) {
					endScale 		= keyFrame;
					hasEndScale 	= true;	
				}
				
				if(keyFrame.HasOpacity && !hasEndOpacity) {
					endOpacity 		= keyFrame;	
					hasEndOpacity 	= true;
				}
				
				// The first later frame also defines the current segment; past the last frame
				// neither timer changes.
				if(!hasSetTime) {
					timeSpentOnCurrentKeyFrame 	= exactTime - totalLengthSoFar;
					
					if(previousKeyFrame != null) {
						timeLengthBetweenKeyFrames	= keyFrame.KeyTime - previousKeyFrame.KeyTime;
					} else {
						timeLengthBetweenKeyFrames = keyFrame.KeyTime;
					}
					
					hasSetTime = true;
				}
				
				if(hasStartAnchor && hasStartPoint && hasStartRotation && hasStartScale && hasStartOpacity &&
						hasEndAnchor && hasEndPoint && hasEndRotation && hasEndScale && hasEndOpacity) {
					break;
				}
			} else {
				if(keyFrame.HasAnchorPoint) {
					startAnchorPoint 	= keyFrame;
					hasStartAnchor = true;
				}
				
				if(keyFrame.HasPosition) {
					startPoint = keyFrame;
					hasStartPoint = true;
				}
				
				if(keyFrame.HasRotation) {
					startRotation = keyFrame;
					hasStartRotation = true;
				}
				
				if(keyFrame.HasScale) {
					startScale 	= keyFrame;
					hasStartScale = true;
				}
				
				if(keyFrame.HasOpacity) {
					startOpacity = keyFrame;
					hasStartOpacity = true;
				}
				
				// Counts frames at or before exactTime, so keyFrameIndex ends as that count minus
				// 1.
				keyFrameCounter++;
			}
			
			totalLengthSoFar = keyFrame.KeyTime;
			
			previousKeyFrame = keyFrame;
		}
		// Anchor Point
		if(startAnchorPoint != null && endAnchorPoint != null) {
			// A channel with frames on one side only holds that frame's value. The anchor comes
			// first so the position below uses it.
			HasAnchorPoint = true;
			// Start is at or before exactTime and end after it, so t stays within [0, 1): anchors
			// at 1 and 3 with exactTime 1.5 give 0.25.
			float t = (exactTime - startAnchorPoint.KeyTime) / (endAnchorPoint.KeyTime - startAnchorPoint.KeyTime);
			AEAnchorPoint = Vector3.Lerp(startAnchorPoint.AnchorPoint, endAnchorPoint.AnchorPoint, t);
		} else if(startAnchorPoint != null) {
			HasAnchorPoint = true;
			AEAnchorPoint = startAnchorPoint.AnchorPoint;
		} else if(endAnchorPoint != null) {
			HasAnchorPoint = true;
			AEAnchorPoint = endAnchorPoint.AnchorPoint;
		}
		
		// Position
		if(startPoint != null && endPoint != null) {
			float t = (exactTime - startPoint.KeyTime) / (endPoint.KeyTime - startPoint.KeyTime);
			SetPositionWithAnchorPoint(Vector3.Lerp(startPoint.Position, endPoint.Position, t));
		} else if(startPoint != null) {
			SetPositionWithAnchorPoint(startPoint.Position);
		} else if(endPoint != null) {
			SetPositionWithAnchorPoint(endPoint.Position);
		}
		
		// Rotation
		if(startRotation != null && endRotation != null) {
			float t = (exactTime - startRotation.KeyTime) / (endRotation.KeyTime - startRotation.KeyTime);
			transform.localRotation = Quaternion.Slerp(startRotation.Rotation, endRotation.Rotation, t);
		} else if(startRotation != null) {
			transform.localRotation = startRotation.Rotation;
		} else if(endRotation != null) {
			transform.localRotation = endRotation.Rotation;
		}
		
		// Scale
		if(startScale != null && endScale != null) {
			float t = (exactTime - startScale.KeyTime) / (endScale.KeyTime - startScale.KeyTime);
			
			if(endScale.Scale != Vector3.zero && startScale.Scale != Vector3.zero) {
				transform.localScale = Vector3.Lerp(startScale.Scale, endScale.Scale, t);
			}
		} else if(startScale != null) {
			if(startScale.Scale != Vector3.zero) {
				transform.localScale = startScale.Scale;
			}
		} else if(endScale != null) {
			if(endScale.Scale != Vector3.zero) {
				transform.localScale = endScale.Scale;
			}
		}
		
		// Opacity
		UISprite sprite = GetComponentInChildren<UISprite>();
		// Opacity is applied only when a UISprite child exists.
		if(sprite != null) {
			if(startOpacity != null && endOpacity != null) {
				float t = (exactTime - startOpacity.KeyTime) / (endOpacity.KeyTime - startOpacity.KeyTime);
				sprite.alpha = Mathf.Lerp(startOpacity.Opacity, endOpacity.Opacity, t);
			} else if(startOpacity != null) {
				sprite.alpha = startOpacity.Opacity;
			} else if(endOpacity != null) {
				sprite.alpha = endOpacity.Opacity;
			}
		}
		
		keyFrameIndex = keyFrameCounter - 1;
	}
	
	/// <summary>
	/// Returns the frame with exactly this time, or inserts one after all earlier frames holding
	/// the current world position, rotation and local scale: time 3 among 0, 2, 5 goes at index 2.
	/// </summary>
	public KeyFrame GetKeyFrameAtTime(float time) {
		int position = 0;
		
		foreach(KeyFrame keyFrame in KeyFrames[CurrentTransition]) {
			if(keyFrame.KeyTime == time) {
				return keyFrame;
			} else if(keyFrame.KeyTime < time) {
				position++;
			}
		}
		
		KeyFrame newFrame = new KeyFrame {
			KeyTime		= time,
			Position	= transform.position,
			Rotation	= transform.rotation,
			Scale		= transform.localScale
		};
		
		KeyFrames[CurrentTransition].Insert(position, newFrame);
		
		return newFrame;
	}
	
	/// <summary>
	/// Exact float equality, so a time off by rounding finds nothing.
	/// </summary>
	public bool HasKeyFrameAtTime(float time) {
		foreach(KeyFrame keyFrame in KeyFrames[CurrentTransition]) {
			if(keyFrame.KeyTime == time) {
				return true;
			}
		}
		return false;
	}
	
	public void OnTouch(int fingerID) {}
	
	/// <summary>
	/// In edit mode the touch is projected into the world at the icon's depth and its offset from
	/// the icon stored; the drag starts unless the touch lands on the time marker. In play mode
	/// Touched is broadcast, and missing receivers raise no error.
	/// </summary>
	public void OnTouchBegin(int fingerID) {
		if(IsEditing) { 
			Vector3 newPos = InputManager.GetInput();
			newPos.z = transform.position.z - Camera.main.transform.position.z;
			newPos = Camera.main.ScreenToWorldPoint(newPos);
			anchorOffset = newPos - transform.position;
			
			if(NotClickingTimeMarker(newPos)) {
				isBeingDrug = true;
			}
		} else if(IsPlaying) {
			BroadcastMessage("Touched", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// Only a drag begun in edit mode records anything: the pose becomes a keyframe at the current
	/// time and the pinch baseline is reset.
	/// </summary>
	public virtual void OnTouchEnd(int fingerID) {
		if(!isBeingDrug) {
			return;
		}
		scaleBeginDist = 0;
		isBeingDrug = false;

		InsertOrUpdateCurrentFrame();
	}
	
	/// <summary>
	/// Unity calls these for mouse clicks on the collider; they map to finger 0.
	/// </summary>
	void OnMouseDown() {
		OnTouchBegin(0);
	}
	
	void OnMouseUp() {
		OnTouchEnd(0);
	}
	
	/// <summary>
	/// Updates the frame at exactly the KeyFrameManager's time, or inserts one in time order; both
	/// store world position. Only a new frame is reported through SetActiveKeyFrameTime.
	/// </summary>
	public virtual void InsertOrUpdateCurrentFrame() {
		float time = keyFrameManager.GetCurrentTime();
		
		int position = 0;
		
		foreach(KeyFrame keyFrame in KeyFrames[CurrentTransition]) {
			if(keyFrame.KeyTime == time) {
				keyFrame.Position = transform.position;
				keyFrame.Rotation = transform.rotation;
				Vector3 newScale = transform.localScale;
				// A negative x scale is made positive in both the frame and the transform, only
				// when updating an existing frame.
				newScale.x = Mathf.Abs(newScale.x);
				keyFrame.Scale	= newScale;
				transform.localScale = newScale;
				
				return;
			} else if(keyFrame.KeyTime < time) {
				position++;
			}
		} 
		
		KeyFrame newFrame = new KeyFrame {
			KeyTime		= time,
			Position	= transform.position,
			Rotation	= transform.rotation,
			Scale		= transform.localScale
		};
		
		KeyFrames[CurrentTransition].Insert(position, newFrame);
		
		keyFrameManager.SetActiveKeyFrameTime(time);
	}
	
	/// <summary>
	/// While dragging in edit mode, two touches pinch-scale; any other touch count makes the icon
	/// follow the pointer minus the grab offset.
	/// </summary>
	protected virtual void Update() {
		if(isBeingDrug && IsEditing) {
			if(Input.touchCount == 2) {
				// A positive delta means the fingers moved closer, so the icon shrinks: going from
				// 500 to 400 pixels apart gives 0.1, and each axis drops by 0.025.
				float s = GetDeltaFingerScale() / 4;
				transform.localScale -= new Vector3(s, s, s);
				// A scale near zero is clamped to 0.0001 on each axis.
				if(transform.localScale.magnitude < 0.0001f) {
					transform.localScale = new Vector3(0.0001f, 0.0001f, 0.0001f);
				}
			} else {
				Vector3 newPos = InputManager.GetInput();
				newPos.z = transform.position.z - Camera.main.transform.position.z;
				newPos = Camera.main.ScreenToWorldPoint(newPos);
				
				transform.position = newPos - anchorOffset;
			}
		}
	}
	
	/// <summary>
	/// With left shift held, the scroll wheel changes x and y by a hundredth of the axis value; z
	/// is untouched.
	/// </summary>
	protected virtual void HandleEditorScaling() {
		if(Input.GetKey(KeyCode.LeftShift)) {
			transform.localScale += new Vector3(1f, 1f, 0) * Input.GetAxis("Mouse ScrollWheel") * 0.01f;
		}
	}
	
	/// <summary>
	/// Returns the change in finger distance since the previous call, divided by 1000; the first
	/// call after a reset only records the baseline and returns 0.
	/// </summary>
	protected virtual float GetDeltaFingerScale() {
		if(scaleBeginDist == 0) {
			scaleBeginDist = Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
			return 0;
		} 
		
		float delta = (scaleBeginDist - Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position))/1000;
		scaleBeginDist = Vector3.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
		return delta;
	}
	
	/// <summary>
	/// Casts from the main camera through the click point for 150 units; a hit on a collider named
	/// TimeMarker passes the touch to its TimeMarker and returns false.
	/// </summary>
	private bool NotClickingTimeMarker(Vector3 clickPos) {
		RaycastHit hit = new RaycastHit();
		
		if(Physics.Raycast(Camera.main.transform.position, clickPos - Camera.main.transform.position, out hit, 150)) {
			if(hit.collider.name == "TimeMarker") {
				hit.collider.GetComponent<TimeMarker>().OnTouchBegin(0);
				return false;
			}
		}
		
		return true;
	}
	
	
	/// <summary>
	/// Sets the local position, then adds the anchor and parent offsets when they apply. Width 100,
	/// height 50 and anchor (20, 10) add -30 in x and 35 in y.
	/// </summary>
	private void SetPositionWithAnchorPoint(Vector3 newPosition) { 
		
		transform.localPosition = newPosition;
		

		CurrentAEPosition = newPosition;
		
		if(HasAnchorPoint) {
			float offSetX = AEAnchorPoint.x - (IconWidth / 2);
			float offSetY = AEAnchorPoint.y + (IconHeight / 2);
			
			transform.localPosition = new Vector3(transform.localPosition.x + offSetX,
				transform.localPosition.y + offSetY, transform.localPosition.z);
		}
		
		if(HasAEParent) {
			// Needs an AnimatedIcon on the transform parent. A 1920 by 1080 composition and a 200
			// by 100 parent add 860 in x and -490 in y.
			AnimatedIcon parentIcon = transform.parent.GetComponent<AnimatedIcon>();			
			transform.localPosition = new Vector3(
				transform.localPosition.x + (CompositionWidth / 2) - (parentIcon.IconWidth / 2),
				transform.localPosition.y - (CompositionHeight / 2) + (parentIcon.IconHeight / 2), transform.localPosition.z);
		}
	}
}
