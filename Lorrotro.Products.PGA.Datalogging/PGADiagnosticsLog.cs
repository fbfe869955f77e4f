/*
 * Writes a plain-text diagnostics report in three parts: a header with the program version and the
 * device serial number and firmware, then the device and per-sensor alarm settings from a
 * PGASettings, then one tab-separated row per PGAFaultLogEntry. The fault list is the parsed form
 * that PGAFaultLogParser.GetFaultLogFromByteList produces. For the hospitality device type each
 * fault ID is named through PGAFaultID. Otherwise the entry's source byte selects the enum that
 * names it. Any failure, including an I/O error or a too-short settings array, surfaces as an
 * ApplicationException wrapping the original.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lorrotro.Products.PGA.Settings;


namespace Lorrotro.Products.PGA.Datalogging
{
    public class PGADiagnosticsLog
    {
        /// <summary>
        /// Reads fixed positions from Settings: UserNames[1] and [2], Sensors[0..1] and
        /// Alarms[0..3] of each. Arrays shorter than that throw an index exception, which the catch
        /// then wraps.
        /// </summary>
        public static void WriteLogToFile(string Filepath, string Version, PGASettings Settings, List<PGAFaultLogEntry> FaultLog)
        {
            int i = 0;
            int j = 0;
            string FaultIDText;

            try
            {
                // Remove the file if it already exists
                if (File.Exists(Filepath))
                {
                    // The delete is needed because FileMode.OpenOrCreate writes from the start of
                    // an existing file without truncating it. Without it, a report shorter than
                    // the old file would keep the old file's tail.
                    File.Delete(Filepath);
                }

                // Open the report file
                using StreamWriter OutFile = new StreamWriter(File.Open(Filepath, FileMode.OpenOrCreate));

                // Write the header
                OutFile.Write("PGA Diagnostics\r\n");
                OutFile.Write("---------------\r\n");
                // The creation time uses the local clock and the current culture's short date and
                // long time patterns, so this line's text varies between machines.
                OutFile.Write("File created:\t\t\t" + DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "\r\n");
                OutFile.Write("Software version:\t\t" + Version + "\r\n");
                OutFile.Write("Device serial number:\t\t" + Settings.SerialNum.ToString() + "\r\n");
                OutFile.Write("Device firmware version:\t" + Settings.ReleaseVersion.ToString() + "." + Settings.DebugVersion.ToString() + "\r\n");
                OutFile.Write("\r\nDevice settings\r\n");
                OutFile.Write("---------------\r\n");
                OutFile.Write("Brand:\t\t\t" + Settings.Brand.ToString() + "\r\n");
                // Slot 0 is not printed, which fits the log parsers treating user ID 0 as "NO
                // USER".
                OutFile.Write("Username 1:\t\t" + Settings.UserNames[1].ToString() + "\r\n");
                OutFile.Write("Username 2:\t\t" + Settings.UserNames[2].ToString() + "\r\n");
                OutFile.Write("Latching enabled:\t" + Settings.GlobalAlarmSettings.AlarmLatchingEnabled.ToString() + "\r\n");
                OutFile.Write("Muting enabled:\t\t" + Settings.GlobalAlarmSettings.AlarmMutingEnabled.ToString() + "\r\n");
                OutFile.Write("Man-down enabled:\t" + Settings.ManDownEnabled.ToString() + "\r\n");

                // Exactly two sensors, each with four alarms, are written whatever the device
                // holds.
                for(i = 0; i < 2; i++)
                {
                    OutFile.Write("\r\nSensor " + (i+1).ToString() + " settings\r\n");
                    OutFile.Write("-----------------\r\n");
                    OutFile.Write("Enabled:\t" + Settings.Sensors[i].Enabled.ToString() + "\r\n");
                    OutFile.Write("Type:\t\t" + Settings.Sensors[i].Type.ToString() + "\r\n");
                    // A serial number is written only for SENSOR_CO2 types.
                    if(Settings.Sensors[i].Type == PGASensorType.SENSOR_CO2)
                    {
                        OutFile.Write("Serial:\t\t" + Settings.Sensors[i].SerialNumber + "\r\n");
                    }

                    for(j = 0; j < 4; j++)
                    {
                        OutFile.Write("\r\n\tAlarm " + (j+1).ToString() + "\r\n");
                        OutFile.Write("\t-------\r\n");
                        OutFile.Write("\tEnabled:\t" + Settings.Sensors[i].Alarms[j].Enabled.ToString() + "\r\n");
                        OutFile.Write("\tDirection:\t" + Settings.Sensors[i].Alarms[j].Direction.ToString() + "\r\n");
                        // "F2" here uses the current culture, so the decimal separator can differ
                        // from the en-US output of PGALogParser.
                        OutFile.Write("\tSet-point:\t" + Settings.Sensors[i].Alarms[j].Setpoint.ToString("F2") + "\r\n");
                        OutFile.Write("\tHysteresis:\t" + Settings.Sensors[i].Alarms[j].Hysteresis.ToString("F2") + "\r\n");
                    }
                }
               
                OutFile.Write("\r\nFault log\r\n");
                OutFile.Write("---------\r\n");

                OutFile.Write("\r\nDate\t\tTime\t\tFault ID\t\t\tFault param\tSet/cleared\r\n");
                OutFile.Write("-------------------------------------------------------------------------------------------\r\n");

                foreach (PGAFaultLogEntry LogEntry in FaultLog)
                {
                    OutFile.Write(LogEntry.TimeStamp.ToShortDateString() + "\t" + LogEntry.TimeStamp.ToLongTimeString() + "\t");
                    // On this device type the source byte is ignored and the row shows "ID -
                    // name". For example, ID 5 prints "5 - FAULT_O2_CONNECTION".
                    if (Settings.DeviceType == AspidaDeviceType.ASPIDA_HOSPITATLITY)
                    {
                        FaultIDText = LogEntry.FaultID.ToString() + " - " + ((PGAFaultID)LogEntry.FaultID).ToString() + "\t\t";
                        OutFile.Write(FaultIDText);
                    }
                    else
                    {
                        // Other devices print "source-ID - name". For example, source 1 with ID 3
                        // prints "1-3 - SEN_FLT_OVER_RANGE". An ID with no member in the chosen
                        // enum shows its number in place of a name.
                        if (LogEntry.FaultSource == (byte)IncidentSourceEnum_t.DEVICE_ACTION)
                        {
                            FaultIDText = LogEntry.FaultSource.ToString() + "-" + LogEntry.FaultID.ToString() + " - " + ((ActionsEnum_t)LogEntry.FaultID).ToString() + "\t\t";
                        }
                        else if (LogEntry.FaultSource == (byte)IncidentSourceEnum_t.SENSOR_FAULT)
                        {
                            FaultIDText = LogEntry.FaultSource.ToString() + "-" + LogEntry.FaultID.ToString() + " - " + ((SensorFaultsEnum_t)LogEntry.FaultID).ToString() + "\t\t";
                        }
                        else if (LogEntry.FaultSource == (byte)IncidentSourceEnum_t.SYSTEM_FAULT)
                        {
                            FaultIDText = LogEntry.FaultSource.ToString() + "-" + LogEntry.FaultID.ToString() + " - " + ((SystemFaultsEnum_t)LogEntry.FaultID).ToString() + "\t\t";
                        }
                        else
                        {
                            // Source bytes above 2 have no enum to name the ID, so the row only
                            // says it is unknown.
                            FaultIDText = LogEntry.FaultSource.ToString() + "-" + LogEntry.FaultID.ToString() + " - UNKNOWN FAULT\t\t";
                        }

                        OutFile.Write(FaultIDText);
                    }
                    // The parameter is written as a raw decimal byte with no interpretation.
                    OutFile.Write(LogEntry.FaultParameter.ToString() + "\t\t");
                    // FaultCleared is true when bit 0 of the record's status byte was clear; see
                    // PGAFaultLogParser.GetFaultEntryFromByteList.
                    if (LogEntry.FaultCleared)
                    {
                        OutFile.Write("Cleared\r\n");
                    }
                    else
                    {
                        OutFile.Write("Set\r\n");
                    }
                }

                // If an exception is thrown earlier, the using declaration closes the writer.
                OutFile.Close();
            }
            catch (Exception e)
            {
                // The original exception is kept as InnerException so callers can see the real
                // cause.
                throw new ApplicationException("Error writing diagnostics log to file", e);
            }
        }
    }
}
