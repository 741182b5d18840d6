/*
 * Switches the object's PieceCyclers between an idle group and a moving group in response to the
 * TapInteraction base. Awake groups the cyclers by Identifier, and Start disables them all and
 * shows idle. DoFlash overrides the base and is also called by the auto-move timer; it may play a
 * 2D one-shot sound and always swaps to the moving group. Update then counts down moveTime and
 * returns to idle when it runs out. The auto-move timer runs only while
 * cyteraDoesntActuallyWantThis is false.
 */
using UnityEngine;


public class ChainScene3 : TapInteraction
{
    private enum AnimState
    {
        IDLE = 0,
        MOVING,
        COUNT
    }

    private PieceCycler[] pieceCyclers;
    private PieceCycler[][] animPieces;

    private AnimState currentAnimState;
    private AnimState nextAnimState;

    private float moveTime = .8f;
    private float timeLeftToMove;

    public float timeToAutoMove = 11.3f;
    private float timeLeftToAutoMove;

    public bool cyteraDoesntActuallyWantThis = true;

    private bool isTouchMove;
    private bool hasAutoMoved;

    private void Awake()
    {
        pieceCyclers = this.GetComponents<PieceCycler>();
        // There is one array per state, indexed by the enum value; COUNT sizes it and also serves
        // as the "no state" marker.
        animPieces = new PieceCycler[(int)AnimState.COUNT][];
        animPieces[(int)AnimState.IDLE] = FindPieceCyclers(new string[] {"Idle"});
        animPieces[(int)AnimState.MOVING] = FindPieceCyclers(new string[] {"Moving"});

        // COUNT means no group is showing yet, so the first ToggleAnimState disables nothing.
        currentAnimState = AnimState.COUNT;
        nextAnimState = AnimState.COUNT;
    }

    private void Start()
    {
        foreach (PieceCycler cycler in pieceCyclers)
        {
            cycler.DisableAll();
        }

        GoToIdle();

        timeLeftToAutoMove = timeToAutoMove;
        // A negative timeToAutoMove marks the auto move as done, which turns the timer off; zero
        // still fires on the first frame.
        hasAutoMoved = timeLeftToAutoMove < 0 ? true : false;

        StartColliderCoroutine();
    }

    public void StartOver()
    {
        Start();
    }

    /// <summary>
    /// Collects, in component order, each cycler whose Identifier appears in identifiers; the
    /// result has one slot per identifier.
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

    public override void Update()
    {
        if (!cyteraDoesntActuallyWantThis && !hasAutoMoved)
        {
            if (timeLeftToAutoMove > 0)
            {
                timeLeftToAutoMove -= Time.deltaTime;
            }
            else
            {
                hasAutoMoved = true;
                DoFlash(false);
            }
        }

        base.Update();

        if (!isTouchMove)
        {
            return;
        }

        // The counter must drop below zero, so the moving group stays on for moveTime (0.8 s) plus
        // one frame before idle is restored.
        if (timeLeftToMove < 0)
        {
            isTouchMove = false;
            GoToIdle();
        }
        else
        {
            timeLeftToMove-= Time.deltaTime;
        }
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

        // Only the group last shown is disabled; the request is then cleared, so callers set
        // nextAnimState and call this once.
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

    private void GoToMoving()
    {
        nextAnimState = AnimState.MOVING;
        ToggleAnimState();

        // Clearing isTouchMove means no timed return to idle follows, unlike DoFlash.
        isTouchMove = false;
    }

    public override void DoFlash(bool playAudio)
    {
        Debug.Log("DoFlash");

        // Sound needs both the music/SFX setting at 1 and playAudio; the animation swap below
        // happens either way.
        if (PlayerPrefs.GetInt(Globals.SettingsUseMusicSFXString) == 1)
        {
            if (playAudio && AudioToPlay != null)
            {
                GetComponent<AudioSource>().Stop();
                // make it two dimensional now
                GetComponent<AudioSource>().spatialBlend = 0;
                GetComponent<AudioSource>().PlayOneShot(AudioToPlay);
            }
        }

        nextAnimState = AnimState.MOVING;
        ToggleAnimState();
        timeLeftToMove = moveTime;
        // This hands control to Update, which restores idle once the countdown has passed.
        isTouchMove = true;
    }
}
