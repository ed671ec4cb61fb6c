namespace Dralavia.Xml
{
	/// <summary>
	/// Kind of an XmlNode; None marks a nameless holder node.
	/// </summary>
	public enum XmlNodeType
	{
		None,
		Element,
		Attribute
	}
}
