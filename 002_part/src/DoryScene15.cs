/*
 * Resizes two box colliders once. On each frame until done, it looks up the object named in the
 * Find call. When both that object and this one have a BoxCollider, it sets fixed sizes and
 * centres, keeps each z size and stops retrying.
 */
using UnityEngine;


public class DoryScene15 : MonoBehaviour 
{
    private bool initialized = false;

    private void Start()
    {
    }

	// Update is called once per frame
	void Update () 
    {
        if (initialized == false)
        {
            GameObject dory = GameObject.Find("Dory_sc15_body_01_(189,98)");

            BoxCollider walkyTalkyBoxCollider = GetComponent<BoxCollider>();

            if (walkyTalkyBoxCollider && dory)
            {
                BoxCollider doryBoxCollider = dory.GetComponent<BoxCollider>();
                if (doryBoxCollider)
                {
                    walkyTalkyBoxCollider.size = new Vector3(410, 425, walkyTalkyBoxCollider.size.z);
                    walkyTalkyBoxCollider.center = new Vector3(20, -60, 0);

                    doryBoxCollider.size = new Vector3(333, 350, doryBoxCollider.size.z);
                    doryBoxCollider.center = new Vector3(355.5f, -350.5f, 0);

                    initialized = true;
                }
            }
        }
	}
}
