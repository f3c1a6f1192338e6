using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using Evdarex.BatteryStore.UI.TabPages;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    [CollectionDefinition("Upkeep", DisableParallelization = true)]
    public class UpkeepCollection
    {
    }

    /// <summary>
    /// Options, model updates, About, database upkeep and the profile-log upload. Runs alone: it
    /// points the data layer at a database of its own.
    /// </summary>
    [Collection("Upkeep")]
    public class OptionsAndUpkeepTests
    {
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "BatteryStoreUpkeepTests");
        static readonly object Settings = typeof(BatteryStoreRibbonForm).Assembly.GetType("Evdarex.BatteryStore.UI.Properties.Settings").GetProperty("Default").GetValue(null, null);

        public OptionsAndUpkeepTests()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
            UiTest.CreateDatabase(Path.Combine(Folder, "BatteryStore.mdb"));
            DbManager.DatabasePath = Path.Combine(Folder, "BatteryStore.mdb");
        }

        /// <summary>
        /// Reads a setting, or sets and saves it when a value is given.
        /// </summary>
        static object Setting(string name, object value = null)
        {
            PropertyInfo item = Settings.GetType().GetProperty("Item", new[] { typeof(string) });
            if (value != null) item.SetValue(Settings, value, new object[] { name });
            return value == null ? item.GetValue(Settings, new object[] { name }) : Settings.GetType().GetMethod("Save").Invoke(Settings, null);
        }

        static void Click(object o, string handler)
        {
            UiTest.Member(o, handler, null, EventArgs.Empty);
        }

        /// <summary>
        /// Runs action; each modal dialog it opens is handed to answer (else answered OK), and its
        /// caption kept.
        /// </summary>
        internal static List<string> Dialogs(Action action, Action<Form> answer = null)
        {
            List<string> captions = new List<string>();
            using (System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 })
            {
                timer.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        captions.Add(f.Text);
                        (answer ?? (d => d.DialogResult = DialogResult.OK))(f);
                    }
                };
                timer.Start();
                action();
            }
            return captions;
        }

        [Fact]
        public void ASiteSavedOnTheSiteInfoPageIsMadeTheDefault()
        {
            using (Form form = new Form())
            {
                SiteInfoControl sites = new SiteInfoControl();
                form.Controls.Add(sites);
                form.Show();
                Click(sites, "btnNew_Click");
                TextBox[] fields = (TextBox[])UiTest.Member(sites, "_textBoxes");
                fields[0].Text = "Branch";
                fields[7].Text = "555-0100";
                Click(sites, "btnSave_Click");
                Click(sites, "btnDefault_Click");
                Assert.Equal(new object[] { "Site 1", "Branch (default)" }, ((ListBox)UiTest.Member(sites, "lstSites")).Items.Cast<object>());
                Assert.Equal("555-0100", new SiteInformationBL().DefaultSite.Phone);
            }
        }

        /// <summary>
        /// New-only leaves a known model as it is, overwrite updates it; a Q-code file adds its model
        /// as a QS3 model and counts only its own.
        /// </summary>
        [Fact]
        public void AModelsFileAddsNewModelsOrOverwritesAndAQCodeFileAddsAQs3Model()
        {
            string cfg = Path.Combine(Folder, "models.cfg");
            string qcfg = Path.Combine(Folder, "models.qcfg");
            File.WriteAllText(qcfg, "QsmsModel\tQX-9,Zeta,Zeta base,40,1,1800,100,100,4200,5,1000,1000,0,200,254,0,0,5,1\n");
            using (Form form = new Form())
            {
                ModelUpdateControl update = new ModelUpdateControl();
                form.Controls.Add(update);
                form.Show();
                Func<string, bool, string> import = (code, overwrite) =>
                {
                    File.WriteAllText(cfg, "model\t1\tLi\tAcme\tAC-1\t0\t0\t" + code + "\t0\t0\t0\t0\t50\t5\nmodel\t1\tNiCd\tAcme\tNC-1\t0\t0\t210400800120500802\t0\t0\t0\t0\t50\t5\n");
                    ((RadioButton)UiTest.Member(update, "radioButtonAddOverwrite")).Checked = overwrite;
                    Dialogs(() => Click(update, "btnUpdateModel_Click"));
                    for (Thread worker = (Thread)UiTest.Member(update, "_workerThread"); worker.IsAlive; Application.DoEvents()) { }
                    Application.DoEvents();
                    return ((TextBox)UiTest.Member(update, "txtStatus")).Text;
                };
                ((TextBox)UiTest.Member(update, "txtModelPath")).Text = cfg;
                Assert.Equal("0 models updated. 1 models added", import(CCodeBL.DefaultCCode, false));
                Assert.Equal("0 models updated. 0 models added", import("48P40DV", false));
                Assert.Equal(1000, new BatteryModelsBL().GetModels().Single(m => m.ModelName == "AC-1").Rating);
                Assert.Equal("1 models updated. 0 models added", import("48P40DV", true));
                Assert.Equal(3130, new BatteryModelsBL().GetModels().Single(m => m.ModelName == "AC-1").Rating);

                ((TextBox)UiTest.Member(update, "txtModelPath")).Text = qcfg;
                Assert.Equal("0 models updated. 1 models added", import(CCodeBL.DefaultCCode, false));
                BatteryModel qs = new BatteryModelsBL().GetModels().Single(m => m.ModelName == "QX-9-QS3");
                Assert.Equal(new object[] { "Zeta", 1800, 1 }, new object[] { qs.ManufacturerName, qs.Rating, qs.QSMSModelFlag });
                Assert.Equal(2, new BatteryModelsBL().GetModels().Length);
            }
        }

        /// <summary>
        /// With a frequency set and the last backup old enough, the first timer tick backs the
        /// database up into the backup folder as a copy that opens, compacts it and records the
        /// time; a recent backup is left alone.
        /// </summary>
        [Fact]
        public void TheFirstTickBacksUpAndCompactsAnOldEnoughDatabaseOnly()
        {
            string backups = Path.Combine(Folder, "backups");
            Directory.CreateDirectory(backups);
            string db = DbManager.DatabasePath;
            UiTest.Sqlite(Path.Combine(Folder, "BatteryStore.mdb"), "\"CREATE TABLE junk (x); INSERT INTO junk VALUES (randomblob(300000)); DROP TABLE junk;\"");
            long size = new FileInfo(db).Length;
            Setting("DBBackupFrequency", 2);
            Setting("DBBackupPath", backups);
            Setting("DBBackupLast", DateTime.Now.AddDays(-2));
            try
            {
                using (BatteryStoreRibbonForm form = new BatteryStoreRibbonForm())
                {
                    form.GetType().GetField("_deviceManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, DeviceManager.GetInstance());
                    List<string> dialogs = Dialogs(() => Click(form, "timerAutoConnect_Tick"));
                    Assert.DoesNotContain(dialogs, c => c.StartsWith("Database"));
                    Assert.True(new FileInfo(db).Length < size / 2);
                    Assert.True(DateTime.Now - (DateTime)Setting("DBBackupLast") < TimeSpan.FromMinutes(1));

                    Setting("DBBackupLast", DateTime.Now.AddDays(-1.9));
                    Dialogs(() => Click(form, "timerAutoConnect_Tick"));
                    string backup = Directory.GetFiles(backups).Single();
                    Assert.Equal(size, new FileInfo(backup).Length);
                    DbManager.DatabasePath = backup;
                    Assert.Equal("Site 1", new SiteInformationBL().GetAllSitesInfo()[0].SiteName);
                }
            }
            finally
            {
                Setting("DBBackupFrequency", 0);
            }
        }

        /// <summary>
        /// A key entered in About that is not the profiling key is kept, and Profile stays hidden.
        /// </summary>
        [Fact]
        public void AboutKeepsAWrongProductKeyAndProfileStaysHidden()
        {
            using (BatteryStoreRibbonForm form = new BatteryStoreRibbonForm())
            {
                try
                {
                    Dialogs(() => UiTest.Member(form, "ShowAbout"), f =>
                    {
                        ((TextBox)UiTest.Member(f, "txtProductKey")).Text = "NOT-THE-KEY";
                        Click(f, "btnOK_Click");
                    });
                    Assert.Equal("NOT-THE-KEY", Setting("ProductKey"));
                    Assert.False(((C1.Win.C1Command.C1Command)UiTest.Member(form, "c1CommandProfile")).Visible);
                }
                finally
                {
                    Setting("ProductKey", "");
                }
            }
        }

        /// <summary>
        /// At start each profile log goes to the upload server (its stand-in here) and is deleted
        /// once it has arrived; one that can't be sent stays.
        /// </summary>
        [Fact]
        public void ProfileLogsAreUploadedAndDeletedOrKeptWhenTheServerIsAway()
        {
            string profile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evdarex/BatteryStore/Profile");
            bool kept = Directory.Exists(profile);
            if (kept) Directory.Move(profile, profile + ".test");
            Directory.CreateDirectory(profile);
            string server = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../../stubs/ProfileUploadServer/upload_server.py"));
            Process upload = Process.Start(new ProcessStartInfo("python3", server + " --port 0 --dir " + Path.Combine(Folder, "received"))
                { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                string url = "http://127.0.0.1:" + upload.StandardOutput.ReadLine() + "/profile/";
                File.WriteAllText(Path.Combine(profile, "unit1.log"), "V=3.70 I=0.50\r\n");
                using (BatteryStoreRibbonForm form = new BatteryStoreRibbonForm())
                {
                    Setting("ProfileDataURL", url);
                    UiTest.Member(form, "CheckProfileLogFiles", 0);
                    Assert.Empty(Directory.GetFiles(profile));
                    Assert.Equal("V=3.70 I=0.50\r\n", File.ReadAllText(Path.Combine(Folder, "received/unit1.log")));

                    File.WriteAllText(Path.Combine(profile, "unit2.log"), "V=3.60\r\n");
                    upload.Kill();
                    upload.WaitForExit();
                    UiTest.Member(form, "CheckProfileLogFiles", 0);
                    Assert.True(File.Exists(Path.Combine(profile, "unit2.log")));
                }
            }
            finally
            {
                if (!upload.HasExited) upload.Kill();
                Directory.Delete(profile, true);
                if (kept) Directory.Move(profile + ".test", profile);
            }
        }
    }
}
