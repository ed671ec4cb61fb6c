using UnityEngine;

public static class CBTConstants
{
    /// <summary>
    /// These are compile-time constants, so changing them needs a rebuild. The static floats below
    /// can be changed at runtime.
    /// </summary>
    public const bool CONSOLE_ENABLED = true; // opens a command console from the main menu and gives access to debug features via console
    public const bool CHEATS_ENABLED = true;
    public const string BUILD_ID = "not-set";
	public const bool GAMECENTER_ENABLED = false; // otherwise out of sync
    public const bool USE_APK_EXPANSION_FILES = true;
    public static float DEFAULT_MUSIC_VOLUME = 0.6f;
    public static float DEFAULT_SFX_VOLUME = 0.8f;
    public static float DEFAULT_SPEECH_VOLUME = 1.0f;    
    /// <summary>
    /// This is a placeholder value that has to be replaced with a real key before licence checks
    /// can work.
    /// </summary>
    public static string LANVIVIA3_KEY = "YOUR_LICENSE_PUBLIC_KEY";
}
