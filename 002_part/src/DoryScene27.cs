/*
 * Switches between an idle pose and a look-at pose by enabling named groups of PieceCyclers; the
 * look-at pose adds DoryEyePatch and calls BlinkNow first. Awake groups the cyclers, and Start
 * fetches Blink, disables every cycler and shows idle. ToggleAnimState disables only the group
 * last shown.
 */
using UnityEngine;


public class DoryScene27 : MonoBehaviour 
{
    private enum AnimState
    {
        IDLE = 0,
        LOOK_AT_NEMO,
        COUNT
    }

    private Blink blink;
    private PieceCycler[] pieceCyclers;
    private PieceCycler[][] animPieces;

    private AnimState currentAnimState;
    /// <summary>
    /// currentAnimState stays at its default IDLE until the first switch, so Start's GoToIdle
    /// disables the idle group and then re-enables it.
    /// </summary>
    private AnimState nextAnimState;

    private void Awake()
    {
        pieceCyclers = this.GetComponents<PieceCycler>();

        animPieces = new PieceCycler[(int)AnimState.COUNT][];
        animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[] {"DoryLeft", "DoryRight", "DoryTail"});
        animPieces[(int)AnimState.LOOK_AT_NEMO] = FindPieceCyclers(new string[] {"DoryLeft", "DoryRight", "DoryTail", "DoryEyePatch"});
    }

    private void Start()
    {
        // Blink is fetched here rather than in Awake, so GoToLookAtNemo depends on Start having
        // run.
        blink = GetComponent<Blink>();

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
    private void GoToLookAtNemo()
    {
        blink.BlinkNow();
        nextAnimState = AnimState.LOOK_AT_NEMO;
        ToggleAnimState();
    }
}
