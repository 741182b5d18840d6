/*
 * Lays out the sixteen medium-difficulty pieces when its button is touched and reports whether all
 * are placed. Start builds sixteen fixed spawn slots and sixteen pieces found by name. OnTouch
 * records difficulty 1 on the BasePuzzle's MainPuzzleScript, clears the easy and hard sets,
 * shuffles the slots and gives piece i a start location of its offset plus slot i.
 * MainPuzzleScript.ReplayLevel calls OnTouch to restart this level.
 */
using UnityEngine;
using System.Collections.Generic;

public class MediumButtonScript : MonoBehaviour {

	List<GameObject> mediumPieces;
	List<Vector3> mediumPieceLocations;
    public GameObject EasyButton;
    public GameObject HardButton;
    public DifficultyButtonScript difficultyManager;

    // Use this for initialization
    void Start () {

		mediumPieces = new List<GameObject>();
		mediumPieceLocations = new List<Vector3>();

		// A bottom row at y = -80 spaced 40 apart out to ±115, then side columns at x = ±115 every
		// 30 from y = -50 to 40, plus one slot at (115, 70); the slot count must match
		// mediumPieces.
		mediumPieceLocations.Add (new Vector3 (0, -80, 0));
		mediumPieceLocations.Add (new Vector3 (-40, -80, 0));
		mediumPieceLocations.Add (new Vector3 (40, -80, 0));
		mediumPieceLocations.Add (new Vector3 (-80, -80, 0));
		mediumPieceLocations.Add (new Vector3 (80, -80, 0));
		mediumPieceLocations.Add (new Vector3 (-115, -80, 0));
		mediumPieceLocations.Add (new Vector3 (115, -80, 0));
		mediumPieceLocations.Add (new Vector3 (115, -50, 0));
		mediumPieceLocations.Add (new Vector3 (115, -20, 0));
		mediumPieceLocations.Add (new Vector3 (115, 10, 0));
		mediumPieceLocations.Add (new Vector3 (115, 40, 0));
		mediumPieceLocations.Add (new Vector3 (-115, -50, 0));
		mediumPieceLocations.Add (new Vector3 (-115, -20, 0));
		mediumPieceLocations.Add (new Vector3 (-115, 10, 0));
		mediumPieceLocations.Add (new Vector3 (-115, 40, 0));
		mediumPieceLocations.Add (new Vector3 (115, 70, 0));

		// Each named object must exist when Start runs; a missing one leaves null in the list, and
		// later GetComponent calls on it throw.
		mediumPieces.Add(GameObject.Find ("Pieces1_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces2_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces3_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces4_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces5_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces6_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces7_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces8_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces9_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces10_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces11_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces12_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces13_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces14_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces15_Medium"));
		mediumPieces.Add(GameObject.Find ("Pieces16_Medium"));

	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void OnTouch(int fingerID){
        GameObject.Find("BasePuzzle").GetComponent<MainPuzzleScript>().mCurrentPuzzleDiff = 1;
        EasyButton.GetComponent<EasyButtonScript>().Clear();
        HardButton.GetComponent<HardButtonScript>().Clear();
		mediumPieceLocations.Shuffle ();
		for (int i = 0; i < mediumPieces.Count; i++){
			mediumPieces[i].GetComponent<PieceScript>().Reset();
			Vector3 offsetPos = mediumPieces[i].GetComponent<PieceScript>().getOffsetPosition();
			// A piece offset of (0, 10, 0) with slot (-115, 40, 0) gives start (-115, 50, 0); the
			// slot differs per touch because only the slot list is shuffled.
			mediumPieces[i].GetComponent<PieceScript>().startLocation = offsetPos + mediumPieceLocations[i];
		}
        DifficultyButtonScript.Reset();
	}

    public void Clear()
    {
        foreach(GameObject p in mediumPieces)
        {
            p.GetComponent<PieceScript>().ResetClear();
        }
    }

    public bool CheckComplete()
    {
        foreach(GameObject p in mediumPieces)
        {
            // Stops at the first unpositioned piece; true means all sixteen report positioned.
            if(!p.GetComponent<PieceScript>().isPositioned())
            {
                return false;
            }
        }
        return true;
    }
}
