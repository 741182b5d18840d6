using UnityEngine;
using System.Collections;

/// <summary>
/// Also runs in the editor, so the scene view matches the device sizing.
/// </summary>
[ExecuteInEditMode]
public class ForceCameraWidth : MonoBehaviour {
	
	private int _screenWidth;
	public float Width = 640.0f;	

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
			
				if(Screen.width!= _screenWidth)
				{
					Resize();
				}			
		}
	}
	
	void Resize()
	{		
		_screenWidth = Screen.width;
		// Keeps the visible width at Width units whatever the aspect; e.g. 640 at 16:9 gives 320 /
		// 1.78 = 180.
		GetComponent<Camera>().orthographicSize = (Width*0.5f)/GetComponent<Camera>().aspect;
	}
}
