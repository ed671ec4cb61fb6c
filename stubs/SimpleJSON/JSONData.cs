// Stand-in for SimpleJSON: JSONData, a plain value kept as text.

namespace SimpleJSON
{
	/// <summary>
	/// A string, number or boolean, kept as its text and written as a JSON string.
	/// </summary>
	public class JSONData : JSONNode
	{
		private string m_Data;

		public JSONData(string aData)
		{
			m_Data = aData;
		}

		public override string Value
		{
			get { return m_Data; }
		}
	}
}
