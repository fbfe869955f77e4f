/*
 * Talks to a device over a PGAPort with a line-based request and reply exchange, moving one
 * settings item per exchange. Most public methods follow the same steps: set the port to
 * DEVICE_COMMS, build a request with PGACommsMessages, send it through SendData (at most three
 * attempts), strip carriage returns, check the reply checksum, then parse a value or check an
 * acknowledgement. Any failure is wrapped in an ApplicationException that keeps the cause.
 * ReadAllDeviceSettings and WriteAllDeviceSettings combine these single-item calls into full
 * transfers of a PGASettings object, using the firmware release and the device type to choose
 * which items to exchange. The only shared state is the pair of static attempt counters updated by
 * SendData.
 */
using Lorrotro.Products.PGA.Datalogging;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Products.PGA.Conversions;
using Lorrotro.Utils.STM32F10XBootloader;
using Lorrotro.Utils.HexFileParser;
using Lorrotro.Comms.FTDI;
using System;
using System.Threading;

namespace Lorrotro.Products.PGA.Comms
{
	/// <summary>
	/// Every member is static, so the PGAPort argument alone picks the device for each call. Apart
	/// from the two counters, nothing is kept between calls, and callers can mix single-item reads
	/// and writes with the bulk transfers in any order.
	/// </summary>
	public class PGACommsActions
	{
		/// <summary>
		/// Total attempt limit for one SendData call. A message is sent at most three times in all,
		/// not once plus three retries.
		/// </summary>
		const byte MAX_RETRIES = 3;
		/// <summary>
		/// Counts every send attempt made by SendData, whether it succeeds or fails, across all
		/// ports and calls. Nothing in this class resets it.
		/// </summary>
		static uint CommsTries;
		/// <summary>
		/// Counts only failed attempts. Together with CommsTries it gives a failure ratio; for
		/// example, 10 tries and 2 retries means 2 of 10 exchanges threw before a line was read.
		/// </summary>
		static uint CommsRetries;

		/// <summary>
		/// Sends TXMessage and reads one line as the reply, repeating the whole exchange when
		/// either step throws. The reply is returned untrimmed and unchecked. Every caller strips
		/// '\r' and checks the checksum itself, so a reply that arrives but has a bad checksum is
		/// not retried here; it fails at the caller.
		/// </summary>
		public static string SendData(PGAPort Port, string TXMessage)
		{
			string Reply = string.Empty;
			byte tries = 0;
			bool success = false;

			// The loop ends on the first success or after the third failure. Example: attempt 1
			// throws and attempt 2 succeeds, so tries is 1, CommsTries rises by 2, CommsRetries by
			// 1, and the second reply is returned.
			while((tries < MAX_RETRIES) && (!success))
			{
				try
				{
					CommsTries++;
					// A retry resends the full request. If the send worked but ReadLine threw, the
					// device can receive the same request up to three times.
					Port.SendMessage(TXMessage);
					Reply = Port.ReadLine();
					success = true;
				}
				catch
				{
					// The caught exception is dropped and only counted. The exception raised after
					// three failures therefore carries no inner exception saying why the port
					// failed.
					tries++;
					CommsRetries++;
				}
			}
		
			// success is still false here only after all three attempts have thrown.
			if(!success)
				throw new ApplicationException("Message Not Successully recieved");

			return Reply;
			
		}

		/// <summary>
		/// Fills NodeAddress and Enabled for each serial slot, making two exchanges per slot.
		/// Settings.SerialSensors must already hold an object at every index, because this method
		/// assigns fields and creates nothing. A failed read throws out of the loop, so earlier
		/// slots keep their new values and later slots keep their old ones.
		/// </summary>
		private static void ReadAllSerialSensorSettings(PGAPort Port, PGASettings Settings)
		{
			// The loop increments the enum itself, so its values must run without gaps from 0 to
			// the MAX_ marker for every slot to be visited and indexed.
			for(PGASerialSensorID cnt=0;cnt<PGASerialSensorID.MAX_SERIAL_SENSORS;cnt++)
			{
				Settings.SerialSensors[(int)cnt].NodeAddress = ReadSerialSource(Port,cnt);
				Settings.SerialSensors[(int)cnt].Enabled = ReadSerialOptions(Port,cnt);
			}		
		}

		/// <summary>
		/// Makes six exchanges per analog slot: source channel, enabled flag, two ideal-line points
		/// and two bounds. The objects in Settings.AnalogSensors, including their IdealLine arrays
		/// of at least two entries, must already exist.
		/// </summary>
		private static void ReadAllAnalogSensorSettings(PGAPort Port, PGASettings Settings)
		{
			for(PGAAnalogSensorID cnt=0;cnt<PGAAnalogSensorID.MAX_ANALOG_SENSORS;cnt++)
			{
				Settings.AnalogSensors[(int)cnt].ADCChannel = ReadAnalogueSource(Port,cnt);
				Settings.AnalogSensors[(int)cnt].Enabled = ReadAnalogOptions(Port,cnt);
				// IdealLine slot 0 holds the CALPOINT_LO point and slot 1 holds the CALPOINT_HI
				// point. WriteAllAnalogSensorSettings uses the same mapping, so each point is
				// written back under the key it was read with.
				Settings.AnalogSensors[(int)cnt].IdealLine[0] = ReadAnalogueIdealLine(Port,cnt,PGACalpointID.CALPOINT_LO);
				Settings.AnalogSensors[(int)cnt].IdealLine[1] = ReadAnalogueIdealLine(Port,cnt,PGACalpointID.CALPOINT_HI);
				// LowerBound and UpperBound map to LOWER_BOUND and UPPER_BOUND. The writer keeps
				// the same pairing.
				Settings.AnalogSensors[(int)cnt].LowerBound = ReadAnalogueBoundLine(Port,cnt,PGAAnalogBounds.LOWER_BOUND);
				Settings.AnalogSensors[(int)cnt].UpperBound = ReadAnalogueBoundLine(Port,cnt,PGAAnalogBounds.UPPER_BOUND);
			}		
		}

		/// <summary>
		/// Reads both sensors. For the ASPIDA_HOSPITATLITY device type only the basic options, alarms and due
		/// dates come from the device, and the remaining fields are filled by SetSensorDefaults.
		/// </summary>
		private static void ReadAllSensorSettings(PGAPort Port, PGASettings Settings)
		{
			// Exchange count per sensor: 15 + 5 × MAX_CALPOINTS on non-ASPIDA_HOSPITATLITY types
			// (1 options read, 8 domain/range/sub-sensor reads, 5 per calibration point, 4 alarms,
			// 2 due dates), and 7 on ASPIDA_HOSPITATLITY.
			for(PGASensorID cnt=0;cnt<PGASensorID.MAX_SENSORS;cnt++)
			{
				// The slot is replaced by the new object that ReadSensorSettings builds. Anything
				// held on the previous Sensors entry, such as a serial number from an earlier
				// read, is dropped.
				Settings.Sensors[(int)cnt] = ReadSensorSettings(Port,cnt);
				// The domain, range, sub-sensor and calibration-point reads are sent only to
				// non-ASPIDA_HOSPITATLITY device types. On a ASPIDA_HOSPITATLITY those messages are never sent.
				if(Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
				{
					Settings.Sensors[(int)cnt].CalibDomain = ReadCalibDomain(Port,cnt);
					Settings.Sensors[(int)cnt].OutputDomain = ReadOutputDomain(Port,cnt);
					Settings.Sensors[(int)cnt].EngineeringDomain = ReadEngineeringDomain(Port,cnt);
					Settings.Sensors[(int)cnt].OutputMin = ReadSensorOutputMinimum(Port,cnt);
					Settings.Sensors[(int)cnt].OutputMax = ReadSensorOutputMaximum(Port,cnt);
					Settings.Sensors[(int)cnt].InputMin = ReadSensorInputMinimum(Port,cnt);
					Settings.Sensors[(int)cnt].InputMax = ReadSensorInputMaximum(Port,cnt);
					Settings.Sensors[(int)cnt].SubSensorInfo = ReadSubSensorInfo(Port,cnt);
					// Point indexes run from 0 to MAX_CALPOINTS - 1 and are cast to PGACalpointID,
					// so the CalPoints array index and the enum value must match.
					for(byte cnt2 = 0; cnt2 < PGASettings.MAX_CALPOINTS; cnt2++)
					{
						Settings.Sensors[(int)cnt].CalPoints[cnt2].CalbrationMaximum = ReadCalMax(Port,cnt,(PGACalpointID)cnt2);
						Settings.Sensors[(int)cnt].CalPoints[cnt2].CalibrationMinimum = ReadCalMin(Port,cnt,(PGACalpointID)cnt2);
						Settings.Sensors[(int)cnt].CalPoints[cnt2].CalibrationValue = ReadCalValue(Port,cnt,(PGACalpointID)cnt2);
						Settings.Sensors[(int)cnt].CalPoints[cnt2].CalState = ReadCalState(Port,cnt,(PGACalpointID)cnt2);
						Settings.Sensors[(int)cnt].CalPoints[cnt2].Decimalplaces = ReadCalDP(Port,cnt,(PGACalpointID)cnt2);
					}
					
				}
				else
				{
					// On ASPIDA_HOSPITATLITY the fields skipped above come from SetSensorDefaults on the
					// object just returned by ReadSensorSettings. That includes SubSensorInfo,
					// which ReadAllDeviceSettings later inspects.
					Settings.Sensors[(int)cnt].SetSensorDefaults();
				}
				// Four alarms per sensor, read for every device type. Array slots 0 to 3 map to
				// ALARM_1 to ALARM_4.
				Settings.Sensors[(int)cnt].Alarms[0] = ReadSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_1);
				Settings.Sensors[(int)cnt].Alarms[1] = ReadSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_2);
				Settings.Sensors[(int)cnt].Alarms[2] = ReadSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_3);
				Settings.Sensors[(int)cnt].Alarms[3] = ReadSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_4);

				// Both due dates arrive as RTC counters and are converted by PGADateTime. A reply
				// with a bad checksum throws.
				Settings.Sensors[(int)cnt].CalibrationDue = ReadSensorCalDueDateTime(Port,cnt);
				Settings.Sensors[(int)cnt].ReplacementDue = ReadSensorReplacementDueDateTime(Port,cnt);
			}
			

		}

		/// <summary>
		/// Writes each Sensors entry field by field, one acknowledged exchange per field, and stops
		/// at the first failure. This can leave the device with some fields updated and others not.
		/// No due-date or sensor serial-number messages are sent, although ReadAllSensorSettings
		/// reads both.
		/// </summary>
		private static void WriteAllSensorSettings(PGAPort Port, PGASettings Settings)
		{
			for(PGASensorID cnt=0;cnt<PGASensorID.MAX_SENSORS;cnt++)
			{
				// The option block goes first for every device type, just as ReadSensorSettings
				// comes first on the read side.
				WriteSensorSettings(Port,cnt,Settings.Sensors[(int)cnt]);
				if(Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
				{
					WriteCalibDomain(Port,cnt,Settings.Sensors[(int)cnt].CalibDomain);
					WriteOutputDomain(Port,cnt,Settings.Sensors[(int)cnt].OutputDomain);
					WriteEngineeringDomain(Port,cnt,Settings.Sensors[(int)cnt].EngineeringDomain);
					// Output and input limits are sent maximum first, then minimum, which is the
					// reverse of the read order.
					WriteSensorOutputMaximum(Port,cnt,Settings.Sensors[(int)cnt].OutputMax);
					WriteSensorOutputMinimum(Port,cnt,Settings.Sensors[(int)cnt].OutputMin);
					WriteSensorInputMaximum(Port,cnt,Settings.Sensors[(int)cnt].InputMax);
					WriteSensorInputMinimum(Port,cnt,Settings.Sensors[(int)cnt].InputMin);
					WriteSubSensorInfo(Port,cnt,Settings.Sensors[(int)cnt].SubSensorInfo);
					for(byte cnt2 = 0; cnt2 < PGASettings.MAX_CALPOINTS; cnt2++)
					{
						// Writes five values per calibration point, using the same
						// index-to-PGACalpointID cast as the reader.
						WriteCalMax(Port,cnt,(PGACalpointID)cnt2,Settings.Sensors[(int)cnt].CalPoints[cnt2].CalbrationMaximum);
						WriteCalMin(Port,cnt,(PGACalpointID)cnt2,Settings.Sensors[(int)cnt].CalPoints[cnt2].CalibrationMinimum);
						// CalibrationValue is sent with the cal-default write message.
						// ReadCalValue reads the same field back with the calibration-point value
						// message.
						WriteCalDefault(Port,cnt,(PGACalpointID)cnt2,Settings.Sensors[(int)cnt].CalPoints[cnt2].CalibrationValue);
						WriteCalState(Port,cnt,(PGACalpointID)cnt2,Settings.Sensors[(int)cnt].CalPoints[cnt2].CalState);
						WriteCalDP(Port,cnt,(PGACalpointID)cnt2,Settings.Sensors[(int)cnt].CalPoints[cnt2].Decimalplaces);
					}
				}

				// Alarms are written for every device type, including ASPIDA_HOSPITATLITY. This matches the
				// read side, which also reads alarms for all types.
				WriteSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_1,Settings.Sensors[(int)cnt].Alarms[0]);
				WriteSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_2,Settings.Sensors[(int)cnt].Alarms[1]);
				WriteSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_3,Settings.Sensors[(int)cnt].Alarms[2]);
				WriteSensorAlarmSettings(Port,cnt,PGAAlarm.ALARM_4,Settings.Sensors[(int)cnt].Alarms[3]);
			}
			
		}

		/// <summary>
		/// Writes the node address and then the enabled flag for every serial slot, taking both
		/// from Settings.SerialSensors, which must hold an object at each index. The first failure
		/// stops the loop.
		/// </summary>
		private static void WriteAllSerialSensorSettings(PGAPort Port, PGASettings Settings)
		{
			for(PGASerialSensorID cnt=0;cnt<PGASerialSensorID.MAX_SERIAL_SENSORS;cnt++)
			{
				WriteSerialSource(Port,cnt,Settings.SerialSensors[(int)cnt].NodeAddress);
				WriteSerialOptions(Port,cnt,Settings.SerialSensors[(int)cnt].Enabled);
			}		
		}

		/// <summary>
		/// Six acknowledged writes per analog slot, using the same IdealLine and bound mapping as
		/// ReadAllAnalogSensorSettings. A failure partway through leaves the earlier slots, and
		/// earlier fields of the current slot, already written.
		/// </summary>
		private static void WriteAllAnalogSensorSettings(PGAPort Port, PGASettings Settings)
		{
			for(PGAAnalogSensorID cnt=0;cnt<PGAAnalogSensorID.MAX_ANALOG_SENSORS;cnt++)
			{
				WriteAnalogueSource(Port,cnt,Settings.AnalogSensors[(int)cnt].ADCChannel);
				WriteAnalogOptions(Port,cnt,Settings.AnalogSensors[(int)cnt].Enabled);
				WriteAnalogueIdealLine(Port,cnt,PGACalpointID.CALPOINT_LO,Settings.AnalogSensors[(int)cnt].IdealLine[0]);
				WriteAnalogueIdealLine(Port,cnt,PGACalpointID.CALPOINT_HI,Settings.AnalogSensors[(int)cnt].IdealLine[1]);
				WriteAnalogueBoundLine(Port,cnt,PGAAnalogBounds.LOWER_BOUND,Settings.AnalogSensors[(int)cnt].LowerBound);
				WriteAnalogueBoundLine(Port,cnt,PGAAnalogBounds.UPPER_BOUND,Settings.AnalogSensors[(int)cnt].UpperBound);
			}		
		}

		/// <summary>
		/// Fills the object returned by PGASettings.GetInstance in place and returns it. If a read
		/// fails, the object keeps every field set before that read, and the exception is nested
		/// three deep, for example 'Error reading settings from device.' around 'Error reading
		/// brand from device.' around 'Reply checksum is invalid.'. The firmware version and device
		/// type are read first because they decide which later reads happen.
		/// </summary>
		public static PGASettings ReadAllDeviceSettings(PGAPort Port)
		{
			PGASettings Settings = PGASettings.GetInstance;
			byte Release;
			byte Debug;
			try
			{				
				// The mode is set here once, and each helper below sets it again before its own
				// exchange.
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				// ReleaseVersion must be stored before the screensaver branch below, which
				// compares against it.
				ReadFirmwareVersion(Port,out Release,out Debug);
				Settings.ReleaseVersion = Release;
				Settings.DebugVersion = Debug;
				// The inner catch swallows any failure of the device-type read, including a
				// checksum error or a timeout after retries. Such a device is treated as ASPIDA_HOSPITATLITY,
				// which means the reduced read path is taken.
				try
				{
					// A device that never answers costs three attempts here before the fallback,
					// and the next read then starts its own three attempts.
					Settings.DeviceType = ReadDeviceType(Port);
				}
				catch
				{
					Settings.DeviceType = AspidaDeviceType.ASPIDA_HOSPITATLITY;
				}
				// These five reads run for every device type and come before any type-specific
				// item.
				Settings.SerialNum = ReadSerialNumber(Port);
				Settings.UserNames = ReadAllRegisteredUsernames(Port);
				
				Settings.Brand = ReadBrand(Port);
				Settings.ManDownEnabled = ReadMandownStatus(Port);
				Settings.GlobalAlarmSettings = ReadGlobalAlarmOptions(Port);
				if(Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
				{
					Settings.LogRate = ReadLoggingRate(Port);
					Settings.TechLogging = ReadTechLogging(Port);
					Settings.AudioEnabled = ReadAudioState(Port);
					// Release 9 and above are queried for the screensaver flag. Below that nothing
					// is sent and the flag is set to true. Example: ReleaseVersion 8 gives
					// ScreenSaverEnabled true with no query; 9 gives the device's value.
					if ( Settings.ReleaseVersion >= 9 )
						Settings.ScreenSaverEnabled = ReadScreensaverStatus(Port);
					else
						   Settings.ScreenSaverEnabled = true;
					// Analog sensors are read before serial sensors, and both only on non-ASPIDA_HOSPITATLITY
					// device types.
					ReadAllAnalogSensorSettings(Port,Settings);
					ReadAllSerialSensorSettings(Port,Settings);
				}
				// Defaults are applied after the analog and serial reads and before the per-sensor
				// reads. ReadAllSensorSettings then replaces every Sensors entry.
				if(Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
					Settings.SetSubDefaults();
				else
					Settings.SetHospitalityDefaults();
				ReadAllSensorSettings(Port,Settings);
				// A sensor serial number is requested only when that sensor's sub-sensor info says
				// it uses the serial data link. On ASPIDA_HOSPITATLITY that info comes from
				// SetSensorDefaults, not from the device.
				if(DataLinkEnum_t.DL_TYPE_SERIAL == Settings.Sensors[(int)PGASensorID.SENSOR_1].SubSensorInfo.DataLink)
					Settings.Sensors[(int)PGASensorID.SENSOR_1].SerialNumber = ReadSensorSerialNumber(Port,PGASensorID.SENSOR_1);
				if(DataLinkEnum_t.DL_TYPE_SERIAL == Settings.Sensors[(int)PGASensorID.SENSOR_2].SubSensorInfo.DataLink)
					Settings.Sensors[(int)PGASensorID.SENSOR_2].SerialNumber = ReadSensorSerialNumber(Port,PGASensorID.SENSOR_2);

			}
			catch(Exception e)
			{			
				// Every failure above, including the nested ApplicationExceptions from the
				// helpers, ends up as the inner exception of this one.
				throw new ApplicationException("Error reading settings from device.",e);
			}
			return Settings;
		}

		

		/// <summary>
		/// Pushes a PGASettings object to the device with one acknowledged exchange per item and
		/// stops at the first failure. DeviceType and ReleaseVersion only pick which items are sent
		/// and are never written, so they must describe the connected device, as
		/// ReadAllDeviceSettings leaves them. No save request is sent here; SaveAllSettings is a
		/// separate call.
		/// </summary>
		public static void WriteAllDeviceSettings(PGAPort Port, PGASettings Settings)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);

				// Only user IDs 1 and 2 are written. Index 0 of UserNames, which
				// ReadAllRegisteredUsernames fills, is not sent. UserNames needs at least three
				// entries or the indexing throws.
				for(int cnt = 1; cnt < 3; cnt++)
				{
					WriteUsername(Port,(PGAUserID)cnt,Settings.UserNames[cnt]);
				}
				// Serial number, brand, man-down and global alarm options go to every device type,
				// matching the reads done for every type.
				WriteSerialNumber(Port,Settings.SerialNum);
				WriteBrand(Port,Settings.Brand);
				WriteMandownStatus(Port,Settings.ManDownEnabled);
				WriteGlobalAlarmOptions(Port,Settings.GlobalAlarmSettings);
				if(Settings.DeviceType != AspidaDeviceType.ASPIDA_HOSPITATLITY)
				{
					WriteLoggingRate(Port,Settings.LogRate);
					WriteTechLogMode(Port,Settings.TechLogging);		
					WriteAudioState(Port,Settings.AudioEnabled);
					// Below release 9 the screensaver write is skipped without notice, as the read
					// side never queries it there.
					if ( Settings.ReleaseVersion >= 9 )
						WriteScreensaverStatus(Port,Settings.ScreenSaverEnabled);
					WriteAllAnalogSensorSettings(Port,Settings);
					WriteAllSerialSensorSettings(Port,Settings);
				}

				// Per-sensor settings go last, after the device-wide items and after the analog
				// and serial slots.
				WriteAllSensorSettings(Port,Settings);
						
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing settings to device.",e);
			}

		}

		/// <summary>
		/// Sends the save-settings request. The call succeeds only if the reply passes both the
		/// checksum and ValidateSaveSettingsReplyMessage. Any other outcome, including no reply
		/// after three attempts, surfaces as 'Error saving all device settings.' with the cause
		/// inside.
		/// </summary>
		public static void SaveAllSettings(PGAPort Port)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string Reply;
				string TXMessage = PGACommsMessages.GetSaveSettingsMessage();			
				Reply = SendData(Port,TXMessage);
				// Removes every leading and trailing carriage return and nothing else: 'ABC\r\r'
				// becomes 'ABC', while a line feed would stay and reach the checksum check.
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSaveSettingsReplyMessage(Reply))
					{				
						// Thrown inside the try, so the outer catch wraps it. The caller sees this
						// text as the inner exception message.
						throw new ApplicationException("Invalid reply to save all settings message.");
					}				
				}
				else
				{
					throw new ApplicationException("Error. Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error saving all device settings.",e);
			}

		}

		/// <summary>
		/// Throws if no reply is received, the reply checksum is bad or the acknowledgement is
		/// rejected.
		/// </summary>
		public static void SupressGasAlarms(PGAPort Port)
		{
			string TXMessage ="";
			try
			{
			

				// The comms mode is set on each call rather than assumed from an earlier one.
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetGasAlarmSuppressMessage();				
				string Reply = SendData(Port,TXMessage);
				
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					// Acceptance rests on ValidateGasAlarmSuppressReply. A false result becomes
					// 'Invalid reply.' inside 'Error suppressing gas alarms.'.
					if(!PGACommsMessages.ValidateGasAlarmSuppressReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error suppressing gas alarms.",e);
			}
		}
		/// <summary>
		/// AlarmSeconds is a byte, so the test alarm duration is limited to 0 to 255 as passed to
		/// the message builder. A reply with a bad checksum throws, as in SupressGasAlarms.
		/// </summary>
		public static void ActivateTestAlarm(PGAPort Port, PGAAlarmOutput Alarm, byte AlarmSeconds)
		{
			string TXMessage ="";
			try
			{
			

				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				// Alarm picks the output and AlarmSeconds the duration. Both are passed to the
				// message builder unchanged.
				TXMessage = PGACommsMessages.GetActivateTestAlarmMessage(Alarm,AlarmSeconds);				
				string Reply = SendData(Port,TXMessage);
				
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					// A reply with a good checksum can still be refused by
					// ValidateActivateTestAlarmReply, which throws 'Invalid reply.'.
					if(!PGACommsMessages.ValidateActivateTestAlarmReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error activating test alarm.",e);
			}
		
		}
 
		/// <summary>
		/// Throws on a missing reply, a bad checksum, or a reply that ValidateDatalogResetReply
		/// rejects.
		/// </summary>
		public static void ResetDatalog(PGAPort Port)
		{
			string TXMessage ="";
			try
			{
			

				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				// The request carries no parameters. The whole datalog reset is one exchange.
				TXMessage = PGACommsMessages.GetDatalogResetMessage();				
				string Reply = SendData(Port,TXMessage);
				
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					PGACommsMessages.ValidateDatalogResetReply(Reply);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error resetting datalog.",e);
			}
		}
		/// <summary>
		/// Same pattern as ResetDatalog, with ValidateFaultlogResetReply. The wrapper message also
		/// says datalog.
		/// </summary>
		public static void ResetFaultLog(PGAPort Port)
		{

			string TXMessage ="";
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				// Uses the fault-log reset message and ValidateFaultlogResetReply, otherwise the
				// same steps as ResetDatalog.
				TXMessage = PGACommsMessages.GetFaultlogResetMessage();				
				string Reply = SendData(Port,TXMessage);
				
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					PGACommsMessages.ValidateFaultlogResetReply(Reply);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error resetting datalog.",e);
			}
		}

		/// <summary>
		/// Restarts the device through BootLoadControl on the same port instead of a
		/// PGACommsMessages request: it enters bootload mode, waits, then returns from it. No comms
		/// mode is set and nothing is caught, so exceptions from BootLoadControl reach the caller
		/// unwrapped.
		/// </summary>
		public static void ResetDevice(PGAPort Port)
		{		
			BootLoadControl BLC = new BootLoadControl(Port);
			BLC.SetToBootloadMode();
			// Blocks the calling thread for 100 ms between entering and leaving bootload mode.
			System.Threading.Thread.Sleep(100);		
			BLC.ReturnFromBootloadMode();
		}
 
		/// <summary>
		/// Asks the device for a memory dump of Location between StartAddress and EndAddress. Only
		/// the acknowledgement is checked and nothing is returned, so any dumped data is not read
		/// by this method.
		/// </summary>
		public static void RequestMemoryDump(PGAPort Port, PGAFlashReadMemoryLocation Location, uint StartAddress, uint EndAddress)
		{
			string TXMessage ="";
			try
			{
			

				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetMemoryDumpRequestMessage(Location,StartAddress,EndAddress);				
				string Reply = SendData(Port,TXMessage);
				
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateMemoryDumpRequestReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error Requesting memory dump.",e);
			}
		}

		/// <summary>
		/// Passes the gas value and the pressure to the cal-write message builder and accepts the
		/// reply only when ValidateSensorCalWriteReply does. ReadCalibrationStatus is the separate
		/// read of a sensor's calibration status.
		/// </summary>
		public static void SendCalibrationRequest(PGAPort Port, PGASensorID Sensor, PGACalType CalType, float PercentGasVal, float mBarPressure)
		{
			try
			{			

				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorCalWriteMessage(Sensor,CalType,PercentGasVal,mBarPressure);
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorCalWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid acknowledgement.");
					}

				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error send calibration request.",e);
			}
		}

		

		/// <summary>
		/// Returns the reading parsed from the poll reply. The initial 0 is never returned, because
		/// a failed exchange or bad checksum throws. The checksum error text includes the trimmed
		/// reply, so the received line appears in the inner exception message.
		/// </summary>
		public static float PollSensor(PGAPort Port, PGASensorID Sensor)
		{
			string TXMessage = "";
			float SensorReading = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetSensorPollMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					SensorReading = PGACommsMessages.GetSensorValueFromPollReply(Reply);													
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error polling the sensor",e);
			}

			return SensorReading;
		}

		/// <summary>
		/// Reads a sensor's basic option block. The object created up front is replaced by the
		/// parsed one on success and is never returned otherwise, since every failure throws.
		/// ReadAllSensorSettings stores the result directly in Settings.Sensors.
		/// </summary>
		public static PGASensorSettings ReadSensorSettings(PGAPort Port, PGASensorID Sensor)
		{
			PGASensorSettings Options = new PGASensorSettings();
			
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorReadOptionsMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Options = PGACommsMessages.GetSensorOptionsFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor config from device.",e);
			}


			return Options;
		}


		/// <summary>
		/// Reads the unit type the sensor is calibrated in. UNIT_TYPE_PERCENT is only the starting
		/// value of the local and is never returned, because every path that doesn't parse a reply
		/// throws.
		/// </summary>
		public static PGAUnitType ReadCalibDomain(PGAPort Port, PGASensorID Sensor)
		{
			PGAUnitType Domain = PGAUnitType.UNIT_TYPE_PERCENT;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorCalibDomainMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Domain = PGACommsMessages.GetSensorCalibDomainFromReply(Reply);				
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor calibration domain from device.",e);
			}


			return Domain;
		}

		/// <summary>
		/// TechLog has no initial value. The compiler accepts the return because every path that
		/// skips the parse throws. ReadAllDeviceSettings calls this only for
		/// non-ASPIDA_HOSPITATLITY types.
		/// </summary>
		public static bool ReadTechLogging(PGAPort Port)
		{
			bool TechLog;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetTechLoggingReadMessage();			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					TechLog = PGACommsMessages.GetTechLoggingFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading tech logging mode from device.",e);
			}


			return TechLog;
		}
		/// <summary>
		/// Reads the device logging rate as a LoggingRate value. Like TechLog, Rate is assigned
		/// only by the parse, and every other path throws. WriteLoggingRate sends it back.
		/// </summary>
		public static LoggingRate ReadLoggingRate(PGAPort Port)
		{
			LoggingRate Rate;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetLoggingRateReadMessage();			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Rate = PGACommsMessages.GetLoggingRateFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading logging rate from device.",e);
			}


			return Rate;
		}

		/// <summary>
		/// Same steps as ReadCalibDomain with the output-domain message. ReadAllSensorSettings
		/// stores the result in OutputDomain.
		/// </summary>
		public static PGAUnitType ReadOutputDomain(PGAPort Port, PGASensorID Sensor)
		{
			PGAUnitType Domain = PGAUnitType.UNIT_TYPE_PERCENT;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorOutputDomainMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Domain = PGACommsMessages.GetSensorOutputDomainFromReply(Reply);				
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor calibration domain from device.",e);
			}


			return Domain;
		}
				
		/// <summary>
		/// Returns a serial slot's node address, 0 to 255 as a byte, from inside the try. There is
		/// no local default because every other path throws.
		/// </summary>
		public static byte ReadSerialSource(PGAPort Port, PGASerialSensorID Sensor)
		{
			
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSerialSensorSourceReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetSerialSensorSourceFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading serial sensor source from device.",e);
			}

		}

		/// <summary>
		/// Returns the ADC channel feeding an analog slot, as parsed from the reply.
		/// ReadAllAnalogSensorSettings stores it in ADCChannel.
		/// </summary>
		public static ADCChannelEnum_t ReadAnalogueSource(PGAPort Port, PGAAnalogSensorID Sensor)
		{
			
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorSourceReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetAnalogSensorSourceFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading analog sensor source from device.",e);
			}

		}

		/// <summary>
		/// Returns a serial slot's enabled flag. ReadAllSerialSensorSettings stores it in Enabled.
		/// </summary>
		public static bool ReadSerialOptions(PGAPort Port, PGASerialSensorID Sensor)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSerialSensorOptionsReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetSerialSensorOptionsFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading serial sensor options from device.",e);
			}
		}

		/// <summary>
		/// Reads a sensor's input minimum as a float. It is part of the non-ASPIDA_HOSPITATLITY
		/// sensor read and is stored in InputMin.
		/// </summary>
		public static float ReadSensorInputMinimum(PGAPort Port, PGASensorID Sensor)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorInputMinimumReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetSensorInputMinimumFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor inout minimum from device.",e);
			}


			return value;
		}

		/// <summary>
		/// Reads a timespan per sensor type, not per sensor. ReadAllDeviceSettings doesn't call it,
		/// so only direct callers reach it. WriteCalibTimespan takes the same uint back.
		/// </summary>
		public static uint ReadCalibTimespan(PGAPort Port, PGASensorType Type)
		{
			uint value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetTypeCalibTimespanReadMessage(Type);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetTypeCalibTimespanFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor calib timespan from device.",e);
			}


			return value;
		}

		/// <summary>
		/// Per-type replacement timespan with the same steps as ReadCalibTimespan.
		/// WriteReplaceTimespan is the matching write.
		/// </summary>
		public static uint ReadReplaceTimespan(PGAPort Port, PGASensorType Type)
		{
			uint value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetTypeReplaceTimespanReadMessage(Type);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetTypeReplaceTimespanFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor replace timespan from device.",e);
			}


			return value;
		}

		/// <summary>
		/// Reads a sensor's input maximum. ReadAllSensorSettings reads it right after the input
		/// minimum and stores it in InputMax.
		/// </summary>
		public static float ReadSensorInputMaximum(PGAPort Port, PGASensorID Sensor)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorInputMaximumReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetSensorInputMaximumFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor input maximum from device.",e);
			}


			return value;
		}
		
		/// <summary>
		/// The returned DataLink decides in ReadAllDeviceSettings whether a sensor serial number is
		/// requested. On non-ASPIDA_HOSPITATLITY types this read is the source of that choice.
		/// </summary>
		public static PGASubSensorSettings ReadSubSensorInfo(PGAPort Port, PGASensorID Sensor)
		{
			PGASubSensorSettings options = new PGASubSensorSettings();
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSubSensorInfoReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					options = PGACommsMessages.GetSubSensorInfoFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading subsensor info from device.",e);
			}


			return options;
		}

		/// <summary>
		/// Returns an analog slot's enabled flag straight from the parse.
		/// </summary>
		public static bool ReadAnalogOptions(PGAPort Port, PGAAnalogSensorID Sensor)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorOptionsReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetAnalogSensorOptionsFromReply(Reply);										
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading analog sensor options from device.",e);
			}


		}

		/// <summary>
		/// Reads one point, LO or HI, of an analog sensor's ideal line. ReadAllAnalogSensorSettings
		/// calls it twice per slot, once for each point.
		/// </summary>
		public static PGACalibrationLinePointSettings ReadAnalogueIdealLine(PGAPort Port, PGAAnalogSensorID Sensor,PGACalpointID Calpoint)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorIdealLineReadMessage(Sensor,Calpoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetAnalogSensorIdealLineFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading analog sensor ideal line from device.",e);
			}


		}

		/// <summary>
		/// Reads the lower or upper bound line of an analog slot, as chosen by Bound.
		/// </summary>
		public static PGAAnalogBoundsLineSettings ReadAnalogueBoundLine(PGAPort Port, PGAAnalogSensorID Sensor,PGAAnalogBounds Bound)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorBoundsLineReadMessage(Sensor,Bound);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetAnalogSensorBoundsLineFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading analog sensor bounds line from device.",e);
			}


		}

		/// <summary>
		/// Reads a calibration line point with the calibration-data-structure message. That message
		/// differs from the ideal-line one, though the result type is the same. The bulk read
		/// doesn't use it; WriteCalibrationSettings is the matching write.
		/// </summary>
		public static PGACalibrationLinePointSettings ReadAnalogueCalibrationSettings(PGAPort Port, PGAAnalogSensorID Sensor,PGACalpointID Calpoint)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorCalibrationDataStructureReadMessage(Sensor,Calpoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetAnalogSensorCalibrationDataStructureFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading analog sensor ideal line from device.",e);
			}


		}

		/// <summary>
		/// Reads a serial channel for the slot given by a PGAAnalogSensorID.
		/// WriteSerialSensorChannel takes the same ID type. The bulk transfers don't use either.
		/// </summary>
		public static PGASerialChannel ReadSerialSensorChannel(PGAPort Port, PGAAnalogSensorID Sensor)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSerialSensorChannelReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					return PGACommsMessages.GetSerialSensorChannelFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading serial sensor channel from device.",e);
			}

		}

		/// <summary>
		/// Reads a sensor's output minimum. The bulk read stores it in OutputMin for
		/// non-ASPIDA_HOSPITATLITY types.
		/// </summary>
		public static float ReadSensorOutputMinimum(PGAPort Port, PGASensorID Sensor)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorOutputMinimumReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetSensorOutputMinimumFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor maximum from device.",e);
			}


			return value;
		}
		
		/// <summary>
		/// Reads a sensor's output maximum and stores it in OutputMax in the same branch.
		/// </summary>
		public static float ReadSensorOutputMaximum(PGAPort Port, PGASensorID Sensor)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorOutputMaximumReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetSensorOutputMaximumFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor maximum from device.",e);
			}


			return value;
		}

		/// <summary>
		/// One of five per-point reads in ReadAllSensorSettings. CalibrationPoint is the array
		/// index cast to PGACalpointID by the caller.
		/// </summary>
		public static float ReadCalMax(PGAPort Port, PGASensorID Sensor, PGACalpointID CalibrationPoint)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibrationPointMaximumReadMessage(Sensor,CalibrationPoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetCalibrationPointMaximumFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading calpoint maximum from device.",e);
			}


			return value;
		}

		/// <summary>
		/// Reads the minimum for one calibration point. The bulk reader stores it in
		/// CalibrationMinimum.
		/// </summary>
		public static float ReadCalMin(PGAPort Port, PGASensorID Sensor, PGACalpointID CalibrationPoint)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibrationPointMinimumReadMessage(Sensor,CalibrationPoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetCalibrationPointMinimumFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading calpoint maximum from device.",e);
			}


			return value;
		}

		/// <summary>
		/// Reads the state of one calibration point as a PGACalState. WriteCalState sends the same
		/// type back.
		/// </summary>
		public static PGACalState ReadCalState(PGAPort Port, PGASensorID Sensor, PGACalpointID CalibrationPoint)
		{
			PGACalState State = new PGACalState();
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalPointStateReadMessage(Sensor,CalibrationPoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					State = PGACommsMessages.GetCalibrationPointStateFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading calpoint state from device.",e);
			}


			return State;
		}

		/// <summary>
		/// Reads the decimal-place count for a point as a byte. WriteCalDP writes it back.
		/// </summary>
		public static byte ReadCalDP(PGAPort Port, PGASensorID Sensor, PGACalpointID CalibrationPoint)
		{
			byte DP = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalDPReadMessage(Sensor,CalibrationPoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					DP = PGACommsMessages.GetCalibrationPointDPFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading calpoint state from device.",e);
			}


			return DP;
		}

		/// <summary>
		/// Reads a point's calibration value, which the bulk writer later sends with the
		/// cal-default message.
		/// </summary>
		public static float ReadCalValue(PGAPort Port, PGASensorID Sensor, PGACalpointID CalibrationPoint)
		{
			float value = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibrationPointValueReadMessage(Sensor,CalibrationPoint);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					value = PGACommsMessages.GetCalibrationPointValueFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading calpoint maximum from device.",e);
			}


			return value;
		}

		/// <summary>
		/// Returns a PGADomainType, unlike the PGAUnitType of the calibration and output domains.
		/// DOMAIN_PERCENT is only the starting value and is never returned.
		/// </summary>
		public static PGADomainType ReadEngineeringDomain(PGAPort Port, PGASensorID Sensor)
		{
			PGADomainType Domain = PGADomainType.DOMAIN_PERCENT;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorEngineeringDomainReadMessage(Sensor);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Domain = PGACommsMessages.GetSensorEngineeringDomainFromReply(Reply);				
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor engineering domain from device.",e);
			}


			return Domain;
		}

		/// <summary>
		/// Reads one of a sensor's alarm configurations. The bulk read calls it four times per
		/// sensor, for every device type.
		/// </summary>
		public static PGASensorAlarmSettings ReadSensorAlarmSettings(PGAPort Port, PGASensorID Sensor
			, PGAAlarm Alarm)
		{
			PGASensorAlarmSettings Options = new PGASensorAlarmSettings();
			
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorAlarmReadMessage(Sensor,Alarm);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Options = PGACommsMessages.GetSensorAlarmSettingsFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor alarm config from device.",e);
			}


			return Options;
		}


		/// <summary>
		/// The initial true is never returned, because any failure throws. ReadAllDeviceSettings
		/// calls this only for non-ASPIDA_HOSPITATLITY types.
		/// </summary>
		public static bool ReadAudioState(PGAPort Port)
		{
			bool State = true;
			try
			{
							
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAudioStateReadMessage();			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					State = PGACommsMessages.GetAudioStateFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading audio state.",e);
			}

		
			return State;
		}

		/// <summary>
		/// Reads the man-down enabled flag. It is read for every device type, and the initial false
		/// is never returned.
		/// </summary>
		public static bool ReadMandownStatus(PGAPort Port)
		{
			bool State = false;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetMandownReadMessage();			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					State = PGACommsMessages.GetMandownStatusFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading man down status.",e);
			}

			
			return State;
			
		}

		
		
		/// <summary>
		/// Reads three usernames, user IDs 0 to 2, into a new array at matching indexes. The comms
		/// mode is set once before the loop, not per message. Any failure discards the array, so
		/// callers never get a partial list.
		/// </summary>
		public static string[] ReadAllRegisteredUsernames(PGAPort Port)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage;
				string Reply;
				string[] Usernames = new string[3];

				for(int cnt=0;cnt<3;cnt++)
				{
				
					// Each loop index is cast to PGAUserID. Index 0 is read here even though
					// WriteAllDeviceSettings writes only IDs 1 and 2.
					TXMessage = PGACommsMessages.GetUserNameReadMessage((PGAUserID)cnt);			
					Reply = SendData(Port,TXMessage);
					Reply = Reply.Trim("\r".ToCharArray());
					if(PGACommsMessages.ValidateMessageChecksum(Reply))
					{
						
						Usernames[cnt] = PGACommsMessages.GetUsernameFromUsernameReply(Reply);					
						
					}
					else
					{
						throw new ApplicationException("Reply checksum is invalid.");
					}
				}

				return Usernames;

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading usernames from device.",e);
			}


			
		}		

		/// <summary>
		/// Reads the brand. default(PGABrand) is only the starting value and is never returned,
		/// because failures throw.
		/// </summary>
		public static PGABrand ReadBrand(PGAPort Port)
		{
			
			PGABrand Brand = default(PGABrand);

			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetBrandReadMessage();			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Brand = PGACommsMessages.GetBrandFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading brand from device.",e);
			}

			
			return Brand;
		}
		

		/// <summary>
		/// The device stores the due date as an RTC counter, converted here by PGADateTime. A bad
		/// checksum throws.
		/// </summary>
		public static DateTime ReadSensorCalDueDateTime(PGAPort Port, PGASensorID Sensor)
		{
			DateTime DueDateTime = new DateTime();
			string TXMessage = "";
			uint Counter = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetSensorCalDueReadCommand(Sensor);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					Counter = PGACommsMessages.GetSensorCalDueFromReply(Reply);
					// Only the converted DateTime is returned. Counter stays local.
					DueDateTime = PGADateTime.RTCCounterToDateTime(Counter);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor cal due date and time.",e);
			}


			
			return DueDateTime;
		}

		/// <summary>
		/// Same steps as ReadSensorCalDueDateTime with the replacement-due messages and a counter
		/// converted by PGADateTime. The bulk read stores it in ReplacementDue for every device
		/// type, and a bad checksum throws.
		/// </summary>
		public static DateTime ReadSensorReplacementDueDateTime(PGAPort Port, PGASensorID Sensor)
		{
			DateTime DueDateTime = new DateTime();
			string TXMessage = "";
			uint Counter = 0;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetSensorReplacementDueReadCommand(Sensor);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					Counter = PGACommsMessages.GetSensorReplacementDueFromReply(Reply);
					DueDateTime = PGADateTime.RTCCounterToDateTime(Counter);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor replacement due date and time.",e);
			}


			
			return DueDateTime;
		}
		
		/// <summary>
		/// A bad checksum throws.
		/// </summary>
		public static string ReadSensorSerialNumber(PGAPort Port, PGASensorID Sensor)
		{
			string TXMessage = "";
			string SerialNo = "";			
			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetSensorSerialNoReadMessage(Sensor);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{					
					// The parsed string is returned as is. ReadAllDeviceSettings stores it only
					// for sensors whose DataLink is serial.
					SerialNo = PGACommsMessages.GetSensorSerialNoFromReply(Reply);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading sensor serial number.",e);
			}


			
			return SerialNo;
		}

		/// <summary>
		/// Reads the device serial number as a string. The checksum error text includes the trimmed
		/// reply.
		/// </summary>
		public static string ReadSerialNumber(PGAPort Port)
		{
			string TXMessage = "";
			string SerialNo = "";			
			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetSerialNumReadMessage();
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{					
					SerialNo = PGACommsMessages.GetSerialNumFromReadReply(Reply);
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}						

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading serial number",e);
			}


			
			return SerialNo;
		}

		/// <summary>
		/// Any failure throws, including a bad checksum. ReadAllDeviceSettings catches this and
		/// assumes ASPIDA_HOSPITATLITY.
		/// </summary>
		public static AspidaDeviceType ReadDeviceType(PGAPort Port)
		{
			string TXMessage = "";
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetDeviceTypeReadMessage();
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{					
					// Returned from inside the try, so a parse failure in
					// GetDeviceTypeFromReadReply is also wrapped and then swallowed by
					// ReadAllDeviceSettings.
					return PGACommsMessages.GetDeviceTypeFromReadReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}						

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading device type",e);
			}
		
		}

		/// <summary>
		/// A bad checksum throws.
		/// </summary>
		public static PGALogHeader ReadFaultLogHeader(PGAPort Port)
		{
			PGALogHeader Header = new PGALogHeader();
			string TXMessage = "";
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetFaultlogInfoPollMessage();
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					// Parsed with GetFaultLogHeaderFromReply. ReadDataLogHeader returns the same
					// PGALogHeader type from a different request.
					Header = PGACommsMessages.GetFaultLogHeaderFromReply(Reply);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading fault log header.",e);
			}

		
			return Header;
		}

		/// <summary>
		/// A bad checksum throws.
		/// </summary>
		public static PGALogFormatVersion ReadDataLogFormatVersion(PGAPort Port)
		{
			PGALogFormatVersion Version = PGALogFormatVersion.VERSION_0;
			string TXMessage = "";
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetDatalogVersionPollMessage();
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					// VERSION_0 is only the starting value. On success the reply decides the
					// version.
					Version = PGACommsMessages.GetDataLogFormatVersionFromReply(Reply);
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading data log format version.",e);
			}

		
			return Version;
		}

		/// <summary>
		/// When the checksum is valid, the status comes from the reply. A bad checksum throws, so
		/// the initial CAL_UNKNOWN is never returned.
		/// </summary>
		public static PGACalStatus ReadCalibrationStatus(PGAPort Port, PGASensorID Sensor)
		{
			PGACalStatus CalStatus = PGACalStatus.CAL_UNKNOWN;
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorCalReadMessage(Sensor);		
								
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					// The status comes from the calibration-read reply, not from the cal-write
					// acknowledgement that SendCalibrationRequest checks.
					CalStatus = PGACommsMessages.GetCalStatusFromCalReadReply(Reply);

				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
				

				
				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error send calibration request.",e);
			}

		
			return CalStatus;
		}

		

		/// <summary>
		/// Both out parameters are assigned only by GetVersionFromReadReply. The compiler accepts
		/// this because every path that skips that call throws. ReadAllDeviceSettings copies both
		/// into Settings before anything else.
		/// </summary>
		public static void ReadFirmwareVersion(PGAPort Port ,out byte ReleaseVersion, out byte DebugVersion)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetVersionReadMessage();		
								
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					PGACommsMessages.GetVersionFromReadReply(Reply,out ReleaseVersion,out DebugVersion);

				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
				

				
				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading firmware version.",e);
			}

						
		}

		/// <summary>
		/// Uses the same header type as ReadFaultLogHeader, requested with the datalog info poll
		/// and parsed by GetDataLogHeaderFromReply. The checksum error includes the reply text.
		/// </summary>
		public static  PGALogHeader ReadDataLogHeader(PGAPort Port)
		{
			string TXMessage = "";
			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetDatalogInfoPollMessage();
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					return PGACommsMessages.GetDataLogHeaderFromReply(Reply);					
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}						
				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading data log header",e);
			}

		}

		/// <summary>
		/// The parameterless GetDateTimeMessage builds the read request, while WriteDateTime uses
		/// the overload that takes a counter. The reply's RTC counter is converted by PGADateTime.
		/// </summary>
		public static DateTime ReadDateTime(PGAPort Port)
		{
			string TXMessage = "";
			try
			{
			

				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetDateTimeMessage();
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					return PGADateTime.RTCCounterToDateTime(PGACommsMessages.GetRTCCounterFromDateTimeMessage(Reply));								
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}						
				

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading date time",e);
			}
			
		}

		/// <summary>
		/// Reads the device-wide alarm options for every device type. The object created up front
		/// is replaced by the parsed one.
		/// </summary>
		public static PGAGlobalAlarmSettings ReadGlobalAlarmOptions(PGAPort Port)
		{
			PGAGlobalAlarmSettings Options = new PGAGlobalAlarmSettings();
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetGlobalAlarmOptionsReadMessage();			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					Options = PGACommsMessages.GetGlobalAlarmOptionsFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading global alarm settings from device.",e);
			}


			return Options;
		}
		
		/// <summary>
		/// ReadAllDeviceSettings calls this only for release 9 or higher on non-ASPIDA_HOSPITATLITY
		/// types. The initial false is never returned.
		/// </summary>
		public static bool ReadScreensaverStatus(PGAPort port)
		{
			bool state = false;

			try
			{			
				port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetScreensaverReadMessage();			
				string Reply = SendData(port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					
					state = PGACommsMessages.GetScreensaverStatusFromReply(Reply);
					
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}
								
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error reading screensaver status.",e);
			}

			return state;
		}
				
		/// <summary>
		/// Sends a sensor's option block. Success needs a valid checksum and
		/// ValidateSensorWriteOptionsReply returning true. WriteAllSensorSettings calls it first
		/// for each sensor.
		/// </summary>
		public static void WriteSensorSettings(PGAPort Port, PGASensorID SensorID, PGASensorSettings Settings)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorOptionsWriteMessage(SensorID,Settings);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorWriteOptionsReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing sensor settings to device.",e);
			}


		}

		/// <summary>
		/// Writes one alarm configuration. The bulk writer sends all four for every device type,
		/// mapping array slots 0 to 3 to ALARM_1 to ALARM_4.
		/// </summary>
		public static void WriteSensorAlarmSettings(PGAPort Port, PGASensorID Sensor, PGAAlarm Alarm
			, PGASensorAlarmSettings Settings)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorAlarmWriteMessage(Sensor,Alarm,Settings);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorWriteAlarmReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing sensor alarm settings to device.",e);
			}


		}

		

		/// <summary>
		/// Node is a byte, so node addresses are limited to 0 to 255, the same range
		/// ReadSerialSource returns.
		/// </summary>
		public static void WriteSerialSource(PGAPort Port, PGASerialSensorID Sensor, byte Node)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSerialSensorSourceWriteMessage(Sensor,Node);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSerialSensorWriteSourceReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing serial source settings to device.",e);
			}


		}

		/// <summary>
		/// Writes which ADC channel feeds an analog slot. The acknowledgement is checked by
		/// ValidateAnalogSensorWriteSourceReply.
		/// </summary>
		public static void WriteAnalogueSource(PGAPort Port, PGAAnalogSensorID Sensor, ADCChannelEnum_t Source)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorSourceWriteMessage(Sensor,Source);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateAnalogSensorWriteSourceReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing analog source settings to device.",e);
			}


		}

		/// <summary>
		/// Writes a serial slot's enabled flag after its node address in the bulk write.
		/// </summary>
		public static void WriteSerialOptions(PGAPort Port, PGASerialSensorID Sensor, bool Enabled)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSerialSensorOptionsWriteMessage(Sensor,Enabled);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSerialSensorWriteOptionsReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing serial sensor options to device.",e);
			}


		}

		/// <summary>
		/// Writes an analog slot's enabled flag, the second of six writes per slot.
		/// </summary>
		public static void WriteAnalogOptions(PGAPort Port, PGAAnalogSensorID Sensor, bool Enabled)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorOptionsWriteMessage(Sensor,Enabled);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateAnalogSensorWriteOptionsReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing analog sensor options to device.",e);
			}


		}

		/// <summary>
		/// Writes one ideal-line point. The bulk writer sends LO from IdealLine[0] and HI from
		/// IdealLine[1].
		/// </summary>
		public static void WriteAnalogueIdealLine(PGAPort Port, PGAAnalogSensorID Sensor, PGACalpointID Calpoint
			, PGACalibrationLinePointSettings Point)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorIdealPointWriteMessage(Sensor,Calpoint,Point);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateAnalogSensorWriteIdealPointReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing analog sensor ideal line to device.",e);
			}

		}

		/// <summary>
		/// Writes a calibration line point with the calibration-data-structure message, the
		/// counterpart of ReadAnalogueCalibrationSettings. The bulk write doesn't call it.
		/// </summary>
		public static void WriteCalibrationSettings(PGAPort Port, PGAAnalogSensorID Sensor, PGACalpointID Calpoint
			, PGACalibrationLinePointSettings Point)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorCalibrationDataStructureWriteMessage(Sensor,Calpoint,Point);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateAnalogSensorCalibrationDataStructureWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration data to device.",e);
			}

		}

		/// <summary>
		/// Writes a serial channel for the slot named by a PGAAnalogSensorID, matching
		/// ReadSerialSensorChannel. It is not part of the bulk write.
		/// </summary>
		public static void WriteSerialSensorChannel(PGAPort Port, PGAAnalogSensorID Sensor
			, PGASerialChannel Channel)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSerialSensorChannelWriteMessage(Sensor,Channel);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSerialChannelWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration data to device.",e);
			}

		}

		/// <summary>
		/// Writes the lower or upper bound line. The acknowledgement must pass
		/// ValidateAnalogSensorWriteBoundReply.
		/// </summary>
		public static void WriteAnalogueBoundLine(PGAPort Port, PGAAnalogSensorID Sensor, PGAAnalogBounds Bound
			, PGAAnalogBoundsLineSettings BoundLine)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAnalogSensorBoundWriteMessage(Sensor,Bound,BoundLine);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateAnalogSensorWriteBoundReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing analog sensor bound line to device.",e);
			}


		}

	
		

		/// <summary>
		/// WriteAllDeviceSettings calls this only for user IDs 1 and 2. A refused acknowledgement
		/// throws 'Invalid reply to write username message.'.
		/// </summary>
		public static void WriteUsername(PGAPort Port, PGAUserID ID, string Username)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetUserNameWriteMessage(ID,Username);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateUsernameWriteReplyMessage(Reply))
					{				
						throw new ApplicationException("Invalid reply to write username message.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing username.",e);
			}
		}

		

		/// <summary>
		/// Written for every device type, matching the man-down read.
		/// </summary>
		public static void WriteMandownStatus(PGAPort Port, bool Enabled)
		{
			
			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetMandownWriteMessage(Enabled);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateMandownWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing man down status to device.",e);
			}
			
			
		}


		/// <summary>
		/// CalDP is a byte, matching what ReadCalDP returns. It is the last of the five per-point
		/// writes.
		/// </summary>
		public static void WriteCalDP(PGAPort Port, PGASensorID Sensor, PGACalpointID Calpoint, byte CalDP)
		{

			
			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalDPWriteMessage(Sensor,Calpoint,CalDP);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalDPWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing man down status to device.",e);
			}


		}

		/// <summary>
		/// Writes the output domain as a PGAUnitType. It is sent only on non-ASPIDA_HOSPITATLITY
		/// types in the bulk write.
		/// </summary>
		public static void WriteOutputDomain(PGAPort Port, PGASensorID Sensor, PGAUnitType Domain)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetOutputDomainWriteMessage(Sensor,Domain);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateOutputDomainWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing output domain to device.",e);
			}

		}

		/// <summary>
		/// Takes a PGADomainType, like ReadEngineeringDomain, and is validated by
		/// ValidateEngineeringDomainWriteReply.
		/// </summary>
		public static void WriteEngineeringDomain(PGAPort Port, PGASensorID Sensor, PGADomainType Domain)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetEngineeringDomainWriteMessage(Sensor,Domain);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateEngineeringDomainWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing output domain to device.",e);
			}

		}

		/// <summary>
		/// Writes the calibration domain. It is the first field after the option block in the
		/// non-ASPIDA_HOSPITATLITY part of the bulk write.
		/// </summary>
		public static void WriteCalibDomain(PGAPort Port, PGASensorID Sensor, PGAUnitType Domain)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibDomainWriteMessage(Sensor,Domain);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalibDomainWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration domain to device.",e);
			}

		}

		/// <summary>
		/// Writes a per-type timespan. A value returned by ReadCalibTimespan can be passed back
		/// unchanged. The bulk write doesn't call it.
		/// </summary>
		public static void WriteCalibTimespan(PGAPort Port, PGASensorType Type, uint Span)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibTimespanWriteMessage(Type,Span);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalibTimespanWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration timespan to device.",e);
			}

		}

		/// <summary>
		/// Per-type replacement timespan, the counterpart of ReadReplaceTimespan. It is not part of
		/// the bulk write.
		/// </summary>
		public static void WriteReplaceTimespan(PGAPort Port, PGASensorType Type, uint Span)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetReplaceTimespanWriteMessage(Type,Span);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateReplaceTimespanWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing replace timespan to device.",e);
			}
		}
		
		/// <summary>
		/// Writes the brand for every device type. The acknowledgement is checked by
		/// ValidateBrandWriteReply.
		/// </summary>
		public static void WriteBrand(PGAPort Port, PGABrand Brand)
		{
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetBrandWriteMessage(Brand);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateBrandWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing brand status to device.",e);
			}
			
		}
		/// <summary>
		/// Writes the output minimum. In the bulk write it follows the output maximum.
		/// </summary>
		public static void WriteSensorOutputMinimum(PGAPort Port, PGASensorID Sensor, float Minimum)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorOutputMinimumWriteMessage(Sensor, Minimum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorOutputMinWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing ouput minimum to device.",e);
			}
			
		}

		/// <summary>
		/// Writes the output maximum. It is sent before the minimum by WriteAllSensorSettings.
		/// </summary>
		public static void WriteSensorOutputMaximum(PGAPort Port, PGASensorID Sensor, float Maximum)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorOutputMaximumWriteMessage(Sensor,Maximum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorOutputMaxWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing ouput maximum to device.",e);
			}
		
		}

		/// <summary>
		/// Writes a calibration point's maximum, the first of the five per-point writes.
		/// </summary>
		public static void WriteCalMax(PGAPort Port, PGASensorID Sensor, PGACalpointID Calpoint, float Maximum)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibrationPointMaximumWriteMessage(Sensor,Calpoint,Maximum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalMaxWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration maximum to device.",e);
			}

		}

		/// <summary>
		/// Writes a calibration point's minimum, right after its maximum.
		/// </summary>
		public static void WriteCalMin(PGAPort Port, PGASensorID Sensor, PGACalpointID Calpoint, float Minimum)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalibrationPointMinimumWriteMessage(Sensor, Calpoint, Minimum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalMinWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration maximum to device.",e);
			}
		
		}

		/// <summary>
		/// Sends the point's calibration value with the cal-default message.
		/// ValidateCalDefaultWriteReply decides acceptance.
		/// </summary>
		public static void WriteCalDefault(PGAPort Port, PGASensorID Sensor, PGACalpointID Calpoint, float Default)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalDefaultWriteMessage(Sensor,Calpoint,Default);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalDefaultWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration default to device.",e);
			}
			

		}

		/// <summary>
		/// Writes a point's PGACalState as read by ReadCalState.
		/// </summary>
		public static void WriteCalState(PGAPort Port, PGASensorID Sensor, PGACalpointID Calpoint, PGACalState State)
		{
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetCalPointStateWriteMessage(Sensor,Calpoint,State);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateCalStateWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing calibration state to device.",e);
			}

		}

		/// <summary>
		/// Sends the sub-sensor settings, including the DataLink that the next
		/// ReadAllDeviceSettings uses to decide whether to request a sensor serial number.
		/// </summary>
		public static void WriteSubSensorInfo(PGAPort Port, PGASensorID Sensor, PGASubSensorSettings SubSettings)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSubSensorInfoWriteMessage(Sensor,SubSettings);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSubSensorInfoWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing sub sensor info to device.",e);
			}

		}

		/// <summary>
		/// Writes the input minimum, after the input maximum in the bulk write.
		/// </summary>
		public static void WriteSensorInputMinimum(PGAPort Port, PGASensorID Sensor, float Minimum)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorInputMinimumWriteMessage(Sensor, Minimum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorInputMinWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing input minimum to device.",e);
			}
		
		}

		/// <summary>
		/// Writes the input maximum. Acceptance rests on ValidateSensorInputMaxWriteReply.
		/// </summary>
		public static void WriteSensorInputMaximum(PGAPort Port, PGASensorID Sensor, float Maximum)
		{
			
			try
			{
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetSensorInputMaximumWriteMessage(Sensor,Maximum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorInputMaxWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing input maximum to device.",e);
			}
		
		}

		/// <summary>
		/// Writes the device-wide alarm options for every device type.
		/// </summary>
		public static void WriteGlobalAlarmOptions(PGAPort Port, PGAGlobalAlarmSettings Settings)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetGlobalAlarmOptionsWriteMessage(Settings);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateGlobalAlarmOptionsWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing global alarm options to device.",e);
			}

		}

		/// <summary>
		/// Writes the device serial number string. A checksum error includes the trimmed reply, and
		/// a refused acknowledgement throws 'Invalid reply'.
		/// </summary>
		public static void WriteSerialNumber(PGAPort Port, string SerialNum)
		{
			string TXMessage = "";
			try
			{
			

				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetSerialNumWriteMessage(SerialNum);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{					
					if(!PGACommsMessages.ValidateSerialNumWriteReply(Reply))
					{
						throw new ApplicationException("Invalid reply");
					}
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}						
				

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing serial number",e);
			}
		}

		/// <summary>
		/// The DateTime is converted to an RTC counter before the message is built. A conversion
		/// error is wrapped like a comms error. A reply with a bad checksum throws.
		/// </summary>
		public static void WriteSensorCalDueDateTime(PGAPort Port, PGASensorID Sensor, DateTime DueDateTime)
		{
			uint Counter = 0;
			string TXMessage = "";
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				// The conversion runs inside the try and before the message is built, so a date
				// that can't be converted ends the call before anything is sent.
				Counter = PGADateTime.DateTimeToRTCCounter(DueDateTime);
				TXMessage = PGACommsMessages.GetSensorCalDueWriteCommand(Sensor,Counter);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorCalDueWriteReply(Reply))
					{
						throw new ApplicationException("Invalid reply.");
					}
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing sensor cal due date and time.",e);
			}

		}
		/// <summary>
		/// Same steps as WriteSensorCalDueDateTime with the replacement-due messages.
		/// DateTimeToRTCCounter runs inside the try, so a conversion failure is reported as this
		/// method's error before any message is sent.
		/// </summary>
		public static void WriteSensorReplacementDueDateTime(PGAPort Port, PGASensorID Sensor, DateTime DueDateTime)
		{
			uint Counter = 0;
			string TXMessage = "";
			try
			{
			
				
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				Counter = PGADateTime.DateTimeToRTCCounter(DueDateTime);
				TXMessage = PGACommsMessages.GetSensorReplacementDueWriteCommand(Sensor,Counter);
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSensorReplacementDueWriteReply(Reply))
					{
						throw new ApplicationException("Invalid reply.");
					}
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing sensor replacement due date and time.",e);
			}


		}

		/// <summary>
		/// Writes the logging rate. The bulk write sends it only on non-ASPIDA_HOSPITATLITY types.
		/// </summary>
		public static void WriteLoggingRate(PGAPort Port, LoggingRate Rate)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetLogRateWriteMessage(Rate);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateLogRateWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing audio state to device.",e);
			}

		}


		/// <summary>
		/// Writes the tech-logging flag that ReadTechLogging reads.
		/// </summary>
		public static void WriteTechLogMode(PGAPort Port, bool State)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetTechLogWriteMessage(State);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateTechLogWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing tech logging mode to device.",e);
			}

		}

		/// <summary>
		/// Writes the audio flag. It is sent only on non-ASPIDA_HOSPITATLITY types by
		/// WriteAllDeviceSettings.
		/// </summary>
		public static void WriteAudioState(PGAPort Port, bool Enabled)
		{
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetAudioStateWriteMessage(Enabled);			
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateAudioStateWriteReply(Reply))
					{				
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing audio state to device.",e);
			}

		}	
				
		/// <summary>
		/// Converts DateAndTime with DateTimeToRTCCounter while building the message. A conversion
		/// failure ends the call before anything is sent, and the reply must pass
		/// ValidateSetTimeReply.
		/// </summary>
		public static void WriteDateTime(PGAPort Port, DateTime DateAndTime)
		{
			string TXMessage = "";
			try
			{
			
				Port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				TXMessage = PGACommsMessages.GetDateTimeMessage(PGADateTime.DateTimeToRTCCounter(DateAndTime));
				
				string Reply = SendData(Port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateSetTimeReply(Reply))
					{
						throw new ApplicationException("Invalid reply");
					}
				}
				else
				{
					throw new ApplicationException("Message checksum invalid ("+Reply+")");
				}						
				

				
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error setting date time",e);
			}

		}

		/// <summary>
		/// WriteAllDeviceSettings calls this only for release 9 or higher. Other callers get no
		/// version check here.
		/// </summary>
		public static void WriteScreensaverStatus(PGAPort port, bool enabled)
		{
			try
			{			
				port.SetCommsMode(PGAPort.PGACommsMode.DEVICE_COMMS);
				string TXMessage = PGACommsMessages.GetScreensaverWriteMessage(enabled);			
				string Reply = SendData(port,TXMessage);
				Reply = Reply.Trim("\r".ToCharArray());
				if(PGACommsMessages.ValidateMessageChecksum(Reply))
				{
					if(!PGACommsMessages.ValidateScreensaverWriteReply(Reply))
					{
						throw new ApplicationException("Invalid reply.");
					}				
				}
				else
				{
					throw new ApplicationException("Reply checksum is invalid.");
				}		
			}
			catch(Exception e)
			{						
				throw new ApplicationException("Error writing screensaver status to device.",e);
			}
		}
	}
}
