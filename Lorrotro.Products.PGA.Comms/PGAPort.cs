using System;
using Lorrotro.Comms.FTDI;

namespace Lorrotro.Products.PGA.Comms
{
  /// <summary>
  /// Single shared port object; Connect, SetCommsMode and the EEPROM calls all act on the same
  /// FTDIPort.
  /// </summary>
  public class PGAPort
  {
    //Define the baud rates to be used with the PGA
    private const FT_Baud_Rate PGA_BAUD_RATE_DEVICE = FT_Baud_Rate.FT_BAUD_230400;
    private const FT_Baud_Rate PGA_BAUD_RATE_BOOTLOADER = FT_Baud_Rate.FT_BAUD_115200;

    private const Parity PGA_PARITY_DEVICE = Parity.FT_PARITY_NONE;
    private const Parity PGA_PARITY_BOOTLOADER = Parity.FT_PARITY_EVEN;

    private const FT_DataBits PGA_DATA_BITS = FT_DataBits.FT_BITS_8;
    private const StopBits PGA_STOP_BITS_DEVICE = StopBits.FT_STOP_BITS_2;
    private const StopBits PGA_STOP_BITS_BOOTLOADER = StopBits.FT_STOP_BITS_1;

    public const string PGA_NEWLINE_CHAR = "\r";

    /// <summary>
    /// The placeholder name and settings here match the device-mode constants, which is why
    /// _CurrentCommsMode starts as DEVICE_COMMS.
    /// </summary>
    private FTDIPort _PortDevice = new FTDIPort("X", PGA_BAUD_RATE_DEVICE, PGA_PARITY_DEVICE, PGA_DATA_BITS, PGA_STOP_BITS_DEVICE);
    private bool _IsConnected = false;
    private PGADeviceID _CurrentDeviceID = null;

    private PGACommsMode _CurrentCommsMode = PGACommsMode.DEVICE_COMMS;

    #region <<SINGLETON PATTERN>>

    public PGAPort()
    { }
    private static readonly PGAPort CommsPort = new PGAPort();
    public static PGAPort GetInstance
    {
      get
      {
        return CommsPort;
      }
    }

    #endregion

    #region PROPERTIES

    public FTDIPort PortDevice
    {
      get { return _PortDevice; }
    }
    public bool IsConnected
    {
      get { return _IsConnected; }
    }
    public PGADeviceID CurrentDeviceID
    {
      get { return _CurrentDeviceID; }
    }
    public PGACommsMode CurrentCommsMode
    {
      get { return _CurrentCommsMode; }
    }

    #endregion

    #region PUBLIC

    public enum PGACommsMode { DEVICE_COMMS, BOOTLOADER_COMMS, INVALID_COMMS };

    /// <summary>
    /// Throws if a port is already open, so call Disconnect before connecting to another unit; all
    /// failures arrive wrapped in an ApplicationException.
    /// </summary>
    public void Connect(PGADeviceID ID)
    {
      try
      {
        if (false == _PortDevice.IsOpen)
        {
          //Open by serial number
          _PortDevice.OpenBySerial(ID.FTDISerialNumber);

          // Timeout and newline are set after opening, every time a unit is opened. The timeout
          // follows the comms mode the port was left in, as its other settings do.
          _PortDevice.ReadTimeout = (PGACommsMode.BOOTLOADER_COMMS == _CurrentCommsMode) ? 5000 : PGA_READ_TIMEOUT;
          _PortDevice.NewLine = PGA_NEWLINE_CHAR;

          _IsConnected = true;
          _CurrentDeviceID = ID;
        }
        else
        {
          throw new ApplicationException("Port is already open");
        }
      }
      catch (Exception Exc)
      {
        throw new ApplicationException("Error connecting to device", Exc);
      }
    }

    /// <summary>
    /// Leaves CurrentDeviceID and the comms mode unchanged.
    /// </summary>
    public void Disconnect()
    {
      if (_PortDevice.IsOpen)
      {
        _PortDevice.Close();
      }
      _IsConnected = false;
    }

    public void SendMessage(string Message)
    {
      try
      {
        if ((_IsConnected) && _PortDevice.IsOpen)
        {
          _PortDevice.WriteLine(Message);
        }
        else
        {
          // Clears the flag so IsConnected reflects a port found closed.
          _IsConnected = false;
          throw new ApplicationException("Device is not connected");
        }
      }
      catch (Exception Exc)
      {
        throw new ApplicationException("Error sending message", Exc);
      }
    }

    /// <summary>
    /// Blocks until PGA_NEWLINE_CHAR arrives or the read timeout runs out, 2000 ms in device mode
    /// and 5000 ms in bootloader mode.
    /// </summary>
    public string ReadLine()
    {
      try
      {
        if ((_IsConnected) && _PortDevice.IsOpen)
        {
          return _PortDevice.ReadLine();
        }
        else
        {
          _IsConnected = false;
          throw new ApplicationException("Device is not connected");
        }
      }
      catch (Exception Exc)
      {
        throw new ApplicationException("Error reading line from device", Exc);
      }
    }

    /// <summary>
    /// Set the baudrate, parity and newline characters depending on 
    /// whether we are in device or bootloader mode.
    /// </summary>
    /// <param name="Mode"></param>
    public void SetCommsMode(PGACommsMode Mode)
    {
      // Settings are only applied when the mode changes, so calling again with the current mode
      // does nothing.
      if (_CurrentCommsMode != Mode)
      {
        switch (Mode)
        {
          case PGACommsMode.DEVICE_COMMS:
            _PortDevice.BaudRate = PGA_BAUD_RATE_DEVICE;
            _PortDevice.Parity = PGA_PARITY_DEVICE;
            _PortDevice.StopBits = PGA_STOP_BITS_DEVICE;
            //This read timeout is for when transmitting and receiving messages to the PGA
            _PortDevice.ReadTimeout = PGA_READ_TIMEOUT;
            _CurrentCommsMode = PGACommsMode.DEVICE_COMMS;
            break;
          case PGACommsMode.BOOTLOADER_COMMS:
            _PortDevice.BaudRate = PGA_BAUD_RATE_BOOTLOADER;
            _PortDevice.Parity = PGA_PARITY_BOOTLOADER;
            _PortDevice.StopBits = PGA_STOP_BITS_BOOTLOADER;
            _PortDevice.ReadTimeout = 5000; //miliseconds
            _CurrentCommsMode = PGACommsMode.BOOTLOADER_COMMS;
            break;
          // INVALID_COMMS and any other value throw without changing port settings or the stored
          // mode.
          case PGACommsMode.INVALID_COMMS:
          default:
            throw new ApplicationException("Invalid comms mode");
        }
      }
    }


    /// <summary>
    /// Device identifer needs to be a unique ID specified using a 10 character numerical string.
    /// 
    /// The serial number must be a unique 10 character numerical string
    /// </summary>
    ///<remarks>Devices need to be plugged and powered seperately to configure the EEPROM</remarks>
    /// <param name="SerialNumString">10 character numerical string</param>
    public void ConfigureFTDI_EEEPROM(string SerialNumString)
    {
      FT_EE_PROGRAM EEPROM_CFG = new FT_EE_PROGRAM();
      try
      {
        EEPROM_CFG = GetDefaultEEPROM();

        //Set the device serial
        EEPROM_CFG.SerialNumber = SerialNumString;
        //Finally, update the FTDI EEPROM device configuration
        //Send the configuration to the device eeprom
        _PortDevice.ProgramEE(EEPROM_CFG);
      }
      catch (Exception Exc)
      {
        throw new ApplicationException("Error congiguring device FTDI eeprom", Exc);
      }
    }

    /// <summary>
    /// Switch the FTDI usb driver out and back in to complete the 
    /// </summary>
    public void ResetFTDI()
    {
      _PortDevice.CyclePort();
    }

    #endregion

    #region PRIVATE

    /// <summary>
    /// Device-mode read timeout, applied both by Connect and when switching back to DEVICE_COMMS.
    /// </summary>
    private const int PGA_READ_TIMEOUT = 2000; //miliseconds

    /// <summary>
    /// Get EEPROM default values, copied from MPROG.exe and FT_Prog.exe,
    /// with some additions for making ourselves recognisable.
    /// </summary>
    /// <returns>EEPROM configuration settings</returns>
    private FT_EE_PROGRAM GetDefaultEEPROM()
    {
      //Write the stuff we are interrested in
      //This is now set for the PGA
      //To find these values, the ftdimprog.exe util and the ftdichipguide 
      // where used to select the best devices.
      FT_EE_PROGRAM FTDI_EEPROM = new FT_EE_PROGRAM()
      {
        Signature1 = 0,
        Signature2 = 0xFFFFFFFF,
        Version = 2,
        VendorId = (int)PGADeviceID.PGAVID,
        ProductId = (int)PGADeviceID.PGAPID,
        SerialNumber = "0000000000",

        Manufacturer = "Lorrotro",
        ManufacturerId = "ALX",
        Description = "Lorrotro PGA",

        SelfPowered = 0x00,
        MaxPower = 0x1F4,
        RemoteWakeup = 0x01,
        PnP = 0x01,
        UseExtOsc = 0x00,
        HighDriveIOs = 0x00,
        EndpointSize = 0x40,

        PullDownEnableR = 0x00,
        SerNumEnableR = 0x01,
        RIsVCP = 0x00,
        //Set to I2C_SDA as an output
        Cbus0 = 0x0A,
        Cbus1 = 0x0A,
        //Set to I2C_SCL as an output
        Cbus2 = 0x01,
        Cbus3 = 0x01,
        //Set to EEPROM_CS as an input
        Cbus4 = 0x05,

        InvertCTS = 0x00,
        InvertDCD = 0x00,
        InvertDSR = 0x00,
        InvertDTR = 0x00,
        InvertRI = 0x00,
        InvertRTS = 0x00,
        InvertRXD = 0x00,
        InvertTXD = 0x00,
        Rev4 = 0x00,
        IsoIn = 0x00,
        IsoOut = 0x00,
        PullDownEnable = 0x00,
        SerNumEnable = 0x00,
        USBVersionEnable = 0x00,
        /* VERY IMPORTANT TO SET THIS TO 0x0200 ELSE NOT SEEN BY MAC OSX DRIVERS!!!
        * Refer to FTDI Knoledge Base Article http://www.ftdichip.com/Support/Knowledgebase/index.html?focus_points_to_a_certain_t.htm */
        USBVersion = 0x0200,
        Rev5 = 0x00,
        IsoInA = 0x00,
        IsoInB = 0x00,
        IsoOutA = 0x00,
        IsoOutB = 0x00,
        PullDownEnable5 = 0x00,
        SerNumEnable5 = 0x00,
        USBVersionEnable5 = 0x00,
        USBVersion5 = 0x00,
        AIsHighCurrent = 0x00,
        BIsHighCurrent = 0x00,
        IFAIsFifo = 0x00,
        IFAIsFifoTar = 0x00,
        IFAIsFastSer = 0x00,
        AIsVCP = 0x00,
        IFBIsFifo = 0x00,
        IFBIsFifoTar = 0x00,
        IFBIsFastSer = 0x00,
        BIsVCP = 0x00
      };

      return FTDI_EEPROM;
    }

    #endregion
  }
}
