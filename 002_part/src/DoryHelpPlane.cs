/*
 * A help overlay. On Awake it destroys whichever close button does not fit the screen shape. Show
 * activates the overlay, freezes scaled time, pauses each listed source that is playing and
 * remembers it, then shows the mic prompt. Any mouse release calls Hide, which restores time,
 * plays only the remembered sources and hides the prompt.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoryHelpPlane : MonoBehaviour
{
    public AudioSource[] AudioToPause;
    public DoryMicPrompter MicPrompter;
    public GameObject CloseButton;
    public GameObject CloseButtonIPad;

    private List<AudioSource> _audioToUnpause;

    void Awake()
    {
        _audioToUnpause = new List<AudioSource>();
        // Treats an aspect ratio within 0.1 of 4:3 as an iPad. 1024x768 gives 1.333 and matches;
        // 1136x640 gives 1.775 and does not.
        var isIPad = (Mathf.Abs(((float)Screen.width / (float)Screen.height) - (4.0f / 3.0f)) < 0.1f);
        if (isIPad)
        {
            Destroy(CloseButton);
        }
        else
        {
            Destroy(CloseButtonIPad);
        }
    }

    void Update()
    {
        // Update runs only while the overlay is active, so a release anywhere on screen closes it.
        if (Input.GetMouseButtonUp(0))
        {
            Hide();
        }
    }
    void Show()
    {
        gameObject.SetActiveRecursively(true);
        Time.timeScale = 0;
        _audioToUnpause.Clear();
        foreach (var audio in AudioToPause)
        {
            if (audio.isPlaying)
            {
                audio.Pause();
                _audioToUnpause.Add(audio);
            }
        }
        MicPrompter.ShowPrompt();
    }
    void Hide()
    {
        gameObject.SetActiveRecursively(false);
        Time.timeScale = 1;
        foreach (var audio in _audioToUnpause)
        {
            audio.Play();
        }
        MicPrompter.Hide();
    }
}
