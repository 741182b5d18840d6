// Stand-in for the Unity engine (UnityEngine): PlayerPrefs, kept in a file under persistentDataPath.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, object> values;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }
		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null && loadedFrom == FilePath) return values;
				loadedFrom = FilePath;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (var line in File.ReadAllLines(FilePath))
					{
						var parts = line.Split('\t');
						if (parts.Length < 3) continue;
						string v = string.Join("\t", parts.Skip(2)).Replace("\\n", "\n").Replace("\\\\", "\\");
						values[parts[0]] = parts[1] == "int" ? int.Parse(v, CultureInfo.InvariantCulture)
							: parts[1] == "float" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
					}
				return values;
			}
		}
		internal static void Reset() { values = null; loadedFrom = null; }

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + (p.Value is int ? "int" : p.Value is float ? "float" : "string") + "\t"
				+ string.Format(CultureInfo.InvariantCulture, "{0}", p.Value).Replace("\\", "\\\\").Replace("\n", "\\n")));
		}
		/// <summary>
		/// Each set writes the whole file at once. So do DeleteKey and DeleteAll below. Unity
		/// instead keeps such changes in memory until Save is called or the application quits.
		/// </summary>
		static void Set(string key, object value) { Values[key] = value; Save(); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }
		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
		public static void DeleteAll() { Values.Clear(); Save(); }
	}
}
