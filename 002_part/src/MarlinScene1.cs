/*
 * Animates the marlin's fins through idle, tugging and let-go poses by enabling named groups of
 * PieceCycler components, and can put the marlin and Nemo under one bobbing parent. Start disables
 * every cycler and enters idle; StartOver reruns it. StartBobWithNemo moves both fish under a
 * FishBob object, and GoToTugging and ResetFishBob end that bob.
 */
using UnityEngine;
using System;

public class MarlinScene1 : MonoBehaviour
{
	PieceCycler[] pieceCyclers;
	
	enum AnimState
	{
		IDLE,
		TUGGING,
		LETGO,
		COUNT
	}
	PieceCycler[][] animPieces;
	AnimState currentAnimState;
	AnimState nextAnimState;
	
	FishBob bobbingParent;
	
	// Use this for initialization
	void Awake()
	{
		pieceCyclers = GetComponents<PieceCycler>();
		
		animPieces = new PieceCycler[(int)AnimState.COUNT][];
		animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[]
		{
			"FinOver",
			"FarFinIdle",
			"HeadFin",
			"DorsalFin",
			"Tail"
		});
		// The three sets differ only in the far fin; the shared pieces are disabled and re-enabled
		// by ToggleAnimState, so they keep running.
		animPieces[(int)AnimState.TUGGING] = FindPieceCyclers(new string[]
		{
			"FinOver",
			"FarFinTugging",
			"HeadFin",
			"DorsalFin",
			"Tail"
		});
		animPieces[(int)AnimState.LETGO] = FindPieceCyclers(new string[]
		{
			"FinOver",
			"FarFinLetGo",
			"HeadFin",
			"DorsalFin",
			"Tail"
		});
		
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
	
	public void StartOver()
	{
		Start();
	}
	
	/// <summary>
	/// Ends the bob; before StartBobWithNemo has run there is none to end.
	/// </summary>
	public void ResetFishBob()
	{
		if(bobbingParent != null)
			bobbingParent.EndBob();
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
		nextAnimState = AnimState.IDLE;
		ToggleAnimState();
	}	
	
	void GoToTugging()
	{
		nextAnimState = AnimState.TUGGING;
		if(bobbingParent != null)
			bobbingParent.EndBob();
		ToggleAnimState();
	}
	
	void GoToLetGo()
	{
		nextAnimState = AnimState.LETGO;
		ToggleAnimState();
	}
	
	void StartBobWithNemo()
	{
		// Nemo(Clone) must be a direct child of this object's parent; on a repeat call the parent
		// is already the bob object, which by then holds Nemo too.
		GameObject nemoBody = transform.parent.FindChild("Nemo(Clone)").gameObject;
		bobbingParent = transform.parent.GetComponent<FishBob>();
		// With no FishBob on the parent, a new bob object is made under the current parent and set
		// to start by itself; otherwise the existing bob is restarted.
		if(bobbingParent == null)
		{
			bobbingParent = new GameObject("MarlinNemoBob").AddComponent<FishBob>();
			bobbingParent.transform.position = Vector3.zero;
			bobbingParent.BobDistance = 0.02f;
			bobbingParent.BobRotation = 2.0f;
			bobbingParent.AutoStart = true;
			bobbingParent.BobTime = 4.5f;
			bobbingParent.BobAnimationEaseType = new iTween.EaseType[]{iTween.EaseType.easeInOutSine};
			bobbingParent.transform.parent = transform.parent;
		}
		else
			bobbingParent.BeginFishBob();
		// Reparenting both fish under the bob object makes them move together; the checks skip any
		// fish that is already there, as on a repeat call.
		if(nemoBody.transform.parent != bobbingParent.transform)
			nemoBody.transform.parent = bobbingParent.transform;
		if(transform.parent != bobbingParent.transform)
			transform.parent = bobbingParent.transform;
	}
}
