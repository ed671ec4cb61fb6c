// Stand-in for SimpleJSON: JSONNode, the base of every parsed or built JSON value.
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace SimpleJSON
{
	/// <summary>
	/// A JSON value. Looking up a key that is missing gives a node that equals null, converts to a
	/// null string and reads as 0 (AsInt) or -1 (AsSByteDefaultMinusOne), as SimpleJSON does.
	/// </summary>
	public class JSONNode
	{
		public virtual JSONNode this[string aKey]
		{
			get { return new JSONMissingNode(); }
			set { }
		}

		public virtual string Value
		{
			get { return ""; }
		}

		public int AsInt
		{
			get
			{
				int v;
				return int.TryParse(Value, out v) ? v : 0;
			}
		}

		/// <summary>
		/// The value as an sbyte, or -1 when it is missing or not a number in range.
		/// </summary>
		public sbyte AsSByteDefaultMinusOne
		{
			get
			{
				sbyte v;
				return sbyte.TryParse(Value, out v) ? v : (sbyte)-1;
			}
		}

		internal virtual void Write(Utf8JsonWriter aWriter)
		{
			aWriter.WriteStringValue(Value);
		}

		/// <summary>
		/// The node as JSON text.
		/// </summary>
		public override string ToString()
		{
			using (MemoryStream stream = new MemoryStream())
			{
				using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
				{
					Write(writer);
				}
				return Encoding.UTF8.GetString(stream.ToArray());
			}
		}

		public static implicit operator JSONNode(string s)
		{
			return new JSONData(s);
		}

		public static implicit operator string(JSONNode d)
		{
			return (d == null) ? null : d.Value;
		}

		/// <summary>
		/// A node equals null when it is null or a missing key, and equals a string when its JSON
		/// text is that string (an empty object equals "{}"); otherwise it equals only itself.
		/// </summary>
		public static bool operator ==(JSONNode a, object b)
		{
			if (b == null)
			{
				return ReferenceEquals(a, null) || a is JSONMissingNode;
			}
			if (ReferenceEquals(a, null) || a is JSONMissingNode)
			{
				return false;
			}
			string s = b as string;
			if (s != null)
			{
				return a.ToString() == s;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(JSONNode a, object b)
		{
			return !(a == b);
		}

		public override bool Equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}

	/// <summary>
	/// What a lookup of a missing key gives.
	/// </summary>
	internal class JSONMissingNode : JSONNode
	{
	}
}
