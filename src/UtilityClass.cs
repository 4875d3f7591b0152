/*
 * Converts integers to two-byte pairs in either order, computes an XOR checksum over a message and
 * turns bytes to and from strings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace RenriRio
{
	public static class UtilityClass
	{
		public static List<byte> HLfromCount(int count)//return bytes from int
		{
			// Convert.ToUInt16 throws OverflowException outside 0 to 65535; 300 gives {1, 44}.
			ushort intOrig = Convert.ToUInt16(count);
			byte high = (byte)(intOrig >> 8);
			byte low = (byte)(intOrig & 0xff);
			
            List<byte> ListHL = new List<byte>{ high, low };
			return ListHL;
		}
		
		public static List<byte> bytesFromInt( int int2Bytes ) //return low, high -> to small machine
		{
			// No range check: bits above 16 are dropped, so 300 gives {44, 1}.
			List<byte> returnBytes = new List<byte>{ (byte) (int2Bytes), (byte) (int2Bytes >> 8) };
			return returnBytes;
		}
		
		public static List<byte> bytesFromInt2( int int2Bytes ) //return high low -> to Xpress!
		{
			List<byte> returnBytes = new List<byte>{ (byte) (int2Bytes >> 8), (byte) (int2Bytes) };
			return returnBytes;
		}

		public static byte calcCheckSum( List<byte> bytes ) //checksum is XOR of the sequence, skipping the first byte
		{
			byte checkSum = 0;
			// {2, 0x10, 0x03} gives 0x13; fewer than two bytes give 0.
			for (int i = 1; i < bytes.Count; i++) {
				checkSum = Convert.ToByte(Convert.ToInt16(checkSum) ^ Convert.ToInt16(bytes[i]));
			}
			return checkSum;
		}

		
		public static string ByteArrayToString(byte[] bytes)
		{
			string result = string.Empty;
			foreach(byte b in bytes) {
				result += (char)b; 
			}
			return result;
		}

		public static byte[] StringToByteArray(string str, int byteCount)
		{
			char[] delimiters = { ',' };
			// Splitting stops at byteCount pieces, so extra values stay joined in the last piece
			// and Convert.ToByte throws; fewer values leave the tail 0, so "1,2" with 4 gives
			// {1,2,0,0}.
			string[] split = str.Split(delimiters, byteCount, StringSplitOptions.RemoveEmptyEntries);
			byte[] bytes = new byte[byteCount];
			int i = 0;
			foreach( string sBytes in split) {
				bytes[i++] = Convert.ToByte(sBytes);
			}
			return bytes;
		}
	}
}
