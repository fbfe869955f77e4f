/*
 * Drives a serial bootloader session over an FTDIPort: every operation sends a two-byte command
 * (code plus its bitwise complement), then checks for an ACK byte, sends any payload with an XOR
 * checksum, and checks for a final ACK. Initialise must run first to open the session, then Get,
 * which reads the device's command codes into a STM32F10XBootloaderHeader held in _Header. Every
 * later command takes its code from that header and throws if Get has not succeeded. Each method
 * wraps any failure, argument errors included, in an ApplicationException. In a finally block,
 * each method discards both port buffers, so every call starts with empty buffers.
 */
using System;
using Lorrotro.Comms.FTDI;
using System.Threading;

namespace Lorrotro.Utils.STM32F10XBootloader
{
	/// <summary>
	/// Holds the command codes the device reports in its Get reply; the bootloader class sends
	/// these codes instead of fixed ones, so each property is only meaningful after a successful
	/// Get.
	/// </summary>
	public class STM32F10XBootloaderHeader
	{
		/// <summary>
		/// First byte of the Get reply; the eleven fields below take reply bytes 1 to 11 in the
		/// order they are declared.
		/// </summary>
		private byte _Version;
		private byte _GetCmd;
		private byte _GetVersionAndProtectionCmd;
		private byte _GetIDCmd;
		private byte _ReadMemCmd;
		private byte _GoCmd;
		private byte _WriteMemCmd;
		private byte _EraseCmd;
		private byte _WriteProtectCmd;
		private byte _WriteUnprotectCmd;
		private byte _ReadoutProtectCmd;
		private byte _ReadoutUnprotectCmd;
		
		public byte	Version
		{
			get { return _Version; }
			set { _Version = value; }
		}		
		public byte	GetCmd
		{
			get { return _GetCmd; }
			set { _GetCmd = value; }
		}		
		public byte	GetVersionAndProtectionCmd
		{
			get { return _GetVersionAndProtectionCmd; }
			set { _GetVersionAndProtectionCmd = value; }
		}		
		public byte	GetIDCmd
		{
			get { return _GetIDCmd; }
			set { _GetIDCmd = value; }
		}		
		public byte	ReadMemCmd
		{
			get { return _ReadMemCmd; }
			set { _ReadMemCmd = value; }
		}		
		public byte	GoCmd
		{
			get { return _GoCmd; }
			set { _GoCmd = value; }
		}		
		public byte	WriteMemCmd
		{
			get { return _WriteMemCmd; }
			set { _WriteMemCmd = value; }
		}		
		public byte	EraseCmd
		{
			get { return _EraseCmd; }
			set { _EraseCmd = value; }
		}		
		public byte	WriteProtectCmd
		{
			get { return _WriteProtectCmd; }
			set { _WriteProtectCmd = value; }
		}		
		public byte	WriteUnprotectCmd
		{
			get { return _WriteUnprotectCmd; }
			set { _WriteUnprotectCmd = value; }
		}		
		public byte	ReadoutProtectCmd
		{
			get { return _ReadoutProtectCmd; }
			set { _ReadoutProtectCmd = value; }
		}		
		public byte	ReadoutUnprotectCmd
		{
			get { return _ReadoutUnprotectCmd; }
			set { _ReadoutUnprotectCmd = value; }
		}		
	}
	
	public class STM32F10XBootloader
	{
		#region Constants
		/// <summary>
		/// Any byte other than ACK_BYTE at a check point fails the command; NACK_BYTE only chooses
		/// the more specific message.
		/// </summary>
		const byte	ACK_BYTE = 0x79;
		const byte	NACK_BYTE = 0x1F;
		/// <summary>
		/// Sent alone by Initialise, with no complement byte, to start the session.
		/// </summary>
		const byte	INIT_BYTE = 0x7F;
		const byte	GET_CMD = 0x00;
		/// <summary>
		/// Page count sent by EraseAll in place of a page list; it is followed by its complement
		/// 0x00.
		/// </summary>
		const byte	ERASE_ALL_CODE = 0xFF;
		/// <summary>
		/// Every command frame is two bytes: the code and its bitwise complement.
		/// </summary>
		const int	SEND_MSG_LEN = 2;
		const int	ADD_U32_BYTE_LEN = 4;
		/// <summary>
		/// Version byte plus eleven command codes; Get rejects any other length.
		/// </summary>
		const int	EXPECTED_GET_REPLY_LEN = 12;
		const int	VERSION_REPLY_LEN = 3;
		/// <summary>
		/// Counts go over the wire as N-1 in a single byte, so 1..256 maps onto 0x00..0xFF.
		/// </summary>
		public const int	MAX_READ_WRITE_BYTES = 256;
		public const int	MIN_READ_WRITE_BYTES = 1;
		/// <summary>
		/// Inclusive flash range: 0x0807FFFF - 0x08000000 + 1 = 0x80000, which is 524288 bytes.
		/// </summary>
		public const uint	MIN_FLASH_ADDRESS = 0x08000000;
		public const uint	MAX_FLASH_ADDRESS = 0x0807FFFF;
		/// <summary>
		/// The page count is sent as N-1 in one byte, so 255 pages become 0xFE.
		/// </summary>
		const int	MAX_ERASE_PAGES = 255;
		const int	MIN_ERASE_PAGES = 1;
		/// <summary>
		/// The sector count is sent as N-1 in one byte, so 256 sectors become 0xFF; the payload
		/// buffer holds count, sectors and checksum.
		/// </summary>
		const int	MAX_WRITE_PROTECT_SECTORS = 256;
		const int	MIN_WRITE_PROTECT_SECTORS = 1;
		#endregion
		
		#region Ivars
		/// <summary>
		/// Null until Get completes; every command method except Initialise and Get throws while it
		/// is null.
		/// </summary>
		STM32F10XBootloaderHeader	_Header;
		FTDIPort	_Port;
		/// <summary>
		/// Stays 0 until GetVersionAndReadProtectionStatus succeeds.
		/// </summary>
		float _Version;
		ushort _PID;
		#endregion
		
		#region Properties
		public float	Version {
			get { return _Version; }
		}
		public ushort	PID {
			get { return _PID; }
		}
		#endregion
		
		#region Public methods
		/// <summary>
		/// Only stores the port; no bytes are sent until Initialise is called.
		/// </summary>
		public STM32F10XBootloader(FTDIPort Port)
		{
			_Port = Port;
		}
		
		/// <summary>
		/// Opens the session by sending the single init byte and requiring ACK_BYTE back; call it
		/// before Get.
		/// </summary>
		public void Initialise()
		{
			byte Data;
			try
			{
				// A lone byte, with no complement, unlike every other command frame.
				_Port.Write(INIT_BYTE);
				Data = (byte)_Port.ReadByte();
				if (Data != ACK_BYTE) throw new ApplicationException("Recieved byte is not ack byte.");
			}
			catch (Exception ex)
			{
				// Wraps the wrong-byte exception thrown above as well as any port failure, so
				// callers see one exception type.
				throw new ApplicationException("Error initialising STM32 bootloader", ex);
			}
			finally
			{
				// Runs on success and failure alike, so bytes left over from a failed exchange are
				// not read as the next command's ACK.
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		
		/// <summary>
		/// Sends the fixed Get code, reads a length byte and a 12-byte reply, and builds a new
		/// header from it; it replaces _Header only after the length check passes.
		/// </summary>
		public void Get()
		{
			byte[] SendBytes = new byte[SEND_MSG_LEN];
			byte[] RecBytes;
			byte Data;
			int MessageLen;
			try
			{
				// Send Get Command
				SendBytes[0] = GET_CMD;
				// Complement of 0x00 is 0xFF, so the frame on the wire is 0x00 0xFF.
				SendBytes[1] = (byte)~SendBytes[0];
				_Port.Write(SendBytes, 0, SEND_MSG_LEN);

				// Wait for ACK
				Data = (byte)_Port.ReadByte();
				if (Data != ACK_BYTE) 
				{
					if (Data == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// Number of bytes will be to be sent
				Data = (byte)_Port.ReadByte();
				// The device sends the count minus one, so a length byte of 0x0B gives the
				// expected 12.
				MessageLen = Data + 1;
				if (MessageLen != EXPECTED_GET_REPLY_LEN) throw new ApplicationException("Invalid message length"); 

				// Allocate bytes to receive
				RecBytes = new byte[MessageLen];
				// Read bytes
				_Port.Read(RecBytes, 0, MessageLen);
	
				// Deserialise header
				_Header = new STM32F10XBootloaderHeader();
				// Reply byte order fixes which code goes in which property; changing this mapping
				// changes the code every later command sends.
				_Header.Version = RecBytes[0];
				_Header.GetCmd = RecBytes[1];
				_Header.GetVersionAndProtectionCmd = RecBytes[2];
				_Header.GetIDCmd = RecBytes[3];
				_Header.ReadMemCmd = RecBytes[4];
				_Header.GoCmd = RecBytes[5];
				_Header.WriteMemCmd  = RecBytes[6];
				_Header.EraseCmd = RecBytes[7];
				_Header.WriteProtectCmd = RecBytes[8];
				_Header.WriteUnprotectCmd = RecBytes[9];
				_Header.ReadoutProtectCmd = RecBytes[10];
				_Header.ReadoutUnprotectCmd = RecBytes[11];

				// Expect another ACK
				Data = (byte)_Port.ReadByte();
				// The reply is framed by two ACKs; the command fails if the closing one is missing
				// even though the header has already been assigned.
				if (Data != ACK_BYTE) 
				{
					if (Data == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error getting info from the STM32 bootloader", ex);
			}
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}

		
		/// <summary>
		/// Reads a 3-byte reply and decodes only its first byte as BCD-like nibbles into _Version:
		/// for 0x22 the high nibble gives 2 and the low nibble gives 2 / 10, so the version is 2.2.
		/// The remaining two bytes are read but not stored.
		/// </summary>
		public void GetVersionAndReadProtectionStatus()
		{
			byte[] SendBytes = new byte[SEND_MSG_LEN];
			byte[] RecBytes;
			byte Data;
			try
			{
				// The command code comes from the device's Get reply, so Get must have succeeded
				// first.
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				SendBytes[0] = _Header.GetVersionAndProtectionCmd;
				SendBytes[1] = (byte)~SendBytes[0];
				_Port.Write(SendBytes, 0, SEND_MSG_LEN);

				// Wait for ACK
				Data = (byte)_Port.ReadByte();
				if (Data != ACK_BYTE) 
				{
					if (Data == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// Allocate bytes to receive
				RecBytes = new byte[VERSION_REPLY_LEN];
				// Read bytes
				_Port.Read(RecBytes, 0, VERSION_REPLY_LEN);
				// Deserialise version
				_Version = (RecBytes[0] >> 4) + (RecBytes[0] & 0x0F) / 10.0f;

				// Expect another ACK
				Data = (byte)_Port.ReadByte();
				// Closing ACK after the 3-byte reply; _Version has already been updated even if
				// this check fails.
				if (Data != ACK_BYTE) 
				{
					if (Data == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error getting version and read protect status from from the STM32 bootloader", ex);
			}
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		
		/// <summary>
		/// Reads 1 to 256 bytes starting at Address in three acknowledged steps: command, address
		/// with checksum, then count with complement. It returns the data read.
		/// </summary>
		public byte[] ReadMemory(uint Address, int NoOfBytes)
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			byte[] ReturnData = null;
			byte ReceivedByte;
			byte AddressByte;
			byte CheckSum;
			try
			{
				// Must be valid flash addres
				if (Address > MAX_FLASH_ADDRESS || Address < MIN_FLASH_ADDRESS) throw new ArgumentException("Address not a valid flash address");
				// Must be 1-256 bytes to read
				if (NoOfBytes < MIN_READ_WRITE_BYTES || NoOfBytes > MAX_READ_WRITE_BYTES) throw new ArgumentException("Invalid number of bytes");
				// Must not read past end of flash memory
				if (Address + NoOfBytes - 1 > MAX_FLASH_ADDRESS) throw new ArgumentException("Cannot read past end of flash memory");
				// Argument checks run before the header check, so bad arguments are reported even
				// before Get; all of them reach the caller wrapped by the catch below.
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				
				TheBytes[0] = _Header.ReadMemCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
							
				// Send address, MSB first with checksum byte at the end
				CheckSum = 0x00;
				// Address bytes go most significant first, and the checksum is their XOR. For
				// 0x08000000 the bytes are 08 00 00 00 and the checksum is 0x08.
				AddressByte = (byte)((Address >> 24) & 0xFF);
				CheckSum ^= AddressByte;
				// Unlike Go and WriteMemory, the address goes out one byte per Write call rather
				// than as one 5-byte block.
				_Port.Write(AddressByte);
				AddressByte = (byte)((Address >> 16) & 0xFF);
				CheckSum ^= AddressByte;
				_Port.Write(AddressByte);
				AddressByte = (byte)((Address >> 8) & 0xFF);
				CheckSum ^= AddressByte;
				_Port.Write(AddressByte);
				AddressByte = (byte)(Address & 0xFF);
				CheckSum ^= AddressByte;
				_Port.Write(AddressByte);
				// Send address CheckSum
				_Port.Write(CheckSum);
				// This ACK covers both the address and its checksum.
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}

				// The count is protected by its complement, not an XOR checksum: 256 bytes go out
				// as 0xFF 0x00, and 1 byte as 0x00 0xFF.
				TheBytes[0] = (byte)(NoOfBytes - 1);
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
					
				// No ACK follows the data; the method ends after reading NoOfBytes bytes.
				ReturnData = new byte[NoOfBytes];
				_Port.Read(ReturnData, 0, NoOfBytes);
	
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error reading flash data using the STM32 bootloader", ex);
			}
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}

			// Reached only when every step succeeded, so the array is always allocated here.
			return ReturnData;
		}

		/// <summary>
		/// Sends the Go command and a checked start address in flash; only the two ACKs are
		/// checked, and nothing is read after them.
		/// </summary>
		public void Go(uint Address)
		{
			// Five bytes: the first two carry the command frame, then all five carry the address
			// and checksum.
			byte[] TheBytes = new byte[ADD_U32_BYTE_LEN+1];
			byte ReceivedByte;
			byte AddressByte;
			byte CheckSum;
			try
			{
				// Must be valid flash addres
				if (Address > MAX_FLASH_ADDRESS || Address < MIN_FLASH_ADDRESS) throw new ArgumentException("Address not a valid flash address");
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				
				// Send Go command
				TheBytes[0] = _Header.GoCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
							
				// Send address, MSB first with checksum byte at the end
				CheckSum = 0x00;
				AddressByte = (byte)((Address >> 24) & 0xFF);
				CheckSum ^= AddressByte;
				// The command bytes have already been written, so the buffer is reused for the
				// address frame.
				TheBytes[0] = AddressByte;
				AddressByte = (byte)((Address >> 16) & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[1] = AddressByte;
				AddressByte = (byte)((Address >> 8) & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[2] = AddressByte;
				AddressByte = (byte)(Address & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[3] = AddressByte;
				// Send address CheckSum
				TheBytes[4] = CheckSum;
				// Four address bytes plus the XOR checksum go out in one write.
				_Port.Write(TheBytes, 0, ADD_U32_BYTE_LEN+1);
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error excecuting code in the STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		
		
		/// <summary>
		/// Writes the first NoOfBytes bytes of Data to Address. Each of the three stages must be
		/// acknowledged: command, address with checksum, then count, data and checksum. A null Data
		/// fails at the length check and is wrapped like any other error.
		/// </summary>
		public void WriteMemory(uint Address, int NoOfBytes, byte[] Data)
		{
			// Largest frame is the count byte, 256 data bytes and the checksum, so 258 bytes.
			byte[] TheBytes = new byte[MAX_READ_WRITE_BYTES+2];
			byte ReceivedByte;
			byte AddressByte;
			byte CheckSum;
			int DataByte;
			try
			{
				// Must be valid flash addres
				if (Address > MAX_FLASH_ADDRESS || Address < MIN_FLASH_ADDRESS) throw new ArgumentException("Address not a valid flash address");
				// Must be 1-256 bytes to write
				if (NoOfBytes < MIN_READ_WRITE_BYTES || NoOfBytes > MAX_READ_WRITE_BYTES) throw new ArgumentException("Invalid number of bytes");
				// Must not write past end of flash memory
				if (Address + NoOfBytes - 1 > MAX_FLASH_ADDRESS) throw new ArgumentException("Cannot write past end of flash memory");
				// Must not write past end of data array
				if (NoOfBytes > Data.Length) throw new ArgumentException("No of bytes to write exceeds length of data passed");
				// Header check comes after all argument checks, as in ReadMemory.
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				
				// Send write memory command
				TheBytes[0] = _Header.WriteMemCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// Send address, MSB first with checksum byte at the end
				CheckSum = 0x00;
				AddressByte = (byte)((Address >> 24) & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[0] = AddressByte;
				AddressByte = (byte)((Address >> 16) & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[1] = AddressByte;
				AddressByte = (byte)((Address >> 8) & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[2] = AddressByte;
				AddressByte = (byte)(Address & 0xFF);
				CheckSum ^= AddressByte;
				TheBytes[3] = AddressByte;
				// Send address CheckSum
				TheBytes[4] = CheckSum;
				_Port.Write(TheBytes, 0, ADD_U32_BYTE_LEN+1);
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}

				// Send No of data bytes and data bytes and checksum byte
				CheckSum = 0x00;
				// Unlike ReadMemory, the count byte is part of the XOR checksum together with the
				// data. For NoOfBytes 2 and data 0x12 0x34: 0x01 ^ 0x12 ^ 0x34 = 0x27.
				AddressByte = (byte)(NoOfBytes-1);
				CheckSum ^= AddressByte;
				TheBytes[0] = AddressByte;
				for(DataByte = 0; DataByte < NoOfBytes; DataByte ++)
				{
					CheckSum ^= Data[DataByte];
					TheBytes[DataByte+1] = Data[DataByte];
				}
				// The checksum sits right after the last data byte, at index NoOfBytes+1.
				TheBytes[NoOfBytes+1] = CheckSum;
				// Count, data and checksum go out in one write of NoOfBytes+2 bytes; a single ACK
				// then confirms the whole write.
				_Port.Write(TheBytes, 0, NoOfBytes+2);
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error writing flash data using the STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		
		/// <summary>
		/// Erases the pages listed in Pages. NoOfPages must equal the array length and lie in
		/// 1..255. The frame is count-1, the page numbers and an XOR checksum over all of them.
		/// </summary>
		public void Erase(int NoOfPages, byte [] Pages)
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			// Room for the count byte, up to 255 page numbers and the checksum.
			byte[] TheData = new byte[MAX_ERASE_PAGES+2];
			byte ReceivedByte;
			byte Byte;
			byte CheckSum;
			int PageIndex;
			try
			{
				// Must be 1-255 pages to erase
				if (NoOfPages < MIN_ERASE_PAGES || NoOfPages > MAX_ERASE_PAGES) throw new ApplicationException("Invalid number of pages");
				// Must match length of supplied page array
				if (Pages.Length != NoOfPages) throw new ApplicationException("Invalid number of pages in the array of pages");
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				TheBytes[0] = _Header.EraseCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
							
				CheckSum = 0x00;
				// For 3 pages the count byte is 0x02, and it is included in the checksum.
				Byte = (byte)(NoOfPages-1);
				CheckSum ^= Byte;
				TheData[0] = Byte;
				for(PageIndex = 0; PageIndex < NoOfPages; PageIndex ++)
				{
					CheckSum ^= Pages[PageIndex];
					TheData[PageIndex+1] = Pages[PageIndex];
				}
				// The checksum goes at index NoOfPages+1; a null Pages array has already failed at
				// the length check.
				TheData[NoOfPages+1] = CheckSum;
				ReceivedByte = 0x00;
				// After the write the method sleeps 40 ms per page (10 pages wait 400 ms) and only
				// then reads the ACK, so the delay grows with the page count.
				_Port.Write(TheData, 0, NoOfPages+2);
				// 40ms per page
				Thread.Sleep(40*NoOfPages);
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error erasing pages in STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}

		/// <summary>
		/// Uses the same erase command code as Erase, but sends the ERASE_ALL_CODE count in place
		/// of a page list.
		/// </summary>
		public void EraseAll()
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			byte ReceivedByte;
			try
			{
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				TheBytes[0] = _Header.EraseCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// 0xFF followed by its complement 0x00 forms the two-byte payload; no page numbers
				// are sent.
				_Port.Write(ERASE_ALL_CODE);
				_Port.Write((byte)0x00);

				// Expect another ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error erasing all pages in STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		
		/// <summary>
		/// Same frame layout as Erase, with count-1, sector numbers and an XOR checksum, but it
		/// allows up to 256 sectors and does not wait before reading the final ACK.
		/// </summary>
		public void WriteProtect(int NoOfSectors, byte [] Sectors)
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			// Room for the count byte, up to 256 sector numbers and the checksum.
			byte[] TheData = new byte[MAX_WRITE_PROTECT_SECTORS+2];
			byte ReceivedByte;
			byte Byte;
			byte CheckSum;
			int Index;
			try
			{
				// Must be 1-256 sectors
				if (NoOfSectors < MIN_WRITE_PROTECT_SECTORS || NoOfSectors > MAX_WRITE_PROTECT_SECTORS) throw new ApplicationException("Invalid number of sectors");
				// Must match length of supplied page array
				if (Sectors.Length != NoOfSectors) throw new ApplicationException("Invalid number of sectors in the array of sectors");
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				TheBytes[0] = _Header.WriteProtectCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}	
				
				CheckSum = 0x00;
				// For 256 sectors the count byte is 0xFF; for 1 sector it is 0x00.
				Byte = (byte)(NoOfSectors-1);
				CheckSum ^= Byte;
				TheData[0] = Byte;
				for(Index = 0; Index < NoOfSectors; Index ++)
				{
					CheckSum ^= Sectors[Index];
					TheData[Index+1] = Sectors[Index];
				}
				TheData[NoOfSectors+1] = CheckSum;
				
				// Count, sectors and checksum go out in one write of NoOfSectors+2 bytes.
				_Port.Write(TheData, 0, NoOfSectors+2);

				// Expect another ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error write protecting sectors in STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}

		/// <summary>
		/// Sends only the command frame and then requires two ACKs in a row; there is no payload.
		/// </summary>
		public void WriteUnprotect()
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			byte ReceivedByte;
			try
			{
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				TheBytes[0] = _Header.WriteUnprotectCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// Expect another ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error disabling write protect in STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		
		/// <summary>
		/// Same two-ACK exchange with no payload as WriteUnprotect, using the readout-protect code
		/// from the header.
		/// </summary>
		public void ReadoutProtect()
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			byte ReceivedByte;
			try
			{
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				TheBytes[0] = _Header.ReadoutProtectCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// Expect another ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error enabling readout protect in STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}

		/// <summary>
		/// Same two-ACK exchange with no payload, using the readout-unprotect code from the header;
		/// like the other commands it needs Get to have succeeded first.
		/// </summary>
		public void ReadoutUnprotect()
		{
			byte[] TheBytes = new byte[SEND_MSG_LEN];
			byte ReceivedByte;
			try
			{
				if (_Header == null) throw new ApplicationException("Header is not yet valid. Use Get() first.");
				TheBytes[0] = _Header.ReadoutUnprotectCmd;
				TheBytes[1] = (byte)~TheBytes[0];
				_Port.Write(TheBytes, 0, SEND_MSG_LEN);
				// Wait for ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}
				
				// Expect another ACK
				ReceivedByte = (byte)_Port.ReadByte();
				if (ReceivedByte != ACK_BYTE) 
				{
					if (ReceivedByte == NACK_BYTE) throw new ApplicationException("NACK received");
					else throw new ApplicationException("Unexpected byte received");
				}			
			}		
			catch (Exception ex)
			{
				throw new ApplicationException("Error disabling readout protect in STM32 bootloader", ex);
			}		
			finally
			{
				_Port.DiscardInBuffer();
				_Port.DiscardOutBuffer();
			}
		}
		#endregion
	}
}
