/*
 * Reads a range of device memory in blocks and writes it to an ASCII, binary or CSV datalog file,
 * or collects it in an in-memory byte list. The caller sets the port, range, bounds, output type,
 * location and read mechanic through properties, then calls StartDump, which validates them,
 * writes any file header and starts the BackgroundWorker with the first block. Each time a block
 * finishes, the completion handler updates progress and a time estimate, plans the next block and
 * restarts the same worker. This repeats until the byte count is reached, an error is reported or
 * CancelDump is called. A range whose start lies above its end wraps from the upper bound back to
 * the lower bound.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;


namespace Lorrotro.Products.PGA.Comms
{
    public class FlashDumpManager
    {
        /// <summary>
        /// Default address window: the lower bound field starts at 0 and the upper at
        /// MAX_LOG_ADDRESS, and both can be changed through properties.
        /// </summary>
        public const uint MIN_LOG_ADDRESS = 0x00;
        public const uint MAX_LOG_ADDRESS = 0x1FFFFF;

        BackgroundWorker _DumpBGW = new BackgroundWorker();
        PGAPort _Port;
        String _DumpFilePath = "";
        uint _StartAddress;
        uint _EndAddress;
        uint _LowerAddressBound;
        uint _UpperAddressBound = MAX_LOG_ADDRESS;
        /// <summary>
        /// Default block of 0x20 bytes, which is also the largest size StartDump accepts for
        /// POLL reads into a file.
        /// </summary>
        int _DownloadBlockSize = 0x20;
        /// <summary>
        /// Total bytes for the whole range, fixed by StartDump; the dump is complete once
        /// _NoOfBytesRead reaches it.
        /// </summary>
        int _NoOfByteToRead;

        /// <summary>
        /// Bytes covered by every block issued so far, including the one in progress, while
        /// _NextAddress is where the following block starts; both advance when a block is
        /// scheduled, not when it finishes.
        /// </summary>
        int _NoOfBytesRead;
        uint _NextAddress;
        int _Progress;
        bool _DumpComplete;
        bool _DumpCancelled;
        bool _DumpFailed;
        /// <summary>
        /// Estimated from the average rate since _DumpStartTime and updated only between blocks.
        /// </summary>
        TimeSpan _TimeRemaining = new TimeSpan(0);
        DateTime _DumpStartTime;
        /// <summary>
        /// INVALID until set; StartDump rejects it and any value outside the enum.
        /// </summary>
        FlashDumpOutputType _OutputType = FlashDumpOutputType.INVALID;
        PGASettings _DeviceSettings = null;
        PGALogParser _LogParser;
        PGALogFormatVersion _LogFormatVersion;
        PGAFlashReadMemoryLocation _Location = PGAFlashReadMemoryLocation.INVALID;
        /// <summary>
        /// Filled only for BYTE_LIST output; each StartDump begins a new list.
        /// </summary>
        List<Byte> _DataByteList = new List<byte>();
        String _ErrorMessage = "";
        /// <summary>
        /// POLL sends one read request per block; DUMP requests a range and gathers the streamed
        /// replies with retries, and StartDump only allows it for BYTE_LIST output.
        /// </summary>
        FlashReadMechanic _ReadMechanic = FlashReadMechanic.POLL;



        public PGAPort Port
        {
            get { return _Port; }
            set { _Port = value; }
        }
        public String DumpFilePath
        {
            get { return _DumpFilePath; }
            set { _DumpFilePath = value; }
        }
        public uint StartAddress
        {
            get { return _StartAddress; }
            set { _StartAddress = value; }
        }
        public uint EndAddress
        {
            get { return _EndAddress; }
            set { _EndAddress = value; }
        }
        public uint LowerAddressBound
        {
            get { return _LowerAddressBound; }
            set { _LowerAddressBound = value; }
        }
        public uint UpperAddressBound
        {
            get { return _UpperAddressBound; }
            set { _UpperAddressBound = value; }
        }
        public int DownloadBlockSize
        {
            get { return _DownloadBlockSize; }
            set { _DownloadBlockSize = value; }
        }
        public int Progress
        {
            get { return _Progress; }
        }
        public bool DumpComplete
        {
            get { return _DumpComplete; }
        }
        public bool DumpCancelled
        {
            get { return _DumpCancelled; }
        }
        public bool DumpFailed
        {
            get { return _DumpFailed; }
        }
        public TimeSpan TimeRemaining
        {
            get { return _TimeRemaining; }
        }
        public FlashDumpOutputType OutputType
        {
            get { return _OutputType; }
            set { _OutputType = value; }
        }
        public PGAFlashReadMemoryLocation Location
        {
            get { return _Location; }
            set { _Location = value; }
        }
        public List<Byte> DataByteList
        {
            get { return _DataByteList; }
        }
        public String ErrorMessage
        {
            get { return _ErrorMessage; }
        }

        public PGASettings DeviceSettings
        {
            get { return _DeviceSettings; }
            set { _DeviceSettings = value; }
        }

        public PGALogFormatVersion LogFormatVersion
        {
            get { return _LogFormatVersion; }
            set { _LogFormatVersion = value; }
        }

        public FlashReadMechanic Readmechanic
        {
            get { return _ReadMechanic; }
            set { _ReadMechanic = value; }
        }
        

        /// <summary>
        /// Only DoWork and RunWorkerCompleted are wired; progress is computed between blocks
        /// instead of through progress events.
        /// </summary>
        public FlashDumpManager()
        {
            _DumpBGW.DoWork += new DoWorkEventHandler(_DumpBGW_DoWork);
            _DumpBGW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(_DumpBGW_RunWorkerCompleted);
        }

        /// <summary>
        /// All checks run before the worker starts and each raises an ApplicationException; the
        /// result flags are reset only after they pass, so a rejected start leaves the previous
        /// run's flags in place.
        /// </summary>
        public void StartDump()
        {
            FlashReadParameters Params = new FlashReadParameters();

            if ((_DumpFilePath.Length <= 0) && (_OutputType != FlashDumpOutputType.BYTE_LIST))
            {
                throw new ApplicationException("File path for flash dump is invalid.");
            }

            if ((_StartAddress < _LowerAddressBound) || (_StartAddress > _UpperAddressBound))
            {
                throw new ApplicationException("Start address is outside of allowed address range.");
            }

            if ((_EndAddress < _LowerAddressBound) || (_EndAddress > _UpperAddressBound))
            {
                throw new ApplicationException("End address is outside of allowed address range.");
            }

            // The size limit is only enforced when the result is written to a file with POLL;
            // the DUMP mechanic and byte-list output skip this check.
            if ((_DownloadBlockSize > 32) || (_DownloadBlockSize < 1))
            {
                if ( (_ReadMechanic != FlashReadMechanic.DUMP) && (_OutputType != FlashDumpOutputType.BYTE_LIST) )
                { // this value is not used for valid for read via dump.
                    throw new ApplicationException("Invalid block download size");
                }
            }

            if (_Port == null)
            {
                throw new ApplicationException("Cannot Start dump. Port not valid.");
            }

            if (!_Port.IsConnected)
            {
                throw new ApplicationException("Cannot Start dump. Device not connected.");
            }

            if (Enum.IsDefined(typeof(FlashDumpOutputType), _OutputType) == false || _OutputType == FlashDumpOutputType.INVALID)
            {
                throw new ApplicationException("Invalid file ouput type for flash data dump");
            }


            // Calculate number of bytes to read based on address range. Handle wrap around situation.

            if (_StartAddress < _EndAddress)
            {
                _NoOfByteToRead = (int)(_EndAddress - _StartAddress) + 1;
            }
            else if (_StartAddress > _EndAddress)
            {
                _NoOfByteToRead = (int)(_UpperAddressBound - _StartAddress) + 1;
                _NoOfByteToRead += (int)(_EndAddress - _LowerAddressBound) + 1;
            }
            else
            {
                throw new ApplicationException("Start and end address cannot be the same.");
            }

            if (_NoOfByteToRead > (_UpperAddressBound - _LowerAddressBound + 1))
            {
                throw new ApplicationException("Requested number of bytes is greater than no of bytes in valid range.");
            }

            if ((_OutputType != FlashDumpOutputType.BYTE_LIST))
            {
                // DUMP reads are allowed only into the byte list, so file output always uses
                // POLL.
                if( FlashReadMechanic.DUMP == _ReadMechanic )
                {
                    throw new ApplicationException("Dump read cannot be used for this flash read type.");
                }

                StreamWriter FileWriter;

                //work out file header, depending on ouput type.
                //delete existing file
                if (System.IO.File.Exists(_DumpFilePath))
                {
                    System.IO.File.Delete(_DumpFilePath);
                }


                FileWriter = new StreamWriter(System.IO.File.Open(_DumpFilePath, FileMode.OpenOrCreate));


                // ASCII files get a four-line text header, CSV files a datalog header built from
                // the device settings, and binary files none.
                if (_OutputType == FlashDumpOutputType.ASCII_FILE)
                {
                    FileWriter.Write("Path: " + _DumpFilePath + "\r\n");
                    FileWriter.Write("Start add: " + _StartAddress.ToString("X8") + "\r\n");
                    FileWriter.Write("End add: " + _EndAddress.ToString("X8") + "\r\n");
                    FileWriter.Write("Block size: " + _DownloadBlockSize.ToString() + "\r\n");
                }
                else if (_OutputType == FlashDumpOutputType.CSV_DATALOG_FILE)
                {
                    _LogParser = new PGALogParser();

                    if (_DeviceSettings != null)
                    {
                        FileWriter.WriteLine(_LogParser.GetLogHeader(_LogFormatVersion, _DeviceSettings));

                    }
                    else
                    {
                        // The file has already been created and is left empty when this throws.
                        FileWriter.Close();
                        throw new ApplicationException("Cannot parse data log as no device settings have been provided");
                    }
                }

                FileWriter.Close();

            }


            // Set up first read parameters run work manager
            if (_StartAddress < _EndAddress)
            {
                if ((int)(_EndAddress - _StartAddress + 1) < _DownloadBlockSize)
                {
                    Params.NoOfBytes = (int)(_EndAddress - _StartAddress) + 1;
                }
                else
                {
                    Params.NoOfBytes = _DownloadBlockSize;
                }
            }
            else
            {
                if ((int)(_UpperAddressBound - (_StartAddress) + 1) < _DownloadBlockSize)
                {
                    Params.NoOfBytes = (int)(_UpperAddressBound - (_StartAddress)) + 1;
                }
                else
                {
                    Params.NoOfBytes = _DownloadBlockSize;
                }
            }

            Params.ReadAddress = _StartAddress;
            Params.Location = _Location;
            // Cursor and count are advanced for this first block here; the completion handler
            // reads them to plan the next one.
            _NextAddress = (uint)(_StartAddress + Params.NoOfBytes);
            _NoOfBytesRead = Params.NoOfBytes;


            _Progress = 0;
            _DumpComplete = false;
            _DumpCancelled = false;
            _DumpFailed = false;
            // A new list each run, so a list obtained from DataByteList before this call keeps the
            // old data.
            _DataByteList = new List<byte>();
            _DumpStartTime = System.DateTime.Now;

            _DumpBGW.RunWorkerAsync(Params);

        }

        /// <summary>
        /// Only sets the flag: the block being read finishes, then the completion handler stops
        /// scheduling further blocks. The worker itself never checks it.
        /// </summary>
        public void CancelDump()
        {
            _DumpCancelled = true;
        }


        /// <summary>
        /// Reads one block and appends it to the chosen output, reporting through e.Result: an
        /// empty string means success, any other text is the error message with the inner message
        /// appended. Exceptions do not leave this method.
        /// </summary>
        void _DumpBGW_DoWork(object sender, DoWorkEventArgs e)
        {
            FlashReadParameters Params = (FlashReadParameters)e.Argument;
            Byte[] Data = null;
            const int NO_OF_RETRIES = 3;
            int RetryCount = NO_OF_RETRIES;

            try
            {

                if ( FlashReadMechanic.POLL == _ReadMechanic)
                {
                    Data = PGAFlashReader.ReadFlash(_Port, Params.Location, Params.ReadAddress, Params.NoOfBytes);
                }
                else if (FlashReadMechanic.DUMP == _ReadMechanic)
                {
                    // DUMP reads are tried up to three times; the inner exception of the last
                    // failure is passed on.
                    while (RetryCount > 0)
                    {
                        try
                        {
                            Data = PGAFlashReader.ReadFlashDump(_Port, Params.Location, Params.ReadAddress, Params.NoOfBytes);
                            RetryCount = 0;
                        }
                        catch (System.Exception err)
                        {
                            RetryCount--;
                            if (RetryCount <= 0)
                            {
                                throw new ApplicationException("Flash dump read failed.", err.InnerException);
                            }

                        }

                    }


                }
                else
                {
                    throw new ApplicationException("Invalid read mechanic.");
                }




                switch (_OutputType)
                {
                    case FlashDumpOutputType.ASCII_FILE:

                        StreamWriter AsciiWriter = new StreamWriter(System.IO.File.Open(_DumpFilePath, FileMode.Append));
                        AsciiWriter.Write(Params.ReadAddress.ToString("X8") + " " + Params.NoOfBytes.ToString() + " ");

                        foreach (Byte Val in Data)
                        {
                            AsciiWriter.Write(Val.ToString("X2"));
                        }

                        AsciiWriter.Write("\r\n");

                        AsciiWriter.Close();
                        break;

                    case FlashDumpOutputType.BINARY_FILE:

                        BinaryWriter Writer = new BinaryWriter(System.IO.File.Open(_DumpFilePath, FileMode.Append));

                        foreach (Byte Val in Data)
                        {
                            Writer.Write(Val);
                        }

                        Writer.Close();

                        break;

                    case FlashDumpOutputType.CSV_DATALOG_FILE:

                        // Each block becomes at most one CSV line; blocks whose first byte is 0xFF
                        // are skipped.
                        using (StreamWriter CSVWriter = new StreamWriter(System.IO.File.Open(_DumpFilePath, FileMode.Append)))
                        {
                            if (Data[0] != 0xFF)
                            {
                                CSVWriter.WriteLine(_LogParser.GetLogEntry(_LogFormatVersion, _DeviceSettings, Data));
                            }
                        }
                        break;

                    case FlashDumpOutputType.BYTE_LIST:
                        foreach (Byte Val in Data)
                        {
                            _DataByteList.Add(Val);
                        }
                        break;

                    default:
                        throw new Exception();
                }

                e.Result = "";
            }
            catch (System.Exception err)
            {
                e.Result = err.Message;
                if (err.InnerException != null)
                {
                    e.Result += " " + err.InnerException.Message;
                }
            }
        }

        /// <summary>
        /// After each block decides, in this order of priority, whether the dump failed, was
        /// cancelled, is complete or needs another block; only the last case restarts the worker
        /// with new parameters.
        /// </summary>
        void _DumpBGW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            FlashReadParameters Params = new FlashReadParameters();
            try
            {
                _ErrorMessage = (String)e.Result;
                if (_ErrorMessage.Length > 0)
                {
                    _DumpFailed = true;
                }
                else if (_DumpCancelled)
                {
                    _DumpCancelled = true;
                }
                else if (_NoOfBytesRead >= _NoOfByteToRead)
                {
                    _Progress = 100;
                    _DumpComplete = true;
                }
                else
                {
                    //update progress and query info
                    _Progress = 100 * _NoOfBytesRead / _NoOfByteToRead;

                    //update remaining time
                    TimeSpan ElapedTime = (System.DateTime.Now - _DumpStartTime);

                    double Rate = _NoOfBytesRead / ElapedTime.TotalSeconds;
                    double Remaining = (_NoOfByteToRead - _NoOfBytesRead) / Rate;

                    _TimeRemaining = TimeSpan.FromSeconds(Remaining);

                    //check if address needs to wrap around
                    if (_NextAddress > _UpperAddressBound)
                    {
                        _NextAddress = _LowerAddressBound;
                    }

                    //init data read params
				    Params.ReadAddress = _NextAddress;

                
                    //Start Address < end address
                    if (_StartAddress < _EndAddress)
                    {
                        // Not wrapped around to before end address
                        if ((int)(_EndAddress - _NextAddress + 1) < _DownloadBlockSize)
                        {
                            Params.NoOfBytes = (int)(_EndAddress - _NextAddress) + 1;
                        }
                        else
                        {
                            Params.NoOfBytes = _DownloadBlockSize;
                        }
                    }
                    else
                    {
                        // Wrapped range: before the wrap a block stops at the upper bound, after
                        // it at the end address. In the example the second block starts at 0 and
                        // reads 16 bytes up to 0x0F.
                        if ((int)(_UpperAddressBound - (_NextAddress) + 1) < _DownloadBlockSize)
                        {
                            Params.NoOfBytes = (int)(_UpperAddressBound - (_NextAddress)) + 1;
                        }
                        else
                        {
                            //if remaining reads are greater than the block size
                            if ((_EndAddress >= _NextAddress))
                            { 
                                if((int)(_EndAddress - _NextAddress + 1) < _DownloadBlockSize)
                                {
                                    Params.NoOfBytes = (int)(_EndAddress - _NextAddress) + 1;
                                }
                                else
                                {
                                    Params.NoOfBytes = _DownloadBlockSize;
                                }
                            }
                            else //wrapped around to before end address
                            {
                                // Reached when the cursor is still above the end address, before
                                // wrapping, with at least a full block left below the upper bound.
                                Params.NoOfBytes = _DownloadBlockSize;
                            }
                        }
                    }

                    Params.Location = _Location;
                    _NextAddress = (uint)(_NextAddress + Params.NoOfBytes);
                    _NoOfBytesRead = _NoOfBytesRead + Params.NoOfBytes;

                    //take next sample
                    _DumpBGW.RunWorkerAsync(Params);
                }
            }
            catch (System.Exception err)
            {
                // Errors while planning the next block are rethrown from the completion event
                // rather than recorded in ErrorMessage.
                throw new ApplicationException("Error in flash dump background worker, work done.", err);
            }
        }


    }
}
