/*
 * Programs a device's flash from an Intel HEX image held in memory, running the whole sequence on
 * a BackgroundWorker so the caller can poll Progress, Status, Failed, Complete and Cancelled.
 * StartBootload checks the image header and starts the worker. The worker drives the boot and
 * reset pins into the bootloader, erases either all flash or just the pages the image reaches,
 * then streams the HEX records, packing contiguous data into a buffer that is written in chunks.
 * When EraseFaultLog is set it then restarts the device and sends a fault log reset message in
 * normal comms mode. The completion handler drives the pins back out of bootload mode and turns
 * the worker's boolean result into the Failed or Complete flag.
 */
using System;
using System.ComponentModel;
using System.IO;
using Lorrotro.Utils.STM32F10XBootloader;
using Lorrotro.Utils.HexFileParser;


namespace Lorrotro.Products.PGA.Comms
{
    public class BootloadManager
    {
        /// <summary>
        /// Bootloader protocol driver bound to the same port device as _Port; every erase and write
        /// command in the worker goes through it.
        /// </summary>
        STM32F10XBootloader _STBL;
        PGAPort _Port;
        BootLoadControl _BLControl;
        /// <summary>
        /// Header from the last StartBootload; the worker uses NoOfProgramBytes as the progress
        /// denominator and LastDataAddress to size a partial erase.
        /// </summary>
        HexFileHeader _HexHeader;

        /// <summary>
        /// Whole HEX file text, parsed once for the header and read again from position 0 by the
        /// worker, then closed at the end of every worker run whatever its outcome.
        /// </summary>
        MemoryStream _MemStream;

        /// <summary>
        /// Erasing works in 1024-byte pages.
        /// </summary>
        const int NO_OF_BYTES_PER_PAGE = 1024;

        /// <summary>
        /// These fields are set from ProgressChanged, CancelBootload and the completion handler;
        /// the public getters exist so the caller can poll them.
        /// </summary>
        int _Progress;
        String _Status = "";
        bool _Failed;
        bool _Complete;
        /// <summary>
        /// Set directly by CancelBootload, so it reads true before the worker has noticed the
        /// cancellation request.
        /// </summary>
        bool _Cancelled;
        bool _EraseAllFlash;
        bool _EraseFaultLog;

        public int Progress
        {
            get { return _Progress; }
        }
        public String Status
        {
            get { return _Status; }
        }
        public bool Failed
        {
            get { return _Failed; }
        }
        public bool Complete
        {
            get { return _Complete; }
        }
        public bool Cancelled
        {
            get { return _Cancelled; }
        }

        /// <summary>
        /// Chooses a full EraseAll over erasing only the pages from the bottom of flash up to the
        /// image's last data address; it is read when the worker runs, not when it is set.
        /// </summary>
        public bool EraseAllFlash
        {
            get { return _EraseAllFlash; }
            set { _EraseAllFlash = value; }
        }

        /// <summary>
        /// When true, the worker restarts the device after programming and sends a fault log reset
        /// message; an error there makes the whole run report failed.
        /// </summary>
        public bool EraseFaultLog
        {
            get { return _EraseFaultLog; }
            set { _EraseFaultLog = value; }
        }
        

        String _FilePath = "";
        BackgroundWorker _BootBGW = new BackgroundWorker();


        /// <summary>
        /// Reads the whole file into a MemoryStream up front. Any error, including a missing file,
        /// is rethrown as an ApplicationException whose message carries the original text but not
        /// the original exception.
        /// </summary>
        public BootloadManager(PGAPort port, String filePath)
        {
            try
            {
                if (System.IO.File.Exists(filePath) == false)
                {
                    throw new ApplicationException("File does not exist.");
                }

                _FilePath = filePath;

                // Load hex file int memory stream.
                MemoryStream MS = new MemoryStream(System.IO.File.ReadAllBytes(filePath));
                SharedConstruction(port, MS);
                
            }
            catch (Exception err)
            {
                throw new ApplicationException("Error constructing Bootload Manager: " + err.Message);
            }
        }

        /// <summary>
        /// Takes an image already in memory; from here the manager closes this stream when the
        /// worker finishes.
        /// </summary>
        public BootloadManager(PGAPort port, MemoryStream memStream)
        {
            SharedConstruction(port, memStream);
        }

        /// <summary>
        /// Creates the pin controller and bootloader driver around the port and wires the worker's
        /// events; both constructors go through it, and progress reporting and cancellation are
        /// enabled here so the worker can use them.
        /// </summary>
        public void SharedConstruction(PGAPort port, MemoryStream memStream)
        {
            _Port = port;
            _BLControl = new BootLoadControl(_Port);
            _STBL = new STM32F10XBootloader(port.PortDevice);

            _MemStream = memStream; //Generate stream reader for hex data in memory

            _BootBGW.DoWork += new DoWorkEventHandler(BootBGW_DoWork);
            _BootBGW.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BootBGW_RunWorkerCompleted);
            _BootBGW.ProgressChanged += new ProgressChangedEventHandler(BootBGW_ProgressChanged);

            _BootBGW.WorkerReportsProgress = true;
            _BootBGW.WorkerSupportsCancellation = true;
        }



        /// <summary>
        /// Checks the image before starting anything: it must contain program bytes and the worker
        /// must be idle. Returns as soon as the worker is started, and every failure, including
        /// those two checks, surfaces as an ApplicationException wrapping the cause.
        /// </summary>
        public void StartBootload()
        {
            try
            {
                // The parser reads _MemStream from wherever it stands; the worker resets the
                // position itself before reading records.
                HexFileParser HexParser = new HexFileParser(_MemStream);


                _HexHeader = HexParser.GetFileInfo();

                // Zero program bytes would also make every progress calculation in the worker
                // divide by zero.
                if (_HexHeader.NoOfProgramBytes <= 0)
                {
                    throw new ApplicationException("No program bytes in hex file.");
                }

                if (_BootBGW.IsBusy)
                {
                    throw new ApplicationException("Could not start backround thread. Thread is busy.");
                }

                _BootBGW.RunWorkerAsync();


            }
            catch (Exception err)
            {
                throw new ApplicationException("Error beginning boot load sequence", err);
            }

        }

        /// <summary>
        /// Only asks the worker to stop; the record loop checks CancellationPending once per
        /// record, so buffered data not yet written is dropped, and the completion handler then
        /// leaves Complete false.
        /// </summary>
        public void CancelBootload()
        {
            _BootBGW.CancelAsync();
            _Cancelled = true;
        }


        /// <summary>
        /// Unlike the background run, these three helpers switch the port to bootloader comms but
        /// do not drive the boot and reset pins through BootLoadControl.
        /// </summary>
        public void Initialise()
        {
            _Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);
            _STBL.Initialise();
            _STBL.Get();
            _STBL.GetVersionAndReadProtectionStatus();
        }

        public void EraseFlash()
        {
            _Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);
            _STBL.EraseAll();
        }

        /// <summary>
        /// Writes four fixed bytes at the lowest flash address and reads ten bytes back from the
        /// same address, returning them for the caller to compare.
        /// </summary>
        public Byte[] Test()
        {
            _Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);


            Byte[] wdata = { 0xAB, 0xCD, 0x12, 0x34 };
            _STBL.WriteMemory(STM32F10XBootloader.MIN_FLASH_ADDRESS, 4, wdata);

            Byte[] readBack = _STBL.ReadMemory(STM32F10XBootloader.MIN_FLASH_ADDRESS, 10);

            return readBack;
        }

        /// <summary>
        /// Reports its outcome through e.Result as a boolean: true when the record loop ends and
        /// the optional fault log reset succeeds, false when any step throws, since the catch
        /// swallows the exception.
        /// </summary>
        void BootBGW_DoWork(object sender, DoWorkEventArgs e)
        {
            StreamReader MemStreamReader = null;
            bool DataLoadComplete = false; //flag to indicate file read is complete
            String Line = "";
            HexRecord Record;

            UInt32 BaseAddress = 0; //hex file record offset (most sign. nibble)
            UInt32 WriteAddress = 0; //non-volitile memory start address for load
            UInt32 AbsAddress = 0;   //hex file record data write address
            UInt32 AbsAddressEnd = 0; //hex file record data write end address
            int PagesRequired;
            int PageCounter;
            int i;
            byte[] PageNos;
            // Collects contiguous record data for one WriteMemory call; its length is the most the
            // bootloader driver accepts in one write.
            byte[] PageWriteBuffer = new byte[STM32F10XBootloader.MAX_READ_WRITE_BYTES]; //write data must be from 1 to 256 bytes in size
            UInt32 BytesInBuffer = 0; //count of bytes written to buffer
            // True until the first data record is buffered, so the gap and overlap test against
            // AbsAddressEnd is skipped for that record.
            bool EnterFlag = true;   //flag indicating first data byte

            int Progress = 0;
            int ProgramBytesWritten = 0;

            Boolean ReturnCode = true;

            try
            {
                //update progress
                Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);

                //initialise all the bootname protocol on the device
                _BootBGW.ReportProgress(1, "Initialising bootloader");
                _Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);
                // The port is switched before the pins are driven, and Initialise and Get only
                // follow once the device has been put in its bootloader; SetToBootloadMode blocks
                // for about four seconds.
                _BLControl.SetToBootloadMode();

                _STBL.Initialise();
                _STBL.Get();


                Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                _BootBGW.ReportProgress(0, "Erasing flash");


                //Erase device flash
                if (_EraseAllFlash)
                {
                    _STBL.EraseAll();
                }
                else
                {

                    //erase just required pages
                    if ( ( _HexHeader.LastDataAddress - STM32F10XBootloader.MIN_FLASH_ADDRESS) % NO_OF_BYTES_PER_PAGE  == 0 )
                    {
                        PagesRequired = (int)(_HexHeader.LastDataAddress - STM32F10XBootloader.MIN_FLASH_ADDRESS) / NO_OF_BYTES_PER_PAGE;

                    }
                    else
                    {
                        PagesRequired = (int)(_HexHeader.LastDataAddress - STM32F10XBootloader.MIN_FLASH_ADDRESS) / NO_OF_BYTES_PER_PAGE + 1;
                    }

                    // Pages are numbered from 0 at the bottom of flash, so this list runs upward
                    // from the first page.
                    PageNos = new byte[PagesRequired];

                    for (PageCounter = 0; PageCounter < PagesRequired; PageCounter++)
                    {
                        PageNos[PageCounter] = (byte)PageCounter;
                    }
                    //erase only required pages.
                    _STBL.Erase(PagesRequired, PageNos);

                }
               

                // Buffer and its count are cleared before the records are replayed from the start
                // of the stream.
                for (i = 0; i < PageWriteBuffer.Length; i++)
                {
                    PageWriteBuffer[i] = 0;
                }

                BytesInBuffer = 0;

                
                EnterFlag = true;

                // Rewind since header parsing in StartBootload used the same stream.
                _MemStream.Position = 0;
                MemStreamReader = new StreamReader(_MemStream); // reset stream reader.

                Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                _BootBGW.ReportProgress(0, "Writing program data");

                //start load and program
                while ((!DataLoadComplete) && (!_BootBGW.CancellationPending))
                {

                    //Check for end of stream
                    if ((Line = MemStreamReader.ReadLine()) == null)
                    {
                        throw new ApplicationException("Unexpected end of file");
                    }

                    //read next record
                    Record = HexRecordInterpreter.GetRecordInfo(Line);

                    switch (Record.Type)
                    {
                        case HexRecordType.START_LINEAR_ADDRESS:

                            // Four data bytes are combined most significant first, so {0x08, 0x00,
                            // 0x01, 0x00} gives 0x08000100; this becomes both the base for later
                            // data records and the current address.
                            Int32 StartAddress = ((Record.Data[0] << 8 | Record.Data[1]) << 8 | Record.Data[2]) << 8 | Record.Data[3];

                            BaseAddress = (UInt32)StartAddress;
                            AbsAddress = (UInt32)StartAddress;

                            break;

                        case HexRecordType.EXTENDED_LINEAR_ADDRESS:

                            // Upper 16 address bits from two data bytes: {0x08, 0x00} gives
                            // 0x08000000, which is added to each later data record's 16-bit
                            // address.
                            BaseAddress = Record.Data[0];
                            BaseAddress = BaseAddress << 8;
                            BaseAddress |= Record.Data[1];
                            BaseAddress = BaseAddress << 16;

                            break;

                        case HexRecordType.END_OF_FILE:
                            // Flushes whatever is still buffered, since data is only written when
                            // the buffer would overflow, a gap appears or the file ends.
                            DataLoadComplete = true;

                            if (BytesInBuffer > 0)
                            {
                                _STBL.WriteMemory(WriteAddress, (int)BytesInBuffer, PageWriteBuffer);

                                ProgramBytesWritten += (int)BytesInBuffer;
                                BytesInBuffer = 0;

                                Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                                _BootBGW.ReportProgress(Progress, "Writing program data");
                            }

                            break;

                        case HexRecordType.DATA:

                            // A single record must fit in the buffer on its own, because records
                            // are never split across writes.
                            if (Record.ByteCount <= PageWriteBuffer.Length)
                            {

                                //load program bytes to device
                                if (Record.ByteCount != Record.Data.Length)
                                {
                                    throw new ApplicationException("Data length and byte count do not match.");
                                }

                                AbsAddress = BaseAddress + Record.Address;
                                // An empty buffer starts a new write block at this record's
                                // address.
                                if (BytesInBuffer == 0)
                                {
                                    WriteAddress = AbsAddress;
                                }
                                //prevents loading large bytes counts in one go
                                if ((BytesInBuffer + (UInt32)Record.ByteCount > PageWriteBuffer.Length))
                                {

                                    //write code to device
                                    _STBL.WriteMemory(WriteAddress, (int)BytesInBuffer, PageWriteBuffer);

                                    ProgramBytesWritten += (int)BytesInBuffer;
                                    BytesInBuffer = 0;

                                    Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                                    _BootBGW.ReportProgress(Progress, "Writing program data");

                                    WriteAddress = AbsAddress;
                                }

                                // Records must arrive in rising address order: one starting past
                                // the previous end leaves a gap, so the buffer is flushed and a
                                // new block begins, while one starting before it overlaps and
                                // aborts the run. A record at 0x08000010 after one ending at
                                // 0x0800000F is simply appended.
                                if (!EnterFlag)
                                {
                                    if (AbsAddressEnd + 1 < AbsAddress)
                                    {
                                        _STBL.WriteMemory(WriteAddress, (int)BytesInBuffer, PageWriteBuffer);

                                        ProgramBytesWritten += (int)BytesInBuffer;
                                        BytesInBuffer = 0;

                                        Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                                        _BootBGW.ReportProgress(Progress, "Writing program data");

                                        WriteAddress = AbsAddress;
                                    }
                                    else if (AbsAddressEnd + 1 > AbsAddress)
                                    {
                                        throw new ApplicationException("Data record overlap in hex file");
                                    }
                                }


                                //transfer record contents.
                                foreach (Byte B in Record.Data)
                                {
                                    PageWriteBuffer[BytesInBuffer] = B; // increments write buffer element

                                    BytesInBuffer++;

                                    if (BytesInBuffer > (UInt32)PageWriteBuffer.Length)
                                    {
                                        //should never happen as overflow check is performed earlier
                                        throw new ApplicationException("Write buffer overflow.");
                                    }
                                }
                                EnterFlag = false;

                                // Last address covered by this record, e.g. 16 bytes at 0x08000000
                                // end at 0x0800000F; the next record is checked against it.
                                AbsAddressEnd = (uint)(AbsAddress + Record.ByteCount - 1);
                            }
                            else
                            {
                                throw new ApplicationException("Data record is longer than available write buffer.");
                            }
                            break;



                        default:
                            throw new ApplicationException("Unsupported record type.");

                    };
                }



                // Leaves bootload mode, waits five seconds and resets the fault log over device
                // comms; the completion handler drives the pins out of bootload mode once more
                // afterwards.
                if (_EraseFaultLog)
                {
                    _BLControl.ReturnFromBootloadMode();

                    Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                    _BootBGW.ReportProgress(0, "Waiting for device to retart...");
                    //wait for 5s
                    WaitForDeviceStartup();

                    Progress = (ProgramBytesWritten * 100 / _HexHeader.NoOfProgramBytes);
                    _BootBGW.ReportProgress(0, "Finalising device.");
                    DoResetFaultLog();

                }

                // The stream is closed on both the success and failure paths; the reader is
                // disposed in finally.
                ReturnCode = true;
                _MemStream.Close();
                e.Result = ReturnCode;
                return;
               
            }
            catch
            {
                ReturnCode = false;
                _MemStream.Close(); //close the file
                e.Result = ReturnCode;
                return;
            }
            finally  
            {
                if (MemStreamReader != null)
                {
                    MemStreamReader.Dispose();
                }


            }
        }

        /// <summary>
        /// Sends one fault log reset message over device comms, reads one reply line and checks its
        /// checksum before validating the reply; any failure is rethrown wrapped as an error
        /// erasing the fault log.
        /// </summary>
        private void DoResetFaultLog()
        {
            String Message = "";

            try
            {
                _Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);

                Message = PGACommsMessages.GetFaultlogResetMessage();

                //send fault log reset message
                _Port.SendMessage(Message);

                Message = _Port.ReadLine();
                Message = Message.Trim("\r".ToCharArray());


                if (PGACommsMessages.ValidateMessageChecksum(Message))
                {
                    PGACommsMessages.ValidateFaultlogResetReply(Message);
                }
                else
                {
                    throw new ApplicationException("Message checksum invalid (" + Message + ")");
                }
            }
            catch (Exception err)
            {
                throw new ApplicationException("Error erasing fault log", err);
            }


        }

        /// <summary>
        /// Busy-waits on the wall clock for five seconds, keeping the worker thread spinning rather
        /// than sleeping.
        /// </summary>
        void WaitForDeviceStartup()
        {
            //wait for 5s to allow device to reset
            DateTime StopTime = new DateTime();

            TimeSpan Delay = new TimeSpan(0, 0, 5);

            StopTime = DateTime.Now + Delay;

            do
            {

            } while (DateTime.Now < StopTime);
        }


        /// <summary>
        /// Runs whether the worker succeeded, failed or was cancelled, and first tries to take the
        /// device out of bootload mode; if that throws, the run is marked failed regardless of the
        /// worker's result. A cancelled run that returned true sets neither Failed nor Complete.
        /// </summary>
        void BootBGW_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            BootLoadControl BLControl = new BootLoadControl(_Port);
            //cleanup.
            try
            {
                BLControl.ReturnFromBootloadMode();

                if (!(bool)e.Result)
                {
                    _Failed = true;
                }
                else if (!_Cancelled)
                {
                    _Complete = true;
                }


            }
            catch
            {
                _Failed = true;
            }

        }


        /// <summary>
        /// Copies the reported percentage and status text into the fields behind the public
        /// properties.
        /// </summary>
        void BootBGW_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            _Progress = e.ProgressPercentage; 
            _Status = (string)e.UserState;
        }
    }
}
