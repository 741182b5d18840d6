/*
 * Shows one god-ray object per scene index and can move the current one under that scene's
 * background. Awake hides every entry and finds the default parent under "Light Beam System".
 * SetGodRay shows an entry and records it as current. AttachToBG and DetachFromBG move that
 * current entry between the background and the default parent.
 */
using UnityEngine;
using System.Collections.Generic;

public class GodRaySceneManager : MonoBehaviour {
	
	public List<GameObject> SceneGodRays = new List<GameObject>();
	
	/// <summary>
	/// Stays -1 until SetGodRay shows an entry. Hiding through a negative index or RemoveGodRay
	/// does not reset it.
	/// </summary>
	private int _currentScene = -1;	
	private Transform _LightBeamParent;
	
	
	public void SetGodRay(int scene)
	{
		if(SceneGodRays == null || SceneGodRays.Count <= 0)
			return;
		
		if(scene < 0)
		{
			if(_currentScene > -1)
				SceneGodRays[_currentScene].SetActiveRecursively(false);
			return;
		}
		
		// An out-of-range index or an empty slot hides the current entry and keeps it recorded as
		// current.
		if(scene<SceneGodRays.Count && SceneGodRays[scene])
		{
			_currentScene = scene;

			SceneGodRays[scene].SetActiveRecursively(true);
			SceneGodRays[scene].BroadcastMessage("EnableGyroDeviation", SendMessageOptions.DontRequireReceiver);
		}
		else
		if(_currentScene > -1)
		{
			SceneGodRays[_currentScene].SetActiveRecursively(false);
		}
	}
	
	public void RemoveGodRay(int scene)
	{
		if(scene != -1 && scene < SceneGodRays.Count && SceneGodRays[scene])
			SceneGodRays[scene].SetActiveRecursively(false);
	}
	
	public void AttachToBG()
	{
		if(_currentScene < SceneGodRays.Count && _currentScene >= 0 && SceneGodRays[_currentScene])
		{
			// Looks for a root-level name of the form "Scene <index>", then a child named
			// "BG(Clone)". If either is missing, nothing moves.
			GameObject sceneContainer = GameObject.Find("Scene "+_currentScene);
						
			if(sceneContainer)
			{				
				Transform scene = sceneContainer.transform.Find("BG(Clone)");
								
				if(scene)
				{
					// The old world position becomes the local position under the background, so
					// the coordinates are kept relative to the new parent instead of the ray's
					// place in the world.
					Vector3 poz = SceneGodRays[_currentScene].transform.position;
					SceneGodRays[_currentScene].transform.parent = scene;
					SceneGodRays[_currentScene].transform.localPosition = poz;
				}
			}
		}
	}
	
	public void DetachFromBG()
	{
		if(_currentScene < SceneGodRays.Count && _currentScene >= 0 && SceneGodRays[_currentScene])
		{
			Vector3 poz = SceneGodRays[_currentScene].transform.localPosition;
			SceneGodRays[_currentScene].transform.parent = _LightBeamParent;
			SceneGodRays[_currentScene].transform.position = poz;
		}
	}
	
	//------------------------------------------------
	void Awake () 
	{
		for(int i=0; i<SceneGodRays.Count; ++i)
		{
			if(SceneGodRays[i])
				SceneGodRays[i].SetActiveRecursively(false);
		}
		
		_LightBeamParent = GameObject.Find("Light Beam System").transform.Find("Light Beam Scenes");
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
