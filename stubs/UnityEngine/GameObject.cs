// Stand-in for the Unity engine (UnityEngine): GameObject, a named holder of components in the scene.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// GameObject keeps its components in a list whose first entry is the Transform attached in the
	/// constructor, which the transform getter reads back as entry zero. Component lookups skip
	/// destroyed components, whether an object is active in the hierarchy is worked out up the
	/// parent chain, and Find and the tag searches run over EngineDriver's live objects.
	/// </summary>
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool persistent;
		internal bool isAsset;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineDriver.BuildingAsset;
			var t = new Transform();
			AttachComponent(t);
			EngineDriver.Register(this);
			foreach (var c in components) AddComponent(c);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { var p = transform.parent; return activeSelfFlag && !destroyed && (p == null || p.gameObject.activeInHierarchy); }
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			EngineDriver.RefreshActive(this);
		}
		public void SetActiveRecursively(bool state)
		{
			foreach (var t in transform.AllInHierarchy()) t.gameObject.activeSelfFlag = state;
			EngineDriver.RefreshActive(this);
		}
		public bool CompareTag(string t) { return tag == t; }

		internal void AttachComponent(Component c)
		{
			c.owner = this;
			c.name = name;
			components.Add(c);
		}
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			AttachComponent(c);
			EngineDriver.ComponentAdded(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public Component GetComponentInChildren(Type type) { return GetComponentsInChildren(type, false).FirstOrDefault(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>(false).FirstOrDefault(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return transform.AllInHierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.AllInHierarchy().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			EngineDriver.Send(new[] { this }, methodName, value, options);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			EngineDriver.Send(transform.AllInHierarchy().Select(t => t.gameObject).Where(g => g.activeInHierarchy).ToArray(), methodName, parameter, options);
		}
		public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }

		public static GameObject Find(string name)
		{
			string[] path = name.Trim('/').Split('/');
			foreach (var go in EngineDriver.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != path[path.Length - 1]) continue;
				var t = go.transform;
				bool ok = true;
				for (int i = path.Length - 2; i >= 0 && ok; i--)
				{
					t = t.parent;
					ok = t != null && t.name == path[i];
				}
				if (ok && (!name.StartsWith("/") || t.parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return EngineDriver.LiveObjects().Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		/// <summary>
		/// Capsule and Cylinder get a BoxCollider in this stub, where Unity gives both a
		/// CapsuleCollider.
		/// </summary>
		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var go = new GameObject(type.ToString());
			var filter = go.AddComponent<MeshFilter>();
			filter.mesh = Mesh.Primitive(type);
			// Returns an empty array for a tag that was never defined, where Unity throws.
			go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
			if (type == PrimitiveType.Sphere) go.AddComponent<SphereCollider>();
			else if (type == PrimitiveType.Plane || type == PrimitiveType.Quad) go.AddComponent<MeshCollider>();
			else go.AddComponent<BoxCollider>();
			return go;
		}
	}
}
