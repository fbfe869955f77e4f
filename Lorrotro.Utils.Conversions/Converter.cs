using System;

namespace Lorrotro.Utils.Conversions
{
	/// <summary>
	/// A class to perform conversions between different data structures
	/// </summary>
	/// <DateModified>28/07/2004 9:19:41 AM</DateModified>
	public class Converter
	{
		/// <summary>
		/// Converts a signed byte to a byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the signed byte</returns>
		public static byte[] BytesFromSBYTE(sbyte Value)
		{
			byte[] OutputBytes = new byte[1];
			OutputBytes[0] = (byte) Value;
			return OutputBytes;
		}

		/// <summary>
		/// Converts an unsigned byte to a byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the unsigned byte</returns>
		public static byte[] BytesFromUBYTE(byte Value)
		{
			byte[] OutputBytes = new byte[1];
			OutputBytes[0] = Value;
			return OutputBytes;
		}

		/// <summary>
		/// Converts a signed word to a byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the signed word</returns>
		public static byte[] BytesFromSWORD(short Value)
		{
			// BitConverter follows machine byte order, which is little-endian on the usual .NET
			// Framework platforms. The From-bytes readers use the same order, so the pair
			// round-trips on one machine.
			byte[] Output = BitConverter.GetBytes(Value);
			return Output;
		}

		/// <summary>
		/// Converts an unsigned word to a byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the unsigned word</returns>
		public static byte[] BytesFromUWORD(ushort Value)
		{
			byte[] Output = BitConverter.GetBytes(Value);
			return Output;
		}

		/// <summary>
		/// Converts an integer to a signed, three-byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the signed three-byte value</returns>
		public static byte[] BytesFromS24(int Value)
		{
			if(Value < -8388608) 
				throw new ArgumentOutOfRangeException();
			if(Value > 8388607)
				throw new ArgumentOutOfRangeException();
			
			byte[] TmpOutput = BitConverter.GetBytes(Value);
			byte[] Output;
			Output = new byte[]{TmpOutput[0],TmpOutput[1],TmpOutput[2]};
			return Output;
		}

		/// <summary>
		/// Converts an unsigned integer to an unsigned, three-byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the unsigned three-byte value</returns>
		public static byte[] BytesFromU24(uint Value)
		{
			// The limit is 2^24 = 16777216. Smaller values fit in the low three little-endian
			// bytes, which are the ones kept.
			if(Value >= Math.Pow(2,24))
				throw new ArgumentOutOfRangeException();

			byte[] TmpOutput = BitConverter.GetBytes(Value);
			byte[] Output;
			Output = new byte[]{TmpOutput[0],TmpOutput[1],TmpOutput[2]};
			return Output;
		}

		/// <summary>
		/// Always three bytes: exponent, sign with upper fraction bits, then lower fraction bits.
		/// The input is truncated to 15 fraction bits.
		/// </summary>
		public static byte[] BytesFromPICF24(float Value)
		{
			byte[] Output = MicrochipHexFromFloat(Value);
			return Output;
		}

		/// <summary>
		/// This is the IEEE single layout in machine byte order, not the 24-bit form used by
		/// BytesFromPICF24.
		/// </summary>
		public static byte[] BytesFromIEEF32(float Value)
		{
			byte[] Output = BitConverter.GetBytes(Value);
			return Output;
		}

		public static byte[] BytesFromIEEF64(double Value)
		{
			byte[] Output = BitConverter.GetBytes(Value);
			return Output;
		}

		/// <summary>
		/// Converts an unsigned byte to a flag
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>A byte array containing the byte representation of a flag</returns>
		public static byte[] BytesFromFLAGS(byte Value)
		{
			byte[] OutputBytes = new byte[1];
			OutputBytes[0] = Value;
			return OutputBytes;
		}

		/// <summary>
		/// Converts an unsigned double-word to a byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the unsigned double-word</returns>
		public static byte[] BytesFromUInt32(uint Value)
		{
			byte[] Output = BitConverter.GetBytes(Value);
			return Output;
		}

		/// <summary>
		/// Converts a signed double-word to a byte array
		/// </summary>
		/// <param name="Value">Value to be converted</param>
		/// <returns>Byte array containing the signed double-word</returns>
		public static byte[] BytesFromInt32(int Value)
		{
			byte[] Output = BitConverter.GetBytes(Value);
			return Output;
		}

		/// <summary>
		/// Converts a date into a byte array, with the day first and the year as the last two bytes.
		/// </summary>
		/// <param name="Value">Date to be converted</param>
		/// <returns>Byte array containing the date, arranged with [0] being day, [1] being month and "[2],[3]" as year</returns>
		public static byte[] BytesFromARMDate(DateTime Value)
		{
			byte[] Bytes = new byte[4];
			Bytes[0] = (byte) Value.Day;
			Bytes[1] = (byte) Value.Month;
			Bytes[2] = (byte) (Value.Year & 0xFF);
			Bytes[3] = (byte) (Value.Year >> 8);
			return Bytes;
		}

		/// <summary>
		/// Converts a byte array into a signed byte
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 1 byte long)</param>
		/// <returns>Signed byte</returns>
		public static sbyte SBYTEFromBytes(byte[] Bytes)
		{
			// Every From-bytes reader requires the exact width of its type. Longer arrays throw
			// too, instead of being read from the start.
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 1)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				sbyte Output = (sbyte) Bytes[0];
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into an unsigned byte
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 1 byte long)</param>
		/// <returns>Unsigned byte</returns>
		public static byte UBYTEFromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 1)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				byte Output = Bytes[0];
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into a signed word
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 2 bytes long)</param>
		/// <returns>Signed word</returns>
		public static short SWORDFromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 2)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				short Output = BitConverter.ToInt16(Bytes, 0);
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into an unsigned word
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 2 bytes long)</param>
		/// <returns>Unsigned word</returns>
		public static ushort UWORDFromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 2)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				ushort Output = BitConverter.ToUInt16(Bytes, 0);
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into a signed three byte integer
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 3 bytes long)</param>
		/// <returns>Signed three byte integer</returns>
		public static int S24FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 3)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				uint temp;
                temp = 0;
				temp += (uint) (65536 * Bytes[2]);
				temp += (uint) (256 * Bytes[1]);
				temp += (uint) Bytes[0];
				if(Bytes[2] >= 128 && temp != 0)
				{
					temp |= 0xFF000000;
				}
				return (int) temp;
			}
		}

		/// <summary>
		/// Converts a byte array into an unsigned three byte integer
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 3 bytes long)</param>
		/// <returns>Unsigned three byte integer</returns>
		public static uint U24FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 3)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				uint temp;
				temp = (uint) (65536 * Bytes[2]);
				temp += (uint) (256 * Bytes[1]);
				temp += (uint) Bytes[0];
				return temp;
			}
		}

		/// <summary>
		/// Exactly three bytes are required, in the same order BytesFromPICF24 writes them.
		/// </summary>
		public static float PICF24FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 3)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				return MicrochipFloat24FromHex(Bytes[0], Bytes[1], Bytes[2]);
			}
		}

		public static float IEEF32FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 4)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				return BitConverter.ToSingle(Bytes, 0);
			}
		}

		/// <summary>
		/// Converts a byte array into an IEEE64 float
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 8 bytes long)</param>
		/// <returns>An IEEE64 float</returns>
		public static double IEEF64FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 8)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				return BitConverter.ToDouble(Bytes, 0);
			}
		}

		/// <summary>
		/// Converts a byte array into a flag
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 1 byte long)</param>
		/// <returns>A byte representing the flags</returns>
		public static byte FLAGSFromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 1)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				byte Output = Bytes[0];
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into an unsigned double-word
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 4 bytes long)</param>
		/// <returns>The unsigned double-word</returns>
		public static uint UInt32FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 4)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				uint Output = BitConverter.ToUInt32(Bytes, 0);
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into a signed double-word
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 4 bytes long)</param>
		/// <returns>The signed double-word</returns>
		public static int Int32FromBytes(byte[] Bytes)
		{
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 4)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				int Output = BitConverter.ToInt32(Bytes, 0);
				return Output;
			}
		}

		/// <summary>
		/// Converts a byte array into a date (DateTime) tuned to PRU Data Parser.
		/// </summary>
		/// <param name="Bytes">Byte array to be converted (MUST be 4 bytes long; Day, Month, Year, Year)</param>
		/// <returns>A date (if possible) or 1/1/1980 (if the byte values are too high)</returns>
		public static DateTime DateFromARMBytes(byte[] Bytes)
		{
			DateTime Output = new DateTime();
			if(Bytes == null)
			{
				throw new ArgumentNullException("Bytes may not be null");
			}
			else if(Bytes.Length != 4)
			{
				throw new ArgumentException("Array is not of correct length");
			}
			else
			{
				try
				{
					Output = new DateTime(Bytes[2] + 256 * Bytes[3], Bytes[1], Bytes[0]);
				}
				catch
				{
					Output = new DateTime(1980, 1, 1);
				}
			}
			return Output;
		}

		/// <summary>
		/// Converts a date from PRU Data Parser Application into a DateTime
		/// </summary>
		/// <param name="Value">Value to be converted into DateTime</param>
		/// <returns>DateTime representing the day</returns>
		public static DateTime DateFromInt32(int Value)
		{
			DateTime Output = new DateTime();
			try
			{
				Output = new DateTime(Value & 0x0FFFF, (Value >> 16) & 0xFF, (Value >> 24) & 0xFF);
			}
			catch
			{
				Output = new DateTime(1980, 1, 1);
			}
			return Output;
		}

		/// <summary>
		/// Converts an unsigned byte to a hex string
		/// </summary>
		/// <param name="Value">Value to be converted into a hex string</param>
		/// <returns>A hex string which corresponds to the numeric byte</returns>
		public static string HexStringFromByte(byte Value)
		{
			string output = null;
			char[] output_array = new char[2];

			// The loop fills from the last character backwards, taking the low nibble each pass,
			// so the high nibble ends up first. For example, 0x3C gives "3C". The output is always
			// exactly two characters.
			for(int i = output_array.Length - 1;i >= 0;i--)
			{
				byte temp = (byte) (Value & 0xF);
				Value >>= 4;
				if(temp >= 0 && temp <= 9)
				{
					output_array[i] = (char) (temp + 48);
				}
				else if(temp >= 10 && temp <= 15)
				{
					output_array[i] = (char) (temp - 10 + 65); // 65 = 'A'
				}
				else
				{
					throw(new ApplicationException("Error in HexStringFromByte."));
				}
			}
			output = new string(output_array);
			return output;
		}

		/// <summary>
		/// Converts an unsigned byte to a hex string
		/// </summary>
		/// <param name="Value">Value to be converted into a hex string</param>
		/// <param name="UpperCase">True if you want the alpha characters (A-F) to be in upper case, false if you want the alpha characters to be in lower case.</param>
		/// <returns>A hex string which corresponds to the numeric byte</returns>
		public static string HexStringFromByte(byte Value, bool UpperCase)
		{
			string output = null;
			char[] output_array = new char[2];

			for(int i = output_array.Length - 1;i >= 0;i--)
			{
				byte temp = (byte) (Value & 0xF);
				Value >>= 4;
				if(temp >= 0 && temp <= 9)
				{
					output_array[i] = (char) (temp + 48);
				}
				else if(temp >= 10 && temp <= 15)
				{
					output_array[i] = (char) (temp - 10 + 65); // 65 = 'A'
				}
				else
				{
					throw(new ApplicationException("Error in ByteToHexString."));
				}
			}
			output = new string(output_array);
			// Lowercasing after building keeps the digit logic shared with the uppercase overload.
			if(!UpperCase)
			{
				output = output.ToLower();
			}
			return output;
		}

		/// <summary>
		/// Converts an unsigned word to a hex strings
		/// </summary>
		/// <param name="Value">Value to be converted into a hex string</param>
		/// <returns>A hex string representing the numeric value of the unsigned word</returns>
		public static string HexStringFromUInt16(ushort Value)
		{
			string output = null;
			char[] output_array = new char[4];

			for(int i = output_array.Length - 1;i >= 0;i--)
			{
				byte temp = (byte) (Value & 0xF);
				Value >>= 4;
				if(temp >= 0 && temp <= 9)
				{
					output_array[i] = (char) (temp + 48);
				}
				else if(temp >= 10 && temp <= 15)
				{
					output_array[i] = (char) (temp - 10 + 65); // 65 = 'A'
				}
				else
				{
					throw(new ApplicationException("Error in HexStringFromUInt16."));
				}
			}
			output = new string(output_array);
			return output;
		}

		/// <summary>
		/// Converts an unsigned double-word into a hex string
		/// </summary>
		/// <param name="Value">Value to be converted into a hex string</param>
		/// <returns>A hex string representing the numeric value of the unsigned double-word</returns>
		public static string HexStringFromUInt32(uint Value)
		{
			string output = null;
			char[] output_array = new char[8];

			for(int i = output_array.Length - 1;i >= 0;i--)
			{
				byte temp = (byte) (Value & 0xF);
				Value >>= 4;
				if(temp >= 0 && temp <= 9)
				{
					output_array[i] = (char) (temp + 48);
				}
				else if(temp >= 10 && temp <= 15)
				{
					output_array[i] = (char) (temp - 10 + 65); // 65 = 'A'
				}
				else
				{
					throw(new ApplicationException("Error in HexStringFromUInt32."));
				}
			}
			output = new string(output_array);
			return output;
		}

		/// <summary>
		/// Converts a signed double-word into a hex string
		/// </summary>
		/// <param name="Value">Value to be converted into a hex string</param>
		/// <returns>A hex string representing the numeric value of the signed double-word</returns>
		public static string HexStringFromInt32(int Value)
		{
			string output = null;
			char[] output_array = new char[8];

			// Only 8 nibbles are emitted, so the sign bits that the arithmetic shift brings in
			// never appear. For example, -1 gives "FFFFFFFF" and int.MinValue gives "80000000".
			for(int i = output_array.Length - 1;i >= 0;i--)
			{
				byte temp = (byte) (Value & 0xF);
				Value >>= 4;
				if(temp >= 0 && temp <= 9)
				{
					output_array[i] = (char) (temp + 48);
				}
				else if(temp >= 10 && temp <= 15)
				{
					output_array[i] = (char) (temp - 10 + 65); // 65 = 'A'
				}
				else
				{
					throw(new ApplicationException("Error in Int32ToHexString."));
				}
			}
			output = new string(output_array);
			return output;
		}

		/// <summary>
		/// Converts a signed double-word into a hex string
		/// </summary>
		/// <param name="Value">Value to be converted into a hex string</param>
		/// <param name="UpperCase">True if you want the alpha characters (A-F) to be in upper case, false if you want the alpha characters to be in lower case.</param>
		/// <returns>A hex string representing the numeric value of the signed double-word</returns>
		public static string HexStringFromInt32(int Value, bool UpperCase)
		{
			string output = null;
			char[] output_array = new char[8];

			for(int i = output_array.Length - 1;i >= 0;i--)
			{
				byte temp = (byte) (Value & 0xF);
				Value >>= 4;
				if(temp >= 0 && temp <= 9)
				{
					output_array[i] = (char) (temp + 48);
				}
				else if(temp >= 10 && temp <= 15)
				{
					output_array[i] = (char) (temp - 10 + 65); // 65 = 'A'
				}
				else
				{
					throw(new ApplicationException("Error in Int32ToHexString."));
				}
			}
			output = new string(output_array);
			if(!UpperCase)
			{
				output = output.ToLower();
			}
			return output;
		}

		/// <summary>
		/// Bytes are emitted from index 3 down to 0, so the text is big-endian on a little-endian
		/// machine. For example, 1.0f gives "3F800000".
		/// </summary>
		public static string IEEE32HexStringFromFloat(float Num)
		{
			string output = "";
			byte[] Bytes;

			Bytes = BytesFromIEEF32(Num);
			for(int i = 3; i >= 0; i--)
			{
				output += HexStringFromByte(Bytes[i]);
			}
			return output;
		}
		public static string IEEE32HexStringFromFloat(float Num, bool UpperCase)
		{
			string output = "";
			byte[] Bytes;

			Bytes = BytesFromIEEF32(Num);
			for(int i = 3; i >= 0; i--)
			{
				output += HexStringFromByte(Bytes[i]);
			}
			if(!UpperCase)
			{
				output = output.ToLower();
			}
			return output;
		}
		/// <summary>
		/// Bytes run from index 7 down to 0 for big-endian text. For example, 1.0 gives
		/// "3FF0000000000000".
		/// </summary>
		public static string IEEE64HexStringFromDouble(double Num)
		{
			string output = "";
			byte[] Bytes;

			Bytes = BytesFromIEEF64(Num);
			for(int i = 7; i >= 0; i--)
			{
				output += HexStringFromByte(Bytes[i]);
			}
			return output;
		}
		public static string IEEE64HexStringFromDouble(double Num, bool UpperCase)
		{
			string output = "";
			byte[] Bytes;

			Bytes = BytesFromIEEF64(Num);
			for(int i = 7; i >= 0; i--)
			{
				output += HexStringFromByte(Bytes[i]);
			}
			if(!UpperCase)
			{
				output = output.ToLower();
			}
			return output;
		}

		/// <summary>
		/// Converts a hex string into a byte.
		/// </summary>
		/// <param name="HexStr">A hex string of length = 2</param>
		/// <returns>A byte representing the value of the hex string</returns>
		public static byte ByteFromHexString(string HexStr)
		{
			// Accepts digits and both letter cases. The first character becomes the high nibble,
			// so "3c" and "3C" both give 0x3C.
			byte output = 0;
			byte temp_byte = 0;
			if(HexStr.Length != 2)
			{
				// Throw an exception, string is of incorrect length
				throw(new ArgumentException("Hex string passed is of incorrect length. Must be 2 bytes.","HexStr"));
			}

			for(int i = 0;i < HexStr.Length;i++)
			{
				// Convert byte for character
				if(HexStr[i] >= 48 && HexStr[i] <= 57)
				{
					temp_byte = (byte) (HexStr[i] - 48);
				}
				else if(HexStr[i] >= 'a' && HexStr[i] <= 'f')
				{
					temp_byte = (byte) (HexStr[i] - 87); // 97 - 10
				}
				else if(HexStr[i] >= 'A' && HexStr[i] <= 'F')
				{
					temp_byte = (byte) (HexStr[i] - 55); // 65 - 10
				}
				else
				{
					// Throw an exception; Character not found
					throw(new ArgumentException("String passed contains characters which do not represent hex values.","HexStr"));
				}

				// Shifting before OR-ing makes each later character less significant. Any
				// character outside 0-9, a-f, A-F throws before the result is returned.
				output = (byte) (output << 4);
				output |= temp_byte;
			}
			return output;
		}

		/// <summary>
		/// Converts a hex string into an unsigned word
		/// </summary>
		/// <param name="HexStr">A string of length equal to 4</param>
		/// <returns>An unsigned word representing the numeric value of the hex string</returns>
		public static ushort UInt16FromHexString(string HexStr)
		{
			ushort output = 0;
			byte temp_byte = 0;
			if(HexStr.Length != 4)
			{
				// Throw an exception, string is of incorrect length
				throw(new ArgumentException("Hex string passed is of incorrect length. Must be 4 bytes.","HexStr"));
			}

			for(int i = 0;i < HexStr.Length;i++)
			{
				// Convert byte for character
				if(HexStr[i] >= '0' && HexStr[i] <= '9')
				{
					temp_byte = (byte) (HexStr[i] - 48);
				}
				else if(HexStr[i] >= 'a' && HexStr[i] <= 'f')
				{
					temp_byte = (byte) (HexStr[i] - 87); // 97 - 10
				}
				else if(HexStr[i] >= 'A' && HexStr[i] <= 'F')
				{
					temp_byte = (byte) (HexStr[i] - 55); // 65 - 10
				}
				else
				{
					// Throw an exception; Character not found
					throw(new ArgumentException("String passed contains characters which do not represent hex values.","HexStr"));
				}

				output = (ushort) (output << 4);
				output |= temp_byte;
			}
			return output;
		}

		/// <summary>
		/// Converts a hex string into an unsigned double-word
		/// </summary>
		/// <param name="HexStr">A string of length equal to 8</param>
		/// <returns>A unsigned double-word representing the numeric value of the hex string</returns>
		public static uint UInt32FromHexString(string HexStr)
		{
			uint output = 0;
			byte temp_byte = 0;
			if(HexStr.Length != 8)
			{
				// Throw an exception, string is of incorrect length
				throw(new ArgumentException("Hex string passed is of incorrect length. Must be 8 bytes.","HexStr"));
			}

			for(int i = 0;i < HexStr.Length;i++)
			{
				// Convert byte for character
				if(HexStr[i] >= '0' && HexStr[i] <= '9')
				{
					temp_byte = (byte) (HexStr[i] - '0');
				}
				else if(HexStr[i] >= 'a' && HexStr[i] <= 'f')
				{
					temp_byte = (byte) (HexStr[i] - 87); // 97 - 10
				}
				else if(HexStr[i] >= 'A' && HexStr[i] <= 'F')
				{
					temp_byte = (byte) (HexStr[i] - 55); // 65 - 10
				}
				else
				{
					// Throw an exception; Character not found
					throw(new ArgumentException("String passed contains characters which do not represent hex values.","HexStr"));
				}

				output = output << 4;
				output |= temp_byte;
			}
			return output;
		}

		/// <summary>
		/// Converts a hex string into a signed double-word
		/// </summary>
		/// <param name="HexStr">A string of length equal to 8</param>
		/// <returns>A signed double-word representing the numeric value of the hex string</returns>
		public static int Int32FromHexString(string HexStr)
		{
			// The eight nibbles shift straight into all 32 bits, so "FFFFFFFF" yields -1 without
			// overflow checking.
			int output = 0;
			byte temp_byte = 0;
			if(HexStr.Length != 8)
			{
				// Throw an exception, string is of incorrect length
				throw(new ArgumentException("Hex string passed is of incorrect length. Must be 8 bytes.","HexStr"));
			}

			for(int i = 0;i < HexStr.Length;i++)
			{
				// Convert byte for character
				if(HexStr[i] >= '0' && HexStr[i] <= '9')
				{
					temp_byte = (byte) (HexStr[i] - '0');
				}
				else if(HexStr[i] >= 'a' && HexStr[i] <= 'f')
				{
					temp_byte = (byte) (HexStr[i] - 87); // 97 - 10
				}
				else if(HexStr[i] >= 'A' && HexStr[i] <= 'F')
				{
					temp_byte = (byte) (HexStr[i] - 55); // 65 - 10
				}
				else
				{
					// Throw an exception; Character not found
					throw(new ArgumentException("String passed contains characters which do not represent hex values.","HexStr"));
				}

				output = output << 4;
				output |= temp_byte;
			}
			return output;
		}

		/// <summary>
		/// Converts an 8 character hex string into an IEEE 32-bit float
		/// </summary>
		/// <param name="HexStr">Hex string of 8 characters</param>
		/// <returns>An IEEE 32-bit float</returns>
		public static float FloatFromIEEE32HexString(string HexStr)
		{
			byte[] Bytes = new byte[4];
			float output;

			if(HexStr.Length != 8)
			{
				throw new ArgumentException("Hex string is incorrect length. String must be 8 chars to obtain IEEE32 float.");
			}

			// Text byte pairs are read from the end, so the first pair lands in Bytes[3]. This
			// mirrors IEEE32HexStringFromFloat, so the two round-trip.
			for(int i = 0;i < 4;i++)
			{
				Bytes[i] = ByteFromHexString(HexStr.Substring((3-i)*2,2));
			}

			output = IEEF32FromBytes(Bytes);

			return output;
		}

		/// <summary>
		/// Converts a 16 character hex string into an IEEE 64-bit float
		/// </summary>
		/// <param name="HexStr">Hex string of 16 characters</param>
		/// <returns>An IEEE 64-bit float</returns>
		public static double DoubleFromIEEE64HexString(string HexStr)
		{
			byte[] Bytes = new byte[8];
			double output;

			if(HexStr.Length != 16)
			{
				throw new ArgumentException("Hex string is incorrect length. String must be 16 chars to obtain IEEE64 float.");
			}

			// The first character pair lands in Bytes[7], mirroring IEEE64HexStringFromDouble.
			for(int i = 0;i < 8;i++)
			{
				Bytes[i] = ByteFromHexString(HexStr.Substring((7-i)*2,2));
			}

			output = IEEF64FromBytes(Bytes);

			return output;
		}
		/// <summary>
		/// Produces the 3-byte layout of exponent, sign with upper fraction bits, and lower
		/// fraction bits. Infinities, NaN and nonzero magnitudes below the smallest normal single
		/// all throw ArgumentOutOfRangeException.
		/// </summary>
		private static byte[] MicrochipHexFromFloat(float f)
		{
			// Function to convert a float to 3 bytes as processed by pic.
			if(f == float.PositiveInfinity)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(f == float.NegativeInfinity)
			{
				throw new ArgumentOutOfRangeException();
			}

			if(f.Equals(float.NaN))
			{
				throw new ArgumentOutOfRangeException();
			}
			byte[] BytesTempData = BitConverter.GetBytes(f);
			// Zeroing byte 0 of the little-endian IEEE layout drops the lowest 8 mantissa bits
			// before encoding, so only the upper 15 stored mantissa bits reach the 24-bit form and
			// the result truncates rather than rounds.
			BytesTempData[0] = 0;
			f = BitConverter.ToSingle(BytesTempData,0);

			byte BytesExponent, HiOriginal, LoOriginal;
			byte[] BytesOut = new byte[3];
			float input = Math.Abs(f);

			// Handle the special case of 0...
			if(f != 0)
			{
				// Lets check for valid range
				// Min of 2^-126
				if(input < 1.1754944E-38f)
				{
					throw new ArgumentOutOfRangeException();
				}
				// Max of 2^128
				if(input > float.MaxValue)
				{
					throw new ArgumentOutOfRangeException();
				}
			}
			ushort f15BitMask = 0x7FFF; // a bit mask

			// Determine exponent using log base 2 of absolute value
			BytesExponent = (byte)((Math.Log(input) / Math.Log(2)) + 127);

			// Determine the 15 bit mantissa, normalised using the exponent above.
			// Store 16 bit temp to drop the implied leading bit of the mantissa.
			ushort TempMantissaBits = (ushort)((ushort)(input * Math.Pow(2, 142 - BytesExponent)) & f15BitMask);

			// Get bytes representing 16 bit mantissa
			byte[] Bytes = BitConverter.GetBytes(TempMantissaBits);

			// Get high and low mantissa bytes.
			// Low byte is in byte 0 in this machine.  On other processors this may need to be changed.
			LoOriginal = Bytes[1];
			HiOriginal = Bytes[0];

			// Set sign bit in mantissa if f is negative
			if(f<0)
			{
				// Bit 7 of the upper fraction byte is free because the mask kept only 15 bits, so
				// it carries the sign. The decoder reads the same bit.
				LoOriginal |= 0x80;
			}

			// Populate the byte output array of 3 bytes.
			// Exponent is stored as the 1st of 3bytes
			BytesOut[0] = BytesExponent;

			// Next the hi 8 bits of the mantissa followed by the last 8 bits.
			BytesOut[1] = LoOriginal;
			BytesOut[2] = HiOriginal;

			return BytesOut;
		}

		/// <summary>
		/// Converts an array of three bytes representing a microchip float to a float
		/// </summary>
		/// <param name="a">Byte 1</param>
		/// <param name="b">Byte 2</param> 
		/// <param name="c">Byte 3</param>
		/// <returns>A float derived from the three bytes</returns>
		private static float MicrochipFloat24FromHex(byte a, byte b, byte c)
		{
			float f = 0;
			float fexp = 0, fmant = 0;

			fexp = a;
			fmant = ((b & 127) * 256) + c;
			fmant = 1 + (fmant / 32768);

			// Apply the sign bit to the mantissa
			if((b & 128) == 128)
			{
				fmant = -fmant;
			}

			f = (float)(fmant * Math.Pow(2, fexp - 127));
			// An exponent byte of 0 always decodes as zero, whatever the fraction and sign bits
			// hold, so {0, x, y} is the zero encoding.
			if(fexp < 1)
			{
				f = 0;
			}
			return f;
		}
	}
}
