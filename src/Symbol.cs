/*
 * Represents a symbol as an ID plus a bitmap of rows, held in two matching forms: a list of
 * 8-entry bool arrays and a list of bytes, one byte per row. Each constructor fills one form and
 * derives the other through setSymbolBytes or setHorizStack, which both map array index i to bit
 * i. getByteString turns the bytes into Base64 and the string constructor decodes that back, so
 * the pair round-trips a symbol. getSymbolBytes hands out a bit-reversed copy, putting row index 0
 * in the most significant bit.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenriRio
{
	public class Symbol
	{
		private int mSymbolID;
		private List<bool[]> mHorizontalStack = new List<bool[]>();
		private List<byte> mSymbolBytes = new List<byte>();

		public Symbol()
		{
			 // -1 marks a symbol without an assigned ID; the default bitmap is 32 all-false rows,
			 // so getSymbolBytes yields 32 zero bytes.
			 mSymbolID = -1;
			 mHorizontalStack = createEmptyStack();
			 setSymbolBytes(mHorizontalStack);
		}

		public Symbol(int id, List<bool[]> horizStack)
		{
			mSymbolID = id;
			// The caller's list is kept, not copied, so later edits to its rows change the stack
			// but not the bytes computed here.
			mHorizontalStack = horizStack;
			setSymbolBytes(horizStack);
		}

		public Symbol(int id, string symBytesString)
		{
			mSymbolID = id;
			// Convert.FromBase64String throws FormatException on text that is not valid Base64.
			byte[] byteArr = stringToBytes(symBytesString);
			mSymbolBytes = byteArr.ToList<byte>();
			setHorizStack(byteArr);
		}

		public Symbol(Symbol original)
		{
			mSymbolID = original.mSymbolID;
			// Both lists are shared with the original rather than copied, so row edits made
			// through either symbol show in both.
			mHorizontalStack = original.mHorizontalStack;
			mSymbolBytes = original.mSymbolBytes;
		}

		public int getSymbolID()
		{
			return mSymbolID;
		}

		public List<byte> getSymbolBytes()
		{
			// Builds a new list, so the stored bytes cannot be changed through it; a stored 0x01
			// comes back as 0x80.
			List<byte> reversedBytes = new List<byte>();
			foreach( byte b in mSymbolBytes ) {
				reversedBytes.Add(ReverseWithUnrolledLoop(b));	
			}
			return reversedBytes;
		}

		public List<bool[]> getHorizontalStack()
		{
			return mHorizontalStack;
		}

		public string getByteString()
		{
			return bytesToString(mSymbolBytes.ToArray());
		}

		private static byte SetBit(byte b, int pos)
		{
			return (byte)(b | (1 << pos));
		}

		private bool isBitSet(byte b, int pos)
		{
			return (b & (1 << pos)) == 0 ? false : true;
		}

		private void setSymbolBytes(List<bool[]> horizontalStack)
		{
			List<byte> temp = new List<byte>();
			foreach (bool[] boolArr in horizontalStack) {
				byte number = 0;
				// Only indexes 0 to 7 of each row are read, so every row needs at least 8 entries;
				// a row true,false,true,false,... sets bits 0 and 2, giving byte 5.
				for (int i = 0; i < 8; i++) {
					if( boolArr[i] == true) {
						number = SetBit(number, i);
					}
				}
				temp.Add(number);
			}
			mSymbolBytes = temp;
		}

		private void setHorizStack(byte[] bArr)
		{
			List<bool[]> temp = new List<bool[]>();

			// Inverse of setSymbolBytes: bit i of each byte becomes entry i, so byte 5 gives
			// true,false,true followed by five false.
			foreach( byte b in bArr) {
				List<bool> boolList = new List<bool>();
				for( int i = 0; i < 8; i++) {
					if(isBitSet(b, i)) {
						boolList.Add(true);
					}
					else {
						boolList.Add(false);
					}
				}
				temp.Add(boolList.ToArray());
			}
			mHorizontalStack = temp;
		}

		private static List<bool[]> createEmptyStack()
		{
			List<bool[]> horizontalStack = new List<bool[]>();
			for (int i = 0; i < 32; i++) {
				List<bool> tempBools = new List<bool>();
				for (int j = 0; j < 8; j++){
					tempBools.Add(false);
				}
				horizontalStack.Add(tempBools.ToArray());
			}
			return horizontalStack;
		}
		 
		public static string ByteArrayToString(byte[] bytes)
		{
			string result = string.Empty;
			foreach(byte b in bytes) {
				// Leaves a trailing comma, so {1,20} becomes "1,20,", which StringToByteArray
				// accepts because it drops empty entries.
				result += b + ",";
			}
			return result;
		}


		public static List<byte> StringToByteArray(String strBytes)
		{
			List<byte> bytes = new List<byte>();

			string[] split = strBytes.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach( string sBytes in split) {
				// Convert.ToByte throws on non-numeric text or values above 255.
				bytes.Add(Convert.ToByte(sBytes));
			}
			return bytes;
		}


		public string bytesToString(byte[] bArr)
		{
			string base64Encoded = Convert.ToBase64String(bArr);
			return base64Encoded;
		}

		public byte[] stringToBytes(string s)
		{
			byte[] base64array = Convert.FromBase64String(s);
			return base64array;
		}
		

		
		public static byte ReverseWithUnrolledLoop(byte b)
		{
				// Reverses bit order: seven left shifts push the original bit 0 up to bit 7 while
				// each OR drops the next higher bit in at bit 0; 6 (00000110) becomes 96
				// (01100000).
				byte reversedByte = b;
				b >>= 1;
				reversedByte <<= 1;
				reversedByte |= (byte)(b & 1); b >>= 1; reversedByte <<= 1;
				reversedByte |= (byte)(b & 1); b >>= 1; reversedByte <<= 1;
				reversedByte |= (byte)(b & 1); b >>= 1; reversedByte <<= 1;
				reversedByte |= (byte)(b & 1); b >>= 1; reversedByte <<= 1;
				reversedByte |= (byte)(b & 1); b >>= 1; reversedByte <<= 1; 
				reversedByte |= (byte)(b & 1); b >>= 1; reversedByte <<= 1; 
				reversedByte |= (byte)(b & 1); b >>= 1;
           
				return reversedByte;
		}
		  
	}
}
