/*
 * Runs a three-state piece-cycler animation (swim in, transition, idle) for the fish. Start starts
 * bubbles, hides "NemoPose2(Clone)" if one exists, makes this object appear, disables all cyclers
 * and enters SWIMIN. StartOver reruns Start. GoTo methods change state through ToggleAnimState,
 * which disables the current state's cyclers before enabling the next.
 */
using UnityEngine;

public class NemoScene3 : MonoBehaviour {

	private BubbleEmitter bEmitter;
	private PieceCycler[] pieceCyclers;
	
	private enum AnimState {
		SWIMIN,
		SWIMIN_TO_IDLE,
		IDLE,
		COUNT
	};
	
	private PieceCycler[][] animPieces;
	private AnimState currentAnimState;
	private AnimState nextAnimState;
	
	
	
	private Blink blink;
	private GyroDeviation gyro;
	void Awake () {
		// Tagged in Awake, which runs before any Start of objects loaded alongside it.
		gameObject.tag = "Scene3Nemo";
		pieceCyclers = GetComponents<PieceCycler>();
		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		
		// Each list is built by FindPieceCyclers, so entries follow component order, not the order
		// written here.
		animPieces[(int)AnimState.SWIMIN] = FindPieceCyclers( new string[] {"Dorsal","TailSwim","FinOverSwim", "LookUp"});
		animPieces[(int)AnimState.SWIMIN_TO_IDLE] = FindPieceCyclers( new string[] {"Dorsal","TailSwimToIdle","FinOverTransition", "LookTransition"});
		animPieces[(int)AnimState.IDLE] = FindPieceCyclers( new string[] {"Dorsal","TailIdle","FinOverIdle", "LookDown"});
		
		
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}


	// Use this for initialization
	void Start () {
		blink = GetComponent<Blink>();
		gyro = GetComponent<GyroDeviation>();	
		bEmitter = transform.Find("Bubbles").GetComponent<BubbleEmitter>();
		// Bubbles are started here and again in GoToSwimIn.
		bEmitter.StartBubbles();
		
		GameObject pose2 = GameObject.Find("NemoPose2(Clone)");
		// Found by global name; if no such object exists, this step is skipped.
		if( pose2 != null ) pose2.GetComponent<AppearDissapear>().Dissapear();
		GetComponent<AppearDissapear>().Appear();
		
		foreach( PieceCycler pc in pieceCyclers )
		{
			pc.DisableAll();
		}
		GoToSwimIn();
	}
	
	/// <summary>
	/// Rerunning Start re-fetches components, disables every cycler and re-enters SWIMIN.
	/// currentAnimState is not reset, so ToggleAnimState first disables the previous state's
	/// pieces.
	/// </summary>
	public void StartOver () {
		Start();
	}
	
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
	
	private void Update () {
	
	}
	
	private void StartBubbles () {
		bEmitter.StartBubbles();
	}
	
	private void StopBubbles () {
		bEmitter.StopBubbles();
	}
	

	private void ToggleAnimState()
	{
		if( currentAnimState != AnimState.COUNT )
		{
			foreach( PieceCycler pc in animPieces[ (int)currentAnimState ] )
				pc.DisableAll();
		}
		
		foreach( PieceCycler pc in animPieces[ (int)nextAnimState ] )
			pc.EnableCycle();
			
		currentAnimState = nextAnimState;
		nextAnimState = AnimState.COUNT;
	}
	
	/// <summary>
	/// Blinking is disabled while swimming in; GoToSwimInToIdle calls BlinkNow on entering the
	/// transition.
	/// </summary>
	private void GoToSwimIn() {
		StartBubbles();
		blink.DisableBlinking();
		nextAnimState = AnimState.SWIMIN;
		ToggleAnimState();
	}
	
	private void GoToSwimInToIdle()
	{
		StopBubbles();
		blink.BlinkNow();
		nextAnimState = AnimState.SWIMIN_TO_IDLE;
		ToggleAnimState();
	}
	
	/// <summary>
	/// Unlike the transition, entering idle does not touch blinking.
	/// </summary>
	private void GoToIdle() {
		StopBubbles();
		nextAnimState = AnimState.IDLE;
		ToggleAnimState();
	}
	
	private void DisableGyro() {
		gyro.DisableGyroDeviation();
	}
}
