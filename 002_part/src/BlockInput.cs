using UnityEngine;
using System.Collections;

/// <summary>
/// Locks all EZ GUI input for BlockTime seconds once this object wakes, so taps made during a
/// screen transition are ignored.
/// </summary>
public class BlockInput : MonoBehaviour {
    public float BlockTime = 1.0f;
	// The UIManager locked by the coroutine, until it is unlocked.
	UIManager lockedUI;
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
		lockedUI = UIManager.instance;
		lockedUI.LockInput();
		// If the object is destroyed or disabled during this wait, the coroutine stops before
		// this point, and OnDisable unlocks instead.
		yield return new WaitForSeconds(BlockTime);
		OnDisable();
    }

	void OnDisable()
	{
		if (lockedUI) lockedUI.UnlockInput();
		lockedUI = null;
	}
}
