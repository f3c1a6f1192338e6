/*
 * Exercises the business layer against a real SQLite file. A static constructor builds the
 * database once from the shipped BatteryStore.sql script and points DbManager at it. Each test
 * then works through the BL classes: service records and queries, models, sites, lookup values,
 * reports, backups and C-code parsing. Rows from earlier tests stay in the database, so assertions
 * find their own data by a model name or a date window no other test uses. The default site and
 * DbVersion are put back after a test changes them.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Evdarex.BatteryStore.BL.Tests
{
    /// <summary>
    /// The BL caches models, manufacturers and sites in statics, so every test shares one database
    /// made from the shipped schema in a temporary folder.
    /// </summary>
    public class BusinessLayerTests
    {
        /// <summary>
        /// A fixed folder under the temp path, so every run reuses and first wipes the same place;
        /// the report and backup tests also write their files here.
        /// </summary>
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "BatteryStoreBLTests");

        /// <summary>
        /// Runs once before the class is first used; the other test classes force it with
        /// RuntimeHelpers.RunClassConstructor, so they get the same database whichever class the
        /// runner starts with.
        /// </summary>
        static BusinessLayerTests()
        {
            // Deleting what an earlier run left makes each run start from the bare schema, which
            // the DbVersion value and the row counts in the query tests depend on.
            if (Directory.Exists(Folder))
            {
                Directory.Delete(Folder, true);
            }
            Directory.CreateDirectory(Folder);
            string db = Path.Combine(Folder, "BatteryStore.mdb");
            // Executes the whole schema script as one command text, creating the tables and their
            // seed rows (the default site, DbVersion) before the BL opens the file.
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + db))
            using (SqliteCommand cmd = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BatteryStore.sql")), conn))
            {
                conn.Open();
                cmd.ExecuteNonQuery();
            }
            // Assigned last: the setter refuses a missing file or one that is not a database (see
            // AMissingOrBrokenDatabaseFileIsRefused), so it is set only once the schema is in
            // place.
            DbManager.DatabasePath = db;
        }

        /// <summary>
        /// Builds a full record under the manufacturer Acme with StartTime equal to EndTime; the
        /// two-line note checks that a line break survives a save, and VoltageRating 3600 is what
        /// the report prints as 3600 mV.
        /// </summary>
        private static ServiceRecord Record(string model, string result, DateTime start)
        {
            return new ServiceRecord { StartTime = start, EndTime = start, Manufacturer = "Acme", BatteryModel = model,
                CCode = CCodeBL.DefaultCCode, TestType = "Test", TestResult = result, FaultCode = "N/A", UserID = "tester",
                Note = "first line\nsecond", VoltageRating = 3600, CapacityRating = 1500 };
        }

        [Fact]
        public void ATestRecordIsInsertedCompletedAndFoundByAQuery()
        {
            C5100Analyzer analyzer = new C5100Analyzer("/dev/null");
            ServiceRecord rec = Record("QA-1", "", DateTime.Now);
            // No analyzer answers, so the key is not sent, but the record is stored first.
            Assert.False(analyzer.AnalyseBattery(rec, TestMethods.Test));
            Assert.True(rec.ServiceID > 0);
            rec.TestResult = "Good Battery";
            // CompleteServiceRecord takes no record: it saves the one handed to AnalyseBattery, so
            // the TestResult set just above is what the query below matches.
            Assert.True(analyzer.CompleteServiceRecord());

            // A whitespace-only Manufacturer must act as no filter and the result must match
            // regardless of case; the range runs from today's midnight to tomorrow's and covers
            // the record started just now.
            ServiceQuery q = new ServiceQuery { Manufacturer = "   ", BatteryModel = "QA-1", TestResult = "GOOD BATTERY",
                FromDate = DateTime.Now.Date, ToDate = DateTime.Now.Date.AddDays(1) };
            // Single() also proves no other row matches, which holds because the folder is wiped
            // per run and no other test uses QA-1.
            ServiceRecord found = ServiceRecordManager.GetManager().Query(q).Single();
            Assert.Equal(rec.ServiceID, found.ServiceID);
            Assert.Equal("Test", found.TestType);
            // EquipmentModel was never set on the record, so "C5100" was filled in by
            // AnalyseBattery or the save behind it.
            Assert.Equal("C5100", found.EquipmentModel);
            Assert.Equal("first line\nsecond", found.Note);
        }

        [Fact]
        public void QueryFiltersOnBlankAndCaseAndAHalfOpenDateRange()
        {
            DateTime day = new DateTime(2020, 5, 1);
            ServiceRecordManager srm = ServiceRecordManager.GetManager();
            // Three starts: the day's first instant, 23.9 h later (6 minutes before midnight), and
            // exactly the next day's start.
            foreach (DateTime t in new[] { day, day.AddHours(23.9), day.AddDays(1) })
            {
                Assert.True(srm.Insert(Record("QF-1", "Poor Battery", t)));
            }
            // A lower-case maker and a blank model must not narrow the result; ToDate of day + 1
            // is exclusive, so only the first two rows fall in the window.
            ServiceQuery q = new ServiceQuery { Manufacturer = "acme", BatteryModel = " ", TestResult = "POOR BATTERY", FromDate = day, ToDate = day.AddDays(1) };
            Assert.Equal(2, srm.Query(q).Length);
            q.TestResult = "GOOD BATTERY";
            Assert.Empty(srm.Query(q));
            q.TestResult = "";
            // With TestResult empty that filter drops, and moving ToDate to day + 2 takes in the
            // third row, giving 3.
            q.ToDate = day.AddDays(2);
            Assert.Equal(3, srm.Query(q).Length);
        }

        [Fact]
        public void AModelIsAddedWithItsManufacturerMarkedFavouriteAndDeleted()
        {
            BatteryModelsBL bl = new BatteryModelsBL();
            // The test expects 2 when both the model and its maker are new; the two-cell code then
            // reads back as 7.2 V with rating 1000.
            Assert.Equal(2, bl.UpdateBatteryModel("Maker-M", "Model-M", new CCodeBL(CCodeBL.DefaultCCode2Cells), false));
            BatteryModel m = bl.GetModels().Single(x => x.ModelName == "Model-M");
            Assert.Equal("Maker-M", m.ManufacturerName);
            Assert.Equal(7.2, m.Voltage);
            Assert.Equal(1000, m.Rating);
            // Adding the same names again returns 0 when the last argument is false and 1 when it
            // is true, which replaces the code with the single-cell one.
            Assert.Equal(0, bl.UpdateBatteryModel("Maker-M", "Model-M", new CCodeBL(CCodeBL.DefaultCCode), false));
            Assert.Equal(1, bl.UpdateBatteryModel("Maker-M", "Model-M", new CCodeBL(CCodeBL.DefaultCCode), true));

            // m is still the copy read before that replacement and holds 7.2; the reload showing
            // 3.6 proves saving the favourite flag did not write the stale C-code back.
            m.Favorite = true;
            Assert.True(bl.SaveBatteryModelFavorite(m));
            BatteryModel saved = bl.GetBatteryModel(m.ID);
            Assert.True(saved.Favorite);
            Assert.Equal(3.6, saved.Voltage);
            Assert.True(bl.DeleteBatteryModel(m));
            Assert.Null(bl.GetBatteryModel(m.ID));
            // The model is gone both by ID and from GetModels, so the BL's cached list is
            // refreshed on delete.
            Assert.DoesNotContain(bl.GetModels(), x => x.ModelName == "Model-M");
        }

        [Fact]
        public void ASiteIsSavedAndMadeDefault()
        {
            SiteInformationBL bl = new SiteInformationBL();
            // Kept so the original default can be compared and given back at the end, since other
            // tests read DefaultSite.
            int oldDefault = bl.DefaultSite.ID;
            SiteInfo si = new SiteInfo { ID = -1, SiteName = "Branch", CompanyName = "Acme" };
            Assert.True(bl.SaveToDatabase(si));
            // With ID -1 SaveToDatabase inserts a new row and writes its key back into si.ID.
            Assert.True(si.ID > 0);
            Assert.Equal(oldDefault, bl.DefaultSite.ID);
            // Saving the new site left the default alone, and an ID with no site is refused.
            Assert.False(bl.SetDefaultSite(9999));
            Assert.True(bl.SetDefaultSite(si.ID));
            Assert.Equal("Branch", bl.DefaultSite.SiteName);
            // Only one site stays default: making the new one default clears the flag on the old
            // one.
            Assert.False(bl.GetSiteInfo(oldDefault).Default);
            Assert.True(bl.SetDefaultSite(oldDefault));
        }

        [Fact]
        public void DbVersionIsReadAndWritten()
        {
            ValueLookupBL bl = new ValueLookupBL();
            // 1002 is the value the schema script seeds; it is restored after the write so test
            // order does not matter.
            Assert.Equal(1002, bl.GetDataValue("DbVersion"));
            Assert.True(bl.WriteDataVal("DbVersion", 1003));
            Assert.Equal(1003, bl.GetDataValue("DbVersion"));
            bl.WriteDataVal("DbVersion", 1002);
            // A name with no row throws EvdarexDataAccessException instead of returning a value.
            Assert.Throws<EvdarexDataAccessException>(() => bl.GetDataValue("NoSuchValue"));
        }

        [Fact]
        public void ASummaryTalliesEachTestTypeByResult()
        {
            string[,] tests = { { "Test", "Good Battery" }, { "Test", "Low Battery SoC" }, { "TEST", "cancel" }, { "Charge", "Fair Battery" },
                { "Charge", "Low Capacity" }, { "Cycle", "Poor Battery" }, { "Discharge", "Good Battery" } };
            ServiceRecord[] records = Enumerable.Range(0, tests.GetLength(0))
                .Select(i => new ServiceRecord { TestType = tests[i, 0], TestResult = tests[i, 1] }).ToArray();
            ServiceReportSummary summary = new ServiceReportSummary();
            Assert.True(summary.GenerateReport(records));
            Assert.Equal(7, summary.Totals);
            // "TEST" with "cancel" is counted as a quick test cancel, so type and result are
            // compared without case; "Low Battery SoC" counts as low, "Low Capacity" falls into
            // the charge test's Others, and Discharge adds only to the total of 7.
            Assert.Equal(new[] { 3, 1, 1, 1 }, new[] { summary.QuickSortTest.Total, summary.QuickSortTest.SubtotalGood, summary.QuickSortTest.SubtotalLow, summary.QuickSortTest.Cancel });
            Assert.Equal(new[] { 2, 1, 1 }, new[] { summary.ChargeTest.Total, summary.ChargeTest.SubtotalFair, summary.ChargeTest.Others });
            Assert.Equal(new[] { 1, 1 }, new[] { summary.CycleTest.Total, summary.CycleTest.SubtotalPoor });
            // A record whose type and result are null makes GenerateReport return false.
            Assert.False(summary.GenerateReport(new[] { new ServiceRecord() }));
        }

        [Fact]
        public void AServiceReportIsSavedAsTextHtmlAndPdf()
        {
            new BatteryModelsBL().UpdateBatteryModel("Acme", "QR-1", new CCodeBL(CCodeBL.DefaultCCode), false);
            ServiceRecord rec = Record("QR-1", "Low Battery", DateTime.Now);
            rec.Note = new string('n', 60);
            Assert.True(ServiceRecordManager.GetManager().Insert(rec));
            SiteInformationBL sites = new SiteInformationBL();
            SiteInfo si = sites.GetSiteInfo(sites.DefaultSite.ID);
            // A copy of the default site tied to this record: ID -1 makes a new row, ServiceID
            // links it to the service and Default false leaves the real default alone; "Shop 7" is
            // then looked for in the text output.
            si.ID = -1;
            si.ServiceID = rec.ServiceID;
            si.Default = false;
            si.SiteName = "Shop 7";
            Assert.True(sites.SaveToDatabase(si));
            // A blank 40×20 bitmap gives the report a logo, which the HTML check finds embedded as
            // a base64 PNG.
            ServiceReportBL.Logo = new Bitmap(40, 20);

            ServiceReportBL bl = new ServiceReportBL();
            string file = Path.Combine(Folder, "report");
            Assert.True(bl.SaveAsServiceReport(rec, file + ".txt", C1.C1Report.FileFormatEnum.Text));
            Assert.True(bl.SaveAsServiceReport(rec, file + ".html", C1.C1Report.FileFormatEnum.HTML));
            Assert.True(bl.SaveAsServiceReport(rec, file + ".pdf", C1.C1Report.FileFormatEnum.PDFEmbedFonts));
            string text = File.ReadAllText(file + ".txt");
            // Labels are padded to a fixed column in the text output, so label and value are
            // matched as one string; Capacity shows N/A because the record has no measured
            // capacity set.
            foreach (string s in new[] { "Test ID                  " + rec.ServiceID, "Shop 7", "Low Battery", "3600 mV", "Capacity                 N/A",
                "Test Note                " + new string('n', 50), "Page 1 of 1", "Test Report: Printed on" })
            {
                Assert.Contains(s, text);
            }
            string html = File.ReadAllText(file + ".html");
            Assert.Contains(">QR-1</div>", html);
            Assert.Contains("data:image/png;base64,", html);
            // Only the header is checked, since a PDF file begins with %PDF.
            Assert.StartsWith("%PDF", File.ReadAllText(file + ".pdf"));
        }

        [Fact]
        public void TheDatabaseIsBackedUpAndCompacted()
        {
            string folder = Path.Combine(Folder, "backup");
            Directory.CreateDirectory(folder);
            DbManager.GetInstance.BackupDatabase(folder);
            // The folder was new and empty, so the single file in it is the backup, and its length
            // must equal the live database's.
            Assert.Equal(new FileInfo(DbManager.DatabasePath).Length, new FileInfo(Directory.GetFiles(folder).Single()).Length);
            // CompactDB is only required not to throw.
            DbManager.GetInstance.CompactDB();
        }

        [Fact]
        public void AMissingOrBrokenDatabaseFileIsRefused()
        {
            // Kept to show that both refused assignments leave the working path in place.
            string current = DbManager.DatabasePath;
            string broken = Path.Combine(Folder, "broken.mdb");
            File.WriteAllText(broken, "not a database, but long enough to be read as one by sqlite at all");
            Assert.Throws<EvdarexDataAccessException>(() => DbManager.DatabasePath = Path.Combine(Folder, "none.mdb"));
            Assert.Throws<EvdarexDataAccessException>(() => DbManager.DatabasePath = broken);
            Assert.Equal(current, DbManager.DatabasePath);
        }

        [Theory]
        [InlineData(CCodeBL.DefaultCCode, 4, 1, 1000, 3.6)]
        [InlineData(CCodeBL.DefaultCCode2Cells, 4, 2, 1000, 7.2)]
        [InlineData("48P40DV", 4, 1, 3130, 3.6)]
        [InlineData("210400800120500802", 2, 4, 800, 4.8)]
        public void CCodesAreParsedIntoTheirFields(string code, int type, int cells, int rating, double volts)
        {
            CCodeBL c = new CCodeBL(code);
            Assert.Equal(new[] { type, cells, rating }, new[] { c.BatteryType, c.Cells, c.Rating });
            // Voltage is a double, so it is compared to six decimal places; CCode must give back
            // the exact text it was parsed from.
            Assert.Equal(volts, c.Voltage, 6);
            Assert.Equal(code, c.CCode);
        }

        [Theory]
        [InlineData("4001010000505008")]
        [InlineData("40010100005050080X")]
        [InlineData("4-P40DV")]
        public void MalformedCCodesAreRejected(string code)
        {
            // Each string must fail with FormatException rather than yield a code.
            Assert.Throws<FormatException>(() => new CCodeBL(code));
        }
    }
}
