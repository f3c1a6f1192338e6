using Evdarex.BatteryStore.UI.TabPages;

namespace Evdarex.BatteryStore.UI.TabPages
{
    partial class TabOptions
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

        #region Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.c1Tab = new C1.Win.C1Command.C1DockingTab();
            this.C1TabPageSiteInfo = new C1.Win.C1Command.C1DockingTabPage();
            this.siteInfoControl1 = new Evdarex.BatteryStore.UI.TabPages.SiteInfoControl();
            ((System.ComponentModel.ISupportInitialize)(this.c1Tab)).BeginInit();
            this.c1Tab.SuspendLayout();
            this.C1TabPageSiteInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // c1Tab
            // 
            this.c1Tab.Controls.Add(this.C1TabPageSiteInfo);
            this.c1Tab.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1Tab.Location = new System.Drawing.Point(0, 0);
            this.c1Tab.Name = "c1Tab";
            this.c1Tab.Size = new System.Drawing.Size(755, 418);
            this.c1Tab.TabIndex = 0;
            this.c1Tab.TabsSpacing = 5;
            this.c1Tab.TabStyle = C1.Win.C1Command.TabStyleEnum.StackedRotated90;
            this.c1Tab.VisualStyle = C1.Win.C1Command.VisualStyle.Office2007Blue;
            this.c1Tab.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Blue;
            // 
            // C1TabPageSiteInfo
            // 
            this.C1TabPageSiteInfo.Controls.Add(this.siteInfoControl1);
            this.C1TabPageSiteInfo.Location = new System.Drawing.Point(1, 24);
            this.C1TabPageSiteInfo.Name = "C1TabPageSiteInfo";
            this.C1TabPageSiteInfo.Size = new System.Drawing.Size(753, 393);
            this.C1TabPageSiteInfo.TabIndex = 0;
            this.C1TabPageSiteInfo.Text = "Site Info";
            // 
            // siteInfoControl1
            // 
            this.siteInfoControl1.Location = new System.Drawing.Point(14, 3);
            this.siteInfoControl1.Name = "siteInfoControl1";
            this.siteInfoControl1.Size = new System.Drawing.Size(459, 371);
            this.siteInfoControl1.TabIndex = 0;
            // 
            // TabOptions
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.c1Tab);
            this.Name = "TabOptions";
            this.Size = new System.Drawing.Size(755, 418);
            ((System.ComponentModel.ISupportInitialize)(this.c1Tab)).EndInit();
            this.c1Tab.ResumeLayout(false);
            this.C1TabPageSiteInfo.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        private C1.Win.C1Command.C1DockingTab c1Tab;
        private C1.Win.C1Command.C1DockingTabPage C1TabPageSiteInfo;
        private SiteInfoControl siteInfoControl1;

    }
}
