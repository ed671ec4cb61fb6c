// Stand-in for the Google Play expansion-file (OBB) downloader: its licence server always refuses, so no file is ever fetched.
using System.IO;
using UnityEngine;

public class CGooglePlayDownloader
{
	private static string s_szPublicKey;

	/// <summary>
	/// Keeps the licence public key that a download is asked for with.
	/// </summary>
	public static void Initialize(string key)
	{
		s_szPublicKey = key;
	}

	/// <summary>
	/// The folder the expansion files are kept in.
	/// </summary>
	public static string GetExpansionFilePath()
	{
		return Path.Combine(Application.persistentDataPath, "obb");
	}

	/// <summary>
	/// The path of the main expansion file ("main.*.obb") in the given folder, or null when there
	/// is none.
	/// </summary>
	public static string GetMainOBBPath(string expansionFilePath)
	{
		if (string.IsNullOrEmpty(expansionFilePath) || !Directory.Exists(expansionFilePath))
		{
			return null;
		}
		string[] files = Directory.GetFiles(expansionFilePath, "main.*.obb");
		return files.Length > 0 ? files[0] : null;
	}

	/// <summary>
	/// Asks the licence server before downloading. The server always refuses, so nothing is
	/// downloaded and no expansion file appears.
	/// </summary>
	public static void FetchOBB()
	{
		if (!CheckLicence(s_szPublicKey))
		{
			Debug.LogWarning("Expansion file download refused: the licence server did not grant a licence.");
		}
	}

	private static bool CheckLicence(string key)
	{
		return false;
	}
}
