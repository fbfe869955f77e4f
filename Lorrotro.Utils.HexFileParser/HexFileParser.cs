/*
 * Summarizes a hex text file, or a caller's stream, in one line-by-line pass into a HexFileHeader:
 * record count, total data bytes, the lowest data address and the address one past the highest.
 * Each line is decoded and checksum-checked by HexRecordInterpreter.GetRecordInfo. Extended linear
 * address records supply the upper 16 address bits, which are added to every later data record's
 * address. A constructor creates the reader and GetFileInfo consumes it without rewinding, so a
 * second call starts at the end of input and finds no lines.
 */
using System;
using System.IO;

namespace Lorrotro.Utils.HexFileParser
{
    public class HexFileParser
    {
        /// <summary>
        /// Both constructors set this reader and GetFileInfo reads it to the end; nothing resets
        /// its position.
        /// </summary>
        private StreamReader _StreamReader = null;

        public HexFileParser(string Filepath)
        {
            byte[] FileContent = null;
            MemoryStream MemStream = null;

            try
            {
                // A missing file is reported before any read. This error and any read error are
                // rethrown as a plain Exception that keeps only the original message.
                if (!File.Exists(Filepath))
                    throw new ApplicationException("File does not exist");

                _FilePath = Filepath;

                // The whole file is read into memory, so parsing works on a MemoryStream and no
                // file handle stays open after construction.
                FileContent = File.ReadAllBytes(Filepath);

                MemStream = new MemoryStream(FileContent);
                _StreamReader = new StreamReader(MemStream);
            }
            catch (Exception excp)
            {
                throw new Exception("Error. Cannot construct Hex File Parser: " + excp.Message);
            }
        }

        /// <summary>
        /// The reader starts at the stream's current position, so lines before that position are
        /// never seen.
        /// </summary>
        public HexFileParser(MemoryStream MemStream) 
        {
            _StreamReader = new StreamReader(MemStream);
        }

        private string _FilePath = "";
        
        public HexFileHeader GetFileInfo()
        {
            HexFileHeader Info = new HexFileHeader();
            string Line = null;
            HexRecord Record = null;
            UInt32 ExtendedAddress = 0;
            UInt32 Address = 0;
            // These start at opposite extremes so the first data record sets both. With no data
            // records the header reports 0xFFFFFFFF and 0.
            UInt32 FirstDataAddress = 0xFFFFFFFF;
            UInt32 LastDataAddress = 0x00000000;

            try
            {
                Info.NoOfRecords = 0;

                while ((Line = _StreamReader.ReadLine()) != null)
                {
                    // Every line is counted, including the end-of-file record. A blank line fails
                    // verification and aborts the whole scan.
                    Info.NoOfRecords++;

                    Record = HexRecordInterpreter.GetRecordInfo(Line);

                    switch (Record.Type)
                    {
                        case HexRecordType.DATA:
                            Info.NoOfProgramBytes += Record.ByteCount;

                            // Example: after an extended linear address record holding 0x0001, a
                            // data record at 0x2000 lands at 0x00012000.
                            Address = ExtendedAddress + Record.Address;

                            if (Address < FirstDataAddress) 
                                FirstDataAddress = Address;

                            // LastDataAddress is one past the final byte, so 16 bytes at 0x2000
                            // give 0x2010. The sum is formed as a long so the comparison itself
                            // cannot wrap.
                            if (((long)Address + Record.ByteCount) > LastDataAddress)
                                LastDataAddress = (uint)(Address + Record.ByteCount);
                            break;
                        case HexRecordType.START_LINEAR_ADDRESS:
                            if(Record.Data.Length != 4)
                                throw new ApplicationException("Incorrect data length in start linear address record");
                            break;
                        case HexRecordType.EXTENDED_LINEAR_ADDRESS:
                            if (Record.Data.Length != 2)
                                throw new ApplicationException("Incorrect data length in start linear address record");
                            // The two data bytes become the upper half of the 32-bit address: 0x12
                            // and 0x34 give 0x1234 and then 0x12340000. The value applies to every
                            // data record until the next such record.
                            ExtendedAddress = Record.Data[0];
                            ExtendedAddress = (UInt32)(ExtendedAddress << 8);
                            ExtendedAddress |= Record.Data[1];
                            ExtendedAddress = (UInt32)(ExtendedAddress << 16);
                            break;
                        case HexRecordType.END_OF_FILE:
                            break;
                        // Segment address types 2 and 3 are valid record types but end up here and
                        // stop the scan.
                        default:
                            throw new ApplicationException("Currently unsupported record type\n" + Line);
                    }
                }

                Info.FirstDataAddress = FirstDataAddress;
                Info.LastDataAddress = LastDataAddress;
            }
            catch (Exception excp)
            {
                // Closing the reader also closes the underlying stream, including one passed in by
                // the caller, so the instance cannot be used again after a failure.
                _StreamReader.Close();
                throw new ApplicationException("Error getting hex file info header", excp);
            }

            return Info;
        }

    }

    public class HexFileHeader
    {
        public int NoOfRecords
        {
            get { return _NoOfRecords; }
            set { _NoOfRecords = value; }
        }

        public int NoOfProgramBytes
        {
            get { return _NoOfProgramBytes; }
            set { _NoOfProgramBytes = value; }
        }

        public UInt32 FirstDataAddress
        {
            get { return _FirstDataAddress; }
            set { _FirstDataAddress = value; }
        }

        public UInt32 LastDataAddress
        {
            get { return _LastDataAddress; }
            set { _LastDataAddress = value; }
        }

        private int _NoOfRecords = 0;
        private int _NoOfProgramBytes = 0;
        private UInt32 _FirstDataAddress = 0;
        private UInt32 _LastDataAddress = 0;
    }


}
