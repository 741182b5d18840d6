using UnityEngine;

public class DifficultyButtonScript : MonoBehaviour {
	public UIButton easyButton;
	public UIButton hardButton;
	public UIButton mediumButton;
	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}
	
	/// <summary>
	/// Reset this instance.
	/// </summary>
	public static void Reset()
	{
		GameObject.Find("BasePuzzle").GetComponent<MainPuzzleScript>().PuzzleReset();
	}
	
	/// <summary>
	/// Puzzles the finished.
	/// </summary>
	public static void PuzzleFinished()
	{
		GameObject.Find("BasePuzzle").GetComponent<MainPuzzleScript>().PuzzleFinished();
	}
	
	/// <summary>
	/// Checks for complete.
	/// </summary>
	/// <returns>The for complete.</returns>
	public static bool CheckForComplete()
	{
		// Levels are checked in order easy, medium, hard. The first complete one ends the puzzle
		// and the rest are not checked.
		if (GameObject.Find("EasyButton").GetComponent<EasyButtonScript>().CheckComplete())
        {
			PuzzleFinished();
			return true;
		}
        if (GameObject.Find ("MediumButton").GetComponent<MediumButtonScript>().CheckComplete())
        {
            PuzzleFinished();
            return true;
        }            
        if (GameObject.Find ("HardButton").GetComponent<HardButtonScript>().CheckComplete())
        {
            PuzzleFinished();
            return true;
        }
		return false;
	}
	
	/// <summary>
	/// track to the current active pieces.
	/// </summary>
	public static bool trackingPiece = false;
}
