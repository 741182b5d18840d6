/*
 * Switches emission of the attached ParticleEmitter on and off; emission starts off.
 */
using UnityEngine;

public class BubbleEmitter : MonoBehaviour {

	public BubbleEmitter ()
	{
	}

	public void StartBubbles()
	{
		GetComponent<ParticleEmitter>().emit = true;
	}
	
	public void StopBubbles()
	{
		GetComponent<ParticleEmitter>().emit = false;
	}
	
	void Start () {
		GetComponent<ParticleEmitter>().emit = false;
	}
}
