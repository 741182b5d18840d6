/*
 * Plays an iTween punch rotation around z, optionally at Start, and stops it by destroying the
 * tweens. Nothing happens when RotateBy is zero.
 */
using UnityEngine;

public class PunchRotator : MonoBehaviour
{
	public float 	RotateDelay;
	public float 	RotateTime = 1; 
	public float 	RotateBy;
	public iTween.EaseType RotateAnimationEaseType = iTween.EaseType.easeInOutQuad;
	public iTween.LoopType RotateLoopType;
	public Space	RotateSpace;
	public bool		AutoStart = false;
		
	//-----------------------------------------------------------------------------------------	
	public void BeginPunchRotation()
	{
		if( RotateBy != 0.0f )
		{			
			// RotateLoopType decides whether the punch repeats after RotateDelay or plays once.
			iTween.PunchRotation(gameObject, iTween.Hash("z", RotateBy,
			                                         "time", RotateTime,
			                                         "delay", RotateDelay,
			    									 "easetype", RotateAnimationEaseType, 					
			    									 "looptype", RotateLoopType, 
			    									 "space", RotateSpace));		
		}
	}
	
	public void StopScaling()
	{
		// Destroys every iTween on this object and its children, not just the punch, and leaves
		// the rotation where it stopped.
		iTween[] lTweens = GetComponentsInChildren<iTween>();
		
		if(lTweens == null || lTweens.Length <= 0)
			return;
		
		for(int i = 0; i < lTweens.Length; i++)
			Destroy (lTweens[i]);
	}
	
	//-----------------------------------------------------------------------------------------	
	void Start()
	{
		if(AutoStart)
		{			
			BeginPunchRotation();
		}
	}
}
