/*
 * Shows a transition sprite between two neighbouring scenes. LoadTransition loads a prefab named
 * by both scene ids, works out from the scenes' BG children whether they sit side by side or one
 * above the other, and places the sprite on the ray from the camera toward their midpoint,
 * parented to the camera. PerformTransition then runs a coroutine that fades and stretches the
 * sprite over the given time, keeps it on that ray, and finally destroys it. If the prefab is
 * missing, PerformTransition does nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class TransitionManager : MonoBehaviour
{
	string transitionPrefabPath = "Prefabs/Scenes/Transitions/Transition";
	
	GameObject transition;
	public bool IsTransitioning {get; set;}
	
	public float RenderDistFromCam = 1f;
	
	public float TransitionPercentComplete {get; set;}
		
	bool hasNoTransition;
	
	GameObject leftScene, rightScene, topScene, bottomScene;
	
	public void LoadTransition(Scene currentScene, Scene nextScene)
	{
		// For example, ids 3 then 4 load "Prefabs/Scenes/Transitions/Transition3-4"; the order of
		// the ids matters.
		GameObject transitionPrefab = Resources.Load(transitionPrefabPath 
		                                             + currentScene.Id + "-" + nextScene.Id) as GameObject;
		
		// Cleared so that the null test on leftScene afterwards tells which axis SetScenes chose.
		leftScene = rightScene = topScene = bottomScene = null;
		
		if (transitionPrefab == null)
		{
			hasNoTransition = true;
			return;
		}
		hasNoTransition = false;
		
		transition = (GameObject)Instantiate(transitionPrefab);
		
		SetScenes(currentScene.transform.FindChild("BG(Clone)").gameObject,
		          nextScene.transform.FindChild("BG(Clone)").gameObject);
		
		transition.transform.position = GetPosition(GetCenterPosition());
		transition.transform.localScale = GetScale(transition.transform.position);
		
		transition.transform.parent = Camera.main.transform;
		
		// Base scale that UpdateAlpha multiplies on every frame.
		startEndScale = transition.transform.localScale;
		UpdateAlpha(0);
	}
	
	public void PerformTransition(float time)
	{
		if (hasNoTransition)
			return;
		
		StartCoroutine(MoveTransition(time));
	}
	
	
	
	IEnumerator MoveTransition(float time)
	{
		TransitionPercentComplete = 0;
		IsTransitioning = true;
		
		while (TransitionPercentComplete < 1)
		{
			UpdateAlpha(TransitionPercentComplete);
			
			// Adds the frame's share of the duration; with time 2 at 60 fps each frame adds about
			// 0.0083. A time of 0 makes the step infinite, so the loop runs only once.
			TransitionPercentComplete += Time.deltaTime / time;
			
			transition.transform.position = GetPosition(GetCenterPosition());
			Vector3 pos = transition.transform.localPosition;
			// Side-by-side scenes keep the sprite at local y 0, and stacked scenes keep it at
			// local x 0.
			if (leftScene != null)
			{
				pos.y = 0;
			}
			else
			{
				pos.x = 0;
			}
			transition.transform.localPosition = pos;
			
			yield return null;
		}
		
		Destroy(transition);
		IsTransitioning = false;
	}
	
	Vector3 startEndScale;
	
	/// <summary>
	/// During the first quarter of t the sprite fades in and widens, in the last quarter it fades
	/// out and narrows, and in between it stays opaque at 1.75 times the base scale. The stretch
	/// applies on x for side-by-side scenes and on y otherwise.
	/// </summary>
	void UpdateAlpha(float t)
	{
		Color col = transition.transform.GetComponent<Renderer>().material.color;
		
		Vector3 tempScale = startEndScale;
		
		float alpha = 1;
		
		float maxScale = 1.75f;
		
		float division = 0.25f;
		
		float scaleMultiple = maxScale;
		
		if (t < division)
		{
			alpha = (float)Cubic.EaseOut(t, 0, 1.2f, division);
			
			scaleMultiple = (float)Cubic.EaseOut(t, 1, maxScale, division);
			
			scaleMultiple -= 1;
		}
		else if(t > 1 - division)
		{
			alpha = 1 - (float)Cubic.EaseIn(t - (1 - division), 0, 1, division);
			
			scaleMultiple = maxScale + 1 - (float)Cubic.EaseIn(t - (1 - division), 1, maxScale, division);
		}
		if (leftScene != null)
		{
			tempScale.x *= scaleMultiple;
		}
		else
		{
			tempScale.y *= scaleMultiple;
		}
		
		
		col.a = alpha;
		transition.transform.GetComponent<Renderer>().material.color = col;
		transition.transform.localScale = tempScale;
	}
	
	Vector3 GetScale(Vector3 position) 
	{
		// Vector3.Lerp clamps t to 0..1. For example, position z -9 with the camera at z -10 gives
		// t 0.9 and a scale of 0.001.
		Vector3 scale = Vector3.Lerp(new Vector3(0.01f, 0.01f, 0.01f), Vector3.zero,
		                             position.z / Camera.main.transform.position.z);
		
		return scale;
	}
	
	void SetScenes(GameObject currentScene, GameObject nextScene)
	{
		float xDif = currentScene.transform.position.x - nextScene.transform.position.x;
		float yDif = currentScene.transform.position.y - nextScene.transform.position.y;
		
		// The larger offset picks the axis. For example, xDif -20 and yDif 3 make the current
		// scene the left one; a negative yDif makes it the bottom one.
		if (Mathf.Abs(xDif) > Mathf.Abs(yDif))
		{
			if (xDif < 0)
			{
				leftScene = currentScene;
				rightScene = nextScene;
			}
			else
			{
				leftScene = nextScene;
				rightScene = currentScene;
			}
		}
		else
		{
			if (yDif < 0)
			{
				topScene = nextScene;
				bottomScene = currentScene;
			}
			else
			{
				topScene = currentScene;
				bottomScene = nextScene;
			}
		}
	}

	Vector3 GetCenterPosition()
	{
		if (leftScene != null)
		{
			// Midpoint between the two scenes.
			return (leftScene.transform.position
				- (leftScene.transform.position - rightScene.transform.position) / 2f);
		}
		return (bottomScene.transform.position 
			- (bottomScene.transform.position - topScene.transform.position) / 2f);
		
	}
	
	Vector3 GetPosition(Vector3 center)
	{
		Ray ray = new Ray(Camera.main.transform.position, (center - Camera.main.transform.position).normalized);
		
		
		// Point RenderDistFromCam units from the camera toward the midpoint.
		Vector3 newPos = ray.GetPoint(RenderDistFromCam);

		return newPos;
	}
}
