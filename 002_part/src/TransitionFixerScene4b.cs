using UnityEngine;

/// <summary>
/// Pushes the character back on z once the transition is 35% done.
/// </summary>
public class TransitionFixerScene4b : MonoBehaviour
{
		//VERY HACKY, PROBABLY UNNECESSARY, BUT ITS THE ONLY SOLUTION I COULD THINK OF RIGHT NOW:
		// In Scene 4b, take the character slowly off camera as the transition starts so it doesnt flicker with the next scene
		private TransitionManager transitionManager;
		private Vector3 pos;
		private bool isEnabled;

		// Use this for initialization
		void Start ()
		{
				GameObject transitionManagerGO = GameObject.Find ("TransitionManager");
				if (transitionManagerGO) {
						transitionManager = transitionManagerGO.GetComponent<TransitionManager> ();
				}
				pos = transform.localPosition;
				// Keeps the starting x and y; only depth changes.
				pos.z = 0.5f;
		}
	
		// Update is called once per frame
		void Update ()
		{
				// Does nothing until Outro is called and a transition is running.
				if (isEnabled && transitionManager != null && transitionManager.IsTransitioning &&
						transitionManager.TransitionPercentComplete > 0.35f) {
						transform.localPosition = pos;
				}
		}

		public void Outro ()
		{
				isEnabled = true;
				print ("outro");
		}
}
