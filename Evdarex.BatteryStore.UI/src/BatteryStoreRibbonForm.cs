namespace Evdarex.BatteryStore.UI
{
    using System;
    using System.Windows.Forms;
    /// <summary>
    /// Main window. It hosts the menu, a left dock with one link control per analyzer, and a
    /// content panel that swaps between the test, setup, results and profile controls.
    /// </summary>
    public class BatteryStoreRibbonForm : C1.Win.C1Ribbon.C1RibbonForm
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BatteryStoreRibbonForm));
            this.batteryModelButton = new C1.Win.C1Ribbon.RibbonButton();
            this.ccodeButton = new C1.Win.C1Ribbon.RibbonButton();
            this.batteryManufacturerButton = new C1.Win.C1Ribbon.RibbonButton();
            this.resultButton = new C1.Win.C1Ribbon.RibbonButton();
            this.station1Status = new System.Windows.Forms.PictureBox();
            this.c1StatusBar1 = new C1.Win.C1Ribbon.C1StatusBar();
            this.rbStatusMessage = new C1.Win.C1Ribbon.RibbonLabel();
            this.c1CommandDockStatus = new C1.Win.C1Command.C1CommandDock();
            this.sideDockingTab = new C1.Win.C1Command.C1DockingTab();
            this.statusTabPage = new C1.Win.C1Command.C1DockingTabPage();
            this.c1MainMenu1 = new C1.Win.C1Command.C1MainMenu();
            this.c1CommandHolder1 = new C1.Win.C1Command.C1CommandHolder();
            this.c1CommandMenu1 = new C1.Win.C1Command.C1CommandMenu();
            this.c1CommandLinkConnect = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandConnect = new C1.Win.C1Command.C1Command();
            this.c1CommandLinkExit = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandExit = new C1.Win.C1Command.C1Command();
            this.c1CommandMenuSetup = new C1.Win.C1Command.C1CommandMenu();
            this.c1CommandLink4 = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandMenuTest = new C1.Win.C1Command.C1Command();
            this.c1CommandMenuResult = new C1.Win.C1Command.C1Command();
            this.c1CommandMenuOptions = new C1.Win.C1Command.C1Command();
            this.c1CommandMenu2 = new C1.Win.C1Command.C1CommandMenu();
            this.c1CommandLinkHelpContent = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandHelpContent = new C1.Win.C1Command.C1Command();
            this.c1CommandLink3 = new C1.Win.C1Command.C1CommandLink();
            this.c1Command1 = new C1.Win.C1Command.C1Command();
            this.c1CommandLinkAbout = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandAboutForm = new C1.Win.C1Command.C1Command();
            this.c1CommandMenuC5100Setup = new C1.Win.C1Command.C1Command();
            this.c1CommandDisconnect = new C1.Win.C1Command.C1Command();
            this.c1CommandConn = new C1.Win.C1Command.C1Command();
            this.c1CommandProfile = new C1.Win.C1Command.C1Command();
            this.c1CommandLinkFile = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandLinkTest = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandLinkProfile = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandLinkResult = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandLinkOptions = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandLink1 = new C1.Win.C1Command.C1CommandLink();
            this.c1CommandLinkHelp = new C1.Win.C1Command.C1CommandLink();
            this.timerAutoConnect = new System.Windows.Forms.Timer(this.components);
            this.pnlContent = new System.Windows.Forms.Panel();
            this.labelVersion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.station1Status)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1CommandDockStatus)).BeginInit();
            this.c1CommandDockStatus.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sideDockingTab)).BeginInit();
            this.sideDockingTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1CommandHolder1)).BeginInit();
            this.pnlContent.SuspendLayout();
            this.SuspendLayout();
            // 
            // batteryModelButton
            // 
            this.batteryModelButton.Name = "batteryModelButton";
            this.batteryModelButton.Text = "Battery Model";
            // 
            // ccodeButton
            // 
            this.ccodeButton.Name = "ccodeButton";
            this.ccodeButton.SmallImage = ((System.Drawing.Image)(resources.GetObject("ccodeButton.SmallImage")));
            this.ccodeButton.Text = "C-Code";
            // 
            // batteryManufacturerButton
            // 
            this.batteryManufacturerButton.Name = "batteryManufacturerButton";
            this.batteryManufacturerButton.SmallImage = ((System.Drawing.Image)(resources.GetObject("batteryManufacturerButton.SmallImage")));
            this.batteryManufacturerButton.Text = "Manufacturer";
            // 
            // resultButton
            // 
            this.resultButton.Name = "resultButton";
            this.resultButton.SmallImage = ((System.Drawing.Image)(resources.GetObject("resultButton.SmallImage")));
            this.resultButton.Text = "Result";
            // 
            // station1Status
            // 
            this.station1Status.BackColor = System.Drawing.Color.Transparent;
            this.station1Status.Location = new System.Drawing.Point(15, 23);
            this.station1Status.Name = "station1Status";
            this.station1Status.Size = new System.Drawing.Size(70, 70);
            this.station1Status.TabIndex = 14;
            this.station1Status.TabStop = false;
            // 
            // c1StatusBar1
            // 
            this.c1StatusBar1.Location = new System.Drawing.Point(0, 428);
            this.c1StatusBar1.Name = "c1StatusBar1";
            this.c1StatusBar1.LeftPaneItems.Add(this.rbStatusMessage);
            this.c1StatusBar1.Size = new System.Drawing.Size(792, 23);
            // 
            // rbStatusMessage
            // 
            this.rbStatusMessage.Name = "rbStatusMessage";
            this.rbStatusMessage.Text = "Evdarex Battery Store";
            // 
            // c1CommandDockStatus
            // 
            this.c1CommandDockStatus.AllowFloat = false;
            this.c1CommandDockStatus.Controls.Add(this.sideDockingTab);
            this.c1CommandDockStatus.Dock = System.Windows.Forms.DockStyle.Left;
            this.c1CommandDockStatus.Id = 1;
            this.c1CommandDockStatus.Location = new System.Drawing.Point(0, 27);
            this.c1CommandDockStatus.Name = "c1CommandDockStatus";
            this.c1CommandDockStatus.Size = new System.Drawing.Size(187, 401);
            // 
            // sideDockingTab
            // 
            this.sideDockingTab.Alignment = System.Windows.Forms.TabAlignment.Left;
            this.sideDockingTab.CanAutoHide = true;
            this.sideDockingTab.Controls.Add(this.statusTabPage);
            this.sideDockingTab.Location = new System.Drawing.Point(0, 0);
            this.sideDockingTab.Name = "sideDockingTab";
            this.sideDockingTab.SelectedIndex = 1;
            this.sideDockingTab.ShowCaption = true;
            this.sideDockingTab.Size = new System.Drawing.Size(187, 401);
            this.sideDockingTab.TabIndex = 0;
            this.sideDockingTab.TabSizeMode = ((C1.Win.C1Command.TabSizeModeEnum)(C1.Win.C1Command.TabSizeModeEnum.FitToAlignment));
            this.sideDockingTab.TabsSpacing = 5;
            this.sideDockingTab.TabStyle = ((C1.Win.C1Command.TabStyleEnum)(C1.Win.C1Command.TabStyleEnum.Office2007));
            this.sideDockingTab.TextDirection = ((C1.Win.C1Command.TabTextDirectionEnum)(C1.Win.C1Command.TabTextDirectionEnum.TTB_FaceForward));
            this.sideDockingTab.VisualStyle = ((C1.Win.C1Command.VisualStyle)(C1.Win.C1Command.VisualStyle.Office2007Blue));
            this.sideDockingTab.VisualStyleBase = ((C1.Win.C1Command.VisualStyle)(C1.Win.C1Command.VisualStyle.Office2007Blue));
            // 
            // statusTabPage
            // 
            this.statusTabPage.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(200)))), ((int)(((byte)(220)))), ((int)(((byte)(250)))));
            this.statusTabPage.CaptionText = " ";
            this.statusTabPage.CaptionVisible = true;
            this.statusTabPage.Location = new System.Drawing.Point(24, 1);
            this.statusTabPage.Name = "statusTabPage";
            this.statusTabPage.Size = new System.Drawing.Size(159, 399);
            this.statusTabPage.TabForeColor = System.Drawing.SystemColors.ControlText;
            this.statusTabPage.TabIndex = 0;
            this.statusTabPage.Text = "C5100 Status";
            this.statusTabPage.SizeChanged += new System.EventHandler(this.statusTabPage_SizeChanged);
            // 
            // c1MainMenu1
            // 
            this.c1MainMenu1.AccessibleName = "Menu Bar";
            this.c1MainMenu1.CommandHolder = this.c1CommandHolder1;
            this.c1MainMenu1.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this.c1CommandLinkFile,
            this.c1CommandLinkTest,
            this.c1CommandLinkProfile,
            this.c1CommandLinkResult,
            this.c1CommandLinkOptions,
            this.c1CommandLink1,
            this.c1CommandLinkHelp});
            this.c1MainMenu1.Dock = System.Windows.Forms.DockStyle.Top;
            this.c1MainMenu1.Location = new System.Drawing.Point(0, 0);
            this.c1MainMenu1.Name = "c1MainMenu1";
            this.c1MainMenu1.Size = new System.Drawing.Size(792, 27);
            this.c1MainMenu1.VisualStyleBase = C1.Win.C1Command.VisualStyle.Office2007Blue;
            // 
            // c1CommandHolder1
            // 
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenu1);
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenuSetup);
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenuTest);
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenuResult);
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenuOptions);
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenu2);
            this.c1CommandHolder1.Commands.Add(this.c1CommandConnect);
            this.c1CommandHolder1.Commands.Add(this.c1CommandExit);
            this.c1CommandHolder1.Commands.Add(this.c1Command1);
            this.c1CommandHolder1.Commands.Add(this.c1CommandMenuC5100Setup);
            this.c1CommandHolder1.Commands.Add(this.c1CommandAboutForm);
            this.c1CommandHolder1.Commands.Add(this.c1CommandDisconnect);
            this.c1CommandHolder1.Commands.Add(this.c1CommandConn);
            this.c1CommandHolder1.Commands.Add(this.c1CommandHelpContent);
            this.c1CommandHolder1.Commands.Add(this.c1CommandProfile);
            this.c1CommandHolder1.Owner = this;
            // 
            // c1CommandMenu1
            // 
            this.c1CommandMenu1.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this.c1CommandLinkConnect,
            this.c1CommandLinkExit});
            this.c1CommandMenu1.HideNonRecentLinks = false;
            this.c1CommandMenu1.Name = "c1CommandMenu1";
            this.c1CommandMenu1.ShortcutText = "";
            this.c1CommandMenu1.Text = "&File";
            // 
            // c1CommandLinkConnect
            // 
            this.c1CommandLinkConnect.Command = this.c1CommandConnect;
            // 
            // c1CommandConnect
            // 
            this.c1CommandConnect.Name = "c1CommandConnect";
            this.c1CommandConnect.ShortcutText = "";
            this.c1CommandConnect.Text = "Connect";
            this.c1CommandConnect.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandConnect_Click);
            // 
            // c1CommandLinkExit
            // 
            this.c1CommandLinkExit.Command = this.c1CommandExit;
            this.c1CommandLinkExit.SortOrder = 1;
            // 
            // c1CommandExit
            // 
            this.c1CommandExit.Name = "c1CommandExit";
            this.c1CommandExit.ShortcutText = "";
            this.c1CommandExit.Text = "E&xit";
            this.c1CommandExit.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandExit_Click);
            // 
            // c1CommandMenuSetup
            // 
            this.c1CommandMenuSetup.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this.c1CommandLink4});
            this.c1CommandMenuSetup.HideNonRecentLinks = false;
            this.c1CommandMenuSetup.Name = "c1CommandMenuSetup";
            this.c1CommandMenuSetup.ShortcutText = "";
            this.c1CommandMenuSetup.Text = "Setup";
            this.c1CommandMenuSetup.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandMenuSetup_Click);
            // 
            // c1CommandLink4
            // 
            this.c1CommandLink4.Text = "New Command";
            // 
            // c1CommandMenuTest
            // 
            this.c1CommandMenuTest.Name = "c1CommandMenuTest";
            this.c1CommandMenuTest.ShortcutText = "";
            this.c1CommandMenuTest.Text = "Test";
            this.c1CommandMenuTest.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandMenuTest_Click);
            // 
            // c1CommandMenuResult
            // 
            this.c1CommandMenuResult.Name = "c1CommandMenuResult";
            this.c1CommandMenuResult.ShortcutText = "";
            this.c1CommandMenuResult.Text = "Results";
            this.c1CommandMenuResult.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandMenuResult_Click);
            // 
            // c1CommandMenuOptions
            // 
            this.c1CommandMenuOptions.Name = "c1CommandMenuOptions";
            this.c1CommandMenuOptions.ShortcutText = "";
            this.c1CommandMenuOptions.Text = "Options";
            this.c1CommandMenuOptions.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandMenuOptions_Click);
            // 
            // c1CommandMenu2
            // 
            this.c1CommandMenu2.CommandLinks.AddRange(new C1.Win.C1Command.C1CommandLink[] {
            this.c1CommandLinkHelpContent,
            this.c1CommandLink3,
            this.c1CommandLinkAbout});
            this.c1CommandMenu2.HideNonRecentLinks = false;
            this.c1CommandMenu2.Name = "c1CommandMenu2";
            this.c1CommandMenu2.ShortcutText = "";
            this.c1CommandMenu2.Text = "&Help";
            // 
            // c1CommandLinkHelpContent
            // 
            this.c1CommandLinkHelpContent.Command = this.c1CommandHelpContent;
            this.c1CommandLinkHelpContent.Text = "Help Content";
            // 
            // c1CommandHelpContent
            // 
            this.c1CommandHelpContent.Name = "c1CommandHelpContent";
            this.c1CommandHelpContent.ShortcutText = "";
            this.c1CommandHelpContent.Text = "Help Content";
            this.c1CommandHelpContent.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandHelpContent_Click);
            // 
            // c1CommandLink3
            // 
            this.c1CommandLink3.Command = this.c1Command1;
            this.c1CommandLink3.SortOrder = 1;
            // 
            // c1Command1
            // 
            this.c1Command1.Name = "c1Command1";
            this.c1Command1.ShortcutText = "";
            this.c1Command1.Text = "-";
            // 
            // c1CommandLinkAbout
            // 
            this.c1CommandLinkAbout.Command = this.c1CommandAboutForm;
            this.c1CommandLinkAbout.SortOrder = 2;
            // 
            // c1CommandAboutForm
            // 
            this.c1CommandAboutForm.Name = "c1CommandAboutForm";
            this.c1CommandAboutForm.ShortcutText = "";
            this.c1CommandAboutForm.Text = "About";
            this.c1CommandAboutForm.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandAboutForm_Click);
            // 
            // c1CommandMenuC5100Setup
            // 
            this.c1CommandMenuC5100Setup.Name = "c1CommandMenuC5100Setup";
            this.c1CommandMenuC5100Setup.ShortcutText = "";
            this.c1CommandMenuC5100Setup.Text = "C5100 Setup";
            this.c1CommandMenuC5100Setup.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandMenuC5100Setup_Click);
            // 
            // c1CommandDisconnect
            // 
            this.c1CommandDisconnect.Name = "c1CommandDisconnect";
            this.c1CommandDisconnect.ShortcutText = "";
            this.c1CommandDisconnect.Text = "New Command";
            this.c1CommandDisconnect.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandDisconnect_Click);
            // 
            // c1CommandConn
            // 
            this.c1CommandConn.Name = "c1CommandConn";
            this.c1CommandConn.ShortcutText = "";
            this.c1CommandConn.Text = "New Command";
            this.c1CommandConn.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandConn_Click);
            // 
            // c1CommandProfile
            // 
            this.c1CommandProfile.Name = "c1CommandProfile";
            this.c1CommandProfile.ShortcutText = "";
            this.c1CommandProfile.Text = "Profile";
            this.c1CommandProfile.Click += new C1.Win.C1Command.ClickEventHandler(this.c1CommandProfile_Click);
            // 
            // c1CommandLinkFile
            // 
            this.c1CommandLinkFile.Command = this.c1CommandMenu1;
            this.c1CommandLinkFile.Text = "File";
            // 
            // c1CommandLinkTest
            // 
            this.c1CommandLinkTest.Command = this.c1CommandMenuTest;
            this.c1CommandLinkTest.SortOrder = 1;
            // 
            // c1CommandLinkProfile
            // 
            this.c1CommandLinkProfile.Command = this.c1CommandProfile;
            this.c1CommandLinkProfile.SortOrder = 2;
            // 
            // c1CommandLinkResult
            // 
            this.c1CommandLinkResult.Command = this.c1CommandMenuResult;
            this.c1CommandLinkResult.SortOrder = 3;
            // 
            // c1CommandLinkOptions
            // 
            this.c1CommandLinkOptions.Command = this.c1CommandMenuOptions;
            this.c1CommandLinkOptions.SortOrder = 4;
            // 
            // c1CommandLink1
            // 
            this.c1CommandLink1.Command = this.c1CommandMenuC5100Setup;
            this.c1CommandLink1.SortOrder = 5;
            // 
            // c1CommandLinkHelp
            // 
            this.c1CommandLinkHelp.Command = this.c1CommandMenu2;
            this.c1CommandLinkHelp.SortOrder = 6;
            // 
            // timerAutoConnect
            // 
            this.timerAutoConnect.Interval = 1000;
            this.timerAutoConnect.Tick += new System.EventHandler(this.timerAutoConnect_Tick);
            // 
            // pnlContent
            // 
            this.pnlContent.AutoScroll = true;
            this.pnlContent.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pnlContent.BackgroundImage")));
            this.pnlContent.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.pnlContent.Controls.Add(this.labelVersion);
            this.pnlContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlContent.Location = new System.Drawing.Point(187, 27);
            this.pnlContent.Name = "pnlContent";
            this.pnlContent.Size = new System.Drawing.Size(605, 401);
            this.pnlContent.TabIndex = 23;
            // 
            // labelVersion
            // 
            this.labelVersion.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelVersion.Location = new System.Drawing.Point(0, 372);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(605, 29);
            this.labelVersion.TabIndex = 0;
            this.labelVersion.Text = "label1";
            this.labelVersion.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // BatteryStoreRibbonForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(792, 451);
            this.Controls.Add(this.pnlContent);
            this.Controls.Add(this.c1CommandDockStatus);
            this.Controls.Add(this.c1StatusBar1);
            this.Controls.Add(this.c1MainMenu1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MinimumSize = new System.Drawing.Size(640, 480);
            this.Name = "BatteryStoreRibbonForm";
            this.Text = "Evdarex BatteryStore";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BatteryStoreRibbonForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.BatteryStoreRibbonForm_FormClosed);
            this.Load += new System.EventHandler(this.BatteryStoreRibbonForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.station1Status)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1StatusBar1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1CommandDockStatus)).EndInit();
            this.c1CommandDockStatus.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sideDockingTab)).EndInit();
            this.sideDockingTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1CommandHolder1)).EndInit();
            this.pnlContent.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private C1.Win.C1Ribbon.RibbonButton batteryModelButton;
        private C1.Win.C1Ribbon.RibbonButton ccodeButton;
        private C1.Win.C1Ribbon.RibbonButton batteryManufacturerButton;
        private C1.Win.C1Ribbon.RibbonButton resultButton;
        private System.Windows.Forms.PictureBox station1Status;
        private C1.Win.C1Ribbon.C1StatusBar c1StatusBar1;
        private C1.Win.C1Ribbon.RibbonLabel rbStatusMessage;
        private C1.Win.C1Command.C1CommandDock c1CommandDockStatus;
        private C1.Win.C1Command.C1DockingTab sideDockingTab;
        private C1.Win.C1Command.C1DockingTabPage statusTabPage;
        private C1.Win.C1Command.C1MainMenu c1MainMenu1;
        private C1.Win.C1Command.C1CommandHolder c1CommandHolder1;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkFile;
        private C1.Win.C1Command.C1CommandMenu c1CommandMenu1;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkExit;
        private C1.Win.C1Command.C1CommandMenu c1CommandMenuSetup;
        private C1.Win.C1Command.C1CommandLink c1CommandLink4;
        private C1.Win.C1Command.C1Command c1CommandMenuTest;
        private C1.Win.C1Command.C1Command c1CommandMenuResult;
        private C1.Win.C1Command.C1Command c1CommandMenuOptions;
        private C1.Win.C1Command.C1CommandMenu c1CommandMenu2;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkHelpContent;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkTest;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkResult;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkOptions;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkHelp;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkConnect;
        private C1.Win.C1Command.C1Command c1CommandConnect;
        private C1.Win.C1Command.C1Command c1CommandExit;
        private C1.Win.C1Command.C1CommandLink c1CommandLink3;
        private C1.Win.C1Command.C1Command c1Command1;
        private C1.Win.C1Command.C1Command c1CommandMenuC5100Setup;
        private C1.Win.C1Command.C1CommandLink c1CommandLink1;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkAbout;
        private C1.Win.C1Command.C1Command c1CommandAboutForm;
        private System.Windows.Forms.Timer timerAutoConnect;
        private System.Windows.Forms.Panel pnlContent;
        private C1.Win.C1Command.C1Command c1CommandDisconnect;
        private C1.Win.C1Command.C1Command c1CommandConn;
        private System.Windows.Forms.Label labelVersion;
        private C1.Win.C1Command.C1Command c1CommandHelpContent;
        private C1.Win.C1Command.C1Command c1CommandProfile;
        private C1.Win.C1Command.C1CommandLink c1CommandLinkProfile;

        private Evdarex.BatteryStore.BL.DeviceManager _deviceManager;
        /// <summary>
        /// The link control of the most recently connected analyzer. Tabs created later bind to its
        /// device.
        /// </summary>
        private C5100LinkControl _selectedC5100;
        private AnalyzeBatteryControl _testBatteryTab;
        private ProfileBatteryControl _profileBatteryTab;
        private ServicesControl _testServicesTab;
        private C5100SetupControl _setupTab;
        /// <summary>
        /// False until Load succeeds, so closes during start-up skip the exit prompt.
        /// </summary>
        private bool _promptBeforeExit;
        /// <summary>
        /// Holds the state returned by SetThreadExecutionState; 0 means that call failed.
        /// </summary>
        private uint fPreviousExecutionState;

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Constructor
        /// <summary>
        /// Wrapper for the Windows call that keeps the system from sleeping while the application
        /// runs.
        /// </summary>
        internal static class NativeMethods
        {
            public const uint ES_CONTINUOUS = 0x80000000;
            public const uint ES_SYSTEM_REQUIRED = 0x00000001;
            [System.Runtime.InteropServices.DllImport("kernel32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, SetLastError = true)]
            public static extern uint SetThreadExecutionState(uint esFlags);
        }
        public BatteryStoreRibbonForm()
        {
            this.InitializeComponent();

            //Set log file path
            log4net.Repository.ILoggerRepository repository = log4net.LogManager.GetRepository();
            foreach (log4net.Appender.IAppender appender in repository.GetAppenders())
            {
                if (appender.Name == "LogFileAppender" && appender is log4net.Appender.FileAppender)
                {
                    log4net.Appender.FileAppender fileAppender = (log4net.Appender.FileAppender)appender;
                    string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    path += @"\Evdarex\BatteryStore\Logs\BatteryStore.log";
                    fileAppender.File = path;
                    // ActivateOptions is needed for the new File value to take effect. Only the
                    // first appender with this name is redirected.
                    fileAppender.ActivateOptions();
                    break;
                }
            }

            // Logged after the redirect, so the start-up line goes to the new file.
            log.Info(String.Format("{0} Version {1} started",
                Application.ProductName, Application.ProductVersion));

            // Get current execution state
            fPreviousExecutionState = NativeMethods.SetThreadExecutionState(NativeMethods.ES_CONTINUOUS | NativeMethods.ES_SYSTEM_REQUIRED);
            // The call returns the previous state, or 0 when it fails. ES_CONTINUOUS keeps the
            // request in force until it is changed again.
            if (fPreviousExecutionState == 0)
            {   // Error!!
                log.Error("SetThreadExecutionState failed");
            }
            this.InitializeBatteryStore();
        }
        #endregion
        #region Private Methods
        private void InitializeBatteryStore()
        {
            Text = "Evdarex BatteryStore ";

            //Set version number
            Version version = new Version(Application.ProductVersion);
            string ver = String.Format("{0}.{1}.{2}", version.Major, version.Minor, version.Build);
            labelVersion.Text = "Version " + ver;
        }
        private void Default_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Keeps the report logo in step with the LogoPath setting after the initial load.
            if (e.PropertyName == "LogoPath")
            {
                this.LoadDefaultLogoImage();
            }
        }

        private void rbConnectC5100_Click(object sender, EventArgs e)
        {
            try
            {
                this.ConnectC5100();
            }
            catch (Exception err)
            {
                // Connection errors from this entry point are logged and not shown to the user.
                log.Error("Error connecting to C5100", err);
            }
        }
        private void ConnectC5100()
        {
            int count = 0;
            using (ConnectForm dlg = new ConnectForm())
            {
                // The dialog's result is ignored. The device list below is read however the dialog
                // was closed.
                dlg.ShowDialog();
            }

            // A null list is treated the same as an empty one.
            System.Collections.ArrayList devices = this._deviceManager.GetAllDevices();
            if (devices != null)
            {
                for (int i = 0; i < devices.Count; i++)
                {
                    BL.C5100Analyzer device = devices[i] as BL.C5100Analyzer;
                    if (device != null)
                    {
                        this.Text = "Evdarex BatteryStore [" + device.CommPort + "]";

                        // Prepare for log file on port by port basis
                        log4net.Repository.ILoggerRepository repository = log4net.LogManager.GetRepository();
                        // Each device found re-points the log file, so after the loop the file is
                        // named after the last analyzer's port.
                        foreach (log4net.Appender.IAppender appender in repository.GetAppenders())
                        {
                            if (appender.Name == "LogFileAppender" && appender is log4net.Appender.FileAppender)
                            {
                                log4net.Appender.FileAppender fileAppender = (log4net.Appender.FileAppender)appender;
                                string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                                path += String.Format(@"\Evdarex\BatteryStore\Logs\BatteryStore.{0}.log", device.CommPort);
                                fileAppender.File = path;
                                fileAppender.ActivateOptions();
                                break;
                            }
                        }

                        try
                        {
                            // Overwritten for every device, so the last analyzer found becomes the
                            // selected one.
                            _selectedC5100 = this.AddDataLinkMonitor(device);
                            try
                            {
                                // Sound is best effort. A bad setting, an overflow or a device
                                // error is ignored.
                                int sound = Convert.ToInt16(Evdarex.BatteryStore.UI.Properties.Settings.Default.C5100Sound);
                                device.EnableSound(sound);
                            }
                            catch (Exception) { }
                            if (_selectedC5100 != null)
                            {
                                // Tabs already bound to an analyzer keep it; only unbound tabs
                                // take the newly selected one.
                                if (_testBatteryTab != null && _testBatteryTab.C5100 == null)
                                    _testBatteryTab.C5100 = _selectedC5100.C5100;
                                if (_setupTab != null && _setupTab.C5100 == null)
                                    _setupTab.C5100 = _selectedC5100.C5100;
                                if (_profileBatteryTab != null && _profileBatteryTab.C5100 == null)
                                    _profileBatteryTab.C5100 = _selectedC5100.C5100;
                            }
                        }
                        catch (System.IO.IOException)
                        {
                            log.Error("Unable to connect to " + device.CommPort);
                        }
                        // The firmware comparison is textual and case-insensitive, not numeric, so
                        // "1.10" sorts before "1.9". It runs even when AddDataLinkMonitor failed
                        // above.
                        if (String.Compare(device.C5100Info.Firmware, Evdarex.BatteryStore.UI.Properties.Settings.Default.FWVersion, true) < 0)
                        {
                            this.PromptUpgradeFirmware(device);
                        }
                        // Every analyzer found is counted, including one whose connection failed.
                        count++;
                    }
                }
            }
            // The notice appears only when the list held no analyzer at all.
            if (count == 0)
            {
                this.LogStatusMessage("No C5100 detected");
                ErrorMessageForm.ShowInfo("No C5100 detected", "Connect");
            }
        }
        private void PromptUpgradeFirmware(BL.C5100Analyzer c5100)
        {
            try
            {
                //Display string
                string msg = String.Format("BatteryStore has detected that your C5100 Battery Tester has version {0} firmware.\n", c5100.C5100Info.Firmware);
                msg += "To run BatteryStore requires newer version of firmware.\n";
                msg += "Please contact Evdarex Electronics for more information.\nwww.vendor.example.\n\n";
                msg += "Update C5100 firmware now?";
                DialogResult dlgRes = MessageBox.Show(msg, "Firmware Update", MessageBoxButtons.YesNo,
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, (MessageBoxOptions)0, "http://www.vendor.example");
                if (dlgRes == DialogResult.Yes)
                {
                    if (String.Compare(c5100.C5100Info.BootBlock, Evdarex.BatteryStore.UI.Properties.Settings.Default.BootLoaderVer, true) < 0)
                    {
                        ErrorMessageForm.ShowInfo("Your C5100 has an outdated bootloader firmware and must be updated first", "Firmware Update");
                    }
                    this.UpgradeFirmware(c5100);
                }
            }
            catch (Exception)
            {
                log.Error("Unable to start firmware update utility");
            }
        }
        private void TestBattery()
        {
            // A single space blanks the status bar while still writing a log entry.
            this.LogStatusMessage(" ");
            // The tab is created once and reused. Later visits only change which content control
            // is visible.
            if (this._testBatteryTab == null)
            {
                this._testBatteryTab = new AnalyzeBatteryControl();
                this._testBatteryTab.StatusLogChangedEvent += new BaseUserControl.StatusLogChangedEventHandler(OnStatusLogChangedEvent);
                if (_selectedC5100 != null)
                {
                    _testBatteryTab.C5100 = _selectedC5100.C5100;
                }
                this._testBatteryTab.Dock = DockStyle.Fill;
                this.pnlContent.Controls.Add(this._testBatteryTab);
            }
            // The version label is hidden from the first time any tab is shown.
            labelVersion.Visible = false;
            if (this._setupTab != null)
                this._setupTab.Visible = false;
            if (this._testServicesTab != null)
                this._testServicesTab.Visible = false;
            if (this._profileBatteryTab != null)
                this._profileBatteryTab.Visible = false;
            this._testBatteryTab.Visible = true;

        }
        private void OnStatusLogChangedEvent(object sender, StatusLogEventArgs e)
        {
            this.LogStatusMessage(e.Message);
        }

        #region Event Handlers
        private void BatteryStoreRibbonForm_Load(object sender, EventArgs e)
        {
            try
            {
                //Initialise Battery Store Singleton class
                this._deviceManager = Evdarex.BatteryStore.BL.DeviceManager.GetInstance();
                //Get database from application directory
                string dbPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                dbPath += @"\Evdarex\BatteryStore\DB\BatteryStore.mdb";
                this.LogStatusMessage("BatteryStore Database Path = " + dbPath);
                try
                {
                    DataAccess.DbManager.DatabasePath = dbPath;
                }
                catch (DataAccess.EvdarexDataAccessException err)
                {
                    ErrorMessageForm.ShowError(
                        string.Format("Cannot find database {0}", dbPath)
                        , "BatteryStore Database", err);
                    // Closing from inside Load happens before _promptBeforeExit is set, so
                    // FormClosing neither asks to exit nor disconnects or saves settings.
                    this.Close();
                    return;
                }
                if (!this.CheckDBVersion())
                {
                    this.Close();
                    return;
                }

                this.LoadDefaultLogoImage();
                Evdarex.BatteryStore.UI.Properties.Settings.Default.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(this.Default_PropertyChanged);

                // Set only after the database checks pass, so every early Close above skips the
                // exit prompt.
                _promptBeforeExit = true;

                this.Left = Evdarex.BatteryStore.UI.Properties.Settings.Default.Left;
                // Negative saved coordinates are clamped to 0 so the window opens at or inside the
                // top-left screen edge.
                if (this.Left < 0)
                {
                    this.Left = 0;
                }
                this.Top = Evdarex.BatteryStore.UI.Properties.Settings.Default.Top;
                if (this.Top < 0)
                {
                    this.Top = 0;
                }
                // These minimums match the form's MinimumSize of 640 x 480.
                if (Evdarex.BatteryStore.UI.Properties.Settings.Default.Width < 640)
                {
                    Evdarex.BatteryStore.UI.Properties.Settings.Default.Width = 640;
                }
                if (Evdarex.BatteryStore.UI.Properties.Settings.Default.Height < 480)
                {
                    Evdarex.BatteryStore.UI.Properties.Settings.Default.Height = 480;
                }
                this.c1CommandDockStatus.Width = Evdarex.BatteryStore.UI.Properties.Settings.Default.C5100StatusWidth;
                // The corrected values are saved before use, so the clamped size persists even if
                // the session ends abnormally.
                Evdarex.BatteryStore.UI.Properties.Settings.Default.Save();
                this.Width = Evdarex.BatteryStore.UI.Properties.Settings.Default.Width;
                this.Height = Evdarex.BatteryStore.UI.Properties.Settings.Default.Height;
                this.CheckProductKey();
                // Profile logs are uploaded on a pool thread so the form does not wait on the
                // transfer. The state argument is unused.
                System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(CheckProfileLogFiles), 0);
                this.timerAutoConnect.Enabled = true;
            }
            catch (Exception error)
            {
                log.Error("Error in form load", error);
            }
        }

        private void CheckProfileLogFiles(object threadContext)
        {
            try
            {
                string profDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                profDir += @"\Evdarex\BatteryStore\Profile\";
                if (System.IO.Directory.Exists(profDir))
                {
                    string[] logFiles = System.IO.Directory.GetFiles(profDir, "*.log");
                    if (logFiles != null)
                    {
                        if (logFiles.GetLength(0) > 0)
                        {
                            for (int i = 0; i < logFiles.GetLength(0); i++)
                            {
                                this.UploadTestDataToEvdarex(logFiles[i]);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        private bool UploadTestDataToEvdarex(string filename)
        {
            try
            {
                BL.FileTransfer fileTransfer = new Evdarex.BatteryStore.BL.FileTransfer();
                // The setting is joined directly to the file name, so it must end with its own
                // separator.
                string destFullFilename = Evdarex.BatteryStore.UI.Properties.Settings.Default.ProfileDataURL + System.IO.Path.GetFileName(filename);
                bool uploaded = fileTransfer.UploadFile(destFullFilename, filename,
                    Evdarex.BatteryStore.UI.Properties.Settings.Default.Username,
                    Evdarex.BatteryStore.UI.Properties.Settings.Default.Password);
                // The file is deleted only after a successful upload, so files that fail are sent
                // again at the next start.
                if (uploaded)
                    System.IO.File.Delete(filename);
                return uploaded;
            }
            catch (Exception error)
            {
                log.Error("Error uploading date file to Evdarex", error);
                return false;
            }
        }

        private void ShowAbout()
        {
            try
            {
                //Open login form
                using (AboutBoxForm dlg = new AboutBoxForm())
                {
                    //Lauch dialog modally
                    dlg.ShowDialog();
                    // The key is read again after the dialog closes, so a changed key takes effect
                    // without a restart.
                    this.CheckProductKey();
                }
            }
            catch (Exception error)
            {
                log.Error("Error showing About dialog window", error);
            }
        }
        private void CheckProductKey()
        {
            string key = Evdarex.BatteryStore.UI.Properties.Settings.Default.ProductKey;
            //Show Profiling only if the product key is for Profiling Unit
            if (key == "PROFILING-UNIT-PRODUCT-KEY")
            {
                if (this.c1MainMenu1.CommandLinks.Contains(this.c1CommandLinkProfile))
                    this.c1CommandProfile.Visible = true;
            }
            else // Hide Profiling for other station
            {
                if (this.c1MainMenu1.CommandLinks.Contains(this.c1CommandLinkProfile))
                    this.c1CommandProfile.Visible = false;
            }
        }

        private void rbToolsOptions_Click(object sender, EventArgs e)
        {
            this.LaunchOptionsForm();
        }

        private bool ApplicationExit()
        {
            System.Windows.Forms.DialogResult dlgResult = ErrorMessageForm.ShowQuestion("Exit BatteryStore?", "BatteryStore", MessageBoxButtons.YesNo);
            if (dlgResult == DialogResult.Yes)
            {
                // Devices are disconnected and settings are saved only when the user confirms.
                this.Disconnect();
                this.SaveSettings();
                return true;
            }
            return false;
        }
        private void SetupC5100()
        {
            this.LogStatusMessage(" ");
            if (this._setupTab == null)
            {
                this._setupTab = new C5100SetupControl();
                this._setupTab.StatusLogChangedEvent += new BaseUserControl.StatusLogChangedEventHandler(OnStatusLogChangedEvent);
                if (_selectedC5100 != null)
                {
                    _setupTab.C5100 = _selectedC5100.C5100;
                }
                this._setupTab.Dock = DockStyle.Fill;
                this.pnlContent.Controls.Add(this._setupTab);
            }
            labelVersion.Visible = false;
            this._setupTab.Visible = true;
            if (this._testBatteryTab != null)
                this._testBatteryTab.Visible = false;
            if (this._testServicesTab != null)
                this._testServicesTab.Visible = false;
            if (this._profileBatteryTab != null)
                this._profileBatteryTab.Visible = false;
        }

        private void SaveSettings()
        {
            // A minimized window reports placeholder coordinates, so its bounds are not stored.
            if (this.WindowState != FormWindowState.Minimized)
            {
                Evdarex.BatteryStore.UI.Properties.Settings.Default.Left = this.Left;
                Evdarex.BatteryStore.UI.Properties.Settings.Default.Top = this.Top;
                Evdarex.BatteryStore.UI.Properties.Settings.Default.Width = this.Width;
                Evdarex.BatteryStore.UI.Properties.Settings.Default.Height = this.Height;
                Evdarex.BatteryStore.UI.Properties.Settings.Default.C5100StatusWidth = this.c1CommandDockStatus.Width;
                Evdarex.BatteryStore.UI.Properties.Settings.Default.Save();
            }
        }
        private void Disconnect()
        {
            System.Collections.ArrayList devices = this._deviceManager.GetAllDevices();
            if (devices != null)
            {
                for (int i = 0; i < devices.Count; i++)
                {
                    BL.C5100Analyzer device = devices[i] as BL.C5100Analyzer;
                    if (device != null)
                    {
                        device.Disconnect();
                        this.LogStatusMessage("Disconnected from port " + device.CommPort);
                    }
                }
            }
        }
        /// <summary>
        /// Status text goes to both the status bar and the log.
        /// </summary>
        private void LogStatusMessage(string message)
        {
            this.rbStatusMessage.Text = message;
            log.Info(message);
        }
        private C5100LinkControl AddDataLinkMonitor(BL.C5100Analyzer device)
        {
            // A missing device fails at once, before any control is added to the status page.
            if (device == null) throw new NullReferenceException("C5100 device cannot be null");

            C5100LinkControl linkControl = new C5100LinkControl();
            string name = string.Empty;
            // The equipment ID is preferred as the label. When it cannot be read, the port name is
            // used instead.
            if (device.GetEquipmentID(ref name))
                linkControl.DeviceName = name;
            else
                linkControl.DeviceName = device.CommPort;
            linkControl.C5100 = device;
            linkControl.Top = 20;
            this.statusTabPage.Controls.Add(linkControl);
            // The handler ignores its arguments. Calling it here widens the new control to the
            // page.
            this.statusTabPage_SizeChanged(null, null);
            return linkControl;
        }

        private void AddResultTabpage()
        {
            this.LogStatusMessage(" ");
            if (this._testServicesTab == null)
            {
                this._testServicesTab = new ServicesControl();
                this._testServicesTab.Dock = DockStyle.Fill;
                this._testServicesTab.StatusLogChangedEvent += new BaseUserControl.StatusLogChangedEventHandler(OnStatusLogChangedEvent);
                this.pnlContent.Controls.Add(this._testServicesTab);
            }
            else
            {
                // Services are reloaded only on later visits. A newly created control loads its
                // own.
                this._testServicesTab.LoadServices(null);
            }
            labelVersion.Visible = false;
            if (this._setupTab != null)
                this._setupTab.Visible = false;
            if (this._testBatteryTab != null)
                this._testBatteryTab.Visible = false;
            if (this._profileBatteryTab != null)
                this._profileBatteryTab.Visible = false;
            this._testServicesTab.Visible = true;
        }

        private void LaunchOptionsForm()
        {
            using (OptionsForm dlg = new OptionsForm())
            {
                dlg.ShowDialog();
            }
            // Only a visible setup tab reloads its default site after the Options dialog closes.
            if (this._setupTab != null && this._setupTab.Visible)
            {
                this._setupTab.ReloadDefaultSite();
            }
        }
        #endregion
        #endregion

        private void rbConnect_Click(object sender, EventArgs e)
        {
            this.ConnectC5100();
        }

        private void rbExit_Click(object sender, EventArgs e)
        {
            this.ApplicationExit();
        }

        private void c1CommandConnect_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.ConnectC5100();
        }

        private void c1CommandExit_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.Close();
        }

        private void c1CommandMenuTest_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            try
            {
                this.TestBattery();
            }
            catch (Exception error)
            {
                log.Error("Error in testing battery", error);
            }
        }

        private void c1CommandMenuResult_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.AddResultTabpage();
        }

        private void c1CommandAboutForm_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.ShowAbout();
        }

        private void timerAutoConnect_Tick(object sender, EventArgs e)
        {
            // The timer is switched off before any work because a modal dialog during maintenance
            // or connect keeps the message loop running, and a second tick would start the same
            // work again. With the 1000 ms interval this runs once, about a second after Load.
            this.timerAutoConnect.Enabled = false;
            try
            {
                //Check time for database maintenance
                int frequency = Evdarex.BatteryStore.UI.Properties.Settings.Default.DBBackupFrequency;
                // A frequency below 1 turns scheduled maintenance off entirely.
                if (frequency >= 1)
                {
                    DateTime lastBackup = Evdarex.BatteryStore.UI.Properties.Settings.Default.DBBackupLast;
                    TimeSpan span = DateTime.Now.Subtract(lastBackup);
                    // Days counts whole days only. With a frequency of 7, a backup 6 days 23 hours
                    // old gives 6 and waits.
                    if (span.Days >= frequency)
                    {
                        // The time is recorded only when both succeed, so failed upkeep is tried again.
                        bool backedUp = this.BackupDatabase();
                        if (this.CompactDatabase() && backedUp)
                        {
                            Evdarex.BatteryStore.UI.Properties.Settings.Default.DBBackupLast = DateTime.Now;
                            Evdarex.BatteryStore.UI.Properties.Settings.Default.Save();
                        }
                    }
                }
            }
            catch (Exception error)
            {
                ErrorMessageForm.ShowError("Unable to run scheduled database maintenance", "Database Maintenance", error);
            }
            // Connecting happens whether or not maintenance succeeded.
            this.ConnectC5100();
        }

        private void c1CommandMenuOptions_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.LaunchOptionsForm();
        }

        private void BatteryStoreRibbonForm_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            // Declining the prompt cancels the close. The Exit menu item also goes through here,
            // because it only calls Close.
            if (_promptBeforeExit)
            {
                if (!ApplicationExit())
                    e.Cancel = true;
            }
        }

        private void c1CommandMenuSetup_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.SetupC5100();
        }

        private void c1CommandMenuC5100Setup_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.SetupC5100();
        }

        private void c1CommandDisconnect_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            this.ClosePort();
        }

        private void ClosePort()
        {
            // Acts only on the last selected analyzer, not on every connected one.
            if (_selectedC5100 != null)
            {
                _selectedC5100.C5100.Disconnect();
            }
        }

        private void c1CommandConn_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            // Reconnects only the last selected analyzer.
            if (_selectedC5100 != null)
            {
                _selectedC5100.C5100.Connect();
            }
        }

        private bool CheckDBVersion()
        {
            BL.ValueLookupBL valueBL = new BL.ValueLookupBL();
            try
            {
                int dbVersion = valueBL.GetDataValue("DbVersion");
                log.Info("Database version detected " + dbVersion.ToString());
                //If BatteryStore version is later than DB version
                //prompt to update DB
                if (dbVersion < Evdarex.BatteryStore.UI.Properties.Settings.Default.DbVersion)
                {
                    string msg = String.Format("Database version {0} is detected\n", dbVersion.ToString());
                    msg += String.Format("Version {0} is required to run BatteryStore", Evdarex.BatteryStore.UI.Properties.Settings.Default.DbVersion.ToString());
                    msg += "\n\nUpdate database now?";
                    msg += "\n(All existing test data will be saved to a backup database)";
                    DialogResult res = ErrorMessageForm.ShowQuestion(msg, "Database Version", MessageBoxButtons.YesNo);
                    if (res == DialogResult.Yes)
                    {
                        // Without the promised backup the database is left as it is.
                        if (!this.UpdateDatabaseFrom1001(dbVersion))
                            return false;
                        // The version stamp is written only after the update succeeds, so a failed
                        // update is offered again at the next start.
                        valueBL.WriteDataVal("DbVersion", Evdarex.BatteryStore.UI.Properties.Settings.Default.DbVersion);
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return true;
            }
            catch (Evdarex.BatteryStore.DataAccess.EvdarexDataAccessException err)
            {
                ErrorMessageForm.ShowError("Unable to check database version", "Database Version", err);
                // Data access errors count as a failed check, which also closes the form.
                return false;
            }
        }
        private void UpdateDatabase()
        {
            if (!this.BackupDatabase())
                return;
            //Get database from application directory
            string origDb = DataAccess.DbManager.DatabasePath;
            string path = Application.StartupPath + @"\BatteryStore.mdb";
            if (System.IO.File.Exists(path))
                System.IO.File.Copy(path, origDb, true);
        }
        private bool UpdateDatabaseFrom1001(int version)
        {
            // A failed backup stops the update, and the database version is left as it was.
            if (!this.BackupDatabase())
                return false;
            //Update DB from the current version
            DataAccess.DbManager.GetInstance.UpdateDatabase(version);
            return true;
        }

        private void LoadDefaultLogoImage()
        {
            System.Drawing.Bitmap image = null;
            try
            {
                string path = Evdarex.BatteryStore.UI.Properties.Settings.Default.LogoPath;
                if (System.IO.File.Exists(path))
                {
                    log.Info(String.Format("Loading logo file {0}", path));
                    image = new System.Drawing.Bitmap(path);
                }
            }
            catch (Exception) { }
            // The embedded bitmap is used when LogoPath is empty, missing or unreadable.
            if (image == null)
            {
                log.Info(String.Format("Loading default evdarex logo"));
                System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
                System.IO.Stream stream = assembly.GetManifestResourceStream("Evdarex.BatteryStore.UI.Resources.evdarex.bmp");
                image = new System.Drawing.Bitmap(stream);
            }
            BL.ServiceReportBL.Logo = image;
        }
        /// <summary>
        /// Errors are shown to the user and reported as false rather than thrown.
        /// </summary>
        private bool BackupDatabase()
        {
            try
            {
                string backup = Evdarex.BatteryStore.UI.Properties.Settings.Default.DBBackupPath;
                // A missing backup folder falls back to the common application data folder, and
                // that choice is saved for later runs.
                if (!System.IO.Directory.Exists(backup))
                {
                    backup = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                    backup += @"\Evdarex\BatteryStore";
                    Evdarex.BatteryStore.UI.Properties.Settings.Default.DBBackupPath = backup;
                    Evdarex.BatteryStore.UI.Properties.Settings.Default.Save();
                }
                DataAccess.DbManager.GetInstance.BackupDatabase(backup);
                return true;
            }
            catch (Exception err)
            {
                ErrorMessageForm.ShowError("Unable to backup database", "Database Backup", err);
                return false;
            }
        }
        private bool CompactDatabase()
        {
            try
            {
                DataAccess.DbManager.GetInstance.CompactDB();
                return true;
            }
            catch (Exception err)
            {
                ErrorMessageForm.ShowError("Unable to compact database", "Database Maintenance", err);
                return false;
            }
        }

        private void c1CommandHelpContent_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            try
            {
                HelpManualForm form = new HelpManualForm();
                form.Show();
            }
            catch (Exception error)
            {
                ErrorMessageForm.ShowError("Unable to open help manual", "Help Manual", error);
            }
        }

        private void UpgradeFirmware(Evdarex.BatteryStore.BL.C5100Analyzer c5100)
        {
            if (c5100 != null)
            {
                // The analyzer stays disconnected while the external updater runs and is
                // reconnected after it exits.
                c5100.Disconnect();
            }
            using (System.Diagnostics.Process process = new System.Diagnostics.Process())
            {
                process.StartInfo.FileName = "C5FD.exe";
                process.Start();
                while (!process.HasExited)
                {
                    if (DateTime.Now.Second % 1 == 0)
                    {
                        System.Threading.Thread.Sleep(1000);
                        this.Refresh();
                    }
                }
            }
            if (c5100 != null)
            {
                c5100.Connect();
            }
        }

        private void statusTabPage_SizeChanged(object sender, EventArgs e)
        {
            foreach (Control control in this.statusTabPage.Controls)
            {
                // Keeps every link control as wide as the status page.
                control.Width = this.statusTabPage.Width;
            }
        }

        private void c1CommandProfile_Click(object sender, C1.Win.C1Command.ClickEventArgs e)
        {
            try
            {
                this.ProfileBattery();
            }
            catch (Exception error)
            {
                log.Error("Error in profiling battery", error);
            }
        }
        private void ProfileBattery()
        {
            this.LogStatusMessage(" ");
            if (this._profileBatteryTab == null)
            {
                this._profileBatteryTab = new ProfileBatteryControl();
                this._profileBatteryTab.StatusLogChangedEvent += new BaseUserControl.StatusLogChangedEventHandler(OnStatusLogChangedEvent);
                if (_selectedC5100 != null)
                {
                    this._profileBatteryTab.C5100 = _selectedC5100.C5100;
                }
                this._profileBatteryTab.Dock = DockStyle.Fill;
                this.pnlContent.Controls.Add(this._profileBatteryTab);
            }
            labelVersion.Visible = false;
            if (this._setupTab != null)
                this._setupTab.Visible = false;
            if (this._testServicesTab != null)
                this._testServicesTab.Visible = false;
            if (this._testBatteryTab != null)
                this._testBatteryTab.Visible = false;
            this._profileBatteryTab.Visible = true;
        }

        /// <summary>
        /// Restored only when the first call succeeded. Otherwise there is no earlier state to put
        /// back.
        /// </summary>
        private void BatteryStoreRibbonForm_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            // Restore previous state
            if (fPreviousExecutionState != 0)
                NativeMethods.SetThreadExecutionState(fPreviousExecutionState);
        }
    }
}
