/*
 * Holds one calibration point of a sensor: a calibration value with a minimum and a maximum, an
 * enable flag, a decimal place count and a PGACalState. PGASensorSettings keeps
 * PGASettings.MAX_CALPOINTS of these, and its SetSensorDefaults fills the first two.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public class PGASensorCalSettings
    {
        #region member vars

        float _CalibrationValue;
        public float CalibrationValue
        {
            get { return _CalibrationValue; }
            set { _CalibrationValue = value; }
        }

        float _CalibrationMinimum;
        public float CalibrationMinimum
        {
            get { return _CalibrationMinimum; }
            set { _CalibrationMinimum = value; }
        }

        float _CalbrationMaximum;
        public float CalbrationMaximum
        {
            get { return _CalbrationMaximum; }
            set { _CalbrationMaximum = value; }
        }


        bool _Enabled;
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        byte _DecimalPlaces;
        public byte Decimalplaces
        {
            get { return _DecimalPlaces; }
            set { _DecimalPlaces = value; }
        }


        /// <summary>
        /// CalState is created with the object, so CalState.Fixed can be set directly, as
        /// SetSensorDefaults does.
        /// </summary>
        PGACalState _CalState = new PGACalState();
        public PGACalState CalState
        {
            get { return _CalState; }
            set { _CalState = value; }
        }

        #endregion


    }
}
