/*
 * Counts service records by test type and result for a summary report. GenerateReport zeroes every
 * counter, then adds one to Totals for each record. When the record's type is TEST, CHARGE or
 * CYCLE in any letter case, it also adds one to that type's tally and to one result bucket in it.
 * QuickSortTest holds the TEST records. A record of any other type counts only in Totals.
 */
using System;
using System.Reflection;

using log4net;

using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.BL
{
    public class ServiceReportSummary
    {
        private static readonly ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Within one tally, Total equals the sum of the six other fields, since each counted
        /// record goes to exactly one bucket through the switch and its default.
        /// </summary>
        public struct TestTally
        {
            public int Total;
            public int SubtotalGood;
            public int SubtotalFair;
            public int SubtotalLow;
            public int SubtotalPoor;
            public int Cancel;
            public int Others;
        }

        /// <summary>
        /// Counts every record; Totals minus the three tally totals gives the records with an
        /// unrecognised type.
        /// </summary>
        public int Totals;
        public TestTally QuickSortTest;
        public TestTally ChargeTest;
        public TestTally CycleTest;


        /// <summary>
        /// int fields already default to zero, so these assignments only make the starting state
        /// explicit.
        /// </summary>
        public ServiceReportSummary()
        {
            this.Totals = 0;

            this.QuickSortTest.Total = 0;
            this.QuickSortTest.SubtotalGood = 0;
            this.QuickSortTest.SubtotalFair = 0;
            this.QuickSortTest.SubtotalLow = 0;
            this.QuickSortTest.SubtotalPoor = 0;
            this.QuickSortTest.Cancel = 0;
            this.QuickSortTest.Others = 0;

            this.ChargeTest.Total = 0;
            this.ChargeTest.SubtotalGood = 0;
            this.ChargeTest.SubtotalFair = 0;
            this.ChargeTest.SubtotalLow = 0;
            this.ChargeTest.SubtotalPoor = 0;
            this.ChargeTest.Cancel = 0;
            this.ChargeTest.Others = 0;

            this.CycleTest.Total = 0;
            this.CycleTest.SubtotalGood = 0;
            this.CycleTest.SubtotalFair = 0;
            this.CycleTest.SubtotalLow = 0;
            this.CycleTest.SubtotalPoor = 0;
            this.CycleTest.Cancel = 0;
            this.CycleTest.Others = 0;
        }

        /// <summary>
        /// Takes the whole record array and replaces the previous counts; callers read the public
        /// fields afterwards.
        /// </summary>
        public bool GenerateReport(ServiceRecord[] records)
        {
            try
            {
                // Resetting first lets the same object be reused; without it, a second call would
                // add to the counts from the first call.
                this.Totals = 0;

                this.QuickSortTest.Total = 0;
                this.QuickSortTest.SubtotalGood = 0;
                this.QuickSortTest.SubtotalFair = 0;
                this.QuickSortTest.SubtotalLow = 0;
                this.QuickSortTest.SubtotalPoor = 0;
                this.QuickSortTest.Cancel = 0;
                this.QuickSortTest.Others = 0;

                this.ChargeTest.Total = 0;
                this.ChargeTest.SubtotalGood = 0;
                this.ChargeTest.SubtotalFair = 0;
                this.ChargeTest.SubtotalLow = 0;
                this.ChargeTest.SubtotalPoor = 0;
                this.ChargeTest.Cancel = 0;
                this.ChargeTest.Others = 0;

                this.CycleTest.Total = 0;
                this.CycleTest.SubtotalGood = 0;
                this.CycleTest.SubtotalFair = 0;
                this.CycleTest.SubtotalLow = 0;
                this.CycleTest.SubtotalPoor = 0;
                this.CycleTest.Cancel = 0;
                this.CycleTest.Others = 0;

                // A null array, record, TestType or TestResult throws, is logged and gives false,
                // and the counts reached so far are left in place.
                for (int i = 0; i < records.Length; i++)
                {
                    this.Totals++;
                    // The result is mapped before the type check, so a null TestResult fails even
                    // on a record whose type is not counted.
                    TestResults result = GetTestResultIndex(records[i].TestResult);

                    //species of test type and result
                    if (records[i].TestType.ToUpper() == "TEST")
                    {
                        this.QuickSortTest.Total++;
                        switch (result)
                        {
                            case TestResults.GoodBattery:
                                this.QuickSortTest.SubtotalGood++;
                                break;
                            case TestResults.FairBattery:
                                this.QuickSortTest.SubtotalFair++;
                                break;
                            case TestResults.LowBattery:
                            case TestResults.LowBatterysoC:
                                this.QuickSortTest.SubtotalLow++;
                                break;
                            case TestResults.PoorBattery:
                                this.QuickSortTest.SubtotalPoor++;
                                break;
                            // Cancel is kept apart from the Others bucket.
                            case TestResults.Cancel:
                                this.QuickSortTest.Cancel++;
                                break;
                            // Result strings that match nothing are mapped to NotAvailable and
                            // land here.
                            default:
                                this.QuickSortTest.Others++;
                                break;
                        }//end switch
                    }
                    else	//charge or cycle test
                        if (records[i].TestType.ToUpper() == "CHARGE")
                    {
                        this.ChargeTest.Total++;
                        switch (result)
                        {
                            case TestResults.GoodBattery:
                                this.ChargeTest.SubtotalGood++;
                                break;
                            case TestResults.FairBattery:
                                this.ChargeTest.SubtotalFair++;
                                break;
                            case TestResults.LowBattery:
                            case TestResults.LowBatterysoC:
                                this.ChargeTest.SubtotalLow++;
                                break;
                            case TestResults.PoorBattery:
                                this.ChargeTest.SubtotalPoor++;
                                break;
                            case TestResults.Cancel:
                                this.ChargeTest.Cancel++;
                                break;
                            // The charge and cycle tallies use the same bucket rules as the TEST
                            // switch.
                            default:
                                this.ChargeTest.Others++;
                                break;
                        }//end switch
                    }
                    else
                        if (records[i].TestType.ToUpper() == "CYCLE")
                    {
                        this.CycleTest.Total++;
                        switch (result)
                        {
                            case TestResults.GoodBattery:
                                this.CycleTest.SubtotalGood++;
                                break;
                            case TestResults.FairBattery:
                                this.CycleTest.SubtotalFair++;
                                break;
                            case TestResults.LowBattery:
                            case TestResults.LowBatterysoC:
                                this.CycleTest.SubtotalLow++;
                                break;
                            case TestResults.PoorBattery:
                                this.CycleTest.SubtotalPoor++;
                                break;
                            case TestResults.Cancel:
                                this.CycleTest.Cancel++;
                                break;
                            default:
                                this.CycleTest.Others++;
                                break;
                        }//end switch
                    }
                }//end for

                // True only once every record has been counted.
                return true;
            } //end try
            catch (Exception ex)
            {
                log.Error("Unable to generate report summary", ex);
                return false;
            }
        }//end gernerate summary

        //helper function
        private TestResults GetTestResultIndex(string result)
        {
            result = result.ToUpper();
            if (result == "GOOD BATTERY")
                return TestResults.GoodBattery;

            if (result == "FAIR BATTERY")
                return TestResults.FairBattery;

            // Either low string returns LowBattery, so the Low subtotal covers both.
            if ((result == "LOW BATTERY") || (result == "LOW BATTERY SOC"))
                return TestResults.LowBattery;

            if (result == "POOR BATTERY")
                return TestResults.PoorBattery;

            if (result == "CANCEL")
                return TestResults.Cancel;

            // Any other text, including an empty string, falls through to NotAvailable, which the
            // report counts under Others.
            return TestResults.NotAvailable;
        }
    }
}
