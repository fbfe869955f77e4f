/*
 * Holds the whole device configuration as one shared object reached through GetInstance. Static
 * helpers save and load it as XML, compare firmware versions, convert values between domains, and
 * look up unit and sensor-type data. The private constructor fills every array slot, so callers
 * can index sensors, analog and serial sensors, type settings and user names without null checks.
 * The unit helpers read the static UnitDetails table by the integer value of PGAUnitType, and
 * ConvertDomain reads the static AtmosPressure, so changing that pressure changes every later
 * conversion.
 */
using System;
using Lorrotro.Products.PGA;
using System.Xml.Serialization;
using System.IO;

namespace Lorrotro.Products.PGA.Settings
{
    public class PGASettings
    {
        /// <summary>
        /// This pressure is static, so one value is shared process-wide and used by ConvertDomain.
        /// It is not part of the saved XML, so loading a file never changes it.
        /// </summary>
        static float _AtmosPressure = 1013;

        /// <summary>
        /// MAX_CALPOINTS, MAX_ALARMS_PER_SENSOR and MAX_NO_OF_SENSORS size the arrays built here,
        /// in PGASensorSettings and in PGAAnalogSensorSettings. SetSensorDefaults writes two
        /// calibration points, so MAX_CALPOINTS must stay at least 2.
        /// </summary>
        public const int MAX_CALPOINTS = 2;
        public const int MAX_USERNAME_LENGTH = 15;
        public const int MAX_ALARMS_PER_SENSOR = 4;
        public const int MAX_NO_OF_SENSORS = 2;//allowed simultainiously
        public const int MAX_USERNAMES = 2;

        /// <summary>
        /// The timespan literals in SetHospitalityDefaults and SetSubDefaults equal products of
        /// these: 365 times 86400 is 31536000, 90 times 86400 is 7776000, and 2 times 365 times
        /// 86400 is 63072000.
        /// </summary>
        const uint _DaysPerYear = 365;
        const uint _NumberOfSecondsPerDay = 86400;
        const uint _CalibTimespanInDays = 90;
        const uint _ReplaceTimespanInDays = 365;
        const uint _ReplaceTimespanInYears = 2;
        #region member vars
        
        byte _ReleaseVersion;
        byte _DebugVersion;
        bool _ManDownEnabled;
        AspidaDeviceType _DeviceType;
        bool _TechLogging;
        /// <summary>
        /// GetSensorTypeLabel returns entry n for the PGASensorType whose integer value is n, so
        /// only values 0 to 3 are valid.
        /// </summary>
        static string[] TypeLabels = {
            "CO2",
            "O2",
            "CO",
            "H2"};

        bool _AudioEnabled = true;
        bool _ScreenSaverEnabled = true;
        PGAGlobalAlarmSettings _GlobalAlarmSettings = new PGAGlobalAlarmSettings();

        PGATypeSettings[] _TypeSettings = new PGATypeSettings[(byte)PGASensorType.TYPE_MAX];
        PGASerialSensorSettings[] _SerialSensors = new PGASerialSensorSettings[MAX_NO_OF_SENSORS];
        PGAAnalogSensorSettings[] _AnalogSensors = new PGAAnalogSensorSettings[MAX_NO_OF_SENSORS];
        PGASensorSettings[] _Sensors = new PGASensorSettings[MAX_NO_OF_SENSORS];
        /// <summary>
        /// Row n serves the PGAUnitType whose integer value is n. The ten rows cover values 0 to 9,
        /// and any other value makes the Get helpers throw IndexOutOfRangeException.
        /// </summary>
        static PGAUnitSettings[] UnitDetails = {
                                               //Domain                           Gradient Offset Label
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PERCENT, 1e-004f, 0f, "%"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 1e+000f, 0f, "mbar"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PERCENT, 1e+000f, 0f, "ppm"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 1e+000f, 0f, "ppmSEV"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 1e-004f, 0f, "%SEV"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 9.869232E-004f, 0f, "ATA"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 9.8692327E-001f, 0f, "mATA"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 1e+002f, 0f, "Pa"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 7.50060E-001f, 0f, "Torr"),
                                               new PGAUnitSettings(PGADomainType.DOMAIN_PP, 1.4503774E-002f, 0f, "psi"),
                                           };
        string _SerialNum = "";
        PGAUnitType _HighMenuUnits;
        PGAUnitType _LowMenuUnits;
        decimal _TWAAlarmSetpoints;
        decimal _PeakAlarmSetpoints;
        PGABrand _Brand;
        string[] _UserNames;
        /// <summary>
        /// The CLR runs static initialisation once, so every GetInstance call returns this same
        /// object.
        /// </summary>
        static readonly PGASettings instance = new PGASettings();
        #endregion

        //Directly Accessible
        [XmlIgnore()]
        public static float AtmosPressure
        {
            get { return PGASettings._AtmosPressure; }
            set { PGASettings._AtmosPressure = value; }
        }
        [XmlIgnore()]
        public byte ReleaseVersion
        {
            get { return _ReleaseVersion; }
            set { _ReleaseVersion = value; }
        }
        [XmlIgnore()]
        public byte DebugVersion
        {
            get { return _DebugVersion; }
            set { _DebugVersion = value; }
        }
        public bool ManDownEnabled
        {
            get { return _ManDownEnabled; }
            set { _ManDownEnabled = value; }
        }

        public AspidaDeviceType DeviceType
        {
            get { return _DeviceType; }
            set { _DeviceType = value; }
        }
        [XmlIgnore()]
        public bool TechLogging
        {
            get { return _TechLogging; }
            set { _TechLogging = value; }
        }

        public bool AudioEnabled
        {
            get { return _AudioEnabled; }
            set { _AudioEnabled = value; }
        }

        public bool ScreenSaverEnabled
        {
            get { return _ScreenSaverEnabled; }
            set { _ScreenSaverEnabled = value; }
        }
        public PGAGlobalAlarmSettings GlobalAlarmSettings
        {
            get { return _GlobalAlarmSettings; }
            set { _GlobalAlarmSettings = value; }
        }

        LoggingRate _LogRate;
        public LoggingRate LogRate
        {
            get { return _LogRate; }
            set { _LogRate = value; }
        }

        public PGABrand Brand
        {
            get { return _Brand; }
            set { _Brand = value; }
        }

        public string[] UserNames
        {
            get { return _UserNames; }
            set { _UserNames = value; }
        }
        public PGATypeSettings[] TypeSettings
        {
            get { return _TypeSettings; }
            set { _TypeSettings = value; }
        }

        public PGASerialSensorSettings[] SerialSensors
        {
            get { return _SerialSensors; }
            set { _SerialSensors = value; }
        }

        public PGAAnalogSensorSettings[] AnalogSensors
        {
            get { return _AnalogSensors; }
            set { _AnalogSensors = value; }
        }


        public PGASensorSettings[] Sensors
        {
            get { return _Sensors; }
            set { _Sensors = value; }
        }

        //Indirectly Accessibles
        [XmlIgnore()]
        public string SerialNum
        {
            get { return _SerialNum; }
            set { _SerialNum = value; }
        }

        //Singleton getter
        public static PGASettings GetInstance
        {
            get { return instance; }
        }
        #region c-tor
        // Private constructor to prevent instance creation
        private PGASettings()
        {
            int i = 0;
            // Each slot gets its own new object, so no entry is null after construction, and
            // UserNames entries start as empty strings.
            for (i = 0; i < _Sensors.Length; i++)
            {
                _Sensors[i] = new PGASensorSettings();
            }

            _UserNames = new string[MAX_USERNAMES + 1];//+1 for place holder

            for (i = 0; i < _UserNames.Length; i++)
            {
                _UserNames[i] = "";
            }
            for (i = 0; i < _AnalogSensors.Length; i++)
            {
                _AnalogSensors[i] = new PGAAnalogSensorSettings();
            }
            for (i = 0; i < _SerialSensors.Length; i++)
            {
                _SerialSensors[i] = new PGASerialSensorSettings();
            }
            // The array has one slot per PGASensorType value below TYPE_MAX.
            for (i = 0; i < _TypeSettings.Length; i++)
            {
                _TypeSettings[i] = new PGATypeSettings();
            }
        }
        #endregion

        #region public static methods
        /// <summary>
        /// Replaces any existing file. If serialising throws, the old file is already deleted; the
        /// writer is closed.
        /// </summary>
        public static void SaveSettingsToFile(string FilePath, PGASettings Settings)
        {
            //Create the serializer for the settings file type
            XmlSerializer serializer = new XmlSerializer(typeof (PGASettings));

            //Remove File!
            if (File.Exists(FilePath))
            {
                File.Delete(FilePath);
            }

            using StreamWriter swFile = new StreamWriter(FilePath);
            // XmlSerializer writes public read/write instance properties. The static AtmosPressure
            // is not saved, nor are the XmlIgnore ones: ReleaseVersion, DebugVersion, TechLogging,
            // SerialNum, and each sensor's due dates and serial number.
            serializer.Serialize(swFile, Settings);
            swFile.Close();
        }

        /// <summary>
        /// A missing file and any read or XML error both end as the ApplicationException "Error
        /// reading settings from file." with the cause as InnerException. The returned object is
        /// new and does not replace the one from GetInstance.
        /// </summary>
        public static PGASettings LoadSettingsFromFile(string FilePath)
        {
            XmlSerializer Serializer = new XmlSerializer(typeof(PGASettings));
            try
            {
                // This exception is thrown inside the try, so the outer catch wraps it like any
                // other failure.
                if (!File.Exists(FilePath))
                {
                    throw new ApplicationException("File does not exist.");
                }

                StreamReader swFile = new StreamReader(FilePath);

                try
                {
                    return (PGASettings)Serializer.Deserialize(swFile);
                }
                catch (Exception e)
                {
                    throw e;
                }
                finally
                {
                    // This runs whether deserialising succeeds or fails, so the file is closed
                    // before the result returns or the error is wrapped.
                    swFile.Close();
                }
            }

            catch (Exception e)
            {
                throw new ApplicationException("Error reading settings from file.", e);
            }
        }

        /// <summary>
        /// Release numbers are compared first, and debug numbers only on a tie. Examples: current
        /// 3.0 against minimum 2.9 gives true. 2.5 against 2.5 gives true, because equal counts as
        /// new enough. 2.4 against 2.5 gives false.
        /// </summary>
        public static bool IsFirmwareNewEnough(byte CurrentReleaseVer, byte CurrentDebugVer, byte MinReleaseVer, byte MinDebugVer)
        {
            bool retval = false;
            if (CurrentReleaseVer > MinReleaseVer)
            {
                retval = true;
            }
            else if (CurrentReleaseVer == MinReleaseVer)
            {
                if (CurrentDebugVer >= MinDebugVer)
                    retval = true;
                else
                    retval = false;
            }
            else
            {
                retval = false;
            }

            return retval;
        }

        /// <summary>
        /// Equal domains return Value unchanged, and any target other than DOMAIN_PP takes the
        /// reverse formula, so the two directions undo each other. With AtmosPressure 1013,
        /// converting 506.5 to DOMAIN_PP gives 1e6 times 506.5 / 1013 = 500000, and converting
        /// 500000 back gives 1013 times 500000 / 1e6 = 506.5.
        /// </summary>
        public static float ConvertDomain(PGADomainType eFromDomain, PGADomainType eToDomain, float Value)
        {
            float retval;

            if (eToDomain == eFromDomain)
            {
                retval = Value;
            }
            else
            {
                if (eToDomain == PGADomainType.DOMAIN_PP)
                {
                    // The division is done in float before widening to double for 1e6. An
                    // AtmosPressure of zero yields infinity or NaN rather than an exception.
                    retval = (float)(1E6 * (Value / _AtmosPressure));
                }
                else // ...must be going to %
                {
                    retval = (float)(_AtmosPressure * (Value / 1E6));
                }
            }

            return retval;
        }
        #endregion

        #region public methods
        /// <summary>
        /// Sets only the CO2 and O2 entries, so CO and H2 keep their previous values. By the
        /// private constants, the literals equal one year, 90 days and two years counted in
        /// seconds.
        /// </summary>
        public void SetHospitalityDefaults()
        {
            TypeSettings[(Byte)PGASensorType.SENSOR_CO2].CalibTimespan = 31536000;
            TypeSettings[(Byte)PGASensorType.SENSOR_CO2].ReplaceTimespan = 0;
            TypeSettings[(Byte)PGASensorType.SENSOR_O2].CalibTimespan = 7776000;
            TypeSettings[(Byte)PGASensorType.SENSOR_O2].ReplaceTimespan = 63072000;
        }

        public void SetSubDefaults()
        {
            // The same as the hospitality set except that the O2 replacement period is one year,
            // and CO and H2 are also set.
            TypeSettings[(Byte)PGASensorType.SENSOR_CO2].CalibTimespan = 31536000;
            TypeSettings[(Byte)PGASensorType.SENSOR_CO2].ReplaceTimespan = 0;
            TypeSettings[(Byte)PGASensorType.SENSOR_O2].CalibTimespan = 7776000;
            TypeSettings[(Byte)PGASensorType.SENSOR_O2].ReplaceTimespan = 31536000;
            TypeSettings[(Byte)PGASensorType.SENSOR_CO].CalibTimespan = 7776000;
            TypeSettings[(Byte)PGASensorType.SENSOR_CO].ReplaceTimespan = 0;
            TypeSettings[(Byte)PGASensorType.SENSOR_H2].CalibTimespan = 7776000;
            TypeSettings[(Byte)PGASensorType.SENSOR_H2].ReplaceTimespan = 31536000;
        }
        #endregion

        #region public static methods
        /// <summary>
        /// All four unit lookups index UnitDetails by the enum's integer value with no range check.
        /// </summary>
        public static float GetUnitGradient(PGAUnitType Unit)
        {
            return UnitDetails[(int)Unit].Gradient;
        }
        public static float GetUnitOffset(PGAUnitType Unit)
        {
            return UnitDetails[(int)Unit].Offset;
        }
        public static PGADomainType GetUnitDomain(PGAUnitType Unit)
        {
            return UnitDetails[(int)Unit].Domain;
        }
        public static string GetUnitLabel(PGAUnitType Unit)
        {
            return UnitDetails[(int)Unit].Label;
        }
        /// <summary>
        /// Returns 2 whatever Unit is passed.
        /// </summary>
        public static Byte GetUnitDP(PGAUnitType Unit)
        {
            return 2;
        }

        /// <summary>
        /// Valid only for the four values 0 to 3 that TypeLabels covers.
        /// </summary>
        public static string GetSensorTypeLabel(PGASensorType Type)
        {
            return TypeLabels[(int)Type];
        }

        /// <summary>
        /// Inverts the unit's linear scale, then multiplies DOMAIN_PP results by 1e6 / 1000, which
        /// is 1000. Example: for row 1, "mbar", with gradient 1 and offset 0, Input 2 gives 2 and
        /// then 2000. For row 0, "%", in DOMAIN_PERCENT with gradient 1e-4, Input 0.05 gives 500
        /// with no extra step.
        /// </summary>
        public static float GetCalUnits(PGAUnitType Type, float Input)
        {
            float UnitValue = 0.0f;

            UnitValue = (Input - UnitDetails[(int)Type].Offset) / UnitDetails[(int)Type].Gradient;
            if (UnitDetails[(int)Type].Domain == PGADomainType.DOMAIN_PP)
            {
                UnitValue = 1e6f * UnitValue / 1000.0f;
            }
            return UnitValue;
        }
        #endregion
    }
}
