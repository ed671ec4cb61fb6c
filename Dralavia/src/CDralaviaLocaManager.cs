using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Singleton that forwards all text lookups and edits to one IO manager. It starts with the XML
/// backend and "eng" and can switch between the two at runtime.
/// </summary>
public class CDralaviaLocaManager : CSingleton<CDralaviaLocaManager>
{
	public enum IOType
	{
		BINARY,
		XML
	}

	private string _Language = "eng";
	private CDralaviaLocaManager.IOType _IOType = IOType.XML;
	private IDralaviaLocaIOManager _IOManager;
	
	public string Language
	{
		get { return _Language; }
		
		set 
		{ 
			_Language = value;
			// The IO manager is kept in sync with every language change, so Get and Edit always
			// use the language set here.
			_IOManager.Language = value;
		}
	}
	
	public CDralaviaLocaManager.IOType IO
	{
		get { return _IOType; }
		
		set
		{
			_IOType = value;
			// Switching the backend replaces the IO manager right away, and the new one is given
			// the current language.
			CreateIOManager();
		}
	}
	
	public IDralaviaLocaIOManager IOManager
	{
		get { return _IOManager; }
	}
	
	public CDralaviaLocaManager()
	{
		// Creating the manager here means _IOManager is set before the Language setter can use it.
		CreateIOManager();
	}
	
	private void CreateIOManager()
	{
		switch( _IOType )
		{
		case CDralaviaLocaManager.IOType.BINARY:
			// Both backends are shared singletons, so the language is assigned again on every
			// switch.
			_IOManager = CSingleton<CDralaviaLocaBinaryIO>.GetInstance();
			_IOManager.Language = _Language;
			break;
		case CDralaviaLocaManager.IOType.XML:
			_IOManager = CSingleton<CDralaviaLocaXmlIO>.GetInstance();
			_IOManager.Language = _Language;
			break;
		default:
			throw new NotSupportedException();
		}
	}

	/// <summary>
	/// Queries the manager for the requested text
	/// </summary>
	/// <param name="id">Number of desired text</param>
	public string Get( int id )
	{
		return _IOManager.Get( id );
	}
	
	/// <summary>
	/// Queries the manager an formats it with the given arguments
	/// </summary>
	/// <param name="id">Number of desired text</param>
	public string Get( int id, params object[]args )
	{
		return _IOManager.Get( id, args );
	}

	/// <summary>
	/// Queries the manager an formats it with the given arguments
	/// </summary>
	/// <param name="id">Number of desired text</param>
	public string Get( int id, object arg )
	{
		// Wrapping the argument in an array makes it count as a single format value instead of
		// becoming the whole params list.
		return Get( id, new object[] { arg } );
	}

	/// <summary>
	/// Queries all translations of the desired textid
	/// </summary>
	/// <param name="id">Number of desired text</param>
	public Dictionary<string, string> GetAll( int id )
	{
		return _IOManager.GetAll( id );
	}
	
	/// <summary>
	/// Tells the manager to create an empty translatable text
	/// </summary>
	/// <returns>the ID of the new translation</returns>
	public int CreateEmpty( string comment )
	{
		return _IOManager.Create( comment );
	}

	/// <summary>
	/// Tells the manager to create a translatable text
	/// </summary>
	/// <returns>the ID of the new translation</returns>
	public int Create( string localizedText, string comment )
	{
		return _IOManager.Create( localizedText, comment );
	}
	
	/// <summary>
	/// Tells the manager to create a translatable text
	/// </summary>
	/// <returns>the ID of the new translation</returns>
	public int Create( string localizedText, string comment, int lower, int upper )
	{
		return _IOManager.Create( localizedText, comment, lower, upper );
	}

	/// <summary>
	/// Edit the translatable text for the current language.
	/// </summary>
	/// <param name="id">ID of the text to edit</param>
	/// <param name="newText">New translation</param>
	public void Edit( int id, string newText )
	{
		_IOManager.Edit( id, newText );
	}

	/// <summary>
	/// Edit the translatable text for the requested language.
	/// </summary>
	/// <param name="id">ID of the text to edit</param>
	/// <param name="language">Language to edit</param>
	/// <param name="newText">New translation</param>
	public void Edit( int id, string language, string newText )
	{
		_IOManager.Edit( id, language, newText );
	}
	
	public static SystemLanguage GetSystemLanguage()
	{
		return Application.systemLanguage;
	}
	
	/// <summary>
	/// Maps the device language to a three-letter code. Any language not listed, including English,
	/// falls back to "eng".
	/// </summary>
	public static void SetDefaultSystemLanguage()
	{
		SystemLanguage sys = GetSystemLanguage();
		switch (sys)
		{
		case SystemLanguage.French:
			CDralaviaLocaManager.GetInstance().Language = "fre";
			break;
		case SystemLanguage.German:
			CDralaviaLocaManager.GetInstance().Language = "ger";
			break;
		case SystemLanguage.Italian:
			CDralaviaLocaManager.GetInstance().Language = "ita";
			break;
		case SystemLanguage.Spanish:
			CDralaviaLocaManager.GetInstance().Language = "spa";
			break;
		default:
			CDralaviaLocaManager.GetInstance().Language = "eng";
			break;
		}
	}	
}
