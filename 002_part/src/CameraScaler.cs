using UnityEngine;
using System.Collections;

public class CameraScaler : MonoBehaviour {
	
	private int mScreenHeight;
	
	public int MinHeight = 960;
	public int MaxHeight = 1024;
	
	
	
	// On start, set the Camera to the correct size.
	void Awake () {		
	
			Resize();
		
	}
	
	// Refresh the Camera dimensions during the first 10 FixedUpdates.
	// Using FixedUpdate rather than Update, as if the height is changed, we want
	// to reset the orthographic size before the next render.
	IEnumerator Start () {
		
		for (int i = 0; i < 10; i++) {
			yield return new WaitForFixedUpdate();
			
			
				if(Screen.height != mScreenHeight)
				{
					Resize();
				}
			
		}
	}
	
	void Resize()
	{
		var l_Cam = GetComponent<Camera>();
		// Remembered so Start only resizes when the height has changed since.
		mScreenHeight = Screen.height;
		
		// Half the screen height, clamped to MinHeight..MaxHeight; e.g. 1136 px gives 512, 768 px
		// gives 480, 1000 px gives 500.
		l_Cam.orthographicSize = Mathf.Min(Mathf.Max(Screen.height, MinHeight), MaxHeight) / 2f;
	}
}
