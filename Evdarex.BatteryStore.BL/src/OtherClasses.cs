/*
 * Holds the details and results of a battery test and writes them to a text log, with a wrapper
 * for named integer values and a small script-command record. ProfileTestRecord writes each data
 * section as a dated "Data ..." header line followed by an undated body line, through one locked
 * Log method. ValueLookupBL forwards every read and write to one static table object, created the
 * first time it is needed. ScriptCommand pairs a command with up to two integer parameters.
 */
using System;
using System.IO;
using System.Threading;
using System.Reflection;

namespace Evdarex.BatteryStore.BL
{
    public class C5100Properties
    {
        public string SerialNo = "";
        public string UserString = "";
        public string CompanyName = "";
        public string StoreID = "";
        public string Address1 = "";
        public string Address2 = "";
        public string Phone = "";
        public string Fax = "";
        public string WebSite = "";
        public string CustomerMessage = "";
        public string CustomerTagline = "";
        public string FirmwareVersion = "";
        /// <summary>
        /// ModelNumber is the only field here with a non-empty default.
        /// </summary>
        public string ModelNumber = "C5100";
        public string EquipmentName = "";
        public string EquipmentID = "";
    }

    public class ProfileTestRecord
    {
        /// <summary>
        /// LogFilename must point to a writable path before any Log call, or each write fails and
        /// is only recorded here.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Text fields default to a single space, which passes the IsNullOrEmpty checks below, so
        /// an unset ImpedanceData or RawTestData still writes its header and a one-space body.
        /// </summary>
        public string ScriptFilename = " ";
        public string LogFilename = " ";
        public string ProfileTestResult = " ";
        public int CurrentStep;
        public bool AutoSendData = true;
        public string FaultCode = " ";
        public string RawTestData = " ";
        public string ImpedanceData = " ";
        /// <summary>
        /// Serialises writes from different threads on this instance only; another instance sharing
        /// the same LogFilename uses its own lock.
        /// </summary>
        private object _waitlock = new Object();
        public DataAccess.ServiceRecord ActiveServiceRecord;
        public string DischargeTime = " ";
        public string ChargeData = " ";
        /// <summary>
        /// The "N/A" defaults mean LogBatteryInfo writes its section unless Manufacturer is set to
        /// null or empty.
        /// </summary>
        public string Manufacturer = "N/A";
        public string Model = "N/A";
        public string SerialNumber = "N/A";
        public string C_Code = "";
        public string Q_Code = "";
        public string Rating = "0";
        public int Amplitude;
        public int Frequency;

        public void Log(string message)
        {
            Log(message, true);
        }

        public void LogComputerInfo()
        {
            //write header
            string outstr = String.Format("Data Computer");
            // write the body
            Log(outstr);
            // Body line is "machine name,OS version string".
            outstr = String.Format("{0},{1}", Environment.MachineName, Environment.OSVersion.VersionString);
            //no header
            Log(outstr, false);
        }


        /// <summary>
        /// Opens the file in append mode on every call, creating it if absent, writes one line and
        /// closes it. With showDate the line is prefixed by DateTime.Now in the current culture's
        /// format and ", ".
        /// </summary>
        public void Log(string message, bool showDate)
        {
            bool lockTaken = false;
            try
            {
                // The ref flag lets the finally block release the lock only if it was actually
                // taken.
                Monitor.Enter(_waitlock, ref lockTaken);
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter(LogFilename, true);
                    if (showDate)
                    {
                        sw.WriteLine(DateTime.Now.ToString() + ", " + message);
                    }
                    else
                    {
                        sw.WriteLine(message);
                    }

                }
                catch (Exception ex)
                {
                    // Open or write failures are logged and swallowed, so callers never see them.
                    _log.Error("Failed to write to profile test log file", ex);
                }
                // Still closes a writer that opened but failed to write, so the file is not left
                // held open.
                if (sw != null)
                    sw.Close();
            }
            finally
            {
                if (lockTaken) Monitor.Exit(_waitlock);
            }
        }

        public void LogBatteryInfo()
        {
            if (!String.IsNullOrEmpty(Manufacturer))
            {
                //write header
                string outstr = String.Format("Data Battery");
                Log(outstr);
                // write the body
                outstr = String.Format("{0},{1},{2},{3},", Manufacturer, Model, SerialNumber, Rating);
                // C_Code wins over Q_Code. Manufacturer "M1", Model "X", SerialNumber "12", Rating
                // "50", C_Code "" and Q_Code "Q7" give "M1,X,12,50,Q7". If both codes are empty,
                // the line ends in a comma.
                if (!String.IsNullOrEmpty(C_Code))
                {
                    outstr += C_Code;
                }
                else
                {
                    outstr += Q_Code;
                }
                //no header
                Log(outstr, false);
            }
        }

        public void LogImpedanceData()
        {
            if (!string.IsNullOrEmpty(ImpedanceData))
            {
                //write header
                string outstr = String.Format("Data Impedance");
                Log(outstr);
                // write the body
                Log(ImpedanceData, false);                
            }
        }

        public void LogTestData()
        {
            if (!string.IsNullOrEmpty(RawTestData))
            {
                //write header
                string outstr = String.Format("Data Test");
                Log(outstr);
                // write the body
                Log(RawTestData, false);
            }
        }

        public void LogChargeData()
        {
            if (!string.IsNullOrEmpty(ChargeData))
            {
                //write header
                string outstr = String.Format("Data Charge");
                Log(outstr);
                // write the body
                Log(ChargeData, false);
            }
        }

        public void LogDischargeTime()
        {
            if (!string.IsNullOrEmpty(DischargeTime))
            {
                //write header
                string outstr = String.Format("Data Discharge");
                Log(outstr);
                // write the body
                Log(DischargeTime, false);
            }
        }

        /// <summary>
        /// Runs with no emptiness check, so unset values still produce a "0,0" body. Frequency
        /// comes first, then Amplitude.
        /// </summary>
        public void LogFrequency()
        {
            //write header
            string outstr = String.Format("Data Frequency");
            Log(outstr);
            // write the body
            outstr = String.Format("{0},{1}", Frequency.ToString(), Amplitude.ToString());
            //no header
            Log(outstr, false);
        }


        /// <summary>
        /// Takes no lock, so it can race with a Log call on another thread.
        /// </summary>
        public void DeleteLogFile()
        {
            if (File.Exists(LogFilename))
            {
                File.Delete(LogFilename);
            }
        }
    }

    /// <summary>
    /// Every instance shares the static table. Dispose on any one instance drops the shared
    /// reference, and the next Table access builds a fresh one.
    /// </summary>
    [Serializable]
    public class ValueLookupBL : IDisposable
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        // make this a singleton
        private static DataAccess.TableValueLookup _singleton;

        /// <summary>
        /// Created lazily on first access, without locking.
        /// </summary>
        private static DataAccess.TableValueLookup Table
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new DataAccess.TableValueLookup();
                }
                return _singleton;
            }
        }

        public int GetDataValue(string fieldName)
        {
            int val = Table.SelectByFieldName(fieldName);
            return val;
        }

        /// <summary>
        /// Returns the table's Update result unchanged.
        /// </summary>
        public bool WriteDataVal(string fieldname, int data)
        {
            bool retVal = Table.Update(fieldname, data);
            return retVal;
        }

        public void Dispose()
        {
            _singleton = null;
        }
    }

    public class ScriptCommand
    {
        public ScriptCommandSet Command;
        public int Parameter1;
        public int Parameter2;
        /// <summary>
        /// -1 is the default until a caller assigns a position.
        /// </summary>
        public int Index = -1;

        /// <summary>
        /// Parameter2 keeps its default of 0 with this constructor.
        /// </summary>
        public ScriptCommand(ScriptCommandSet command, int p)
        {
            Command = command;
            Parameter1 = p;
        }

        public ScriptCommand(ScriptCommandSet command, int p1, int p2)
        {
            Command = command;
            Parameter1 = p1;
            Parameter2 = p2;
        }

        public override string ToString()
        {
            // A command built with p = 5 formats as "Command <name> Parameter 5,0".
            return String.Format("Command {0} Parameter {1},{2}", Command.ToString(), Parameter1.ToString(), Parameter2.ToString());
        }
    }
}
