/*
 * Destroys this object at Awake unless the detected build type is in validTypes; an empty list
 * destroys it on every build.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyOnBuildType : MonoBehaviour {
	public List<BuildData.BuildType> validTypes;

	// Use this for initialization
	void Awake () {
		if(validTypes.Contains(BuildData.GetBuildType()) == false) {
			Destroy(this.gameObject);
		}
	}
}
