/*
 * Runs a battery test screen: the user picks a stored model or types a mAh rating and voltage, and
 * Test, Charge or Cycle downloads a C-Code or QSMS matrix to the analyzer in _c5100, activates it
 * and starts AnalyseBattery. Analyzer events may arrive off the UI thread, so station-status
 * handling moves to the UI thread with Invoke and the display helpers with BeginInvoke.
 * ProcessStationStatus turns state and status changes into CompleteTest, ProcessBatteryInserted or
 * ProcessBatteryRemoved, which finish or reset the screen. Button handlers and events share
 * _testInProgress, _errorCode, _activeServiceRecord, _lastState and _c5100Status. The C5100
 * property must be set before any button can reach the analyzer.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using C1.Win.C1Input;
using Evdarex.BatteryStore.BL;
using Evdarex.C5100.Communication;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI
{
    public partial class AnalyzeBatteryControl : BaseUserControl
    {
        /// <summary>
        /// Logger named after this class; download retries, station-status failures and the
        /// selection dialog's exceptions are written here.
        /// </summary>
        protected log4net.ILog log = log4net.LogManager.
                GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Constants

        /// <summary>
        /// Index passed to SetActiveCCode after a Q-Code download. The C-Code path activates index
        /// 11 instead.
        /// </summary>
        const int _QSMSDefaultActiveIndex = 40;
        /// <summary>
        /// Slot the parsed QSMS matrix is written to by DownloadQSMS.
        /// </summary>
        const int QCodeIndex = 21;

        #endregion


        /// <summary>
        /// Last station status seen. ProcessStationStatus runs its completion switch only when an
        /// event's status differs from this, and CompleteTest reads it to decide whether to ask the
        /// analyzer for display data.
        /// </summary>
        private C5StationStatus _c5100Status = C5StationStatus.NONE;
        /// <summary>
        /// Last station state seen, holding the enum's zero value until the first status event.
        /// CheckC5100Ready refuses to start unless it is Ready.
        /// </summary>
        private StationStates _lastState;

        /// <summary>
        /// Set once through the C5100 property; a null here means no analyzer, and the button
        /// handlers check it before doing anything.
        /// </summary>
        private C5100Analyzer _c5100 = null;
        /// <summary>
        /// Model the current download works from, copied from _batteryModel or _userSpecModel at
        /// the start of each download; TestBattery builds the service record from it.
        /// </summary>
        private BatteryModel _selectedModel = null;
        /// <summary>
        /// Created the first time txtUsermAh_Leave runs with the box enabled and rebuilt from the
        /// typed rating and chosen voltage on each later call.
        /// </summary>
        private BatteryModel _userSpecModel;
        /// <summary>
        /// Model returned by the selection dialog; it stays null until the user confirms a choice,
        /// which keeps the test buttons disabled in database mode.
        /// </summary>
        private BatteryModel _batteryModel;
        private BatteryModelsBL _bl;
        private SiteInformationBL _siteBL;
        private ServiceReportBL _serviceReportBL;
        /// <summary>
        /// Filled by LoadDefaultLogoImage.
        /// </summary>
        private Bitmap _logo = null;
        /// <summary>
        /// Record from the analyzer's test-completed event, or the cancelled record from
        /// StopBatteryTest; the PC printing path prints this one.
        /// </summary>
        private ServiceRecord _completedServiceRecord;
        /// <summary>
        /// Record created by TestBattery for the running test. Non-null means a started test has
        /// not been finished yet; every path in ProcessStationStatus checks it before invoking
        /// CompleteTest, which reads it and then clears it.
        /// </summary>
        private ServiceRecord _activeServiceRecord = null;

        /// <summary>
        /// Set true at the start of each download and cleared by CompleteTest or by a refused
        /// start. The reporting and test-completed handlers ignore the analyzer while it is false.
        /// </summary>
        private bool _testInProgress = false;

        /// <summary>
        /// Method of the running test; timerAnimation_Tick uses it to stop the bar when full for
        /// Test and to wrap it for Charge and Cycle.
        /// </summary>
        private TestMethods _testMethod = TestMethods.Test;
        /// <summary>
        /// Test range, 700 to 1800 mAh, replaced by the quick-sort profile when the analyzer is
        /// attached. A C-Code model whose rating lies inside it gets all three buttons.
        /// </summary>
        private int _maxTestCapacity = 1800;
        private int _minTestCapacity = 700;

        /// <summary>
        /// Cell count passed to GetQuickSortProfile and, as MaxCellCount, to the model selection
        /// dialog.
        /// </summary>
        private int _cellCount = 2;
        /// <summary>
        /// Charge range defaults, replaced from settings in the constructor; it bounds typed
        /// ratings and enables Charge and Cycle for ratings outside the test range.
        /// </summary>
        private int _maxChargeCapacity = 10000;
        private int _minChargeCapacity = 500;

        /// <summary>
        /// Profile read for _cellCount cells; only its MinmAh and MaxmAh are used, to set the test
        /// range.
        /// </summary>
        private QuickSortRange _quickSortProfile;
        /// <summary>
        /// Last negative code from the reporting event, reset to OK at the start of each download.
        /// The download methods compare it with QSMS_FORMAT after their pauses to decide whether
        /// the start failed.
        /// </summary>
        private ErrorCodes _errorCode = ErrorCodes.OK;

        public AnalyzeBatteryControl()
        {
            // Must run first, since every later step touches controls it creates.
            InitializeComponent();

            _bl = new BatteryModelsBL();
            _siteBL = new SiteInformationBL();
            _serviceReportBL = new ServiceReportBL();

            // A PrintMode of 1 checks auto print; any other value leaves it unchecked.
            // Default_PropertyChanged repeats this whenever settings change.
            int mode = Properties.Settings.Default.PrintMode;
            chkAutoPrint.Checked = (mode == 1) ? true : false;
            Properties.Settings.Default.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(Default_PropertyChanged);
            // The static settings event would keep a closed control alive, so it is unsubscribed at dispose.
            Disposed += delegate { Properties.Settings.Default.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Default_PropertyChanged); };
         
            // Overrides the field defaults, so the charge range always comes from settings.
            _maxChargeCapacity = Properties.Settings.Default.MaxChargeRating;
            _minChargeCapacity = Properties.Settings.Default.MinChargeRating;
            // Styles the controls, so it has to follow InitializeComponent.
            InitializeStyles();
        }

        /// <summary>
        /// Analyzer binding. Only the first assignment takes effect; later ones are ignored, so the
        /// control cannot be moved to another analyzer. That first value must be non-null because
        /// the three events are subscribed on it at once. The quick-sort profile for two cells then
        /// replaces the 700–1800 mAh test range when one is returned.
        /// </summary>
        public C5100Analyzer C5100
        {
            get
            {
                return _c5100;
            }
            set
            {
                if (_c5100 == null)
                {
                    _c5100 = value;
                    _c5100.C5StationStatusChangedEvent += new C5100Analyzer.StationStatusChangedEventHandler(_c5100_C5StationStatusChangedEvent);
                    _c5100.C5TestCompletedEvent += new C5100Analyzer.TestCompletedEventHandler(_c5100_C5TestCompletedEvent);
                    _c5100.C5ReportingEvent += new C5100Analyzer.ReportEventHandler(_c5100_C5ReportingEvent);

                    _quickSortProfile = _c5100.GetQuickSortProfile(_cellCount);
                    if (_quickSortProfile != null)
                    {
                        _minTestCapacity = _quickSortProfile.MinmAh;
                        _maxTestCapacity = _quickSortProfile.MaxmAh;
                    }
                }
            }
        }

        /// <summary>
        /// Runs on any settings property change, not only PrintMode, and simply re-reads the print
        /// mode.
        /// </summary>
        void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            int mode = Properties.Settings.Default.PrintMode;
            chkAutoPrint.Checked = (mode == 1) ? true : false;
        }

        /// <summary>
        /// Removes the settings and analyzer handlers and drops the analyzer. Removing with a new
        /// delegate works because delegates compare equal when target and method match.
        /// </summary>
        ~AnalyzeBatteryControl()
        {

            Properties.Settings.Default.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(Default_PropertyChanged);

            if (_c5100 != null)
            {
                _c5100.C5StationStatusChangedEvent -= new C5100Analyzer.StationStatusChangedEventHandler(_c5100_C5StationStatusChangedEvent);
                _c5100.C5TestCompletedEvent -= new C5100Analyzer.TestCompletedEventHandler(_c5100_C5TestCompletedEvent);
                _c5100.C5ReportingEvent -= new C5100Analyzer.ReportEventHandler(_c5100_C5ReportingEvent);
            }

            _c5100 = null;
        }

        #region Event Handlers

        /// <summary>
        /// Fills the voltage list in a fixed order: index 0 is 3.6, 1 is 3.7, 2 is 3.8 and 3 is
        /// 7.2. PopulateBatteryModelInfo, radioButtonUserSpecify_CheckedChanged and
        /// txtUsermAh_Leave rely on these positions. Items use the current culture, so under a
        /// comma-decimal culture the first reads "3,6"; TestBattery parses with the same culture.
        /// </summary>
        private void AnalyzeBatteryControl_Load(object sender, EventArgs e)
        {
            cbVoltage.Items.Clear();
            
            String str;
            var c = System.Threading.Thread.CurrentThread.CurrentCulture;
            str = Convert.ToSingle(3.6).ToString("G", c);          
            cbVoltage.Items.Add(str);
            str = Convert.ToSingle(3.7).ToString("G", c);
            cbVoltage.Items.Add(str);
            str = Convert.ToSingle(3.8).ToString("G", c);
            cbVoltage.Items.Add(str);
            str = Convert.ToSingle(7.2).ToString("G", c);
            cbVoltage.Items.Add(str);

            // Runs after the items exist, because the user-rating path sets SelectedIndex. With
            // the designer's default of database mode and no model yet, it clears the fields and
            // disables the test buttons.
            UpdateSelectionOptions();

            txtTestStatus.Text = "";
            progressBarTest.Visible = false;
            lblTestType.Visible = false;
            txtTestResult.Text = " ";
            txtTestResult.Visible = false;
            // Replaces the designer's 500 with the test minimum: 700, unless the C5100 setter has
            // already taken it from the profile.
            txtUsermAh.Text = _minTestCapacity.ToString();
        }

        #endregion

        /// <summary>
        /// Applies the header style and the shared font style; only the direct children of
        /// groupBoxStep1 are visited, not controls nested deeper.
        /// </summary>
        private void InitializeStyles()
        {
            StylesHelper.SetHeaderFontStyle(labelHeader);

            foreach (Control c in groupBoxStep1.Controls)
            {
                StylesHelper.SetFontStyle(c);
            }
        }

        /// <summary>
        /// A logo file named in settings wins when it exists; otherwise the bitmap embedded in this
        /// assembly is loaded.
        /// </summary>
        private void LoadDefaultLogoImage()
        {
            String logoPath = Properties.Settings.Default.LogoPath;
            if (File.Exists(logoPath))
            {
                _logo = new Bitmap(logoPath);
            }
            if (_logo == null)
            {
                Assembly a = Assembly.GetExecutingAssembly();
                Stream s = a.GetManifestResourceStream("Evdarex.BatteryStore.UI.Resources.evdarex.bmp");
                _logo = new Bitmap(s);
            }
        }

        /// <summary>
        /// C-Code start sequence: check the analyzer and model, build the C-Code, download it to
        /// index 11, wait 1.5 s, activate it, wait 0.5 s, check _errorCode, call TestBattery, wait
        /// again, check again, then lock the screen with EnableTestProgress. Returns false on each
        /// failure it detects. The pauses run on the UI thread; they leave time for reporting
        /// events, which set _errorCode directly from the analyzer's side.
        /// </summary>
        private bool DownloadTestParameters(TestMethods method)
        {

            if (_c5100 == null)
            {
                UpdateErrorStatus("No C5100 Connected");
                return false;
            }

            if (radioButtonSelectFromDB.Checked == true)
            {
                if (_batteryModel == null)
                {
                    UpdateErrorStatus("No battery model selected");
                    return false;
                }
                _selectedModel = _batteryModel;
            }
            else
            {
                if (_userSpecModel == null)
                {
                    UpdateErrorStatus("No battery model selected");
                    return false;
                }
                // The editable boxes supply the name fields; ManufacturerID and QSMSModelFlag of 0
                // mark the model as a plain C-Code model.
                _userSpecModel.ManufacturerName = txtManufacturer.Text;
                _userSpecModel.ModelName = txtModel.Text;
                _userSpecModel.ManufacturerID = 0;
                _userSpecModel.QSMSModelFlag = 0;
                _selectedModel = _userSpecModel;
            }

            // Starts from the model's stored C-Code and overrides rating, name and target before
            // download.
            CCodeBL ccode = new CCodeBL(_selectedModel.CCode);
            // The rating comes from the txtRating label, not the model. Convert.ToInt16 throws on
            // empty text or values beyond 32767, so the label must hold a number in that range;
            // PopulateBatteryModelInfo fills it.
            int rating = Convert.ToInt16(txtRating.Text);
            ccode.Rating = rating;
            ccode.Name = _selectedModel.ModelName;
            ccode.TargetCapacity = 80;

            _testInProgress = true;
            _errorCode = ErrorCodes.OK;

            AppendTestStatus("Downloading C-Code to C5100");
            // DownloadCCode already retries once, so these two calls allow up to four
            // SetAdapterCCode attempts.
            bool retval = DownloadCCode(11, ccode);
            if (!retval)
            {
                retval = DownloadCCode(11, ccode);
            }
            if (!retval)
            {
                UpdateErrorStatus("Failed to download C-Code");
                return false;
            }

            Thread.Sleep(1500);

            retval = SetActiveCCode(11); // user CCode
            if (!retval)
            {
                retval = SetActiveCCode(11); // user CCode
            }

            // A code at or below QSMS_FORMAT reported during the pause aborts: btnCancel_Click
            // resets the station and the screen before returning false.
            Thread.Sleep(500);
            if (_errorCode <= ErrorCodes.QSMS_FORMAT)
            {
                string statusMsg = "Unable to start battery test.";
                statusMsg = statusMsg + " Error code " + _errorCode.ToString();
                AppendTestStatus(statusMsg);
                ErrorMessageForm.ShowError(statusMsg, "Battery Test");
                btnCancel_Click(null, null);
                return false;
            }
            if (retval)
            {
                // TestBattery shows its own message when the analyzer refuses, so only the
                // post-start error check follows here.
                if (TestBattery(method))
                {
                    Thread.Sleep(500);
                    if (_errorCode <= ErrorCodes.QSMS_FORMAT)
                    {
                        string statusMsg = "Unable to start battery test.";
                        statusMsg = statusMsg + " Error code " + _errorCode.ToString();
                        AppendTestStatus(statusMsg);
                        ErrorMessageForm.ShowError(statusMsg, "Battery Test");
                        btnCancel_Click(null, null);
                        return false;
                    }
                    EnableTestProgress(method);
                }
            }
            else
            {
                ErrorMessageForm.ShowError("Unable to start battery test", "Battery Test");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Locks model selection and notes while a test runs and shows progress. With the 500 ms
        /// animation timer, a maximum of 60 for firmware "0200" is one 30 s sweep, while 44 gives
        /// 22 s.
        /// </summary>
        private void EnableTestProgress(TestMethods method)
        {

            btnCharge.Enabled = false;
            btnCycle.Enabled = false;
            btnTestBattery.Enabled = false;

            groupBoxStep1.Enabled = false;
            gbBatteryIDDetails.Enabled = false;

            AppendTestStatus(string.Format("{0} in progress", method.ToString()));
            progressBarTest.Value = 0;
            progressBarTest.Visible = true;
            if (_c5100.C5100Info.Firmware == "0200")
            {
                progressBarTest.Maximum = 60;
            }
            else
            {
                progressBarTest.Maximum = 44;
            }

            btnCancel.Visible = true;
            btnCancel.Enabled = true;

            // Printing stays disabled until CompleteTest enables it.
            btnPrintReceipt.Enabled = false;

            lblTestType.Text = method.ToString();
            lblTestType.Visible = true;
        }


        /// <summary>
        /// Shows a model and decides which buttons it allows. Null clears the fields and disables
        /// all three. A C-Code model shows its own fields; a QSMS model shows its parsed matrix,
        /// with capacity as the rating. The voltage combo is set only in database mode; in user
        /// mode txtUsermAh_Leave calls this method, and setting the combo there would call back
        /// into it.
        /// </summary>
        private void PopulateBatteryModelInfo(BatteryModel bm)
        {

            CCodeBL ccode = null;

            if (bm == null)
            {
                btnTestBattery.Enabled = false;
                btnCharge.Enabled = false;
                btnCycle.Enabled = false;
                txtManufacturer.Text = "";
                txtChemistry.Text = "";
                txtRating.Text = "";
                txtModel.Text = "";
                return;
            }
            if (bm.QSMSModelFlag == 0)
            {
                ccode = new CCodeBL(bm.CCode);
                txtModel.Text = bm.ModelName;
                txtManufacturer.Text = bm.ManufacturerName;
                txtChemistry.Text = bm.Chemistry;
                txtRating.Text = bm.Rating.ToString();
                // Setting SelectedIndex raises cbVoltage_SelectedIndexChanged, which reaches
                // txtUsermAh_Leave; in database mode that returns at once because the mAh box is
                // disabled.
                if (radioButtonSelectFromDB.Checked == true)
                {
                    if (bm.Voltage == 3.6)
                    {
                        cbVoltage.SelectedIndex = 0;
                    }
                    else if (bm.Voltage == 7.2)
                    {
                        cbVoltage.SelectedIndex = 3;
                    }
                    else
                    {
                        // Voltages other than 3.6 and 7.2 only show this message; the combo keeps
                        // its previous choice.
                        ErrorMessageForm.ShowError("Battery with more than 2 cells are not supported", "Battery Testing");
                    }
                }
            }
            else
            {
                QSMSMatrix qMatrix = new QSMSMatrix();
                qMatrix.Parse(bm.QSMSModelString);

                txtModel.Text = qMatrix.Model;
                txtManufacturer.Text = qMatrix.Manufacturer;
                txtChemistry.Text = bm.Chemistry;
                txtRating.Text = qMatrix.Capacity.ToString();
                if (radioButtonSelectFromDB.Checked == true)
                {
                    // The matrix's maximum charge voltage minus 500 mV picks the combo entry: 4200
                    // gives 3700, index 1. Any value other than 3600, 3700 or 3800 falls back to
                    // index 0.
                    int v = qMatrix.MaxChargeVoltage_mV - 500;
                    if (v == 3600)
                    {
                        cbVoltage.SelectedIndex = 0;
                    }
                    else if (v == 3700)
                    {
                        cbVoltage.SelectedIndex = 1;
                    }
                    else if (v == 3800)
                    {
                        cbVoltage.SelectedIndex = 2;
                    }
                    else
                    {
                        cbVoltage.SelectedIndex = 0;
                    }
                }
            }

            // QSMS models enable all three buttons whatever the rating. C-Code models go by
            // rating: with the default ranges, 1500 mAh enables all three, 2500 enables only
            // Charge and Cycle, and 300 enables none.
            if (bm.QSMSModelFlag > 0)
            {
                btnTestBattery.Enabled = true;
                btnCharge.Enabled = true;
                btnCycle.Enabled = true;
            }
            else
            {
                if (bm.Rating >= _minTestCapacity && bm.Rating <= _maxTestCapacity)
                {
                    btnTestBattery.Enabled = true;
                    btnCharge.Enabled = true;
                    btnCycle.Enabled = true;
                }
                else if (bm.Rating >= _minChargeCapacity && bm.Rating <= _maxChargeCapacity)
                {
                    btnTestBattery.Enabled = false;
                    btnCharge.Enabled = true;
                    btnCycle.Enabled = true;
                }
                else
                {
                    btnTestBattery.Enabled = false;
                    btnCharge.Enabled = false;
                    btnCycle.Enabled = false;
                }

            }

            // ccode is non-null here because it was built in the QSMSModelFlag == 0 branch above.
            // More than one cell disables Test even when the rating is in the test range.
            if (bm.QSMSModelFlag == 0)
            {
                if (ccode.Cells > 1)
                    btnTestBattery.Enabled = false;

            }
        }

        /// <summary>
        /// Writes a C-Code to the given slot, retrying once with a log entry. Throws rather than
        /// returning false when the C-Code or the analyzer is missing; callers check _c5100
        /// beforehand.
        /// </summary>
        private bool DownloadCCode(int idx, CCodeBL ccode)
        {
            if (ccode == null)
            {
                throw new ArgumentNullException("Battery Model C-Code is null");
            }
            if (_c5100 == null)
            {
                throw new Exception("No connected C5100");
            }

            bool retval = _c5100.SetAdapterCCode(idx, ccode);
            if (!retval)
            {
                log.Error("Retry downloading C-Code");
                retval = _c5100.SetAdapterCCode(idx, ccode);
            }


            return retval;
        }

        /// <summary>
        /// Single attempt that logs failure; the callers supply their own retry.
        /// </summary>
        private bool SetActiveCCode(int idx)
        {
            if (_c5100 == null)
            {
                throw new Exception("No connected C5100");
            }

            bool retval = _c5100.SetActiveCCode(idx);
            if (!retval)
            {
                log.Error("Unable to set active C-Code index " + idx.ToString());
            }

            return retval;
        }

        /// <summary>
        /// Off the UI thread it queues UpdateStatus with the text, then queues itself; the second
        /// call runs on the UI thread, where InvokeRequired is false, and shows the dialog. On the
        /// UI thread only the dialog is shown.
        /// </summary>
        private void UpdateErrorStatus(string value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringParameterDelegate(UpdateStatus), value);
                BeginInvoke(new StringParameterDelegate(UpdateErrorStatus), value);
                return;
            }

            ErrorMessageForm.ShowError(value, "Battery Test");

        }

        /// <summary>
        /// Marshals to the UI thread, then colors the result box by a case-insensitive match: "Good
        /// Battery" is lime, "Fair Battery" and "Low Battery" yellow, and any other text red, so a
        /// cancelled record's "Cancel" shows red.
        /// </summary>
        private void UpdateTestResult(string value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringParameterDelegate(UpdateTestResult), value);
                return;
            }

            txtTestResult.Text = value;
            if (txtTestResult.Text.ToUpper() == "GOOD BATTERY")
            {
                txtTestResult.BackColor = Color.Lime;
            }
            else if (txtTestResult.Text.ToUpper() == "FAIR BATTERY" ||
                        txtTestResult.Text.ToUpper() == "LOW BATTERY")
            {
                txtTestResult.BackColor = Color.Yellow;
            }
            else
            {
                txtTestResult.BackColor = Color.Red;
            }
            txtTestResult.Visible = true;
        }

        /// <summary>
        /// Builds the service record from _selectedModel and the form, makes it the active record
        /// before AnalyseBattery, so status events during the start can already complete it, and
        /// starts the analyzer. The equipment fields get "_" placeholders. On success it records
        /// the site info against the record's ServiceID and starts the progress animation.
        /// </summary>
        private bool TestBattery(TestMethods method)
        {

            if (_c5100 == null)
            {
                throw new Exception("No connected C5100");
            }

            ServiceRecord rec = new ServiceRecord();

            rec.StartTime = DateTime.Now;
            rec.EndTime = DateTime.Now;
            rec.StartedOn = 0;
            rec.Manufacturer = _selectedModel.ManufacturerName;
            rec.BatteryModel = _selectedModel.ModelName;
            rec.CapacityRating = _selectedModel.Rating;
            rec.CCode = _selectedModel.CCode;
            rec.EquipmentFirmware = "_";
            rec.EquipmentID = "_";
            rec.EquipmentName = "_";
            rec.EquipmentSerialNo = "_";
            rec.AutoPrint = chkAutoPrint.Checked;

            _activeServiceRecord = rec;

            try
            {
                // The combo box text is in the current culture, which matches how
                // AnalyzeBatteryControl_Load formatted the items. For example, "3.7" gives 3700 mV. A
                // text that will not parse falls back to 3600.
                double v = Convert.ToDouble(cbVoltage.Text, CultureInfo.CurrentCulture);
                rec.VoltageRating = v * 1000;
            }
            catch (Exception)
            {
                log.Error("Unable to convert voltage rating " + cbVoltage.Text);
                rec.VoltageRating = 3600;
            }

            // The key filter only blocks typing once 255 characters are reached, so a paste can
            // still go past it; for example a 300-character note is stored as its first 255.
            if (txtTestNote.Text.Length > 255)
            {
                rec.Note = txtTestNote.Text.Substring(0, 255);
            }
            else
                rec.Note = txtTestNote.Text;

            // Blank user IDs are stored as "N/A".
            if (string.IsNullOrEmpty(txtUserID.Text))
            {
                rec.UserID = "N/A";
            }
            else
                rec.UserID = txtUserID.Text;

            rec.QSMSModel = Convert.ToInt16(_selectedModel.QSMSModelFlag);
            rec.QSMSModelInfo = _selectedModel.QSMSModelString;

            // Half-second pauses around AnalyseBattery leave time for status events to arrive.
            System.Threading.Thread.Sleep(500);

            bool retval = _c5100.AnalyseBattery(rec, method);
            if (retval == true)
            {
                System.Threading.Thread.Sleep(500);

                // If a status event ran CompleteTest during the pause, _testInProgress is already
                // false and the start counts as failed; index 1 is reactivated before returning.
                if (_testInProgress == false)
                {
                    string statusMsg = "Unable to start battery test.";
                    if (_errorCode <= ErrorCodes.QSMS_FORMAT)
                    {
                        statusMsg = statusMsg + " Error code " + _errorCode.ToString();
                    }
                    ErrorMessageForm.ShowError(statusMsg, "Battery Test");
                    retval = SetActiveCCode(1); // universal CCode 
                    return false;
                }

                int siteId = _siteBL.DefaultSite.ID;

                // Copies the default site's info, tags it with the record's ServiceID, sets ID to
                // -1, Default to false and the logo to null, and saves it.
                SiteInfo si = _siteBL.GetSiteInfo(siteId);
                si.ID = -1;
                si.ServiceID = rec.ServiceID;
                si.Default = false;
                si.Logo = null;

                _siteBL.SaveToDatabase(si);

                _testMethod = method;
                // The animation runs until CompleteBatteryTest turns it off.
                timerAnimation.Enabled = true;

                return true;
            }
            else
            {
                // The refused test leaves no active record, so no later station status completes it.
                _activeServiceRecord = null;
                _testInProgress = false;
                ErrorMessageForm.ShowError("Unable to test battery", "Battery Test");
                return false;
            }
        }


        /// <summary>
        /// Picks the path: in user mode the QSMS check box decides, in database mode the selected
        /// model's QSMSModelFlag does, so _batteryModel must be set there. CheckC5100Ready shows
        /// its own reason when it refuses. The log is cleared before each start.
        /// </summary>
        private void btnTestBattery_Click(object sender, EventArgs e)
        {
            if (_c5100 != null)
            {
                if (CheckC5100Ready() == true)
                {
                    txtTestStatus.Text = "";
                    if (this.radioButtonSelectFromDB.Checked == false)
                    {
                        if (this.chkQSMSTest.Checked == false)
                            DownloadTestParameters(TestMethods.Test);
                        else
                            DownloadQSMSTestParameters(TestMethods.Test);
                    }
                    else
                    {
                        if (_batteryModel.QSMSModelFlag == 0)
                            DownloadTestParameters(TestMethods.Test);
                        else
                            DownloadQSMSTestParameters(TestMethods.Test);
                    }
                }
            }
            else
            {
                MessageBox.Show("No C5100 connected", "Battery Test", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// QSMS counterpart of DownloadTestParameters. It parses the model's QSMS string into a
        /// matrix, writes it to QCodeIndex, waits 1.5 s, activates _QSMSDefaultActiveIndex, then
        /// applies the same error checks and pauses around TestBattery before locking the screen.
        /// </summary>
        private bool DownloadQSMSTestParameters(TestMethods method)
        {

            if (_c5100 == null)
            {
                UpdateErrorStatus("No C5100 Connected");
                return false;
            }

            if (radioButtonSelectFromDB.Checked == true)
            {
                if (_batteryModel == null)
                {
                    UpdateErrorStatus("No battery model selected");
                    return false;
                }
                _selectedModel = _batteryModel;
            }
            else
            {
                if (_userSpecModel == null)
                {
                    UpdateErrorStatus("No battery model selected");
                    return false;
                }
                _userSpecModel.ManufacturerName = txtManufacturer.Text;
                _userSpecModel.ModelName = txtModel.Text;
                _userSpecModel.ManufacturerID = 0;
                // A user-specified model sent down this path is marked as QSMS until the C-Code
                // path or a new rating makes it a C-Code model again.
                _userSpecModel.QSMSModelFlag = 1;
                _selectedModel = _userSpecModel;
            }

            if (_selectedModel.QSMSModelFlag == 0)
            {
                UpdateErrorStatus("No QSMS battery model selected");
            }

            int rating = Convert.ToInt16(txtRating.Text);

            _testInProgress = true;
            _errorCode = ErrorCodes.OK;

            QSMSMatrix qMatrix = new QSMSMatrix();
            qMatrix.Parse(_selectedModel.QSMSModelString);

            AppendTestStatus("Downloading Q-Code to C5100");
            // DownloadQSMS retries once inside, so these two calls allow up to four SetQSMSMatrix
            // attempts.
            bool retval = DownloadQSMS(QCodeIndex, qMatrix);  // user Q-Code
            if (!retval)
            {
                retval = DownloadQSMS(QCodeIndex, qMatrix);  // user Q-Code
            }
            if (!retval)
            {
                UpdateErrorStatus("Failed to download Q-Code to C5100");
                return false;
            }

            Thread.Sleep(1500);

            retval = SetActiveCCode(_QSMSDefaultActiveIndex);  // default position for universal CCode
            if (!retval)
            {
                retval = SetActiveCCode(_QSMSDefaultActiveIndex);  // default position for universal CCode
            }

            Thread.Sleep(500);
            if (_errorCode <= ErrorCodes.QSMS_FORMAT)
            {
                string statusMsg = "Unable to start battery test.";
                statusMsg = statusMsg + " Error code " + _errorCode.ToString();
                AppendTestStatus(statusMsg);
                ErrorMessageForm.ShowError(statusMsg, "Battery Test");
                btnCancel_Click(null, null);
                return false;
            }

            // A start that TestBattery reports as failed ends here. Otherwise whether the test
            // started is judged from _errorCode after the pause.
            if (!TestBattery(method))
            {
                return false;
            }

            Thread.Sleep(500);
            if (_errorCode <= ErrorCodes.QSMS_FORMAT)
            {
                string statusMsg = "Unable to start battery test.";
                statusMsg = statusMsg + " Error code " + _errorCode.ToString();
                AppendTestStatus(statusMsg);
                ErrorMessageForm.ShowError(statusMsg, "Battery Test");
                btnCancel_Click(null, null);
                return false;
            }

            EnableTestProgress(method);
            return true;
        }

        /// <summary>
        /// Writes the matrix with a fixed first argument of 1 and the given slot, retrying once;
        /// throws when the matrix or analyzer is missing.
        /// </summary>
        private bool DownloadQSMS(int index, QSMSMatrix m)
        {
            if (m == null)
            {
                throw new ArgumentNullException("Q-Code is null");
            }
            if (_c5100 == null)
            {
                throw new Exception("No connected C5100");
            }

            bool retval = _c5100.SetQSMSMatrix(1, index, m);
            if (!retval)
            {
                log.Error("Retry downloading Q-Code");
                retval = _c5100.SetQSMSMatrix(1, index, m);
            }


            return retval;
        }

        /// <summary>
        /// Checks in order: communication online, firmware not older than the FWVersion setting,
        /// then station state. Refuses with a message at the first failure. The firmware test is a
        /// case-insensitive text comparison, so "0180" against "0200" is older; it orders versions
        /// only when both strings have the same width. Callers make sure _c5100 is set.
        /// </summary>
        private bool CheckC5100Ready()
        {
            if (_c5100.CommStatus == OnlineStatus.Offline)
            {
                ErrorMessageForm.ShowError("C5100 is offline", "Battery Test");
                return false;
            }

            if (string.Compare(_c5100.C5100Info.Firmware, Properties.Settings.Default.FWVersion, true) < 0)
            {
                string msg = string.Format("BatteryStore has detected an outdated firmware version on your C5100.\n");
                msg += string.Format("Newer firmware is required.");
                ErrorMessageForm.ShowError(msg, "Battery Test");

                return false;
            }

            if (_lastState == StationStates.Empty)
            {
                ErrorMessageForm.ShowError("Install Battery Adapter", "Battery Test");
                return false;
            }
            if (_lastState == StationStates.BatteryToTest)
            {
                ErrorMessageForm.ShowError("Remove battery from previous test", "Battery Test");
                return false;
            }

            // Any state other than Ready, for example one not listed above, is reported as no
            // battery detected.
            if (_lastState != StationStates.Ready)
            {
                ErrorMessageForm.ShowError("Battery Not Detected", "Battery Test");
                return false;
            }

            return true;
        }

        private void btnGetPrinterStatus_Click(object sender, EventArgs e)
        {
            GetC5100PrinterStatus();
        }

        /// <summary>
        /// Returns the analyzer's printer status word, or -1 after showing an error when it cannot
        /// be read; PrintTestReceipt treats any negative value as failure.
        /// </summary>
        private int GetC5100PrinterStatus()
        {
            int status = 0;
            bool retVal = _c5100.GetPrinterStatus(ref status);
            if (retVal == true)
            {
                log.Debug("Printer Status = " + status.ToString());
                return status;
            }
            else
            {
                ErrorMessageForm.ShowError("Unable to read printer status from C5100", "C5100 Printer Status");
                return -1;
            }

        }


        /// <summary>
        /// A DefaultReceiptPrinter of 0 prints on the analyzer's printer, after checking it is
        /// online and that its printer is present, online and has paper. Any other value prints
        /// _completedServiceRecord through ServiceReportBL, using the DefaultPrinter setting or the
        /// system default printer when it is blank. With the analyzer path and no analyzer, nothing
        /// happens.
        /// </summary>
        private void PrintTestReceipt()
        {

            int useC5100Printer = Properties.Settings.Default.DefaultReceiptPrinter;

            if (useC5100Printer == 0)
            {
                if (_c5100 != null)
                {
                    if (_c5100.CommStatus == OnlineStatus.Offline)
                    {
                        ErrorMessageForm.ShowError("C5100 is offline", "Battery Test");
                        return;
                    }

                    bool bRetVal = false;
                    int status = GetC5100PrinterStatus();
                    if (status >= 0)
                    {

                        // Bit 0x10 clear gives "not detected", 0x8 clear "not online", and 0x2 set
                        // "paper out". For example, a status of 0x18 prints, while 0x1A stops at
                        // paper out.
                        if ((status & 0x10) == 0)
                        {
                            ErrorMessageForm.ShowError("C5100 printer not detected", "C5100 Print Receipt");
                            return;
                        }
                        if ((status & 0x8) == 0)
                        {
                            ErrorMessageForm.ShowError("C5100 printer not online", "C5100 Print Receipt");
                            return;
                        }
                        if ((status & 0x2) == 0x02)
                        {
                            ErrorMessageForm.ShowError("C5100 printer paper out", "C5100 Print Receipt");
                            return;
                        }
                        bRetVal = _c5100.PrintTestReceipt(C5100PrintMode.PC_Manual);
                    }
                    if (bRetVal == false)
                    {
                        return;
                    }

                }
            }
            else
            {
                if (_completedServiceRecord != null)
                {
                    string printer = Properties.Settings.Default.DefaultPrinter;
                    if (string.IsNullOrEmpty(printer))
                    {
                        PrinterSettings settings = new PrinterSettings();
                        printer = settings.PrinterName;
                    }
                    _serviceReportBL.PrintServiceReport(_completedServiceRecord, true, printer);
                }
            }
        }

        private void btnPrintReceipt_Click(object sender, EventArgs e)
        {
            PrintTestReceipt();
        }

        /// <summary>
        /// The empty branches let Delete, Backspace and arrow keys through always; every other key
        /// is swallowed once the note has 255 characters.
        /// </summary>
        private void txtTestNote_KeyDown(object sender, KeyEventArgs e)
        {

            if (e.KeyCode == Keys.Delete) ;
            else
                if (e.KeyCode == Keys.Back) ;
            else
                if (e.KeyCode == Keys.Up) ;
            else
                    if (e.KeyCode == Keys.Down) ;
            else
                        if (e.KeyCode == Keys.Left) ;
            else
                            if (e.KeyCode == Keys.Right) ;
            else
                                if (txtTestNote.Text.Length >= 255)
                                {
                                    e.Handled = true;
                                    e.SuppressKeyPress = true;
                                }
        }

        /// <summary>
        /// Same dispatch as btnTestBattery_Click, starting a Charge.
        /// </summary>
        private void btnCharge_Click(object sender, EventArgs e)
        {
            if (_c5100 != null)
            {
                if (CheckC5100Ready() == true)
                {
                    txtTestStatus.Text = "";
                    if (this.radioButtonSelectFromDB.Checked == false)
                    {
                        if (this.chkQSMSTest.Checked == false)
                            DownloadTestParameters(TestMethods.Charge);
                        else
                            DownloadQSMSTestParameters(TestMethods.Charge);
                    }
                    else
                    {
                        if (_batteryModel.QSMSModelFlag == 0)
                            DownloadTestParameters(TestMethods.Charge);
                        else
                            DownloadQSMSTestParameters(TestMethods.Charge);
                    }
                }
            }
            else
            {
                ErrorMessageForm.ShowError("No C5100 connected", "Battery Test");
            }

        }

        /// <summary>
        /// Same dispatch as btnTestBattery_Click, starting a Cycle.
        /// </summary>
        private void btnCycle_Click(object sender, EventArgs e)
        {
            if (_c5100 != null)
            {
                if (CheckC5100Ready() == true)
                {
                    txtTestStatus.Text = "";
                    if (this.radioButtonSelectFromDB.Checked == false)
                    {
                        if (this.chkQSMSTest.Checked == false)
                            DownloadTestParameters(TestMethods.Cycle);
                        else
                            DownloadQSMSTestParameters(TestMethods.Cycle);
                    }
                    else
                    {
                        if (_batteryModel.QSMSModelFlag == 0)
                            DownloadTestParameters(TestMethods.Cycle);
                        else
                            DownloadQSMSTestParameters(TestMethods.Cycle);
                    }
                }
            }
            else
            {
                ErrorMessageForm.ShowError("No C5100 connected", "Battery Test");
            }
        }

        /// <summary>
        /// Runs on the thread raising the event. During a test it keeps the latest negative code
        /// for the download checks; when idle it resets to OK, so codes reported outside a test do
        /// not abort the next start.
        /// </summary>
        private void _c5100_C5ReportingEvent(object sender, ReportEventArgs e)
        {
            if (_testInProgress == true)
            {
                if (e.EventCode < 0)
                {
                    log.Debug("Error code = " + e.EventCode.ToString());
                    AppendTestStatus("Error code = " + e.EventCode.ToString());
                    _errorCode = e.EventCode;
                }
            }
            else
            {
                _errorCode = ErrorCodes.OK;
            }
        }

        /// <summary>
        /// Finishes only for a test this control started and only when the event carries a record.
        /// </summary>
        private void _c5100_C5TestCompletedEvent(object sender, TestCompleteEventArgs e)
        {
            if (_testInProgress == true)
            {
                ServiceRecord rec = e.Record;
                if (rec != null)
                {
                    CompleteBatteryTest(rec);
                }
            }
        }

        /// <summary>
        /// Stops the animation, marks the analyzer idle and, given a record, keeps it for printing
        /// and shows its result. StopBatteryTest may pass null, which only stops the animation and
        /// idles the analyzer.
        /// </summary>
        private void CompleteBatteryTest(ServiceRecord rec)
        {
            timerAnimation.Enabled = false;
            _c5100.CurrentTest = TestMethods.Idle;
            if (rec != null)
            {
                _completedServiceRecord = rec;
                UpdateTestResult(rec.TestResult);
            }
        }

        private void PromptRemoveBattery()
        {
            string msg = "Remove battery from C5100";
            MessageBox.Show(msg, "Battery Test", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
        }

        /// <summary>
        /// Exceptions are logged here rather than passed back to the analyzer's code that raised
        /// the event.
        /// </summary>
        private void _c5100_C5StationStatusChangedEvent(object sender, StationStatusEventArgs e)
        {
            try
            {
                ProcessStationStatus(e.ID, e.Status);
            }
            catch (Exception e1)
            {
                log.Error("Unable to process station status event", e1);
            }
        }

        /// <summary>
        /// Two independent checks on each event. A change of state either finishes the test, resets
        /// the screen for a removed battery, or handles an inserted one. A change of status during
        /// a test finishes it on ERROR, COMPLETE_OK, LOW_CHARGE or INSERT_BATTERY. Invoke waits for
        /// the UI thread, and CompleteTest clears the active record and _testInProgress, so one
        /// event cannot finish a test twice. For example, a move to Empty with TEST_COMPLETE
        /// completes the test, and the status check then skips because no test is in progress.
        /// </summary>
        private void ProcessStationStatus(string name, StationStatus status)
        {
            C5StationStatus cStatus = (C5StationStatus)status.Status;
            if (_lastState != (StationStates)status.State)
            {
                log.Debug("State=" + ((StationStates)status.State).ToString());
                log.Debug("Status=" + cStatus.ToString());
                // _c5100Status is updated only further down, so a CompleteTest invoked from this
                // switch still sees the previous status when it decides whether to look for LOW
                // CHARGE.
                _lastState = (StationStates)status.State;

                switch (_lastState)
                {
                    case StationStates.Empty:
                    case StationStates.System:
                    case StationStates.PreparingAdapter:
                    case StationStates.EmptyAdapter:
                        if (cStatus == C5StationStatus.TEST_COMPLETE || cStatus == C5StationStatus.TEST_ERROR)
                        {
                            if (_activeServiceRecord != null)
                            {
                                Invoke(new MethodInvoker(CompleteTest));
                            }
                        }
                        else if (_errorCode < ErrorCodes.TIMEOUT_ERROR && _testInProgress == true && _activeServiceRecord != null)
                        {
                            Invoke(new MethodInvoker(CompleteTest));
                        }
                        else
                        {
                            Invoke(new MethodInvoker(ProcessBatteryRemoved));
                        }
                        break;
                    case StationStates.Ready:
                        // An unsuitable battery ends a started test first; the screen is then
                        // always refreshed for the inserted battery.
                        if (cStatus == C5StationStatus.BATTERY_UNSUITABLE && _activeServiceRecord != null)
                        {
                            Invoke(new MethodInvoker(CompleteTest));
                        }
                        Invoke(new MethodInvoker(ProcessBatteryInserted));
                        break;
                    default:
                        break;
                }
            }

            if (_c5100Status != (C5StationStatus)status.Status)
            {
                _c5100Status = (C5StationStatus)status.Status;
                if (_testInProgress == true)
                {
                    switch (_c5100Status)
                    {
                        case C5StationStatus.ERROR:
                        case C5StationStatus.COMPLETE_OK:
                        case C5StationStatus.LOW_CHARGE:
                        case C5StationStatus.INSERT_BATTERY:
                            if (_activeServiceRecord != null)
                            {
                                Invoke(new MethodInvoker(CompleteTest));
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the screen to its idle layout: hides progress, result, Cancel and Finish,
        /// disables Print, re-enables inputs and drops the active record. It is shared by Cancel,
        /// Finish, station changes and ProcessBatteryInserted.
        /// </summary>
        private void ProcessBatteryRemoved()
        {

            txtTestStatus.Text = "";
            progressBarTest.Visible = false;
            lblTestType.Visible = false;
            txtTestResult.Text = " ";
            txtTestResult.Visible = false;
            btnCancel.Visible = false;
            btnPrintReceipt.Enabled = false;
            btnFinish.Visible = false;

            btnTestBattery.Enabled = true;
            btnCharge.Enabled = true;
            btnCycle.Enabled = true;
            groupBoxStep1.Enabled = true;
            gbBatteryIDDetails.Enabled = true;
            _activeServiceRecord = null;
            // This re-validates the selected model or the user rating so the buttons reflect the
            // current entry rather than being left all enabled.
            if (radioButtonSelectFromDB.Checked)
            {
                PopulateBatteryModelInfo(_batteryModel);
            }
            // Returns at once in database mode because the mAh box is disabled there.
            txtUsermAh_Leave(null, null);
        }

        /// <summary>
        /// A still-visible result means the last test's screen was never reset, so it is cleared
        /// before the new battery is handled. UpdateSelectionOptions then recomputes the buttons
        /// for the current model or rating.
        /// </summary>
        private void ProcessBatteryInserted()
        {
            AppendTestStatus("Battery detected");
            if (txtTestResult.Visible == true)
            {
                ProcessBatteryRemoved();
            }

            txtTestStatus.Visible = true;
            int ratingCapacity = 0;

            try
            {
                ratingCapacity = Convert.ToInt32(txtRating.Text);
            }
            catch (FormatException)
            {
            }

            UpdateSelectionOptions();

            groupBoxStep1.Enabled = true;
            gbBatteryIDDetails.Enabled = true;
        }


        /// <summary>
        /// Any exception from the dialog or from filling the fields is logged and shown instead of
        /// escaping the click.
        /// </summary>
        private void buttonSelectbattery_Click(object sender, EventArgs e)
        {
            try
            {
                SelectBatteryModel();
            }
            catch (Exception e1)
            {
                log.Error("Failed to select a batrtery model", e1);
                MessageBox.Show("Failed to select a battery model", "Battery Test", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The dialog is limited to the charge range and cell count. OK replaces _batteryModel and
        /// refreshes the fields and buttons; any other result keeps the previous model.
        /// </summary>
        private void SelectBatteryModel()
        {

            using (BatteryModelSelectForm selForm = new BatteryModelSelectForm())
            {
                selForm.MaxRatingCapacity = _maxChargeCapacity;
                selForm.MinRatingCapacity = _minChargeCapacity;
                selForm.MaxCellCount = _cellCount;

                DialogResult res = selForm.ShowDialog();
                if (res == DialogResult.OK)
                {
                    _batteryModel = selForm.SelectedModel;
                    if (_batteryModel.QSMSModelFlag == 0)
                    {
                        log.Debug("Selected C-Code=" + _batteryModel.CCode);
                    }
                    else
                    {
                        log.Debug("Selected QSMS Model=" + _batteryModel.QSMSModelString);
                    }
                    PopulateBatteryModelInfo(_batteryModel);
                }
            }
        }

        private void radioButtonSelectFromDB_CheckedChanged(object sender, EventArgs e)
        {
            UpdateSelectionOptions();
        }

        /// <summary>
        /// Choosing user mode resets the voltage to 3.6 V. The resulting txtUsermAh_Leave call can
        /// return early because the mAh box is enabled only in UpdateSelectionOptions, which then
        /// calls it explicitly. Switching radios raises CheckedChanged on both buttons, so this
        /// refresh runs twice.
        /// </summary>
        private void radioButtonUserSpecify_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButtonUserSpecify.Checked == true)
            {
                cbVoltage.SelectedIndex = 0;
            }
            UpdateSelectionOptions();
        }

        /// <summary>
        /// Enables the inputs of the chosen mode and recomputes fields and buttons. User mode
        /// rebuilds from the typed rating by calling txtUsermAh_Leave after first showing the
        /// previous user model, or clearing the fields when none exists yet; database mode shows
        /// _batteryModel.
        /// </summary>
        private void UpdateSelectionOptions()
        {
            buttonSelectbattery.Enabled = radioButtonSelectFromDB.Checked;

            txtUsermAh.Enabled = radioButtonUserSpecify.Checked;
            txtManufacturer.ReadOnly = radioButtonSelectFromDB.Checked;
            txtModel.ReadOnly = radioButtonSelectFromDB.Checked;
            cbVoltage.Enabled = !radioButtonSelectFromDB.Checked;

            if (radioButtonUserSpecify.Checked == true)
            {
                int s = 0;
                if (_userSpecModel != null)
                {
                    s = _userSpecModel.Rating;
                }
                PopulateBatteryModelInfo(_userSpecModel);
                if (s > 0)
                {
                    txtRating.Text = s.ToString();
                }
                txtUsermAh.Focus();
                txtUsermAh_Leave(null, null);
            }
            else
            {
                if (radioButtonSelectFromDB.Checked)
                {
                    PopulateBatteryModelInfo(_batteryModel);
                }
            }
        }

        /// <summary>
        /// Return applies the rating at once. Editing and arrow keys and digit keys, top row and
        /// keypad, pass; every other key is swallowed.
        /// </summary>
        private void txtUsermAh_KeyDown(object sender, KeyEventArgs e)
        {

            if (!txtUsermAh.Enabled)
                return;


            if (e.KeyCode == Keys.Return)
            {
                txtUsermAh_Leave(sender, null);
                return;
            }
            if (e.KeyCode == Keys.Delete) ;
            else
                if (e.KeyCode == Keys.Back) ;
            else
                if (e.KeyCode == Keys.Up) ;
            else
                    if (e.KeyCode == Keys.Down) ;
            else
                        if (e.KeyCode == Keys.Left) ;
            else
                            if (e.KeyCode == Keys.Right) ;
            else
                                if ((e.KeyValue >= 0x30) && (e.KeyValue <= 0x39)) ;
            else
                                    if ((e.KeyCode >= Keys.NumPad0) && (e.KeyCode <= Keys.NumPad9)) ;
            else
                                    {
                                        e.Handled = true;
                                        e.SuppressKeyPress = true;
                                    }

        }

        /// <summary>
        /// Rebuilds _userSpecModel from the box and the voltage combo and re-runs the button logic.
        /// It is called on leave, each key release, Return, voltage change and screen resets, and
        /// does nothing while the box is disabled, as in database mode. Text that will not parse
        /// counts as 0 and so fails the range check.
        /// </summary>
        private void txtUsermAh_Leave(object sender, EventArgs e)
        {
            try
            {

                if (!txtUsermAh.Enabled)
                    return;

                int capacity = 0;
                if (_userSpecModel == null)
                {
                    _userSpecModel = new BatteryModel();
                }
                try
                {
                    capacity = Convert.ToInt32(txtUsermAh.Text);
                }
                catch (Exception)
                {

                }

                // With the default 500–10000 range, typing "1500" flags an error while the text
                // reads "1" or "15" or "150", disables all three buttons, and clears once "1500"
                // is reached. Refocusing keeps the user in the box.
                if (capacity < _minChargeCapacity || capacity > _maxChargeCapacity)
                {
                    errorProvider1.SetError(txtUsermAh, string.Format("Rating must be between {0} and {1} mAh", _minChargeCapacity, _maxChargeCapacity));
                    txtUsermAh.Focus();
                    btnTestBattery.Enabled = false;
                    btnCharge.Enabled = false;
                    btnCycle.Enabled = false;

                    return;
                }

                errorProvider1.SetError(txtUsermAh, "");

                _userSpecModel.Rating = capacity;
                _userSpecModel.Chemistry = "Li";
                // Indices 1 and 2 (3.7 and 3.8 V) also take the single-cell default, so the
                // model's Voltage comes from the C-Code while TestBattery records the combo's text
                // as the voltage rating.
                if (cbVoltage.SelectedIndex == 3)
                {
                    // 7.2 V
                    _userSpecModel.CCode = CCodeBL.DefaultCCode2Cells;
                }
                else
                {
                    // 3.6V
                    _userSpecModel.CCode = CCodeBL.DefaultCCode;
                }
                _userSpecModel.Rating = capacity;

                CCodeBL ccode = new CCodeBL(_userSpecModel.CCode);
                _userSpecModel.Voltage = ccode.Voltage;
                // Resets the QSMS mark that DownloadQSMSTestParameters may have set on this model.
                _userSpecModel.QSMSModelFlag = 0;

                PopulateBatteryModelInfo(_userSpecModel);
            }
            catch (Exception e1)
            {
                log.Error("Error setting user mAh rating", e1);
            }
        }

        private void btnPrintReport_Click(object sender, EventArgs e)
        {
            if (_completedServiceRecord != null)
            {
                string printer = Properties.Settings.Default.DefaultPrinter;
                if (string.IsNullOrEmpty(printer))
                {
                    PrinterSettings settings = new PrinterSettings();
                    printer = settings.PrinterName;
                }
                _serviceReportBL.PrintServiceReport(_completedServiceRecord, true, printer);
            }

        }


        /// <summary>
        /// Prints a given record through ServiceReportBL with a second argument of false and an
        /// empty printer name, returning its result; a null record throws.
        /// </summary>
        public bool PrintReport(ServiceRecord sr)
        {
            if (sr == null)
            {
                throw new ArgumentNullException("Service record is null");
            }
            return _serviceReportBL.PrintServiceReport(sr, false, "");
        }


        /// <summary>
        /// Marshals to the UI thread and appends a timestamped, tab-separated line by rewriting the
        /// whole log text.
        /// </summary>
        private void AppendTestStatus(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new StringParameterDelegate(AppendTestStatus), message);
                return;
            }
            txtTestStatus.Text = txtTestStatus.Text + DateTime.Now.ToLocalTime() + "\t" + message + "\n";
        }

        /// <summary>
        /// Also called with null arguments by the download methods when the analyzer reports an
        /// error after a start.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            StopBatteryTest();
            ProcessBatteryRemoved();
            btnCancel.Enabled = false;
        }

        /// <summary>
        /// Resets the station, marks any active record "Cancel" and has the analyzer complete it,
        /// then shows it through CompleteBatteryTest. When called from btnCancel_Click, the
        /// following ProcessBatteryRemoved hides that result again, but the cancelled record
        /// remains in _completedServiceRecord.
        /// </summary>
        private void StopBatteryTest()
        {
            if (_c5100 != null)
            {
                _c5100.ResetStation();
            }

            if (_activeServiceRecord != null)
            {
                _activeServiceRecord.TestResult = "Cancel";
                _c5100.CompleteServiceRecord();
            }

            CompleteBatteryTest(_activeServiceRecord);
            _activeServiceRecord = null;
        }

        /// <summary>
        /// Runs on the UI thread and needs a non-null _activeServiceRecord, which every caller
        /// checks. It has the analyzer complete the test, clears the in-progress flag so later
        /// events are ignored, writes the result, fault and cycle capacity to the log, enables
        /// Print and Finish, auto-prints when asked, and clears the active record.
        /// </summary>
        private void CompleteTest()
        {
            bool isLowCharge = false;
            String displayVar1 = "";
            String displayVar2 = "";

            // Only a COMPLETE_OK status leads to reading the display; a first line of "LOW CHARGE"
            // marks the battery as low on charge.
            if (_c5100Status == C5StationStatus.COMPLETE_OK)
            {
                if (_c5100.GetDisplayData(ref displayVar1, ref displayVar2) == true)
                {
                    if (displayVar1.Trim() == "LOW CHARGE")
                    {
                        isLowCharge = true;
                    }
                }
            }

            this.C5100.CompleteTest();
            _testInProgress = false;

            btnCancel.Visible = false;
            progressBarTest.Visible = false;
            lblTestType.Visible = false;

            AppendTestStatus("Test result: " + _activeServiceRecord.TestResult);
            if (_errorCode < 0)
            {
                AppendTestStatus("Error:" + _errorCode.ToString());
            }
            if (_activeServiceRecord.FaultCode != "N/A")
            {
                AppendTestStatus("Fault: " + _activeServiceRecord.FaultCode);
            }
            if (_activeServiceRecord.TestType == TestMethods.Cycle.ToString())
            {
                // A cycle that ended as "N/A" or "Cancel" has no capacity to show.
                if (_activeServiceRecord.TestResult == "N/A" || _activeServiceRecord.TestResult == "Cancel")
                {
                    AppendTestStatus("Capacity: N/A");
                }
                else
                {
                    AppendTestStatus("Capacity: " + _activeServiceRecord.Capacity.ToString() + " %");
                }
            }
            AppendTestStatus("Test result saved");

            btnPrintReceipt.Enabled = true;
            btnFinish.Visible = true;


            if (_activeServiceRecord.AutoPrint == true)
            {
                AppendTestStatus("Printing test record");
                string printer = Properties.Settings.Default.DefaultPrinter;
                if (string.IsNullOrEmpty(printer))
                {
                    PrinterSettings settings = new PrinterSettings();
                    printer = settings.PrinterName;
                }
                _serviceReportBL.PrintServiceReport(_activeServiceRecord, true, printer);
            }

            // The low-charge hint applies only to Test runs. It goes through tmrMessage, so the
            // message box opens from a later tick rather than while the station-status thread
            // waits inside Invoke.
            if (isLowCharge == true && _activeServiceRecord.TestType == TestMethods.Test.ToString())
            {
                tmrMessage.Enabled = true;
            }
            _activeServiceRecord = null;
        }

        private void ShowLowChargeMessage()
        {
            ErrorMessageForm.ShowInfo("State-Of-Charge less than 40%\nPlease charge battery for 20 min and retest", "Battery Test");
        }

        #region Animation

        /// <summary>
        /// Adds one step every 500 ms. At the maximum a Test stops with a full bar, while Charge
        /// and Cycle wrap to zero and keep cycling until CompleteBatteryTest disables the timer;
        /// with 44 steps, one sweep takes 22 s.
        /// </summary>
        private void timerAnimation_Tick(object sender, EventArgs e)
        {
            progressBarTest.Value = progressBarTest.Value + 1;
            if (progressBarTest.Value == progressBarTest.Maximum)
            {
                if (_testMethod == TestMethods.Test)
                {
                    timerAnimation.Enabled = false;
                }
                else
                {
                    progressBarTest.Value = 0;
                }
            }

        }

        #endregion

        /// <summary>
        /// Resets the screen, then, when the analyzer is online, asks it to release the battery in
        /// Normal mode and, 0.5 s later, in Forced mode. Offline shows an error; any exception is
        /// logged.
        /// </summary>
        private void btnFinish_Click(object sender, EventArgs e)
        {
            try
            {
                ProcessBatteryRemoved();
                btnFinish.Visible = false;
                if (_c5100 != null)
                {
                    if (_c5100.CommStatus == OnlineStatus.Online)
                    {
                        _c5100.ForceRemoveBattery(AdapterMode.Normal);
                        System.Threading.Thread.Sleep(500);
                        _c5100.ForceRemoveBattery(AdapterMode.Forced);
                    }
                    else
                    {
                        ErrorMessageForm.ShowError("C5100 is offline", "Battery Test");
                        return;
                    }
                }
            }
            catch (Exception e1)
            {
                log.Error("Error in FInish button event", e1);
            }
        }

        /// <summary>
        /// Caps typed user IDs at 10 characters while still allowing Delete, Backspace and arrow
        /// keys.
        /// </summary>
        private void txtUserID_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                if ((e.KeyCode != Keys.Delete) && (e.KeyCode != Keys.Back) &&
                    (e.KeyCode != Keys.Up) && (e.KeyCode != Keys.Down) &&
                    (e.KeyCode != Keys.Left) && (e.KeyCode != Keys.Right))
                {
                    if (txtUserID.Text.Length >= 10)
                    {
                        e.Handled = true;
                        e.SuppressKeyPress = true;
                    }
                }
            }
            catch (Exception e1)
            {
                log.Error("Error in UserID keydown event", e1);
            }
        }

        /// <summary>
        /// Re-validates on every key release, so buttons and the error icon follow the text as it
        /// is typed.
        /// </summary>
        private void txtUsermAh_KeyUp(object sender, KeyEventArgs e)
        {
            txtUsermAh_Leave(sender, null);
        }

        /// <summary>
        /// Disables itself before showing the message, so the low-charge hint appears once per
        /// CompleteTest; with no interval set, it fires after the Windows Forms default of 100 ms.
        /// </summary>
        private void tmrMessage_Tick(object sender, EventArgs e)
        {
            tmrMessage.Enabled = false;
            ShowLowChargeMessage();
        }

        /// <summary>
        /// A new voltage selects a different default C-Code for a typed rating; in database mode
        /// the call does nothing because the mAh box is disabled.
        /// </summary>
        private void cbVoltage_SelectedIndexChanged(object sender, EventArgs e)
        {
            txtUsermAh_Leave(null, null);
        }

        /// <summary>
        /// Asks the analyzer to end its current step when one is attached.
        /// </summary>
        private void btnEndStep_Click(object sender, EventArgs e)
        {
            if (_c5100 != null)
            {
                _c5100.ForceEndStep();
            }
        }
    }
}
