/*
 * Keeps one shared list of detected FTDI devices, each flagged by whether its port name matches
 * the PGA name. RefreshDeviceList replaces the whole list from the detector, and the property
 * hands it out under a reader lock; it is empty until the first refresh.
 */
using System.Collections.Generic;
using System.Threading;

namespace Lorrotro.Products.PGA.Comms
{
  public class PGADeviceManager
  {
    /// <summary>
    /// If the reader lock is not granted within this many milliseconds, AcquireReaderLock throws.
    /// </summary>
    private const int READ_WRITE_LOCK_TIMEOUT = 3000; //ms

    private static PGADeviceManager _SingletonInstance = null;

    private List<PGADeviceID> _AvailablePGADeviceList = new List<PGADeviceID>();
    private ReaderWriterLock _DataReadWriteLock = new ReaderWriterLock();

    #region CONSTRUCTOR(S)

    private PGADeviceManager()
    {
    }

    #endregion

    #region PUBLIC

    public List<PGADeviceID> AvailablePGADeviceList
    {
      get
      {
        List<PGADeviceID> DeviceCopy;
        //Multi-thread protection
        _DataReadWriteLock.AcquireReaderLock(READ_WRITE_LOCK_TIMEOUT);
        // The stored list reference itself is returned, not a new list.
        DeviceCopy = _AvailablePGADeviceList;
        _DataReadWriteLock.ReleaseReaderLock();
        return DeviceCopy;
      }
    }

    /// <summary>
    /// The instance is created on the first call and reused after that.
    /// </summary>
    public static PGADeviceManager GetInstance()
    {
      if (null == _SingletonInstance)
      {
        _SingletonInstance = new PGADeviceManager();
      }
      return _SingletonInstance;
    }

    public void RefreshDeviceList()
    {
      _AvailablePGADeviceList = PGADeviceDetector.GetPGADeviceList();
    }

    #endregion
  }
}
