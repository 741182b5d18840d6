using UnityEngine;
		
/// <summary>
/// Currently has no behaviour; both callbacks are empty.
/// </summary>
public class EmailTextRetinaIpadCheck : MonoBehaviour {
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
