/*
 * Runs the same blink cycle as Blink, but with one half-closed and one closed overlay per frame of
 * the sibling PieceCycler. Each step shows the overlay for the cycler's current frame.
 * previousUsedIndex remembers which frame's overlay was last shown, so it can be hidden even if
 * the cycler changed frames in between.
 */
using System;
using UnityEngine;

public class BlinkByFrame : MonoBehaviour {
	
	enum BlinkState {NONE, HALF_DOWN, CLOSED, HALF_UP};
	
	public GameObject[] BlinkHalf;
	public GameObject[] BlinkClosed;
	public float BlinkDelay = 3.0f;
	public float BlinkDelayRandom = 1.0f;
	public float StateDelay = 0.05f;
	bool isBlinking = true;
	
	private BlinkState bstate;
	private float BlinkTimer;
	
	public PieceCycler controllingCycler;
	int previousUsedIndex;
	
	void Awake() {
		controllingCycler = GetComponent<PieceCycler>();
	}
	
	// Use this for initialization
	void Start () {
		HideAllFrames();
		bstate = BlinkState.NONE;
		BlinkTimer = BlinkDelay + UnityEngine.Random.Range(0.0f, BlinkDelayRandom);
	}
	
	void HideAllFrames() {
		// BlinkClosed must be at least as long as BlinkHalf, because both arrays share the index.
		for ( int i=0 ; i<BlinkHalf.Length ; i++ ) {
			BlinkHalf[i].active = false;
			BlinkClosed[i].active = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (!isBlinking)
			return;
		
		// GetFrame must return a valid index into both overlay arrays.
		int currentFrame = controllingCycler.GetFrame();
		
		BlinkTimer -= Time.deltaTime;
		
		if (BlinkTimer <= 0.0f) {
			if (bstate == BlinkState.NONE) {
				BlinkHalf[currentFrame].active = true;
				
				bstate = BlinkState.HALF_DOWN;
				BlinkTimer = StateDelay;
			} else if (bstate == BlinkState.HALF_DOWN) {
				BlinkHalf[previousUsedIndex].active = false;
				BlinkClosed[currentFrame].active = true;
				
				bstate = BlinkState.CLOSED;
				BlinkTimer = StateDelay;
			} else if (bstate == BlinkState.CLOSED) {
				BlinkHalf[currentFrame].active = true;
				BlinkClosed[previousUsedIndex].active = false;
				
				bstate = BlinkState.HALF_UP;
				BlinkTimer = StateDelay;
			} else if (bstate == BlinkState.HALF_UP) {
				BlinkHalf[previousUsedIndex].active = false;

				bstate = BlinkState.NONE;
				BlinkTimer = BlinkDelay + UnityEngine.Random.Range(0.0f, BlinkDelayRandom);
			}
			
			// Recorded after every step so the next step hides what this one showed.
			previousUsedIndex = currentFrame;
		} else {
			// handle the case in which frames are switched during the blink.
			if (bstate == BlinkState.HALF_DOWN || bstate == BlinkState.HALF_UP) {
				// If the frame changes from 2 to 3 during HALF_DOWN, half overlay 2 is hidden and
				// half overlay 3 shown, so the blink carries on in the new frame.
				BlinkHalf[previousUsedIndex].active = false;
				BlinkHalf[currentFrame].active = true;
			} else if (bstate == BlinkState.CLOSED) {
				BlinkClosed[previousUsedIndex].active = false;
				BlinkClosed[currentFrame].active = true;
			}
			
			previousUsedIndex = currentFrame;
		}
	}
}
