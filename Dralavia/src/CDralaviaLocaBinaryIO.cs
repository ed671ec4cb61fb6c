using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Reads localised texts from the "&lt;language&gt;.dat" files that CDralaviaLocaConverter writes
/// (records of Int32 id, length-prefixed string, zero byte), one language at a time. The files are
/// read only: Create and Edit throw NotSupportedException.
/// </summary>
public class CDralaviaLocaBinaryIO : CSingleton<CDralaviaLocaBinaryIO>, IDralaviaLocaIOManager
{
	static string _DataPath = "Assets/Resources/Loca/";
	/// <summary>
	/// Prefix of the files, as given to the converter as its output path.
	/// </summary>
	public static string DataPath
	{
		set { _DataPath = value; }
	}

	string _Language;
	Dictionary<int, string> _Texts = new Dictionary<int, string>();

	/// <summary>
	/// Setting a language reads its file; a missing file throws EDralaviaLanguageNotFound and keeps
	/// the previous language.
	/// </summary>
	public string Language
	{
		get { return _Language; }
		set
		{
			_Texts = ReadFile(value);
			_Language = value;
		}
	}

	static Dictionary<int, string> ReadFile(string aLanguage)
	{
		string path = _DataPath + aLanguage + ".dat";
		if (!File.Exists(path))
			throw new EDralaviaLanguageNotFound("No loca file for language " + aLanguage + ": " + path);

		Dictionary<int, string> texts = new Dictionary<int, string>();
		using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
		{
			while (reader.BaseStream.Position < reader.BaseStream.Length)
			{
				int id = reader.ReadInt32();
				// "#R" stands for a line break, as in the XML files.
				texts[id] = reader.ReadString().Replace("#R", "\n");
				reader.ReadByte();
			}
		}
		return texts;
	}

	public string Get(int id)
	{
		string text;
		if (_Texts.TryGetValue(id, out text))
			return text;
		return "###(" + id + ")";
	}

	public string Get(int id, object[] args)
	{
		return string.Format(Get(id), args);
	}

	/// <summary>
	/// Reads the text from every language file beside the current one; languages without the id
	/// are left out.
	/// </summary>
	public Dictionary<string, string> GetAll(int id)
	{
		Dictionary<string, string> all = new Dictionary<string, string>();
		string dir = Path.GetDirectoryName(Path.GetFullPath(_DataPath + "x"));
		string prefix = Path.GetFileName(_DataPath + "x");
		prefix = prefix.Substring(0, prefix.Length - 1);
		foreach (string file in Directory.GetFiles(dir, prefix + "*.dat"))
		{
			string lang = Path.GetFileNameWithoutExtension(file).Substring(prefix.Length);
			string text;
			if (ReadFile(lang).TryGetValue(id, out text))
				all.Add(lang, text);
		}
		return all;
	}

	public int Create(string comment)
	{
		throw new NotSupportedException("Binary loca files are read only");
	}

	public int Create(string localizedText, string comment)
	{
		throw new NotSupportedException("Binary loca files are read only");
	}

	public int Create(string localizedText, string comment, int lowerIdLimit, int upperIdLimit)
	{
		throw new NotSupportedException("Binary loca files are read only");
	}

	public void Edit(int id, string newText)
	{
		throw new NotSupportedException("Binary loca files are read only");
	}

	public void Edit(int id, string language, string newText)
	{
		throw new NotSupportedException("Binary loca files are read only");
	}
}
