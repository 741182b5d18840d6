/*
 * At Awake, resizes the render texture on this object's material to the pixel width and height of
 * the CameraView camera.
 */
using UnityEngine;

public class RenderTextureResolutionManager : MonoBehaviour {
	
	private void Awake() {
		RenderTexture renderTexture = GetComponent<Renderer>().material.mainTexture as RenderTexture;
		Camera cameraRef = GameObject.Find("CameraView").GetComponent<Camera>();
		renderTexture.height = cameraRef.pixelHeight;
		renderTexture.width = cameraRef.pixelWidth;
	}
}
