/*
 * Moves Nemo through idle, looking down, looking at dad, two tugs and a swim loop by enabling
 * named groups of PieceCycler components, with COUNT standing for no state. Start fetches the
 * Blink and the Bubbles emitter, disables every cycler and enters idle; StartOver reruns it. Each
 * GoTo method sets the next state, may trigger a blink or the bubbles, and calls ToggleAnimState;
 * no transition is checked, so any GoTo switches from whatever state is current.
 */
using UnityEngine;
using System;

public class NemoScene1 : MonoBehaviour
{
	BubbleEmitter bEmitter;
	Blink blink;
	
	PieceCycler[] pieceCyclers;
	
	enum AnimState
	{
		IDLE,
		GOTOLOOKDOWN,
		LOOKDOWN,
		GOTOLOOKATDAD,
		LOOKATDAD,
		TUG1,
		TUG1LOOKDOWN,
		TUG2,
		SWIM,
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
		// Every set has seven pieces and keeps DorsalFin, EyeWhite and HeadFin; the sets differ in
		// the big or under fin, the look piece, the small fin and the tail.
		animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[]
		{
			"FinUnderPoint",		// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"LookDad",				// 4
			"SmallFinIdle",			// 5
			"TailIdle"				// 6
		});
		animPieces[(int)AnimState.GOTOLOOKDOWN] = FindPieceCyclers(new string[]
		{
			"FinUnderPoint",		// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"GoToLookDown",			// 4
			"SmallFinIdle",			// 5
			"TailIdle"				// 6
		});
		animPieces[(int)AnimState.LOOKDOWN] = FindPieceCyclers(new string[]
		{
			"FinUnderPoint",		// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"LookDown",				// 4
			"SmallFinIdle",			// 5
			"TailIdle"				// 6
		});
		animPieces[(int)AnimState.GOTOLOOKATDAD] = FindPieceCyclers(new string[]
		{
			"FinUnderPoint",		// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"GoToLookAtDad",		// 4
			"SmallFinIdle",			// 5
			"TailIdle"				// 6
		});
		animPieces[(int)AnimState.LOOKATDAD] = FindPieceCyclers(new string[]
		{
			"FinUnderPoint",		// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"LookDad",				// 4
			"SmallFinIdle",			// 5
			"TailIdle"				// 6
		});
		animPieces[(int)AnimState.TUG1] = FindPieceCyclers(new string[]
		{
			"BigFinTug1",			// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"LookDad",				// 4
			"SmallFinTug1",			// 5
			"TailTug1"				// 6
		});
		animPieces[(int)AnimState.TUG1LOOKDOWN] = FindPieceCyclers(new string[]
		{
			"BigFinTug1",			// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"GoToLookDown",			// 4
			"SmallFinTug1",			// 5
			"TailTug1"				// 6
		});
		animPieces[(int)AnimState.TUG2] = FindPieceCyclers(new string[]
		{
			"BigFinTug2",			// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"LookDown",				// 4
			"SmallFinTug2",			// 5
			"TailTug1"				// 6
		});
		animPieces[(int)AnimState.SWIM] = FindPieceCyclers(new string[]
		{
			"FinUnderSwim",			// 0
			"DorsalFin",			// 1
			"EyeWhite",				// 2
			"HeadFin",				// 3
			"LookDown",				// 4
			"SmallFinSwim",			// 5
			"TailSwim"				// 6
		});
		
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}
	
	// Use this for initialization
	void Start ()
	{
		// Blink and the emitter are fetched here, not in Awake, so the GoTo methods that use them
		// need Start to have run first.
		blink = GetComponent<Blink>();
		bEmitter = transform.Find("Bubbles").GetComponent<BubbleEmitter>();

		foreach(PieceCycler pc in pieceCyclers)
			pc.DisableAll();
		GoToIdle();
	}
	
	public void StartOver()
	{
		Start();
	}
	
	PieceCycler[] FindPieceCyclers(string[] identifiers)
	{
		// The numbered labels above mark positions in each list, but entries are stored in
		// component order; each identifier is expected to match one cycler.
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
		// Pieces in both sets are disabled here and enabled again below, so shared pieces end up
		// running.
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
	
	void StartBubbles()
	{
		bEmitter.StartBubbles();
	}

	void StopBubbles()
	{
		bEmitter.StopBubbles();
	}
	
	void GoToIdle()
	{
		// Idle turns blinking off; the look and tug transitions call BlinkNow for a single blink
		// instead.
		blink.DisableBlinking();
		
		nextAnimState = AnimState.IDLE;
		ToggleAnimState();
	}
	
	void GoToIdleToLookDown()
	{
		blink.BlinkNow();
		
		nextAnimState = AnimState.GOTOLOOKDOWN;
		ToggleAnimState();
	}
	
	void GoToLookDown()
	{
		nextAnimState = AnimState.LOOKDOWN;
		ToggleAnimState();
	}
	
	void GoToIdleToLookAtDad()
	{
		blink.BlinkNow();
		
		nextAnimState = AnimState.GOTOLOOKATDAD;
		ToggleAnimState();
	}
	
	void GoToLookAtDad()
	{
		nextAnimState = AnimState.LOOKATDAD;
		ToggleAnimState();
	}

	void GoToTug()
	{
		nextAnimState = AnimState.TUG1;
		ToggleAnimState();
	}
	
	void GoToTugLookDown()
	{
		blink.BlinkNow();
		
		nextAnimState = AnimState.TUG1LOOKDOWN;
		ToggleAnimState();
	}

	void GoToTugToSwim()
	{
		// Bubbles start with the second tug and keep going into the swim loop.
		StartBubbles();
		
		nextAnimState = AnimState.TUG2;
		ToggleAnimState();
	}
	
	void GoToSwimLoop()
	{
		nextAnimState = AnimState.SWIM;
		ToggleAnimState();
	}
}
