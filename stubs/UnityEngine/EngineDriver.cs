// Stand-in for the Unity engine (UnityEngine): the player loop. The host and tests use it to run frames
// with a fixed time step, feed input and register the scene and prefab builders that stand for the engine's assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineDriver
	{
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<(MonoBehaviour mb, string name, float at, float repeat)> invokes = new List<(MonoBehaviour, string, float, float)>();
		static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
		static readonly List<(string name, AsyncOperation op)> levelQueue = new List<(string, AsyncOperation)>();
		static readonly List<WeakReference<Object>> assets = new List<WeakReference<Object>>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static int deferring;

		/// <summary>Scene builders by scene name: each builds the scene's objects as the engine would load them.</summary>
		public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
		/// <summary>Prefab builders by their Resources path (without extension).</summary>
		public static readonly Dictionary<string, Func<GameObject>> Prefabs = new Dictionary<string, Func<GameObject>>();
		/// <summary>Every line the game logged, and each exception it threw in a message or coroutine.</summary>
		public static readonly List<string> LogLines = new List<string>();
		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static float FixedStep = 1f / 30f;
		public static bool QuitRequested;
		internal static bool BuildingAsset;
		internal static int frame;

		/// <summary>Forgets every object, scene state and timer: a fresh player for the next run.</summary>
		public static void Reset()
		{
			// Objects of the last run are gone, so the game's static references to them read as null.
			foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
			objects.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); levelQueue.Clear(); assets.Clear();
			Scenes.Clear(); Prefabs.Clear(); LogLines.Clear(); Exceptions.Clear();
			QuitRequested = false; frame = 0; deferring = 0; BuildingAsset = false;
			Time.Reset(); Input.Reset(); PlayerPrefs.Reset(); Resources.Reset(); Microphone.Reset(); Application.loadedLevelName = "";
		}

		public static void Log(string line)
		{
			LogLines.Add(line);
			Console.Out.WriteLine(line);
		}

		// ---- objects ----
		internal static void Register(GameObject go) { if (!go.isAsset) objects.Add(go); }
		internal static void RegisterAsset(Object o) { assets.Add(new WeakReference<Object>(o)); }
		public static IEnumerable<GameObject> LiveObjects() { return objects.Where(o => !o.destroyed).ToList(); }
		internal static IEnumerable<Object> Assets()
		{
			assets.RemoveAll(w => !w.TryGetTarget(out _));
			foreach (var w in assets) if (w.TryGetTarget(out var o) && !o.destroyed) yield return o;
		}
		internal static IEnumerable<Object> SceneObjects(Type type, bool includeInactive)
		{
			foreach (var go in LiveObjects())
			{
				if (!includeInactive && !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) yield return go;
				foreach (var c in go.components.ToList())
					if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
			}
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
				foreach (var a in Assets()) if (type.IsInstanceOfType(a)) yield return a;
		}

		/// <summary>Builds a scene or prefab: its objects wake only once the builder has set every field.</summary>
		public static void Build(Action builder)
		{
			deferring++;
			try { builder(); }
			finally { deferring--; }
			if (deferring == 0) foreach (var go in LiveObjects()) foreach (var c in go.components.ToList()) RefreshComponent(c);
		}
		public static GameObject BuildPrefab(Func<GameObject> builder)
		{
			bool was = BuildingAsset;
			BuildingAsset = true;
			try { return builder(); }
			finally { BuildingAsset = was; }
		}

		internal static void ComponentAdded(Component c) { RefreshComponent(c); }
		internal static void RefreshActive(GameObject go)
		{
			foreach (var t in go.transform.AllInHierarchy().ToList())
				foreach (var c in t.gameObject.components.ToList()) RefreshComponent(c);
		}
		internal static void RefreshComponent(Component c)
		{
			var b = c as Behaviour;
			var go = c.owner;
			if (b == null || go == null || go.isAsset || deferring > 0 || c.destroyed) return;
			bool active = go.activeInHierarchy;
			var mb = b as MonoBehaviour;
			if (active && !b.awoken)
			{
				b.awoken = true;
				if (mb != null) Call(mb, "Awake");
			}
			bool on = active && b.enabled;
			if (on != b.notifiedEnabled && b.awoken)
			{
				b.notifiedEnabled = on;
				if (mb != null) Call(mb, on ? "OnEnable" : "OnDisable");
				else b.EngineEnabled(on);
			}
			if (!active && mb != null) StopCoroutines(mb, co => true);
		}

		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add((obj, Time.time + t)); }
		/// <summary>
		/// Given a Transform, this destroys that Transform's whole game object; Unity refuses to
		/// destroy a Transform component and only logs an error.
		/// </summary>
		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			if (obj is GameObject go)
			{
				foreach (var t in go.transform.AllInHierarchy().Reverse().ToList())
				{
					foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
					t.gameObject.destroyed = true;
				}
				go.transform.parent?.children.Remove(go.transform);
				objects.RemoveAll(o => o.destroyed);
			}
			else if (obj is Transform tr) DestroyNow(tr.gameObject);
			else if (obj is Component c)
			{
				DestroyComponent(c);
				c.owner.components.Remove(c);
			}
			else obj.destroyed = true;
		}
		static void DestroyComponent(Component c)
		{
			var b = c as Behaviour;
			var mb = c as MonoBehaviour;
			if (b != null && b.notifiedEnabled)
			{
				b.notifiedEnabled = false;
				if (mb != null) Call(mb, "OnDisable"); else b.EngineEnabled(false);
			}
			if (mb != null)
			{
				if (mb.awoken) Call(mb, "OnDestroy");
				StopCoroutines(mb, co => true);
				CancelInvoke(mb, null);
			}
			c.destroyed = true;
		}

		// ---- instantiate ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is Component comp)
			{
				var goCopy = (GameObject)Clone(comp.gameObject, position, rotation);
				return goCopy.components[comp.gameObject.components.IndexOf(comp)];
			}
			if (!(original is GameObject src))
			{
				var copy = original.Copy();
				copy.name = original.name + "(Clone)";
				RegisterAsset(copy);
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject root = null;
			deferring++;
			bool wasAsset = BuildingAsset;
			BuildingAsset = false;
			try
			{
				root = CloneTree(src.transform, null, map).gameObject;
				foreach (var pair in map)
					if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			}
			finally { deferring--; BuildingAsset = wasAsset; }
			root.name = src.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			if (deferring == 0) RefreshActive(root);
			return root;
		}
		static Transform CloneTree(Transform src, Transform parent, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { tag = src.gameObject.tag, layer = src.gameObject.layer };
			go.activeSelfFlag = src.gameObject.activeSelfFlag;
			var t = go.transform;
			map[src.gameObject] = go;
			map[src] = t;
			if (parent != null) { t.SetParent(parent, false); }
			t.localPosition = src.localPosition; t.localRotation = src.localRotation; t.localScale = src.localScale;
			foreach (var c in src.gameObject.components)
			{
				if (c is Transform || c.destroyed) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.AttachComponent(copy);
				map[c] = copy;
			}
			foreach (var child in src.children) CloneTree(child, t, map);
			return t;
		}
		static readonly Type[] engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (var type = from.GetType(); type != null && !engineBases.Contains(type); type = type.BaseType)
			{
				bool engineType = type.Assembly == typeof(Object).Assembly || type.Assembly.GetName().Name == "Plugins";
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engineType && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.IsInitOnly || !engineType && f.IsDefined(typeof(NonSerializedAttribute))) continue;
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
			if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
		}
		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out var n) ? n : o;
			// An entry of a game's own serializable class (an inspector array's element) is copied, its references remapped.
			var type = value?.GetType();
			if (type != null && type.IsClass && type.IsDefined(typeof(SerializableAttribute), false) && !type.Assembly.GetName().Name.StartsWith("System") && type.Assembly != typeof(object).Assembly)
			{
				var entry = Activator.CreateInstance(type, true);
				// Only public fields of such an entry are copied, so its private [SerializeField]
				// fields keep their constructor values in the clone; Unity's serializer copies
				// those as well.
				foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(entry, Remap(f.GetValue(value), map));
				return entry;
			}
			if (value is Array arr)
			{
				var copy = (Array)arr.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(Remap(item, map));
				return copy;
			}
			// Any other reference, such as a dictionary or an instance of a class without
			// [Serializable], is handed over as the same object, so original and clone share it;
			// Unity does not serialize such fields, so its clone keeps the field's initial value.
			return value;
		}

		// ---- messages ----
		internal static MethodInfo FindMethod(Type type, string name, int args)
		{
			var key = (type, name, args);
			if (methods.TryGetValue(key, out var m)) return m;
			for (var t = type; t != null && m == null; t = t.BaseType)
			{
				var found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod).ToList();
				// When no overload has the requested parameter count, the first one found is used.
				// A one-parameter method called without a value then receives null, which
				// reflection turns into its type's default. Unity reports an error instead of
				// calling it.
				m = found.FirstOrDefault(x => x.GetParameters().Length == args) ?? found.FirstOrDefault();
			}
			return methods[key] = m;
		}
		internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool hasArg = false)
		{
			var m = FindMethod(mb.GetType(), name, hasArg ? 1 : 0);
			if (m == null) return false;
			try
			{
				object[] args = m.GetParameters().Length == 1 ? new[] { arg } : new object[0];
				var result = m.Invoke(mb, args);
				if (result is IEnumerator routine) StartCoroutine(mb, routine, name);
			}
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			return true;
		}
		internal static void LogException(Exception e)
		{
			Exceptions.Add(e);
			Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}
		internal static void Send(GameObject[] targets, string name, object value, SendMessageOptions options, string kind = "SendMessage")
		{
			bool received = false;
			foreach (var go in targets)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (var c in go.components.ToList())
					if (c is MonoBehaviour mb && !mb.destroyed) received |= Call(mb, name, value, value != null);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError(kind + " " + name + " has no receiver!");
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (routine == null) return null;
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, root = routine, methodName = name };
			co.stack.Push(routine);
			coroutines.Add(co);
			Advance(co);
			return co;
		}
		static void Advance(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { LogException(e); co.done = true; break; }
				if (!more)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var y = top.Current;
				if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = y;
				co.yieldFrame = frame;
				if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
				return;
			}
			coroutines.Remove(co);
			// A coroutine that yielded this one goes on at once, in the same frame.
			foreach (var waiting in coroutines.Where(c => c.wait == co && !c.done).ToList()) Advance(waiting);
		}
		enum Phase { Fixed, Update, EndOfFrame }
		static bool Ready(Coroutine co, Phase phase)
		{
			bool later = frame > co.yieldFrame;
			switch (co.wait)
			{
				case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
				case WaitForFixedUpdate _: return phase == Phase.Fixed && later;
				case WaitForSeconds _: return phase == Phase.Update && later && Time.time >= co.waitUntil - 1e-5f;
				case Coroutine other: return phase == Phase.Update && other.done;
				case AsyncOperation op: return phase == Phase.Update && op.isDone;
				default: return phase == Phase.Update && later;
			}
		}
		static void Resume(Phase phase)
		{
			foreach (var co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed) { co.done = true; coroutines.Remove(co); continue; }
				if (coroutines.Contains(co) && Ready(co, phase)) Advance(co);
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (var co in coroutines.Where(c => c.owner == (object)owner && which(c)).ToList())
			{
				co.done = true;
				coroutines.Remove(co);
			}
		}
		internal static void AddInvoke(MonoBehaviour mb, string name, float delay, float repeat) { invokes.Add((mb, name, Time.time + delay, repeat)); }
		internal static void CancelInvoke(MonoBehaviour mb, string name) { invokes.RemoveAll(i => i.mb == (object)mb && (name == null || i.name == name)); }
		internal static bool IsInvoking(MonoBehaviour mb, string name) { return invokes.Any(i => i.mb == (object)mb && (name == null || i.name == name)); }
		static void RunInvokes()
		{
			foreach (var inv in invokes.ToList())
			{
				if (inv.at > Time.time + 1e-5f || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.mb.destroyed) continue;
				if (inv.repeat >= 0) invokes.Add((inv.mb, inv.name, inv.at + Math.Max(inv.repeat, FixedStep), inv.repeat));
				if (!Call(inv.mb, inv.name)) Debug.LogError("Trying to Invoke method: " + inv.mb.GetType().Name + "." + inv.name + " couldn't be called.");
			}
		}

		// ---- levels ----
		internal static AsyncOperation QueueLevel(string name, bool additive)
		{
			var op = additive ? new AsyncOperation() : null;
			levelQueue.Add((name, op));
			return op;
		}
		/// <summary>Loads a scene now, as the engine does when a queued level load comes due.</summary>
		public static void LoadLevelNow(string name, bool additive = false)
		{
			if (!Scenes.TryGetValue(name, out var builder))
			{
				Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			if (!additive)
			{
				foreach (var go in LiveObjects()) if (go.transform.parent == null && !go.persistent) DestroyNow(go);
				Application.loadedLevelName = name;
			}
			Build(builder);
		}

		// ---- the frame ----
		static IEnumerable<MonoBehaviour> Running()
		{
			return LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>())
				.Where(m => m.isActiveAndEnabled).ToList();
		}
		// A behaviour made since this frame's Starts (by a Start, a touch or a coroutine) waits for its Start next frame.
		static void CallAll(string message)
		{
			foreach (var mb in Running()) if (mb.isActiveAndEnabled && mb.started) Call(mb, message);
		}

		/// <summary>Runs one frame of FixedStep seconds.</summary>
		public static void Step()
		{
			frame++;
			Time.Advance(FixedStep);
			Input.NextFrame();
			foreach (var mb in Running()) if (!mb.started && mb.isActiveAndEnabled) { mb.started = true; Call(mb, "Start"); }
			// FixedUpdate and the WaitForFixedUpdate resumptions run exactly once per step while
			// timeScale is above zero; Unity runs them zero or more times a frame to keep pace
			// with its fixed timestep.
			if (Time.timeScale > 0) { CallAll("FixedUpdate"); Resume(Phase.Fixed); }
			MouseEvents.Process();
			CallAll("Update");
			RunInvokes();
			Resume(Phase.Update);
			CallAll("LateUpdate");
			// Rendering draws nothing, but each camera's scripts hear OnPostRender, cameras in depth order.
			foreach (var cam in Camera.allCameras.OrderBy(c => c.depth))
				foreach (var mb in cam.GetComponents<MonoBehaviour>()) if (mb.isActiveAndEnabled) Call(mb, "OnPostRender");
			GUI.RunOnGUI(Running());
			Resume(Phase.EndOfFrame);
			// Due destroys run only at the very end of the step, after OnPostRender, OnGUI and
			// end-of-frame coroutines; Unity completes pending destroys before rendering.
			foreach (var d in destroyQueue.ToList())
				if (d.at <= Time.time + 1e-5f) { destroyQueue.Remove(d); DestroyNow(d.obj); }
			while (levelQueue.Count > 0)
			{
				var (name, op) = levelQueue[0];
				levelQueue.RemoveAt(0);
				LoadLevelNow(name, op != null);
				// The additive load's operation reports done at the end of the same step that
				// loads it, with no frame in between; Unity's asynchronous loads finish in a later
				// frame.
				if (op != null) op.isDone = true;
			}
		}
		public static void Run(float seconds)
		{
			for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += FixedStep) Step();
		}
		/// <summary>Sends OnApplicationPause or OnApplicationQuit as the device would.</summary>
		public static void SendToAll(string message, object arg = null)
		{
			foreach (var mb in Running()) Call(mb, message, arg, arg != null);
		}
	}
}
