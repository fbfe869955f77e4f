/*
 * Converts a binary PGA datalog held in memory into CSV text. TranslateDataBlockToCSV writes one
 * header line and then one row per 32-byte record, skipping records whose first byte is 0xFF.
 * GetLogHeader and GetLogEntry both dispatch on PGALogFormatVersion, so row columns line up with
 * the header only when both use the same version, settings and IncludeTechData value. Version 0
 * rows carry readings and optional raw technical values. Versions 1 and 2 add per-sensor alarm
 * columns and a man-down column decoded from a 16-bit flags word, and version 2 also adds
 * pressure. Readings use en-US formatting, so their decimal separator is a point and does not
 * clash with the comma delimiter.
 */
using System;
using System.Globalization;
using System.IO;

using Lorrotro.Products.PGA.Settings;
using Lorrotro.Products.PGA.Conversions;
using Lorrotro.Utils.Conversions;

namespace Lorrotro.Products.PGA.Datalogging
{
	public class PGALogParser
	{
		// Private storage
		private IFormatProvider _Formatting = new CultureInfo("en-US");
        /// <summary>
        /// Read by both the header and the row builders, so changing it between the header and the
        /// rows of one file shifts the columns.
        /// </summary>
        private bool _IncludeTechData;

        // Determines whether the technical data columns are included in the log output.
        public bool IncludeTechData
        {
            get
            {
                return _IncludeTechData;
            }
            set
            {
                _IncludeTechData = value;
            }
        }

		/// <summary>
		/// This function is responsible for converting a binary datalog that has previously been retrieved
		/// from a PGA device, and is stored in memory, to text CSV written to the supplied stream.
		/// </summary>
		/// <param name="Version">The format version of the datalog</param>
		/// <param name="Settings">The device settings used to interpret the datalog</param>
		/// <param name="Data">The binary datalog</param>
		/// <param name="CSVStream">The stream to write the CSV text to</param>
		/// <returns>True for success</returns>
		public bool TranslateDataBlockToCSV(PGALogFormatVersion Version, PGASettings Settings, Byte[] Data, StreamWriter CSVStream)
		{
			// ret is never set to false, so the method returns true whenever it completes;
			// failures arrive as exceptions.
			bool ret = true;
			int ptr = 0;
			int i = 0;

			// First write the header
			CSVStream.Write(this.GetLogHeader(Version, Settings));
			// Every line ends in CRLF regardless of platform.
			CSVStream.Write("\r\n");

			// Now write the log entries (32-bytes for every record)
			while((ptr + 32) <= Data.Length)
			{
				// A fresh copy per record is needed because the version helpers demand an array of
				// exactly 32 bytes.
				Byte[] LocalData = new Byte[32];

				// Take chunks of 32-bytes to form each record
				for (i = 0; i < 32; i++)
				{
					LocalData[i] = Data[ptr + i];
				}

				ptr += 32;

				// Check we are not in the middle of a write and the fields are empty, which will be
				// valid if the block has been erased specifically for writing.
				if (0xFF != LocalData[0])
				{
                    // An unsupported Version already threw in GetLogHeader, so no rows are written
                    // for it.
                    CSVStream.Write(this.GetLogEntry(Version, Settings, LocalData));
					CSVStream.Write("\r\n");
				}
			}

			return(ret);
		}

        /// <summary>
        /// Format VERSION_0 uses the ...Version0 helpers, VERSION_1 uses Version1, and VERSION_2 uses
        /// Version2. Any other value throws.
        /// </summary>
        public String GetLogHeader(PGALogFormatVersion Version, PGASettings Settings)
        {
            string ret = "";

            switch (Version)
            {
                case PGALogFormatVersion.VERSION_0:
                    ret = this.GetLogHeaderFormatVersion0(Settings);
                    break;
                case PGALogFormatVersion.VERSION_1:
                    ret = this.GetLogHeaderFormatVersion1(Settings);
                    break;
                case PGALogFormatVersion.VERSION_2:
                    ret = this.GetLogHeaderFormatVersion2(Settings);
                    break;
                default:
                    throw new ApplicationException("Invalid log file format");
            }

            return ret;
        }

        /// <summary>
        /// Row counterpart of GetLogHeader. Each version helper rejects an array whose length is
        /// not 32.
        /// </summary>
        public String GetLogEntry(PGALogFormatVersion Version, PGASettings Settings, Byte[] Data)
        {
            string ret = "";

            switch (Version)
            {
                case PGALogFormatVersion.VERSION_0:
                    ret = this.GetLogEntryFormatVersion0(Settings, Data);
                    break;
                case PGALogFormatVersion.VERSION_1:
                    ret = this.GetLogEntryFormatVersion1(Settings, Data);
                    break;
                case PGALogFormatVersion.VERSION_2:
                    ret = this.GetLogEntryFormatVersion2(Settings, Data);
                    break;
                default:
                    throw new ApplicationException("Invalid log file format");
            }

            return ret;
        }

        /// <summary>
        /// Columns are Date&amp;Time and User ID, then for each enabled sensor in order a reading
        /// column and, if TWAEnabled, a TWA column. For example, sensor 1 enabled with TWA and
        /// sensor 2 disabled gives four columns in total.
        /// </summary>
        private String GetLogHeaderFormatVersion0(PGASettings Settings)
        {
            string Header;
            string SensorLabel;
            string UnitLabel;
            byte i = 0;

            Header = "Date&Time,User ID";

            for (i = 0; i < 2; i++)
            {
                if (Settings.Sensors[i].Enabled)
                {
                    UnitLabel = PGASettings.GetUnitLabel(Settings.Sensors[i].OutputDomain);
                    SensorLabel = PGASettings.GetSensorTypeLabel(Settings.Sensors[i].Type);

                    Header += "," + SensorLabel + "(" + UnitLabel + ")";

                    if (Settings.Sensors[i].TWAEnabled)
                    {
                        Header += "," + SensorLabel + " TWA(" + UnitLabel + ")";
                    }
                }
            }

            // If the user has requested technical data be logged, fill in the details
            if (this._IncludeTechData)
            {
                // These four names match, in order, the four technical values that
                // GetLogEntryFormatVersion0 appends.
                Header += ",Vbatt, O2 Temp, O2 ADC, O2 therm ADC";
            }

            return (Header);
        }

        /// <summary>
        /// Same as version 0, plus an Alarm column after each enabled sensor and a Man-down column.
        /// The technical option adds a single Alarm Flags column instead of four.
        /// </summary>
        private String GetLogHeaderFormatVersion1(PGASettings Settings)
        {
            string Header;
            string SensorLabel;
            string UnitLabel;
            byte i = 0;

            Header = "Date&Time,User ID";

            for (i = 0; i < 2; i++)
            {
                if (Settings.Sensors[i].Enabled)
                {
                    UnitLabel = PGASettings.GetUnitLabel(Settings.Sensors[i].OutputDomain);
                    SensorLabel = PGASettings.GetSensorTypeLabel(Settings.Sensors[i].Type);

                    Header += "," + SensorLabel + "(" + UnitLabel + ")";

                    if (Settings.Sensors[i].TWAEnabled)
                    {
                        Header += "," + SensorLabel + " TWA(" + UnitLabel + ")";
                    }

                    Header += "," + SensorLabel + " Alarm";
                }
            }

            // Add the column for man-down
            Header += ",Man-down";

            // If the user has requested technical data be logged, fill in the details
            if (this._IncludeTechData)
            {
                Header += ",Alarm Flags";
            }

            return (Header);
        }

        /// <summary>
        /// Same as version 1, with Pressure(mBar) placed before Man-down to match the order that
        /// GetLogEntryFormatVersion2 writes.
        /// </summary>
        private String GetLogHeaderFormatVersion2(PGASettings Settings)
        {
            string Header;
            string SensorLabel;
            string UnitLabel;
            byte i = 0;

            Header = "Date&Time,User ID";

            for (i = 0; i < 2; i++)
            {
                if (Settings.Sensors[i].Enabled)
                {
                    UnitLabel = PGASettings.GetUnitLabel(Settings.Sensors[i].OutputDomain);
                    SensorLabel = PGASettings.GetSensorTypeLabel(Settings.Sensors[i].Type);

                    Header += "," + SensorLabel + "(" + UnitLabel + ")";

                    if (Settings.Sensors[i].TWAEnabled)
                    {
                        Header += "," + SensorLabel + " TWA(" + UnitLabel + ")";
                    }

                    Header += "," + SensorLabel + " Alarm";
                }
            }

            // Add the column for pressure
            Header += ",Pressure(mBar)";

            // Add the column for man-down
            Header += ",Man-down";

            // If the user has requested technical data be logged, fill in the details
            if (this._IncludeTechData)
            {
                Header += ",Alarm Flags";
            }

            return (Header);
        }

        /// <summary>
        /// Reads these offsets: bytes 0-3 are the timestamp counter and byte 4 the user ID. Bytes
        /// 5-8 and 9-12 are sensor 1's reading and TWA, and 13-16 and 17-20 sensor 2's. Bytes 21-22
        /// are the battery word, 23-26 a temperature float, and 27-28 and 29-30 two ADC words. Byte
        /// 31 is not read.
        /// </summary>
        private String GetLogEntryFormatVersion0(PGASettings Settings, Byte[] Data)
        {
            String LogEntry = "";
            float SensorReading;
            UInt16 AlarmFlags = 0;
            Byte SensorDp;
            DateTime TimeStamp;
            String SensorDpFormat;
            byte[] WorkData = new byte[4];

            // Guards the fixed offsets below, since GetLogEntry is public and can receive any
            // array.
            if (Data.Length != 32)
            {
                throw new ApplicationException("Incorrect log entry data length");
            }

            // Obtain the datalog entry timestamp
            WorkData[0] = Data[0];
            WorkData[1] = Data[1];
            WorkData[2] = Data[2];
            WorkData[3] = Data[3];
            // Byte order and epoch of the counter are set by Converter.UInt32FromBytes and
            // PGADateTime.RTCCounterToDateTime.
            TimeStamp = PGADateTime.RTCCounterToDateTime(Converter.UInt32FromBytes(WorkData));

            // Append the resulting date into the return string
            LogEntry += TimeStamp.ToString("yyyy-MM-dd");
            LogEntry += " ";
            LogEntry += TimeStamp.ToString("HH:mm:ss");
            LogEntry += ",";

            // Append the user ID from the log into the return string
            WorkData[0] = Data[4];          // User ID
            // The bounds test runs first, so an ID at or past the end of UserNames prints as its
            // number. For example, with three names ID 7 prints "7", and with no names even ID 0
            // prints "0". Only an in-range 0 gives "NO USER".
            if (Settings.UserNames.Length <= WorkData[0])
            {
                // This could happen if the user has copied data from a datalogger that has a different configuration
                LogEntry += WorkData[0].ToString();
            }
            else if (WorkData[0] == 0)
            {
                LogEntry += "NO USER";
            }
            else
            {
                LogEntry += Settings.UserNames[WorkData[0]];
            }

            // Sensor 1
            if (Settings.Sensors[0].Enabled)
            {
                // The decimal places come from the output domain. For example, a result of 2
                // builds "F2", so a reading of 20.9 prints "20.90".
                SensorDp = PGASettings.GetUnitDP(Settings.Sensors[0].OutputDomain);

                SensorDpFormat = "F" + SensorDp.ToString();

                switch (Settings.Sensors[0].Type)
                {
                    // CO2 sensors write the reading and an optional TWA, O2 sensors only the
                    // reading, and any other type adds nothing to the row.
                    case PGASensorType.SENSOR_CO2:
                        LogEntry += ",";
                        WorkData[0] = Data[5];          // Instantaneous
                        WorkData[1] = Data[6];
                        WorkData[2] = Data[7];
                        WorkData[3] = Data[8];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);

                        if (Settings.Sensors[0].TWAEnabled)
                        {
                            LogEntry += ",";
                            WorkData[0] = Data[9];          // TWA
                            WorkData[1] = Data[10];
                            WorkData[2] = Data[11];
                            WorkData[3] = Data[12];
                            SensorReading = Converter.IEEF32FromBytes(WorkData);
                            LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        }
                        break;

                    case PGASensorType.SENSOR_O2:
                        LogEntry += ",";
                        WorkData[0] = Data[5];          // Instantaneous
                        WorkData[1] = Data[6];
                        WorkData[2] = Data[7];
                        WorkData[3] = Data[8];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        break;

                    default:
                        break;
                }
            }

            // Sensor 2
            if (Settings.Sensors[1].Enabled)
            {
                // Same handling as sensor 1, using bytes 13-16 for the reading and 17-20 for the
                // TWA.
                SensorDp = PGASettings.GetUnitDP(Settings.Sensors[1].OutputDomain);

                SensorDpFormat = "F" + SensorDp.ToString();

                switch (Settings.Sensors[1].Type)
                {
                    case PGASensorType.SENSOR_CO2:
                        LogEntry += ",";
                        WorkData[0] = Data[13];          // Instantaneous
                        WorkData[1] = Data[14];
                        WorkData[2] = Data[15];
                        WorkData[3] = Data[16];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);

                        if (Settings.Sensors[1].TWAEnabled)
                        {
                            LogEntry += ",";
                            WorkData[0] = Data[17];         // TWA
                            WorkData[1] = Data[18];
                            WorkData[2] = Data[19];
                            WorkData[3] = Data[20];
                            SensorReading = Converter.IEEF32FromBytes(WorkData);
                            LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        }
                        break;

                    case PGASensorType.SENSOR_O2:
                        // Instantaneous
                        LogEntry += ",";
                        WorkData[0] = Data[13];
                        WorkData[1] = Data[14];
                        WorkData[2] = Data[15];
                        WorkData[3] = Data[16];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        break;

                    default:
                        break;
                }
            }

            // Technical data
            if (this._IncludeTechData)
            {
                // Battery voltage
                LogEntry += ",";
                WorkData[0] = Data[21];
                WorkData[1] = Data[22];
                // The raw word is divided by 100. For example, 372 becomes 3.72 and prints "3.720"
                // with F3.
                SensorReading = Converter.UWORDFromBytes(new byte[] { WorkData[0], WorkData[1] }) / 100f;
                LogEntry += SensorReading.ToString("F3", _Formatting);

                // Core temperature
                LogEntry += ",";
                WorkData[0] = Data[23];
                WorkData[1] = Data[24];
                WorkData[2] = Data[25];
                WorkData[3] = Data[26];
                SensorReading = Converter.IEEF32FromBytes(WorkData);
                LogEntry += SensorReading.ToString("F3", _Formatting);

                // O2 ADC
                LogEntry += ",";
                WorkData[0] = Data[27];
                WorkData[1] = Data[28];
                // AlarmFlags is only scratch storage for the ADC word here; version 0 decodes no
                // alarm bits, and the word prints as unsigned decimal.
                AlarmFlags = Converter.UWORDFromBytes(new byte[] { WorkData[0], WorkData[1] });
                LogEntry += AlarmFlags.ToString();

                // O2 thermistor ADC
                LogEntry += ",";
                WorkData[0] = Data[29];
                WorkData[1] = Data[30];
                AlarmFlags = Converter.UWORDFromBytes(new byte[] { WorkData[0], WorkData[1] });
                LogEntry += AlarmFlags.ToString();
            }

            return (LogEntry);
        }

        /// <summary>
        /// Uses the same timestamp, user, reading and TWA offsets as version 0, but bytes 21-22
        /// hold a 16-bit flags word. That word feeds the alarm columns, the man-down column and the
        /// optional hex dump.
        /// </summary>
        private String GetLogEntryFormatVersion1(PGASettings Settings, Byte[] Data)
        {
            String LogEntry = "";
            float SensorReading;
            UInt16 AlarmFlags = 0;
            Byte SensorDp;
            DateTime TimeStamp;
            String SensorDpFormat;
            byte[] WorkData = new byte[4];
            String AlarmStr;

            if (Data.Length != 32)
            {
                throw new ApplicationException("Incorrect log entry data length");
            }

            // Obtain the datalog entry timestamp
            WorkData[0] = Data[0];
            WorkData[1] = Data[1];
            WorkData[2] = Data[2];
            WorkData[3] = Data[3];
            TimeStamp = PGADateTime.RTCCounterToDateTime(Converter.UInt32FromBytes(WorkData));

            // Append the resulting date into the return string
            LogEntry += TimeStamp.ToString("yyyy-MM-dd");
            LogEntry += " ";
            LogEntry += TimeStamp.ToString("HH:mm:ss");
            LogEntry += ",";

            // Append the user ID from the log into the return string
            WorkData[0] = Data[4];          // User ID
            if (Settings.UserNames.Length <= WorkData[0])
            {
                // This could happen if the user has copied data from a datalogger that has a different configuration
                LogEntry += WorkData[0].ToString();
            }
            else if (WorkData[0] == 0)
            {
                LogEntry += "NO USER";
            }
            else
            {
                LogEntry += Settings.UserNames[WorkData[0]];
            }

            // Collect the alarm data
            WorkData[0] = Data[21];
            WorkData[1] = Data[22];
            AlarmFlags = Converter.UWORDFromBytes(new byte[] { WorkData[0], WorkData[1] });

            // Sensor 1
            if (Settings.Sensors[0].Enabled)
            {
                SensorDp = PGASettings.GetUnitDP(Settings.Sensors[0].OutputDomain);

                SensorDpFormat = "F" + SensorDp.ToString();

                // This switch has no default: a sensor of another type gets no reading column, but
                // its alarm column is still appended.
                switch (Settings.Sensors[0].Type)
                {
                    case PGASensorType.SENSOR_CO2:
                        LogEntry += ",";
                        WorkData[0] = Data[5];          // Instantaneous
                        WorkData[1] = Data[6];
                        WorkData[2] = Data[7];
                        WorkData[3] = Data[8];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);

                        if (Settings.Sensors[0].TWAEnabled)
                        {
                            LogEntry += ",";
                            WorkData[0] = Data[9];          // TWA
                            WorkData[1] = Data[10];
                            WorkData[2] = Data[11];
                            WorkData[3] = Data[12];
                            SensorReading = Converter.IEEF32FromBytes(WorkData);
                            LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        }
                        break;

                    case PGASensorType.SENSOR_O2:
                        LogEntry += ",";
                        WorkData[0] = Data[5];          // Instantaneous
                        WorkData[1] = Data[6];
                        WorkData[2] = Data[7];
                        WorkData[3] = Data[8];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        break;
                }

                // An enabled sensor always gets an alarm column; IsSensorAlarmActive leaves
                // AlarmStr as "-" when no bit is set, so both branches give the same text in that
                // case.
                LogEntry += ",";

                if (this.IsSensorAlarmActive(PGASensorID.SENSOR_1, AlarmFlags, out AlarmStr) == true)
                {
                    LogEntry += AlarmStr;
                }
                else
                {
                    LogEntry += "-";
                }
            }

            // Sensor 2
            if (Settings.Sensors[1].Enabled)
            {
                SensorDp = PGASettings.GetUnitDP(Settings.Sensors[1].OutputDomain);

                SensorDpFormat = "F" + SensorDp.ToString();

                switch (Settings.Sensors[1].Type)
                {
                    case PGASensorType.SENSOR_CO2:
                        LogEntry += ",";
                        WorkData[0] = Data[13];          // Instantaneous
                        WorkData[1] = Data[14];
                        WorkData[2] = Data[15];
                        WorkData[3] = Data[16];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);

                        if (Settings.Sensors[1].TWAEnabled)
                        {
                            LogEntry += ",";
                            WorkData[0] = Data[17];         // TWA
                            WorkData[1] = Data[18];
                            WorkData[2] = Data[19];
                            WorkData[3] = Data[20];
                            SensorReading = Converter.IEEF32FromBytes(WorkData);
                            LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        }
                        break;

                    case PGASensorType.SENSOR_O2:
                        // Instantaneous
                        LogEntry += ",";
                        WorkData[0] = Data[13];
                        WorkData[1] = Data[14];
                        WorkData[2] = Data[15];
                        WorkData[3] = Data[16];
                        SensorReading = Converter.IEEF32FromBytes(WorkData);
                        LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                        break;
                  }

                // Add the alarm status
                LogEntry += ",";

                if (this.IsSensorAlarmActive(PGASensorID.SENSOR_2, AlarmFlags, out AlarmStr) == true)
                {
                    LogEntry += AlarmStr;
                }
                else
                {
                    LogEntry += "-";
                }
          }

            // Append man-down state
            LogEntry += ",";
            // Bit 0x0200 drives the man-down column, which is written even when no sensor is
            // enabled. For example, flags 0x0201 give "ALM_1" for sensor 1 and "ALM" here.
            if ((AlarmFlags & 0x0200) != 0)
            {
                LogEntry += "ALM";
            }
            else
            {
                LogEntry += "-";
            }

            // Technical data
            if (this._IncludeTechData)
            {
                // Alarm flags
                LogEntry += ",";
                LogEntry += "0x";
                // Prints four uppercase hex digits after "0x". For example, 513 prints "0x0201".
                LogEntry += String.Format("{0:X4}", AlarmFlags);
            }

            return (LogEntry);
        }

        /// <summary>
        /// Uses the same timestamp, user, reading and TWA offsets as before, with a pressure float
        /// at bytes 21-24 and the flags word moved to 25-26. Unlike versions 0 and 1, every enabled
        /// sensor gets its reading whatever its Type, and a TWA whenever TWAEnabled is set.
        /// </summary>
        private String GetLogEntryFormatVersion2(PGASettings Settings, Byte[] Data)
        {
            String LogEntry = "";
            float SensorReading;
            UInt16 AlarmFlags = 0;
            Byte SensorDp;
            DateTime TimeStamp;
            String SensorDpFormat;
            byte[] WorkData = new byte[4];
            String AlarmStr;
            float PressureMbar = 0;

            if (Data.Length != 32)
            {
                throw new ApplicationException("Incorrect log entry data length");
            }

            // Obtain the datalog entry timestamp
            WorkData[0] = Data[0];
            WorkData[1] = Data[1];
            WorkData[2] = Data[2];
            WorkData[3] = Data[3];
            TimeStamp = PGADateTime.RTCCounterToDateTime(Converter.UInt32FromBytes(WorkData));

            // Append the resulting date into the return string
            LogEntry += TimeStamp.ToString("yyyy-MM-dd");
            LogEntry += " ";
            LogEntry += TimeStamp.ToString("HH:mm:ss");
            LogEntry += ",";

            // Append the user ID from the log into the return string
            WorkData[0] = Data[4];          // User ID
            if (Settings.UserNames.Length <= WorkData[0])
            {
                // This could happen if the user has copied data from a datalogger that has a different configuration
                LogEntry += WorkData[0].ToString();
            }
            else if (WorkData[0] == 0)
            {
                LogEntry += "NO USER";
            }
            else
            {
                LogEntry += Settings.UserNames[WorkData[0]];
            }

            // Collect the alarm data
            WorkData[0] = Data[25];
            WorkData[1] = Data[26];
            AlarmFlags = Converter.UWORDFromBytes(new byte[] { WorkData[0], WorkData[1] });

            // Get the pressure
            WorkData[0] = Data[21];
            WorkData[1] = Data[22];
            WorkData[2] = Data[23];
            WorkData[3] = Data[24];
            // Pressure is decoded unconditionally because its column appears in every version 2
            // row.
            PressureMbar = Converter.IEEF32FromBytes(WorkData);

            // Sensor 1
            if (Settings.Sensors[0].Enabled)
            {
                LogEntry += ",";

                // Instantaneous
                WorkData[0] = Data[5];
                WorkData[1] = Data[6];
                WorkData[2] = Data[7];
                WorkData[3] = Data[8];
                SensorReading = Converter.IEEF32FromBytes(WorkData);

                SensorDp = PGASettings.GetUnitDP(Settings.Sensors[0].OutputDomain);
                SensorDpFormat = "F" + SensorDp.ToString();
                LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);

                if (Settings.Sensors[0].TWAEnabled)
                {
                    LogEntry += ",";

                    // TWA
                    WorkData[0] = Data[9];
                    WorkData[1] = Data[10];
                    WorkData[2] = Data[11];
                    WorkData[3] = Data[12];
                    SensorReading = Converter.IEEF32FromBytes(WorkData);

                    SensorDp = PGASettings.GetUnitDP(Settings.Sensors[0].OutputDomain);
                    SensorDpFormat = "F" + SensorDp.ToString();
                    LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                }

                // Append the alarm flags
                LogEntry += ",";
                if (this.IsSensorAlarmActive(PGASensorID.SENSOR_1, AlarmFlags, out AlarmStr) == true)
                {
                    LogEntry += AlarmStr;
                }
                else
                {
                    LogEntry += "-";
                }
            }

            // Sensor 2
            if (Settings.Sensors[1].Enabled)
            {
                LogEntry += ",";

                // Instantaneous
                WorkData[0] = Data[13];
                WorkData[1] = Data[14];
                WorkData[2] = Data[15];
                WorkData[3] = Data[16];
                SensorReading = Converter.IEEF32FromBytes(WorkData);

                SensorDp = PGASettings.GetUnitDP(Settings.Sensors[1].OutputDomain);
                SensorDpFormat = "F" + SensorDp.ToString();
                LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);

                if (Settings.Sensors[1].TWAEnabled)
                {
                    LogEntry += ",";

                    // TWA
                    WorkData[0] = Data[17];
                    WorkData[1] = Data[18];
                    WorkData[2] = Data[19];
                    WorkData[3] = Data[20];
                    SensorReading = Converter.IEEF32FromBytes(WorkData);

                    SensorDp = PGASettings.GetUnitDP(Settings.Sensors[1].OutputDomain);
                    SensorDpFormat = "F" + SensorDp.ToString();
                    LogEntry += SensorReading.ToString(SensorDpFormat, _Formatting);
                }

                // Append alarm flags
                LogEntry += ",";
                if (this.IsSensorAlarmActive(PGASensorID.SENSOR_2, AlarmFlags, out AlarmStr) == true)
                {
                    LogEntry += AlarmStr;
                }
                else 
                {
                    LogEntry += "-";
                }
            }

            // Pressure
            LogEntry += ",";
            // F0 rounds to a whole number of mBar. For example, 1013.6 prints "1014".
            LogEntry += PressureMbar.ToString("F0", _Formatting);

            // Append man-down state
            LogEntry += ",";
            if ((AlarmFlags & 0x0200) != 0) 
            {
                LogEntry += "ALM";
            }
            else 
            {
                LogEntry += "-";
            }

            // Technical data
            if (this._IncludeTechData)
            {
                // Alarm flags
                LogEntry += ",";
                LogEntry += "0x";
                LogEntry += String.Format("{0:X4}", AlarmFlags);
            }

            return (LogEntry);
        }

        /// <summary>
        /// Reports the highest-priority alarm for one sensor. Sensor 1 uses bits 0x0001-0x0008 and
        /// sensor 2 bits 0x0010-0x0080, each tested in the order ALM_1, ALM_2, ALM_3, ALM_TWA, so
        /// the first set bit wins. For example, sensor 2 with flags 0x0060 gives "ALM_2" because
        /// 0x0020 is tested before 0x0040. Bits outside the sensor's range, such as 0x0200, are
        /// ignored.
        /// </summary>
        private bool IsSensorAlarmActive(PGASensorID Sensor, UInt16 AlarmFlags, out string HighestAlarmStr) 
        {
            bool ret = true;

            // Set before the switch so the out parameter holds "-" on every false return.
            HighestAlarmStr = "-";

            switch (Sensor) 
            {
                case PGASensorID.SENSOR_1 :
                    if ((AlarmFlags & 0x0001) != 0) 
                    {
                        HighestAlarmStr = "ALM_1";
                    }
                    else if ((AlarmFlags & 0x0002) != 0) 
                    {
                        HighestAlarmStr = "ALM_2";
                    }
                    else if ((AlarmFlags & 0x0004) != 0) 
                    {
                        HighestAlarmStr = "ALM_3";
                    }
                    else if ((AlarmFlags & 0x0008) != 0) 
                    {
                        HighestAlarmStr = "ALM_TWA";
                    }
                    else 
                    {
                        ret = false;
                    }
                    break;

                case PGASensorID.SENSOR_2 :
                    if ((AlarmFlags & 0x0010) != 0) 
                    {
                        HighestAlarmStr = "ALM_1";
                    }
                    else if ((AlarmFlags & 0x0020) != 0) 
                    {
                        HighestAlarmStr = "ALM_2";
                    }
                    else if ((AlarmFlags & 0x0040) != 0) 
                    {
                        HighestAlarmStr = "ALM_3";
                    }
                    else if ((AlarmFlags & 0x0080) != 0) 
                    {
                        HighestAlarmStr = "ALM_TWA";
                    }
                    else 
                    {
                        ret = false;
                    }
                    break;

                // Only the two sensor IDs are handled; any other value throws instead of returning
                // false.
                default :
                    throw new ArgumentException("Invalid sensor");
            }

            return ret;
        }
	}
}
