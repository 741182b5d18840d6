/*
 * Lays out the twenty hard-difficulty puzzle pieces when its button is touched, and reports
 * whether they are all placed. Start fills two parallel lists once: twenty fixed spawn slots
 * around the board edge and twenty scene objects found by name. OnTouch records difficulty 2 on
 * the BasePuzzle's MainPuzzleScript and clears the easy and medium sets through their Clear
 * methods. It then shuffles the slots and gives each piece a start location made of its own offset
 * plus a slot. Clear and CheckComplete let other code wipe or test this set, and
 * MainPuzzleScript.ReplayLevel calls OnTouch to restart at this level.
 */
using UnityEngine;
using System.Collections.Generic;

public class HardButtonScript : MonoBehaviour {

	/// <summary>
	/// Pieces found by name in Start; index i pairs with hardPieceLocations[i] in OnTouch, so both
	/// lists must hold the same count, twenty each here.
	/// </summary>
	List<GameObject> hardPieces;
	List<Vector3> hardPieceLocations;
    public GameObject EasyButton;
    public GameObject MediumButton;
    public DifficultyButtonScript difficultyManager;

    // Use this for initialization
    void Start () {

		hardPieces = new List<GameObject>();
		hardPieceLocations = new List<Vector3>();

		
		// Spawn slots: a bottom row at y = -80 spaced 30 apart out to ±120, then two side columns
		// alternating x = ±115 and ±120 from y = -50 to 50, and one extra slot at (120, 75).
		hardPieceLocations.Add( new Vector3(0, -80, 0) );
		hardPieceLocations.Add( new Vector3(-30, -80, 0) );
		hardPieceLocations.Add( new Vector3(30, -80, 0) );
		hardPieceLocations.Add( new Vector3(-60, -80, 0) );
		hardPieceLocations.Add( new Vector3(60, -80, 0) );
		hardPieceLocations.Add( new Vector3(-90, -80, 0) );
		hardPieceLocations.Add( new Vector3(90, -80, 0) );
		hardPieceLocations.Add( new Vector3(-120, -80, 0) );
		hardPieceLocations.Add( new Vector3(120, -80, 0) );
		hardPieceLocations.Add( new Vector3(-115, -50, 0) );
		hardPieceLocations.Add( new Vector3(115, -50, 0) );
		hardPieceLocations.Add( new Vector3(-120, -25, 0) );
		hardPieceLocations.Add( new Vector3(120, -25, 0) );
		hardPieceLocations.Add( new Vector3(-115, 0, 0) );
		hardPieceLocations.Add( new Vector3(115, 0, 0) );
		hardPieceLocations.Add( new Vector3(-120, 25, 0) );
		hardPieceLocations.Add( new Vector3(120, 25, 0) );
		hardPieceLocations.Add( new Vector3(-115, 50, 0) );
		hardPieceLocations.Add( new Vector3(115, 50, 0) );
		hardPieceLocations.Add( new Vector3(120, 75, 0) );
		
		
		// Every named object must exist when Start runs; GameObject.Find returns null otherwise,
		// and OnTouch, Clear and CheckComplete would then throw when calling GetComponent on that
		// entry.
		hardPieces.Add(GameObject.Find ("Pieces1_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces2_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces3_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces4_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces5_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces6_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces7_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces8_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces9_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces10_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces11_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces12_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces13_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces14_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces15_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces16_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces17_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces18_Hard"));
		hardPieces.Add(GameObject.Find ("Pieces19_Hard"));
		hardPieces.Add (GameObject.Find ("Pieces20_Hard"));
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void OnTouch(int fingerID){
        GameObject.Find("BasePuzzle").GetComponent<MainPuzzleScript>().mCurrentPuzzleDiff = 2;
        EasyButton.GetComponent<EasyButtonScript>().Clear();
        MediumButton.GetComponent<MediumButtonScript>().Clear();
		// Only the slot list is shuffled, so each touch gives piece i a different slot while the
		// piece list keeps its order.
		hardPieceLocations.Shuffle ();
		for (int i = 0; i < hardPieces.Count; i++){
			hardPieces[i].GetComponent<PieceScript>().Reset();
			Vector3 offsetPos = hardPieces[i].GetComponent<PieceScript>().getOffsetPosition();
			// The start location is the piece's offset plus its slot; for example offset (10, 5,
			// 0) with slot (-30, -80, 0) gives (-20, -75, 0). Reset runs on each piece before its
			// offset is read.
			hardPieces[i].GetComponent<PieceScript>().startLocation = offsetPos + hardPieceLocations[i];
		}
        DifficultyButtonScript.Reset();
	}

    public void Clear()
    {
        foreach (GameObject p in hardPieces)
        {
            p.GetComponent<PieceScript>().ResetClear();
        }
    }

    /// <summary>
    /// Returns false at the first piece that is not positioned, and true only when all twenty
    /// report positioned; an empty list would return true.
    /// </summary>
    public bool CheckComplete()
    {
        foreach (GameObject p in hardPieces)
        {
            if (!p.GetComponent<PieceScript>().isPositioned())
            {
                return false;
            }
        }
        return true;
    }
}
