/*
 * Turns a binary-encoded XML blob into an XmlNode tree. A header table of shared strings is read
 * first, then nodes are read recursively, and every name, attribute value and text is stored as an
 * index into that table. ParseDocument hangs the tree under a throwaway root and returns that
 * root's first child.
 */
using System.IO;

namespace Dralavia.Xml
{
	public class XmlBinaryParser
	{
		public static XmlNode ParseDocument( byte[] _Content)
		{
			MemoryStream ms = new MemoryStream(_Content);
			ms.Seek(0, SeekOrigin.Begin);
			
			string[] strConstants = ParseHeader(ms);
			
			XmlNode RootNode = new XmlNode(null, XmlNodeType.None);
			
			
			ParseNodes(ms, RootNode, strConstants);
			// A top-level node count of zero yields null rather than an empty element.
			if (RootNode.ChildNodes.Count == 0)
			{
				return null;
			}
			return RootNode.ChildNodes[0];
		}
		
		
		static string[] ParseHeader(MemoryStream ms)
		{
			// The header is a short count followed by that many strings; a count of 3, for
			// example, fills table entries 0 to 2, which later indices point to.
			int nNumConstants = CUtils.ReadFromStreamShort(ms);
			string[] strConstants = new string[nNumConstants];
		
			for (int i = 0; i < nNumConstants; i++)
			{
				strConstants[i] = CUtils.ReadFromStreamString(ms);
			}
			
			return strConstants;
		}
		
		static void ParseNodes(MemoryStream ms, XmlNode parent, string[] constants)
		{
			int numChildNodes = CUtils.ReadFromStreamShort(ms);
			for (int i=0; i<numChildNodes; i++)
			{
				XmlNode newNode = new XmlElement(parent);
				parent.AddChild(newNode);
				
				//read name
				int nameIdx = CUtils.ReadFromStreamShort(ms);
				newNode.Name = constants[nameIdx];
				
				//read attributes
				XmlAttributeCollection attributes = new XmlAttributeCollection();
				// The attribute count is read with the char reader, while node counts and indices
				// are read as shorts.
				int numAttributes = CUtils.ReadFromStreamChar(ms);
				for (int j=0; j<numAttributes; j++)
				{
					XmlAttribute attribute = new XmlAttribute(newNode);
					
					int idxName = CUtils.ReadFromStreamShort(ms);
					int idxValue = CUtils.ReadFromStreamShort(ms);
					
					attribute.Name = constants[idxName];
					attribute.Text = constants[idxValue];
					
					attributes.Add(attribute);
				}
				newNode.Attributes = attributes;
				
				//check whether this node has further subnodes or text  0 = isText   1 = isNode
				int isNode = CUtils.ReadFromStreamChar(ms);
				// Any flag value other than 1 is treated as text, so a text index is read next.
				if (isNode == 1) //node has children, recursive function
				{
					ParseNodes(ms, newNode, constants);
					// Nodes that have children get empty text rather than null.
					newNode.Text = string.Empty;
				}
				else //node has text content
				{
					int idxText = CUtils.ReadFromStreamShort(ms);
					newNode.Text = constants[idxText];
				}
				

			}
		}

	}
}
