/*
 * Tests the project's own Dralavia.Xml document. It covers text parsing after
 * CDralaviaFileLoader.TrimXMLText, rejection of malformed input, and saving and reparsing created
 * nodes. It also loads a hand-built binary form, both plain and wrapped in literal-only LZF.
 * BinarySample writes the binary layout, LzfPack wraps it, and AssertBinarySample checks the tree
 * both loaders must produce. A packed buffer that declares too large a size is expected to log an
 * error but still load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Dralavia.Xml;
using Xunit;

namespace DralaviaTests
{
	public class XmlDocumentTests
	{
		/// <summary>
		/// The sample holds a byte order mark, a declaration, a comment, single and double quoted
		/// attributes, entities, an empty element and CDATA. One parse therefore meets each kind of
		/// token.
		/// </summary>
		const string Sample =
			"\uFEFF<?xml version=\"1.0\" encoding=\"utf-8\"?>\n" +
			"<!-- texts -->\n" +
			"<root languages='eng;ger' kind=\"a &amp; b\">\n" +
			"  <text><id_text>7</id_text><comment/><eng>Fish &lt;&amp;&gt; chips</eng></text>\n" +
			"  <group><text><id_text>8</id_text><eng><![CDATA[<raw>]]></eng></text></group>\n" +
			"</root>";

		static XmlDocument Parse(string _Text)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(CDralaviaFileLoader.TrimXMLText(_Text));
			return doc;
		}

		[Fact]
		public void ParsedElementsAreFoundByTagAtAnyDepth()
		{
			XmlDocument doc = Parse(Sample);

			Assert.Equal("root", doc.DocumentElement.Name);
			Assert.Equal("eng;ger", doc.DocumentElement.Attributes["languages"].InnerText);
			Assert.Equal("a & b", doc.DocumentElement.Attributes["kind"].InnerText);
			// Tags are found at any depth, so the text inside group counts as the second one.
			XmlNodeList texts = doc.GetElementsByTagName("text");
			Assert.Equal(2, texts.Count);
			Assert.Equal(new[] { "id_text", "comment", "eng" }, texts[0].ChildNodes.ConvertAll(n => n.Name));
			Assert.Equal("Fish <&> chips", texts[0].ChildNodes.GetNamedItem("eng").InnerText);
			// A self-closed element has an empty InnerText.
			Assert.Equal("", texts[0].ChildNodes.GetNamedItem("comment").InnerText);
			// CDATA content comes back as written, with no entity decoding.
			Assert.Equal("<raw>", doc.GetElementsByTagName("eng")[1].InnerText);
			Assert.Same(texts[1], doc.GetElementsByTagName("id_text")[1].ParentNode);
			Assert.Equal(XmlNodeType.Element, texts[1].NodeType);
		}

		[Theory]
		[InlineData("<a><b></a>")]
		[InlineData("<a x=1></a>")]
		[InlineData("<a>&nbsp;</a>")]
		[InlineData("<a>")]
		public void MalformedTextIsRejected(string _Text)
		{
			// Mismatched tags, an unquoted attribute value, an entity like nbsp and an unclosed
			// element must each throw FormatException.
			Assert.Throws<FormatException>(() => Parse(_Text));
		}

		[Fact]
		public void CreatedNodesAreSavedAndReadBack()
		{
			XmlDocument doc = Parse("<root><old>1</old></root>");
			XmlElement text = doc.CreateElement("text");
			XmlAttribute attribute = doc.CreateAttribute("id");
			attribute.Text = "5";
			text.Attributes.Append(attribute);
			XmlAttribute quote = doc.CreateAttribute("quote");
			// Quotes, ampersand and angle brackets must be escaped on save and decoded on reading
			// for this value to survive the round trip.
			quote.Text = "\"a & <b>\"";
			text.Attributes.Append(quote);
			text.InnerText = "a < b";
			doc.DocumentElement.AppendChild(text);
			string file = Path.Combine(Path.GetTempPath(), "dralavia-xml-" + Guid.NewGuid() + ".xml");
			try
			{
				doc.Save(file);
				string saved = File.ReadAllText(file);
				XmlDocument again = Parse(saved);

				// Save writes an XML declaration at the start.
				Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", saved);
				Assert.Same(doc.DocumentElement, text.ParentNode);
				Assert.Equal("a < b", again.GetElementsByTagName("text")[0].InnerText);
				Assert.Equal("5", again.GetElementsByTagName("text")[0].Attributes["id"].Text);
				Assert.Equal("\"a & <b>\"", again.GetElementsByTagName("text")[0].Attributes["quote"].Text);
				Assert.Equal("1", again.GetElementsByTagName("old")[0].InnerText);
			}
			finally
			{
				File.Delete(file);
			}
		}

		/// <summary>
		/// root(lang="eng") { item { id "1" } item "Hello" } in the binary layout: the string table,
		/// then per level a child count and per node name, attributes, and children or text.
		/// </summary>
		static byte[] BinarySample()
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			string[] strings = { "root", "lang", "eng", "item", "id", "1", "Hello" };
			// A short count, then each string as a short byte length and its UTF-8 bytes. Nodes
			// refer to the strings by index in this order.
			w.Write((short)strings.Length);
			foreach (string s in strings)
			{
				byte[] utf8 = System.Text.Encoding.UTF8.GetBytes(s);
				w.Write((short)utf8.Length);
				w.Write(utf8);
			}
			w.Write((short)1);                                   // one top node
			// A node is a short name index and a byte attribute count, then each attribute as two
			// short indices. A flag byte follows: 1 means a short child count comes next, 0 a
			// short index of the node's text.
			w.Write((short)0); w.Write((byte)1);                 // root, one attribute
			w.Write((short)1); w.Write((short)2);                //   lang="eng"
			w.Write((byte)1); w.Write((short)2);                 //   has 2 children
			w.Write((short)3); w.Write((byte)0); w.Write((byte)1); w.Write((short)1);  // item { 1 child
			w.Write((short)4); w.Write((byte)0); w.Write((byte)0); w.Write((short)5);  //   id "1" }
			w.Write((short)3); w.Write((byte)0); w.Write((byte)0); w.Write((short)6);  // item "Hello"
			return ms.ToArray();
		}

		/// <summary>
		/// LZF data made of literal runs only (control byte = run length - 1), after the unpacked size.
		/// </summary>
		static byte[] LzfPack(byte[] _Data, int _DeclaredSize)
		{
			// The declared unpacked size comes first as four bytes in BitConverter order, so a
			// test can declare a wrong value.
			List<byte> packed = new List<byte>(BitConverter.GetBytes(_DeclaredSize));
			for (int i = 0; i < _Data.Length; i += 32)
			{
				// A literal control byte covers at most 32 bytes. For example, 70 bytes become
				// runs of 32, 32 and 6 with control bytes 31, 31 and 5.
				int run = Math.Min(32, _Data.Length - i);
				packed.Add((byte)(run - 1));
				packed.AddRange(new ArraySegment<byte>(_Data, i, run));
			}
			return packed.ToArray();
		}

		static void AssertBinarySample(XmlDocument _Doc)
		{
			Assert.Equal("root", _Doc.DocumentElement.Name);
			Assert.Equal("eng", _Doc.DocumentElement.Attributes["lang"].Text);
			XmlNodeList items = _Doc.GetElementsByTagName("item");
			Assert.Equal(2, items.Count);
			// The first item has a child element but no text of its own, so Text is empty.
			Assert.Equal("", items[0].Text);
			Assert.Equal("1", _Doc.GetElementsByTagName("id")[0].InnerText);
			Assert.Equal("Hello", items[1].InnerText);
		}

		[Fact]
		public void BinaryAndPackedDocumentsLoadFromResources()
		{
			using (TempAssets assets = new TempAssets())
			{
				byte[] binary = BinarySample();
				assets.Write("Bin/plain.bytes", binary);
				assets.Write("Bin/packed.bytes", LzfPack(binary, binary.Length));
				assets.Write("Xml/doc.xml", Sample);

				XmlDocument plain = new XmlDocument();
				// The path is relative to the base directory that TempAssets pointed at its
				// temporary root. The last argument selects LZF unpacking, matching the file
				// loaded.
				plain.Load("Assets/Resources/Bin/plain.bytes", true, false);
				XmlDocument packed = new XmlDocument();
				packed.Load("Assets/Resources/Bin/packed.bytes", true, true);

				AssertBinarySample(plain);
				AssertBinarySample(packed);
				Assert.Equal(2, CDralaviaFileLoader.GetInstance().LoadXmlFile("Assets/Resources/Xml/doc.xml").GetElementsByTagName("text").Count);
			}
		}

		[Fact]
		public void APackedSizeThatDoesNotMatchIsLoggedAndTheDataStillRead()
		{
			byte[] binary = BinarySample();
			List<string> errors = new List<string>();
			CDralaviaDebug.OnLogDelegate listener = (obj, type, level) => { if (level == CDralaviaLogLevel.Error) errors.Add(obj.ToString()); };
			CDralaviaDebug.AddLogEvent(listener);
			XmlDocument doc = new XmlDocument();
			try
			{
				// The declared size is three bytes too large. Only the size check complains, and
				// the data are still decoded in full.
				doc.LoadBinary(LzfPack(binary, binary.Length + 3), true);
			}
			finally
			{
				CDralaviaDebug.RemoveLogEvent(listener);
			}

			Assert.Equal(new[] { "LZF-Buffer size mismatch! " }, errors);
			AssertBinarySample(doc);
		}
	}
}
