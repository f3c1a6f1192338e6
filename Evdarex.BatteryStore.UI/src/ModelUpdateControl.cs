/*
 * Imports battery models into the battery store, either from a local configuration file the user
 * picks or from two files downloaded over HTTP, and shows progress in a status box. Button
 * handlers on the UI thread check the input, ask for confirmation, disable buttons and start a
 * fresh background thread. That thread parses the file line by line and passes each accepted
 * Li-ion model to BatteryModelsBL. It sends status text and the final button reset back to the UI
 * thread through BeginInvoke or Invoke. The worker and the UI share _stopFlag, _updating and the
 * updated/added counters. A web update first needs a license key, which is read from or saved to
 * the current user's registry and checked by decrypting it into an expiry day count.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using System.Net;
using Evdarex.C5100.Communication;
using Microsoft.Win32;
using System.Threading;

namespace Evdarex.BatteryStore.UI
{
   /// <summary>
    /// Battery models update control
    /// </summary>
    public class ModelUpdateControl : BaseUserControl
    {
        /// <summary>
        /// Thread for background update
        /// </summary>
        Thread _workerThread;

        /// <summary>
        /// Flag to stop background worker
        /// </summary>
        bool _stopFlag = false;

        /// <summary>
        /// Backgroung updating states
        /// </summary>
        bool _updating = false;
        /// <summary>
        /// Totals reported when an update ends. DoBMUpdateFile assigns them and
        /// ProcessQSMSUpdateFile adds to them, so a web update that runs both parsers reports the
        /// sum.
        /// </summary>
        int _updated = 0;
        int _added = 0;

        /// <summary>
        /// License expiration state
        /// </summary>
        DateTime _validYear;

        /// <summary>
        /// Logger: BaseUserControl's
        /// </summary>
        log4net.ILog log { get { return m_log; } }


        #region UI controls
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.GroupBox groupBoxSettings;
        private System.Windows.Forms.GroupBox groupBoxBackup;
        /// <summary>
        /// Read-only in the designer, so its text changes only through the browse dialog or the
        /// saved FileUpdateURL setting. The worker threads read it as the file to import.
        /// </summary>
        private System.Windows.Forms.TextBox txtModelPath;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// Its Checked state is passed to the parsers as the overwrite flag. The designer checks
        /// radioButtonOnlyNew by default, so updates add new models only unless the user switches.
        /// </summary>
        private System.Windows.Forms.RadioButton radioButtonAddOverwrite;
        private System.Windows.Forms.RadioButton radioButtonOnlyNew;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.Button btnUpdateModel;
        private Button btnCancel;
        private GroupBox groupBoxWebUpdate;
        private Button btnWebUpdate;
        private TextBox txtStatus;
        private Label lblSubscriptionKey;
        private LinkLabel txtChangeSubscriptionKey;
        #endregion // UI controls

        /// <summary>
        /// Pathname for locating web update file
        /// </summary>
        string _updateFolder = "";

        /// <summary>
        /// CTor
        /// </summary>
        public ModelUpdateControl()
        {

            // This code never starts the thread created here. Each update replaces _workerThread
            // with a new one, because a Thread object can be started only once. IsBackground lets
            // the process exit without waiting for it.
            InitializeComponent();
            _workerThread = new Thread(DoFileUpdate);
            _workerThread.IsBackground = true; 
        }

        /// <summary>
        /// Check if control can be closed
        /// </summary>
        /// <returns></returns>
        public override bool CanClose()
        {
            // Refuses to close while a worker is importing. The worker sets _updating itself and
            // clears it only after its final Invoke has returned.
            if (_updating)
                return false;
            return base.CanClose();
        }

        /// <summary>
        /// Save current settings
        /// </summary>
        public void SaveSettings()
        {

            // Persists the current path under FileUpdateURL so LoadSetings can restore it. It is
            // called after a file import and after a browse selection that points to an existing
            // file.
            BatteryStore.UI.Properties.Settings.Default.FileUpdateURL = txtModelPath.Text;
            BatteryStore.UI.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Load saved settings
        /// </summary>
        public void LoadSetings()
        {
            // Restores the last path. The Update button is enabled only if that file still exists,
            // so a moved or deleted file leaves it disabled until the user browses again.
            txtModelPath.Text = BatteryStore.UI.Properties.Settings.Default.FileUpdateURL;
            openFileDialog1.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            btnUpdateModel.Enabled = ValidateModelFile(txtModelPath.Text);
            // The label reflects the stored key. A missing or unreadable registry value, or a key
            // that ValidateCode rejects, shows the no-key text; otherwise _validYear, set by
            // ValidateCode, drives the expiry text.
            string access = GetAccessCodeFromRegistry();
            string codename = "";
            if ((string.IsNullOrEmpty(access)) || (!ValidateCode(access, ref codename)))
                lblSubscriptionKey.Text = "No license key found";
            else
            {
                // subscription decoded
                if (_validYear.Year > 9999)
                    lblSubscriptionKey.Text = "Invalid license key";
                else if (DateTime.Now < _validYear)
                {
                    // subscription is fine
                    lblSubscriptionKey.Text = string.Format("Battery model update support will expire on {0}", _validYear.ToShortDateString());
                }
                else
                    lblSubscriptionKey.Text = string.Format("Battery model update support expired on {0}", _validYear.ToShortDateString());
            }
        }


        private void ModelUpdateControl_Load(object sender, EventArgs e)
        {
            // Runs when the control loads and fills in the path, the Update button state and the
            // license label.
            LoadSetings();
        }

        /// <summary>
        /// Follows the same flow as btnUpdateModel_Click, but writes the exception to the log and
        /// shows the message without exception details.
        /// </summary>
        private void btnUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateBatteryModels();
            }
            catch (Exception ex)
            {
                log.Error("Unable to update battery models", ex);
                ErrorMessageForm.ShowError("Unable to update battery models", "Battery Models");
            }
        }


        /// <summary>
        /// Update battery models from file
        /// </summary>
        private void UpdateBatteryModels()
        {
            // Existence is checked again at click time because the file may have been removed
            // since it was chosen.
            if (!ValidateModelFile(txtModelPath.Text))
            {
                ErrorMessageForm.ShowError("Invalid models configuration file", "Battery Models");
                return;
            }
            DialogResult dr = ErrorMessageForm.ShowQuestion("Update battery models?", "Update Battery Models", MessageBoxButtons.OKCancel);
            if (dr == DialogResult.OK)
            {
                // Each run needs a new thread. Flags and buttons are reset before Start, so the
                // worker sees _stopFlag as false and only Stop is usable until CompleteModelUpdate
                // runs. Browse stays enabled here, unlike in the web update.
                _workerThread = new Thread(DoFileUpdate);
                _workerThread.IsBackground = true;
                _stopFlag = false;
                btnUpdateModel.Enabled = false;
                btnWebUpdate.Enabled = false;
                btnCancel.Enabled = true;
                _workerThread.Start();
            }

        }

        /// <summary>
        /// Validate models configuration file
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        bool ValidateModelFile(string filename)
        {
            // True only for a non-empty path to an existing file. Content and extension are not
            // checked here; DoFileUpdate later chooses the parser by extension.
            return (!(string.IsNullOrEmpty(filename)) && (File.Exists(filename)));
        }

        /// <summary>
        /// File update thread
        /// </summary>
        private void DoFileUpdate()
        {
            // Runs on the worker thread. The lower-cased extension picks the parser: .cfg goes to
            // DoBMUpdateFile, .qcfg goes to ProcessQSMSUpdateFile, and any other extension only
            // reports failure.
            bool insert = radioButtonAddOverwrite.Checked;
            _updating = true;
            string ext = Path.GetExtension(txtModelPath.Text).ToLower();
            if (ext == ".cfg")
            {
                DoBMUpdateFile(txtModelPath.Text, insert);
                UpdateLog(string.Format("{0} models updated. {1} models added", _updated.ToString(), _added.ToString()));
                SaveSettings();
            }
            else if (ext == ".qcfg")
            {
                // ProcessQSMSUpdateFile adds to the counters instead of assigning them, so they
                // are zeroed first. The .cfg branch needs no reset because DoBMUpdateFile assigns
                // them.
                _updated = _added = 0;
                ProcessQSMSUpdateFile(txtModelPath.Text, insert);
                UpdateLog(string.Format("{0} models updated. {1} models added", _updated.ToString(), _added.ToString()));
                SaveSettings();
            }
            else
                UpdateLog("Unable to update battery models");
            
            // Invoke blocks until the buttons are restored on the UI thread. _updating is cleared
            // only afterwards, so CanClose keeps refusing until then.
            Invoke(new MethodInvoker(CompleteModelUpdate));
            _updating = false;
        }

        /// <summary>
        /// Update with bsmodels.cfg file, 
        /// </summary>
        /// <param name="path"></param>
        /// <param name="overwrite"></param>
        /// <returns></returns>
        bool DoBMUpdateFile(string path, bool overwrite)
        {
            // extract battery models from bsmodels.cfg and import them to the battery store
            if (string.IsNullOrEmpty(path))
                return false;
            // Returns false for a missing file and when reading or importing throws. It returns
            // true after a full pass, and also after a stop request, in which case the counters
            // cover only the lines handled so far.
            if (!File.Exists(path))
                return false;

            StreamReader sourceStream = null;
            char[] tab = { '\t' };
            string line;
            int nUpdated = 0;
            int nAdded = 0;
            int result = 0;
            BatteryModelsBL modelsBL = new BatteryModelsBL();
            try
            {
                sourceStream = new StreamReader(path);

                // _stopFlag is polled once per line, so Stop takes effect between lines and models
                // already written stay in the store.
                while (!sourceStream.EndOfStream && !_stopFlag)
                {
                    line = sourceStream.ReadLine();
                    // Only lines beginning with model are considered; all other lines are skipped.
                    if (line.StartsWith("model"))
                    {
                        string[] fields = line.Split(tab);
                        // A line must split on tabs into exactly 14 fields, as in the sample
                        // below. Fields 3, 4, 7 and 11 hold manufacturer, model name, charge code
                        // and QSMS curve; any other field count ignores the line.
                        if (fields.Length == 14)
                        {
                            // model  Acer M1  NiCd 40Ah I800 [48P40VD0].40LVD  4   0   0   0   0   0   0   50  0.85    5
                            string code = fields[7];           // code [48P40DV]
                            string man = fields[3];             // manufacturer
                            string model = fields[4];           // model name
                            // do we have QSMS curve for this model
                            string qsms = fields[11];           // QSMS curve
                            // parse qsms matrix
                            QSMSMatrix matrix = new QSMSMatrix();
                            // When the curve field parses as a QSMS matrix, the stored model name
                            // gets ModelNameQsmsSuffix and the curve is saved with the model
                            // through the six-argument overload. Otherwise the plain overload is
                            // used.
                            bool isQsms = matrix.Parse(qsms);
                            // update model name in case it is QSMS
                            if (isQsms)
                                model += BatteryModelsBL.ModelNameQsmsSuffix;
                            // A charge code must be non-empty, start with the character 4 and be 7
                            // or 18 characters long, like the 7-character sample in the comment
                            // above. Any other code skips the line.
                            if (code != "" && code.StartsWith("4"))
                            {
                                // retrive charge code fields
                                if ((code.Length == 18) || (code.Length == 7))
                                {
                                    // Only codes whose battery type is Li-ion with a voltage of at
                                    // most 7.2 are written. A 7.4 V Li-ion pack or any other
                                    // chemistry is skipped without a status line.
                                    CCodeBL cCode = new CCodeBL(code);
                                    if (cCode != null)
                                        if ((cCode.BatteryType == (int)BatteryTypes.LiIon) && (cCode.Voltage <= 7.2))
                                        {
                                            if (isQsms)
                                            {
                                                result = modelsBL.UpdateBatteryModel(man, model, " ", cCode, qsms, overwrite);
                                            }
                                            else
                                                result = modelsBL.UpdateBatteryModel(man, model, cCode, overwrite);
                                            // The result of UpdateBatteryModel picks the count: 1
                                            // counts as updated, 2 counts as added, and any other
                                            // value is logged with the name only and counted in
                                            // neither.
                                            if (result == 1)
                                            {
                                                UpdateLog(string.Format("Model {0} {1} updated", man, model));
                                                nUpdated++;
                                            }
                                            else if (result == 2)
                                            {
                                                UpdateLog(string.Format("Model {0} {1} added", man, model));
                                                nAdded++;
                                            }
                                            else
                                                UpdateLog(string.Format("Model {0} {1}", man, model));

                                        }
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                                continue;
                        }
                    }
                }
                // Counters are stored only after the loop ends. If an exception escapes, the catch
                // returns false and the totals keep their earlier values.
                sourceStream.Close();

                // Save updated and added models count status
                _updated = nUpdated;
                _added = nAdded;
            }
            catch (Exception ex)
            {
                log.Error("Unable to update battery model with file " + path, ex);
                return false;
            }
            finally
            {
                // Closing in finally also covers the exception path. On success the reader was
                // already closed above, so this is a second Close on the same reader.
                if (sourceStream != null)
                    sourceStream.Close();
            }
            return true;
        }

        /// <summary>
        /// Browse for bsmodels.cfg file
        /// </summary>
        private void BrowseConfigurationFile()
        {
            openFileDialog1.Title = "Select Battery Models Configuration File";
            // The filter offers .cfg and .qcfg, the two extensions DoFileUpdate handles, plus all
            // files. Any other pick passes ValidateModelFile but ends in the failure status.
            openFileDialog1.Filter = "Models Configuration (*.cfg)|*.cfg|QS3 Models (*.qcfg)|*.qcfg|All Files|*.*";
            openFileDialog1.FileName = txtModelPath.Text;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                txtModelPath.Text = openFileDialog1.FileName;
                // The path is saved only if the file exists, so an invalid selection does not
                // replace the stored path.
                btnUpdateModel.Enabled = ValidateModelFile(txtModelPath.Text);
                if (btnUpdateModel.Enabled)
                    SaveSettings();
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Only requests a stop. The worker loops read the flag between lines, and the web
            // update also reads it before the second download. Nothing already imported is undone.
            _stopFlag = true;
        }

       /// <summary>
       /// Runs on the UI thread through Invoke at the end of either worker. It re-enables the
       /// Update, Web Update and Browse buttons, including Browse, which only the web update
       /// disables.
       /// </summary>
       void CompleteModelUpdate()
        {
            btnUpdateModel.Enabled = true;
            btnWebUpdate.Enabled = true;
            btnBrowse.Enabled = true;
            btnCancel.Enabled = false;
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            BrowseConfigurationFile();
        }

        /// <summary>
        /// The designer wires this handler to the Update button. Exceptions from validation, the
        /// question dialog or starting the thread are shown with details; errors inside the worker
        /// are handled there.
        /// </summary>
        private void btnUpdateModel_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateBatteryModels();
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to update battery models", "Battery Models", ex);
            }
        }

        private void btnWebUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // A stored registry key is used as it is when it decrypts to an unexpired date.
                // Otherwise the user is prompted, and an empty or cancelled entry ends the click
                // without a message.
                string codename = "";
                // check accsess code
                string access = GetAccessCodeFromRegistry();
                if ((string.IsNullOrEmpty(access)) || (!ValidateCode(access, ref codename)))
                {
                    // request subscription code
                    access = GetSubscriptionCode();
                    if (string.IsNullOrEmpty(access))
                        return;
                    // validate
                    if (!ValidateCode(access, ref codename))
                    {
                        ErrorMessageForm.ShowError("Please check your battery models license key", "Battery Models Update");
                        return;
                    }
                    // Only a key that ValidateCode accepted is written, and it replaces any older
                    // value.
                    SaveAccessCodeToRegistry(access);

                    if (_validYear.Year > 9999)
                        lblSubscriptionKey.Text = "Invalid license key";
                    else if (DateTime.Now < _validYear)
                    {
                        // subscription is fine
                        lblSubscriptionKey.Text = string.Format("Battery model update support will expire on {0}", _validYear.ToShortDateString());
                    }
                    else
                        lblSubscriptionKey.Text = string.Format("Battery model update support expired on {0}", _validYear.ToShortDateString());

                }
                // The UpdateURL setting names the server folder that DoWebUpdate places between
                // the fixed base address and each file name.
                _updateFolder = BatteryStore.UI.Properties.Settings.Default.UpdateURL;

                WebUpdateBatteryModels();
            }
            catch (Exception ex)
            {
                ErrorMessageForm.ShowError("Unable to update battery models", "Battery Models", ex);
            }
        }


        /// <summary>
        /// Opens the key writable and creates it if absent. Any failure while writing the
        /// LicenseKey value is swallowed, so the caller gets no sign that the key was not stored.
        /// </summary>
        void SaveAccessCodeToRegistry(string code)
        {
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Evdarex\\BatteryStore", true);
            string name = "LicenseKey";
            if (rk == null)
                rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\Evdarex\\BatteryStore");
            try
            {
                rk.SetValue(name, code, RegistryValueKind.String);
            }
            catch (NullReferenceException) { }
            catch (Exception) { }
        }

        /// <summary>
        /// Decrypts the key with FileTransfer.Decrypt and expects exactly two comma-separated
        /// parts, the second being a signed 16-bit day count added to a fixed base date. For
        /// example, decrypted text ending in ,365 expires 365 days after the base. Only an
        /// unexpired date returns true, sets codename to the day text and stores the date in
        /// _validYear. The label text is also updated here.
        /// </summary>
        bool ValidateCode(string code, ref string codename)
        {
            try
            {
                FileTransfer ft = new FileTransfer();
                string subscription = ft.Decrypt(code);
                char[] commaSeparator = { ',' };
                string[] sub = subscription.Split(commaSeparator);
                if ((sub != null) && (sub.Length == 2))
                {
                    // base date 01/01/2015
                    Int16 days = Convert.ToInt16(sub[1]);
                    DateTime date = new DateTime(2015, 1, 1);
                    date = date.AddDays(days);
                    // check year
                    if (date.Year > 9999)
                        lblSubscriptionKey.Text = "Invalid license key";
                    else
                    {
                        // Comparison uses local time against midnight of the computed date, so a
                        // key counts as expired from the start of its expiry day.
                        if (DateTime.Now < date) // valid subscription
                        {
                            lblSubscriptionKey.Text = string.Format("Battery model update support will expire on {0}", date.ToShortDateString());
                            codename = sub[1];
                            _validYear = date;
                            return true;
                        }
                        else
                            lblSubscriptionKey.Text = string.Format("Battery model update support expired on {0}", date.ToShortDateString());
                    }

                }
            }
            catch (Exception)
            {
                // Any decrypt, split or parse failure lands here; for example, a day count outside
                // -32768 to 32767 makes Convert.ToInt16 throw. The key is logged and false is
                // returned.
                log.Error("Invalid license key:" + code);
            }
            return false;
        }

        /// <summary>
        /// Returns null when the dialog is cancelled and the typed text on OK, which may be empty.
        /// Callers treat both cases as no key.
        /// </summary>
        string GetSubscriptionCode()
        {
            StringInputForm frm = new StringInputForm("Enter license key:", "", "Battery Model Update");
            DialogResult dr = frm.ShowDialog();
            if (dr == DialogResult.OK)
            {
                string str = frm.InputString;
                return str;
            }
            return null;
        }

        /// <summary>
        /// Retrive access code from registry
        /// </summary>
        /// <returns></returns>
        string GetAccessCodeFromRegistry()
        {
            // Opens the key read-only and returns null when it is missing. When the LicenseKey
            // value is missing, GetValue returns null, ToString throws, and the catch also leads
            // to null.
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("SOFTWARE\\Evdarex\\BatteryStore");
            string name = "LicenseKey";
            if (rk != null)
            {
                try
                {
                    string code = rk.GetValue(name).ToString();
                    return code;
                }
                catch (NullReferenceException) { }
                catch (Exception) { }
            }
            return null;
        }

        /// <summary>
        /// Asks for confirmation, then starts DoWebUpdate on a new background thread with the
        /// Update, Web Update and Browse buttons disabled and Stop enabled.
        /// </summary>
        void WebUpdateBatteryModels()
        {
            DialogResult dr = ErrorMessageForm.ShowQuestion("Update battery models?", "Update Battery Models", MessageBoxButtons.OKCancel);
            if (dr != DialogResult.OK)
                return;
            _workerThread = new Thread(DoWebUpdate);
            _workerThread.IsBackground = true;
            _stopFlag = false;
            btnUpdateModel.Enabled = false;
            btnWebUpdate.Enabled = false;
            btnBrowse.Enabled = false;
            btnCancel.Enabled = true;
            _workerThread.Start();
        }


        /// <summary>
        /// Web update thread
        /// </summary>
        void DoWebUpdate()
        {
            // Counters are zeroed here. DoBMUpdateFile then assigns them and ProcessQSMSUpdateFile
            // adds to them, so the final message sums both files.
            _updating = true;
            _updated = _added = 0;
            try
            {
                UpdateLog("Downloading battery models from Evdarex server");
                bool insert = radioButtonAddOverwrite.Checked;
                // The address joins a fixed base, the folder from settings and a fixed file name.
                // The download is stored under the same file name in the user's temp folder;
                // GetTempPath ends in a separator, so plain concatenation yields a full path.
                string webPath = "http://www.vendor.example/batstore/";
                webPath += _updateFolder + "/bsmodels.cfg";
                string webFileName = Path.GetFileName(webPath);
                WebClient webClient = new WebClient();
                string filename = System.IO.Path.GetTempPath() + webFileName;
                // A failed download throws and jumps to the catch, so no later file is processed,
                // but the buttons are still restored below.
                webClient.DownloadFile(webPath, filename);

                _updating = true;
                if (DoBMUpdateFile(filename, insert))
                    UpdateLog("Battery models update completed");
                else
                    UpdateLog("Unable to update battery models");
                // The temporary copy is deleted whatever the import result.
                if (File.Exists(filename))
                    File.Delete(filename);

                // A stop request during the first file skips the second download entirely.
                if (!_stopFlag)
                {
                    webPath = "http://www.vendor.example/batstore/";
                    webPath += _updateFolder + "/qs3models.qcfg";
                    webFileName = Path.GetFileName(webPath);
                    webClient = new WebClient();
                    filename = Path.GetTempPath() + webFileName;
                    webClient.DownloadFile(webPath, filename);
                    _updating = true;
                    // The .qcfg file uses the QSMS parser, and its counts are added to those from
                    // the .cfg file.
                    if (ProcessQSMSUpdateFile(filename, insert))
                        UpdateLog("Battery QSV3 models update completed");
                    else
                        UpdateLog("Unable to update battery QSV3 models");
                    if (File.Exists(filename))
                        File.Delete(filename);
                }
                UpdateLog(string.Format("{0} models updated. {1} models added", _updated.ToString(), _added.ToString()));
            }
            catch (Exception ex)
            {
                log.Error("Unable to update battery models from the web", ex);
                UpdateLog("Unable to update battery models");
            }
            // Reached after both success and the catch, so the buttons come back even when a
            // download fails.
            Invoke(new MethodInvoker(CompleteModelUpdate));
            _updating = false;
        }

        /// <summary>
        /// Process QS3 update file
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        bool ProcessQSMSUpdateFile(string file, bool overwrite)
        {
            // Returns false for an empty name, a missing file or any exception; otherwise it
            // returns true, including after a stop request.
            if (string.IsNullOrEmpty(file))
                return false;
            if (!File.Exists(file))
                return false;

            StreamReader sourceStream = null;
            char[] tab = { '\t' };
            string line;
            int nUpdated = 0;
            int nAdded = 0; 
            int result = 0;
            BatteryModelsBL modelsBL = new BatteryModelsBL();
            try
            {
                sourceStream = new StreamReader(file);

                while (!sourceStream.EndOfStream && !_stopFlag)
                {
                    line = sourceStream.ReadLine();
                    // Only lines starting with QsmsModel that split on tabs into exactly two
                    // fields are read. The second field holds the whole QSMS matrix text.
                    if (line.StartsWith("QsmsModel"))  // QsmsModel 4.8V 3300mAh NiMH 4S [4N3300AR]
                    {
                        string[] fields = line.Split(tab);
                        if (fields.Length == 2)
                        {
                            // parse qsms matrix
                            QSMSMatrix matrix = new QSMSMatrix();
                            // Manufacturer, model name, default model and capacity all come from
                            // the parsed matrix. A line whose matrix does not parse is skipped.
                            bool isQsms = matrix.Parse(fields[1]);
                            if (isQsms)
                            {
                                // Every model from this file uses CCodeBL.DefaultCCode, so the
                                // prefix and length checks below give the same result for every
                                // line. The matrix capacity then overrides the code's Rating.
                                string code = CCodeBL.DefaultCCode;           // code [48P40DV]
                                string man = matrix.Manufacturer.Trim();             // manufacturer
                                string model = matrix.BatteryID.Trim();           // model name
                                string qsms = fields[1].Trim();           // QSMS curve
                                string defaultModel = matrix.Model.Trim();
                                model += BatteryModelsBL.ModelNameQsmsSuffix;

                                if (code != "" && code.StartsWith("4"))
                                {
                                    // retrive charge code fields
                                    if ((code.Length == 18) || (code.Length == 7))
                                    {
                                        CCodeBL cCode = new CCodeBL(code);
                                        if (cCode != null)
                                        {
                                            cCode.Rating = matrix.Capacity;
                                            if ((cCode.BatteryType == (int)BatteryTypes.LiIon) && (cCode.Voltage <= 7.2))
                                            {
                                                if (isQsms)
                                                {
                                                    result = modelsBL.UpdateBatteryModel(man, model, defaultModel, cCode, qsms, overwrite);
                                                }
                                                // Uses the same result mapping as DoBMUpdateFile: 1
                                                // is updated, 2 is added, and other values are only
                                                // logged.
                                                if (result == 1)
                                                {
                                                    UpdateLog(string.Format("Model {0} {1} updated", man, model));
                                                    nUpdated++;
                                                }
                                                else if (result == 2)
                                                {
                                                    UpdateLog(string.Format("Model {0} {1} added", man, model));
                                                    nAdded++;
                                                }
                                                else
                                                {
                                                    UpdateLog(string.Format("Model {0} {1}", man, model));
                                                }
                                            }

                                        }
                                    }
                                    else
                                        continue;
                                }
                                else
                                    continue;
                            }
                        }
                    }
                }
                sourceStream.Close();
                // Added rather than assigned, so totals from an earlier .cfg pass in the same web
                // run are kept.
                _updated += nUpdated;
                _added += nAdded;
            }
            catch (Exception ex)
            {
                log.Error("Unable to update battery model with file " + file, ex);
                return false;
            }
            finally
            {
                if (sourceStream != null)
                    sourceStream.Close();
            }
            return true;
        }


        /// <summary>
        /// Verify bsmodels.cfg CRC
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        bool VerifyCRC(string filename)
        {
            // Checks a .cfg file against its crc property. Lines starting with ; are ignored, and
            // prop lines must have three tab fields named updateguid or crc. Every other line goes
            // into the list given to ModelConfig.CalculateCRC, and any other property or malformed
            // prop line rejects the file at once.
            if (!File.Exists(filename))
                return false;

            StreamReader sourceStream = null;
            ArrayList arrList = new ArrayList();
            char[] tab = { '\t' };
            string line;
            string crc = "";

            sourceStream = new StreamReader(filename);
            while (!sourceStream.EndOfStream)
            {
                line = sourceStream.ReadLine();
                if (!line.StartsWith(";"))
                {
                    if (line.StartsWith("prop"))
                    {
                        // process property
                        string[] fields = line.Split(tab);
                        if (fields != null && fields.GetLength(0) == 3)
                        {
                            if (fields[1] == "updateguid")
                                continue;
                            else if (fields[1] == "crc")
                                crc = fields[2];
                            else
                                return false;

                        }
                        else
                            return false;
                    }
                    else
                        arrList.Add(line);
                }
            }
            sourceStream.Close();
            ModelConfig modelConfig = new ModelConfig();
            // The checksum is compared as text with the crc field, so the field must hold the
            // exact ToString form of the computed value.
            string calculated = modelConfig.CalculateCRC(arrList).ToString();
            if (calculated != crc)
                return false;
            return true;
        }


        /// <summary>
        /// Update log from background thread
        /// </summary>
        /// <param name="value"></param>
        void UpdateLog(string value)
        {
            // Called from worker threads. Off the UI thread it re-queues itself with BeginInvoke
            // and returns without waiting, so status lines appear in order but may lag the work.
            // The text box holds only the latest line.
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new StringParameterDelegate(UpdateLog), new object[] { value });
                return;
            }
            txtStatus.Text = value;
        }

        /// <summary>
        /// Lets the user replace a stored key. The new key is validated, which also refreshes the
        /// label, and it is saved only if accepted. Exceptions are ignored.
        /// </summary>
        private void txtChangeSubscriptionKey_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // request subscription code
                string access = GetSubscriptionCode();
                string codename = "";
                if (string.IsNullOrEmpty(access))
                    return;
                // validate
                if (!ValidateCode(access, ref codename))
                {
                    ErrorMessageForm.ShowError("Please check your battery models license key", "Battery Models Update");
                    return;
                }
                SaveAccessCodeToRegistry(access);
            }
            catch (Exception)
            {
            }

        }

        #region Object Area - Methods Region
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Standard designer cleanup: components holds designer-owned resources and is disposed
            // only on an explicit Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods Region

        #region Component Designer generated code
        /// <summary>
        /// This code is generated by VS NET Designer
        /// </summary>
        private void InitializeComponent()
        {
            this.panelTop = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.txtStatus = new System.Windows.Forms.TextBox();
            this.btnUpdateModel = new System.Windows.Forms.Button();
            this.groupBoxWebUpdate = new System.Windows.Forms.GroupBox();
            this.lblSubscriptionKey = new System.Windows.Forms.Label();
            this.txtChangeSubscriptionKey = new System.Windows.Forms.LinkLabel();
            this.btnWebUpdate = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBoxSettings = new System.Windows.Forms.GroupBox();
            this.radioButtonAddOverwrite = new System.Windows.Forms.RadioButton();
            this.radioButtonOnlyNew = new System.Windows.Forms.RadioButton();
            this.groupBoxBackup = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtModelPath = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.panelTop.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.groupBoxWebUpdate.SuspendLayout();
            this.groupBoxSettings.SuspendLayout();
            this.groupBoxBackup.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.label1);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(565, 44);
            this.panelTop.TabIndex = 0;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(17, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(198, 24);
            this.label1.TabIndex = 0;
            this.label1.Text = "Battery Models Update";
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.txtStatus);
            this.panelBottom.Controls.Add(this.btnUpdateModel);
            this.panelBottom.Controls.Add(this.groupBoxWebUpdate);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.groupBoxSettings);
            this.panelBottom.Controls.Add(this.groupBoxBackup);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelBottom.Location = new System.Drawing.Point(0, 44);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(565, 347);
            this.panelBottom.TabIndex = 1;
            // 
            // txtStatus
            // 
            this.txtStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.txtStatus.Location = new System.Drawing.Point(0, 327);
            this.txtStatus.Name = "txtStatus";
            this.txtStatus.ReadOnly = true;
            this.txtStatus.Size = new System.Drawing.Size(565, 20);
            this.txtStatus.TabIndex = 8;
            // 
            // btnUpdateModel
            // 
            this.btnUpdateModel.BackColor = System.Drawing.SystemColors.Control;
            this.btnUpdateModel.Enabled = false;
            this.btnUpdateModel.Location = new System.Drawing.Point(445, 55);
            this.btnUpdateModel.Name = "btnUpdateModel";
            this.btnUpdateModel.Size = new System.Drawing.Size(85, 33);
            this.btnUpdateModel.TabIndex = 0;
            this.btnUpdateModel.Text = "Update";
            this.btnUpdateModel.UseVisualStyleBackColor = false;
            this.btnUpdateModel.Click += new System.EventHandler(this.btnUpdateModel_Click);
            // 
            // groupBoxWebUpdate
            // 
            this.groupBoxWebUpdate.Controls.Add(this.lblSubscriptionKey);
            this.groupBoxWebUpdate.Controls.Add(this.txtChangeSubscriptionKey);
            this.groupBoxWebUpdate.Controls.Add(this.btnWebUpdate);
            this.groupBoxWebUpdate.Location = new System.Drawing.Point(14, 98);
            this.groupBoxWebUpdate.Name = "groupBoxWebUpdate";
            this.groupBoxWebUpdate.Size = new System.Drawing.Size(537, 68);
            this.groupBoxWebUpdate.TabIndex = 7;
            this.groupBoxWebUpdate.TabStop = false;
            this.groupBoxWebUpdate.Text = "Battery Models Web Update";
            // 
            // lblSubscriptionKey
            // 
            this.lblSubscriptionKey.AutoSize = true;
            this.lblSubscriptionKey.Location = new System.Drawing.Point(27, 29);
            this.lblSubscriptionKey.Name = "lblSubscriptionKey";
            this.lblSubscriptionKey.Size = new System.Drawing.Size(107, 13);
            this.lblSubscriptionKey.TabIndex = 34;
            this.lblSubscriptionKey.Text = "No license key found";
            // 
            // txtChangeSubscriptionKey
            // 
            this.txtChangeSubscriptionKey.AutoSize = true;
            this.txtChangeSubscriptionKey.LinkBehavior = System.Windows.Forms.LinkBehavior.NeverUnderline;
            this.txtChangeSubscriptionKey.Location = new System.Drawing.Point(320, 29);
            this.txtChangeSubscriptionKey.Name = "txtChangeSubscriptionKey";
            this.txtChangeSubscriptionKey.Size = new System.Drawing.Size(105, 13);
            this.txtChangeSubscriptionKey.TabIndex = 33;
            this.txtChangeSubscriptionKey.TabStop = true;
            this.txtChangeSubscriptionKey.Text = "Change License Key";
            this.txtChangeSubscriptionKey.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.txtChangeSubscriptionKey_LinkClicked);
            // 
            // btnWebUpdate
            // 
            this.btnWebUpdate.BackColor = System.Drawing.SystemColors.Control;
            this.btnWebUpdate.Location = new System.Drawing.Point(431, 19);
            this.btnWebUpdate.Name = "btnWebUpdate";
            this.btnWebUpdate.Size = new System.Drawing.Size(85, 33);
            this.btnWebUpdate.TabIndex = 2;
            this.btnWebUpdate.Text = "Web Update";
            this.btnWebUpdate.UseVisualStyleBackColor = false;
            this.btnWebUpdate.Click += new System.EventHandler(this.btnWebUpdate_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(445, 283);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 33);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Stop";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // groupBoxSettings
            // 
            this.groupBoxSettings.Controls.Add(this.radioButtonAddOverwrite);
            this.groupBoxSettings.Controls.Add(this.radioButtonOnlyNew);
            this.groupBoxSettings.Location = new System.Drawing.Point(14, 184);
            this.groupBoxSettings.Name = "groupBoxSettings";
            this.groupBoxSettings.Size = new System.Drawing.Size(537, 84);
            this.groupBoxSettings.TabIndex = 1;
            this.groupBoxSettings.TabStop = false;
            this.groupBoxSettings.Text = "Options";
            // 
            // radioButtonAddOverwrite
            // 
            this.radioButtonAddOverwrite.AutoSize = true;
            this.radioButtonAddOverwrite.Location = new System.Drawing.Point(40, 46);
            this.radioButtonAddOverwrite.Name = "radioButtonAddOverwrite";
            this.radioButtonAddOverwrite.Size = new System.Drawing.Size(234, 17);
            this.radioButtonAddOverwrite.TabIndex = 1;
            this.radioButtonAddOverwrite.Text = "Add new models and update existing models";
            this.radioButtonAddOverwrite.UseVisualStyleBackColor = true;
            // 
            // radioButtonOnlyNew
            // 
            this.radioButtonOnlyNew.AutoSize = true;
            this.radioButtonOnlyNew.Checked = true;
            this.radioButtonOnlyNew.Location = new System.Drawing.Point(40, 23);
            this.radioButtonOnlyNew.Name = "radioButtonOnlyNew";
            this.radioButtonOnlyNew.Size = new System.Drawing.Size(125, 17);
            this.radioButtonOnlyNew.TabIndex = 0;
            this.radioButtonOnlyNew.TabStop = true;
            this.radioButtonOnlyNew.Text = "Add new models only";
            this.radioButtonOnlyNew.UseVisualStyleBackColor = true;
            // 
            // groupBoxBackup
            // 
            this.groupBoxBackup.Controls.Add(this.btnBrowse);
            this.groupBoxBackup.Controls.Add(this.txtModelPath);
            this.groupBoxBackup.Controls.Add(this.label2);
            this.groupBoxBackup.Location = new System.Drawing.Point(14, 6);
            this.groupBoxBackup.Name = "groupBoxBackup";
            this.groupBoxBackup.Size = new System.Drawing.Size(537, 86);
            this.groupBoxBackup.TabIndex = 0;
            this.groupBoxBackup.TabStop = false;
            this.groupBoxBackup.Text = "Battery Models Configuration File";
            // 
            // btnBrowse
            // 
            this.btnBrowse.BackColor = System.Drawing.SystemColors.Control;
            this.btnBrowse.Location = new System.Drawing.Point(431, 11);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(85, 33);
            this.btnBrowse.TabIndex = 1;
            this.btnBrowse.Text = "Browse";
            this.btnBrowse.UseVisualStyleBackColor = false;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // txtModelPath
            // 
            this.txtModelPath.Location = new System.Drawing.Point(92, 24);
            this.txtModelPath.Name = "txtModelPath";
            this.txtModelPath.ReadOnly = true;
            this.txtModelPath.Size = new System.Drawing.Size(333, 20);
            this.txtModelPath.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(17, 27);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(55, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = "Model File";
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // ModelUpdateControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelBottom);
            this.Controls.Add(this.panelTop);
            this.Name = "ModelUpdateControl";
            this.Size = new System.Drawing.Size(565, 391);
            this.Load += new System.EventHandler(this.ModelUpdateControl_Load);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.groupBoxWebUpdate.ResumeLayout(false);
            this.groupBoxWebUpdate.PerformLayout();
            this.groupBoxSettings.ResumeLayout(false);
            this.groupBoxSettings.PerformLayout();
            this.groupBoxBackup.ResumeLayout(false);
            this.groupBoxBackup.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion


    }
}
