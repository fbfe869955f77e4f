/*
 * Groups the settings of one analog sensor input: an enable flag, the ADC channel, two arrays of
 * calibration points, and lower and upper bound lines. The constructor fills every array slot, so
 * callers can index IdealLine and CalLine up to PGASettings.MAX_CALPOINTS entries without null
 * checks.
 */
using Lorrotro.Products.PGA;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGAAnalogSensorSettings
    {
        #region member vars

        bool _Enabled = false;
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        ADCChannelEnum_t _ADCChannel;
        public ADCChannelEnum_t ADCChannel
        {
            get { return _ADCChannel; }
            set { _ADCChannel = value; }
        }

        /// <summary>
        /// Sized by PGASettings.MAX_CALPOINTS, but an array of any length, or null, can replace it
        /// through the setter.
        /// </summary>
        PGACalibrationLinePointSettings[] _IdealLine = new PGACalibrationLinePointSettings[PGASettings.MAX_CALPOINTS];
        public PGACalibrationLinePointSettings[] IdealLine
        {
            get { return _IdealLine; }
            set { _IdealLine = value; }
        }

        PGACalibrationLinePointSettings[] _CalLine = new PGACalibrationLinePointSettings[PGASettings.MAX_CALPOINTS];
        public PGACalibrationLinePointSettings[] CalLine
        {
            get { return _CalLine; }
            set { _CalLine = value; }
        }

        /// <summary>
        /// Both bound lines are created with the object, so they are not null unless a caller sets
        /// them so.
        /// </summary>
        PGAAnalogBoundsLineSettings _LowerBound = new PGAAnalogBoundsLineSettings();
        public PGAAnalogBoundsLineSettings LowerBound
        {
            get { return _LowerBound; }
            set { _LowerBound = value; }
        }

        PGAAnalogBoundsLineSettings _UpperBound = new PGAAnalogBoundsLineSettings();
        public PGAAnalogBoundsLineSettings UpperBound
        {
            get { return _UpperBound; }
            set { _UpperBound = value; }
        }

        #endregion

        #region C-Tor
        //Constructor
        public PGAAnalogSensorSettings()
        {
            // A byte counter is enough here because the arrays hold MAX_CALPOINTS entries, which
            // is 2.
            for (byte i = 0; i < _IdealLine.Length; i++)
            {
                _IdealLine[i] = new PGACalibrationLinePointSettings();
            }
            for (byte i = 0; i < _CalLine.Length; i++)
            {
                _CalLine[i] = new PGACalibrationLinePointSettings();
            }
        }
        #endregion

    }
}
