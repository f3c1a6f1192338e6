/*
 * Tests the results screen against a fresh database. Each test builds a database in the temporary
 * folder from the shipped schema through sqlite3 and points the static DbManager.DatabasePath at
 * it. It then seeds service records through the business layer and hosts a ServicesControl on a
 * shown form. Private members are driven by reflection through UiTest.Member. Because DatabasePath
 * is process-wide state, these tests run in a collection that disables parallel runs.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    /// <summary>
    /// DisableParallelization keeps this collection from running alongside other tests, since each
    /// test here swaps DbManager.DatabasePath.
    /// </summary>
    [CollectionDefinition("Results", DisableParallelization = true)]
    public class ResultsCollection
    {
    }

    /// <summary>
    /// Runs alone: it points the data layer at a database of its own.
    /// </summary>
    [Collection("Results")]
    public class ResultsTests
    {
        /// <summary>
        /// The Results job: the saved records are listed, a saved query is put back in the search
        /// fields, and the checked record's report fields are exported as text.
        /// </summary>
        [Fact]
        public void TheResultsScreenListsRestoresAQueryAndExportsTheCheckedRecord()
        {
            string db = UiTest.NewDatabase("BatteryStoreResultsTests.mdb");
            // The path has to be set before any manager or BL object touches the data layer, or
            // they would use whatever database was set before.
            DbManager.DatabasePath = db;
            // Adds the maker and model that the records and the restored query below refer to.
            new BatteryModelsBL().UpdateBatteryModel("Maker-R", "Model-R", new CCodeBL(CCodeBL.DefaultCCode), false);
            foreach (string result in new[] { "GOOD BATTERY", "Poor Battery" })
            {
                // Insert reports success as a bool; the two results differ only in casing, which
                // the grid check below relies on.
                Assert.True(ServiceRecordManager.GetManager().Insert(new ServiceRecord { StartTime = DateTime.Now, EndTime = DateTime.Now,
                    Manufacturer = "Maker-R", BatteryModel = "Model-R", TestType = "Charge", TestResult = result, UserID = "u1" }));
            }

            using (Form form = new Form())
            {
                ServicesControl services = new ServicesControl();
                form.Controls.Add(services);
                form.Show();
                // The control loads its grid from a timer tick, so calling the handler directly
                // fills the grid without waiting for the timer.
                UiTest.Member(services, "timerFormLoad_Tick", null, EventArgs.Empty);
                C1FlexGrid grid = (C1FlexGrid)UiTest.Member(services, "c1Grid");
                // Three rows means one row above the data plus the two inserted records.
                Assert.Equal(3, grid.Rows.Count);
                // The stored "GOOD BATTERY" shows as "Good Battery", so the grid recases results;
                // row 1 holds the record inserted first.
                Assert.Equal("Good Battery", grid.GetData(1, 8));

                services.InitializeQuery(new ServiceQuery { Manufacturer = "Maker-R", BatteryModel = "Model-R" });
                Assert.Equal("Model-R", ((ComboBox)UiTest.Member(services, "cbBatteryModels")).Text);

                // Column 1 is the check box column; checking only row 2 picks the "Poor Battery"
                // record for export.
                grid.SetData(2, 1, true);
                // With TextCustom saving, the first separator splits columns and the second splits
                // rows, which gives comma-separated lines.
                C1FlexGrid export = new C1FlexGrid { ClipSeparators = ",\n" };
                UiTest.Member(services, "CreateExportGrid", export);
                export.SaveGrid(db + ".csv", FileFormatEnum.TextCustom, FileFlags.AsDisplayed);
                string[] lines = File.ReadAllLines(db + ".csv");
                // Two lines means a header plus only the one checked record.
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("Test ID,Start Time,End Time,Manufacturer,Battery Model,", lines[0]);
                Assert.Contains(",Maker-R,Model-R,", lines[1]);
                // Zero readings are exported with their units and a missing value as N/A, next to
                // the recased result.
                Assert.Contains(",u1,Charge,Poor Battery,0 mV,0 mAh,N/A,", lines[1]);
            }
        }

        /// <summary>
        /// A record whose ID is past 32767 is selected and exported, and an English-speaking
        /// locale takes the comma as the export's separator.
        /// </summary>
        [Fact]
        public void ARecordWithALargeIdIsSelectedAndExportedAndEnglishExportsTakeCommas()
        {
            string db = UiTest.NewDatabase("BatteryStoreResultsIdTests.mdb");
            DbManager.DatabasePath = db;
            Assert.True(ServiceRecordManager.GetManager().Insert(new ServiceRecord { StartTime = DateTime.Now, EndTime = DateTime.Now,
                Manufacturer = "Maker-L", BatteryModel = "Model-L", TestType = "Test", TestResult = "GOOD BATTERY", UserID = "u2" }));
            // Sets the ID straight in the file to 40000, past 32767; exit code 0 means sqlite3 ran
            // the statement, which is quoted as one argument.
            Assert.Equal(0, UiTest.Sqlite(db, "\"UPDATE Service SET ServiceID = 40000\""));

            using (Form form = new Form())
            {
                ServicesControl services = new ServicesControl();
                form.Controls.Add(services);
                form.Show();
                UiTest.Member(services, "timerFormLoad_Tick", null, EventArgs.Empty);
                // The selected record keeps its full ID, 40000, rather than a truncated value.
                Assert.Equal(40000, ((ServiceRecord)UiTest.Member(services, "GetSelectedService")).ServiceID);
                C1FlexGrid grid = (C1FlexGrid)UiTest.Member(services, "c1Grid");
                grid.SetData(1, 1, true);
                C1FlexGrid export = new C1FlexGrid();
                UiTest.Member(services, "CreateExportGrid", export);
                // The export grid carries the ID as the text "40000".
                Assert.Equal("40000", export.GetData(1, 1));

                // The thread culture is saved here and restored in finally, so no other code on
                // this thread runs under en-US.
                System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                try
                {
                    // Under en-US, GetRegionalSetting returns a string starting with "EN", which
                    // is the case that takes the comma as the separator.
                    Assert.StartsWith("EN", (string)UiTest.Member(services, "GetRegionalSetting"));
                }
                finally
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = culture;
                }
            }
        }
    }
}
