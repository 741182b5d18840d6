/*
 * Drives a character's legacy Animation and its AudioSource through an Idle, Listening and
 * Translating cycle. Incoming messages set the state, and OnMicrophoneRecord and
 * OnMicrophonePlayback are among them. Each assignment to CurrentState first runs OnNewState.
 * Translating starts the TalkBack coroutine, which plays a delay clip, then a swim loop with mouth
 * syllable clips timed against the recorder's AudioSource sample position, and finally returns to
 * Idle. Update falls back to "entrance_idle" whenever nothing is playing, and it only lets the
 * recorder record while idle in that clip. GetRandomAnimation avoids picking the same entry twice
 * in a row for each array.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DoryAnimator : MonoBehaviour
{
    public DynamicMicRecorder MicRecorder;
    public AnimationProperty[] AnimationProperties;
    public string[] TapAnimations;
    public float DelayChance;
    public float NoDelayTime;
    public string[] DelayAnimations;
    public float ResponseChance;
    public float ResponseTime;
    public string[] ResponseAnimations;
    public Transform[] MouthJoints;
    public Transform[] NonMouthJoints;
    public string TalkBackSwimAnimation;
    public string[] AltTalkBackSwimAnimations;
    public string SyllableInAnimation;
    public string SyllableOutAnimation;
    public SyllableAnimation[] SyllableAnimations;
    public DoryMicPrompter MicPrompter;
    public bool TestAll;
    public bool Quiet;

    [System.Serializable]
    public class AnimationProperty
    {
        public string Animation;
        public AudioClip Sound;
        public float DelayBeforeNext;
        public string[] NextAnimations;
    }

    private State _backingState = State.Idle;
    /// <summary>
    /// The setter calls OnNewState while _backingState still holds the old value. Assigning the
    /// same value again reruns it, which is harmless for Idle because that case does nothing.
    /// </summary>
    State CurrentState
    {
        get
        {
            return _backingState;
        }
        set
        {
            Debug.Log(value);
            OnNewState(_backingState, value);
            _backingState = value;
        }
    }
    /// <summary>
    /// Keyed by clip name. For a duplicate name the first entry is kept.
    /// </summary>
    private Dictionary<string, AnimationProperty> _animationProperties;
    private bool _isFirstResponse;
    /// <summary>
    /// Keyed by array reference, so two arrays with equal contents keep separate histories.
    /// </summary>
    private Dictionary<string[], string> _lastRandomAnimation;

    void Reset()
    {
    }

    void Awake()
    {
    }
    public AudioClip Swim;
    // Use this for initialization
    void Start()
    {
        _animationProperties = new Dictionary<string, AnimationProperty>();
        foreach (var anim in AnimationProperties)
        {
            try
            {
                // Add throws ArgumentException on a duplicate key, and ArgumentNullException, its
                // subclass, on a null name. Both are caught and logged.
                _animationProperties.Add(anim.Animation, anim);
            }
            catch (System.ArgumentException)
            {
                Debug.Log("Duplicate name: " + anim.Animation);
            }
        }

        if (TestAll)
        {
            // The test coroutine yields once before reading input, so the setup below finishes
            // before any key is handled.
            StartCoroutine(TestAllAnimations());
        }

        SetupAnimationProperties();

        // The recorder gets the length of "listen exit"; this clip must exist in the Animation
        // component.
        MicRecorder.DoneRecordingDelay = GetComponent<Animation>()["listen exit"].length;
        _isFirstResponse = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame, so recording is allowed only while the state is Idle and the
        // idle clip is actually playing.
        MicRecorder.CanRecord = CurrentState == State.Idle && GetComponent<Animation>().IsPlaying("entrance_idle");
        if (!GetComponent<Animation>().isPlaying)
        {
            GetComponent<Animation>().Play("entrance_idle");
            CurrentState = State.Idle;
        }
    }

    /// <summary>
    /// Debug browser over AnimationProperties. Left and Right wrap around (with 5 entries, Left
    /// from 0 goes to 4), and Space replays the current clip. The list must not be empty.
    /// </summary>
    IEnumerator TestAllAnimations()
    {
        int i = 0;
        yield return null;
        while (true)
        {
            if (Input.GetKeyDown(KeyCode.Space)
                )
            {
                Debug.Log(AnimationProperties[i].Animation);
                GetComponent<Animation>().Play(AnimationProperties[i].Animation);
                yield return null;
                // This skips the arrow checks for the frame in which Space was pressed.
                continue;
            }
            if (Input.GetKeyDown(KeyCode.LeftArrow)
                )
            {
                i--;
                if (i < 0)
                {
                    i = AnimationProperties.Length - 1;
                }
                Debug.Log(AnimationProperties[i].Animation);
                GetComponent<Animation>().Play(AnimationProperties[i].Animation);
            }
            if (Input.GetKeyDown(KeyCode.RightArrow)
                )
            {
                i++;
                if (i >= AnimationProperties.Length)
                {
                    i = 0;
                }
                Debug.Log(AnimationProperties[i].Animation);
                GetComponent<Animation>().Play(AnimationProperties[i].Animation);
            }
            yield return null;
        }
    }

    /// <summary>
    /// Throws if currentAnimation has no entry in _animationProperties. With DelayBeforeNext 0 a
    /// random follow-up is queued behind the current clip. Otherwise the idle delay clip is queued
    /// and the follow-up is crossfaded in after clip length plus delay, e.g. 2 s + 1.5 s = 3.5 s.
    /// </summary>
    void StartDialogAnimation(string currentAnimation)
    {
        if (Quiet)
        {
            return;
        }
        if (!TestAll)
        {
            var nextAnimation = _animationProperties[currentAnimation].NextAnimations;
            if (_animationProperties[currentAnimation].DelayBeforeNext == 0)
            {
                if (nextAnimation.Length > 0)
                {
                    GetComponent<Animation>().PlayQueued(GetRandomAnimation(nextAnimation));
                }
            }
            else
            {
                GetComponent<Animation>().PlayQueued("entrance_idle delay");
                StartCoroutine(PlayNextDelayed(GetRandomAnimation(nextAnimation), GetComponent<Animation>()[currentAnimation].length + _animationProperties[currentAnimation].DelayBeforeNext));
            }
        }
        var clip = _animationProperties[currentAnimation].Sound;
        if (clip != null)
        {
            GetComponent<AudioSource>().clip = clip;
            GetComponent<AudioSource>().Play();

            // The prompter's idle timer stops for exactly the sound's length, then Unpause is
            // invoked by name.
            MicPrompter.Pause();
            MicPrompter.Invoke("Unpause", clip.length);
        }
    }

    IEnumerator PlayNextDelayed(string animationName, float delay)
    {
        Debug.Log("Delay " + animationName + " by " + delay);
        // WaitForSeconds runs on scaled time, so the wait stalls while DoryHelpPlane has
        // Time.timeScale at 0.
        yield return new WaitForSeconds(delay);
        GetComponent<Animation>().CrossFade(animationName);
    }

    void SetupAnimationProperties()
    {
        // Move joints that talk to the swim animation
        GetComponent<Animation>()[TalkBackSwimAnimation].wrapMode = WrapMode.Loop;
        foreach (var joint in NonMouthJoints)
        {
            // Non-recursive mixing limits the swim clips to exactly these joints. That leaves the
            // mouth joints free for the syllable clips.
            GetComponent<Animation>()[TalkBackSwimAnimation].AddMixingTransform(joint, false);
            foreach (var animation in AltTalkBackSwimAnimations)
            {
                GetComponent<Animation>()[animation].AddMixingTransform(joint, false);
            }
        }

        // Move the mouth with mouth animations
        foreach (var animation in AllSyllableAnimations)
        {
            foreach (var mou in MouthJoints)
            {
                // Recursive by default, so each mouth joint and its children follow the syllable
                // clips.
                animation.AddMixingTransform(mou);
            }
        }
    }
    /// <summary>
    /// Lazily yields every bucket's clip states, then the syllable-in and syllable-out states. A
    /// name listed in two buckets is yielded twice.
    /// </summary>
    IEnumerable<AnimationState> AllSyllableAnimations
    {
        get
        {
            foreach(var syll in SyllableAnimations)
            {
                foreach(var name in syll.AnimationNames)
                {
                    yield return GetComponent<Animation>()[name];
                }
            }
            yield return GetComponent<Animation>()[SyllableInAnimation];
            yield return GetComponent<Animation>()[SyllableOutAnimation];
        }
    }

    enum State
    {
        Idle,
        Listening,
        Translating
    }
    void OnNewState(State oldState, State newState)
    {
        switch (newState)
        {
            case State.Idle:
                break;
            case State.Listening:
                // Entering Listening hides the prompt, cuts off any voice line and crossfades to
                // the listening intro.
                MicPrompter.Hide();
                GetComponent<AudioSource>().Stop();
                GetComponent<Animation>().CrossFade("listen intro");
                break;
            case State.Translating:
                StartCoroutine(TalkBack());
                break;
        }
    }

    /// <summary>
    /// Sent by DoryTap. The tap animation plays only when no voice line is playing and recording is
    /// allowed, but the prompter is poked on every tap, which resets and restarts its idle timer.
    /// </summary>
    void OnTap()
    {
        if (!GetComponent<AudioSource>().isPlaying && MicRecorder.CanRecord)
        {
            GetComponent<Animation>().CrossFade(GetRandomAnimation(TapAnimations));
            InputManager.SetTouchUsedByTapInteraction(0, true);
        }
        MicPrompter.Poke();
    }

    void RepeatLast()
    {
        if (CurrentState == State.Idle)
        {
            MicRecorder.PlaybackAgain();
        }
    }

    void OnMicrophoneListen()
    {
    }

    void OnMicrophoneRecord()
    {
        CurrentState = State.Listening;
    }

    /// <summary>
    /// The state stays Listening here and only moves on when OnMicrophonePlayback sets Translating.
    /// </summary>
    void OnFinishedRecording()
    {
        GetComponent<Animation>().CrossFade("listen exit");
    }

    void OnMicrophonePlayback()
    {
        CurrentState = State.Translating;
    }

    IEnumerator TalkBack()
    {
        GetComponent<AudioSource>().Stop();

        // Play delay animation if we need to
        string delayAnimation;
        float delayTime;
        // The first response always uses DelayAnimations[0]. Later responses get a delay clip with
        // probability DelayChance, and otherwise they wait NoDelayTime with no clip.
        if (_isFirstResponse || Random.Range(0f, 1f) <= DelayChance)
        {
            delayAnimation = _isFirstResponse ? DelayAnimations[0] : GetRandomAnimation(DelayAnimations);
            delayTime = GetComponent<Animation>()[delayAnimation].length;
            _isFirstResponse = false;
        }
        else
        {
            delayAnimation = null;
            delayTime = NoDelayTime;
        }
        // The recorder receives the same wait that this coroutine uses below.
        MicRecorder.PlaybackDelay = delayTime;

        if (delayAnimation != null)
        {
            GetComponent<Animation>().CrossFade(delayAnimation);
        }
        yield return new WaitForSeconds(delayTime);

        if (SyllableAnimations.Length == 0)
        {
            yield return new WaitForSeconds(MicRecorder.GetComponent<AudioSource>().clip.length);
            yield break;
        }
        else
        {
            var audioPlayback = MicRecorder.GetComponent<AudioSource>();
            // Play talk animations when their start time samples match the time samples of audioPlayback
            List<string> altAnimations = new List<string>(AltTalkBackSwimAnimations);
            // Keeps only alternates at least as long as the recording. For a 3 s clip, alternates
            // of 2 s and 4 s leave just the 4 s one. If none remain, the looping main swim clip is
            // used.
            for (int i = 0; i < altAnimations.Count; ++i)
            {
                if (GetComponent<Animation>()[altAnimations[i]].length < audioPlayback.clip.length)
                {
                    altAnimations.RemoveAt(i);
                    --i;
                }
            }

            var swimAnimation = TalkBackSwimAnimation;
            if (altAnimations.Count > 0)
            {
                var index = Random.Range(0, altAnimations.Count);
                swimAnimation = altAnimations[index];
            }
            Debug.Log("swim animation: " + swimAnimation);
            GetComponent<Animation>().Play(swimAnimation);
                        
            // Iterating starts the lazy TalkAnimations getter, so its splitting and speed changes
            // happen only now, after the delay and the swim start.
            foreach (var talkAnimation in TalkAnimations)
            {
                // Waits each frame until playback reaches the clip's start sample. A start that is
                // already past, such as a negative syllable-in start, plays at once. The loop
                // stops early if the recorder leaves Playback.
                while (audioPlayback.timeSamples < talkAnimation.StartTimeSamples)
                {
                    if (MicRecorder.State != MicRecorderState.Playback)
                    {
                        break;
                    }
                    yield return null;
                }
                if (MicRecorder.State != MicRecorderState.Playback)
                {
                    break;
                }
                Debug.Log("talk animation: " + talkAnimation.Name);
                // Weight 1 with fade length 0 applies the syllable clip immediately, on top of the
                // swim clip.
                GetComponent<Animation>().Blend(talkAnimation.Name, 1.0f, 0);
            }

            GetComponent<Animation>().CrossFade("entrance_idle");

            while (audioPlayback.isPlaying)
            {
                yield return null;
            }
        }
        
        // After playback ends, a response clip follows with probability ResponseChance. The state
        // only returns to Idle once it finishes.
        yield return new WaitForSeconds(ResponseTime);
        if (Random.Range(0f, 1f) < ResponseChance)
        {
            var responseAnimation = GetRandomAnimation(ResponseAnimations);
            GetComponent<Animation>().CrossFade(responseAnimation);
            yield return new WaitForSeconds(GetComponent<Animation>()[responseAnimation].length);
        }

        MicPrompter.Poke();
        CurrentState = State.Idle;
    }

    
    /// <summary>
    /// A syllable clip name paired with the playback sample position at which it should start.
    /// </summary>
    struct TalkAnimation
    {
        public int StartTimeSamples;
        public string Name;
        public TalkAnimation(int startTimeSamples, string name)
        {
            StartTimeSamples = startTimeSamples;
            Name = name;
        }
    }
    /// <summary>
    /// Reads MouthOpenClosePositions as (open, close) sample pairs and edits that list in place. It
    /// yields the syllable-in clip, then one sized clip per pair, then the syllable-out clip.
    /// </summary>
    IEnumerable<TalkAnimation> TalkAnimations
    {
        get
        {
            var audioPlayback = MicRecorder.GetComponent<AudioSource>();
            // Converts the intro clip length to samples, e.g. 0.25 s at 44100 Hz gives 11025, so
            // that the intro ends as the first opening starts.
            int syllableInTimeSamples = (int)(this.GetComponent<Animation>()[this.SyllableInAnimation].length * audioPlayback.clip.frequency);
            Debug.Log("syllables: " + syllableInTimeSamples);

            if (MicRecorder.MouthOpenClosePositions.Count == 0)
            {
                yield break;
            }

            // Find the shortest first syllable
            float shortestAnimationLength = float.MaxValue;
            for (int i = 0; i < SyllableAnimations[0].AnimationNames.Length; ++i)
            {
                float animationLength = GetComponent<Animation>()[SyllableAnimations[0].AnimationNames[i]].length;
                if (animationLength < shortestAnimationLength)
                {
                    shortestAnimationLength = animationLength;
                }
            }

            // Split open/close mouth actions that are too long for the syllable animations.
            // If the open-close interaction is very quick and can be combined with the next interaction,
            // then save time by combining the actions.
            for (int mouthIndex = 0; mouthIndex < MicRecorder.MouthOpenClosePositions.Count; mouthIndex += 2)
            {
                int openPosition = MicRecorder.MouthOpenClosePositions[mouthIndex];
                int closePosition = MicRecorder.MouthOpenClosePositions[mouthIndex + 1];

                float talkTime = (float)(closePosition - openPosition) / audioPlayback.clip.frequency;

                // Uses the second-to-last bucket's limit, so SyllableAnimations needs at least two
                // entries. Example at 44100 Hz with a 0.5 s limit: a 1.5 s pair (0, 66150) exceeds
                // 0.55 s and becomes (0, 33075), (33075, 66150), and each 0.75 s half is split
                // again.
                if (talkTime > SyllableAnimations[SyllableAnimations.Length - 2].MaxSyllableLength * 1.1f)
                {
                    int midPosition = openPosition + (closePosition - openPosition) / 2;
                    MicRecorder.MouthOpenClosePositions.Insert(mouthIndex + 1, midPosition);
                    MicRecorder.MouthOpenClosePositions.Insert(mouthIndex + 1, midPosition);
                    // Stepping back by 2 makes the loop re-check the first half of the pair it
                    // just split.
                    mouthIndex -= 2;
                }
                else if (talkTime < shortestAnimationLength)
                {
                    // Example with a shortest clip of 0.2 s (8820 samples): for pair (1000, 3000),
                    // a next opening at 20000 lies beyond 9820, so the close becomes 9820. A next
                    // opening at 5000 instead moves the close to 5000.
                    int shortestSamples = (int)(shortestAnimationLength * audioPlayback.clip.frequency);
                    if (mouthIndex == MicRecorder.MouthOpenClosePositions.Count - 2 || MicRecorder.MouthOpenClosePositions[mouthIndex + 2] > openPosition + shortestSamples)
                    {
                        closePosition = openPosition + shortestSamples;
                        MicRecorder.MouthOpenClosePositions[mouthIndex + 1] = closePosition;

                    }
                    else
                    {
                        MicRecorder.MouthOpenClosePositions[mouthIndex + 1] = MicRecorder.MouthOpenClosePositions[mouthIndex + 2];
                    }
                }
            }

            // Match every open-close interaction with a syllable animation.
            // Advance through mouthIndex once for every
            // open-close interaction (i.e. advance two ints in the list at a time)

            yield return new TalkAnimation(MicRecorder.MouthOpenClosePositions[0] - syllableInTimeSamples, SyllableInAnimation);

            for (int mouthIndex = 0; mouthIndex < MicRecorder.MouthOpenClosePositions.Count; mouthIndex += 2)
            {
                int openPosition = MicRecorder.MouthOpenClosePositions[mouthIndex];
                int closePosition = MicRecorder.MouthOpenClosePositions[mouthIndex + 1];

                // Find out what syllable animation is needed
                float talkTime = (float)(closePosition - openPosition) / (float)audioPlayback.clip.frequency;
                AnimationState talkState = null;
                // Buckets go from the shortest limit up, so the first bucket whose limit exceeds
                // talkTime is chosen; the split above keeps talkTime within 1.1 times the
                // second-to-last limit.
                foreach (var syllable in SyllableAnimations)
                {
                    if (talkTime < syllable.MaxSyllableLength)
                    {
                        string animationName = GetRandomAnimation(syllable.AnimationNames);
                        talkState = GetComponent<Animation>()[animationName];
                        break;
                    }
                }
                if (talkTime == 0)
                {
                    talkTime = 0.00001f;
                }
                // Stretches the clip to fill the pair; a 0.4 s clip over 0.2 s gets speed 2. The
                // zero guard above avoids dividing by zero but gives a very high speed.
                talkState.speed = talkState.length / talkTime;

                yield return new TalkAnimation(openPosition, talkState.name);
            }

            // The syllable-out clip starts at the final close position.
            yield return new TalkAnimation(MicRecorder.MouthOpenClosePositions[MicRecorder.MouthOpenClosePositions.Count - 1], SyllableOutAnimation);
        }
    }
    
    /// <summary>
    /// Returns null and logs an error for an empty array. Otherwise it drops the last pick for this
    /// array before choosing; for {A, B, C} with last pick B, the result is A or C. A one-entry
    /// array always returns its single entry. Remove drops only the first copy, so duplicated names
    /// can still repeat.
    /// </summary>
    string GetRandomAnimation(string[] animations)
    {
        if (animations.Length == 0)
        {
            Debug.LogError("There are no animations in this list");
            return null;
        }

        if (_lastRandomAnimation == null)
        {
            _lastRandomAnimation = new Dictionary<string[], string>();
        }

        string result = null;
        List<string> rand = new List<string>(animations);
        string lastAnimation;
        if (_lastRandomAnimation.TryGetValue(animations, out lastAnimation))
        {
            rand.Remove(lastAnimation);
        }
        if (rand.Count == 0)
        {
            result = animations[0];
        }
        else
        {
            result = rand[Random.Range(0, rand.Count)];
        }
        if (!_lastRandomAnimation.ContainsKey(animations))
        {
            _lastRandomAnimation.Add(animations, result);
        }
        else
        {
            _lastRandomAnimation[animations] = result;
        }
        return result;
    }
}
