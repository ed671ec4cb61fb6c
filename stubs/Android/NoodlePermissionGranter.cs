// Stand-in for the Android storage-permission plug-in NoodlePermissionGranter: every request is granted.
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

	/// <summary>
	/// Answers at once through PermissionRequestCallback with GRANTED.
	/// </summary>
	public static void TryGrantPermissionWriteExternalStorage()
	{
		if (PermissionRequestCallback != null)
		{
			PermissionRequestCallback(EPermissionStatus.GRANTED);
		}
	}
}
