// Small working replacement for the ScreenWipe script: a cross-fade from one camera to another over game time,
// written from the game's callers (drawing is plain, so the fade is its progress and the cameras it switches).
using System.Collections;
using UnityEngine;

public class ScreenWipe : MonoBehaviour
{
	/// <summary>The wipe added last, which the game drives.</summary>
	public static ScreenWipe use;

	/// <summary>How far the running fade is, from 0 (only the old camera) to 1 (only the new one).</summary>
	public float progress { get; private set; }

	void Awake() { use = this; }
	void OnDestroy() { if (use == this) use = null; }

	// The new camera's object is switched on at the start and the old camera's object off at the end.
	public IEnumerator CrossFadePro(Camera from, Camera to, float time)
	{
		to.gameObject.SetActive(true);
		to.enabled = true;
		progress = 0f;
		for (float elapsed = 0f; elapsed < time; )
		{
			yield return null;
			elapsed += Time.deltaTime;
			progress = Mathf.Clamp01(elapsed / time);
		}
		progress = 1f;
		from.gameObject.SetActive(false);
	}
}
