/*
 * Rocks the object endlessly between two z-axis rotations. It eases 0.5 s one way, holds 3 s,
 * eases back 0.5 s and holds 3 s, a 7 s period. One timer, reset at each state change, measures
 * the time spent in the current state.
 */
using UnityEngine;

public class NigelScene18 : MonoBehaviour
{
		private enum NigelState
		{
				DOWN,
				MOVING_UP,
				UP,
				MOVING_DOWN
		}
	
		private float timer;
		private NigelState state;

		private Quaternion startRotation = new Quaternion (0.0f, 0.0f, -0.03f, 1.0f);
		private Quaternion endRotation = new Quaternion (0.0f, 0.0f, 0.02f, 1.0f);
		private float timeTransition = 0.5f;
		private float timeAtEdges = 3.0f;
	
	// Use this for initialization
		void Start ()
		{
				timer = 0;
				// Starting in MOVING_UP begins the motion on the first frame, with no initial
				// hold.
				state = NigelState.MOVING_UP;
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (state == NigelState.MOVING_UP) {
						timer += Time.deltaTime;
						float amt = timer / timeTransition;
						amt = Mathf.Clamp (amt, 0, 1);
						// SmoothStep applied twice gives a steeper ease than once. At amt 0.25 the
						// first pass gives about 0.156 and the second about 0.066, so the rotation
						// barely moves early and catches up near the end.
						transform.rotation = Quaternion.Slerp (startRotation, endRotation, Mathf.SmoothStep (0, 1, Mathf.SmoothStep (0, 1, amt)));

						if (timer >= timeTransition) {
								// Resetting to 0 rather than subtracting drops any overshoot from
								// the last frame.
								timer = 0;
								state = NigelState.UP;
						}
				} else if (state == NigelState.UP) {
						timer += Time.deltaTime;
						float amt = timer / timeAtEdges;
						amt = Mathf.Clamp (amt, 0, 1);

						if (timer >= timeAtEdges) {
								timer = 0;
								state = NigelState.MOVING_DOWN;
						}

				} else if (state == NigelState.MOVING_DOWN) {
						timer += Time.deltaTime;
						float amt = timer / timeTransition;
						amt = Mathf.Clamp (amt, 0, 1);
						// The same easing with the endpoints swapped returns the rotation to
						// startRotation.
						transform.rotation = Quaternion.Slerp (endRotation, startRotation, Mathf.SmoothStep (0, 1, Mathf.SmoothStep (0, 1, amt)));

						if (timer >= timeTransition) {
								timer = 0;
								state = NigelState.DOWN;
						}
				} else if (state == NigelState.DOWN) {
						timer += Time.deltaTime;
						float amt = timer / timeAtEdges;
						amt = Mathf.Clamp (amt, 0, 1);

						if (timer >= timeAtEdges) {
								timer = 0;
								state = NigelState.MOVING_UP;
						}
				}
		}
}
