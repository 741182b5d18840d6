// Small working replacement for the NGUI plug-in parts the game uses (NGUITools, UISprite, UIAtlas), written from the game's callers.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class NGUITools
{
	/// <summary>The enabled components of type T on active objects in the scene.</summary>
	public static T[] FindActive<T>() where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => !(c is Behaviour b) || b.enabled).ToArray();
	}
}

/// <summary>A sprite drawn from an atlas by name; it keeps its atlas, sprite name and alpha (drawing is plain).</summary>
public class UISprite : MonoBehaviour
{
	public UIAtlas atlas;
	public string spriteName = "";
	public float alpha = 1f;
}

/// <summary>An atlas: the named sprites packed in one texture.</summary>
public class UIAtlas : MonoBehaviour
{
	public class Sprite
	{
		public string name = "";
	}

	public List<Sprite> spriteList = new List<Sprite>();
}
