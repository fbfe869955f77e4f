/*
 * Holds one decoded eight-byte fault-log record, filled by
 * PGAFaultLogParser.GetFaultEntryFromByteList and read by PGADiagnosticsLog. FaultID,
 * FaultParameter and FaultSource hold the raw bytes unchanged. Naming them is left to the report
 * writer, which chooses an enum by FaultSource. FaultCleared is derived from bit 0 of the record's
 * status byte, and TimeStamp from its first four bytes.
 */
using System;

namespace Lorrotro.Products.PGA.Datalogging
{
    public class PGAFaultLogEntry
    {
        private DateTime _TimeStamp;
        private byte _FaultID;
        private bool _FaultCleared;
        private byte _FaultParameter;
        private byte _FaultSource;

        public DateTime TimeStamp
        {
            get
            {
                return _TimeStamp;
            }
            set
            {
                _TimeStamp = value;
            }
        }

        public byte FaultID
        {
            get
            {
                return _FaultID;
            }
            set
            {
                _FaultID = value;
            }
        }

        public bool FaultCleared
        {
            get
            {
                return _FaultCleared;
            }
            set
            {
                _FaultCleared = value;
            }
        }

        public byte FaultParameter
        {
            get
            {
                return _FaultParameter;
            }
            set
            {
                _FaultParameter = value;
            }
        }

        public byte FaultSource
        {
            get
            {
                return _FaultSource;
            }
            set
            {
                _FaultSource = value;
            }
        }
    }
}
