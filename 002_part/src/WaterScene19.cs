/*
 * Saves the cycler's StateDelay at Start so it can swap between SplashSpeed and the saved value;
 * the 0.2 initializer is overwritten there.
 */
using UnityEngine;

public class WaterScene19 : MonoBehaviour {
	
	public PieceCycler cycler;
	public float SplashSpeed = 0.1f;
	private float originalSpeed = 0.2f;
	
	// Use this for initialization
	void Start () {
		originalSpeed = cycler.StateDelay;
	}
	
	public void GoToSplashSpeed() {
		cycler.StateDelay = SplashSpeed;
	}
	public void GoToOriginalSpeed() {
		cycler.StateDelay = originalSpeed;
	}
}
