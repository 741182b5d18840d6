/*
 * Starts the renderer's material fully transparent, and FadeIn raises its alpha to 0.85 over
 * TimeToFade seconds.
 */
using UnityEngine;

public class ShadowScene1 : MonoBehaviour
{
		private float timeFading;
		private bool isFading = false;

		public float TimeToFade = 0.5f;
		
		// Use this for initialization
		void Start ()
		{
				ChangeAlpha (0);
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (!isFading || timeFading < 0)
						return;

				timeFading -= Time.deltaTime;

				// timeFading counts down, so alpha rises from 0 toward 0.85. With TimeToFade 0.5
				// and 0.25 s left, alpha is 0.425. Lerp clamps, so the final frame at a negative
				// time sets 0.85 and then updates stop.
				ChangeAlpha (Mathf.Lerp (0.85f, 0f, timeFading / TimeToFade));
		}

		public void FadeIn ()
		{
				timeFading = TimeToFade;
				isFading = true;
		}

		private void ChangeAlpha (float alpha)
		{
				Color tempColor = GetComponent<Renderer>().material.color;
				tempColor.a = alpha;
				GetComponent<Renderer>().material.color = tempColor;
		}
}
