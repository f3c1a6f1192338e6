namespace Evdarex.BatteryStore.UI
{
    partial class ReportSummaryForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReportSummaryForm));
            this.panelLeft = new System.Windows.Forms.Panel();
            this.c1FlexGrid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.panelRight = new System.Windows.Forms.Panel();
            this.c1Chart1 = new C1.Win.C1Chart.C1Chart();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.cbResultType = new System.Windows.Forms.ComboBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid)).BeginInit();
            this.panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1Chart1)).BeginInit();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelLeft
            // 
            this.panelLeft.Controls.Add(this.c1FlexGrid);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(255, 420);
            this.panelLeft.TabIndex = 0;
            // 
            // c1FlexGrid
            // 
            this.c1FlexGrid.AllowDragging = C1.Win.C1FlexGrid.AllowDraggingEnum.None;
            this.c1FlexGrid.AllowEditing = false;
            this.c1FlexGrid.AllowMergingFixed = C1.Win.C1FlexGrid.AllowMergingEnum.None;
            this.c1FlexGrid.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.None;
            this.c1FlexGrid.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            this.c1FlexGrid.ColumnInfo = resources.GetString("c1FlexGrid.ColumnInfo");
            this.c1FlexGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FlexGrid.ExtendLastCol = true;
            this.c1FlexGrid.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
            this.c1FlexGrid.Location = new System.Drawing.Point(0, 0);
            this.c1FlexGrid.Name = "c1FlexGrid";
            this.c1FlexGrid.Rows.Count = 2;
            this.c1FlexGrid.Rows.DefaultSize = 17;
            this.c1FlexGrid.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.c1FlexGrid.Size = new System.Drawing.Size(255, 420);
            this.c1FlexGrid.TabIndex = 0;
            this.c1FlexGrid.SelChange += new System.EventHandler(this.c1FlexGrid_SelChange);
            this.c1FlexGrid.MouseClick += new System.Windows.Forms.MouseEventHandler(this.c1FlexGrid_MouseClick);
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.c1Chart1);
            this.panelRight.Controls.Add(this.panelBottom);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(255, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(428, 420);
            this.panelRight.TabIndex = 1;
            // 
            // c1Chart1
            // 
            this.c1Chart1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(164)))), ((int)(((byte)(195)))), ((int)(((byte)(235)))));
            this.c1Chart1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1Chart1.Location = new System.Drawing.Point(0, 0);
            this.c1Chart1.Name = "c1Chart1";
            this.c1Chart1.PropBag = resources.GetString("c1Chart1.PropBag");
            this.c1Chart1.Size = new System.Drawing.Size(428, 390);
            this.c1Chart1.TabIndex = 2;
            // 
            // panelBottom
            // 
            this.panelBottom.Controls.Add(this.label1);
            this.panelBottom.Controls.Add(this.cbResultType);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 390);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(428, 30);
            this.panelBottom.TabIndex = 1;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 10);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Result Type";
            // 
            // cbResultType
            // 
            this.cbResultType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbResultType.FormattingEnabled = true;
            this.cbResultType.Items.AddRange(new object[] {
            "All ",
            "Test",
            "Charge",
            "Cycle"});
            this.cbResultType.Location = new System.Drawing.Point(81, 6);
            this.cbResultType.Name = "cbResultType";
            this.cbResultType.Size = new System.Drawing.Size(154, 21);
            this.cbResultType.TabIndex = 0;
            this.cbResultType.SelectedIndexChanged += new System.EventHandler(this.cbResultType_SelectedIndexChanged);
            // 
            // splitter1
            // 
            this.splitter1.Location = new System.Drawing.Point(255, 0);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 420);
            this.splitter1.TabIndex = 2;
            this.splitter1.TabStop = false;
            // 
            // ReportSummaryForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(683, 420);
            this.Controls.Add(this.splitter1);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panelLeft);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "ReportSummaryForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Report Summary";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ReportSummaryForm_FormClosing);
            this.Load += new System.EventHandler(this.ReportSummaryForm_Load);
            this.panelLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid)).EndInit();
            this.panelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1Chart1)).EndInit();
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Panel panelLeft;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid;
        private System.Windows.Forms.Panel panelRight;
        private System.Windows.Forms.Splitter splitter1;
        private C1.Win.C1Chart.C1Chart c1Chart1;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox cbResultType;
    }
}
