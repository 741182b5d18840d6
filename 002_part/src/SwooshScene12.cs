/*
 * Show makes the material fully opaque and cancels any fade, and FadeOut then lowers its alpha to
 * 0 over TimeToFade seconds.
 */
using UnityEngine;

public class SwooshScene12 : MonoBehaviour
{
		private float timeFading;
		private bool isFading = false;

		public float TimeToFade = 1f;
	
		// Update is called once per frame
		void Update ()
		{
				// A negative timer ends the fade, and Lerp's clamping leaves alpha at 0 on the
				// final frame.
				if (!isFading || timeFading < 0)
						return;

				timeFading -= Time.deltaTime;

				Color tempColor = GetComponent<Renderer>().material.color;
				// The counting-down timer makes alpha fall; halfway through, alpha is 0.5.
				tempColor.a = Mathf.Lerp (0f, 1f, timeFading / TimeToFade);
				GetComponent<Renderer>().material.color = tempColor;
		}

		public void Show ()
		{
				Color tempColor = GetComponent<Renderer>().material.color;
				tempColor.a = 1;
				GetComponent<Renderer>().material.color = tempColor;
				isFading = false;
		}

		public void FadeOut ()
		{
				timeFading = TimeToFade;
				isFading = true;
		}
}
