using UnityEngine;
using System.Collections;
using System;

// Helper class that unloads unused assets when switching scenes and reloads necessary assets
// When switching scenes, that is NOT STORY-RELATED we already unload all further necessary assets first so this class was designed to help with 
// better controlled cleanup classes for managers like MusicManager/AudioManager etc and other assets that need currently controlled cleanup.
public class UnloadCoroutine : MonoBehaviour {
	public string NextScene { get; set; }
			
	void Start() {
		Debug.Log("Start Unload Coroutine with scene: " + NextScene);
		StartCoroutine("DeleteUnusedObjects");		
	}

	IEnumerator DeleteUnusedObjects() {
		// Destroys all objects that should be destroyed and are not used anymore		
		
		Debug.Log("Start unloading objects");
		// Gathers every scene object before destroying so the list is not changed while it is
		// walked.
		object[] objects = GameObject.FindSceneObjectsOfType(typeof(GameObject));
		foreach (object obj in objects) {
			GameObject go = obj as GameObject;
			// The null check skips entries already destroyed as children of earlier ones.
			if (go && ShouldDelete(go)) {
								
				GameObject.Destroy(go);
			}
		}
		
		// Waits one frame for everything to settle down		
		yield return null;
		// Unload all assets that are not being used for any scene object and are not referenced anymore
		AsyncOperation a = Resources.UnloadUnusedAssets();		
		// give unity a chance to release resources
		while (!a.isDone) {
			yield return null;
		}
		// Collects managed memory only after the native assets have been released.
		System.GC.Collect();
		
		// Waits one frame for everything to settle down		
		yield return null;
		// Load  of new scene happens here!
		Application.LoadLevel(NextScene);
		
		// Removes this helper itself once the new scene load has been requested.
		GameObject.Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Switches the scene using UnloadCoroutine.
	/// This will also spawn an UnloadCoroutine that will start unloading objects and then switch scenes
	/// </summary>
	/// <param name='nextScene'>
	/// Next scene.
	/// </param>
	public static void SwitchScene(string nextScene) {
		// This name must match the check in ShouldDelete, or the helper destroys itself
		// mid-unload.
		GameObject go = new GameObject("UnloadCoroutine");
		UnloadCoroutine coroutine = go.AddComponent<UnloadCoroutine>();
		coroutine.NextScene = nextScene;
	}
	
	/// <summary>
	/// Keeps the helper, camera, plugin manager and analytics objects; everything else in the scene
	/// is destroyed.
	/// </summary>
	public bool ShouldDelete(GameObject go) {
		if (go.name == "UnloadCoroutine") {
			return false;
		}
		else if (go.name == "Main Camera") {
			// Sets the camera background to a fixed blue while the scene is switching.
			go.GetComponent<Camera>().backgroundColor = new Color( (float)3/255, (float)107/255, (float)158/255, 0.5f);
			return false;
		}		
		else if (go.GetComponentInChildren<Prime31.EtceteraManager>() != null) {
			return false;
		}
		else if (go.name == "DMOAnalytics") {
			return false;
		}
		else if (go.name == "EZAnimator") {
			return false;
		}
		else if (go.name == "_Kochava Analytics") {
			return false;
		}
		return true;
	}
}
