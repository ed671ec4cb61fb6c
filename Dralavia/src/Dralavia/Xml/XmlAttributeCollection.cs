/*
 * Attribute list with a name indexer that throws when the attribute is missing, instead of
 * returning null.
 */
using System;

namespace Dralavia.Xml
{
	public class XmlAttributeCollection : XmlNodeList
	{
		public XmlAttributeCollection() : base()
		{
		}
		
		public XmlNode this[string _AttributeName]
		{
			get
			{
				// The first attribute whose name matches exactly is the one returned.
				XmlNode FoundAttr = GetNamedItem(_AttributeName);
				
				if ( FoundAttr != null )
					return FoundAttr;
				
				throw(new IndexOutOfRangeException(this.ToString() + " does not contain attribute: \n" + _AttributeName + "\""));
			}
		}
		
		public void Append(XmlAttribute attr)
		{
			this.Add(attr);
		}

        
	}
}
