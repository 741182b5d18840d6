/*
 * On non-iPad devices, at start, scales this object to phoneScale and subtracts phoneNudge from
 * its local position.
 */
using UnityEngine;

public class ButtonNudger : MonoBehaviour {
	
	public Vector3 phoneScale = new Vector3(1.4f, 1.4f, 1.4f);
	public Vector3 phoneNudge = new Vector3(10.25f, 5.5f, 0);
	
	// Use this for initialization
	void Start () {
		if(!GlobalChecks.IsOnIpad()) {
			transform.localScale = phoneScale;
			transform.localPosition = transform.localPosition - phoneNudge;
			
		}
	}
}
