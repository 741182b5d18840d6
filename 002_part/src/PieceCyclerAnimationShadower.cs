/*
 * Moves AnimatedObject between a set of marker objects in step with a PieceCycler. Each marker is
 * tied to one cycler frame. The object blends from the current marker toward the target marker by
 * the share of the frames between them that the cycler has covered. When the cycler reaches the
 * target's frame, the pair moves on around the circular list in the cycler's direction. Awake
 * finds the cycler whose Identifier equals CyclerName, first on this GameObject and then up the
 * parent chain.
 */
using System.Collections.Generic;
using UnityEngine;

public class PieceCyclerAnimationShadower : MonoBehaviour
{    
    public string Identifier;
    public string CyclerName;
    public GameObject AnimatedObject;
    public AnimCycleState[] States;

    /// <summary>
    /// A linked copy of States, so stepping can use Next and Previous and wrap at either end.
    /// </summary>
    LinkedList<AnimCycleState> statesList;

    PieceCycler cycler;
    LinkedListNode<AnimCycleState> currentState;
    LinkedListNode<AnimCycleState> targetState;

    float timeOfThisState;
    int stateIndex;

    void Awake()
    {
        //WorkingLinkedLists
        statesList = new LinkedList<AnimCycleState>();

        for(int i = 0; i < States.Length; i++)
        {
            statesList.AddLast(new LinkedListNode<AnimCycleState>(States[i]));
            // Markers are hidden; only their transforms are used.
            States[i].State.SetActiveRecursively(false);

            //Hide collider
            if (States[i].State.GetComponent<Collider>())
            {
                States[i].State.GetComponent<Collider>().enabled = false;
            }
        }

        currentState = statesList.First;
        // Blending starts from the first marker toward the second.
        targetState = currentState.Next;

        AnimatedObject.SetActiveRecursively(true);

        //search sibling components
        foreach(PieceCycler p in this.gameObject.GetComponents<PieceCycler>())
        {
            // On this object the last matching cycler wins, and every sibling cycler is reset to
            // piece 0 whether it matches or not.
            if(p.Identifier == CyclerName)
            {
                cycler = p;
            }
            p.CyclerReset();
        }//end for each

        //search upwards through parents
        if(cycler == null)
        {
            //start at the parent
            Transform t = transform;
            // Ancestors are searched nearest first, and the search stops after the first ancestor
            // with a match.
            while(cycler == null &&  t != null)
            {
                t = t.parent;
                if (t == null)
                    break;

                foreach (PieceCycler p in t.gameObject.GetComponents<PieceCycler>())
                {
                    if (p.Identifier == CyclerName)
                    {
                        cycler = p;
                    }
                }

            }//end while
        }

    }//end awake

    void Update()
    {
        //animation shadowing;
        UpdateCurrentTargetState();
        float timePercent = GetCurrentTimeOfState();

        Vector3 currentPosition = currentState.Value.State.transform.position;
        Vector3 targetPosition = targetState.Value.State.transform.position;
        Vector3 animPosition = Vector3.Lerp(currentPosition,targetPosition,timePercent);

        Vector3 currentScale = currentState.Value.State.transform.localScale;
        Vector3 targetScale = targetState.Value.State.transform.localScale;
        Vector3 animScale = Vector3.Lerp(currentScale,targetScale,timePercent);

        Quaternion currentRotation = currentState.Value.State.transform.rotation;
        Quaternion targetRotation = targetState.Value.State.transform.rotation;
        // Position and rotation are blended in world space, scale in local space.
        Quaternion animRotation = Quaternion.Slerp(currentRotation, targetRotation, timePercent);

        AnimatedObject.transform.position = animPosition;
        AnimatedObject.transform.localScale = animScale; 
        AnimatedObject.transform.rotation = animRotation;

    }

    void UpdateCurrentTargetState()
    {
        // Switching needs the cycler to sit exactly on the target frame.
        if (cycler.GetFrame() == targetState.Value.Frame)
        {
            SwitchStates();
        }
    }

    void SwitchStates()
    {
        currentState = targetState;

        if (cycler.LoopForward)
        {
            targetState = targetState.Next != null ? targetState.Next : statesList.First;
        }
        else
        {
            targetState = targetState.Previous != null ? targetState.Previous : statesList.Last;
        }
    }

    /// <summary>
    /// For example, moving forward with 8 pieces, current frame 6 and target 2, the gap wraps to (8
    /// - 6) + 2 = 4 frames; with the cycler on frame 0 it is (8 - 6) + 0 = 2 frames along, giving
    /// 0.5.
    /// </summary>
    float GetCurrentTimeOfState()
    {
        //determine time difference for both cyclers
        //then based off that percentage lerp towards the target time
        int numFramesInState = 0;

        //Find the number of frames required to get the target state
        if(cycler.LoopForward)
        {
            if(targetState.Value.Frame < currentState.Value.Frame)
            {
                numFramesInState = (cycler.Pieces.Length-currentState.Value.Frame) + targetState.Value.Frame;
            }
            else
            {
                numFramesInState = targetState.Value.Frame - currentState.Value.Frame;
            }
        }
        else 
        {
            // For example, moving backward with 8 pieces, current 2 and target 6, the gap is (8 -
            // 6) + 2 = 4; with the cycler on frame 7 it is 2 + (8 - 7) = 3 along, giving 0.75.
            if(targetState.Value.Frame > currentState.Value.Frame)
            {
                numFramesInState = (cycler.Pieces.Length-targetState.Value.Frame) + currentState.Value.Frame;
            }
            else
            {
                numFramesInState = currentState.Value.Frame - targetState.Value.Frame;
            }
        }

        //get frame percent for Primary Cycler
        int cyclerFrame = cycler.GetFrame();
        float framesBehind = Mathf.Abs(currentState.Value.Frame - cyclerFrame);

        if(cycler.LoopForward)
        {
            if(cyclerFrame < currentState.Value.Frame)
            {
                framesBehind = (cycler.Pieces.Length - currentState.Value.Frame) + cyclerFrame;
            }
        }
        else
        {
            if(cyclerFrame > currentState.Value.Frame)
            {
                framesBehind = (currentState.Value.Frame) + (cycler.Pieces.Length - cyclerFrame);
            }
        }
   

        return framesBehind/(float)numFramesInState;
    }
}

/// <summary>
/// Pairs a marker object with the cycler frame at which AnimatedObject should match it.
/// </summary>
[System.Serializable]
public class AnimCycleState
{
    public GameObject State;
    public int Frame;
}
