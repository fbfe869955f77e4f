/*
 * Builds request strings for a device's text protocol and parses its replies. The request builders
 * write the node address "FF", uppercase command letters and the arguments as hex text.
 * DecorateMessage then adds a leading ':' and a four-digit hex checksum, which is the 16-bit sum
 * of the character codes. The reply parsers read at fixed character offsets: the lowercase echo of
 * the command starts at index 3 and single-value data at index 6. Most parsers check the reply
 * length and the echoed letters before reading. Write acknowledgements are checked by exact
 * comparison with whole-reply constants. The reply checksum is checked only by a separate call to
 * ValidateMessageChecksum, which none of the parsers makes.
 */
using System;
using Lorrotro.Utils.Conversions;
using Lorrotro.Products.PGA.Conversions;
using Lorrotro.Products.PGA.Settings;
using Lorrotro.Products.PGA.Datalogging;

namespace Lorrotro.Products.PGA.Comms
{
    /// <summary>
    /// Every member is static and every field is a constant, so no method keeps state between
    /// calls. A request string and the parse of its reply are tied together only by the caller
    /// choosing the matching pair of methods, such as GetMandownReadMessage with
    /// GetMandownStatusFromReply.
    /// </summary>
    public class PGACommsMessages
    {
        #region PRIVATES

        /// <summary>
        /// Each success constant is a complete expected reply, checksum included. The Validate
        /// methods compare it with == for exact, case-sensitive string equality, so a reply that
        /// differs in one letter or one checksum digit counts as a failure. The last four
        /// characters are the checksum of the text between ':' and them. For this constant,
        /// 'F'+'F'+'o'+'u'+'w'+'a' = 70+70+111+117+119+97 = 584 = 0x0248.
        /// </summary>
        private const string USERNAME_WRITE_SUCCESS_STRING = ":FFouwa0248";
        private const string SAVE_SETTINGS_SUCCESS_STRING = ":FFosa01CF";
        private const string MANDOWN_WRITE_SUCCESS_STRING = ":FFomwa0240";
        private const string SCREENSAVER_WRITE_SUCCESS_STRING = ":FFovwa0249";
        private const string AUDIO_STATE_WRITE_SUCCESS_STRING = ":FFonwa0241";
        private const string BRAND_WRITE_SUCCESS_STRING = ":FFobwa0235";
        private const string GLOBAL_ALARM_WRITE_SUCCESS_STRING = ":FFoawa0234";
        /// <summary>
        /// The sensor, calibration and analog constants follow the same layout as the option
        /// constants above. Their second command letter is the lowercase form of the letter the
        /// matching write builder sends, for example 'o' here for the "SOW" sensor options write.
        /// </summary>
        private const string SENSOR_OPTIONS_WRITE_SUCCESS_STRING = ":FFsowa0246";
        private const string SENSOR_ALARM_WRITE_SUCCESS_STRING = ":FFsawa0238";
        private const string CALIB_DOMAIN_WRITE_SUCCESS_STRING = ":FFskwa0242";
        private const string OUTPUT_DOMAIN_WRITE_SUCCESS_STRING = ":FFsuwa024C";
        private const string ENGINEERING_DOMAIN_WRITE_SUCCESS_STRING = ":FFsewa023C";
        private const string SEN_IN_MIN_WRITE_SUCCESS_STRING = ":FFshwa023F";
        private const string SEN_IN_MAX_WRITE_SUCCESS_STRING = ":FFsiwa0240";
        private const string CAL_STATE_WRITE_SUCCESS_STRING = ":FFcswa023A";
        private const string CAL_MIN_WRITE_SUCCESS_STRING = ":FFcnwa0235";
        private const string CAL_MAX_WRITE_SUCCESS_STRING = ":FFcxwa023F";
        private const string CAL_DP_WRITE_SUCCESS_STRING = ":FFcpwa0237";
        private const string CAL_DEFAULT_WRITE_SUCCESS_STRING = ":FFcvwa023D";
        private const string SEN_OUT_MAX_WRITE_SUCCESS_STRING = ":FFsxwa024F";
        private const string SEN_OUT_MIN_WRITE_SUCCESS_STRING = ":FFsrwa0249";
        private const string SET_TIME_WRITE_SUCCESS_STRING = ":FFotwa0247";
        private const string SERIAL_NUM_WRITE_SUCCESS_STRING = ":FFiswa0240";
        private const string CAL_DUE_WRITE_SUCCESS_STRING = ":FFsdwa023B";
        private const string REPLACEMENT_DUE_WRITE_SUCCESS_STRING = ":FFsgwa023E";
        /// <summary>
        /// Unlike the write acknowledgements above, these three replies have no 'w' between the
        /// echoed command and the final 'a'. Their requests, GetGasAlarmSuppressMessage,
        /// GetMemoryDumpRequestMessage and GetActivateTestAlarmMessage, also send no R or W letter.
        /// As a check, 'F'+'F'+'t'+'g'+'a' = 70+70+116+103+97 = 456 = 0x01C8.
        /// </summary>
        private const string GAS_ALM_SUPPRESS_SUCCESS_STRING = ":FFtga01C8";
        private const string MEM_DUMP_REQ_SUCCESS_STRING = ":FFmda01BE";
        private const string TEST_ALM_REQ_SUCCESS_STRING = ":FFtaa01C2";
        private const string SERIAL_SOURCE_WRITE_SUCCESS_STRING = ":FFrswa0249";
        private const string SERIAL_OPTIONS_WRITE_SUCCESS_STRING = ":FFrowa0245";
        private const string ANALOG_SOURCE_WRITE_SUCCESS_STRING = ":FFaswa0238";
        private const string ANALOG_OPTIONS_WRITE_SUCCESS_STRING = ":FFaowa0234";
        private const string ANALOG_IDEAL_WRITE_SUCCESS_STRING = ":FFaiwa022E";
        private const string ANALOG_CALIB_DATA_WRITE_SUCCESS_STRING = ":FFacwa0228";
        private const string ANALOG_BOUNDS_WRITE_SUCCESS_STRING = ":FFabwa0227";
        private const string LOG_RATE_WRITE_SUCCESS_STRING = ":FFdowa0237";
        private const string TECH_LOG_RATE_WRITE_SUCCESS_STRING = ":FFtlwa0244";
        private const string CALIB_TIMESPAN_WRITE_SUCCESS_STRING = ":FFocwa0236";
        private const string REPLACE_TIMESPAN_WRITE_SUCCESS_STRING = ":FForwa0245";
        private const string SUBSEN_INFO_WRITE_SUCCESS_STRING = ":FFsswa024A";
        private const string SENSOR_CHANNEL_WRITE_SUCCESS_STRING = ":FFrcwa0239";

        /// <summary>
        /// These lengths describe the frame DecorateMessage produces: one ':' start character, two
        /// node-address characters, the command body, then four checksum characters.
        /// ValidateMessageChecksum relies on START_CHAR_LENGTH and CHECKSUM_STRING_LENGTH to cut
        /// the body out of a reply.
        /// </summary>
        private const int START_CHAR_LENGTH = 1;
        private const int NODE_ADDR_LENGTH = 2;
        private const int CHECKSUM_STRING_LENGTH = 4;
        private const int HEX_PAIR_STRING_LENGTH = 2;
        /// <summary>
        /// These are offsets inside a four-character checksum string. The high byte is the first
        /// pair and the low byte the second, so "01E0" splits into 0x01 and 0xE0.
        /// </summary>
        private const int U16_HEX_STR_MS_BYTE_START_INDEX = 0;
        private const int U16_HEX_STR_LS_BYTE_START_INDEX = 2;
        /// <summary>
        /// The checksum covers only the text after the ':' start character. This index skips that
        /// character, both when DecorateMessage builds a frame and when ValidateMessageChecksum
        /// checks one.
        /// </summary>
        private const int MESSAGE_BODY_START_INDEX = 1;
        private const int COMMAND_START_INDEX = 3; // Where start char is :; and node addr is FF
        private const int OPTION_READ_DATA_START_INDEX = 6; // Where start char is :; and node addr is FF
        /// <summary>
        /// The parsers also use this width for IEEE 32-bit float fields, because a float and a
        /// 32-bit integer both take eight hex characters.
        /// </summary>
        private const int NO_OF_HEX_CHARS_PER_U32 = 8;
        /// <summary>
        /// ValidateMessageChecksum returns false for any reply shorter than this without reading
        /// it. At exactly six characters the body between ':' and the checksum is one character
        /// long.
        /// </summary>
        private const int MIN_REPLY_MSG_LENGTH = 6;
        /// <summary>
        /// Twelve characters are ':' + "FF" + three command letters (6), one hex pair (2) and the
        /// checksum (4). Most one-byte parsers require exactly this length. The serial-number and
        /// username parsers add the text length to it.
        /// </summary>
        private const int USERNAME_READ_MIN_REPLY_LEN = 12;
 
        /// <summary>
        /// The checksum comes from Message before the ':' is added. This matches
        /// ValidateMessageChecksum, which skips index 0. For example, GetQMessage passes "FFQ",
        /// whose checksum is 70+70+81 = 221 = 0xDD, so the frame is ":FFQ00DD".
        /// </summary>
        private static string DecorateMessage(string Message)
        {
            string RetVal = "";

            RetVal += ":";
            RetVal += Message;
            RetVal += GetChecksumStringForMessage(Message);

            return RetVal;
        }

        #endregion

        #region RESET MESSAGES AND ACK/NAK MSGS

        /// <summary>
        /// These follow the same checksum rule: 'F'+'F'+'d'+'r' = 70+70+100+114 = 354 = 0x0162.
        /// ValidateDatalogResetReply and ValidateFaultlogResetReply check the reply's length and
        /// command letters rather than comparing it with these constants.
        /// </summary>
        private const string DATALOG_RESET_REPLY_STRING = ":FFdr0162";
        private const string FAULTLOG_RESET_REPLY_STRING = ":FFfr0164";
        /// <summary>
        /// This mask selects bit 0 of the flags byte in a log header reply.
        /// GetDataLogHeaderFromReply and GetFaultLogHeaderFromReply both test it to set
        /// LogIsWrapped.
        /// </summary>
        private const byte LOG_WRAP_MSK = 0x01;
        /// <summary>
        /// A log header reply has ':' + "FF" + two command letters (5), a flags pair (2), three
        /// 32-bit values of eight hex characters each (24) and the checksum (4), for 35 characters
        /// in all. The data log and fault log header parsers both use this length.
        /// </summary>
        private const int DATALOG_READ_HEADER_MSG_LEN = 35;

        #endregion

        #region GENERIC MESSAGES
    
        // CRITICAL MESSAGE - NOT GENERIC
        public static string GetQMessage()
        {
            // The body is only the node address and 'Q', with no R/W letter or arguments, so the
            // whole request is always ":FFQ00DD".
            string Message = "";
            Message += "FF";
            Message += "Q";
            return DecorateMessage(Message);
        }

        #endregion


        #region MISCELLANEOUS INFO R/W MESSAGES

        /// <summary>
        /// This sends "FFSBR" plus the sensor number as a hex pair. Unlike the options and alarm
        /// builders below, it accepts PGASensorID.MAX_SENSORS whenever the enum defines that
        /// member. An undefined value throws ApplicationException rather than ArgumentException.
        /// </summary>
        public static string GetSensorOutputUnitMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "B";
            Message += "R";
            Message += Converter.HexStringFromByte((byte)Sensor);

            return DecorateMessage(Message);
        }

        #endregion

        #region FIRMWARE INFO READ/WRITE

        /// <summary>
        /// The request is always the fixed body "FFIVR". GetVersionFromReadReply parses the reply.
        /// </summary>
        public static string GetVersionReadMessage()
        {
            string RetVal = "";

            RetVal += "FF";
            RetVal += "I";
            RetVal += "V";
            RetVal += "R";

            return DecorateMessage(RetVal);
        }

        public static void GetVersionFromReadReply(string Reply, out byte ReleaseVersion, out byte DebugVersion)
        {
            // A version reply is ":FFivr" (6), two hex pairs (4) and the checksum (4), so exactly
            // 14 characters. A different length throws before any substring is taken.
            if (14 != Reply.Length)
                throw new ApplicationException("Incorrect reply length");

            if ("ivr" != Reply.Substring(COMMAND_START_INDEX, 3))
                throw new ApplicationException("Incorrect reply characters");

            ReleaseVersion = Converter.ByteFromHexString(Reply.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
            // The debug version is the second pair, at index 8, right after the release pair at
            // index 6.
            DebugVersion = Converter.ByteFromHexString(Reply.Substring(8, 2));

        }

        #endregion

        #region SERIAL NOS R/W

        public static string GetSerialNumWriteMessage(string SerialNum)
        {
            string Message = "";

            //No more than 10 characters
            if (SerialNum.Length < 1 || SerialNum.Length > 10)
                throw new ArgumentException("Serial incorrect size");

            // The length is written as a hex pair, and the serial text is appended as raw
            // characters rather than hex. For "AB123" the body is "FFISW05AB123", and the checksum
            // sums the letters and digits of the serial directly. A null SerialNum fails on the
            // Length check with a NullReferenceException.
            Message += "FF";
            Message += "I";
            Message += "S";
            Message += "W";
            Message += Converter.HexStringFromByte((byte)SerialNum.Length);
            Message += SerialNum;

            return DecorateMessage(Message);


        }
    
        public static bool ValidateSerialNumWriteReply(string Message)
        {
            bool RetVal = false;

            // This is exact string equality with the precomputed reply. A correct acknowledgement
            // that carries another node address or letter case returns false.
            if (SERIAL_NUM_WRITE_SUCCESS_STRING != Message)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }

        public static string GetSerialNumReadMessage()
        {
            string Message = "";

            // The request is the fixed body "FFISR". GetSerialNumFromReadReply parses the reply.
            Message += "FF";
            Message += "I";
            Message += "S";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static string GetSerialNumFromReadReply(string Message)
        {
            byte SerialNumLength = 0;

            // The reply is 12 characters plus the serial text. The bounds 13 and 22 therefore
            // allow one to ten characters, the same range GetSerialNumWriteMessage accepts.
            if (Message.Length < (USERNAME_READ_MIN_REPLY_LEN + 1) || Message.Length > (USERNAME_READ_MIN_REPLY_LEN + 10))
                throw new ArgumentException("Incorrect reply length");

            // This compares the whole prefix, including ':' and the node address. Many other
            // parsers check only the three letters at COMMAND_START_INDEX.
            if (":FFisr" != Message.Substring(0, ":FFisr".Length))
                throw new ApplicationException("Incorrect reply characters");

            SerialNumLength = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

            // The declared length must match the actual reply. A length pair of "05" requires 12 +
            // 5 = 17 characters, so a reply whose length byte and text disagree is rejected rather
            // than truncated.
            if ((SerialNumLength + USERNAME_READ_MIN_REPLY_LEN) != Message.Length)
                throw new ApplicationException("Message length does not match specified data length");

            // The serial text starts at index 8, right after the two-character length at index 6.
            return Message.Substring(8, SerialNumLength);

        }

        #endregion

        #region DEVICE TYPE R/W

        public static string GetDeviceTypeReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "I";
            Message += "T";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static AspidaDeviceType GetDeviceTypeFromReadReply(string Message)
        {
            // This is a lower bound only, so characters beyond the twelfth are ignored. The byte
            // is cast to AspidaDeviceType without an Enum.IsDefined check, so an unknown device
            // byte comes back as an unnamed enum value instead of throwing.
            if (Message.Length < USERNAME_READ_MIN_REPLY_LEN)
                throw new ArgumentException("Incorrect reply length");

            if (":FFitr" != Message.Substring(0, ":FFitr".Length))
                throw new ApplicationException("Incorrect reply characters");

            return (AspidaDeviceType) Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));           

        }

        #endregion

        #region MANDOWN OPTION

        public static string GetMandownReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "M";
            Message += "R";

            return DecorateMessage(Message);
        }

        /// <summary>
        /// Mandown read and write share the letters "OM". The last letter R or W chooses the
        /// operation, and a write carries one hex pair.
        /// </summary>
        public static string GetMandownWriteMessage(bool Enable)
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "M";
            Message += "W";

            // The flag goes out as "01" or "00". With Enable true the body is "FFOMW01", whose
            // checksum is 480 = 0x01E0, giving ":FFOMW0101E0".
            if (true == Enable)
                Message += "01";
            else
                Message += "00";

            Message = DecorateMessage(Message);

            return Message;
        }


        public static bool GetMandownStatusFromReply(string Message)
        {
            bool RetVal = false;
            byte Enabled = 0;

            try
            {
                // A one-byte option reply must be exactly USERNAME_READ_MIN_REPLY_LEN characters:
                // ":FFomr", the value pair and the checksum. Any exception in the try block,
                // including a NullReferenceException for a null Message, comes back wrapped in an
                // ApplicationException as the inner exception.
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("omr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                Enabled = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // Only 0x00 and 0x01 are accepted. Any other byte throws, so a corrupted value
                // cannot be read as true.
                switch (Enabled)
                {
                    case 0x00:
                        RetVal = false;
                        break;
                    case 0x01:
                        RetVal = true;
                        break;
                    default:
                        throw new ApplicationException("Invalid status.");
                }
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from alarm options reply.", Exc));
            }


            return RetVal;
        }

        public static bool ValidateMandownWriteReply(string Message)
        {
            bool RetVal = false;

            // As a check of the constant, "FFomwa" sums to 70+70+111+109+119+97 = 576 = 0x240.
            if (MANDOWN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region AUDIO STATE OPTION

        public static string GetAudioStateReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "N";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static bool GetAudioStateFromReply(string Message)
        {
            bool RetVal = false;
            byte Enabled =0;

            try
            {
                // This is the same exact-length and echo check as the mandown parser, with "onr"
                // as the echo. A failure is wrapped under an audio-state message.
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("onr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                Enabled = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // As with the mandown status, only 0 and 1 are valid. Any other byte goes to the
                // catch block and is rethrown wrapped.
                switch (Enabled)
                {
                    case 0x00:
                        RetVal = false;
                        break;
                    case 0x01:
                        RetVal = true;
                        break;
                    default:
                        throw new ApplicationException("Invalid status.");
                }
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from audio state reply.", Exc));
            }


            return RetVal;
        }

        public static bool ValidateAudioStateWriteReply(string Message)
        {
            bool RetVal = false;

            if (AUDIO_STATE_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static string GetAudioStateWriteMessage(bool Enable)
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "N";
            Message += "W";

            // The audio write has the same payload rule as the mandown write: one hex pair, "01"
            // for true and "00" for false.
            if (true == Enable)
                Message += "01";
            else
                Message += "00";

            Message = DecorateMessage(Message);

            return Message;
        }

        #endregion

        #region BRAND Code OPTION

        public static string GetBrandReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "B";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static string GetBrandWriteMessage(PGABrand Brand)
        {
            string Message = "";

            // An undefined brand value throws ArgumentException here. The brand parser instead
            // throws ApplicationException for an undefined brand byte in a reply.
            if (false == Enum.IsDefined(typeof(PGABrand), Brand))
                throw new ArgumentException("Undefined brand enumeration");

            Message += "FF";
            Message += "O";
            Message += "B";
            Message += "W";
            Message += Converter.HexStringFromByte((byte)Brand);

            return DecorateMessage(Message);
        }

        public static PGABrand GetBrandFromReply(string Message)
        {
            PGABrand RetVal;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("obr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // The byte is cast first and then checked with Enum.IsDefined. A reply byte with
                // no named PGABrand member fails inside the try block and is rethrown wrapped.
                RetVal = (PGABrand)Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
                if (false == Enum.IsDefined(typeof(PGABrand), RetVal))
                    throw new ApplicationException("Invalid brand enumeration.");

            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting brand data from reply.", Exc));
            }


            return RetVal;
        }

        public static bool ValidateBrandWriteReply(string Message)
        {
            bool RetVal = false;

            if (BRAND_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region GLOBAL ALARM OPTIONS
        public static string GetGlobalAlarmOptionsReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "A";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static PGAGlobalAlarmSettings GetGlobalAlarmOptionsFromReply(string Message)
        {
            PGAGlobalAlarmSettings RetVal = new PGAGlobalAlarmSettings();
            byte OptionsByte = 0x00;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("oar" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // Only bits 0 and 1 of the options byte are read. Bit 0 is alarm muting and bit 1
                // is alarm latching, and any higher bits the device sends are ignored.
                OptionsByte = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                if (0x00 == (OptionsByte & 0x01))
                    RetVal.AlarmMutingEnabled = false;
                else
                    RetVal.AlarmMutingEnabled = true;

                if (0x00 == (OptionsByte & 0x02))
                    RetVal.AlarmLatchingEnabled = false;
                else
                    RetVal.AlarmLatchingEnabled = true;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from global alarm options reply.", Exc));
            }


            return RetVal;
        }

        public static string GetGlobalAlarmOptionsWriteMessage(PGAGlobalAlarmSettings Settings)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            Message += "FF";
            Message += "O";
            Message += "A";
            Message += "W";

            // The bits are the ones the parser reads. Muting and latching both on give 0x01 | 0x02
            // = 0x03, which is sent as "03".
            if (true == Settings.AlarmMutingEnabled)
                OptionsByte |= 0x01;

            if (true == Settings.AlarmLatchingEnabled)
                OptionsByte |= 0x02;

            Message += Converter.HexStringFromByte(OptionsByte);
            Message = DecorateMessage(Message);

            return Message;
        }

        public static bool ValidateGlobalAlarmOptionsWriteReply(string Message)
        {
            bool RetVal = false;

            if (GLOBAL_ALARM_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SAVE SETTINGS OPTION

        public static string GetSaveSettingsMessage()
        {
            string Message = "";

            // There is no R/W letter; the body is just "FFOS". The expected reply ":FFosa01CF"
            // checks out as 70+70+111+115+97 = 463 = 0x01CF.
            Message += "FF";
            Message += "O";
            Message += "S";

            return DecorateMessage(Message);
        }

        public static bool ValidateSaveSettingsReplyMessage(string Reply)
        {
            bool RetVal = false;


            if (SAVE_SETTINGS_SUCCESS_STRING != Reply)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }

        #endregion

        #region DATE TIME READ WRITE
    
        public static uint GetRTCCounterFromDateTimeMessage(string Message)
        {
           int ExpectedMessageLength;
           string Commands = ":FFotr";

           // The expected length is 6 + 8 + 4 = 18: the ":FFotr" header, one 32-bit counter as
           // eight hex characters, and the checksum.
           ExpectedMessageLength = OPTION_READ_DATA_START_INDEX + NO_OF_HEX_CHARS_PER_U32 + CHECKSUM_STRING_LENGTH;

            if (Message.Length != ExpectedMessageLength)
                throw new ArgumentException("Incorrect date time reply length.");

            if (Message.Substring(0, Commands.Length) != Commands)
                throw new ArgumentException("Unexpected commands in date time reply message.");

            // The value is parsed as Int32 and then cast to uint. In an unchecked context the cast
            // keeps the same 32 bits, so a negative parse result becomes the matching large
            // unsigned count.
            return (uint)Converter.Int32FromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
        }

        public static string GetDateTimeMessage()
        {
            string Message = "";

            // This parameterless overload builds the read request "FFOTR". The overload that takes
            // RTCCounter builds the write. Both have the same name, so the argument list decides
            // which request is sent.
            Message += "FF";
            Message += "O"; 
            Message += "T"; 
            Message += "R"; 
            
            return DecorateMessage(Message);
        }

        public static string GetDateTimeMessage(uint RTCCounter)
        {
            string Message = "";

            Message += "FF"; 
            Message += "O";  
            Message += "T";  
            Message += "W";  
            // The cast to int keeps all 32 bits, so a counter above int.MaxValue reaches the
            // converter as a negative number with the same bit pattern.
            // GetRTCCounterFromDateTimeMessage reverses this cast.
            Message += Converter.HexStringFromInt32((int)RTCCounter);

            return DecorateMessage(Message);
        }


        public static bool ValidateSetTimeReply(string Message)
        {
            bool RetVal = false;

            if (Message != SET_TIME_WRITE_SUCCESS_STRING)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }

        #endregion  

        #region NOTE USERNAME READ WRITE

        public static string GetUserNameReadMessage(PGAUserID UserID)
        {
            string Message = "";

            // A value outside the enum and a value at or above MAX_USERS throw the same
            // ArgumentException type, naming the "UserID" parameter.
            if (false == Enum.IsDefined(typeof(PGAUserID), UserID))
                throw new ArgumentException("User ID is not a defined enumeration", "UserID");

            // Values at or above MAX_USERS are rejected even when the enum defines them.
            if ((int)UserID >= (int)PGAUserID.MAX_USERS)
                throw new ArgumentException("Invalid user ID", "UserID");

            Message += "FF"; // Node address
            Message += "O";  // Generic option
            Message += "U";  // Username command
            Message += "R";  // Read command
            Message += Converter.HexStringFromByte((Byte)UserID); // Username Num index

            return DecorateMessage(Message);
        }


        public static string GetUserNameWriteMessage(PGAUserID UserID, string Username)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAUserID), UserID))
                throw new ArgumentException("User ID is not a defined enumeration", "UserID");

            if ((int)UserID >= (int)PGAUserID.MAX_USERS)
                throw new ArgumentException("Invalid user ID", "UserID");

            // The limit is checked before any text is built, so an overlong name never produces a
            // request. A null Username fails here with a NullReferenceException.
            if (Username.Length > PGASettings.MAX_USERNAME_LENGTH)
                throw new ArgumentException("Username is longer than maximum allowed.");

            Message += "FF";
            Message += "O";
            Message += "U";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)UserID);
            // Prefixing the length lets the reader split the text from the checksum. Because it is
            // cast to Byte, this depends on MAX_USERNAME_LENGTH being no more than 255.
            Message += Converter.HexStringFromByte((Byte)Username.Length);
            Message += Username;
         
            return DecorateMessage(Message);
        }

        public static string GetUsernameFromUsernameReply(string Reply)
        { 
            string RetVal = "";
            int Length = 0;
            
            // OUR Handling
            if(USERNAME_READ_MIN_REPLY_LEN > Reply.Length)
                throw new ArgumentException("Message is not long enough to be a valid username read reply");
            
            // Only the three echo letters are compared. The ':' and node address at indexes 0 to 2
            // are not checked.
            if ("our" != Reply.Substring(COMMAND_START_INDEX, "our".Length))
                throw new ArgumentException("Invalid command bytes in reply");

            Length = Converter.ByteFromHexString(Reply.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
            if (Length > 0)
            {
                // The declared length must account for every character. A name of 3 characters
                // needs a reply of 12 + 3 = 15, and the text is read from index 8 to 10.
                if (Reply.Length != (USERNAME_READ_MIN_REPLY_LEN + Length))
                    throw new ArgumentException("Reply does not contain the defined number of characters");

                RetVal = Reply.Substring(OPTION_READ_DATA_START_INDEX + HEX_PAIR_STRING_LENGTH, Length);
            }
            else
            {
                // A zero length byte is valid only when nothing sits between the length pair and
                // the checksum. It yields an empty string, not null.
                if (Reply.Length != USERNAME_READ_MIN_REPLY_LEN)
                    throw new ArgumentException("Reply does not contain the defined number of characters");

                RetVal = "";
            }

            return RetVal;
        }

        public static bool ValidateUsernameWriteReplyMessage(string Reply)
        {
            bool RetVal = false;

            if (USERNAME_WRITE_SUCCESS_STRING == Reply)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region REPLACE TIMESPAN READ WRITE
        public static string GetTypeReplaceTimespanReadMessage(PGASensorType Type)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorType), Type))
                throw new ApplicationException("Undefined type enumeration");

            // Replace and calibrate timespans each use one request per sensor type. The type byte
            // follows the fixed letters "FFORR", and an undefined PGASensorType throws
            // ApplicationException.
            Message += "FF";
            Message += "O";
            Message += "R";
            Message += "R";
            Message += Converter.HexStringFromByte((byte)Type);

            return DecorateMessage(Message);
        }

        public static uint GetTypeReplaceTimespanFromReply(string Message)
        {
            uint RetVal = 0;

            try
            {
                // 0x12 is 18 characters: ":FForr" (6), the timespan as eight hex characters (8)
                // and the checksum (4).
                if (0x12 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("orr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // This parser reads the value with UInt32FromHexString. The date-time and
                // due-counter parsers read theirs as Int32 and cast to uint.
                RetVal = Converter.UInt32FromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from replace timespan reply.", Exc));
            }


            return RetVal;
        }

        public static string GetReplaceTimespanWriteMessage(PGASensorType Type, UInt32 Span)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorType), Type))
                throw new ApplicationException("Undefined type enumeration");

            Message += "FF";
            Message += "O";
            Message += "R";
            Message += "W";
            Message += Converter.HexStringFromByte((byte)Type);
            // "X8" writes the span as exactly eight uppercase hex digits, zero-padded, so 86400
            // becomes "00015180". This matches the eight characters the reply parser reads back.
            Message += Span.ToString("X8");

            return DecorateMessage(Message);
        }

        public static bool ValidateReplaceTimespanWriteReply(string Message)
        {
            bool RetVal = false;

            if (REPLACE_TIMESPAN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region CALIB TIMESPAN READ WRITE

        public static string GetTypeCalibTimespanReadMessage(PGASensorType Type)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorType), Type))
                throw new ApplicationException("Undefined type enumeration");

            Message += "FF";
            Message += "O";
            Message += "C";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Type);

            return DecorateMessage(Message);
        }


        public static uint GetTypeCalibTimespanFromReply(string Message)
        {
            uint RetVal = 0;

            try
            {
                // As with the replace timespan, the reply is 18 characters and the value is the
                // eight hex characters starting at index 6.
                if (0x12 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("ocr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.UInt32FromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from calib timespan reply.", Exc));
            }
 

            return RetVal;
        }

        public static string GetCalibTimespanWriteMessage(PGASensorType Type, UInt32 Span)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorType), Type))
                throw new ApplicationException("Undefined type enumeration");

            Message += "FF"; // Node address
            Message += "O";  // Generic Option
            Message += "C";  // Calib Timespan command
            Message += "W";  // Write command
            Message += Converter.HexStringFromByte((Byte)Type);
            // Unlike the other 32-bit fields, which go through Converter, this one uses
            // UInt32.ToString("X8"). That still gives eight uppercase hex digits.
            Message += Span.ToString("X8");

            return DecorateMessage(Message);
        }

        public static bool ValidateCalibTimespanWriteReply(string Message)
        {
            bool RetVal = false;

            if (CALIB_TIMESPAN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SCREENSAVER READ WRITE

        public static string GetScreensaverReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "V";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static bool GetScreensaverStatusFromReply(string Message)
        {
            bool RetVal = false;
            byte status;

            try
            {
                // This is the same single-byte pattern as the mandown and audio replies, with
                // "ovr" as the echo. Every failure is wrapped under a screensaver message.
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("ovr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                status = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // Only 0x00 and 0x01 are accepted. Other status bytes throw inside the try block
                // and are reported wrapped.
                switch (status)
                {
                    case 0x00:
                        RetVal = false;
                        break;
                    case 0x01:
                        RetVal = true;
                        break;
                    default:
                        throw new ApplicationException("Invalid status.");
                }
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from screensaver status reply.", Exc));
            }


            return RetVal;
        }

        public static string GetScreensaverWriteMessage(bool enable)
        {
            string Message = "";

            Message += "FF";
            Message += "O";
            Message += "V";
            Message += "W";

            // The payload is one hex pair: "01" turns the screensaver on and "00" turns it off.
            if (true == enable)
                Message += "01";
            else
                Message += "00";

            Message = DecorateMessage(Message);

            return Message;
        }

        public static bool ValidateScreensaverWriteReply(string Message)
        {
            bool RetVal = false;

            if (SCREENSAVER_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SENSOR READ WRITE

        public static string GetSensorReadOptionsMessage(PGASensorID Sensor)
        {
            string Message = "";

            // MAX_SENSORS is passed by some other sensor commands in this class, but it is
            // refused for options.
            if ((false == Enum.IsDefined(typeof(PGASensorID), Sensor)) || (PGASensorID.MAX_SENSORS == Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            // The sensor number is appended as a hex pair after "FFSOR". The existing check has
            // already rejected MAX_SENSORS and undefined values with ApplicationException.
            Message += "FF";
            Message += "S";
            Message += "O";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static PGASensorSettings GetSensorOptionsFromReply(string Message)
        {
            PGASensorSettings RetVal = new PGASensorSettings();
            byte OptionsByte = 0x00;

            try
            {
                // A sensor options reply carries two bytes: ":FFsor" (6), the options pair (2),
                // the sensor type pair (2) and the checksum (4), so exactly 14 characters.
                if (14 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("sor" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                OptionsByte = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // The option bits are bit 0 Enabled, bit 1 TWAEnabled, bit 2 WizardCal and bit 3
                // FieldReplacable. Bits 4 to 7 are not read.
                if (0x00 == (OptionsByte & 0x01))
                    RetVal.Enabled = false;
                else
                    RetVal.Enabled = true;

                if (0x00 == (OptionsByte & 0x02))
                    RetVal.TWAEnabled = false;
                else
                    RetVal.TWAEnabled = true;

                if (0x00 == (OptionsByte & 0x04))
                    RetVal.WizardCal = false;
                else
                    RetVal.WizardCal = true;

                if (0x00 == (OptionsByte & 0x08))
                    RetVal.FieldReplacable = false;
                else
                    RetVal.FieldReplacable = true;

                // The second byte, at index 8, is the sensor type. It reuses OptionsByte because
                // the options bits have already been copied out.
                OptionsByte = Converter.ByteFromHexString(Message.Substring(8, 2));

                // TYPE_MAX is rejected as well, even though it is a defined member.
                if ((false == Enum.IsDefined(typeof(PGASensorType), (PGASensorType)OptionsByte))
                    || (PGASensorType.TYPE_MAX == (PGASensorType)OptionsByte))
                    throw new ApplicationException("Invalid sensor type.");

                RetVal.Type = (PGASensorType)OptionsByte;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from sensor options reply.", Exc));
            }


            return RetVal;
        }

        public static string GetSensorOptionsWriteMessage(PGASensorID Sensor, PGASensorSettings Settings)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            if ((false == Enum.IsDefined(typeof(PGASensorID), Sensor)) || (PGASensorID.MAX_SENSORS == Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "O";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            
            // These set the same bits the parser reads. A sensor that is enabled and
            // field-replaceable but has the other two flags off gives 0x01 | 0x08 = 0x09, which is
            // sent as "09".
            if (true == Settings.Enabled)     OptionsByte |= 0x01;
            if (true == Settings.TWAEnabled)  OptionsByte |= 0x02;
            if (true == Settings.WizardCal)   OptionsByte |= 0x04;
            if (true == Settings.FieldReplacable)  OptionsByte |= 0x08;

            Message += Converter.HexStringFromByte(OptionsByte);
            // Settings.Type is written without an enum check. The parser rejects TYPE_MAX and
            // undefined types, but this builder sends whatever byte the cast produces.
            Message += Converter.HexStringFromByte((Byte)Settings.Type);

            return DecorateMessage(Message);
        }

        public static bool ValidateSensorWriteOptionsReply(string Message)
        {
            bool RetVal = false;

            if (SENSOR_OPTIONS_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SENSOR ALARM READ WRITE

        public static string GetSensorAlarmReadMessage(PGASensorID Sensor, PGAAlarm Alarm)
        {
            string Message = "";

            // Both the sensor and the alarm number are range-checked. The MAX members of
            // PGASensorID and PGAAlarm are refused, as well as values outside the enums.
            if ((false == Enum.IsDefined(typeof(PGASensorID), Sensor)) || (PGASensorID.MAX_SENSORS == Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if ((false == Enum.IsDefined(typeof(PGAAlarm), Alarm)) || (PGAAlarm.ALARM_MAX == Alarm))
                throw new ApplicationException("Undefined alarm enumeration");

            Message += "FF";
            Message += "S";
            Message += "A";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Alarm);

            return DecorateMessage(Message);
        }

        /// <summary>
        /// An alarm write body is the sensor pair, the alarm pair, an options pair and three IEEE
        /// floats: setpoint, then two hysteresis slots. Only one hysteresis slot carries the value;
        /// the direction decides which.
        /// </summary>
        public static string GetSensorAlarmWriteMessage(PGASensorID Sensor, PGAAlarm Alarm, 
                                                        PGASensorAlarmSettings Settings)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            if ((false == Enum.IsDefined(typeof(PGASensorID), Sensor)) || (PGASensorID.MAX_SENSORS == Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if ((false == Enum.IsDefined(typeof(PGAAlarm), Alarm)) || (PGAAlarm.ALARM_MAX == Alarm))
                throw new ApplicationException("Undefined alarm enumeration");

            Message += "FF";
            Message += "S";
            Message += "A";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Alarm);
                        
            // The options bits are bit 0 enabled, bit 1 set for HIGH_GOING and clear for any other
            // direction, and bit 2 TWAType. Enabled, high-going and not TWA gives 0x03.
            if (true == Settings.Enabled) 
                OptionsByte |= 0x01;

            if (PGAAlarmDirection.HIGH_GOING == Settings.Direction) 
                OptionsByte |= 0x02;

            if (true == Settings.TWAType) 
                OptionsByte |= 0x04;

            Message += Converter.HexStringFromByte(OptionsByte);
            Message += Converter.IEEE32HexStringFromFloat(Settings.Setpoint);
            
            // A high-going alarm sends 0.0 in the first hysteresis slot and its hysteresis in the
            // second. Any other direction uses the reverse order. GetSensorAlarmSettingsFromReply
            // picks the slot with the same rule.
            if (PGAAlarmDirection.HIGH_GOING == Settings.Direction) 
            {
                Message += Converter.IEEE32HexStringFromFloat(0.0F);
                Message += Converter.IEEE32HexStringFromFloat(Settings.Hysteresis);
            } 
            else
            {
                Message += Converter.IEEE32HexStringFromFloat(Settings.Hysteresis);
                Message += Converter.IEEE32HexStringFromFloat(0.0F);
            }

            Message = DecorateMessage(Message);

            return Message;
        }


        public static PGASensorAlarmSettings GetSensorAlarmSettingsFromReply(string Message)
        {
            PGASensorAlarmSettings RetVal = new PGASensorAlarmSettings();
           
            byte OptionsByte = 0x00;
            try
            {
                // 0x24 is 36 characters: ":FFsar" (6), the options pair at 6 (2), the setpoint at
                // 8 (8), the first hysteresis slot at 16 (8), the second at 24 (8) and the
                // checksum (4).
                if (0x24 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("sar" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                OptionsByte = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                if (0x00 == (OptionsByte & 0x01))
                    RetVal.Enabled = false;
                else
                    RetVal.Enabled = true;


                // The direction depends only on bit 1: clear means LOW_GOING and set means
                // HIGH_GOING. This matches the bit the write builder sets.
                if (0x00 == (OptionsByte & 0x02))
                    RetVal.Direction = PGAAlarmDirection.LOW_GOING;
                else
                    RetVal.Direction = PGAAlarmDirection.HIGH_GOING;

                if (0x00 == (OptionsByte & 0x04)) 
                    RetVal.TWAType = false;
                else
                    RetVal.TWAType = true;

                RetVal.Setpoint = Converter.FloatFromIEEE32HexString(Message.Substring(8, 8));
                // The hysteresis is read from the slot chosen by the direction just decoded, so
                // bit 1 must be parsed before this line. The other slot is not read.
                if (PGAAlarmDirection.HIGH_GOING == RetVal.Direction)
                    RetVal.Hysteresis = Converter.FloatFromIEEE32HexString(Message.Substring(24, 8));
                else
                    RetVal.Hysteresis = Converter.FloatFromIEEE32HexString(Message.Substring(16, 8));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from alarm options reply.", Exc));
            }


            return RetVal;
        }

        public static bool ValidateSensorWriteAlarmReply(string Message)
        {
            bool RetVal = false;

            if (SENSOR_ALARM_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SENSOR CALIBRATION

        public static string GetSensorCalWriteMessage(PGASensorID Sensor, PGACalType CalType, float PercentGasVal,
                                                    float mBarPressure)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            // Unlike the options and alarm builders, this one accepts MAX_SENSORS when the enum
            // defines it. Undefined values throw ArgumentException here, not ApplicationException.
            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ArgumentException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalType), CalType))
                throw new ArgumentException("Undefined calibration type enumeration");

            Message += "FF";
            Message += "S";
            Message += "C";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            // Only HIGH_CAL sets bit 0. Every other defined calibration type sends 0x00.
            if (PGACalType.HIGH_CAL == CalType)
                OptionsByte |= 0x01;


            Message += Converter.HexStringFromByte(OptionsByte);

            // The gas value and then the pressure go out as two IEEE 32-bit hex fields, in the
            // order of the parameters.
            Message += Converter.IEEE32HexStringFromFloat(PercentGasVal);
            Message += Converter.IEEE32HexStringFromFloat(mBarPressure);

            return DecorateMessage(Message);
        }


        public static bool ValidateSensorCalWriteReply(string Message)
        {
            bool RetVal = false;

            // 0x0B is 11 characters: ':' + "FF" + "scwa" + the checksum. Unlike the other write
            // validators, this one accepts any four trailing characters, because only the length
            // and the letters at indexes 3 to 6 are compared.
            if (0x0B != Message.Length)
                RetVal = false;

            else if ("scwa" != Message.Substring(3, 4))
                RetVal = false;

            else
                RetVal = true;


            return RetVal;
        }

        /// <summary>
        /// Raw status bytes as sent by the device. Values that are not listed here map to
        /// CAL_UNKNOWN rather than throwing.
        /// </summary>
        private enum CalStatByteValidFlagValues : byte { CAL_IDLE = 0, CAL_PENDING = 0x1 , CAL_SUCCESS = 0x02, CAL_TIMEOUT_FAIL = 0x0C, CAL_FAULT_FAIL = 0x14 };

        public static string GetSensorCalReadMessage(PGASensorID Sensor)
        {

            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ArgumentException("Undefined sensor enumeration");

            // The calibration status read body is "FFSCR" plus the sensor pair. Its reply is
            // parsed by GetCalStatusFromCalReadReply.
            Message += "FF";
            Message += "S";
            Message += "C";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }



        public static PGACalStatus GetCalStatusFromCalReadReply(string Message)
        {
            PGACalStatus RetVal = PGACalStatus.CAL_UNKNOWN;
            CalStatByteValidFlagValues ReadVal;

            if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                throw new ArgumentException("Incorrect reply length");

            if ("scr" != Message.Substring(COMMAND_START_INDEX, 3))
                throw new ApplicationException("Incorrect reply commands");

            // Casting the byte to the private enum never throws, because C# allows enum values
            // that have no named member. A byte such as 0x07 reaches the default branch.
            ReadVal = (CalStatByteValidFlagValues) Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
            switch (ReadVal)
            {
                case CalStatByteValidFlagValues.CAL_IDLE:
                    RetVal = PGACalStatus.CAL_IDLE;
                    break;
                case CalStatByteValidFlagValues.CAL_PENDING:
                    RetVal = PGACalStatus.CAL_PENDING;
                    break;
                case CalStatByteValidFlagValues.CAL_SUCCESS:
                    RetVal = PGACalStatus.CAL_SUCCESS;
                    break;
                case CalStatByteValidFlagValues.CAL_FAULT_FAIL:
                    RetVal = PGACalStatus.CAL_FAULT_FAIL;
                    break;
                case CalStatByteValidFlagValues.CAL_TIMEOUT_FAIL:
                    RetVal = PGACalStatus.CAL_TIMEOUT_FAIL;
                    break;
                default:
                    RetVal = PGACalStatus.CAL_UNKNOWN;
                    break;

            }

            return RetVal;
        }
        #endregion

        #region SENSOR POLL

        public static string GetSensorPollMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ArgumentException("Undefined sensor enumeration");

            // The poll request is "FFSPR" plus the sensor pair. GetSensorValueFromPollReply reads
            // the reply.
            Message += "FF";
            Message += "S";
            Message += "P";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static float GetSensorValueFromPollReply(string Message)
        {
            float RetVal = 0.0f;

            // This is a minimum only. Characters after the first 18 are ignored, and the value is
            // always read from indexes 6 to 13.
            if (Message.Length < 18) // CheckSum 4 + Min reply length 14
                throw new ApplicationException("Incorrect reply length");

            if (Message.Substring(0, 6) != ":FFspr")
                throw new ApplicationException("Incorrect reply commands");

            // The reading is one IEEE 32-bit float in eight hex characters right after the
            // ":FFspr" header.
            RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));


            return RetVal;
        }

        #endregion

        #region SENSOR CAL DUE COUNTER
        //Cal Due

        public static string GetSensorCalDueReadCommand(PGASensorID SensorID)
        {
            // Unlike the replacement-due commands below, the calibration-due read and write accept
            // MAX_SENSORS whenever the enum defines it.
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), SensorID))
                throw new ArgumentException("Invalid sensor enumeration.");

            Message += "FF";
            Message += "S";
            Message += "D";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)SensorID);

            return DecorateMessage(Message);
        }

        public static uint GetSensorCalDueFromReply(string Message)
        {
            // A due-counter reply is ":FFsdr", eight hex characters and the checksum: exactly 18
            // characters.
            if (Message.Length != 18)
                throw new ApplicationException("Incorrect reply length");

            if (Message.Substring(0, 6) != ":FFsdr")
                throw new ApplicationException("Incorrect reply commands");

            // As with the date-time counter, the Int32 result is cast to uint. In an unchecked
            // context all 32 bits are kept.
            uint RetVal = (uint)Converter.Int32FromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));

            return RetVal;
        }


        public static string GetSensorCalDueWriteCommand(PGASensorID SensorID, uint Counter)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), SensorID))
                throw new ArgumentException("Invalid sensor enumeration.");

            Message += "FF";
            Message += "S";
            Message += "D";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)SensorID);
            // The uint counter is cast to Int32 so that the converter receives the full 32-bit
            // pattern. The parser reverses this cast.
            Message += Converter.HexStringFromInt32((Int32)Counter);

            return DecorateMessage(Message);
        }

        public static bool ValidateSensorCalDueWriteReply(string Message)
        {
            bool RetVal = false;

            if (Message != CAL_DUE_WRITE_SUCCESS_STRING)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SENSOR REPLACEMENT DUE COUNTER

        public static string GetSensorReplacementDueReadCommand(PGASensorID SensorID)
        {
            string Message = "";

            // The replacement-due commands refuse MAX_SENSORS as well as undefined values, and
            // throw ArgumentException.
            if ((false == Enum.IsDefined(typeof(PGASensorID), SensorID)) || 
                (PGASensorID.MAX_SENSORS == SensorID))
                throw new ArgumentException("Invalid sensor enumeration.");

            Message += "FF";
            Message += "S";
            Message += "G";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)SensorID);

            return DecorateMessage(Message);
        }

        public static uint GetSensorReplacementDueFromReply(string Message)
        {
            // This uses the same 18-character layout as the calibration-due reply, with "sgr" as
            // the echo.
            if (Message.Length != 18)
                throw new ApplicationException("Incorrect reply length");

            if (Message.Substring(0, 6) != ":FFsgr")
                throw new ApplicationException("Incorrect reply commands");

            uint RetVal = (uint)Converter.Int32FromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));

            return RetVal;
        }


        public static string GetSensorReplacementDueWriteCommand(PGASensorID SensorID, uint Counter)
        {
            string Message = "";

            if ((false == Enum.IsDefined(typeof(PGASensorID), SensorID)) || 
                (PGASensorID.MAX_SENSORS == SensorID))
                throw new ArgumentException("Invalid sensor enumeration.");

            Message += "FF";
            Message += "S";
            Message += "G";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)SensorID);
            // As in GetSensorCalDueWriteCommand, the cast to Int32 keeps the counter's 32 bits
            // intact.
            Message += Converter.HexStringFromInt32((Int32)Counter);

            return DecorateMessage(Message);
        }


        public static bool ValidateSensorReplacementDueWriteReply(string Message)
        {
            bool RetVal = false;

            if (Message != REPLACEMENT_DUE_WRITE_SUCCESS_STRING)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }
        #endregion


        #region SENSOR SERIAL NUM R/W

        public static string GetSensorSerialNoReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if ((false == Enum.IsDefined(typeof(PGASensorID), Sensor)) || 
                (PGASensorID.MAX_SENSORS == Sensor))
                throw new ArgumentException("Invalid sensor enumeration.");

            Message += "FF"; // Node Addr
            Message += "S";  // Generic Sensor command
            Message += "N";  // Serial number command
            Message += "R";  // Read command
            // "X2" gives the same two uppercase hex digits as the other builders, but without
            // going through Converter.
            Message += ((byte)Sensor).ToString("X2");

            return DecorateMessage(Message);
        }


        public static string GetSensorSerialNoFromReply(string Message)
        {
             string RetVal = "";
             byte SerialNumLength = 0; 
             
             // Only the 12-character minimum is checked. The declared length is not compared with
             // the reply length, so text past that length is ignored.
             if (Message.Length < USERNAME_READ_MIN_REPLY_LEN)
                throw new ArgumentException("Message too short.");

            if (Message.Substring(0, ":FFsnr".Length) != ":FFsnr")
                throw new ApplicationException("Incorrect reply commands.");

            SerialNumLength = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

            // If the reply holds fewer than 8 + SerialNumLength characters, Substring throws
            // ArgumentOutOfRangeException. That exception is not wrapped, because this parser has
            // no try block.
            if (SerialNumLength > 0)
                RetVal = Message.Substring(8, SerialNumLength);
            else
                RetVal = "";

            return RetVal;
        }
        #endregion

 
        #region SENSOR OUTPUT UNIT R/W
 

        public static string GetSensorDisplayDomainMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            // This builds "FFSUR" plus the sensor pair. GetSensorOutputDomainMessage below builds
            // the same string, so either request's reply is parsed by
            // GetSensorOutputDomainFromReply.
            Message += "FF";
            Message += "S";
            Message += "U";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static string GetSensorOutputDomainMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "U";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static bool ValidateOutputDomainWriteReply(string Message)
        {
            bool RetVal = false;

            if (OUTPUT_DOMAIN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static string GetOutputDomainWriteMessage(PGASensorID Sensor, PGAUnitType Domain)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGAUnitType), Domain))
                throw new ApplicationException("Undefined domain enumeration");

            // The output domain write sends two hex pairs: the sensor, then the unit type. Both
            // are checked against their enums first.
            Message += "FF";
            Message += "S";
            Message += "U";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Domain);

            return DecorateMessage(Message);
        }

        public static PGAUnitType GetSensorOutputDomainFromReply(string Message)
        {
            // The starting value is never returned. The try block either assigns a unit that
            // passed Enum.IsDefined or throws.
            PGAUnitType RetVal = PGAUnitType.MAX_UNIT_TYPES;
            byte Unit = 0;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("sur" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                Unit = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // The single reply byte must name a defined PGAUnitType. An unknown unit fails
                // inside the try block and is rethrown wrapped.
                if (false == Enum.IsDefined(typeof(PGAUnitType), (PGAUnitType)Unit))
                        throw new ApplicationException("Invalid sensor type.");

                RetVal = (PGAUnitType)Unit;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from output domain reply.", Exc));
            }


            return RetVal;
        }

        #endregion

        #region SENSOR IO DOMAIN R/W
 

        public static string GetSensorEngineeringDomainReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            // The engineering domain uses the letter 'E'. Its write sends a PGADomainType, while
            // the output and calibration domain writes send PGAUnitType values.
            Message += "FF";
            Message += "S";
            Message += "E";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }


        public static string GetEngineeringDomainWriteMessage(PGASensorID Sensor, PGADomainType Domain)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGADomainType), Domain))
                throw new ApplicationException("Undefined domain enumeration");

            Message += "FF";
            Message += "S";
            Message += "E";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Domain);

            return DecorateMessage(Message);
        }

        public static bool ValidateEngineeringDomainWriteReply(string Message)
        {
            bool RetVal = false;

            if (ENGINEERING_DOMAIN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static PGADomainType GetSensorEngineeringDomainFromReply(string Message)
        {
            // The initial cast value is never returned. The method either returns a byte that
            // passed the PGADomainType check or throws.
            PGADomainType RetVal = (PGADomainType)0;
            byte Domain = 0;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("ser" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                Domain = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                if (false == Enum.IsDefined(typeof(PGADomainType), (PGADomainType)Domain))
                    throw new ApplicationException("Invalid sensor type.");

                RetVal = (PGADomainType)Domain;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from engineering domain reply.", Exc));
            }


            return RetVal;
        }

        #endregion

        #region SENSOR CALIB DOMAIN R/W


        public static string GetSensorCalibDomainMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            // The calibration domain uses the letter 'K'. Its reply echo is "skr", and its value
            // is checked against PGAUnitType like the output domain.
            Message += "FF";
            Message += "S";
            Message += "K";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static string GetCalibDomainWriteMessage(PGASensorID Sensor, PGAUnitType Domain)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGAUnitType), Domain))
                throw new ApplicationException("Undefined domain enumeration");

            Message += "FF";
            Message += "S";
            Message += "K";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Domain);

            return DecorateMessage(Message);
        }

        public static bool ValidateCalibDomainWriteReply(string Message)
        {
            bool RetVal = false;

            if (CALIB_DOMAIN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static PGAUnitType GetSensorCalibDomainFromReply(string Message)
        {
            // MAX_UNIT_TYPES is only a placeholder. It cannot be returned, because the try block
            // either assigns a checked value or throws.
            PGAUnitType RetVal = PGAUnitType.MAX_UNIT_TYPES;
            byte Domain = 0;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("skr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                Domain = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                if (false == Enum.IsDefined(typeof(PGAUnitType), (PGAUnitType)Domain))
                    throw new ApplicationException("Invalid sensor type.");

                RetVal = (PGAUnitType)Domain;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from calibration domain reply.", Exc));
            }


            return RetVal;
        }

        #endregion

        #region SENSOR IO R/W

        public static string GetSensorOutputMinimumReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            // The sensor input and output limits come in four pairs of commands with the letters
            // 'R', 'X', 'H' and 'I'. Each write carries one IEEE float after the sensor pair, and
            // each reply is 18 characters.
            Message += "FF";
            Message += "S";
            Message += "R";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }


        public static string GetSensorOutputMinimumWriteMessage(PGASensorID Sensor, float Min)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "R";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);            
            Message += Converter.IEEE32HexStringFromFloat(Min);

            return DecorateMessage(Message);
        }

        public static float GetSensorOutputMinimumFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                // 18 characters are ":FFsrr" (6), one float as eight hex characters (8) and the
                // checksum (4).
                if (18 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("srr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from senor output minimum reply.", Exc));
            }


            return RetVal;
        }

        public static bool ValidateSensorOutputMinWriteReply(string Message)
        {
            bool RetVal = false;

            if (SEN_OUT_MIN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static string GetSensorOutputMaximumReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "X";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }


        public static string GetSensorOutputMaximumWriteMessage(PGASensorID Sensor, float Max)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "X";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);            
            // The maximum is one IEEE 32-bit float. The 'X' echo in the reply lets
            // GetSensorOutputMaximumFromReply tell it apart from the minimum reply.
            Message += Converter.IEEE32HexStringFromFloat(Max);

            return DecorateMessage(Message);
        }

        public static float GetSensorOutputMaximumFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                if (18 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("sxr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from senor output maximum reply.", Exc));
            }


            return RetVal;
        }


        public static bool ValidateSensorOutputMaxWriteReply(string Message)
        {
            bool RetVal = false;

            if (SEN_OUT_MAX_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }



        public static string GetSensorInputMinimumReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "H";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

  
        public static string GetSensorInputMinimumWriteMessage(PGASensorID Sensor, float Min)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "H";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);            
            // The input minimum uses the letter 'H'. The success constant and reply echo are
            // "shwa" and "shr".
            Message += Converter.IEEE32HexStringFromFloat(Min);

            return DecorateMessage(Message);
        }

        public static bool ValidateSensorInputMinWriteReply(string Message)
        {
            bool RetVal = false;

            if (SEN_IN_MIN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static float GetSensorInputMinimumFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                // This has the same 18-character float layout as the output limits, with "shr" as
                // the echo.
                if (18 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("shr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from senor input minimum reply.", Exc));
            }


            return RetVal;
        }


  

   

        public static string GetSensorInputMaximumReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "I";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }


        public static string GetSensorInputMaximumWriteMessage(PGASensorID Sensor, float Maximum)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "I";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            // The input maximum uses the letter 'I'. Its reply is parsed by
            // GetSensorInputMaximumFromReply below.
            Message += Converter.IEEE32HexStringFromFloat(Maximum);

            return DecorateMessage(Message);
        }

        public static bool ValidateSensorInputMaxWriteReply(string Message)
        {
            bool RetVal = false;

            if (SEN_IN_MAX_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }


        public static float GetSensorInputMaximumFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                if (18 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("sir" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from senor input maximum reply.", Exc));
            }


            return RetVal;
        }

        #endregion


        #region SUB SENSOR R/W

        public static string GetSubSensorInfoWriteMessage(PGASensorID Sensor, 
                                                          PGASubSensorSettings SubSettings)
        {
             string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "S";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);            
            // The data link and sub-sensor index go out as two hex pairs after the sensor. Neither
            // value is range-checked here, and a null SubSettings fails with a
            // NullReferenceException.
            Message += Converter.HexStringFromByte((Byte)SubSettings.DataLink);            
            Message += Converter.HexStringFromByte(SubSettings.SubSensorIndex);

            return DecorateMessage(Message);
        }


        public static bool ValidateSubSensorInfoWriteReply(string Message)
        {
            bool RetVal = false;

            if (SUBSEN_INFO_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }



        public static string GetSubSensorInfoReadMessage(PGASensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "S";
            Message += "S";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static PGASubSensorSettings GetSubSensorInfoFromReply(string Message)
        {
            PGASubSensorSettings RetVal = new PGASubSensorSettings();

            try
            {
                // 14 characters are ":FFssr" (6), the data link pair (2), the sub-sensor index
                // pair (2) and the checksum (4).
                if (14 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("ssr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");
                
                // The data-link byte is cast to DataLinkEnum_t without an Enum.IsDefined check. An
                // unknown value is returned as an unnamed enum value.
                RetVal.DataLink = (DataLinkEnum_t)Converter.ByteFromHexString(
                                                                Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // COMMAND_START_INDEX + 5 is index 8, the second data pair right after the data
                // link at index 6.
                RetVal.SubSensorIndex = Converter.ByteFromHexString(
                                        Message.Substring(COMMAND_START_INDEX + 5, 2));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from sub sensor info reply.", Exc));
            }


            return RetVal;
        }

        #endregion

        #region CALIBRATION POINT R/W

        public static string GetCalibrationPointMinimumWriteMessage(PGASensorID Sensor, PGACalpointID Calpoint, float Min)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calibration point");

            Message += "FF";
            Message += "C";
            Message += "N";
            Message += "W";
            // Calibration point values are addressed by two hex pairs, the sensor and then the
            // calibration point, followed by one IEEE float. 'N' is the minimum, 'X' the maximum
            // and 'V' the default value.
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);
            Message += Converter.IEEE32HexStringFromFloat(Min);

            return DecorateMessage(Message);
        }


       /// <summary>
       /// This builds the same "FFCNR" request as GetCalibrationPointMinimumReadMessage, but checks
       /// only the sensor. An undefined CalibrationPoint is cast and sent unchanged.
       /// </summary>
       public static string GetCalibrationPointMinimum(PGASensorID Sensor, PGACalpointID CalibrationPoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "C";
            Message += "N";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)CalibrationPoint);

            return DecorateMessage(Message);
        }

        public static string GetCalibrationPointMinimumReadMessage(PGASensorID Sensor, PGACalpointID Calpoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "C";
            Message += "N";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            return DecorateMessage(Message);
        }

        public static float GetCalibrationPointMinimumFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                // A calibration minimum reply is 18 characters: ":FFcnr", one float at index 6 and
                // the checksum.
                if (18 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("cnr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from calibration minimum reply.", Exc));
            }


            return RetVal;
        }

        public static bool ValidateCalMinWriteReply(string Message)
        {
            bool RetVal = false;

            if (CAL_MIN_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static float GetCalibrationPointMaximumFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                // This is the same 18-character float layout, with the echo "cxr" for the maximum.
                if (18 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("cxr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from calibration maximum reply.", Exc));
            }


            return RetVal;
        }


        public static string GetCalibrationPointMaximumWriteMessage(PGASensorID Sensor, PGACalpointID Calpoint, float Max)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calibration point");

            Message += "FF";
            Message += "C";
            Message += "X";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);
            Message += Converter.IEEE32HexStringFromFloat(Max);

            return DecorateMessage(Message);
        }


        public static bool ValidateCalMaxWriteReply(string Message)
        {
            bool RetVal = false;

            if (CAL_MAX_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        /// <summary>
        /// This builds the same "FFCXR" request as GetCalibrationPointMaximumReadMessage, but the
        /// calibration point is sent without an enum check.
        /// </summary>
        public static string GetCalibrationPointMaximum(PGASensorID Sensor, PGACalpointID CalibrationPoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "C";
            Message += "X";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)CalibrationPoint);

            return DecorateMessage(Message);
        }

        public static string GetCalibrationPointMaximumReadMessage(PGASensorID Sensor, PGACalpointID Calpoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "C";
            Message += "X";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            return DecorateMessage(Message);
        }


        /// <summary>
        /// Only the sensor is validated here. The calibration point is cast straight to a hex pair
        /// after "FFCVR".
        /// </summary>
        public static string GetCalibrationPointValueReadMessage(PGASensorID Sensor, PGACalpointID CalibrationPoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "C";
            Message += "V";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)CalibrationPoint);

            return DecorateMessage(Message);
        }

        public static float GetCalibrationPointValueFromReply(string Message)
        {
            float RetVal = 0.0f;

            try
            {
                // 0x12 is the same 18-character float layout used by the calibration minimum and
                // maximum replies.
                if (0x12 != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("cvr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from calibration value reply.", Exc));
            }


            return RetVal;
        }


        public static string GetCalDefaultWriteMessage(PGASensorID Sensor, PGACalpointID Calpoint, 
                                float Default)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calibration point");

            // The default value is written with the letter 'V'. A read of this value goes through
            // GetCalibrationPointValueReadMessage and GetCalibrationPointValueFromReply.
            Message += "FF";
            Message += "C";
            Message += "V";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);
            Message += Converter.IEEE32HexStringFromFloat(Default);

            return DecorateMessage(Message);
        }

        public static bool ValidateCalDefaultWriteReply(string Message)
        {
            bool RetVal = false;

            if (CAL_DEFAULT_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }


        #endregion


        #region CALIBRATION POINT ENABLE/DISABLE R/W

        public static PGACalState GetCalibrationPointStateFromReply(string Message)
        {
            PGACalState RetVal = new PGACalState();
            byte ByteVal=0x0;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("csr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // Only bits 0 and 1 of the state byte are read, and both use the same masks as
                // GetCalPointStateWriteMessage. Other bits are ignored.
                ByteVal = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
                if (0x01 == (ByteVal & 0x01)) //bit 0 = enabled on device
                    RetVal.EnabledOnDevice = true;
                else
                    RetVal.EnabledOnDevice = false;

                if (0x02 == (ByteVal & 0x02)) //bit 1 = fixed 
                    RetVal.Fixed = true;
                else
                    RetVal.Fixed = false;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from calibration state reply.", Exc));
            }


            return RetVal;
        }

        /// <summary>
        /// This builds the same "FFCSR" request as GetCalPointStateReadMessage, but it does not
        /// check the calibration point against its enum.
        /// </summary>
        public static string GetCalibrationPointState(PGASensorID Sensor, PGACalpointID CalibrationPoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "C";
            Message += "S";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)CalibrationPoint);

            return DecorateMessage(Message);
        }


        public static string GetCalPointStateReadMessage(PGASensorID Sensor, PGACalpointID Calpoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "C";
            Message += "S";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            return DecorateMessage(Message);
        }

        public static string GetCalPointStateWriteMessage(PGASensorID Sensor, PGACalpointID Calpoint, PGACalState State)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            // The state byte is built before the header and appended last. A point that is enabled
            // and fixed gives 0x01 | 0x02 = 0x03, which is sent as "03".
            if (true == State.EnabledOnDevice)
                OptionsByte |=  0x01;

            if (true == State.Fixed)
                OptionsByte |= 0x02;

            Message += "FF";
            Message += "C";
            Message += "S";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);
            Message += Converter.HexStringFromByte(OptionsByte);

            return DecorateMessage(Message);
        }

        public static bool ValidateCalStateWriteReply(string Message)
        {
            bool RetVal = false;

            if (CAL_STATE_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        #endregion


        #region CALIBRATION POINT DECIMAL PLACE R/W

        public static byte GetCalibrationPointDPFromReply(string Message)
        {
            // A decimal-places reply is ":FFcpr", one byte and the checksum, so exactly 12
            // characters. The byte is returned as is, with no range check.
            if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                throw new ApplicationException("Incorrect reply length");
            
            if (Message.Substring(0, 6) != ":FFcpr")
                throw new ApplicationException("Incorrect reply commands");
            
            byte RetVal = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

            return RetVal;
        }

        public static string GetCalDPReadMessage(PGASensorID Sensor, PGACalpointID Calpoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            // The decimal-places read and write check only the sensor. The calibration point and
            // CalDP are cast and sent without validation.
            Message += "FF";
            Message += "C";
            Message += "P";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            return DecorateMessage(Message);
        }


        public static string GetCalDPWriteMessage(PGASensorID Sensor, PGACalpointID Calpoint, byte CalDP)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASensorID), Sensor))
                throw new ApplicationException("Undefined sensor enumeration");

            Message += "FF";
            Message += "C";
            Message += "P";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);
            Message += Converter.HexStringFromByte(CalDP);

            return DecorateMessage(Message);
        }

        public static bool ValidateCalDPWriteReply(string Message)
        {
            bool RetVal = false;

            if (CAL_DP_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }


        #endregion

        #region GAS ALARM SUPPRESS MSGS

        public static string GetGasAlarmSuppressMessage()
        {
            string Message = "";

            // The body is just "FFTG", with no R/W letter or arguments. Success is judged by exact
            // match with GAS_ALM_SUPPRESS_SUCCESS_STRING.
            Message += "FF";
            Message += "T";
            Message += "G";

            return DecorateMessage(Message);
        }

        public static bool ValidateGasAlarmSuppressReply(string Message)
        {
            bool RetVal = false;

            if (Message != GAS_ALM_SUPPRESS_SUCCESS_STRING)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region ACTVATE TEST ALARM MSGS

        public static string GetActivateTestAlarmMessage(PGAAlarmOutput Alarm, byte AlarmSeconds)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAlarmOutput), Alarm))
                throw new ArgumentException("Invalid alarm output.");

            Message += "FF";
            Message += "T";
            Message += "A";
            // The alarm output and duration are two uppercase hex pairs. AlarmSeconds is a byte,
            // so it ranges from 0 to 255, and 30 seconds is sent as "1E".
            Message += ((byte)Alarm).ToString("X2");
            Message += AlarmSeconds.ToString("X2");

            return DecorateMessage(Message);
        }

        public static bool ValidateActivateTestAlarmReply(string Message)
        {
            bool RetVal = false;

            if (Message != TEST_ALM_REQ_SUCCESS_STRING)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }

        #endregion

        #region TECH LOGGING MSGS

        public static string GetTechLoggingReadMessage()
        {
            string Message = "";

            // Tech logging reads "FFTLR", and its write carries one hex pair whose bit 0 is the
            // only flag used.
            Message += "FF";
            Message += "T";
            Message += "L";
            Message += "R";

            return DecorateMessage(Message);
        }

        public static bool GetTechLoggingFromReply(string Message)
        {
            byte TempVal = 0;
            bool RetVal = false;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("tlr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // Only bit 0 decides the result, so any odd byte reads as true and any even byte
                // as false. No other bits are checked.
                TempVal = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
                if (0x01 == (TempVal & 0x01))
                {
                    RetVal = true;
                }
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting tech logging mode from reply.", Exc));
            }


            return RetVal;
        }

        public static string GetTechLogWriteMessage(bool Rate)
        {
            string Message = "";
            byte WriteVal = 0;
            
            Message += "FF";
            Message += "T";
            Message += "L";
            Message += "W";

            // The bool parameter maps to bit 0 alone, giving "01" or "00". This matches the bit
            // GetTechLoggingFromReply tests.
            if (true == Rate) 
            {
                WriteVal |= (byte)0x01;
            }
            Message += Converter.HexStringFromByte(WriteVal);
           
            return DecorateMessage(Message);
        }

        public static bool ValidateTechLogWriteReply(string Message)
        {
            bool RetVal = false;

            if (TECH_LOG_RATE_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region LOGGING RATE R/W MSGS

        public static LoggingRate GetLoggingRateFromReply(string Message)
        {
            byte TempVal = 0;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("dor" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // The rate byte must name a defined LoggingRate. The value is returned from inside
                // the try block, so a failed check comes back as a wrapped ApplicationException.
                TempVal = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
                if (false == Enum.IsDefined(typeof(LoggingRate), (LoggingRate)TempVal))
                    throw new ApplicationException("Invalid logging rate.");

                return (LoggingRate)TempVal;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting logging rate from reply.", Exc));
            }
        }

        public static string GetLoggingRateReadMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "D";
            Message += "O";
            Message += "R";

            return DecorateMessage(Message);
        }


        public static string GetLogRateWriteMessage(LoggingRate Rate)
        {
            string Message = "";

            Message += "FF";
            Message += "D";
            Message += "O";
            Message += "W";

            // The enum check runs after the header is assembled but before anything is encoded, so
            // an undefined rate throws and no request is returned.
            if (false == Enum.IsDefined(typeof(LoggingRate), Rate))
                throw new ApplicationException("Undefined lograte enumeration");

            Message += Converter.HexStringFromByte((byte)Rate);

            return DecorateMessage(Message);
        }

        public static bool ValidateLogRateWriteReply(string Message)
        {
            bool RetVal = false;

            if (LOG_RATE_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region DATA LOG RELATED METHODS

        public static string GetDatalogInfoPollMessage()
        {
            string Message = "";

            // The log info request has two letters and no R/W letter: "FFDI". The reply is the
            // 35-character header read by GetDataLogHeaderFromReply.
            Message += "FF";
            Message += "D"; // Data log commands
            Message += "I"; // Info

            return DecorateMessage(Message);
        }

        public static PGALogHeader GetDataLogHeaderFromReply(string Message)
        {
            PGALogHeader RetVal = new PGALogHeader();
            byte Flags = 0;

            if (DATALOG_READ_HEADER_MSG_LEN != Message.Length)
                throw new ArgumentException("Incorrect datalog header reply length");

            // The echo is checked at indexes 3 and 4 only. Log replies have two command letters,
            // so the flags start at index 5, not at OPTION_READ_DATA_START_INDEX.
            if ('d' != Message[3] || 'i' != Message[4])
                throw new ArgumentException("Incorrect command characters in datalog info reply message");

            Flags = Converter.ByteFromHexString(Message.Substring(5, 2));
            if (0x00 != (Flags & LOG_WRAP_MSK))
                RetVal.LogIsWrapped = true;
            else
                RetVal.LogIsWrapped = false;

            // The three addresses are consecutive eight-character fields at indexes 7, 15 and 23,
            // each parsed as Int32 and cast to UInt32 with all 32 bits kept.
            RetVal.NewLogAddress   = (UInt32)Converter.Int32FromHexString(Message.Substring(7, 8));
            RetVal.LogBlockBegin   = (UInt32)Converter.Int32FromHexString(Message.Substring(15, 8));
            RetVal.LogBlockEnd     = (UInt32)Converter.Int32FromHexString(Message.Substring(23, 8));
            
            return RetVal;
        }

        #endregion

        #region DATALOG RESET

        private const int DATALOG_RESET_REPLY_LEN = 9;
        public static string GetDatalogResetMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "D"; // Data log commands
            Message += "R"; // Reset

            return DecorateMessage(Message);
        }

        public static void ValidateDatalogResetReply(string Message)
        {
            try
            {
                // A reset reply has nothing between the command letters and the checksum, so it is
                // 9 characters long. Only the length and the letters at indexes 3 and 4 are
                // checked; the checksum is checked only by ValidateMessageChecksum.
                if (DATALOG_RESET_REPLY_LEN != Message.Length)
                    throw new ArgumentException("Incorrect message length");

                if ('d' != Message[3] || 'r' != Message[4])
                    throw new ArgumentException("Incorrect command characters");
            }
            catch (Exception Ex)
            {
                // Any failure, including a NullReferenceException for a null reply, is rethrown as
                // one ArgumentException with the cause as inner exception. The method has no
                // return value: returning normally means the reply was accepted.
                throw new ArgumentException("Invalid datalog reset reply", Ex);
            }
        }
        #endregion

        #region DATALOG VERSION

        public static string GetDatalogVersionPollMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "D"; // Data log commands
            Message += "V"; // Data Version

            return DecorateMessage(Message);
        }

        public static PGALogFormatVersion GetDataLogFormatVersionFromReply(string Message)
        {
            PGALogFormatVersion RetVal;
            byte VersionByte = 0;

            // Eleven characters are ":FFdv" (5), the version pair (2) and the checksum (4). Any
            // longer reply passes this check, and only the pair at index 5 is read.
            if (Message.Length < 11)
                throw new ApplicationException("Incorrect reply length");

            if (":FFdv" != Message.Substring(0, ":FFdv".Length))
                throw new ApplicationException("Incorrect reply commands");

            VersionByte = Converter.ByteFromHexString(Message.Substring(5, 2));

            // The version byte must name a defined PGALogFormatVersion. Unlike most option
            // parsers, the exception is thrown directly and not wrapped.
            if (false == Enum.IsDefined(typeof(PGALogFormatVersion), (PGALogFormatVersion)VersionByte))
                throw new ApplicationException("Invalid data log version");

            RetVal = (PGALogFormatVersion)VersionByte;

            return RetVal;
        }
	
        #endregion

        #region FAULTLOG INFO

        public static string GetFaultlogInfoPollMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "F"; // Fault log commands
            Message += "I"; // Info

            return DecorateMessage(Message);
        }

        public static PGALogHeader GetFaultLogHeaderFromReply(string Message)
        {
            PGALogHeader RetVal = new PGALogHeader();
            byte Flags = 0;

            // The fault log header uses the same 35-character layout and wrap bit as the data log
            // header. Only the echoed letters 'f' and 'i' differ.
            if (DATALOG_READ_HEADER_MSG_LEN != Message.Length)
                throw new ArgumentException("Incorrect faultlog header reply length");

            if ('f' != Message[3] || 'i' != Message[4])
                throw new ArgumentException("Incorrect command characters in faultlog info reply message");

            Flags = Converter.ByteFromHexString(Message.Substring(5, 2));
            if (0x00 != (Flags & LOG_WRAP_MSK))
                RetVal.LogIsWrapped = true;
            else
                RetVal.LogIsWrapped = false;

            // As in the data log header, the address fields start at indexes 7, 15 and 23, and
            // each Int32 is cast to UInt32 with its bits kept.
            RetVal.NewLogAddress = (UInt32)Converter.Int32FromHexString(Message.Substring(7, 8));
            RetVal.LogBlockBegin = (UInt32)Converter.Int32FromHexString(Message.Substring(15, 8));
            RetVal.LogBlockEnd   = (UInt32)Converter.Int32FromHexString(Message.Substring(23, 8));

            return RetVal;
        }
        #endregion

        #region FAULTLOG RESET
        private const int FAULTLOG_RESET_REPLY_LEN = 9;
        public static string GetFaultlogResetMessage()
        {
            string Message = "";

            Message += "FF";
            Message += "F"; // Fault log commands
            Message += "R"; // Reset

            return DecorateMessage(Message);
        }

        public static void ValidateFaultlogResetReply(string Message)
        {
            try
            {
                // This uses the same nine-character rule as the data log reset reply, checked
                // against 'f' and 'r' at indexes 3 and 4.
                if (FAULTLOG_RESET_REPLY_LEN != Message.Length)
                    throw new ArgumentException("Incorrect message length");

                if ('f' != Message[3] || 'r' != Message[4])
                    throw new ArgumentException("Incorrect command characters");
            }
            catch (Exception Ex)
            {
                throw new ArgumentException("Invalid faultlog reset reply", Ex);
            }

        }
	
        #endregion

        #region MEMORY READ COMMANDS

        public static string GetMemoryReadMessage(PGAFlashReadMemoryLocation Location, UInt32 Address, int NoOfBytes)
        {
            string Message = "";

            // Zero and negative counts are rejected before any text is built.
            if(NoOfBytes <= 0)
                throw new ArgumentException("Cannot create a memory read message to request zero bytes");

            Message += "FF";
            Message += "M";
            Message += "R";

            // The location is sent as "00" for internal flash or "01" for external flash. Any
            // other enum value throws.
            switch (Location) 
            {
                case  PGAFlashReadMemoryLocation.INTERNAL_FLASH:
                    Message += "00";
                    break;

                case PGAFlashReadMemoryLocation.EXTERNAL_FLASH:
                    Message += "01";
                    break;

                default:
                    throw new ArgumentException("Cannot create a memory read message. Invalid read location.");
            }
            
            // In an unchecked context the cast keeps only the low 8 bits, so 300 is sent as 0x2C.
            // Counts up to 255 go through unchanged.
            Message += Converter.HexStringFromByte((byte)NoOfBytes);
            Message += Converter.HexStringFromInt32((int)Address);
            Message = DecorateMessage(Message);

            return Message;
        }

        public static Byte[] GetDataFromMemoryReadReply(string Message)
        {
            const byte READ_LOCATION_ERR_MASK = 0x01;
            const byte TOOMANY_BYTES_ERR_MASK = 0x02;
            const byte ENDOF_MEMORY_ERR_MASK = 0x04;
            Byte[] RetVal;

            // This parser has no length check and no try block. A reply too short for this
            // Substring, or for later ones, throws ArgumentOutOfRangeException unwrapped.
            if (Message.Substring(3, 2) != "mr")
                throw new ApplicationException("Memory read message error. Unexpected message format.");

            byte Flags = Converter.ByteFromHexString(Message.Substring(5,2));

            // The flag bits are tested in order: bit 0 for location, bit 1 for count, then bit 2
            // for end of memory. If several bits are set, the first set bit decides which
            // exception is thrown.
            if (0 != (Flags & READ_LOCATION_ERR_MASK))
                throw new ApplicationException("Memory read message error. Invalid read location.");

            if (0 != (Flags & TOOMANY_BYTES_ERR_MASK))
                throw new ApplicationException("Memory read message error. Too many bytes requested.");

            if (0 != (Flags & ENDOF_MEMORY_ERR_MASK))
                throw new ApplicationException("Memory read message error. Attempting to read past end of memory.");
            
            int NoOfBytes = 0;
            int Location;

            // The count at index 7 comes from the reply, not from the request. The array is sized
            // by what the device says it sent.
            NoOfBytes = Converter.ByteFromHexString(Message.Substring(7,2));

            RetVal = new Byte[NoOfBytes];

            for(int DataIndex = 0; DataIndex<NoOfBytes; DataIndex++)
            {
                // Each data byte is one hex pair starting at index 9, so byte n is at index 9 +
                // 2n. With three bytes the pairs sit at 9, 11 and 13, and the checksum follows at
                // 15.
                Location = 9 + 2 * DataIndex;
                RetVal[DataIndex] = Converter.ByteFromHexString(Message.Substring(Location,2));
            }


            return RetVal;
        }

        public static string GetMemoryDumpRequestMessage(PGAFlashReadMemoryLocation Location, UInt32 StartAddress, UInt32 EndAddress)
        {
            string Message = "";

            Message += "FF";
            Message += "M";
            Message += "D";

            switch (Location)
            {
                case PGAFlashReadMemoryLocation.INTERNAL_FLASH:
                    Message += "00";
                    break;

                case PGAFlashReadMemoryLocation.EXTERNAL_FLASH:
                    Message += "01";
                    break;

                default:
                    throw new ArgumentException("Cannot create a memory read message. Invalid read location.");
            }

            // The start and end addresses go out as two 32-bit fields after the location pair. The
            // uint-to-Int32 casts keep all 32 bits.
            Message += Converter.HexStringFromInt32((Int32)StartAddress);
            Message += Converter.HexStringFromInt32((Int32)EndAddress);
            Message = DecorateMessage(Message);

            return Message;
        }

        public static bool ValidateMemoryDumpRequestReply(string Message)
        {
            bool RetVal = false;

            if (Message != MEM_DUMP_REQ_SUCCESS_STRING)
                RetVal = false;
            else
                RetVal = true;

            return RetVal;
        }


        public static Byte[] InterpretDataDumpMessage(string Message)
        {
            int NoOfBytes;
            int ByteIndex;
            int CharIndex;
            Byte[] Data;

            // Eleven characters is the shortest dump frame that still holds one data byte: 5
            // header characters, 2 data characters and 4 checksum characters.
            if (Message.Length < (11))
                throw new ArgumentException("Message is too short");

            // The header and checksum take 5 + 4 characters, and the rest must be whole hex pairs.
            // A 15-character message leaves 6 characters, giving 3 bytes read from indexes 5, 7
            // and 9. The header characters themselves are not checked.
            NoOfBytes = Message.Length - 5 - 4;
            if (0 != (NoOfBytes % 2))
                throw new ArgumentException("Uneven number of data bytes in message.");

            NoOfBytes /= 2;
            Data = new Byte[NoOfBytes];

            CharIndex = 5;
            for (ByteIndex = 0; ByteIndex < NoOfBytes; ByteIndex++)
            {
                Data[ByteIndex] = Converter.ByteFromHexString(Message.Substring(CharIndex, 2));
                CharIndex += 2;
            }

            return Data;
        }

        #endregion

        #region READ WRITE ANALOG SENSOR IDEAL LINE

        public static string GetAnalogSensorIdealLineReadMessage(PGAAnalogSensorID Sensor, PGACalpointID Calpoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "A";
            Message += "I";
            Message += "R";
            // The analog sensor and calibration point are two hex pairs after "FFAIR". Both are
            // checked against their enums first.
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            return DecorateMessage(Message);
        }

        public static PGACalibrationLinePointSettings GetAnalogSensorIdealLineFromReply(string Message)
        {
            PGACalibrationLinePointSettings RetVal = new PGACalibrationLinePointSettings();

            try
            {
                // 0x1A is 26 characters: ":FFair" (6), the ADC voltage float at 6 (8), the raw
                // sensor float at 14 (8) and the checksum (4).
                if (0x1A != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("air" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal.ADCVoltage = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
                RetVal.RawSensor  = Converter.FloatFromIEEE32HexString(Message.Substring(14, 8));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from analog sensor ideal line reply.", Exc));
            }


            return RetVal;
        }


        public static string GetAnalogSensorIdealPointWriteMessage(PGAAnalogSensorID Sensor, PGACalpointID Calpoint, 
                                                                   PGACalibrationLinePointSettings Point)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "A";
            Message += "I";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);            
            Message += Converter.HexStringFromByte((Byte)Calpoint);
            // The two values are written in the same order the parser reads them: the ADC voltage
            // first, then the raw sensor value, each cast to float before encoding.
            Message += Converter.IEEE32HexStringFromFloat((float)Point.ADCVoltage);
            Message += Converter.IEEE32HexStringFromFloat((float)Point.RawSensor);

            return DecorateMessage(Message);
        }


        public static bool ValidateAnalogSensorWriteIdealPointReply(string Message)
        {
            bool RetVal = false;

            if (ANALOG_IDEAL_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region ANALOG SENSOR BOUNDS LINE R/W

        public static string GetAnalogSensorBoundsLineReadMessage(PGAAnalogSensorID Sensor,  PGAAnalogBounds Bound)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGAAnalogBounds), Bound))
                throw new ApplicationException("Undefined bound enumeration");

            Message += "FF";
            Message += "A";
            Message += "B";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Bound);

            return DecorateMessage(Message);
        }

        public static PGAAnalogBoundsLineSettings GetAnalogSensorBoundsLineFromReply(string Message)
        {
            PGAAnalogBoundsLineSettings RetVal = new PGAAnalogBoundsLineSettings();

            try
            {
                // The bounds reply has the same 26-character, two-float layout as the ideal line
                // reply, with the gradient at index 6 and the offset at 14.
                if (0x1A != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("abr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                RetVal.Gradient = Converter.FloatFromIEEE32HexString(Message.Substring(OPTION_READ_DATA_START_INDEX, NO_OF_HEX_CHARS_PER_U32));
                RetVal.Offset   = Converter.FloatFromIEEE32HexString(Message.Substring(14, 8));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from analog sensor options reply.", Exc));
            }


            return RetVal;
        }


        public static string GetAnalogSensorBoundWriteMessage(PGAAnalogSensorID Sensor, 
                                    PGAAnalogBounds Bound, 
                                    PGAAnalogBoundsLineSettings BoundLine)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGAAnalogBounds), Bound))
                throw new ApplicationException("Undefined bound enumeration");

            Message += "FF";
            Message += "A";
            Message += "B";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);            
            Message += Converter.HexStringFromByte((Byte)Bound);
            // The gradient goes out before the offset, matching the offsets
            // GetAnalogSensorBoundsLineFromReply reads.
            Message += Converter.IEEE32HexStringFromFloat((float)BoundLine.Gradient);
            Message += Converter.IEEE32HexStringFromFloat((float)BoundLine.Offset);

            return DecorateMessage(Message);
        }


        public static bool ValidateAnalogSensorWriteBoundReply(string Message)
        {
            bool RetVal = false;

            if (ANALOG_BOUNDS_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region ANALOG SENSOR OPTIONS R/W

        public static string GetAnalogSensorOptionsReadMessage(PGAAnalogSensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            Message += "FF";
            Message += "A";
            Message += "O";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static bool GetAnalogSensorOptionsFromReply(string Message)
        {
            bool RetVal = false;
            byte OptionsByte = 0x00;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("aor" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // Only bit 0 of the analog options byte is used, for enabled. Other bits are
                // ignored.
                OptionsByte = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                if (0x01 == (1 & OptionsByte))
                    RetVal = true;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from analog sensor options reply.", Exc));
            }

            return RetVal;
        }


        public static string GetAnalogSensorOptionsWriteMessage(PGAAnalogSensorID Sensor, bool Enabled)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            Message += "FF";
            Message += "A";
            Message += "O";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            // The option byte carries only the enabled flag in bit 0, so it is always "01" or
            // "00".
            if (true == Enabled) 
                OptionsByte |= 0x01;

            Message += Converter.HexStringFromByte(OptionsByte);

            return DecorateMessage(Message);
        }


        public static bool ValidateAnalogSensorWriteOptionsReply(string Message)
        {
            bool RetVal = false;

            if (ANALOG_OPTIONS_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }




        #endregion

        #region ANALOG SENSOR CALIB DATA R/W

        public static string GetAnalogSensorSourceReadMessage(PGAAnalogSensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            Message += "FF";
            Message += "A";
            Message += "S";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static ADCChannelEnum_t GetAnalogSensorSourceFromReply(string Message)
        {
            ADCChannelEnum_t RetVal = ADCChannelEnum_t.NO_OF_ADC_CHANNELS;
            byte Source = 0;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("asr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                Source = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // The channel byte must name a defined ADCChannelEnum_t. The initial
                // NO_OF_ADC_CHANNELS is never returned, because the try block either assigns or
                // throws.
                if (false == Enum.IsDefined(typeof(ADCChannelEnum_t), (ADCChannelEnum_t)Source))
                    throw new ApplicationException("Invalid sensor type.");

                RetVal = (ADCChannelEnum_t)Source;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from analog sensor source reply.", Exc));
            }


            return RetVal;
        }


        public static string GetAnalogSensorSourceWriteMessage(PGAAnalogSensorID Sensor, 
                                                               ADCChannelEnum_t Source)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            if (false == Enum.IsDefined(typeof(ADCChannelEnum_t), Source))
                throw new ApplicationException("Undefined source enumeration");

            Message += "FF";
            Message += "A";
            Message += "S";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            // The source is checked against ADCChannelEnum_t, so NO_OF_ADC_CHANNELS can be sent if
            // the enum defines it.
            Message += Converter.HexStringFromByte((Byte)Source);

            return DecorateMessage(Message);
        }


        public static bool ValidateAnalogSensorWriteSourceReply(string Message)
        {
            bool RetVal = false;

            if (ANALOG_SOURCE_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region SERIAL SENSOR OPTIONS R/W

        public static string GetSerialSensorOptionsReadMessage(PGASerialSensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASerialSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            Message += "FF";
            Message += "R";
            Message += "O";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static bool GetSerialSensorOptionsFromReply(string Message)
        {
            bool RetVal = false;
            byte OptionsByte = 0x00;

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("ror" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                OptionsByte = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));

                // The serial sensor options use bit 0 alone, as the analog options do, so any odd
                // byte reads as enabled.
                if (0x01 == (1 & OptionsByte))
                    RetVal = true;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from serial sensor options reply.", Exc));
            }

            return RetVal;
        }


        public static string GetSerialSensorOptionsWriteMessage(PGASerialSensorID Sensor, bool Enabled)
        {
            string Message = "";
            byte OptionsByte = 0x00;

            if (false == Enum.IsDefined(typeof(PGASerialSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            Message += "FF";
            Message += "R";
            Message += "O";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            // Only the enabled flag is encoded, so the options pair is "01" or "00".
            if (true == Enabled) OptionsByte |= 0x01;

            Message += Converter.HexStringFromByte(OptionsByte);

            return DecorateMessage(Message);
        }


        public static bool ValidateSerialSensorWriteOptionsReply(string Message)
        {
            bool RetVal = false;

            if (SERIAL_OPTIONS_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }




        #endregion

        #region SERIAL SENSOR SOURCE

        public static Byte GetSerialSensorSourceFromReply(string Message)
        {

            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("rsr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // The source byte is returned raw, with no enum check. Any value from 0 to 255 is
                // a valid result here.
                return Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from serial sensor source reply.", Exc));
            }
        }


        public static string GetSerialSensorSourceWriteMessage(PGASerialSensorID Sensor, 
                                                               Byte Node)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASerialSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            Message += "FF";
            Message += "R";
            Message += "S";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            // The node byte is sent as given, with no range check. Only the sensor id is
            // validated.
            Message += Converter.HexStringFromByte(Node);

            return DecorateMessage(Message);
        }

        public static bool ValidateSerialSensorWriteSourceReply(string Message)
        {
            bool RetVal = false;

            if (SERIAL_SOURCE_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }

        public static string GetSerialSensorSourceReadMessage(PGASerialSensorID Sensor)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGASerialSensorID), Sensor))
                throw new ApplicationException("Undefined serial sensor enumeration");

            Message += "FF";
            Message += "R";
            Message += "S";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        #endregion

        #region ANALOG SENSOR CALIBRATION DATA STRUCTURE

 
        public static string GetAnalogSensorCalibrationDataStructureReadMessage(PGAAnalogSensorID Sensor, PGACalpointID Calpoint)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "A";
            Message += "C";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            return DecorateMessage(Message);
        }

        public static PGACalibrationLinePointSettings GetAnalogSensorCalibrationDataStructureFromReply(string Message)
        {
            PGACalibrationLinePointSettings RetVal = new PGACalibrationLinePointSettings();

            try
            {
                // 0x1C is 28 characters: ":FFacr" (6), the IsUsed pair at 6 (2), the ADC voltage
                // at 8 (8), the raw sensor value at 16 (8) and the checksum (4).
                if (0x1C != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("acr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                byte IsUsed = Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
                // Only bit 0 of the IsUsed byte decides the flag. Higher bits are ignored.
                if (0x01 == (1 & IsUsed))
                    RetVal.IsUsed = true;
                else
                    RetVal.IsUsed = false;
                RetVal.ADCVoltage = Converter.FloatFromIEEE32HexString(Message.Substring(8, 8));
                RetVal.RawSensor = Converter.FloatFromIEEE32HexString(Message.Substring(16, 8));
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from analog sensor calibration data structure reply.", Exc));
            }


            return RetVal;
        }


        public static string GetAnalogSensorCalibrationDataStructureWriteMessage(PGAAnalogSensorID Sensor,
                                                                                 PGACalpointID Calpoint,
                                                                                 PGACalibrationLinePointSettings Point)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            if (false == Enum.IsDefined(typeof(PGACalpointID), Calpoint))
                throw new ApplicationException("Undefined calpoint enumeration");

            Message += "FF";
            Message += "A";
            Message += "C";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Calpoint);

            // The IsUsed pair has to come before the two floats, because the parser expects the
            // flag at index 6 and the floats at 8 and 16.
            byte IsUsedFlag = 0x00;
            if (true == Point.IsUsed)
                IsUsedFlag = 0x01;
            Message += Converter.HexStringFromByte((Byte)IsUsedFlag);

            Message += Converter.IEEE32HexStringFromFloat((float)Point.ADCVoltage);
            Message += Converter.IEEE32HexStringFromFloat((float)Point.RawSensor);

            return DecorateMessage(Message);
        }

        public static bool ValidateAnalogSensorCalibrationDataStructureWriteReply(string Message)
        {
            bool RetVal = false;

            if (ANALOG_CALIB_DATA_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region SERIAL CHANNEL SETTING

        public static string GetSerialSensorChannelReadMessage(PGAAnalogSensorID Sensor)
        {
            string Message = "";

            // The serial channel commands check the sensor against PGAAnalogSensorID, not
            // PGASerialSensorID, and send it as a hex pair after "FFRCR".
            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            Message += "FF";
            Message += "R";
            Message += "C";
            Message += "R";
            Message += Converter.HexStringFromByte((Byte)Sensor);

            return DecorateMessage(Message);
        }

        public static PGASerialChannel GetSerialSensorChannelFromReply(string Message)
        {
            PGASerialChannel RetVal;
            try
            {
                if (USERNAME_READ_MIN_REPLY_LEN != Message.Length)
                    throw new ApplicationException("Incorrect reply length.");

                if ("rcr" != Message.Substring(COMMAND_START_INDEX, 3))
                    throw new ApplicationException("Incorrect reply commands.");

                // The byte is cast before checking, so an undefined channel is caught by
                // Enum.IsDefined and rethrown wrapped.
                PGASerialChannel Temp = (PGASerialChannel)Converter.ByteFromHexString(Message.Substring(OPTION_READ_DATA_START_INDEX, HEX_PAIR_STRING_LENGTH));
                if (false == Enum.IsDefined(typeof(PGASerialChannel), Temp))
                    throw new ApplicationException("Unknown channel specified.");

                RetVal = Temp;
            }
            catch (Exception Exc)
            {
                throw (new ApplicationException("Error getting data from analog sensor calibration data structure reply.", Exc));
            }


            return RetVal;
        }

        public static string GetSerialSensorChannelWriteMessage(PGAAnalogSensorID Sensor,
                                                                PGASerialChannel Channel)
        {
            string Message = "";

            if (false == Enum.IsDefined(typeof(PGAAnalogSensorID), Sensor))
                throw new ApplicationException("Undefined analog sensor enumeration");

            // Both the sensor and the channel must be defined enum values before the "FFRCW" body
            // is built.
            if (false == Enum.IsDefined(typeof(PGASerialChannel), Channel))
                throw new ApplicationException("Undefined sensor channel enumeration");

            Message += "FF";
            Message += "R";
            Message += "C";
            Message += "W";
            Message += Converter.HexStringFromByte((Byte)Sensor);
            Message += Converter.HexStringFromByte((Byte)Channel);

            return DecorateMessage(Message);
        }

        public static bool ValidateSerialChannelWriteReply(string Message)
        {
            bool RetVal = false;

            if (SENSOR_CHANNEL_WRITE_SUCCESS_STRING == Message)
                RetVal = true;

            return RetVal;
        }
        #endregion

        #region CHECKSUM METHODS

        public static UInt16 GetChecksumForMessage(string Message)
        {
            UInt16 Data = 0;

            // Unlike the builders and parsers, this method throws ArgumentNullException for a null
            // input.
            if (null == Message)
                throw new ArgumentNullException("Message", "String to checksum cannot be null");

            for(int i=0; i<Message.Length; ++i)
            {
                // Each character's UTF-16 code is added into a UInt16. Unless overflow checking is
                // turned on for the build, the sum wraps modulo 65536, so only the low 16 bits of
                // the total count.
                Data += Message[i];
            }

            return Data;
        }


        public static String GetChecksumStringForMessage(string Message)
        {
            if (null == Message)
                throw new ArgumentNullException("Message", "String to checksum cannot be null");

            
            // "X4" always gives four uppercase hex digits, zero-padded, so 480 becomes "01E0".
            // This fixed width is what lets ValidateMessageChecksum take the last four characters
            // as the checksum.
            return GetChecksumForMessage(Message).ToString("X4");
        }

        public static UInt16 GetChecksumFromChecksumString(String ChecksumStr)
        {
            if (null == ChecksumStr)
                throw new ArgumentNullException("ChecksumStr", "Checksum string cannot be null");

            // The two comparisons together require exactly four characters. Both a shorter and a
            // longer string throw ArgumentException.
            if (ChecksumStr.Length > CHECKSUM_STRING_LENGTH || ChecksumStr.Length < CHECKSUM_STRING_LENGTH)
                throw new ArgumentException("Checksum string is incorrect length", "ChecksumStr");

            int LSByte, MSByte;
            LSByte = (int)Converter.ByteFromHexString(ChecksumStr.Substring(U16_HEX_STR_LS_BYTE_START_INDEX, HEX_PAIR_STRING_LENGTH));
            MSByte = (Converter.ByteFromHexString(ChecksumStr.Substring(U16_HEX_STR_MS_BYTE_START_INDEX, HEX_PAIR_STRING_LENGTH)) << 8);


            // The high pair is shifted left by 8 and added to the low pair. "01E0" gives (0x01 <<
            // 8) + 0xE0 = 256 + 224 = 480.
            return (UInt16)( MSByte + LSByte);
        }

        public static bool ValidateMessageChecksum(string Message)
        {
            UInt16 MessageChecksumVal;
            UInt16 InMessageEmbeddedChecksum;

            if (null == Message)
                throw new ArgumentNullException("Message", "Null string cannot be validated");

            // Anything shorter than six characters returns false without throwing. A null Message
            // has already thrown above.
            if (MIN_REPLY_MSG_LENGTH > Message.Length)
                return false;

            InMessageEmbeddedChecksum = GetChecksumFromChecksumString(Message.Substring(Message.Length -  CHECKSUM_STRING_LENGTH, CHECKSUM_STRING_LENGTH));
            // The body runs from index 1 to just before the checksum. For ":FFQ00DD" it is "FFQ",
            // summing to 221, which matches the embedded "00DD", so the result is true.
            MessageChecksumVal = GetChecksumForMessage(Message.Substring(MESSAGE_BODY_START_INDEX, Message.Length - START_CHAR_LENGTH - CHECKSUM_STRING_LENGTH));

            if (InMessageEmbeddedChecksum == MessageChecksumVal)
                return true;
            else
                return false;
        }

        #endregion
    }
}
