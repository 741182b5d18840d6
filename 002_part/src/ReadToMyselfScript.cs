/*
 * Records the reader's voice for the current story scene, stores it as a file and on the scene,
 * and keeps the record, stop and play toggle buttons in step with a small state machine. Button
 * taps move the state out of Nothing; Update moves it back when the microphone or the playback
 * source stops, then refreshes the buttons for the current state. NextScene ends and saves any
 * recording and parks the state in Transition until FinishTransition is called.
 */
using UnityEngine;
using System.IO;
using System;


public class ReadToMyselfScript : MonoBehaviour
{

    private enum PlayRecordState
    {
        Nothing,
        Replaying,
        Playing,
        Recording,
        Transition,
    }



    public UIStateToggleBtn recoredBtn;
    public UIStateToggleBtn stopBtn;
    public UIStateToggleBtn playBtn;
    public UIStateToggleBtn narratorMyVoiceBtn;

    public AudioSource RecordingAudioSource
    {
        get 
        {
            return _audioSource;
        }
    }

    private AudioClip recordingClip;
    private bool playClip;
    private StoryPlayer player;
    private string path = string.Empty;
    /// <summary>
    /// Recording length in seconds passed to Microphone.Start; with looping off, recording stops by
    /// itself at this limit.
    /// </summary>
    private int clipLength = 60;
    private int currentSceneId;
    private PlayBarScript playBar;
    private PlayRecordState state;
    private AudioSource _audioSource;
    private float recordingFlashTimer;

    public float recordingFlashDelay = 0.5f;
    /// <summary>
    /// Current flashing state of the record button while recording; it starts as "On", so the first
    /// flip sets it to "Off".
    /// </summary>
    private string recordingState = "On";

    public void NextScene()
    {
        if(state == PlayRecordState.Recording)
        {
            RecordStop();
            // The recording is saved under the scene being left and then cleared, so the next
            // scene starts without it.
            SaveClip(StoryPlayer.instance.CurrentScene.Id);
            recordingClip = null;
        }

        // Fetched again here in case NextScene runs before Start.
        if(playBar == null)
        {
            playBar = transform.GetComponent<PlayBarScript>();
        }
        playBar.HideNarratorBar();
        state = PlayRecordState.Transition;
    }

    public void FinishTransition()
    {
        state = PlayRecordState.Nothing;
    }

    void Start()
    {
        player = GameObject.Find("StoryPlayer").GetComponent<StoryPlayer>();
        path = Application.persistentDataPath + "/ReadToMyself_";
        _audioSource = transform.FindChild("MyVoiceRecording").GetComponent<AudioSource>();
        playBar = transform.GetComponent<PlayBarScript>();

        recoredBtn.AddInputDelegate(RecordBtnDelegate);
        stopBtn.AddInputDelegate(StopBtnDelegate);
        playBtn.AddInputDelegate(PlayBtnDelegate);
        narratorMyVoiceBtn.AddInputDelegate(NarratorPlayBtnDelegate);

        recordingFlashTimer = recordingFlashDelay;
    }

    void Update()
    {
        // Without a main camera Update returns early, so no state change or button refresh happens
        // that frame.
        if(Camera.main == null)
        {
            return;
        }

        _audioSource.gameObject.transform.position = Camera.main.transform.position;

        // When the microphone stops on its own, at the 60-second limit or because RecordStart
        // found no device, whatever was captured is saved and playback starts.
        if (state == PlayRecordState.Recording && !Microphone.IsRecording(null))
        {
            SaveClip(StoryPlayer.instance.CurrentScene.Id);
            PlayClip();
        }
        else if (state == PlayRecordState.Playing && !RecordingAudioSource.isPlaying)
        {
            state = PlayRecordState.Nothing;
        }
        else if (state == PlayRecordState.Replaying && !RecordingAudioSource.isPlaying)
        {
            state = PlayRecordState.Nothing;
        }

        if(state == PlayRecordState.Playing)
        {
            PlayingUpdate();
        }
        else if(state == PlayRecordState.Recording)
        {
            RecordingUpdate();
        }
        else if(state == PlayRecordState.Nothing)
        {
            NothingUpdate();
        }
        else
        {
            // Replaying and Transition both land here, so all buttons are off during them.
            DisableButtons();
        }
    }

    void RecordStart()
    {
        if(Microphone.devices.Length <= 0)
        {
            return;
        }

        if (!Microphone.IsRecording(null))
        {
            int minFreq;
            int maxFreq;
            Microphone.GetDeviceCaps(Microphone.devices[0], out minFreq, out maxFreq);
            // A null device name selects the default microphone, recording at 44100 Hz for
            // clipLength seconds without looping.
            recordingClip = Microphone.Start(null, false, clipLength, 44100);
        }
    }

    void RecordStop()
    {
        if (Microphone.devices.Length <= 0)
        {
            return;
        }
        Microphone.End(null);
    }

    void SaveClip(int scene)
    {
        if (recordingClip != null)
        {
            recordingClip = SaveAudioClip(recordingClip, scene.ToString());
            Debug.Log("recordingClip: " + recordingClip);
            StoryPlayer.instance.CurrentScene._sceneAudio.PersonalRecording = recordingClip;
        }
    }

    AudioClip SaveAudioClip(AudioClip clip, string name)
    {
        // GetData fills samples * channels interleaved floats from the start of the clip.
        float[] samples = new float[clip.samples * clip.channels];
        clip.GetData(samples, 0);
    
        int trimix = 0;

        // The microphone buffer is sized for the full length, so exact zeros at its end are
        // dropped: samples {0.2, -0.1, 0, 0} give trimix 2 and two kept samples.
        for( int i = samples.Length-1 ; i >= 0 ; --i )
        {
            if( samples[i] == 0.0f ) 
            {
                ++trimix;
            }
            else 
            {
                break; 
            }
        }
        float[] trim_samples = new float[samples.Length - trimix];
        Array.Copy(samples, trim_samples, trim_samples.Length);

        // Each float takes four bytes in BitConverter's byte order, so two samples write eight
        // bytes.
        byte[] bytes = new byte[trim_samples.Length * 4];
        int bytesi = 0;
        for (int i = 0; i < trim_samples.Length; i++)
        {
            var intData = BitConverter.GetBytes(trim_samples[i]);
            for (int j = 0; j < intData.Length; j++)
            {
                bytes[bytesi] = intData[j];
                bytesi++;
            }
        }

        // One file per scene, named by the scene id with the .mysound extension.
        File.WriteAllBytes(SceneAudioSystem.g_RecordingsPath + name + ".mysound", bytes);
        
        // The rebuilt clip is mono at 44100 Hz, the rate the recording ran at.
        AudioClip newClip = AudioClip.Create("LoadedClip", trim_samples.Length, 1, 44100, false, false);
        newClip.SetData(trim_samples, 0);

        return newClip;
    }

    void PlayClip()
    {
        // Playing and Replaying both hand playback to the current scene; Update ends either state
        // once RecordingAudioSource stops.
        state = PlayRecordState.Playing;
        StoryPlayer.instance.CurrentScene.PlayRecording(true);
    }

    void PlayRecordedClip()
    {
        state = PlayRecordState.Replaying;
        StoryPlayer.instance.CurrentScene.PlayRecording(true);
    }


    /// <summary>
    /// Only a tap while in Nothing starts a recording, and the scene's own audio is stopped.
    /// </summary>
    void RecordBtnDelegate(ref POINTER_INFO ptr)
    {
        if(ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        if(state != PlayRecordState.Nothing || state == PlayRecordState.Transition)
        {
            return;
        }

        state = PlayRecordState.Recording;
        SceneAudioSystem.g_coroutineFlag = true;
        RecordStart();
        RecordingUpdate();
        TextManager.instance.ForceAllText();
        StoryPlayer.instance.CurrentScene.StopSceneAudio();
    }



    void StopBtnDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }
        if (state == PlayRecordState.Nothing || state == PlayRecordState.Transition)
        {
            return;
        }

        // Stopping a recording saves it and replays it at once in the Replaying state; a tap
        // during Replaying does nothing.
        if(state == PlayRecordState.Recording)
        {
            RecordStop();
            SaveClip(StoryPlayer.instance.CurrentScene.Id);
            recordingClip = null;
            PlayRecordedClip();
        }
        else if (state == PlayRecordState.Playing)
        {
            _audioSource.Stop();
            state = PlayRecordState.Nothing;
        }
    }

    void PlayBtnDelegate(ref POINTER_INFO ptr)
    {
        if (ptr.evt != POINTER_INFO.INPUT_EVENT.TAP)
        {
            return;
        }

        if (state != PlayRecordState.Nothing || state == PlayRecordState.Transition)
        {
            return;
        }
        SceneAudioSystem.g_coroutineFlag = true;
        StoryPlayer.textManager.ForceAllText();
        PlayClip();
    }

    void NarratorPlayBtnDelegate(ref POINTER_INFO ptr)
    {
    }



    void NothingUpdate()
    {

        // The record button is on only when a microphone device exists; each button state is set
        // only when it differs.
        if(Microphone.devices.Length > 0)
        {
            if(recoredBtn.StateName != "On")
                recoredBtn.SetToggleState("On");
        }
        else
        {
            if (recoredBtn.StateName != "Off")
                recoredBtn.SetToggleState("Off");
        }

        if(stopBtn.StateName != "Off")
            stopBtn.SetToggleState("Off");

        string playState = "NOT SET";

        // The play button is on only when the current scene holds a personal recording.
        if(StoryPlayer.instance.CurrentScene._sceneAudio.PersonalRecording)
        {
            playState = "On";
        }
        else
        {
            playState = "Off";
        }
        if (playBtn.StateName != playState)
            playBtn.SetToggleState(playState);
    }

    void PlayingUpdate()
    {
        recoredBtn.SetToggleState("Off");
        stopBtn.SetToggleState("On");
        playBtn.SetToggleState("Off");
    }

    void RecordingUpdate()
    {
        stopBtn.SetToggleState("On");
        playBtn.SetToggleState("Off"); 

        // Counts down by frame time and flips between "Off" and "Highlight" every
        // recordingFlashDelay seconds, about every 30 frames at 0.5 s and 60 frames per second.
        recordingFlashTimer -= Time.deltaTime;
        if(recordingFlashTimer <= 0)
        {
            if(recordingState == "Off")
            {
                recordingState = "Highlight";
            }
            else
            {
                recordingState = "Off";
            }
            recordingFlashTimer = recordingFlashDelay;
        }

        recoredBtn.SetToggleState(recordingState);
    }

    void ReplayingUpdate()
    {

    }

    void DisableButtons()
    {
        recoredBtn.SetToggleState("Off");
        stopBtn.SetToggleState("Off");
        playBtn.SetToggleState("Off");
    }

}
