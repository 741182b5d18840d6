/*
 * Runs the marlin through three sad poses by enabling named groups of PieceCycler components, with
 * COUNT standing for no state. Start disables every cycler and enters SAD1; GoToSad2 resets the
 * shared frame counter, and Update then moves on to SAD3 by itself a couple of frames later.
 */
using UnityEngine;
using System;

public class Marlin2bScene4b : MonoBehaviour
{
	/// <summary>
	/// Static, so the countdown is shared by every instance; GoToSad2 starts it again.
	/// </summary>
	static int frameDelay = 1;

	PieceCycler[] pieceCyclers;
	
	enum AnimState
	{
		SAD1,
		SAD2,
		SAD3,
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
		animPieces[(int)AnimState.SAD1] = FindPieceCyclers(new string[]
		{
			"Wet02"
		});
		animPieces[(int)AnimState.SAD2] = FindPieceCyclers(new string[]
		{
			"Wet03",
			"SadEyePatch",
			"Eyeballs", 
			"EyesHalf"
		});
		animPieces[(int)AnimState.SAD3] = FindPieceCyclers(new string[]
		{
			"Wet03",
			"SadEyePatch",
			"EyesClosed"
		});
		
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}
	
	// Use this for initialization
	void Start () 
	{
		foreach(PieceCycler pc in pieceCyclers)
			pc.DisableAll();
		GoToSad1();
	}
	
	PieceCycler[] FindPieceCyclers(string[] identifiers)
	{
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
		if(currentAnimState == AnimState.SAD2)
		{
			// With frameDelay at 1, the first frame in SAD2 leaves it at 0 and the second makes it
			// -1, so SAD3 starts on the second Update; another instance in SAD2 decrements the
			// same counter.
			frameDelay--;
			if(frameDelay < 0)
			{
				GoToSad3();
			}
		}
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
		
		// Pieces in both sets, such as Wet03 and SadEyePatch between SAD2 and SAD3, are disabled
		// above and enabled again here, so they end up running.
		foreach(PieceCycler pc in animPieces[(int)nextAnimState])
		{
			pc.EnableCycle ();
		}
		
		currentAnimState = nextAnimState;
		nextAnimState = AnimState.COUNT;
	}
	
	void GoToSad1()
	{
		nextAnimState = AnimState.SAD1;
		ToggleAnimState();
	}	
	
	void GoToSad2()
	{
		frameDelay = 1;
		nextAnimState = AnimState.SAD2;
		ToggleAnimState();
	}
	
	void GoToSad3()
	{
		nextAnimState = AnimState.SAD3;
		ToggleAnimState();
	}
}
