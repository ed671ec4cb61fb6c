// Stand-in for the Unity engine: Application, Time, Screen and Debug.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static bool isLoadingLevel { get { return SceneManagement.SceneManager.HasPendingLoads; } }
		/// <summary>
		/// Always Android here, unlike Unity, which reports the platform the player runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int targetFrameRate { get; set; } = -1;
		public static bool runInBackground { get; set; }

		public static string dataPath
		{
			get { string assets = Resources.AssetsFolder; return (assets ?? EngineHost.BaseDirectory).Replace('\\', '/').TrimEnd('/'); }
		}

		public static string persistentDataPath
		{
			get
			{
				string p = EngineHost.PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "LanviVia");
				Directory.CreateDirectory(p);
				return p.Replace('\\', '/').TrimEnd('/');
			}
		}

		/// <summary>
		/// Only raises the quit flag here, while Unity also sends OnApplicationQuit to scripts
		/// before the player closes.
		/// </summary>
		public static void Quit() { EngineHost.QuitRequested = true; }

		/// <summary>
		/// Only logs the address in this stub, whereas Unity opens it in the system browser.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

		internal static void ResetState() { targetFrameRate = -1; runInBackground = false; }
	}

	public enum NetworkReachability { NotReachable }

	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		/// <summary>
		/// Unscaled values simply repeat the scaled ones here, unlike Unity, where Time.timeScale
		/// makes them differ.
		/// </summary>
		public static float unscaledDeltaTime { get { return deltaTime; } }
		public static float unscaledTime { get { return time; } }
		internal static int FrameCount { get; private set; }

		internal static void Advance(float dt) { deltaTime = dt; time += dt; FrameCount++; }
		internal static void ResetState() { deltaTime = 0f; time = 0f; FrameCount = 0; }
	}

	public struct Resolution
	{
		public int width { get; set; }
		public int height { get; set; }
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1024;
		public static int height { get; internal set; } = 768;
		public static float dpi { get; internal set; } = 96f;
		public static Resolution currentResolution { get { return new Resolution { width = width, height = height }; } }
		public static ScreenOrientation orientation { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; }
		public static bool autorotateToLandscapeRight { get; set; }
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static int sleepTimeout { get; set; } = -2;

		internal static void ResetState()
		{
			orientation = default(ScreenOrientation);
			autorotateToLandscapeLeft = autorotateToLandscapeRight = autorotateToPortrait = autorotateToPortraitUpsideDown = false;
			sleepTimeout = -2;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { EngineHost.LogSink("Log", Convert.ToString(message)); }
		public static void LogWarning(object message) { EngineHost.LogSink("Warning", Convert.ToString(message)); }
		public static void LogError(object message) { EngineHost.LogSink("Error", Convert.ToString(message)); }
		internal static void LogException(Exception e) { EngineHost.LogSink("Exception", e.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration, bool depthTest) { }
	}
}
