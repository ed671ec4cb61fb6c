/*
 * List of XmlNodes that also works as a stack through Push and Pop at its tail, and offers lookup
 * by name.
 */
using System.Collections.Generic;

namespace Dralavia.Xml
{
	/// <summary>
	/// A list of XmlNodes.
	/// </summary>
	public class XmlNodeList : List<XmlNode>
	{
        public XmlNode Pop()
        {
            // Popping an empty list returns null instead of throwing.
            if (this.Count > 0)
            {
                XmlNode temp = this[Count-1];
                this.RemoveAt(Count-1);
                return temp;
            }
            return null;
        }
        	
		public void Push( XmlNode _Node )
		{
			this.Add(_Node);
		}
		
		public XmlNode GetNamedItem( string _Name )
		{
			// Linear scan that returns the first node with exactly this name, or null.
			for ( int i=0; i<this.Count; i++ )
			{
				if ( this[i].Name == _Name )
				{
					return (this[i]);
				}
			}
			
			return(null);
		}
		
		public XmlNode GetNamedItemSafe(string _Name)
		{
			XmlNode Found = GetNamedItem(_Name);
			if ( Found == null ) 
			{
				throw(new System.Exception("XmlNodeList is missing the requested child element with name " + _Name));
			}			
			return(Found);
		}
	}
}
