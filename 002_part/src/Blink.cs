/*
 * Makes a character blink at random intervals by stepping a half-closed overlay and a closed
 * overlay through NONE, HALF_DOWN, CLOSED and HALF_UP. Update counts BlinkTimer down and advances
 * one state each time it expires. Each intermediate state lasts StateDelay, and the open state
 * lasts BlinkDelay plus a random extra of up to BlinkDelayRandom. DisableBlinking, EnableBlinking,
 * BlinkNow and CloseEyes reset or freeze the cycle from outside.
 */
using System;
using UnityEngine;

public class Blink : MonoBehaviour {
	
	enum BlinkState {NONE, HALF_DOWN, CLOSED, HALF_UP};
	
	public GameObject BlinkHalf;
	public GameObject BlinkClosed;
	public float BlinkDelay = 3.0f;
	public float BlinkDelayRandom = 1.0f;
	public float StateDelay = 0.05f;
	/// <summary>
	/// Cleared by DisableBlinking and CloseEyes; Update does nothing while it is false.
	/// </summary>
	bool isBlinking = true;
	
	// Set this if you need to disable this during blink
	public GameObject DisableOnBlink;
	
	private BlinkState bstate;
	private float BlinkTimer;
	
	// Use this for initialization
	void Start () {
		BlinkHalf.active = false;
		BlinkClosed.active = false;
		bstate = BlinkState.NONE;
		// With BlinkDelay 3 and BlinkDelayRandom 1, the first blink comes between 3 and 4 seconds.
		BlinkTimer = BlinkDelay + UnityEngine.Random.Range(0.0f, BlinkDelayRandom);
	}
	
	// Update is called once per frame
	void Update () {
		if (!isBlinking)
			return;
		
		BlinkTimer -= Time.deltaTime;
		
		if (BlinkTimer <= 0.0f) {
			if (bstate == BlinkState.NONE) {
				BlinkHalf.active = true;
				BlinkClosed.active = false;
				// DisableOnBlink stays active in every state except fully closed, where it is
				// hidden.
				if (DisableOnBlink != null) {
					DisableOnBlink.active = true;
				}
				
				bstate = BlinkState.HALF_DOWN;
				BlinkTimer = StateDelay;
			} else if (bstate == BlinkState.HALF_DOWN) {
				BlinkHalf.active = false;
				BlinkClosed.active = true;
				if (DisableOnBlink != null) {
					DisableOnBlink.active = false;
				}
				
				bstate = BlinkState.CLOSED;
				BlinkTimer = StateDelay;
			} else if (bstate == BlinkState.CLOSED) {
				BlinkHalf.active = true;
				BlinkClosed.active = false;
				if (DisableOnBlink != null) {
					DisableOnBlink.active = true;
				}
				
				bstate = BlinkState.HALF_UP;
				BlinkTimer = StateDelay;
			} else if (bstate == BlinkState.HALF_UP) {
				BlinkHalf.active = false;
				BlinkClosed.active = false;
				if (DisableOnBlink != null) {
					DisableOnBlink.active = true;
				}
				
				bstate = BlinkState.NONE;
				BlinkTimer = BlinkDelay + UnityEngine.Random.Range(0.0f, BlinkDelayRandom);
			}
		}
	}
	
	public void DisableBlinking()
	{
		BlinkHalf.active = false;
		BlinkClosed.active = false;
		bstate = BlinkState.NONE;
		BlinkTimer = BlinkDelay + UnityEngine.Random.Range(0.0f, BlinkDelayRandom);
		
		isBlinking = false;
	}

	public void EnableBlinking()
	{
		BlinkHalf.active = false;
		BlinkClosed.active = false;
		bstate = BlinkState.NONE;
		BlinkTimer = BlinkDelay + UnityEngine.Random.Range(0.0f, BlinkDelayRandom);
		
		isBlinking = true;
	}
	
	/**
	 * Blinks before it started to update again. This is used for resetting the blink sprite visuals.
	 */
	public void BlinkNow() {
		BlinkHalf.active = false;
		BlinkClosed.active = false;
		bstate = BlinkState.NONE;
		// A zero timer makes the next Update start a blink at once, from open eyes.
		BlinkTimer = 0.0f;
		
		isBlinking = true;
	}
	
	
	public void CloseEyes() {
		BlinkHalf.active = false;
		BlinkClosed.active = true;
		// Update stops, so the eyes stay shut until EnableBlinking or BlinkNow.
		isBlinking = false;
		if (DisableOnBlink != null) {
					DisableOnBlink.active = false;
		}
	}
}
