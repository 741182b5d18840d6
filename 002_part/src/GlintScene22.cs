/*
 * While scene 22 plays, starts a glint on the button each time the audio clip position passes the
 * next entry in glintTimes. Each glint fades the button's alpha up over TimeToFadeIn and back down
 * over TimeToFadeOut. The object spins about z at rotationSpeed degrees per second throughout.
 */
using UnityEngine;

public class GlintScene22 : MonoBehaviour 
{
    public float TimeToFadeIn = .5f;
    public float TimeToFadeOut = .5f;

    private float timeFading = 0.0f;

    private bool isFadingIn = false;
    private bool isFadingOut = false;

    private float rotationTime = 0.0f;
    private int currentGlint = 0;

    // set in Unity Editor - times to the glint
    public float[] glintTimes;

    public float rotationSpeed = 5.0f;

    public UIButton button;

	// Use this for initialization
	void Start () 
    {
        InitializeGlint();
	}

    void InitializeGlint()
    {
        currentGlint = 0;

        Color c = button.Color;
        c.a = 0.0f;
        // The button starts fully transparent and stays so until the first glint.
        button.SetColor(c);
    }

	// Update is called once per frame
	void Update () 
    {
        if (StoryPlayer.instance && StoryPlayer.instance.CurrentScene.Id == 22)
        {
            if (currentGlint < glintTimes.Length)
            {
                // At most one entry is consumed per frame.
                if (AudioManagerScript.currentClipPositionSeconds() > glintTimes[currentGlint])
                {
                    DoGlint();
                    ++currentGlint;
                }
            }
        }

        if (isFadingIn)
        {
            timeFading -= Time.deltaTime;

            Color c = button.Color;
            // timeFading counts down from TimeToFadeIn, so alpha rises; with 0.5 s, alpha is 0.5
            // when 0.25 s is left and 1 when none is left.
            c.a = Mathf.Lerp(1.0f, 0.0f, timeFading / TimeToFadeIn);
            button.SetColor(c);

            if (timeFading < 0.0f)
            {
                isFadingIn = false;
                isFadingOut = true;
                timeFading = TimeToFadeOut;
            }
        }
        else if (isFadingOut)
        {
            timeFading -= Time.deltaTime;

            Color c = button.Color;
            // This mirrors the fade-in: alpha falls from 1 to 0 as timeFading runs out.
            c.a = Mathf.Lerp(0.0f, 1.0f, timeFading / TimeToFadeOut);
            button.SetColor(c);

            if (timeFading < 0.0f)
            {
                isFadingOut = false;
            }
        }

        transform.Rotate(0.0f, 0.0f, rotationSpeed * Time.deltaTime);
	}

    public void DoGlint()
    {
        timeFading = TimeToFadeIn;
        isFadingIn = true;
    }
}
