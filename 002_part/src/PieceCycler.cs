/*
 * Animates by showing one GameObject from Pieces at a time. Awake hides every piece and its
 * collider. Each Update counts StateTimer down; when it runs out, the current piece is hidden and
 * the next index forward or back is shown, with LType deciding what happens at the ends and how
 * long to wait. A cycler with parentCycler shows that cycler's frame instead of its own count.
 * With IsManual set, nothing moves until PlayOneCycle, which plays forward once and stops on the
 * last piece.
 */
using UnityEngine;

public class PieceCycler : MonoBehaviour
{
    public enum LoopType { NONE, LOOP, PING_PONG, HOLD_AT_END, PING_DELAY_PONG }

    public LoopType LType;
    public string AtEndBroadcast = string.Empty;
    public string Identifier;
    /// <summary>
    /// Read by the shadower to tell which way frames are moving; only the two ping-pong types ever
    /// set it false.
    /// </summary>
    public bool LoopForward { get; private set; }
    public GameObject[] Pieces;
    public float CycleDelay;
    public float CycleDelayRandom;

    public float StateDelay = 0.1f;
    public float StateDelayRandom;

    public float InitialDelay = 0;
    public int NumDecrease = 0;
    public float TimeDecrease = 0;
    public bool PlayOnce = false;
    public bool IsManual = false;

    private bool isPlayingManualCycle = false;
    private int StateIndex;
    private float StateTimer;
    /// <summary>
    /// While this is true Update steps nothing; it is set for NONE, by DisableAll, by ShowFrame by
    /// default, and when HOLD_AT_END passes its last piece.
    /// </summary>
    private bool disabled;

    public PieceCycler parentCycler;

    private int currentNumDecrease = 0;

    void Awake()
    {

        LoopForward = true;
        // Start
        for (int i = 0; i < Pieces.Length; i++)
        {
            Pieces[i].SetActiveRecursively(false);
            //Hide collider
            if (Pieces[i].GetComponent<Collider>())
            {
                Pieces[i].GetComponent<Collider>().enabled = false;
            }
        }

        StateIndex = 0;
        StateTimer = CycleDelay + Random.Range(0, CycleDelayRandom);
        LoopForward = true;

        if (LType == LoopType.NONE)
        {
            disabled = true;
        }
    }

    /// <summary>
    /// Hides all pieces and stops cycling with index and direction reset, leaving nothing visible.
    /// </summary>
    public void DisableAll()
    {
        for (int i = 0; i < Pieces.Length; i++)
        {
            Pieces[i].SetActiveRecursively(false);
        }

        this.disabled = true;

        StateIndex = 0;
        StateTimer = CycleDelay + Random.Range(0, CycleDelayRandom);
        LoopForward = true;

     
    }

    /// <summary>
    /// Returns to piece 0, shown and running; the ShowFrame call also resets LoopForward.
    /// </summary>
    public void CyclerReset()
    {
        StateTimer = CycleDelay + Random.Range(0, CycleDelayRandom);
        StateIndex = 0;
        currentNumDecrease = 0;

        for (int i = 0; i < Pieces.Length; i++)
        {
            Pieces[i].SetActiveRecursively(false);
        }

        ShowFrame(0, false);
    }

    /// <summary>
    /// For NONE every piece is shown together; otherwise only the current one is shown.
    /// </summary>
    public void EnableCycle()
    {
        disabled = false;

        if (LType == LoopType.NONE)
        {
            for (int i = 0; i < Pieces.Length; i++)
            {
                Pieces[i].SetActiveRecursively(true);
            }            
        }
        else
        {
            Pieces[StateIndex].SetActiveRecursively(true);
        }
    }

    void Update()
    {
        if(IsManual) 
        { 
            ManualUpdate();
            return;
        }

        if(!Scene.isEditMode)
        {
            Quaternion localRot = this.transform.localRotation;
            Quaternion updatedRot = this.transform.localRotation;
            updatedRot.z = localRot.z;
        }
        
        
        if (disabled || LType == LoopType.NONE)
            return;

        //if we have an initial delay before we start cycling, decrement its time
        if (InitialDelay > 0)
        {
            // InitialDelay counts down only once, and nothing here restores it.
            InitialDelay -= Time.deltaTime;
            return;
        }

        StateTimer -= Time.deltaTime;

        if (StateTimer <= 0.0f)
        {
            int StartIndex = StateIndex;

            if (LoopForward) StateIndex += 1;
            else StateIndex -= 1;


            //Check bounds
            if (StateIndex > (Pieces.Length - 1))
            {
                // At the end
                // HOLD_AT_END
                if (LType == LoopType.HOLD_AT_END)
                {
                    // This branch runs on the step after the last piece was reached, so the cycler
                    // holds there and stops.
                    StateIndex = Pieces.Length - 1;
                    disabled = true;
                }
                else if (LType == LoopType.PING_PONG || LType == LoopType.PING_DELAY_PONG)
                {
                    // PING_PONG
                    StateIndex -= 2;
                    // The index overshot to Length, so stepping back two reverses without
                    // repeating the end piece: with 4 pieces, 3 becomes 4 and then 2.
                    LoopForward = false;
                }
                else
                {
                    // LOOP
                    StateIndex = 0;
                }
            }
            else if (StateIndex < 0)
            {
                // Start
                StateIndex = 1;
                // At the low end -1 becomes 1, so piece 0 is not shown twice either.
                LoopForward = true;
            }

            if (parentCycler)
            {
                // The parent's frame replaces the computed index, while direction still follows
                // this cycler's own bounds logic.
                this.StateIndex = parentCycler.GetFrame();
            }

            Pieces[StartIndex].SetActiveRecursively(false);
            Pieces[StateIndex].SetActiveRecursively(true);
            // Each step waits StateDelay unless one of the end-of-cycle rules below replaces it.
            StateTimer = StateDelay;

            if (LType == LoopType.PING_PONG && StateIndex == 0)
            {
                StateTimer = CycleDelay + Random.Range(0, CycleDelayRandom);
            }

            if (LType == LoopType.PING_DELAY_PONG)
            {
                if(StateIndex==0 || StateIndex == Pieces.Length-1)
                StateTimer = StateDelay + Random.Range(0, StateDelayRandom);
            }

            if (LType == LoopType.LOOP && StateIndex == Pieces.Length - 1)
            {
                if (CycleDelay > 0.0f)
                {
                    StateTimer = CycleDelay + Random.Range(0, CycleDelayRandom);
                }
            }

            // Broadcast fires once, on the step that reaches the last piece; the step after it
            // only holds and disables the cycler.
            if (LType == LoopType.HOLD_AT_END && StateIndex == Pieces.Length - 1 && !disabled && AtEndBroadcast != string.Empty)
            {
                BroadcastMessage(AtEndBroadcast);
            }

        }
    }

    /// <summary>
    /// Plays forward one piece per StateDelay and stops once the index passes the end, leaving the
    /// last piece shown; LType is ignored here.
    /// </summary>
    void ManualUpdate()
    {
        if(!isPlayingManualCycle)
            return;

        StateTimer -= Time.deltaTime;

        if(StateTimer <= 0)
        {
            int prevFrame = StateIndex;

            if (LoopForward) StateIndex += 1;
            else StateIndex -= 1;

            if(StateIndex > (Pieces.Length-1))
            {
                isPlayingManualCycle = false;
                return;
            }

            if(parentCycler)
            {
                StateIndex = parentCycler.GetFrame();
            }

            Pieces[prevFrame].SetActiveRecursively(false);
            Pieces[StateIndex].SetActiveRecursively(true);

            StateTimer = StateDelay;
        }
    }

    /// <summary>
    /// Works only in manual mode; a zero timer makes the first step happen on the next update, so
    /// piece 0 is visible for one frame.
    /// </summary>
    public void PlayOneCycle()
    {
        if(!IsManual) return;

        CyclerReset();
        StateTimer = 0;

        isPlayingManualCycle = true;
    }

    public void SetState(LoopType loopType)
    {
        LType = loopType;
    }

    /// <summary>
    /// Clamps out-of-range frames, so frame 10 with 4 pieces shows piece 3; with Disable false,
    /// cycling continues from there.
    /// </summary>
    public void ShowFrame(int frame, bool Disable = true)
    {
        DisableAll();

        StateIndex = frame;
        StateIndex = Mathf.Clamp(StateIndex, 0, Pieces.Length-1);

        Pieces[StateIndex].SetActiveRecursively(true);

        if(Disable)
            disabled = true;
        else
            disabled = false;
    }

    /// <summary>
    /// Uses a child named Camera under the parent, falling back to Camera.main when there is no
    /// parent or no such child.
    /// </summary>
    private Camera GetSceneCamera()
    {
        // SCENE: Get Scene Camera
        if (transform.parent == null)
        {
            return Camera.main;
        }

        Transform t = transform.parent.FindChild("Camera");
        if (t == null)
        {
            return Camera.main;
        }

        return t.GetComponent<Camera>();
    }

    public int GetFrame()
    {
        return StateIndex;
    }
}
