using UnityEngine;

public class EasyButtonScript : MonoBehaviour
{
	//level pieces
    private System.Collections.Generic.List<GameObject> easyPieces;
    
	//locations of the level pieces
	private System.Collections.Generic.List<Vector3> easyPieceLocations;
    
	//button to medium level
	public GameObject MediumButton;
    
	//button to hard level
	public GameObject HardButton;
    
	//check: Is this the first time the Puzzle button is clicked.
	private bool startUp = true;
    
	// Use this for initialization
	private void Start()
	{
		easyPieces = new System.Collections.Generic.List<GameObject>();
		
		easyPieceLocations = new System.Collections.Generic.List<Vector3>();
		// Nine fixed slots, one per child named 0 to 8 below. The counts must match or OnTouch
		// indexes out of range.
		easyPieceLocations.Add (new Vector3(0,-70,0));
		easyPieceLocations.Add (new Vector3(-60,-70,0));
		easyPieceLocations.Add (new Vector3(60,-70,0));
		easyPieceLocations.Add (new Vector3(-110,-70,0));
		easyPieceLocations.Add (new Vector3(110,-70,0));
		easyPieceLocations.Add (new Vector3(-123,20,0));
		easyPieceLocations.Add (new Vector3(123,20,0));
		easyPieceLocations.Add (new Vector3(-123,-30,0));
		easyPieceLocations.Add (new Vector3(123,-30,0));
		
		// Children are fetched by their names 0 to 8, so renaming a piece breaks startup.
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("0").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("1").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("2").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("3").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("4").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("5").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("6").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("7").gameObject);
		easyPieces.Add(GameObject.Find("EasyPieces").transform.FindChild("8").gameObject);
	}
    
	// Update is called once per frame
	private void Update()
	{
		if(startUp)
		{
			// The first frame simulates a tap so the easy level is laid out once all Start methods
			// have run.
			OnTouch(0);
			startUp = false;
		}
	}
    
	/// <summary>
	///  Easy button is selected, story the game state, reset all pieces
	///  and set them up in the play field with random order.
	/// </summary>
	/// <param name='fingerID'>Used for multiple touch identification</param>
	public void OnTouch(int fingerID)
	{
		// The difficulty is stored first, so replay and next level read the level now shown.
		GameObject.Find("BasePuzzle").GetComponent<MainPuzzleScript>().mCurrentPuzzleDiff = 0;
		MediumButton.GetComponent<MediumButtonScript>().Clear();
		HardButton.GetComponent<HardButtonScript>().Clear();
		easyPieceLocations.Shuffle();
		for (int i = 0; i < easyPieces.Count; i++)
		{
			easyPieces[i].GetComponent<PieceScript>().Reset();
			
			Vector3 offset = easyPieces[i].GetComponent<PieceScript>().getOffsetPosition();
			// Start location is the shuffled slot plus the piece's collider offset.
			easyPieces[i].GetComponent<PieceScript>().startLocation = offset + easyPieceLocations[i];
		}
		
		// The base puzzle is reset after the pieces have their new start locations.
		DifficultyButtonScript.Reset();
		
	}
    /// <summary>
    /// Clears this instance
    /// </summary>
	public void Clear()
	{
		foreach(GameObject piece in easyPieces)
		{
			piece.GetComponent<PieceScript>().ResetClear();
		}
	}
    
    /// <summary>
    /// Check for a complete pizzle game and return
    /// it to the easy puzzle button 
    /// </summary>
	public bool CheckComplete()
	{
		// An empty list counts as complete.
		foreach(GameObject piece in easyPieces)
		{
			if(piece.GetComponent<PieceScript>().isPositioned() == false)
			{
				return false;
			}
		}
		return true;
	}
}
