using UnityEngine;

public class LoadLevelAtStartUp : MonoBehaviour {
    // Use this for initialization
    void Start () {
	
		// Moves straight into the game scene as soon as this scene starts.
		Application.LoadLevel("PuzzleGame");

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
