/*
 * Shows one of four marlin objects at a time. Start waits, a frame at a time, until the last clone
 * exists, then collects the AppearDissapear components of this object and three named clones into
 * slots 0 to 3; each public Show method passes one slot to ToggleMarlins.
 */
using UnityEngine;
using System.Collections;

public class MarlinManagerScene4b : MonoBehaviour
{
	AppearDissapear[] marlins;
	
	// Use this for initialization
	IEnumerator Start () 
	{
		marlins = new AppearDissapear[4];
		while(GameObject.Find ("Marlin4b-3(Clone)") == null)
			yield return null;
		marlins[0] = gameObject.GetComponent<AppearDissapear>();
		marlins[1] = GameObject.Find ("Marlin4b-2(Clone)").GetComponent<AppearDissapear>();
		marlins[2] = GameObject.Find ("Marlin4b-2b(Clone)").GetComponent<AppearDissapear>();
		marlins[3] = GameObject.Find ("Marlin4b-3(Clone)").GetComponent<AppearDissapear>();
		ShowMarlin1();
	}
	
	void StartOver()
	{
		ShowMarlin1();
	}
	
	void ToggleMarlins(int MarlinToShow)
	{
		
		for(int i = 0; i < marlins.Length; i++)
		{
			if(marlins[i] == null)
				continue;
			if(i == MarlinToShow)
			{
				marlins[i].Appear();
				// The shown marlin's child cyclers are reset to frame 0 so it starts from its
				// first frame.
				foreach(PieceCycler p in marlins[i].GetComponentsInChildren<PieceCycler>())
					p.ShowFrame(0, false);
			}
			else
				marlins[i].Dissapear();
		}
	}
	
	public void ShowMarlin1()
	{
		ToggleMarlins(0);
	}
	
	public void ShowMarlin2()
	{
		ToggleMarlins(1);
	}
	
	public void ShowMarlin3()
	{
		ToggleMarlins(2);
	}
	
	public void ShowMarlin4()
	{
		ToggleMarlins(3);
	}
	
	public void HideMarlin3()
	{
		marlins[2].Dissapear();
	}
}
