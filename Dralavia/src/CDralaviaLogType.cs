using System;

/// <summary>
/// Category of a log message. Each value is its own bit, so CDralaviaDebug.LogFilter can enable a
/// set of categories per level.
/// </summary>
[Flags]
public enum CDralaviaLogType
{
	Default			= 1 << 0,
	Editor			= 1 << 1,
	GUI				= 1 << 2,
	Communication	= 1 << 3,
	Sound			= 1 << 4,
	Match			= 1 << 5,
	AI				= 1 << 6,
	Facebook		= 1 << 7,
	IO				= 1 << 8,
	Logic			= 1 << 9,
	Mail			= 1 << 10,
	AssetProcessor	= 1 << 11,
	Memory			= 1 << 12,
	Tk2d			= 1 << 13,
	Entity			= 1 << 14,
	DEBUG_INTERN	= 1 << 15,
	Error			= 1 << 16,
	INPUT			= 1 << 17,
	eAudioManager	= 1 << 18
}
