/*
 * On Awake, finds the first reaction whose aspect range holds the screen's width/height ratio,
 * with min exclusive and max inclusive. It then either destroys this object or sets its
 * RectTransform width.
 */
using UnityEngine;

[System.Serializable]
public struct ResolutionReaction
{
	public float minAspectRatio;
	public float maxAspectRatio;
	public float newWidth;
	public bool destroy;
}
public class StorySidebarResizer : MonoBehaviour
{
	public ResolutionReaction[] reactions;
	void Awake()
	{
		float aspect = 	(float)Screen.width/(float)Screen.height;
		foreach(ResolutionReaction reaction in reactions)
		{
			if(aspect <= reaction.maxAspectRatio && aspect > reaction.minAspectRatio)
			{
				if(reaction.destroy == true)
					Destroy(gameObject);
				else
				{
					Vector2 size = GetComponent<RectTransform>().sizeDelta;
					size.x = reaction.newWidth;
					GetComponent<RectTransform>().sizeDelta = size;
				}
				break;
			}
		}
	}
}
