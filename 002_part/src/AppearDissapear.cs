/*
 * Shows or hides a GameObject and all its descendants by toggling their Renderer components, and
 * keeps the objects active either way. Appear also broadcasts BlinkNow so blink scripts below
 * reset their eyes. AppearSmart additionally sends each PieceCycler on the object back to frame 0.
 */
using UnityEngine;

public class AppearDissapear : MonoBehaviour {
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void AppearSmart() {
		gameObject.SetActiveRecursively(true);
		// Requires a Renderer on the object itself.
		gameObject.GetComponent<Renderer>().enabled = true;
		EnableChildren(gameObject);
		gameObject.BroadcastMessage("BlinkNow", SendMessageOptions.DontRequireReceiver);
		
		PieceCycler[] pcs = gameObject.GetComponents<PieceCycler>();
		foreach(PieceCycler c in pcs) {
			c.ShowFrame(0, false);
		}
	}
	
	public void Appear() {
			gameObject.SetActiveRecursively(true);
			gameObject.GetComponent<Renderer>().enabled = true;
			EnableChildren(gameObject);
			gameObject.BroadcastMessage("BlinkNow", SendMessageOptions.DontRequireReceiver);
	}
	
	/// <summary>
	/// Depth-first walk; children without a Renderer are skipped, but their own children are still
	/// visited.
	/// </summary>
	void EnableChildren(GameObject gameObject) {
		foreach (Transform t in gameObject.transform) {
			Renderer r = t.GetComponent<Renderer>();
			if(r != null) {
				r.enabled = true;
			}
			EnableChildren(t.gameObject);
		}
	}
	
	public void Dissapear() {
			// The object is made active even when hiding, so only its renderers differ between
			// shown and hidden.
			gameObject.SetActiveRecursively(true);
			gameObject.GetComponent<Renderer>().enabled = false;
			DisableChildren(gameObject);
	}
	
	void DisableChildren(GameObject gameObject) {
		foreach (Transform t in gameObject.transform) {
			Renderer r = t.GetComponent<Renderer>();
			if(r != null) {
				r.enabled = false;	
			}
			DisableChildren(t.gameObject);
		}
	}
}
