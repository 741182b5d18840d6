/*
 * Draws a single picture of the RecordButton's audio clip into a new texture the size of that
 * button's texture. Only local peaks of at least 0.1 are kept; every other sample is drawn at
 * zero. Start builds the texture and DrawWave copies the samples. ChangeData filters them, and
 * DrawOnTexture plots one green pixel per sample.
 */
using UnityEngine;

public class MaxAndMinWave : MonoBehaviour 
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
		blank = new Color[texture.width * texture.height];
		DrawWave(audioSource.clip);
	}

	void DrawWave(AudioClip clip)
	{
		// Channels are interleaved, so a stereo clip is plotted as one sequence of both channels.
		audioSize = clip.samples * clip.channels;
		audioData = new float[audioSize];
		clip.GetData(audioData,0);
		ChangeData();
		DrawOnTexture();
	}

	void DoubleLength()
	{
		// Duplicates each sample between 0.1 and 0.5 and plays the result as a mono clip at twice
		// the source frequency.
		var newAudio = new System.Collections.Generic.List<float>(audioSize);
		for(int i = 0; i < audioSize; i++)
		{
			newAudio.Add(audioData[i]);
			if(audioData[i] < 0.5f && audioData[i] > 0.1f)
				newAudio.Add(audioData[i]);
		}
		audioSource.Stop ();
		audioSource.clip = AudioClip.Create("Doubled" , newAudio.Count , 1 , audioSource.clip.frequency * 2 , false, false);
		audioSource.clip.SetData(newAudio.ToArray(),0);
		audioSource.Play ();
	}

	void ChangeData()
	{
		if(audioSize == 0)
			return;
		System.Collections.Generic.List<float> changed = new System.Collections.Generic.List<float>();
		float average = 0;
		int count = 0;

		for(int i = 0; i < audioSize; i++)
		{
			// Samples under 0.1, including all negative ones, become zero, as do the first and
			// last samples, which lack a neighbour on one side.
			if(audioData[i] < 0.1f)
			{
				changed.Add(0f);
				continue;
			}
			if(i == 0 || i == audioSize - 1)
			{
				changed.Add(0f);
				continue;
			}
			if(IsLocalMax(i))
			{
				average += audioData[i];
				count++;
				changed.Add(audioData[i]);
			}
			else
				changed.Add(0);
		}
		average /= count;
		print (average);
		audioData = changed.ToArray();
		audioSize = changed.Count;
	}

	/// <summary>
	/// Skips neighbours equal to the point to find the first differing sample on each side; a
	/// plateau running into either end is not a peak. In 0.2, 0.5, 0.5, 0.3, index 1 is a peak.
	/// </summary>
	bool IsLocalMax(int index)
	{
		float point = audioData[index];
		int left = index - 1;
		while(audioData[left] == point)
		{
			left--;
			if(left < 0)
				return false;
		}
		if(audioData[left] > point)
			return false;


		int right = index + 1;
		while(audioData[right] == point)
		{
			right++;
			if(right >= audioSize)
				return false;
		}
		if( audioData[right] > point)
			return false;
		return true;
	}

	void DrawOnTexture()
	{
		texture.SetPixels(blank,0);
		for (var i = 0; i < audioSize ; i++) 
		{
			// x spreads samples across the width, and y maps -1 to 1 onto the height: 0.5 on a
			// 256-pixel texture lands on row 192.
			texture.SetPixel(texture.width * i / audioSize, (int)(texture.height * (audioData[i] + 1) / 2), Color.green);
		}
		texture.Apply();
	}


}
