/*
 * Leaves an activity scene for the activities hub (GoHome) or the main menu (GoMainMenu), using
 * iPad or phone scene names. Before leaving, the button shows its Active state for a frame.
 */
using UnityEngine;
using System.Collections;

public class LoadMainMenu : MonoBehaviour {
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void GoMainMenu()
	{
		StartCoroutine(SetButtonStateToHighlightThenMain());
	}
	
	void GoHome()
	{
		StartCoroutine(SetButtonStateToHighlight());
	}
	
	IEnumerator SetButtonStateToHighlight()
	{
		yield return null;
		GetComponent<UIButton>().SetState(GetComponent<UIButton>().GetStateIndex("Active"));
		yield return null;
		
		// Save out canvas
		GameObject goCanvas = GameObject.Find("DrawCanvase");
		if(goCanvas != null) {
			// Waits for the canvas save to finish before switching scenes, so the drawing is
			// written out first. When there is no DrawCanvase object, the save is skipped.
			yield return StartCoroutine(goCanvas.GetComponent<CanvasLoader>().SaveCanvas());
		}
	
		if(GlobalChecks.IsOnIpad()) {
			// Go to activities
			UnloadCoroutine.SwitchScene ("ActivitiesHome");
		} else {
			// Go to activities
			UnloadCoroutine.SwitchScene ("ActivitiesHome_Iphone");
		}
	}
	
	IEnumerator SetButtonStateToHighlightThenMain()
	{
		yield return new WaitForEndOfFrame();
		GetComponent<UIButton>().SetState(GetComponent<UIButton>().GetStateIndex("Active"));
		yield return null;
		
		if(GlobalChecks.IsOnIpad())
			// Go to main menu
			Application.LoadLevel ("MainMenu_WithArt");
		else
			// Go to main menu
			Application.LoadLevel ("MainMenu_Iphone_WithArt");
	}
}
