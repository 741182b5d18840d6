// Stand-in for the Unity engine (UnityEngine): Resources, which loads Assets/Resources files and the host's prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		/// <summary>
		/// Only this one folder is searched. Unity merges every folder named Resources in the
		/// project.
		/// </summary>
		static string Root { get { return Path.Combine(Application.dataPath, "Resources"); } }

		static Object FromFile(string file, string resourcePath)
		{
			if (cache.TryGetValue(file, out var cached) && cached) return cached;
			Object asset;
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".png": case ".jpg": case ".jpeg": case ".tga": case ".psd": asset = Texture2D.FromFile(file); break;
				case ".wav": case ".mp3": case ".ogg": case ".aif": case ".aiff": asset = AudioClip.FromFile(file); break;
				case ".txt": case ".xml": case ".bytes": case ".json": case ".csv": asset = new TextAsset(File.ReadAllBytes(file)); break;
				case ".prefab": asset = Prefab(resourcePath) ?? EngineDriver.BuildPrefab(() => new GameObject()); break;
				// The file's contents are ignored, and every material comes back as a fresh
				// Diffuse material. Unity loads the material's saved shader and properties.
				case ".mat": asset = new Material(Shader.Find("Diffuse")); break;
				default: return null;
			}
			asset.name = Path.GetFileNameWithoutExtension(file);
			return cache[file] = asset;
		}
		static GameObject Prefab(string path)
		{
			if (!EngineDriver.Prefabs.TryGetValue(path, out var builder)) return null;
			string key = "prefab:" + path;
			if (cache.TryGetValue(key, out var cached) && cached) return (GameObject)cached;
			var go = EngineDriver.BuildPrefab(builder);
			go.name = Path.GetFileName(path);
			cache[key] = go;
			return go;
		}
		static Object As(Object asset, Type type)
		{
			if (asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject go && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			var found = As(Prefab(path), type);
			if (found != null) return found;
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			foreach (var file in Directory.GetFiles(dir).Where(f => Path.GetFileNameWithoutExtension(f) == name).OrderBy(f => f))
			{
				found = As(FromFile(file, path), type);
				if (found != null) return found;
			}
			return null;
		}
		public static Object[] LoadAll(string path) { return LoadAll(path, typeof(Object)); }
		public static Object[] LoadAll(string path, Type type)
		{
			var result = new List<Object>();
			string dir = Path.Combine(Root, path);
			if (Directory.Exists(dir))
				foreach (var file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f))
				{
					string rel = Path.GetRelativePath(Root, file).Replace('\\', '/');
					var asset = As(FromFile(file, rel.Substring(0, rel.Length - Path.GetExtension(rel).Length)), type);
					if (asset != null) result.Add(asset);
				}
			foreach (var key in EngineDriver.Prefabs.Keys.Where(k => k.StartsWith(path + "/") || k == path).OrderBy(k => k))
			{
				var asset = As(Prefab(key), type);
				if (asset != null && !result.Contains(asset)) result.Add(asset);
			}
			return result.ToArray();
		}
		public static T[] LoadAll<T>(string path) where T : Object { return LoadAll(path, typeof(T)).Cast<T>().ToArray(); }
		public static void UnloadAsset(Object asset)
		{
			foreach (var key in cache.Where(p => p.Value == (object)asset).Select(p => p.Key).ToList()) cache.Remove(key);
		}
		/// <summary>
		/// Unloads nothing and is done at once. In Unity it frees the assets that nothing
		/// references and completes asynchronously.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			return EngineDriver.SceneObjects(type, true).Concat(cache.Values.Where(a => a && type.IsInstanceOfType(a))).Distinct().ToArray();
		}
		internal static void Reset() { cache.Clear(); }
	}
}
