using UnityEngine;

/// <summary>
/// Starts and stops bubbles on demand; nothing plays until Blow is called.
/// </summary>
public class VolcanoScene12 : MonoBehaviour
{
    //This allow us to specify which Bubble object we want to start and stop blowing when this script is called via OnTap.
    public ShurikenBubbleEmitter BubbleSystem;

    public void Blow()
    {
        // The unity null check skips the call when no emitter is assigned.
        if (BubbleSystem)
        {
            //start blowing bubbles!
            BubbleSystem.StartBubbles();
        }
    }

    public void StopBlowing()
    {
        if (BubbleSystem)
        {
            //stop blowing bubbles
            BubbleSystem.StopBubbles();
        }
    }

    /// <summary>
    /// Intentionally empty: no bubbles at start.
    /// </summary>
    void Start()
    {
        //start the VolcanoScene12 with no bubbles coming out.
        //we may not want to blow bubbles immedidately if the intro contains animations that include the volcano
        
    }
}
