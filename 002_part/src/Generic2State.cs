/*
 * Drives one PieceCycler through two states. State 1 shows frame 0. State 2 cycles the pieces, or
 * shows frame 0 when there is at most one piece. Start disables the cycler and enters state 1, and
 * GetState reports the recorded state.
 */
using UnityEngine;


public class Generic2State : MonoBehaviour 
{
    public enum AnimState
    {
        STATE1,
        STATE2,
        COUNT
    }

    private PieceCycler pieceCycler;
    private AnimState state;

    void Awake()
    {
        pieceCycler = GetComponent<PieceCycler>();
    }

    void Start()
    {
        pieceCycler.DisableAll();

        GoToState1();
    }

    public void StartOver()
    {
        Start();
    }

    public void GoToState1()
    {
        state = AnimState.STATE1;
        // With one piece or fewer, state 1 changes nothing on the cycler, so right after Start it
        // stays disabled.
        if (pieceCycler.Pieces.Length > 1)
        {
            pieceCycler.ShowFrame(0);
        }
    }

    public void GoToState2()
    {
        state = AnimState.STATE2;
        if (pieceCycler.Pieces.Length > 1)
        {
            pieceCycler.EnableCycle();
        }
        else
        {
            pieceCycler.ShowFrame(0);
        }
    }

    public AnimState GetState()
    {
        // The state last gone to, whichever frame the cycler shows.
        if (state == AnimState.STATE1)
        {
            return AnimState.STATE1;
        }
        else
        {
            return AnimState.STATE2;
        }
    }
}
