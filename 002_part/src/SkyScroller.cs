using UnityEngine;

public class SkyScroller : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		float speed = -0.025f;
		float offset = Time.time * speed;
		
		// Offset wraps in (-1, 0]; the texture drifts one full width every 40 seconds.
		GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset % 1,0);
	}
}
