// Small helpers the scene builders use to lay out objects as the engine would deserialize them.
using System;
using UnityEngine;

namespace Host
{
	public static class SceneKit
	{
		public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
		{
			var go = new GameObject(name);
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			return go;
		}

		public static T Add<T>(GameObject go, Action<T> set = null) where T : Component
		{
			var c = go.GetComponent<T>() ?? go.AddComponent<T>();
			set?.Invoke(c);
			return c;
		}

		/// <summary>An orthographic camera looking along +Z from z = -10 at (x, y).</summary>
		public static Camera Camera(string name, float x, float y, float size, float depth, string tag = "Untagged")
		{
			var go = Obj(name, null, x, y, -10);
			go.tag = tag;
			return Add<Camera>(go, c => { c.orthographic = true; c.orthographicSize = size; c.depth = depth; });
		}

		/// <summary>A flat picture (quad mesh and renderer) of w x h units at (x, y, z), with a collider when it can be touched.</summary>
		public static GameObject Picture(string name, Transform parent, float x, float y, float w, float h, bool touchable = false, float z = 0)
		{
			var go = GameObject.CreatePrimitive(PrimitiveType.Quad);
			go.name = name;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, z);
			go.transform.localScale = new Vector3(w, h, 1);
			go.GetComponent<Renderer>().sharedMaterial.name = name;
			if (!touchable) UnityEngine.Object.DestroyImmediate(go.GetComponent<Collider>());
			return go;
		}

		/// <summary>An EZ GUI control on a touchable w x h picture, its tap wired by the scene to a method of a script.</summary>
		public static T WiredButton<T>(string name, Transform parent, float x, float y, float w, float h, MonoBehaviour script = null, string method = "", float z = 0) where T : UIControl
		{
			return Add<T>(Picture(name, parent, x, y, w, h, true, z), c => { c.scriptWithMethodToInvoke = script; c.methodToInvoke = method; });
		}

		/// <summary>An invisible EZ GUI control (a box collider of w x h), wired to a method when one is given.</summary>
		public static T Control<T>(string name, Transform parent, float x, float y, float w, float h, MonoBehaviour script = null, string method = "") where T : UIControl
		{
			var go = Obj(name, parent, x, y);
			Add<BoxCollider>(go, b => b.size = new Vector3(w, h, 1));
			return Add<T>(go, c => { c.scriptWithMethodToInvoke = script; c.methodToInvoke = method; });
		}

		/// <summary>A blank placeholder for a sound the scene references.</summary>
		public static AudioClip Clip(string name, float seconds = 1f)
		{
			var clip = AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
			return clip;
		}
	}
}
