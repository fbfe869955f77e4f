/*
 * These tests drive the settings screens, the calibration wizard and the upgrade file helpers
 * against a connected PGAPort, checking that UI edits land in PGASettings or on the unit. xUnit
 * builds a new instance for each test, so the constructor connects and reads every device setting
 * first, and Dispose disconnects afterwards. Modal dialogs opened by button clicks are answered
 * from a WinForms timer, and PumpUntil pumps messages while the wizard works.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Lorrotro.Products.PGA;
using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Settings;
using Xunit;

namespace Lorrotro.Tests
{
  /// <summary>
  /// The settings screens and the calibration wizard, against the FTD2XX stand-in (under xvfb-run).
  /// </summary>
  public class ScreenTests : IDisposable
  {
    /// <summary>
    /// One shared port instance is used by every test; the constructor must connect it before any
    /// screen reads settings.
    /// </summary>
    readonly PGAPort Port = PGAPort.GetInstance;
    readonly Form Host = new Form();
    /// <summary>
    /// A WinForms timer only ticks while messages are pumped, which a modal dialog's own loop does,
    /// so it can answer dialogs opened by PerformClick.
    /// </summary>
    readonly Timer Answerer = new Timer { Interval = 100 };

    public ScreenTests()
    {
      DeviceJobTests.Connect(Port);
      PGACommsActions.ReadAllDeviceSettings(Port);
    }

    public void Dispose()
    {
      Answerer.Dispose();
      Host.Dispose();
      Port.Disconnect();
    }

    internal static T Find<T>(Control root, string name) where T : Control
    {
      // Searches all descendants and takes the first match; a missing name throws rather than
      // returning null.
      return (T)root.Controls.Find(name, true)[0];
    }

    internal static void PumpUntil(Func<bool> done)
    {
      // Gives up after 60 seconds, and the final assert then fails the test instead of hanging.
      DateTime stop = DateTime.Now.AddSeconds(60);
      while (!done() && DateTime.Now < stop)
      {
        // Lets timer ticks and UI callbacks queued on this thread run while waiting.
        Application.DoEvents();
        System.Threading.Thread.Sleep(10);
      }
      Assert.True(done());
    }

    /// <summary>
    /// Hands every modal dialog that opens to answer, as a user would.
    /// </summary>
    internal static Timer AnswerDialogs(Timer timer, Action<Form> answer)
    {
      timer.Tick += delegate
      {
        // The snapshot is needed because answering a dialog can close it and change OpenForms
        // mid-loop; each tick answers every modal form still open.
        foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
          answer(form);
      };
      timer.Start();
      return timer;
    }

    T Show<T>(T control) where T : AspidaControl
    {
      Host.Controls.Add(control);
      Host.Show();
      // Loads the current settings into the controls only after the control is hosted and shown.
      control.UpdateControl();
      return control;
    }

    [Fact]
    public void DeviceSettingsScreenShowsTheUnitAndEditsSettings()
    {
      DeviceSettingsControl control = Show(new DeviceSettingsControl());
      Assert.Equal("PGA0001", Find<Label>(control, "SerialNumLbl").Text);
      Assert.Equal("Sub Aspida v9.2", Find<Label>(control, "VersionLbl").Text);
      Assert.NotEqual("", Find<Label>(control, "DateLbl").Text);

      Find<CheckBox>(control, "User1Checkbox").Checked = true;
      Find<CheckBox>(control, "User2Checkbox").Checked = true;
      Find<TextBox>(control, "User2Textbox").Text = "CAROL";
      // Typing into the box updates the settings object at once, with no separate save step.
      Assert.Equal("CAROL", PGASettings.GetInstance.UserNames[2]);
      // Index 3 in the rate list maps to LR_15M.
      Find<ComboBox>(control, "comboBox1").SelectedIndex = 3;
      Assert.Equal(LoggingRate.LR_15M, PGASettings.GetInstance.LogRate);

      PGASettings.GetInstance.UserNames[2] = "";
      PGASettings.GetInstance.DeviceType = AspidaDeviceType.ASPIDA_HOSPITATLITY;
      // After clearing the name and switching device type, refreshing unchecks user 2, empties its
      // box and hides the screen saver option.
      control.UpdateControl();
      Assert.False(Find<CheckBox>(control, "User2Checkbox").Checked);
      Assert.Equal("", Find<TextBox>(control, "User2Textbox").Text);
      Assert.False(Find<CheckBox>(control, "ScreenSaverCheckBox").Visible);
    }

    [Fact]
    public void SetDateAndTimeWritesTheChosenTime()
    {
      DeviceSettingsControl control = Show(new DeviceSettingsControl());
      DateTime chosen = new DateTime(2031, 3, 4, 5, 6, 0);
      AnswerDialogs(Answerer, form =>
      {
        if (form is DateTimeForm)
        {
          Find<DateTimePicker>(form, "DatePicker").Value = chosen;
          Find<DateTimePicker>(form, "TimePicker").Value = chosen;
        }
        // Every modal dialog, not just the date picker, is accepted with OK.
        form.DialogResult = DialogResult.OK;
      });
      Find<Button>(control, "ChangeDateTimeButton").PerformClick();
      // The chosen time is read back from the unit, so it must have been written there.
      Assert.Equal(chosen, PGACommsActions.ReadDateTime(Port));
      Assert.Equal(chosen.ToShortDateString() + " " + chosen.ToShortTimeString(), Find<Label>(control, "DateLbl").Text);
    }

    [Fact]
    public void SensorSettingsScreenShowsASensorAndEditsItsAlarms()
    {
      SensorSettingsControl control = Show(new SensorSettingsControl());
      Find<Button>(control, "Sensor2Button").PerformClick();
      PGASensorSettings sensor = PGASettings.GetInstance.Sensors[1];
      Assert.Equal("O2", Find<Label>(control, "SensorTypeLbl").Text);
      Assert.Equal(sensor.CalibrationDue.ToShortDateString(), Find<Label>(control, "SensorCalDueLbl").Text);
      Assert.Equal(sensor.ReplacementDue.ToShortDateString(), Find<Label>(control, "SensorReplacementDueLbl").Text);
      Assert.Equal(3, Find<ListBox>(control, "AlarmListBox").Items.Count);

      Find<ListBox>(control, "AlarmListBox").SelectedIndex = 1;
      Find<CheckBox>(control, "AlarmEnabledCheckBox").Checked = true;
      Find<NumericUpDown>(control, "AlarmSetpointUpDown").Value = 19.5m;
      Find<NumericUpDown>(control, "AlarmHystUpDown").Value = 0.5m;
      Find<RadioButton>(control, "AlarmHighRadio").Checked = true;
      // Both radios share a group, so the later Low choice wins and the alarm becomes LOW_GOING.
      Find<RadioButton>(control, "AlarmLowRadio").Checked = true;
      // Validation runs before the alarm is read back, so values the control commits on validation
      // are in place.
      Host.ValidateChildren();
      PGASensorAlarmSettings alarm = sensor.Alarms[1];
      Assert.True(alarm.Enabled);
      Assert.Equal(19.5f, alarm.Setpoint);
      Assert.Equal(0.5f, alarm.Hysteresis);
      Assert.Equal(PGAAlarmDirection.LOW_GOING, alarm.Direction);
    }

    [Fact]
    public void ResetSensorChangeTimerMovesTheReplacementDate()
    {
      PGACommsActions.WriteSensorReplacementDueDateTime(Port, PGASensorID.SENSOR_2, new DateTime(2027, 1, 1));
      PGACommsActions.ReadAllDeviceSettings(Port);
      SensorSettingsControl control = Show(new SensorSettingsControl());
      Find<Button>(control, "Sensor2Button").PerformClick();
      AnswerDialogs(Answerer, form => form.DialogResult = DialogResult.OK);
      // Computed just before the click, hence the five-second tolerance on either side.
      DateTime expected = DateTime.Now.AddSeconds(PGASettings.GetInstance.TypeSettings[(int)PGASensorType.SENSOR_O2].ReplaceTimespan);
      Find<Button>(control, "ResetSensorChngButton").PerformClick();
      DateTime due = PGACommsActions.ReadSensorReplacementDueDateTime(Port, PGASensorID.SENSOR_2);
      Assert.InRange(due, expected.AddSeconds(-5), expected.AddSeconds(5));
      Assert.Equal(due.ToShortDateString(), Find<Label>(control, "SensorReplacementDueLbl").Text);
      // The reset replaces the fixed date written above with now plus the O2 replacement span,
      // which must exceed 300 days.
      Assert.True(due > DateTime.Now.AddDays(300));
    }

    [Fact]
    public void CalibrationWizardWalksToACompleteHighCalibration()
    {
      CalibrationWizrdForm wizard = new CalibrationWizrdForm(Port, PGASensorID.SENSOR_2);
      wizard.Show();
      Button next = Find<Button>(wizard, "nextButton");
      // The first click leaves the opening page so the calibration type and gas percentage
      // controls can be set.
      next.PerformClick();
      Find<RadioButton>(wizard, "SpanCalRadio").Checked = true;
      Find<NumericUpDown>(wizard, "GasPercentUpDown").Value = 20.9m;
      for (int page = 0; page < 4; page++)
        next.PerformClick();
      Assert.Equal(PGACalType.HIGH_CAL, wizard.CalType);
      // Next stays disabled while the calibration runs, so messages are pumped until it comes
      // back.
      PumpUntil(() => next.Enabled);
      Assert.True(wizard.IsSpanCalComplete);
      next.PerformClick();
      Assert.True(Find<Button>(wizard, "finishButton").Visible);
      // The 20.9 entered reads back from the high calibration point as 209000, ten thousand times
      // the percentage.
      Assert.Equal(209000f, PGACommsActions.ReadCalValue(Port, PGASensorID.SENSOR_2, PGACalpointID.CALPOINT_HI));
      wizard.Close();
    }

    [Fact]
    public void UpgradeFileRoundTrip()
    {
      string hex = Path.GetTempFileName();
      // Lines are written with CRLF endings.
      File.WriteAllText(hex, ":020000040800F2\r\n:04001000AABBCCDDDE\r\n:00000001FF\r\n");
      string xml = PSAFileManager.CreateUpdateFile(hex, "", new PSAFileData { TargetDevice = UpgradeFileTargetDeviceEnum.SUB_ASPIDA,
        IsFullFlashErase = true, ThisVersionMajor = 9, ThisVersionMinor = 3, MinVersionMajor = 8, MinVersionMinor = 1 });
      string psa = Path.GetTempFileName();
      new LorrotroSecureFiles().EncryptFile(xml, psa);
      // The encrypted output must not show the plain element name.
      Assert.DoesNotContain("HexData", File.ReadAllText(psa));

      PSAFileData data = PSAFileManager.GetUpgradeDataFromPSAFile(psa);
      // Read back, each line ends with a bare LF, the last one included.
      Assert.Equal(":020000040800F2\n:04001000AABBCCDDDE\n:00000001FF\n", data.HexData);
      Assert.Equal(UpgradeFileTargetDeviceEnum.SUB_ASPIDA, data.TargetDevice);
      Assert.True(data.IsFullFlashErase);
      Assert.Equal(9, data.ThisVersionMajor);
      Assert.Equal(3, data.ThisVersionMinor);
      Assert.Equal(8, data.MinVersionMajor);
      Assert.Equal(1, data.MinVersionMinor);
    }
  }
}
