/*
 * Manages a serial link to a board and the local board list. Each open method builds a fresh
 * SerialPort from text settings into the shared port field. open only checks that the port can be
 * opened and then closes it again. openForShow and openAndSendLearn leave the port open for later
 * write and readFromBoard calls. openAndSend writes one message, checks the board's
 * acknowledgement and closes the port. Frames read back are checked with the XOR sum from
 * calcCheckSum, and loadXML fills the static board list from an XML file, writing a default file
 * when none can be read.
 */
using System.Linq;
using System.Xml.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Windows;
using System.Xml;
using RenriRio.Properties;

namespace RenriRio
{
    class PortHandler
    {
        private byte[] _message = new byte[6000];
        static List<BoardInfo> mBoard = new List<BoardInfo>();
        /// <summary>
        /// Shared by the open methods; each one replaces it with a new SerialPort built from its
        /// arguments.
        /// </summary>
        public SerialPort port = new SerialPort();

        /// <summary>
        /// Parse failures in baud, data or parity are not caught and reach the caller. Any stop
        /// value other than "2" means one stop bit.
        /// </summary>
        public bool open(string name, string baud, string data, string stop, string parity, out string errorMessage)
        {
            close();
            int baudint = Int32.Parse(baud);

            int dataBits = Int32.Parse(data);

            string stopBits = "One";
            if (stop == "1") { stopBits = "One"; }
            else if (stop == "2") { stopBits = "Two"; }

            port = new SerialPort(name, baudint, (Parity)Enum.Parse(typeof(Parity), parity, true), dataBits, (StopBits)Enum.Parse(typeof(StopBits), stopBits, true));
            try
            {
                port.Open();
                port.RtsEnable = true;
                port.DtrEnable = true;
            }
            catch (IOException)
            {
                errorMessage = "The port does not exist anymore";
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                errorMessage = "Could not open port";
                return false;
            }
            // The port is closed right after a successful open, so true only means it could be
            // opened with these settings.
            if (port != null) port.Close();
            errorMessage = string.Empty;
            return true;
        }

        public void close()
        {
            if (port != null) port.Close();
        }

        /// <summary>
        /// Closes the port passed in, not the port field, unless it is null.
        /// </summary>
        public void closeShow(SerialPort port)
        {
            if (port != null) 
                port.Close();
        }

        /// <summary>
        /// Leaves the port open and returns it so the caller can keep writing or reading. On an
        /// open failure it returns the unopened port with errorMessage set.
        /// </summary>
        public SerialPort openAndSendLearn(string name, string baud, string data, string stop, string parity, List<byte> msg, out string errorMessage)
        {
            closeShow(port);
            int baudint = Int32.Parse(baud);

            int dataBits = Int32.Parse(data);

            string stopBits = "One";
            if (stop == "1") { stopBits = "One"; }
            else if (stop == "2") { stopBits = "Two"; }

            port = new SerialPort(name, baudint, (Parity)Enum.Parse(typeof(Parity), parity, true), dataBits, (StopBits)Enum.Parse(typeof(StopBits), stopBits, true));
            try
            {
                port.Open();
                port.RtsEnable = true;
                port.DtrEnable = true;
            }
            catch (IOException)
            {
                errorMessage = "The port does not exist anymore";
                return port;
            }
            catch (UnauthorizedAccessException)
            {
                errorMessage = "Could not open port";
                return port;
            }
            byte[] bytes = msg.ToArray();
            int length = bytes.Length;

            try
            {
                port.Write(bytes, 0, length);
            }
            catch (InvalidOperationException i)
            {
                // Write throws InvalidOperationException when the port is not open, so the port is
                // reopened and the message sent once more.
                try
                {
                    port.Close();
                    port.Open();
                    port.Write(bytes, 0, length);
                }
                catch (UnauthorizedAccessException)
                {
                    errorMessage = "Could not send to port";
                    MessageBox.Show(errorMessage);
                }
            }
            // errorMessage is emptied after any write attempt, so a send failure shows only in the
            // message box.
            errorMessage = string.Empty;
            return port;
        }

        /// <summary>
        /// Opens the port for a session of write and readFromBoard calls and returns it open;
        /// nothing is sent.
        /// </summary>
        public SerialPort openForShow(string name, string baud, string data, string stop, string parity, out string errorMessage)
        {
            closeShow(port);
            int baudint = Int32.Parse(baud);

            int dataBits = Int32.Parse(data);

            string stopBits = "One";
            if (stop == "1") { stopBits = "One"; }
            else if (stop == "2") { stopBits = "Two"; }

            port = new SerialPort(name, baudint, (Parity)Enum.Parse(typeof(Parity), parity, true), dataBits, (StopBits)Enum.Parse(typeof(StopBits), stopBits, true));
            try
            {
                port.Open();
                port.RtsEnable = true;
                port.DtrEnable = true;
            }
            catch (IOException)
            {
                errorMessage = "The port does not exist anymore";
                return port;
            }
            catch (UnauthorizedAccessException)
            {
                // An access refusal here also raises the application's AlertLeaveBoard flag,
                // unlike the other open methods.
                errorMessage = "Could not open port";
                (Application.Current as App).opl.AlertLeaveBoard = true;
                return port;
            }
            errorMessage = string.Empty;
            return port;
        }

        /// <summary>
        /// Sends one message and returns whether the board's acknowledgement matched it; the
        /// handled paths close the port before returning. Unlike the other open methods, it does
        /// not close the previous port first.
        /// </summary>
        public bool openAndSend(string name, string baud, string data, string stop, string parity, List<byte> msg, out string errorMessage)
        {
            int baudint = Int32.Parse(baud);

            int dataBits = Int32.Parse(data);

            string stopBits = "One";
            if (stop == "1") { stopBits = "One"; }
            else if (stop == "2") { stopBits = "Two"; }

            port = new SerialPort(name, baudint, (Parity)Enum.Parse(typeof(Parity), parity, true), dataBits, (StopBits)Enum.Parse(typeof(StopBits), stopBits, true));
            try
            {
                port.Open();
                port.RtsEnable = true;
                port.DtrEnable = true;
            }
            catch (IOException)
            {
                errorMessage = "The port does not exist anymore";
                return false;
            }
            catch (UnauthorizedAccessException u)
            {
                // When access is refused, opening gets one more try after a one-second wait; a
                // second failure returns false.
                try
                {
                    port.Close();
                    System.Threading.Thread.Sleep(1000);
                    port.Open();
                    port.RtsEnable = true;
                    port.DtrEnable = true;
                }
                catch (Exception ex)
                {
                    errorMessage = "Could not open port";
                    return false;
                }
            }
            byte[] bytes = msg.ToArray();
            int length = bytes.Length;
            // Allows up to 30 s for the write and, below, 10 s for each acknowledgement read.
            port.WriteTimeout = 30000;

            bool ok = true;
            try
            {
                port.Write(bytes, 0, length);
                byte[] _Buffer = new byte[20];
                port.ReadTimeout = 10000; //read back som bytes for ack

                try
                {
                    // the acknowledgement's bytes 7-8 hold the number of bytes the board received
                    int got = 0;
                    if (port.IsOpen)
                    {
                        // Read can return fewer bytes than asked for, so reading repeats until at
                        // least nine bytes are in the buffer.
                        while (got < 9)
                        {
                            got += port.Read(_Buffer, got, _Buffer.Length - got);
                        }
                    }
                    // The board's count may equal the whole message length or the length minus 11.
                    // A 300-byte message is accepted with 0x01 0x2C (300) or 0x01 0x21 (289).
                    if (_Buffer[7] * 256 + _Buffer[8] != length && _Buffer[7] * 256 + _Buffer[8] != (length - 11)) //måst ha dehär
                    {
                        // On a mismatch the message is sent once more, with a 100 ms pause before
                        // the acknowledgement is read again. A second mismatch closes the port and
                        // returns false.
                        port.Write(bytes, 0, length);
                        System.Threading.Thread.Sleep(100);
                        got = 0;
                        while (got < 9)
                        {
                            got += port.Read(_Buffer, got, _Buffer.Length - got);
                        }
                        if (_Buffer[7] * 256 + _Buffer[8] != length && _Buffer[7] * 256 + _Buffer[8] != (length - 11)) //måst ha dehär
                        {
                            port.Close();
                            errorMessage = string.Empty;
                            ok = false;
                        }
                    }
                }
                catch (IOException i)
                {
                    MessageBox.Show(Resources.strFailedToConnect, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
                    ok = false;
                }
                catch (NullReferenceException n)
                {
                    MessageBox.Show(Resources.strFailedToConnect, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
                    ok = false;
                }
                catch (InvalidOperationException ioe)
                {
                    MessageBox.Show(Resources.strFailedToConnect, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
                    ok = false;
                }
                catch (TimeoutException tex)
                {
                    // A timed-out acknowledgement fails quietly, with no message box.
                    ok = false;
                }
                port.Close();
            }
            catch (InvalidOperationException i)
            {
                // The first write found the port closed, so it is reopened and the message resent.
                // This resend is not checked against an acknowledgement, and ok stays true if it
                // succeeds.
                try
                {
                    port.Close();
                    port.Open();
                    port.Write(bytes, 0, length);
                }
                catch (UnauthorizedAccessException)
                {
                    errorMessage = "Could not send to port";
                    MessageBox.Show(errorMessage);
                    ok = false;
                }
                port.Close();
            }
            catch (Exception ex) when (ex is TimeoutException || ex is IOException)
            {
                ok = false;
                port.Close();
            }
            

            // errorMessage is empty on every path that reaches here, so a false result carries no
            // text.
            errorMessage = string.Empty;
            return ok;
        }

        /// <summary>
        /// Sends on the port passed in, which must already be open. Only InvalidOperationException
        /// triggers the reopen and resend; any other failure of the first write reaches the caller.
        /// </summary>
        public bool write(List<byte> msg, SerialPort port)
        {
            bool ok = true;
            byte[] bytes = msg.ToArray();
            int length = bytes.Length;

            try
            {
                port.Write(bytes, 0, length);
                ok = true;
            }
            catch (InvalidOperationException i)
            {
                try
                {
                    port.Close();
                    port.Open();
                    port.Write(bytes, 0, length);
                }
                catch (UnauthorizedAccessException)
                {
                    string errorMessage = "Could not send to port";
                    MessageBox.Show(errorMessage);
                    ok = false;
                }
                catch (Exception ex)
                {
                    string errorMessage = "Could not connect";
                    MessageBox.Show(errorMessage);
                    ok = false;
                }
            }
            return ok;
        }

        /// <summary>
        /// Reads one frame: a start byte of 2, a two-byte big-endian length N, then N bytes whose
        /// last one is the checksum. A frame with a good checksum comes back at the start of a
        /// buffer of at least 7000 bytes. A bad checksum gives an all-zero array of the same size.
        /// </summary>
        public byte[] readFromBoard(SerialPort port)
        {
            int intReadDataLen = 0;
            byte[] _Buffer = new byte[7000];

            port.ReadTimeout = 5000;
            try
            {
                if (port.IsOpen)
                {
                    // If the first byte is not 2, nothing more is read and the buffer comes back
                    // with only that byte set.
                    _Buffer[0] = (byte)port.ReadByte();
                    if (_Buffer[0] == 2)
                    {
                        _Buffer[1] = (byte)port.ReadByte();
                        _Buffer[2] = (byte)port.ReadByte();

                        // E.g. length bytes 0x00 0x05 give N = 5, so the data sits at indices 3 to
                        // 7 and index 7 holds the checksum.
                        intReadDataLen = _Buffer[1] * 256 + _Buffer[2];

                        // A frame longer than the buffer grows it to exactly N + 3 bytes.
                        if (intReadDataLen + 3 > _Buffer.Length)
                        {
                            Array.Resize(ref _Buffer, intReadDataLen + 3);
                        }

                        for (int i = 3; i <= intReadDataLen + 2; i++)
                        {
                            _Buffer[i] = (byte)port.ReadByte();
                            if (intReadDataLen + 2 == i)
                            {
                                List<byte> bytes = new List<byte>();
                                // The checksum input spans indices 0 to N + 1, and calcCheckSum
                                // skips index 0. The sum is therefore the XOR of the two length
                                // bytes and the data before the checksum byte.
                                byte[] checkBytes = new byte[intReadDataLen + 2];
                                Array.Copy(_Buffer, checkBytes, intReadDataLen + 2);
                                bytes.AddRange(checkBytes);

                                if (_Buffer[i] == calcCheckSum(bytes))
                                {
                                    return _Buffer;
                                }
                                return new byte[_Buffer.Length];
                            }
                        }
                    }
                }
            }
            catch (IOException i)
            {
                MessageBox.Show(Resources.strFailedToConnect, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (NullReferenceException n)
            {
                MessageBox.Show(Resources.strFailedToConnect, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (InvalidOperationException ioe)
            {
                MessageBox.Show(Resources.strFailedToReadCOM, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch (TimeoutException tex)
            {
                MessageBox.Show(Resources.strFailedToReadCOM, Resources.strError, MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // After a caught exception, the buffer is returned as far as it was filled, with zeros
            // beyond.
            return _Buffer;
        }

        // Laddar xml-filen med listan på boards
        private static void loadXML()
        {
            // The file lives in a fixed subfolder of the machine-wide common application data
            // folder, created when missing.
            string company = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            string path = Path.Combine(company, "Seldatix/RenriRio/xml/");

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            XDocument doc = new XDocument();

            string path2 = Path.Combine(path, "Boards.xml");

            // A missing or unparseable file is replaced by a default document and loaded again.
            // Its root holds no board elements, so the board list then comes out empty.
            if (!File.Exists(path2))
            {
                StreamWriter stream = new StreamWriter(path2, false);
                printRootElement(stream, "boards");
                stream.Close();
                doc = XDocument.Load(path2);
            }
            else
            {
                try
                {
                    doc = XDocument.Load(path2);
                }
                catch (XmlException xml)
                {
                    StreamWriter stream = new StreamWriter(path2, false);
                    printRootElement(stream, "boards");
                    stream.Close();
                    doc = XDocument.Load(path2);
                }
            }

            // Skapar boardInfo objekt åt varje board i xml filen
            mBoard = (from be in doc.Descendants("board")
                      select new BoardInfo(

                          reRep((string)be.Element("name")),
                          (string)be.Element("ipnr"),
                          (string)be.Element("port"),
                          (string)be.Element("comport"),
                          (string)be.Element("baud"),
                          (string)be.Element("data"),
                          (string)be.Element("stop"),
                          (string)be.Element("parity"),
                          (bool)be.Element("connection"),
                          (string)be.Element("status"),
                          (int)be.Element("boardtype"),
                          (string)be.Element("firmware"),
                          (string)be.Element("configuration"))).ToList<BoardInfo>();
        }

        /// <summary>
        /// Decodes the five predefined XML entities in turn. Since "&amp;amp;" goes first,
        /// "&amp;amp;lt;" ends as "&lt;" rather than "&amp;lt;".
        /// </summary>
        public static string reRep(string s)
        {
            return s.Replace("&amp;", "&").Replace("&lt;", "<").Replace("&gt;", ">").Replace("&quot;", "\"").Replace("&apos;", "'");
        }

        /// <summary>
        /// Writes a root element holding default child values; the using block disposes the passed
        /// stream when done.
        /// </summary>
        private static void printRootElement(StreamWriter stream, string rootElement)
        {
            using (stream)
            {
                stream.WriteLine("<?xml version=\"1.0\" encoding=\"utf-8\"?>");
                stream.WriteLine("<" + rootElement + ">");

                stream.WriteLine("<name>" + "No Value");
                stream.WriteLine("</name>");

                stream.WriteLine("<baud>" + "19 200");
                stream.WriteLine("</baud>");

                stream.WriteLine("<stop>" + "8");
                stream.WriteLine("</stop>");

                stream.WriteLine("<data>" + "1");
                stream.WriteLine("</data>");

                stream.WriteLine("<parity>" + "None");
                stream.WriteLine("</parity>");

                stream.WriteLine("<connection>" + "False");
                stream.WriteLine("</connection>");

                stream.WriteLine("</" + rootElement + ">");
            }
        }


        /// <summary>
        /// XORs every byte from index 1 on, leaving out the start byte at index 0; e.g. [2, 0, 1,
        /// 9] gives 0 ^ 1 ^ 9 = 8. An empty or one-byte list gives 0.
        /// </summary>
        public static byte calcCheckSum(List<byte> bytes)
        {
            Byte check = 0; //Declare sum

            //Calculate
            for (int i = 1; i < bytes.Count; i++)
            {
                check = Convert.ToByte(Convert.ToInt16(check) ^ Convert.ToInt16(bytes[i]));
            }

            return check;
        }

    }
}
