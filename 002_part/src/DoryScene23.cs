/*
 * Shows an idle, shrug or reverse-shrug pose by enabling a named group of PieceCyclers. Awake
 * groups the cyclers by Identifier for each state, and Start disables them all and shows idle. The
 * private GoTo methods switch groups through ToggleAnimState, which disables only the group last
 * shown.
 */
using UnityEngine;


public class DoryScene23 : MonoBehaviour 
{
    private enum AnimState
    {
        IDLE = 0,
        WHATEVER,
        BACKTOIDLE,
        COUNT
    }

    private PieceCycler[] pieceCyclers;
    private PieceCycler[][] animPieces;

    private AnimState currentAnimState;
    private AnimState nextAnimState;

    private void Awake()
    {
        pieceCyclers = this.GetComponents<PieceCycler>();
        animPieces = new PieceCycler[(int)AnimState.COUNT][];
        // Tail sits in every group, so each switch disables it and enables it again.
        animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[] {"RightIdle", "Tail"});
        animPieces[(int)AnimState.WHATEVER] = FindPieceCyclers(new string[] {"RightShrug", "Tail", "LeftShrug"});
        animPieces[(int)AnimState.BACKTOIDLE] = FindPieceCyclers(new string[] {"RightShrugReverse", "Tail", "LeftShrugReverse"});
    }

    private void Start()
    {
        foreach (PieceCycler cycler in pieceCyclers)
        {
            cycler.DisableAll();
        }

        GoToIdle();
    }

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

    private void StartOver()
    {
        Start();
    }

    private void ToggleAnimState()
    {
        // currentAnimState is never set in Awake, so it starts at the enum default IDLE; the first
        // switch disables the idle group, which Start has already disabled.
        if (currentAnimState != AnimState.COUNT)
        {
            foreach (PieceCycler cycler in animPieces[(int)currentAnimState])
            {
                cycler.DisableAll();
            }
        }

        foreach (PieceCycler cycler in animPieces[(int)nextAnimState])
        {
            cycler.EnableCycle();
        }

        currentAnimState = nextAnimState;
        nextAnimState = AnimState.COUNT;
    }

    private void GoToIdle()
    {
        nextAnimState = AnimState.IDLE;
        ToggleAnimState();
    }
    private void GoToWhatever()
    {
        nextAnimState = AnimState.WHATEVER;
        ToggleAnimState();
    }

    private void GoToBackToIdle()
    {
        nextAnimState = AnimState.BACKTOIDLE;
        ToggleAnimState();
    }
}
