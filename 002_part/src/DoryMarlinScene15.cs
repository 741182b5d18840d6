/*
 * Finds the Marlin and Dory children, adds a StateAnimationManager to each, loads it from its own
 * XML under one base path and calls PrintStates. GoToIdle, SwimIn and SwimOut broadcast a
 * ChangeState message with a state name to the marlin hierarchy alone; ChangeState sends the same
 * name to both.
 */
using UnityEngine;

public class DoryMarlinScene15 : MonoBehaviour
{
    GameObject marlin;
    GameObject dory;

    void Start()
    {
        string basePath = "Assets/Resources/Prefabs/Scenes/Scene_15/";
        marlin = transform.FindChild("Marlin").gameObject;
        dory = transform.FindChild("Dory").gameObject;
        marlin.AddComponent<StateAnimationManager>().LoadXML(basePath + "MarlinAnimation");
        dory.AddComponent<StateAnimationManager>().LoadXML(basePath + "DoryAnimation");

        marlin.GetComponent<StateAnimationManager>().PrintStates();
        dory.GetComponent<StateAnimationManager>().PrintStates();
    }

    void ChangeState(string state)
    {
        marlin.BroadcastMessage("ChangeState", state);
        dory.BroadcastMessage("ChangeState", state);
    }

    // messaging happens via the animation keyframes

    public void GoToIdle()
    {
        marlin.BroadcastMessage("ChangeState", "Idle");
    }

    public void SwimIn()
    {
        marlin.BroadcastMessage("ChangeState", "SwimIn");
    }

    public void SwimOut()
    {
        marlin.BroadcastMessage("ChangeState", "SwimOut");
    }
}
