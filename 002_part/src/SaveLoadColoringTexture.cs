/*
 * Saves the coloring as a PNG file in the app's persistent data folder and restores it onto this
 * object's material at start. SaveImage reads renderTexture back through RenderTexture.active and
 * writes the encoded bytes. LoadImage decodes the same file into a new texture. Both use the fixed
 * name "1", so each save overwrites the one stored picture.
 */
using System.IO;
using UnityEngine;

public class SaveLoadColoringTexture : MonoBehaviour {
		public RenderTexture renderTexture;
		string path = string.Empty;
		string textName = string.Empty;

		// Use this for initialization
		void Start () {			
			path = Application.persistentDataPath+"/ColoringPic_";
			LoadImage ();
		}
		
		void Update (){
		} 

		/// <summary>
		/// Saves the render texture as a PNG file.
		/// </summary> 
		public void SaveImage(){
			// ReadPixels copies from the active render texture, so renderTexture has to be made
			// active first.
			RenderTexture.active = renderTexture;
		
			Texture2D tex = new Texture2D (renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false);
			tex.ReadPixels (new Rect(0,0,renderTexture.width, renderTexture.height), 0, 0);
			tex.Apply ();

			byte[] bytes = tex.EncodeToPNG();
			// The PNG bytes are already in the array, so the texture can be destroyed before
			// writing.
			Destroy (tex);

			textName = "1";
			File.WriteAllBytes (path+ textName +".image", bytes);
		}

		public void LoadImage() {
			textName = "1";
			
			if (!File.Exists(path+ textName +".image"))
				return;

			byte[] bytes = File.ReadAllBytes (path+ textName +".image");
			Texture2D tex = new Texture2D (2048, 2048, TextureFormat.ARGB32, false);
			// LoadImage resizes the texture to the PNG's own dimensions, so 2048 is only the
			// starting size.
			tex.LoadImage (bytes);
			GetComponent<Renderer> ().material.SetTexture("_MainTex", tex);	
		}

}
