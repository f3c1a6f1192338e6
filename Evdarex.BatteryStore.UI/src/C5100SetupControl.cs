/*
 * Lets the user configure a connected C5100 analyzer: its equipment ID, print mode, printer
 * parameters and adapter Q-codes, plus launching the external firmware update utility. The
 * analyzer arrives through the C5100 property and may be null. Every device action then starts
 * with CheckC5100Ready, which also blocks firmware older than the configured minimum. Printer
 * parameters travel from the printerSetup child control into the shared SiteInfo, then to the
 * device. That SiteInfo is reloaded from the default site whenever the control becomes visible.
 * Each button handler wraps its work in a try/catch that logs and shows a message.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using Evdarex.C5100.Communication;
using Evdarex.BatteryStore.UI.Properties;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Hosts the setup panels; the owner must assign C5100 before Load for the device values to be
    /// read.
    /// </summary>
    public class C5100SetupControl : BaseUserControl
    {
        #region Member variables

        /// <summary>
        /// Logger
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);


        /// <summary>
        /// Connected analyzer, or null when none; every device call below checks for null first,
        /// directly or through CheckC5100Ready.
        /// </summary>
        private C5100Analyzer _c5100;
        /// <summary>
        /// Site whose printer parameters printerSetup edits; the same object is written by
        /// SaveParameters and sent to the device.
        /// </summary>
        private SiteInfo _siteInfo = null;
        private SiteInformationBL _siteInformationBL;

        private IContainer components = null;
        private Panel panelLeft;
        private GroupBox groupBoxC5100Printer;
        private C5100PrinterSetup printerSetup;
        private GroupBox groupBoxQSMS;
        private GroupBox groupBox1;
        private Label lblEquipmentID;
        private GroupBox groupBoxFwUpgrade;
        private Label lblFWVersion;
        private TextBox txtFWVersion;
        private GroupBox gbPrintMode;
        private Label lblPrintMode;
        private ComboBox cbPrintMode;
        private Panel panelTop;
        private Label labelHeader;
        private TextboxLength txtEquipmentID;
        private Button btnUpdate;
        private Button button1;
        private Button btnPrintMode;
        private Button btnSetEquipmentID;
        private Button btnQSMSModels;
        private Label label1;

        #endregion

        #region Properties

        public C5100Analyzer C5100
        {
            get { return _c5100; }
            set { _c5100 = value; }
        }

        #endregion
        /// <summary>
        /// The three print-mode items are added in a fixed order because the selected index is
        /// later cast straight to C5100PrintMode and also stored in settings as a number.
        /// </summary>
        public C5100SetupControl()
        {
            this.InitializeComponent();
            this._siteInformationBL = new Evdarex.BatteryStore.BL.SiteInformationBL();
            _siteInfo = _siteInformationBL.DefaultSite;
            cbPrintMode.Items.Clear();
            cbPrintMode.Items.Add("Disable");
            cbPrintMode.Items.Add("Manual");
            cbPrintMode.Items.Add("Auto");
            
            cbPrintMode.SelectedIndex = 0;
            InitializeStyle();
        }
        private void InitializeStyle()
        {
            StylesHelper.SetHeaderFontStyle(labelHeader);
            StylesHelper.SetReadOnlyFontStyle(txtFWVersion);
            StylesHelper.SetFontStyle(txtEquipmentID);
            StylesHelper.SetFontStyle(cbPrintMode);
            StylesHelper.SetFontStyle(lblEquipmentID);
            StylesHelper.SetFontStyle(lblPrintMode);
            StylesHelper.SetFontStyle(lblFWVersion);
            
        }
        

        #region Event handlers - Load view
        /// <summary>
        /// Fills the panels once on Load: printer parameters from the site, the print mode last
        /// saved in settings, and the equipment ID and firmware text read from the analyzer.
        /// </summary>
        private void C5100SetupControl_Load(object sender, EventArgs e)
        {
  
            printerSetup.LoadParameters(_siteInfo);
            cbPrintMode.SelectedIndex = Settings.Default.C5100PrintMode;
            // get equipment ID
            string equipmentID = "N/A";
            if (_c5100 != null)
            {
                // The text box shows whatever this call leaves in the ref string; with no analyzer
                // it stays "N/A".
                _c5100.GetEquipmentID(ref equipmentID);
            }
            txtEquipmentID.Text = equipmentID;
            // get FW version
            if (_c5100 != null)
            {
                txtFWVersion.Text = string.Format("Bootloader {0} Firmware {1}", _c5100.C5100Info.BootBlock, _c5100.C5100Info.Firmware);
            }
            else
            {
                txtFWVersion.Text = "N/A";
            }
        }
        private void btnSetEquipmentID_Click(object sender, EventArgs e)
        {
            try
            {
                this.SetEquipmentID();
            }
            catch (Exception excep)
            {
                const string errorMsg = "Failed to set equipment ID";
                log.Error(errorMsg, excep);
                ErrorMessageForm.ShowError(errorMsg, "C5100 Setup");
            }
        }

        /// <summary>
        /// Shared gate for device actions: shows an error and returns false when no analyzer is set
        /// or its firmware compares lower than Settings.Default.FWVersion, so callers just return
        /// on false.
        /// </summary>
        private bool CheckC5100Ready()
        {
            if (_c5100 == null)
            {
                ErrorMessageForm.ShowError("No C5100 connected", "C5100 Setup");
                return false;
            }
            if(CompareVersions(_c5100.C5100Info.Firmware, Settings.Default.FWVersion) < 0)
            {
                String msg = String.Format("BatteryStore has detected an outdated firmware version ({0}) on your C5100.\n", _c5100.C5100Info.Firmware);
                msg += String.Format("Firmware version {0} is required.", Settings.Default.FWVersion);
                ErrorMessageForm.ShowError(msg, "C5100 Setup");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Compares two versions part by part (parts split at '.') as numbers, so "2.10" is newer
        /// than "2.9"; a part that is not a number is compared as case-insensitive text, and a
        /// missing part counts as "0".
        /// </summary>
        internal static int CompareVersions(string a, string b)
        {
            string[] x = (a ?? "").Split('.'), y = (b ?? "").Split('.');
            for (int i = 0; i < Math.Max(x.Length, y.Length); i++)
            {
                string p = i < x.Length ? x[i] : "0", q = i < y.Length ? y[i] : "0";
                int m, n;
                // Both parts must parse for a numeric compare; otherwise the pair falls back to
                // text, so "1.2a" against "1.10" compares "2a" with "10" and, since '2' sorts
                // after '1', the first counts as newer.
                int result = int.TryParse(p, out m) && int.TryParse(q, out n) ? m.CompareTo(n) : String.Compare(p, q, true);
                if (result != 0) return result;
            }
            return 0;
        }

        /// <summary>
        /// Sends the text box value as entered; success or failure is reported from the analyzer's
        /// boolean result.
        /// </summary>
        private void SetEquipmentID()
        {
            if (!CheckC5100Ready()) return;
            string equipmentID = txtEquipmentID.Text;
            if (_c5100.SetEquipmentID(equipmentID))
            {
                ErrorMessageForm.ShowInfo("Equipment ID set successfully", "C5100 Setup");
            }
            else
            {
                ErrorMessageForm.ShowError("Failed to set equipment ID", "C5100 Setup");
            }
        }

        private void buttonUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateC5100Printer();
            }
            catch (Exception excep)
            {
                const string errorMsg = "Failed to set printer configuration";
                log.Error(errorMsg, excep);
                // The cursor is reset here because an exception from UpdateC5100Printer skips its
                // own reset at the end.
                this.Cursor = Cursors.Arrow;
                ErrorMessageForm.ShowError(errorMsg, "C5100 Setup");
            }
        }

        /// <summary>
        /// Saves the editor values into _siteInfo before sending, so the device gets what the user
        /// sees even if it was not saved elsewhere.
        /// </summary>
        private void UpdateC5100Printer()
        {
            if (CheckC5100Ready())
            {
                printerSetup.SaveParameters(_siteInfo);
                this.Cursor = Cursors.WaitCursor;
                if (_c5100.SetPrinterConfiguration(_siteInfo))
                {
                    ErrorMessageForm.ShowInfo("C5100 printer setup updated successfully", "C5100 Setup");
                }
                else
                {
                    ErrorMessageForm.ShowError("Failed to update C5100 printer setup", "C5100 Setup");
                }
            }
            this.Cursor = Cursors.Arrow;
        }
        private void UpdateC5100PrintMode()
        {
            if (CheckC5100Ready())
            {
                this.Cursor = Cursors.WaitCursor;
                // On success only, the index is persisted to settings, so Load restores the last
                // mode the device accepted.
                if (_c5100.SetPrintMode((C5100PrintMode)cbPrintMode.SelectedIndex))
                {
                    Settings.Default.C5100PrintMode = cbPrintMode.SelectedIndex;
                    Settings.Default.Save();
                    ErrorMessageForm.ShowInfo("C5100 print mode set successfully", "C5100 Setup");
                }
                else
                {
                    ErrorMessageForm.ShowError("Failed to set C5100 print mode", "C5100 Setup");
                }
            }
            this.Cursor = Cursors.Arrow;
        }
        private void btnUpgrade_Click(object sender, EventArgs e)
        {
            try
            {
                UpgradeFirmware();
            }
            catch (Exception)
            {
                const string errorMsg = "Unable to start firmware update utility program";
                ErrorMessageForm.ShowError(errorMsg, "Firmware Update");
            }
        }

        /// <summary>
        /// Runs after an OK/Cancel prompt; the bootloader notice only informs, and the utility is
        /// still started.
        /// </summary>
        private void UpgradeFirmware()
        {
            DialogResult choice = ErrorMessageForm.ShowQuestion("Are you sure?", "Firmware Update", MessageBoxButtons.OKCancel);
            if (choice == DialogResult.OK)
            {
                // Evaluated only with an analyzer attached, since the bootloader version comes
                // from the device info.
                if (_c5100 != null && CompareVersions(_c5100.C5100Info.BootBlock, Settings.Default.BootLoaderVer) < 0)
                {
                    ErrorMessageForm.ShowInfo("Your C5100 has an outdated bootloader firmware and must be updated first", "Firmware Update");
                }
                
                if (_c5100 != null)
                {
                    // The analyzer is disconnected before the utility runs and reconnected after
                    // it exits, or right away if it fails to start.
                    _c5100.Disconnect();
                }
                using (Process fwProcess = new Process())
                {
                    // The relative name is resolved by Process.Start. If it cannot be started, the
                    // analyzer is connected again and the exception reaches btnUpgrade_Click,
                    // which shows a message instead of logging it.
                    fwProcess.StartInfo.FileName = "C5FD.exe";
                    try
                    {
                        fwProcess.Start();
                    }
                    catch
                    {
                        if (_c5100 != null)
                            _c5100.Connect();
                        throw;
                    }
                    // Blocks the UI thread until the utility exits, waking once a second to
                    // repaint this control so it is not left undrawn.
                    while (!fwProcess.HasExited)
                    {
                        if (System.DateTime.Now.Second % 1 == 0)
                        {
                            Thread.Sleep(1000);
                            Refresh();
 
                        }
                    }
                }
                if (_c5100 != null)
                {
                    // After reconnecting, the firmware text is rebuilt from C5100Info so a
                    // completed update shows its new versions.
                    _c5100.Connect();
                    // get FW version
                    if (_c5100 != null)
                    {
                        txtFWVersion.Text = String.Format("Bootloader {0} Firmware {1}", _c5100.C5100Info.BootBlock,
                                                          _c5100.C5100Info.Firmware);
                    }
                    else
                    {
                        txtFWVersion.Text = "N/A";
                    }
                }
            }
 
        }
        #endregion
        /// <summary>
        /// Exceptions are logged and the cursor reset, because UpdateC5100PrintMode only restores
        /// it on a normal return.
        /// </summary>
        private void btnPrintMode_Click(object sender, EventArgs e)
        {
            try
            {
                UpdateC5100PrintMode();
            }
            catch (Exception excep)
            {
                const string errorMsg = "Failed to set printer mode";
                log.Error(errorMsg, excep);
                this.Cursor = Cursors.Arrow;
                ErrorMessageForm.ShowError(errorMsg, "C5100 Setup");
            }
        }
        /// <summary>
        /// Reloads the default site each time the control is shown, so printer parameters edited
        /// elsewhere appear; failures are only logged.
        /// </summary>
        private void C5100SetupControl_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if(this.Visible)
                    ReloadDefaultSite();
            }
            catch (Exception excep)
            {
                const string errorMsg = "Failed to reload default site";
                log.Error(errorMsg, excep);
            }
        }
        /// <summary>
        /// A null default site keeps the previously loaded SiteInfo rather than clearing the
        /// editor.
        /// </summary>
        public void ReloadDefaultSite()
        {
            SiteInfo si = _siteInformationBL.DefaultSite;
            if (si != null)
            {
                _siteInfo = si;
                printerSetup.LoadParameters(_siteInfo);
            }
        }
        /// <summary>
        /// Opens the Q-code model dialog only when the device reports adapter status 1 and a
        /// battery status of Absent; the starting Absent value is replaced by the device call, and
        /// a failed call takes the "remove battery" branch. Exceptions are logged without a
        /// message.
        /// </summary>
        private void btnQSMSModels_Click(object sender, EventArgs e)
        {
            try
            {
                if (CheckC5100Ready())
                {
                    Int32 adapterPresent = 0;
                    Boolean b = _c5100.GetAdapterPresentStatus(ref adapterPresent);
                    if (b && adapterPresent == 1)
                    {
                        BatteryStatus status = BatteryStatus.Absent;
                        b = _c5100.GetBatteryStatus(ref status);
                        if (b && status == BatteryStatus.Absent)
                        {
                            using (QSMSModelSelectForm mf = new QSMSModelSelectForm())
                            {
                                mf.C5100 = _c5100;
                                mf.ShowDialog();
                            }
                        }
                        else
                        {
                            ErrorMessageForm.ShowError("Please remove battery from the adapter", "Adapter Q-Codes Setup");
                        }
                    }
                    else
                    {
                        ErrorMessageForm.ShowError("No adapter detected on the C5100", "Adapter Q-Codes Setup");
                    }
                }
            }
            catch (Exception excep)
            {
                const string errorMsg = "Failed to setup Q-Codes";
                log.Error(errorMsg, excep);
            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Disposes the designer component container before the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout and wires the handlers: button1 goes to buttonUpdate_Click (printer
        /// setup), btnUpdate goes to btnUpgrade_Click (firmware), and Load and VisibleChanged drive
        /// the data loading above.
        /// </summary>
        private void InitializeComponent()
        {
            this.panelLeft = new Panel();
            this.panelTop = new Panel();
            this.labelHeader = new Label();
            this.gbPrintMode = new GroupBox();
            this.btnPrintMode = new Button();
            this.lblPrintMode = new Label();
            this.cbPrintMode = new ComboBox();
            this.groupBoxFwUpgrade = new GroupBox();
            this.btnUpdate = new Button();
            this.lblFWVersion = new Label();
            this.txtFWVersion = new TextBox();
            this.groupBox1 = new GroupBox();
            this.btnSetEquipmentID = new Button();
            this.txtEquipmentID = new TextboxLength();
            this.lblEquipmentID = new Label();
            this.groupBoxQSMS = new GroupBox();
            this.label1 = new Label();
            this.btnQSMSModels = new Button();
            this.groupBoxC5100Printer = new GroupBox();
            this.button1 = new Button();
            this.printerSetup = new C5100PrinterSetup();
            this.panelLeft.SuspendLayout();
            this.panelTop.SuspendLayout();
            this.gbPrintMode.SuspendLayout();
            this.groupBoxFwUpgrade.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBoxQSMS.SuspendLayout();
            this.groupBoxC5100Printer.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.panelTop);
            this.panelLeft.Controls.Add(this.gbPrintMode);
            this.panelLeft.Controls.Add(this.groupBoxFwUpgrade);
            this.panelLeft.Controls.Add(this.groupBox1);
            this.panelLeft.Controls.Add(this.groupBoxQSMS);
            this.panelLeft.Controls.Add(this.groupBoxC5100Printer);
            this.panelLeft.Dock = DockStyle.Fill;
            this.panelLeft.Location = new Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new Size(702, 610);
            this.panelLeft.TabIndex = 0;
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.labelHeader);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Location = new Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new Size(702, 37);
            this.panelTop.TabIndex = 30;
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.Dock = DockStyle.Bottom;
            this.labelHeader.Font = new Font("Microsoft Sans Serif", 18F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new Point(0, 8);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new Size(157, 29);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = " C5100 Setup";
            // 
            // gbPrintMode
            // 
            this.gbPrintMode.Controls.Add(this.btnPrintMode);
            this.gbPrintMode.Controls.Add(this.lblPrintMode);
            this.gbPrintMode.Controls.Add(this.cbPrintMode);
            this.gbPrintMode.Location = new Point(3, 107);
            this.gbPrintMode.Name = "gbPrintMode";
            this.gbPrintMode.Size = new Size(485, 57);
            this.gbPrintMode.TabIndex = 1;
            this.gbPrintMode.TabStop = false;
            this.gbPrintMode.Text = "Print Mode";
            // 
            // btnPrintMode
            // 
            this.btnPrintMode.BackColor = SystemColors.Control;
            this.btnPrintMode.Location = new Point(389, 16);
            this.btnPrintMode.Name = "btnPrintMode";
            this.btnPrintMode.Size = new Size(76, 24);
            this.btnPrintMode.TabIndex = 1;
            this.btnPrintMode.Text = "Set";
            this.btnPrintMode.UseVisualStyleBackColor = false;
            this.btnPrintMode.Click += new EventHandler(this.btnPrintMode_Click);
            // 
            // lblPrintMode
            // 
            this.lblPrintMode.AutoSize = true;
            this.lblPrintMode.Location = new Point(29, 22);
            this.lblPrintMode.Name = "lblPrintMode";
            this.lblPrintMode.Size = new Size(58, 13);
            this.lblPrintMode.TabIndex = 4;
            this.lblPrintMode.Text = "Print Mode";
            // 
            // cbPrintMode
            // 
            this.cbPrintMode.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbPrintMode.FormattingEnabled = true;
            this.cbPrintMode.Location = new Point(103, 19);
            this.cbPrintMode.Name = "cbPrintMode";
            this.cbPrintMode.Size = new Size(280, 21);
            this.cbPrintMode.TabIndex = 0;
            // 
            // groupBoxFwUpgrade
            // 
            this.groupBoxFwUpgrade.Controls.Add(this.btnUpdate);
            this.groupBoxFwUpgrade.Controls.Add(this.lblFWVersion);
            this.groupBoxFwUpgrade.Controls.Add(this.txtFWVersion);
            this.groupBoxFwUpgrade.Location = new Point(3, 541);
            this.groupBoxFwUpgrade.Name = "groupBoxFwUpgrade";
            this.groupBoxFwUpgrade.Size = new Size(485, 58);
            this.groupBoxFwUpgrade.TabIndex = 4;
            this.groupBoxFwUpgrade.TabStop = false;
            this.groupBoxFwUpgrade.Text = "Firmware Update";
            // 
            // btnUpdate
            // 
            this.btnUpdate.BackColor = SystemColors.Control;
            this.btnUpdate.Location = new Point(389, 19);
            this.btnUpdate.Name = "btnUpdate";
            this.btnUpdate.Size = new Size(76, 24);
            this.btnUpdate.TabIndex = 0;
            this.btnUpdate.Text = "Update";
            this.btnUpdate.UseVisualStyleBackColor = false;
            this.btnUpdate.Click += new EventHandler(this.btnUpgrade_Click);
            // 
            // lblFWVersion
            // 
            this.lblFWVersion.AutoSize = true;
            this.lblFWVersion.Location = new Point(25, 26);
            this.lblFWVersion.Name = "lblFWVersion";
            this.lblFWVersion.Size = new Size(62, 13);
            this.lblFWVersion.TabIndex = 3;
            this.lblFWVersion.Text = "FW Version";
            // 
            // txtFWVersion
            // 
            this.txtFWVersion.Location = new Point(103, 23);
            this.txtFWVersion.Name = "txtFWVersion";
            this.txtFWVersion.ReadOnly = true;
            this.txtFWVersion.Size = new Size(280, 20);
            this.txtFWVersion.TabIndex = 0;
            this.txtFWVersion.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnSetEquipmentID);
            this.groupBox1.Controls.Add(this.txtEquipmentID);
            this.groupBox1.Controls.Add(this.lblEquipmentID);
            this.groupBox1.Location = new Point(3, 43);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(485, 58);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "C5100";
            // 
            // btnSetEquipmentID
            // 
            this.btnSetEquipmentID.BackColor = SystemColors.Control;
            this.btnSetEquipmentID.Location = new Point(389, 23);
            this.btnSetEquipmentID.Name = "btnSetEquipmentID";
            this.btnSetEquipmentID.Size = new Size(76, 24);
            this.btnSetEquipmentID.TabIndex = 1;
            this.btnSetEquipmentID.Text = "Set";
            this.btnSetEquipmentID.UseVisualStyleBackColor = false;
            this.btnSetEquipmentID.Click += new EventHandler(this.btnSetEquipmentID_Click);
            // 
            // txtEquipmentID
            // 
            this.txtEquipmentID.Length = 10;
            this.txtEquipmentID.Location = new Point(103, 25);
            this.txtEquipmentID.Name = "txtEquipmentID";
            this.txtEquipmentID.Size = new Size(280, 20);
            this.txtEquipmentID.TabIndex = 0;
            // 
            // lblEquipmentID
            // 
            this.lblEquipmentID.AutoSize = true;
            this.lblEquipmentID.Location = new Point(16, 29);
            this.lblEquipmentID.Name = "lblEquipmentID";
            this.lblEquipmentID.Size = new Size(71, 13);
            this.lblEquipmentID.TabIndex = 1;
            this.lblEquipmentID.Text = "Equipment ID";
            // 
            // groupBoxQSMS
            // 
            this.groupBoxQSMS.Controls.Add(this.label1);
            this.groupBoxQSMS.Controls.Add(this.btnQSMSModels);
            this.groupBoxQSMS.Location = new Point(3, 477);
            this.groupBoxQSMS.Name = "groupBoxQSMS";
            this.groupBoxQSMS.Size = new Size(485, 58);
            this.groupBoxQSMS.TabIndex = 3;
            this.groupBoxQSMS.TabStop = false;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(25, 25);
            this.label1.Name = "label1";
            this.label1.Size = new Size(119, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Adapter Q-Codes Setup";
            // 
            // btnQSMSModels
            // 
            this.btnQSMSModels.BackColor = SystemColors.Control;
            this.btnQSMSModels.Location = new Point(389, 19);
            this.btnQSMSModels.Name = "btnQSMSModels";
            this.btnQSMSModels.Size = new Size(76, 24);
            this.btnQSMSModels.TabIndex = 1;
            this.btnQSMSModels.Text = "Setup";
            this.btnQSMSModels.UseVisualStyleBackColor = false;
            this.btnQSMSModels.Click += new EventHandler(this.btnQSMSModels_Click);
            // 
            // groupBoxC5100Printer
            // 
            this.groupBoxC5100Printer.Controls.Add(this.button1);
            this.groupBoxC5100Printer.Controls.Add(this.printerSetup);
            this.groupBoxC5100Printer.Location = new Point(3, 170);
            this.groupBoxC5100Printer.Name = "groupBoxC5100Printer";
            this.groupBoxC5100Printer.Size = new Size(485, 301);
            this.groupBoxC5100Printer.TabIndex = 2;
            this.groupBoxC5100Printer.TabStop = false;
            this.groupBoxC5100Printer.Text = "C5100 Printer Setup";
            // 
            // button1
            // 
            this.button1.BackColor = SystemColors.Control;
            this.button1.Location = new Point(389, 26);
            this.button1.Name = "button1";
            this.button1.Size = new Size(76, 24);
            this.button1.TabIndex = 1;
            this.button1.Text = "Update";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new EventHandler(this.buttonUpdate_Click);
            // 
            // printerSetup
            // 
            this.printerSetup.Location = new Point(2, 19);
            this.printerSetup.Name = "printerSetup";
            this.printerSetup.Size = new Size(437, 281);
            this.printerSetup.TabIndex = 0;
            // 
            // C5100SetupControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new Size(550, 610);
            this.Controls.Add(this.panelLeft);
            this.Name = "C5100SetupControl";
            this.Size = new Size(702, 610);
            this.Load += new EventHandler(this.C5100SetupControl_Load);
            this.VisibleChanged += new EventHandler(this.C5100SetupControl_VisibleChanged);
            this.panelLeft.ResumeLayout(false);
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            this.gbPrintMode.ResumeLayout(false);
            this.gbPrintMode.PerformLayout();
            this.groupBoxFwUpgrade.ResumeLayout(false);
            this.groupBoxFwUpgrade.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBoxQSMS.ResumeLayout(false);
            this.groupBoxQSMS.PerformLayout();
            this.groupBoxC5100Printer.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
