using UnityEngine;

public class AdWarning : MonoBehaviour {
		
		// Use this for initialization
	void Start () {
		// check first run
		int first = PlayerPrefs.GetInt("shown_warning", 0);
		
		// if the first run, show alert box
		if (first == 0) {
			// Only Android shows the alert, but the flag is set on every platform, so no platform
			// ever shows it later.
			if (Application.platform == RuntimePlatform.Android) {
				EtceteraAndroid.showAlert( "Warning", "This mobile app contains advertising messages.", "OK" );
			}
			
			// set pref
			PlayerPrefs.SetInt("shown_warning", 1);
		}
	}
}
