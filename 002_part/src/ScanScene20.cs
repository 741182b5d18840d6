using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Keeps the scan background aligned with the scan object and ends the page after the scan plays.
/// </summary>
public class ScanScene20 : MonoBehaviour
{
	private GameObject background;
	private GameObject scanObj;
	private GameObject scanBot;
	private GameObject bgTop;
	private bool shouldTriggerTransition = false;
	private bool isLoaded = false;
	private float transitionOutStartTime = 0.5f;
	
	IEnumerator Start() {
		AnimatedIcon ai = gameObject.GetComponent<AnimatedIcon>();
		// Children may not exist until the animated icon loads, so the code polls every 0.1 s.
		while(!ai.IsLoaded) {
			yield return new WaitForSeconds(0.1f);
		}
		
		bool allLoaded=false;
		while(!allLoaded) {
			// FindChild returns null for a missing child and the .gameObject access throws, so the
			// loop retries until every child is present.
			try{
				scanObj = transform.FindChild("Obj").gameObject;
				background = transform.FindChild("RedScanBG").gameObject;
				scanBot = scanObj.transform.FindChild("Bottom").gameObject;
				bgTop = background.transform.FindChild("Top").gameObject;
				allLoaded = true;
			} catch (System.Exception e) {
				allLoaded = false;
				print(e);
			}
			if(!allLoaded) yield return new WaitForSeconds(0.1f);
		}
		// One more frame before Update starts using the objects.
		yield return null;
		isLoaded = true;
	}
	
	void Update () {
		if(!isLoaded) return;
		
		Quaternion temp = background.transform.rotation;
		// Copies the quaternion's z and w together, so the background takes the scan object's turn about z.
		temp.z = scanObj.transform.rotation.z;
		temp.w = scanObj.transform.rotation.w;
		background.transform.rotation = temp;
		
		
		Vector3 tempScale = background.transform.localScale;
		tempScale.x = scanObj.transform.localScale.x;
		background.transform.localScale = tempScale;
		
		// move the scan effect so the red cord lands at the Bottom of the scan object
		Vector3 distanceBottomScanMoved = scanBot.transform.position - bgTop.transform.position;
		// The shift is applied every frame, keeping Top glued to Bottom.
		background.transform.position += distanceBottomScanMoved;
		
		TriggerTransition();
	}
	
	// The sync for this scene is very particular, and has to be hooked up on the timeline.  
	// When the "beep", which is placed at the bottom of the scan effect, happens, we need to trigger the scene transition
	// This is why a "delay" exists.
	private void TriggerTransition() {
		if(!shouldTriggerTransition) return;
		
		// Ends the scene about 0.5 s after the flag is set; it runs only once because the flag is
		// cleared.
		if(transitionOutStartTime < 0) {
			shouldTriggerTransition = false;
			GameObject storyPlayer = GameObject.Find("StoryPlayer");
			storyPlayer.GetComponent<StoryPlayer>().CurrentScene.EndPlay();
		} else {
			transitionOutStartTime -= Time.deltaTime;
		}
	}
	
	private void TransitionOut() {
		StartCoroutine( _transitionOut() );
	}

	private IEnumerator _transitionOut() {
		
		// Start the Transition Out animation after the current ScanNormal loop animation has played
		var animsPlay = gameObject.GetComponents<AnimationCycler>();
		// Waits for the current loop to reach its start before switching.
		foreach(var anim in animsPlay) {
			if(anim.Identifier=="ScanNormal") {
				yield return StartCoroutine(anim.SwitchCyclerAtStartOfCycle("TransitionOut"));
			}
		}
		
		background.transform.GetChild(0).GetComponent<Renderer>().enabled = true;
		shouldTriggerTransition = true;
	}
}
