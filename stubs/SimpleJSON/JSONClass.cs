// Stand-in for SimpleJSON: JSONClass, a JSON object.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON object; its keys keep the order in which they were first set.
	/// </summary>
	public class JSONClass : JSONNode
	{
		private List<KeyValuePair<string, JSONNode>> m_Dict = new List<KeyValuePair<string, JSONNode>>();

		public override JSONNode this[string aKey]
		{
			get
			{
				foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
				{
					if (entry.Key == aKey)
					{
						return entry.Value;
					}
				}
				return base[aKey];
			}
			set
			{
				for (int i = 0; i < m_Dict.Count; i++)
				{
					if (m_Dict[i].Key == aKey)
					{
						m_Dict[i] = new KeyValuePair<string, JSONNode>(aKey, value);
						return;
					}
				}
				m_Dict.Add(new KeyValuePair<string, JSONNode>(aKey, value));
			}
		}

		internal override void Write(Utf8JsonWriter aWriter)
		{
			aWriter.WriteStartObject();
			foreach (KeyValuePair<string, JSONNode> entry in m_Dict)
			{
				aWriter.WritePropertyName(entry.Key);
				if (entry.Value == null)
				{
					aWriter.WriteNullValue();
				}
				else
				{
					entry.Value.Write(aWriter);
				}
			}
			aWriter.WriteEndObject();
		}
	}
}
