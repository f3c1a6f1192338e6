using System;
using System.IO;
using Evdarex.BatteryStore.BL;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    /// <summary>
    /// The C5100 Setup page, against the analyzer stand-in (C5100_PORT) and a database of its own.
    /// </summary>
    [Collection("Upkeep")]
    public class C5100SetupPageTests
    {
        static readonly string Folder = Path.Combine(Path.GetTempPath(), "BatteryStoreSetupPageTests");

        public C5100SetupPageTests()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            Directory.CreateDirectory(Folder);
            UiTest.CreateDatabase(Path.Combine(Folder, "BatteryStore.mdb"));
            Evdarex.BatteryStore.DataAccess.DbManager.DatabasePath = Path.Combine(Folder, "BatteryStore.mdb");
        }

        /// <summary>
        /// Firmware 2.10 is newer than a required 2.9, so the page lets device actions through.
        /// </summary>
        [Fact]
        public void FirmwareWithATwoDigitMinorVersionPassesARequiredOneDigitMinorVersion()
        {
            object required = OptionsAndUpkeepTests.Setting("FWVersion");
            C5100Analyzer analyzer = new C5100Analyzer("/dev/null");
            analyzer.C5100Info.Firmware = "2.10";
            try
            {
                OptionsAndUpkeepTests.Setting("FWVersion", "2.9");
                using (C5100SetupControl page = new C5100SetupControl { C5100 = analyzer })
                {
                    bool ready = false;
                    Assert.Empty(OptionsAndUpkeepTests.Dialogs(() => ready = (bool)UiTest.Member(page, "CheckC5100Ready")));
                    Assert.True(ready);
                }
            }
            finally
            {
                OptionsAndUpkeepTests.Setting("FWVersion", required);
            }
        }

        /// <summary>
        /// A firmware tool that can't be started (none in the folder) is reported, and the analyzer
        /// it was disconnected for is connected again.
        /// </summary>
        [Fact]
        public void AFirmwareToolThatFailsToStartLeavesTheAnalyzerConnected()
        {
            C5100Analyzer analyzer = DeviceManager.GetInstance().Add("C5100 setup", UiTest.Port);
            Assert.NotNull(analyzer);
            string cwd = Environment.CurrentDirectory;
            try
            {
                Environment.CurrentDirectory = Folder;
                using (C5100SetupControl page = new C5100SetupControl { C5100 = analyzer })
                {
                    Assert.Equal(new[] { "Firmware Update", "Firmware Update" }, OptionsAndUpkeepTests.Dialogs(() => UiTest.Member(page, "btnUpgrade_Click", null, EventArgs.Empty)));
                    string id = "";
                    Assert.True(analyzer.GetEquipmentID(ref id));
                }
            }
            finally
            {
                Environment.CurrentDirectory = cwd;
                analyzer.Disconnect();
                DeviceManager.GetInstance().Remove("C5100 setup");
            }
        }
    }
}
