/*
 * Handles difficulty selection for the matching game: each SetUp method logs an analytics action,
 * starts a match at its difficulty and updates three toggle buttons so only the chosen one is in
 * state 1.
 */
using UnityEngine;

public class DifficultyButton_Script : MonoBehaviour 
{
	public MatchGameManager mGameManager;
	public UIStateToggleBtn easyButton;
	public UIStateToggleBtn hardButton;
	public UIStateToggleBtn mediumButton;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
	
	public void SetUpHardGame()
	{
		Analytics.DMOAnalyticsGameAction("activity_matching","level_changed_hard");
		// Difficulty numbers run easy 1, medium 2, hard 3, and the two toggles not chosen are set
		// to state 0.
		mGameManager.SetMatchWithDifficulty(3);
		easyButton.SetState(0);
		mediumButton.SetState(0);
		hardButton.SetState(1);
	}

	public void SetUpMediumGame()
	{
		Analytics.DMOAnalyticsGameAction("activity_matching","level_changed_medium");
		mGameManager.SetMatchWithDifficulty(2);
		easyButton.SetState(0);
		mediumButton.SetState(1);
		hardButton.SetState(0);
	}

	public void SetUpEasyGame()
	{
		Analytics.DMOAnalyticsGameAction("activity_matching","level_changed_easy");
		mGameManager.SetMatchWithDifficulty(1);
		easyButton.SetState(1);
		mediumButton.SetState(0);
		hardButton.SetState(0);
	}
}
