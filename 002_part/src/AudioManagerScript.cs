using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that plays one clip at a time through its AudioSource and queues further clips in a
/// shared list played in order by Update.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AudioManagerScript : MonoBehaviour
{
    // Static Attributes
    private static AudioManagerScript _instance = null;
    /// <summary>
    /// Static, so queued clips survive even if the instance is replaced.
    /// </summary>
    private static List<AudioClip> mClips = new List<AudioClip>();

    // Instance Method
    public static AudioManagerScript Instance
    {
        get
        {
            if (_instance == null)
            {
                // Created lazily on first access, so any static call makes the manager exist.
                _instance = new GameObject("AudioManager", typeof(AudioManagerScript)).GetComponent<AudioManagerScript>();
                Instance.GetComponent<AudioSource>().spatialBlend = 0; //Ensures the audio source is not positional for the audiolistener.

                if (Camera.main)
                {
                    _instance.transform.position = Camera.main.transform.position;
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// Determines whether this instance is playing.
    /// </summary>
    /// <returns><c>true</c> if this instance is playing; otherwise, <c>false</c>.</returns>
    public static bool IsPlaying()
    {
        return Instance.GetComponent<AudioSource>().isPlaying;
    }

    /// <summary>
    /// Determines whether this instance is paused.
    /// </summary>
    /// <returns><c>true</c> if this instance is paused; otherwise, <c>false</c>.</returns>
    public static bool IsPaused()
    {
        // Paused means a clip is loaded, not playing, and its playhead is past the start and short
        // of the end; stopping or finishing a clip puts the playhead back to 0.
        if (Instance.GetComponent<AudioSource>() && !Instance.GetComponent<AudioSource>().isPlaying && Instance.GetComponent<AudioSource>().clip != null && Instance.GetComponent<AudioSource>().time > 0 && Instance.GetComponent<AudioSource>().clip.length > Instance.GetComponent<AudioSource>().time)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Plays the clip.
    /// </summary>
    /// <param name="clip">Clip.</param>
    public static void PlayClip (AudioClip clip, bool clearStack = true, bool loop = false) {

        // With the music and SFX setting at 0 nothing plays, and the queue is left untouched.
        if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 0)
        {
            return;
        }

        Instance.GetComponent<AudioSource>().loop = loop;
        // Volume is reset to full because a previous fade may have left it at zero, and a fade
        // still running is stopped so it cannot lower or pause the new clip.
        Instance.StopAllCoroutines();
        Instance.GetComponent<AudioSource>().volume = 1;

        if (Camera.main != null) {
            Instance.transform.position = Camera.main.transform.position;
        }

        // Stopping before the swap keeps the old clip from continuing under the new one.
        StopClip();

        if (clearStack)
        {
            mClips.Clear();
        }

        Instance.GetComponent<AudioSource>().clip = clip;
        Instance.GetComponent<AudioSource>().time = 0;
        Instance.GetComponent<AudioSource>().Play();
    }
    /// <summary>
    /// Pauses the audio.
    /// </summary>
    public static void PauseAudio (float fadeOutTime = 0) {
        Instance.StartCoroutine(Instance._PauseAudio(fadeOutTime));
    }

    IEnumerator _PauseAudio(float fadeOutTime)
    {
        float timeSpentFading = 0;

        // A fade time of zero skips the loop entirely and pauses at once, which also avoids
        // dividing by zero.
        while (timeSpentFading < fadeOutTime)
        {
            // Example: with a 2 second fade, after 0.5 s the volume is Lerp(1, 0, 0.25) = 0.75.
            GetComponent<AudioSource>().volume = Mathf.Lerp(1, 0, timeSpentFading/fadeOutTime);
            timeSpentFading += Time.deltaTime;
            yield return null;
        }
        GetComponent<AudioSource>().Pause();
    }

    /// <summary>
    /// Resumes the audio.
    /// </summary>
    /// <param name="startTime">Time to resume from.</param>
    /// <param name="fadeInTime">Fade in time.</param>
    public static void ResumeAudio (float startTime, float fadeInTime) {

        // The playhead is set before the fade-in starts so playback resumes from startTime.
        Instance.GetComponent<AudioSource>().time = startTime;
        Instance.StartCoroutine(Instance._ResumeAudio(fadeInTime));
    }

    IEnumerator _ResumeAudio(float fadeInTime)
    {
        float timeSpentFading = 0;
        GetComponent<AudioSource>().Play();

        // The loop ends before the last step, so volume is set to full after it.
        while (timeSpentFading < fadeInTime)
        {
            GetComponent<AudioSource>().volume = Mathf.Lerp(0, 1, timeSpentFading/fadeInTime);
            timeSpentFading += Time.deltaTime;
            yield return null;
        }
        GetComponent<AudioSource>().volume = 1;
    }

    /// <summary>
    /// Stops the clip.
    /// </summary>
    public static void StopClip () {
        if (Instance.GetComponent<AudioSource>() && Instance.GetComponent<AudioSource>().isPlaying){
            Instance.GetComponent<AudioSource>().Stop();
        }
    }

    // Here we make sure the singleton on load is good to go and set as not positional.
    void Start(){
        // We set the current instance as the only one.
        if (_instance == null)
        {
            // A scene-placed instance becomes the singleton only if none was created lazily first.
            _instance = this;
        }
        GetComponent<AudioSource>().spatialBlend = 0; //Ensures the audio source is not positional for the audiolistener.
        GetComponent<AudioSource>().dopplerLevel = 0;
    }

    /// <summary>
    /// When called adds a single clip to the end of the stack
    /// </summary>
    public static void PushClipToStack(AudioClip clip)
    {
        // While something plays the clip waits in the queue; otherwise it plays at once and clears
        // the queue.
        if (Instance.GetComponent<AudioSource>().isPlaying)
        {
            mClips.Add(clip);
        } else {
            PlayClip(clip, true, false);
        }
    }

    /// <summary>
    /// Here we check to see if there's nothing playing but clips in the stack. If so we simply start that audio clip.
    /// </summary>
    public void Update()
    {
        // Plays the oldest queued clip once the source goes idle, one clip per frame at most.
        if (!Instance.GetComponent<AudioSource>().isPlaying && mClips.Count > 0)
        {
            PlayClip(mClips[0], false, false);
            mClips.Remove(mClips[0]);
        }
    }

    /// <summary>
    /// Total seconds of the current clip plus everything queued, or 0 when idle.
    /// </summary>
    public static float currentClipLength()
    {
        if (Instance.GetComponent<AudioSource>().isPlaying)
        {
            float length =  Instance.GetComponent<AudioSource>().clip.length;
            foreach (AudioClip clip in mClips)
            {
                length += clip.length;
            }
            return length;
        }
        return 0;
    }

    public static float currentClipPositionSeconds()
    {
        if (Instance.GetComponent<AudioSource>().isPlaying)
        {
            return Instance.GetComponent<AudioSource>().time;
        }
        return 0;
    }
}
