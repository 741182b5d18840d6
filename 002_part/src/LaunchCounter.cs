/*
 * Adds one to a stored launch count the first time Start runs while Globals.LaunchCounted is
 * false, then sets that flag so later instances skip counting; RateClicked stores 21 as the count.
 */
using UnityEngine;

public class LaunchCounter : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        if (!Globals.LaunchCounted)
        {
            int launchCount = PlayerPrefs.GetInt(Globals.SettingsTimesLaunched, 0);
			// The += updates the local before it is saved, so the log and the 10/20 checks see the
			// new value; a stored 9 is saved and checked as 10.
			PlayerPrefs.SetInt(Globals.SettingsTimesLaunched, launchCount+= 1);
            Debug.Log ("Launched " + launchCount);
            if (launchCount == 10 || launchCount == 20)
            {
				if (!StoryPlayer.IsLowMemoryDevice())
				{
				}
			}
            
            Globals.LaunchCounted = true;
        }
    }

    public void RateClicked(string meh)
    {
        Debug.Log("Rate Clicked - Unity");
        PlayerPrefs.SetInt(Globals.SettingsTimesLaunched, 21);
    }
    
}
