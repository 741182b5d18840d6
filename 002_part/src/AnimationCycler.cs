/*
 * Moves AnimatedObject through the transforms of a chain of state objects, interpolating position,
 * scale and rotation from currentState to targetState. Awake builds a linked list from States,
 * deactivates them and advances startStateIndex steps. Update waits out initialDelay and the
 * per-cycle delay, advances the step time, and calls MoveToNextState when a step completes;
 * MoveToNextState picks the next target according to LType. Several cyclers on one object can hand
 * over to each other through SwitchCycler, which passes the current pose to the cycler with the
 * matching Identifier.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Collections;

public class AnimationCycler : MonoBehaviour {
	
	public enum LoopType {NONE, LOOP, PING_PONG, HOLD_AT_END};
	
	public string Identifier;
	public GameObject[] States;
	public float TimeBetweenStates = 1.0f;
	public float DelayBetweenCycles;
	public GameObject AnimatedObject;
	public bool UseEasing = false;
	public bool IsPlaying = true;
	public float initialDelay = 0.0f;
	public int startStateIndex = 0;
	public bool LockToCenterOfStates = false;
	
	public LoopType LType;
	
	/// <summary>
	/// States in array order; MoveToNextState walks these nodes forward or backward.
	/// </summary>
	LinkedList<GameObject> statesList;
	/// <summary>
	/// Progress of the current step: a 0..1 fraction when UseEasing is set, elapsed seconds
	/// otherwise.
	/// </summary>
	float timeOnAnimation;
	float timeLeftOnCycleDelay;
	LinkedListNode<GameObject> currentState;
	LinkedListNode<GameObject> targetState;
	bool isGoingForward;
	float initialDelayTimeLeft;
	
	// Use this for initialization
	void Awake () {
		statesList = new LinkedList<GameObject>();
		for (int i=0; i<States.Length;i++)
		{
			statesList.AddLast(new LinkedListNode<GameObject>(States[i]));
			// States only mark poses, so they are deactivated and their colliders are switched
			// off.
			States[i].SetActiveRecursively(false);
			
			if(States[i].GetComponent<Collider>()) {
				States[i].GetComponent<Collider>().enabled = false;
			}
		}
		isGoingForward = true;
		currentState = statesList.First;
		// Needs at least two States for targetState to be set.
		targetState = currentState.Next;
		AnimatedObject.SetActiveRecursively(true);
		
		initialDelayTimeLeft = initialDelay;
		
		// Each call resets timeOnAnimation and advances one state, so startStateIndex 2 starts
		// animating from the third state.
		for ( int ii=0 ; ii<startStateIndex ; ii++ ) {
			MoveToNextState();
		}
		
		// The cycle delay also applies before the first step, and it overrides any delay set by
		// the loop above.
		timeLeftOnCycleDelay = DelayBetweenCycles;
	}
	
	/// <summary>
	/// Puts the object halfway between the current and target states; Update uses this instead of
	/// all timing while LockToCenterOfStates is set.
	/// </summary>
	void MoveToBetweenStates() {
		AnimatedObject.transform.position = Vector3.Lerp (currentState.Value.transform.position, targetState.Value.transform.position, 0.5f);
		AnimatedObject.transform.localScale = Vector3.Lerp (currentState.Value.transform.localScale, targetState.Value.transform.localScale, 0.5f);
		AnimatedObject.transform.rotation = Quaternion.Slerp (currentState.Value.transform.rotation, targetState.Value.transform.rotation, 0.5f);
	}
	
	// Update is called once per frame
	void Update () {
		
		if ( LockToCenterOfStates ) {
			MoveToBetweenStates();
			return;
		}
		
		if (initialDelayTimeLeft > 0) {
			initialDelayTimeLeft -= Time.deltaTime;
			return;
		}

		// NONE never animates, and IsPlaying false pauses the cycler where it is.
		if (LType == LoopType.NONE || !IsPlaying)
			return;
		
		if (timeLeftOnCycleDelay > 0) {
			timeLeftOnCycleDelay -= Time.deltaTime;
			return;
		}
		
		// Holds once the step into the last state is done (timeOnAnimation runs 0..1 with easing,
		// in seconds without).
		if (LType == LoopType.HOLD_AT_END && targetState.Next == null && timeOnAnimation >= (UseEasing ? 1.0f : TimeBetweenStates))
			return;
		
		// timeOnAnimation grows by deltaTime/TimeBetweenStates, so with TimeBetweenStates 2 it
		// reaches 1 after 2 s. SmoothStep applied twice gives a stronger ease in and out. The step
		// advances at the start of the frame after the value reaches 1.
		if (UseEasing) {
			if(timeOnAnimation >= 1.0f)
				MoveToNextState();
			
			timeOnAnimation += Time.deltaTime/TimeBetweenStates;
			
			AnimatedObject.transform.position = Vector3.Lerp(currentState.Value.transform.position,
					targetState.Value.transform.position, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, timeOnAnimation)));
			AnimatedObject.transform.localScale = Vector3.Lerp(currentState.Value.transform.localScale,
					targetState.Value.transform.localScale, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, timeOnAnimation)));
			AnimatedObject.transform.rotation = Quaternion.Slerp(currentState.Value.transform.rotation,
					targetState.Value.transform.rotation, Mathf.SmoothStep(0.0f, 1.0f, Mathf.SmoothStep(0.0f, 1.0f, timeOnAnimation)));
		} else {
			// The step advances only once the elapsed time exceeds TimeBetweenStates. Lerp and
			// Slerp clamp t above 1, so the object rests on the target meanwhile.
			if(timeOnAnimation > TimeBetweenStates){
				MoveToNextState();
			}
			timeOnAnimation += Time.deltaTime;
			AnimatedObject.transform.position = Vector3.Lerp(currentState.Value.transform.position,
					targetState.Value.transform.position, timeOnAnimation/TimeBetweenStates);
			AnimatedObject.transform.localScale = Vector3.Lerp(currentState.Value.transform.localScale,targetState.Value.transform.localScale,
					timeOnAnimation/TimeBetweenStates);
			AnimatedObject.transform.rotation = Quaternion.Slerp(currentState.Value.transform.rotation,
					targetState.Value.transform.rotation, timeOnAnimation/TimeBetweenStates);
		}
	}
	
	/// <summary>
	/// Stops this cycler and starts every cycler on the same GameObject whose Identifier matches.
	/// The pose moves into that cycler's current state, so it continues from here without a jump.
	/// If this cycler isn't playing, nothing happens.
	/// </summary>
	public void SwitchCycler(string identifier) {
		if (!IsPlaying)
			return;
		
		IsPlaying = false;
		AnimationCycler[] ac = gameObject.GetComponents<AnimationCycler>();
		
		foreach (AnimationCycler a in ac) {
			if (a.Identifier == identifier) {
				a.IsPlaying = true;
				a.SetState(AnimatedObject.transform.position, AnimatedObject.transform.localScale, AnimatedObject.transform.rotation);
			}
		}
	}
	
	/**
	 * Switch once the animation has gone back to the start point.
	 */
	public IEnumerator SwitchCyclerAtStartOfCycle( string identifier ) {
		// wait until animation has gone back to start; checked every frame, as the window at the
		// start can be shorter than a tenth of a second
		while ( ( currentState != statesList.First ) || (timeOnAnimation > 0.1f) ) {
			yield return null;
		}
		// Reached once the current state is the first node and the step time is at most 0.1 (a
		// fraction with easing, seconds without).
		SwitchCycler(identifier);
		
		// stop script execution here since other code has been switched on and off
		yield break;
	}
	
	/// <summary>
	/// Moves the current state's marker object, not AnimatedObject; the next Update interpolates
	/// from this pose.
	/// </summary>
	public void SetState(Vector3 position, Vector3 scale, Quaternion rotation) {
		currentState.Value.transform.position = position;
		currentState.Value.transform.localScale = scale;
		currentState.Value.transform.rotation = rotation;
	}
	
	/// <summary>
	/// Makes the old target current and picks the next one in the travel direction. At an end, LOOP
	/// jumps to First and PING_PONG reverses direction. Other types leave targetState on the new
	/// current node, so the object stays put. Reaching an end also restarts the cycle delay.
	/// </summary>
	void MoveToNextState() {
		timeOnAnimation = 0.0f;
		currentState = targetState;
		LinkedListNode<GameObject> nextState = isGoingForward ? targetState.Next : targetState.Previous;
		
		if (nextState == null) {
			if (LType == LoopType.LOOP) {
				targetState = statesList.First;
			} else if (LType == LoopType.PING_PONG) {
				isGoingForward = !isGoingForward;
				// With states A, B, C going forward, arriving at C finds no Next, so the direction
				// flips and the target becomes B.
				targetState = isGoingForward ? targetState.Next : targetState.Previous;
			}
			
			timeLeftOnCycleDelay = DelayBetweenCycles;
		} else {
			targetState = nextState;
		}
	}
}
