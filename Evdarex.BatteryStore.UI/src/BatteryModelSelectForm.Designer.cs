using System;
using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI
{
    partial class BatteryModelSelectForm : Form
    {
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
            this.panel1 = new System.Windows.Forms.Panel();
            this.chkQSMSOnly = new System.Windows.Forms.CheckBox();
            this.chkFavoriteOnly = new System.Windows.Forms.CheckBox();
            this.cbManufacturers = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.panelRight = new System.Windows.Forms.Panel();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOk = new System.Windows.Forms.Button();
            this.c1Grid = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.btnDelete = new System.Windows.Forms.Button();
            this.panel1.SuspendLayout();
            this.panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1Grid)).BeginInit();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.chkQSMSOnly);
            this.panel1.Controls.Add(this.chkFavoriteOnly);
            this.panel1.Controls.Add(this.cbManufacturers);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(792, 53);
            this.panel1.TabIndex = 0;
            // 
            // chkQSMSOnly
            // 
            this.chkQSMSOnly.AutoSize = true;
            this.chkQSMSOnly.Location = new System.Drawing.Point(449, 17);
            this.chkQSMSOnly.Name = "chkQSMSOnly";
            this.chkQSMSOnly.Size = new System.Drawing.Size(138, 17);
            this.chkQSMSOnly.TabIndex = 27;
            this.chkQSMSOnly.Text = "Show QS3 Models Only";
            this.chkQSMSOnly.UseVisualStyleBackColor = true;
            this.chkQSMSOnly.CheckedChanged += new System.EventHandler(this.chkQSMSOnly_CheckedChanged);
            // 
            // chkFavoriteOnly
            // 
            this.chkFavoriteOnly.AutoSize = true;
            this.chkFavoriteOnly.Location = new System.Drawing.Point(314, 17);
            this.chkFavoriteOnly.Name = "chkFavoriteOnly";
            this.chkFavoriteOnly.Size = new System.Drawing.Size(118, 17);
            this.chkFavoriteOnly.TabIndex = 26;
            this.chkFavoriteOnly.Text = "Show Favorite Only";
            this.chkFavoriteOnly.UseVisualStyleBackColor = true;
            this.chkFavoriteOnly.Click += new System.EventHandler(this.chkFavoriteOnly_Click);
            // 
            // cbManufacturers
            // 
            this.cbManufacturers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbManufacturers.FormattingEnabled = true;
            this.cbManufacturers.Location = new System.Drawing.Point(103, 14);
            this.cbManufacturers.Name = "cbManufacturers";
            this.cbManufacturers.Size = new System.Drawing.Size(176, 21);
            this.cbManufacturers.Sorted = true;
            this.cbManufacturers.TabIndex = 24;
            this.cbManufacturers.SelectedIndexChanged += new System.EventHandler(this.cbManufacturers_SelectedIndexChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 17);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(75, 13);
            this.label3.TabIndex = 25;
            this.label3.Text = "Manufacturers";
            // 
            // panelRight
            // 
            this.panelRight.Controls.Add(this.btnDelete);
            this.panelRight.Controls.Add(this.buttonCancel);
            this.panelRight.Controls.Add(this.buttonOk);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelRight.Location = new System.Drawing.Point(705, 53);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(87, 393);
            this.panelRight.TabIndex = 12;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(9, 53);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(66, 28);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOk.Enabled = false;
            this.buttonOk.Location = new System.Drawing.Point(9, 8);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new System.Drawing.Size(66, 28);
            this.buttonOk.TabIndex = 0;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
            // 
            // c1Grid
            // 
            this.c1Grid.ColumnInfo = "3,1,0,0,0,85,Columns:0{Visible:False;}\t1{Width:100;Caption:\"Type\";AllowEditing:F" +
    "alse;}\t2{Width:159;Caption:\"Battery\";AllowEditing:False;}\t";
            this.c1Grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1Grid.ExtendLastCol = true;
            this.c1Grid.FocusRect = C1.Win.C1FlexGrid.FocusRectEnum.None;
            this.c1Grid.Location = new System.Drawing.Point(0, 53);
            this.c1Grid.Name = "c1Grid";
            this.c1Grid.Rows.Count = 1;
            this.c1Grid.Rows.DefaultSize = 17;
            this.c1Grid.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.c1Grid.Size = new System.Drawing.Size(705, 393);
            this.c1Grid.TabIndex = 13;
            this.c1Grid.VisualStyle = C1.Win.C1FlexGrid.VisualStyle.System;
            this.c1Grid.SelChange += new System.EventHandler(this.c1Grid_SelChange);
            this.c1Grid.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1Grid_AfterEdit);
            this.c1Grid.DoubleClick += new System.EventHandler(this.c1Grid_DoubleClick);
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Location = new System.Drawing.Point(9, 187);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(66, 28);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Text = "Delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // BatteryModelSelectForm
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(792, 446);
            this.Controls.Add(this.c1Grid);
            this.Controls.Add(this.panelRight);
            this.Controls.Add(this.panel1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(320, 240);
            this.Name = "BatteryModelSelectForm";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Battery Models";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatteryModelSelectForm_FormClosing);
            this.Load += new System.EventHandler(this.BatteryModelSelectForm_Load);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1Grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private Panel panel1;
        private ComboBox cbManufacturers;
        private Label label3;
        private Panel panelRight;
        private Button buttonCancel;
        private Button buttonOk;
        private C1.Win.C1FlexGrid.C1FlexGrid c1Grid;
        private CheckBox chkFavoriteOnly;
        private CheckBox chkQSMSOnly;
        private Button btnDelete;
    }
}
