using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Lorrotro.Comms.FTDI;
using Lorrotro.Products.PGA.Comms;
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;
using Xunit;

namespace Lorrotro.Tests
{
  /// <summary>
  /// The device jobs, run against the FTD2XX stand-in of stubs/ftd2xx and its simulated unit.
  /// </summary>
  public class DeviceJobTests : IDisposable
  {
    readonly PGAPort Port = PGAPort.GetInstance;

    public DeviceJobTests()
    {
      Connect();
    }

    public void Dispose()
    {
      Port.Disconnect();
    }

    void Connect()
    {
      PGADeviceManager.GetInstance().RefreshDeviceList();
      PGADeviceID unit = PGADeviceManager.GetInstance().AvailablePGADeviceList.Find(d => d.IsPGADevice);
      Port.Disconnect();
      Port.Connect(unit);
    }

    static void WaitFor(Func<bool> done)
    {
      DateTime stop = DateTime.Now.AddSeconds(60);
      while (!done() && DateTime.Now < stop)
        Thread.Sleep(50);
      Assert.True(done());
    }

    [Fact]
    public void FindsAndConnectsTheUnit()
    {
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
      PGASettings settings = PGACommsActions.ReadAllDeviceSettings(Port);
      Assert.Equal(9, settings.ReleaseVersion);
      Assert.Equal(AspidaDeviceType.ASPIDA_SUB, settings.DeviceType);
      Assert.Equal("PGA0001", settings.SerialNum);
      Assert.True(settings.Sensors[0].Enabled && settings.Sensors[1].Enabled);

      string user = "U" + DateTime.Now.Ticks % 100000;
      settings.UserNames[2] = user;
      settings.LogRate = settings.LogRate == LoggingRate.LR_30M ? LoggingRate.LR_5M : LoggingRate.LR_30M;
      LoggingRate rate = settings.LogRate;
      settings.Sensors[1].Alarms[3].Setpoint = 19.5f;
      settings.Sensors[1].Alarms[3].Direction = PGAAlarmDirection.LOW_GOING;
      PGACommsActions.WriteAllDeviceSettings(Port, settings);
      PGACommsActions.SaveAllSettings(Port);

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
      PGACommsActions.SendCalibrationRequest(Port, PGASensorID.SENSOR_2, PGACalType.HIGH_CAL, 20.5f, 1013f);
      PGACalStatus status;
      int polls = 0;
      while ((status = PGACommsActions.ReadCalibrationStatus(Port, PGASensorID.SENSOR_2)) == PGACalStatus.CAL_PENDING)
        polls++;
      Assert.Equal(PGACalStatus.CAL_SUCCESS, status);
      Assert.True(polls > 0);
      Assert.Equal(20.5f, PGACommsActions.PollSensor(Port, PGASensorID.SENSOR_2));
      Assert.Equal(20.5f, PGACommsActions.ReadCalValue(Port, PGASensorID.SENSOR_2, PGACalpointID.CALPOINT_HI));
    }

    [Fact]
    public void AlarmActionsLogResetsAndDeviceReset()
    {
      PGACommsActions.ActivateTestAlarm(Port, PGAAlarmOutput.ERROR_BEEP, 5);
      PGACommsActions.SupressGasAlarms(Port);
      PGACommsActions.ResetDatalog(Port);
      PGACommsActions.ResetFaultLog(Port);
      PGALogHeader data = PGACommsActions.ReadDataLogHeader(Port);
      PGALogHeader faults = PGACommsActions.ReadFaultLogHeader(Port);
      Assert.Equal(data.LogBlockBegin, data.NewLogAddress);
      Assert.Equal(faults.LogBlockBegin, faults.NewLogAddress);
      Assert.NotEqual(data.LogBlockBegin, faults.LogBlockBegin);

      PGACommsActions.ResetDevice(Port);
      Assert.Equal(AspidaDeviceType.ASPIDA_SUB, PGACommsActions.ReadDeviceType(Port));
    }
  }
}
