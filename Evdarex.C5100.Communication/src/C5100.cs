using System;
using System.Collections;
using System.IO.Ports;
using System.Threading;
using Microsoft.Win32;

namespace Evdarex.C5100.Communication
{
	/// <summary>
	/// Talks to one device on one serial port at 38400 baud. A background thread reads frames,
	/// raises C5100Event for messages the device sends on its own and queues the rest. Command
	/// methods send a frame and wait for the queued reply whose code matches.
	/// </summary>
	public class C5100 : IDisposable
	{
		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private static readonly char CEDILLA = '¸';
		private readonly int _baudRate = 38400;

		private object _lock = new object();
		private object _queuelock = new object();
		private string _name = "C5100";
		private string _port="";
		private int _timeoutMS = 3000;

		public string _bootBlockVersion = "";
		public string _firmwareVersion = "";

		public C5100() 
		{
			ReadCommandTimeoutRegistry();
			// No polling runs until Connect opens the port and clears this flag.
			_stopFlag = true;
			_responseQueue = new Queue();
			_serialPort = new CommPort();
		}

		public delegate void C5100EventHandler(object sender, C5100EventArgs e);
		public event C5100EventHandler C5100Event;


		public bool PortStatus
		{
			get
			{
				return (_serialPort != null) && _serialPort.PortOpen;
			}
		}

		public string Name
		{
			get
			{
				return _name;
			}
			set
			{
				_name = value;
			}
		}

		string BootBlockVersion
		{
			get
			{
				return _bootBlockVersion;
			}
		}

		string FirmwareVersion
		{
			get
			{
				return _firmwareVersion;
			}
		}

		/// <summary>
		/// Connect to a C5100 device using the specified port
		/// The port remains open until Disconnect() is called, with the first Read() or Write()
		/// function call any errors not detected by Connect() may be thrown.
		/// </summary>
		/// <param name="port"></param>
		/// <returns>If port is successfully opened, it returns true</returns>
		public bool Connect(string port)
		{
			if (_serialPort != null)
			{
				// Any earlier connection is closed first, which also stops its polling thread,
				// before a new thread is started.
				Disconnect();
				_port = port;
			
				bool retval = _serialPort.Open(_port, _baudRate);
				if ( retval )
				{
					_stopFlag = false;
					_pollThread = new Thread(new ThreadStart(PollingProc));
					// As a background thread, polling does not keep the process alive on exit.
					_pollThread.IsBackground = true;
					_pollThread.Start();
				}

				return retval;
			}
			return false;
		}

		/// <summary>
		/// Close serial port if open.
		/// </summary>
		public void Disconnect()
		{
			if (_serialPort != null)
			{
				// The polling loop may be inside a read of up to a second: wait for it to see the
				// flag before the port closes under it, so that no second loop reads a reopened port.
				_stopFlag = true;
				if (_pollThread != null)
					_pollThread.Join(2000);
				_serialPort.Close();
				_port="";
			}
         log.Debug("C5100 Disconnected");
		}

		//Function   :	EnableDebugMessage
		//Description:	This function request the C5100 to start sending debug messages 
		//
		//Parameters : None
		//Result     : True if command succeeds

		public bool EnableDebugMessage()
		{
			Command cmd = new Command(C5100Command.EnableDebugMessage, 1);

			if (cmd.CommandBytes != null)
			{
				Response resp = SendAndRead(cmd);
				// A NAK means the device answered and its debug messages are already on.
				if (resp != null && (resp.IsNAK || resp.Parse() && resp.Command == (int)C5100Command.EnableDebugMessage))
				{
					return true;
				}
			}
			return false;
		}


		//Function   :	EnableSound
		//Description:	This function request the C5100 to set sound param
		//
		//Parameters : data - sound setting
		//Result     : True if command succeeds

		public bool EnableSound(int data)
		{
			Command cmd = new Command(C5100Command.EnableSound, data);

			if (cmd.CommandBytes != null)
			{
				Response resp = SendAndRead(cmd);
				if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.EnableSound)
				{
					return true;
				}
			}
			return false;
		}

		//Function   :	EnableEventLogging
		//Description:	This function request the C5100 to record event log entries
		//
		//Parameters : data - event logging setting
		//Result     : True if command succeeds

		public bool EnableEventLogging(int data)
		{
			Command cmd = new Command(C5100Command.EnableEventLogging, data);

			if (cmd.CommandBytes != null)
			{
				Response resp = SendAndRead(cmd);
				if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.EnableEventLogging)
				{
					return true;
				}
			}
			return false;
		}


		//Function   :	ReadAdapterCCode
		//Description:	This function request the C5100 to read adapter ccode parameter
		//
		//Parameters : Index - adaper index 1-8
		//             CCode - instance of n adpater ccode object
		//
		//Result     : True if command succeeds

		public bool ReadAdapterCCode(int index, CCode ccode)
		{
			if (ccode == null)
			{
				throw new ArgumentNullException("C-Code cannot be null");
			}
			// Accepted indexes are 1 to 8 and 11.
			if ((index < 1) || ((index > 8) && ( index != 11)))
			{
				throw new ArgumentException("C-Code index out of range");
			}

			Command cmd = new Command(C5100Command.ReadAdapterCCode, index);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ReadAdapterCCode)
			{
				// One field packs two values: the tens part is the battery type and the ones digit
				// is the resolution. 23 gives type 2 and resolution 3.
				int typeAndResolution = Convert.ToInt16(resp.Fields[1]);

				ccode.BatteryType = typeAndResolution / 10;
				ccode.Resolution = typeAndResolution % 10;

				// The field layout depends on the battery type. SLA and LiIon carry 16 fields
				// after the code, NiCd and NiMH carry 19. A type not listed throws, even though
				// the command itself succeeded.
				switch ((BatteryTypes)ccode.BatteryType)
				{
					case BatteryTypes.SLA:
					case BatteryTypes.LiIon:
						ccode.Cells = Convert.ToInt16(resp.Fields[2]);
						ccode.Rating = Convert.ToInt16(resp.Fields[3]);
						ccode.CRateCharge = Convert.ToInt16(resp.Fields[4]);
						ccode.CRateDischarge = Convert.ToInt16(resp.Fields[5]);
						ccode.CapacityOffset = Convert.ToInt16(resp.Fields[6]);
						ccode.TempLowSetpt = Convert.ToInt16(resp.Fields[7]);
						ccode.TempHighSetpt = Convert.ToInt16(resp.Fields[8]);
						ccode.MaxStandbyVoltage_mV = Convert.ToInt16(resp.Fields[9]);
						ccode.MaxChargeVoltage_mV = Convert.ToInt16(resp.Fields[10]);
						ccode.EndofCharge_mV = Convert.ToInt16(resp.Fields[11]);
						ccode.EndDischargeVoltage_mV = Convert.ToInt16(resp.Fields[12]);
						ccode.TargetCapacity = Convert.ToInt16(resp.Fields[13]);
						ccode.Program = Convert.ToInt16(resp.Fields[14]);
						ccode.Name = resp.Fields[15];
						// Flags are sent as hex, unlike the decimal fields before them.
						ccode.Flags = Convert.ToInt16(resp.Fields[16],16);
						ccode.Extended = true;
						break;

					case BatteryTypes.NiCd:
					case BatteryTypes.NiMH:
						ccode.Cells = Convert.ToInt16(resp.Fields[2]);
						ccode.Rating = Convert.ToInt16(resp.Fields[3]);
						ccode.CRateCharge = Convert.ToInt16(resp.Fields[4]);
						ccode.CRateDischarge = Convert.ToInt16(resp.Fields[5]);
						ccode.TrickleChargeCurrent = Convert.ToInt16(resp.Fields[6]);
						ccode.TrickleDischargeCurrent = Convert.ToInt16(resp.Fields[7]);
						ccode.CapacityOffset = Convert.ToInt16(resp.Fields[8]);
						ccode.TempLowSetpt = Convert.ToInt16(resp.Fields[9]);
						ccode.TempHighSetpt = Convert.ToInt16(resp.Fields[10]);
						ccode.NegSlope = Convert.ToInt16(resp.Fields[11]);
						ccode.EndDischargeVoltage_mV = Convert.ToInt16(resp.Fields[12]);
						ccode.EndReconditionVoltage = Convert.ToInt16(resp.Fields[13]);
						ccode.ChargeMethod = Convert.ToInt16(resp.Fields[14]);
						ccode.ReverseLoad = Convert.ToInt16(resp.Fields[15]);
						ccode.TargetCapacity = Convert.ToInt16(resp.Fields[16]);
						ccode.Program = Convert.ToInt16(resp.Fields[17]);
						ccode.Name = resp.Fields[18];
						// Flags are sent as hex, unlike the decimal fields before them.
						ccode.Flags = Convert.ToInt16(resp.Fields[19],16);
						ccode.Extended = true;
						break;

					default:
                  throw new C5100CommException("Unknown battery type in C-Code");
				}
				ccode.Log();
				return true;
			}
			return false;
		}


		//Function   :Ping
		//Description: Ping the C5100 device
		//
		//Result     : True: if the device responds; False: if device does not
		//             respond or communication port is invalid

		public bool Ping()
		{
         if (!_serialPort.PortOpen)
         {
            return false;
         }
         else
         {
            return EnableDebugMessage();
         }
		}


		//Function   :	GetFirmwareVersion
		//Description:	This function retrieves the firmware version string
		//
		//Parameters : fw (firmware version)
		//Result     : True if command succeeds

		public bool GetFirmwareVersion(ref string fw)
		{
			Command cmd = new Command(C5100Command.GetFirmwareVersion);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetFirmwareVersion)
			{
				// The cached versions change only on success, and BootBlockVersion and
				// FirmwareVersion read this cache.
				_bootBlockVersion = resp.Fields[1];
				_firmwareVersion = resp.Fields[2];
				fw = _firmwareVersion;
				return true;
			}
			return false;
		}

		//Function   :	ReadDisplayData
		//Description:	This function retrieves the two display lines
		//
		//Parameters : line1, line2 (display data)
		//Result     : True if command succeeds

		public bool ReadDisplayData(ref string line1, ref string line2)
		{
			Command cmd = new Command(C5100Command.ReadDisplayData);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ReadDisplayData)
			{
				// The two display lines come from the queue behind the command 11 response, put
				// there by PollingProc. Each Read waits up to 5 x 500 ms. The method still returns
				// true if a line is missing or fails ParseData, and that line's ref argument is
				// then left unchanged.
				Response resp1 = Read();
				Response resp2 = Read();
				if (resp1 != null && resp1.ParseData())
				{
					line1 = resp1.Fields[0];
				}
				if (resp2 != null && resp2.ParseData())
				{
					line2 = resp2.Fields[0];
				}
				return true;
			}
			return false;
		}

		//Function   :	SendKeyboardCommand
		//Description:	This function sends a keyboard command to the C5100
		//
		//Parameters : key
		//Result     : True if command succeeds

		public bool SendKeyboardCommand(C5100KeyCommand key)
		{
			Command cmd = new Command(C5100Command.SendKeyboardCommand, (int)key);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SendKeyboardCommand)
			{
				return true;
			}

			return false;
		}

		//Function   :	SetStationDataLogging
		//Description:	This function enables or disables the station data logging
		//
		//Parameters : enable
		//Result     : True if command succeeds

		public bool SetStationDataLogging(bool enable)
		{
			// Convert.ToInt16 of a bool gives 1 for true and 0 for false.
			Command cmd = new Command(C5100Command.SetStationDataLogging, Convert.ToInt16(enable));

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetStationDataLogging)
			{
				return true;
			}
			return false;
		}

		//Function   :	SetEnableStream
		//Description:	This function enables or disables the data streaming
		//
		//Parameters : enable
		//Result     : True if command succeeds

		public bool SetEnableStream(bool enable)
		{
			// Convert.ToInt16 of a bool gives 1 for true and 0 for false.
			Command cmd = new Command(C5100Command.EnableStream, Convert.ToInt16(enable));

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.EnableStream)
			{
				return true;
			}
			return false;
		}



		//Function   :SetAdapterCCode
		//Description:This function sets adapter ccode
		//
		//Parameters : Index - adapter index
		//             CCode - instance of adapter ccode object

		//Result     :True if command succeeds

		public bool SetAdapterCCode(int index, CCode ccode)
		{
			if (ccode == null)
			{
				throw new ArgumentNullException("C-Code cannot be null");
			}
			if ((index < 1) || (index > 11))
			{
				throw new ArgumentException("C-Code index out of range");
			}

			Command cmd = new Command(C5100Command.SetAdapterCCode, index, ccode);
			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetAdapterCCode)
			{
				return true;
			}
			return false;
		}


		//Function   :	ResetStation
		//Description:	Resets the station
		//
		//Parameters : None
		//Result     : True if command succeeds

		public bool ResetStation()
		{
			Command cmd = new Command(C5100Command.ResetStation);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ResetStation)
			{
				return true;
			}
			return false;
		}

		//Function   :	ResetUnit
		//Description:	Resets the unit
		//
		//Parameters : None
		//Result     : True if command succeeds

		public bool ResetUnit()
		{
			Command cmd = new Command(C5100Command.ResetUnit);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ResetUnit)
			{
				return true;
			}
			return false;
		}

		//Function   :ReadActiveCCode
		//Description:This function reads the active C-Code
		//
		//Result     :True if command succeeds

		public bool ReadActiveCCode(ref int CCodeIndex)
		{
			Command cmd = new Command(C5100Command.ReadActiveCCode);
			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ReadActiveCCode)
			{
				CCodeIndex = Convert.ToInt16(resp.Fields[1]);
				return true;
			}
			return false;
		}

		//Function   :SetActiveCCode
		//Description:This function sets active C-Code
		//
		//Parameters : C-Code Setup Number
		//Result     :True if command succeeds

		public bool SetActiveCCode(int CCodeIndex)
		{
			Command cmd = new Command(C5100Command.SetActiveCCode, CCodeIndex);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetActiveCCode)
			{
				return true;
			}
			return false;
		}

		//Function   : GetStationStatus
		//Description: This function retrieves Station Status.
		//
		//Parameters :
		//Result     :True if command succeeds

		public bool GetStationStatus(ref StationStatus status)
		{
			// The command's argument is always "1".
			string parameter = String.Format("{0}", "1");

			Command cmd = new Command(C5100Command.GetStationStatus, parameter);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetStationStatus)
			{
            try
            {
               status.Program = Convert.ToInt32(resp.Fields[1]);
               status.Step = Convert.ToInt32(resp.Fields[2]);
               status.ChargeCount = Convert.ToInt32(resp.Fields[3]);
               status.DischargeCount = Convert.ToInt32(resp.Fields[4]);
               status.Capacity = Convert.ToInt32(resp.Fields[5]);
               status.State = Convert.ToInt32(resp.Fields[6]);
               status.Status = Convert.ToInt32(resp.Fields[7]);
               return true;
            }
            catch (FormatException)
            { }
			}
			return false;
		}

		//Function   :GetTestResult
		//Description:This function retrieves Test Result.
		//
		//Parameters :
		//Result     :True if command succeeds

		public bool GetTestResult(ref int testType, ref int testResult)
		{
			Command cmd = new Command(C5100Command.GetTestResult);
			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetTestResult)
			{
				testType = Convert.ToInt32(resp.Fields[2]);
				testResult = Convert.ToInt32(resp.Fields[3]);
				return true;
			}
			return false;
		}


		//Function   :GetQuickSortRange
		//Description:This function retrieves Quick Sort Range;
		//
		//Parameters :
		//Result     :Array of ranges, null if command fails

		public QuickSortRange[] GetQuickSortRange()
		{
			ArrayList range = new ArrayList();

			int id = 0;
			int min = 0;
			int max = 0;

			Command cmd = new Command(C5100Command.GetQuickSortRange);
			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetQuickSortRange)
			{
				// Fields after the command code come in id, min, max triples, and the last field
				// is not read. With 8 fields, n is 1 and 4, giving two ranges, and stops at 7. A
				// nonnumeric field throws FormatException to the caller.
				for (int i = resp.Fields.Length - 1, n = 1; n < i; n += 3)
				{
					id = Convert.ToInt32(resp.Fields[n]);
					min = Convert.ToInt32(resp.Fields[n + 1]);
					max = Convert.ToInt32(resp.Fields[n + 2]);
					QuickSortRange item = new QuickSortRange(id, min, max);
					range.Add(item);
				}
				return ((QuickSortRange[])range.ToArray(typeof(QuickSortRange)));
			}
			return null;
		}

		//Function   : SetTime
		//Description: This function sets the real time clock
		//
		//Parameters :
		//Result     :True if command succeeds

		public bool SetTime(DateTime time)
		{
			Command cmd = new Command(C5100Command.SetTime, time);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetTime)
			{
				return true;
			}
			return false;
		}

		//Function   : SetAnalyserString
		//Description: This function sets an analyzer string.
		//
		//Parameters :
		//Result     :True if command succeeds

		public bool SetAnalyserString(AnalyzerString index, string parameter)
		{
			if (String.IsNullOrEmpty(parameter))
			{
				parameter = " ";
			}
			// The command is sent up to twice. It returns true on the first matching response.
			for(int i=0;i<2;i++)
			{
				//this replacement is to allow the "," to go through the communication script
				string replaceString = parameter.Replace(',', CEDILLA);
				Command cmd = new Command(C5100Command.SetAnalyzerString, (int)index, replaceString);
				Response resp = SendAndRead(cmd);
				if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetAnalyzerString)
				{
					return true;
				}
			}
			return false;
		}


		//Function   : GetBatteryReadyStatus
		//Description: This function retrieves battery status.
		//
		//Parameters : status
		//Result     :True if command succeeds

		public bool GetBatteryReadyStatus(ref int status)
		{
			Command cmd = new Command(C5100Command.GetBatteryReadyStatus);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetBatteryReadyStatus)
			{
				status = Convert.ToInt16(resp.Fields[1]);
				return true;
			}
			return false;
		}

		//Function   : GetBatteryPresentStatus
		//Description: This function retrieves battery status.
		//
		//Parameters : status
		//Result     :True if command succeeds

		public bool GetBatteryPresentStatus(ref BatteryStatus status)
		{
			Command cmd = new Command(C5100Command.GetBatteryPresentStatus);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetBatteryPresentStatus)
			{
				// The value is cast without checking that it is defined in BatteryStatus.
				status = (BatteryStatus)Convert.ToInt16(resp.Fields[1]);
				return true;
			}
			return false;
		}

		//Function   : GetAvailableAdapterSetup
		//Description: This function retrieves available adapter setups.
		//
		//Parameters : result

		//Result     :True if command succeeds

		public bool GetAvailableAdapterSetup(ref int result)
		{
			Command cmd = new Command(C5100Command.GetAvailableAdapterSetups);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetAvailableAdapterSetups)
			{
				result = Convert.ToInt16(resp.Fields[1]);
				return true;
			}
			return false;
		}


		//Function   : GetAdapterPresentStatus
		//Description: This function retrieves present adapter.
		//
		//Parameters : status - adapter id present

		//Result     :True if command succeeds

		public bool GetAdapterPresentStatus(ref int status)
		{
			Command cmd = new Command(C5100Command.GetAdapterPresentStatus);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetAdapterPresentStatus)
			{
				status = Convert.ToInt16(resp.Fields[1]);
				return true;
			}
			return false;
		}


		//Function   :GetAdapterCCodeName

		public bool GetAdapterCCodeName(int index, ref string name)
		{
			Command cmd = new Command(C5100Command.ReadAdapterCCodeName, index);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ReadAdapterCCodeName)
			{
				name = resp.Fields[1];
				return true;
			}
			return false;
		}

		//Function   : ForceRemoveAdapter
		//Description: This function forces battery going to remove state
		//             if the battery is a charge source
		//
		//Parameters : mode - none, align, charge

		//Result     :True if command succeeds

		public bool ForceRemoveAdapter(AdapterMode mode)
		{
			Command cmd = new Command(C5100Command.ForceRemoveAdapter, (int)mode);
			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ForceRemoveAdapter)
			{
				return true;
			}
			return false;
		}

		//Function   : ForceRemoveBattery
		//Description: This function forces battery going to remove state
		//             if the battery is not used as a charge source
		//
		//Parameters : mode - none,align, soft charge

		//Result     :True if command succeeds

		public bool ForceRemoveBattery(AdapterMode mode)
		{
			Command cmd = new Command(C5100Command.ForceRemoveBattery, (int)mode);
			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ForceRemoveBattery)
			{
				return true;
			}
			return false;
		}

		//Function   : ForceEndStep
		//Description: This function forces ending the current step
		//
		//Parameters : none

		//Result     :True if command succeeds

		public bool ForceEndStep()
		{
			Command cmd = new Command(C5100Command.ForceEndStep);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ForceEndStep)
			{
				return true;
			}
			return false;
		}

		//Function   : ForceGotoFinishStep
		//Description: This function forces the station to go to finish step
		//
		//Parameters : none

		//Result     :True if command succeeds

		public bool ForceGotoFinishStep()
		{
			Command cmd = new Command(C5100Command.ForceGotoFinishStep);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.ForceGotoFinishStep)
			{
				return true;
			}
			return false;
		}

		#region helper methods

		/// <summary>
		/// Retrieve analyzer serial
		/// </summary>
		/// <param name="serialNo"></param>
		/// <returns></returns>
		public bool GetAnalyzerSerialNo(ref string serialNo)
		{
			return GetAnalyzerString(AnalyzerString.SerialNo, ref serialNo);
		}

		/// <summary>
		/// Retrieve analyzer user string
		/// </summary>
		/// <param name="userString"></param>
		/// <returns></returns>
		public bool GetAnalyzerUserString(ref string userString)
		{
			return GetAnalyzerString(AnalyzerString.UserString, ref userString);
		}
		#endregion

		//Function   :GetAnalyzerString

		public bool GetAnalyzerString(AnalyzerString index, ref string analyserStr)
		{
			log.Debug("GetAnalyzerString:" + index.ToString());
			Command cmd = new Command(C5100Command.GetAnalyzerString, (int)index);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetAnalyzerString)
			{
				string receivedStr = resp.Fields[1];
				//replace the cedil string back to comma.
				analyserStr = receivedStr.Replace(CEDILLA, ',');
				return true;
			}
			return false;
		}

		public bool GetReportStatus(ref ReportStatus report)
		{
			Command cmd = new Command(C5100Command.GetReportStatus);

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetReportStatus)
			{
				return true;
			}
			return false;
		}


		//Function   :SetPrintMode
		public bool SetPrintMode(C5100PrintMode printMode)
		{
			// The command is sent up to twice. It returns true on the first matching response.
			for(int i=0;i < 2;i++)
			{
				Command cmd = new Command(C5100Command.SetPrintMode, Convert.ToInt16(printMode));
				Response resp = SendAndRead(cmd);
				if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetPrintMode)
				{
					return true;
				}
			}
			return false;
		}


		//Function   :GetPrinterStatus
		public bool GetPrinterStatus(ref int status, ref int errorCode)
		{
         try
         {
            Command cmd = new Command(C5100Command.GetPrinterStatus);

            Response resp = SendAndRead(cmd);
            if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetPrinterStatus)
            {
               // Status and error code come back as hex. Parse errors are logged and give false.
               status = Convert.ToInt16(resp.Fields[1], 16);
               errorCode = Convert.ToInt16(resp.Fields[2], 16);
               return true;
            }
         }
         catch (Exception ex)
         {
            log.Error("Failed to get printer status", ex);
         }
         return false;
		}


		//Function   :PrintTestReceipt
		public bool PrintTestReceipt(C5100PrintMode mode)
		{
			Command cmd = new Command(C5100Command.PrintReceipt, Convert.ToInt16(mode));

			Response resp = SendAndRead(cmd);
			if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.PrintReceipt)
			{
				return true;
			}
			return false;
		}

		#region Private
		Response SendAndRead(Command cmd)
		{
			//some commands use a shorter response time
			int timeout = _timeoutMS;
			// These commands wait less than the registry timeout. The Set C-Code commands get 1500
			// ms and the debug and test result commands 1000 ms.
			if (cmd.C5100Cmd == C5100Command.EnableDebugMessage || cmd.C5100Cmd == C5100Command.GetTestResult)
			{
				timeout = 1000;
			}

            else if (cmd.C5100Cmd == C5100Command.SetAdapterCCode || cmd.C5100Cmd == C5100Command.SetActiveCCode)
            {
               timeout = 1500;
            }

			//if port is closed then return null
			if (!_serialPort.PortOpen)
			{
				return null;
			}

			// One exchange runs at a time. Without this lock two callers could each dequeue and
			// discard the other's response.
			lock (_lock)
			{
				if (cmd != null)
				{
					log.Debug(string.Format("Sending command:{0} {1}", cmd.C5100Cmd, cmd.ToString()));
					if (_serialPort.Send(cmd.CommandBytes))
					{                  
						// The wait is counted in 500 ms polls, so the timeout is rounded down to
						// whole polls. 3000 ms gives 6 polls, 1500 gives 3 and 1000 gives 2. A
						// registry timeout under 500 gives no polls at all, so the command is sent
						// and null comes back at once.
						for (int i = 0; i < timeout / 500; i++)
						{
							Response resp = DeQueueResponse();                    
							if (resp != null)
							{
								resp.Parse();
								if (resp.IsNAK)
								{
									//Debug command returns NAK if debug is already enabled,
									//so that NAK goes back to the caller
									//Test result - main door open blocked - 0x49(not valid test type)
									//ignore NAKed test, since there are frequently "stale/leftover" 
									//test results from the power-on self-test, which cannot
									//be separated from the current test results.
									if (cmd.C5100Cmd == C5100Command.GetTestResult)
									{
										return null;
									}
									else
									{
										return cmd.C5100Cmd == C5100Command.EnableDebugMessage ? resp : null;
									}
								}
									//Status response of 09 has two values Status response will
									//have two distinct echoed values 09 and 109
									//  both command and command + C5100_RESP_FLAG_BASE.
								else if (resp.Command == (int)cmd.C5100Cmd)
								{
                           return resp;
								}
							}
							Thread.Sleep(500);
						}
						log.Debug(string.Format("Command:{0} timeout", cmd.C5100Cmd));
					}
				}               
			}
			return null;
		}

		Response Read()
		{
			if (!_serialPort.PortOpen)
				throw new C5100CommException("Port not open");

			lock (_lock)
			{
				for (int i = 0; i < 5; i++)
				{
					Response resp = DeQueueResponse();
					if (resp != null)
					{
						return resp;
					}
					else
					{
						Thread.Sleep(500);
					}
				}
			}

			return null;
		}

		Response ReadLine()
		{
			if (_serialPort.PortOpen)
			{
				byte[] respBytes = null;
				if (_serialPort.Read(ref respBytes))
				{
					Response resp = new Response(respBytes);
					return resp;
				}
			}

			return null;
		}

		void QueueResponse(Response data)
		{
			// ReadLine returns null when the port is closed or a read fails, so a null here is
			// skipped.
			if (data != null)
			{
				//filter out event messages
				if (data.IsEventResponse())
				{
					//this case is pass as event message and discard
					//message is output in debug mode only
					if (C5100Event != null)
					{
						log.Debug("Processing event "+data.ToString());
						C5100EventArgs eventData = new C5100EventArgs(Name, data);
						eventData.ID = _name;
						// The event is raised only when the message parses, and it is raised on
						// the polling thread.
						if (eventData.Data.Parse())
						{
							C5100Event(this, eventData);
						}
					}
				}
				else
				{
					// The queue is filled by the polling thread and emptied by callers of
					// SendAndRead and Read, so both sides take _queuelock.
					lock (_queuelock)
					{
						log.Debug("Queuing response "+data.ToString());
						_responseQueue.Enqueue(data);
					}
				}
			}
		}

		Response DeQueueResponse()
		{
			Response retVal;

			if (_responseQueue.Count > 0)
			{
				lock (_queuelock)
				{
					retVal = _responseQueue.Dequeue() as Response;
				}
			}
			else
			{
				return null;
			}

			return retVal;
		}

		void PollingProc()
		{
			log.Debug("PollingProc started");
			while (!_stopFlag)
			{
				try
				{
					Thread.Sleep(50);
					// The flag is checked again after the sleep so that a Disconnect made during
					// it stops the loop before another read.
					if (_stopFlag) break;
					byte[] respBytes = null;
					_serialPort.Read(ref respBytes);
					if (respBytes != null)
					{
						Response resp = new Response(respBytes);
						if (resp != null)
						{
							QueueResponse(resp);

							//special cases commands, read 2 extra lines
							//these lines have no header and cannot be parsed
							if (resp.IsReadDisplayData)
							{
								QueueResponse(ReadLine());
								QueueResponse(ReadLine());
							}
						}
					}
				}
				catch (Exception ex)
				{
					log.Debug("Error in PollingProc", ex);
				}
			}
			log.Debug("PollingProc exited");
		}

		private void ReadCommandTimeoutRegistry()
		{
			// CmdTimeout, in milliseconds, replaces the 3000 ms default for SendAndRead. If the
			// value is missing, GetValue returns null and ToString throws a
			// NullReferenceException, which is logged. A nonnumeric value is ignored and the
			// default is kept.
			RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Evdarex\BatteryStore");
			String valueName = "CmdTimeout";
			if (key != null)
			{
				try
				{
					_timeoutMS = Convert.ToInt32(key.GetValue(valueName).ToString());
				}
				catch (NullReferenceException)
				{
					log.Debug(String.Format("Registry key {0} not found", valueName));
				}
				catch (Exception)
				{

				}
				key.Close();
			}
		}

		CommPort _serialPort;
		Queue _responseQueue;
		Thread _pollThread;
		bool _stopFlag;

		#endregion

		/// <summary>
		/// Dispose only disconnects. The object can connect again afterwards.
		/// </summary>
		public void Dispose()
		{
			Disconnect();
		}

		#region Qsys commands
		public bool GetQSMSModelCapacity(ref int capacity)
		{
			try
			{
				string strCommand = "";
				strCommand = string.Format("1");
				Command cmd = new Command(C5100Command.GetQSMSModelCapacity, strCommand);
				Response resp = SendAndRead(cmd);
				if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetQSMSModelCapacity)
				{
					capacity = Convert.ToInt16(resp.Fields[1]);
					return true;
				}
			}
			catch (Exception ex)
			{
            log.Error("Failed to set QSMS test parameter", ex);
			}
			return false;
		}

		public bool GetQSMSMatrix(int station, int index, ref QSMSMatrix qsms)
		{
         try
         {
            string strCommand = "";
            strCommand = string.Format("{0},{1}", station.ToString(), index.ToString());
            Command cmd = new Command(C5100Command.GetQSMSMatrix, strCommand);
            Response resp = SendAndRead(cmd);
            if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetQSMSMatrix)
            {
               // If the caller passes null, a new object is created and handed back through the
               // ref argument.
               if (qsms == null)
               {
                  qsms = new QSMSMatrix();
               }
               qsms.BatteryID = resp.Fields[1];
               qsms.Manufacturer = resp.Fields[2];
               qsms.Model = resp.Fields[3];

               // From here on the fields are hex, matching the "X" formatting in SetQSMSMatrix.
               // Parsing into Int16 means "FFFF" reads as -1.
               qsms.BatteryType = Convert.ToInt16(resp.Fields[4],16);
               qsms.Cells = Convert.ToInt16(resp.Fields[5],16);
               qsms.Capacity = Convert.ToInt16(resp.Fields[6],16);
               qsms.CRateCharge = Convert.ToInt16(resp.Fields[7],16);
               qsms.CRateDischarge = Convert.ToInt16(resp.Fields[8],16);
               qsms.MaxChargeVoltage_mV = Convert.ToInt16(resp.Fields[9],16);
               qsms.EndofCharge_Idx = Convert.ToInt16(resp.Fields[10],16);
               qsms.Frequency = Convert.ToInt16(resp.Fields[11],16);
               qsms.Imaginary = Convert.ToInt16(resp.Fields[12],16);
               qsms.Real = Convert.ToInt16(resp.Fields[13],16);
               qsms.Threshold1 = Convert.ToInt16(resp.Fields[14],16);
               qsms.Threshold2 = Convert.ToInt16(resp.Fields[15],16);
               qsms.FilterValue = Convert.ToInt16(resp.Fields[16],16);
               qsms.FilterFlag = Convert.ToInt16(resp.Fields[17],16);
               qsms.Step = Convert.ToInt16(resp.Fields[18],16);
               qsms.Version = Convert.ToInt16(resp.Fields[19],16);          
               return true;
            }
         }
         catch (Exception ex)
         {
            log.Error("Failed to get QSMS matrix", ex);
         }
			return false;
		}

		public bool SetQSMSMatrix(int station, int index, QSMSMatrix qsms)
		{
         try
         {
            string strCommand = "";
            // The field order and hex formatting must match the order GetQSMSMatrix parses in, or
            // values will come back in the wrong members.
            strCommand = string.Format("{0},{1},", station.ToString(), index.ToString());
            // These three strings are sent as they are, so a comma inside one would shift every
            // later field.
            strCommand += string.Format("{0},{1},{2},", qsms.BatteryID, qsms.Manufacturer, qsms.Model);
            strCommand += string.Format("{0},", qsms.BatteryType.ToString("X"));
            strCommand += string.Format("{0},", qsms.Cells.ToString("X"));
            strCommand += string.Format("{0},", qsms.Capacity.ToString("X"));
            strCommand += string.Format("{0},", qsms.CRateCharge.ToString("X"));
            strCommand += string.Format("{0},", qsms.CRateDischarge.ToString("X"));
            strCommand += string.Format("{0},", qsms.MaxChargeVoltage_mV.ToString("X"));
            strCommand += string.Format("{0},", qsms.EndofCharge_Idx.ToString("X"));
            strCommand += string.Format("{0},", qsms.Frequency.ToString("X"));
            strCommand += string.Format("{0},", qsms.Imaginary.ToString("X"));
            strCommand += string.Format("{0},", qsms.Real.ToString("X"));
            strCommand += string.Format("{0},", qsms.Threshold1.ToString("X"));
            strCommand += string.Format("{0},", qsms.Threshold2.ToString("X"));
            strCommand += string.Format("{0},", qsms.FilterValue.ToString("X"));
            strCommand += string.Format("{0},", qsms.FilterFlag.ToString("X"));
            strCommand += string.Format("{0},", qsms.Step.ToString("X"));
            strCommand += string.Format("{0}", qsms.Version.ToString("X"));

            Command cmd = new Command(C5100Command.SetQSMSMatrix, strCommand);
            Response resp = SendAndRead(cmd);
            if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetQSMSMatrix)
            {
               return true;
            }
         }
         catch (Exception ex)
         {
            log.Error("Failed to set QSMS matrix", ex);
         }
			return false;
		}

		public bool RemoveQSMSMatrix(int station, int index)
		{
			try
			{
				string strCommand = "";
			    strCommand = string.Format("{0},{1}", station.ToString(), index.ToString());
                Command cmd = new Command(C5100Command.RemoveQSMSMatrix, strCommand);
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.RemoveQSMSMatrix)
                {
                    return true;
                }
			}
			catch (Exception ex)
			{
            log.Error("Failed to remove QSMS matrix", ex);
			}
			return false;
		}

		public bool InitializeQBPT()
		{
			try
			{
				Command cmd = new Command(C5100Command.InitializeQBProfileTest, "");
				Response resp = SendAndRead(cmd);
				if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.InitializeQBProfileTest)
				{
					return true;
				}
			}
			catch (Exception ex)
			{
            log.Error("Failed to initialize QSMS Profile test", ex);
			}
			return false;
		}

		public bool GetCalculatedImpedanceData(ref string impedance)
		{
            try
            {
                Command cmd = new Command(C5100Command.GetImpedanceData, "");
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetImpedanceData)
                {
                    impedance = "";
                    // Field 0 and the last field are skipped, and every value gets a trailing
                    // comma. Fields {cmd,a,b,c,x} give "a,b,c,".
                    for (int i = 1; i < resp.Fields.GetLength(0) - 1; i++)
                    {
                        impedance += resp.Fields[i] + ",";
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to get calculated impedance data", ex);
            }
            return false;
		}

		public bool GetRawVoltageCurrentData(int index, ref string data)
		{
            try
            {
                string strCommand = "";
                strCommand = string.Format("{0}", index.ToString());
                Command cmd = new Command(C5100Command.GetQBPTData, strCommand);
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetQBPTData)
                {
                    data = "";
                    // Field 0 and the last field are skipped, and every value gets a trailing
                    // comma. Fields {cmd,a,b,c,x} give "a,b,c,".
                    for (int i = 1; i < resp.Fields.GetLength(0) - 1; i++)
                    {
                        data += resp.Fields[i] + ",";
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to get raw voltage and current data", ex);
            }
			return false;
		}

		public bool GetDischargeTime(ref int t)
		{
            try
            {
                Command cmd = new Command(C5100Command.GetDischargeTime, "");
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetDischargeTime)
                {
                    // Convert.ToInt16 throws on values over 32767. That is logged and gives false.
                    t = Convert.ToInt16(resp.Fields[1]);
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Error("Failed to get discharge time", ex);
            }
			return false;
		}

		public bool GetChargeLog(ref string data)
		{
            try
            {
                Command cmd = new Command(C5100Command.GetChargeLog, "");
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.GetChargeLog)
                {
                    // The three log fields are joined with commas, with no trailing comma.
                    data = string.Format("{0},{1},{2}", resp.Fields[1], resp.Fields[2], resp.Fields[3]);
                    return true;
                }
            }
            catch (Exception ex)
            {
           log.Error("Failed to get charge log", ex);
            }
			return false;
		}

		public bool SetFrequency(int frequency, int amplitude)
		{
			try
			{
                string strCommand = "";
                strCommand = string.Format("{0},{1}", frequency.ToString(), amplitude.ToString());
                Command cmd = new Command(C5100Command.SetFrequency, strCommand);
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.SetFrequency)
                {
                    return true;
                }
			}
			catch (Exception ex)
			{
            log.Error("Failed to set QSMS frequency", ex);
			}
			return false;
		}

		public bool StartProfileTest()
		{
			try
			{
                string strCommand = "";
                strCommand = string.Format("1");
                Command cmd = new Command(C5100Command.StartProfileTest, strCommand);
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.StartProfileTest)
                {
                    return true;
                }
			}
			catch (Exception ex)
			{
            log.Error("Failed to start profile Test", ex);
			}
			return false;
		}

		public bool EndProfileTest()
		{
			try
			{
                string strCommand = "";
                strCommand = string.Format("0");
                // Ending uses the same command as starting, with argument "0" in place of "1", and
                // is acknowledged with the same code, 215.
                Command cmd = new Command(C5100Command.StartProfileTest, strCommand);
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.StartProfileTest)
                {
                    return true;
                }
			}
			catch (Exception ex)
			{
            log.Error("Failed to end profile Test", ex);
			}
			return false;
		}

		#endregion

		public bool StartFirmwareDownload(int port)
		{
			try
			{
                string strCommand = "";
                strCommand = port.ToString();
                Command cmd = new Command(C5100Command.StartFirmwareDownload, strCommand);
                Response resp = SendAndRead(cmd);
                if (resp != null && resp.Parse() && resp.Command == (int)C5100Command.StartFirmwareDownload)
                {
                    return true;
                }
			}
			catch (Exception ex)
			{
            log.Error("Failed to start firmware programming", ex);
			}
			return false;
		}
	}
}
