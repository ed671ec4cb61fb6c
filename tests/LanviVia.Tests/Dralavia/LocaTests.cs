/*
 * Tests the localization manager against a small XML file written into a temporary asset folder.
 * The manager and IO singletons are cleared by reflection at the start and end of each test: their
 * s_Instance fields are set to null and the extra XML path list is emptied. This way every test
 * reloads from its own file. XmlPath is pointed at the temporary file and restored in Dispose. One
 * test also converts the file to binary .dat files and switches the manager to read those.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

namespace DralaviaTests
{
	public class LocaTests : IDisposable
	{
		/// <summary>
		/// Text 2 has two format slots and a #R marker that Get turns into a newline. Ids 3 and 4
		/// are unused, which the Create test relies on.
		/// </summary>
		const string Texts =
			"<texts languages=\"eng;ger\">\n" +
			"  <text><id_text>1</id_text><comment>greeting</comment><eng>Hello</eng><ger>Hallo</ger></text>\n" +
			"  <text><id_text>2</id_text><comment/><eng>{0} of {1}#Rdone</eng><ger>{0} von {1}#Rfertig</ger></text>\n" +
			"  <text><id_text>5</id_text><comment/><eng>Five</eng><ger>Fünf</ger></text>\n" +
			"</texts>";

		readonly TempAssets m_Assets = new TempAssets();
		readonly string m_TextsPath;

		public LocaTests()
		{
			m_TextsPath = m_Assets.Write("Xml/texts.xml", Texts);
			// Clearing the singletons first means no instance from an earlier test keeps its
			// loaded texts.
			ResetSingletons();
			CDralaviaLocaXmlIO.XmlPath = m_TextsPath;
		}

		public void Dispose()
		{
			ResetSingletons();
			CDralaviaLocaXmlIO.XmlPath = "Assets/Resources/Xml/texts.xml";
			m_Assets.Dispose();
		}

		static void ResetSingletons()
		{
			foreach (Type t in new[] { typeof(CSingleton<CDralaviaLocaManager>), typeof(CSingleton<CDralaviaLocaXmlIO>), typeof(CSingleton<CDralaviaLocaBinaryIO>) })
				t.GetField("s_Instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			((List<string>)typeof(CDralaviaLocaXmlIO).GetField("_AdditionalXmlPaths", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
		}

		static CDralaviaLocaManager Loca
		{
			get { return CSingleton<CDralaviaLocaManager>.GetInstance(); }
		}

		[Fact]
		public void TextsAreLookedUpByIdInTheCurrentLanguage()
		{
			Assert.Equal("Hello", Loca.Get(1));
			Assert.Equal("3 of 4\ndone", Loca.Get(2, 3, 4));
			// An unknown id yields a ###(id) marker rather than null.
			Assert.Equal("###(99)", Loca.Get(99));
			Loca.Language = "ger";
			Assert.Equal("Hallo", Loca.Get(1));
			Assert.Equal("x von y\nfertig", Loca.Get(2, "x", "y"));
			Assert.Equal(new Dictionary<string, string> { { "eng", "Five" }, { "ger", "Fünf" } }, Loca.GetAll(5));
		}

		[Fact]
		public void AnUnknownLanguageFallsBackToTheFirstOfTheFile()
		{
			Loca.Language = "ger";
			// An unknown language selects the first one in the languages attribute, eng, even
			// though ger was set before.
			Loca.Language = "klingon";

			Assert.Equal("Hello", Loca.Get(1));
			Assert.Equal("eng", Loca.IOManager.Language);
		}

		[Fact]
		public void AdditionalFilesAddTextsAndMayLackLanguages()
		{
			CDralaviaLocaXmlIO.AddAdditionalXmlPath(m_Assets.Write("Xml/credits.xml",
				"<credits><text><id_text>100</id_text><eng>Thanks</eng></text></credits>"));

			Assert.Equal("Thanks", Loca.Get(100));
			Loca.Language = "ger";
			// Additional files may leave out languages; such a text gives null in the missing
			// language.
			Assert.Null(Loca.Get(100));
		}

		[Fact]
		public void EditedAndCreatedTextsAreSavedToTheFile()
		{
			Loca.Edit(1, "Hi");
			Loca.Edit(5, "ger", "Fuenf");
			int created = Loca.Create("New", "made here");
			int ranged = Loca.Create("Low", "range", 1, 10);
			int empty = Loca.CreateEmpty("later");

			// Without a range, the new id is 6, one above the highest id 5. Within 1 to 10 the
			// lowest free id is 3. CreateEmpty then gets 7.
			Assert.Equal(6, created);
			Assert.Equal(3, ranged);
			Assert.Equal(7, empty);
			Assert.Equal("Hi", Loca.Get(1));
			// Read the saved file afresh (the engine keeps loaded resources until reset).
			UnityEngine.EngineHost.Reset();
			ResetSingletons();
			Assert.Equal("Hi", Loca.Get(1));
			Assert.Equal("New", Loca.Get(6));
			Assert.Equal("Low", Loca.Get(3));
			Loca.Language = "ger";
			Assert.Equal("Fuenf", Loca.Get(5));
			// A text created while English was current is saved with an empty German entry.
			Assert.Equal("", Loca.Get(6));
		}

		[Fact]
		public void ATextWithoutEveryLanguageIsRejected()
		{
			File.WriteAllText(m_TextsPath, Texts.Replace("<ger>Hallo</ger>", ""));

			// The file is read only on the first Get, so the text missing its German entry makes
			// that call throw.
			Assert.Throws<InvalidOperationException>(() => Loca.Get(1));
		}

		[Fact]
		public void ConvertedTextsAreReadBackFromTheDatFiles()
		{
			string output = Path.Combine(m_Assets.Root, "dat") + "/";
			Directory.CreateDirectory(output);
			new CDralaviaLocaConverter(m_TextsPath, output, new List<string> { "eng", "ger" }).Convert();
			CDralaviaLocaBinaryIO.DataPath = output;
			try
			{
				Loca.IO = CDralaviaLocaManager.IOType.BINARY;
				Assert.Equal("Hello", Loca.Get(1));
				Loca.Language = "ger";
				Assert.Equal("1 von 2\nfertig", Loca.Get(2, 1, 2));
				Assert.Equal("###(99)", Loca.Get(99));
				Assert.Equal(new Dictionary<string, string> { { "eng", "Five" }, { "ger", "Fünf" } }, Loca.GetAll(5));
				// A language absent from the .dat files throws and leaves German selected, as the
				// next assertion shows.
				Assert.Throws<EDralaviaLanguageNotFound>(() => Loca.Language = "fre");
				Assert.Equal("Hallo", Loca.Get(1));
				// Reading from binary data does not support creating texts.
				Assert.Throws<NotSupportedException>(() => Loca.Create("x", "y"));
			}
			finally
			{
				CDralaviaLocaBinaryIO.DataPath = "Assets/Resources/Loca/";
			}
		}

		[Fact]
		public void ConversionNeedsEveryLanguageOfEveryText()
		{
			string output = Path.Combine(m_Assets.Root, "dat") + "/";
			Directory.CreateDirectory(output);

			// Every listed language must exist in every text, and no text has fre.
			Assert.Throws<InvalidOperationException>(() =>
				new CDralaviaLocaConverter(m_TextsPath, output, new List<string> { "eng", "fre" }).Convert());
		}
	}
}
