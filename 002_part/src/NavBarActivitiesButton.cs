/*
 * Handles the activities button: it sets the button to its Active state, stores the current story
 * scene id in PlayerPrefs under ComeFromStory, where it persists across the level load, sends a
 * navigation analytics event, then loads the iPad or iPhone activities level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NavBarActivitiesButton : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	  void LoadActivities() {
		StartCoroutine(SetButtonStateToHighlight());
	    int scene = GameObject.Find("StoryPlayer").GetComponent<StoryPlayer>().CurrentScene.Id;
	    PlayerPrefs.SetInt("ComeFromStory", scene);
	    Analytics.DMOAnalyticsNavigationAction("scene_selection_menu", "launch_puzzles");

	    if (GlobalChecks.IsOnIpad())
	    {
	      Application.LoadLevel("ActivitiesHome");
	    }
	    else
	    {
	      Application.LoadLevel("ActivitiesHome_Iphone");
	    }
	  }

	IEnumerator SetButtonStateToHighlight(){
		GetComponent<UIButton>().SetState(GetComponent<UIButton>().GetStateIndex("Active"));
	yield return null;
}
}
