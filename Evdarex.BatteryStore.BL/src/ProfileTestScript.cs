/*
 * Runs a battery profile test as a script of analyzer commands. ValidateScript reads a text file
 * and turns each non-blank, non-comment line into a ScriptCommand; it remembers the file name only
 * if every line parses. Run then executes those commands in order against the assigned
 * C5100Analyzer, writes the values it reads back into Record and reports progress through
 * ProfileTestStatusChangedEvent. The analyzer's own events are passed on as status messages, and
 * its data-transfer event copies raw test data into Record. StopProfileTest only sets a flag that
 * Run and the rest step poll, so it takes effect only while Run is executing.
 */
using System;
using System.Linq;
using System.Collections;
using System.Threading;
using System.IO;
using System.Collections.Specialized;


namespace Evdarex.BatteryStore.BL
{
    public class ProfileTestScript
    {

        #region Constants

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Public Events
        /// <summary>
        /// Raised for every status message this class sends; the first two event arguments are
        /// always a single space and zero.
        /// </summary>
        public event TestStatusChangedEventHandler ProfileTestStatusChangedEvent;
        public delegate void TestStatusChangedEventHandler(object sender, ProfileTestStatusEventArgs e);
        #endregion

        #region Private Data
        private string _filename = "";
        private StringCollection _scriptLines;
        private ArrayList _commands;
        public bool Checked;
        /// <summary>
        /// Set by StopProfileTest and cleared at the start of each Run; checked before every
        /// command and once per second during a rest step.
        /// </summary>
        private bool _stopProfileTest;
        /// <summary>
        /// The run's log: the steps that read data write it here.
        /// </summary>
        public ProfileTestRecord Record;

        /// <summary>
        /// The analyzer every step talks to; it is set once through the C5100 property and is
        /// required before Run will start.
        /// </summary>
        private C5100Analyzer _c5100;
        /// <summary>
        /// impedance data
        /// </summary>
        private string _impedanceData;
        #endregion

        public string Filename
        {
            get { return _filename; }
            set { _filename = value; }
        }
        public C5100Analyzer C5100
        {
            get { return _c5100; }
            set
            {
                // Only the first analyzer assigned is kept and later assignments are ignored, so
                // the four handlers are attached exactly once.
                if (_c5100 == null)
                {
                    _c5100 = value;
                    _c5100.C5ReportingEvent += new C5100Analyzer.ReportEventHandler(_c5100_C5ReportingEvent);
                    _c5100.C5StationStatusChangedEvent += new C5100Analyzer.StationStatusChangedEventHandler(_c5100_C5StationStatusChangedEvent);
                    _c5100.C5TestCompletedEvent += new C5100Analyzer.TestCompletedEventHandler(_c5100_C5TestCompletedEvent);
                    _c5100.C5TestDataTransferCompletedEvent += new C5100Analyzer.TestDataTransferCompletedEventHandler(_c5100_C5TestDataTransferCompletedEvent);
                }
            }
        }

        /// <summary>
        /// The commands from the latest parse, in script order with Index set to their position;
        /// null until a script has been parsed.
        /// </summary>
        public ArrayList Commands
        {
            get { return _commands; }
        }

        void _c5100_C5TestCompletedEvent(object sender, TestCompleteEventArgs e)
        {
            log.Info(e.C5100_Id);
        }

        /// <summary>
        /// Runs when the analyzer reports that its data transfer has finished: copies the
        /// analyzer's ProfileTestData into Record and logs it, so Record must already be assigned
        /// by then.
        /// </summary>
        void _c5100_C5TestDataTransferCompletedEvent(object sender, EventArgs e)
        {
            Record.RawTestData = _c5100.ProfileTestData;
            Record.LogTestData();
            SendProfileTestMessage("Battery profile test data logged");
        }

        void _c5100_C5StationStatusChangedEvent(object sender, StationStatusEventArgs e)
        {
            SendProfileTestMessage("Station Status " + e.Status.ToString());
        }

        void _c5100_C5ReportingEvent(object sender, ReportEventArgs e)
        {
            SendProfileTestMessage("Reporting Event " + e.EventCode.ToString());

        }
        /// <summary>
        /// Returns false for an empty path, a missing file, a parse failure or any exception; a
        /// start message is sent before parsing, and Filename is updated only when parsing
        /// succeeds.
        /// </summary>
        public bool ValidateScript(string scriptfile)
        {
            if (string.IsNullOrEmpty(scriptfile))
            {
                return false;
            }

            if (!File.Exists(scriptfile))
            {
                return false;
            }

            string msg;

            try
            {
                if (ProfileTestStatusChangedEvent != null)
                {
                    msg = "Validating battery profile test script " + scriptfile;
                    ProfileTestStatusChangedEvent(this, new ProfileTestStatusEventArgs(" ", 0, msg));
                }
                bool res = ParseScript(scriptfile);
                if (res)
                {
                    _filename = scriptfile;
                }
                return res;
            }
            catch (Exception ex)
            {
                log.Error("Error parsing test script:" + scriptfile, ex);
                return false;
            }

        }

        private bool ParseScript(string scriptfile)
        {
            string line = "";

            StreamReader sr = new StreamReader(scriptfile);
            char[] delimit = { ' ' };

            // Rebuilt on every parse, so a later validation replaces the earlier script rather
            // than appending to it.
            _scriptLines = new StringCollection();
            int lineIndex = 0;
            try
            {
                while (!sr.EndOfStream)
                {
                    line = sr.ReadLine();
                    // Lines are trimmed first, so blank lines and lines whose first non-space
                    // character is '!' are both dropped below.
                    line = line.Trim();
                    log.Debug("Script line:" + line);

                    // skip comment lines
                    if (!string.IsNullOrWhiteSpace(line) && !line.StartsWith("!"))
                    {
                        // Each kept line gets lineIndex and a space in front, so after splitting
                        // the keyword is always words[1] and its arguments start at words[2].
                        _scriptLines.Add(lineIndex.ToString() + " " + line);
                    }

                }

                sr.Close();

                _commands = new ArrayList();
                int index = 0;
                foreach (string str in _scriptLines)
                {
                    // Splits on single spaces only, so two spaces between words produce an empty
                    // word and shift the arguments along.
                    string[] words = str.Split(delimit);
                    if (words != null)
                    {
                        ScriptCommand cmd;
                        // Keywords match regardless of case.
                        switch (words[1].ToLower())
                        {
                            case "initialize":
                                cmd = new ScriptCommand(ScriptCommandSet.Initialize, 0);
                                break;
                            case "charge":
                                int mode = 0;
                                // The log mode is read only from the exact form "charge log N":
                                // for "charge log 2" the words are the prefix, charge, log and 2,
                                // giving mode 2; any other form gives mode 0.
                                if (words.GetLength(0) == 4 && words[2].ToLower() == "log")
                                {
                                    // Convert.ToInt16 throws on non-numbers or values outside
                                    // -32768 to 32767; the catch below turns that into a false
                                    // result.
                                    mode = Convert.ToInt16(words[3]);
                                }
                                cmd = new ScriptCommand(ScriptCommandSet.Charge, mode);
                                break;
                            case "discharge":
                                int dischargeMode = 0;
                                if (words.GetLength(0) == 4 && words[2].ToLower() == "log")
                                {
                                    dischargeMode = Convert.ToInt16(words[3]);
                                }
                                cmd = new ScriptCommand(ScriptCommandSet.Discharge, dischargeMode);
                                break;

                            case "frequency":
                                // Both arguments are required: "frequency 1000 2" gives frequency
                                // 1000 and input 2, while a missing word throws
                                // IndexOutOfRangeException and the parse fails.
                                int frequency = Convert.ToInt16(words[2]);
                                int input = Convert.ToInt16(words[3]);
                                cmd = new ScriptCommand(ScriptCommandSet.Frequency, frequency, input);
                                break;

                            case "test":
                                cmd = new ScriptCommand(ScriptCommandSet.Test, 0);
                                break;

                            case "getrawdata":
                                cmd = new ScriptCommand(ScriptCommandSet.GetRawData, 0);
                                break;

                            case "getimpedance":
                                cmd = new ScriptCommand(ScriptCommandSet.GetImpedance, 0);
                                break;
                            case "rest":
                                // The number is a count of seconds; the rest step in Run sleeps
                                // one second per unit.
                                int rest = Convert.ToInt16(words[2]);
                                cmd = new ScriptCommand(ScriptCommandSet.Rest, rest);
                                break;
                            case "finish":
                                cmd = new ScriptCommand(ScriptCommandSet.Finish, 0);
                                break;

                            case "getdischargetime":
                                cmd = new ScriptCommand(ScriptCommandSet.GetDischargeTime, 0);
                                break;

                            default:
                                // One unrecognized keyword rejects the whole script.
                                return false;

                        }
                        // Index counts accepted command lines only, starting at 0.
                        cmd.Index = index;
                        _commands.Add(cmd);
                        index++;
                    }
                }
                return true;

            }
            catch (Exception ex)
            {
                log.Error("Error parsing test scripts", ex);
                if (sr != null)
                {
                    sr.Close();
                }
                return false;
            }
        }

        /// <summary>
        /// Runs the parsed commands in order. It returns false when there is no analyzer or no
        /// parsed script, when a stop was requested, or at the first step that fails or throws. The
        /// remaining commands are then skipped. A stop applies to the run under way only.
        /// </summary>
        public bool Run()
        {
            // If the script holds no commands, res stays true and the run reports completion
            // without contacting the analyzer.
            bool res = true;
            // Cleared here, so a stop requested before Run starts is discarded.
            _stopProfileTest = false;

            if (_c5100 == null)
            {
                return false;
            }


            if (_commands == null)
            {
                return false;
            }

            SendProfileTestMessage("Battery profile test started");

            try
            {
                // Any exception from a step, including a missing Record in a step that logs data,
                // ends the run through the catch below with false.
                foreach (ScriptCommand cmd in _commands)
                {
                    if (_stopProfileTest)
                    {
                        return false;
                    }

                    SendProfileTestMessage("Running profiling command " + cmd.Command.ToString());
                    switch (cmd.Command)
                    {
                        case ScriptCommandSet.Initialize:
                            res = doInitializeStep(cmd);
                            break;

                        case ScriptCommandSet.Charge:
                            res = doChargeStep(cmd);
                            break;

                        case ScriptCommandSet.Discharge:
                            res = doDischargeStep(cmd);
                            break;
                        case ScriptCommandSet.Test:
                            res = doTestStep(cmd);
                            break;

                        case ScriptCommandSet.GetRawData:
                            res = doGetRawDataStep(cmd);
                            break;

                        case ScriptCommandSet.GetImpedance:
                            res = doGetImpedanceStep(cmd);
                            break;

                        case ScriptCommandSet.Rest:
                            res = DoRestStep(cmd);
                            break;
                        case ScriptCommandSet.Finish:
                            res = doFinishStep(cmd);
                            break;
                        case ScriptCommandSet.GetDischargeTime:
                            res = doGetDischargeTimeStep(cmd);
                            break;
                        case ScriptCommandSet.Frequency:
                            res = doSetFrequencyStep(cmd);
                            break;
                        default:
                            log.Error("Unknown battery profiling command");
                            return false;

                    }
                    if (!res)
                    {
                        SendProfileTestMessage("Battery Profiling step failed:" + cmd.Command.ToString());
                        return false;
                    }

                }

                SendProfileTestMessage("Battery profile test completed");
                return res;
            }
            catch (Exception ex)
            {
                log.Error("Error running battery profiling script", ex);
                return false;
            }


        }

        /// <summary>
        /// Does nothing when there are no subscribers.
        /// </summary>
        private void SendProfileTestMessage(string message)
        {
            if (ProfileTestStatusChangedEvent != null)
            {
                ProfileTestStatusChangedEvent(this, new ProfileTestStatusEventArgs(" ", 0, message));
            }
        }

        private bool doGetRawDataStep(ScriptCommand cmd)
        {

            //  C5100 =  C5：Test Data Transfer Mode：Request All test data at once（binary mode）
            // This command is used to get all the raw data of the test/
            bool res = _c5100.GetRawTestData();
            return res;

        }

        private bool doSetFrequencyStep(ScriptCommand cmd)
        {
            // "C6 [Frequency ＃1],[Frequency data type],[Frequency Input]
            // Command to set the frequency setting when using dual frequency analysis equipment
            int frequency = cmd.Parameter1;
            // Parameter1 and Parameter2 come from the two numbers on a frequency line; on success
            // the input value is stored as Record.Amplitude and logged with the frequency.
            int input = cmd.Parameter2;
            bool res = _c5100.SetFrequency(frequency, input);
            if (res)
            {
                Record.Frequency = frequency;
                Record.Amplitude = input;
                Record.LogFrequency();
            }
            return res;
        }

        private bool doGetDischargeTimeStep(ScriptCommand cmd)
        {
            // " C7
            //[Automatic Discharge Time(sec) 1/10(=100msec)]
            //[Ah Capacity(min) 1/4000(=15msec)]
            //[Time from 95% SOC(min) 1/4000(=15msec)]” 
            //Command to request discharge time
            int time = 0;
            // time starts at 0 and is filled in by the analyzer; it is stored as a string and
            // logged only when the call succeeds, otherwise Record is left unchanged.
            bool res = _c5100.GetDischargeTime(ref time);
            if (res)
            {
                Record.DischargeTime = time.ToString();
                Record.LogDischargeTime();
            }

            return res;
        }

        private bool doChargeStep(ScriptCommand cmd)
        {
            //"C3 (for DBPT / SBPT-2)
            //C9 (for TBPT)

            bool res = _c5100.ChargeBattery();
            return res;
        }

        private bool doDischargeStep(ScriptCommand cmd)
        {
            // C4 (for DBPT / SBPT-2)
            // CA (for TBPT)
            bool res = _c5100.DischargeBattery();
            return res;
        }

        private bool doTestStep(ScriptCommand cmd)
        {// C1 (for DBPT)
            //C2 (for SBPT-2)
            // CB (for TBPT)
            bool res = _c5100.TestBattery();
            return res;
        }
        private bool doInitializeStep(ScriptCommand cmd)
        {
            // C0 (for DBPT/ SBPT-2)
            //CC (for TBPT)

            bool res = _c5100.InitializeQBPT();
            return res;
        }

        /// <summary>
        /// Always succeeds without contacting the analyzer.
        /// </summary>
        private bool doFinishStep(ScriptCommand cmd)
        {
            // nothing to do
            return true;
        }

        private bool doGetImpedanceStep(ScriptCommand cmd)
        {
            string imp = "";
            bool res = _c5100.GetCalculatedImpedanceData(ref imp);
            if (res)
            {
                // On success the text is kept both in this object and in Record, which logs it.
                _impedanceData = imp;
                Record.ImpedanceData = imp;
                Record.LogImpedanceData();
            }
            return res;
        }

        /// <summary>
        /// Waits Parameter1 seconds as one-second sleeps and checks the stop flag before each one,
        /// so a stop ends the wait within about a second with false. "rest 3" sleeps three times,
        /// about three seconds; zero or negative values return true at once.
        /// </summary>
        private bool DoRestStep(ScriptCommand cmd)
        {
            if (cmd.Parameter1 > 0)
            {
                for (int i = 0; i < cmd.Parameter1; i++)
                {
                    if (_stopProfileTest)
                    {
                        return false;
                    }
                    Thread.Sleep(1000);
                }
            }
            return true;
        }

        /// <summary>
        /// Takes effect at the next check, which comes before the next command or within a second
        /// during a rest step; a command already running is not interrupted.
        /// </summary>
        public void StopProfileTest()
        {
            _stopProfileTest = true;
        }
    }

}
