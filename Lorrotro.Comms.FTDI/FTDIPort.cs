/*
 * Wraps the native FTD2XX.dll driver in a component shaped like a serial port, so one FTDI USB
 * device can be configured, read and written through a driver handle. Open or OpenBySerial gets
 * the handle, sends the stored line settings, timeouts and break state to the device, and empties
 * both queues. After that, most property setters pass changes to the driver at once, while some
 * settings stay in fields until the next Open. Every driver call runs under one static lock shared
 * by all instances and by the static helpers, and most results go through ProcessFTDIError, which
 * turns any status other than FT_OK into an FTDIException. Reads take one byte per driver call,
 * and every Write overload clears the receive queue before calling FT_Write.
 */
using System;
using System.ComponentModel;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Threading;
using System.Diagnostics;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime;

namespace Lorrotro.Comms.FTDI
{
  /// <summary>
  /// Keeps its configuration in fields while closed and holds a driver handle in _m_hPort while
  /// open. IsOpen reports only _isopen, which is set by Open, OpenBySerial, Close and CyclePort, so
  /// the device being unplugged does not change it by itself.
  /// </summary>
  [MonitoringDescription("FTDIPortDesc")]
  public class FTDIPort :  Component
  {
    private const uint FT_EVENT_RXCHAR     = 1U;
    private const uint FT_EVENT_MODEM_STATUS     = 2U;
    /// <summary>
    /// Cast to uint for the driver, -1 becomes 4294967295.
    /// </summary>
    public const int InfiniteTimeout = -1;
    /// <summary>
    /// Filled by FT_OpenEx through a ref argument and passed to every later per-device driver call;
    /// Close does not reset it.
    /// </summary>
    private uint _m_hPort;
    /// <summary>
    /// Open uses this as the device description to match (FT_OPEN_BY_DESCRIPTION), and a successful
    /// open or open by serial replaces it with the description the device reports.
    /// </summary>
    private string _portname = "FTDIPort";
    /// <summary>
    /// OpenBySerial() with no argument passes this on, and OpenBySerial(string) assigns it back
    /// through the SerialNumber setter, which rejects the empty default.
    /// </summary>
    private string _serialnumber = "";
    /// <summary>
    /// Becomes true only as the last step of Open or OpenBySerial, after every setup call has
    /// succeeded.
    /// </summary>
    private bool _isopen;
    private System.Text.Encoding _encoding = new ASCIIEncoding();
    private FT_Baud_Rate _baudrate = FT_Baud_Rate.FT_BAUD_9600;
    private int _bytestoread;
    private int _bytestowrite;
    /// <summary>
    /// Changed only by the BreakState setter, which needs an open port, and Open and OpenBySerial
    /// send this value again.
    /// </summary>
    private bool _break_state;
    private bool _CDHolding;
    private bool _CtsHolding;
    private FT_DataBits _databits = FT_DataBits.FT_BITS_8;
    private bool _discard_null;
    private bool _DsrHolding;
    private bool _dtrenable;
    private Handshake _handshake;
    private string _newline = "\n";
    private Parity _parity;
    private byte _parityreplace = 63;
    private int _readbuffersize = 4096;
    private int _readtimeout = InfiniteTimeout;
    private int _receivedbytesthreshold = 1;
    private bool _rtsenable;
    /// <summary>
    /// Sent to the device only by Open, OpenBySerial and the DataBits and Parity setters, because
    /// FT_SetDataCharacteristics takes all three line settings together.
    /// </summary>
    private StopBits _stopbits = StopBits.FT_STOP_BITS_2;
    private int _write_buffer_size = 2048;
    /// <summary>
    /// Starts at 0, and is sent together with the read timeout by Open, OpenBySerial and the
    /// ReadTimeout setter.
    /// </summary>
    private int _write_timeout;
    private FTDIDataReceivedEventHandler _dataReceived;
    private FTDIErrorReceivedEventHandler _errorReceived;
    private FTDIPinChangedEventHandler _pinChanged;

    public FTDIPort()
    {
    }

    /// <summary>
    /// Each constructor assigns through the property setters in the same order, so their checks
    /// apply (an empty name or baud rate 0 throws). The port is closed here, so nothing reaches the
    /// driver.
    /// </summary>
    public FTDIPort(string portName)
    {
      PortName = portName;
    }

    public FTDIPort(string portName, FT_Baud_Rate baudRate)
    {
      PortName = portName;
      BaudRate = baudRate;
    }

    public FTDIPort(string portName, FT_Baud_Rate baudRate, Parity parity)
    {
      PortName = portName;
      BaudRate = baudRate;
      Parity = parity;
    }

    public FTDIPort(string portName, FT_Baud_Rate baudRate, Parity parity, FT_DataBits dataBits)
    {
      PortName = portName;
      BaudRate = baudRate;
      Parity = parity;
      DataBits = dataBits;
    }

    /// <summary>
    /// The StopBits setter has no check, so any stop-bits value is stored and reaches the driver
    /// only at Open.
    /// </summary>
    public FTDIPort(string portName, FT_Baud_Rate baudRate, Parity parity, FT_DataBits dataBits, StopBits stopBits)
    {
      PortName = portName;
      BaudRate = baudRate;
      Parity = parity;
      DataBits = dataBits;
      StopBits = stopBits;
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public Stream BaseStream
    {
      get
      {
        return new MemoryStream();
      }
    }

    [Browsable(true)]
    [DefaultValue(9600)]
    [MonitoringDescription("BaudRate")]
    public FT_Baud_Rate BaudRate
    {
      get
      {
        return _baudrate;
      }
      set
      {
        // The range test runs before the enum test, so 0 or anything above 921600 gives
        // ArgumentOutOfRangeException, while a value in range that is not an FT_Baud_Rate member
        // gives IOException.
        if ((uint) value > 921600U || (uint) value == 0U)
          throw new ArgumentOutOfRangeException("Baud Rate is out of Range");
        if (!Enum.IsDefined(typeof (FT_Baud_Rate), value))
          throw new IOException("Invalid Baud Rate");
        // While open, the driver is called first and _baudrate changes only if the call succeeds,
        // so after a failure the property still returns the previous rate.
        if (IsOpen)
        {
          ftStatus = FT_STATUS.FT_OTHER_ERROR;
          lock (_MainLock)
            ftStatus = FT_SetBaudRate(_m_hPort, value);
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException(ex.Message, ex);
          }
        }
        _baudrate = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool BreakState
    {
      get
      {
        return _break_state;
      }
      set
      {
        // A closed port throws, so this state can only change during an open session. Open then
        // sends the last value set, or false by default.
        if (IsOpen)
        {
          if (!value)
          {
            lock (_MainLock)
              ftStatus = FT_SetBreakOff(_m_hPort);
          }
          else
          {
            lock (_MainLock)
              ftStatus = FT_SetBreakOn(_m_hPort);
          }
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("Break State Not Set", ex);
          }
        }
        else
          throw new InvalidOperationException("Port is not open");
        _break_state = value;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public int BytesToRead
    {
      get
      {
        // Each read asks the driver for the current receive-queue count; _bytestoread only keeps
        // the last answer and is never returned while closed.
        if (IsOpen)
        {
          uint lpdwAmountInRxQueue = 0U;
          lock (_MainLock)
            ftStatus = FT_GetQueueStatus(_m_hPort, ref lpdwAmountInRxQueue);
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See Internal Error for Details", ex);
          }
          _bytestoread = (int) lpdwAmountInRxQueue;
        }
        else
          throw new InvalidOperationException("Port is not open");
        return _bytestoread;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public int BytesToWrite
    {
      get
      {
        if (IsOpen)
        {
          // FT_GetStatus also reports the receive count and an event status, but only the
          // transmit-queue count is kept.
          uint lpdwAmountInRxQueue = 0U;
          uint lpdwAmountInTxQueue = 0U;
          uint lpdwEventStatus = 0U;
          lock (_MainLock)
            ftStatus = FT_GetStatus(_m_hPort, ref lpdwAmountInRxQueue, ref lpdwAmountInTxQueue, ref lpdwEventStatus);
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See Internal Error for Details", ex);
          }
          _bytestowrite = (int) lpdwAmountInTxQueue;
        }
        else
          throw new InvalidOperationException("Port is not open");
        return _bytestowrite;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool CDHolding
    {
      get
      {
        if (IsOpen)
        {
          uint lpdwModemStatus = 0U;
          lock (_MainLock)
            ftStatus = FT_GetModemStatus(_m_hPort, ref lpdwModemStatus);
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See Internal Error for Details", ex);
          }
          // Modem status bit 0x80 is reported as carrier detect.
          _CDHolding = (lpdwModemStatus & 128) == 128;
        }
        else
          throw new InvalidOperationException("Port is not open");
        return _CDHolding;
      }
    }

    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool CtsHolding
    {
      get
      {
        if (IsOpen)
        {
          uint lpdwModemStatus = 0U;
          lock (_MainLock)
            ftStatus = FT_GetModemStatus(_m_hPort, ref lpdwModemStatus);
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See Internal Error for Details", ex);
          }
          // Bit 0x10 of the same status word, for example a status of 0x90 gives CTS true and CD
          // true.
          _CtsHolding = (lpdwModemStatus & 16) == 16;
        }
        else
          throw new InvalidOperationException("Port is not open");
        return _CtsHolding;
      }
    }

    [Browsable(true)]
    [MonitoringDescription("DataBits")]
    [DefaultValue(8)]
    public FT_DataBits DataBits
    {
      get
      {
        return _databits;
      }
      set
      {
        // When open, the new word length goes out with the stored stop bits and parity. The field
        // is updated only after the driver accepts it.
        if (!Enum.IsDefined(typeof (FT_DataBits), value))
          throw new ArgumentOutOfRangeException("Databits not valid");
        if (IsOpen)
        {
          lock (_MainLock)
            ftStatus = FT_SetDataCharacteristics(_m_hPort, value, _stopbits, _parity);

          try { ProcessFTDIError(ftStatus); }
          catch (Exception ex) { throw new IOException("See Inner Exception for Details", ex); }
        }
        _databits = value;
      }
    }

    [DefaultValue(false)]
    [Browsable(true)]
    [MonitoringDescription("DiscardNull")]
    public bool DiscardNull
    {
      get
      {
        return _discard_null;
      }
      set
      {
        // Can only be changed while the port is closed.
        if (IsOpen)
          throw new InvalidOperationException("May not be set when port is open");
        _discard_null = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [Browsable(false)]
    public bool DsrHolding
    {
      get
      {
        if (IsOpen)
        {
          uint lpdwModemStatus = 0U;
          lock (_MainLock)
            ftStatus = FT_GetModemStatus(_m_hPort, ref lpdwModemStatus);

          try { ProcessFTDIError(ftStatus); }
          catch (Exception ex) { throw new IOException("See Internal Error for Details", ex); }

          // Bit 0x20, so a status of 0x90 gives DsrHolding false.
          _DsrHolding = (lpdwModemStatus & 32) == 32;
        }
        else
          throw new InvalidOperationException("Port is not open");
        return _DsrHolding;
      }
    }

    [Browsable(true)]
    [DefaultValue(false)]
    [MonitoringDescription("DtrEnable")]
    public bool DtrEnable
    {
      get
      {
        return _dtrenable;
      }
      set
      {
        // Unlike the line-setting properties, this throws when the port is closed, and Open and
        // OpenBySerial do not send DTR, so the device keeps its own DTR state after opening.
        if (IsOpen)
        {
          if (value)
          {
            lock (_MainLock)
              ftStatus = FT_SetDtr(_m_hPort);
          }
          else
          {
            lock (_MainLock)
              ftStatus = FT_ClrDtr(_m_hPort);
          }
          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See Internal Error for Details", ex);
          }
        }
        else
          throw new InvalidOperationException("Port is not open");
        _dtrenable = value;
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    [MonitoringDescription("Encoding")]
    [Browsable(false)]
    public Encoding Encoding
    {
      get
      {
        return _encoding;
      }
      set
      {
        if (value == null)
          throw new ArgumentNullException("Encoding cannot be set null");
        _encoding = value;
      }
    }

    [MonitoringDescription("Handshake")]
    [Browsable(true)]
    public Handshake Handshake
    {
      get
      {
        return _handshake;
      }
      set
      {
        // The XON and XOFF characters are always sent as 0. There is no Enum.IsDefined check here,
        // so any Handshake value reaches the driver.
        if (IsOpen)
        {
          lock (_MainLock)
            ftStatus = FT_SetFlowControl(_m_hPort, value, 0, 0);

          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See internal exception for details", ex);
          }
        }
        _handshake = value;
      }
    }

    [Browsable(false)]
    public bool IsOpen
    {
      get
      {
        return _isopen;
      }
    }

    [Browsable(false)]
    [DefaultValue("\\n")]
    [MonitoringDescription("NewLine")]
    public string NewLine
    {
      get
      {
        return _newline;
      }
      set
      {
        // Only WriteLine appends this; ReadLine ends lines at byte 13 whatever this holds.
        if (value == null)
          throw new ArgumentNullException("NewLine may not be set null");
        _newline = value;
      }
    }

    [Browsable(true)]
    [MonitoringDescription("Parity")]
    public Parity Parity
    {
      get
      {
        return _parity;
      }
      set
      {
        // Same pattern as DataBits: check, then send all three line settings with the new parity,
        // then store it.
        if (!Enum.IsDefined(typeof (Parity), value))
          throw new ArgumentOutOfRangeException("Ivalid Value of Parity");
        if (IsOpen)
        {
          lock (_MainLock)
            ftStatus = FT_SetDataCharacteristics(_m_hPort, _databits, _stopbits, value);

          try
          {
            ProcessFTDIError(ftStatus);
          }
          catch (Exception ex)
          {
            throw new IOException("See Inner Exception for details", ex);
          }
        }
        _parity = value;
      }
    }

    [MonitoringDescription("PortName")]
    [Browsable(true)]
    [DefaultValue("COM1")]
    public string PortName
    {
      get
      {
        return _portname;
      }
      set
      {
        // The open check comes first, so assigning null to an open port gives
        // InvalidOperationException rather than ArgumentNullException.
        if (IsOpen)
          throw new InvalidOperationException("Port Is Open");
        if (value == null)
          throw new ArgumentNullException("Port Name may not be null");
        // For example "" and "USB\\A" are rejected; any other non-null text is accepted.
        if (value.Length == 0 || value.Contains("\\"))
          throw new ArgumentException("Port Name is Invalid");
        _portname = value;
      }
    }

    [MonitoringDescription("SerialNumber")]
    [Browsable(true)]
    [DefaultValue("")]
    public string SerialNumber
    {
      get
      {
        return _serialnumber;
      }
      set
      {
        // Same checks as PortName. OpenBySerial(string) assigns through this setter before _isopen
        // is set, so a serial this setter rejects makes that open fail and close the handle.
        if (IsOpen)
          throw new InvalidOperationException("Port Is Open");
        if (value == null)
          throw new ArgumentNullException("Port Name may not be null");
        if (value.Length == 0 || value.Contains("\\"))
          throw new ArgumentException("Port Name is Invalid");
        _serialnumber = value;
      }
    }

    [MonitoringDescription("ReadBufferSize")]
    [DefaultValue(4096)]
    [Browsable(true)]
    public int ReadBufferSize
    {
      get
      {
        return _readbuffersize;
      }
      set
      {
        _readbuffersize = value;
      }
    }

    [DefaultValue(InfiniteTimeout)]
    [Browsable(true)]
    [MonitoringDescription("ReadTimeout")]
    public int ReadTimeout
    {
      get
      {
        return _readtimeout;
      }
      set
      {
        // While open, the new read timeout is sent together with the stored write timeout. A
        // driver failure reaches the caller as FTDIException without an IOException wrapper, and
        // the field then keeps its old value.
        if (_isopen)
        {
          lock (_MainLock)
            ftStatus = FT_SetTimeouts(_m_hPort, (uint) value, (uint) _write_timeout);
          ProcessFTDIError(ftStatus);
        }
        _readtimeout = value;
      }
    }

    [MonitoringDescription("ReceivedBytesThreshold")]
    [Browsable(true)]
    [DefaultValue(1)]
    public int ReceivedBytesThreshold
    {
      get
      {
        return _receivedbytesthreshold;
      }
      set
      {
        _receivedbytesthreshold = value;
      }
    }

    [DefaultValue(false)]
    [Browsable(true)]
    [MonitoringDescription("RtsEnable")]
    public bool RtsEnable
    {
      get
      {
        return _rtsenable;
      }
      set
      {
        _rtsenable = value;
      }
    }

    [Browsable(true)]
    [MonitoringDescription("StopBits")]
    public StopBits StopBits
    {
      get
      {
        return _stopbits;
      }
      set
      {
        // Stored without checks; it reaches the device at the next Open, or at the next DataBits
        // or Parity change while open.
        _stopbits = value;
      }
    }

    [Browsable(true)]
    [DefaultValue(2048)]
    [MonitoringDescription("WriteBufferSize")]
    public int WriteBufferSize
    {
      get
      {
        return _write_buffer_size;
      }
      set
      {
        _write_buffer_size = value;
      }
    }

    [Browsable(true)]
    [MonitoringDescription("WriteTimeout")]
    [DefaultValue(-1)]
    public int WriteTimeout
    {
      get
      {
        return _write_timeout;
      }
      set
      {
        // Stored only; it reaches the device at the next Open, or when ReadTimeout is set while
        // open.
        _write_timeout = value;
      }
    }

    [MonitoringDescription("SerialDataReceived")]
    public event FTDIDataReceivedEventHandler DataReceived
    {
        // MethodImplOptions.Synchronized locks the instance for add and remove, a lock separate
        // from _MainLock.
        [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        _dataReceived += value;
      }
        [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        _dataReceived -= value;
      }
    }

    [MonitoringDescription("SerialErrorReceived")]
    public event FTDIErrorReceivedEventHandler ErrorReceived
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        _errorReceived += value;
      }
        [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        _errorReceived -= value;
      }
    }

    [MonitoringDescription("SerialPinChanged")]
    public event FTDIPinChangedEventHandler PinChanged
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
      add
      {
        _pinChanged += value;
      }
        [MethodImpl(MethodImplOptions.Synchronized)]
      remove
      {
        _pinChanged -= value;
      }
    }

    /// <summary>
    /// Native driver entry points. The handle is a plain uint, and strings go in as pointers to
    /// pinned, zero-ended byte buffers.
    /// </summary>
    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_ListDevices(void* pvArg1, void* pvArg2, uint dwFlags);

    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_ListDevices(uint pvArg1, void* pvArg2, uint dwFlags);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_Open(uint uiPort, ref uint ftHandle);

    /// <summary>
    /// Open and OpenBySerial use this overload, which takes the flag as FT_Open_Flags.
    /// </summary>
    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_OpenEx(void* pvArg1, FT_Open_Flags dwFlags, ref uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_OpenEx(void* pvArg1, uint dwFlags, ref uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_Close(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_Read(uint ftHandle, void* lpBuffer, uint dwBytesToRead, ref uint lpdwBytesReturned);

    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_Write(uint ftHandle, void* lpBuffer, uint dwBytesToWrite, ref uint lpdwBytesWritten);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetBaudRate(uint ftHandle, FT_Baud_Rate dwBaudRate);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetDataCharacteristics(uint ftHandle, FT_DataBits uWordLength, StopBits uStopBits, Parity uParity);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetFlowControl(uint ftHandle, Handshake usFlowControl, byte uXon, byte uXoff);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetDtr(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_ClrDtr(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetRts(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_ClrRts(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_GetModemStatus(uint ftHandle, ref uint lpdwModemStatus);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetChars(uint ftHandle, byte uEventCh, byte uEventChEn, byte uErrorCh, byte uErrorChEn);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_Purge(uint ftHandle, uint dwMask);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetTimeouts(uint ftHandle, uint dwReadTimeout, uint dwWriteTimeout);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_GetQueueStatus(uint ftHandle, ref uint lpdwAmountInRxQueue);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetBreakOn(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetBreakOff(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_GetStatus(uint ftHandle, ref uint lpdwAmountInRxQueue, ref uint lpdwAmountInTxQueue, ref uint lpdwEventStatus);

    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_SetEventNotification(uint ftHandle, uint dwEventMask, void* pvArg);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_ResetDevice(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetDivisor(uint ftHandle, char usDivisor);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_GetLatencyTimer(uint ftHandle, ref byte pucTimer);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetLatencyTimer(uint ftHandle, byte ucTimer);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_GetBitMode(uint ftHandle, ref byte pucMode);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetBitMode(uint ftHandle, byte ucMask, byte ucEnable);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_SetUSBParameters(uint ftHandle, uint dwInTransferSize, uint dwOutTransferSize);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_CyclePort(uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_CreateDeviceInfoList(ref uint u32_nbr_devices);

    /// <summary>
    /// The caller supplies the serial and description buffers; Open and OpenBySerial pass 64 bytes
    /// each.
    /// </summary>
    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_GetDeviceInfo(uint      ftHandle,
         ref uint   pftType, 
         ref uint   lpdwID, 
        byte*      pcSerialNumber, 
         byte*           pcDescription, 
                void*       pvDummy);

    [DllImport("FTD2XX.dll")]
    private static extern unsafe FT_STATUS FT_GetDeviceInfoDetail(uint dwIndex, ref uint lpdwFlags, ref FTDIDeviceType lpdwType, 
                                                      ref uint lpdwID, ref uint lpdwLocId, byte* pcSerialNumber, byte* pcDescription, 
                                                      ref uint ftHandle);

    [DllImport("FTD2XX.dll")]
    private static extern FT_STATUS FT_EE_Program(uint ftHandle, ref FT_EE_PROGRAM pData);

    /// <summary>
    /// Last driver status for this instance. Methods set it to FT_OTHER_ERROR before calling, and
    /// static GetPortNames uses its own local variable.
    /// </summary>
    private FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;

    public void Close()
    {
      // Close does not check IsOpen. If ProcessFTDIError throws, _isopen is not changed.
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      lock (_MainLock)
        ftStatus = FT_Close(_m_hPort);
      ProcessFTDIError(ftStatus);
      _isopen = false;
    }

    public void DiscardInBuffer()
    {
      // Mask 1 empties the receive queue, DiscardOutBuffer uses 2 for the transmit queue, and Open
      // uses 3 for both.
      if (_isopen)
      {
        lock (_MainLock)
          ftStatus = FT_Purge(_m_hPort, 1U);

        try { ProcessFTDIError(ftStatus); }
        catch (Exception ex) { throw new IOException("See internal exception for details", ex); }
      }
      else
        throw new InvalidOperationException("The port is closed.");
    }

    public void DiscardOutBuffer()
    {
      if (_isopen)
      {
        lock (_MainLock)
          ftStatus = FT_Purge(_m_hPort, 2U);

        try { ProcessFTDIError(ftStatus); }
        catch (Exception ex) { throw new IOException("See internal exception for details", ex); }
      }
      else
        throw new InvalidOperationException("The port is closed.");
    }

    public unsafe void Open()
    {
      // A second Open on an open port throws instead of opening a new handle.
      if (_isopen)
        throw new InvalidOperationException("the port is already open");
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      ASCIIEncoding asciiEncoding = new ASCIIEncoding();
      // The added NUL gives the driver a zero-ended string. fixed pins the array so the pointer
      // stays valid during the call.
      byte[] bytes = asciiEncoding.GetBytes(_portname + "\0");
      fixed (byte* namePtr = bytes)
      {
        lock (_MainLock)
          ftStatus = FT_OpenEx(namePtr, FT_Open_Flags.FT_OPEN_BY_DESCRIPTION, ref _m_hPort);
        ProcessFTDIError(ftStatus);
        try
        {
          // Setup order: word length, stop bits and parity, then baud rate, flow control,
          // timeouts, break state, queue purge, and last the device description.
          lock (_MainLock)
            ftStatus = FT_SetDataCharacteristics(_m_hPort, _databits, _stopbits, _parity);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
            ftStatus = FT_SetBaudRate(_m_hPort, _baudrate);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
            ftStatus = FT_SetFlowControl(_m_hPort, _handshake, 0, 0);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
            ftStatus = FT_SetTimeouts(_m_hPort, (uint)_readtimeout, (uint)_write_timeout);
          ProcessFTDIError(ftStatus);
          if (BreakState)
          {
            lock (_MainLock)
              ftStatus = FT_SetBreakOn(_m_hPort);
            ProcessFTDIError(ftStatus);
          }
          else
          {
            lock (_MainLock)
              ftStatus = FT_SetBreakOff(_m_hPort);
            ProcessFTDIError(ftStatus);
          }
          lock (_MainLock)
            ftStatus = FT_Purge(_m_hPort, 3U);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
          {
            uint pftType = 0;
            uint lpdwID = 0;
            byte[] serialBuffer = new byte[64];
            byte[] descriptionBuffer = new byte[64];
            fixed (byte* serialPtr = serialBuffer)
            {
              fixed (byte* descriptionPtr = descriptionBuffer)
                ftStatus = FT_GetDeviceInfo(_m_hPort, ref pftType, ref lpdwID, serialPtr, descriptionPtr, null);
            }
            // PortName is assigned before _isopen becomes true because its setter throws once the
            // port is open. Padding spaces and the zero bytes after the description are stripped,
            // as in OpenBySerial.
            PortName = asciiEncoding.GetString(descriptionBuffer).Trim(new char[2] { ' ', '\0' });
          }
        }
        catch
        {
          // A failed setup step closes the handle again, so the port is left closed.
          lock (_MainLock)
            FT_Close(_m_hPort);
          throw;
        }
        // Reached only when every step in the try succeeded.
        _isopen = true;
      }
    }

    public void OpenBySerial()
    {
        // Uses the stored SerialNumber, which is empty unless it was set earlier.
        OpenBySerial(SerialNumber);
    }

    public unsafe void OpenBySerial(string SerialNum)
    {
      if (_isopen)
        throw new InvalidOperationException("the port is already open");
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      ASCIIEncoding asciiEncoding = new ASCIIEncoding();
      // The serial is sent as a zero-ended ASCII string, as the description is in Open.
      byte[] bytes = asciiEncoding.GetBytes(SerialNum + "\0");
      fixed (byte* serialNumPtr = bytes)
      {
        lock (_MainLock)
          ftStatus = FT_OpenEx(serialNumPtr, FT_Open_Flags.FT_OPEN_BY_SERIAL_NUMBER, ref _m_hPort);
        ProcessFTDIError(ftStatus);

        try
        {
          // Stored while _isopen is still false, so the setter allows it. An empty serial or one
          // with a backslash throws here and the catch closes the handle.
          SerialNumber = SerialNum;

          lock (_MainLock)
            ftStatus = FT_SetDataCharacteristics(_m_hPort, _databits, _stopbits, _parity);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
            ftStatus = FT_SetBaudRate(_m_hPort, _baudrate);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
            ftStatus = FT_SetFlowControl(_m_hPort, _handshake, 0, 0);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
            ftStatus = FT_SetTimeouts(_m_hPort, (uint)_readtimeout, (uint)_write_timeout);
          ProcessFTDIError(ftStatus);
          if (BreakState)
          {
            lock (_MainLock)
              ftStatus = FT_SetBreakOn(_m_hPort);
            ProcessFTDIError(ftStatus);
          }
          else
          {
            lock (_MainLock)
              ftStatus = FT_SetBreakOff(_m_hPort);
            ProcessFTDIError(ftStatus);
          }
          lock (_MainLock)
            ftStatus = FT_Purge(_m_hPort, 3U);
          ProcessFTDIError(ftStatus);
          lock (_MainLock)
          {
            uint pftType = 0;
            uint lpdwID = 0;
            byte[] serialBuffer = new byte[64];
            byte[] descriptionBuffer = new byte[64];
            fixed (byte* serialPtr = serialBuffer)
            {
              fixed (byte* descriptionPtr = descriptionBuffer)
                ftStatus = FT_GetDeviceInfo(_m_hPort, ref pftType, ref lpdwID, serialPtr, descriptionPtr, null);
            }
          
            // Same result as Open: the 64-byte description is decoded, then spaces and NUL bytes
            // are trimmed from both ends.
            PortName = asciiEncoding.GetString(descriptionBuffer);

            PortName = PortName.Trim(new char[2] { ' ', '\0' });
          }
        }
        catch
        {
          // A failed setup step closes the handle again, so the port is left closed.
          lock (_MainLock)
            FT_Close(_m_hPort);
          throw;
        }
        // Set only after the whole setup succeeded.
        _isopen = true;
      }
    }

    /// <summary>
    /// Static enumeration of attached devices. FT_CreateDeviceInfoList builds the driver's list and
    /// returns its length, which sizes the result, so no devices gives an empty array.
    /// </summary>
    public static unsafe FT_DevInfo[] GetPortNames()
    {
      FT_STATUS ftStatus = FT_STATUS.FT_OTHER_ERROR;
      uint u32_nbr_devices = 0;
      lock (_MainLock)
        ftStatus = FT_CreateDeviceInfoList(ref u32_nbr_devices);
      ProcessFTDIError(ftStatus);
      FT_DevInfo[] ftDevInfoArray = new FT_DevInfo[u32_nbr_devices];
      // The 16-byte serial buffer and 64-byte description buffer are reused for every device in
      // the loop.
      byte[] serialNumber = new byte[16];
      byte[] description = new byte[64];
      uint pftHandle = 0;
      for (uint dwIndex = 0; dwIndex < u32_nbr_devices; ++dwIndex)
      {
        fixed (byte* serialPtr = serialNumber)
        {
          fixed (byte* descriptionPtr = description)
          {
            // Flags, Type, ID and LocId are written by ref straight into the array element. The
            // handle the driver returns goes into pftHandle and is not used.
            lock (_MainLock)
              ftStatus = FT_GetDeviceInfoDetail(dwIndex, ref ftDevInfoArray[dwIndex].Flags, ref ftDevInfoArray[dwIndex].Type, ref ftDevInfoArray[dwIndex].ID, 
                                                     ref ftDevInfoArray[dwIndex].LocId, serialPtr, descriptionPtr, ref pftHandle);

            // A failure for any index throws, and the entries gathered before it are lost.
            ProcessFTDIError(ftStatus);

          }
        }
        // The ID packs two 16-bit halves, for example ID 0x04036001 gives PID 0x6001 and VID
        // 0x0403.
        ftDevInfoArray[dwIndex].PID = ftDevInfoArray[dwIndex].ID & ushort.MaxValue;
        ftDevInfoArray[dwIndex].VID = (ftDevInfoArray[dwIndex].ID >> 16) & ushort.MaxValue;
        ftDevInfoArray[dwIndex].SerialNumber = "";
        ftDevInfoArray[dwIndex].PortName = "";
        // Bytes are copied up to the first zero byte, each widened straight to a char with no
        // Encoding, and the whole buffer is used if no zero is found.
        foreach (byte character in serialNumber)
        {
          if (character == 0)
            break;
          ftDevInfoArray[dwIndex].SerialNumber += (char) character;
        }
        foreach (byte character in description)
        {
          if (character == 0)
            break;
          ftDevInfoArray[dwIndex].PortName += (char) character;
        }
      }
      return ftDevInfoArray;
    }

    public int Read(byte[] buffer, int offset, int count)
    {
      int index = 0;
      // Checks run in this order: negative values, then null buffer, then offset range, then
      // overrun, then open state. A null buffer with negative count therefore reports the negative
      // count.
      if (offset < 0 || count < 0)
        throw new ArgumentOutOfRangeException("Value of offset and count can not be negative");
      if (buffer == null)
        throw new ArgumentNullException("buffer is null");
      // The offset must point at an existing element, so for a 10-element array offsets 0 to 9
      // pass, and 10 is rejected even when count is 0.
      if (offset < buffer.GetLowerBound(0) || offset > buffer.GetUpperBound(0))
        throw new ArgumentOutOfRangeException("offset value not in buffer");
      // For example offset 8 and count 3 in a 10-element array gives 11 > 10 and is rejected.
      if (offset + count > buffer.Length)
        throw new ArgumentException("Buffer would be overrun");
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      // Each byte is a separate ReadChar driver call. Any failure, a driver error included,
      // reaches the caller as TimeoutException with the cause inside, and bytes already stored
      // stay in the buffer.
      try
      {
        for (; index < count; ++index)
          buffer[offset + index] = (byte) ReadChar();
      }
      catch (Exception ex)
      {
        throw new TimeoutException("Read Timed Out", ex);
      }
      // On success the result always equals count, because a short read throws instead.
      return count;
    }

    public int Read(char[] buffer, int offset, int count)
    {
      int index = 0;
      if (offset < 0 || count < 0)
        throw new ArgumentOutOfRangeException("Value of offset and count can not be negative");
      if (buffer == null)
        throw new ArgumentNullException("buffer is null");
      if (offset < buffer.GetLowerBound(0) || offset > buffer.GetUpperBound(0))
        throw new ArgumentOutOfRangeException("offset value not in buffer");
      if (offset + count > buffer.Length)
        throw new ArgumentException("Buffer would be overrun");
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      try
      {
        // Each byte becomes one char with the same value, 0 to 255, without using Encoding.
        for (; index < count; ++index)
          buffer[offset + index] = (char) ReadChar();
      }
      catch (Exception ex)
      {
        throw new TimeoutException("Read Timed Out", ex);
      }
      return count;
    }

    public unsafe int ReadByte()
    {
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      uint lpdwBytesReturned = 0;
      byte[] buffer = new byte[1];
      if (_isopen)
      {
        fixed (byte* bufferPtr = buffer)
        {
          lock (_MainLock)
            ftStatus = FT_Read(_m_hPort, bufferPtr, 1U, ref lpdwBytesReturned);
          
          ProcessFTDIError(ftStatus);
        }
        // A successful driver call that returned no byte is reported as a timeout, so how long
        // this waits follows the timeout sent by ReadTimeout or Open.
        if (lpdwBytesReturned != 1U)
          throw new TimeoutException();
      }
      else
        throw new InvalidOperationException("The port is not open");
      return buffer[0];
    }

    /// <summary>
    /// Same as ReadByte apart from the exception message; the result is the raw byte value, not a
    /// decoded character.
    /// </summary>
    public unsafe int ReadChar()
    {
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      uint lpdwBytesReturned = 0;
      byte[] buffer = new byte[1];
      if (_isopen)
      {
        fixed (byte* bufferPtr = buffer)
        {
          lock (_MainLock)
            ftStatus = FT_Read(_m_hPort, bufferPtr, 1U, ref lpdwBytesReturned);

          ProcessFTDIError(ftStatus);
        }
        if (lpdwBytesReturned != 1U)
          throw new TimeoutException("Read Timed Out");
      }
      else
        throw new InvalidOperationException("The port is not open");
      return buffer[0];
    }

    public string ReadExisting()
    {
      string str = "";
      // The 100-char buffer is read up to 99 chars, for example with 150 bytes queued, 99 are
      // returned and 51 stay for the next call.
      char[] buffer = new char[100];
      if (!_isopen)
        throw new InvalidOperationException("Port is not open");
      int bytesToRead = BytesToRead;
      if (bytesToRead > 99)
        bytesToRead = 99;
      // With nothing queued, the result is the empty string and no read is made.
      if (bytesToRead > 0)
      {
        Read(buffer, 0, bytesToRead);
        str = new string(buffer, 0, bytesToRead);
      }
      return str;
    }

    /// <summary>
    /// Reads one byte at a time until byte 13, waiting up to the read timeout for each byte.
    /// </summary>
    public string ReadLine()
    {
      if (!_isopen)
        throw new InvalidOperationException("Port is not open");
      string str = "";
      int character = 0;
      try
      {
        do
        {
          character = ReadChar();
          // Byte 13 ends the line and is dropped. Any other byte, a line feed included, is kept,
          // so "OK\r\n" yields "OK" and leaves "\n" to start the next line.
          if (character != 13)
            str += (char)character;
        }
        while (character != 13);
      }
      catch (TimeoutException)
      {
        // A timeout is thrown again with a fixed message and without the original as inner
        // exception. Any other failure is wrapped in a plain Exception.
        throw new TimeoutException("The operation has timed out");
      }
      catch (Exception ex)
      {
        throw new Exception("Unknown Exception", ex);
      }
      return str;
    }

    public string ReadTo(string value)
    {
      throw new Exception("Function not Implemented");
    }

    public unsafe void Write(string text)
    {
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      // Uses the same mask as DiscardInBuffer, so received bytes not yet read are lost before
      // every write.
      lock (_MainLock)
        ftStatus = FT_Purge(_m_hPort, 1U);
      ProcessFTDIError(ftStatus);
      ASCIIEncoding asciiEncoding = new ASCIIEncoding();
      // ASCIIEncoding turns characters outside ASCII into '?', so the device gets one byte per
      // character of text.
      byte[] bytes = asciiEncoding.GetBytes(text);
      int length = text.Length;
      uint lpdwBytesWritten = 0;
      fixed (byte* bufferPtr = bytes)
      {
        lock (_MainLock)
          ftStatus = FT_Write(_m_hPort, bufferPtr, (uint) length, ref lpdwBytesWritten);
          
        ProcessFTDIError(ftStatus);
      }
    }

    public unsafe void Write(byte Value)
    {
      ftStatus = FT_STATUS.FT_OTHER_ERROR;

      lock (_MainLock)
        ftStatus = FT_Purge(_m_hPort, 1U);
      ProcessFTDIError(ftStatus);
      // A single byte goes through the same purge-then-write sequence as the other overloads.
      byte[] buffer = new byte[] { Value };
      uint lpdwBytesWritten = 0;
      fixed (byte* bufferPtr = buffer)
      {
        lock (_MainLock)
          ftStatus = FT_Write(_m_hPort, bufferPtr, 1U, ref lpdwBytesWritten);

        ProcessFTDIError(ftStatus);
      }
    }

    public unsafe void Write(byte[] buffer, int offset, int count)
    {
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      lock (_MainLock)
        ftStatus = FT_Purge(_m_hPort, 1U);
      ProcessFTDIError(ftStatus);
      uint lpdwBytesWritten = 0;
      // Pins the array at offset and passes count bytes from there. Indexing buffer[offset] throws
      // IndexOutOfRangeException for an offset outside the array.
      fixed (byte* bufferPtr = &buffer[offset])
      {
        lock (_MainLock)
          ftStatus = FT_Write(_m_hPort, bufferPtr, (uint) count, ref lpdwBytesWritten);
        ProcessFTDIError(ftStatus);
      }
    }

    public unsafe void Write(char[] buffer, int offset, int count)
    {
      ftStatus = FT_STATUS.FT_OTHER_ERROR;
      lock (_MainLock)
        ftStatus = FT_Purge(_m_hPort, 1U);
      ProcessFTDIError(ftStatus);
      uint lpdwBytesWritten = 0;
      // Each char is sent as one ASCII byte, the reverse of Read(char[]).
      fixed (byte* bufferPtr = new ASCIIEncoding().GetBytes(buffer, offset, count))
      {
        lock (_MainLock)
          ftStatus = FT_Write(_m_hPort, bufferPtr, (uint) count, ref lpdwBytesWritten);
        ProcessFTDIError(ftStatus);
      }
    }

    public void WriteLine(string text)
    {
      // One Write call sends text and terminator together, so only one purge happens, for example
      // "AT" goes out as "AT\n" with the default NewLine.
      text += _newline;
      Write(text);
    }

    public void ResetPort()
    {
      // FT_ResetDevice runs on the open handle. IsOpen and the stored settings are left unchanged.
      if (IsOpen)
      {
        lock (_MainLock)
          ftStatus = FT_ResetDevice(_m_hPort);

        ProcessFTDIError(ftStatus);
      }
      else
        throw new InvalidOperationException("The Port is not open");
    }

    public void SetBitMode(byte Mask, FT_Bitmode Mode)
    {
      // The mode is checked before the open state, so an unknown mode throws ArgumentException
      // even on a closed port. The enum value is cast to byte for the driver.
      if (!Enum.IsDefined(typeof (FT_Bitmode), Mode))
        throw new ArgumentException("Mode sent is not a valid enumerated mode.");
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      try
      {
        lock (_MainLock)
          ftStatus = FT_SetBitMode(_m_hPort, Mask, (byte) Mode);

        ProcessFTDIError(ftStatus);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    public byte GetBitMode()
    {
      // Holds the driver's answer; 0 is returned only if the driver wrote 0.
      byte pucMode = 0;
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      try
      {
        lock (_MainLock)
          ftStatus = FT_GetBitMode(_m_hPort, ref pucMode);

        ProcessFTDIError(ftStatus);
      }
      catch (Exception ex)
      {
        throw ex;
      }
      return pucMode;
    }

    public void CyclePort()
    {
      // Needs an open port; a closed one throws before any driver call.
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      try
      {
        lock (_MainLock)
          ftStatus = FT_CyclePort(_m_hPort);
        ProcessFTDIError(ftStatus);
        // Reached only when the cycle succeeded. The handle is closed and IsOpen turns false so
        // Open or OpenBySerial can be called again once WaitForReconnectBySerial reports the
        // device back. On failure IsOpen stays true.
        lock (_MainLock)
          FT_Close(_m_hPort);
        _isopen = false;
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    public void ProgramEE(FT_EE_PROGRAM ProgData)
    {
      // Length limits are checked before the open state, for example a 30-char description with an
      // 11-char manufacturer totals 41 and is rejected even on a closed port. A serial of 10 chars
      // passes and 11 fails.
      if (ProgData.SerialNumber.Length > 10)
        throw new ApplicationException("Serial number string too long");
      if (ProgData.Description.Length + ProgData.Manufacturer.Length > 40)
        throw new ApplicationException("Description plus Manufacturer strings too long");
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      try
      {
        lock (_MainLock)
          ftStatus = FT_EE_Program(_m_hPort, ref ProgData);

        ProcessFTDIError(ftStatus);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }


    /// <summary>
    /// Builds an FT_EE_PROGRAM in which only the three strings and five CBUS values come from the
    /// caller; every other field is fixed here. It then programs the device as the structure
    /// overload does.
    /// </summary>
    public void ProgramEE(string Description, string SerialNo, string Manufacturer, int CBus0, int CBus1, int CBus2, int CBus3, int CBus4)
    {
      FT_EE_PROGRAM ftWriteEE;

      ftWriteEE = new FT_EE_PROGRAM();
      if (SerialNo.Length > 10)
        throw new ApplicationException("Serial number string too long");
      if (Description.Length + Manufacturer.Length > 40)
        throw new ApplicationException("Description plus Manufacturer strings too long");


      ftWriteEE.Signature1 = 0x00000000;
      ftWriteEE.Signature2 = 0xffffffff;
      ftWriteEE.Version = 2;
      ftWriteEE.VendorId = 0x403;
      ftWriteEE.ProductId = 0x6001;
      ftWriteEE.Manufacturer = Manufacturer;
      ftWriteEE.ManufacturerId = "EXA";
      ftWriteEE.Description = Description;
      ftWriteEE.SerialNumber = SerialNo;
      ftWriteEE.MaxPower = 500;
      ftWriteEE.PnP = 1;
      ftWriteEE.SelfPowered = 0;
      ftWriteEE.RemoteWakeup = 0;
      ftWriteEE.Rev4 = 0;
      ftWriteEE.IsoIn = 0;
      ftWriteEE.IsoOut = 0;
      ftWriteEE.PullDownEnable = 1;
      ftWriteEE.SerNumEnable = 1;
      ftWriteEE.USBVersionEnable = 1;
      ftWriteEE.USBVersion = 0x0200;
      ftWriteEE.UseExtOsc = 0;
      ftWriteEE.HighDriveIOs = 0;
      ftWriteEE.EndpointSize = 0x40;
      ftWriteEE.PullDownEnableR = 0;
      ftWriteEE.SerNumEnableR = 1;
      // Each int is cast to byte and keeps only its low 8 bits, for example 258 becomes 2.
      ftWriteEE.Cbus0 = (byte)CBus0;
      ftWriteEE.Cbus1 = (byte)CBus1;
      ftWriteEE.Cbus2 = (byte)CBus2;
      ftWriteEE.Cbus3 = (byte)CBus3;
      ftWriteEE.Cbus4 = (byte)CBus4;
      ftWriteEE.RIsVCP = 1;

      // The open check comes after the structure is filled, so length errors are reported first.
      if (!IsOpen)
        throw new InvalidOperationException("Port is not open");
      try
      {
        lock (_MainLock)
          ftStatus = FT_EE_Program(_m_hPort, ref ftWriteEE);

        ProcessFTDIError(ftStatus);
      }
      catch (Exception ex)
      {
        throw ex;
      }
    }

    /// <summary>
    /// Static poll, usually after CyclePort, that returns true as soon as an attached device
    /// reports SerialNum, and false once the poll count runs out.
    /// </summary>
    public static bool WaitForReconnectBySerial(string SerialNum, int TimeoutMS)
    {
      bool Success = false;
      // Poll count is TimeoutMS / 200 with integer division, for example 1000 gives 5 polls, 1099
      // also gives 5, and anything under 200 gives 0, so it returns false without looking.
      int t = TimeoutMS / 200;

      while (t > 0) {

          // The sleep comes before each poll, so even a device that is already present costs at
          // least 200 ms.
          System.Threading.Thread.Sleep(200);
          t--;

          // Any FTDIException from the enumeration escapes and ends the wait.
          FT_DevInfo[] Ports = GetPortNames();

          foreach (FT_DevInfo port in Ports) {

              // Exact, case-sensitive comparison with the serial read by GetPortNames, which stops
              // at the first zero byte within 16 bytes.
              if (SerialNum == port.SerialNumber) {
                  Success = true;
                  t = 0;
                  break;
              }
              
          }
      
      }



      return Success;


    }


    /// <summary>
    /// Maps a driver status to an exception: FT_OK returns normally, each listed failure throws
    /// FTDIException with its own message, and any other value throws "Out of Range Error".
    /// </summary>
    internal static void ProcessFTDIError(FT_STATUS ftFaultStatus)
    {

        switch(ftFaultStatus)
        {
            case FT_STATUS.FT_DEVICE_NOT_FOUND:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device Not Found");
            case FT_STATUS.FT_DEVICE_NOT_OPENED:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device Not Opened");
            case FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_ERASE:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device Not Opened for Erase");
            case FT_STATUS.FT_DEVICE_NOT_OPENED_FOR_WRITE:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device Not Opened for Write");
            case FT_STATUS.FT_EEPROM_ERASE_FAILED:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device EEPROM Erase Failed");
            case FT_STATUS.FT_EEPROM_NOT_PRESENT:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device EEPROM Not Present");
            case FT_STATUS.FT_EEPROM_NOT_PROGRAMMED:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device EEPROM NOT Programmed");
            case FT_STATUS.FT_EEPROM_READ_FAILED:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device EEPROM Read Fail");
            case FT_STATUS.FT_EEPROM_WRITE_FAILED:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device EEPROM Write Fail");
            case FT_STATUS.FT_FAILED_TO_WRITE_DEVICE:
                throw new Lorrotro.Comms.FTDI.FTDIException("Failed To Write to Device");
            case FT_STATUS.FT_INSUFFICIENT_RESOURCES:
                throw new Lorrotro.Comms.FTDI.FTDIException("Insufficient Device Resources");
            case FT_STATUS.FT_INVALID_ARGS:
                throw new Lorrotro.Comms.FTDI.FTDIException("Invalid Arguments");
            case FT_STATUS.FT_INVALID_BAUD_RATE:
                throw new Lorrotro.Comms.FTDI.FTDIException("Invalid Baud Rate");
            case FT_STATUS.FT_INVALID_HANDLE:
                throw new Lorrotro.Comms.FTDI.FTDIException("Invalid Device Handle");
            case FT_STATUS.FT_INVALID_PARAMETER:
                throw new Lorrotro.Comms.FTDI.FTDIException("Invalid Parameter");
            case FT_STATUS.FT_IO_ERROR:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device IO Error");
            case FT_STATUS.FT_NOT_SUPPORTED:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device Not Supported");
            case FT_STATUS.FT_OTHER_ERROR:
                throw new Lorrotro.Comms.FTDI.FTDIException("Device Other Error");
            case FT_STATUS.FT_OK:
                break;
            // Catches status values that have no case above.
            default:
                throw new Lorrotro.Comms.FTDI.FTDIException("Out of Range Error");
        }
    
    
    }

    /// <summary>
    /// Static, so driver calls from all FTDIPort instances and from GetPortNames run one at a time.
    /// </summary>
    private static object _MainLock = new object();
  }
}
