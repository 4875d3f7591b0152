/*
 * Keeps an in-memory list of sequences loaded from Sequences.xml under the common application data
 * folder, and writes a given list back to that file. loadSequences makes sure the folder and file
 * exist, writing an empty root when the file is missing. It then parses every sequence element
 * into Sequence, Picture and Row objects and replaces the static list. saveSequences builds the
 * XML by hand, escaping names and row text, and does not touch the in-memory list. getSequences
 * returns a copy of that list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.IO;
using System.Windows;

namespace RenriRio
{
    public static class SequenceManager
    {
        static List<Sequence> mSequences = new List<Sequence>();

        public static void loadSequences()
        {
            string xmlFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string sequencePath = System.IO.Path.Combine(xmlFolder, "Seldatix/RenriRio/xml/");
            if (!(Directory.Exists(sequencePath)))
            {
                Directory.CreateDirectory(sequencePath);
            }
            // Create the XDocument.
            XDocument doc = new XDocument();
            string archFilePath = System.IO.Path.Combine(sequencePath, "Sequences.xml");
            // A missing file gets an empty sequences root, so loading it yields an empty list
            // rather than failing.
            if (!File.Exists(archFilePath))
            {
                using (StreamWriter streamXML = new StreamWriter(archFilePath, false))
                {
                    printRootElement(streamXML, "sequences");
                    streamXML.Close();
                }
                doc = XDocument.Load(archFilePath);
            }
            else
            {
                try
                {
                    doc = XDocument.Load(archFilePath);
                }
                catch (System.Xml.XmlException )
                {
                    string queryMsg = "Not able to load old sequences. Overwrite? ";
                    if (MessageBox.Show(queryMsg, Properties.Resources.strConfirm, MessageBoxButton.YesNo,
                           MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        using (StreamWriter streamXML = new StreamWriter(archFilePath, false))
                        {
                            printRootElement(streamXML, "sequences");
                            streamXML.Close();
                        }
                        doc = XDocument.Load(archFilePath);
                    }
                }
            }
           
            
            // Descendants matches sequence and picture elements at any depth. Each Element call
            // reads only direct children, so a picture's duration is taken from its own child, not
            // the sequence's. The int casts throw if an element is missing or not an integer, and
            // a picture without rows throws too. String casts yield null for a missing element.
            mSequences = doc.Descendants("sequence")
                        .Select(x => new Sequence((String)x.Element("name"),
                                                 (int)x.Element("hotkey"),
                                                 (int)x.Element("starttime"),
                                                 (String)x.Element("duration"),
                                                 x.Descendants("picture")
                                                 .Select(y => new Picture((int)y.Element("duration"),
                                                                         y.Element("rows").Elements("row")
                                                                                .Select(row => new Row((int)row.Element("alignment"),
                                                                                                      (int)row.Element("font"),
                                                                                                      (String)row.Element("text"))).ToList()
                                                                                                      )).ToList()
                                                                                                      )).ToList();
        }

        private static void printRootElement(StreamWriter stream, string rootElement)
        {
            // This using disposes the caller's writer, so the file is flushed and closed before
            // the caller calls Load. The caller's later Close and disposal act on an
            // already-closed writer.
            using (stream)
            {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<" + rootElement + ">");
                stream.WriteLine("</" + rootElement + ">");
            }
        }

        public static void saveSequences(List<Sequence> yourSequences)
        {
            string xmlFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string sequencePath = System.IO.Path.Combine(xmlFolder, "Seldatix/RenriRio/xml/");
            string archFilePath = System.IO.Path.Combine(sequencePath, "Sequences.xml");
            // This constructor overwrites the file, and it needs the folder to exist, which
            // loadSequences ensures.
            using (StreamWriter streamXML = new StreamWriter(archFilePath))
            {
                streamXML.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                streamXML.WriteLine("<sequences>");
                foreach (Sequence s in yourSequences)
                {
                    streamXML.WriteLine("\t<sequence>");
                    //Name
                    //Replace symbols that cannot be parsed in xml
                    string name = s.getName().Replace("&", "&amp;")
                                            .Replace("<", "&lt;")
                                            .Replace(">", "&gt;")
                                            .Replace("\"", "&quot;")
                                            .Replace("'", "&apos;");
                    streamXML.WriteLine("\t\t<name>" + name + "</name>");
                    //Hotkey
                    int hotKey = s.getHotKey();
                    streamXML.WriteLine("\t\t<hotkey>" + hotKey + "</hotkey>");
                    //Starttime
                    int startTime = s.getStartTime();
                    streamXML.WriteLine("\t\t<starttime>" + startTime + "</starttime>");
                    //Duration
                    string duration = s.getDuration();
                    streamXML.WriteLine("\t\t<duration>" + duration + "</duration>");
                    // Pictures and rows are written in list order, which the descendant queries in
                    // loadSequences read back in the same order.
                    foreach (Picture p in s.getPictures())
                    {
                        streamXML.WriteLine("\t\t<picture>");
                        //Picture duration
                        int picDura = p.getPicDuration();
                        streamXML.WriteLine("\t\t\t<duration>" + picDura + "</duration>");
                        streamXML.WriteLine("\t\t\t<rows>");
                        foreach (Row r in p.getRows())
                        {
                            streamXML.WriteLine("\t\t\t\t<row>");
                            //Alignment
                            int alignment = r.getAlignment();
                            streamXML.WriteLine("\t\t\t\t\t<alignment>" + alignment + "</alignment>");
                            //Font
                            int font = r.getFont();
                            streamXML.WriteLine("\t\t\t\t\t<font>" + font + "</font>");
                            //Text
                            //Replace symbols that cannot be parsed in xml
                            string text = r.getText().Replace("&", "&amp;")
                                                    .Replace("<", "&lt;")
                                                    .Replace(">", "&gt;")
                                                    .Replace("\"", "&quot;")
                                                    .Replace("'", "&apos;");
                            streamXML.WriteLine("\t\t\t\t\t<text>" + text + "</text>");
                            streamXML.WriteLine("\t\t\t\t</row>");
                        }
                        streamXML.WriteLine("\t\t\t</rows>");
                        streamXML.WriteLine("\t\t</picture>");
                    }
                    streamXML.WriteLine("\t</sequence>");
                }
                streamXML.WriteLine("</sequences>");
            }
            
        }

        public static List<Sequence> getSequences()
        {
            // This is a shallow copy: callers can add or remove entries without affecting the
            // stored list, but the Sequence objects are shared.
            return new List<Sequence>(mSequences);
        }
    }
}
