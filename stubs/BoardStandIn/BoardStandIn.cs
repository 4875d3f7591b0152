// BoardStandIn: a plain stand-in for an LED display board, for trying RenriRio without one.
// It listens on 127.0.0.1 and answers as RenriRio's TcpHandler and LearnManager expect:
// the learn request ("??LC") gets a 7000-byte configuration block describing this board,
// every other message gets a reply that holds the number of bytes received (bytes 7-8).
// It prints one line per command so a person sees what the board was sent; it drives no LEDs.
// Start: dotnet run --project stubs/BoardStandIn -- [port] [rows] [columns]   (10001, 3, 160)

using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BoardStandIn
{
    public class BoardStandIn
    {
        public const string Firmware = "RR2.1";
        public const string Configuration = "STAND-IN";
        public static readonly string[][] Macros =
        {
            new[] { "*W", "Welcome to the hall" }, new[] { "*C", "Closed" }, new[] { "*O", "Open" },
            new[] { "#S", "Logo Sun" }, new[] { "#A", "Logo Arrow" }
        };

        private readonly TcpListener mListener;
        private readonly int mRows;
        private readonly int mColumns;

        public BoardStandIn(int port, int rows, int columns)
        {
            mListener = new TcpListener(IPAddress.Loopback, port);
            mRows = rows;
            mColumns = columns;
        }

        public int Port
        {
            get { return ((IPEndPoint)mListener.LocalEndpoint).Port; }
        }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 10001;
            int rows = args.Length > 1 ? int.Parse(args[1]) : 3;
            int columns = args.Length > 2 ? int.Parse(args[2]) : 160;
            BoardStandIn board = new BoardStandIn(port, rows, columns);
            board.Start();
            Console.WriteLine("Board stand-in: " + rows + " rows, " + columns + " columns, on 127.0.0.1:" + board.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            mListener.Start();
            Task.Run(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = mListener.AcceptTcpClient();
                        Task.Run(() => serve(client));
                    }
                }
                catch (SocketException)
                {
                    // stopped
                }
            });
        }

        public void Stop()
        {
            mListener.Stop();
        }

        // Answers each message on one connection until the program closes it.
        private void serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[65536];
                while (true)
                {
                    MemoryStream message = new MemoryStream();
                    int count;
                    try
                    {
                        count = stream.Read(buffer, 0, buffer.Length);
                    }
                    catch (IOException)
                    {
                        return;
                    }
                    if (count == 0)
                    {
                        return;
                    }
                    message.Write(buffer, 0, count);
                    // a message that arrives in pieces: wait up to a second for each further piece
                    stream.ReadTimeout = 1000;
                    try
                    {
                        while (!isComplete(message.ToArray()) && (count = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            message.Write(buffer, 0, count);
                        }
                    }
                    catch (IOException)
                    {
                        // answer what arrived
                    }
                    stream.ReadTimeout = Timeout.Infinite;
                    byte[] bytes = message.ToArray();
                    printCommands(bytes);
                    byte[] reply = bytes.Length > 6 && Encoding.ASCII.GetString(bytes, 3, 4) == "??LC" ? configuration() : received(bytes);
                    stream.Write(reply, 0, reply.Length);
                }
            }
        }

        // A message is complete when its last frame (0x02, length high, low, then length bytes) has arrived.
        private static bool isComplete(byte[] bytes)
        {
            int start = 0;
            while (start + 3 <= bytes.Length && bytes[start] == 0x02)
            {
                start += bytes[start + 1] * 256 + bytes[start + 2] + 3;
            }
            return start <= bytes.Length;
        }

        private static void printCommands(byte[] bytes)
        {
            int start = 0;
            while (start + 7 <= bytes.Length && bytes[start] == 0x02)
            {
                int length = bytes[start + 1] * 256 + bytes[start + 2] + 3;
                string line = Encoding.ASCII.GetString(bytes, start + 5, 2);
                if (line == "R0" && length >= 17 && start + length <= bytes.Length)
                {
                    int textLength = length - 17;
                    line += " row " + bytes[start + 10] + ", font " + bytes[start + 12 + textLength] + ", alignment " + bytes[start + 9]
                        + ": " + Encoding.Latin1.GetString(bytes, start + 11, textLength);
                }
                Console.WriteLine(line);
                start += length;
            }
        }

        // The reply to a command: bytes 7-8 hold the number of bytes received.
        private static byte[] received(byte[] bytes)
        {
            List<byte> reply = new List<byte> { 0x02, 0x00, 0x08, 0x3F, 0x41, bytes[5], bytes[6], (byte)(bytes.Length >> 8), (byte)bytes.Length, 0x03 };
            reply.Add(checkSum(reply, reply.Count));
            return reply.ToArray();
        }

        // A frame's checksum: the XOR of its bytes from byte 1 up to count.
        private static byte checkSum(IList<byte> frame, int count)
        {
            byte result = 0;
            for (int i = 1; i < count; i++)
            {
                result ^= frame[i];
            }
            return result;
        }

        // The configuration block that LearnManager reads (its branch for byte 0x32 non-zero).
        private byte[] configuration()
        {
            byte[] config = new byte[7000];
            config[0] = 0x02;
            config[1] = (byte)((config.Length - 3) >> 8);
            config[2] = (byte)(config.Length - 3);
            Encoding.ASCII.GetBytes("??LC").CopyTo(config, 3);
            config[7] = 1;
            config[8] = (byte)(mColumns >> 8);
            config[9] = (byte)mColumns;
            config[0x0B] = (byte)mRows;
            Encoding.ASCII.GetBytes(Firmware).CopyTo(config, 0x0F);
            config[0x17] = (byte)'4';
            // 4 fonts, each with the widths of the 246 characters from ' ' (byte 0x32 falls in font 1)
            for (int font = 0; font < 4; font++)
            {
                for (int c = 0; c < 246; c++)
                {
                    config[24 + font * 246 + c] = (byte)(3 + font + c % 3);
                }
            }
            Encoding.ASCII.GetBytes(Configuration).CopyTo(config, 1008);
            // Macro and logo records: '|', number at +1 and +9, 20 bytes of signs from +10, title from +30
            for (int i = 0; i < Macros.Length; i++)
            {
                int at = 0x708 + i * 60;
                config[at] = (byte)'|';
                config[at + 1] = (byte)(i + 1);
                config[at + 9] = (byte)(i + 1);
                Encoding.ASCII.GetBytes(Macros[i][0]).CopyTo(config, at + 10);
                Encoding.ASCII.GetBytes(Macros[i][1]).CopyTo(config, at + 30);
            }
            // the block is one frame: it ends with 0x03 and the checksum
            config[config.Length - 2] = 0x03;
            config[config.Length - 1] = checkSum(config, config.Length - 1);
            return config;
        }
    }
}
