using UnityEngine;

public class MarlinScene15 : MonoBehaviour
{
	bool initialized;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Polls each frame until a BoxCollider appears, then enlarges its x and y once and keeps
		// its depth.
		if(!initialized)
		{
			BoxCollider box = gameObject.GetComponent<BoxCollider>();
			if(box)
			{
				box.size = new Vector3(300, 250, box.size.z);
				initialized = true;
			}
		}
	}
}
