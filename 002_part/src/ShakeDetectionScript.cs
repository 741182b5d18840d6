/*
 * Calls eraserScript.OnTouched after more than six frames with an acceleration magnitude above 2
 * inside a 2-second window. The first such frame opens the window, and the count resets when the
 * window runs out.
 */
using UnityEngine;

public class ShakeDetectionScript : MonoBehaviour {

	public Eraser eraserScript;
	private float timer = 0.0f;
	private int shakeCount = 0;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		if (timer > 0.0) {
			timer -= Time.deltaTime;
			
			if(timer<0.0f){
				timer = 0.0f;
				shakeCount = 0;
			}
		}

		// The exact zero test works because the timer is clamped to 0 when it expires.
		if (Input.acceleration.magnitude > 2.0f && timer == 0.0f) {
			shakeCount = 1;
			timer = 2.0f;
		} else if( Input.acceleration.magnitude > 2.0f ){
			shakeCount++;
		}
		// For example, seven strong frames within 2 s trigger the eraser, and the count and window
		// start over.
		if (shakeCount > 6) {
			eraserScript.OnTouched();
			timer = 0.0f;
			shakeCount = 0;
		}
	}

}
