using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Central System for the jigsaw puzzle.<br />
/// Spawns new puzzles in different difficulties, etc.<br />
/// Also checks for game end, the display of "Finished" - Messages, etc.
/// </summary>
public class PuzzleGameManager : MonoBehaviour
{
	#region Private Members
	
	//a panel containing a whole puzzle.
	private GameObject mFinishedPuzzle; 
	/// <summary>
	/// Congrats screen button mode handed to ShowContratsScreen. It is 1 after the hard puzzle and
	/// 0 after the others.
	/// </summary>
	private int mCongratsIndex;
	
	//the delayed congrats screen PlayFinishedPuzzle started, stopped when a level starts.
	private Coroutine mShowCongrats;
	
	//our various Puzzle Setups for the different difficulties,
	//including the pieces of the different puzzles.
	private List<GameObject> mEasyPieces = new List<GameObject>();
	private List<GameObject> mMediumPieces = new List<GameObject>();
	private List<GameObject> mHardPieces = new List<GameObject>();
	
	//lists of the positions for the different difficulties in which the pieces are
	//set up at the start.
	private List<Vector3> mEasyLocations = new List<Vector3>();
	private List<Vector3> mMediumLocations = new List<Vector3>();
	private List<Vector3> mHardLocations = new List<Vector3>();
	
	//the current active difficulty index
	private int mDiffIndex; 
	
	#endregion
	#region Properties
	
	/// <summary>
	/// Read fresh from PlayerPrefs on every access, with 0 when the key is missing. Pieces use it
	/// to pick their texture folder.
	/// </summary>
	public static int PuzzleIndex {
		get {
			return PlayerPrefs.GetInt ("PuzzleIndex",0);
		}
	}
	
	/// <summary>
	/// Static and set elsewhere. Update only reads it to detect a drag whose touches have all gone.
	/// </summary>
	public static bool PieceDragging = false;
	
	#endregion

    /// <summary>
    /// Initializes the system when the scene starts up
    /// </summary>
	private void Start ()
	{
		// Must run before the level setup. ResetFinishedPuzzle and PlayFinishedPuzzle rely on
		// mFinishedPuzzle being assigned.
		ApplyTextureToFadedPuzzle ();
		// Pieces are collected before locations. TurnOnEasy indexes both lists with the same
		// index.
		PutAllPiecesInList ();
		SetUpPieceLocations ();
		
		// Every scene start begins on easy, which also sends an easy level-change analytics event.
		TurnOnEasy ();
		
	}
	
    /// <summary>
    /// Updates the System once every frame
    /// </summary>
	private void Update ()
	{
        // on iOS, when no touch is left while a piece is dragged, all pieces of the current difficulty are released
		if (PieceDragging && Input.touchCount == 0 && Application.platform ==  RuntimePlatform.IPhonePlayer) {
			// mDiffIndex is only ever set to 0, 1 or 2, so one of the cases below always assigns
			// the list.
			List<GameObject> pieces = null;
			switch (mDiffIndex) {
			case 0:
				pieces = mEasyPieces;
				break;
			case 1:
				pieces = mMediumPieces;
				break;
			case 2:
				pieces = mHardPieces;
				break;			
			}
			
			foreach (GameObject piece in pieces) {
				// Every piece of the level is released, not only the dragged one. OnMouseUp must
				// tolerate pieces that were never held.
				piece.GetComponent<AtlasedPuzzlePiece> ().OnMouseUp ();
			}		
		}
	}
	
    /// <summary>
    /// Finds the finished puzzle plane and hides it
    /// </summary>
	private void ApplyTextureToFadedPuzzle ()
	{
		mFinishedPuzzle = GameObject.Find ("FinishedPuzzlePlane");
		// The plane starts hidden. PlayFinishedPuzzle shows it again when a puzzle is completed.
		mFinishedPuzzle.active = false;
	}
	
    /// <summary>
    /// Sets up the piece locations (for the different difficulties) as saved in the Hierarchy view
    /// </summary>
	private void SetUpPieceLocations ()
	{
		Transform[] arr;
		
		// The search includes inactive children. The parent's own Transform is also returned, so
		// it is filtered out by name below.
		arr = GameObject.Find ("EasyPieceLocations").GetComponentsInChildren<Transform> (true);
		
		foreach (Transform obj in arr) {
			// A child named the same as the parent would be skipped as well.
			if (obj.name != "EasyPieceLocations") {
				mEasyLocations.Add (obj.position);
			}
		}
		
		// The marker objects are only templates. Their positions are copied first, so the level
		// lists stay valid after Destroy.
		Destroy (GameObject.Find ("EasyPieceLocations"));
		
		arr = GameObject.Find ("MediumPieceLocations").GetComponentsInChildren<Transform> (true);
		
		foreach (Transform obj in arr) {
			if (obj.name != "MediumPieceLocations") {
				mMediumLocations.Add (obj.position);
			}
		}
		
		Destroy (GameObject.Find ("MediumPieceLocations"));
		
		arr = GameObject.Find ("HardPieceLocations").GetComponentsInChildren<Transform> (true);
		
		foreach (Transform obj in arr) {
			if (obj.name != "HardPieceLocations") {
				mHardLocations.Add (obj.position);
			}
		}
		
		Destroy (GameObject.Find ("HardPieceLocations"));
	}
	
    /// <summary>
    /// Puts all the puzzle pieces in the lists (saved in the Hierarchy view)
    /// </summary>
	private void PutAllPiecesInList ()
	{
		Transform[] arr;
		
		// Unlike the locations, inactive pieces are not collected here. Any piece disabled in the
		// scene at start never joins the level.
		arr = GameObject.Find ("EasyPieces").GetComponentsInChildren<Transform> ();
		
		foreach (Transform obj in arr) {
			if (obj.name != "EasyPieces") {
				mEasyPieces.Add (obj.gameObject);
			}
		}
		
		arr = GameObject.Find ("MediumPieces").GetComponentsInChildren<Transform> ();
		
		foreach (Transform obj in arr) {
			if (obj.name != "MediumPieces") {
				mMediumPieces.Add (obj.gameObject);
			}
		}
		
		arr = GameObject.Find ("HardPieces").GetComponentsInChildren<Transform> ();
		
		foreach (Transform obj in arr) {
			if (obj.name != "HardPieces") {
				mHardPieces.Add (obj.gameObject);
			}
		}
	}
	
    /// <summary>
    /// Clears all the pieces. Goes each piece to its orignal posistion.
    /// Deactivates all the pieces.
    /// </summary>
	private void ClearAllPieces ()
	{
		foreach (GameObject piece in mEasyPieces) {
			// Each piece is returned to its start position before being disabled, so the next
			// level begins from a known place.
			piece.GetComponent<AtlasedPuzzlePiece> ().GoToOriginalPosistion ();
			piece.active = false;
		}
		
		foreach (GameObject piece in mMediumPieces) {
			piece.GetComponent<AtlasedPuzzlePiece> ().GoToOriginalPosistion ();
			piece.active = false;
		}
		
		foreach (GameObject piece in mHardPieces) {
			piece.GetComponent<AtlasedPuzzlePiece> ().GoToOriginalPosistion ();
			piece.active = false;
		}
	}
	
    /// <summary>
    /// Turns on the easy mode.
    /// Empties the pieces and start a new puzzle.
    /// </summary>
	private void TurnOnEasy ()
	{	
		// Each level switch, including a restart of the same level, reports one analytics event.
		Analytics.DMOAnalyticsGameAction("activity_puzzle", "level_changed_easy", string.Empty, string.Empty);
		
		// Pieces of all three levels are cleared, so only the chosen level's pieces stay active.
		ClearAllPieces ();
		
		// Shuffling the slot positions rather than the pieces gives every piece a random start
		// slot.
		mEasyLocations.Shuffle ();
		
		// Needs at least as many locations as pieces, or indexing throws. For example, 9 pieces
		// need 9 or more location markers.
		for (int index = 0; index < mEasyPieces.Count; index++) {
			mEasyPieces [index].active = true;
			// Reset comes before SetTargetPos so the piece is unplaced before it gets its new
			// slot.
			mEasyPieces [index].GetComponent<AtlasedPuzzlePiece> ().Reset ();
			mEasyPieces [index].GetComponent<AtlasedPuzzlePiece> ().SetTargetPos (mEasyLocations [index]);
		}
		
		ResetFinishedPuzzle ();
		
		GameObject.Find ("Button_Easy").GetComponent<UIStateToggleBtn> ().SetState (1);
		GameObject.Find ("Button_Medium").GetComponent<UIStateToggleBtn> ().SetState (0);
		GameObject.Find ("Button_Hard").GetComponent<UIStateToggleBtn> ().SetState (0);
		// Set last. RestartAndHide and PlayNextLevel read it to decide which level to start.
		mDiffIndex = 0;
		
	}
	
    /// <summary>
    /// Turns on the medium mode.
    /// Empties the pieces and start a new puzzle.
    /// </summary>
	private void TurnOnMedium ()
	{
		Analytics.DMOAnalyticsGameAction("activity_puzzle", "level_changed_medium", string.Empty, string.Empty);
		
		ClearAllPieces ();
		
		mMediumLocations.Shuffle ();
		
		for (int index = 0; index < mMediumPieces.Count; index++) {
			mMediumPieces [index].active = true;
			mMediumPieces [index].GetComponent<AtlasedPuzzlePiece> ().Reset ();
			mMediumPieces [index].GetComponent<AtlasedPuzzlePiece> ().SetTargetPos (mMediumLocations [index]);
		}
		
		ResetFinishedPuzzle ();
		
		GameObject.Find ("Button_Easy").GetComponent<UIStateToggleBtn> ().SetState (0);
		GameObject.Find ("Button_Medium").GetComponent<UIStateToggleBtn> ().SetState (1);
		GameObject.Find ("Button_Hard").GetComponent<UIStateToggleBtn> ().SetState (0);
		mDiffIndex = 1;
		
	}
	
    /// <summary>
    /// Turns on the hard mode.
    /// Empties the pieces and start a new puzzle.
    /// </summary>
	private void TurnOnHard ()
	{	
		Analytics.DMOAnalyticsGameAction("activity_puzzle", "level_changed_hard", string.Empty, string.Empty);
		
		ClearAllPieces ();
		
		mHardLocations.Shuffle ();
		
		for (int index = 0; index < mHardPieces.Count; index++) {
			mHardPieces [index].active = true;
			mHardPieces [index].GetComponent<AtlasedPuzzlePiece> ().Reset ();
			mHardPieces [index].GetComponent<AtlasedPuzzlePiece> ().SetTargetPos (mHardLocations [index]);
		}
		
		ResetFinishedPuzzle ();
		
		GameObject.Find ("Button_Easy").GetComponent<UIStateToggleBtn> ().SetState (0);
		GameObject.Find ("Button_Medium").GetComponent<UIStateToggleBtn> ().SetState (0);
		GameObject.Find ("Button_Hard").GetComponent<UIStateToggleBtn> ().SetState (1);
		mDiffIndex = 2;
	}
	
    /// <summary>
    /// Hides the congrats screen including an animation.
    /// </summary>
	public void HideCongratsScreen ()
	{
		// The finished picture hides at once, while the congrats panel animates out in the
		// coroutine.
		mFinishedPuzzle.active = false;
		
		StartCoroutine (HideCoroutine ());
		
	}
	
    /// <summary>
    /// Restarts the current puzzle and hides the congrats screen including an animation.
    /// Does not change the puzzle, just resets it.
    /// </summary>
	public void RestartAndHide ()
	{
		// Replays the current level with a fresh shuffle, which also counts as a level change in
		// analytics.
		if (mDiffIndex == 0) {
			TurnOnEasy ();
		} else if (mDiffIndex == 1) {
			TurnOnMedium ();
		} else if (mDiffIndex == 2) {
			TurnOnHard ();
		}
		
		HideCongratsScreen ();
		
	}
	
    /// <summary>
    /// Coroutine for the animation and the delayed swap of textures (for Congrats screen).
    /// </summary>
	private IEnumerator HideCoroutine ()
	{
		GameObject congratsParent = GameObject.Find ("CongratulationsParent");
		GameObject panelParent = GameObject.Find ("CongratsPanelParent");
		
		// Fade and slide both last 1.25 s. The 1.26 s wait below lets both finish before the
		// reset.
		iTween.FadeTo (GameObject.Find ("CongratulationsPlane"), 0, 1.25f);
		
		iTween.MoveTo (panelParent, panelParent.transform.position + new Vector3 (300, 0, 0), 1.25f);
		
		yield return new WaitForSeconds (1.26f);
		
		//hide congratulation screen but don't destroy it
		Vector3 pos = congratsParent.transform.position;
		// Parks the screen off to the side instead of disabling it. ShowContratsScreen moves it
		// back to x = 0.
		pos.x = -400;
		congratsParent.transform.position = pos;
		
		// Stops any leftover tween before the panel's local position is set back for the next
		// show.
		iTween.Stop (panelParent);
		
		GameObject.Find ("CongratsPanelParent").transform.localPosition = Vector3.zero;
		
		// Opacity is restored instantly, so the next FadeFrom starts from full visibility.
		iTween.FadeTo (GameObject.Find ("CongratulationsPlane"), 1, 0);
		
	}
	
    /// <summary>
    /// Shows the congrats screen.
    /// </summary>
    /// <param name='i_state'>
    /// I_state. Select which buttons should be visible. 0 = the next level button is shown, otherwise the play again button is shown.
    /// </param>
	public void ShowContratsScreen (int i_state)
	{
		// Inactive children are included, because one of the two buttons is always inactive.
		Transform[] arr = GameObject.Find ("CongratulationsParent").GetComponentsInChildren<Transform> (true);
		
		// Exactly one of the two buttons is active after this. After the hard level only replay is
		// offered.
		if (i_state == 0) {
			foreach (Transform obj in arr) {
				if (obj.name == "Button_PlayAgain") {
					obj.gameObject.active = false;
				}
				
				if (obj.name == "Button_PlayNextLevel") {
					obj.gameObject.active = true;
				}
			}
		} else {
			foreach (Transform obj in arr) {
				if (obj.name == "Button_PlayAgain") {
					obj.gameObject.active = true;
				}
				
				if (obj.name == "Button_PlayNextLevel") {
					obj.gameObject.active = false;
				}
			}
		}

		GameObject congratsParent = GameObject.Find ("CongratulationsParent");
		
		Vector3 pos = congratsParent.transform.position;
		pos.x = 0;
		congratsParent.transform.position = pos;
		
		// FadeFrom and MoveFrom animate from the given values back to the current ones, so the
		// panel ends at its resting place.
		iTween.FadeFrom (GameObject.Find ("CongratulationsPlane"), 0, 1.25f);
		
		GameObject panelParent = GameObject.Find ("CongratsPanelParent");
		
		iTween.MoveFrom (panelParent, panelParent.transform.position - new Vector3 (300, 0, 0), 1.25f);
		
	}
	
    /// <summary>
    /// Checks if a certain puzzle is finished.
    /// Plays a sound effect and shows the finished puzzle when a puzzle is finished.
    /// </summary>
    /// <param name='i_difficulty'>
    /// I_difficulty. 
    /// The difficulty that should be checked.
    /// </param>
	public void CheckForComplete (string i_difficulty)
	{
		// Starts true. An unknown difficulty name skips every check and is treated as completed.
		bool completed = true;
		
		if (i_difficulty == "Easy") {
			foreach (GameObject piece in mEasyPieces) {
				if (!piece.GetComponent<AtlasedPuzzlePiece> ().Placed) {
					completed = false;
					break;
				}
			}	
		} else if (i_difficulty == "Medium") {
			foreach (GameObject piece in mMediumPieces) {
				if (!piece.GetComponent<AtlasedPuzzlePiece> ().Placed) {
					completed = false;
					break;
				}
			}
		} else if (i_difficulty == "Hard") {
			foreach (GameObject piece in mHardPieces) {
				if (!piece.GetComponent<AtlasedPuzzlePiece> ().Placed) {
					completed = false;
					break;
				}
			}
		}
		
		if (completed) {
			// Hard has no next level, so it gets the replay-only screen.
			if (i_difficulty == "Hard") {
				mCongratsIndex = 1;
			} else {
				mCongratsIndex = 0;
			}
			
			// Sound plays only when the setting is exactly 1. A missing key reads as 0 and keeps
			// it silent.
			if (PlayerPrefs.GetInt (Globals.SettingsUseMusicSFXString) == 1) {
				Object sfx = Resources.Load ("Audio/Puzzle/SFX_Puzzle_Completed");
				AudioManagerScript.PlayClip (sfx as AudioClip, true, false);
			}
			
			// Pieces are cleared before the finished picture appears, so the picture replaces
			// them.
			ClearAllPieces ();
			PlayFinishedPuzzle ();
		}
	}
	
    // resets the finished puzzle: a level started during the delay hides the picture and keeps the congrats screen from showing
	private void ResetFinishedPuzzle ()
	{
		if (mShowCongrats != null) StopCoroutine (mShowCongrats);
		mFinishedPuzzle.active = false;
	}
	
    // Shows the finished puzzle plane and the congrats screen after a delay
	private void PlayFinishedPuzzle ()
	{
		ResetFinishedPuzzle ();
		
		mFinishedPuzzle.active = true;
		// The congrats screen appears 1.5 s after the finished picture. Its mode is read when the
		// delay ends, not now.
		mShowCongrats = StartCoroutine (ShowCongratsDelayed());
	}
	
	/// <summary>
	/// Delay for auto show after puzzle is finished
	/// </summary>
	/// <returns>
	/// The congrats delayed.
	/// </returns>
    private IEnumerator ShowCongratsDelayed()
    {
        yield return new WaitForSeconds(1.5f);
        ShowContratsScreen(mCongratsIndex);
        
    }
	
    /// <summary>
    /// Starts the next difficulty and hides the congrats screen.
    /// </summary>
    public void PlayNextLevel ()
	{
		// Medium and hard both lead to hard. Only easy advances to medium.
		if (mDiffIndex == 1 || mDiffIndex == 2) {
			TurnOnHard ();
		} else {
			TurnOnMedium ();
		}
		
		HideCongratsScreen ();
	}
}
