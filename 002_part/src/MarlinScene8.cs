using UnityEngine;

public class MarlinScene8 : MonoBehaviour
{
	/// <summary>
	/// Narration times in seconds; the class does not read them.
	/// </summary>
	const float _idleLookDownTime = 2.57f;
	const float _idleLookUpTime = 18.16f;
	const float _idleEyeRollTime = 19.16f;
	const float _idleSurpriseTime = 19.41f;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
