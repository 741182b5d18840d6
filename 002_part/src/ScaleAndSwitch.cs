/*
 * On each enable, applies the wide scale and material when the main camera's aspect is above 1.51
 * or exactly 16:9, and the normal ones otherwise. Without a wide material, only the scale changes.
 */
using UnityEngine;

public class ScaleAndSwitch : MonoBehaviour {

	public Vector3 wideScale;
	public Vector3 normalScale;
	
	public Material wideMaterial;
	public Material normalMaterial;
	
	private bool draw;
	private bool switchMaterials = true;
	
	
	void OnEnable()
	{
		if( wideMaterial == null )
			switchMaterials = false;
		
		if( normalMaterial == null)
			normalMaterial = GetComponent<Renderer>().material;
				
		if( Camera.main.aspect == (16f / 9f) || draw == true || Camera.main.aspect > 1.51f)
		{
			transform.localScale = wideScale;
			
			if(switchMaterials)
				GetComponent<Renderer>().material = wideMaterial;
		}
		else
		{
			transform.localScale = normalScale;
			
			if(switchMaterials)
				GetComponent<Renderer>().material = normalMaterial;
		}		
	}
}
