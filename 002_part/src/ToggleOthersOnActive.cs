/*
 * Activates every listed object when this one is enabled and deactivates them when it is disabled.
 */
using UnityEngine;

public class ToggleOthersOnActive : MonoBehaviour
{
	public GameObject[]	toToggle;
	
	void OnEnable()
	{
		foreach(GameObject o in toToggle)
		{
			o.SetActive(true);
		}
	}
	void OnDisable()
	{
		foreach(GameObject o in toToggle)
		{
			o.SetActive(false);
		}
	}
}
