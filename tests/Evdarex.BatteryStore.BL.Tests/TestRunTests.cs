/*
 * Drives a connected C5100Analyzer through full runs and checks what reaches the shared database.
 * Run downloads a C-code to slot 11, makes it active, starts AnalyseBattery, waits for
 * C5TestCompletedEvent and then reads the saved record back. Use gives each test its own
 * connection and disconnects it afterwards. The cancel test resets the station mid-run. The Q-code
 * test watches C5ReportingEvent for the analyzer's complaint about a matrix it cannot use.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using Evdarex.BatteryStore.DataAccess;
using Evdarex.C5100.Communication;
using Xunit;

namespace Evdarex.BatteryStore.BL.Tests
{
    /// <summary>
    /// Runs on the analyzer stand-in (C5100_PORT, holding the README's 1800 mAh battery at 60 %) as
    /// the Test screen drives it, into the database the BL tests share.
    /// </summary>
    public class TestRunTests
    {
        /// <summary>
        /// Forces the BusinessLayerTests static constructor so records land in the shared database.
        /// </summary>
        static TestRunTests()
        {
            RuntimeHelpers.RunClassConstructor(typeof(BusinessLayerTests).TypeHandle);
        }

        /// <summary>
        /// Disconnect sits in finally, so a failing assertion inside the job does not leave the
        /// port held for the next test.
        /// </summary>
        private static void Use(Action<C5100Analyzer> job)
        {
            C5100Analyzer analyzer = new C5100Analyzer(AnalyzerTests.Port);
            Assert.True(analyzer.Connect());
            try
            {
                job(analyzer);
            }
            finally
            {
                analyzer.Disconnect();
            }
        }

        /// <summary>
        /// Downloads a C-code for the rating to the user slot and runs the method until the analyzer
        /// reports it complete; returns the record as saved.
        /// </summary>
        private static ServiceRecord Run(C5100Analyzer analyzer, TestMethods method, int rating)
        {
            // Starts from the default code and changes only Rating and Name, so the caller picks
            // the rating; the name also becomes the record's model.
            CCodeBL ccode = new CCodeBL(CCodeBL.DefaultCCode) { Rating = rating, Name = "QA-" + method };
            Assert.True(analyzer.SetAdapterCCode(11, ccode));
            Assert.True(analyzer.SetActiveCCode(11));
            ServiceRecord rec = new ServiceRecord { StartTime = DateTime.Now, BatteryModel = ccode.Name, CapacityRating = rating, UserID = "qa" };
            ManualResetEvent done = new ManualResetEvent(false);
            analyzer.C5TestCompletedEvent += (s, e) => done.Set();
            Assert.True(analyzer.AnalyseBattery(rec, method));
            // Waits at most 60 s, so a run that never completes fails the test instead of hanging
            // it.
            Assert.True(done.WaitOne(60000));
            // Reads the record back by ID so the asserts see what completion saved, not the object
            // in memory.
            return ServiceRecordManager.GetManager().GetServiceRecordByID(rec.ServiceID);
        }

        [Fact]
        public void ATestAChargeAndACycleEndWithTheAnalyzersResultSaved()
        {
            Use(analyzer =>
            {
                ServiceRecord test = Run(analyzer, TestMethods.Test, 1800);
                Assert.Equal(new[] { "Test", "Good Battery" }, new[] { test.TestType, test.TestResult });
                // The C-code reached the analyzer whole, the model's name too.
                CCodeBL back = new CCodeBL(CCodeBL.DefaultCCode);
                Assert.True(analyzer.GetAdapterCCode(11, back));
                Assert.Equal(new object[] { "QA-Test", 1800 }, new object[] { back.Name, back.Rating });

                ServiceRecord charge = Run(analyzer, TestMethods.Charge, 1800);
                Assert.Equal(new[] { "Charge", "Good Battery" }, new[] { charge.TestType, charge.TestResult });
                // Rated at twice its 1800 mAh, the battery gives half: kept in % of the rating.
                ServiceRecord cycle = Run(analyzer, TestMethods.Cycle, 3600);
                // Capacity 50 is 1800 of 3600 in percent, and CapacityRating keeps the 3600 passed
                // in.
                Assert.Equal(new object[] { "Cycle", "Low Battery", 50, 3600.0 },
                    new object[] { cycle.TestType, cycle.TestResult, cycle.Capacity, cycle.CapacityRating });
            });
        }

        [Fact]
        public void ACancelledRunIsSavedAsCancelAndFreesTheStation()
        {
            Use(analyzer =>
            {
                ServiceRecord rec = new ServiceRecord { StartTime = DateTime.Now, BatteryModel = "QA-Cancel" };
                Assert.True(analyzer.AnalyseBattery(rec, TestMethods.Cycle));
                // As the Test screen's Cancel does.
                Assert.True(analyzer.ResetStation());
                // The result is set by hand before CompleteServiceRecord, which saves it onto the
                // record started above.
                rec.TestResult = "Cancel";
                Assert.True(analyzer.CompleteServiceRecord());
                Assert.Equal("Cancel", ServiceRecordManager.GetManager().GetServiceRecordByID(rec.ServiceID).TestResult);
                // After the reset the station must report Ready and Idle, so another run could
                // start.
                StationStatus st = new StationStatus();
                Assert.True(analyzer.GetStationStatus(ref st));
                Assert.Equal(StationStates.Ready, (StationStates)st.State);
                Assert.Equal(C5StationStatus.Idle, (C5StationStatus)st.Status);
            });
        }

        [Fact]
        public void AQCodeReachesTheAnalyzerAndOneItCannotUseIsReportedAsTheTestScreenStopsOnIt()
        {
            Use(analyzer =>
            {
                ErrorCodes reported = ErrorCodes.OK;
                // Keeps the latest reported code; the handler writes it on the event's thread and
                // the loop below polls it.
                analyzer.C5ReportingEvent += (s, e) => reported = e.EventCode;
                QSMSMatrix q = new QSMSMatrix();
                Assert.True(q.Parse("QS-0042,Volta,VQ-1500,40,1,1500,100,100,4200,5,1000,1000,0,200,254,0,0,5,1"));
                Assert.True(analyzer.SetQSMSMatrix(1, 21, q));
                Assert.True(analyzer.SetActiveCCode(40));
                QSMSMatrix back = new QSMSMatrix();
                // Reads the matrix back from the same place to check that model, capacity and
                // maximum charge voltage arrived intact.
                Assert.True(analyzer.GetQSMSMatrix(1, 21, ref back));
                Assert.Equal(new object[] { "VQ-1500", 1500, 4200 }, new object[] { back.Model, back.Capacity, back.MaxChargeVoltage_mV });

                // Setting BatteryType to 0 gives the analyzer a matrix it cannot use, and making
                // it active again must bring a QSMS_FORMAT report.
                q.BatteryType = 0;
                Assert.True(analyzer.SetQSMSMatrix(1, 21, q));
                Assert.True(analyzer.SetActiveCCode(40));
                // Polls up to 50 times at 100 ms, about 5 s, and stops as soon as a code other
                // than OK arrives.
                for (int i = 0; i < 50 && reported == ErrorCodes.OK; i++)
                {
                    Thread.Sleep(100);
                }
                Assert.Equal(ErrorCodes.QSMS_FORMAT, reported);
            });
        }
    }
}
