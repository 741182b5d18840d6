/*
 * Shows this fish in a single idle pose. Start hides a sibling "Nemo2(Clone)" if one is present,
 * makes this object appear, disables every cycler, and then enables the four idle pieces through
 * the same state-toggle routine the other fish scripts use.
 */
using UnityEngine;

public class NemoScene4a : MonoBehaviour {

	private PieceCycler[] pieceCyclers;
	
	private enum AnimState {
		IDLE,
		COUNT
	};
	
	private PieceCycler[][] animPieces;
	private AnimState currentAnimState;
	private AnimState nextAnimState;

	void Awake () {
		pieceCyclers = GetComponents<PieceCycler>();
		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		
		animPieces[(int)AnimState.IDLE] = FindPieceCyclers( new string[] {"Eyes1","RearDorsalFinUnder","SmallFinOver", "TailUnder"});
		
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}
	

	// Use this for initialization
	void Start () {
		// The sibling is looked up by exact name under the parent, and a missing one is skipped.
		Transform nemo2 = transform.parent.FindChild("Nemo2(Clone)");
		if(nemo2!=null) nemo2.GetComponent<AppearDissapear>().Dissapear();
		
		GetComponent<AppearDissapear>().Appear();
		
		foreach( PieceCycler pc in pieceCyclers )
		{
			pc.DisableAll();
		}
		GoToIdle();
	}
	
	
	private void GoToIdle() {
		nextAnimState = AnimState.IDLE;
		ToggleAnimState();
	}

	
	
	
	
	
	
	
	
	/// <summary>
	/// Stores matches in component order, and the number of matches may not exceed the number of
	/// identifiers.
	/// </summary>
	private PieceCycler[] FindPieceCyclers( string[] identifiers ) {
		PieceCycler[] pieces = new PieceCycler[ identifiers.Length ];
		int counter = 0;
		foreach( PieceCycler pc in pieceCyclers )
		{
			if( System.Array.IndexOf( identifiers, pc.Identifier ) >= 0 ) {
				pieces[counter++] = pc;
			}
		}
		return pieces;
	}
	/// <summary>
	/// On the first call current is COUNT, so nothing is disabled before IDLE's pieces are enabled.
	/// </summary>
	private void ToggleAnimState() {
		if( currentAnimState != AnimState.COUNT ) {
			foreach( PieceCycler pc in animPieces[ (int)currentAnimState ] )
				pc.DisableAll();
		}
		
		foreach( PieceCycler pc in animPieces[ (int)nextAnimState ] )
			pc.EnableCycle();
			
		currentAnimState = nextAnimState;
		nextAnimState = AnimState.COUNT;
	}
}
