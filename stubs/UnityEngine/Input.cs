// Stand-in for the Unity engine (UnityEngine): Input and Screen, fed by the host through EngineDriver's frames.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Input holds touches and keys queued by the host and applies them in NextFrame. Ended touches
	/// are dropped, the others become Stationary, queued touches merge by finger id, finger 0
	/// drives the mouse and button 0, and down and up sets last a single frame. MouseEvents then
	/// uses these to send mouse messages.
	/// </summary>
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }
	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		Mouse0 = 323, Mouse1, Mouse2
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed defaults that only an assignment changes, where Unity reports the real
		/// display through read-only properties.
		/// </summary>
		public static int width = 1024;
		public static int height = 768;
		public static float dpi = 132f;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft = true, autorotateToLandscapeRight = true;
		public static int sleepTimeout;
	}

	public static class Input
	{
		static readonly List<Touch> current = new List<Touch>();
		static readonly List<Touch> queued = new List<Touch>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly List<(KeyCode key, bool press)> queuedKeys = new List<(KeyCode, bool)>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static Vector3 mouse;

		public static Vector3 acceleration = new Vector3(0, 0, -1);
		public static DeviceOrientation deviceOrientation = DeviceOrientation.LandscapeLeft;
		public static bool multiTouchEnabled = true;
		public static Vector3 mousePosition { get { return mouse; } }
		public static Touch[] touches { get { return current.ToArray(); } }
		public static int touchCount { get { return current.Count; } }
		public static Touch GetTouch(int index) { return current[index]; }

		public static bool GetKey(KeyCode key) { return held.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
		public static bool GetMouseButton(int button) { return held.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An axis the host never set gives 0 here, unlike Unity, which throws for an axis that is
		/// not set up.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }

		/// <summary>Host side: a finger event for the next frame (a finger 0 event also moves mouse button 0, as on a device).</summary>
		public static void QueueTouch(int fingerId, Vector2 position, TouchPhase phase) { queued.Add(new Touch { fingerId = fingerId, position = position, phase = phase, tapCount = 1 }); }
		/// <summary>Host side: a key press or release for the next frame.</summary>
		public static void QueueKey(KeyCode key, bool press) { queuedKeys.Add((key, press)); }
		/// <summary>Host side: an axis value from the next frame on.</summary>
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

		internal static void Reset()
		{
			current.Clear(); queued.Clear(); held.Clear(); down.Clear(); up.Clear(); queuedKeys.Clear(); axes.Clear();
			mouse = Vector3.zero; acceleration = new Vector3(0, 0, -1); deviceOrientation = DeviceOrientation.LandscapeLeft;
		}
		internal static void NextFrame()
		{
			down.Clear(); up.Clear();
			current.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
			for (int i = 0; i < current.Count; i++)
			{
				var t = current[i];
				t.phase = TouchPhase.Stationary; t.deltaPosition = Vector2.zero;
				current[i] = t;
			}
			foreach (var t in queued)
			{
				int i = current.FindIndex(c => c.fingerId == t.fingerId);
				var touch = t;
				touch.deltaTime = Time.deltaTime;
				if (i >= 0) { touch.deltaPosition = t.position - current[i].position; current[i] = touch; }
				else current.Add(touch);
				if (t.fingerId == 0)
				{
					mouse = new Vector3(t.position.x, t.position.y, 0);
					if (t.phase == TouchPhase.Began) Press(KeyCode.Mouse0, true);
					if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) Press(KeyCode.Mouse0, false);
				}
			}
			queued.Clear();
			foreach (var k in queuedKeys) Press(k.key, k.press);
			queuedKeys.Clear();
		}
		static void Press(KeyCode key, bool press)
		{
			if (press && held.Add(key)) down.Add(key);
			if (!press && held.Remove(key)) up.Add(key);
		}
	}

	/// <summary>OnMouseDown, OnMouseDrag and OnMouseUp for the collider under the pointer, as the engine sends them.</summary>
	static class MouseEvents
	{
		static GameObject pressed;
		internal static void Process()
		{
			if (Input.GetMouseButtonDown(0))
			{
				var hit = Physics.PickAtScreen(Input.mousePosition);
				pressed = hit != null ? hit.gameObject : null;
				if (pressed != null) pressed.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
			}
			else if (Input.GetMouseButton(0) && pressed) pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
			if (Input.GetMouseButtonUp(0) && pressed)
			{
				var target = pressed;
				pressed = null;
				target.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
				var hit = Physics.PickAtScreen(Input.mousePosition);
				if (hit != null && hit.gameObject == target) target.SendMessage("OnMouseUpAsButton", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
}
