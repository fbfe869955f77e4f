/*
 * Splits a raw fault-log byte list into fixed-size records and decodes each into a
 * PGAFaultLogEntry. GetFaultLogFromByteList checks that the length is a whole number of records
 * and skips records with an erased timestamp. It hands each remaining slice to
 * GetFaultEntryFromByteList. Both methods wrap errors in ApplicationException, so a failure inside
 * one entry arrives nested under the list-level message.
 */
using System;
using System.Collections.Generic;

using Lorrotro.Utils.Conversions;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Products.PGA.Conversions;


namespace Lorrotro.Products.PGA.Datalogging
{
    public class PGAFaultLogParser
    {
        /// <summary>
        /// Shared by both methods as the record size. The decoder reads fixed offsets 0 to 7, so
        /// any value below 8 makes every entry fail with an index error.
        /// </summary>
        public static int FAULT_LOG_SIZE = 8;

        public static List<PGAFaultLogEntry> GetFaultLogFromByteList(List<byte> Data)
        {
            List<PGAFaultLogEntry> FaultLog = new List<PGAFaultLogEntry>();
            int i = 0;

            try
            {
                // Check the data is compatible
                if ((Data.Count % FAULT_LOG_SIZE) != 0)
                {
                    throw new ApplicationException("Data contains incomplete logs.");
                }

                // Split the data into log entries and convert them
                for (i = 0; i < Data.Count; i += FAULT_LOG_SIZE)
                {
                    // A record is skipped only when all four timestamp bytes are 255. 0xFF in the
                    // other four bytes does not matter.
                    if ((Data[i + 0] != 255) || (Data[i + 1] != 255) || (Data[i + 2] != 255) || (Data[i + 3] != 255))
                    {
                        FaultLog.Add(GetFaultEntryFromByteList(Data.GetRange(i, FAULT_LOG_SIZE)));
                    }
                }
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error getting fault log from byte list.", e);
            }

            return FaultLog;
        }

        public static PGAFaultLogEntry GetFaultEntryFromByteList(List<byte> Data)
        {
            PGAFaultLogEntry LogEntry = new PGAFaultLogEntry();
            uint ElapsedSeconds = 0;

            try
            {
                if(Data.Count != FAULT_LOG_SIZE)
                {
                    throw new ApplicationException("Incorrect byte list size.");
                }

                // Timestamp
                ElapsedSeconds = (uint)Converter.Int32FromBytes(Data.GetRange(0, 4).ToArray());
                LogEntry.TimeStamp = PGADateTime.RTCCounterToDateTime(ElapsedSeconds);

                // Fault ID
                LogEntry.FaultID = Data[4];

                // Set/cleared state
                if ((Data[5] & 1) != 0)
                {
                    LogEntry.FaultCleared = false;
                }
                else
                {
                    LogEntry.FaultCleared = true;
                }
               
                // Fault param
                LogEntry.FaultParameter = Data[6];

                // Source
                LogEntry.FaultSource = Data[7];
            }
            catch (Exception e)
            {
                throw new ApplicationException("Error getting fault log entry from byte list.", e);
            }

            return LogEntry;
        }
    }
}
