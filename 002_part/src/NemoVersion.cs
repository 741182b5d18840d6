using UnityEngine;

public class NemoVersion : MonoBehaviour
{
	// Use this for initialization
	void Start () 
	{
		// Requires a GUIText on the same object or Start throws.
		GUIText text = GetComponent<GUIText>();
		text.text = Globals.VersionNumber;		
	}
}
