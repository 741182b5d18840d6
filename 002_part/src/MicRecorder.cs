/*
 * Declares an in/out phase enum and microphone recorder state values.
 */
using UnityEngine;

public enum Phase
{
	In, Out,
}

public enum MicRecorderState
{
	None = 0,
	Listen = 1,
	Record = 2,
	Playback = 3,
}
