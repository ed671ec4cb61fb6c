/*
 * Reads XML with one character index shared by reference through every helper. ParseDocument skips
 * the prolog, then ParseElement reads a tag name, its attributes and its content, calling itself
 * for each child element so the index ends just past the matching end tag. Decode turns entities
 * in values and text into characters, Escape does the reverse for XmlNode.ToXmlString, and each
 * malformed case throws through Error with the index.
 */
using System;
using System.Text;

namespace Dralavia.Xml
{
	/// <summary>
	/// Parses XML text into XmlNode trees: elements, attributes, text, CDATA and the five named and
	/// numeric character entities. Declarations, processing instructions, comments and DOCTYPE are
	/// skipped. Malformed text throws FormatException.
	/// </summary>
	public static class XmlParser
	{
		/// <summary>
		/// Returns the root element, or null when the text holds no element.
		/// </summary>
		public static XmlNode ParseDocument(ref string _Text)
		{
			int pos = 0;
			// Leaves pos on the first character that is not prolog; text holding only whitespace,
			// comments or declarations runs pos to the end.
			SkipMisc(_Text, ref pos);
			if (pos >= _Text.Length)
				return null;
			// Only the first top-level element is read; text after its end tag is not looked at.
			return ParseElement(_Text, ref pos, null);
		}

		/// <summary>
		/// Skips whitespace, comments, "&lt;?...?&gt;" and "&lt;!DOCTYPE...&gt;" before an element.
		/// </summary>
		static void SkipMisc(string s, ref int pos)
		{
			while (pos < s.Length)
			{
				if (char.IsWhiteSpace(s[pos]))
					pos++;
				else if (Starts(s, pos, "<!--"))
					pos = Find(s, pos, "-->") + 3;
				else if (Starts(s, pos, "<?"))
					pos = Find(s, pos, "?>") + 2;
				else if (Starts(s, pos, "<!DOCTYPE"))
					pos = Find(s, pos, ">") + 1;
				else
					return;
			}
		}

		static XmlNode ParseElement(string s, ref int pos, XmlNode _Parent)
		{
			if (s[pos] != '<')
				throw Error("'<' expected", pos);
			pos++;
			XmlElement element = new XmlElement(_Parent);
			// ReadName stops at whitespace, '>', '/' or '=', so "<a/>" yields "a" with pos on
			// "/>".
			element.Name = ReadName(s, ref pos);

			// attributes
			while (true)
			{
				SkipWhite(s, ref pos);
				if (pos >= s.Length)
					throw Error("unexpected end in tag " + element.Name, pos);
				if (Starts(s, pos, "/>"))
				{
					pos += 2;
					element.Text = "";
					return element;
				}
				if (s[pos] == '>')
				{
					pos++;
					break;
				}
				XmlAttribute attribute = new XmlAttribute(element);
				attribute.Name = ReadName(s, ref pos);
				SkipWhite(s, ref pos);
				if (pos >= s.Length || s[pos] != '=')
					throw Error("'=' expected after attribute " + attribute.Name, pos);
				pos++;
				SkipWhite(s, ref pos);
				if (pos >= s.Length || (s[pos] != '"' && s[pos] != '\''))
					throw Error("quoted value expected for attribute " + attribute.Name, pos);
				char quote = s[pos++];
				// The value ends at the next quote of the same kind, so the other kind may appear
				// inside: title="it's" yields it's.
				int end = s.IndexOf(quote, pos);
				if (end < 0)
					throw Error("unterminated value of attribute " + attribute.Name, pos);
				// Decode runs once over the raw value, so "&amp;lt;" becomes the four characters
				// "&lt;".
				attribute.Text = Decode(s.Substring(pos, end - pos));
				pos = end + 1;
				element.Attributes.Append(attribute);
			}

			// content
			StringBuilder text = new StringBuilder();
			while (true)
			{
				if (pos >= s.Length)
					throw Error("missing end tag of " + element.Name, pos);
				if (Starts(s, pos, "</"))
				{
					pos += 2;
					string name = ReadName(s, ref pos);
					if (name != element.Name)
						throw Error("end tag " + name + " does not match " + element.Name, pos);
					SkipWhite(s, ref pos);
					if (pos >= s.Length || s[pos] != '>')
						throw Error("'>' expected", pos);
					pos++;
					break;
				}
				if (Starts(s, pos, "<!--"))
					pos = Find(s, pos, "-->") + 3;
				else if (Starts(s, pos, "<![CDATA["))
				{
					int end = Find(s, pos, "]]>");
					// 9 is the length of "<![CDATA["; for "<![CDATA[a<b]]>" end is 12 past pos and
					// "a<b" is appended without decoding.
					text.Append(s, pos + 9, end - pos - 9);
					pos = end + 3;
				}
				else if (Starts(s, pos, "<?"))
					pos = Find(s, pos, "?>") + 2;
				else if (s[pos] == '<')
					element.AddChild(ParseElement(s, ref pos, element));
				else
				{
					// Text runs to the next '<'; at the end of the string the next pass throws for
					// the missing end tag.
					int end = s.IndexOf('<', pos);
					if (end < 0)
						end = s.Length;
					text.Append(Decode(s.Substring(pos, end - pos)));
					pos = end;
				}
			}

			// Text between child elements is only layout.
			element.Text = element.ChildNodes.Count > 0 ? "" : text.ToString();
			return element;
		}

		static string ReadName(string s, ref int pos)
		{
			int start = pos;
			while (pos < s.Length && !char.IsWhiteSpace(s[pos]) && s[pos] != '>' && s[pos] != '/' && s[pos] != '=')
				pos++;
			if (pos == start)
				throw Error("name expected", pos);
			return s.Substring(start, pos - start);
		}

		static void SkipWhite(string s, ref int pos)
		{
			while (pos < s.Length && char.IsWhiteSpace(s[pos]))
				pos++;
		}

		static bool Starts(string s, int pos, string token)
		{
			// Near the end of s the compared span is shorter than the token, which counts as no
			// match.
			return string.CompareOrdinal(s, pos, token, 0, token.Length) == 0;
		}

		static int Find(string s, int pos, string token)
		{
			// Returns where the token starts; callers add its length to step past it.
			int end = s.IndexOf(token, pos, StringComparison.Ordinal);
			if (end < 0)
				throw Error("'" + token + "' expected", pos);
			return end;
		}

		static FormatException Error(string _Message, int _Pos)
		{
			return new FormatException("XmlParser: " + _Message + " at character " + _Pos);
		}

		static string Decode(string _Text)
		{
			// Text without '&' is returned as is.
			if (_Text.IndexOf('&') < 0)
				return _Text;
			StringBuilder sb = new StringBuilder(_Text.Length);
			int pos = 0;
			while (pos < _Text.Length)
			{
				int amp = _Text.IndexOf('&', pos);
				if (amp < 0)
				{
					sb.Append(_Text, pos, _Text.Length - pos);
					break;
				}
				sb.Append(_Text, pos, amp - pos);
				// An '&' with no later ';' throws, as do names outside the five named and the
				// numeric forms.
				int semi = _Text.IndexOf(';', amp);
				if (semi < 0)
					throw Error("unterminated entity", amp);
				string entity = _Text.Substring(amp + 1, semi - amp - 1);
				switch (entity)
				{
				case "lt": sb.Append('<'); break;
				case "gt": sb.Append('>'); break;
				case "amp": sb.Append('&'); break;
				case "quot": sb.Append('"'); break;
				case "apos": sb.Append('\''); break;
				default:
					// "#x" is tested before "#": "#x41" is read as hex 0x41 and "#65" as decimal
					// 65, both 'A'.
					if (entity.StartsWith("#x"))
						sb.Append(char.ConvertFromUtf32(Convert.ToInt32(entity.Substring(2), 16)));
					else if (entity.StartsWith("#"))
						sb.Append(char.ConvertFromUtf32(Convert.ToInt32(entity.Substring(1))));
					else
						throw Error("unknown entity &" + entity + ";", amp);
					break;
				}
				pos = semi + 1;
			}
			return sb.ToString();
		}

		/// <summary>
		/// Escapes text for element content, so that ParseDocument reads it back unchanged.
		/// </summary>
		internal static string Escape(string _Text)
		{
			// '&' is replaced first so the '&' of the added entities is not escaped again: "a<b&"
			// becomes "a&lt;b&amp;".
			return _Text.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
		}
	}
}
