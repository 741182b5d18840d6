/*
 * Shows the volume popup when the device volume reads zero or below, checking only while
 * Globals.VolumeWarned is false; Dismiss hides it.
 */
using UnityEngine;

public class VolumeCheck : MonoBehaviour {
	
	public GameObject volumePopup;
	
	// Use this for initialization
	public void Start () {
		if (Globals.VolumeWarned == false) {
			float volume = DeviceInfo.GetDeviceVolume();
			if (volume <= 0.0f) {
				volumePopup.SetActiveRecursively(true);
			}
			Globals.VolumeWarned = true;
		}
	}
	
	public void Dismiss()
	{
		volumePopup.SetActiveRecursively(false);
	}
}
