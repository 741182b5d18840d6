/*
 * Loads the current puzzle's artwork and moves between difficulty levels. Start reads the saved
 * puzzle index, puts the faded image on this object and the full image on finishedPuzzle, then
 * parks the finished image off screen. In ReplayLevel, mCurrentPuzzleDiff values 0, 1 and 2 map to
 * the easy, medium and hard buttons, whose OnTouch restarts that level.
 */
using UnityEngine;
using System;

public class MainPuzzleScript : MonoBehaviour
{

	public GameObject finishedPuzzle;
    public int mCurrentPuzzleDiff;

	// Use this for initialization
	void Start ()
	{
		// GetInt returns 0 when no index is saved; index 3 gives the path
		// Art/Puzzle/3/Puzzle_Faded.
		Int32 mCurrentPuzzleIndex = PlayerPrefs.GetInt("PuzzleIndex");
		
		string path = "Art/Puzzle/" + mCurrentPuzzleIndex.ToString() + "/Puzzle_Faded";
		UnityEngine.Object boop = Resources.Load(path, typeof(Texture2D));
		GetComponent<Renderer>().material.SetTexture("_MainTex", boop as Texture2D);
		
		path = "Art/Puzzle/" + mCurrentPuzzleIndex.ToString() + "/Puzzle";
		boop = Resources.Load(path, typeof(Texture2D));
		finishedPuzzle.GetComponent<Renderer>().material.SetTexture("_MainTex", boop as Texture2D);
		
		PuzzleReset();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void PuzzleFinished ()
	{
		finishedPuzzle.GetComponent<FinishedPuzzleScript>().Show();
	}
	
	public void PuzzleReset ()
	{
		finishedPuzzle.transform.position = new Vector3(400, 0, 0);
	}

    public void PlayNextLevel ()
    {
        // Clamped at 2: difficulty 0 becomes 1, 1 becomes 2, and 2 stays 2, so finishing hard
        // replays hard.
        mCurrentPuzzleDiff++;
        if(mCurrentPuzzleDiff > 2)
        {
            mCurrentPuzzleDiff = 2;
        }

        ReplayLevel();
    }

    public void ReplayLevel()
    {
        // Any value outside 0 to 2 triggers no button, but the pop-up and the finished image are
        // still moved off screen.
        if (mCurrentPuzzleDiff == 0)
        {
            GameObject.Find("EasyButton").GetComponent<EasyButtonScript>().OnTouch(0);
        }
        else if (mCurrentPuzzleDiff == 1)
        {
            GameObject.Find("MediumButton").GetComponent<MediumButtonScript>().OnTouch(0);
        }
        else if (mCurrentPuzzleDiff == 2)
        {
            GameObject.Find("HardButton").GetComponent<HardButtonScript>().OnTouch(0);
        }

        GameObject.Find("FinishedPopUp").transform.position = new Vector3(-400, 0, 0);
        GameObject.Find("FinishedPuzzle").transform.position = new Vector3(400, 0, 0);
    }
}
