/*
 * Exposes a fixed version number and hands out a fresh clone on each call.
 */
using System;

public static class KGFCoreVersion
{
	private static Version itsVersion = new Version( 1, 1, 0, 0 );
	public static Version GetCurrentVersion()
	{
		return itsVersion.Clone() as Version;
	}
}
