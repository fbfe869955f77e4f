/*
 * Settings for one serial sensor: an enable flag, a node address byte and a PGASerialChannel.
 * PGASettings keeps MAX_NO_OF_SENSORS of these in SerialSensors and creates each one in its
 * constructor.
 */
using Lorrotro.Products.PGA;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGASerialSensorSettings
    {
        #region member vars
        
        bool _Enabled = false;
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        byte _NodeAddress;
        public byte NodeAddress
        {
            get { return _NodeAddress; }
            set { _NodeAddress = value; }
        }

        PGASerialChannel _Channel;
        public PGASerialChannel Channel
        {
            get { return _Channel; }
            set { _Channel = value; }
        }
        #endregion

    }

}
