/*
 * Describes one sensor slot: its type and units, its input and output ranges, a sub-sensor link,
 * calibration points and alarms, plus due dates and a serial number that are kept out of XML. The
 * constructor creates every entry of the alarm and calibration arrays, so code can index them at
 * once. SetSensorDefaults then overwrites the ranges, the data link and the first two calibration
 * points according to Type. PGASettings holds PGASettings.MAX_NO_OF_SENSORS of these in Sensors.
 */
using System;
using Lorrotro.Products.PGA;
using System.Xml.Serialization;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGASensorSettings
    {
        #region member vars

        PGASubSensorSettings _SubSensorInfo = new PGASubSensorSettings();
        /// <summary>
        /// These arrays are sized from PGASettings constants, 2 calibration points and 4 alarms.
        /// Arrays set later through CalPoints or Alarms can have any length.
        /// </summary>
        PGASensorCalSettings[] _CalPoints = new PGASensorCalSettings[PGASettings.MAX_CALPOINTS];
        PGASensorAlarmSettings[] _Alarms = new PGASensorAlarmSettings[PGASettings.MAX_ALARMS_PER_SENSOR];

        float _OutputMax = 0.0f;
        public float OutputMax
        {
            get { return _OutputMax; }
            set { _OutputMax = value; }
        }

        float _OutputMin = 0f;
        public float OutputMin
        {
            get { return _OutputMin; }
            set { _OutputMin = value; }
        }

        float _InputMax = 0f;
        public float InputMax
        {
            get { return _InputMax; }
            set { _InputMax = value; }
        }

        float _InputMin = 0f;
        public float InputMin
        {
            get { return _InputMin; }
            set { _InputMin = value; }
        }
        bool _TWAEnabled;
        public bool TWAEnabled
        {
            get { return _TWAEnabled; }
            set { _TWAEnabled = value; }
        }

        bool _FieldReplacable = false;
        public bool FieldReplacable
        {
            get { return _FieldReplacable; }
            set { _FieldReplacable = value; }
        }

        bool _WizardCal = false;
        public bool WizardCal
        {
            get { return _WizardCal; }
            set { _WizardCal = value; }
        }

        PGASensorType _Type;
        public PGASensorType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        PGADomainType _EngineeringDomain;
        public PGADomainType EngineeringDomain
        {
            get { return _EngineeringDomain; }
            set { _EngineeringDomain = value; }
        }

        PGAUnitType _OutputDomain;
        public PGAUnitType OutputDomain
        {
            get { return _OutputDomain; }
            set { _OutputDomain = value; }
        }

        public PGASubSensorSettings SubSensorInfo
        {
            get { return _SubSensorInfo; }
            set { _SubSensorInfo = value; }
        }

        PGAUnitType _CalibDomain;
        public PGAUnitType CalibDomain
        {
            get { return _CalibDomain; }
            set { _CalibDomain = value; }
        }

        bool _Enabled = false;
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        public PGASensorCalSettings[] CalPoints
        {
            get { return _CalPoints; }
            set { _CalPoints = value; }
        }

        public PGASensorAlarmSettings[] Alarms
        {
            get { return _Alarms; }
            set { _Alarms = value; }
        }

        /// <summary>
        /// XmlIgnore keeps this and the next two properties out of the saved settings file. An
        /// object read back from XML therefore holds their defaults, a default DateTime and an
        /// empty string.
        /// </summary>
        DateTime _CalibrationDue = new DateTime();
        [XmlIgnore()] public DateTime CalibrationDue
        {
            get { return _CalibrationDue; }
            set { _CalibrationDue = value; }
        }

        DateTime _ReplacementDue = new DateTime();
        [XmlIgnore()] public DateTime ReplacementDue
        {
            get { return _ReplacementDue; }
            set { _ReplacementDue = value; }
        }

        string _SerialNumber = "";
        [XmlIgnore()]
        public string SerialNumber
        {
            get { return _SerialNumber; }
            set { _SerialNumber = value; }
        }

        #endregion

        #region c-tor
        /// <summary>
        /// Every alarm and calibration slot gets a fresh object, so no entry is null. SubSensorInfo
        /// is already created by its own initializer.
        /// </summary>
        public PGASensorSettings()
        {
            for (int i = 0; i < _Alarms.Length; i++)
                _Alarms[i] = new PGASensorAlarmSettings();

            for (int i = 0; i < _CalPoints.Length; i++)
                _CalPoints[i] = new PGASensorCalSettings();
        }
        #endregion

        #region public methods
        /// <summary>
        /// Only SENSOR_CO2 takes the first branch, and every other Type takes the second. Type must
        /// be set before the call. Both branches write CalPoints[0] and CalPoints[1], so CalPoints
        /// needs at least two entries.
        /// </summary>
        public void SetSensorDefaults()
        {
            // Neither branch touches Enabled, the domain and unit fields, the alarms or
            // CalState.EnabledOnDevice; these keep whatever they held.
            if (Type == PGASensorType.SENSOR_CO2)
            {
                // CO2 defaults

                FieldReplacable = false;
                InputMax = 5.0f;
                InputMin = 0.0f;
                OutputMax = 5.0f;
                OutputMin = 0.0f;
                // SubSensorInfo is changed in place, so any other holder of the same
                // PGASubSensorSettings object sees the new DataLink.
                SubSensorInfo.DataLink = DataLinkEnum_t.DL_TYPE_SERIAL;

                CalPoints[0].CalbrationMaximum = 0.0f;
                CalPoints[0].CalibrationMinimum = 0.0f;
                CalPoints[0].CalibrationValue = 0.0f;
                CalPoints[0].Decimalplaces = 2;
                // Only this branch sets CalState.Fixed. The other branch leaves it unchanged,
                // which is false on a new object.
                CalPoints[0].CalState.Fixed = true;

                CalPoints[1].CalbrationMaximum = 5.0f;
                CalPoints[1].CalibrationMinimum = 0.0f;
                CalPoints[1].CalibrationValue = 4.0f;
                CalPoints[1].Decimalplaces = 2;

                TWAEnabled = true;
                WizardCal = true;
            }
            else
            {
                // O2 defaults
                
                FieldReplacable = true;
                InputMax = 25.0f;
                InputMin = 0f;
                OutputMax = 25.0f;
                OutputMin = 0.0f;
                SubSensorInfo.DataLink = DataLinkEnum_t.DL_TYPE_ANALOG;

                CalPoints[0].CalbrationMaximum = 25.0f;
                CalPoints[0].CalibrationMinimum = 0.0f;
                CalPoints[0].CalibrationValue = 0.0f;
                CalPoints[0].Decimalplaces = 2;

                CalPoints[1].CalbrationMaximum = 25.0f;
                CalPoints[1].CalibrationMinimum = 0.0f;
                CalPoints[1].CalibrationValue = 20.9f;
                CalPoints[1].Decimalplaces = 2;

                TWAEnabled = false;
                WizardCal = false;
            }
        }
        #endregion
    }
}
