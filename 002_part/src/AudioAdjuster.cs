/*
 * Samples the attached AudioSource's output every 0.1 seconds and draws it as blue dots on the
 * renderer's main texture. For each sample it stores one amplitude figure in a growing list. It
 * then shifts the source's pitch by half the change over the latest monotonic run of those
 * figures, clamped to 0.5–1.4. Each loop pass runs DrawWave, StoreWaveData, the wait and then
 * ChangePitch, so ChangePitch always sees the entry just added.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AudioAdjuster : MonoBehaviour
{
		/// <summary>
		/// Whether to adjust pitch or not.
		/// </summary>
		public bool adjustAudio = true;
	
		float[] audioData;
		int audioDataSize;
		Color[] blank;
		Texture2D texture;
		int width;
		int height;
		// Use this for initialization
		IEnumerator Start ()
		{
				bool drawWaves = true;
				texture = (Texture2D)GetComponent<Renderer>().material.mainTexture;
				blank = new Color[texture.width * texture.height];
				width = texture.width;
				height = texture.height;
				waves = new LinkedList<float>();
				if (drawWaves) {
						audioDataSize = 6144;
						audioData = new float[audioDataSize];
						// On the first pass the list holds a single entry, so ChangePitch returns
						// at its Previous == null check and the pitch stays unchanged.
						for(;;) {
								DrawWave ();		
								StoreWaveData ();
								yield return new WaitForSeconds (0.1f);		
								if (adjustAudio) {
										ChangePitch ();
								}
						}
				}

		}

		LinkedList<float> waves;
		void ChangePitch ()
		{
				LinkedListNode<float> next = waves.Last;
				float waveDifference = next.Value;

				int tcount = 0;
				if (next.Previous == null) {
						return;
				}
				// The flag is true when the older value exceeds the newest, and a true flag raises
				// pitch further down.
				bool increasing = next.Previous.Value - next.Value > 0 ? true : false;
				while(next.Previous != null) {
						if(( increasing && next.Previous.Value > next.Value ) || ( !increasing && next.Previous.Value < next.Value)) {
								tcount++;
						} else {
								break;
						}
						next = next.Previous;
				}
				// Difference between the value that ended the run (the oldest one when every value
				// moves one way) and the newest value; e.g. newest 0.2, breaking value 0.5 gives 0.3,
				// so pitch moves by 0.15.
				waveDifference = next.Value - waveDifference;
				float a = GetComponent<AudioSource>().pitch;
				if (!increasing) {
						a -= Mathf.Abs (waveDifference) / 2;
				} else {
						a += Mathf.Abs (waveDifference) / 2;
				}
				if (a > 1.4f) {
						a = 1.4f;
				} else if (a < 0.5f) {
						a = 0.5f;
				}
				GetComponent<AudioSource>().pitch = a;
		}

		/// <summary>
		/// Averages the positive and the negative samples separately and stores their spread; e.g.
		/// a positive mean of 0.3 and a negative mean of -0.2 store 0.5. Exact zeros are skipped,
		/// and a side with no samples counts as 0.
		/// </summary>
		void StoreWaveData ()
		{
				float bmax = 0;
				int bcount = 0;

				float bmin = 0;
				int bmincount = 0;
				for(int i = 0; i < audioDataSize; i++) {
						if (audioData [i] < 0f) {
								bmin += audioData [i];
								bmincount++;
						} else if (audioData [i] > 0f) {
								bmax += audioData [i];
								bcount++;
						}
				}
				if (bcount > 0) {
						bmax /= bcount;
				}
				if (bmincount > 0) {
						bmin /= bmincount;
				}
				waves.AddLast (new LinkedListNode<float> (bmax - bmin));
		}

		void DrawWave ()
		{
				GetComponent<AudioSource>().GetOutputData (audioData, 0);
				DrawOnTexture ();
		}

		/// <summary>
		/// Clears to the blank (all-default) pixel array, then maps sample i to x = width*i/6144
		/// and value -1..1 to y = 0..height; e.g. with height 256 a sample of 0 lands on row 128.
		/// </summary>
		void DrawOnTexture ()
		{
				texture.SetPixels (blank, 0);
				for(int i = 0; i < audioDataSize; i++) {
						texture.SetPixel (width * i / audioDataSize, (int)(height * (audioData [i] + 1) / 2), Color.blue);
				}
				texture.Apply ();
		}

		// Update is called once per frame
		void Update ()
		{
		}
}
