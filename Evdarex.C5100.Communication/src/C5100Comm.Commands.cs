/*
 * Builds the framed byte sequence for one command to the C5100. Every frame starts with ESC, the
 * command code as two hex digits and a comma, continues with ASCII fields each ending in a comma,
 * and ends with a two-hex-digit CRC8 and a line feed. Each constructor picks a Build overload by
 * parameter type, and that overload routes the command to a layout helper or throws. AddHeader,
 * AddStation, AddField and Complete all append to one ArrayList per build, so the header must go
 * first and Complete must go last.
 */
using System;
using System.Collections;
using System.Reflection;
using log4net;

#pragma warning disable 1591

namespace Evdarex.C5100.Communication 
{
    /// <summary>
    /// Builds the byte sequence of a single command sent to the C5100
    /// </summary>
    public class Command
    {
        /// <summary>
        /// Control bytes and the field separator used in the framing: ESC opens a frame, COMMA ends
        /// each field and LF ends the frame.
        /// </summary>
        private const byte ESC = 27;
        private const byte ACK = 6;
        private const byte NAK = 21;
        private const byte STX = 2;
        private const byte LF = 10;
        private const byte COMMA = 44;

        /// <summary>
        /// Shared static logger, named after this class, used by the C-Code and error paths.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The bytes are built once in the constructor, so assigning a different command here later
        /// leaves CommandBytes unchanged.
        /// </summary>
        public C5100Command C5100Cmd;

        private byte[] _commandBytes;

        /// <summary>
        /// The bytes to send to the C5100
        /// </summary>
        public byte[] CommandBytes
        {
            get { return _commandBytes; }
        }

        /// <summary>
        /// Passes 0 to the int overload, so parameterised commands reached this way encode a zero,
        /// e.g. ReadAdapterCCode gets the field "00".
        /// </summary>
        public Command(C5100Command cmd)
        {
            C5100Cmd = cmd;
            _commandBytes = Build(cmd, 0);
        }

        /// <summary>
        /// Accepts any command: each character becomes one byte and one comma follows the whole
        /// text, while null or empty text sends only the header.
        /// </summary>
        public Command(C5100Command cmd, string parameter)
        {
            C5100Cmd = cmd;
            _commandBytes = Build(cmd, parameter);
        }

        public Command(C5100Command cmd, int parameter)
        {
            C5100Cmd = cmd;
            _commandBytes = Build(cmd, parameter);
        }

        /// <summary>
        /// Only SetAnalyzerString is accepted here, and every other command throws.
        /// </summary>
        public Command(C5100Command cmd, int index, string parameter)
        {
            C5100Cmd = cmd;
            _commandBytes = Build(cmd, index, parameter);
        }

        /// <summary>
        /// Only SetTime is accepted; the given time is encoded, not the current clock.
        /// </summary>
        public Command(C5100Command cmd, DateTime time)
        {
            C5100Cmd = cmd;
            _commandBytes = Build(cmd, time);
        }

        /// <summary>
        /// Only SetAdapterCCode is accepted; any other command throws.
        /// </summary>
        public Command(C5100Command cmd, int index, CCode ccode)
        {
            C5100Cmd = cmd;
            _commandBytes = Build(cmd, index, ccode);
        }

        private byte[] Build(C5100Command cmd)
        {
            return GenericCommand(cmd);
        }

        private byte[] Build(C5100Command cmd, string parameter)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            if (!string.IsNullOrEmpty(parameter))
            {
                foreach (char c in parameter)
                {
                    data.Add((byte)c);
                }
                data.Add(COMMA);
            }
            return Complete(data);
        }

        private byte[] Build(C5100Command cmd, int index, CCode ccode)
        {
            if (cmd == C5100Command.SetAdapterCCode)
            {
                return SetAdapterCCodeCommand(cmd, index, ccode);
            }
            throw NotImplemented(cmd);
        }

        private byte[] Build(C5100Command cmd, DateTime time)
        {
            if (cmd == C5100Command.SetTime)
            {
                return SetTimeCommand(cmd, time);
            }
            throw NotImplemented(cmd);
        }

        private byte[] Build(C5100Command cmd, int index, string parameter)
        {
            if (cmd == C5100Command.SetAnalyzerString)
            {
                return SetAnalyzerString(cmd, index, parameter);
            }
            throw NotImplemented(cmd);
        }

        /// <summary>
        /// Chooses a frame layout for each command; a command not listed here throws, even if the
        /// enum defines it.
        /// </summary>
        private byte[] Build(C5100Command cmd, int parameter)
        {
            switch (cmd)
            {
                case C5100Command.ReadDisplayData:
                case C5100Command.ResetUnit:
                case C5100Command.GetFirmwareVersion:
                case C5100Command.GetReportStatus:
                case C5100Command.GetPrinterStatus:
                case C5100Command.GetQuickSortRange:
                    // These commands send just the header and ignore the parameter.
                    return GenericCommand(cmd);

                case C5100Command.EnableDebugMessage:
                case C5100Command.EnableStream:
                case C5100Command.EnableEventLogging:
                case C5100Command.SetPrintMode:
                case C5100Command.PrintReceipt:
                case C5100Command.EnableSound:
                    // These send one hex digit of the parameter after the header.
                    return GenericCommand(cmd, parameter);

                case C5100Command.ReadActiveCCode:
                case C5100Command.GetStationStatus:
                case C5100Command.GetBatteryReadyStatus:
                case C5100Command.GetBatteryPresentStatus:
                case C5100Command.GetAvailableAdapterSetups:
                case C5100Command.GetAdapterPresentStatus:
                case C5100Command.ResetStation:
                case C5100Command.ForceEndStep:
                case C5100Command.ForceGotoFinishStep:
                case C5100Command.GetTestResult:
                    // These send the header plus the fixed station field and ignore the parameter.
                    return GenericCommandWithStn(cmd);

                case C5100Command.SendKeyboardCommand:
                case C5100Command.SetStationDataLogging:
                case C5100Command.ForceRemoveAdapter:
                case C5100Command.ForceRemoveBattery:
                    // Station field plus the parameter as one decimal digit; AddField keeps only
                    // the first character, so 12 is sent as '1'.
                    return GenericCommandWithOneBytePara(cmd, parameter);

                case C5100Command.ReadAdapterCCode:
                case C5100Command.SetActiveCCode:
                case C5100Command.ReadAdapterCCodeName:
                    // Station field plus a two-digit index, e.g. SetActiveCCode with 3 gives ESC
                    // "07," "1," "03," then the CRC and LF.
                    return GenericCommandWithTwoBytesPara(cmd, 1, parameter);

                case C5100Command.GetAnalyzerString:
                    // Passing 0 as the station suppresses the station field, so only the two-digit
                    // string index follows the header.
                    return GenericCommandWithTwoBytesPara(cmd, 0, parameter);

                case C5100Command.SetTime:
                    // This path takes no time argument and stamps the frame with the PC's current
                    // local time.
                    return SetCurrentTimeCommand(cmd);

                default:
                    throw NotImplemented(cmd);
            }
        }

        private byte[] GenericCommand(C5100Command cmd)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            return Complete(data);
        }

        private byte[] GenericCommand(C5100Command cmd, int parameter)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            // The byte becomes two uppercase hex digits and only the second is sent, so just the
            // low nibble survives: 1 gives '1', 10 gives 'A', 17 gives '1'.
            string hex = ByteToHexString((byte)parameter);
            data.Add((byte)hex[1]);
            data.Add(COMMA);
            return Complete(data);
        }

        private byte[] GenericCommandWithStn(C5100Command cmd)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            AddStation(data);
            return Complete(data);
        }

        private byte[] GenericCommandWithOneBytePara(C5100Command cmd, int parameter)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            AddStation(data);
            AddField(data, Int32ToString(parameter, 1), 1);
            return Complete(data);
        }

        private byte[] GenericCommandWithTwoBytesPara(C5100Command cmd, int station, int parameter)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            // Any station value above zero adds the station field; the value itself is never
            // written.
            if (station > 0)
            {
                AddStation(data);
            }
            AddField(data, Int32ToString(parameter, 2), 2);
            return Complete(data);
        }

        private byte[] SetTimeCommand(C5100Command cmd, DateTime time)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            AddField(data, time.Year.ToString("D4"), 4);
            AddField(data, time.Month.ToString("D2"), 2);
            AddField(data, time.Day.ToString("D2"), 2);
            AddField(data, time.Hour.ToString("D2"), 2);
            AddField(data, time.Minute.ToString("D2"), 2);
            AddField(data, time.Second.ToString("D2"), 2);
            return Complete(data);
        }

        private byte[] SetAdapterCCodeCommand(C5100Command cmd, int index, CCode ccode)
        {
            log.Info("Sending CCode to index " + index.ToString());
            ccode.Log();

            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            AddStation(data);
            AddField(data, Int32ToString(index, 2), 2);
            // Battery type and resolution share one two-digit field, e.g. NiMH (2) with Fine
            // resolution (1) gives 21.
            AddField(data, Int32ToString(ccode.BatteryType * 10 + ccode.Resolution, 2), 2);
            AddField(data, Int32ToString(ccode.Cells, 2), 2);
            AddField(data, Int32ToString(ccode.Rating, 5), 5);
            AddField(data, Int32ToString(ccode.CRateCharge, 3), 3);
            AddField(data, Int32ToString(ccode.CRateDischarge, 3), 3);

            // The fields after the C-rates depend on the chemistry; other type values throw before
            // anything is sent.
            switch ((BatteryTypes)ccode.BatteryType)
            {
                case BatteryTypes.NiCd:
                case BatteryTypes.NiMH:
                    AddField(data, Int32ToString(ccode.TrickleChargeCurrent, 2), 2);
                    AddField(data, Int32ToString(ccode.TrickleDischargeCurrent, 2), 2);
                    AddField(data, Int32ToString(ccode.CapacityOffset, 2), 2);
                    AddField(data, Int32ToString(ccode.TempLowSetpt, 2), 2);
                    AddField(data, Int32ToString(ccode.TempHighSetpt, 2), 2);
                    AddField(data, Int32ToString(ccode.NegSlope, 2), 2);
                    AddField(data, Int32ToString(ccode.EndDischargeVoltage_mV, 4), 4);
                    AddField(data, Int32ToString(ccode.EndReconditionVoltage, 4), 4);
                    AddField(data, Int32ToString(ccode.ChargeMethod, 1), 1);
                    AddField(data, Int32ToString(ccode.ReverseLoad, 2), 2);
                    break;

                case BatteryTypes.SLA:
                case BatteryTypes.LiIon:
                    AddField(data, Int32ToString(ccode.CapacityOffset, 2), 2);
                    AddField(data, Int32ToString(ccode.TempLowSetpt, 2), 2);
                    AddField(data, Int32ToString(ccode.TempHighSetpt, 2), 2);
                    // SLA and Li-ion voltages are sent per cell by integer division, e.g. 14400 mV
                    // over 6 cells gives "2400"; zero cells throws DivideByZeroException.
                    AddField(data, Int32ToString(ccode.MaxStandbyVoltage_mV / ccode.Cells, 4), 4);
                    AddField(data, Int32ToString(ccode.MaxChargeVoltage_mV / ccode.Cells, 4), 4);
                    AddField(data, Int32ToString(ccode.EndofCharge_Idx, 2), 2);
                    AddField(data, Int32ToString(ccode.EndDischargeVoltage_mV / ccode.Cells, 4), 4);
                    break;

                default:
                    throw new C5100CommException("Unknown battery type in C-Code");
            }

            AddField(data, Int32ToString(ccode.TargetCapacity, 2), 2);
            AddField(data, Int32ToString(ccode.Program, 1), 1);

            // The name field is always 10 characters, padded with underscores
            string name = ccode.Name;
            // Names longer than 10 characters are cut to 10, and shorter ones are padded with
            // underscores, e.g. "AA" gives "AA________".
            for (int i = 0; i < 10; i++)
            {
                data.Add(i < name.Length ? (byte)name[i] : (byte)'_');
            }
            data.Add(COMMA);

            // Flags go out as two hex digits rather than decimal, e.g. 60 gives "3C".
            AddField(data, ByteToHexString((byte)ccode.Flags), 2);
            return Complete(data);
        }

        private byte[] SetCurrentTimeCommand(C5100Command cmd)
        {
            // Read once, so all six fields come from the same instant.
            DateTime now = DateTime.Now;
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            AddField(data, now.Year.ToString("D4"), 4);
            AddField(data, now.Month.ToString("D2"), 2);
            AddField(data, now.Day.ToString("D2"), 2);
            AddField(data, now.Hour.ToString("D2"), 2);
            AddField(data, now.Minute.ToString("D2"), 2);
            AddField(data, now.Second.ToString("D2"), 2);
            return Complete(data);
        }

        private byte[] SetAnalyzerString(C5100Command cmd, int index, string parameter)
        {
            ArrayList data = new ArrayList();
            AddHeader(data, cmd);
            AddField(data, Int32ToString(index, 2), 2);
            // The text is sent at its full length with no padding, and a null string throws here.
            AddField(data, parameter, parameter.Length);
            return Complete(data);
        }

        /// <summary>
        /// Adds the escape character, the command code in hex and a separator
        /// </summary>
        private void AddHeader(ArrayList data, C5100Command cmd)
        {
            // A command code such as 99 becomes "63", giving ESC, '6', '3', ','.
            string hex = ByteToHexString((byte)cmd);
            data.Add(ESC);
            data.Add((byte)hex[0]);
            data.Add((byte)hex[1]);
            data.Add(COMMA);
        }

        /// <summary>
        /// Adds the station number field
        /// </summary>
        private static void AddStation(ArrayList data)
        {
            // The station number is always sent as '1', whatever the caller intended.
            data.Add((byte)'1');
            data.Add(COMMA);
        }

        /// <summary>
        /// Adds the first characters of a text followed by a separator
        /// </summary>
        private static void AddField(ArrayList data, string text, int count)
        {
            // Copies exactly count characters, so text longer than count is cut; Int32ToString
            // pads shorter numbers, so formatted numbers always have enough characters.
            for (int i = 0; i < count; i++)
            {
                data.Add((byte)text[i]);
            }
            data.Add(COMMA);
        }

        /// <summary>
        /// Appends the checksum and line feed and returns the finished command
        /// </summary>
        private byte[] Complete(ArrayList data)
        {
            // The checksum covers every byte added so far, ESC included, but not the checksum
            // itself or the LF.
            string crc = ByteToHexString(CRC8.GetCRC(data));
            data.Add((byte)crc[0]);
            data.Add((byte)crc[1]);
            data.Add(LF);

            byte[] result = new byte[data.Count];
            data.CopyTo(result);
            return result;
        }

        /// <summary>
        /// Logs the error and returns the exception, and the caller throws it.
        /// </summary>
        private static C5100CommException NotImplemented(C5100Command cmd)
        {
            string message = "Command not implemented:" + cmd.ToString();
            log.Error(message);
            return new C5100CommException(message);
        }

        private string ByteToHexString(byte i)
        {
            try
            {
                // A single byte converts to two uppercase hex digits, e.g. 27 gives "1B".
                return BitConverter.ToString(new byte[] { i }).Replace("-", string.Empty);
            }
            catch (Exception ex)
            {
                log.Error("Failed to convert " + i.ToString() + " to hex string", ex);
                return null;
            }
        }

        private string Int32ToString(int data, int length)
        {
            try
            {
                // A format of length zeros pads to at least that many digits, e.g. 7 with length 3
                // gives "007"; larger numbers come out longer, and AddField cuts them.
                return data.ToString(new string('0', length));
            }
            catch (Exception ex)
            {
                throw new C5100CommException("Unable to convert " + data.ToString() + " to string", ex);
            }
        }

        public override string ToString()
        {
            // Renders the frame as dash-separated hex pairs, starting with "1B" for ESC.
            if (_commandBytes != null)
            {
                return BitConverter.ToString(_commandBytes);
            }
            return "";
        }
    }
}
