using UnityEngine;

/// <summary>
/// Copies only position and field of view from CameraView every frame; rotation stays its own.
/// </summary>
public class CameraCloneScript : MonoBehaviour {

	private Camera cameraToCopy;
	// Use this for initialization
	void Start () {
		cameraToCopy = GameObject.Find("CameraView").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.position = cameraToCopy.transform.position;
		GetComponent<Camera>().fov = cameraToCopy.fov;
	}
}
