// Stand-in for the Unity engine: Resources, read from Assets/Resources/ found by walking up from the program's folder and from the scene folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>
	/// Loads assets from Assets/Resources folders on disk, trying the folders nearest first and the
	/// extensions in their listed order, and caches each loaded file by its full path.
	/// </summary>
	public static class Resources
	{
		static readonly string[] s_Extensions = { ".prefab", ".txt", ".xml", ".json", ".bytes" };
		static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		internal static string AssetsFolder
		{
			get
			{
				for (DirectoryInfo d = new DirectoryInfo(EngineHost.BaseDirectory); d != null; d = d.Parent)
				{
					string assets = Path.Combine(d.FullName, "Assets");
					if (Directory.Exists(Path.Combine(assets, "Resources"))) return assets;
				}
				return null;
			}
		}

		// every Assets/Resources on the way up from the program's folder, then from the scene folder (a run's own
		// prefabs come with its scenes), nearest first, each once
		static IEnumerable<string> ResourcesFolders
		{
			get
			{
				HashSet<string> seen = new HashSet<string>();
				foreach (string start in new[] { EngineHost.BaseDirectory, EngineHost.ScenesFolder })
				{
					if (string.IsNullOrEmpty(start)) continue;
					for (DirectoryInfo d = new DirectoryInfo(Path.GetFullPath(start)); d != null; d = d.Parent)
					{
						string res = Path.Combine(d.FullName, "Assets", "Resources");
						if (Directory.Exists(res) && seen.Add(res)) yield return res;
					}
				}
			}
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string rel = path.Replace('\\', '/').Trim('/');
			foreach (string folder in ResourcesFolders)
			foreach (string ext in s_Extensions)
			{
				string file = Path.Combine(folder, rel + ext);
				if (!File.Exists(file)) continue;
				Object asset = LoadFile(file);
				Object typed = AsType(asset, systemTypeInstance);
				if (typed != null) return typed;
			}
			return null;
		}

		static Object AsType(Object asset, Type type)
		{
			if (asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			GameObject go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		static Object LoadFile(string file)
		{
			string key = Path.GetFullPath(file);
			Object cached;
			if (s_Cache.TryGetValue(key, out cached) && cached != null) return cached;
			string name = Path.GetFileNameWithoutExtension(file);
			Object asset = file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase)
				? ObjectDescription.LoadAsset(File.ReadAllText(file), name)
				: new TextAsset(name, File.ReadAllBytes(file));
			s_Cache[key] = asset;
			return asset;
		}

		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> res = new List<Object>();
			foreach (string folder in ResourcesFolders)
			{
				string dir = Path.Combine(folder, (path ?? "").Replace('\\', '/').Trim('/'));
				if (!Directory.Exists(dir)) continue;
				List<string> files = new List<string>(Directory.GetFiles(dir, "*", SearchOption.AllDirectories));
				files.Sort(StringComparer.Ordinal);
				foreach (string f in files)
				{
					if (Array.IndexOf(s_Extensions, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
					Object typed = AsType(LoadFile(f), systemTypeInstance);
					if (typed != null) res.Add(typed);
				}
			}
			Array arr = Array.CreateInstance(systemTypeInstance, res.Count);
			for (int i = 0; i < res.Count; i++) arr.SetValue(res[i], i);
			return (Object[])arr;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			List<Object> res = new List<Object>();
			foreach (Object o in Object.AllObjectsIncludingAssets()) if (type.IsInstanceOfType(o)) res.Add(o);
			Array arr = Array.CreateInstance(type, res.Count);
			for (int i = 0; i < res.Count; i++) arr.SetValue(res[i], i);
			return (Object[])arr;
		}

		/// <summary>
		/// This returns an operation already marked done and frees nothing, unlike Unity, whose
		/// call unloads assets nothing references.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }

		internal static void ResetState() { s_Cache.Clear(); }
	}
}
