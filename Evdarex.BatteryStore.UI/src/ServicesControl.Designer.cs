namespace Evdarex.BatteryStore.UI
{
    partial class ServicesControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServicesControl));
            timerFormLoad = new System.Windows.Forms.Timer(components);
            groupBoxQuery = new System.Windows.Forms.GroupBox();
            panelBottom = new System.Windows.Forms.Panel();
            cbTestResult = new System.Windows.Forms.ComboBox();
            label5 = new System.Windows.Forms.Label();
            dateTimePickerTo = new System.Windows.Forms.DateTimePicker();
            cbManufacturers = new System.Windows.Forms.ComboBox();
            btnApply = new System.Windows.Forms.Button();
            cbBatteryModels = new System.Windows.Forms.ComboBox();
            dateTimePickerFrom = new System.Windows.Forms.DateTimePicker();
            label1 = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            chkAllDates = new System.Windows.Forms.CheckBox();
            splitter1 = new System.Windows.Forms.Splitter();
            panelRight = new System.Windows.Forms.Panel();
            groupBox1 = new System.Windows.Forms.GroupBox();
            btnSummary = new System.Windows.Forms.Button();
            btnDelete = new System.Windows.Forms.Button();
            btnSave = new System.Windows.Forms.Button();
            buttonExport = new System.Windows.Forms.Button();
            buttonPrint = new System.Windows.Forms.Button();
            buttonView = new System.Windows.Forms.Button();
            groupBox2 = new System.Windows.Forms.GroupBox();
            c1Grid = new C1.Win.C1FlexGrid.C1FlexGrid();
            saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            panelTop = new System.Windows.Forms.Panel();
            labelHeader = new System.Windows.Forms.Label();
            folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            chkSelectAll = new System.Windows.Forms.CheckBox();
            label6 = new System.Windows.Forms.Label();
            panelBottom.SuspendLayout();
            groupBoxQuery.SuspendLayout();
            panelRight.SuspendLayout();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(c1Grid)).BeginInit();
            panelTop.SuspendLayout();
            this.SuspendLayout();
            // 
            // timerFormLoad
            // 
            timerFormLoad.Interval = 500;
            timerFormLoad.Tick += new System.EventHandler(timerFormLoad_Tick);
            // 
            // panelBottom
            // 
            panelBottom.Controls.Add(groupBoxQuery);
            panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            panelBottom.Location = new System.Drawing.Point(0, 545);
            panelBottom.Name = "panelBottom";
            panelBottom.Size = new System.Drawing.Size(941, 105);
            panelBottom.TabIndex = 4;
            // 
            // groupBoxQuery
            // 
            groupBoxQuery.AutoSize = true;
            groupBoxQuery.Controls.Add(label6);
            groupBoxQuery.Controls.Add(cbTestResult);
            groupBoxQuery.Controls.Add(label5);
            groupBoxQuery.Controls.Add(dateTimePickerTo);
            groupBoxQuery.Controls.Add(cbManufacturers);
            groupBoxQuery.Controls.Add(btnApply);
            groupBoxQuery.Controls.Add(cbBatteryModels);
            groupBoxQuery.Controls.Add(dateTimePickerFrom);
            groupBoxQuery.Controls.Add(label1);
            groupBoxQuery.Controls.Add(label4);
            groupBoxQuery.Controls.Add(label2);
            groupBoxQuery.Controls.Add(label3);
            groupBoxQuery.Controls.Add(chkAllDates);
            groupBoxQuery.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBoxQuery.Location = new System.Drawing.Point(0, 0);
            groupBoxQuery.Name = "groupBoxQuery";
            groupBoxQuery.Size = new System.Drawing.Size(941, 105);
            groupBoxQuery.TabIndex = 3;
            groupBoxQuery.TabStop = false;
            groupBoxQuery.Text = "Search";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(290, 22);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(57, 13);
            label6.TabIndex = 43;
            label6.Text = "Test Date:";
            // 
            // cbTestResult
            // 
            cbTestResult.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbTestResult.FormattingEnabled = true;
            cbTestResult.Location = new System.Drawing.Point(91, 73);
            cbTestResult.Name = "cbTestResult";
            cbTestResult.Size = new System.Drawing.Size(172, 21);
            cbTestResult.TabIndex = 2;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(24, 76);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(61, 13);
            label5.TabIndex = 9;
            label5.Text = "Test Result";
            // 
            // dateTimePickerTo
            // 
            dateTimePickerTo.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            dateTimePickerTo.Location = new System.Drawing.Point(353, 73);
            dateTimePickerTo.Name = "dateTimePickerTo";
            dateTimePickerTo.Size = new System.Drawing.Size(131, 20);
            dateTimePickerTo.TabIndex = 5;
            // 
            // cbManufacturers
            // 
            cbManufacturers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbManufacturers.FormattingEnabled = true;
            cbManufacturers.Location = new System.Drawing.Point(91, 19);
            cbManufacturers.Name = "cbManufacturers";
            cbManufacturers.Size = new System.Drawing.Size(172, 21);
            cbManufacturers.Sorted = true;
            cbManufacturers.TabIndex = 0;
            cbManufacturers.SelectedIndexChanged += new System.EventHandler(cbManufacturers_SelectedIndexChanged);
            // 
            // btnApply
            // 
            btnApply.BackColor = System.Drawing.SystemColors.Control;
            btnApply.Location = new System.Drawing.Point(507, 42);
            btnApply.Name = "btnApply";
            btnApply.Size = new System.Drawing.Size(84, 25);
            btnApply.TabIndex = 6;
            btnApply.Text = "Apply";
            btnApply.UseVisualStyleBackColor = false;
            btnApply.Click += new System.EventHandler(btnApply_Click);
            // 
            // cbBatteryModels
            // 
            cbBatteryModels.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbBatteryModels.FormattingEnabled = true;
            cbBatteryModels.Location = new System.Drawing.Point(91, 46);
            cbBatteryModels.Name = "cbBatteryModels";
            cbBatteryModels.Size = new System.Drawing.Size(172, 21);
            cbBatteryModels.Sorted = true;
            cbBatteryModels.TabIndex = 1;
            // 
            // dateTimePickerFrom
            // 
            dateTimePickerFrom.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            dateTimePickerFrom.Location = new System.Drawing.Point(353, 47);
            dateTimePickerFrom.Name = "dateTimePickerFrom";
            dateTimePickerFrom.Size = new System.Drawing.Size(131, 20);
            dateTimePickerFrom.TabIndex = 4;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(49, 49);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(36, 13);
            label1.TabIndex = 4;
            label1.Text = "Model";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(324, 77);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(23, 13);
            label4.TabIndex = 2;
            label4.Text = "To:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(15, 22);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(70, 13);
            label2.TabIndex = 5;
            label2.Text = "Manufacturer";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(314, 50);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(33, 13);
            label3.TabIndex = 1;
            label3.Text = "From:";
            // 
            // chkAllDates
            // 
            chkAllDates.AutoSize = true;
            chkAllDates.Location = new System.Drawing.Point(353, 21);
            chkAllDates.Name = "chkAllDates";
            chkAllDates.Size = new System.Drawing.Size(37, 17);
            chkAllDates.TabIndex = 3;
            chkAllDates.Text = "All";
            chkAllDates.UseVisualStyleBackColor = true;
            chkAllDates.CheckedChanged += new System.EventHandler(chkAllDates_CheckedChanged);
            // 
            // splitter1
            // 
            splitter1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            splitter1.Dock = System.Windows.Forms.DockStyle.Bottom;
            splitter1.Location = new System.Drawing.Point(0, 540);
            splitter1.Name = "splitter1";
            splitter1.Size = new System.Drawing.Size(941, 5);
            splitter1.TabIndex = 2;
            splitter1.TabStop = false;
            // 
            // panelRight
            // 
            panelRight.Controls.Add(groupBox1);
            panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            panelRight.Location = new System.Drawing.Point(805, 37);
            panelRight.Name = "panelRight";
            panelRight.Size = new System.Drawing.Size(136, 503);
            panelRight.TabIndex = 9;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(chkSelectAll);
            groupBox1.Controls.Add(btnSummary);
            groupBox1.Controls.Add(btnDelete);
            groupBox1.Controls.Add(btnSave);
            groupBox1.Controls.Add(buttonExport);
            groupBox1.Controls.Add(buttonPrint);
            groupBox1.Controls.Add(buttonView);
            groupBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox1.Location = new System.Drawing.Point(0, 0);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new System.Drawing.Size(136, 503);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            // 
            // chkSelectAll
            // 
            chkSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            chkSelectAll.AutoSize = true;
            chkSelectAll.Checked = true;
            chkSelectAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            chkSelectAll.Location = new System.Drawing.Point(10, 480);
            chkSelectAll.Name = "chkSelectAll";
            chkSelectAll.Size = new System.Drawing.Size(120, 17);
            chkSelectAll.TabIndex = 6;
            chkSelectAll.Text = "Select / deselect all";
            chkSelectAll.UseVisualStyleBackColor = true;
            chkSelectAll.CheckedChanged += new System.EventHandler(chkSelectAll_CheckedChanged);
            // 
            // btnSummary
            // 
            btnSummary.BackColor = System.Drawing.SystemColors.Control;
            btnSummary.Location = new System.Drawing.Point(19, 179);
            btnSummary.Name = "btnSummary";
            btnSummary.Size = new System.Drawing.Size(84, 25);
            btnSummary.TabIndex = 5;
            btnSummary.Text = "Summary";
            btnSummary.UseVisualStyleBackColor = false;
            btnSummary.Click += new System.EventHandler(btnSummary_Click);
            // 
            // btnDelete
            // 
            btnDelete.BackColor = System.Drawing.SystemColors.Control;
            btnDelete.Location = new System.Drawing.Point(19, 147);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(84, 25);
            btnDelete.TabIndex = 4;
            btnDelete.Text = "Delete";
            btnDelete.UseVisualStyleBackColor = false;
            btnDelete.Click += new System.EventHandler(btnDelete_Click);
            // 
            // btnSave
            // 
            btnSave.BackColor = System.Drawing.SystemColors.Control;
            btnSave.Location = new System.Drawing.Point(19, 115);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(84, 25);
            btnSave.TabIndex = 3;
            btnSave.Text = "Save As";
            btnSave.UseVisualStyleBackColor = false;
            btnSave.Click += new System.EventHandler(btnSave_Click);
            // 
            // buttonExport
            // 
            buttonExport.BackColor = System.Drawing.SystemColors.Control;
            buttonExport.Location = new System.Drawing.Point(19, 83);
            buttonExport.Name = "buttonExport";
            buttonExport.Size = new System.Drawing.Size(84, 25);
            buttonExport.TabIndex = 2;
            buttonExport.Text = "Export";
            buttonExport.UseVisualStyleBackColor = false;
            buttonExport.Click += new System.EventHandler(buttonExport_Click);
            // 
            // buttonPrint
            // 
            buttonPrint.BackColor = System.Drawing.SystemColors.Control;
            buttonPrint.Location = new System.Drawing.Point(19, 51);
            buttonPrint.Name = "buttonPrint";
            buttonPrint.Size = new System.Drawing.Size(84, 25);
            buttonPrint.TabIndex = 1;
            buttonPrint.Text = "Print";
            buttonPrint.UseVisualStyleBackColor = false;
            buttonPrint.Click += new System.EventHandler(buttonPrint_Click);
            // 
            // buttonView
            // 
            buttonView.BackColor = System.Drawing.SystemColors.Control;
            buttonView.Location = new System.Drawing.Point(19, 19);
            buttonView.Name = "buttonView";
            buttonView.Size = new System.Drawing.Size(84, 25);
            buttonView.TabIndex = 0;
            buttonView.Text = "View";
            buttonView.UseVisualStyleBackColor = false;
            buttonView.Click += new System.EventHandler(buttonView_Click);
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(c1Grid);
            groupBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            groupBox2.Location = new System.Drawing.Point(0, 37);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(805, 503);
            groupBox2.TabIndex = 1;
            groupBox2.TabStop = false;
            // 
            // c1Grid
            // 
            c1Grid.AllowDelete = true;
            c1Grid.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            c1Grid.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.None;
            c1Grid.ColumnInfo = resources.GetString("c1Grid.ColumnInfo");
            c1Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            c1Grid.ExtendLastCol = true;
            c1Grid.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            c1Grid.Location = new System.Drawing.Point(3, 16);
            c1Grid.Name = "c1Grid";
            c1Grid.Rows.Count = 1;
            c1Grid.Rows.DefaultSize = 17;
            c1Grid.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            c1Grid.Size = new System.Drawing.Size(799, 484);
            c1Grid.TabIndex = 0;
            c1Grid.SelChange += new System.EventHandler(c1Grid_SelChange);
            c1Grid.Click += new System.EventHandler(c1Grid_Click);
            c1Grid.DoubleClick += new System.EventHandler(c1Grid_DoubleClick);
            // 
            // saveFileDialog
            // 
            saveFileDialog.RestoreDirectory = true;
            // 
            // panelTop
            // 
            panelTop.Controls.Add(labelHeader);
            panelTop.Dock = System.Windows.Forms.DockStyle.Top;
            panelTop.Location = new System.Drawing.Point(0, 0);
            panelTop.Name = "panelTop";
            panelTop.Size = new System.Drawing.Size(941, 37);
            panelTop.TabIndex = 0;
            // 
            // labelHeader
            // 
            labelHeader.AutoSize = true;
            labelHeader.Dock = System.Windows.Forms.DockStyle.Bottom;
            labelHeader.Font = new System.Drawing.Font("Microsoft Sans Serif", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelHeader.Location = new System.Drawing.Point(0, 8);
            labelHeader.Name = "labelHeader";
            labelHeader.Size = new System.Drawing.Size(147, 29);
            labelHeader.TabIndex = 0;
            labelHeader.Text = "Test Results";
            // 
            // folderBrowserDialog1
            // 
            folderBrowserDialog1.RootFolder = System.Environment.SpecialFolder.Personal;
            // 
            // ServicesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(groupBox2);
            this.Controls.Add(panelRight);
            this.Controls.Add(splitter1);
            this.Controls.Add(panelBottom);
            this.Controls.Add(panelTop);
            this.Name = "ServicesControl";
            this.Size = new System.Drawing.Size(941, 650);
            this.Load += new System.EventHandler(ServicesControl_Load);
            panelBottom.ResumeLayout(false);
            panelBottom.PerformLayout();
            groupBoxQuery.ResumeLayout(false);
            groupBoxQuery.PerformLayout();
            panelRight.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(c1Grid)).EndInit();
            panelTop.ResumeLayout(false);
            panelTop.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Timer timerFormLoad;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.GroupBox groupBoxQuery;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private C1.Win.C1FlexGrid.C1FlexGrid c1Grid;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.ComboBox cbTestResult;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox cbManufacturers;
        private System.Windows.Forms.ComboBox cbBatteryModels;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.DateTimePicker dateTimePickerTo;
        private System.Windows.Forms.DateTimePicker dateTimePickerFrom;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.CheckBox chkAllDates;
        private System.Windows.Forms.Panel panelTop;
        private System.Windows.Forms.Label labelHeader;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.Button buttonView;
        private System.Windows.Forms.Button buttonPrint;
        private System.Windows.Forms.Button buttonExport;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnSummary;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.CheckBox chkSelectAll;
        private System.Windows.Forms.Label label6;
    }
}
