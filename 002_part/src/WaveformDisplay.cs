/*
 * Draws a sample array as a filled waveform into a texture it owns, with vertical and horizontal
 * markers on top. GenerateTexture and the two Add methods write into _pixels. ApplyTexture, or
 * GenerateTexture with apply true, uploads it. Each public drawing method runs Start itself if
 * needed, and does nothing while the object is inactive unless UpdateIfNotActive is set.
 */
using UnityEngine;

public class WaveformDisplay : MonoBehaviour
{
	public int TextureWidth;
	public int TextureHeight;
	public Color32 BackgroundColor;
	public Color32 WaveformColor;
	public bool UpdateIfNotActive;

	private Texture2D _texture;
	private Color32[] _pixels;
	private bool _hasStarted;

	private void Start()
	{
		// GenerateTexture may have run it already; Unity still calls it once more.
		if (_hasStarted) return;
		_texture = new Texture2D(TextureWidth, TextureHeight, TextureFormat.RGB24, false);
		_texture.wrapMode = TextureWrapMode.Clamp;
		ResetTexture();
		GetComponent<Renderer>().material.mainTexture = _texture;
		_pixels = new Color32[TextureWidth * TextureHeight];
		_hasStarted = true;
	}

	/// <summary>
	/// Uploads all-zero colours straight to the texture without touching _pixels, so the next
	/// ApplyTexture brings the previous picture back.
	/// </summary>
	public void ResetTexture()
	{
		if (_texture == null)
		{
			return;
		}

		Color32[] colors = new Color32[TextureWidth * TextureHeight];
		_texture.SetPixels32(colors);
		_texture.Apply();
	}

	public void GenerateTexture(float[] samples)
	{
		GenerateTexture(samples, true);
	}

	/// <summary>
	/// Splits the samples evenly across columns: 25 samples over 10 columns give column 0 samples 0
	/// to 1 and column 1 samples 2 to 4. A column with no samples keeps MaxValue and MinValue and
	/// is drawn as background.
	/// </summary>
	public void GenerateTexture(float[] samples, bool apply)
	{
		if (!gameObject.active && !UpdateIfNotActive) return;
		if (!_hasStarted) Start();
		
		float[] minValues = new float[TextureWidth];
		float[] maxValues = new float[TextureWidth];
		int start = 0;
		
		// Calculate min and max values for each pixel, for the graph
		for (int x = 0; x < TextureWidth; x++)
		{
			int end = Mathf.Min((int) ((float) (x + 1) / TextureWidth * samples.Length), samples.Length);
			minValues[x] = float.MaxValue;
			maxValues[x] = float.MinValue;
			for (; start < end; start++)
			{
				minValues[x] = Mathf.Min(minValues[x], samples[start]);
				maxValues[x] = Mathf.Max(maxValues[x], samples[start]);
			}
		}

		int index = 0;
		for (int y = 0; y < TextureHeight; y++)
		{
			// Row y stands for the level 1 - 2y/height: with 100 rows, row 0 is 1, row 50 is 0 and
			// row 99 is -0.98.
			float height = 1 - (float) y / TextureHeight * 2;
			for (int x = 0; x < TextureWidth; x++)
			{
				Color32 color;
				// The bounds are strict, so a column whose minimum equals its maximum stays
				// background.
				if (height < maxValues[x] && height > minValues[x])
				{
					color = WaveformColor;
				}
				else
				{
					color = BackgroundColor;
				}
				_pixels[index++] = color;
			}
		}
		
		if (apply)
		{
			ApplyTexture();
		}
	}

	/// <summary>
	/// Draws a full-height line at a fraction 0 to 1 across the width; 1 clamps to the last column,
	/// and the line is only shown after ApplyTexture.
	/// </summary>
	public void AddMarker(float position, Color32 color)
	{
		if (!gameObject.active && !UpdateIfNotActive) return;
		if (!_hasStarted) Start();
		if (position < 0 || position > 1) return;
		int index = Mathf.Min((int) (position * TextureWidth), TextureWidth - 1);

		for (int y = 0; y < TextureHeight; y++)
		{
			_pixels[index] = color;
			index += TextureWidth;
		}
	}
	
	/// <summary>
	/// Draws a horizontal run of at least one pixel and rejects runs past the right edge. With
	/// width 200 and 100 rows, position 0.25, height 0.5 and length 0.1 start at index 50 + 50 ×
	/// 200 = 10050 and cover 20 pixels.
	/// </summary>
	public void AddHeightMarker(float height, float position, float length, Color32 color)
	{
		if (!gameObject.active && !UpdateIfNotActive) return;
		if (!_hasStarted) Start();
		if (position < 0 || position > 1 || height < 0 || height > 1 || position + length > 1) return;
		int index = Mathf.Min((int) (position * TextureWidth), TextureWidth - 1) + Mathf.Min((int) (height * TextureHeight), TextureHeight - 1) * TextureWidth;
		int count = Mathf.Max((int) (length * TextureWidth), 1);

		for (int i = 0; i < count; i++)
		{
			_pixels[index++] = color;
		}
	}
	
	public void ApplyTexture()
	{
		if (!gameObject.active && !UpdateIfNotActive) return;
		if (!_hasStarted) Start();
		_texture.SetPixels32(_pixels);
		_texture.Apply();
	}
}
