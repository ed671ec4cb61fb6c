/*
 * Loads localized texts from a main XML file plus extra registered files, and serves them by
 * integer id in the selected language. The constructor reads the language list from the root
 * element's semicolon-separated "languages" attribute. The id table is filled lazily by Init on
 * first use by Get, GetAll, Dump, Create, GetNextId or Edit, or at once by ReloadLocaData. Each
 * "text" element maps its "id_text" to one string per language, in list order. Edit and Create
 * change both the table and the main document, then save it to XmlPath.
 */
using UnityEngine;
using Dralavia;

public class CDralaviaLocaXmlIO : CSingleton<CDralaviaLocaXmlIO>, IDralaviaLocaIOManager
{
	static string _XmlPath = "Assets/Resources/Xml/texts.xml";
	public static string XmlPath
	{
		get { return _XmlPath; }
		set { _XmlPath = value; }
	}
	
	/// <summary>
	/// Only paths added before the constructor runs are loaded, since only the constructor reads
	/// this list.
	/// </summary>
	static System.Collections.Generic.List<string> _AdditionalXmlPaths = new System.Collections.Generic.List<string>();
	public static void AddAdditionalXmlPath( string aPath )
	{
		_AdditionalXmlPaths.Add( aPath );
	}
	
	System.Collections.Generic.List<Dralavia.Xml.XmlDocument> _AdditionalDocuments = new System.Collections.Generic.List<Dralavia.Xml.XmlDocument>();
	
	System.Collections.Generic.List<string> _Languages;
	public System.Collections.Generic.List<string> Languages
	{
		get { return _Languages; }
	}

	/// <summary>
	/// Index into Languages; it starts at 0, the first language listed in the file.
	/// </summary>
	int _LanguageId;
	public string Language
	{
		get { return Languages [_LanguageId]; }
		// An unknown language falls back to the first one listed in the file.
		set { _LanguageId = System.Math.Max (0, Languages.IndexOf (value)); }
	}

	Dralavia.Xml.XmlDocument _Document;
	
	System.Collections.Generic.Dictionary<int, string[]> _Texts;
	
	public CDralaviaLocaXmlIO ()
	{
		try
		{
			// If the file loader throws, the path is read directly with XmlDocument.Load instead.
			_Document		=	CDralaviaFileLoader.GetInstance().LoadXmlFile(XmlPath);
		}
		catch (System.Exception)
		{
			_Document		=	new Dralavia.Xml.XmlDocument();
			_Document.Load( XmlPath );
		}
		
		_Languages		=	new System.Collections.Generic.List<string>();
		// Each "languages" attribute value is split on ';', so "en;de" gives ["en", "de"] and "en"
		// becomes index 0.
		foreach ( var attr in _Document.DocumentElement.Attributes )
		{
			Dralavia.Xml.XmlAttribute attribute	=	attr as Dralavia.Xml.XmlAttribute;
			
			if (attribute.Name == "languages")
			{
				string oldLang		=	attribute.InnerText;
				
				foreach (string lang in oldLang.Split (';'))
				{
					_Languages.Add (lang);
				}
			}
		}


		foreach( string path in _AdditionalXmlPaths )
		{		
			Dralavia.Xml.XmlDocument aDoc;

			try
			{
				aDoc		=	CDralaviaFileLoader.GetInstance().LoadXmlFile( path );
			}
			catch (System.Exception) 
			{
				aDoc			=	new Dralavia.Xml.XmlDocument();
				aDoc.Load( path );

			}
			_AdditionalDocuments.Add( aDoc );


		}
	}
	
	void Init ()
	{
		_Texts		=	new System.Collections.Generic.Dictionary<int, string[]> (1000);
		
		foreach (Dralavia.Xml.XmlNode child in _Document.GetElementsByTagName ("text"))
		{
			// int.MinValue marks a text element that has no "id_text" child.
			int locaId							=	int.MinValue;
			string[] translations		=	new string[_Languages.Count];
			int translationCount = 0;
				
			foreach( var elem in child.ChildNodes )
			{
				Dralavia.Xml.XmlNode childNode = elem as Dralavia.Xml.XmlNode;
				
				if (childNode.Name == "id_text")
				{
					locaId				= System.Convert.ToInt32 (childNode.InnerText);
				}
				else
				{
					// Children whose names are not languages, such as "comment", are skipped.
					int langId		=	_Languages.IndexOf (childNode.Name);
					if (langId != -1)
					{
						string text = ReplaceEscapedCharacters ( childNode.InnerText );
						translations[langId]	= 	text;
						translationCount ++;
					}
				}
			}		
				
			// In the main file every language and an id must be present; with languages "en;de", a
			// text holding only an <en> child counts 1 translation and raises an error.
			if (translationCount != _Languages.Count || locaId == int.MinValue)
			{
				RaiseParseError ("Syntax error while parsing the xml file.", locaId, translations);
			}
				
			// A duplicate id makes Dictionary.Add throw, which is turned into an
			// InvalidOperationException.
			try
			{
				_Texts.Add (locaId, translations);
			}
			catch (System.ArgumentException)
			{
				RaiseParseError ("That Loca Id already exists.", locaId, translations);
			}
		}//end foreach

		// Extra documents are read after the main file, so an id they repeat from it raises the
		// duplicate error.
		LoadAdditionalDocuments();
	}
	
	
	void LoadAdditionalDocuments()
	{
		foreach (Dralavia.Xml.XmlDocument doc in _AdditionalDocuments )	
		{		
			foreach (Dralavia.Xml.XmlNode child in doc.GetElementsByTagName ("text"))
			{
				int locaId							=	int.MinValue;
				string[] translations		=	new string[_Languages.Count];
				int translationCount = 0;

				foreach( var elem in child.ChildNodes )
				{
					Dralavia.Xml.XmlNode childNode = elem as Dralavia.Xml.XmlNode;

					if (childNode.Name == "id_text")
					{
						locaId				= System.Convert.ToInt32 (childNode.InnerText);
					}
					else
					{
						int langId		=	_Languages.IndexOf (childNode.Name);
						if (langId != -1)
						{
							string text = ReplaceEscapedCharacters ( childNode.InnerText );
							translations[langId]	= text;
							translationCount ++;
						}
					}
				}				
				
				// Unlike the main file, missing languages are allowed here and their entries stay
				// null.
				if (locaId == int.MinValue)
				{
					RaiseParseError ("Syntax error while parsing the xml file.", locaId, translations);
				}				

				try
				{
					_Texts.Add (locaId, translations);
				}
				catch (System.ArgumentException)
				{
					RaiseParseError ("That Loca Id already exists.", locaId, translations);
				}
			}//end foreach
		}
	}//end LoadAdditionalDocuments()
	
	
	/// <summary>
	/// Logs the id and each language/value pair before throwing, so the faulty entry appears in the
	/// log.
	/// </summary>
	void RaiseParseError(string aErrorMessage, int aLocaId, string[] aTranslations)
	{
		CDralaviaDebug.Log("LocaId: "+aLocaId+" LangCount: "+aTranslations.Length);
		for (int i = 0;i<aTranslations.Length;i++)
		{
			CDralaviaDebug.Log("Key: "+Languages[i]+"Value: "+aTranslations[i]);
		}
		throw new System.InvalidOperationException (aErrorMessage);
	}
	
	
	/// <summary>
	/// "#R" in the files stands for a line break, so "A#RB" becomes "A", newline, "B".
	/// </summary>
	string ReplaceEscapedCharacters (string aText)
	{
		// escape encoding
		aText	=	aText.Replace("#R", "\n");

		return aText;
	}
	
	
	/// <summary>
	/// The language list is rebuilt from the new document but _LanguageId keeps its value; Get
	/// guards against it going past the new list.
	/// </summary>
	public void ReloadLocaData(Dralavia.Xml.XmlDocument doc)
	{
		_Document		=	doc;
		_Languages		=	new System.Collections.Generic.List<string>();
		foreach (Dralavia.Xml.XmlAttribute attribute in _Document.DocumentElement.Attributes)
		{
			if (attribute.Name == "languages")
			{
				string oldLang		=	attribute.InnerText;
				
				foreach (string lang in oldLang.Split (';'))
				{
					_Languages.Add (lang);
					CDralaviaDebug.Log (lang);
				}
			}
		}
		Init();
	}
	
	public string Get (int id)
	{
		if (_Texts == null)
			Init ();
		
		string[] translations;
		
		// An unknown id gives "###(42)" for id 42; a language index past the entry's array gives
		// "###" plus the language name, when it is in range, and the id.
		if (_Texts.TryGetValue (id, out translations))
		{
			if (translations.Length <= _LanguageId)
			{
				return "###"+(_LanguageId < Languages.Count ? Language : "")+"("+id+")";
			}
			else
			{
				return translations[_LanguageId];
			}
		}
		else
			return "###(" + id + ")";
	}
	
	public string Get(int id, object[] args)
	{
		// Fills placeholders such as {0} in the stored text with args.
		return string.Format( Get(id), args );
	}
	
	public System.Collections.Generic.Dictionary<string, string> GetAll (int id)
	{
		if (_Texts == null)
			Init ();
		
		System.Collections.Generic.Dictionary<string, string> translations 	= 	new System.Collections.Generic.Dictionary<string, string> ();
		// Unlike Get, an unknown id throws KeyNotFoundException here.
		string[] allTranslations																						=	_Texts [id];
		for (int i = 0; i < allTranslations.Length; i++)
		{
			translations.Add (Languages[i], allTranslations[i]);
		}
		
		return translations;
	}
	
	public System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>> Dump ()
	{
		if (_Texts == null)
			Init ();
		
		System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>> dump	=	new System.Collections.Generic.Dictionary<int, System.Collections.Generic.Dictionary<string, string>> ();
		
		foreach (int i in _Texts.Keys)
		{
			dump.Add (i, GetAll (i));
		}
		
		return dump;
	}
	
	public int Create (string comment)
	{
		return Create ("", comment);
	}
	
	public int Create (string localizedText, string comment)
	{
		return Create ( localizedText, comment, GetNextId());
	}
	
	/// <summary>
	/// Returns the highest existing id plus one: ids 3 and 7 give 8, and an empty table or only
	/// negative ids give 1.
	/// </summary>
	int GetNextId ()
	{
		if (_Texts == null)
		{
			Init ();
		}
		
		int highest = 0;
		
		foreach (int i in _Texts.Keys)
		{
			if (highest < i)
			{
				highest = i;
			}
		}
		return highest + 1;
	}
	
	/// <summary>
	/// Returns the smallest unused id from lower upward: with lower 10 and used ids 10, 11, 13 it
	/// returns 12; if every id in the range is used, it returns upper + 1.
	/// </summary>
	int GetNextId (int lower, int upper)
	{
		if (_Texts == null)
		{
			Init ();
		}
		
		System.Collections.Generic.List<int> usedIds				=	new System.Collections.Generic.List<int> ();
		
		foreach (int i in _Texts.Keys)
		{
			if (i >= lower && i <= upper)
			{
				usedIds.Add (i);
			}
		}
		
		int next;
		for (next = lower; usedIds.Contains (next); next++);
		
		return next;
	}
	
	public void Edit (int id, string newText)
	{
		Edit(id, Languages[_LanguageId], newText);
	}
	
	public void Edit (int id, string language, string newText)
	{
		if (_Texts == null)
			Init ();
		
		// Only the main document is searched, so an id that is unknown or comes from an extra
		// document leaves everything unchanged without error.
		foreach (Dralavia.Xml.XmlNode idnode in (_Document.DocumentElement.GetElementsByTagName ("id_text")))
		{
			if (System.Convert.ToInt32 (idnode.InnerText) == id)
			{
				foreach (Dralavia.Xml.XmlNode textnode in idnode.ParentNode.ChildNodes)
				{
					if (textnode.Name == language)
					{
						textnode.InnerText				=	newText;
						// The table entry and the XML node change together, and the whole main
						// document is saved right away.
						_Texts [id][Languages.IndexOf (language)]	=	newText;
						_Document.Save (_XmlPath);
						return;
					}
				}
				// The id exists but has no child element named after the language.
				throw new System.InvalidOperationException ("Syntax error. Language tag not found for lng: " + language);
			}
		}
	}
	
	public int Create (string localizedText, string comment, int lowerIdLimit, int upperIdLimit)
	{
		return Create (localizedText, comment, GetNextId (lowerIdLimit, upperIdLimit));
	}
	
	/// <summary>
	/// Appends to the main document and saves at once; the text goes only into the current language
	/// and others get "". An id that already exists throws an ArgumentException before the file is
	/// saved.
	/// </summary>
	public int Create (string localizedText, string comment, int id)
	{
		if (_Texts == null)
			Init ();
		
		if (_Texts.ContainsKey (id))
			throw new System.ArgumentException ("That Loca Id already exists.");
		
		// Child order is id_text, comment, then one element per language in list order.
		Dralavia.Xml.XmlNode fullNode		=	_Document.CreateElement ("text");

		Dralavia.Xml.XmlNode commentNode	=	_Document.CreateElement ("comment");

		Dralavia.Xml.XmlNode idNode		=	_Document.CreateElement ("id_text");
		idNode.InnerText	=	id.ToString();

		commentNode.InnerText	=	comment;

		fullNode.AppendChild (idNode);
		fullNode.AppendChild (commentNode);

		foreach (string lang in Languages)
		{
			Dralavia.Xml.XmlNode langNode	=	_Document.CreateElement(lang);
			if (Languages[_LanguageId] == lang)
			{
				langNode.InnerText = localizedText;
			}
			else
			{
				langNode.InnerText = "";
			}
			fullNode.AppendChild (langNode);
		}
		
		_Document.DocumentElement.AppendChild (fullNode);

		_Document.Save (_XmlPath);
		
		string[] newTranslations	=	new string[Languages.Count];
		
		for (int i = 0; i < Languages.Count; i++)
		{
			if (_LanguageId == i)
			{
				newTranslations[i]	=	localizedText;
			}
			else
			{
				newTranslations[i]	=	"";
			}
		}
		
		// The in-memory entry mirrors the XML: the current language gets the text and all others
		// get "".
		_Texts.Add (id, newTranslations);
		
		return id;
	}
}
