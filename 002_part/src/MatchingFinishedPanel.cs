/*
 * Shows and hides the end-of-game panel and restarts play. Start caches the manager, the
 * difficulty buttons, this object's position, and each descendant named ControlPanel together with
 * its position. ShowPanel moves the panel to local (0,0,1) and slides the first ControlPanel in
 * over 3 s. It then offers NextLevel or PlayAgain by difficulty and starts the fade that Update
 * runs. HidePanel puts the panel back, and the level methods call the difficulty buttons' SetUp
 * methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class MatchingFinishedPanel : MonoBehaviour {
	
	private MatchGameManager manager;
	private DifficultyButton_Script diffButtons;
	
	private bool mShowing;
	private Vector3 mStartPosition = Vector3.zero;
	
	private List<GameObject> mChildren = new List<GameObject>();
	private List<Vector3> mPositions = new List<Vector3>();
	
	private float mAlphaSpeed = 1.0f;
	
	// Use this for initialization
	void Start () {
		manager = GameObject.Find( "MatchGameManager" ).GetComponent< MatchGameManager >();
		diffButtons = GameObject.Find( "DifficultyManager" ).GetComponent< DifficultyButton_Script >();
		mStartPosition = this.transform.position;
		// Passing true includes inactive objects, so ControlPanel is found even while it is
		// inactive; ShowPanel and HidePanel use only the first match, so at least one must exist.
		foreach( Transform tr in GetComponentsInChildren<Transform>(true) ){
			if( tr.name == ("ControlPanel") ){
				mChildren.Add(tr.gameObject);
				mPositions.Add(tr.position);
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
		if( mShowing ){
			Color tempColor = GetComponent<Renderer>().material.color;
			// Alpha rises by deltaTime times mAlphaSpeed each frame until it reaches 0.5; from 0
			// at speed 1 this takes about half a second.
			if( tempColor.a < 0.5f ){
				tempColor.a += (Time.deltaTime * mAlphaSpeed);
			}
			GetComponent<Renderer>().material.SetColor("_Color", tempColor);
		}
	}
	
	Vector3 RandomPos(float Mag)
	{
		float x = Random.Range(-Mag, Mag);
		float y = Random.Range(-Mag, Mag);
		float z = Random.Range(-Mag, Mag);
		
		return new Vector3(x, y, z);
	}
	
	public void ShowPanel(){
		transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
		GetComponent<Renderer>().material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        // Subtracting (-2,0,0) puts the start point 2 units toward +x, so the child slides in
        // along -x to its place.
        Vector3 fromPos = mChildren[0].transform.position - new Vector3(-2.0f, 0, 0);
        iTween.MoveFrom(mChildren[0], fromPos, 3.0f);
		GetComponent<Renderer>().material.SetColor("_Color", new Color(0.0f, 0.0f, 0.0f, 0.0f));
        mChildren[0].SetActiveRecursively(true);
		
		// HARD is the highest level, so only PlayAgain is offered there; the other levels show
		// NextLevel.
		if( manager.Difficulty == MatchGameManager.HARD ){
			GameObject.Find( "NextLevel" ).active = false;
			GameObject.Find( "PlayAgain" ).active = true;
		}
		else{
			GameObject.Find( "NextLevel" ).active = true;
			GameObject.Find( "PlayAgain" ).active = false;
		}
		
		mShowing = true;
	}
	
	public void HidePanel(){
		mShowing = false;
		this.transform.position = mStartPosition;
		
		// Running tweens are stopped before the position is restored, otherwise MoveFrom would
		// keep moving the child afterwards.
		if( iTween.Count(mChildren[0]) > 0 ){
			iTween.Stop (mChildren[0]);
		}
		
		mChildren[0].transform.position = mPositions[0];
        
		mChildren[0].SetActiveRecursively(false);
	}
	
	public void PlayNextLevel(){
		// Difficulty goes up by one and caps at HARD, so EASY (1) becomes MEDIUM (2).
		if( manager.Difficulty < MatchGameManager.HARD ){
			PlayLevel(manager.Difficulty + 1);
		}
		else{
			PlayLevel(manager.Difficulty);
		}
		ReplayLevel();
	}
	
	public void ReplayLevel(){
		PlayLevel(manager.Difficulty);
		HidePanel();
	}
	
	/// <summary>
	/// A level other than 1, 2 or 3 sets up nothing.
	/// </summary>
	public void PlayLevel(int level){
		if( level == MatchGameManager.EASY ){
			diffButtons.SetUpEasyGame();
		}
		else if( level == MatchGameManager.MEDIUM){
			diffButtons.SetUpMediumGame();
		}
		else if( level == MatchGameManager.HARD ){
			diffButtons.SetUpHardGame();
		}
	}
}
