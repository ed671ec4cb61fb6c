// Stand-in for the Unity engine: the host's handle on the engine (frame loop, reset, scenes folder, log sink).
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		public static string ScenesFolder { get; set; }
		public static bool QuitRequested { get; set; }
		public static string BaseDirectory { get; set; } = AppContext.BaseDirectory;
		public static string PersistentDataPath { get; set; }
		public static Action<string, string> LogSink { get; set; } = DefaultLog;

		static void DefaultLog(string level, string message)
		{
			Console.WriteLine(level == "Log" ? message : level + ": " + message);
		}

		public static void Frame(float deltaTime)
		{
			Time.Advance(deltaTime);
			FrameHooks.BeginFrame();
			foreach (MonoBehaviour b in MonoBehaviour.Snapshot())
			{
				if (b.m_Started || !b.IsRunning) continue;
				b.m_Started = true;
				Messages.Call(b, "Start");
			}
			FrameHooks.BeforeUpdate();
			foreach (MonoBehaviour b in MonoBehaviour.Snapshot()) if (b.m_Started) Messages.Send(b, "Update");
			foreach (MonoBehaviour b in MonoBehaviour.Snapshot()) if (b.m_Started) Messages.Send(b, "LateUpdate");
			FrameHooks.AfterLateUpdate();
			Object.ProcessDestroyQueue();
			SceneManager.ProcessPendingLoads();
			FrameHooks.EndFrame();
		}

		public static void Frames(int n, float dt = 1f / 30f)
		{
			for (int i = 0; i < n && !QuitRequested; i++) Frame(dt);
		}

		public static GameObject LoadObjectDescription(string json)
		{
			return ObjectDescription.LoadObject(json);
		}

		public static void LoadScene(string name)
		{
			SceneManager.LoadScene(name);
			SceneManager.ProcessPendingLoads();
		}

		public static void SetScreen(int width, int height, float dpi = 96f)
		{
			Screen.width = width;
			Screen.height = height;
			Screen.dpi = dpi;
		}

		public static void Pause(bool paused) { Messages.SendToAll("OnApplicationPause", paused); }

		public static void Quit() { Messages.SendToAll("OnApplicationQuit"); QuitRequested = true; }

		public static void Reset()
		{
			Object.ResetAll();
			MonoBehaviour.ClearAll();
			SceneManager.ResetState();
			Resources.ResetState();
			PlayerPrefs.ResetState();
			Time.ResetState();
			Application.ResetState();
			Screen.ResetState();
			Input.ResetState();
			QuitRequested = false;
		}
	}
}
