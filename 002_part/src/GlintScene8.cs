/*
 * While scene 8 is current, Update fires one glint each time audio playback passes the next entry
 * of glintTimes, taken in array order. A glint grows the object's scale and the button's alpha
 * from 0 to 1 over TimeToFadeIn, then shrinks both back to 0 over TimeToFadeOut.
 */
using UnityEngine;

public class GlintScene8 : MonoBehaviour {
	
	public UIButton button;
	
	private float timeFading;
	
	public float TimeToFadeIn = 0.5f;
	
	public float TimeToFadeOut = 0.5f;
	
	private bool isFadingIn = false;
	private bool isFadingOut = false;

	private float rotationTime = 0;
	public float rotationSpeed = 5;
	
	public float[] glintTimes;
	private int currentGlint;
	
	// Use this for initialization
	void Start () {
		InitializeGlint();
	}
	
	void InitializeGlint()
	{
		currentGlint = 0;
		Color tempColor = button.Color;
		tempColor.a = 0;
		button.SetColor(tempColor);
	}
	
	// Update is called once per frame
	void Update () {
		
		if (StoryPlayer.instance) 
		{
			if(StoryPlayer.instance.CurrentScene.Id == 8)
				if(currentGlint < glintTimes.Length)
					if(AudioManagerScript.currentClipPositionSeconds() > glintTimes[currentGlint])
					{			
						DoGlint();
						currentGlint++;
					}
		}
		
		if (isFadingIn)
		{
			timeFading -= Time.deltaTime;
			Color newColor = button.Color;
			// The timer counts down, so Lerp(1, 0, timeFading / TimeToFadeIn) rises from 0 to 1;
			// with 0.5 s, after 0.25 s alpha and scale are both 0.5. Lerp clamps its ratio, so a
			// negative timer gives exactly 1.
			newColor.a = Mathf.Lerp(1, 0, timeFading / TimeToFadeIn);
			transform.localScale = new Vector3(Mathf.Lerp(1, 0, timeFading / TimeToFadeIn), Mathf.Lerp(1, 0, timeFading / TimeToFadeIn), Mathf.Lerp(1, 0, timeFading / TimeToFadeIn));
			button.SetColor(newColor);
			
			if (timeFading < 0)
			{
				isFadingIn = false;
				isFadingOut = true;
				timeFading = TimeToFadeOut;
			}
		}
		else if (isFadingOut)
		{
			timeFading -= Time.deltaTime;
			Color newColor = button.Color;
			newColor.a = Mathf.Lerp(0, 1, timeFading / TimeToFadeOut);
			transform.localScale = new Vector3(Mathf.Lerp(0, 1, timeFading / TimeToFadeOut), Mathf.Lerp(0, 1, timeFading / TimeToFadeOut), Mathf.Lerp(0, 1, timeFading / TimeToFadeOut));
			button.SetColor(newColor);
		
			if (timeFading < 0)
			{
				isFadingOut = false;
			}
		}
	}
	
	public void DoGlint()
	{
		// Restarts the fade-in even if a glint is already running.
		timeFading = TimeToFadeIn;
		isFadingIn = true;
	}
}
