using System;
using System.Text;

namespace Dralavia.Xml
{
    public class XmlAttribute : XmlNode 
	{
	
		public XmlAttribute(XmlNode _Parent) : base(_Parent, XmlNodeType.Attribute)
		{
		}

        public override void ToXmlString(string prefix, StringBuilder sb)
        {
            // Writes name="text" after the prefix, inserting Text with XML special characters escaped.
            sb.Append(prefix + Name + "=\"" + XmlParser.Escape(Text ?? "").Replace("\"", "&quot;") + "\"");
        }
			
		
	}
}
