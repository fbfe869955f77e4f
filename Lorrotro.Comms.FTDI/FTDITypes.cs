/*
 * Declares the enums, structs, exception and event delegates used for talking to FTDI USB devices
 * through the FTD2XX.dll driver. The enums hold the driver's own numeric codes, and FT_EE_PROGRAM
 * mirrors the driver's EEPROM program record field for field, so values pass between managed code
 * and the driver with no translation.
 */
using System;
using System.Runtime.InteropServices;

namespace Lorrotro.Comms.FTDI
{
  /// <summary>
  /// Types passed to FTD2XX.dll unchanged, so they carry the driver's numeric values.
  /// </summary>
  public enum FT_STATUS : uint
  {
    /// <summary>
    /// Members have no explicit values, so they number from 0 in declared order: FT_OK is 0,
    /// FT_INVALID_HANDLE 1, FT_DEVICE_NOT_FOUND 2, and so on. Inserting or reordering a member
    /// shifts the value of every status after it.
    /// </summary>
    FT_OK,
    FT_INVALID_HANDLE,
    FT_DEVICE_NOT_FOUND,
    FT_DEVICE_NOT_OPENED,
    FT_IO_ERROR,
    FT_INSUFFICIENT_RESOURCES,
    FT_INVALID_PARAMETER,
    FT_INVALID_BAUD_RATE,
    FT_DEVICE_NOT_OPENED_FOR_ERASE,
    FT_DEVICE_NOT_OPENED_FOR_WRITE,
    FT_FAILED_TO_WRITE_DEVICE,
    FT_EEPROM_READ_FAILED,
    FT_EEPROM_WRITE_FAILED,
    FT_EEPROM_ERASE_FAILED,
    FT_EEPROM_NOT_PRESENT,
    FT_EEPROM_NOT_PROGRAMMED,
    FT_INVALID_ARGS,
    FT_NOT_SUPPORTED,
    FT_OTHER_ERROR
  }

  /// <summary>
  /// Each member's value is the bit rate itself, so a member can be passed straight through as the
  /// rate.
  /// </summary>
  public enum FT_Baud_Rate : uint
  {
    FT_BAUD_300 = 300,
    FT_BAUD_600 = 600,
    FT_BAUD_1200 = 1200,
    FT_BAUD_2400 = 2400,
    FT_BAUD_4800 = 4800,
    FT_BAUD_9600 = 9600,
    FT_BAUD_14400 = 14400,
    FT_BAUD_19200 = 19200,
    FT_BAUD_38400 = 38400,
    FT_BAUD_57600 = 57600,
    FT_BAUD_115200 = 115200,
    FT_BAUD_230400 = 230400,
    FT_BAUD_460800 = 460800,
    FT_BAUD_921600 = 921600
  }

  public enum FT_DataBits : byte
  {
    FT_BITS_7 = 7,
    FT_BITS_8 = 8
  }

  public enum StopBits : byte
  {
    /// <summary>
    /// One stop bit is 0, not 1, while two stop bits is 2; these are driver codes, not bit counts.
    /// </summary>
    FT_STOP_BITS_1 = 0,
    FT_STOP_BITS_2 = 2
  }

  public enum Parity : byte
  {
    FT_PARITY_NONE = 0,
    FT_PARITY_ODD = 1,
    FT_PARITY_EVEN = 2
  }

  public enum Handshake : ushort
  {
    /// <summary>
    /// No handshake is the only mode named, but other values can still be cast to this type.
    /// </summary>
    None = 0
  }

  public enum FT_Open_Flags : uint
  {
    FT_OPEN_BY_SERIAL_NUMBER = 1,
    FT_OPEN_BY_DESCRIPTION = 2
  }

  public enum FT_Bitmode : byte
  {
    FT_BITMODE_RESET = 0x00,
    FT_BITMODE_CBUSBITBANG = 0x20
  }

  /// <summary>
  /// An enum with no members still holds any uint, so a device type read from the driver keeps its
  /// raw value.
  /// </summary>
  public enum FTDIDeviceType : uint
  {
  }

  public struct FT_DevInfo
  {
    public uint Flags;
    public FTDIDeviceType Type;
    public uint ID;
    public uint LocId;
    public uint PID;
    public uint VID;
    public string SerialNumber;
    public string PortName;
  }

  /// <summary>
  /// The driver's FT_PROGRAM_DATA, version 2.
  /// </summary>
  [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
  public struct FT_EE_PROGRAM
  {
    /// <summary>
    /// Sequential layout fixes the field order the driver expects, so fields must not be reordered,
    /// added or removed. With CharSet.Ansi, the four string fields marshal as pointers to ANSI
    /// strings.
    /// </summary>
    public uint Signature1;
    public uint Signature2;
    public uint Version;
    public ushort VendorId;
    public ushort ProductId;
    public string Manufacturer;
    public string ManufacturerId;
    public string Description;
    public string SerialNumber;
    public ushort MaxPower;
    public ushort PnP;
    public ushort SelfPowered;
    public ushort RemoteWakeup;
    public byte Rev4;
    public byte IsoIn;
    public byte IsoOut;
    public byte PullDownEnable;
    public byte SerNumEnable;
    public byte USBVersionEnable;
    public ushort USBVersion;
    public byte Rev5;
    public byte IsoInA;
    public byte IsoInB;
    public byte IsoOutA;
    public byte IsoOutB;
    public byte PullDownEnable5;
    public byte SerNumEnable5;
    public byte USBVersionEnable5;
    public ushort USBVersion5;
    public byte AIsHighCurrent;
    public byte BIsHighCurrent;
    public byte IFAIsFifo;
    public byte IFAIsFifoTar;
    public byte IFAIsFastSer;
    public byte AIsVCP;
    public byte IFBIsFifo;
    public byte IFBIsFifoTar;
    public byte IFBIsFastSer;
    public byte BIsVCP;
    public byte UseExtOsc;
    public byte HighDriveIOs;
    public byte EndpointSize;
    public byte PullDownEnableR;
    public byte SerNumEnableR;
    public byte InvertTXD;
    public byte InvertRXD;
    public byte InvertRTS;
    public byte InvertCTS;
    public byte InvertDTR;
    public byte InvertDSR;
    public byte InvertDCD;
    public byte InvertRI;
    public byte Cbus0;
    public byte Cbus1;
    public byte Cbus2;
    public byte Cbus3;
    public byte Cbus4;
    public byte RIsVCP;
  }

  public class FTDIException : Exception
  {
    /// <summary>
    /// Carries only a message, with no inner exception or status code.
    /// </summary>
    public FTDIException(string message) : base(message)
    {
    }
  }

  public delegate void FTDIDataReceivedEventHandler(object sender, EventArgs e);

  public delegate void FTDIErrorReceivedEventHandler(object sender, EventArgs e);

  public delegate void FTDIPinChangedEventHandler(object sender, EventArgs e);
}
