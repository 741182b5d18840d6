/*
 * Shows the peach on a still frame 0 at start or StartOver, and GoToPeek switches its single
 * PieceCycler to cycling.
 */
using UnityEngine;

public class PeachScene10 : MonoBehaviour {
	private PieceCycler pieceCycler;
	
	private enum AnimState {
		STUCK,
		PEEK,
		COUNT
	};
	
	void Awake () {
		pieceCycler = GetComponent<PieceCycler>();
	}
	
	// Use this for initialization
	void Start () {
		pieceCycler.DisableAll();
		GoToIdle();
	}
	
	public void StartOver () {
		Start();
	}
	
	private void GoToIdle() {
		pieceCycler.ShowFrame(0,true);
	}
	private void GoToPeek() {
		pieceCycler.EnableCycle();
	}
}
