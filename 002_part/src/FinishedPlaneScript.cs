using UnityEngine;

public class FinishedPlaneScript : MonoBehaviour {
	private MainPuzzleScript mainPuz;
	private Vector3 mStartPosition = Vector3.zero;
	
	// Use this for initialization
	void Start () {
		mStartPosition = transform.position;
		mainPuz = GameObject.Find("BasePuzzle").GetComponent<MainPuzzleScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Shows the panel
	/// </summary>
	public void ShowPanel()
	{
		transform.position = new Vector3(-0.7406443f, -0.7406443f, -20.98011f);
	}
	
	/// <summary>
	/// Hides the panel.
	/// Moves the panel at the orginal position
	/// </summary>
	public void HidePanel()
	{
		// Returns to the position captured in Start, which is the hidden spot.
		transform.position = mStartPosition;
	}
	
	/// <summary>
	/// Plays the next level.
	/// </summary>
	public void PlayNextLevel()
	{
		mainPuz.mCurrentPuzzleDiff++;
		// Clamped at 2, so next level after hard replays hard.
		if(mainPuz.mCurrentPuzzleDiff > 2)
			mainPuz.mCurrentPuzzleDiff = 2;
		
		ReplayLevel();
	}
	
	/// <summary>
	/// Replays the level.
	/// </summary>
	public void ReplayLevel()
	{
		if(mainPuz.mCurrentPuzzleDiff == 0)
			GameObject.Find("EasyButton").GetComponent<EasyButtonScript>().OnTouch(0);
		else if(mainPuz.mCurrentPuzzleDiff == 1)
			GameObject.Find("MediumButton").GetComponent<MediumButtonScript>().OnTouch(0);
		else if(mainPuz.mCurrentPuzzleDiff == 2)
			GameObject.Find("HardButton").GetComponent<HardButtonScript>().OnTouch(0);
		
		HidePanel();
	}
}
