/*
 * Plays Nemo's angry reaction, a turn into swimming and a swim-out by enabling named groups of
 * PieceCycler components, and flips the object horizontally during the turn. Start hides this
 * object, disables every cycler and enters the to-angry pose; GoToView broadcasts Dissapear to the
 * object tagged Scene3Nemo, shows this one and starts the turn. LateUpdate mirrors the x scale
 * from the turn's first piece, and PointEnd counts finished points while angry.
 */
using UnityEngine;
using System;

public class Nemo2Scene3 : MonoBehaviour 
{
	PieceCycler[] pieceCyclers;
	BubbleEmitter bEmitter;
	Blink blink;
	
	enum AnimState
	{
		TOANGRY,
		ANGRY,
		ANGRYTOSWIM,
		SWIM,
		COUNT
	}

	PieceCycler[][] animPieces;

	AnimState currentAnimState;
	AnimState nextAnimState;
	
	/// <summary>
	/// points counts PointEnd calls since GoToAngry; numOfPoints is the count at which PointEnd
	/// stops resetting the fin.
	/// </summary>
	int points;
	int numOfPoints = 2;
	
	// Use this for initialization
	void Awake ()
	{
		pieceCyclers = GetComponents<PieceCycler>();

		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		animPieces[(int)AnimState.TOANGRY] = FindPieceCyclers(new string[]
		{
			"BodyFull",
			"TailReact1",
			"BigFinReact1",
			"DorsalReact1"	
		});
		animPieces[(int)AnimState.ANGRY] = FindPieceCyclers(new string[]
		{
			"BodyFull",
			"TailAngry",
			"BigFinAngry",
			"DorsalAngry"
		});
		animPieces[(int)AnimState.ANGRYTOSWIM] = FindPieceCyclers(new string[]
		{
			"TailAngryToSwim",
			"BodyTurning",
			"BigFinToSwim",
			"SmallFinToSwim",
			"DorsalAngry",
			"LookAngryToSwim",
			"ForcedAngryToSwimBlink"
		});
		animPieces[(int)AnimState.SWIM] = FindPieceCyclers(new string[]
		{
			"BodyFull",
			"TailSwim",
			"BigFinSwim",
			"SmallFinSwim",
			"DorsalReact1",
			"LookUp"
		});
		
		currentAnimState = AnimState.COUNT;
		nextAnimState = AnimState.COUNT;
	}

	// Use this for initialization
	void Start ()
	{
		blink = GetComponent<Blink>();
		bEmitter = transform.Find("Bubbles").GetComponent<BubbleEmitter>();
		bEmitter.StartBubbles();
		gameObject.GetComponent<AppearDissapear>().Dissapear();
		
		foreach(PieceCycler pc in pieceCyclers)
			pc.DisableAll();
		GoToToAngry();
	}
	
	public void StartOver()
	{
		Start();
	}
	
	PieceCycler[] FindPieceCyclers(string[] identifiers)
	{
		PieceCycler[] foundCyclers = new PieceCycler[identifiers.Length];
		// Each cycler goes to the index of its identifier, so the arrays keep the listed order;
		// LateUpdate relies on index 0 being TailAngryToSwim, and PointEnd on index 0 being
		// BigFinAngry.
		foreach(PieceCycler pc in pieceCyclers)
			if(Array.IndexOf(identifiers, pc.Identifier) >= 0)
				foundCyclers[Array.IndexOf(identifiers, pc.Identifier)] = pc;
		return foundCyclers;
	}
	
	void LateUpdate()
	{
		// LateUpdate runs after every Update of the frame. During the turn, x scale is negative
		// from frame 4 of the first piece onward and positive before it; in SWIM it stays
		// negative. Example: scale x 1 at frame 4 becomes -1.
		if(currentAnimState == AnimState.ANGRYTOSWIM)
		{
			if(animPieces[(int)AnimState.ANGRYTOSWIM][0].GetFrame() >= 4)
			{
				if(transform.localScale.x > 0)
				{
					Vector3 newScale = transform.localScale;
					newScale.x = -newScale.x;
					transform.localScale = newScale;
				}
			}
			else if(animPieces[(int)AnimState.ANGRYTOSWIM][0].GetFrame() < 4)
			{
				if(transform.localScale.x < 0)
				{
					Vector3 newScale = transform.localScale;
					newScale.x = -newScale.x;
					transform.localScale = newScale;
				}
			}
		}
		if(currentAnimState == AnimState.SWIM)
		{
			if(transform.localScale.x > 0)
			{
				Vector3 newScale = transform.localScale;
				newScale.x = -newScale.x;
				transform.localScale = newScale;
			}
		}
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
	
	void GoToView()
	{
		GameObject.FindGameObjectWithTag("Scene3Nemo").BroadcastMessage("Dissapear");
		gameObject.GetComponent<AppearDissapear>().Appear();
		foreach(PieceCycler pc in pieceCyclers)
			pc.DisableAll();
		GoToSwim();
	}
	
	void GoToToAngry()
	{
		StopBubbles();
		blink.BlinkNow();
		
		nextAnimState = AnimState.TOANGRY;
		ToggleAnimState();
	}
	
	void GoToAngry()
	{
		nextAnimState = AnimState.ANGRY;
		ToggleAnimState();
		points = 0;
	}
	
	void GoToSwim()
	{ 	
		StartBubbles();
		blink.DisableBlinking();
		
		nextAnimState = AnimState.ANGRYTOSWIM;
		ToggleAnimState();
	}
	
	void GoToSwimOut()
	{
		StartBubbles();
		
		nextAnimState = AnimState.SWIM;
		ToggleAnimState();
	}
	
	void PointEnd()
	{
		// With numOfPoints 2, the first call makes points 1 and resets the angry fin to frame 0;
		// the second makes it 2 and leaves the fin as it is.
		if(++points < numOfPoints)
		{
	        PieceCycler[] p = FindPieceCyclers(new string[] {"BigFinAngry"});
	        p[0].ShowFrame(0, false);
        }
    }
}
