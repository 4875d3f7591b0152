using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;


namespace RenriRio
{
    /// <summary>
    /// Holds the programs read from Programs.xml under the common application data folder.
    /// </summary>
    public static class ProgramManager
    {
        private static List<Program> mPrograms = new List<Program>();

        public static void loadPrograms()
        {
            string myLocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string pathLocalAppDataFolder = Path.Combine(myLocalAppDataFolder, @"Seldatix/RenriRio/xml/");

            if (!Directory.Exists(pathLocalAppDataFolder))
            {
                Directory.CreateDirectory(pathLocalAppDataFolder);
            }
            XDocument doc = new XDocument();
            string fullPath2 = System.IO.Path.Combine(pathLocalAppDataFolder, "Programs.xml");
            // A missing file, or one that fails to parse, is replaced by an empty programs root.
            // Any unreadable contents are lost and the list loads empty.
            if(!File.Exists(fullPath2))
            {
                StreamWriter stream = new StreamWriter(fullPath2, false);
                printRootElement(stream, "programs");
                stream.Close();
                doc = XDocument.Load(fullPath2);
            }
            else
            {
                try
                {
                    doc = XDocument.Load(fullPath2);
                }
                catch (System.Xml.XmlException)
                {
                    StreamWriter stream = new StreamWriter(fullPath2, false);
                    printRootElement(stream, "programs");
                    stream.Close();
                    doc = XDocument.Load(fullPath2);
                }
            }

            // Descendants matches at any depth. An absent child element casts to a null string
            // rather than throwing.
            mPrograms = (from program in doc.Descendants("program")
                         select new Program(
                             (string)program.Element("name"),
                         ( from progsequence in program.Descendants("progsequence")
                                     select new ProgSequence(
                                         (string)progsequence.Element("name"),
                                         new DayMask(
                                             (string)progsequence.Element("presentation"),
                                             (string)progsequence.Element("liststring"),
                                             (string)progsequence.Element("bytestring")
                                             ),
                                         new Duration(
                                             (string)progsequence.Element("fromstring"),
                                             (string)progsequence.Element("tostring")
                                             )
                                         )).ToList()
                         )).ToList();
        }
        private static void printRootElement(StreamWriter stream, String rootElement)
        {
            // Disposes the caller's stream, so the caller's later Close is a repeat call on a
            // closed writer.
            using (stream)
            {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<" + rootElement + ">");
                stream.WriteLine("</" + rootElement + ">");
            }
        }

        /// <summary>
        /// Does not create the folder, so it exists only if loadPrograms has run first.
        /// </summary>
        public static void savePrograms(List<Program> yourPrograms)
        {
            string myLocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string pathLocalAppDataFolder = Path.Combine(myLocalAppDataFolder, @"Seldatix/RenriRio/xml/");
            string fullPath2 = System.IO.Path.Combine(pathLocalAppDataFolder, "Programs.xml");
            using (StreamWriter stream = new StreamWriter(fullPath2))
            {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<programs>");
                foreach (Program program in yourPrograms)
                {
                    stream.WriteLine("\t<program>");
                    // The ampersand is replaced first so the entities added after it are not
                    // escaped twice.
                    string namesquashed = program.getName().Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
                    stream.WriteLine("\t\t<name>" + namesquashed + "</name>");
                    List<ProgSequence> sekvenser = program.getProgSequences();
                    foreach(ProgSequence progsequence in sekvenser)
                    {
                        stream.WriteLine("\t\t<progsequence>");
                        string sequencename = progsequence.sequenceName.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;").Replace("\"", "&quot;").Replace("'", "&apos;");
                        stream.WriteLine("\t\t\t<name>" + sequencename + "</name>");
                        stream.WriteLine("\t\t\t<presentation>" + progsequence.dayMask.getStringPresentation() + "</presentation>");
                        stream.WriteLine("\t\t\t<liststring>" + progsequence.dayMask.getListString() + "</liststring>");
                        // Written as decimal digits, so a mask byte of 5 is stored as "5".
                        stream.WriteLine("\t\t\t<bytestring>" + Convert.ToString(progsequence.dayMask.getDayMaskByte()) + "</bytestring>");
                        stream.WriteLine("\t\t\t<fromstring>" + progsequence.duration.getFromString()+ "</fromstring>");
                        stream.WriteLine("\t\t\t<tostring>" + progsequence.duration.getToString() + "</tostring>");
                        stream.WriteLine("\t\t</progsequence>");
                    }
                    stream.WriteLine("\t</program>");
                }
                stream.WriteLine("</programs>");
            }
        }
        public static void clearPrograms()
        {
            // Also overwrites the file with an empty programs root.
            mPrograms.Clear();
            savePrograms(mPrograms);

        }
        public static List<Program> getPrograms()
        {
            // Returns a copy of the list, but the Program objects are shared with the stored list.
            return new List<Program>(mPrograms);
        }
    }
}
