// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI (GUI, GUILayout, Event), written from the
// game's callers. It draws nothing; controls answer the host's pointer and keys as the engine's would, and each
// control drawn is kept in GUI.LastControls for the host to show and tap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum EventType { MouseDown, MouseUp, KeyDown, Repaint, Used }

	public class Event
	{
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
		// In GUI coordinates: pixels from the top-left corner of the screen.
		public Vector2 mousePosition;
		public void Use() { type = EventType.Used; }
	}

	/// <summary>One control drawn in the last OnGUI pass; Rect is in GUI coordinates (y down from the screen's top).</summary>
	public class GUIControl
	{
		public string Kind, Text;
		public Rect Rect;
		public bool On;
		public override string ToString() { return Kind + " \"" + Text + "\"" + (On ? " (on)" : ""); }
	}

	public static class GUI
	{
		public static bool changed;
		public static readonly List<GUIControl> LastControls = new List<GUIControl>();
		static readonly List<(string control, string text)> typing = new List<(string, string)>();
		static readonly Stack<(Vector2 offset, Rect clip)> groups = new Stack<(Vector2, Rect)>();
		static Vector2 offset;
		internal static Rect clip;
		static string lastLabel;
		internal static MonoBehaviour drawing;

		/// <summary>Host side: text typed into the text field showing controlText, or the one right after the label controlText, in the next frame.</summary>
		public static void TypeText(string controlText, string text) { typing.Add((controlText, text)); }

		// One OnGUI pass per input event of the frame (mouse down, mouse up, each key pressed), or a repaint when there is none.
		internal static void RunOnGUI(IEnumerable<MonoBehaviour> running)
		{
			var mouse = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			var events = new List<Event>();
			if (Input.GetMouseButtonDown(0)) events.Add(new Event { type = EventType.MouseDown, mousePosition = mouse });
			if (Input.GetMouseButtonUp(0)) events.Add(new Event { type = EventType.MouseUp, mousePosition = mouse });
			foreach (KeyCode k in Enum.GetValues(typeof(KeyCode)))
				if (k != KeyCode.None && k < KeyCode.Mouse0 && Input.GetKeyDown(k)) events.Add(new Event { type = EventType.KeyDown, keyCode = k, mousePosition = mouse });
			if (events.Count == 0) events.Add(new Event { type = EventType.Repaint, mousePosition = mouse });
			var guis = running.Where(mb => EngineDriver.FindMethod(mb.GetType(), "OnGUI", 0) != null).ToList();
			LastControls.Clear();
			foreach (var e in events)
			{
				Event.current = e;
				LastControls.Clear();
				foreach (var mb in guis)
				{
					if (!mb.isActiveAndEnabled) continue;
					groups.Clear();
					offset = Vector2.zero;
					clip = new Rect(0, 0, Screen.width, Screen.height);
					lastLabel = null;
					changed = false;
					drawing = mb;
					GUILayout.Begin();
					EngineDriver.Call(mb, "OnGUI");
				}
			}
			drawing = null;
			Event.current = null;
			typing.Clear();
		}

		internal static Rect Intersect(Rect a, Rect b)
		{
			return Rect.MinMaxRect(Math.Max(a.xMin, b.xMin), Math.Max(a.yMin, b.yMin), Math.Max(Math.Max(a.xMin, b.xMin), Math.Min(a.xMax, b.xMax)), Math.Max(Math.Max(a.yMin, b.yMin), Math.Min(a.yMax, b.yMax)));
		}
		internal static Rect ToScreen(Rect r) { return new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height); }

		// Records a control at a rect in screen GUI coordinates and tells whether this pass's mouse-up landed on it.
		internal static bool Control(string kind, string text, Rect screenRect, bool on = false)
		{
			var visible = Intersect(screenRect, clip);
			if (visible.width <= 0f || visible.height <= 0f) return false;
			LastControls.Add(new GUIControl { Kind = kind, Text = text, Rect = visible, On = on });
			if (kind == "Label") lastLabel = text;
			var e = Event.current;
			return e != null && e.type == EventType.MouseUp && visible.Contains(e.mousePosition);
		}
		internal static string Typed(string text, Rect screenRect)
		{
			Control("TextField", text, screenRect);
			int i = typing.FindIndex(t => t.control == text || t.control == lastLabel);
			if (i < 0) return text;
			var typed = typing[i].text;
			typing.RemoveAt(i);
			if (typed != text) changed = true;
			return typed;
		}

		public static bool Button(Rect position, string text) { return Control("Button", text, ToScreen(position)); }
		public static void Label(Rect position, string text) { Control("Label", text, ToScreen(position)); }
		public static void Box(Rect position, string text) { Control("Box", text, ToScreen(position)); }

		public static void BeginGroup(Rect position)
		{
			groups.Push((offset, clip));
			var r = ToScreen(position);
			clip = Intersect(clip, r);
			offset = r.position;
		}
		public static void EndGroup()
		{
			if (groups.Count > 0) (offset, clip) = groups.Pop();
		}
	}

	public sealed class GUILayoutOption
	{
		internal float? width;
	}

	// A plain layout: in a vertical run each control takes a row of RowHeight pixels and the run's width; in a
	// horizontal run the controls share the width equally, after those given an explicit width (counted on the last pass).
	public static class GUILayout
	{
		const float RowHeight = 30f;
		class Group
		{
			public bool horizontal, isArea;
			public Rect rect;
			public float cursor;
			public int key, flexible;
			public float fixedWidth;
			public Rect savedClip;
		}
		static readonly Stack<Group> groups = new Stack<Group>();
		static readonly Dictionary<(int, int), (int flexible, float fixedWidth)> lastRuns = new Dictionary<(int, int), (int, float)>();
		static int runs;

		internal static void Begin()
		{
			groups.Clear();
			runs = 0;
			groups.Push(new Group { rect = GUI.ToScreen(new Rect(0, 0, Screen.width, Screen.height)), savedClip = GUI.clip });
		}

		static Rect Next(GUILayoutOption[] options, float height = RowHeight)
		{
			float? width = options?.LastOrDefault(o => o.width.HasValue)?.width;
			var g = groups.Peek();
			Rect r;
			if (g.horizontal)
			{
				if (width.HasValue) g.fixedWidth += width.Value; else g.flexible++;
				float share = 0f;
				if (!width.HasValue)
				{
					var last = lastRuns.TryGetValue((GUI.drawing.GetInstanceID(), g.key), out var l) ? l : (g.flexible, g.fixedWidth);
					share = Math.Max(0f, (g.rect.width - last.fixedWidth) / Math.Max(1, last.flexible));
				}
				r = new Rect(g.rect.x + g.cursor, g.rect.y, width ?? share, g.rect.height);
				g.cursor += r.width;
			}
			else
			{
				r = new Rect(g.rect.x, g.rect.y + g.cursor, width ?? g.rect.width, height);
				g.cursor += height;
			}
			return r;
		}

		public static void BeginArea(Rect screenRect)
		{
			var r = GUI.ToScreen(screenRect);
			groups.Push(new Group { rect = r, isArea = true, savedClip = GUI.clip });
			GUI.clip = GUI.Intersect(GUI.clip, r);
		}
		public static void EndArea() { Pop(); }
		static void Pop()
		{
			if (groups.Count <= 1) return;
			var g = groups.Pop();
			GUI.clip = g.savedClip;
			if (g.horizontal) lastRuns[(GUI.drawing.GetInstanceID(), g.key)] = (g.flexible, g.fixedWidth);
		}

		public static void BeginHorizontal()
		{
			var r = Next(null);
			groups.Push(new Group { rect = r, horizontal = true, key = runs++, savedClip = GUI.clip });
		}
		public static void EndHorizontal() { Pop(); }

		// The view takes the rest of its run; its content scrolls by the position given, which only the caller changes.
		public static Vector2 BeginScrollView(Vector2 scrollPosition)
		{
			var g = groups.Peek();
			Rect view = g.horizontal ? Next(null) : Next(null, Math.Max(0f, g.rect.height - g.cursor));
			groups.Push(new Group { rect = new Rect(view.x - scrollPosition.x, view.y - scrollPosition.y, view.width, float.MaxValue / 4), savedClip = GUI.clip });
			GUI.clip = GUI.Intersect(GUI.clip, view);
			return scrollPosition;
		}
		public static void EndScrollView() { Pop(); }

		public static GUILayoutOption Width(float width) { return new GUILayoutOption { width = width }; }

		public static void Label(string text, params GUILayoutOption[] options) { GUI.Control("Label", text, Next(options)); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Control("Button", text, Next(options)); }
		public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Typed(text, Next(options)); }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options)
		{
			if (!GUI.Control("Toggle", text, Next(options), value)) return value;
			GUI.changed = true;
			return !value;
		}
		public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
		{
			int columns = Math.Max(1, xCount), rows = (texts.Length + columns - 1) / columns;
			var r = Next(options, rows * RowHeight);
			float w = r.width / columns;
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
				if (GUI.Control("SelectionGrid", texts[i], new Rect(r.x + i % columns * w, r.y + i / columns * RowHeight, w, RowHeight), i == selected)) result = i;
			if (result != selected) GUI.changed = true;
			return result;
		}
	}
}
