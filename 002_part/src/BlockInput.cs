using UnityEngine;
using System.Collections;

/// <summary>
/// Locks all EZ GUI input for BlockTime seconds once this object wakes, so taps made during a
/// screen transition are ignored.
/// </summary>
public class BlockInput : MonoBehaviour {
    public float BlockTime = 1.0f;
	// Use this for initialization
	void Start () {
	}
	
    void Awake()
	{
		StartCoroutine(LockInputCoroutine());
    }
	// Update is called once per frame
	void Update () {
	}
	
    IEnumerator LockInputCoroutine()
    {
		UIManager.instance.LockInput();
		// If the object is destroyed or disabled during this wait, the coroutine stops and
		// UnlockInput is never reached.
		yield return new WaitForSeconds(BlockTime);
		UIManager.instance.UnlockInput();
    }
}
