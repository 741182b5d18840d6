/*
 * Pushes inspector values onto this object's renderer material. The color is sent whenever it
 * changes, and the fade, blink, grow and noise floats are sent each time the component is enabled.
 * Update only rechecks the color, so edits to the other values take effect on the next enable.
 */
using UnityEngine;

public class GodRayScript : MonoBehaviour 
{
	public UnityEngine.Color GodRayColor;
	public float NearFadeoutDist;
	public float FarFadeoutDist;
	public float ColorMultiplier;
	public float Bias;
	public float ONDuration;
	public float OFFDuration;
	public float BlinkingTimeOffsetScaleSeconds;
	public float SizeGrowStartDist;
	public float SizeGrowEndDist;
	public float MaxGrowSize;
	public float NoiseAmount;
	
	/// <summary>
	/// Last color sent to the material, which Update compares against so it resends only on change.
	/// </summary>
	private Color _currentGodRayColor;
	
	//-----------------------------------------------------------------------------------------
	void OnEnable()
	{	
		SetMaterialColor();
		
		// Noise is clamped to 0..0.5 before it reaches the shader, and the clamped value is
		// written back to the field.
		NoiseAmount = Mathf.Clamp(NoiseAmount, 0f, 0.5f);
		
		SetShaderVars();
	}
	
	//-----------------------------------------------------------------------------------------
	void Start()
	{
		
	}
	
	void Update()
	{
		if(_currentGodRayColor != GodRayColor)
		{		
			SetMaterialColor();
		}
	}
	
	//-----------------------------------------------------------------------------------------
	void SetMaterialColor()
	{
		_currentGodRayColor = GodRayColor;
		// Reading Renderer.material gives this renderer its own material instance, so these values
		// affect only this object.
		GetComponent<Renderer>().material.SetColor("_Color", _currentGodRayColor);
	}
	
	void SetShaderVars()
	{
		GetComponent<Renderer>().material.SetFloat("_FadeOutDistNear", NearFadeoutDist);
		GetComponent<Renderer>().material.SetFloat("_FadeOutDistFar", FarFadeoutDist);
		GetComponent<Renderer>().material.SetFloat("_Multiplier", ColorMultiplier);
		GetComponent<Renderer>().material.SetFloat("_Bias", Bias);
		GetComponent<Renderer>().material.SetFloat("_TimeOnDuration", ONDuration);
		GetComponent<Renderer>().material.SetFloat("_TimeOffDuration", OFFDuration);
		GetComponent<Renderer>().material.SetFloat("_BlinkingTimeOffsScale", BlinkingTimeOffsetScaleSeconds);
		GetComponent<Renderer>().material.SetFloat("_SizeGrowStartDist", SizeGrowStartDist);
		GetComponent<Renderer>().material.SetFloat("_SizeGrowEndDist", SizeGrowEndDist);
		GetComponent<Renderer>().material.SetFloat("_MaxGrowSize", MaxGrowSize);
		GetComponent<Renderer>().material.SetFloat("_NoiseAmount", NoiseAmount);
	}	
}
