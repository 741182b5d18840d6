/*
 * Animates the material's _Cutoff from 0 to 1 over the time given to StartRecording, then holds it
 * at 1, where it stays every frame while not recording.
 */
using UnityEngine;

public class RecordingIndicator : MonoBehaviour 
{
	private float recordingTime;
	private float timeRecorded;
	private bool isRecording;

	// Update is called once per frame
	void Update() 
	{
		if (!isRecording)
		{
			gameObject.GetComponent<Renderer>().material.SetFloat("_Cutoff", 1);
			return;
		}

		timeRecorded += Time.deltaTime;

		gameObject.GetComponent<Renderer>().material.SetFloat("_Cutoff", Mathf.Lerp(0, 1, timeRecorded / recordingTime));

		if (timeRecorded > recordingTime)
		{
			isRecording = false;
		}
	}

	public void StartRecording(float recordingTime)
	{
		this.recordingTime = recordingTime;
		timeRecorded = 0;
		isRecording = true;
	}
}
