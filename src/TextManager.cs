/*
 * Stores a list of strings as text elements under a texts root in Texts.xml, inside an xml folder
 * under the common application data folder. loadTexts creates the folder and an empty file when
 * needed, replaces a file that fails to parse with an empty one, and caches the loaded strings for
 * getSavedTexts. saveTexts rewrites the file from a given list without touching that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml;

namespace RenriRio
{
	public static class TextManager
	{
		static List<string> mTexts = new List<string>();

		public static List<string> loadTexts()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string path2 = System.IO.Path.Combine(path, @"Seldatix/RenriRio/xml/");
			if (!Directory.Exists(path2))
				System.IO.Directory.CreateDirectory(path2);

			XDocument xDoc = new XDocument( );
			string safePath = System.IO.Path.Combine(path2, @"Texts.xml");
			// A missing or unparseable file is replaced by an empty root so the load always has a
			// Root; texts in an unparseable file are lost.
			if( !System.IO.File.Exists(safePath) ) {
				StreamWriter stream = new StreamWriter(safePath, false);
				printRootElement(stream, "texts");
				stream.Close();
				xDoc = XDocument.Load(safePath);
			}
			else {
				try
				{
					xDoc = XDocument.Load(safePath);
				}
				catch(XmlException)
				{
					StreamWriter stream = new StreamWriter(safePath, false);
					printRootElement(stream, "texts");
					stream.Close();
					xDoc = XDocument.Load(safePath);
				}
			}

			mTexts =
            (from element in xDoc.Root.Elements("text") 
             select element.Value).ToList();

			// Callers get a copy, while getSavedTexts hands out the cached list itself.
			return new List<string>(mTexts);
		}

		private static void printRootElement( StreamWriter stream, string rootElement )
		{
			using (stream)
			{
				stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				stream.WriteLine("<" + rootElement + ">");
				stream.WriteLine("</" + rootElement + ">");
			}
		}

		public static void saveTexts( List<string> texts )
		{

			string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string path2 = System.IO.Path.Combine(path, @"Seldatix/RenriRio/xml/");
			string safePath = System.IO.Path.Combine(path2, @"Texts.xml");
			// Overwrites the file; the folder must already exist, as loadTexts creates it.
			using (StreamWriter writer = new StreamWriter(safePath))
			{
				writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				writer.WriteLine("<texts>");
				foreach (string text in texts) {
					// Escape turns <, >, &, quotes and apostrophes into entities so any text stays
					// valid XML.
					writer.WriteLine("\t<text>" + System.Security.SecurityElement.Escape(text) + "</text>");
				}
				
				writer.WriteLine("</texts>");
			}
		}

		public static List<string> getSavedTexts()
		{
			return mTexts;
		}
	}
}
