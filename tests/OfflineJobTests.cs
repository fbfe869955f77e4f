/*
 * Tests the jobs that need no unit: Intel HEX parsing, translation of data log blocks to CSV in
 * three log format versions, fault log parsing and the diagnostics report, the settings file round
 * trip, sensor defaults, and the culture-independent bounds-line converter. Records are written as
 * spaced hex text and turned into bytes by Hex. LogSettings sets a CO2 sensor with TWA on and the
 * second sensor off on the shared PGASettings singleton, and each call restores those fields after
 * a test changes them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Threading;
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Utils.HexFileParser;
using Xunit;

namespace Lorrotro.Tests
{
  public class OfflineJobTests
  {
    static string TempFile(string text)
    {
      string path = Path.GetTempFileName();
      File.WriteAllText(path, text);
      return path;
    }

    /// <summary>
    /// Spaces are dropped and each pair of characters is parsed in base 16, so "0A FF" gives {
    /// 0x0A, 0xFF }. An odd last character is lost to the integer division.
    /// </summary>
    static byte[] Hex(string text)
    {
      text = text.Replace(" ", "");
      byte[] data = new byte[text.Length / 2];
      for (int i = 0; i < data.Length; i++)
        data[i] = Convert.ToByte(text.Substring(2 * i, 2), 16);
      return data;
    }

    [Fact]
    public void HexFileInfoCountsBytesAndAddressRange()
    {
      // 16 plus 4 data bytes give 20 program bytes, and the address, start and end records bring
      // the count to 5. LastDataAddress 0x08000014 is one past the last byte at 0x08000013.
      string path = TempFile(":020000040800F2\n:10000000000102030405060708090A0B0C0D0E0F78\n:04001000AABBCCDDDE\n:0400000508000101ED\n:00000001FF\n");
      HexFileHeader info = new HexFileParser(path).GetFileInfo();
      Assert.Equal(20, info.NoOfProgramBytes);
      Assert.Equal(5, info.NoOfRecords);
      Assert.Equal(0x08000000u, info.FirstDataAddress);
      Assert.Equal(0x08000014u, info.LastDataAddress);
    }

    [Fact]
    public void HexFileWithBadChecksumIsRefused()
    {
      // This is the 4-byte record from the previous test with its last checksum digit changed from
      // E to F, so it fails the check.
      string path = TempFile(":020000040800F2\n:04001000AABBCCDDDF\n:00000001FF\n");
      Assert.Throws<ApplicationException>(() => new HexFileParser(path).GetFileInfo());
    }

    static PGASettings LogSettings()
    {
      // The singleton is mutated in place, so whatever a test changes here stays visible to later
      // tests.
      PGASettings settings = PGASettings.GetInstance;
      settings.Sensors[0].Enabled = true;
      settings.Sensors[0].Type = PGASensorType.SENSOR_CO2;
      settings.Sensors[0].OutputDomain = PGAUnitType.UNIT_TYPE_PERCENT;
      settings.Sensors[0].TWAEnabled = true;
      settings.Sensors[1].Enabled = false;
      // Index 0 is empty. The records below carry 00, 02 and 01 in their fifth byte and come out
      // as NO USER, Bob and Alice.
      settings.UserNames = new string[] { "", "Alice", "Bob" };
      return settings;
    }

    /// <summary>
    /// Writes the CSV into memory, flushes so every byte reaches the stream, then decodes it as
    /// ASCII and splits on CRLF, dropping empty lines.
    /// </summary>
    static string[] Translate(PGALogFormatVersion version, string records, bool tech = false)
    {
      MemoryStream stream = new MemoryStream();
      StreamWriter writer = new StreamWriter(stream);
      new PGALogParser { IncludeTechData = tech }.TranslateDataBlockToCSV(version, LogSettings(), Hex(records), writer);
      writer.Flush();
      return System.Text.Encoding.ASCII.GetString(stream.ToArray()).Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
    }

    /// <summary>
    /// 32 bytes of 0xFF are appended after each record. The expected output holds one row per
    /// record only, so this slot adds none.
    /// </summary>
    const string Erased = "FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";

    [Fact]
    public void DataLogVersion2ToCsv()
    {
      // Version 2 adds a pressure column. The second sensor is disabled, so it has no columns.
      string[] lines = Translate(PGALogFormatVersion.VERSION_2,
        "80510100 00 0000A03F 0000003F 00000000 00000000 00407D44 0102 0000000000" + Erased);
      Assert.Equal(new[] {
        "Date&Time,User ID,CO2(%),CO2 TWA(%),CO2 Alarm,Pressure(mBar),Man-down",
        "2000-01-02 00:00:00,NO USER,1.25,0.50,ALM_1,1013,ALM" }, lines);
    }

    [Fact]
    public void DataLogVersion1ToCsv()
    {
      const string record = "80510100 02 0000A03F 0000003F 00000000 00000000 0200 000000000000000000";
      string[] lines = Translate(PGALogFormatVersion.VERSION_1, record + Erased);
      Assert.Equal(2, lines.Length);
      Assert.Equal("Date&Time,User ID,CO2(%),CO2 TWA(%),CO2 Alarm,Man-down", lines[0]);
      Assert.Equal("2000-01-02 00:00:00,Bob,1.25,0.50,ALM_2,-", lines[1]);
      // With TWA off, GetLogEntry returns a single row without the TWA value and without a header.
      LogSettings().Sensors[0].TWAEnabled = false;
      Assert.Equal("2000-01-02 00:00:00,Bob,1.25,ALM_2,-", new PGALogParser().GetLogEntry(PGALogFormatVersion.VERSION_1, PGASettings.GetInstance, Hex(record)));
    }

    [Fact]
    public void DataLogVersion0WithTechDataToCsv()
    {
      const string record = "80510100 01 3333A741 0000A441 0AD7233D 8FC2F53C 7201 0000C841 D204 3702 00";
      // Tech data adds four columns after the sensor columns.
      string[] lines = Translate(PGALogFormatVersion.VERSION_0, record + Erased, true);
      Assert.Equal("Date&Time,User ID,CO2(%),CO2 TWA(%),Vbatt, O2 Temp, O2 ADC, O2 therm ADC", lines[0]);
      Assert.Equal("2000-01-02 00:00:00,Alice,20.90,20.50,3.700,25.000,1234,567", lines[1]);
      Assert.Equal(2, lines.Length);
      LogSettings().Sensors[0].TWAEnabled = false;
      Assert.Equal("2000-01-02 00:00:00,Alice,20.90", new PGALogParser().GetLogEntry(PGALogFormatVersion.VERSION_0, PGASettings.GetInstance, Hex(record)));
    }

    [Fact]
    public void FaultLogToDiagnosticsReport()
    {
      // Three 8-byte entries; the all-0xFF entry ends the log, so only 2 entries are returned.
      List<byte> data = new List<byte>(Hex("8051010003010701 BC51010003000701 FFFFFFFFFFFFFFFF"));
      List<PGAFaultLogEntry> log = PGAFaultLogParser.GetFaultLogFromByteList(data);
      Assert.Equal(2, log.Count);
      Assert.False(log[0].FaultCleared);
      Assert.True(log[1].FaultCleared);
      Assert.Equal(new DateTime(2000, 1, 2, 0, 1, 0), log[1].TimeStamp);

      PGASettings settings = LogSettings();
      settings.DeviceType = AspidaDeviceType.ASPIDA_SUB;
      settings.SerialNum = "PGA0001";
      settings.Sensors[0].Alarms[0].Setpoint = 20.5f;
      string path = Path.GetTempFileName();
      PGADiagnosticsLog.WriteLogToFile(path, "1.0", settings, log);
      string report = File.ReadAllText(path);
      Assert.Contains("Device serial number:\t\tPGA0001", report);
      Assert.Contains("Username 1:\t\tAlice", report);
      Assert.Contains("\tSet-point:\t20.50", report);
      Assert.Contains("\t1-3 - SEN_FLT_OVER_RANGE\t\t7\t\tSet\r\n", report);
      Assert.Contains("\t1-3 - SEN_FLT_OVER_RANGE\t\t7\t\tCleared\r\n", report);
    }

    [Fact]
    public void FaultLogWithIncompleteRecordIsRefused()
    {
      // 12 bytes, one and a half 8-byte entries, is refused.
      Assert.Throws<ApplicationException>(() => PGAFaultLogParser.GetFaultLogFromByteList(new List<byte>(new byte[12])));
    }

    [Fact]
    public void SettingsFileRoundTrip()
    {
      PGASettings settings = PGASettings.GetInstance;
      settings.UserNames = new string[] { "", "Carol", "Dave" };
      settings.LogRate = LoggingRate.LR_15M;
      settings.Sensors[1].Type = PGASensorType.SENSOR_CO;
      settings.Sensors[1].Alarms[2].Setpoint = 35.5f;
      settings.Sensors[1].Alarms[2].Enabled = true;
      string path = Path.GetTempFileName();
      PGASettings.SaveSettingsToFile(path, settings);

      PGASettings loaded = PGASettings.LoadSettingsFromFile(path);
      Assert.Equal(new[] { "", "Carol", "Dave" }, loaded.UserNames);
      Assert.Equal(LoggingRate.LR_15M, loaded.LogRate);
      Assert.Equal(PGASensorType.SENSOR_CO, loaded.Sensors[1].Type);
      Assert.Equal(35.5f, loaded.Sensors[1].Alarms[2].Setpoint);
      Assert.True(loaded.Sensors[1].Alarms[2].Enabled);
      // A missing file surfaces as ApplicationException.
      Assert.Throws<ApplicationException>(() => PGASettings.LoadSettingsFromFile(path + ".missing"));
    }

    [Fact]
    public void SensorDefaultsAndBoundsLineText()
    {
      // For both CO2 and O2, SetSensorDefaults sets calibration point 0 back to 0.
      foreach (PGASensorType type in new[] { PGASensorType.SENSOR_CO2, PGASensorType.SENSOR_O2 })
      {
        PGASensorSettings sensor = new PGASensorSettings { Type = type };
        sensor.CalPoints[0].CalibrationValue = 3f;
        sensor.SetSensorDefaults();
        Assert.Equal(0f, sensor.CalPoints[0].CalibrationValue);
      }

      // German culture writes decimals with a comma, so the converter must round-trip 1.5 and
      // -0.25 whatever the culture. The old culture is restored in finally so later tests on this
      // thread are unaffected.
      CultureInfo culture = Thread.CurrentThread.CurrentCulture;
      Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
      try
      {
        TypeConverter converter = TypeDescriptor.GetConverter(typeof(PGAAnalogBoundsLineSettings));
        string text = converter.ConvertToString(new PGAAnalogBoundsLineSettings { Gradient = 1.5f, Offset = -0.25f });
        PGAAnalogBoundsLineSettings line = (PGAAnalogBoundsLineSettings)converter.ConvertFromString(text);
        Assert.Equal(1.5f, line.Gradient);
        Assert.Equal(-0.25f, line.Offset);
      }
      finally
      {
        Thread.CurrentThread.CurrentCulture = culture;
      }
    }
  }
}
