namespace Evdarex.BatteryStore.UI
{
    partial class AnalyzeBatteryControl
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.chkAutoPrint = new System.Windows.Forms.CheckBox();
            this.progressBarTest = new System.Windows.Forms.ProgressBar();
            this.groupBoxStep1 = new System.Windows.Forms.GroupBox();
            this.chkQSMSTest = new System.Windows.Forms.CheckBox();
            this.cbVoltage = new System.Windows.Forms.ComboBox();
            this.buttonSelectbattery = new System.Windows.Forms.Button();
            this.txtRating = new System.Windows.Forms.Label();
            this.txtChemistry = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txtModel = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.txtManufacturer = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.txtUsermAh = new System.Windows.Forms.TextBox();
            this.radioButtonUserSpecify = new System.Windows.Forms.RadioButton();
            this.radioButtonSelectFromDB = new System.Windows.Forms.RadioButton();
            this.gbBatteryIDDetails = new System.Windows.Forms.GroupBox();
            this.btnTestBattery = new System.Windows.Forms.Button();
            this.btnCycle = new System.Windows.Forms.Button();
            this.btnCharge = new System.Windows.Forms.Button();
            this.txtUserID = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtTestNote = new System.Windows.Forms.RichTextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.spellChecker = new C1.Win.C1SpellChecker.C1SpellChecker(this.components);
            this.groupBoxStep4 = new System.Windows.Forms.GroupBox();
            this.btnFinish = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblTestType = new System.Windows.Forms.Label();
            this.txtTestResult = new System.Windows.Forms.TextBox();
            this.timerAnimation = new System.Windows.Forms.Timer(this.components);
            this.panelTop = new System.Windows.Forms.Panel();
            this.labelHeader = new System.Windows.Forms.Label();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.groupBoxPrint = new System.Windows.Forms.GroupBox();
            this.btnPrintReceipt = new System.Windows.Forms.Button();
            this.gbLog = new System.Windows.Forms.GroupBox();
            this.txtTestStatus = new System.Windows.Forms.RichTextBox();
            this.tmrMessage = new System.Windows.Forms.Timer(this.components);
            this.groupBoxStep1.SuspendLayout();
            this.gbBatteryIDDetails.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spellChecker)).BeginInit();
            this.groupBoxStep4.SuspendLayout();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.groupBoxPrint.SuspendLayout();
            this.gbLog.SuspendLayout();
            this.SuspendLayout();
            // 
            // chkAutoPrint
            // 
            this.chkAutoPrint.AutoSize = true;
            this.chkAutoPrint.Location = new System.Drawing.Point(15, 31);
            this.chkAutoPrint.Name = "chkAutoPrint";
            this.chkAutoPrint.Size = new System.Drawing.Size(131, 17);
            this.chkAutoPrint.TabIndex = 0;
            this.chkAutoPrint.Text = "Auto Print Test Report";
            this.chkAutoPrint.UseVisualStyleBackColor = true;
            // 
            // progressBarTest
            // 
            this.progressBarTest.Location = new System.Drawing.Point(37, 47);
            this.progressBarTest.Maximum = 44;
            this.progressBarTest.Name = "progressBarTest";
            this.progressBarTest.Size = new System.Drawing.Size(172, 19);
            this.progressBarTest.Step = 1;
            this.progressBarTest.TabIndex = 21;
            this.progressBarTest.Visible = false;
            // 
            // groupBoxStep1
            // 
            this.groupBoxStep1.Controls.Add(this.chkQSMSTest);
            this.groupBoxStep1.Controls.Add(this.cbVoltage);
            this.groupBoxStep1.Controls.Add(this.buttonSelectbattery);
            this.groupBoxStep1.Controls.Add(this.txtRating);
            this.groupBoxStep1.Controls.Add(this.txtChemistry);
            this.groupBoxStep1.Controls.Add(this.label7);
            this.groupBoxStep1.Controls.Add(this.label6);
            this.groupBoxStep1.Controls.Add(this.label5);
            this.groupBoxStep1.Controls.Add(this.txtModel);
            this.groupBoxStep1.Controls.Add(this.label2);
            this.groupBoxStep1.Controls.Add(this.txtManufacturer);
            this.groupBoxStep1.Controls.Add(this.label1);
            this.groupBoxStep1.Controls.Add(this.label9);
            this.groupBoxStep1.Controls.Add(this.txtUsermAh);
            this.groupBoxStep1.Controls.Add(this.radioButtonUserSpecify);
            this.groupBoxStep1.Controls.Add(this.radioButtonSelectFromDB);
            this.groupBoxStep1.Location = new System.Drawing.Point(3, 43);
            this.groupBoxStep1.Name = "groupBoxStep1";
            this.groupBoxStep1.Size = new System.Drawing.Size(350, 208);
            this.groupBoxStep1.TabIndex = 0;
            this.groupBoxStep1.TabStop = false;
            this.groupBoxStep1.Text = "Step 1  Select Battery Model";
            // 
            // chkQSMSTest
            // 
            this.chkQSMSTest.AutoSize = true;
            this.chkQSMSTest.Location = new System.Drawing.Point(213, 99);
            this.chkQSMSTest.Name = "chkQSMSTest";
            this.chkQSMSTest.Size = new System.Drawing.Size(57, 17);
            this.chkQSMSTest.TabIndex = 38;
            this.chkQSMSTest.Text = "QSMS";
            this.chkQSMSTest.UseVisualStyleBackColor = true;
            this.chkQSMSTest.Visible = false;
            // 
            // cbVoltage
            // 
            this.cbVoltage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbVoltage.FormattingEnabled = true;
            this.cbVoltage.Location = new System.Drawing.Point(108, 172);
            this.cbVoltage.Name = "cbVoltage";
            this.cbVoltage.Size = new System.Drawing.Size(79, 21);
            this.cbVoltage.TabIndex = 37;
            this.cbVoltage.SelectedIndexChanged += new System.EventHandler(this.cbVoltage_SelectedIndexChanged);
            // 
            // buttonSelectbattery
            // 
            this.buttonSelectbattery.BackColor = System.Drawing.SystemColors.Control;
            this.buttonSelectbattery.Location = new System.Drawing.Point(208, 61);
            this.buttonSelectbattery.Name = "buttonSelectbattery";
            this.buttonSelectbattery.Size = new System.Drawing.Size(90, 24);
            this.buttonSelectbattery.TabIndex = 3;
            this.buttonSelectbattery.Text = "Select Battery";
            this.buttonSelectbattery.UseVisualStyleBackColor = false;
            this.buttonSelectbattery.Click += new System.EventHandler(this.buttonSelectbattery_Click);
            // 
            // txtRating
            // 
            this.txtRating.BackColor = System.Drawing.Color.LightGray;
            this.txtRating.Location = new System.Drawing.Point(205, 172);
            this.txtRating.Name = "txtRating";
            this.txtRating.Size = new System.Drawing.Size(79, 20);
            this.txtRating.TabIndex = 8;
            this.txtRating.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // txtChemistry
            // 
            this.txtChemistry.BackColor = System.Drawing.Color.LightGray;
            this.txtChemistry.Location = new System.Drawing.Point(15, 171);
            this.txtChemistry.Name = "txtChemistry";
            this.txtChemistry.Size = new System.Drawing.Size(79, 21);
            this.txtChemistry.TabIndex = 6;
            this.txtChemistry.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(202, 155);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(68, 13);
            this.label7.TabIndex = 36;
            this.label7.Text = "Rating (mAh)";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(108, 155);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 13);
            this.label6.TabIndex = 34;
            this.label6.Text = "Voltage (V)";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 155);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(52, 13);
            this.label5.TabIndex = 32;
            this.label5.Text = "Chemistry";
            // 
            // txtModel
            // 
            this.txtModel.Location = new System.Drawing.Point(164, 126);
            this.txtModel.Name = "txtModel";
            this.txtModel.ReadOnly = true;
            this.txtModel.Size = new System.Drawing.Size(143, 20);
            this.txtModel.TabIndex = 5;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(161, 110);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 30;
            this.label2.Text = "Model";
            // 
            // txtManufacturer
            // 
            this.txtManufacturer.Location = new System.Drawing.Point(15, 126);
            this.txtManufacturer.Name = "txtManufacturer";
            this.txtManufacturer.ReadOnly = true;
            this.txtManufacturer.Size = new System.Drawing.Size(143, 20);
            this.txtManufacturer.TabIndex = 4;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 110);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 28;
            this.label1.Text = "Manufacturer";
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(304, 30);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(28, 13);
            this.label9.TabIndex = 27;
            this.label9.Text = "mAh";
            // 
            // txtUsermAh
            // 
            this.txtUsermAh.Location = new System.Drawing.Point(208, 25);
            this.txtUsermAh.Name = "txtUsermAh";
            this.txtUsermAh.Size = new System.Drawing.Size(90, 20);
            this.txtUsermAh.TabIndex = 1;
            this.txtUsermAh.Text = "500";
            this.txtUsermAh.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtUsermAh.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtUsermAh_KeyDown);
            this.txtUsermAh.KeyUp += new System.Windows.Forms.KeyEventHandler(this.txtUsermAh_KeyUp);
            this.txtUsermAh.Leave += new System.EventHandler(this.txtUsermAh_Leave);
            // 
            // radioButtonUserSpecify
            // 
            this.radioButtonUserSpecify.AutoSize = true;
            this.radioButtonUserSpecify.Location = new System.Drawing.Point(29, 25);
            this.radioButtonUserSpecify.Name = "radioButtonUserSpecify";
            this.radioButtonUserSpecify.Size = new System.Drawing.Size(128, 17);
            this.radioButtonUserSpecify.TabIndex = 0;
            this.radioButtonUserSpecify.Text = "User Specified Rating";
            this.radioButtonUserSpecify.UseVisualStyleBackColor = true;
            this.radioButtonUserSpecify.CheckedChanged += new System.EventHandler(this.radioButtonUserSpecify_CheckedChanged);
            // 
            // radioButtonSelectFromDB
            // 
            this.radioButtonSelectFromDB.AutoSize = true;
            this.radioButtonSelectFromDB.Checked = true;
            this.radioButtonSelectFromDB.Location = new System.Drawing.Point(29, 62);
            this.radioButtonSelectFromDB.Name = "radioButtonSelectFromDB";
            this.radioButtonSelectFromDB.Size = new System.Drawing.Size(151, 17);
            this.radioButtonSelectFromDB.TabIndex = 2;
            this.radioButtonSelectFromDB.TabStop = true;
            this.radioButtonSelectFromDB.Text = "Select from Battery Models";
            this.radioButtonSelectFromDB.UseVisualStyleBackColor = true;
            this.radioButtonSelectFromDB.CheckedChanged += new System.EventHandler(this.radioButtonSelectFromDB_CheckedChanged);
            // 
            // gbBatteryIDDetails
            // 
            this.gbBatteryIDDetails.Controls.Add(this.btnTestBattery);
            this.gbBatteryIDDetails.Controls.Add(this.btnCycle);
            this.gbBatteryIDDetails.Controls.Add(this.btnCharge);
            this.gbBatteryIDDetails.Controls.Add(this.txtUserID);
            this.gbBatteryIDDetails.Controls.Add(this.label4);
            this.gbBatteryIDDetails.Controls.Add(this.txtTestNote);
            this.gbBatteryIDDetails.Controls.Add(this.label8);
            this.gbBatteryIDDetails.Location = new System.Drawing.Point(3, 257);
            this.gbBatteryIDDetails.Name = "gbBatteryIDDetails";
            this.gbBatteryIDDetails.Size = new System.Drawing.Size(350, 189);
            this.gbBatteryIDDetails.TabIndex = 1;
            this.gbBatteryIDDetails.TabStop = false;
            this.gbBatteryIDDetails.Text = "Step 2   Run Battery Test";
            // 
            // btnTestBattery
            // 
            this.btnTestBattery.BackColor = System.Drawing.SystemColors.Control;
            this.btnTestBattery.Enabled = false;
            this.btnTestBattery.Location = new System.Drawing.Point(46, 152);
            this.btnTestBattery.Name = "btnTestBattery";
            this.btnTestBattery.Size = new System.Drawing.Size(76, 24);
            this.btnTestBattery.TabIndex = 2;
            this.btnTestBattery.Text = "Test";
            this.btnTestBattery.UseVisualStyleBackColor = false;
            this.btnTestBattery.Click += new System.EventHandler(this.btnTestBattery_Click);
            // 
            // btnCycle
            // 
            this.btnCycle.BackColor = System.Drawing.SystemColors.Control;
            this.btnCycle.Enabled = false;
            this.btnCycle.Location = new System.Drawing.Point(240, 152);
            this.btnCycle.Name = "btnCycle";
            this.btnCycle.Size = new System.Drawing.Size(76, 24);
            this.btnCycle.TabIndex = 4;
            this.btnCycle.Text = "Cycle";
            this.btnCycle.UseVisualStyleBackColor = false;
            this.btnCycle.Click += new System.EventHandler(this.btnCycle_Click);
            // 
            // btnCharge
            // 
            this.btnCharge.BackColor = System.Drawing.SystemColors.Control;
            this.btnCharge.Enabled = false;
            this.btnCharge.Location = new System.Drawing.Point(145, 152);
            this.btnCharge.Name = "btnCharge";
            this.btnCharge.Size = new System.Drawing.Size(76, 24);
            this.btnCharge.TabIndex = 3;
            this.btnCharge.Text = "Charge";
            this.btnCharge.UseVisualStyleBackColor = false;
            this.btnCharge.Click += new System.EventHandler(this.btnCharge_Click);
            // 
            // txtUserID
            // 
            this.txtUserID.Location = new System.Drawing.Point(15, 48);
            this.txtUserID.Name = "txtUserID";
            this.txtUserID.Size = new System.Drawing.Size(79, 20);
            this.txtUserID.TabIndex = 0;
            this.txtUserID.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtUserID_KeyDown);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(13, 32);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 21;
            this.label4.Text = "User ID";
            // 
            // txtTestNote
            // 
            this.txtTestNote.Location = new System.Drawing.Point(12, 95);
            this.txtTestNote.Name = "txtTestNote";
            this.txtTestNote.Size = new System.Drawing.Size(320, 46);
            this.spellChecker.SetSpellChecking(this.txtTestNote, true);
            this.txtTestNote.TabIndex = 1;
            this.txtTestNote.Text = "";
            this.txtTestNote.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtTestNote_KeyDown);
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(12, 79);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(200, 13);
            this.label8.TabIndex = 9;
            this.label8.Text = "Service Notes (255 characters maximum)";
            // 
            // groupBoxStep4
            // 
            this.groupBoxStep4.Controls.Add(this.btnFinish);
            this.groupBoxStep4.Controls.Add(this.btnCancel);
            this.groupBoxStep4.Controls.Add(this.lblTestType);
            this.groupBoxStep4.Controls.Add(this.txtTestResult);
            this.groupBoxStep4.Controls.Add(this.progressBarTest);
            this.groupBoxStep4.Location = new System.Drawing.Point(359, 43);
            this.groupBoxStep4.Name = "groupBoxStep4";
            this.groupBoxStep4.Size = new System.Drawing.Size(336, 208);
            this.groupBoxStep4.TabIndex = 3;
            this.groupBoxStep4.TabStop = false;
            this.groupBoxStep4.Text = "Test Status";
            // 
            // btnFinish
            // 
            this.btnFinish.BackColor = System.Drawing.SystemColors.Control;
            this.btnFinish.Location = new System.Drawing.Point(230, 87);
            this.btnFinish.Name = "btnFinish";
            this.btnFinish.Size = new System.Drawing.Size(92, 38);
            this.btnFinish.TabIndex = 1;
            this.btnFinish.Text = "Finish";
            this.btnFinish.UseVisualStyleBackColor = false;
            this.btnFinish.Visible = false;
            this.btnFinish.Click += new System.EventHandler(this.btnFinish_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.Enabled = false;
            this.btnCancel.Location = new System.Drawing.Point(230, 36);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(92, 38);
            this.btnCancel.TabIndex = 0;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = false;
            this.btnCancel.Visible = false;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblTestType
            // 
            this.lblTestType.AutoSize = true;
            this.lblTestType.Location = new System.Drawing.Point(34, 24);
            this.lblTestType.Name = "lblTestType";
            this.lblTestType.Size = new System.Drawing.Size(24, 13);
            this.lblTestType.TabIndex = 35;
            this.lblTestType.Text = "Idle";
            this.lblTestType.Visible = false;
            // 
            // txtTestResult
            // 
            this.txtTestResult.AcceptsReturn = true;
            this.txtTestResult.BackColor = System.Drawing.Color.Lime;
            this.txtTestResult.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtTestResult.Location = new System.Drawing.Point(37, 143);
            this.txtTestResult.Name = "txtTestResult";
            this.txtTestResult.ReadOnly = true;
            this.txtTestResult.Size = new System.Drawing.Size(285, 31);
            this.txtTestResult.TabIndex = 28;
            this.txtTestResult.Text = "Good Battery";
            this.txtTestResult.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.txtTestResult.Visible = false;
            // 
            // timerAnimation
            // 
            this.timerAnimation.Interval = 500;
            this.timerAnimation.Tick += new System.EventHandler(this.timerAnimation_Tick);
            // 
            // panelTop
            // 
            this.panelTop.Controls.Add(this.labelHeader);
            this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTop.Location = new System.Drawing.Point(0, 0);
            this.panelTop.Name = "panelTop";
            this.panelTop.Size = new System.Drawing.Size(705, 37);
            this.panelTop.TabIndex = 29;
            // 
            // labelHeader
            // 
            this.labelHeader.AutoSize = true;
            this.labelHeader.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelHeader.Location = new System.Drawing.Point(0, 8);
            this.labelHeader.Name = "labelHeader";
            this.labelHeader.Size = new System.Drawing.Size(153, 29);
            this.labelHeader.TabIndex = 0;
            this.labelHeader.Text = " Battery Test ";
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // groupBoxPrint
            // 
            this.groupBoxPrint.Controls.Add(this.btnPrintReceipt);
            this.groupBoxPrint.Controls.Add(this.chkAutoPrint);
            this.groupBoxPrint.Location = new System.Drawing.Point(6, 453);
            this.groupBoxPrint.Name = "groupBoxPrint";
            this.groupBoxPrint.Size = new System.Drawing.Size(346, 70);
            this.groupBoxPrint.TabIndex = 2;
            this.groupBoxPrint.TabStop = false;
            this.groupBoxPrint.Text = "Step 3 Print";
            // 
            // btnPrintReceipt
            // 
            this.btnPrintReceipt.BackColor = System.Drawing.SystemColors.Control;
            this.btnPrintReceipt.Enabled = false;
            this.btnPrintReceipt.Location = new System.Drawing.Point(237, 19);
            this.btnPrintReceipt.Name = "btnPrintReceipt";
            this.btnPrintReceipt.Size = new System.Drawing.Size(92, 38);
            this.btnPrintReceipt.TabIndex = 1;
            this.btnPrintReceipt.Text = "Print";
            this.btnPrintReceipt.UseVisualStyleBackColor = false;
            this.btnPrintReceipt.Click += new System.EventHandler(this.btnPrintReceipt_Click);
            // 
            // gbLog
            // 
            this.gbLog.Controls.Add(this.txtTestStatus);
            this.gbLog.Location = new System.Drawing.Point(359, 257);
            this.gbLog.Name = "gbLog";
            this.gbLog.Size = new System.Drawing.Size(336, 266);
            this.gbLog.TabIndex = 4;
            this.gbLog.TabStop = false;
            this.gbLog.Text = "Test Log";
            // 
            // txtTestStatus
            // 
            this.txtTestStatus.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.txtTestStatus.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtTestStatus.Location = new System.Drawing.Point(3, 16);
            this.txtTestStatus.Name = "txtTestStatus";
            this.txtTestStatus.ReadOnly = true;
            this.txtTestStatus.Size = new System.Drawing.Size(330, 247);
            this.txtTestStatus.TabIndex = 0;
            this.txtTestStatus.Text = "";
            // 
            // tmrMessage
            // 
            this.tmrMessage.Tick += new System.EventHandler(this.tmrMessage_Tick);
            // 
            // AnalyzeBatteryControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.Controls.Add(this.gbLog);
            this.Controls.Add(this.groupBoxPrint);
            this.Controls.Add(this.panelTop);
            this.Controls.Add(this.groupBoxStep4);
            this.Controls.Add(this.groupBoxStep1);
            this.Controls.Add(this.gbBatteryIDDetails);
            this.Name = "AnalyzeBatteryControl";
            this.Size = new System.Drawing.Size(705, 533);
            this.Load += new System.EventHandler(this.AnalyzeBatteryControl_Load);
            this.groupBoxStep1.ResumeLayout(false);
            this.groupBoxStep1.PerformLayout();
            this.gbBatteryIDDetails.ResumeLayout(false);
            this.gbBatteryIDDetails.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spellChecker)).EndInit();
            this.groupBoxStep4.ResumeLayout(false);
            this.groupBoxStep4.PerformLayout();
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.groupBoxPrint.ResumeLayout(false);
            this.groupBoxPrint.PerformLayout();
            this.gbLog.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gbBatteryIDDetails;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RichTextBox txtTestNote;
        private C1.Win.C1SpellChecker.C1SpellChecker spellChecker;
        private System.Windows.Forms.TextBox txtUserID;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.GroupBox groupBoxStep1;
        private System.Windows.Forms.RadioButton radioButtonSelectFromDB;
        private System.Windows.Forms.RadioButton radioButtonUserSpecify;
        private System.Windows.Forms.ProgressBar progressBarTest;
        private System.Windows.Forms.CheckBox chkAutoPrint;
        private System.Windows.Forms.GroupBox groupBoxStep4;
        private System.Windows.Forms.Timer timerAnimation;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.TextBox txtUsermAh;
        private System.Windows.Forms.TextBox txtTestResult;
        private System.Windows.Forms.Label txtRating;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox txtModel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtManufacturer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.GroupBox groupBoxPrint;
        private System.Windows.Forms.Label txtChemistry;
        private System.Windows.Forms.GroupBox gbLog;
        private System.Windows.Forms.RichTextBox txtTestStatus;
        private System.Windows.Forms.Label lblTestType;
        private System.Windows.Forms.Button btnCharge;
        private System.Windows.Forms.Button buttonSelectbattery;
        private System.Windows.Forms.Button btnTestBattery;
        private System.Windows.Forms.Button btnCycle;
        private System.Windows.Forms.Button btnFinish;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnPrintReceipt;
        private System.Windows.Forms.Timer tmrMessage;
        private System.Windows.Forms.ComboBox cbVoltage;
        private System.Windows.Forms.CheckBox chkQSMSTest;
    }
}
