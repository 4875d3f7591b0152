/*
 * Talks to a board over TCP through one shared static TcpClient and NetworkStream. Every connect
 * method replaces the client and stream, and the send and read methods then work on whatever
 * stream the last connect opened, so a connect must come first. connectAndSend and Send write a
 * message, read one reply through readBoard and treat the transfer as acknowledged when a 16-bit
 * count in the reply matches the bytes sent. The ShowBoard variants write without reading a reply
 * and fail quietly, while connectAndSend, tryConnect and sendToBoard report failures in message
 * boxes.
 */
using System;
using System.Net.Sockets;
using System.Windows;
using System.Net;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace RenriRio
{
	public static class TcpHandler
	{
		static TcpClient client;
		/// <summary>
		/// stream2 is set in connectAndSend to the same client's stream; the other methods use
		/// stream.
		/// </summary>
		static NetworkStream stream, stream2;

	
		public static bool connectAndSend(string ip, string port, List<byte> msg)
		{
			bool bSendSuccess = false;
			bool bConnected = false;
			int sizeSent = 0;

			int portNumber = 0;
			// A port that does not parse leaves portNumber at 0.
			int.TryParse(port, out portNumber);
			client = new TcpClient();

			try
			{
				// The 3 second receive timeout bounds the reply read, so a silent board makes
				// readBoard return its zeroed buffer instead of waiting indefinitely.
				client.ReceiveTimeout = 3000;
				client.SendTimeout = 1000; //setting the timeout for sending messages to 1 second;
				client.Connect(IPAddress.Parse(ip), portNumber);
				stream = client.GetStream();
				stream2 = client.GetStream();
				bConnected = true;
			}
			catch(Exception e) when (e is SocketException || e is FormatException)
			{
				// FormatException comes from IPAddress.Parse when the address text is malformed.
				MessageBox.Show(Properties.Resources.strFailedToConnect + " " + ip, Properties.Resources.strError, 
					MessageBoxButton.OK, MessageBoxImage.Hand);
				client.Close();
				bConnected = false;
			}
			catch(System.InvalidOperationException)
			{
				MessageBox.Show(Properties.Resources.strFailedToConnectAlreadyConnected  + " " + ip, Properties.Resources.strError, 
					MessageBoxButton.OK, MessageBoxImage.Hand);
				bConnected = false;
			}
			
			if(bConnected)
			{
				try
				{
					sizeSent = msg.ToArray().Length;
					stream.Write(msg.ToArray(), 0, msg.ToArray().Length);
					bSendSuccess = true;
				}
				catch
				{
					MessageBox.Show(Properties.Resources.strFailedToSend + " " + ip, Properties.Resources.strError, 
						MessageBoxButton.OK, MessageBoxImage.Hand);
					bSendSuccess = false;
				}
				// The length check below sets the returned value whatever the write did.
				byte[] tempArrOfBytes = readBoard();
		
				// Reply bytes 7 and 8 are read as a big-endian count, e.g. 0x01 and 0x2C give 300;
				// it passes when it equals the bytes sent or 11 fewer, and an empty reply reads as
				// 0.
				int recievedBytes = 256 * tempArrOfBytes[7];
				recievedBytes += tempArrOfBytes[8];
				if( recievedBytes == sizeSent) {
					bSendSuccess = true;
				}
				else if (recievedBytes == (sizeSent - 11)) {
					bSendSuccess = true;
				}
				else {
					bSendSuccess = false;
				}	
			}
			return bSendSuccess;
		}



		public static bool connectAndSendShowBoard(string ip, string port, List<byte> msg)
		{
			bool bSendSuccess = false;
			bool bConnected = false;

			int portNumber = 0;
			int.TryParse(port, out portNumber);
			client = new TcpClient();

			try
			{
				if (!client.Connected) {
					// A 3 millisecond send timeout; no reply is read after the write.
					client.SendTimeout = 3;
					client.Connect(IPAddress.Parse(ip), portNumber);
					stream = client.GetStream();
					bConnected = true;
				}
			}
			catch(SocketException)
			{
				bConnected = false;
			}
			catch(System.InvalidOperationException)
			{
				bConnected = false;
			}
			catch( Exception )
			{
				bConnected = false;
			}

			if(bConnected)
			{
				try
				{
					stream.Write(msg.ToArray(), 0, msg.ToArray().Length);
					bSendSuccess = true;
				}
				catch
				{
					bSendSuccess = false;
				}
			}
			return bSendSuccess;
		}



		/// <summary>
		/// Same connect as connectAndSendShowBoard without the write; every error is swallowed and
		/// shows only as a false result.
		/// </summary>
		public static bool connectShowBoard(string ip, string port)
		{
			bool bConnected = false;

			int portNumber = 0;
			int.TryParse(port, out portNumber);
			client = new TcpClient();

			try
			{
				if (!client.Connected) {
					client.SendTimeout = 3;
					client.Connect(IPAddress.Parse(ip), portNumber);
					stream = client.GetStream();
					bConnected = true;
				}
			}
			catch(SocketException)
			{

			}
			catch(System.InvalidOperationException)
			{

			}
			catch( Exception )
			{

			}

			
			return bConnected;
		}

		/// <summary>
		/// Writes on the stream from the last connect without waiting for a reply; any exception,
		/// including no stream yet, gives false.
		/// </summary>
		public static bool SendShowBoard(List<byte> msg)
		{		
			bool bSendSuccess = false;
		
				try
				{
					stream.Write(msg.ToArray(), 0, msg.ToArray().Length);
					bSendSuccess = true;
				}
				catch
				{
					bSendSuccess = false;
				}
			
			return bSendSuccess;
		}


		/// <summary>
		/// Reuses the stream from a previous connect; a failed write is ignored and only the reply
		/// length check decides the result.
		/// </summary>
		public static bool Send(string ip, List<byte> msg)
		{
			int sizeSent = 0;
			bool bSendSuccess = false;

			try
			{
				sizeSent = msg.ToArray().Length;
				stream.Write(msg.ToArray(), 0, msg.ToArray().Length);
			}
			catch
			{
			}

			byte[] tempArrOfBytes = readBoard();
	
			int recievedBytes = 256 * tempArrOfBytes[7];
			recievedBytes += tempArrOfBytes[8];
			if( recievedBytes == sizeSent) {
				bSendSuccess = true;
			}
			else if (recievedBytes == (sizeSent - 11)) {
				bSendSuccess = true;
			}
			else {
				bSendSuccess = false;
			}	
			return bSendSuccess;
		}


		/// <summary>
		/// Reports a bad address or refused connection in a message box, unlike ShowBoardConnect.
		/// </summary>
		public static bool tryConnect(string ipAddress, string port)
		{
			bool bConnected = false;
			client = new TcpClient();

			int portNumber = 0;
			int.TryParse(port, out portNumber);

			try
			{
				client.Connect(IPAddress.Parse(ipAddress), portNumber);
				stream = client.GetStream();
				bConnected = true;
			}
			catch(Exception e) when (e is SocketException || e is FormatException)
			{
				MessageBox.Show(Properties.Resources.strFailedToConnect + " " + ipAddress, Properties.Resources.strError, 
					MessageBoxButton.OK, MessageBoxImage.Hand);
				bConnected = false;
			}
			return bConnected;
		}
		
		/// <summary>
		/// Errors are swallowed so this can be called when nothing was opened; the static fields
		/// still refer to the closed objects afterwards.
		/// </summary>
		public static void CloseConnection()
		{
			try
			{
				stream.Close(0);
				stream.Flush();
				client.Close();
			}
			catch(Exception)
			{
				
			}	
		}

				
		/// <summary>
		/// Silent connect; a malformed address raises FormatException, which is not caught here and
		/// reaches the caller.
		/// </summary>
		public static bool ShowBoardConnect(string ipAddress, string port)
		{
			bool bConnected = false;
			client = new TcpClient();

			int portNumber = 0;
			int.TryParse(port, out portNumber);

			try
			{
				client.Connect(IPAddress.Parse(ipAddress), portNumber);
				stream = client.GetStream();
				bConnected = true;
			}
			catch(SocketException)
			{
			    
				bConnected = false;
			}
			catch(System.InvalidOperationException)
			{
			   
				bConnected = false;
			}
			return bConnected;
		}


		/// <summary>
		/// Only IOException is handled; other exceptions, such as no stream yet, reach the caller.
		/// </summary>
		public static bool sendToBoard(List<byte> msgToSend)
                {
			try
                        {
                                stream.Write(msgToSend.ToArray(), 0, msgToSend.ToArray().Length);
								return true;
                        }
                        catch (IOException )
                        {
                                MessageBox.Show("Could not send to board "  , Properties.Resources.strError,
                                        MessageBoxButton.OK, MessageBoxImage.Hand);
								return false;
                        }
                }
		
		public static byte[] readFromBoard()
                {
				// The caller gets the whole zeroed 7000-byte buffer, with unfilled bytes left 0.
				byte[] tempArrOfBytes = new byte[7000];
                int count = 0, read = 1;

                // read on after what has arrived, until 4081 bytes are in or no more come
                while(tempArrOfBytes[4080] == 0 && read > 0) {
                        // Each pass waits 2 seconds first; the first pass always calls Read, which
                        // blocks, later passes read only when data is waiting, and a pass that
                        // gets nothing ends the loop.
                        Thread.Sleep(2000);
                        read = count == 0 || stream.DataAvailable ? stream.Read(tempArrOfBytes, count, tempArrOfBytes.Length - count) : 0;
                        count += read;
                }

				return tempArrOfBytes;
		}

		public static byte[] readBoard()
		{
			byte[] tempArrOfBytes = new byte[7000];
			try {
				// A single Read may return only part of a reply; whatever did not arrive, or
				// everything after any exception, stays zero.
				stream.Read(tempArrOfBytes, 0, tempArrOfBytes.Length);
			}
			catch (IOException) {
                //read failed do not do squat.
            }
            catch (NullReferenceException) {
                //socket not open do not do squat
            }
            catch (Exception) {
                //socket not open do not do squat	
            }

			return tempArrOfBytes;
		}
     }
}
