// Stand-in for the Unity engine (UnityEngine): Object, the base of scene objects and assets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[Flags] public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum Space { World, Self }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type type) { m_Type0 = type; }
	}
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }

	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal bool destroyed;
		string objName = "";
		public HideFlags hideFlags;

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return id; }
		internal Object Copy() { var o = (Object)MemberwiseClone(); o.id = ++nextId; o.destroyed = false; return o; }
		public Object() { if (!(this is GameObject) && !(this is Component)) EngineDriver.RegisterAsset(this); }
		public override int GetHashCode() { return id; }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, b)) return true;
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return false;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineDriver.QueueDestroy(obj, t); }
		public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineDriver.DestroyNow(obj); }
		/// <summary>
		/// The flag is ignored here; Unity refuses to destroy an asset through DestroyImmediate
		/// unless allowDestroyingAssets is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { DestroyImmediate(obj); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}

		public static Object Instantiate(Object original) { return EngineDriver.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return EngineDriver.Clone(original, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)EngineDriver.Clone(original, null, null); }

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) { return Typed(EngineDriver.SceneObjects(type, false), type); }
		static Object[] Typed(IEnumerable<Object> found, Type type)
		{
			var list = found.ToList();
			var array = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), list.Count);
			list.CopyTo(array);
			return array;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return EngineDriver.SceneObjects(typeof(T), false).Cast<T>().ToArray(); }
		public static Object[] FindSceneObjectsOfType(Type type) { return Typed(EngineDriver.SceneObjects(type, false), type); }
	}
}
