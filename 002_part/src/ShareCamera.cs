/*
 * Captures a strip of the screen into CapturedImage each time this camera renders; the texture is
 * sized once in Awake. SetStartAndWidth fixes a left offset of 117 pixels and trims another 102
 * from the right, so a 1024-pixel-wide screen gives a width of 805.
 */
using UnityEngine;

public class ShareCamera : MonoBehaviour
	{
		public Texture2D CapturedImage {get; private set;}
		
		int width;
		int start;
		
		void Reset()
		{
		}
		
		void Awake()
		{
			SetStartAndWidth();
			CapturedImage = new Texture2D(width, Screen.height, TextureFormat.RGB24, false);
		}
		
		void OnPostRender()
		{
			// Screen size is read only in Awake, so a later resolution change leaves the capture
			// rectangle and texture size unchanged.
			CapturedImage.ReadPixels(new Rect(start, 0, width, Screen.height), 0, 0);
		}
		
		void SetStartAndWidth()
		{
			print("PC dimesions");
			start = 117;
			width = (Screen.width - start) - 102;
		}
}
