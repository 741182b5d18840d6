/*
 * Swaps a picture for its cracked version and grows the cracked one to the normal picture's scale
 * over 0.25 s. StartOver restores the intact picture and the cracked one's reduced starting scale.
 */
using UnityEngine;

public class PictureScene18 : MonoBehaviour {
	private bool isScaling;
	private GameObject cracked;
	private GameObject normal;
	private Vector3 crackedStartScale;
	
	private float timeScaling;
	private float timeToScale=0.25f;
	
	// Use this for initialization
	void Start () {
		cracked = transform.FindChild("picture_cracked").gameObject;
		normal = transform.FindChild("picture_normal").gameObject;
		// Starts the cracked image at 99.5% of its own scale so that it grows slightly when shown.
		crackedStartScale = cracked.transform.localScale*0.995f;
	}
	
	
	public void StartOver() {
		timeScaling=0;
		cracked.transform.localScale = crackedStartScale;
		cracked.active=false;
		normal.active=true;
		isScaling=false;
	}
	
	public void Crack() {
		cracked.active=true;
		normal.active=false;
		isScaling=true;
		timeScaling=0;
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isScaling) {
			// Vector3.Lerp clamps t to 1, so after 0.25 s the scale stays at the normal picture's
			// scale; at 0.125 s it is halfway. The time is added after the Lerp, so the first
			// frame uses t = 0.
			cracked.transform.localScale = Vector3.Lerp(crackedStartScale,normal.transform.localScale,timeScaling/timeToScale);
			timeScaling+=Time.deltaTime;
		}
		
		
	}
}
