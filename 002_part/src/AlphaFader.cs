/*
 * Fades the renderer's material alpha from StartAlpha to EndAlpha over FadeTime seconds once Fade
 * is called, and holds StartAlpha until then. Start and StartOver reset the cached color, and
 * Update writes that color back to the material every frame.
 */
using UnityEngine;


[RequireComponent (typeof(Renderer))]
	public class AlphaFader : MonoBehaviour{
		public float FadeTime = 1.0f;
		public float StartAlpha;
		public float EndAlpha = 1.0f;
		private bool isFadding = false;
		private float timeLeftToFade = 0.0f;
		private Color color;
		// Use this for initialization
		void Start () {
			isFadding = false;
			color = gameObject.GetComponent<Renderer>().material.color;
			color.a = StartAlpha;
			gameObject.GetComponent<Renderer>().material.color = color;
		}
		
		void StartOver()
		{
			Start ();
		}
		// Update is called once per frame
		void Update () {
			if(isFadding && timeLeftToFade>0 ){

				timeLeftToFade -= Time.deltaTime;
				// timeLeftToFade/FadeTime falls from 1 to 0, so the alpha moves from StartAlpha
				// toward EndAlpha; with FadeTime 1 and 0.25 s left it is 75% of the way, and Lerp
				// clamps once the time goes below zero.
				color.a = Mathf.Lerp(EndAlpha, StartAlpha, timeLeftToFade/FadeTime);
			}else if(!isFadding){
				color.a = StartAlpha;
			}
			gameObject.GetComponent<Renderer>().material.color = color;
		}
		
		public void Fade()
		{
			isFadding = true;
			timeLeftToFade = FadeTime;
		}
}
