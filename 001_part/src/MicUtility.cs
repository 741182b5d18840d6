/*
 * Calls the static UseSpeaker once when the component starts.
 */
using UnityEngine;

public class MicUtility : MonoBehaviour
{
    void Start()
    {
        UseSpeaker();
    }

    static public void UseSpeaker()
    {
    }
}
