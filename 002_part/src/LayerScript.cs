using UnityEngine;


public class LayerScript : MonoBehaviour {
	
	public float Layer;
	
	// Use this for initialization
	void Start () 
	{
		Vector3 newPos = transform.position;
		// A higher Layer gives a smaller z, placing the object nearer the camera; Layer 0 sits at
		// z 1000.
		newPos.z = 1000.0f - Layer;
		transform.position = newPos;
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	
	public float GetZPosition()
	{
		return 1000.0f - Layer;
	}
}
