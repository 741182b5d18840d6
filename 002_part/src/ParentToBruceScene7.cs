using UnityEngine;
//remember to attach this script manually to peach
public class ParentToBruceScene7 : MonoBehaviour
{

		/// <summary>
		/// Follows Bruce at a fixed offset without real parenting.
		/// </summary>
		private bool parented;
		private GameObject bruce;
		private Vector3 posOffset = Vector3.zero;
	
		// Use this for initialization
		void Start ()
		{
				bruce = GameObject.Find ("Bruce");
		}
	
		// Update is called once per frame
		void Update ()
		{
				if (parented) {
						transform.position = bruce.transform.position - posOffset;
				}
		}

		private void ParentToBruce ()
		{
				parented = true;
				// The offset is taken at the moment of attaching, so the current gap is kept.
				posOffset = bruce.transform.position - transform.position;
		}

		private void UnParentToBruce ()
		{
				parented = false;
		}
}
