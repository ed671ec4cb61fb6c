using System;
using UnityEngine;

/// <summary>
/// Loads assets by their project path, e.g. "Assets/Resources/Xml/texts.xml", from the place the
/// load mode names.
/// </summary>
public class CDralaviaFileLoader : CSingleton<CDralaviaFileLoader>
{
	public enum LoadMode
	{
		/// <summary>
		/// From the engine's Resources: "Assets/Resources/Xml/texts.xml" is loaded as "Xml/texts".
		/// </summary>
		Resources
	}

	/// <summary>
	/// Returns null when no asset of that type is found.
	/// </summary>
	public T LoadFile<T>(LoadMode _Mode, string _Path, Type _Type) where T : UnityEngine.Object
	{
		return UnityEngine.Resources.Load(ToResourcePath(_Path), _Type) as T;
	}

	/// <summary>
	/// Loads a text XML file from Resources; throws when it is missing.
	/// </summary>
	public Dralavia.Xml.XmlDocument LoadXmlFile(string _Path)
	{
		Dralavia.Xml.XmlDocument doc = new Dralavia.Xml.XmlDocument();
		doc.Load(_Path);
		return doc;
	}

	/// <summary>
	/// Drops whatever precedes the first '&lt;', such as a byte order mark or blank lines.
	/// </summary>
	public static string TrimXMLText(string _Text)
	{
		int start = _Text.IndexOf('<');
		return start > 0 ? _Text.Substring(start) : _Text;
	}

	/// <summary>
	/// Takes the part after the "Resources/" folder, without the file extension.
	/// </summary>
	static string ToResourcePath(string _Path)
	{
		string path = _Path.Replace('\\', '/');
		int resources = path.LastIndexOf("Resources/", StringComparison.Ordinal);
		if (resources >= 0)
			path = path.Substring(resources + "Resources/".Length);
		int dot = path.LastIndexOf('.');
		if (dot > path.LastIndexOf('/'))
			path = path.Substring(0, dot);
		return path;
	}
}
