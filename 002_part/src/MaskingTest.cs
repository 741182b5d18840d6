/*
 * Builds one masked texture at start-up: pixels whose mask colour equals maskingColor take the
 * unmasked image's colour, and the rest become transparent. A 5-pixel border is then cleared on
 * every edge, and the result is shown on testObject.
 */
using UnityEngine;
using System;

public class MaskingTest : MonoBehaviour
{

	public Texture2D maskingTexture;
	public Texture2D unmaskedTexture;
	
	private Texture2D maskedTexture;

	public GameObject testObject;
	
	public Color32 maskingColor = new Color();
	
	// Use this for initialization
	void Start ()
	{
		maskedTexture = new Texture2D(1024, 1024);
		
		Color32[] maskedColor = maskedTexture.GetPixels32();
		Color32[] maskingColors = maskingTexture.GetPixels32();
		Color32[] unmaskedColor = unmaskedTexture.GetPixels32();
		
		for(int i = 0; i < 1024 * 1024; i++)
		{
			// difference sums the absolute red, green and blue gaps on a 0 to 3 scale, so <= 0
			// means an exact match; mask (250, 0, 0) against (255, 0, 0) gives 5/255 ≈ 0.02, so
			// that pixel is cut.
			if(difference(maskingColors[i], maskingColor) <= 0.0f) // Masking Color
			{
				maskedColor[i] = unmaskedColor[i];
			}
			else
			{
				maskedColor[i].a = 0;	
			}
		}  
		
		maskedTexture.SetPixels32(maskedColor);
		
		// j from 0 to 4 clears columns 0–4 and 1019–1023 and the same rows; these SetPixel calls
		// come after SetPixels32 so they take precedence, and Apply uploads both.
		for(int i = 0; i < 1024; i++)
		{
			for(int j = 0; j < 5; j++)
			{
				maskedTexture.SetPixel(j, i, new Color(0,0,0,0));
				maskedTexture.SetPixel(1023-j, i, new Color(0,0,0,0));
				maskedTexture.SetPixel(i, j, new Color(0,0,0,0));
				maskedTexture.SetPixel(i, 1023-j, new Color(0,0,0,0));
			}
		}
		
		maskedTexture.Apply ();
		testObject.GetComponent<Renderer>().material.SetTexture ("_MainTex", maskedTexture);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
	
	float difference(Color32 a, Color32 b)
	{
		Color l_a = new Color(a.r / 255.0f, a.g / 255.0f, a.b / 255.0f, a.a / 255.0f);
		Color l_b = new Color(b.r / 255.0f, b.g / 255.0f, b.b / 255.0f, b.a / 255.0f);
		
		return Math.Abs(l_a.r - l_b.r) + Math.Abs(l_a.g - l_b.g) + Math.Abs(l_a.b - l_b.b);
	}
}
