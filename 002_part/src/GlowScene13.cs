using UnityEngine;

public class GlowScene13 : MonoBehaviour {
	
	PieceCycler angler;
	PieceCycler glow;
	
	// Use this for initialization
	void Start () 
	{
		// Needs the spawned "Angler(Clone)" to exist by Start; otherwise Find returns null and
		// this line throws.
		angler = GameObject.Find("Angler(Clone)").GetComponent<PieceCycler>();
		glow = gameObject.GetComponent<PieceCycler>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Keeps the glow on the same frame as the angler every frame, so the two never drift
		// apart.
		glow.ShowFrame(angler.GetFrame(), true);
	}
}
