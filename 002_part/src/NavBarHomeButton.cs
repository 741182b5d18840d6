/*
 * Sends the player home: it sets the button to its Active state, resets Globals.CurrentSceneID to
 * 0, and switches to the iPad or iPhone main menu scene through UnloadCoroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NavBarHomeButton : MonoBehaviour
{
	// Use this for initialization
	void Start()
	{
		
	}
	
	// Update is called once per frame
	void Update()
	{
		
	}
	
	void LoadMainMenu() {
		StartCoroutine(SetButtonStateToHighlight());
		Globals.CurrentSceneID = 0;
		if (GlobalChecks.IsOnIpad()) {
			UnloadCoroutine.SwitchScene("MainMenu_WithArt");
		}
		else{
			UnloadCoroutine.SwitchScene("MainMenu_Iphone_WithArt");
		}
	}
	
	IEnumerator SetButtonStateToHighlight(){
		GetComponent<UIButton>().SetState(GetComponent<UIButton>().GetStateIndex("Active"));
		yield return null;
	}
}
