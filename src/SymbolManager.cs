using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Xml;

namespace RenriRio
{
	public static class SymbolManager
	{
		static List<Symbol> mSymbols = new List<Symbol>();

		public static void loadSymbols()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string path2 = System.IO.Path.Combine(path, @"Seldatix/RenriRio/xml/");
			if (!Directory.Exists(path2))
				System.IO.Directory.CreateDirectory(path2);

			XDocument xDoc = new XDocument( );
			string safePath = System.IO.Path.Combine(path2, @"Symbols.xml");
			// A missing file is first written as an empty symbols root, so the load below yields
			// an empty list.
			if( !System.IO.File.Exists(safePath) ) {
				StreamWriter stream = new StreamWriter(safePath, false);
				printRootElement(stream, "symbols");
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
					printRootElement(stream, "symbols");
					stream.Close();

					xDoc = XDocument.Load(safePath);
				}
			}
			// Descendants matches symbol elements at any depth; a missing id makes the int cast
			// throw, while a missing strbytes gives null.
			mSymbols =
			( from el in xDoc.Descendants("symbol")
			select new Symbol( (int)el.Element("id"), (string)el.Element("strbytes") ) ).ToList();
		}

		/// <summary>
		/// Disposes the passed stream, so the caller's later Close has nothing left to do.
		/// </summary>
		private static void printRootElement( StreamWriter stream, string rootElement )
		{
			using (stream)
			{
				stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				stream.WriteLine("<" + rootElement + ">");
				stream.WriteLine("</" + rootElement + ">");
			}
		}

		/// <summary>
		/// Replaces the whole file with the given list; the folder must exist and the cached list
		/// is not updated.
		/// </summary>
		public static void saveSymbols( List<Symbol> yourSymbols )
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
			string path2 = System.IO.Path.Combine(path, @"Seldatix/RenriRio/xml/");
			string filePath = System.IO.Path.Combine(path2, @"Symbols.xml");
			using (StreamWriter writer = new StreamWriter(filePath))
			{
				writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				writer.WriteLine("<symbols>");
				foreach (Symbol sym in yourSymbols) {
					writer.WriteLine("\t<symbol>");
					writer.WriteLine("\t\t<id>" + sym.getSymbolID() + "</id>");
					writer.WriteLine("\t\t<strbytes>" + sym.getByteString() + "</strbytes>");
					writer.WriteLine("\t</symbol>");
				}
				
				writer.WriteLine("</symbols>");
			}
		}

		public static List<Symbol> getSymbols()
		{
			// Returns a shallow copy, so callers cannot change the cached list.
			return new List<Symbol>(mSymbols);
		}
	}
}
