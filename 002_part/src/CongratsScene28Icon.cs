/*
 * Once armed, waits TimeToShow seconds while the story's current scene has Id 28, then starts the
 * CongratsScene28 transition a single time.
 */
using UnityEngine;


public class CongratsScene28Icon : MonoBehaviour 
{
    private float timeToShowCountdown;
    public float TimeToShow = 8.0f;
    /// <summary>
    /// Starts true, so nothing happens until InitializeThis resets the countdown and arms it.
    /// </summary>
    private bool alreadyFired = true;

    private void InitializeThis()
    {
        timeToShowCountdown = 0;
        alreadyFired = false;
    }

	// Update is called once per frame
	void Update () 
    {
        if (alreadyFired)
        {
            return;
        }
        if (StoryPlayer.instance.CurrentScene.Id == 28)
        {
            timeToShowCountdown+= Time.deltaTime;
            if (timeToShowCountdown >= TimeToShow)
            {
                CongratsScene28.instance.StartTransitionIn();
                alreadyFired = true;
            }
        }
    }
}
