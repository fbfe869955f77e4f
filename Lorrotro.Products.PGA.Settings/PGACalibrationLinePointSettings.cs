/*
 * One point of a calibration line, pairing an ADC voltage with a raw sensor reading, plus an
 * IsUsed flag; all three start at zero or false.
 */
namespace Lorrotro.Products.PGA.Settings
{
    public class PGACalibrationLinePointSettings
    {
        float _ADCVoltage = 0;
        public float ADCVoltage
        {
            get { return _ADCVoltage; }
            set { _ADCVoltage = value; }
        }

        float _RawSensor = 0;
        public float RawSensor
        {
            get { return _RawSensor; }
            set { _RawSensor = value; }
        }

        bool _IsUsed = false;
        public bool IsUsed
        {
            get { return _IsUsed; }
            set { _IsUsed = value; }
        }
    }

}
