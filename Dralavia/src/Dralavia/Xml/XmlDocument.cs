/*
 * Holds one parsed XML tree and loads it from a resource path, from raw or LZF-compressed binary,
 * or from text. Load fetches a TextAsset through the file loader singleton, then sends it to the
 * binary parser or trims it for the text parser. Either way the result replaces m_Root, and a root
 * that is not an XmlElement becomes null. Save writes m_Root back out as UTF-8 text after an XML
 * declaration.
 */
using System;

namespace Dralavia.Xml
{
	public class XmlDocument
	{
		XmlElement			m_Root;
		
		string m_StringBuffer;
		
		public XmlDocument()
		{
		}
		
		public XmlDocument(string _Path)
		{
			Load(_Path);
		}

        public void LoadBinary(byte[] data, bool compressed)
        {
            if(compressed)
            {
                // In compressed data the first four bytes hold the uncompressed size, and
                // decompression is told to start at offset sizeof(int), past that prefix.
                int size = BitConverter.ToInt32(data, 0);
                byte[] uncompressedBytes = new byte[size];
            
                int res = new Lzf.LZF().Decompress(data, data.Length, sizeof(int), uncompressedBytes, uncompressedBytes.Length);
                // A size mismatch is only logged; the buffer is still parsed.
                if(res != size)
                    CDralaviaDebug.LogError("LZF-Buffer size mismatch! ");
                data = uncompressedBytes;
            }
            
            LoadXmlBinary(data);     
        }

		public void Load(string _Path, bool binary, bool compressed)
		{
			// load via prefered file loader
			UnityEngine.TextAsset XmlDefinition = null;
			XmlDefinition = CSingleton<CDralaviaFileLoader>.GetInstance().LoadFile<UnityEngine.TextAsset>(CDralaviaFileLoader.LoadMode.Resources, _Path, typeof( UnityEngine.TextAsset ));
			
			if(binary)
			{
				LoadBinary( XmlDefinition.bytes, compressed);
			}
			else
			{
				m_StringBuffer = CDralaviaFileLoader.TrimXMLText(XmlDefinition.text);
				LoadXml(m_StringBuffer);
				// The trimmed text is cleared after parsing, so m_StringBuffer holds it only while
				// LoadXml runs.
				m_StringBuffer = string.Empty;
			}
		}
		
		public void Load(string _Path)
		{
			Load(_Path,false,false);
		}
		
		public void LoadXmlBinary( byte[] _XmlString )
		{
			m_Root = XmlBinaryParser.ParseDocument(_XmlString) as XmlElement;
		}
		
		public void LoadXml( string _XmlString )
		{
			m_Root = XmlParser.ParseDocument(ref _XmlString) as XmlElement;
		}
		
		public XmlNodeList GetElementsByTagName(string _Name)
		{
			// When no root is loaded, an empty list comes back rather than null.
			if ( m_Root != null )
				return m_Root.GetElementsByTagName( _Name );
			
			XmlNodeList EmptyList = new XmlNodeList();
			return EmptyList;
		}
		
		public XmlElement DocumentElement
		{
			get
			{
				return m_Root;
			}
		}
		
		public void	Save(string _Path)
		{
			CDralaviaDebug.Log("XmlDocument Save: " + _Path);
			string XmlHeader = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n";
			System.IO.File.WriteAllText( _Path, XmlHeader+m_Root.ToXmlString(), System.Text.Encoding.UTF8 );
		}
		
		public XmlElement	CreateElement(string _ElemName)
		{
			// The new element has no parent and empty text, and it is not attached to m_Root here.
			XmlElement Result = new XmlElement(null);
			
			Result.Name = _ElemName;
			Result.Text = "";
			
			return Result;
		}
		
		public XmlAttribute			CreateAttribute(string _AttrName)
		{
			XmlAttribute Result = new XmlAttribute(null);
			
			Result.Name = _AttrName;
			Result.Text = "";
			
			return Result;
		}
		
	}
}
