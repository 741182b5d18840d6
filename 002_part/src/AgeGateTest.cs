/*
 * Opens the linked gate at start and logs a line once it is passed.
 */
using UnityEngine;

public class AgeGateTest : MonoBehaviour {
	
	public AgeGate gate;

	// Use this for initialization
	void Start () {
		gate.ShowAgeGate(DoStuff);
	}
	
	public void DoStuff()
	{
		Debug.Log("wubalubadubdub");
	}
}
