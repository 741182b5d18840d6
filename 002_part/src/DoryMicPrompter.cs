/*
 * Shows a "use the mic" prompt after a period of idle time and keeps it on the side that matches
 * the device's landscape orientation. The timer only runs while unpaused. Hide pauses it, so
 * counting starts again only after Poke or Unpause. Start calls Hide, so no time is counted before
 * the first Poke. With MaxIdleTime 10 and TimeToShowPrompt 15 the prompt appears at 10 s and is
 * hidden at 25 s.
 */
using UnityEngine;

public class DoryMicPrompter : MonoBehaviour
{
    public float TimeToShowPrompt = 15;
    public float MaxIdleTime;
    public GameObject PromptLeft;
    public GameObject PromptRight;
    public GameObject PromptLeftIPad;
    public GameObject PromptRightIPad;

    private float _idleTime;
    private bool _isPaused;
    DeviceOrientation _lastLandscapeOrientation;

    void Start()
    {
        // On iPad the iPad prompt objects replace the default pair for all later use.
        var isIPad = GlobalChecks.IsOnIpad();
        if (isIPad)
        {
            PromptLeft = PromptLeftIPad;
            PromptRight = PromptRightIPad;
        }
        
        _idleTime = 0;
        _isPaused = false;
        _lastLandscapeOrientation = DeviceOrientation.LandscapeLeft;
        Hide();
    }

    public void Poke()
    {
        _idleTime = 0;
        Hide();
        Unpause();
    }

    public void Pause()
    {
        _isPaused = true;
    }
    public void Unpause()
    {
        _isPaused = false;
    }

    void Update()
    {
        if (!_isPaused)
        {
            _idleTime += Time.deltaTime;
            
            // Past the show window the prompt is forced off, and the else branch cannot show it
            // again until the timer resets.
            if (_idleTime >= MaxIdleTime + TimeToShowPrompt)
            {
                PromptLeft.SetActiveRecursively(false);
                PromptRight.SetActiveRecursively(false);
            }
            else if (_idleTime >= MaxIdleTime)
            {
                // The check stops ShowPrompt from being re-run every frame while a prompt is
                // already visible.
                if (!PromptLeft.active && !PromptRight.active)
                {
                    ShowPrompt();
                }
            }
        }

        // Only landscape readings update the remembered orientation; face up, portrait and others
        // keep the last side. A prompt already showing moves to the new side.
        if (Input.deviceOrientation == DeviceOrientation.LandscapeLeft || Input.deviceOrientation == DeviceOrientation.LandscapeRight)
        {
            bool changed = _lastLandscapeOrientation != Input.deviceOrientation;
            _lastLandscapeOrientation = Input.deviceOrientation;
            if (changed && (PromptLeft.active || PromptRight.active))
            {
                ShowPrompt();
            }
        }
    }

    public void Hide()
    {
        Pause();
        _idleTime = 0;
        PromptLeft.SetActiveRecursively(false);
        PromptRight.SetActiveRecursively(false);
    }

    enum Side
    {
        HomeButton,
        OppositeHomeButton
    }
    public void ShowPrompt()
    {
        // Both prompts are cleared first, so at most one is active afterwards.
        PromptLeft.SetActiveRecursively(false);
        PromptRight.SetActiveRecursively(false);

        // With this fixed value, LandscapeLeft shows PromptLeft and LandscapeRight shows
        // PromptRight.
        var type = Side.OppositeHomeButton;
        GameObject prompt;
        if (_lastLandscapeOrientation == DeviceOrientation.LandscapeLeft)
        {
            prompt = (type == Side.OppositeHomeButton) ? PromptLeft : PromptRight;
        }
        else if (_lastLandscapeOrientation == DeviceOrientation.LandscapeRight)
        {
            prompt = (type == Side.OppositeHomeButton) ? PromptRight : PromptLeft;
        }
        else
        {
            prompt = (type == Side.OppositeHomeButton) ? PromptLeft : PromptRight;
        }
        prompt.SetActiveRecursively(true);
    }
}
