/*
 * Hides Marlin, Dory and their fins at start, and brings them in when JumpIn is called. JumpIn
 * tells both splash objects to go to state 2 and starts FishAppear. FishAppear shows the fins,
 * then on a later frame activates both fish, starts their collider coroutines, makes them blink
 * and gives each a vertical punch of 0.1 over 3 s.
 */
using UnityEngine;
using System.Collections;

public class NigelScene22 : MonoBehaviour
{
		private GameObject mMarlin;
		private GameObject mMarlineSplash;
		private GameObject mDory;
		private GameObject mDorySplash;
		private GameObject mFins;
		
		// Use this for initialization
		void Start ()
		{
				// Includes this object itself. Names must match exactly, and a later child with
				// the same name overwrites an earlier one.
				Transform[] allChildren = GetComponentsInChildren<Transform> ();
				foreach (Transform child in allChildren) {
						if (child.name == "Dory")
								mDory = child.gameObject;
						else if (child.name == "DorySplash")
								mDorySplash = child.gameObject;
						else if (child.name == "Marlin")
								mMarlin = child.gameObject;
						else if (child.name == "MarlinSplash")
								mMarlineSplash = child.gameObject;
						else if (child.name == "Marlin_Dory_Fins00_(205,310)") 
								mFins = child.gameObject;
				}

				// The fish are deactivated with all their children, but only the fins object
				// itself is deactivated.
				mDory.SetActiveRecursively (false);
				mMarlin.SetActiveRecursively (false);
				mFins.active = false;
		}
	
		// Update is called once per frame
		void Update ()
		{
	
		}

		public void JumpIn ()
		{
				mMarlineSplash.BroadcastMessage ("GoToState2");
				mDorySplash.BroadcastMessage ("GoToState2");
				StartCoroutine (FishAppear ());
		}

		public IEnumerator FishAppear ()
		{
				mFins.active = true;
				// The short wait lets the fins show at least a frame before the fish.
				yield return new WaitForSeconds (0.01f);

				mMarlin.SetActiveRecursively (true);
				mDory.SetActiveRecursively (true);
				mMarlin.GetComponent<TapInteraction> ().StartColliderCoroutine ();
				mDory.GetComponent<TapInteraction> ().StartColliderCoroutine ();
				mMarlin.GetComponent<Blink> ().BlinkNow ();
				mDory.GetComponent<Blink> ().BlinkNow ();
				iTween.PunchPosition (mMarlin, new Vector3 (0.0f, 0.1f, 0.0f), 3.0f);
				iTween.PunchPosition (mDory, new Vector3 (0.0f, 0.1f, 0.0f), 3.0f);
		}
}
