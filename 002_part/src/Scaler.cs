/*
 * Pulses this object's scale between its starting scale and that scale multiplied per axis by
 * ScaleBy, using chained iTween ScaleTo tweens. Start waits for an AnimatedIcon on this object or
 * its parent to load, records the scale, builds a reused tween table and may begin. Each finished
 * tween calls Scale by name, which targets the other end. StopScaling destroys the tweens and
 * restores the starting scale.
 */
using UnityEngine;
using System.Collections;

public class Scaler : MonoBehaviour
{
	public float 	ScaleDelay;
	public float 	ScaleTime = 1;	
		
	public Vector3 	ScaleBy = Vector3.zero;	
	public iTween.EaseType ScaleAnimationEaseType = iTween.EaseType.easeInOutQuad;
	
	public bool		AutoStart = false;
	
	private Hashtable 	_scaleParams;
	private Vector3      _originalScale;
	private Vector3      _newScale;
	
	private float 		_halfScaleTime;
	private bool 		_enlarging;
	
	//-----------------------------------------------------------------------------------------	
	public void BeginScaling()
	{
		if( ScaleBy != Vector3.zero )
		{
			_enlarging = true;
			
			iTween.ScaleTo(gameObject, iTween.Hash("scale", _newScale,
			                                       "time", _halfScaleTime,
			                                       "delay", ScaleDelay,
			                                       "easetype", ScaleAnimationEaseType, 
			    								   "oncomplete", "Scale"));			
		}
	}
	
	public void StopScaling()
	{
		iTween[] lTweens = GetComponentsInChildren<iTween>();
		
		if(lTweens == null || lTweens.Length <= 0)
			return;
		
		for(int i = 0; i < lTweens.Length; i++)
			Destroy (lTweens[i]);
		
		transform.localScale = _originalScale;
	}
	
	//-----------------------------------------------------------------------------------------	
	IEnumerator Start()
	{
		AnimatedIcon icon = gameObject.GetComponent<AnimatedIcon>();
		
		if(icon == null)
			icon = transform.parent.GetComponent<AnimatedIcon>();
		
		if(icon != null)
		{
			while(!icon.IsLoaded)
			{
				yield return new WaitForSeconds(0.1f);
			}
		}
		
		_originalScale = transform.localScale;
		// Per-axis product: a scale of (2,2,1) with ScaleBy (1.5,1.5,1) targets (3,3,1). A zero
		// axis in ScaleBy shrinks that axis to zero.
		_newScale = new Vector3(_originalScale.x*ScaleBy.x, _originalScale.y*ScaleBy.y, _originalScale.z*ScaleBy.z);
		
		// Each leg, out or back, takes half of ScaleTime, so a full pulse lasts ScaleTime.
		_halfScaleTime = ScaleTime*0.5f;
				
		SetupAnimationParams();
		
		if(AutoStart)
		{			
			BeginScaling();		
		}
	}
	
	void SetupAnimationParams() 
	{
		// Cache the scale parameters
		_scaleParams = new Hashtable();
		_scaleParams.Add("name", "Scaling");
		_scaleParams.Add("scale", Vector3.zero);
		_scaleParams.Add("time", _halfScaleTime);
		_scaleParams.Add("easetype",  ScaleAnimationEaseType);
		_scaleParams.Add("oncomplete", "Scale");
	}
	
	//-----------------------------------------------------------------------------------------	
	void Scale()
	{
		// _enlarging is true while growing. Later legs reuse the cached table, which carries no
		// ScaleDelay.
		if(_enlarging)
		{
			_enlarging = false;
			_scaleParams["scale"] = _originalScale;
		}
		else
		{
			_enlarging = true;
			_scaleParams["scale"] = _newScale;
		}
		
		iTween.ScaleTo (gameObject, _scaleParams );
	}
}
