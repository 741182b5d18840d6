/*
 * Switches the marlin between an idle and a watching pose by enabling named groups of PieceCycler
 * components on this object. Awake groups the cyclers per state, Start disables every cycler and
 * enters idle, and each GoTo method sets the next state and calls ToggleAnimState. Blink is
 * enabled on entering idle and disabled on entering watching.
 */
using UnityEngine;
using System;

public class Marlin2Scene4b : MonoBehaviour
{
	PieceCycler[] pieceCyclers;
	
	enum AnimState
	{
		IDLE,
		WATCHING,
		COUNT
	}
	PieceCycler[][] animPieces;
	AnimState currentAnimState;
	AnimState nextAnimState;
	
	Blink blinkControls;
	
	// Use this for initialization
	void Awake()
	{
		pieceCyclers = GetComponents<PieceCycler>();
		blinkControls = GetComponent<Blink>();
		
		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[]
		{
			"Wet01"
		});
		animPieces[(int)AnimState.WATCHING] = FindPieceCyclers(new string[]
		{
			"Wet01",
			"WhiteEyePatch",
			"IrisFollow"
		});
		
		// COUNT serves as "no state", so the first ToggleAnimState has nothing to disable.
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}
	
	// Use this for initialization
	void Start () 
	{
		foreach(PieceCycler pc in pieceCyclers)
			pc.DisableAll();
		GoToIdle();
	}
	
	PieceCycler[] FindPieceCyclers(string[] identifiers)
	{
		// Expects each identifier to match one cycler on this object; entries are stored in
		// component order, not in the order of the identifiers.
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
	
	void ToggleAnimState()
	{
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
		blinkControls.EnableBlinking();
		
		nextAnimState = AnimState.IDLE;
		ToggleAnimState();
	}	
	
	void GoToWatching()
	{
		blinkControls.DisableBlinking();
		
		nextAnimState = AnimState.WATCHING;
		ToggleAnimState();
	}
}
