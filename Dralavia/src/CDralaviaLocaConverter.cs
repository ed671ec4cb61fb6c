/*
 * Converts an XML table of localized texts into one binary file per language. The constructor only
 * stores the source path, output prefix and language list. Convert loads the XML and opens every
 * output file. For each text element it then writes one record to each language's file, and it
 * closes all writers at the end. A text missing its id or any translation aborts the conversion
 * with an exception.
 */
using System.Collections.Generic;
using System.IO;
using System;

using Dralavia.Xml;

public class CDralaviaLocaConverter
{
    private String _XmlFile;
    private string _OutputPath;
    private List<String> _Languages;

    public CDralaviaLocaConverter(String XmlFile, string OutputPath, List<String> Languages)
    {
        _XmlFile = XmlFile;
        _OutputPath = OutputPath;
        _Languages = Languages;
    }

    public void Convert()
    {
        XmlDocument Doc = new XmlDocument();
        Doc.Load(_XmlFile);

        Dictionary<string, BinaryWriter> OutputWriterCAS = new Dictionary<string, BinaryWriter>();

        FileStream CASFile;

        foreach (String Lang in _Languages)
        {
            // The path is plain concatenation, so OutputPath needs its own trailing separator:
            // "loc/" with "de" gives "loc/de.dat". FileMode.Create overwrites an existing file,
            // and a language listed twice makes Add throw.
            CASFile = new FileStream(_OutputPath + Lang + ".dat", FileMode.Create);
            OutputWriterCAS.Add(Lang, new BinaryWriter(CASFile));
        }

        XmlNodeList TextNodes = Doc.DocumentElement.GetElementsByTagName("text");

        foreach (XmlNode TextNode in TextNodes)
        {
            int TextId = 0;
            bool IdValid = false;
            foreach (XmlNode ChildNode in TextNode.ChildNodes)
            {
                if (ChildNode.NodeType == XmlNodeType.Element && ChildNode.Name == "id_text")
                {
                    TextId = System.Convert.ToInt32(ChildNode.InnerText);
                    IdValid = true;
                    break;
                }
            }

            if (!IdValid)
                throw new InvalidOperationException("Invalid format. Expected ID tag");

            CDralaviaDebug.Log("Converting text with id " + TextId + " to binary format");

            foreach (KeyValuePair<string, BinaryWriter> O in OutputWriterCAS)
            {
                string Lang = O.Key;
                BinaryWriter Writer = O.Value;

                string Value = "";
                bool ValueValid = false;
                // There is no break here, so if a language element appears twice, the last one
                // wins.
                foreach (XmlNode ChildNode in TextNode.ChildNodes)
                {
                    if (ChildNode.NodeType == XmlNodeType.Element && ChildNode.Name == Lang)
                    {
                        Value = ChildNode.InnerText;
                        ValueValid = true;
                    }
                }

                if (!ValueValid)
                    throw new InvalidOperationException("Translation for language " + Lang + " for ID " + TextId + " not found.");

                // Each record is the id as a 4-byte Int32, then the text as a BinaryWriter
                // length-prefixed string, then a single zero byte.
                Writer.Write(TextId);
                Writer.Write(Value);
                Writer.Write((byte)0);
            }
        }

        foreach (BinaryWriter Writer in OutputWriterCAS.Values)
            Writer.Close();
    }
}
