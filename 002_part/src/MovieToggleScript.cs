/*
 * Each ToggleButtonHit moves through three views. Hidden goes to OverUnder, which shows both
 * planes with the movie at its starting position. OverUnder goes to Overlay, which moves the movie
 * onto the preview plane's position. Overlay goes back to Hidden, which hides both. Start hides
 * both planes and records the starting position, so every return to OverUnder restores it.
 */
using UnityEngine;

public class MovieToggleScript : MonoBehaviour {
	public GameObject cameraPreviewPlane;
	public GameObject moviePlane;
	
	private enum MovieState {
		OverUnder,
		Overlay,
		Hidden
	};
	
	MovieState state = MovieState.Hidden;
	
	private Vector3 originalMoviePlanePos = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		cameraPreviewPlane.active = false;
		moviePlane.active = false;
		
		originalMoviePlanePos = moviePlane.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ToggleButtonHit() {
		if(state == MovieState.Hidden) {
			state = MovieState.OverUnder;
			
			moviePlane.active = true;
			cameraPreviewPlane.active = true;
			moviePlane.transform.position = originalMoviePlanePos;
			
		} else if(state == MovieState.OverUnder) {
			state = MovieState.Overlay;
			
			moviePlane.transform.position = cameraPreviewPlane.transform.position;
			
		} else if(state == MovieState.Overlay) {
			state = MovieState.Hidden;		
			
			cameraPreviewPlane.active = false;
			moviePlane.active = false;
			
		}
	}
}
