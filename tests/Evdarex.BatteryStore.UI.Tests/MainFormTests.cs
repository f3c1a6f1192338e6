using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    public class MainFormTests
    {
        static FieldInfo Field(string name)
        {
            return typeof(BatteryStoreRibbonForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
        }

        /// <summary>
        /// The start job: against a database made from the shipped schema where the program keeps
        /// it (one already there is put back afterwards), the main form loads through to the end
        /// of Load and hides Profile for a station without the profiling key.
        /// </summary>
        [Fact]
        public void MainFormLoadsAgainstAFreshDatabaseAndHidesProfile()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evdarex/BatteryStore/DB");
            string db = Path.Combine(dir, "BatteryStore.mdb");
            Directory.CreateDirectory(Path.Combine(dir, "../Logs"));
            Directory.CreateDirectory(dir);
            bool kept = File.Exists(db);
            if (kept) File.Move(db, db + ".test");
            try
            {
                Assert.Equal(0, UiTest.CreateDatabase(db));
                using (BatteryStoreRibbonForm form = new BatteryStoreRibbonForm())
                {
                    form.Show();
                    ((Timer)Field("timerAutoConnect").GetValue(form)).Enabled = false;
                    Assert.True((bool)Field("_promptBeforeExit").GetValue(form));
                    Assert.Equal("Version 1.0.0", ((Label)Field("labelVersion").GetValue(form)).Text);
                    Assert.False(((C1.Win.C1Command.C1Command)Field("c1CommandProfile").GetValue(form)).Visible);
                    Field("_promptBeforeExit").SetValue(form, false);
                    form.Close();
                }
            }
            finally
            {
                File.Delete(db);
                if (kept) File.Move(db + ".test", db);
            }
        }

        /// <summary>
        /// A database of the version before is left as it is, and the start goes no further, when
        /// the backup promised before its update fails (the backup folder takes no files).
        /// </summary>
        [Fact]
        public void AnOlderDatabaseIsNotUpdatedWhenItsBackupFails()
        {
            string db = UiTest.NewDatabase("BatteryStoreVersionTests.mdb");
            Assert.Equal(0, UiTest.Sqlite(db, "\"ALTER TABLE BatteryModel DROP COLUMN QSMSModelString; ALTER TABLE BatteryModel DROP COLUMN QSMSModelFlag; "
                + "ALTER TABLE Service DROP COLUMN QSMSModel; ALTER TABLE Service DROP COLUMN QSMSModelInfo; UPDATE ValueLookup SET DataValue = 1001;\""));
            DbManager.DatabasePath = db;
            object backups = OptionsAndUpkeepTests.Setting("DBBackupPath");
            OptionsAndUpkeepTests.Setting("DBBackupPath", "/proc");
            try
            {
                using (BatteryStoreRibbonForm form = new BatteryStoreRibbonForm())
                {
                    bool updated = true;
                    OptionsAndUpkeepTests.Dialogs(() => updated = (bool)UiTest.Member(form, "CheckDBVersion"), f => f.DialogResult = DialogResult.Yes);
                    Assert.False(updated);
                    Assert.Equal(1001, new ValueLookupBL().GetDataValue("DbVersion"));
                }
            }
            finally
            {
                OptionsAndUpkeepTests.Setting("DBBackupPath", backups);
            }
        }

        /// <summary>
        /// The Test screen on the analyzer stand-in (C5100_PORT): a user-specified model tried once
        /// as QSMS is a C-Code model again for the next rating, and a start that the analyzer
        /// refuses (slot 40 holds no Q-code) leaves no test in progress.
        /// </summary>
        [Fact]
        public void TheTestScreenForgetsAQsmsTryAndAStartTheAnalyzerRefuses()
        {
            DbManager.DatabasePath = UiTest.NewDatabase("BatteryStoreTestScreenTests.mdb");
            C5100Analyzer analyzer = DeviceManager.GetInstance().Add("C5100 test screen", UiTest.Port);
            Assert.NotNull(analyzer);
            try
            {
                using (Form form = new Form())
                {
                    AnalyzeBatteryControl control = new AnalyzeBatteryControl();
                    control.C5100 = analyzer;
                    form.Controls.Add(control);
                    form.Show();
                    ((RadioButton)UiTest.Member(control, "radioButtonUserSpecify")).Checked = true;
                    TextBox rating = (TextBox)UiTest.Member(control, "txtUsermAh");
                    rating.Text = "1000";
                    UiTest.Member(control, "txtUsermAh_Leave", null, EventArgs.Empty);
                    ((CheckBox)UiTest.Member(control, "chkQSMSTest")).Checked = true;
                    // The user's model carries no Q-code, so the QSMS try ends at its parsing.
                    Assert.Throws<TargetInvocationException>(() => UiTest.Member(control, "DownloadQSMSTestParameters", TestMethods.Charge));
                    ((CheckBox)UiTest.Member(control, "chkQSMSTest")).Checked = false;
                    rating.Text = "5000";
                    UiTest.Member(control, "txtUsermAh_Leave", null, EventArgs.Empty);
                    Assert.False(((Button)UiTest.Member(control, "btnTestBattery")).Enabled);
                    Assert.True(((Button)UiTest.Member(control, "btnCharge")).Enabled);

                    Assert.True(analyzer.SetActiveCCode(40));
                    FieldInfo inProgress = typeof(AnalyzeBatteryControl).GetField("_testInProgress", BindingFlags.NonPublic | BindingFlags.Instance);
                    inProgress.SetValue(control, true);
                    typeof(AnalyzeBatteryControl).GetField("_selectedModel", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(control, UiTest.Member(control, "_userSpecModel"));
                    OptionsAndUpkeepTests.Dialogs(() => Assert.False((bool)UiTest.Member(control, "TestBattery", TestMethods.Charge)));
                    Assert.Null(UiTest.Member(control, "_activeServiceRecord"));
                    Assert.False((bool)inProgress.GetValue(control));
                }
            }
            finally
            {
                analyzer.SetActiveCCode(1);
                analyzer.Disconnect();
                DeviceManager.GetInstance().Remove("C5100 test screen");
            }
        }
    }
}
