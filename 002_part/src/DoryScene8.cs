using UnityEngine;


public class DoryScene8 : MonoBehaviour 
{
    /// <summary>
    /// Times in seconds.
    /// </summary>
    private const float _idleLookBackTime = 20.0f;
    private const float _toDoryTransitionStateTime = 20.33f;

	// Use this for initialization
	void Start () 
    {
	}

    // Update is called once per frame
    void Update()
    {
    }
}
