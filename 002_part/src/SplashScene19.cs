/*
 * Fades a UI button's alpha in or out over a set time. Each fade counts the shared timeFading down
 * from its duration and stops once it goes below zero.
 */
using UnityEngine;

public class SplashScene19 : MonoBehaviour
{
		public UIButton button;
		private float timeFading;
		private bool isFadingIn = false;
		private bool isFadingOut = false;

		public float TimeToFadeIn = 1f;
		public float TimeToFadeOut = 1f;

		void Update ()
		{
				if (isFadingIn) {
						// Both fades share one timer, so if both flags are set it drops twice per
						// frame.
						timeFading -= Time.deltaTime;

						Color tempColor = button.Color;
						// With TimeToFadeIn 1 and 0.25 s remaining, alpha is Lerp(1, 0, 0.25) =
						// 0.75, rising to 1 as the timer runs out.
						tempColor.a = Mathf.Lerp (1f, 0f, timeFading / TimeToFadeIn);
						button.SetColor (tempColor);
						if (timeFading < 0) {
								isFadingIn = false;
						}
				}

				if (isFadingOut) {
						timeFading -= Time.deltaTime;

						Color tempColor = button.Color;
						// The endpoints are reversed, so alpha falls from 1 to 0.
						tempColor.a = Mathf.Lerp (0f, 1f, timeFading / TimeToFadeOut);
						button.SetColor (tempColor);
						if (timeFading < 0) {
								isFadingOut = false;
						}
				}
		}

		public void FadeIn ()
		{
				timeFading = TimeToFadeIn;
				isFadingIn = true;
		}
	
		public void FadeOut ()
		{
				timeFading = TimeToFadeOut;
				isFadingOut = true;
		}
}
