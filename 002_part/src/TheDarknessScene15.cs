/*
 * Darkens an overlay material in two stages. After 12.9 s it fades from alpha 0 to 0.5 over 3.25
 * s. When Fade is called, it moves from whatever alpha it has reached to 0.9 over 6 s. The cached
 * color is written to the material every frame.
 */
using UnityEngine;

public class TheDarknessScene15 : MonoBehaviour
{
		private float firstFadeAlpha = 0.5f;

		private Color color;
		private float timeSinceStart;
		private float fadeTime;
		private bool isFadeOutro = false;
		private float alphaAtTimeOfOutroFade = 0f;
		
		private float audioTimedFirstFade = 12.9f;
		private float outroFadeAlpha = 0.9f;
		private float timeToFade = 3.25f;
		private float outroTimeToFade = 6f;

		// Use this for initialization
		void Start ()
		{
				// The color is cached once, and later changes only alter its alpha.
				color = gameObject.GetComponent<Renderer>().material.color;
				
				StartOver ();
		}

		private void StartOver ()
		{
				color.a = 0;
				GetComponent<Renderer>().material.color = color;
				timeSinceStart = 0;
		}

		// Update is called once per frame
		void Update ()
		{
				if(isFadeOutro) {
					// Starting from the current alpha avoids a jump. From 0.5, after 3 of the 6 s
					// alpha is 0.7, and Lerp holds it at 0.9 afterwards.
					color.a = Mathf.Lerp(alphaAtTimeOfOutroFade, outroFadeAlpha, fadeTime/outroTimeToFade);
					fadeTime+=Time.deltaTime;
				} else if(timeSinceStart < audioTimedFirstFade) {
					timeSinceStart += Time.deltaTime;
				} else {
					// fadeTime counts only from the end of the 12.9 s wait, and Lerp's clamping
					// holds alpha at 0.5 after 3.25 s.
					color.a = Mathf.Lerp(0f,firstFadeAlpha,fadeTime/timeToFade);
					fadeTime += Time.deltaTime;
				}
				GetComponent<Renderer>().material.color = color;
		}
		
		public void Fade() {
			isFadeOutro = true;
			fadeTime = 0f;
			alphaAtTimeOfOutroFade = color.a;
		}
}
