/*
 * Starts or stops the ParticleSystem on this GameObject on request, with emission switched on at
 * Start.
 */
using UnityEngine;

public class ShurikenBubbleEmitter : MonoBehaviour {

	public void StartBubbles()
	{
		this.GetComponent<ParticleSystem>().Play();
	}
	
	public void StopBubbles()
	{
		this.GetComponent<ParticleSystem>().Stop();
	}
	
	// Use this for initialization
	void Start () 
	{
		this.GetComponent<ParticleSystem>().enableEmission = true;
	}
}
