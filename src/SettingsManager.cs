/*
 * Keeps two settings, a language and a brightness value, in two small XML files in a folder under
 * the common application data directory. Each load method creates the folder if needed. It writes
 * a default file when the file is missing or is not well-formed XML, then caches the first value
 * in a static field that the matching getter returns. The save methods rewrite a whole file from a
 * list of strings but do not create the folder, so a load should run first.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;

namespace RenriRio
{
	public static class SettingsManager
	{
		/// <summary>
		/// Stays empty until loadLanguageSetting runs; the getter returns this cached value and
		/// never reads the file.
		/// </summary>
		private static string mLanguage = String.Empty;
		private static string mBright = String.Empty;
		/// <summary>
		/// Shared by both load methods, so it holds the values of whichever file was loaded last.
		/// </summary>
		private static List<string> mSettings = new List<string>();
		private static List<string> defaultSettings = new List<string>();

		public static void loadLanguageSetting()
		{
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);	//"C:\ProgramData\"
			string strFolder = Path.Combine(dir, "Seldatix/RenriRio/xml/");

			// Creating the folder here is what lets the save methods, which assume it exists,
			// write later.
			if (!Directory.Exists(strFolder))
			{
				Directory.CreateDirectory(strFolder);
			}

			XDocument myXDoc = new XDocument();

			string myFile = Path.Combine(strFolder, "Settings.xml");
			// A missing file is replaced by a default holding only en-US and then loaded, so both
			// branches parse the same way.
			if (!File.Exists(myFile))
			{
				StreamWriter myWriter = new StreamWriter(myFile, false);
				setDefaultInXml(myWriter);
				myWriter.Close();
				myXDoc = XDocument.Load(myFile);
			}
			else
			{
				try
				{
					myXDoc = XDocument.Load(myFile);
				}
				catch (XmlException)
				{
					StreamWriter myWriter = new StreamWriter(myFile, false);
					setDefaultInXml(myWriter);
					myWriter.Close();
					myXDoc = XDocument.Load(myFile);
				}
			}

			// Descendants matches setting elements at any depth; only the first is used. A
			// well-formed file with none makes the index throw ArgumentOutOfRangeException.
			mSettings = myXDoc.Descendants("setting").Select(element => element.Value).ToList();
			mLanguage = mSettings[0];
		}

		public static void loadBrightSetting()
		{
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);	//"C:\ProgramData\"
			string strFolder = Path.Combine(dir, "Seldatix/RenriRio/xml/");

			if (!Directory.Exists(strFolder))
			{
				Directory.CreateDirectory(strFolder);
			}

			XDocument myXDoc = new XDocument();

			string myFile = Path.Combine(strFolder, "SettingsBrightness.xml");
			if (!File.Exists(myFile))
			{
				StreamWriter myWriter = new StreamWriter(myFile, false);
				setDefaultBrightInXml(myWriter);
				myWriter.Close();
				myXDoc = XDocument.Load(myFile);
			}
			else
			{
				try
				{
					myXDoc = XDocument.Load(myFile);
				}
				catch (XmlException)
				{
					StreamWriter myWriter = new StreamWriter(myFile, false);
					setDefaultBrightInXml(myWriter);
					myWriter.Close();
					myXDoc = XDocument.Load(myFile);
				}
			}

			// With the default file the list is ["70"], so mBright becomes "70".
			mSettings = myXDoc.Descendants("bright").Select(element => element.Value).ToList();
			mBright = mSettings[0];
		}

		public static void saveSettings(List<string> yourSettings)
		{
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);	//"C:\ProgramData\"
			string folder = Path.Combine(dir, "Seldatix/RenriRio/xml/");
			string myfile = Path.Combine(folder, "Settings.xml");
			// Replaces the whole file; the first list item is what the next loadLanguageSetting
			// caches.
			using (StreamWriter writer = new StreamWriter(myfile))
			{
				writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				writer.WriteLine("<settings>");
				foreach (string s in yourSettings)
				{
					writer.WriteLine("\t<setting>" + s + "</setting>");
				}
				writer.WriteLine("</settings>");
			}
		}

		public static void saveSettingsBrightness(List<string> yourSettings)
		{
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);	//"C:\ProgramData\"
			string folder = Path.Combine(dir, "Seldatix/RenriRio/xml/");
			string myfile = Path.Combine(folder, "SettingsBrightness.xml");
			using (StreamWriter writer = new StreamWriter(myfile))
			{
				writer.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				writer.WriteLine("<brightness>");
				foreach (string s in yourSettings)
				{
					writer.WriteLine("\t<bright>" + s + "</bright>");
				}
				writer.WriteLine("</brightness>");
			}
		}

		private static void setDefaultInXml(StreamWriter stream)
		{
			// Disposing the caller's writer here flushes and closes the file, so it can be loaded
			// right after this returns.
			using (stream)
			{
				stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				stream.WriteLine("<settings>");
				stream.WriteLine("\t<setting>"+ "en-US" +"</setting>");
				stream.WriteLine("</settings>");
			}
		}

		private static void setDefaultBrightInXml(StreamWriter stream)
		{
			using (stream)
			{
				stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
				stream.WriteLine("<brightness>");
				stream.WriteLine("\t<bright>" + "70" + "</bright>");
				stream.WriteLine("</brightness>");
			}
		}

		public static string getLanguageSetting()
		{
			return mLanguage;
		}


		public static string getBrightSetting()
		{
			return mBright;
		}
	}
}
