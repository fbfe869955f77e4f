/*
 * Holds the settings of an upgrade file as a plain mutable record: a target device, a full-erase
 * flag, two major/minor version pairs and a hex payload string, each read and written through a
 * property with no checks or side effects.
 */
namespace Lorrotro.Products.PGA
{
    /// <summary>
    /// Each field keeps its default until a caller sets it: TargetDevice holds the enum value 0,
    /// the flag is false, the versions are 0 and HexData is null. Nothing makes callers set every
    /// property.
    /// </summary>
    public class PSAFileData
    {
        #region Member Variables

        private UpgradeFileTargetDeviceEnum _TargetDevice;
        private bool _IsFullFlashErase;
        /// <summary>
        /// Major and minor parts are stored separately, and this class never compares them, so any
        /// ordering between this version and the minimum is up to callers.
        /// </summary>
        private ushort _ThisVersionMajor;
        private ushort _ThisVersionMinor;
        private ushort _MinVersionMajor;
        private ushort _MinVersionMinor;
        /// <summary>
        /// Kept exactly as given, with no parsing or format check.
        /// </summary>
        private string _HexData;

        #endregion

        
        #region Public Properties

        public UpgradeFileTargetDeviceEnum TargetDevice
        {
          get
          {
            return _TargetDevice;
          }
          set
          {
            _TargetDevice = value;
          }
        }

        public bool IsFullFlashErase
        {
          get
          {
            return _IsFullFlashErase;
          }
          set
          {
            _IsFullFlashErase = value;
          }
        }

        public ushort ThisVersionMajor
        {
          get
          {
            return _ThisVersionMajor;
          }
          set
          {
            _ThisVersionMajor = value;
          }
        }

        public ushort ThisVersionMinor
        {
          get
          {
            return _ThisVersionMinor;
          }
          set
          {
            _ThisVersionMinor = value;
          }
        }

        public ushort MinVersionMajor
        {
          get
          {
            return _MinVersionMajor;
          }
          set
          {
            _MinVersionMajor = value;
          }
        }

        public ushort MinVersionMinor
        {
          get
          {
            return _MinVersionMinor;
          }
          set
          {
            _MinVersionMinor = value;
          }
        }

        public string HexData
        {
          get
          {
            return _HexData;
          }
          set
          {
            _HexData = value;
          }
        }

        #endregion
    }
}
