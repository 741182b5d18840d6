/*
 * Switches the marlin between poses that differ only in the under fin, and ties its bubble emitter
 * to them: idle stops bubbles and angry starts them. Awake groups the PieceCycler components per
 * state with COUNT standing for no state; Start finds the Bubbles child, disables every cycler and
 * enters idle.
 */
using UnityEngine;
using System;

public class MarlinScene3 : MonoBehaviour
{
	BubbleEmitter bEmitter;
	
	PieceCycler[] pieceCyclers;
	
	enum AnimState
	{
		IDLE,
		TOANGRY,
		ANGRY,
		FROMANGRY,
		COUNT
	}
	PieceCycler[][] animPieces;
	AnimState currentAnimState;
	AnimState nextAnimState;
	
	// Use this for initialization
	void Awake()
	{
		pieceCyclers = GetComponents<PieceCycler>();
		
		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[]
		{
			"Dorsal",
			"Tail",
			"FinOver",
			"FinUnderIdle"
		});
		animPieces[(int)AnimState.TOANGRY] = FindPieceCyclers(new string[]
		{
			"Dorsal",
			"Tail",
			"FinOver",
			"FinUnderToAngry"
		});
		animPieces[(int)AnimState.ANGRY] = FindPieceCyclers(new string[]
		{
			"Dorsal",
			"Tail",
			"FinOver",
			"FinUnderAngry"
		});
		animPieces[(int)AnimState.FROMANGRY] = FindPieceCyclers(new string[]
		{
			"Dorsal",
			"Tail",
			"FinOver",
			"FinUnderFromAngry",
		});
		
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The emitter is found in Start, so StartBubbles and StopBubbles need Start to have run;
		// GoToIdle below stops the bubbles started here.
		bEmitter = transform.Find("Bubbles").GetComponent<BubbleEmitter>();
		bEmitter.StartBubbles();
		
		foreach(PieceCycler pc in pieceCyclers)
			pc.DisableAll();
		GoToIdle();
	}
	
	PieceCycler[] FindPieceCyclers(string[] identifiers)
	{
		// Expects each identifier to match one cycler; entries follow component order.
		PieceCycler[] foundCyclers = new PieceCycler[identifiers.Length];
		int cc = 0;
		foreach(PieceCycler pc in pieceCyclers)
			if(Array.IndexOf(identifiers, pc.Identifier) >= 0)
				foundCyclers[cc++] = pc;
		return foundCyclers;
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	
	void StartBubbles()
	{
		bEmitter.StartBubbles();
	}

	void StopBubbles()
	{
		bEmitter.StopBubbles();
	}
	
	void ToggleAnimState()
	{
		// Pieces in both sets, such as Dorsal and Tail, are disabled here and enabled again below,
		// so they end up running.
		if(currentAnimState != AnimState.COUNT)
		{
			foreach(PieceCycler pc in animPieces[(int)currentAnimState])
			{
				pc.DisableAll();
			}
		}
		
		foreach(PieceCycler pc in animPieces[(int)nextAnimState])
		{
			pc.EnableCycle ();
		}
		
		currentAnimState = nextAnimState;
		nextAnimState = AnimState.COUNT;
	}
	
	void GoToIdle()
	{
		StopBubbles();
		
		nextAnimState = AnimState.IDLE;
		ToggleAnimState();
	}	
	
	void GoToAngry()
	{
		StartBubbles();
		
		nextAnimState = AnimState.ANGRY;
		ToggleAnimState();
	}
}
