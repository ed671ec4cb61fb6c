/*
 * Element node of the tree; XmlParser makes one for each tag it reads.
 */
namespace Dralavia.Xml
{
	public class XmlElement : XmlNode
	{
		public XmlElement(XmlNode _Parent) : base(_Parent, XmlNodeType.Element)
		{
		}
	}
}
