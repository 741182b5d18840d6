/*
 * At Awake, activates the iPad interface and hides the iPhone one, or the reverse, as
 * GlobalChecks.IsOnIpad reports.
 */
using UnityEngine;

public class UISwitcher : MonoBehaviour 
{

	public GameObject iPadUI;
	public GameObject iPhoneUI;

	void Awake()
	{
		bool isiPad = true;
		
		isiPad = GlobalChecks.IsOnIpad();
		
		if(isiPad)
		{
			iPadUI.SetActiveRecursively(true);
			iPhoneUI.SetActiveRecursively(false);
		}
		else
		{
			iPadUI.SetActiveRecursively(false);
			iPhoneUI.SetActiveRecursively(true);

		}
	}

}
