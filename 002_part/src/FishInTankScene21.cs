using UnityEngine;

public class FishInTankScene21 : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    // event for state change -- "blink" call
    public void State1()
    {
        foreach (Transform child in transform.parent)
        {
            child.gameObject.BroadcastMessage("GoToState1", SendMessageOptions.DontRequireReceiver);
        }
    }
    // event for state change -- "eyes" call
    public void State2()
    {
        foreach (Transform child in transform.parent)
        {
            child.gameObject.BroadcastMessage("GoToState2", SendMessageOptions.DontRequireReceiver);
        }
    }
}
