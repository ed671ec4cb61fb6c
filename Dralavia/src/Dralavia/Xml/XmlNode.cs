using System.Text;

namespace Dralavia.Xml
{
	/// <summary>
	/// A node of the document tree: a name, a text, attributes and child nodes. A node holds either
	/// text or children; a node with children has empty text.
	/// </summary>
	public class XmlNode
	{
		XmlNode m_Parent;
		XmlNodeType m_NodeType;
		XmlNodeList m_ChildNodes = new XmlNodeList();

		public XmlNode(XmlNode _Parent, XmlNodeType _NodeType)
		{
			m_Parent = _Parent;
			m_NodeType = _NodeType;
			Attributes = new XmlAttributeCollection();
		}

		public string Name { get; set; }

		public string Text { get; set; }

		/// <summary>
		/// The node's own text, as read by the loca files and the attribute values.
		/// </summary>
		public string InnerText
		{
			get { return Text; }
			set { Text = value; }
		}

		public XmlNodeType NodeType
		{
			get { return m_NodeType; }
		}

		public XmlNode ParentNode
		{
			get { return m_Parent; }
		}

		public XmlNodeList ChildNodes
		{
			get { return m_ChildNodes; }
		}

		public XmlAttributeCollection Attributes { get; set; }

		public void AddChild(XmlNode _Node)
		{
			_Node.m_Parent = this;
			m_ChildNodes.Add(_Node);
		}

		public void AppendChild(XmlNode _Node)
		{
			AddChild(_Node);
		}

		/// <summary>
		/// All descendants (not this node) with the given name, in document order.
		/// </summary>
		public XmlNodeList GetElementsByTagName(string _Name)
		{
			XmlNodeList result = new XmlNodeList();
			CollectElementsByTagName(_Name, result);
			return result;
		}

		void CollectElementsByTagName(string _Name, XmlNodeList _Result)
		{
			foreach (XmlNode child in m_ChildNodes)
			{
				if (child.Name == _Name)
					_Result.Add(child);
				child.CollectElementsByTagName(_Name, _Result);
			}
		}

		/// <summary>
		/// Writes the node as XML text, one element per line, children indented by a tab.
		/// </summary>
		public virtual void ToXmlString(string prefix, StringBuilder sb)
		{
			sb.Append(prefix + "<" + Name);
			foreach (XmlNode attribute in Attributes)
			{
				attribute.ToXmlString(" ", sb);
			}
			if (m_ChildNodes.Count > 0)
			{
				sb.Append(">\r\n");
				foreach (XmlNode child in m_ChildNodes)
				{
					child.ToXmlString(prefix + "\t", sb);
				}
				sb.Append(prefix + "</" + Name + ">\r\n");
			}
			else if (string.IsNullOrEmpty(Text))
			{
				sb.Append(" />\r\n");
			}
			else
			{
				sb.Append(">" + XmlParser.Escape(Text) + "</" + Name + ">\r\n");
			}
		}

		public string ToXmlString()
		{
			StringBuilder sb = new StringBuilder();
			ToXmlString("", sb);
			return sb.ToString();
		}
	}
}
