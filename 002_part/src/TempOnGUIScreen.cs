using UnityEngine;

public class TempOnGUIScreen : MonoBehaviour {
	public Texture2D fullImage;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	void OnGUI() {
		// Draws fullImage over a fixed 1024x768 area at 30% alpha, grey tinted.
		var color = new Color(0.5f,0.5f,0.5f,0.3f);
		Graphics.DrawTexture(new Rect(0,0,1024,768), fullImage,new Rect(0,0,1,1),0,0,0,0,color);

	}
}
