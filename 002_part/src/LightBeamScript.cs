using UnityEngine;

public class LightBeamScript : MonoBehaviour 
{
	public LightBeamScript()
	{}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {	
		
		Vector3 p = Camera.main.transform.position - transform.position;
		// Looks at the camera at its own height, so it turns only about the vertical axis.
		p.x = p.z = 0.0f;		
		
		transform.LookAt( Camera.main.transform.position - p );
	}
}
