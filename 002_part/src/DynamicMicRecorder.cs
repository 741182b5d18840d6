/*
 * Captures speech from the microphone by voice activity and plays it back with a pitch sweep
 * shaped by its loud and quiet parts. StartListening opens a looping microphone clip used as a
 * circular buffer and runs Listen, which turns fixed-size chunks behind the microphone's write
 * position into decibel levels. Once BeginRecordChunks levels in a row are above the start
 * threshold, Record takes over. Record runs until EndRecordChunks levels in a row fall below the
 * end threshold or the buffer laps the start. It then copies that span into _recordedClip and
 * _translateClip, and ManipulateAndPlayback finds mouth open/close positions and starts Playback.
 * Playback returns to Listen in automatic mode and stops everything in manual mode; each state
 * change is sent by method name to SendMessagesTo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Audio;

public class DynamicMicRecorder : MonoBehaviour
{
	/// <summary>
	/// An empty name is turned into null in StartListening, which Unity's Microphone API takes as
	/// the default device.
	/// </summary>
	public string MicrophoneDevice;
	/// <summary>
	/// Length in seconds of the looping microphone clip; Start and StartListening force it to 6 on
	/// low-memory devices, which also caps how long one recording can run.
	/// </summary>
	public int MicBufferLength;
	/// <summary>
	/// Samples per decibel level; every read position in Listen and Record advances by this amount.
	/// </summary>
	public int DecibelChunkSamples;
	/// <summary>
	/// Stride between the single samples tested when building MouthOpenClosePositions.
	/// </summary>
	public int MouthDecibleChunkSamples;
	public int MinMouthChunks;
	public float MouthDecibelThreshold;
	/// <summary>
	/// The thresholds are compared with CalculateDecibelLevel output, which is relative to an RMS
	/// of 0.1: 0 means RMS 0.1 and -10 means RMS of about 0.032.
	/// </summary>
	public int BeginRecordChunks;
	public int EndRecordChunks;
	public float BeginRecordDecibelThreshold;
	public float EndRecordDecibelThreshold;
	public int ExtraBlankSamplesAtEnd;
	/// <summary>
	/// ManipulateRecordedClip picks one set at random and indexes it and its first step without
	/// checks, so this needs a set with at least one step; Save and Load use only set 0.
	/// </summary>
	public List<AudioManipulationSet> ChunkManipulations;
	/// <summary>
	/// Size of each step of a glide; a glide shorter than one step gets no steps.
	/// </summary>
	public int GlideChunkSamples;
	/// <summary>
	/// Each receiver gets OnMicrophoneListen, OnMicrophoneRecord, OnFinishedRecording and
	/// OnMicrophonePlayback by name through Invoke.
	/// </summary>
	public MonoBehaviour[] SendMessagesTo;
	
	/// <summary>
	/// Sample offsets into _translateClip, stored in open/close pairs; Playback walks them two at a
	/// time.
	/// </summary>
	public  List<int>  MouthOpenClosePositions;
	public float DoneRecordingDelay { get; set; }
	public float PlaybackDelay { get; set; }
	public MicRecorderState State { get; private set; }
	/// <summary>
	/// In automatic mode, while false or while the time scale is zero, Listen discards audio and
	/// then waits for quiet before looking for speech again.
	/// </summary>
	public bool CanRecord { get; set; }
 
	/// <summary>
	/// Its sample count is the length of the circular buffer used in all wraparound arithmetic.
	/// </summary>
	public AudioClip _listenClip;
	private float[] _recordedClip;
	/// <summary>
	/// Mono 44100 Hz copy of the recording; Playback plays it and the mouth positions index it.
	/// </summary>
	public AudioClip _translateClip;
	/// <summary>
	/// Manual mode skips the CanRecord gate and the playback delay, and stops after playback
	/// instead of listening again.
	/// </summary>
	public bool IsManualMode;

	private List<DecibelMarker> _decibelMarkers;
	/// <summary>
	/// One marker per Listen or Record pass: where the pass began, the threshold in use and how
	/// many samples it read.
	/// </summary>
	private List<DecibelMarker> _thresholdMarkers;
	/// <summary>
	/// Settings of the previous chunk, so ManipulateSamples can tell when pitch or tempo changes
	/// and a glide is due.
	/// </summary>
	private AudioManipulationParameters _lastManipulation;
	/// <summary>
	/// Range swept on the mixer's "pitch" parameter across each mouth section during playback.
	/// </summary>
	public float lowPitch = 0.6f;
	public float highPitch = 1f;
	
	private void Start()
	{
		// Unity runs OnEnable before Start, so StartListening repeats this check for the first
		// microphone clip.
		if (StoryPlayer.IsLowMemoryDevice())
		{
			MicBufferLength = 6;
		}
	}
	
	/// <summary>
	/// Unity applies these defaults when the component is added or reset in the inspector.
	/// </summary>
	private void Reset()
	{
		MicrophoneDevice = string.Empty;
		MicBufferLength = 15;
		DecibelChunkSamples = 1000;
		MouthDecibleChunkSamples = 1000;
		BeginRecordChunks = 3;
		EndRecordChunks = 12;
		BeginRecordDecibelThreshold = 0;
		EndRecordDecibelThreshold = -10;
		ChunkManipulations = new List<AudioManipulationSet>();
		GlideChunkSamples = 882;
		SendMessagesTo = new MonoBehaviour[0];
		IsManualMode = false;
	}

	/// <summary>
	/// The lists are created before StartListening, which clears them and needs them non-null.
	/// </summary>
	private void OnEnable()
	{
		MouthOpenClosePositions = new List<int>();
		_decibelMarkers = new List<DecibelMarker>();
		_thresholdMarkers = new List<DecibelMarker>();
		StartListening();
	}

	/// <summary>
	/// Restarts from nothing: any Listen, Record or Playback coroutine is stopped, so a recording
	/// in progress is dropped, and a new 44100 Hz looping clip is opened before Listen starts.
	/// </summary>
	public void StartListening()
	{
		Debug.Log("starting listening");
		
		if (MicrophoneDevice != null && MicrophoneDevice.Length == 0)
		{
			MicrophoneDevice = null;
		}
		
		if (StoryPlayer.IsLowMemoryDevice())
		{
			MicBufferLength = 6;
		}
		
		StopAllCoroutines();

		MouthOpenClosePositions.Clear();
		_decibelMarkers.Clear();
		_thresholdMarkers.Clear();

		_listenClip = Microphone.Start(MicrophoneDevice, true, MicBufferLength, 44100);
		StartCoroutine(Listen());
	}

	private void OnDisable()
	{
		StopEverything();
	}

	/// <summary>
	/// Stops all coroutines and the microphone; _listenClip keeps its reference.
	/// </summary>
	public void StopEverything()
	{
		StopAllCoroutines();
		Microphone.End(MicrophoneDevice);
		State = MicRecorderState.None;
	}

	private IEnumerator Listen()
	{
		Debug.Log("Listen");
		State = MicRecorderState.Listen;
		foreach (MonoBehaviour receiver in SendMessagesTo)
		{
			receiver.Invoke("OnMicrophoneListen", 0f);
		}

		// Sliding window of the newest levels; one entry is dropped after each full check, so it
		// never holds more than BeginRecordChunks.
		Queue<float> lastDecibels = new Queue<float>();
		// Reading starts at the current write position, so audio already in the buffer is not
		// considered.
		int currentPosition = Microphone.GetPosition(MicrophoneDevice);
		int thresholdIndex = _thresholdMarkers.Count;
		_thresholdMarkers.Add(new DecibelMarker(currentPosition, BeginRecordDecibelThreshold, 0));
		int recordStartSample = -1;
		bool lastCouldntRecord = false;
		
		while (recordStartSample == -1)
		{
			yield return null; // Wait one frame before updating

			if (!IsManualMode)
			{
				if (!CanRecord || Time.timeScale == 0f) // Can't record; just throw away samples being recorded now
				{
					lastCouldntRecord = true;
					continue;
				}
				
				// After a pause, reading jumps to the write position and waits for
				// BeginRecordChunks quiet levels in a row, so speech already underway does not
				// start a recording.
				if (lastCouldntRecord)
				{
					currentPosition = Microphone.GetPosition(MicrophoneDevice);
					lastDecibels.Clear();
					
					bool isQuiet = false;
					while (!isQuiet)
					{
						yield return null; // Wait one frame before updating
						
						foreach (float decibelLevel in NextAvailableDecibels(currentPosition))
						{
							lastDecibels.Enqueue(decibelLevel);

							if (lastDecibels.Count >= BeginRecordChunks)
							{
								bool allBelowThreshold = true;
								foreach (float value in lastDecibels)
								{
									if (value >= BeginRecordDecibelThreshold)
									{
										allBelowThreshold = false;
										break;
									}
								}
								
								if (allBelowThreshold)
								{
									isQuiet = true;
									break;
								}
								
								lastDecibels.Dequeue();
							}

							// Wraps at the buffer end; with a 15 s buffer of 661500 samples,
							// 661000 plus 1000 becomes 500.
							currentPosition += DecibelChunkSamples;
							if (currentPosition >= _listenClip.samples)
							{
								currentPosition -= _listenClip.samples;
							}
						}
					}
					
					lastDecibels.Clear();
					lastCouldntRecord = false;
				}
			}

			// One level per complete chunk between currentPosition and the write position;
			// currentPosition has to advance by exactly one chunk per level to stay in step.
			foreach (float decibelLevel in NextAvailableDecibels(currentPosition))
			{
				lastDecibels.Enqueue(decibelLevel);

				if (lastDecibels.Count >= BeginRecordChunks)
				{
					bool allAboveThreshold = true;
					foreach (float value in lastDecibels)
					{
						// Levels equal to the threshold count as quiet, so the window needs every
						// level strictly above it.
						if (value <= BeginRecordDecibelThreshold)
						{
							allAboveThreshold = false;
							break;
						}
					}
					
					if (allAboveThreshold)
					{
						// Backs off over the window plus 0.1 s: at position 50000 with 1000-sample
						// chunks, a 3-chunk window and 44100 Hz, the start is 50000 - 3000 - 4410
						// = 42590; a negative result wraps to the buffer end.
						recordStartSample = currentPosition - (DecibelChunkSamples * BeginRecordChunks) - (int) (_listenClip.frequency * 0.1f);
						if (recordStartSample < 0)
						{
							recordStartSample += _listenClip.samples;
						}
						// Later chunks read in the same frame must not move the start past the onset.
						break;
					}
					
					lastDecibels.Dequeue();
				}

				currentPosition += DecibelChunkSamples;
				if (currentPosition >= _listenClip.samples)
				{
					currentPosition -= _listenClip.samples;
				}

				if (thresholdIndex >= _thresholdMarkers.Count)
				{
					thresholdIndex = _thresholdMarkers.Count - 1;
				}
				
				if (_thresholdMarkers.Count > 0)
				{
					// DecibelMarker is a struct, so the copy is changed and written back into the
					// list.
					DecibelMarker thresholdMarker = _thresholdMarkers[thresholdIndex];
					thresholdMarker.LengthSamples += DecibelChunkSamples;
					thresholdMarker.DecibelLevel = BeginRecordDecibelThreshold;
					_thresholdMarkers[thresholdIndex] = thresholdMarker;
				}
			}
		}
		
		// Listen ends here and Record continues from the onset.
		StartCoroutine(Record(recordStartSample));
	}

	private IEnumerator Record(int recordStartSample)
	{
		State = MicRecorderState.Record;
		Debug.Log("Record");
		foreach (MonoBehaviour receiver in SendMessagesTo)
		{
			receiver.Invoke("OnMicrophoneRecord", 0f);
		}

		Queue<float> lastDecibels = new Queue<float>();
		// The first chunk after the start sample is the first one measured.
		int currentPosition = recordStartSample + DecibelChunkSamples;
		
		int thresholdIndex = _thresholdMarkers.Count;
		_thresholdMarkers.Add(new DecibelMarker(currentPosition, EndRecordDecibelThreshold, 0));

		int recordEndSample = -1;
		
		// Make sure we unload the audio source's clip and anything else we can
		UnityEngine.Object.DestroyImmediate(GetComponent<AudioSource>().clip);
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		GetComponent<AudioSource>().clip = null;
		
		while (recordEndSample == -1)
		{
			yield return null; // Wait one frame before updating

			foreach (float decibelLevel in NextAvailableDecibels(currentPosition))
			{
				lastDecibels.Enqueue(decibelLevel);

				// Needs EndRecordChunks levels, all below the end threshold, before the recording
				// can end.
				if (lastDecibels.Count >= EndRecordChunks)
				{
					bool allBelowThreshold = true;
					foreach (float value in lastDecibels)
					{
						if (value >= EndRecordDecibelThreshold)
						{
							allBelowThreshold = false;
							break;
						}
					}
					
					if (allBelowThreshold)
					{
						// The end is set back by a third of the window, rounded down: 12 chunks of
						// 1000 samples end 4000 samples before the current position.
						recordEndSample = currentPosition - (DecibelChunkSamples * (EndRecordChunks / 3));
					}
					
					lastDecibels.Dequeue();
				}

				currentPosition += DecibelChunkSamples;
				if (currentPosition >= _listenClip.samples)
				{
					currentPosition -= _listenClip.samples;
				}

				// Reaching the chunk just before the start means the buffer is full, so the
				// recording ends there, about MicBufferLength seconds long.
				if (currentPosition < recordStartSample && currentPosition >= recordStartSample - DecibelChunkSamples)
				{
					recordEndSample = currentPosition;
				}
				
				if (_thresholdMarkers.Count > 0 && thresholdIndex < _thresholdMarkers.Count)
				{
					DecibelMarker thresholdMarker = _thresholdMarkers[thresholdIndex];
					thresholdMarker.LengthSamples += DecibelChunkSamples;
					thresholdMarker.DecibelLevel = EndRecordDecibelThreshold;
					_thresholdMarkers[thresholdIndex] = thresholdMarker;
				}
			}
		}

		// Unwraps the end: start 600000 and end 20000 in a 661500-sample buffer become end 681500,
		// a length of 81500; GetData on the looping clip then reads past its end by wrapping to
		// its start.
		if (recordEndSample < recordStartSample)
		{
			recordEndSample += _listenClip.samples;
		}

		float[] recordedData = new float[recordEndSample - recordStartSample];
		_recordedClip = recordedData;
		_listenClip.GetData(recordedData, recordStartSample);

		// 44100 Hz matches the rate the microphone was opened at in StartListening.
		_translateClip = AudioClip.Create("TranslateClip", recordedData.Length, 1, 44100, false);
		_translateClip.SetData(recordedData, 0);
		foreach(var behaviour in SendMessagesTo)
		{
			behaviour.Invoke("OnFinishedRecording", 0f);			
		}

		yield return new WaitForSeconds(DoneRecordingDelay);
		ManipulateAndPlayback();
	}
	
	/// <summary>
	/// Reruns the manipulation and mouth analysis without playing; returns early when nothing has
	/// been recorded.
	/// </summary>
	public void ManipulateAndUpdateWaveDisplay()
	{
		if (_recordedClip == null || _recordedClip.Length == 0)
		{
			return;
		}
		
		Debug.Log("recorded clip length: " + _recordedClip.Length);
		
		ManipulateRecordedClip();
	}

	/// <summary>
	/// Stops every coroutine, so a direct call cancels Listen or Record; _recordedClip must be set
	/// before this is called.
	/// </summary>
	public void ManipulateAndPlayback()
	{
		StopAllCoroutines();
		Debug.Log("recorded clip length: " + _recordedClip.Length);
		
		AudioClip manipulatedClip = ManipulateRecordedClip();
		
		StartCoroutine(Playback(manipulatedClip));
	}

	/// <summary>
	/// Walks _recordedClip chunk by chunk through one randomly chosen set, cycling its steps, then
	/// scans _translateClip for mouth positions and returns _translateClip itself.
	/// </summary>
	private AudioClip ManipulateRecordedClip()
	{
		int sampleOffset = 0;
		AudioManipulationSet manipulationSet = ChunkManipulations[UnityEngine.Random.Range(0, ChunkManipulations.Count)];
		int manipulationsUsed = 0;
		// Seeding with the first step means the first chunk has no glide.
		_lastManipulation = manipulationSet.Manipulations[0];

		while (sampleOffset < _recordedClip.Length)
		{
			AudioManipulationParameters manipulation = manipulationSet.Manipulations[manipulationsUsed];
			int chunkLengthSamples = ManipulateSamples(_recordedClip, sampleOffset, manipulation);
			// A zero-length chunk ends the walk so the loop cannot stall.
			if (chunkLengthSamples == 0)
			{
				break;
			}
			
			sampleOffset += chunkLengthSamples;
			// Steps cycle: with three steps the chunks use 0, 1, 2, 0, 1 and so on.
			if (++manipulationsUsed >= manipulationSet.Manipulations.Count)
			{
				manipulationsUsed = 0;
			}
		}

		MouthOpenClosePositions.Clear();
		bool isMouthOpen = false;
		
		float[] translateSamples                  = new float[_translateClip.samples];
		_translateClip.GetData(translateSamples,0);
		float max_val_temp = 0.3f;
		// Every MouthDecibleChunkSamples-th sample is compared with 0.3 by absolute value: a
		// quieter one opens the mouth, a louder one closes it, and a value of exactly 0.3 changes
		// nothing. With stride 1000, quiet samples at 0 and 1000 and a loud one at 2000 give open
		// at 0 and close at 2000.
		for (int counterTemp=0; counterTemp<_translateClip.samples/MouthDecibleChunkSamples; counterTemp++)
		{
			if (Math.Abs(translateSamples[(counterTemp)*MouthDecibleChunkSamples])>max_val_temp && isMouthOpen)
			{
				Debug.Log("Close mouth");
				MouthOpenClosePositions.Add((counterTemp)*MouthDecibleChunkSamples);
				isMouthOpen = false;
			}
			else if (Math.Abs(translateSamples[(counterTemp)*MouthDecibleChunkSamples])<max_val_temp && !isMouthOpen)
			{
				Debug.Log("Open mouth");
				MouthOpenClosePositions.Add((counterTemp)*MouthDecibleChunkSamples);
				isMouthOpen = true;
			}
		}

		// A section still open is closed at the clip end so positions stay in pairs.
		if (isMouthOpen)
		{
			Debug.Log("Close mouth");
			MouthOpenClosePositions.Add(translateSamples.Length);
		}
		
		return _translateClip;
	}

	/// <summary>
	/// Handles one step of ChunkDuration ms, cut short at the array end. When pitch or tempo
	/// changed, the front is split into glide pieces with lerped values and the rest uses the
	/// target values. At 44100 Hz, a 1000 ms chunk is 44100 samples, and a 500 ms glide is 22050
	/// samples, or 25 pieces of 882. It returns the chunk length, or only the glide length if the
	/// last copy fails.
	/// </summary>
	private int ManipulateSamples(float[] samples, int offset, AudioManipulationParameters manipulation)
	{
		int samplesToManipulate = Mathf.Min(MillisecondsToSamples(manipulation.ChunkDuration), samples.Length - offset);
		// Negative only when offset is past the end; a zero length passes and makes the caller
		// stop.
		if (samplesToManipulate < 0)
		{
			return 0;
		}

		int lastPitchSemitones = _lastManipulation.PitchSemitones;
		float lastTempo = _lastManipulation.Tempo;
		_lastManipulation = manipulation;
		int samplesUsed = 0;
		
		if (lastPitchSemitones != manipulation.PitchSemitones || lastTempo != manipulation.Tempo)
		{
			int samplesToGlide = Mathf.Min(MillisecondsToSamples(manipulation.GlideMilliseconds), samplesToManipulate);
			int glideChunkCount = samplesToGlide / GlideChunkSamples;
			for (int i = 0; i < glideChunkCount; i++)
			{
				// The last piece reaches the target values: with 25 pieces the weights run 1/25 up
				// to 25/25.
				float lerpValue = (float) (i + 1) / glideChunkCount;
				float interpolatedPitch = Mathf.Lerp((float) lastPitchSemitones, manipulation.PitchSemitones, lerpValue);
				float interpolatedTempo = Mathf.Lerp(lastTempo, manipulation.Tempo, lerpValue);

				PutSamplesForManipulation(samples, offset, GlideChunkSamples, interpolatedPitch, interpolatedTempo);

				offset += GlideChunkSamples;
				samplesUsed += GlideChunkSamples;
			}
		}

		return PutSamplesForManipulation(samples, offset, samplesToManipulate - samplesUsed, manipulation.PitchSemitones, manipulation.Tempo) ? samplesToManipulate : samplesUsed;
	}

	/// <summary>
	/// 1000 ms at 44100 Hz gives 44100; reads _listenClip, so a microphone clip must exist.
	/// </summary>
	private int MillisecondsToSamples(int milliseconds)
	{
		return (int) (_listenClip.frequency * (milliseconds / 1000f));
	}

	/// <summary>
	/// Copies length samples from offset into a new array and reports whether the range fit;
	/// Array.Copy throws for a negative length or a range past the end, which returns false.
	/// </summary>
	private bool PutSamplesForManipulation(float[] samples, int offset, int length, float pitchSemiTones, float tempo)
	{
		float[] manipulationSamples = new float[length];
		
		
		try
		{
			Array.Copy(samples, offset, manipulationSamples, 0, length);
		}
		catch
		{
			Debug.LogError("Sam messed up: " + samples.Length + ", " + length + ", " + offset);
			return false;
		}
		return true;
	}

	/// <summary>
	/// Forward distance from startPosition to currentPosition in a circular buffer: start 600000,
	/// current 20000 and length 661500 give 81500, and equal positions give totalLength.
	/// </summary>
	private int CalculateOffsetPosition(int startPosition, int currentPosition, int totalLength)
	{
		if (currentPosition > startPosition)
		{
			return currentPosition - startPosition;
		}

		return currentPosition - (startPosition - totalLength);
	}
	
	/// <summary>
	/// A null clip replays whatever the AudioSource already holds; otherwise the given clip is set
	/// first.
	/// </summary>
	private IEnumerator Playback(AudioClip manipulatedClip)
	{
		State = MicRecorderState.Playback;
		Debug.Log("Playback");
		foreach (MonoBehaviour receiver in SendMessagesTo)
		{
			receiver.Invoke("OnMicrophonePlayback", 0f);
		}

		if (manipulatedClip != null)
		{
			Debug.Log("setting clip");
			GetComponent<AudioSource>().clip = manipulatedClip;
		}

		if (!IsManualMode)
		{
			yield return null; // Wait one frame before updating
			Debug.Log("waiting for playback delay");
			yield return new WaitForSeconds(PlaybackDelay);
		}
		
		// Zero time scale is treated as paused, so playback does not begin until it resumes.
		while (Time.timeScale == 0f) // Wait until time scale is not zero to allow pausing
		{
			yield return null;
		}

		Debug.Log("applying mixer");
		AudioSource src = GetComponent<AudioSource>();
		// The mixer comes from the source's output group, whose audioMixer is used without a null
		// check.
		AudioMixerGroup mixer = src.outputAudioMixerGroup;

		Debug.Log("starting audio play");
		src.Play();

		int currentSection = 0;
		Debug.Log("entering audio modification loop");
		while (src.isPlaying)
		{
			// Sections are open/close pairs, so the index moves by two. The fraction runs from
			// open to close: open 1000, close 5000 and timeSamples 3000 give 0.5, which is pitch
			// 0.8 with the defaults. Mathf.Lerp clamps values outside 0 to 1.
			if (currentSection + 1 < MouthOpenClosePositions.Count)
			{
				float distanceToSectionEnd = (src.timeSamples - (float) MouthOpenClosePositions[currentSection]) / ((float) MouthOpenClosePositions[currentSection + 1] - (float) MouthOpenClosePositions[currentSection]);
				mixer.audioMixer.SetFloat("pitch", Mathf.Lerp(lowPitch, highPitch, distanceToSectionEnd));
				
				if (src.timeSamples > MouthOpenClosePositions[currentSection + 1])
				{
					currentSection += 2;
				}
			}

			yield return null;
		}

		Debug.Log("finished playing");
		
		// The microphone kept running during playback, so Listen resumes on the same clip from its
		// current write position.
		if (!IsManualMode)
		{
			StartCoroutine(Listen());
		}
		else
		{
			StopEverything();
		}
	}

	/// <summary>
	/// Replays the existing clip only when none is playing and the state is neither Record nor
	/// Playback; a running Listen is cancelled and, in automatic mode, Playback starts it again
	/// afterwards.
	/// </summary>
	public void PlaybackAgain()
	{
		if (GetComponent<AudioSource>().clip == null || GetComponent<AudioSource>().isPlaying || State == MicRecorderState.Playback || State == MicRecorderState.Record) return;

		StopAllCoroutines();
		StartCoroutine(Playback(null));
	}

	/// <summary>
	/// Yields levels for complete chunks up to one chunk before the write position. If the write
	/// position has wrapped behind currentPosition, reading goes on to the buffer end first and
	/// then continues from the wrapped position. With the write position at 5000 and
	/// currentPosition 1000 in 1000-sample chunks, it yields three levels, at 1000, 2000 and 3000.
	/// </summary>
	private IEnumerable<float> NextAvailableDecibels(int currentPosition)
	{
		int microphonePosition = Microphone.GetPosition(MicrophoneDevice);
		float[] samples = new float[DecibelChunkSamples];

		if (microphonePosition < currentPosition && currentPosition > DecibelChunkSamples)
		{
			while (currentPosition < _listenClip.samples)
			{
				_listenClip.GetData(samples, currentPosition);
				yield return CalculateDecibelLevel(samples);

				currentPosition += DecibelChunkSamples;
			}
			
			currentPosition -= _listenClip.samples;
		}
		
		while (currentPosition < microphonePosition - DecibelChunkSamples)
		{
			_listenClip.GetData(samples, currentPosition);
			yield return CalculateDecibelLevel(samples);

			currentPosition += DecibelChunkSamples;
		}
	}

	/// <summary>
	/// RMS in decibels relative to 0.1, floored at -160: RMS 0.1 gives 0, RMS 0.01 gives -20, and
	/// silence gives -160 instead of negative infinity.
	/// </summary>
	private float CalculateDecibelLevel(float[] samples)
	{
		float squaresSum = 0;

		for (int i = 0; i < samples.Length; i++)
		{
			squaresSum += samples[i] * samples[i];
		}
		
		float rms = Mathf.Sqrt(squaresSum / samples.Length); // Root mean square
		float decibel = Mathf.Max(20.0f * Mathf.Log10(rms / 0.1f), -160.0f);
		return decibel;
	}

	/// <summary>
	/// Scales the samples so the larger peak reaches plus or minus one: a minimum of -0.25 and a
	/// maximum of 0.5 give min(4, 2) = 2.
	/// </summary>
	private void AmplifyWithoutClipping(float[] samples)
	{
		float minSample = float.MaxValue;
		float maxSample = float.MinValue;
		
		for (int i = 0; i < samples.Length; i++)
		{
			if (samples[i] < minSample)
			{
				minSample = samples[i];
			}
			else if (samples[i] > maxSample)
			{
				maxSample = samples[i];
			}
		}

		float scale = Mathf.Min(-1f / minSample, 1f / maxSample);
		Amplify(samples, scale);
	}

	private void Amplify(float[] samples, float scale)
	{
		for (int i = 0; i < samples.Length; i++)
		{
			samples[i] *= scale;
		}
	}

	/// <summary>
	/// Writes one line per step of set 0 as pitch, tempo, glide and duration separated by spaces,
	/// the format Load reads back.
	/// </summary>
	public void SaveManipulationNumbers(string path)
	{
		Debug.Log("Saving to " + path);
		
		using (StringWriter writer = new StringWriter())
		{
			foreach (AudioManipulationParameters parameters in ChunkManipulations[0].Manipulations)
			{
				writer.WriteLine(parameters.PitchSemitones + " "
				                 + parameters.Tempo + " "
				                 + parameters.GlideMilliseconds + " "
				                 + parameters.ChunkDuration);
			}
			File.WriteAllText(path, writer.ToString());
		}
	}

	/// <summary>
	/// Any failure, such as a missing file, a blank line or a line with fewer than four numbers,
	/// keeps the steps already there and makes sure set 0 has at least one step for
	/// ManipulateRecordedClip to read.
	/// </summary>
	public void LoadManipulationNumbers(string path)
	{
		Debug.Log("Loading from " + path);

		try
		{
			// Read into a new list, so a missing or malformed file keeps the steps already there.
			List<AudioManipulationParameters> loaded = new List<AudioManipulationParameters>();
			using (StringReader reader = new StringReader(File.ReadAllText(path)))
			{
				string line;
				while (true)
				{
					line = reader.ReadLine();
					if (line == null)
					{
						break;
					}

					string[] splitString = line.Split(' ');
					AudioManipulationParameters parameters = new AudioManipulationParameters();
					parameters.PitchSemitones = int.Parse(splitString[0]);
					parameters.Tempo = float.Parse(splitString[1]);
					parameters.GlideMilliseconds = int.Parse(splitString[2]);
					parameters.ChunkDuration = int.Parse(splitString[3]);

					loaded.Add(parameters);
				}
			}
			// Assigned only after every line parsed.
			ChunkManipulations[0].Manipulations = loaded;
		}
		catch (Exception e)
		{
			Debug.LogError("Could not load " + path + ": " + e.Message);
			while (ChunkManipulations[0].Manipulations.Count < 1)
			{
				ChunkManipulations[0].Manipulations.Add(new AudioManipulationParameters());
			}
		}
	}

	// Structs /////////////////////////////////////////////////////////////////
	private struct DecibelMarker
	{
		public int SamplePosition;
		public float DecibelLevel;
		/// <summary>
		/// Grows by one chunk each time the owning pass reads a chunk.
		/// </summary>
		public int LengthSamples;

		public DecibelMarker(int SamplePosition, float DecibelLevel, int LengthSamples)
		{
			this.SamplePosition = SamplePosition;
			this.DecibelLevel = DecibelLevel;
			this.LengthSamples = LengthSamples;
		}
	}
}

/// <summary>
/// One step: semitone shift, tempo, glide time into the step and step length, both in milliseconds;
/// a new step has tempo 1, a 500 ms glide and 1000 ms length.
/// </summary>
[Serializable]
public class AudioManipulationParameters
{
	public int PitchSemitones;
	public float Tempo = 1;
	public int GlideMilliseconds = 500;
	public int ChunkDuration = 1000;
}

/// <summary>
/// One sequence of steps, cycled across a recording.
/// </summary>
[Serializable]
public class AudioManipulationSet
{
	public List<AudioManipulationParameters> Manipulations = new List<AudioManipulationParameters>();
}
