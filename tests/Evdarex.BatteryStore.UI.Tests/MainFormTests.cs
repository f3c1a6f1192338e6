using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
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
    }
}
