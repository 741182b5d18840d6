using UnityEngine;

public class BackgroundSizer : MonoBehaviour 
{
	 bool PlaceInBack;
	
	// Use this for initialization
	void Start () 
	{
		// Sizes the object to fill the orthographic view; the divide by 10 suits a mesh 10 units
		// wide, such as a Unity plane, which is why x and z carry width and height.
		float height = 2.0f * Camera.main.orthographicSize;
		float width = height * Camera.main.aspect;
		
		height /= 10;
		width /= 10;
		transform.localScale = new Vector3(width, 1, height);
		
		if (PlaceInBack) {
			
			transform.position = Camera.main.transform.position + new Vector3(0,0,1000f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		
	}
}
