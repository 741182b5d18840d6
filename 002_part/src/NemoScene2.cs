/*
 * Drives a fish built from several PieceCycler components through five animation states, from
 * swimming in, through thinking, to swimming out. Awake groups the cyclers into one list per state
 * by their Identifier, and Start disables them all and enters SWIMIN. Each GoTo method sets
 * nextAnimState and calls ToggleAnimState, which disables the old state's cyclers and enables the
 * new ones. Bubbles and blinking are switched on or off along the way. LateUpdate mirrors the
 * object horizontally during the exit states.
 */
using UnityEngine;

public class NemoScene2 : MonoBehaviour {

	private BubbleEmitter bEmitter;
	private Blink blink;
	private PieceCycler[] pieceCyclers;
	
	private enum AnimState {
		SWIMIN,
		SWIMINTOTHINKING,
		THINKING,
		THINKINGTOSWIMOUT,
		SWIMOUT,
		COUNT
	};
	
	/// <summary>
	/// One cycler list per AnimState, indexed by the enum's integer value; COUNT serves as "no
	/// state" for both state fields.
	/// </summary>
	private PieceCycler[][] animPieces;
	private AnimState currentAnimState;
	private AnimState nextAnimState;
	
	
	
	
	void Awake () {
		pieceCyclers = GetComponents<PieceCycler>();
		// Sized by COUNT, so COUNT itself has no slot and must never be used as an index.
		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		animPieces[(int)AnimState.SWIMIN] = FindPieceCyclers( new string[] {"FullBody","BigFinSwim","DorsalFinSwim","SmallFinSwim", "TailSwim"} );
		animPieces[(int)AnimState.SWIMINTOTHINKING] = FindPieceCyclers( new string[] {"FullBody","BigFinSwim","DorsalFinTransitionToIdle","SmallFinSwim", "TailSwimToIdle"} );
		animPieces[(int)AnimState.THINKING] = FindPieceCyclers( new string[] {"FullBody","BigFinSwim","DorsalFinIdle","SmallFinSwim", "TailIdle"} );
		animPieces[(int)AnimState.THINKINGTOSWIMOUT] = FindPieceCyclers( new string[] {"TransitionBody", "EyePatchThinkingToExit", "BigFinExit2", "SmallFinExit2", "DorsalFinTransitionToExit","TailIdleToExit", "ThinkingToExitBlink"} );
		animPieces[(int)AnimState.SWIMOUT] = FindPieceCyclers( new string[] {"FullBody","EyePatchUp","BigFinExit","DorsalFinIdle","TailSwim"} );
		
		// Starting at COUNT tells ToggleAnimState that there is no previous state to disable.
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}


	// Use this for initialization
	void Start () {
		blink = GetComponent<Blink>();
		bEmitter = transform.Find("Bubbles").GetComponent<BubbleEmitter>();
		// Disables every cycler, including any not listed in a state, so that only SWIMIN's pieces
		// run afterwards.
		foreach( PieceCycler pc in pieceCyclers )
		{
			pc.DisableAll();
		}
		GoToSwimIn();
	}
	

	
	/// <summary>
	/// Fills an array the length of the identifier list with the matching components, in component
	/// order rather than list order, so no more components may match than the list holds.
	/// </summary>
	private PieceCycler[] FindPieceCyclers( string[] identifiers )
	{
		PieceCycler[] pieces = new PieceCycler[ identifiers.Length ];
		int counter = 0;
		foreach( PieceCycler pc in pieceCyclers )
		{
			if( System.Array.IndexOf( identifiers, pc.Identifier ) >= 0 )
			{
				pieces[counter++] = pc;
			}
		}
		return pieces;
	}
	
	
	void LateUpdate() {
		if(currentAnimState==AnimState.THINKINGTOSWIMOUT)
		{
			// Index 0 is the first matching component in GetComponents order, which is not
			// necessarily "TransitionBody". From frame 4 on, x scale is forced negative
			// (mirrored), and below 4 it is forced positive. The sign checks make repeated frames
			// a no-op: frame 5 with x = 1 gives -1, and the next frame leaves it.
			if(animPieces[(int)AnimState.THINKINGTOSWIMOUT][0].GetFrame()>=4) {
				if(transform.localScale.x>0) {
					Vector3 tempScale = transform.localScale;
					tempScale.x=-tempScale.x;
					transform.localScale = tempScale;
				}
			} else if(animPieces[(int)AnimState.THINKINGTOSWIMOUT][0].GetFrame()<4) {
				if(transform.localScale.x<0) {
					Vector3 tempScale = transform.localScale;
					tempScale.x=-tempScale.x;
					transform.localScale = tempScale;
				}
			}
		}
		
		// SWIMOUT keeps the mirrored orientation that the transition ended with.
		if(currentAnimState==AnimState.SWIMOUT) {
			if(transform.localScale.x>0) {
				Vector3 tempScale = transform.localScale;
				tempScale.x=-tempScale.x;
				transform.localScale = tempScale;
			}
		}
	}
	
	
	
	private void StartBubbles () {
		bEmitter.StartBubbles();
	}
	
	private void StopBubbles () {
		bEmitter.StopBubbles();
	}
	

	/// <summary>
	/// A cycler listed in both states, such as "FullBody", is disabled and then re-enabled in the
	/// same call.
	/// </summary>
	private void ToggleAnimState()
	{
		if( currentAnimState != AnimState.COUNT )
		{
			foreach( PieceCycler pc in animPieces[ (int)currentAnimState ] )
				pc.DisableAll();
		}
		
		foreach( PieceCycler pc in animPieces[ (int)nextAnimState ] )
			pc.EnableCycle();
			
		// Resetting next to COUNT means a state change happens only through a GoTo method.
		currentAnimState = nextAnimState;
		nextAnimState = AnimState.COUNT;
	}
	
	private void GoToSwimIn() {
		nextAnimState = AnimState.SWIMIN;
		ToggleAnimState();
	}
	
//FIRST SCENE 2 SUB-SCENE:
	private void GoToSwimInToThinking()
	{
		StopBubbles();
		nextAnimState = AnimState.SWIMINTOTHINKING;
		ToggleAnimState();
	}
//SECOND SCENE 2 SUB-SCENE:
	private void GoToThinking()
	{
		StopBubbles();
		nextAnimState = AnimState.THINKING;
		ToggleAnimState();
	}

//THIRD SCENE 2 SUB-SCENE:
	private void GoToThinkingToExit()
	{
		// Blinking is turned off for the exit, and nothing in this class turns it back on.
		blink.DisableBlinking();
		nextAnimState = AnimState.THINKINGTOSWIMOUT;
		ToggleAnimState();
	}
	
//FOURTH SCENE 2 SUB-SCENE
	private void GoToSwimOut()
	{
		// Bubbles resume for the swim out after the earlier states stopped them.
		StartBubbles();
		nextAnimState = AnimState.SWIMOUT;
		ToggleAnimState();
		
	}
}
