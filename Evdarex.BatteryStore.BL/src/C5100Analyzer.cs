/*
 * Wraps one analyzer on a serial port and drives battery tests on it. Connect opens and pings the
 * port, reads the firmware (and the quick-sort ranges when the firmware string compares above
 * "0200"), sets the clock, subscribes to device events and starts a scanner thread and a watchdog
 * thread; Disconnect reverses this. The scanner polls station status every two seconds, reconnects
 * after port loss and raises station events, while the watchdog marks the unit offline once
 * _commTimestamp, refreshed by successful exchanges and parsed device events, is more than six
 * seconds old. Most device calls take _lock, try up to _maxRetries times and return false instead
 * of throwing. AnalyseBattery stores the service record and sends a key command; the device's
 * PrintReceipt event then fills the result, completes the record and runs CompleteTest on a pool
 * thread, which raises C5TestCompletedEvent.
 */
using System;
using System.Linq;
using Evdarex.C5100.Communication;
using Evdarex.BatteryStore.DataAccess;
using System.Threading;
using log4net;
using System.Reflection;
using System.IO;
using System.Globalization;

namespace Evdarex.BatteryStore.BL
{
  using C5100 = Evdarex.C5100.Communication.C5100;
  /// <summary>
  /// State here is shared by the caller's thread, the scanner and watchdog threads, the thread that
  /// raises device events and thread-pool work items. Fields are read and written without a memory
  /// barrier except where _lock is held.
  /// </summary>
  public class C5100Analyzer
  {
    #region Fields
    private ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    private const int REMOTE_TEST_CCODE = 11;
    /// <summary>
    /// The scanner sleeps in 500 ms slices, so 2 seconds gives 4 slices between polls, with the
    /// stop flag checked before each slice.
    /// </summary>
    private const int POLLING_RATE_SEC = 2;
    C5100 _c5100;
    Thread _scannerThread;
    Thread _watchdogThread;
    string _name = "";
    string _port = "";
    /// <summary>
    /// Starts true so no thread loop runs before Connect. Connect clears it just before starting
    /// the threads, and Disconnect sets it again; each loop sees it within one 500 ms slice.
    /// </summary>
    bool _stopFlag = true;
    /// <summary>
    /// Serializes request/reply exchanges between the scanner, pool threads and callers. Ping,
    /// ResetStation, EnableSound, EnableEventLogging, SetTimeDate, the analyzer string calls,
    /// ForceEndStep and the key commands in AnalyseBattery run without it.
    /// </summary>
    object _lock;
    /// <summary>
    /// Changed only through SetOnlineStatus, so C5OnlineStatusChangedEvent fires on each real
    /// transition and not on repeats.
    /// </summary>
    OnlineStatus _commStatus;
    /// <summary>
    /// Last battery reading that succeeded. BatteryPresent returns it when a fresh read fails, and
    /// it holds the type's default value until the first success.
    /// </summary>
    BatteryStatus _batteryStatus;
    Evdarex.BatteryStore.DataAccess.EquipmentInfo _equipmentInfo;
    /// <summary>
    /// Assigning its members in the constructor without creating it first compiles only because
    /// StationStatus is a value type. The scanner passes this field by ref, so each successful poll
    /// writes straight into it.
    /// </summary>
    StationStatus _stationStatus;
    /// <summary>
    /// Set by InsertServiceRecord, then filled by the device event handler and CompleteTest. It
    /// stays null until the first test starts.
    /// </summary>
    ServiceRecord _activeService;
    /// <summary>
    /// Latest non-Idle status seen by the scanner. CompleteTest reads it to learn how the test
    /// ended after the station has gone back to Idle.
    /// </summary>
    C5StationStatus _lastStationStatus = C5StationStatus.Removed;
    /// <summary>
    /// Time of the last successful exchange or parsed device event. WatchdogProc compares it with
    /// the clock to decide when the unit goes offline.
    /// </summary>
    DateTime _commTimestamp;
    /// <summary>
    /// Number of attempts, not extra tries after the first. Each retry loop runs this many times,
    /// so zero or a negative value makes no attempt and returns false.
    /// </summary>
    private int _maxRetries = 5;
    /// <summary>
    /// Cleared by the key-command methods TestBattery, ChargeBattery, DischargeBattery and
    /// CycleBattery, and set to true at the end of CompleteTest and CompleteTest_200.
    /// </summary>
    private bool _testCompletedStatus;
    /// <summary>
    /// Cleared by StopPollingStationStatus. Nothing in this class sets it back to true.
    /// </summary>
    private bool _pollStationStatus = true;
    private TestMethods _testMethod;
    private QuickSortRange[] _quickSortRanges;
    /// <summary>
    /// Copied from _stationStatus.Capacity on each successful poll. For Cycle tests CompleteTest
    /// divides it by 1000 before storing it in the record.
    /// </summary>
    int _capacity;
    /// <summary>
    /// Built up block by block by ReadRawTestDataThread and cleared when each transfer starts.
    /// </summary>
    private string _profileTestData;
    #endregion
    #region Events
    public delegate void StationStatusChangedEventHandler(object sender, StationStatusEventArgs e);
    /// <summary>
    /// Raised on the scanner thread after every successful poll, not only when the status changes.
    /// </summary>
    public event StationStatusChangedEventHandler C5StationStatusChangedEvent;
    public delegate void OnlineStatusChangedEventHandler(object sender, EventArgs e);
    /// <summary>
    /// Raised from SetOnlineStatus on whichever thread makes the change: the scanner, the watchdog
    /// or a caller of Disconnect.
    /// </summary>
    public event OnlineStatusChangedEventHandler C5OnlineStatusChangedEvent;
    public delegate void TestCompletedEventHandler(object sender, TestCompleteEventArgs e);
    /// <summary>
    /// Raised at the end of CompleteTest or CompleteTest_200, which run on a pool thread when a
    /// PrintReceipt event arrives.
    /// </summary>
    public event TestCompletedEventHandler C5TestCompletedEvent;
    public delegate void ReportEventHandler(object sender, ReportEventArgs e);
    /// <summary>
    /// Raised from the device event handler, and only for report events whose event code is
    /// negative.
    /// </summary>
    public event ReportEventHandler C5ReportingEvent;
    public delegate void TestDataTransferCompletedEventHandler(object sender, EventArgs e);
    /// <summary>
    /// Raised on a pool thread when ReadRawTestDataThread stops reading blocks without an
    /// exception.
    /// </summary>
    public event TestDataTransferCompletedEventHandler C5TestDataTransferCompletedEvent;
    #endregion

    #region Setup
    /// <summary>
    /// Only builds the objects. The port stays closed and no thread runs until Connect is called.
    /// </summary>
    public C5100Analyzer(string port)
    {      
      _stationStatus.Program = 0;
      _stationStatus.Step = 0;
      _stationStatus.ChargeCount = 0;
      _stationStatus.DischargeCount = 0;
      _stationStatus.Capacity = 0;
      _stationStatus.State = 0;
      _stationStatus.Status = 0;

      _equipmentInfo = new Evdarex.BatteryStore.DataAccess.EquipmentInfo();
      _lock = new object();
      _c5100 = new C5100();
      _port = port;
      // Called while _commStatus still holds its default value, so the event fires here only if
      // that default differs from Offline; no handler can be attached yet anyway.
      SetOnlineStatus(OnlineStatus.Offline);
    }

    /// <summary>
    /// Disconnect sends SetActiveCCode(1) first when the status is still Online.
    /// </summary>
    ~C5100Analyzer()
    {
      Disconnect();
    }

    public string Name
    {
      get { return _name; }
      set { _name = value; }
    }

    public bool TestCompletedStatus
    {
      get { return _testCompletedStatus; }
      set { _testCompletedStatus = value; }
    }

    public string CommPort
    {
      get { return _port; }
    }

    public OnlineStatus CommStatus
    {
      get { return _commStatus; }
    }

    public StationStatus StnStatus
    {
      get { return _stationStatus; }
    }

    /// <summary>
    /// Each read does a locked exchange with the analyzer. If that fails, the previous reading is
    /// returned instead, e.g. the default value if no read has ever succeeded.
    /// </summary>
    public BatteryStatus BatteryPresent
    {
      get
      {
        BatteryStatus bs = default(BatteryStatus);
        if (GetBatteryStatus(ref bs))
          _batteryStatus = bs;
        return _batteryStatus;
      }
    }

    public Evdarex.BatteryStore.DataAccess.EquipmentInfo C5100Info
    {
      get { return _equipmentInfo; }
    }

    public TestMethods CurrentTest
    {
      get { return _testMethod; }
      set { _testMethod = value; }
    }

    public int Capacity
    {
      get { return _capacity; }
    }

    public int MaxRetries
    {
      get { return _maxRetries; }
      set { _maxRetries = value; }
    }

    /// <summary>
    /// Returns true once the port opens, the ping answers and both threads have started. The status
    /// becomes Online only after the scanner's first successful poll, about two seconds later.
    /// </summary>
    public bool Connect()
    {
      try
      {
        if (_c5100.Connect(_port))
        {
          // Ping to verify communication
          if (_c5100.Ping())
          {           
            // Read before the comparison below so that Firmware holds this analyzer's version,
            // trimmed.
            GetFirmwareVersion();
            // String.Compare here is a culture-aware string comparison, not a numeric one: "0201"
            // gives a positive result and loads the ranges, while "0200" gives 0 and does not.
            if (String.Compare(_equipmentInfo.Firmware, "0200") > 0)
              GetQuickSortRange();

            EnableEventLogging(1);      
            SetTimeDate(System.DateTime.Now);
            // Read equipment info in the background
            ThreadPool.QueueUserWorkItem(new WaitCallback(this.ReadEquipmentInfoThread), 0);

            // Subscribed before the threads start, so device events are handled from this point
            // on.
            _c5100.C5100Event += new C5100.C5100EventHandler(_c5100_C5100Event);

            _stopFlag = false;
            // Reset so the watchdog's first check, six seconds later, does not see a stale time
            // and take the unit offline.
            _commTimestamp = DateTime.Now;
            _scannerThread = new Thread(new ThreadStart(Scanner));            
            _watchdogThread = new Thread(new ThreadStart(WatchdogProc));
            // Background threads do not keep the process alive after the foreground threads end.
            _scannerThread.IsBackground = true;
            _watchdogThread.IsBackground = true;
            _scannerThread.Start();
            _watchdogThread.Start();
            return true;
          }
          else
          {
            // The port opened but the ping got no answer, so it is closed again and Connect
            // returns false.
            _c5100.Disconnect();
          }
        }
        return false;
      }
      catch (Exception ex)
      {
        log.Error("Unable to connect to " + _port, ex);
        return false;
      }
    }

    /// <summary>
    /// Returns true even when the unit was never connected. It returns false only if one of the
    /// steps throws.
    /// </summary>
    public bool Disconnect()
    {
      try
      {
        if (_c5100 != null)
        {
          // Sent while the port is still open, before the threads are told to stop.
          if (CommStatus == OnlineStatus.Online)
            SetActiveCCode(1);

          // The threads are not joined. Each one exits after its current 500 ms slice or its
          // current poll.
          _stopFlag = true;
          // Removing a newly created delegate works because delegates compare equal by target and
          // method.
          _c5100.C5100Event -= new C5100.C5100EventHandler(_c5100_C5100Event);
          _c5100.Disconnect();
          SetOnlineStatus(OnlineStatus.Offline);
          log.Debug("C5100 Analyser Disconnected");
        }
        return true;
      }
      catch (Exception)
      {
        log.Error("Unable to disconnect from " + _port);
        return false;
      }
    }

    public bool Ping()
    {
      try
      {
        return _c5100.Ping();
      }
      catch (Exception ex)
      {
        log.Error("Failed to ping", ex);
        return false;
      }
    }

    public bool ResetStation()
    {
      try
      {
        bool result = false;        
        // Retry pattern used by most methods below: try up to _maxRetries times and stop at the
        // first true. An exception from any attempt ends the loop, is logged and gives false.
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.ResetStation();
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {
        log.Error("Failed to reset station", ex);
        return false;
      }
    }

    public bool EnableSound(int data)
    {
      try
      {
        return _c5100.EnableSound(data);
      }
      catch (Exception ex)
      {
        log.Error("Failed to enable/disable sound", ex);
        return false;
      }
    }

    /// <summary>
    /// Enables/Disables event logging on analyzer
    /// </summary>
    /// <param name="data"></param>
    /// <returns></returns>
    public bool EnableEventLogging(int data)
    {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.EnableEventLogging(data);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to enable/disable event logging", ex);
        return false;
      }
    }

    /// <summary>
    /// Queued by Connect with a context argument that is ignored. It stops at the first failed
    /// read, so later fields keep their old values.
    /// </summary>
    public void ReadEquipmentInfoThread(object threadContext)
    {
      try
      {
        bool result = true;        
        if (_equipmentInfo == null)
          _equipmentInfo = new Evdarex.BatteryStore.DataAccess.EquipmentInfo();

        string info = "";
        // The serial number read fills SerialNo, and the user string read below fills Name;
        // SetEquipmentID and GetEquipmentID store that same user string in ID instead.
        result = _c5100.GetAnalyzerString(AnalyzerString.SerialNo, ref info);
        if (!result) return;
        _equipmentInfo.SerialNo = info;

        result = _c5100.GetAnalyzerString(AnalyzerString.UserString, ref info);
        if (!result) return;
        _equipmentInfo.Name = info;

        // Cleared before the firmware read, unlike before the user-string read above.
        info = "";
        result = _c5100.GetFirmwareVersion(ref info);
        if (!result) return;
        // Trimmed so that later comparisons with "0200" match exactly.
        _equipmentInfo.Firmware = info.Trim();
      }
      catch (Exception ex)
      {
        log.Error("Failed to read equipment info", ex);
      }
    }

    /// <summary>
    /// Also stores the boot-block version that the communication object holds after the call.
    /// </summary>
    private bool GetFirmwareVersion()
    {
      try
      {
        string info = "";
        bool bOK = _c5100.GetFirmwareVersion(ref info);        
        if (!bOK) return false;        
        _equipmentInfo.BootBlock = _c5100._bootBlockVersion;
        _equipmentInfo.Firmware = info.Trim();        
        log.Debug("Firmware version " + info);
        return true;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get firmware version", ex);
        return false;
      }
    }

    public bool SetTimeDate(DateTime time)
    {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SetTime(time);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set time and date", ex);
        return false;
      }
    }
    #endregion

    #region Analyzing
    /// <summary>
    /// The key command is sent only once the record is stored, and it is sent once, with no retry
    /// loop.
    /// </summary>
    public bool AnalyseBattery(ServiceRecord sr, TestMethods test)
    {
      bool result = false;

      // This is thrown outside the try so the caller sees it. An insert failure is rethrown by
      // InsertServiceRecord, caught below, and turned into false; an insert that returns false
      // sends no key command and returns false too.
      if (sr == null) throw new ArgumentNullException("Service recprd cannot be null");
      try
      {        
        // Copies the equipment details into the record before it is inserted. EquipmentModel and
        // EquipmentName both take ModelName, and EquipmentID takes the user string read at connect
        // time.
        sr.EquipmentFirmware = _equipmentInfo.Firmware;
        sr.EquipmentModel = _equipmentInfo.ModelName;       
        sr.EquipmentName = _equipmentInfo.ModelName;        
        sr.EquipmentSerialNo = _equipmentInfo.SerialNo;
        sr.EquipmentID = _equipmentInfo.Name;

        // Set before InsertServiceRecord, which checks this field to decide whether to skip the
        // database.
        _testMethod = test;
        switch (test)
        {
          case TestMethods.Test:
            // The record is stored before the key command is sent, so it exists even if the
            // command fails; the command is sent only once the record is stored. Key commands
            // here are sent once, with no retry.
            result = InsertServiceRecord(sr, test) && _c5100.SendKeyboardCommand(C5100KeyCommand.Test);
            break;
          case TestMethods.Charge:
            result = InsertServiceRecord(sr, test) && _c5100.SendKeyboardCommand(C5100KeyCommand.Charge);
            break;
          case TestMethods.Discharge:            
            result = InsertServiceRecord(sr, test) && _c5100.SendKeyboardCommand(C5100KeyCommand.Discharge);
            break;
          case TestMethods.Cycle:
            result = InsertServiceRecord(sr, test) && _c5100.SendKeyboardCommand(C5100KeyCommand.Cycle);
            break;
          case TestMethods.ProfileTest:
            result = InsertServiceRecord(sr, test) && _c5100.SendKeyboardCommand(C5100KeyCommand.ProfileTest);
            break;
          case TestMethods.ProfileCharge:
            result = InsertServiceRecord(sr, test) && _c5100.SendKeyboardCommand(C5100KeyCommand.ProfileCharge);
            break;
          // An unsupported method stores no record and sends no command, so the method returns
          // false.
          default:
            log.Error("Unsupported test method:" + test.ToString());
            break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to start battery test", ex);
        return false;
      }
    }
    /// <summary>
    /// Inserts a new service record
    /// </summary>
    /// <returns></returns>
    public bool InsertServiceRecord(ServiceRecord sr, TestMethods test)
    {
      try
      {
         _activeService = sr;         
         _activeService.TestType = test.ToString();

         // Profile test, profile charge and discharge records are kept only in memory: true is
         // returned so the caller still sends the key command.
         if (_testMethod == TestMethods.ProfileTest ||
             _testMethod == TestMethods.ProfileCharge ||
             _testMethod == TestMethods.Discharge)
             return true;

         ServiceRecordManager srm = ServiceRecordManager.GetManager();
         bool result = srm.Insert(_activeService);                      
         return result;
      }
      catch (Exception ex)
      {        
        log.Error("Unable to insert service record", ex);
        throw new Exception("Unable to insert service record", ex);
      }
    }

    /// <summary>
    /// Returns false rather than throwing, both when no record is active and when the update fails.
    /// </summary>
    public bool CompleteServiceRecord()
    {
      try
      {
        if (_activeService == null)
          throw new ApplicationException("No active service record found");

        // Set before the skip checks, so records that are kept only in memory still get an end
        // time.
        _activeService.EndTime = System.DateTime.Now;

        // CompleteTest sets _testMethod to Idle before it calls here, so on that path the TestType
        // check below is the one that skips profile and discharge records.
        if (_testMethod == TestMethods.ProfileTest ||
            _testMethod == TestMethods.ProfileCharge ||
            _testMethod == TestMethods.Discharge)
          return true;
        
        if (_activeService.TestType  == TestMethods.ProfileTest.ToString() ||       
             _activeService.TestType == TestMethods.ProfileCharge.ToString() ||
             _activeService.TestType == TestMethods.Discharge.ToString() )
          return true;

        ServiceRecordManager srm = ServiceRecordManager.GetManager();
        bool result = srm.Update(_activeService);
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Unable to update service record", ex);
        return false;
      }
    }
    #endregion

    #region Station Information
    /// <summary>
    /// Unlike the other query methods, an IOException is passed on to the caller. The scanner
    /// catches it and reconnects, while any other exception gives false.
    /// </summary>
    public bool GetStationStatus(ref StationStatus status)
    {
      lock (_lock)
      {      
        try
        {
          bool result = false;
          for (int i = 0; i < _maxRetries; i++)
          {
            // The ref argument is handed straight through, so a failed attempt may leave it partly
            // written.
            result = _c5100.GetStationStatus(ref status);            
            if (result) break;
          }
          return result;
        }
        catch (IOException ex)
        {
          // Connection lost
          throw ex;
        }
        catch (Exception)
        {          
          log.Error("Failed to get station status");
          return false;
        }
      }
    }

    /// <summary>
    /// Used by CompleteTest. The lock is held across all attempts.
    /// </summary>
    public bool GetTestResult(ref int testType, ref int testResult)
    {
      lock (_lock)
      {      
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.GetTestResult(ref testType, ref testResult);          
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get test result status", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// On firmware above "0200", using a case-insensitive comparison, returns the first loaded
    /// range whose CellCount equals the cell count. Otherwise a new default range is built on each
    /// call, e.g. always for "0200" or when no range matches.
    /// </summary>
    public QuickSortRange GetQuickSortProfile(int cell)
    {
      if (String.Compare(this.C5100Info.Firmware, "0200", true) > 0)
      {
        if (_quickSortRanges != null && _quickSortRanges.Length > 0)
        {
          for (int i = 0; i < _quickSortRanges.Length; i++)
          {
            QuickSortRange range = _quickSortRanges[i];
            if (range.CellCount == cell)
              return range;
          }
        }
      }
      
      // return default values
      QuickSortRange q = new QuickSortRange(1, 500, 1500);
      return q;
    }
    /// <summary>
    /// Retrieves the QuickSort ranges from the analyser
    /// </summary>
    /// <returns></returns>
    private bool GetQuickSortRange()
    {
      lock (_lock)
      {
        try
        {
          _quickSortRanges = _c5100.GetQuickSortRange();
          // An empty or null reply counts as failure, and _quickSortRanges keeps what the analyzer
          // returned.
          if (_quickSortRanges != null && _quickSortRanges.Length > 0)          
            return true;
          else
            return false;
        }
        catch (Exception ex)
        {          
          log.Error("Failed to get test QuickSort range", ex);
          return false;
        }
      }
    }

    public bool GetQSMSModelCapacity(ref int capacity)
    {
      lock (_lock)
      {
        try
        {
          bool result = false;
          for (int i = 0; i < _maxRetries; i++)
          {
            result = _c5100.GetQSMSModelCapacity(ref capacity);
            if (result) break;
          }
          return result;
        }
        catch (Exception ex)
        {          
          log.Error("Failed to get QSMS model capacity", ex);
          return false;
        }
      }
    }

    /// <summary>
    /// This loop makes exactly one attempt whatever _maxRetries is.
    /// </summary>
    public bool GetQSMSMatrix(int station,  int index, ref QSMSMatrix qsms)
    {
      lock (_lock)
      {      
        try
        {
          bool result = false;
          for (int i = 0; i < 1; i++)
          {
            result = _c5100.GetQSMSMatrix (station,  index, ref qsms);
            if (result) break;
          }
          return result;
        }
        catch (Exception ex)
        {          
          log.Error("Failed to get test QSMS matrix data", ex);
          return false;
        }
      }
    }

    public bool SetQSMSMatrix(int station, int index, QSMSMatrix qsms)
    {
      lock (_lock)
      {        
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SetQSMSMatrix(station, index, qsms);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set QSMS matrix data", ex);
        return false;
      }
    }
    }

    public bool RemoveQSMSMatrix(int station, int index)
    {
      lock (_lock)
      {
      
      try
      {
        bool result = false;
         for (int i = 0; i < _maxRetries; i++)
         {
          result = _c5100.RemoveQSMSMatrix(station, index);
          if (result) break;
         }
        return result;
      }
      catch (Exception ex)
      {        
            log.Error("Failed to remove  QSMS matrix data", ex);
            return false;
      }
    }
    }
    #endregion

    #region Equipment Info
    /// <summary>
    /// Writes the site strings one by one in a fixed order and stops at the first failure, so
    /// strings written before it stay on the analyzer.
    /// </summary>
    public bool SetPrinterConfiguration(SiteInfo si)
    {
      if (si == null) 
      {
        log.Error("SiteInfo cannot be null");
        return false;
      }

      try
      {
        if (!_c5100.PortStatus)
        {
          log.Error("C5100 not connected");
          return false;
        }

        bool result = _c5100.SetAnalyserString(AnalyzerString.StoreID, si.SiteName);        
        if (!result) return false;

        // result is always true at this point, so &= gives the same value as a plain assignment.
        result &= _c5100.SetAnalyserString(AnalyzerString.CompanyName, si.CompanyName);
        if (!result) return false;
        
        result &= _c5100.SetAnalyserString(AnalyzerString.Phone, si.Phone);
        if (!result) return false;

        result &= _c5100.SetAnalyserString(AnalyzerString.Address1, si.Street);
        if (!result) return false;

        // The + operator treats null as an empty string, so a null Province gives the city
        // followed by a space.
        result &= _c5100.SetAnalyserString(AnalyzerString.Address2, si.City + " " + si.Province);
        if (!result) return false;

        result &= _c5100.SetAnalyserString(AnalyzerString.WebSite, si.Website);
        if (!result) return false;


        result &= _c5100.SetAnalyserString(AnalyzerString.CustomMessage, si.CustomerMessage);
        if (!result) return false;

        result &= _c5100.SetAnalyserString(AnalyzerString.Tagline, si.CustomerTagline);
        if (!result) return false;

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set printer configuration", ex);
        return false;
      }
    }

    /// <summary>
    /// The local copy is updated only when the analyzer accepts the new string.
    /// </summary>
    public bool SetEquipmentID(string id)
    {
      try
      {
        if (!_c5100.PortStatus)
        {
          log.Error("C5100 not connected");
          return false;
        }
        bool result = _c5100.SetAnalyserString(AnalyzerString.UserString, id);
        if (result)
        {
          _equipmentInfo.ID = id;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set equipment ID", ex);
        return false;
      }
    }

    /// <summary>
    /// Unlike SetEquipmentID, the port check runs before the try block.
    /// </summary>
    public bool GetEquipmentID(ref string id)
    {
      if (!_c5100.PortStatus)
      {
        log.Error("C5100 not connected");
        return false;
      }

      try
      {
        string mid = "";
        bool result = _c5100.GetAnalyzerString(AnalyzerString.UserString, ref mid);
        if (result)
        {
          id = mid;
          _equipmentInfo.ID = id;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get equipment ID", ex);
        return false;
      }
    }

    /// <summary>
    /// Only the serial number is read. It is copied into si whether or not the read succeeded.
    /// </summary>
    public bool ReadSiteInfo(SiteInfo si)
    {
      if (si == null)
      {
        log.Error("SiteInfo cannot be null");
        return false;
      }

      try
      {
        if (!_c5100.PortStatus)
        {
          log.Error("C5100 not connected");
          return false;
        }
        string sn = "";
        bool result = _c5100.GetAnalyzerString(AnalyzerString.SerialNo , ref sn);       
        si.SerialNo = sn;
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to read site info", ex);
        return false;
      }
    }

    /// <summary>
    /// The port check runs outside the lock; the retries run inside it.
    /// </summary>
    public bool SetPrintMode(C5100PrintMode mode)
    {
      if (!_c5100.PortStatus)
      {
        log.Error("C5100 not connected");
        return false;
      }

      lock (_lock)
      {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SetPrintMode(mode);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set print mode", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// The print mode returned by the device is read and dropped.
    /// </summary>
    public bool GetPrinterStatus(ref int status)
    {
      int mode = 0;

      if (!_c5100.PortStatus)
      {
        log.Error("C5100 not connected");
        return false;
      }

      lock (_lock)
      {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.GetPrinterStatus(ref status, ref mode);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get printer status", ex);
        return false;
      }
    }
    }

    public bool PrintTestReceipt(C5100PrintMode mode)
    {
      if (!_c5100.PortStatus)
      {
        log.Error("C5100 not connected");
        return false;
      }

      lock (_lock)
      {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.PrintTestReceipt(mode);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to print test receipt", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Fills the caller's C-code object in place.
    /// </summary>
    public bool GetAdapterCCode(int index, CCodeBL cCode)
    {
      if (!_c5100.PortStatus)
      {
        log.Error("C5100 not connected");
        return false;
      }
      // With the port closed, false is returned before a null C-code is checked. SetAdapterCCode
      // checks null first.
      if (cCode == null)
      {
        throw new ArgumentNullException("C-Code is null");
      }
      lock (_lock)
      {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.ReadAdapterCCode(index, cCode);
          if (result) break;
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get adapter C-Code", ex);
        return false;
      }
    }
    }

    public bool SetAdapterCCode(int index, CCodeBL cCode)
    {
      
      if (cCode == null)
      {
        throw new ArgumentNullException("C-Code is null");
      }

      if (!_c5100.PortStatus)
      {
        log.Error("C5100 not connected");
        return false;
      }

      lock (_lock)
      {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SetAdapterCCode(index, cCode);
          if (result) break;
        }
        return result;
      }
      catch (Exception)
      {        
        log.Error("Failed to set adapter C-Code");
        return false;
      }
    }
    }

    #region Remote Monitoring
    public override string ToString()
    {
      string s = string.Format("Name={0} Port={1} Status={2}", _name, _port, _commStatus.ToString());
      return s;
    }

    /// <summary>
    /// Refreshes the timestamp on success, which keeps the watchdog from going offline.
    /// CompleteTest uses these two lines to tell how a test ended.
    /// </summary>
    public bool GetDisplayData(ref string line1, ref string line2)
    {
      lock (_lock)
      {
        try
        {
          bool result = false;

          for (int i = 0; i < _maxRetries; i++)
          {
            result = _c5100.ReadDisplayData(ref line1, ref line2);
            if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
          }
          return result;
        }
        catch (Exception ex)
        {          
          log.Error("Failed to read display data", ex);
          return false;
        }
      }
    }

    public bool GetActiveCCode(ref int index)
    {
      lock (_lock)
      {
        try
        {
          bool result = false;
          for (int i = 0; i < _maxRetries; i++)
          {
            result = _c5100.ReadActiveCCode(ref index);
            if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
          }
          return result;

        }
        catch (Exception ex)
        {          
          log.Error("Failed to get active C-Code", ex);
          return false;
        }
      }
    }

    /// <summary>
    /// Disconnect calls this with index 1 before closing the port.
    /// </summary>
    public bool SetActiveCCode(int index)
    {
      lock (_lock)
      {
      
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
         {
          result = _c5100.SetActiveCCode(index);
          if (result)
            {              
              _commTimestamp = DateTime.Now;
              break;
            }
         }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set active c-code", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Retried like the other commands, and each success refreshes the timestamp.
    /// </summary>
    public bool ForceRemoveBattery(AdapterMode mode)
    {
      lock (_lock)
      {
      
     try
      {       
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.ForceRemoveBattery(mode);
          if (result)
          {            
            _commTimestamp = DateTime.Now;
            break;
          }      
        }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to force remove battery", ex);
        return false;
      }
    }
    }

    public bool GetBatteryStatus(ref BatteryStatus status)
    {
      lock (_lock)
      {
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.GetBatteryPresentStatus(ref status);
          if (result)
            {              
              _commTimestamp = DateTime.Now;
              break;
            }          
        }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get battery status", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Refreshes the timestamp on success.
    /// </summary>
    public bool GetAdapterPresentStatus(ref int status)
    {
      lock (_lock)
      {
      
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.GetAdapterPresentStatus(ref status);
          if (result)
            {              
              _commTimestamp = DateTime.Now;
              break;
            }          
        }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get adapter present status", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Clears the completion flag before sending the Test key. Unlike AnalyseBattery, it retries
    /// the command and stores no service record.
    /// </summary>
    public bool TestBattery()
    {
      lock (_lock)
      {
      
       _testCompletedStatus = false;

      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SendKeyboardCommand(C5100KeyCommand.Test);
          if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }          
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to send test command", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Same as TestBattery, with the Charge key.
    /// </summary>
    public bool ChargeBattery()
    {
      lock (_lock)
      {
      
       _testCompletedStatus = false;

      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SendKeyboardCommand(C5100KeyCommand.Charge);
          if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to send charge command", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Same as TestBattery, with the Discharge key.
    /// </summary>
    public bool DischargeBattery()
    {
      lock (_lock)
      {
      
       _testCompletedStatus = false;

      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SendKeyboardCommand(C5100KeyCommand.Discharge);
          if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to send discharge command", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Same as TestBattery, with the Cycle key.
    /// </summary>
    public bool CycleBattery()
    {
      lock (_lock)
      {
      
       _testCompletedStatus = false;

      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SendKeyboardCommand(C5100KeyCommand.Cycle);
          if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to send cycle command", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// A single attempt, taken without the lock and without a try block, so any exception reaches
    /// the caller.
    /// </summary>
    public bool ForceEndStep()
    {
      bool result = _c5100.ForceEndStep();
      return result;
    }
    #endregion

    #endregion

    #region Monitoring
    /// <summary>
    /// The event is raised on the calling thread, and only when the status actually changes.
    /// </summary>
    private void SetOnlineStatus(OnlineStatus status)
    {
      if (status != _commStatus)
      {
        log.Debug("C5100 status going " + status.ToString());
       _commStatus = status;
        if (C5OnlineStatusChangedEvent != null)
        {
          EventArgs e = new EventArgs();
          C5OnlineStatusChangedEvent (this, e);
        }
      }
    }

    /// <summary>
    /// Parsed messages refresh the timestamp whatever their command, so the watchdog also counts
    /// device events as signs of life.
    /// </summary>
    private void _c5100_C5100Event(object sender, C5100EventArgs e)
    {
      try
      {
        if (e.Data.Parse())
        {          
          _commTimestamp = DateTime.Now;

          if (e.Data.Command == (int)C5100Command.PrintReceipt) // PrintReceipt Event indicating test completion
          {            
            // Field 1 is parsed with the invariant culture. Field 3 codes 0 to 4 become result
            // text, and any other code leaves TestResult as it was. This needs an active record;
            // without one the outer catch logs the exception and the receipt is dropped.
            _activeService.CapacityRating = Convert.ToDouble(e.Data.Fields[1], CultureInfo.InvariantCulture);
            int res = Convert.ToInt16(e.Data.Fields[3]);
            if (res == 0) _activeService.TestResult = "Not Available";
            else if (res == 1) _activeService.TestResult = "Good Battery";
            else if (res == 2) _activeService.TestResult = "Low Battery";
            else if (res == 3) _activeService.TestResult = "Poor Battery";
            else if (res == 4) _activeService.TestResult = "Low Battery SoC";

            log.Info ("Processing PrintReceipt Event. Result=" + _activeService.TestResult);
            // Saves capacity and result at once. CompleteTest later calls CompleteServiceRecord
            // again with its own result and fault text.
            CompleteServiceRecord();
            // This handler runs on the reader thread, and CompleteTest waits for replies that only
            // that thread can read: it runs on a pool thread.
            ThreadPool.QueueUserWorkItem(delegate
            {
              try { CompleteTest(); }
              catch (Exception ex) { log.Error("Error completing test", ex); }
            });
          }
          else if (e.Data.Command == (int)C5100Command.EnableDebugMessage) // Debug message
          {
            string msg = e.Data.Fields[1];
            log.Debug("C5100 Debug Message:" + msg);
          }
          else if (e.Data.Command == (int)C5100Command.ReportEvent) // Reporting Event
          {
            // Runs only when someone is subscribed. A bad field makes Convert.ToInt16 throw, and
            // the empty catch drops that report without logging it.
            try
            {
              if (C5ReportingEvent != null)
              {
                int rse = Convert.ToInt16(e.Data.Fields[1]);
                int ec = Convert.ToInt16(e.Data.Fields[2]);

                log.Debug("Event Code=" + ec);
                // Only negative event codes are forwarded, e.g. -3 is raised and 5 is only logged.
                if (ec < 0)
                {
                  ReportEventArgs re = new ReportEventArgs(e.ID, rse, ec);
                  C5ReportingEvent(this, re);
                }
              }
            }
            catch (Exception) 
            {                          
            }            
          }
        }
      }
      catch (Exception ex)
      {        
        log.Error("Error in handling C5100 event", ex);
      }
    }

    /// <summary>
    /// After this the scanner neither reads status nor reconnects. Its result stays false, so no
    /// station events fire, and the unit goes offline unless other calls keep refreshing the
    /// timestamp.
    /// </summary>
    public void StopPollingStationStatus()
    {
      _pollStationStatus = false;
    }

    private void Scanner()
    {
      log.Debug("C5100 Scanner poll rate (seconds) = " + POLLING_RATE_SEC);
      while (!_stopFlag)
      {
        // POLLING_RATE_SEC * 1000 / 500 = 4 slices of 500 ms, so a stop request is noticed within
        // half a second.
        for (int i = 0; i < POLLING_RATE_SEC * 1000 / 500; i++)
        {
          if (_stopFlag) break;
          Thread.Sleep(500);
        }

        if (_stopFlag) break;

        try
        {
          bool result = false;
          if (_pollStationStatus)
          {
            // With the port open, status is read straight into the shared field. With it closed,
            // the scanner reconnects, sets Online directly and rereads the firmware and clock, but
            // raises no station event on that pass.
            if (_c5100.PortStatus)            
              result = GetStationStatus(ref _stationStatus);            
            else
            {
              if (_c5100.Connect(_port) && _c5100.Ping())
              {
                SetOnlineStatus(OnlineStatus.Online);
                GetFirmwareVersion();
                SetTimeDate(System.DateTime.Now);
              }
            }
          }
          if (result)
          {
            if (_pollStationStatus)
            {
              _capacity = _stationStatus.Capacity;
              C5StationStatus ss = (C5StationStatus)_stationStatus.Status;
              // Idle is not recorded, so after Fault and then Idle this still holds Fault for
              // CompleteTest to read.
              if (ss != C5StationStatus.Idle)
                _lastStationStatus = ss;              
            }
            _commTimestamp = DateTime.Now;
            SetOnlineStatus(OnlineStatus.Online);

            if (C5StationStatusChangedEvent != null)
            {
              // The status is passed into the event arguments by value, so handlers get a snapshot
              // taken after this poll.
              StationStatusEventArgs e = new StationStatusEventArgs(Name, _stationStatus);
              C5StationStatusChangedEvent(this, e);
            }
          }
        }
        catch (IOException ex)
        {
          log.Error(ex.Message);
          if (_c5100.Connect(_port) && _c5100.Ping())
          {
            SetOnlineStatus(OnlineStatus.Online);
            GetFirmwareVersion();
            SetTimeDate (System.DateTime.Now);
          }
        }
        catch (C5100CommException ex)
        {
          log.Error(ex.Message);
          if (!_c5100.PortStatus)
          {
            SetOnlineStatus(OnlineStatus.Offline);
            if (_c5100.Connect(_port) && _c5100.Ping())
            {
              SetOnlineStatus(OnlineStatus.Online);
              GetFirmwareVersion();
              SetTimeDate(System.DateTime.Now);
            }
          }
        }
        catch (Exception ex)
        {
          log.Error("Error in scanning C5100 connected to " + _port, ex);
        }
      }
      log.Debug("C5100 Scanner process exited");
    }

    /// <summary>
    /// Only ever sets Offline; going back Online is left to the scanner. Example: last exchange 7 s
    /// ago gives 70,000,000 ticks, which is more than 6 × 10,000,000, so the unit goes Offline.
    /// </summary>
    private void WatchdogProc()
    {
      long timeout = 6;
      long timediff = 0;
      log.Debug("Watchdog timeout (sec)=" + timeout);
      while (!_stopFlag)
      {
        try
        {
          // 6 * 1000 / 500 = 12 slices of 500 ms between checks.
          for (int i = 0; i < timeout * 1000 / 500; i++)
          {
            if (_stopFlag) break;
            Thread.Sleep(500);
          }

          if (_stopFlag) break;

          timediff = System.DateTime.Now.Ticks - _commTimestamp.Ticks;
          if (timediff > TimeSpan.TicksPerSecond * timeout)
          {
            SetOnlineStatus(OnlineStatus.Offline);
          }
        }
        catch (Exception ex)
        {         
          log.Error("Error in watchdog process", ex);
        }
      }
      log.Debug("Watchdog process exited");
    }

    /// <summary>
    /// Exact, case-sensitive equality with "0200" sends the work to CompleteTest_200; any other
    /// version asks the analyzer for a coded result.
    /// </summary>
    public void CompleteTest()
    {
      // Test was completed
      // Firmware 2.00 behaves differently. Check status display explicitly 
      if (this._equipmentInfo.Firmware == "0200")
      {
        CompleteTest_200();
        return;
      }

      string line1 = "";
      string line2 = "";
      string info = "";
            
      // A copy is taken because the scanner keeps updating the field while this runs.
      C5StationStatus laststatus = _lastStationStatus;

      // For user-input states, the first display line is kept as info unless it reads FINISHED,
      // and Enter is sent to clear the prompt. A fault stores the first display line as the fault
      // code, and an interrupt only sets info.
      switch (laststatus)
      {
        case C5StationStatus.UserInput:
        case C5StationStatus.UserInputOK:
        case C5StationStatus.UserInputCancel:
          if (GetDisplayData(ref line1, ref line2))
          {
            if (line1.Trim() != "FINISHED") //  when the user presses ESC, "Fault Detected" , Completed status (!)
              info = line1.Trim();
            _c5100.SendKeyboardCommand(C5100KeyCommand.Enter);
          }
          break;
        case C5StationStatus.Fault:
          if (GetDisplayData(ref line1, ref line2))
          {
            info = line1.Trim();
            _activeService.FaultCode = info;
          }
          break;
        case C5StationStatus.Interrupt:
          info = "User Interrupt";
          break;
        case C5StationStatus.Removed:
          break;
      }
      // Set to Idle before CompleteServiceRecord runs; see the TestType check there.
      _testMethod = TestMethods.Idle;
      int testType = 0;
      int testResult = 0;

      bool bOK = false;

      if (_activeService == null) return;

      // Fault and interrupt endings skip result polling, so their fault code or info is final.
      if (laststatus != C5StationStatus.Fault &&
          laststatus != C5StationStatus.Interrupt)
      {
        // Get result
        System.Threading.Thread.Sleep(500);

        // At most six passes. Each pass reads the result and then may check the display to decide
        // whether to stop.
        for (int i = 0; i < 6; i++)
        {
          bOK = GetTestResult(ref testType, ref testResult);
          if (bOK) log.Debug(String.Format("Result Test type = {0}, result = {1}", testType, testResult));
          else log.Debug("No result retrieved");
          if (bOK)
          {
            switch (testResult)
            {
              case 0:
                _activeService.TestResult = "N/A"; break;
              case 1:
                _activeService.TestResult = "Good Battery"; break;
              case 2:
                _activeService.TestResult = "Low Battery"; break;
              case 3:
                _activeService.TestResult = "Poor Battery"; break;
              case 4:
                _activeService.TestResult = "Low Capacity"; break;
              case 5:
                _activeService.TestResult = "Fair Battery"; break;
              default:
                _activeService.TestResult = "Error " + testResult.ToString();
                break;
            }
          }
          // The first read that fails records "Processing Cancelled" and ends polling.
          if (!bOK)
          {
              _activeService.FaultCode = "Processing Cancelled";
              break;
          }

          // Determine if test was success
          if ((testResult > 0 &&  testResult < 5) && 
              _activeService.TestType == TestMethods.Test.ToString() ||
              _activeService.TestType == TestMethods.ProfileTest.ToString() ||
             _activeService.TestType == TestMethods.ProfileCharge.ToString() )
          {
            break;
          }

          // Get display data           
          if (GetDisplayData(ref line1, ref line2))
          {
            log.Debug(line1 + "\t" + line2);
            line1 = line1.Trim();
            if (line1 == "CHARGE DONE")
            {
              _activeService.FaultCode = "N/A";
              break;
            }

            if (line1 == "FINISHED")
            {
              _activeService.FaultCode = info;
              _c5100.SendKeyboardCommand(C5100KeyCommand.Enter); // acknowledge
              break;
            }

            if (line2 == "REMOVE BATTERY")
            {
              _activeService.FaultCode = info;
              break;
            }
            if (line2 == "BATTERY NOT DETECTED")
            {
              _activeService.FaultCode = line2;
              break;
            }
            if (line1 == "PROCESSING CANCELLED")
            {
              _activeService.FaultCode = info;
              break;
            }

            // Any other first line without BATTERY becomes the fault code and ends polling after a
            // 500 ms pause.
            if (!line1.Contains("BATTERY"))
            {
              _activeService.FaultCode = line1;
              Thread.Sleep(500);

              break;
            }
          }
        }
      }
      
      // Convert to Ah
      if (_activeService.TestType == TestMethods.Cycle.ToString())
      {
        // mAh to Ah with round-half-to-even: 12500 gives 12.5, which rounds to 12, and 13500 gives
        // 13.5, which rounds to 14. A value above Int16 range makes Convert.ToInt16 throw.
        double cap = (double)_capacity / 1000;
        cap = Math.Round(cap, MidpointRounding.ToEven);
        _activeService.Capacity = Convert.ToInt16(cap);
      }

      // Complete service
      CompleteServiceRecord();
      // Set before the event is raised, so handlers see the flag as true.
      _testCompletedStatus = true;

      if (C5TestCompletedEvent != null)
      {
        TestCompleteEventArgs e = new TestCompleteEventArgs(Name, _activeService);
        C5TestCompletedEvent(this, e);
      }
    }

    /// <summary>
    /// Reads the station's current status rather than _lastStationStatus, so a station that is
    /// already Idle here runs no switch branch.
    /// </summary>
    public void CompleteTest_200()
    {
      string line1 = "";
      string line2 = "";
      string info = "";
      C5StationStatus laststatus = (C5StationStatus) _stationStatus.Status ;

      switch (laststatus)
      {
        case C5StationStatus.UserInput:
        case C5StationStatus.UserInputOK:
        case C5StationStatus.UserInputCancel:
          if (GetDisplayData(ref line1, ref line2))
          {
            if (line1.Trim() != "FINISHED") //  when the user presses ESC, "Fault Detected" , Completed status (!)
              info = line1.Trim();            
            _c5100.SendKeyboardCommand(C5100KeyCommand.Enter);
          }
          break;
        case C5StationStatus.Fault:
          if (GetDisplayData(ref line1, ref line2))
          {
            info = line1.Trim();
            _activeService.FaultCode = info;            
          }
          break;
        case C5StationStatus.Interrupt:
          info = "User Interrupt";
          break;
        case C5StationStatus.Removed:          
          break;
      }
      _testMethod = TestMethods.Idle;

      if (laststatus != C5StationStatus.Fault &&
          laststatus != C5StationStatus.Interrupt)
      {
        // Get result
        System.Threading.Thread.Sleep(500);
        

        // At most six display reads. A failed read uses up a pass without the 500 ms pause.
        for (int i = 0; i < 6; i++)
        {
          if (GetDisplayData(ref line1, ref line2))
          {
            log.Debug (line1 + "\t" + line2);
            line1 = line1.Trim();
            // Result words recognised on the first line. BAD BATTERY is stored as POOR BATTERY.
            if (line1 == "GOOD BATTERY" ||
                line1 == "POOR BATTERY" ||
                line1 == "BAD BATTERY" ||
                line1 == "LOW BATTERY" ||
                line1 == "CHARGE DONE")
            {
              if (line1 == "BAD BATTERY")
                line1 = "POOR BATTERY";
              // Determine if battery test was success
              if (_activeService.TestType == TestMethods.Test .ToString() )
              {
                if (line1 == "GOOD BATTERY" ||
                    line1 == "POOR BATTERY")
                {
                  _activeService.TestResult = line1;
                  break;
                }
              }

              // CHARGE DONE counts as a good battery for any test type and ends polling.
              if (line1 == "CHARGE DONE")
              {                
                line1 = "GOOD BATTERY";
                _activeService.TestResult = line1;
                break;                
              }
              _activeService.TestResult = line1;
            }
            else
            {
            if (line1 == "FINISHED")
            {
              _activeService.FaultCode = info;
              _c5100.SendKeyboardCommand(C5100KeyCommand.Enter); // acknowledge
              break;
            }

            if (line2 == "REMOVE BATTERY")
            {              
              _activeService.FaultCode = info;                        
              break;
            }
            if (line2 == "BATTERY NOT DETECTED")
            {
              _activeService.FaultCode = line2;
              break;
            }
            if (line1 == "PROCESSING CANCELLED")
            {
              _activeService.FaultCode = info;
              break;
            }
            // Any unknown display text becomes the fault code. Polling pauses 500 ms and tries
            // again.
            _activeService.FaultCode = line1;
            Thread.Sleep(500);
            }
          }
        }
      }
      // Convert to Ah
      if (_activeService.TestType == TestMethods.Cycle.ToString())
      {
        double cap = (double)_capacity / 1000;
        cap = Math.Round(cap, MidpointRounding.ToEven);
        _activeService.Capacity = Convert.ToInt16(cap);
      }

      // Complete service
      CompleteServiceRecord();
      _testCompletedStatus = true;

      if (C5TestCompletedEvent != null)
      {
        TestCompleteEventArgs e = new TestCompleteEventArgs(Name, _activeService);
        C5TestCompletedEvent(this, e);
      }
    }
    #endregion

    #region Quick Balance Commands
    /// <summary>
    /// Retried and refreshes the timestamp like the other commands.
    /// </summary>
    public bool InitializeQBPT()
    {
      lock (_lock)
      {
      

      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.InitializeQBPT();
          if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to initialize QBPT data", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Fills the impedance text through the ref argument.
    /// </summary>
    public bool GetCalculatedImpedanceData(ref string impedance)
    {
      lock (_lock)
      {
        
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.GetCalculatedImpedanceData (ref impedance);

          if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
        }
        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to get calculated impledance data", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Fills t through the ref argument on success.
    /// </summary>
    public bool GetDischargeTime(ref int t)
    {
      lock (_lock)
      {

        try
        {
          bool result = false;
          for (int i = 0; i < _maxRetries; i++)
          {
            result = _c5100.GetDischargeTime(ref t);
            if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
          }
          return result;
        }
        catch (Exception ex)
        {
          log.Error("Failed to get discharge time", ex);
          return false;
        }
      }
    }

    /// <summary>
    /// Fills data through the ref argument on success.
    /// </summary>
    public bool GetChargeLog(ref string data)
    {
      lock (_lock)
      {


        try
        {
          bool result = false;
          for (int i = 0; i < _maxRetries; i++)
          {
            result = _c5100.GetChargeLog(ref data);
            if (result)
            {
              _commTimestamp = DateTime.Now;
              break;
            }
          }
          return result;
        }
        catch (Exception ex)
        {
          log.Error("Failed to get charge log data", ex);
          return false;
        }
      }
    }
    #endregion

    /// <summary>
    /// Returns true once the read is queued, not once the data has arrived. Read ProfileTestData
    /// after C5TestDataTransferCompletedEvent.
    /// </summary>
    public bool  GetRawTestData()
    {
      try
      {        
        // Read test data in the background
        ThreadPool.QueueUserWorkItem(new WaitCallback(this.ReadRawTestDataThread ), 0);
        return true;
      }
      catch (Exception ex)
      {
        log.Error("Failed to get raw test data", ex);
        return false;
      }
    }

    public string ProfileTestData
    {
      get { return _profileTestData; }
    }

    /// <summary>
    /// Reads blocks at offsets 0, 10, 20 and so on until one block fails all its attempts; that
    /// failure ends the transfer. Example: blocks at 0, 10 and 20 succeed and 30 fails five times,
    /// so three blocks are kept and the event fires.
    /// </summary>
    public void ReadRawTestDataThread(object threadContext)
    {
      string data = "";
      int offset = 0;
      bool bOK = true;
      // Cleared at the start, so reading ProfileTestData mid-transfer gives only the blocks
      // received so far.
      _profileTestData = "";

      try
      {        
        while (bOK)
        {
          // Taken for one block at a time and released between blocks, so other calls can run
          // between them. The 100 ms pause runs while it is still held.
          lock (_lock)
          {
            bOK = false;
            for (int i = 0; i < _maxRetries; i++)
            {
              bOK = _c5100.GetRawVoltageCurrentData(offset, ref data);
              if (bOK)
              {
                _commTimestamp = DateTime.Now;
                break;
              }
            }
            if (bOK)
            {
              _commTimestamp = DateTime.Now;
              _profileTestData += data;
              offset += 10;
            }                        
            Thread.Sleep(100);
          }
        }

        // An exception skips this event and leaves the data received so far in place.
        if (C5TestDataTransferCompletedEvent != null)
          C5TestDataTransferCompletedEvent(this, new EventArgs() ); 
      }
      catch (Exception ex)
      {
        log.Error("Failed to reading raw test data", ex);        
      }
    }
    /// <summary>
    /// Retried under the lock, and refreshes the timestamp on success.
    /// </summary>
    public bool SetFrequency(int freq, int amplitude)
    {
      lock (_lock)
      {
      
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.SetFrequency(freq, amplitude);
          if (result)
          {
            _commTimestamp = DateTime.Now;
            break;
          }
        }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to set frequency", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Retried under the lock, and refreshes the timestamp on success.
    /// </summary>
    public bool StartProfileTest()
    {
      lock (_lock)
      {
      
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.StartProfileTest();
          if (result)
          {
            _commTimestamp = DateTime.Now;
            break;
          }
        }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to start profile test", ex);
        return false;
      }
    }
    }

    /// <summary>
    /// Retried under the lock, and refreshes the timestamp on success.
    /// </summary>
    public bool EndProfileTest()
    {
      lock (_lock)
      {
      
      try
      {
        bool result = false;
        for (int i = 0; i < _maxRetries; i++)
        {
          result = _c5100.EndProfileTest();
          if (result)
          {
            _commTimestamp = DateTime.Now;
            break;
          }
        }

        return result;
      }
      catch (Exception ex)
      {        
        log.Error("Failed to end profile test", ex);
        return false;
      }
    }
    }
  }
}
