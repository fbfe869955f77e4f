/*
 * Plain settings for one alarm: an on flag, the TWAType flag, a setpoint with hysteresis, and a
 * PGAAlarmDirection. PGASensorSettings holds PGASettings.MAX_ALARMS_PER_SENSOR of these and
 * creates each one in its constructor. Numbers start at zero and flags at false.
 */
using Lorrotro.Products.PGA;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGASensorAlarmSettings
    {
        #region member vars

        bool _Enabled = false;
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        bool _TWAType = false;
        public bool TWAType
        {
            get { return _TWAType; }
            set { _TWAType = value; }
        }

        float _Setpoint = 0.0f;
        public float Setpoint
        {
            get { return _Setpoint; }
            set { _Setpoint = value; }
        }

        float _Hysteresis = 0.0f;
        public float Hysteresis
        {
            get { return _Hysteresis; }
            set { _Hysteresis = value; }
        }

        PGAAlarmDirection _Direction;
        public PGAAlarmDirection Direction
        {
            get { return _Direction; }
            set { _Direction = value; }
        }
        #endregion

    }
}
