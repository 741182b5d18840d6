/*
 * Shows one of three poses by enabling a named group of PieceCyclers. Awake groups the cyclers by
 * Identifier for each state, and Start disables all and shows idle. GoToLookBack and GoToHappy
 * switch poses with blinking turned off. Each switch disables every cycler rather than only the
 * previous group, so no current state is kept.
 */
using UnityEngine;


public class DoryCaughtScene7 : MonoBehaviour 
{
    private enum AnimState
    {
        IDLE = 0,
        LOOK_BACK,
        HAPPY,
        COUNT
    }

    private PieceCycler[] pieceCyclers;
    private PieceCycler[][] animPieces;

    private AnimState nextAnimState;

    private Blink blinkScript;

    private void Awake()
    {
        pieceCyclers = this.GetComponents<PieceCycler>();
        blinkScript = GetComponent<Blink>();

        animPieces = new PieceCycler[(int)AnimState.COUNT][];
        // Groups share cyclers; only idle includes EyePatch, and only happy uses Body2 instead of
        // Body1.
        animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[] { "Body1", "CloseFin", "FarFin", "Tail", "EyePatch"});
        animPieces[(int)AnimState.LOOK_BACK] = FindPieceCyclers(new string[] { "Body1", "CloseFin", "FarFin", "Tail"});
        animPieces[(int)AnimState.HAPPY] = FindPieceCyclers(new string[] { "Body2", "CloseFin", "FarFin", "Tail" });

        nextAnimState = AnimState.COUNT;
    }

    private void Start()
    {
        foreach (PieceCycler cycler in pieceCyclers)
        {
            cycler.DisableAll();
        }

        GoToIdle();
    }

    /// <summary>
    /// Collects, in component order, each cycler whose Identifier is in identifiers; the result has
    /// one slot per identifier.
    /// </summary>
    private PieceCycler[] FindPieceCyclers(string[] identifiers)
    {
        PieceCycler[] animPieces = new PieceCycler[identifiers.Length];
        int pieceIndex = 0;
        foreach (PieceCycler cycler in pieceCyclers)
        {
            if (System.Array.IndexOf(identifiers, cycler.Identifier) >= 0)
            {
                animPieces[pieceIndex++] = cycler;
            }
        }

        return animPieces;
    }

	// Update is called once per frame
	void Update () 
    {
	}

    private void ToggleAnimState()
    {
        // Blinking is re-enabled only for idle; the non-idle transitions disable it before
        // toggling, so it stays on only for idle.
        if (nextAnimState == AnimState.IDLE)
            blinkScript.EnableBlinking();

        foreach (PieceCycler cycler in pieceCyclers)
        {
            cycler.DisableAll();
        }

        foreach (PieceCycler cycler in animPieces[(int)nextAnimState])
        {
            cycler.EnableCycle();
        }
        // COUNT marks that no request is pending until the next GoTo call.
        nextAnimState = AnimState.COUNT;
    }

    private void GoToIdle()
    {
        nextAnimState = AnimState.IDLE;
        ToggleAnimState();
    }
    private void GoToLookBack()
    {
        blinkScript.DisableBlinking();
        nextAnimState = AnimState.LOOK_BACK;
        ToggleAnimState();
    }

    private void GoToHappy()
    {
        blinkScript.DisableBlinking();
        nextAnimState = AnimState.HAPPY;
        ToggleAnimState();
    }
}
