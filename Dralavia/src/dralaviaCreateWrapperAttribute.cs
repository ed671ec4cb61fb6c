/*
 * Writes, for each class carrying this attribute, an empty C# subclass named Wrapper plus the
 * class name into a Wrappers/<namespace> folder under the data path. IterateExecutingAssembly
 * scans every type of every loaded assembly for the attribute and passes each match to
 * CreateScript. When any call reports a written file, it asks the CDralaviaDllHelper singleton to
 * refresh the asset database.
 */
using System.Reflection;
using System.IO;
using System;

[AttributeUsage( AttributeTargets.Class, AllowMultiple=false, Inherited=false )]
public class dralaviaCreateWrapperAttribute : Attribute
{
	public dralaviaCreateWrapperAttribute()
	{
	}
	
	public bool CreateScript( Type _WrapperFor )
	{
		bool bRetVal = false;
		if( _WrapperFor != null )
		{
			string strFullTypeName = _WrapperFor.ToString();
			string strClassName = null;
			string strNamespace = null;

			// Splits at the last dot, so "Game.Units.Hero" gives namespace "Game.Units", class
			// "Hero" and file Wrappers/Game.Units/WrapperHero.cs; a type without a dot gets no
			// wrapper.
			int iLastDot = strFullTypeName.LastIndexOf( '.' );
			if( iLastDot >= 0 )
			{
				strNamespace = strFullTypeName.Substring( 0, iLastDot );
				strClassName = strFullTypeName.Substring( iLastDot + 1 );
			}
			else
			{
				CDralaviaDebug.LogError( "Creation of wrapper class: namespace missing" );
				return false;
			}

			string strFullPath = UnityEngine.Application.dataPath;
			string strFilePath = strFullPath + "/Wrappers/" + strNamespace + "/";
			string strFile = strFilePath + "Wrapper" + strClassName + ".cs";

			if( !Directory.Exists( strFilePath ) )
			{
				Directory.CreateDirectory( strFilePath );
			}

			string strContent = "using UnityEngine;\n";
			strContent += "using System.Collections;\n";
			strContent += "\n";
			strContent += "public class Wrapper" + strClassName + " : " + strNamespace + "." + strClassName + "\n";
			strContent += "{}\n";

			// An existing file is rewritten only when its text differs from the generated content,
			// so unchanged wrappers return false and cause no refresh.
			bool bWriteFile = true;
			if( File.Exists( strFile ) )
			{
				StreamReader reader = new StreamReader( strFile );
				string strExistingContent = reader.ReadToEnd();
				if( strExistingContent == strContent )
				{
					bWriteFile = false;
				}
				reader.Close();
			}
			
			if( bWriteFile )
			{
				CDralaviaDebug.Log( "(Re-)Creating Wrapper: " + strClassName + ".cs" );
				StreamWriter writer = new StreamWriter( strFile );

				if( writer != null )
				{
					writer.Write( strContent );
					writer.Close();

					bRetVal = true;
				}
			}
		}
		return bRetVal;
	}
	
	public static void IterateExecutingAssembly()
	{
		bool iNewFilesCreated = false;
		
		// Iterate through all Assemblies
		foreach( Assembly currentAssembly in AppDomain.CurrentDomain.GetAssemblies() )
		{
			// Iterate through all Types
			foreach( Type currentType in currentAssembly.GetTypes() )
			{
				// Iterate through all custom Attributes
				foreach( Attribute currentAttribute in currentType.GetCustomAttributes( true ) )
				{				
					dralaviaCreateWrapperAttribute wrapperAttribute = currentAttribute as dralaviaCreateWrapperAttribute;
					if( wrapperAttribute != null )
					{
						// The |= keeps the flag true once any wrapper was written.
						iNewFilesCreated |= wrapperAttribute.CreateScript( currentType );
					}
				}
			}
		}	
		if( iNewFilesCreated )
		{
			CSingleton<CDralaviaDllHelper>.GetInstance().AssetDatabaseRefresh();
		}
	}
}
