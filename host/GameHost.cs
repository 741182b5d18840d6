// The engine player's part: starts the game, runs frames and turns typed commands into input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Host
{
	public class GameHost
	{
		public readonly HostOptions Options;
		public bool Quit { get { return EngineDriver.QuitRequested; } }

		public GameHost(HostOptions options) { Options = options; }

		/// <summary>The Assets folder beside Storybook.csproj, looked for from the working folder and from the program's.</summary>
		public static string FindAssets()
		{
			foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
				for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
					if (File.Exists(Path.Combine(dir.FullName, "Storybook.csproj"))) return Path.Combine(dir.FullName, "Assets");
			return Path.GetFullPath("Assets");
		}

		public void Start()
		{
			EngineDriver.Reset();
			Screen.width = Options.Iphone ? 1136 : 1024;
			Screen.height = Options.Iphone ? 640 : 768;
			Application.platform = Options.Platform;
			Application.persistentDataPath = Options.DataDir;
			Directory.CreateDirectory(Options.DataDir);
			Application.dataPath = FindAssets();
			Microphone.SourceFile = Options.MicFile;
			SceneRegistry.RegisterAll();
			EngineDriver.LoadLevelNow(Options.Scene);
			EngineDriver.Step();
		}

		public void Stop() { Application.Quit(); }

		public void Execute(string line)
		{
			var parts = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) return;
			string arg = parts.Length > 1 ? parts[1].Trim() : "";
			switch (parts[0])
			{
				case "wait":
					if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
						Console.WriteLine("wait takes a number of seconds, e.g. wait 2");
					else EngineDriver.Run(seconds);
					break;
				case "tap": Tap(arg); break;
				case "press": Press(arg); break;
				case "release": Release(arg); break;
				case "drag":
					var ends = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (ends.Length != 2) Console.WriteLine("drag takes two places (object names or x,y screen points), e.g. drag Piece1 512,300");
					else Drag(ends[0], ends[1]);
					break;
				case "key":
					if (!Enum.TryParse(arg, true, out KeyCode key)) Console.WriteLine("Unknown key '" + arg + "' (e.g. Escape, Space)");
					else Key(key);
					break;
				case "shake": Shake(); break;
				case "type":
					var words = arg.Split(' ', 2);
					Type(words[0], words.Length > 1 ? words[1] : "");
					break;
				case "answer":
					if (EtceteraAndroid.AnswerAlert(arg)) EngineDriver.Step();
					break;
				case "link": Link(arg); break;
				case "mic":
					if (arg == "") { Console.WriteLine("mic takes a WAV file, e.g. mic speech.wav"); break; }
					Microphone.SourceFile = Path.GetFullPath(arg);
					if (!File.Exists(Microphone.SourceFile)) Console.WriteLine("No file '" + arg + "': the microphone hears silence.");
					break;
				case "look": Console.Write(Look()); break;
				case "quit": Stop(); break;
				default: Console.WriteLine("Unknown command '" + parts[0] + "'. Commands: " + Commands); break;
			}
		}

		public const string Commands = "wait SECONDS, tap NAME, press NAME, release [NAME], drag FROM TO, key NAME, shake, type NAME TEXT, answer BUTTON, link URL, mic FILE.wav, look, quit";
		Vector2 fingerAt;

		/// <summary>An object's name, or an "x,y" screen point.</summary>
		public static Vector2? PlaceOf(string place)
		{
			var xy = place.Split(',');
			if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
				&& float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return new Vector2(x, y);
			return ScreenPointOf(place);
		}
		Vector2? Where(string place)
		{
			var p = PlaceOf(place);
			if (p == null) Console.WriteLine("Nothing named '" + place + "' is on screen.");
			return p;
		}

		/// <summary>A finger down on a place, held until Release.</summary>
		public bool Press(string place)
		{
			var p = Where(place);
			if (p == null) return false;
			fingerAt = p.Value;
			Input.QueueTouch(0, fingerAt, TouchPhase.Began);
			EngineDriver.Step();
			return true;
		}

		/// <summary>The held finger slides to the place (if one is named) and lifts.</summary>
		public bool Release(string place = "")
		{
			if (place != "")
			{
				var p = Where(place);
				if (p == null) return false;
				Input.QueueTouch(0, p.Value, TouchPhase.Moved);
				EngineDriver.Step();
				fingerAt = p.Value;
			}
			Input.QueueTouch(0, fingerAt, TouchPhase.Ended);
			EngineDriver.Step();
			EngineDriver.Step();
			return true;
		}

		/// <summary>A finger down on one place, moved to the other over ten frames, and lifted.</summary>
		public bool Drag(string from, string to)
		{
			var a = Where(from);
			var b = a == null ? null : Where(to);
			if (b == null) return false;
			Input.QueueTouch(0, a.Value, TouchPhase.Began);
			EngineDriver.Step();
			for (int i = 1; i <= 10; i++)
			{
				Input.QueueTouch(0, Vector2.Lerp(a.Value, b.Value, i / 10f), TouchPhase.Moved);
				EngineDriver.Step();
			}
			Input.QueueTouch(0, b.Value, TouchPhase.Ended);
			EngineDriver.Step();
			EngineDriver.Step();
			return true;
		}

		public void Key(KeyCode key)
		{
			Input.QueueKey(key, true);
			EngineDriver.Step();
			Input.QueueKey(key, false);
			EngineDriver.Step();
		}

		/// <summary>The device shaken hard for half a second, then at rest.</summary>
		public void Shake()
		{
			var rest = Input.acceleration;
			for (int i = 0; i < 15; i++)
			{
				Input.acceleration = new Vector3(i % 2 == 0 ? 2.5f : -2.5f, 0, -1);
				EngineDriver.Step();
			}
			Input.acceleration = rest;
			EngineDriver.Step();
		}

		/// <summary>A link clicked in the native web view, which sends LinkClicked by name to each WebViewReceiver.</summary>
		public void Link(string url)
		{
			var receivers = EngineDriver.LiveObjects().Where(g => g.activeInHierarchy && g.GetComponent<WebViewReceiver>() != null).ToList();
			if (receivers.Count == 0) Console.WriteLine("No web view receiver is on screen.");
			foreach (var go in receivers) go.SendMessage("LinkClicked", url);
			EngineDriver.Step();
		}

		/// <summary>Text typed on the device keyboard into the named EZ GUI text field (after a tap on it), or into an IMGUI text field.</summary>
		public bool Type(string name, string text)
		{
			var field = FindOnScreen(name)?.GetComponent<UITextField>();
			if (field == null)
			{
				GUI.TypeText(name, text);
				EngineDriver.Step();
				return true;
			}
			if (!Tap(name)) return false;
			field.Text = text;
			EngineDriver.Step();
			return true;
		}

		/// <summary>A finger down on the named object (or IMGUI control) for a frame, then up.</summary>
		public bool Tap(string name)
		{
			Vector2? point = ScreenPointOf(name);
			if (point == null)
			{
				Console.WriteLine("Nothing named '" + name + "' is on screen.");
				return false;
			}
			Input.QueueTouch(0, point.Value, TouchPhase.Began);
			EngineDriver.Step();
			Input.QueueTouch(0, point.Value, TouchPhase.Ended);
			EngineDriver.Step();
			return true;
		}

		public static GameObject FindOnScreen(string name) { return Named(name).FirstOrDefault(); }
		// The active objects with that name, or whose path ends with it ("Parent/Child").
		static List<GameObject> Named(string name)
		{
			return EngineDriver.LiveObjects().Where(g => g.activeInHierarchy && (g.name == name || PathOf(g.transform).EndsWith("/" + name))).ToList();
		}
		static string PathOf(Transform t) { return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name; }

		public static Vector2? ScreenPointOf(string name)
		{
			var found = Named(name);
			var control = found.Count == 0 ? GUI.LastControls.FirstOrDefault(c => Shown(c.Text) == name) : null;
			if (control != null) return new Vector2(control.Rect.center.x, Screen.height - control.Rect.center.y);
			// An EZ GUI control (such as a list item) is also found by the text it shows.
			if (found.Count == 0) found = EngineDriver.LiveObjects().Where(g => g.activeInHierarchy && g.GetComponent<UIControl>() is UIControl c && c.Text == name).ToList();
			return found.Select(ScreenPointOf).FirstOrDefault(p => p != null);
		}
		static Vector2? ScreenPointOf(GameObject go)
		{
			// A uGUI element sits on a screen-space overlay canvas: its position is already in screen pixels.
			if (go.GetComponent<RectTransform>() != null) return new Vector2(go.transform.position.x, go.transform.position.y);
			var collider = go.GetComponent<Collider>();
			var renderer = go.GetComponent<Renderer>();
			Vector3 world = collider != null ? collider.bounds.center : renderer != null ? renderer.bounds.center : go.transform.position;
			var cam = Camera.allCameras.OrderByDescending(c => c.depth).FirstOrDefault(c => Draws(c, go));
			if (cam == null) return null;
			Vector3 screen = cam.WorldToScreenPoint(world);
			// A finger can only touch the screen.
			if (screen.z < 0 || screen.x < 0 || screen.y < 0 || screen.x > Screen.width || screen.y > Screen.height) return null;
			return new Vector2(screen.x, screen.y);
		}

		/// <summary>What is on screen: the active objects, indented under their parents, with their text and state.</summary>
		public static string Look()
		{
			var sb = new StringBuilder();
			sb.AppendLine("Scene: " + Application.loadedLevelName);
			foreach (var root in EngineDriver.LiveObjects().Where(g => g.transform.parent == null && g.activeInHierarchy && !OutOfTexture(g)))
				Describe(root.transform, 1, sb);
			foreach (var c in GUI.LastControls) sb.AppendLine("  [" + c.Kind + "] " + Shown(c.Text));
			if (EtceteraAndroid.PendingAlert != null) sb.AppendLine("  Alert: " + EtceteraAndroid.PendingAlert);
			return sb.ToString();
		}
		/// <summary>An IMGUI control's text on one line, as look shows it and tap takes it.</summary>
		static string Shown(string text) { return string.Join(" ", text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)); }
		static void Describe(Transform t, int depth, StringBuilder sb)
		{
			var notes = t.gameObject.GetComponents<Component>().Select(Note).Where(n => n != null).ToList();
			var letters = t.Cast<Transform>().Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<SpriteText>()).ToList();
			bool textBlock = letters.Count > 1 && letters.All(l => l != null && l.Text.Length == 1);
			var manager = t.GetComponent<TextManager>();
			if (textBlock) notes.Add("text \"" + LetterText(manager, letters) + "\"");
			if (textBlock && manager != null && manager.textMatNormal.color.a < 1f)
				notes.Add("alpha " + manager.textMatNormal.color.a.ToString("0.00", CultureInfo.InvariantCulture));
			sb.Append(new string(' ', depth * 2)).Append(t.name);
			if (notes.Count > 0) sb.Append("  (").Append(string.Join(", ", notes)).Append(')');
			sb.AppendLine();
			if (!textBlock) foreach (Transform child in t) if (child.gameObject.activeSelf && !OutOfTexture(child.gameObject)) Describe(child, depth + 1, sb);
		}
		/// <summary>Letters laid out one object each (TextManager's story text), read line by line; the highlighted word in [brackets], lines split by " / ".</summary>
		static string LetterText(TextManager manager, List<SpriteText> letters)
		{
			var sb = new StringBuilder();
			float? lineY = null;
			bool lit = false;
			foreach (var l in letters.OrderByDescending(l => Math.Round(l.transform.localPosition.y, 3)).ThenBy(l => l.transform.localPosition.x))
			{
				float y = (float)Math.Round(l.transform.localPosition.y, 3);
				bool on = manager != null && l.GetComponent<Renderer>().sharedMaterial == manager.textMatHighlight;
				if (lit && !on) sb.Append(']');
				if (lineY != null && y != lineY) sb.Append(" / ");
				if (on && !lit) sb.Append('[');
				sb.Append(l.Text);
				lit = on;
				lineY = y;
			}
			if (lit) sb.Append(']');
			return sb.ToString().Replace("  / ", " / ").Trim();
		}
		// A picture that only cameras drawing into a texture see is shown while it is in one of their views.
		static bool OutOfTexture(GameObject g)
		{
			var renderer = g.GetComponent<Renderer>();
			var cams = Camera.allCameras.Where(c => Draws(c, g)).ToList();
			if (renderer == null || g.transform.childCount > 0 || cams.Count == 0 || cams.Any(c => c.targetTexture == null)) return false;
			return !InView(renderer);
		}
		static string Note(Component c)
		{
			switch (c)
			{
				case UnityEngine.UI.Text text: return "text \"" + text.text + "\"";
				case SpriteText sprite: return "text \"" + sprite.Text + "\"";
				case UIStateToggleBtn toggle: return "toggle " + toggle.StateName;
				case UITextField field: return "text \"" + field.Text + "\"";
				// An EZ GUI button drawn faded (its colour's alpha below 1).
				case UIButton button: return button.Color.a < 1f ? "button, alpha " + button.Color.a.ToString("0.00", CultureInfo.InvariantCulture) : "button";
				case ParticleSystem particles: return particles.isPlaying ? "emitting" : null;
				case GUIText label: return "text \"" + label.text + "\"";
				case AtlasedPuzzlePiece piece: return piece.Placed ? "placed" : null;
				case PieceScript piece: return piece.isPositioned() ? "placed" : null;
				case AudioSource audio:
					var sounds = audio.oneShots.Where(s => s.end > Time.unscaledTime).Select(s => s.clip.name).ToList();
					// isPlaying also counts one-shots; the clip itself plays when no one-shot explains it or its time runs.
					if (audio.isPlaying && audio.clip != null && (sounds.Count == 0 || audio.time > 0f)) sounds.Insert(0, audio.clip.name);
					return sounds.Count > 0 ? "playing " + string.Join(", ", sounds) : null;
				case Renderer renderer:
					if (!renderer.enabled || !Camera.allCameras.Any(c => Draws(c, renderer.gameObject))) return "hidden";
					var material = renderer.sharedMaterial;
					float alpha = material != null ? material.color.a : 1f;
					string picture = material != null && material.mainTexture != null && InView(renderer) ? "picture " + material.mainTexture.name : null;
					string faded = alpha < 1f ? "alpha " + alpha.ToString("0.00", CultureInfo.InvariantCulture) : null;
					// A tapped character's flash: its flash material lit (the _Blink value TapInteraction sets).
					if (material != null && material.GetFloat("_Blink") > 0f) faded = faded == null ? "flash" : faded + ", flash";
					return picture != null && faded != null ? picture + ", " + faded : picture ?? faded;
				default: return null;
			}
		}
		// Whether a camera that draws the renderer's layer has its middle in view.
		static bool InView(Renderer renderer)
		{
			return Camera.allCameras.Any(c =>
			{
				var p = c.WorldToViewportPoint(renderer.bounds.center);
				return Draws(c, renderer.gameObject) && p.z > 0 && p.x >= 0 && p.x <= 1 && p.y >= 0 && p.y <= 1;
			});
		}
		static bool Draws(Camera c, GameObject g) { return (c.cullingMask & (1 << g.layer)) != 0; }
	}
}
