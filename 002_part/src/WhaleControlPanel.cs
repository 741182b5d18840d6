/*
 * Draws an immediate-mode control panel for a DynamicMicRecorder from OnGUI, switching between a
 * single open button and the full panel. The full panel has recording buttons, a microphone
 * picker, editable rows for the recorder's first chunk manipulation list, and file save/load.
 * Awake must run LoadValues before RefreshShiftStrings: LoadValues rebuilds the recorder's
 * manipulation list from PlayerPrefs, and RefreshShiftStrings then builds matching text rows from
 * it. Each edit is written back to PlayerPrefs under per-index keys, so the next session restores
 * the same rows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WhaleControlPanel : MonoBehaviour
{
    public DynamicMicRecorder Recorder;

    /// <summary>
    /// Backing store for _isActive; read it through the property so activation side effects stay in
    /// one place.
    /// </summary>
    private bool _backingIsActive;

    /// <summary>
    /// Screen rectangle of the open/close button near the bottom-left; the start button and the
    /// microphone area are positioned relative to it.
    /// </summary>
    private Rect _openClosePosition;

    private string[] _microphoneDevices;
    /// <summary>
    /// Index into _microphoneDevices, or -1 when no device is chosen; -1 makes SelectionGrid
    /// highlight no entry.
    /// </summary>
    private int _selectedDevice;

    /// <summary>
    /// Holds the text the user is typing for each row, in the same order and count as
    /// Recorder.ChunkManipulations[0].Manipulations. ManipulationField indexes both lists with one
    /// index, so every add or remove must change both.
    /// </summary>
    private List<ManipulationStrings> _manipulationStrings;

    /// <summary>
    /// Scroll position kept between frames, because BeginScrollView returns the updated value each
    /// call.
    /// </summary>
    private Vector2 _shiftScrollAmount;

    private string _filename;

    private bool _useAAFilter;
    private int _aaFilterLength;

    // Quick seek switch
    private bool _useQuickSeek;
    // Quick seek sequence length (ms)
    private int _sequenceMS;
    // Quick seek search window length (ms)
    private int _seekWindowMS;
    // Quick seek overlap length (ms)
    private int _overlapMS;

    /// <summary>
    /// One row's four fields as raw text, so a half-typed entry such as "-" or "1." survives
    /// between frames even though it does not parse.
    /// </summary>
    private class ManipulationStrings
    {
        public string PitchSemitones;
        public string Tempo;
        public string GlideTime;
        public string Duration;

        public ManipulationStrings(string pitchSemitones, string tempo, string glideTime, string duration)
        {
            PitchSemitones = pitchSemitones;
            Tempo = tempo;
            GlideTime = glideTime;
            Duration = duration;
        }
    }

    public int numManipulations { get; set; }

    private bool _isActive
    {
        get { return _backingIsActive; }
        set
        {
            _backingIsActive = value;
            if (value)
                gameObject.SetActiveRecursively(true);
            else
            {
                // Disable all but us, since we need OnGUI to allow re-enabling this script.
                gameObject.SetActiveRecursively(false);
                gameObject.active = true;
            }
        }
    }

    private void Reset()
    {
    }

    private void Awake()
    {
        // Set first so the child objects start disabled while this object stays active to draw the
        // open button.
        _isActive = false;

        _openClosePosition = new Rect(20, Screen.height - 50, 150, 30);
        // Must be filled before LoadValues, which checks the saved device index against this
        // array's length.
        _microphoneDevices = Microphone.devices;
        LoadValues();
        RefreshShiftStrings();
        _filename = "Numbers1";
    }

    private void RefreshShiftStrings()
    {
        _manipulationStrings = new List<ManipulationStrings>();
        // Only list 0 of ChunkManipulations is shown or edited by this panel.
        foreach (AudioManipulationParameters manipulation in Recorder.ChunkManipulations[0].Manipulations)
        {
            _manipulationStrings.Add(new ManipulationStrings(manipulation.PitchSemitones.ToString(),
                                                             manipulation.Tempo.ToString(),
                                                             manipulation.GlideMilliseconds.ToString(),
                                                             manipulation.ChunkDuration.ToString()));
        }
    }

    private void LoadValues()
    {
        // Each read falls back to the recorder's current value, so on a first run the values set
        // on the component stay in place.
        Recorder.DecibelChunkSamples = PlayerPrefs.GetInt("Decibel Chunk Size (Samples)",
                                                                Recorder.DecibelChunkSamples);
        Recorder.BeginRecordChunks = PlayerPrefs.GetInt("Begin Recording (Chunks)",
                                                                Recorder.BeginRecordChunks);
        Recorder.EndRecordChunks = PlayerPrefs.GetInt("End Recording (Chunks)",
                                                                Recorder.EndRecordChunks);
        Recorder.BeginRecordDecibelThreshold = PlayerPrefs.GetFloat("Begin Recording Threshold (Db)",
                                                                    Recorder.BeginRecordDecibelThreshold);
        Recorder.EndRecordDecibelThreshold = PlayerPrefs.GetFloat("End Recording Threshold (Db)",
                                                                  Recorder.EndRecordDecibelThreshold);

        // With no saved count, five default rows are built: pitch 0, tempo 1, glide 500 ms,
        // duration 1000 ms.
        int manipulationCount = PlayerPrefs.GetInt("Num manipulations", 5);
        // Replaces the recorder's list outright rather than merging into it, so rows not covered
        // by the saved keys are dropped.
        Recorder.ChunkManipulations[0].Manipulations = new List<AudioManipulationParameters>();
        for (int i = 0; i < manipulationCount; i++)
        {
            AudioManipulationParameters manipulation = new AudioManipulationParameters();
            manipulation.PitchSemitones = PlayerPrefs.GetInt("Pitch change " + i, 0);
            manipulation.Tempo = PlayerPrefs.GetFloat("Tempo scale " + i, 1.0f);
            manipulation.GlideMilliseconds = PlayerPrefs.GetInt("Glide time " + i, 500);
            manipulation.ChunkDuration = PlayerPrefs.GetInt("Duration " + i, 1000);
            Recorder.ChunkManipulations[0].Manipulations.Add(manipulation);
        }

        _selectedDevice = PlayerPrefs.GetInt("Microphone Device", -1);
        // A saved index can outlast a device that is no longer listed; for example, index 2 with
        // only two devices (0 and 1) resets to -1 and leaves the recorder's device as it is.
        if (_selectedDevice >= _microphoneDevices.Length)
            _selectedDevice = -1;
        if (_selectedDevice != -1)
            Recorder.MicrophoneDevice = _microphoneDevices[_selectedDevice];
    }

    private void OnGUI()
    {
        if (_isActive)
        {
            ActiveControls();
        }
        else
        {
            InactiveControls();
        }
    }


    private void ActiveControls()
    {
        // Close button shortcut.
        if (GUI.Button(_openClosePosition, "Close Control Panel"))
        {
            _isActive = false;
            // Returning at once skips drawing the rest of the panel in the frame where it closes.
            return;
        }

        // The start or pause button sits 50 pixels above the open/close button and has the same
        // size.
        Rect startButtonRect = new Rect(_openClosePosition.xMin, _openClosePosition.yMin - 50, _openClosePosition.width, _openClosePosition.height);
        // In automatic mode the one button toggles between pausing and starting. In manual mode it
        // only appears while the recorder is idle.
        if (!Recorder.IsManualMode)
        {
            if (Recorder.State != MicRecorderState.None)
            {
                if (GUI.Button(startButtonRect, "Pause mic buffer"))
                {
                    Recorder.StopEverything();
                }
            }
            else
            {
                if (GUI.Button(startButtonRect, "Start recording"))
                {
                    Recorder.StartListening();
                }
            }
        }
        else
        {
            if (Recorder.State == MicRecorderState.None && GUI.Button(startButtonRect, "Start recording"))
            {
                Recorder.StartListening();
            }
        }

        // Microphone section.
        GUILayout.BeginArea(Rect.MinMaxRect(_openClosePosition.xMin, Screen.height / 2 + 50, Screen.width / 2 - 300,
                                                                     _openClosePosition.yMax - 20));
        GUILayout.Label("Microphone Device");
        int newDevice = GUILayout.SelectionGrid(_selectedDevice, _microphoneDevices, 1);
        // SelectionGrid returns a new index only on a click. Listening is then restarted on the
        // new device: coroutines are stopped and the old device's capture is ended first, and the
        // choice is saved so LoadValues restores it.
        if (newDevice != _selectedDevice)
        {
            _selectedDevice = newDevice;
            Recorder.StopAllCoroutines();
            Microphone.End(Recorder.MicrophoneDevice);
            Recorder.MicrophoneDevice = _microphoneDevices[_selectedDevice];
            PlayerPrefs.SetInt("Microphone Device", _selectedDevice);
            PlayerPrefs.Save();
            Recorder.StartListening();
        }
        GUILayout.EndArea();

        // Shift section.
        Rect shiftAreaRect = Rect.MinMaxRect(Screen.width / 2 - 290, Screen.height / 2 + 50, Screen.width - 20, Screen.height - 70);
        GUILayout.BeginArea(shiftAreaRect);
        _shiftScrollAmount = GUILayout.BeginScrollView(_shiftScrollAmount);

        GUILayout.Label("Audio Transformations per Syllable");
        GUILayout.Label("Pitch is changed in semitones (-12 ... +12 would be down an octave and up an octave)");
        GUILayout.Label("Tempo is scaled relative to 1 (0.5 is half speed, 1 is normal speed, 2 is double speed)");
        // The new row is built from a default AudioManipulationParameters, and its text mirror
        // from that object's own defaults, so both lists grow together.
        if (GUILayout.Button("Add chunk manipulation"))
        {
            AudioManipulationParameters newManip = new AudioManipulationParameters();
            Recorder.ChunkManipulations[0].Manipulations.Add(newManip);
            _manipulationStrings.Add(new ManipulationStrings(newManip.PitchSemitones.ToString(),
                                                             newManip.Tempo.ToString(),
                                                             newManip.GlideMilliseconds.ToString(),
                                                             newManip.ChunkDuration.ToString()));
            // Keeps the saved count and the added row's keys in step so LoadValues rebuilds the
            // added row next session, not the values of a row once saved at its index.
            PlayerPrefs.SetInt("Num manipulations", _manipulationStrings.Count);
            SaveManipulationsFrom(_manipulationStrings.Count - 1);
        }
        GUILayout.Label("Remove a loop syllable by pressing the [-] button");
        // Only the last row whose [-] was pressed in this pass is removed. The removal happens
        // after the loop so the list is not changed while the loop walks it.
        int indexForRemoval = -1;
        for (int manipulationIndex = 0; manipulationIndex < Recorder.ChunkManipulations[0].Manipulations.Count; manipulationIndex++)
        {
            // ManipulationField has already saved the reduced count before returning false.
            if (!ManipulationField("Chunk " + manipulationIndex, manipulationIndex, true))
                indexForRemoval = manipulationIndex;
        }

        // For example, removing row 2 of five leaves four rows: the saved count becomes 4, and the
        // rows formerly at 3 and 4 are rewritten under keys 2 and 3. Keys left at index 4 are
        // ignored on load because the count is 4.
        if (indexForRemoval != -1)
        {
            Recorder.ChunkManipulations[0].Manipulations.RemoveAt(indexForRemoval);
            _manipulationStrings.RemoveAt(indexForRemoval);
            // The rows after the removed one move down an index, and so do their saved keys.
            SaveManipulationsFrom(indexForRemoval);
        }

        GUILayout.EndScrollView();
        GUILayout.EndArea();
        // Save/Load section.

        GUILayout.BeginArea(Rect.MinMaxRect(shiftAreaRect.xMin, shiftAreaRect.yMax + 10, shiftAreaRect.xMax, Screen.height));

        GUILayout.BeginHorizontal();
        if (GUILayout.Button("Save"))
        {
            // Save and Load go through the recorder using the path shown below the buttons.
            Recorder.SaveManipulationNumbers(GetFullFilename());
        }
        if (GUILayout.Button("Load"))
        {
            Recorder.LoadManipulationNumbers(GetFullFilename());
            // After loading, the recorder's list may differ, so the text rows are rebuilt to keep
            // the two lists in step.
            RefreshShiftStrings();
        }
        GUILayout.Label("Filename");
        _filename = GUILayout.TextField(_filename);
        GUILayout.EndHorizontal();
        GUILayout.Label("Full path: " + GetFullFilename());

        GUILayout.EndArea();
        // Space toggles playback only while the recorder is idle or already playing back: it stops
        // a playing AudioSource, or else manipulates and plays the recording.
        if (Recorder.State == MicRecorderState.Playback || Recorder.State == MicRecorderState.None)
        {
            if (Event.current.type == EventType.KeyDown && Event.current.keyCode == KeyCode.Space)
            {
                if (Recorder.GetComponent<AudioSource>().isPlaying)
                {
                    Recorder.GetComponent<AudioSource>().Stop();
                }
                else
                {
                    Recorder.ManipulateAndPlayback();
                }
            }
        }
    }

    private string GetFullFilename()
    {
        // For example, the default "Numbers1" becomes persistentDataPath + "/Numbers1.txt"; the
        // name is used as typed, with no checks.
        return Application.persistentDataPath + "/" + _filename + ".txt";
    }

    /// <summary>
    /// Saves the keys of each row from firstIndex on under its current index, as LoadValues reads them.
    /// </summary>
    private void SaveManipulationsFrom(int firstIndex)
    {
        List<AudioManipulationParameters> manipulations = Recorder.ChunkManipulations[0].Manipulations;
        for (int i = firstIndex; i < manipulations.Count; i++)
        {
            PlayerPrefs.SetInt("Pitch change " + i, manipulations[i].PitchSemitones);
            PlayerPrefs.SetFloat("Tempo scale " + i, manipulations[i].Tempo);
            PlayerPrefs.SetInt("Glide time " + i, manipulations[i].GlideMilliseconds);
            PlayerPrefs.SetInt("Duration " + i, manipulations[i].ChunkDuration);
        }
        // One Save call commits all the rows written in the loop.
        PlayerPrefs.Save();
    }

    private void InactiveControls()
    {
        if (GUI.Button(_openClosePosition, "Open Control Panel"))
        {
            _isActive = true;
        }
    }

    /// <summary>
    /// Draws one row and returns false if its [-] button was pressed, in which case the fields are
    /// not drawn that frame. Otherwise it parses the four fields into the recorder's parameters and
    /// returns true.
    /// </summary>
    private bool ManipulationField(string label, int manipulationIndex, bool canRemove)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        if (canRemove && GUILayout.Button("-"))
        {
            PlayerPrefs.SetInt("Num manipulations", _manipulationStrings.Count - 1);
            PlayerPrefs.Save();
            // Closes the horizontal group opened above before the early return, so Begin/End calls
            // stay balanced.
            GUILayout.EndHorizontal();
            return false;
        }
        ManipulationStrings numberStrings = _manipulationStrings[manipulationIndex];
        AudioManipulationParameters numbers = Recorder.ChunkManipulations[0].Manipulations[manipulationIndex];

        // Cleared here so the check below sees only changes made in this row's fields, not in
        // earlier rows or buttons.
        GUI.changed = false;

        // The ref arguments write straight into the recorder's parameter object. Each call runs
        // every frame, so the stored number always reflects the current text.
        numberStrings.Duration = IntFieldNoNewLine("Duration (ms)", numberStrings.Duration, ref numbers.ChunkDuration, 0, 60000);
        numberStrings.PitchSemitones = IntFieldNoNewLine("Pitch change", numberStrings.PitchSemitones, ref numbers.PitchSemitones, -120, 120);
        numberStrings.Tempo = FloatFieldNoNewLine("Tempo scale", numberStrings.Tempo, ref numbers.Tempo, 0.1f, 2.0f);
        numberStrings.GlideTime = IntFieldNoNewLine("Glide Time (ms)", numberStrings.GlideTime, ref numbers.GlideMilliseconds, 0, 60000);
        // On an edit, all four keys for this index are saved, matching what LoadValues reads, and
        // the recorder redraws its waveform display.
        if (GUI.changed)
        {
            PlayerPrefs.SetInt("Pitch change " + manipulationIndex, numbers.PitchSemitones);
            PlayerPrefs.SetFloat("Tempo scale " + manipulationIndex, numbers.Tempo);
            PlayerPrefs.SetInt("Glide time " + manipulationIndex, numbers.GlideMilliseconds);
            PlayerPrefs.SetInt("Duration " + manipulationIndex, numbers.ChunkDuration);
            PlayerPrefs.Save();
            Recorder.ManipulateAndUpdateWaveDisplay();
        }

        GUILayout.EndHorizontal();

        return true;
    }

    /// <summary>
    /// Like IntFieldNoNewLine but in its own horizontal row. When the parsed value changes, it is
    /// saved under the label text as the PlayerPrefs key.
    /// </summary>
    private string IntField(string label, string stringValue, ref int intValue, int minValue, int maxValue)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        string result = GUILayout.TextField(stringValue, GUILayout.Width(80));
        GUILayout.EndHorizontal();

        int old = intValue;
        if (!int.TryParse(result, out intValue))
        {
            // Unparsable text gives max(minValue, 0), so an empty field reads as 0 when the range
            // allows it, or as minValue if that is above 0.
            intValue = Mathf.Max(minValue, 0);
        }
        else
        {
            intValue = Mathf.Clamp(intValue, minValue, maxValue);
        }

        if (old != intValue)
        {
            PlayerPrefs.SetInt(label, intValue);
            PlayerPrefs.Save();
        }

        return result;
    }

    /// <summary>
    /// The float version of IntField, using the same fallback, clamp and save-under-label steps.
    /// </summary>
    private string FloatField(string label, string stringValue, ref float floatValue, float minValue, float maxValue)
    {
        GUILayout.BeginHorizontal();
        GUILayout.Label(label);
        string result = GUILayout.TextField(stringValue, GUILayout.Width(80));
        GUILayout.EndHorizontal();

        float old = floatValue;
        if (!float.TryParse(result, out floatValue))
        {
            floatValue = Mathf.Max(minValue, 0);
        }
        else
        {
            floatValue = Mathf.Clamp(floatValue, minValue, maxValue);
        }

        if (old != floatValue)
        {
            PlayerPrefs.SetFloat(label, floatValue);
            PlayerPrefs.Save();
        }

        return result;
    }

    /// <summary>
    /// Draws a toggle and saves it under the label as 1 or 0 when it flips.
    /// </summary>
    private bool BoolField(string label, bool value)
    {
        GUILayout.BeginHorizontal();
        bool result = GUILayout.Toggle(value, label, GUILayout.Width(80));
        GUILayout.EndHorizontal();

        if (value != result)
        {
            PlayerPrefs.SetInt(label, result ? 1 : 0);
            PlayerPrefs.Save();
        }

        return result;
    }

    /// <summary>
    /// Returns the raw text, not the clamped number, so what the user typed stays on screen. For
    /// example, a duration of "70000" keeps showing 70000 while the stored value is 60000.
    /// </summary>
    private string IntFieldNoNewLine(string label, string stringValue, ref int intValue, int minValue, int maxValue)
    {
        GUILayout.Label(label);
        string result = GUILayout.TextField(stringValue, GUILayout.Width(80));

        // A failed parse is not an error. For pitch, with range -120 to 120, empty text gives 0;
        // for tempo, with a minimum of 0.1, it gives 0.1.
        if (!int.TryParse(result, out intValue))
        {
            intValue = Mathf.Max(minValue, 0);
        }
        else
        {
            intValue = Mathf.Clamp(intValue, minValue, maxValue);
        }

        return result;
    }

    private string FloatFieldNoNewLine(string label, string stringValue, ref float floatValue, float minValue, float maxValue)
    {
        GUILayout.Label(label);
        string result = GUILayout.TextField(stringValue, GUILayout.Width(80));

        // For tempo, "3" parses and clamps to 2.0, and "0" clamps to 0.1, while the field keeps
        // the typed text.
        if (!float.TryParse(result, out floatValue))
        {
            floatValue = Mathf.Max(minValue, 0);
        }
        else
        {
            floatValue = Mathf.Clamp(floatValue, minValue, maxValue);
        }

        return result;
    }
}
