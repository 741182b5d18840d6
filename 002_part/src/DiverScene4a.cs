/*
 * After BeginHoudiniAct, counts down 0.21 s, then deactivates this object and the sibling found by
 * name; the timer must fall below zero, so it takes one frame longer.
 */
using UnityEngine;


public class DiverScene4a : MonoBehaviour
{
    private bool isVanishing;
    private float timeToVanish;

	// Update is called once per frame
	void Update () 
    {
        if (isVanishing)
        {
            if (timeToVanish < 0)
            {
                isVanishing = false;
                gameObject.SetActiveRecursively(false);
                this.transform.parent.FindChild("Nemo2(Clone)").gameObject.SetActiveRecursively(false);
            }
            else
            {
                timeToVanish -= Time.deltaTime;
            }
        }
	}

    private void BeginHoudiniAct()
    {
        isVanishing = true;
        timeToVanish = .21f;
    }
}
