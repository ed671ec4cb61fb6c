using UnityEngine;

/// <summary>
/// Facts about the running application.
/// </summary>
public static class CDralaviaAppInfo
{
	public static bool IsInEditor()
	{
		return Application.isEditor;
	}
}
