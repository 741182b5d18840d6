/*
 * Builds a scene picker with immediate-mode GUI. Start makes one label for each scene index from 0
 * through NumberOfScenes. OnGUI draws two pairs of columns: the left pair loads the StoryEditor
 * level and the right pair loads the Story level. Before loading, each button stores its index in
 * Globals.CurrentSceneID. Two more buttons load the two main menu levels.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
    private string[] sceneNames;
    // Use this for initialization
	void Start () {
        // The array holds NumberOfScenes + 1 labels, with indices 0 through NumberOfScenes
        // inclusive.
        sceneNames = new string[Globals.NumberOfScenes + 1];
        for (int i = 0; i < Globals.NumberOfScenes + 1; i++)
        {
            // Indices 0–2 read Scene 1–3, index 3 reads 4a and index 4 reads 4b; from index 5 on
            // the scene number equals the index, so index 5 reads Scene 5.
            if (i < 3)
            {
                sceneNames[i] = "Scene " + (i + 1) + " \nXML, Art, Pref. " + i;
            }
            else if (i == 3)
            {
                sceneNames[i] = "Scene 4a\nXML, Art, Pref. " + i;
            }
            else if (i == 4)
            {
                sceneNames[i] = "Scene 4b\nXML, Art, Pref. " + i;
            }
            else
            {
                sceneNames[i] = "Scene " + (i) + " \nXML, Art, Pref. " + i;
            }
        }
	}
	
	// Update is called once per frame
	void Update () {
	    
	}

    void OnGUI()
    {
        // The row count is (NumberOfScenes + 1) / 2 in integer division; with NumberOfScenes 6
        // this gives 3 rows, the left column shows indices 0–2 and the right column shows i + 3.
        for (int i = 0; i < (Globals.NumberOfScenes + 1) / 2; i++)
        {

            if (GUI.Button(new Rect(0, (float)(i * 40) + 6, 120, 40), "Edit " + sceneNames[i]))
            {
                Globals.CurrentSceneID = i;
                Application.LoadLevel("StoryEditor");
            }
            // NumberOfScenes / 2 is integer division before Mathf.Floor, so with 6 the right
            // column is drawn for i 0–2 and gives indices 3–5.
            if (i < Mathf.Floor(Globals.NumberOfScenes / 2))
            {
                if (GUI.Button(new Rect(120, (float)(i * 40) + 6, 120, 40), "Edit " + sceneNames[i + (Globals.NumberOfScenes + 1) / 2]))
                {
                    Globals.CurrentSceneID = i + (Globals.NumberOfScenes + 1) / 2;
                    Application.LoadLevel("StoryEditor");
                }
            }
            // The columns at x 300 and 420 use the same index mapping as the edit columns but load
            // Story instead of StoryEditor.
            if (GUI.Button(new Rect(300, (float)(i * 40) + 6, 120, 40), sceneNames[i]))
            {
                Globals.CurrentSceneID = i;
                Application.LoadLevel("Story");
            }
            if (i < Mathf.Floor(Globals.NumberOfScenes / 2))
            {
                if (GUI.Button(new Rect(420, (float)(i * 40) + 6, 120, 40), sceneNames[i + (Globals.NumberOfScenes + 1) / 2]))
                {
                    Globals.CurrentSceneID = i + (Globals.NumberOfScenes + 1) / 2;
                    Application.LoadLevel("Story");
                }
            }
        }
        if (GUI.Button(new Rect(600, 6, 150, 40), "Main Menu"))
        {
            Application.LoadLevel("MainMenu_WithArt");
        }
        if (GUI.Button(new Rect(600, 46, 150, 40), "Main Menu (iPhone)"))
        {
            Application.LoadLevel("MainMenu_Iphone_WithArt");
        }
    }
}
