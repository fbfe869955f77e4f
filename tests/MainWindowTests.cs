/*
 * Exercises MainForm as a user would. Once the form is shown its labels and sensor buttons already
 * hold the unit's values. Tests then set controls, click Device menu items or call the form's
 * public actions, and check the unit, the controls or the files written. Dialogs raised by those
 * actions are answered by a timer-driven callback from ScreenTests.AnswerDialogs. Firmware update
 * files are built on the fly as encrypted PSA files, and flash is read back through the singleton
 * port that Dispose disconnects.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Lorrotro.Products.PGA;
using Lorrotro.Products.PGA.Comms;
using Xunit;

namespace Lorrotro.Tests
{
  /// <summary>
  /// The program's main window against the FTD2XX stand-in (under xvfb-run).
  /// </summary>
  public class MainWindowTests : IDisposable
  {
    readonly MainForm Main = new MainForm();
    /// <summary>
    /// A Windows Forms timer ticks on the UI thread every 100 ms. It is disposed before the form it
    /// answers dialogs for.
    /// </summary>
    readonly Timer Answerer = new Timer { Interval = 100 };

    public MainWindowTests()
    {
      Main.Show();
    }

    public void Dispose()
    {
      Answerer.Dispose();
      Main.Dispose();
      PGAPort.GetInstance.Disconnect();
    }

    /// <summary>
    /// Finds the item by name under the DeviceMenu drop-down and clicks it, running the same
    /// handler as a user click.
    /// </summary>
    void Menu(string item)
    {
      ((ToolStripMenuItem)Main.MainMenuStrip.Items["DeviceMenu"]).DropDownItems[item].PerformClick();
    }

    /// <summary>
    /// Wraps one data record between an extended address record and the end record, then makes an
    /// update file for a sub unit declaring version 9.4 and requiring at least minMajor.0, and
    /// encrypts it. The unit reports major version 9, so minMajor 8 is accepted and 10 is refused.
    /// </summary>
    static string UpdateFile(string hexData, ushort minMajor)
    {
      string hex = Path.GetTempFileName();
      File.WriteAllText(hex, ":020000040800F2\n" + hexData + "\n:00000001FF\n");
      string xml = PSAFileManager.CreateUpdateFile(hex, "", new PSAFileData { TargetDevice = UpgradeFileTargetDeviceEnum.SUB_ASPIDA,
        ThisVersionMajor = 9, ThisVersionMinor = 4, MinVersionMajor = minMajor, MinVersionMinor = 0 });
      string psa = Path.GetTempFileName();
      new LorrotroSecureFiles().EncryptFile(xml, psa);
      return psa;
    }

    /// <summary>
    /// Switches to device comms before reading, so the read works after an update, and reads the
    /// first 4 bytes at 0x08000000.
    /// </summary>
    static byte[] Flash()
    {
      PGAPort.GetInstance.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
      return PGAFlashReader.ReadFlash(PGAPort.GetInstance, PGAFlashReadMemoryLocation.INTERNAL_FLASH, 0x08000000, 4);
    }

    [Fact]
    public void OpeningFillsBothTabsFromTheUnit()
    {
      Assert.Equal("PGA0001", ScreenTests.Find<Label>(Main, "SerialNumLbl").Text);
      Assert.StartsWith("Sub Aspida v9", ScreenTests.Find<Label>(Main, "VersionLbl").Text);
      Assert.Equal("CO2", ScreenTests.Find<Button>(Main, "Sensor1Button").Text);
      Assert.Equal("O2", ScreenTests.Find<Button>(Main, "Sensor2Button").Text);
    }

    [Fact]
    public void WriteToDeviceSendsTheEditedSettings()
    {
      ScreenTests.Find<CheckBox>(Main, "User2Checkbox").Checked = true;
      ScreenTests.Find<TextBox>(Main, "User2Textbox").Text = "DAVE";
      Menu("WriteMenuItem");
      // The name is read back from the unit, and the text box still shows it after the write.
      Assert.Equal("DAVE", PGACommsActions.ReadAllRegisteredUsernames(PGAPort.GetInstance)[2]);
      Assert.Equal("DAVE", ScreenTests.Find<TextBox>(Main, "User2Textbox").Text);
    }

    [Fact]
    public void DownloadDataLogWritesOneRowPerRecord()
    {
      // Every dialog is answered OK. The logs are fed and ReadFromDevice reconnects so the form
      // works on the new logs and settings.
      ScreenTests.AnswerDialogs(Answerer, form => form.DialogResult = DialogResult.OK);
      DeviceJobTests.FeedLogs();
      Main.ReadFromDevice();
      string csv = Path.GetTempFileName();
      Main.DownloadDataLog(csv);
      string[] lines = File.ReadAllLines(csv);
      Assert.Equal(3, lines.Length);
      Assert.StartsWith("Date&Time,User ID,CO2(%),CO2 TWA(%),CO2 Alarm,O2(%)", lines[0]);
      Assert.Equal("2000-01-02 00:01:00,ALICE,1.25,0.50,ALM_1,20.90,-,1013,ALM", lines[2]);
    }

    [Fact]
    public void SaveDiagnosticsReportListsTheFaultLog()
    {
      ScreenTests.AnswerDialogs(Answerer, form => form.DialogResult = DialogResult.OK);
      DeviceJobTests.FeedLogs();
      Main.ReadFromDevice();
      string report = Path.GetTempFileName();
      Main.SaveDiagnosticsReport(report);
      string text = File.ReadAllText(report);
      Assert.Contains("Device serial number:\t\tPGA0001", text);
      // The fed fault appears twice, once set and once cleared.
      Assert.Contains("\t1-3 - SEN_FLT_OVER_RANGE\t\t7\t\tSet\r\n", text);
      Assert.Contains("\t1-3 - SEN_FLT_OVER_RANGE\t\t7\t\tCleared\r\n", text);
    }

    [Fact]
    public void UpdateFileReachesTheUnitsFlash()
    {
      Main.UpdateFirmware(UpdateFile(":040000001122334452", 8));
      Assert.Equal(new byte[] { 0x11, 0x22, 0x33, 0x44 }, Flash());
    }

    [Fact]
    public void UpdateFileNeedingNewerFirmwareIsRefused()
    {
      string caption = null;
      // Records the caption of the dialog raised. Unchanged flash shows the refused file wrote
      // nothing.
      ScreenTests.AnswerDialogs(Answerer, form => { caption = form.Text; form.DialogResult = DialogResult.OK; });
      byte[] before = Flash();
      Main.UpdateFirmware(UpdateFile(":040000005AA55AA5FE", 10));
      Assert.Equal("Firmware update", caption);
      Assert.Equal(before, Flash());
    }
  }
}
