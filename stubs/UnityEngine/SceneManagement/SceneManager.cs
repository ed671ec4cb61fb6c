// Stand-in for the Unity engine: SceneManager, Scene and LoadSceneMode (scenes are object descriptions in EngineHost.ScenesFolder).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	internal sealed class SceneData
	{
		internal string name;
		internal bool loaded;
	}

	public struct Scene
	{
		internal SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		public string name { get { return m_Data == null ? null : m_Data.name; } }
		public bool isLoaded { get { return m_Data != null && m_Data.loaded; } }

		public GameObject[] GetRootGameObjects()
		{
			List<GameObject> res = new List<GameObject>();
			if (m_Data != null)
				foreach (GameObject go in GameObject.SceneRoots()) if (go.m_Scene == m_Data) res.Add(go);
			return res.ToArray();
		}
	}

	public static class SceneManager
	{
		sealed class Pending { public SceneData data; public LoadSceneMode mode; public AsyncOperation op; }

		static readonly List<SceneData> s_Scenes = new List<SceneData>();
		static readonly List<Pending> s_Pending = new List<Pending>();
		internal static SceneData ActiveSceneData;
		internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };

		internal static bool HasPendingLoads { get { return s_Pending.Count > 0; } }

		public static int sceneCount { get { return s_Scenes.Count; } }
		public static Scene GetSceneAt(int index) { return new Scene(s_Scenes[index]); }

		public static Scene GetSceneByName(string name)
		{
			foreach (SceneData d in s_Scenes) if (d.name == name) return new Scene(d);
			foreach (Pending p in s_Pending) if (p.data.name == name) return new Scene(p.data);
			return new Scene();
		}

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode).op; }

		static Pending Queue(string sceneName, LoadSceneMode mode)
		{
			Pending p = new Pending { data = new SceneData { name = sceneName }, mode = mode, op = new AsyncOperation() };
			s_Pending.Add(p);
			return p;
		}

		public static bool UnloadScene(string sceneName)
		{
			SceneData d = s_Scenes.Find(s => s.name == sceneName);
			if (d == null) return false;
			Unload(d);
			return true;
		}

		static void Unload(SceneData d)
		{
			foreach (GameObject go in GameObject.SceneRoots()) if (go.m_Scene == d) go.DestroyNow();
			d.loaded = false;
			s_Scenes.Remove(d);
			if (ActiveSceneData == d) ActiveSceneData = s_Scenes.Count > 0 ? s_Scenes[0] : null;
		}

		internal static void ProcessPendingLoads()
		{
			List<Pending> batch = new List<Pending>(s_Pending);
			s_Pending.Clear();
			foreach (Pending p in batch)
			{
				if (p.mode == LoadSceneMode.Single)
				{
					foreach (GameObject go in GameObject.SceneRoots()) if (go.m_Scene != DontDestroyScene) go.DestroyNow();
					foreach (SceneData d in s_Scenes) d.loaded = false;
					s_Scenes.Clear();
					ActiveSceneData = p.data;
				}
				s_Scenes.Add(p.data);
				string path = EngineHost.ScenesFolder == null ? null : Path.Combine(EngineHost.ScenesFolder, p.data.name + ".json");
				// A scene name with no file here is still added and marked loaded, with json null;
				// Unity logs an error and loads nothing for an unknown scene.
				string json = path != null && File.Exists(path) ? File.ReadAllText(path) : null;
				p.data.loaded = true;
				ObjectDescription.LoadScene(json, p.data);
				p.op.isDone = true;
				// Sends the scene's position in the loaded list, where Unity's OnLevelWasLoaded
				// gets the build index.
				Messages.SendToAll("OnLevelWasLoaded", s_Scenes.IndexOf(p.data));
			}
		}

		internal static void ResetState()
		{
			s_Scenes.Clear();
			s_Pending.Clear();
			ActiveSceneData = null;
			DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", loaded = true };
		}
	}
}

namespace UnityEngine
{
	public class AsyncOperation
	{
		/// <summary>
		/// Unity exposes isDone publicly; here only this assembly can read it.
		/// </summary>
		internal bool isDone;
	}
}
