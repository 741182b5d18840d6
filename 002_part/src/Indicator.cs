/*
 * Shows the recorder's state on this object's renderer and toggle button: listening shows it in
 * state 0, recording sets state 1 and playback hides it; DynamicMicRecorder invokes these methods
 * by name.
 */
using UnityEngine;

public class Indicator : MonoBehaviour
{
	private UIStateToggleBtn _toggleButton;

	public Indicator()
	{
	}

	void Start()
	{
		_toggleButton = gameObject.GetComponent<UIStateToggleBtn>();
	}

	private void OnMicrophoneListen()
	{
		gameObject.GetComponent<Renderer>().enabled = true;
		_toggleButton.SetState(0);
	}

	private void OnMicrophoneRecord()
	{
		_toggleButton.SetState(1);
	}

	private void OnMicrophonePlayback()
	{
		gameObject.GetComponent<Renderer>().enabled = false;
	}
}
