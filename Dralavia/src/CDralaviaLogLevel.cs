using System;

/// <summary>
/// Severity of a log message; CDralaviaDebug tests the bits in the order Debug, Warning, Error.
/// </summary>
[Flags]
public enum CDralaviaLogLevel
{
	Debug	= 1 << 0,
	Warning	= 1 << 1,
	Error	= 1 << 2
}
