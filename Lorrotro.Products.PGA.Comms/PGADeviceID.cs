using System;
using Lorrotro.Comms.FTDI;

namespace Lorrotro.Products.PGA.Comms
{
  /// <summary>
  /// Wraps one FTDI enumeration record; the FTDI properties all read from it, so a null record
  /// makes them throw.
  /// </summary>
  public class PGADeviceID
  {
    //Product and vendor IDs (hex): vid = 0x0403 pid = 0x6001
    public const uint PGAVID = 0x0403;
    public const uint PGAPID = 0x6001;
    public const string PGAPortName = "Lorrotro PGA";

    private FT_DevInfo _FTDIInfo;
    private bool _IsPGADevice = false;

    /// <summary>
    /// Exact, case-sensitive match against PGAPortName, which equals the Description written by
    /// GetDefaultEEPROM, so only units programmed by this code match.
    /// </summary>
    public static bool IsFDTIDevicePGA(FT_DevInfo Device)
    {
      bool IsPGADevice = false;
      if (PGAPortName == Device.PortName)
      {
        IsPGADevice = true;
      }
      return IsPGADevice;
    }

    #region PROPERTIES

    public bool IsPGADevice
    {
      get { return _IsPGADevice; }
      set { _IsPGADevice = value; }
    }
    public string FTDIPortName
    {
      get { return _FTDIInfo.PortName; }
    }
    public string FTDISerialNumber
    {
      get { return _FTDIInfo.SerialNumber; }
    }
    public uint FTDIProductID
    {
      get { return _FTDIInfo.PID; }
    }
    public uint FTDIVendorID
    {
      get { return _FTDIInfo.VID; }
    }
    public uint FTDILocationID
    {
      get { return _FTDIInfo.LocId; }
    }

    #endregion

    public PGADeviceID(FT_DevInfo FTDIDeviceInfo)
    {
      _FTDIInfo = FTDIDeviceInfo;
    }

    /// <summary>
    /// Conver the FTDI string serial number, to an unsigned 32 bit integer value,
    /// in which we store the devices serial number too
    /// </summary>
    /// <returns></returns>
    public UInt32 GetFTDISerialAsInt()
    {
      // Convert.ToUInt32 gives 0 for a null string; "0000000000" also gives 0, while a value above
      // 4294967295 or a non-numeric string throws and is rethrown below.
      UInt32 Ser = 0;
      try
      {
        Ser = Convert.ToUInt32(_FTDIInfo.SerialNumber);
      }
      catch
      {
        throw new ApplicationException("FTDI serial string does not contain a valid serial number.");
      }
      return Ser;
    }
  }
}
