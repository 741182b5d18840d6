/*
 * Hides this object by deactivating it on a mouse click or touch, and hides its renderer once
 * timerTime reaches showDuration.
 */
using UnityEngine;

public class ShakeToEraseScript : MonoBehaviour, Touchable
{
		/// <summary>
		/// Counts up to showDuration; reaching it hides the renderer and resets both values to
		/// zero.
		/// </summary>
		private float timerTime = 0.0f;
		private float showDuration;

		void Start ()
		{
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (timerTime < showDuration) {
						timerTime += Time.deltaTime;

						if (timerTime >= showDuration) {
								gameObject.GetComponent<Renderer> ().enabled = false;
								timerTime = 0.0f;
								showDuration = 0.0f;
						}
				}
		}

		void OnMouseDown ()
		{
				// Deactivating the object also stops its Update.
				this.gameObject.active = false;
		}

		public void OnTouchBegin (int fingerID)
		{
				
		}

		public void OnTouchEnd (int fingerID)
		{
				
		}

		public void OnTouch (int fingerID)
		{
				// Touch goes through OnMouseDown, so touch and mouse act alike.
				OnMouseDown ();
		}
}
