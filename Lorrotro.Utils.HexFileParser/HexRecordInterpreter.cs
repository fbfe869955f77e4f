/*
 * Decodes and validates single colon-prefixed hex text records. Each public getter first runs
 * VerifyRecord, which strips line endings, checks the length range and start character, and
 * converts the hex pairs to bytes with GetRecordAsByteArray. It also requires the bytes to sum to
 * zero. The getters then read fields at fixed byte positions: count, big-endian 16-bit address,
 * type, data and checksum. GetRecordInfo gathers all fields into a HexRecord and is the call
 * HexFileParser uses; type bytes that are not HexRecordType members are rejected.
 */
using System;
using Lorrotro.Utils.Conversions;

namespace Lorrotro.Utils.HexFileParser
    {
    public class HexRecordInterpreter
    {
        /// <summary>
        /// 11 characters is the shortest record: a colon plus 5 bytes as hex pairs (count, two
        /// address bytes, type, checksum). 521 is a colon plus 260 pairs, which is 255 data bytes
        /// plus 5.
        /// </summary>
        private static int MIN_RECORD_LENGTH = 11;
        private static int MAX_RECORD_LENGTH = 521;

        private static char RECORD_START_CHAR = ':';

        /// <summary>
        /// These are indices into the decoded byte array, not into the text. Byte 0 is the count,
        /// bytes 1 and 2 the address, byte 3 the type, data starts at byte 4, and the checksum is
        /// the last byte.
        /// </summary>
        private static int RECORD_TYPE_START_INDEX = 3;
        private static int RECORD_ADDRESS_START_INDEX = 1;
        private static int RECORD_BYTECOUNT_START_INDEX = 0;
        private static int RECORD_DATA_START_INDEX = 4;

        private static int HEX_PAIR_LENGTH = 2;
        /// <summary>
        /// These five are the count, the two address bytes, the type and the checksum, so a
        /// well-formed record decodes to its count plus five bytes.
        /// </summary>
        private static int NO_OF_NON_DATA_BYTES_IN_RECORD = 5;

        /// <summary>
        /// The count is held in a single byte, so it cannot exceed 255.
        /// </summary>
        public const int MAX_RECORD_DATA_BYTES = 255;

        public static byte[] GetRecordAsByteArray(string Record)
        {
            int ByteArraySize = 0;
            byte[] BytesArray = null;
            int RecordIndex = 0;

            int i;

            // TrimStart removes every leading colon, not just one, before the remaining text is
            // split into two-character pairs.
            Record = Record.TrimStart(RECORD_START_CHAR);
            Record = Record.TrimEnd("\r\n".ToCharArray());
            Record = Record.TrimEnd("\n\r".ToCharArray());
            Record = Record.TrimEnd("\r".ToCharArray());
            Record = Record.TrimEnd("\n".ToCharArray());

            // An odd number of hex characters cannot form whole bytes.
            if(Record.Length % 2 != 0)
                throw new ApplicationException("Error convering record to byte array. Incorrect record length.");

            ByteArraySize = Record.Length / 2;
            BytesArray = new byte[ByteArraySize];

            RecordIndex = 0;
            for (i = 0; i < ByteArraySize; i++)
            {
                // Example: ":0300300002337A1E" decodes to 03 00 30 00 02 33 7A 1E, eight bytes.
                BytesArray[i] = Converter.ByteFromHexString(Record.Substring(RecordIndex, HEX_PAIR_LENGTH));
                RecordIndex += HEX_PAIR_LENGTH;
            }

            return BytesArray;
        }

        /// <summary>
        /// Line endings are removed before the length check. Without that, a trailing CR or LF
        /// would count toward the 11 to 521 character limits.
        /// </summary>
        public static byte[] VerifyRecord(string Record)
        {
            byte SumCheck = 0;
            byte[] RecordAsArray = null;

            try 
            {
                Record = Record.TrimEnd("\r\n".ToCharArray());
                Record = Record.TrimEnd("\n\r".ToCharArray());
                Record = Record.TrimEnd("\r".ToCharArray());
                Record = Record.TrimEnd("\n".ToCharArray());

                if (Record.Length < MIN_RECORD_LENGTH || Record.Length > MAX_RECORD_LENGTH)
                    throw new ApplicationException("Invalid record length");

                // The colon is checked here, before GetRecordAsByteArray strips it.
                if (Record[0] != RECORD_START_CHAR)
                    throw new ApplicationException("Invalid record start character");

                RecordAsArray = GetRecordAsByteArray(Record);

                SumCheck = 0;
                // Byte addition wraps modulo 256, so the checksum byte must bring the total to
                // zero. For 03 00 30 00 02 33 7A 1E the sum is 0x100, which wraps to 0.
                foreach (byte b in RecordAsArray)
                {
                    SumCheck += b;
                }

                if(SumCheck != 0)
                    throw new ApplicationException("Invalid record checksum");
            }
            catch (Exception excp)
            {
                // Every failure, including hex conversion errors, surfaces as this exception with
                // the cause kept as the inner exception. Each getter wraps it once more.
                throw new ApplicationException("Hex record invalid", excp);
            }

            return RecordAsArray;
       }

        public static HexRecordType GetRecordType(string Record)
        {
            HexRecordType Info = HexRecordType.INVALID;
            byte[] RecordAsArray = null;
            byte TypeAsByte = 0;

            try
            {
                RecordAsArray = VerifyRecord(Record);
                TypeAsByte = RecordAsArray[RECORD_TYPE_START_INDEX];
                Info = (HexRecordType)TypeAsByte;

                // 0xFF passes this check because INVALID is a defined member.
                if(!Enum.IsDefined(typeof(HexRecordType),Info))
                    throw new ApplicationException("Invalid hex record type");
            }
            catch (Exception excp)
            {
                throw new ApplicationException("Error getting type from hex record", excp);
            }

            return Info;
        }

        public static UInt16 GetRecordAddress(string Record)
        {
            UInt16 Info = 0;
            byte[] RecordAsArray = null;

            try
            {
                RecordAsArray = VerifyRecord(Record);
                // The address is big-endian: bytes 0x12 and 0x34 give 0x1234.
                Info = RecordAsArray[RECORD_ADDRESS_START_INDEX];
                Info = (UInt16)(Info << 8);
                Info |= RecordAsArray[RECORD_ADDRESS_START_INDEX+1];
            }
            catch (Exception excp)
            {
                throw new ApplicationException("Error getting address from hex record", excp);
            }

            return Info;
        }

        public static int GetByteCount(string Record)
        {
            int Info = 0;
            byte[] RecordAsArray = null;
            byte ByteCntAsByte = 0;

            try
            {
                RecordAsArray = VerifyRecord(Record);
                ByteCntAsByte = RecordAsArray[RECORD_BYTECOUNT_START_INDEX];
                // The count byte is returned as an int from 0 to 255.
                Info = ByteCntAsByte;
            }
            catch (Exception excp)
            {
                throw new ApplicationException("Error getting byte count from hex record", excp);
            }

            return Info;
        }

        public static byte[] GetRecordData(string Record)
        {
            byte[] Data = null;

            int NoOfDataBytes = 0;
            int i;
            int j;

            try
            {
                byte[] RecordAsArray = VerifyRecord(Record);

                // Records that are not data records return null without error, and so do data
                // records with a count of 0.
                if (RecordAsArray[RECORD_TYPE_START_INDEX] == (byte)(HexRecordType.DATA))
                {
                    NoOfDataBytes = RecordAsArray[RECORD_BYTECOUNT_START_INDEX];

                    // Example: a count of 3 needs exactly 8 decoded bytes; any other length
                    // throws.
                    if(RecordAsArray.Length != (NoOfDataBytes+NO_OF_NON_DATA_BYTES_IN_RECORD))
                        throw new ApplicationException("Data length does not match expected byte count.");

                    if (NoOfDataBytes > 0)
                    {
                        Data = new byte[NoOfDataBytes];
                        
                        j = RECORD_DATA_START_INDEX;
                        for (i = 0; i < NoOfDataBytes; i++)
                        {
                            Data[i] = RecordAsArray[j];
                            j++;
                        }
                    }
                }
            }
            catch (Exception excp)
            {
                throw new ApplicationException("Error getting byte data from hex record", excp);
            }

            return Data;
        }

        public static HexRecord GetRecordInfo(string Record)
        {
            byte[] RecordAsArray=null;
            HexRecord HexRec = null;
            int i=0;
            int j=0;

            try
            {
                // The record is verified once and every field is read from this one array.
                RecordAsArray = VerifyRecord(Record);
             
                HexRec = new HexRecord();

                HexRec.ByteCount = RecordAsArray[RECORD_BYTECOUNT_START_INDEX];

                // The length check guarantees that the data copy below stays inside the array.
                if (RecordAsArray.Length != (HexRec.ByteCount + NO_OF_NON_DATA_BYTES_IN_RECORD))
                    throw new ApplicationException("Data length does not match expected byte count.");

                HexRec.Address = RecordAsArray[RECORD_ADDRESS_START_INDEX];
                HexRec.Address = (UInt16)(HexRec.Address << 8);
                HexRec.Address |= RecordAsArray[RECORD_ADDRESS_START_INDEX + 1];

                HexRec.Type = (HexRecordType)RecordAsArray[RECORD_TYPE_START_INDEX];

                // A type byte that is not a member is rejected, but 0xFF maps to INVALID and is
                // accepted.
                if (!Enum.IsDefined(typeof(HexRecordType), HexRec.Type))
                    throw new ApplicationException("Invalid record type");

                // A zero-count record, such as the end-of-file record ":00000001FF", leaves Data
                // null rather than empty, so callers must check for null before using it.
                if (HexRec.ByteCount > 0)
                {
                    HexRec.Data = new byte[HexRec.ByteCount];
                    
                    j = RECORD_DATA_START_INDEX;
                    for (i = 0; i < HexRec.ByteCount; i++)
                    {
                        HexRec.Data[i] = RecordAsArray[j];
                        j++;
                    }
                }
                else
                {
                    HexRec.Data = null;
                }
            }
            catch (Exception excp)
            {
                throw new ApplicationException("Error getting info from hex record", excp);
            }

            return HexRec;
        }
    }


    /// <summary>
    /// Holds the fields decoded by GetRecordInfo. Address is the record's own 16-bit offset,
    /// without any extended address added.
    /// </summary>
    public class HexRecord
    {
        public int ByteCount
        {
            get { return _ByteCount; }
            set { _ByteCount = value; }
        }

        public UInt16 Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        public HexRecordType Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        public byte[] Data
        {
            get { return _Data; }
            set { _Data = value; }
        }

        private int _ByteCount=0;
        private UInt16 _Address=0;
        private HexRecordType _Type = HexRecordType.INVALID;
        private byte[] _Data = null;
    }

    /// <summary>
    /// Each value equals the record's type byte, so casting the decoded byte gives the member
    /// directly. INVALID is the default Type of a new HexRecord.
    /// </summary>
    public enum HexRecordType : byte
    {
        DATA = 0x00,
        END_OF_FILE = 0x01,
        EXTENDED_SEGMENT_ADDRESS = 0x02,
        START_SEGMENT_ADDRESS = 0x03,
        EXTENDED_LINEAR_ADDRESS = 0x04,
        START_LINEAR_ADDRESS = 0x05,
        INVALID = 0xFF
    }

}
