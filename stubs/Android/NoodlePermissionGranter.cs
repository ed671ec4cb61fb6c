// Stand-in for the Android storage-permission plug-in NoodlePermissionGranter: a request waits, as the system's
// dialog does, until the device's user answers it (Answer).
using System;

public class NoodlePermissionGranter
{
	public enum EPermissionStatus
	{
		GRANTED,
		DENIED,
		BLOCKED
	}

	/// <summary>
	/// Receives the answer to a permission request.
	/// </summary>
	public static Action<EPermissionStatus> PermissionRequestCallback;

	static bool s_bRequested;

	/// <summary>
	/// Shows the request; the answer comes through PermissionRequestCallback when the user gives it.
	/// </summary>
	public static void TryGrantPermissionWriteExternalStorage()
	{
		s_bRequested = true;
	}

	/// <summary>
	/// The device's user answers the open request; without one nothing happens.
	/// </summary>
	public static void Answer(EPermissionStatus _Status)
	{
		if (!s_bRequested)
		{
			return;
		}
		s_bRequested = false;
		if (PermissionRequestCallback != null)
		{
			PermissionRequestCallback(_Status);
		}
	}
}
