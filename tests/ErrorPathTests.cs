/*
 * Checks the refusals the device jobs rest on: frame checksums and a message the unit never
 * answers, the bootloader handshake against a unit still running its application, flash dump range
 * checks and a failed read rerun on another memory, parsers rejecting input they cannot read, and
 * the firmware age rule. It opens the shared singleton port through DeviceJobTests.Connect and
 * disconnects it in Dispose.
 */
using System;
using System.IO;
using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Utils.HexFileParser;
using Lorrotro.Utils.STM32F10XBootloader;
using Xunit;

namespace Lorrotro.Tests
{
  /// <summary>
  /// The rules and refusals the jobs rest on.
  /// </summary>
  public class ErrorPathTests : IDisposable
  {
    readonly PGAPort Port = PGAPort.GetInstance;

    public ErrorPathTests()
    {
      DeviceJobTests.Connect(Port);
    }

    public void Dispose()
    {
      Port.Disconnect();
    }

    [Fact]
    public void FramesAreCheckedAndASilentUnitFailsAfterRetries()
    {
      // A frame that changes one character fails its checksum, and a frame too short to carry a
      // checksum is refused.
      Assert.True(PGACommsMessages.ValidateMessageChecksum(":FFosa01CF"));
      Assert.False(PGACommsMessages.ValidateMessageChecksum(":FFosb01CF"));
      Assert.False(PGACommsMessages.ValidateMessageChecksum(":FFo"));
      // A message the unit never answers ends in ApplicationException with exactly this text.
      // Nothing is left to read afterwards, so ReadLine times out.
      ApplicationException silent = Assert.Throws<ApplicationException>(() => PGACommsActions.SendData(Port, ":FFQ00DD"));
      Assert.Equal("Message Not Successully recieved", silent.Message);
      Assert.Throws<TimeoutException>(() => Port.PortDevice.ReadLine());
      // A valid frame written by hand with its carriage return still gets an answer whose checksum
      // holds, which shows the link survived the failure.
      char[] frame = (PGACommsMessages.GetDeviceTypeReadMessage() + "\r").ToCharArray();
      Port.PortDevice.Write(frame, 0, frame.Length);
      Assert.True(PGACommsMessages.ValidateMessageChecksum(Port.PortDevice.ReadLine()));
      // Connecting a port that is already connected throws.
      Assert.Throws<ApplicationException>(() => Port.Connect(Port.CurrentDeviceID));
    }

    [Fact]
    public void BootloaderRefusesAUnitRunningItsApplication()
    {
      // A unit running its application does not answer the bootloader handshake, so Initialise
      // throws.
      Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);
      Assert.Throws<ApplicationException>(() => new STM32F10XBootloader(Port.PortDevice).Initialise());
      Port.Disconnect();
      Port.Connect(Port.CurrentDeviceID);
      Port.SetCommsMode(PGAPort.PGACommsMode.BOOTLOADER_COMMS);
      // Bootloader comms mode sets a 5000 read timeout, yet device messages are still answered in
      // this mode.
      Assert.Equal(5000, Port.PortDevice.ReadTimeout);
      Assert.Equal(AspidaDeviceType.ASPIDA_SUB, PGACommsActions.ReadDeviceType(Port));
    }

    [Fact]
    public void FlashDumpRefusesBadRanges()
    {
      // A range whose start equals its end is refused, and so is an end past MAX_LOG_ADDRESS. With
      // a valid range, a binary file output combined with the DUMP mechanic is refused as well.
      FlashDumpManager dump = new FlashDumpManager { Port = Port, OutputType = FlashDumpOutputType.BYTE_LIST, StartAddress = 0x10, EndAddress = 0x10 };
      Assert.Throws<ApplicationException>(() => dump.StartDump());
      dump.EndAddress = FlashDumpManager.MAX_LOG_ADDRESS + 1;
      Assert.Throws<ApplicationException>(() => dump.StartDump());
      dump.EndAddress = 0x20;
      dump.OutputType = FlashDumpOutputType.BINARY_FILE;
      dump.DumpFilePath = Path.GetTempFileName();
      dump.Readmechanic = FlashReadMechanic.DUMP;
      Assert.Throws<ApplicationException>(() => dump.StartDump());

      // The same job first fails on its default location and then completes once pointed at
      // external flash. This shows a manager can be started again after a failure. The inclusive
      // range 0 to 0x3F gives 64 bytes.
      FlashDumpManager retried = new FlashDumpManager { Port = Port, OutputType = FlashDumpOutputType.BYTE_LIST, StartAddress = 0, EndAddress = 0x3F };
      retried.StartDump();
      ScreenTests.PumpUntil(() => retried.DumpComplete || retried.DumpFailed);
      Assert.True(retried.DumpFailed);
      retried.Location = PGAFlashReadMemoryLocation.EXTERNAL_FLASH;
      retried.StartDump();
      ScreenTests.PumpUntil(() => retried.DumpComplete || retried.DumpFailed);
      Assert.True(retried.DumpComplete);
      Assert.Equal(64, retried.DataByteList.Count);
    }

    [Fact]
    public void ParsersRefuseWhatTheyCannotRead()
    {
      string path = Path.GetTempFileName();
      // GetFileInfo throws ApplicationException on this two-record file.
      File.WriteAllText(path, ":020000021000EC\n:00000001FF\n");
      Assert.Throws<ApplicationException>(() => new HexFileParser(path).GetFileInfo());
      PGALogParser parser = new PGALogParser();
      // 31 bytes is one short of the 32-byte records used elsewhere, and the entry is refused.
      Assert.Throws<ApplicationException>(() => parser.GetLogEntry(PGALogFormatVersion.VERSION_1, PGASettings.GetInstance, new byte[31]));
      // Log format version 3 has no header layout here and is refused.
      Assert.Throws<ApplicationException>(() => parser.GetLogHeader((PGALogFormatVersion)3, PGASettings.GetInstance));
    }

    [Fact]
    public void FirmwareVersionRule()
    {
      // A higher major version passes whatever the minor; an equal major needs a minor at least as
      // high, so 9.5 passes and 9.4 fails against 9.5. A lower major fails even with a higher
      // minor, as 8.9 against 9.0.
      Assert.True(PGASettings.IsFirmwareNewEnough(10, 0, 9, 5));
      Assert.True(PGASettings.IsFirmwareNewEnough(9, 5, 9, 5));
      Assert.False(PGASettings.IsFirmwareNewEnough(9, 4, 9, 5));
      Assert.False(PGASettings.IsFirmwareNewEnough(8, 9, 9, 0));
    }
  }
}
