using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Holds every clip a story page might use; any field stays null when its resource or recording is
/// absent, so callers must null-check before playing.
/// </summary>
public struct SceneAudio
{
    public AudioClip PersonalRecording;
    public AudioClip NoNarrationSceneAudio;
    public AudioClip NarrationSceneAudio;
    public AudioClip LoopAudio;
    public AudioClip OutroAudio;
    public int SceneId;

    public SceneAudio(AudioClip recording, AudioClip noNarrationAudio,
        AudioClip narrationAudio, AudioClip loopAudio, AudioClip outroAudio, int sceneId)
    {
        this.PersonalRecording = recording;
        NoNarrationSceneAudio = noNarrationAudio;
        NarrationSceneAudio = narrationAudio;
        this.SceneId = sceneId;
        LoopAudio = loopAudio;
        OutroAudio = outroAudio;
    }
}

public class SceneAudioSystem : MonoBehaviour
{
    /// <summary>
    /// The audio source used to play the background music for a story.
    /// The story's indro, infinite loop, and outro is played on a single audio source.
    /// </summary>
    static AudioSource _g_loopAudioSource = null;
    /// <summary>
    /// Resolved lazily from StoryPlayer.instance on first use; if that source is null the lookup is
    /// retried on every access.
    /// </summary>
    static AudioSource g_LoopAudioSource
    {
        get
        {
            if (_g_loopAudioSource == null)
                _g_loopAudioSource = StoryPlayer.instance.LoopaudioSource;
            return _g_loopAudioSource;
        }
    }
    /// <summary>
    /// The background music volume used during record playback.
    /// </summary>
    static float g_background_audio_during_record_play = 0.2f;
    
    /// <summary>
    /// The location of all the sounds outside of the personal recordings.
    /// </summary>
    public static readonly string g_NarratorAudioPath = "Audio/Scenes_Intro/Nemo_App_Scene_";
    public static readonly string g_NoNarratorAudioPath = "Audio/Scenes_Intro_No_Narrator/Nemo_App_Scene_";
    public static readonly string g_LoopAudioPath = "Audio/Scenes_Loop/Nemo_App_Scene_";
    public static readonly string g_OutroAudioPath = "Audio/Scenes_Outro/Nemo_App_Scene_";
    
    /// <summary>
    /// The location of the application's local persistant data path for personal recording.
    /// </summary>
    static string _g_recordingsPath = null;
    /// <summary>
    /// Recordings live at this prefix plus the scene id plus ".mysound", for example
    /// "&lt;persistentDataPath&gt;/ReadToMyself_4.mysound" for scene 4.
    /// </summary>
    public static string g_RecordingsPath { get { if (_g_recordingsPath == null) _g_recordingsPath = Application.persistentDataPath + "/ReadToMyself_"; return _g_recordingsPath; } }
    
    /// <summary>
    /// Indicates to the couroutine that the delay on the audio is no longer needed.
    /// </summary>
    public static bool g_coroutineFlag = false;

    /// <summary>
    /// Set by Awake or created on demand by g_Instance; all static entry points route coroutines
    /// through this one object.
    /// </summary>
    private static SceneAudioSystem _g_instance = null;
    private StoryPlayer _storyPlayer;
    /// <summary>
    /// shouldLoop gates whether a pending LoopAudioAfterMusic may still start the loop; isLooping
    /// records that the loop source was actually started.
    /// </summary>
    private bool shouldLoop = false;
    private bool isLooping = false;
    /// <summary>
    /// The last scheduled LoopAudioAfterMusic, stopped when the next page schedules its own.
    /// </summary>
    private Coroutine loopCoroutine = null;
    
    /// <summary>
    /// Loads all possible audio clips for a single story into a SceneAudio struct.
    /// </summary>
    /// <param name="scene">Story ID to look up the audio under</param>
    /// <returns>The SceneAudio struct containing possible audio clips that could be played for the story.</returns>
    public static SceneAudio LoadClip(int scene)
    {
        // Starts with every clip null so a missing file or resource leaves that slot empty instead
        // of failing.
        SceneAudio _audio = new SceneAudio(null, null, null, null, null, scene);
        bool hasRecording = File.Exists(g_RecordingsPath + scene.ToString() + ".mysound");
        if (hasRecording)
        {
            _audio.PersonalRecording = LoadRecordings(scene.ToString());
        }
        // Scene 28 has no separate no-narrator clip, so both narration slots get the narrator-path
        // clip.
        if (scene == 28)
        {
            _audio.NoNarrationSceneAudio = Resources.Load(g_NarratorAudioPath + scene) as AudioClip;
        }
        else
        {
            _audio.NoNarrationSceneAudio = Resources.Load(g_NoNarratorAudioPath + scene) as AudioClip;
        }
        if (scene == 28)
        {
            _audio.NarrationSceneAudio = _audio.NoNarrationSceneAudio;
        }
        else
        {
            _audio.NarrationSceneAudio = Resources.Load(g_NarratorAudioPath + scene) as AudioClip;
        }

        // Listed scenes share one of three common loops; every other scene loads its own numbered
        // loop resource.
        switch (scene)
        {
            case 0:
            case 1:
            case 2:
            case 5:
            case 13:
            case 14:
            case 15:
            case 23:
            case 27:
            case 6:
            case 7:
                Debug.Log("Nemo_App_Loop1");
                _audio.LoopAudio = Resources.Load("Audio/Scenes_Loop/Nemo_App_Loop1") as AudioClip;
                break;
            case 11:
            case 12:
                Debug.Log("Nemo_App_Loop2");
                _audio.LoopAudio = Resources.Load("Audio/Scenes_Loop/Nemo_App_Loop2") as AudioClip;
                break;
            case 18:
            case 21:
            case 22:
                Debug.Log("Nemo_App_Loop3");
                _audio.LoopAudio = Resources.Load("Audio/Scenes_Loop/Nemo_App_Loop3") as AudioClip;
                break;
            default:
                _audio.LoopAudio = Resources.Load(g_LoopAudioPath + scene) as AudioClip;
                break;
        }

        _audio.OutroAudio = Resources.Load(g_OutroAudioPath + scene) as AudioClip;

        return _audio;
    }
    /// <summary>
    /// Stops playing all sounds for the current story.
    /// </summary>
    /// <param name="audioClip">The current SceneAudio from which we check sounds and stop ongoing ones.</param>
    /// <param name="recordingAudioSource">Source where the recording will be played on.</param>
    public static void StopClip(ref SceneAudio audioClip, AudioSource recordingAudioSource)
    {
        // Cleared first so a pending LoopAudioAfterMusic coroutine will not restart the loop after
        // this stop.
        g_Instance.shouldLoop = false;
        if (g_LoopAudioSource != null)
        {
            g_LoopAudioSource.Stop();
        }
        if (audioClip.NoNarrationSceneAudio != null || audioClip.NarrationSceneAudio != null || audioClip.LoopAudio != null || audioClip.OutroAudio != null)
        {
            g_Instance.isLooping = false;
            AudioManagerScript.StopClip();
        }
        if (recordingAudioSource != null)
        {
            recordingAudioSource.Stop();
        }
    }
    /// <summary>
    /// This function looks at the current state of the application to determine which sounds should be played.
    /// </summary>
    /// <param name="audioClip">The current audio object.</param>
    /// <param name="scene">Scene we're in.</param>
    /// <param name="recordingAudioSource">Source where the recording will be played on.</param>
    /// <param name="playRecording">Indicates if we can and should play the recording.</param>
    public static void PlayClip(ref SceneAudio audioClip, Int32 scene, AudioSource recordingAudioSource, bool playRecording)
    {
        // A setting of 0 mutes by disabling every AudioListener and cancelling pending delayed
        // playback, instead of stopping individual sources.
        if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 0)
        {
            g_Instance.StopAllCoroutines();
            Debug.Log("audio is disable");
            AudioListener[] listeners = (AudioListener[])FindObjectsOfType(typeof(AudioListener));
            Debug.Log("list of audio listeners" + FindObjectsOfType(typeof(AudioListener)).Length);
            foreach (AudioListener listener in listeners)
            {
                listener.enabled = false;
            }
        }
        else
        {
            //Play first part of audio
            //Check if the narration is turned off, and if it is, play or skip the personal recording
            if (scene != 28)
            {
                if (StoryPlayer.ReadType == StoryPlayer.ReadMode.READTOME)
                {
                    Debug.Log("play clip in read to me mode");
                    if (playRecording)
                    {
                        Debug.Log("playRecording is true");
                        // A delayed recording is paired with the music-only clip at reduced volume
                        // so the recording stays audible over it.
                        if (PlayRecording(ref audioClip, recordingAudioSource, scene, false))
                        {
                            Debug.Log("playing recording");
                            //play read to me with no narration
                            if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
                            {
                                PlaySceneAudio(audioClip.NoNarrationSceneAudio, scene, g_background_audio_during_record_play);
                            }
                            else
                            {
                                Debug.Log("audio is disable");
                            }
                        }
                        else
                        {
                            // No recording or no source is available, so fall back to the narrated
                            // clip.
                            Debug.Log("no recording found. playing normal audio");
                            PlaySceneAudio(audioClip.NarrationSceneAudio, scene);
                        }
                    }
                    else
                    {
                        Debug.Log("play narration");
                        //play read to me with narration
                        PlaySceneAudio(audioClip.NarrationSceneAudio, scene);
                    }
                }
                else if (StoryPlayer.ReadType == StoryPlayer.ReadMode.READITMYSELF)
                {
                    //play personal recording with music
                    if (playRecording)
                    {
                        PlayRecording(ref audioClip, recordingAudioSource, scene, false);
                    }
                    // In read-it-myself mode the music-only clip always plays, with or without a
                    // recording.
                    PlaySceneAudio(audioClip.NoNarrationSceneAudio, scene);
                }
            }

            g_Instance.shouldLoop = true;
            //Play second part of audio: continous background noise (for end narration)
            if (scene != 28)
            {
                // The loop is timed off the music-only clip's length; without that clip it starts at
                // once, as on scene 28. An earlier page's loop still waiting is cancelled first.
                if (g_Instance.loopCoroutine != null)
                {
                    g_Instance.StopCoroutine(g_Instance.loopCoroutine);
                }
                g_Instance.loopCoroutine = g_Instance.StartCoroutine(g_Instance.LoopAudioAfterMusic(audioClip.LoopAudio, audioClip.NoNarrationSceneAudio != null ? audioClip.NoNarrationSceneAudio.length : 0));
            }
            else
            {
                // Cancels any earlier page's delayed loop or recording before scheduling this one
                // immediately.
                g_Instance.StopAllCoroutines();
                g_Instance.StartCoroutine(g_Instance.LoopAudioAfterMusic(audioClip.LoopAudio, 0));
            }
        }
    }
    /// <summary>
    /// Plays the personal recording found in a SceneAudio object.
    /// </summary>
    /// <param name="audioClip">SceneAudio we want the recording from.</param>
    /// <param name="recordingAudioSource">Source where the recording will be played on.</param>
    /// <param name="scene">Scene we're in.</param>
    /// <param name="instant">If this is true, the sound is played immediately. Otherwise the sound is played after a delay tied to the scene's first narration.</param>
    /// <returns>False if the audio clip is does not have a recording, or there is no audio source.</returns>
    public static bool PlayRecording(ref SceneAudio audioClip, AudioSource recordingAudioSource, int scene, bool instant)
    {
        if(recordingAudioSource == null)
             Debug.Log("recordingAudioSource is null");
        if(audioClip.PersonalRecording == null)
             Debug.Log("audioClip.PersonalRecording is null");  
        // Plays only when both the source and the recording exist; the return value tells PlayClip
        // whether to fall back to narration.
        if (recordingAudioSource != null && audioClip.PersonalRecording != null)
        {
            // Stops a recording from a previous page so two recordings never overlap on the same
            // source.
            recordingAudioSource.Stop();
            Debug.Log("playing recording");
                if (instant == false)
                {
                    Debug.Log("delayed play");
                    // Reset so the new delayed play is not cancelled by a flag left over from an
                    // earlier page.
                    g_coroutineFlag = false;
                    g_Instance.StartCoroutine(g_Instance.PlayRecordAfterDelay(audioClip, recordingAudioSource, scene));
                }
                else
                {
                    Debug.Log("instant play");
                    recordingAudioSource.clip = audioClip.PersonalRecording;
                    recordingAudioSource.Play();
                }
            
            return true;
        }
        else
        {
            Debug.Log("skipping recording");

        }

        return false;
    }
    /// <summary>
    /// Plays the outro sound for the current story.
    /// </summary>
    /// <param name="audioClip">Current SceneAudio</param>
    /// <param name="scene">Current story scene ID.</param>
    public static void PlayOutro(ref SceneAudio audioClip, Int32 scene)
    {
        // Cleared before the outro so a loop that has not started yet never starts over it.
        g_Instance.shouldLoop = false;
        PlaySceneAudio(audioClip.OutroAudio, scene);
        // Fades only if the loop really started; otherwise nothing is playing on the loop source.
        if (_g_instance.isLooping == true)
        {
            g_Instance.StartCoroutine(g_Instance.FadeOutLoopMusic());
        }

    }
    /// <summary>
    /// This loads an Audio Clip from a file.
    /// </summary>
    /// <param name="name">Expects name to be the story ID, and the .mysound extension to be added by the system.</param>
    /// <returns>Corresponding AudioClip</returns>
    private static AudioClip LoadRecordings(string name)
    {
        // The file is read as raw 32-bit floats, 4 bytes per sample; trailing bytes beyond a
        // multiple of 4 make the last read go out of range.
        byte[] bytes = File.ReadAllBytes(g_RecordingsPath + name + ".mysound");
        float[] floats = new float[bytes.Length / 4];
        int i = 0;
        for(int byteCounter = 0; byteCounter < bytes.Length; byteCounter += 4)
        {
            floats[i] = BitConverter.ToSingle(bytes, byteCounter);
            i++;
        }
        int clipLength = floats.Length;
        // Treated as mono at 44100 Hz, so 441000 floats give a 10 second clip.
        int frequency = 44100;
        AudioClip audioClip = AudioClip.Create("LoadedClip", clipLength, 1, frequency, false,false);
        audioClip.SetData(floats, 0);
        return audioClip;
    }
    IEnumerator LoopAudioAfterMusic(AudioClip clip, float length)
    {
        if (g_LoopAudioSource == null)
            Debug.Log("audio source is null == " + (g_LoopAudioSource == null));

        // Starts the loop one second before the intro ends so the two overlap; a length below 1,
        // such as 0 for scene 28, waits no time.
        yield return new WaitForSeconds(length - 1);

        // Rechecked after the wait because StopClip or PlayOutro may have cleared shouldLoop
        // meanwhile.
        if (shouldLoop == true && PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
        {
            g_LoopAudioSource.clip = clip;
            g_LoopAudioSource.loop = true;
            g_LoopAudioSource.Play();
            g_LoopAudioSource.volume = 0;
            isLooping = true;
        }

        // Fades in over about one second, adding the frame time each frame; this runs even if the
        // loop was not started above.
        while (g_LoopAudioSource.volume < 1)
        {
            g_LoopAudioSource.volume += Time.deltaTime;
            yield return null;
        }
    }
    IEnumerator FadeOutLoopMusic()
    {
        // Fades out over about one second at most, then stops the source and marks the loop as
        // finished.
        while (g_LoopAudioSource.volume > 0)
        {
            g_LoopAudioSource.volume -= Time.deltaTime;
            yield return null;
        }
        g_LoopAudioSource.Stop();

        g_Instance.isLooping = false;
    }

    private static void PlaySceneAudio(AudioClip audio, int scene, float volume = 1)
    {
        if (audio != null)
        {
            if (scene == 28)
            {
                AudioManagerScript.PlayClip(audio, true, true);
            }
            else
            {
                AudioManagerScript.PlayClip(audio, true, false);
            }

            // Volume is set on the shared AudioManagerScript source, so it also applies to
            // whatever that source plays next.
            AudioManagerScript.Instance.GetComponent<AudioSource>().volume = volume;
        }
    }
    IEnumerator PlayRecordAfterDelay(SceneAudio audioClip, AudioSource recordingAudioSource, int scene)
    {

        // Waits for the scene's first text to appear so the recording lines up with it.
        float delay = TextManager.GetInitialTextDelayForScene(scene);
        Debug.Log("Waiting for " + delay.ToString() + " seconds before playing audio.");
        yield return new WaitForSeconds(delay);
        yield return null;  // wait extra 1 frames, so that text has time to update before playing sound

 
        if (_storyPlayer == null)
        {
            GameObject go = GameObject.Find("StoryPlayer");
            if (go == null)
            {
                go = GameObject.Find("StoryEditor");
                if (go == null)
                {
                    Debug.LogError("Could not find story player nor story editor!");
                }
            }
            _storyPlayer = go.GetComponent<StoryPlayer>();
            if (_storyPlayer == null)
            {
                Debug.LogError("Could not find story player script");
            }
        }


        // Plays only if the reader is still on the same page and no cancel was requested during
        // the wait.
        if (scene == _storyPlayer.CurrentScene.Id && g_coroutineFlag == false)
        {
            Debug.Log("play delayed recording " + scene);
            recordingAudioSource.clip = audioClip.PersonalRecording;
            recordingAudioSource.Play();

        }
        else
        {
            Debug.Log("skipping audio play");
        }
        // Reset so the next delayed play starts uncancelled.
        g_coroutineFlag = false;
    }
    private static SceneAudioSystem g_Instance
    {
        get
        {
            // Every access re-applies the music setting to all listeners; a missing setting counts
            // as enabled.
            AudioListener[] audioArray = (AudioListener[])FindObjectsOfType(typeof(AudioListener));
            foreach (AudioListener au in audioArray)
            {
                if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString, Globals.SettingsDefaultUseMusicSFXValue) == 1)
                {
                    au.enabled = true;
                }
                else
                {
                    au.enabled = false;
                }
            }
            if (_g_instance == null)
            {
                // Creates a persistent holder object when none exists yet; its Awake then
                // registers it as the instance.
                _g_instance = new GameObject("StorySoundSingleton", typeof(SceneAudioSystem)).GetComponent<SceneAudioSystem>();
            }
            return _g_instance;
        }
    }
    public static bool NarrationIsPlaying()
    {
        return AudioManagerScript.Instance.GetComponent<AudioSource>().isPlaying && AudioManagerScript.Instance.GetComponent<AudioSource>().clip == StoryPlayer.instance.CurrentScene._sceneAudio.NarrationSceneAudio;
    }
    public static bool AudioIsLooping()
    {
        return g_Instance.isLooping;
    }
    void Awake()
    {
        if (_g_instance == null)
        {
            _g_instance = this;
        }
        // Kept across scene loads so loops and delayed recordings survive page changes.
        GameObject.DontDestroyOnLoad(this.transform.gameObject);

        GameObject storyPlayer = GameObject.Find("StoryPlayer");
        if (storyPlayer == null)
        {
            storyPlayer = GameObject.Find("StoryEditor");
            if (storyPlayer == null)
            {
                Debug.LogError("Could not find story player nor story editor!");
                return;
            }
        }
        _storyPlayer = storyPlayer.GetComponent<StoryPlayer>();
        if (_storyPlayer == null)
        {
            Debug.LogError("Could not find story player script");
        }
    }
}
