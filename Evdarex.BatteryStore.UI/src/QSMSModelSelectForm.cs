/*
 * Lets the user view and edit the Q-Code slots of an adapter on a C5100 analyzer, then write them
 * back or move them to and from a file. Each list entry reads "Qnn: model" or "Qnn: empty", where
 * nn is the slot number. A leading "*" marks an entry changed since it was last read or written.
 * On load, and on Retrieve, a thread-pool worker reads each slot into the list; Update starts a
 * worker that writes each entry back and clears its "*" on success. The workers reach the controls
 * only through Invoke or BeginInvoke. They share _stopBackgroundTask with the Cancel button, and
 * they share _maxModelCount, which Load sets from the analyzer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.C5100.Communication;
using Evdarex.BatteryStore.DataAccess;
using System.IO;
using System.Collections;

namespace Evdarex.BatteryStore.UI
{
    public partial class QSMSModelSelectForm : Form
    {
        #region Fields

        BatteryModelsBL _bl;
        
        BatteryModel _selected;
        /// <summary>
        /// Must be set before the form is shown. Load and every adapter action read it, and
        /// CheckC5100Ready refuses to go on while it is null.
        /// </summary>
        C5100Analyzer _c5100;
        /// <summary>
        /// Set by the progress panel's Cancel button and checked by both workers after each slot.
        /// Each worker resets it to false when it starts.
        /// </summary>
        bool _stopBackgroundTask;

        int _maxRatedCapacity = 1500;
        int _minRatedCapacity = 500;
        int _cellCount = 1;
        /// <summary>
        /// Number of Q-Code slots. Load replaces it with the analyzer's reported capacity. It stays
        /// 25 when there is no analyzer or the query fails.
        /// </summary>
        int _maxModelCount = 25;      
        
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region Properties

        public BatteryModel SelectedModel
        {
            get { return _selected; }
        }

        public int MaxRatingCapacity
        {
            get
            {
                return _maxRatedCapacity;
            }
            set
            {
                _maxRatedCapacity = value;
            }
        }
        public int MinRatingCapacity
        {
            get { return _minRatedCapacity; }
            set { _minRatedCapacity = value; }
        }
        public int MaxCellCount
        {
            get { return _cellCount; }
            set { _cellCount = value; }
        }
        /// <summary>
        /// Setting this replaces the analyzer used by every later retrieve and update. A worker
        /// already running reads the field as it goes.
        /// </summary>
        public C5100Analyzer C5100
        {
            get { return _c5100; }
            set { _c5100 = value; }
        }


        #endregion

        #region Constructors

        public QSMSModelSelectForm()
        {
            // Must run first so that the controls exist before any handler touches them.
            InitializeComponent();
            _bl = new BatteryModelsBL();
            
        }
        ~QSMSModelSelectForm()
        {
            _bl = null;
            
        }
        #endregion

        #region Methods

        /// <summary>
        /// Same check as btnClose_Click. Any entry still starting with "*" counts as an unsaved
        /// change.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            //check is anything changed or not
            bool isChanged = false;
            for (int i = 0; i < listQSMSModels.Items.Count; i++)
            {
                string itemText = listQSMSModels.Items[i].ToString();
                if (itemText.StartsWith("*"))
                {
                    isChanged = true;
                    break;
                }
            }
            if (isChanged)
            {
                DialogResult r = ErrorMessageForm.ShowQuestion("Do you want to discard changes", this.Text, MessageBoxButtons.YesNoCancel);
                if (r == DialogResult.Yes)
                {
                    DialogResult = DialogResult.Cancel;
                }
                else
                {
                    return;
                }
            }
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Handler of the "Update" button. An adapter must be present (a nonzero status) and no
        /// battery may be on it. If either query fails, the write is blocked just as a failed check
        /// would block it.
        /// </summary>
        private void buttonOk_Click(object sender, EventArgs e)
        {
            try
            {
                if (CheckC5100Ready())
                {
                    int value = 0;
                    bool retVal = _c5100.GetAdapterPresentStatus(ref value);
                    if (!retVal || value == 0)
                    {
                        ErrorMessageForm.ShowError("No adapter detected on the C5100", "Adapter Q-Codes Setup");
                        return;
                    }
                    BatteryStatus bs = new BatteryStatus();
                    retVal = _c5100.GetBatteryStatus(ref bs);
                    if (!retVal || bs == BatteryStatus.Present)
                    {
                        ErrorMessageForm.ShowError("Please remove battery from the adapter", "Adapter Q-Codes Setup");
                        return;
                    }

                    // The panel is shown here on the UI thread, before the worker starts. The
                    // worker hides it again through Invoke when it finishes.
                    ActivateProgressPanel();

                    // The 0 state argument is not read by DownloadQSMSModels.
                    ThreadPool.QueueUserWorkItem(new WaitCallback(DownloadQSMSModels), 0);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error uploading QSMS models from C5100", ex);
            }
        }

        /// <summary>
        /// Worker for Update. It writes every list entry to the analyzer, not only the ones marked
        /// "*", and clears the "*" on each slot that succeeds. An entry whose write fails keeps its
        /// "*".
        /// </summary>
        private void DownloadQSMSModels(object threadContext)
        {
            int group = 1;
            bool isOK = false;
            if (_c5100 == null)
            {
                MessageBox.Show("No C5100 Analyser selected");
                return;
            }
            _stopBackgroundTask = false;
            try
            {
                // Progress is position times 100 divided by the count. With 20 entries the last
                // value sent is 95, so the bar never reaches 100.
                for (int i = 0; i < listQSMSModels.Items.Count; i++)
                {
                    int progvalue = (i * 100) / listQSMSModels.Items.Count;
                    UpdateProgressPanel(progvalue);
                    
                    string itemText = listQSMSModels.Items[i].ToString();
                    if (itemText.StartsWith("*"))
                    {
                        itemText = itemText.Remove(0, 1);
                    }
                    QSMSMatrix qs = new QSMSMatrix();
                    //extract index
                    string indexStr = itemText.Substring(1, 2);
                    int index = Convert.ToUInt16(indexStr);

                    // An entry whose text contains "empty" clears the slot on the analyzer rather
                    // than writing a model.
                    if (itemText.Contains("empty"))
                    {
                        qs.Manufacturer = "";
                        qs.BatteryID = "";
                        qs.Model = "";
                        UpdateProgressMessage(string.Format("Writing Q{0}", indexStr));
                        isOK = _c5100.RemoveQSMSMatrix(group, index);
                    }
                    else
                    {
                        // Skips the five characters "Qnn: ", which leaves the model text that
                        // QSMSMatrix.Parse reads.
                        string modelString = itemText.Substring(5);
                        qs.Parse(modelString);
                        //write to C5100
                        UpdateProgressMessage(string.Format("Writing Q{0} {1}", indexStr, modelString));
                        isOK = _c5100.SetQSMSMatrix(group, index, qs);
                        //try second time in case of error
                        if (!isOK)
                        {
                            // A failed write is tried once more before the entry is left marked
                            // "*".
                            isOK = _c5100.SetQSMSMatrix(group, index, qs);
                        }
                    }
                    if (isOK)
                    {
                        UpdateModelList(i);
                    }                    
                    // Cancel takes effect only after the current slot finishes. Slots after it
                    // keep their "*".
                    if (_stopBackgroundTask)
                        break;

                }
                // Invoke waits until the UI thread has hidden the panel. This also runs after
                // Cancel breaks out of the loop.
                this.Invoke(new MethodInvoker(DeactivateProgressPanel));
            }
            catch (Exception ex)
            {
                log.Error("Error downloading Q-Codes to C5100", ex);
                ShowWorkerError("Error downloading Q-Codes to C5100");
            }
        }

        /// <summary>
        /// Reads the slot capacity first, then starts a retrieve at once, so the list fills as soon
        /// as the form opens.
        /// </summary>
        private void QSMSModelSelectForm_Load(object sender, EventArgs e)
        {
            int maxModel = 0;
            bool retVal = false;
            if (_c5100 != null)
            {
                retVal = _c5100.GetQSMSModelCapacity(ref maxModel);
                if (retVal)
                {
                    _maxModelCount = maxModel;
                }
            }
            btnUpload_Click(null, null);
        }

        /// <summary>
        /// Stores the window size in user settings unless the form is minimized.
        /// </summary>
        private void QSMSModelSelectForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.WindowState != System.Windows.Forms.FormWindowState.Minimized)
            {
                Properties.Settings.Default.BatteryModelWindow = this.Size;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Handler of the "Retrieve" button, which Load also calls with null arguments. It runs the
        /// same adapter and battery checks as Update. It then clears the list before the worker
        /// refills it, so any entries marked "*" are dropped.
        /// </summary>
        private void btnUpload_Click(object sender, EventArgs e)
        {
            try
            {
                if (CheckC5100Ready())
                {
                    int value = 0;
                    bool retVal = _c5100.GetAdapterPresentStatus(ref value);
                    if (!retVal || value == 0)
                    {
                        ErrorMessageForm.ShowError("No adapter detected on the C5100", "Adapter Q-Codes Setup");
                        return;
                    }
                    BatteryStatus bs = new BatteryStatus();
                    retVal = _c5100.GetBatteryStatus(ref bs);
                    if (!retVal || bs == BatteryStatus.Present)
                    {
                        ErrorMessageForm.ShowError("Please remove battery from the adapter", "Adapter Q-Codes Setup");
                        return;
                    }
                    listQSMSModels.Items.Clear();
                    ActivateProgressPanel();

                    ThreadPool.QueueUserWorkItem(new WaitCallback(UploadQSMSModels), 0);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error uploading QSMS models from C5100", ex);
            }
        }

        /// <summary>
        /// Used to post a call back to the UI thread when a worker calls one of the helpers below.
        /// </summary>
        protected delegate void StringParameterDelegate(string value);
        protected delegate void IntegerParameterDelegate(int value);

        /// <summary>
        /// Called from both workers and from ImportQ_Codes. Off the UI thread the add is posted and
        /// the call returns at once. Posts from one worker arrive in order, so entries keep their
        /// slot order.
        /// </summary>
        private void AddQSMSModelToList(string data)
        {
            if (this.InvokeRequired)
            {
                StringParameterDelegate d = new StringParameterDelegate(AddQSMSModelToList);
                this.BeginInvoke(d, new object[] { data });
            }
            else
            {
                listQSMSModels.Items.Add(data);
            }
        }

        /// <summary>
        /// Used after a successful write. It removes the "*" from the entry at that list position,
        /// so btnClose_Click no longer counts it as a change.
        /// </summary>
        private void UpdateModelList(int index)
        {
            if (this.InvokeRequired)
            {
                IntegerParameterDelegate d = new IntegerParameterDelegate(UpdateModelList);
                this.BeginInvoke(d, new object[] { index });
            }
            else
            {
                string str = listQSMSModels.Items[index].ToString();
                if (str.StartsWith("*"))
                {
                    str = str.Remove(0, 1);
                }
                listQSMSModels.Items[index] = str;
            }
        }
        /// <summary>
        /// Worker for Retrieve. It reads slots 1 through _maxModelCount - 1, so the default of 25
        /// gives 24 entries. Entries are added without "*" because they match the adapter.
        /// </summary>
        private void UploadQSMSModels(object threadContext)
        {
            try
            {
                bool isOK = false;
                int group = 1;
                _stopBackgroundTask = false;
                UpdateProgressMessage("Starting to retrieve Q-Codes from the adapter");
                // One QSMSMatrix instance is reused and filled by each read in turn.
                QSMSMatrix q = new QSMSMatrix();

                for (int i = 1; i < _maxModelCount; i++)
                {
                    int progvalue = (i * 100) / _maxModelCount;
                    UpdateProgressPanel(progvalue);
                    isOK = _c5100.GetQSMSMatrix(group, i, ref q);
                    if (isOK)
                    {
                        UpdateProgressMessage(string.Format("Reading Q{0} {1}", i.ToString(), q.ToString()));
                        log.Debug(string.Format("Index {0} = {1}",i.ToString(),q.ToString()));
                        // A slot with no BatteryID is listed as empty.
                        if (!string.IsNullOrEmpty(q.BatteryID))
                        {
                            AddQSMSModelToList(
                                String.Format
                                (
                                    "Q{0}: {1}",
                                    i.ToString("D2"),
                                    q.Encode()
                                )
                            );
                        }
                        else
                        {
                            AddQSMSModelToList(
                                String.Format
                                ("Q{0}: {1}",
                                    i.ToString("D2"),
                                    "empty"
                                )
                            );
                        }
                    }
                    else
                    {
                        // A read that fails is also listed as empty, so it looks the same as a
                        // slot with nothing in it.
                        UpdateProgressMessage(string.Format("Reading Q{0}", i.ToString()));
                        AddQSMSModelToList(
                        	String.Format
                        	(
                        		"Q{0}: {1}",
                        		i.ToString("D2"),
                        		"empty"
                        	)
                        );
                    }
                    if (_stopBackgroundTask)
                        break;
                } //for
                // As in DownloadQSMSModels, this waits for the UI thread to hide the panel, and
                // also runs after Cancel.
                this.Invoke(new MethodInvoker(DeactivateProgressPanel));

            }
            catch (Exception ex)
            {
                log.Error("Error upload Q-Codes from C5100", ex);
                ShowWorkerError("Error retrieving Q-Codes from C5100");
            }
        }

        /// <summary>
        /// Replaces the double-clicked entry with the chosen model and marks it "*". The slot
        /// number is the list position plus one. With no entry selected nothing happens.
        /// </summary>
        private void listQSMSModels_DoubleClick(object sender, EventArgs e)
        {
            int index = listQSMSModels.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            string itemText = listQSMSModels.SelectedItem.ToString();
            BatteryModel model = SelectBatteryModel();
            if (model != null)
            {
                // List position 0 is slot Q01, so index 4 is written as "*Q05: ...".
                int num = index + 1;
                listQSMSModels.Items[index] = string.Format("*Q{0}: {1}",
                    num.ToString("D2"),
                    model.QSMSModelString);
            }
        }

        /// <summary>
        /// Opens the battery model picker limited to QSMS models with one cell. It returns the
        /// chosen model only when the user presses OK and the model's QSMSModelFlag is nonzero. A
        /// pick with flag 0 is logged by its C-Code and returns null, which leaves the list
        /// unchanged.
        /// </summary>
        private BatteryModel SelectBatteryModel()
        {
            BatteryModel selectedBattery = null;

            using (BatteryModelSelectForm dlg = new BatteryModelSelectForm())
            {
                dlg.MaxCellCount = 1;
                dlg.ShowQSMSOnly = true;
                dlg.MaxRatingCapacity = 100000;

                DialogResult res = dlg.ShowDialog();
                if (res == DialogResult.OK)
                {
                    selectedBattery = dlg.SelectedModel;
                    if (selectedBattery.QSMSModelFlag == 0)
                    {
                        log.Debug("Selected C-Code=" + selectedBattery.CCode);
                    }
                    else
                    {
                        log.Debug("Selected QSMS Model=" + selectedBattery.QSMSModelString);  
                        return selectedBattery;
                    }
                }
                return null;
            } //using
        }

        /// <summary>
        /// Does the same as btnDelete_Click: the selected slot becomes "empty" and is marked "*".
        /// </summary>
        private void deleteQCodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            int index = listQSMSModels.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            int num = index + 1;
            listQSMSModels.Items[index] = string.Format("*Q{0}: {1}",
                    num.ToString("D2"),"empty");
            }

        /// <summary>
        /// Only requests a stop. The worker sees the flag after its current slot.
        /// </summary>
        private void btnCancelJob_Click(object sender, EventArgs e)
        {
            _stopBackgroundTask = true;
        }

        /// <summary>
        /// Centers the panel using the form's outer size, including the border and title bar. This
        /// method and DeactivateProgressPanel touch controls directly, so they must run on the UI
        /// thread. The workers reach DeactivateProgressPanel through Invoke, or through
        /// ShowWorkerError when they fail.
        /// </summary>
        private void ActivateProgressPanel()
        {
            panelProgress.Top = (this.Height - panelProgress.Height) / 2;
            panelProgress.Left = (this.Width - panelProgress.Width) / 2;
            pBarProgress.Value = 0;
            panelProgress.Visible = true;
            pBarProgress.Value = 0;
            lblMessage.Text = "";
        }
        /// <summary>
        /// Resets the bar so that the next run starts from zero.
        /// </summary>
        private void DeactivateProgressPanel()
        {
            pBarProgress.Value = 0;
            panelProgress.Visible = false;
        }

        /// <summary>
        /// Called by a worker that failed: hides the progress panel and shows text, both on the UI
        /// thread. Nothing is shown once the form's window is gone.
        /// </summary>
        private void ShowWorkerError(string text)
        {
            if (this.IsHandleCreated)
            {
                // BeginInvoke does not block the worker thread. The worker's catch block returns
                // right after posting this.
                this.BeginInvoke(new MethodInvoker(delegate
                {
                    DeactivateProgressPanel();
                    ErrorMessageForm.ShowError(text, "C5100 Q-COdes");
                }));
            }
        }

        /// <summary>
        /// Takes a percentage from 0 to 99. Off the UI thread the update is posted, so the bar can
        /// lag behind the worker.
        /// </summary>
        private void UpdateProgressPanel(int data)
        {
            if (this.InvokeRequired)
            {
                IntegerParameterDelegate d = new IntegerParameterDelegate(UpdateProgressPanel);
                this.BeginInvoke(d, new object[] { data });
            }
            else
            {
                pBarProgress.Value = data;
            }
        }

        /// <summary>
        /// Same posting pattern as UpdateProgressPanel, for the status line under the bar.
        /// </summary>
        private void UpdateProgressMessage(string data)
        {
            if (this.InvokeRequired)
            {
                StringParameterDelegate d = new StringParameterDelegate(UpdateProgressMessage);
                this.BeginInvoke(d, new object[] { data });
            }
            else
            {
                lblMessage.Text = data;
            }
        }

        /// <summary>
        /// Asks for a target file and passes it to ExportQ_Codes, which reports its own write
        /// errors. Errors here are only logged.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                SaveFileDialog oFileDialog = new SaveFileDialog();
                oFileDialog.Title = "Select QS3 Models Configuration File";
                oFileDialog.Filter = "QS3 Models (*.qcfg)|*.qcfg|All Files|*.*";

                DialogResult res = oFileDialog.ShowDialog();
                if (res == DialogResult.OK)
                {
                    ExportQ_Codes(oFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error exporting Q-Codes to file", ex);
            }
        }

        /// <summary>
        /// Writes a tab-separated file. The two "prop" lines for updateguid and crc come first,
        /// followed by the two header lines and one "QsmsModel" line per non-empty entry. The CRC
        /// covers only the lines after the props, which is the same set ImportQ_Codes collects to
        /// check it.
        /// </summary>
        private void ExportQ_Codes(string filename)
        {
            string line;

            StreamWriter sw = null;

            ArrayList arData = new ArrayList();

            // The two header lines are part of the CRC input, so ImportQ_Codes accepts the file
            // only with these lines exactly as written.
            line = "system" + "\t" + "version" + "\t" + "1.4.0.0";
            arData.Add(line);

            line = "file" + "\t" + "vesion" + "\t" + "1.0.0.00";
            arData.Add(line);

            try
            {
                // false overwrites any existing file.
                sw = new StreamWriter(filename, false);
                
                for (int i = 0; i < listQSMSModels.Items.Count; i++)
                {
                    string item = listQSMSModels.Items[i].ToString();
                    if (item.StartsWith("*"))
                    {
                        item = item.Remove(0, 1);
                    }
                    // Empty slots are left out, so an import puts the models into consecutive
                    // slots starting at Q01. This drops any gaps between them.
                    if (!item.Contains("empty"))
                    {
                        // Drops "Qnn: " so that only the model text is stored. The slot number is
                        // not saved.
                        item = item.Remove(0, 5);
                        line = "QsmsModel" + "\t";
                        line = line + item;
                        arData.Add(line);
                    }
                }
                ModelConfig mc = new ModelConfig();
                uint crc = mc.CalculateCRC(arData);

                //write properties
                line = "prop" + "\t" + "updateguid" + "\t" + "{56828264-A55B-4742-9ABF-E2DB476E332F}";

                sw.WriteLine(line);
                line = "prop" + "\t" + "crc" + "\t" + crc.ToString();
                sw.WriteLine(line);

                foreach (string s in arData)
                {
                    sw.WriteLine(s);
                }
                sw.Close();
            }
            catch (Exception ex)
            {
                // Closes the partly written file before the error is shown.
                if (sw != null)
                {
                    sw.Close();
                }
                log.Error("Error saving Q-Codes to file", ex);
                ErrorMessageForm.ShowError("Error saving Q-Codes to file", "C5100 Q-COdes");
            }
        }

        /// <summary>
        /// Asks for a file and hands it to ImportQ_Codes. A file that is missing or rejected leaves
        /// the list as it was, with no message.
        /// </summary>
        private void btnImport_Click(object sender, EventArgs e)
        {
            try
            {
                OpenFileDialog oFileDialog = new OpenFileDialog();
                oFileDialog.Title = "Select QS3 Models Configuration File";
                oFileDialog.Filter = "QS3 Models (*.qcfg)|*.qcfg|All Files|*.*";

                DialogResult res = oFileDialog.ShowDialog();
                if (res == DialogResult.OK)
                {
                    ImportQ_Codes(oFileDialog.FileName);
                }
            }
            catch (Exception ex)
            {
                log.Error("Error importing Q-Codes to file", ex);
            }
        }

        /// <summary>
        /// Rebuilds the list from a file written by ExportQ_Codes. Lines starting with ";" are
        /// skipped. "prop" lines are checked and kept out of the CRC input, and every other line is
        /// collected in order. The list is cleared only after the GUID and CRC both pass, so a
        /// rejected file changes nothing.
        /// </summary>
        private bool ImportQ_Codes(string filename)
        {
            bool retVal = false;

            if (!File.Exists(filename))
            {
                return false;
            }

            StreamReader sr;
            ArrayList arData = new ArrayList();
            char[] delims = new char[] { '\t' };
            string crcStr = "";

            // Closes the file on the early returns too.
            using (sr = new StreamReader(filename))
            while (!sr.EndOfStream)
            {
                string line = sr.ReadLine();
                if (!line.StartsWith(";"))
                {
                    if (line.StartsWith("prop"))
                    {
                        string[] items = line.Split(delims);
                        // A prop line needs exactly three tab-separated fields. Any prop name
                        // other than updateguid or crc also rejects the file.
                        if (items != null && items.GetLength(0) == 3)
                        {
                            if (items[1] == "updateguid")
                            {
                                if (items[2] != "{56828264-A55B-4742-9ABF-E2DB476E332F}")
                                {
                                    return false;
                                }
                            }
                            else if (items[1] == "crc")
                            {
                                crcStr = items[2];
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // The header lines go into the CRC input along with the QsmsModel lines,
                        // in file order, to match how ExportQ_Codes computed it.
                        arData.Add(line);
                    }
                }
            }
            //check crc
            ModelConfig mc = new ModelConfig();
            uint crc = mc.CalculateCRC(arData);

            // A file with no crc prop leaves crcStr as "", which never equals a number's text, so
            // the file is rejected.
            if (crc.ToString() != crcStr)
            {
                return false;
            }

            //clear model list
            listQSMSModels.Items.Clear();
            // Imported models are numbered by their order in the file, not by any slot they had
            // before.
            int index = 1;
            
            foreach (string line in arData)
            {
                if (line.StartsWith("QsmsModel"))
                {
                    string[] items = line.Split(delims);
                    // A QsmsModel line must have exactly two fields, the tag and the model text.
                    // Lines with any other field count are skipped and do not use up a slot
                    // number.
                    if (items != null && items.GetLength(0) == 2)
                    {
                        AddQSMSModelToList(
                            String.Format
                            (
                                "*Q{0}: {1}",
                                index.ToString("D2"),
                                items[1]
                            )
                        );
                        index++;
                    }
                }
            }
            // Pads with empty entries up to Q20 and no further, and never past _maxModelCount - 1.
            // For example, 3 models with a capacity of 25 give Q01–Q03 followed by empty Q04–Q20,
            // which is 20 entries.
            for (int i = index; i < _maxModelCount; i++)
            {
                if (i <= 20)
                {
                    AddQSMSModelToList(
                        String.Format
                        (
                            "*Q{0}: {1}",
                            i.ToString("D2"),
                            "empty"
                        )
                    );
                }
            }
            
            return retVal;
        }

        /// <summary>
        /// Only marks the slot as "empty" with "*". The analyzer slot is cleared by the next
        /// Update, through RemoveQSMSMatrix.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                int index = listQSMSModels.SelectedIndex;
                if (index < 0)
                {
                    return;
                }
                int num = index + 1;
                listQSMSModels.Items[index] = string.Format("*Q{0}: {1}",
                        num.ToString("D2"),
                        "empty");
            }
            catch (Exception ex)
            {
                log.Error("Failed to delete Q-Code", ex);
            }
        }

        /// <summary>
        /// Move selected item up by one position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveUp_Click(object sender, EventArgs e)
        {
            try
            {
                // Move Up and Move Down swap only the model text. The slot numbers stay with the
                // list positions, and both entries are marked "*".
                int index = listQSMSModels.SelectedIndex;
                if (index < 0)
                {
                    return;
                }
                if (index == 0)
                {
                    return;
                }
                //read previous entry from list
                string prevline = listQSMSModels.Items[index - 1].ToString();
                if (prevline.StartsWith("*"))
                {
                    prevline = prevline.Remove(0, 1);
                }
                // Removes "Qnn: " and trims, leaving the bare model text or "empty".
                prevline = prevline.Substring(5);
                prevline = prevline.Trim();
                //read selected entry from the list
                string selectedLine = listQSMSModels.Items[index].ToString();
                if (selectedLine.StartsWith("*"))
                {
                    selectedLine = selectedLine.Remove(0, 1);
                }
                selectedLine = selectedLine.Substring(5);
                selectedLine = selectedLine.Trim();
                //move up
                int num = (index - 1) + 1;
                listQSMSModels.Items[index - 1] = string.Format("*Q{0}: {1}",
                        num.ToString("D2"),
                        selectedLine);

                num = (index) + 1;
                listQSMSModels.Items[index] = string.Format("*Q{0}: {1}",
                        num.ToString("D2"),
                        prevline);
                // The selection follows the moved entry, and listQSMSModels_Click then updates the
                // button states for its new position.
                listQSMSModels.SelectedIndex = index - 1;
                listQSMSModels_Click(null, null);
            }
            catch (Exception ex)
            {
                log.Error("Failed to move up Q-Code", ex);
            }
        }
        /// <summary>
        /// Move selected item down by one position
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnMoveDown_Click(object sender, EventArgs e)
        {
            try
            {
                int index = listQSMSModels.SelectedIndex;
                if (index < 0)
                {
                    return;
                }
                // The last entry cannot move down. This check also covers a single-entry list,
                // where listQSMSModels_Click leaves Move Down enabled.
                if (index >= listQSMSModels.Items.Count - 1)
                {
                    return;
                }
                //read next entry from list
                string nextLine = listQSMSModels.Items[index + 1].ToString();
                if (nextLine.StartsWith("*"))
                {
                    nextLine = nextLine.Remove(0, 1);
                }
                nextLine = nextLine.Substring(5);
                nextLine = nextLine.Trim();
                //read selected entry from the list
                string selectedLine = listQSMSModels.Items[index].ToString();
                if (selectedLine.StartsWith("*"))
                {
                    selectedLine = selectedLine.Remove(0, 1);
                }
                selectedLine = selectedLine.Substring(5);
                selectedLine = selectedLine.Trim();
                //move down
                int num = (index + 1) + 1;
                listQSMSModels.Items[index + 1] = string.Format("*Q{0}: {1}",
                        num.ToString("D2"),
                        selectedLine);

                num = (index) + 1;
                listQSMSModels.Items[index] = string.Format("*Q{0}: {1}",
                        num.ToString("D2"),
                        nextLine);
                listQSMSModels.SelectedIndex = index + 1;
                listQSMSModels_Click(null, null);
            }
            catch (Exception ex)
            {
                log.Error("Failed to move down Q-Code", ex);
            }
        }

        /// <summary>
        /// Sets the move and delete buttons from the selection: Move Up is off on the first entry,
        /// Move Down on the last.
        /// </summary>
        private void listQSMSModels_Click(object sender, EventArgs e)
        {
            int index = listQSMSModels.SelectedIndex;
            if (index < 0)
            {
                btnMoveUp.Enabled = false;
                btnMoveDown.Enabled = false;
                btnDelete.Enabled = false;
                return;
            }
            // This branch comes before the last-entry test, so with exactly one entry Move Down
            // stays enabled.
            if (index == 0)
            {
                btnMoveUp.Enabled = false;
                btnMoveDown.Enabled = true;
                btnDelete.Enabled = true;
                return;
            }
            else if (index < listQSMSModels.Items.Count - 1)
            {
                btnMoveUp.Enabled = true;
                btnMoveDown.Enabled = true;
                btnDelete.Enabled = true;
            }
            else if (index == listQSMSModels.Items.Count - 1)
            {
                btnMoveUp.Enabled = true;
                btnMoveDown.Enabled = false;
                btnDelete.Enabled = true;
            }
        }

        /// <summary>
        /// Handler of the "Close" button. If no entry is marked "*", the form closes at once. With
        /// changes, it closes only on "Yes". "No" or "Cancel" keep the form open, and the edits
        /// stay unwritten.
        /// </summary>
        private void btnClose_Click(object sender, EventArgs e)
        {
            //check is anything changed or not
            bool isChanged = false;
            for (int i = 0; i < listQSMSModels.Items.Count; i++)
            {
                string itemText = listQSMSModels.Items[i].ToString();
                if (itemText.StartsWith("*"))
                {
                    isChanged = true;
                    break;
                }
            }
            if (isChanged)
            {
                DialogResult r = ErrorMessageForm.ShowQuestion("Do you want to discard changes", this.Text, MessageBoxButtons.YesNoCancel);
                if (r == DialogResult.Yes)
                {
                    // Setting DialogResult on a form shown with ShowDialog closes it.
                    DialogResult = DialogResult.Cancel;
                }
                else
                {
                    return;
                }
            }
            DialogResult = DialogResult.Cancel;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Every adapter operation is blocked when there is no analyzer, or when the firmware
        /// version is older than the FWVersion setting.
        /// </summary>
        bool CheckC5100Ready()
        {
            if (_c5100 == null)
            {
                ErrorMessageForm.ShowError("No C5100 connected", "C5100 Setup");
                return false;
            }
            // A negative result means the analyzer's firmware is older than the FWVersion setting.
            if (C5100SetupControl.CompareVersions(_c5100.C5100Info.Firmware, Evdarex.BatteryStore.UI.Properties.Settings.Default.FWVersion) < 0)
            {
                string str = string.Format("BatteryStore has detected an outdated firmware version ({0}) on your C5100.\n", _c5100.C5100Info.Firmware);
                str += string.Format("Firmware version {0} is required.", Evdarex.BatteryStore.UI.Properties.Settings.Default.FWVersion);
                ErrorMessageForm.ShowError(str, "C5100 Setup");
                return false;
            }

            return true;
        }
        #endregion
    }
}
