/*
 * On iPhone, removes this button at Awake when the native email-capture service reports it is
 * unavailable. Pressing the button opens that capture screen on iPhone and only logs elsewhere.
 */
using UnityEngine;

public class EmailCaptureButton : MonoBehaviour {
	// Use this for initialization
	void Awake () {
		if(Application.platform == RuntimePlatform.IPhonePlayer && Analytics.IsEmailCaptureServiceAvailable() == false) {
			Destroy(this.gameObject);
		}
	}
	
	public void ShareEmail()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			Analytics.showCyteraEmailCapture();
		} else {
			Debug.Log("can't share email in editor");
		}
	}
}
