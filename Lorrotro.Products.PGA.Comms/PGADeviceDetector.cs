using System.Collections.Generic;
using Lorrotro.Comms.FTDI;

namespace Lorrotro.Products.PGA.Comms
{
  /// <summary>
  /// Builds the list of attached FTDI units, marking which ones carry the PGA port name; every
  /// enumerated unit is returned, PGA or not.
  /// </summary>
  internal class PGADeviceDetector
  {
    public static List<PGADeviceID> GetPGADeviceList()
    {
      List<PGADeviceID> DeviceList = new List<PGADeviceID>();
      PGADeviceID PGADevice = null;

      FT_DevInfo[] FTDIDevList = FTDIPort.GetPortNames();
      foreach (FT_DevInfo FTDIDevice in FTDIDevList)
      {
        //Asume we take the information from the FTDI chip 
        // and create a PGADevice and specify its FTDI info
        PGADevice = new PGADeviceID(FTDIDevice);
        // Only the port name decides this; VID and PID are not checked, so any unit with that name
        // counts as a PGA.
        if (PGADeviceID.IsFDTIDevicePGA(FTDIDevice))
        {
          PGADevice.IsPGADevice = true;
        }
        else
        {
          //This could be wrong where, an FTDI device which we didn't expect
          // to find could be present, but wouldn't work with our application
          PGADevice.IsPGADevice = false;
        }
        //Add the device to our list of devices
        DeviceList.Add(PGADevice);
      }
      // Empty list when no FTDI units are enumerated, never null.
      return DeviceList;
    }
  }
}
