/*
 * Reads a board's layout, firmware, configuration text, four fonts and its macros over either TCP
 * (TcpHandler) or a serial port (PortHandler) and packs them into a BoardInfo. LearnFromBoard
 * sends one fixed request, and the byte at 0x32 of the reply picks how the rest is read. When that
 * byte is non-zero, fonts and macros are cut from fixed offsets of that same buffer. When it is
 * zero, the method sends one request per font and one per macro slot and parses each reply. If no
 * macro comes from the board, macros are loaded from a macro.xml file under the common application
 * data folder, which printRootElement seeds when the file is missing or unreadable, and progress
 * strings are reported through the supplied BackgroundWorker as each stage runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;
using System.ComponentModel;
using System.Windows;
using System.Linq;
using System.Threading;
using System.Resources;

namespace RenriRio
{
    /// <summary>
    /// Holds no state of its own: every call builds its own PortHandler and buffers.
    /// </summary>
    public static class LearnManager
    {
        /// <summary>
        /// Connection true uses the TCP path with ip and port; false uses the serial path, which
        /// hands ip, port, data, stop and parity to PortHandler. If the connection fails, the port
        /// will not open, or the serial reads bring only zeros, it returns the placeholder
        /// BoardInfo(0, 0, "-1"). Otherwise it closes the link and returns the filled BoardInfo.
        /// bwLearn must have WorkerReportsProgress set, since BackgroundWorker.ReportProgress
        /// throws InvalidOperationException otherwise.
        /// </summary>
        public static BoardInfo LearnFromBoard(string name, string ip, string port, string data, string stop, string parity, bool Connection, BackgroundWorker bwLearn)
        {
            BoardInfo aBoardInfo = new BoardInfo();
            PortHandler portHandler = new PortHandler();
            // Starts as 7000 zero bytes, but each read below replaces the reference with whatever
            // array the handler returns, so the fixed offsets used later depend on the length of
            // that reply.
            byte[] boardConfig = new byte[7000];
            // Fixed request frame for the board configuration; the same variable is later
            // reassigned for the per-font and per-macro requests.
            List<byte> readConfigurationFromBoard = new List<byte> { 0x02, 0x00, 0x07, 0x3F, 0x3F, Convert.ToByte('L'), Convert.ToByte('C'), 0x01, 0x03, 0x20 };
            if (Connection == true)
            {
                // Only a true result leads to reading the reply; false returns the placeholder
                // without reading anything.
                if (TcpHandler.connectAndSendShowBoard(ip, port, readConfigurationFromBoard))
                {
                    boardConfig = TcpHandler.readBoard();
                }
                else
                {
                    return new BoardInfo(0, 0, "-1");
                }
            }
            else
            {
                String Status = "";
                // nullBytes_old is never reassigned and stays 300, so a read counts as an answer
                // as soon as its first 300 bytes are not all zero.
                int nullBytes = 0, nullBytes_old = 300, nullBytesTimes = 0;
                if (portHandler.open(ip, port, data, stop, parity, out Status))
                {
                    // The port returned here is kept on portHandler.port, and every later write
                    // and read on the serial path goes through it.
                    portHandler.port = portHandler.openAndSendLearn(ip, port, data, stop, parity, readConfigurationFromBoard, out Status);

                    // Up to seven reads, 100 ms apart. For example, if the first two reads come
                    // back with 300 zero bytes each (equal to nullBytes_old) and the third carries
                    // data, the loop breaks with nullBytesTimes = 2 and parsing continues.
                    for (int num_retries = 0; num_retries < 7; num_retries++)
                    {
                        System.Threading.Thread.Sleep(100);
                        boardConfig = portHandler.readFromBoard(portHandler.port);
                        nullBytes = 0;
                        for (int i = 0; i < 300; i++)
                        {
                            if (boardConfig[i] == 0)
                            {
                                nullBytes += 1;
                            }
                        }
                        if (nullBytes_old != nullBytes)
                        {
                            break;
                        }
                        nullBytesTimes += 1;
                    }
                    // A count of 7 means every attempt returned only zeros in its first 300 bytes,
                    // so the port is closed and the placeholder is returned.
                    if(nullBytesTimes == 7)
                    {
                        portHandler.close();
                        return new BoardInfo(0, 0, "-1");
                    }
                }
                else
                {
                    return new BoardInfo(0, 0, "-1");
                }
            }
            // A non-zero byte here selects parsing fonts and macros from fixed offsets of this
            // same buffer. Zero selects the else branch, which requests them one at a time.
            if (boardConfig[0x32] != 0x00)
            {
                string[] progress = new string[45];
                progress[0] = RenriRio.Properties.Resources.strLearnLoading;
                // Progress indices used by both branches: 0 for the start, 1 for the fonts heading
                // and then fonts 1 to 4, 5 for the macros heading, 6 onward for one entry per
                // macro, and 37 for done.
                bwLearn.ReportProgress(0, progress[0]);
                // Columns is big-endian across bytes 8 and 9: bytes 0x01 and 0x40 give 1 * 256 +
                // 64 = 320.
                aBoardInfo.Columns = (boardConfig[0x08] * 256) + boardConfig[0x09];
                aBoardInfo.Trows = boardConfig[0x0B];
                aBoardInfo.Type = boardConfig[0x07];
                // Text fields are fixed-width and NUL-padded. Decoding them as UTF-8 and removing
                // every \0 leaves only the text, so an 8-byte field holding five characters and
                // three NULs yields the five characters.
                aBoardInfo.Firmware = Encoding.UTF8.GetString(boardConfig, 0x0F, 0x08).Replace("\0", string.Empty);
                // In this layout the configuration text starts at offset 1008, directly after the
                // four font width tables (24 + 4 * 246 = 1008).
                aBoardInfo.Configuration = Encoding.UTF8.GetString(boardConfig, 1008, 13).Replace("\0", string.Empty);
                List<Font> installedFonts = new List<Font>();
                progress[1] = RenriRio.Properties.Resources.strLearnFonts;
                bwLearn.ReportProgress(1, progress[1]);
                // Width tables start at offset 24 and lie 246 bytes apart: 24, 270, 516 and 762.
                int charWidthIndex = 24;
                for (int i = 0; i < 4; i++)
                {
                    Font aFont = new Font();
                    aFont.FontNum = Encoding.UTF8.GetString(boardConfig, 0x14, 4).Replace("\0", string.Empty);
                    // Only 246 bytes are copied into this 255-byte table, so entries 246 to 254
                    // stay zero and CharWidths has 255 entries, as in the per-font path.
                    byte[] charWidths = new byte[255];
                    System.Buffer.BlockCopy(boardConfig, charWidthIndex, charWidths, 0, 246);
                    aFont.CharWidths = charWidths.ToList();
                    installedFonts.Add(aFont);
                    progress[i + 1] = RenriRio.Properties.Resources.strLearnFontLoading + " " + (i + 1) + " " + RenriRio.Properties.Resources.strLearnFontOf;
                    bwLearn.ReportProgress(i + 1, progress[i + 1]);
                    charWidthIndex += 246;
                }
                aBoardInfo.Fonts = installedFonts;
                List<Macro> savedMacros = new List<Macro>();
                List<Macro> Logos = new List<Macro>();
                progress[5] = RenriRio.Properties.Resources.strLearnMacros;
                bwLearn.ReportProgress(5, progress[5]);
                int num_macros = 0;
                // Scans offsets 0x708 to 0x1B57 (1800 to 6999) for macro records.
                for (int i = 0x708; i < 0x1B58; i++)
                {
                    // A match needs a '|' (0x7C) whose next byte equals the byte eight places
                    // later. The i + 55 bound keeps the 20-byte signs at i + 10 and the 25-byte
                    // title at i + 30 inside the buffer, since i + 30 + 25 = i + 55.
                    if (i + 55 <= boardConfig.Length && boardConfig[i] == 0x7c && boardConfig[i + 1] == boardConfig[i + 9])
                    {
                        Macro aMacro = new Macro();
                        aMacro.Signs = Encoding.UTF8.GetString(boardConfig, i + 10, 20).Replace("\0", string.Empty);
                        aMacro.Title = Encoding.UTF8.GetString(boardConfig, i + 30, 25).Replace("\0", string.Empty);
                        // Titles containing "Logo" go to Logos and other non-empty titles go to
                        // savedMacros; empty titles go to neither list, though progress is still
                        // reported for every match.
                        if (aMacro.Title.Contains("Logo"))
                        {
                            Logos.Add(aMacro);
                        }
                        else if (aMacro.Title != "")
                        {
                            savedMacros.Add(aMacro);
                        }
                        progress[num_macros + 6] = RenriRio.Properties.Resources.strLearnMacroLoading + " " + (num_macros + 1) + " " + RenriRio.Properties.Resources.strLearnMacroOf;
                        bwLearn.ReportProgress(num_macros + 6, progress[num_macros + 6]);
                        num_macros += 1;
                    }
                    else if (i == 0x1B57 && num_macros == 0)
                    {
                        // Runs only at the last offset and only if no record matched during the
                        // whole scan, so the file fallback runs at most once per call.
                        List<Macro> allmacrosXML = new List<Macro>();
                        string myLocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                        // The file sits in a fixed subfolder of the machine-wide common
                        // application data folder, which is created on first use.
                        string pathLocalAppDataFolder = Path.Combine(myLocalAppDataFolder, @"Seldatix/RenriRio/xml/");
                        if (!Directory.Exists(pathLocalAppDataFolder))
                        {
                            Directory.CreateDirectory(pathLocalAppDataFolder);
                        }
                        XDocument doc = new XDocument();
                        string fullPath2 = System.IO.Path.Combine(pathLocalAppDataFolder, "macro.xml");
                        // A missing file, or one that fails to parse below, is overwritten with
                        // the seed from printRootElement and loaded again. Past this point, doc
                        // either holds a parsed document or the reload has thrown.
                        if (!File.Exists(fullPath2))
                        {
                            StreamWriter stream = new StreamWriter(fullPath2, false);
                            printRootElement(stream, "macron");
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
                                printRootElement(stream, "macron");
                                stream.Close();
                                doc = XDocument.Load(fullPath2);
                            }
                        }
                        try
                        {
                            // Each macro element anywhere in the document becomes a Macro, with
                            // its namn child as the title and its data child as the signs. If the
                            // projection throws, the exception is swallowed and allmacrosXML stays
                            // empty. The seed file contains no macro elements, so it yields an
                            // empty list.
                            allmacrosXML = (from macro in doc.Descendants("macro")
                                            select new Macro(
                                                (string)macro.Element("namn"),
                                                (string)macro.Element("data")
                                                )).ToList();
                        }
                        catch (Exception)
                        {
                        }
                        // File macros are sorted into Logos and savedMacros by the same title
                        // rules as the macros read from the board.
                        foreach (Macro macro in allmacrosXML)
                        {
                            if (macro.Title.Contains("Logo"))
                            {
                                Logos.Add(macro);
                            }
                            else
                            {
                                if (macro.Title != "")
                                {
                                    savedMacros.Add(macro);
                                }
                            }
                        }
                    }
                }
                aBoardInfo.Macros = savedMacros;
                aBoardInfo.Logos = Logos;
                // Called after every other field is set, so determineBoardType receives the
                // complete object.
                aBoardInfo.BoardTypeNum = BoardManager.determineBoardType(aBoardInfo);
                // Closes whichever link was used before the done message is reported.
                if (Connection == true)
                {
                    TcpHandler.CloseConnection();
                }
                else
                {
                    portHandler.close();
                }
                progress[37] = RenriRio.Properties.Resources.strLearnDone;
                bwLearn.ReportProgress(37, progress[37]);
            }
            else
            {
                string[] progress = new string[45];
                progress[0] = RenriRio.Properties.Resources.strLearnLoading;
                bwLearn.ReportProgress(0, progress[0]);

                // Header fields come from the first reply, before boardConfig is overwritten by
                // the per-font and per-macro replies below.
                aBoardInfo.Columns = (boardConfig[0x08] * 256) + boardConfig[0x09];
                aBoardInfo.Trows = boardConfig[0x0B];
                aBoardInfo.Type = boardConfig[0x07];
                aBoardInfo.Firmware = (Encoding.UTF8.GetString(boardConfig, 0x0F, 0x08).Replace("\0", string.Empty));
                // In this layout the configuration text is at 0x18 (24) instead of 1008.
                aBoardInfo.Configuration = Encoding.UTF8.GetString(boardConfig, 0x18, 13).Replace("\0", string.Empty);
                List<Font> installedFonts = new List<Font>();
                progress[1] = RenriRio.Properties.Resources.strLearnFonts;
                bwLearn.ReportProgress(1, progress[1]);
                if (Connection == true)
                {
                    for (int i = 0; i < 4; i++)
                    {
                        // The four requests differ only in the digit '0' + i, which gives '0' to
                        // '3'.
                        readConfigurationFromBoard = new List<byte> { 0x02, 0x00, 0x09, 0x40, 0x3F, Convert.ToByte('F'), Convert.ToByte('F'), Convert.ToByte('0'), Convert.ToByte('0' + i), 0x01, 0x03, 0x20 };
                        bool sent = TcpHandler.sendToBoard(readConfigurationFromBoard);
                        // A failed send stops the loop, so Fonts may hold fewer than four entries.
                        if (!sent)
                        {
                            break;
                        }
                        Font aFont = new Font();
                        boardConfig = TcpHandler.readBoard();
                        // Each reply carries a 4-byte font number at offset 5 and 255 width bytes
                        // starting at offset 9.
                        aFont.FontNum = (Encoding.UTF8.GetString(boardConfig, 0x05, 0x04).Replace("\0", string.Empty));
                        byte[] charWidths = new byte[255];
                        System.Buffer.BlockCopy(boardConfig, 9, charWidths, 0, 255);
                        aFont.CharWidths = charWidths.ToList();
                        installedFonts.Add(aFont);
                        progress[i + 1] = RenriRio.Properties.Resources.strLearnFontLoading + " " + (i + 1) + " " + RenriRio.Properties.Resources.strLearnFontOf;
                        bwLearn.ReportProgress(i + 1, progress[i + 1]);
                    }
                }
                else
                {
                    // Sends the same requests and parses them the same way as the TCP loop, but
                    // through the serial port.
                    for (int i = 0; i < 4; i++)
                    {
                        readConfigurationFromBoard = new List<byte> { 0x02, 0x00, 0x09, 0x40, 0x3F, Convert.ToByte('F'), Convert.ToByte('F'), Convert.ToByte('0'), Convert.ToByte('0' + i), 0x01, 0x03, 0x20 };
                        bool sent = portHandler.write(readConfigurationFromBoard, portHandler.port);
                        if (!sent)
                        {
                            break;
                        }
                        Font aFont = new Font();
                        boardConfig = portHandler.readFromBoard(portHandler.port);
                        aFont.FontNum = (Encoding.UTF8.GetString(boardConfig, 0x05, 0x04).Replace("\0", string.Empty));
                        byte[] charWidths = new byte[255];
                        System.Buffer.BlockCopy(boardConfig, 9, charWidths, 0, 255);
                        aFont.CharWidths = charWidths.ToList();
                        installedFonts.Add(aFont);
                        progress[i + 1] = RenriRio.Properties.Resources.strLearnFontLoading + " " + (i + 1) + " " + RenriRio.Properties.Resources.strLearnFontOf;
                        bwLearn.ReportProgress(i + 1, progress[i + 1]);
                    }
                }
                aBoardInfo.Fonts = installedFonts;
                List<Macro> savedMacros = new List<Macro>();
                List<Macro> Logos = new List<Macro>();
                // Counts replies that carried a '|' marker; a count of zero after the loop
                // triggers the file fallback.
                int macrosOnBoard=0;
                progress[5] = RenriRio.Properties.Resources.strLearnMacros;
                bwLearn.ReportProgress(5, progress[5]);
                int num_macros = 0;

                if (Connection == true)
                {
                    // Requests macro slots 0 to 30; a failed send ends the loop early.
                    for (int i = 0; i < 31; i++)
                    {
                        List<byte> number = new List<byte>();
                        // Builds the two-character slot number. Below 10 it is a '0' plus the
                        // digit, and hex formatting gives the same digit for 0 to 9, so 7 becomes
                        // "07". Otherwise it is the two decimal digits, so 23 becomes "23".
                        if (i < 10)
                        {
                            string hexValue = string.Format("{0:X}", i);
                            char letter = hexValue[0];
                            number.Add(Convert.ToByte(0x30));
                            number.Add(Convert.ToByte(letter));
                        }
                        else
                        {
                            string numberstring = i.ToString();
                            char letterfirst = numberstring[0];
                            char lettersecond = numberstring[1];
                            number.Add(Convert.ToByte(letterfirst));
                            number.Add(Convert.ToByte(lettersecond));
                        }
                        readConfigurationFromBoard = new List<byte> { 0x02, 0x00, 0x09, 0x40, 0x3F, Convert.ToByte('F'), Convert.ToByte('M'), number[0], number[1], 0x01, 0x03, 0x20 };
                        bool sent = TcpHandler.sendToBoard(readConfigurationFromBoard);
                        if (!sent)
                        {
                            break;
                        }
                        boardConfig = TcpHandler.readBoard();
                        Macro aMacro = new Macro();

                        // The signs start at the first '|' found at offset 9, 10 or 11 and run for
                        // 20 bytes. If none of the three holds '|', Signs stays empty and the
                        // reply does not count toward macrosOnBoard.
                        if (Encoding.UTF8.GetString(boardConfig, 9, 1) == "|")
                        {
                            aMacro.Signs =(Encoding.UTF8.GetString(boardConfig, 9, 20).Replace("\0", string.Empty));
                            macrosOnBoard += 1;
                        }
                        else if (Encoding.UTF8.GetString(boardConfig, 10, 1) == "|")
                        {
                            aMacro.Signs = (Encoding.UTF8.GetString(boardConfig, 10, 20).Replace("\0", string.Empty));
                            macrosOnBoard += 1;
                        }
                        else if (Encoding.UTF8.GetString(boardConfig, 11, 1) == "|")
                        {
                            aMacro.Signs = (Encoding.UTF8.GetString(boardConfig, 11, 20).Replace("\0", string.Empty));
                            macrosOnBoard += 1;
                        }

                        // The title is read from offset 29 no matter where the signs started.
                        aMacro.Title = (Encoding.UTF8.GetString(boardConfig, 29, 25).Replace("\0", string.Empty));
                        if (aMacro.Title.Contains("Logo"))
                        {
                            Logos.Add(aMacro);
                        }
                        else if (aMacro.Title != "") 
                        {
                            savedMacros.Add(aMacro);
                        }
                        // Progress is reported for every slot requested, including empty ones, so
                        // the indices run from 6 to 36 for 31 slots, just below the 37 used for
                        // done.
                        progress[num_macros + 6] = RenriRio.Properties.Resources.strLearnMacroLoading + " " + (num_macros + 1) +" " + RenriRio.Properties.Resources.strLearnMacroOf;
                        bwLearn.ReportProgress(num_macros + 6, progress[num_macros + 6]);
                        num_macros += 1;
                    }
                }
                else
                {
                    // Sends the same slot requests as the TCP macro loop, but over the serial
                    // port.
                    for (int i = 0; i < 31; i++)
                    {
                        List<byte> number = new List<byte>();
                        if (i < 10)
                        {
                            string hexValue = string.Format("{0:X}", i);
                            char letter = hexValue[0];
                            number.Add(Convert.ToByte(0x30));
                            number.Add(Convert.ToByte(letter));
                        }
                        else
                        {
                            string numberstring = i.ToString();
                            char letterfirst = numberstring[0];
                            char lettersecond = numberstring[1];
                            number.Add(Convert.ToByte(letterfirst));
                            number.Add(Convert.ToByte(lettersecond));
                        }
                        readConfigurationFromBoard = new List<byte> { 0x02, 0x00, 0x09, 0x40, 0x3F, Convert.ToByte('F'), Convert.ToByte('M'), number[0], number[1], 0x01, 0x03, 0x20 };
                        bool sent = portHandler.write(readConfigurationFromBoard, portHandler.port);
                        if (!sent)
                        {
                            break;
                        }
                        boardConfig = portHandler.readFromBoard(portHandler.port);
                        Macro aMacro = new Macro();
                        if (Encoding.UTF8.GetString(boardConfig, 9, 1) == "|")
                        {
                            aMacro.Signs = (Encoding.UTF8.GetString(boardConfig, 9, 20).Replace("\0", string.Empty));
                            macrosOnBoard += 1;
                        }
                        else if (Encoding.UTF8.GetString(boardConfig, 10, 1) == "|")
                        {
                            aMacro.Signs = (Encoding.UTF8.GetString(boardConfig, 10, 20).Replace("\0", string.Empty));
                            macrosOnBoard += 1;
                        }
                        else if (Encoding.UTF8.GetString(boardConfig, 11, 1) == "|")
                        {
                            aMacro.Signs = (Encoding.UTF8.GetString(boardConfig, 11, 20).Replace("\0", string.Empty));
                            macrosOnBoard += 1;
                        }
                        aMacro.Title = (Encoding.UTF8.GetString(boardConfig, 29, 25).Replace("\0", string.Empty));
                        if (aMacro.Title.Contains("Logo"))
                        {
                            Logos.Add(aMacro);
                        }
                        else if (aMacro.Title != "")
                        {
                            savedMacros.Add(aMacro);
                        }
                        progress[num_macros + 6] = RenriRio.Properties.Resources.strLearnMacroLoading + " " + (num_macros + 1) + " " + RenriRio.Properties.Resources.strLearnMacroOf;
                        bwLearn.ReportProgress(num_macros + 6, progress[num_macros + 6]);
                        num_macros += 1;
                    }
                }
                // Same file fallback as in the fixed-offset path, used only when no reply carried
                // a '|' marker.
                if (macrosOnBoard == 0)
                {
                    List<Macro> allmacrosXML = new List<Macro>();
                    string myLocalAppDataFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    string pathLocalAppDataFolder = Path.Combine(myLocalAppDataFolder, @"Seldatix/RenriRio/xml/");

                    if (!Directory.Exists(pathLocalAppDataFolder))
                    {
                        Directory.CreateDirectory(pathLocalAppDataFolder);
                    }
                    XDocument doc = new XDocument();
                    string fullPath2 = System.IO.Path.Combine(pathLocalAppDataFolder, "macro.xml");
                    if(!File.Exists(fullPath2))
                    {
                        StreamWriter stream = new StreamWriter(fullPath2, false);
                        printRootElement(stream, "macron");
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
                            printRootElement(stream, "macron");
                            stream.Close();
                            doc = XDocument.Load(fullPath2);
                        }
                    }
                    try 
                    {
                        allmacrosXML = (from macro in doc.Descendants("macro")
                                        select new Macro(
                                            (string)macro.Element("namn"),
                                            (string)macro.Element("data")
                                            )).ToList();
                    }
                    catch (Exception)
                    {

                    }
                    foreach (Macro macro in allmacrosXML)
                    {
                        if (macro.Title.Contains("Logo"))
                        {
                            Logos.Add(macro);
                        }
                        else
                        {
                            if (macro.Title != "")
                            {
                                savedMacros.Add(macro);
                            }
                        }
                    }

                }

                // Happens only on this path and covers board and file macros alike, so the macro
                // read last ends up first.
                savedMacros.Reverse();
                
                aBoardInfo.Macros = savedMacros;
                aBoardInfo.Logos = Logos;

                aBoardInfo.BoardTypeNum = BoardManager.determineBoardType(aBoardInfo);
                progress[37] = RenriRio.Properties.Resources.strLearnDone;
                bwLearn.ReportProgress(37, progress[37]);
                // Closes whichever link was used once all replies are parsed.
                if (Connection == true)
                {
                    TcpHandler.CloseConnection();
                }
                else
                {
                    portHandler.close();
                }
            }
            return aBoardInfo;

        }
        /// <summary>
        /// Writes a minimal XML document with the given root name, wrapping one nested macron
        /// element that has namn and data children. The using block disposes the writer it is
        /// given, which flushes the file before the caller reloads it, so the caller's later Close
        /// has nothing left to do.
        /// </summary>
        private static void printRootElement(StreamWriter stream, String rootElement)
        {
            using (stream)
            {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<" + rootElement + ">");
                stream.WriteLine("<macron>");
                stream.WriteLine("<namn>macro");
                stream.WriteLine("</namn>");
                stream.WriteLine("<data>NOData");
                stream.WriteLine("</data>");
                stream.WriteLine("</macron>");
                stream.WriteLine("</" + rootElement + ">");
            }

        }

    }
}
