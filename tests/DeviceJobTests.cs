/*
 * Drives each device job end to end against one connected unit: settings read, write and save, the
 * clock and due dates, calibration polling, alarm actions and log resets, log downloads through
 * FlashDumpManager as binary, text, CSV and byte list, firmware update through the bootloader, and
 * FTDI EEPROM programming. The constructor connects the singleton PGAPort and Dispose disconnects
 * it, so tests share no open link but do share the unit's stored state. Connect and FeedLogs are
 * internal so the other test classes reuse them, and logs fed by FeedLogs only appear after
 * Connect runs again. Background jobs are waited on by pumping the message loop through
 * ScreenTests.PumpUntil.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Lorrotro.Comms.FTDI;
using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Utils.STM32F10XBootloader;
using Xunit;

namespace Lorrotro.Tests
{
  /// <summary>
  /// The device jobs, run against the FTD2XX stand-in of stubs/ftd2xx and its simulated unit.
  /// </summary>
  public class DeviceJobTests : IDisposable
  {
    /// <summary>
    /// The port is a process-wide singleton, so every test class here drives the same object and
    /// none can assume it starts disconnected.
    /// </summary>
    readonly PGAPort Port = PGAPort.GetInstance;

    public DeviceJobTests()
    {
      Connect(Port);
    }

    public void Dispose()
    {
      Port.Disconnect();
    }

    /// <summary>
    /// Rescans the FTDI devices, takes the first entry that reports itself a PGA unit and connects
    /// to it. Disconnecting first makes this work whether or not the port is already open, which is
    /// how tests pick up freshly fed logs or a newly programmed serial number.
    /// </summary>
    internal static void Connect(PGAPort Port)
    {
      PGADeviceManager.GetInstance().RefreshDeviceList();
      PGADeviceID unit = PGADeviceManager.GetInstance().AvailablePGADeviceList.Find(d => d.IsPGADevice);
      Port.Disconnect();
      Port.Connect(unit);
    }

    [Fact]
    public void FindsAndConnectsTheUnit()
    {
      // Exactly one unit must be listed, and comparing serial numbers ties that entry to the
      // connection the constructor opened.
      PGADeviceManager.GetInstance().RefreshDeviceList();
      List<PGADeviceID> units = PGADeviceManager.GetInstance().AvailablePGADeviceList;
      Assert.Single(units);
      Assert.True(units[0].IsPGADevice);
      Assert.Equal(PGADeviceID.PGAVID, units[0].FTDIVendorID);
      Assert.Equal(10, units[0].FTDISerialNumber.Length);
      Assert.True(Port.IsConnected);
      Assert.Equal(units[0].FTDISerialNumber, Port.CurrentDeviceID.FTDISerialNumber);
    }

    [Fact]
    public void WritesSavesAndReadsBackAllSettings()
    {
      // These values describe the unit's known starting state and are checked before anything is
      // changed.
      PGASettings settings = PGACommsActions.ReadAllDeviceSettings(Port);
      Assert.Equal(9, settings.ReleaseVersion);
      Assert.Equal(AspidaDeviceType.ASPIDA_SUB, settings.DeviceType);
      Assert.Equal("PGA0001", settings.SerialNum);
      Assert.True(settings.Sensors[0].Enabled && settings.Sensors[1].Enabled);

      // Ticks modulo 100000 give names from "U0" to "U99999", so one run almost never writes the
      // same name as the run before it and a stale read cannot pass.
      string user = "U" + DateTime.Now.Ticks % 100000;
      settings.UserNames[2] = user;
      // Toggling between two rates means the written rate always differs from whatever the unit
      // held before.
      settings.LogRate = settings.LogRate == LoggingRate.LR_30M ? LoggingRate.LR_5M : LoggingRate.LR_30M;
      LoggingRate rate = settings.LogRate;
      settings.Sensors[1].Alarms[3].Setpoint = 19.5f;
      settings.Sensors[1].Alarms[3].Direction = PGAAlarmDirection.LOW_GOING;
      PGACommsActions.WriteAllDeviceSettings(Port, settings);
      PGACommsActions.SaveAllSettings(Port);

      // The values are blanked before the read so the asserts that follow cannot pass on what was
      // only set locally.
      settings.UserNames[2] = "";
      settings.Sensors[1].Alarms[3].Setpoint = 0;
      settings = PGACommsActions.ReadAllDeviceSettings(Port);
      Assert.Equal(user, settings.UserNames[2]);
      Assert.Equal(rate, settings.LogRate);
      Assert.Equal(19.5f, settings.Sensors[1].Alarms[3].Setpoint);
      Assert.Equal(PGAAlarmDirection.LOW_GOING, settings.Sensors[1].Alarms[3].Direction);
    }

    [Fact]
    public void SetsTheClockAndAReplacementDueDate()
    {
      DateTime clock = new DateTime(2024, 5, 6, 7, 8, 9);
      PGACommsActions.WriteDateTime(Port, clock);
      Assert.Equal(clock, PGACommsActions.ReadDateTime(Port));

      DateTime due = new DateTime(2027, 1, 1);
      PGACommsActions.WriteSensorReplacementDueDateTime(Port, PGASensorID.SENSOR_2, due);
      Assert.Equal(due, PGACommsActions.ReadSensorReplacementDueDateTime(Port, PGASensorID.SENSOR_2));
    }

    [Fact]
    public void CalibratesASensor()
    {
      // Requests a high-point calibration of sensor 2 with 20.5 and 1013. The result arrives
      // later, so the status is polled afterwards.
      PGACommsActions.SendCalibrationRequest(Port, PGASensorID.SENSOR_2, PGACalType.HIGH_CAL, 20.5f, 1013f);
      PGACalStatus status;
      int polls = 0;
      // The loop has no bound of its own. polls counts the pending answers, and requiring at least
      // one shows the request did not finish at once.
      while ((status = PGACommsActions.ReadCalibrationStatus(Port, PGASensorID.SENSOR_2)) == PGACalStatus.CAL_PENDING)
        polls++;
      Assert.Equal(PGACalStatus.CAL_SUCCESS, status);
      Assert.True(polls > 0);
      // After success, both the live reading and the stored high calibration point equal the
      // requested 20.5.
      Assert.Equal(20.5f, PGACommsActions.PollSensor(Port, PGASensorID.SENSOR_2));
      Assert.Equal(20.5f, PGACommsActions.ReadCalValue(Port, PGASensorID.SENSOR_2, PGACalpointID.CALPOINT_HI));
    }

    [Fact]
    public void AlarmActionsLogResetsAndDeviceReset()
    {
      // The alarm actions are only checked not to throw. The resets are checked through the log
      // headers that follow.
      PGACommsActions.ActivateTestAlarm(Port, PGAAlarmOutput.ERROR_BEEP, 5);
      PGACommsActions.SupressGasAlarms(Port);
      PGACommsActions.ResetDatalog(Port);
      PGACommsActions.ResetFaultLog(Port);
      PGALogHeader data = PGACommsActions.ReadDataLogHeader(Port);
      PGALogHeader faults = PGACommsActions.ReadFaultLogHeader(Port);
      // After a reset, a log's next write address is back at its block start, meaning the log is
      // empty. The data log and the fault log sit in different blocks.
      Assert.Equal(data.LogBlockBegin, data.NewLogAddress);
      Assert.Equal(faults.LogBlockBegin, faults.NewLogAddress);
      Assert.NotEqual(data.LogBlockBegin, faults.LogBlockBegin);

      // After a reset the unit must still answer a device type read with its usual type.
      PGACommsActions.ResetDevice(Port);
      Assert.Equal(AspidaDeviceType.ASPIDA_SUB, PGACommsActions.ReadDeviceType(Port));
    }

    static string TempFile(byte[] data)
    {
      string path = Path.GetTempFileName();
      File.WriteAllBytes(path, data);
      return path;
    }

    /// <summary>
    /// Points a configured job at the singleton port and at external flash, and gives it a temp
    /// output file unless it collects bytes in memory. It then starts the job and pumps until it
    /// completes or fails. An empty ErrorMessage is the success check, and the job is returned so
    /// the caller can inspect its output.
    /// </summary>
    static FlashDumpManager Dump(FlashDumpManager dump)
    {
      dump.Port = PGAPort.GetInstance;
      dump.Location = PGAFlashReadMemoryLocation.EXTERNAL_FLASH;
      if (dump.OutputType != FlashDumpOutputType.BYTE_LIST)
        dump.DumpFilePath = Path.GetTempFileName();
      dump.StartDump();
      ScreenTests.PumpUntil(() => dump.DumpComplete || dump.DumpFailed);
      Assert.Equal("", dump.ErrorMessage);
      return dump;
    }

    /// <summary>
    /// Feeds the stand-in two data log records and two fault log entries, read at the next
    /// connection, and gives back the data log's bytes.
    /// </summary>
    internal static byte[] FeedLogs()
    {
      // Two 32-byte slots make 64 bytes, the gap between LogBlockBegin and NewLogAddress that the
      // download test asserts.
      byte[] records = new byte[64];
      // The record is 27 bytes, so the last 5 bytes of each slot stay zero.
      byte[] record = { 0x80, 0x51, 0x01, 0x00, 0x01, 0x00, 0x00, 0xA0, 0x3F, 0x00, 0x00, 0x00, 0x3F, 0x33, 0x33, 0xA7, 0x41,
                        0, 0, 0, 0, 0x00, 0x40, 0x7D, 0x44, 0x01, 0x02 };
      record.CopyTo(records, 0);
      record.CopyTo(records, 32);
      // The second copy differs only in its first byte, which lets the text dump test find the
      // second slot.
      records[32] = 0xBC;
      // Holds two 8-byte fault entries, which the tests read as the same fault first set and then
      // cleared.
      byte[] faults = { 0x80, 0x51, 0x01, 0x00, 0x03, 0x01, 0x07, 0x01, 0xBC, 0x51, 0x01, 0x00, 0x03, 0x00, 0x07, 0x01 };
      // Each environment variable names a temp file holding the bytes to load.
      Environment.SetEnvironmentVariable("FTD2XX_STUB_DATALOG", TempFile(records));
      Environment.SetEnvironmentVariable("FTD2XX_STUB_FAULTLOG", TempFile(faults));
      return records;
    }

    [Fact]
    public void DownloadsTheLogsToFilesAndAByteList()
    {
      // The unit only loads the fed logs on connecting, so the port is reconnected first.
      byte[] records = FeedLogs();
      Connect(Port);
      PGASettings settings = PGACommsActions.ReadAllDeviceSettings(Port);
      PGALogHeader data = PGACommsActions.ReadDataLogHeader(Port);
      // 64 bytes were loaded, the two 32-byte slots.
      Assert.Equal(data.LogBlockBegin + 64, data.NewLogAddress);

      // EndAddress is inclusive: NewLogAddress - 1 is the last written byte, so exactly the 64 fed
      // bytes reach the binary file.
      FlashDumpManager binary = Dump(new FlashDumpManager { OutputType = FlashDumpOutputType.BINARY_FILE, StartAddress = data.LogBlockBegin, EndAddress = data.NewLogAddress - 1 });
      Assert.Equal(records, File.ReadAllBytes(binary.DumpFilePath));

      // Starting at the second slot, the text output must hold a line for offset 0x20 that begins
      // with the altered first byte BC.
      FlashDumpManager ascii = Dump(new FlashDumpManager { OutputType = FlashDumpOutputType.ASCII_FILE, StartAddress = data.LogBlockBegin + 32, EndAddress = data.NewLogAddress - 1 });
      Assert.Contains("\r\n00000020 32 BC5101000100", File.ReadAllText(ascii.DumpFilePath));

      // The CSV layout depends on the device settings and on the log format version read from the
      // unit. A header plus two records gives 3 lines.
      FlashDumpManager csv = Dump(new FlashDumpManager { OutputType = FlashDumpOutputType.CSV_DATALOG_FILE, StartAddress = data.LogBlockBegin, EndAddress = data.NewLogAddress - 1,
                                                         DeviceSettings = settings, LogFormatVersion = PGACommsActions.ReadDataLogFormatVersion(Port) });
      string[] lines = File.ReadAllLines(csv.DumpFilePath);
      Assert.Equal(3, lines.Length);
      Assert.StartsWith("Date&Time,User ID,CO2(%),CO2 TWA(%),CO2 Alarm,O2(%)", lines[0]);
      Assert.Equal("2000-01-02 00:01:00,ALICE,1.25,0.50,ALM_1,20.90,-,1013,ALM", lines[2]);

      PGALogHeader header = PGACommsActions.ReadFaultLogHeader(Port);
      // Reads the fault log into memory with the DUMP mechanic in 12-byte pieces, bounded by the
      // fault block. The 16 fed bytes therefore take more than one piece.
      FlashDumpManager list = Dump(new FlashDumpManager { OutputType = FlashDumpOutputType.BYTE_LIST, Readmechanic = FlashReadMechanic.DUMP, DownloadBlockSize = 12,
                                                          LowerAddressBound = header.LogBlockBegin, UpperAddressBound = header.LogBlockEnd,
                                                          StartAddress = header.LogBlockBegin, EndAddress = header.NewLogAddress - 1 });
      List<PGAFaultLogEntry> log = PGAFaultLogParser.GetFaultLogFromByteList(list.DataByteList);
      Assert.Equal(2, log.Count);
      Assert.True(log[1].FaultCleared);
      Assert.Equal(7, log[0].FaultParameter);
    }

    [Fact]
    public void UpdatesTheFirmware()
    {
      string hex = Path.GetTempFileName();
      // In Intel HEX this holds an extended linear address record for 0x0800, 16 bytes at offset
      // 0, 4 bytes at 0x10, a start address record and the end record, so 20 bytes from
      // 0x08000000.
      File.WriteAllText(hex, ":020000040800F2\n:10000000000102030405060708090A0B0C0D0E0F78\n:04001000AABBCCDDDE\n:0400000508000101ED\n:00000001FF\n");
      BootloadManager update = new BootloadManager(Port, hex);
      update.StartBootload();
      ScreenTests.PumpUntil(() => update.Complete || update.Failed);
      Assert.True(update.Complete);

      // The flash is read in device comms mode, so the port is switched back after the update.
      Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
      // Reads 21 bytes, one past the 20-byte image, and that extra byte must read 0xFF.
      byte[] flash = PGAFlashReader.ReadFlash(Port, PGAFlashReadMemoryLocation.INTERNAL_FLASH, 0x08000000, 21);
      Assert.Equal(new byte[] { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 0xAA, 0xBB, 0xCC, 0xDD, 0xFF }, flash);

      // Enters bootloader mode directly and drives the STM32 bootloader itself. Initialise and Get
      // are issued before the memory commands.
      new BootLoadControl(Port).SetToBootloadMode();
      Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);
      STM32F10XBootloader loader = new STM32F10XBootloader(Port.PortDevice);
      loader.Initialise();
      loader.Get();
      // A 256-byte block at 0x0807FF00 with only its last byte set must read back unchanged. The
      // unit is then returned to its application.
      byte[] top = new byte[256];
      top[255] = 0x5A;
      loader.WriteMemory(0x0807FF00, 256, top);
      Assert.Equal(top, loader.ReadMemory(0x0807FF00, 256));
      new BootLoadControl(Port).ReturnFromBootloadMode();
    }

    [Fact]
    public void ProgramsTheFTDIEeprom()
    {
      // 1000000000 plus ticks modulo 1000000000 ranges from 1000000000 to 1999999999, always 10
      // digits, the length FindsAndConnectsTheUnit expects.
      string serial = (1000000000 + DateTime.Now.Ticks % 1000000000).ToString();
      Port.ConfigureFTDI_EEEPROM(serial);
      // After the reset the unit must reappear under its new serial within the 1000 wait. The port
      // then reconnects and must report that serial.
      Port.ResetFTDI();
      Assert.True(FTDIPort.WaitForReconnectBySerial(serial, 1000));
      Connect(Port);
      Assert.Equal(serial, Port.CurrentDeviceID.FTDISerialNumber);
    }
  }
}
