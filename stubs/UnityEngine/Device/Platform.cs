// Stand-in for the Unity engine: platform and device bits (languages, platforms, orientation, movies, profiler, quality, Android Java calls).
namespace UnityEngine
{
	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German,
		Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian,
		Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

	public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

	public static class Handheld
	{
		// no video here: the call is logged and returns at once
		public static void PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			Debug.Log("Handheld.PlayFullScreenMovie: " + path + " (" + controlMode + ")");
		}
	}

	public static class Profiler
	{
		public static void BeginSample(string name) { }
		public static void EndSample() { }
	}

	public static class QualitySettings
	{
		static int s_Level = 5;
		public static string[] names { get { return new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" }; } }
		public static void SetQualityLevel(int index) { s_Level = index; }
	}

	// no Java here: every call is logged; an object result is an inert object of this kind, any other result its type's default
	public class AndroidJavaObject
	{
		readonly string m_ClassName;
		public AndroidJavaObject(string className, params object[] args) { m_ClassName = className; Debug.Log("AndroidJavaObject: new " + className); }
		public T Call<T>(string methodName, params object[] args) { return Result<T>("Call", methodName); }
		public T CallStatic<T>(string methodName, params object[] args) { return Result<T>("CallStatic", methodName); }
		public T GetStatic<T>(string fieldName) { return Result<T>("GetStatic", fieldName); }

		T Result<T>(string what, string member)
		{
			Debug.Log("AndroidJavaObject." + what + ": " + m_ClassName + "." + member);
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(m_ClassName + "." + member) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
