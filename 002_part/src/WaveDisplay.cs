/*
 * Redraws the RecordButton's audio clip as red dots on a texture the size of the button's texture,
 * once per clip length, for as long as the component runs. The coroutine keeps the clip it was
 * started with, so a clip later assigned to the AudioSource is not the one drawn.
 */
using UnityEngine;
using System.Collections;

public class WaveDisplay : MonoBehaviour 
{
	float[] audioData;
	Texture2D texture;
	Color[] blank;
	AudioSource audioSource;
	int audioSize;

	// Use this for initialization
	void Start() 
	{
		GameObject recordWidget = GameObject.Find("RecordButton");
		texture = new Texture2D( recordWidget.GetComponent<Renderer>().material.mainTexture.width , recordWidget.GetComponent<Renderer>().material.mainTexture.height);
		this.GetComponent<Renderer>().material.mainTexture = texture;

		audioSource = recordWidget.GetComponent<AudioSource>();
		audioData = new float[ audioSource.clip.samples ];
		// Default Color values are transparent black, which DrawOnTexture uses to clear the
		// texture before plotting.
		blank = new Color[texture.width * texture.height];
		StartCoroutine(DrawWave(audioSource.clip));
	}


	private IEnumerator DrawWave(AudioClip clip)
	{

		while (true)
		{
			audioSize = clip.samples * clip.channels;
			audioData = new float[audioSize];
			clip.GetData(audioData,0);
			DrawOnTexture();
			yield return new WaitForSeconds(clip.length);
		}
	}

	void DrawOnTexture()
	{
		texture.SetPixels(blank, 0);
		for (var i = 0; i < audioSize ; i++) 
		{
			// x spreads samples across the width, and y maps -1 to 1 onto the height.
			texture.SetPixel(texture.width * i / audioSize, (int)(texture.height * (audioData[i] + 1) / 2), Color.red);
		}
		texture.Apply();
	}


}
