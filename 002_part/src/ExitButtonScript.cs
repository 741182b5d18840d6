/*
 * Sends the player back to the Story scene at the saved scene index. Start reads ComeFromStory and
 * hides the button for values outside 0–28. A released press shows the Active state for a frame,
 * then sets Globals.CurrentSceneID and loads Story.
 */
using UnityEngine;
using System.Collections;

public class ExitButtonScript : MonoBehaviour {
	
	private int SceneReturnIndex;
	
	// Use this for initialization
	void Start () {
		SceneReturnIndex = PlayerPrefs.GetInt("ComeFromStory");
		if(SceneReturnIndex < 0 || SceneReturnIndex > 28)
			gameObject.active = false;
		
		gameObject.GetComponent<UIButton>().AddInputDelegate(ExitDelegate);	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	void ExitDelegate(ref POINTER_INFO ptr)
	{
		if(ptr.evt == POINTER_INFO.INPUT_EVENT.RELEASE)
		{
			StartCoroutine(SetButtonStateToHighlight());		
		}
	}
	
	IEnumerator SetButtonStateToHighlight()
	{
		yield return null;
		GetComponent<UIButton>().SetState(GetComponent<UIButton>().GetStateIndex("Active"));
		yield return null;
		Globals.CurrentSceneID = SceneReturnIndex;
		Application.LoadLevel("Story");
	}
}
