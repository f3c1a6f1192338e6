/*
 * Runs a profiling script on an analyzer through ProfileBatteryControl and checks the log file it
 * leaves in the shared Profile folder. The control is placed directly on a plain form and given an
 * analyzer registered with DeviceManager. Its status messages are collected to tell when the run
 * is over, and Wait pumps the UI thread while it polls for them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Xunit;

namespace Evdarex.BatteryStore.UI.Tests
{
    public class ProfileBatteryControlTests
    {
        static void Wait(Func<bool> condition)
        {
            // Polls up to 400 times, 100 ms apart, for about 40 seconds, calling DoEvents so
            // UI-thread work goes on. The final assert fails the test on timeout.
            for (int i = 0; i < 400 && !condition(); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(100);
            }
            Assert.True(condition());
        }

        /// <summary>
        /// The profiling job (its menu is behind the product key, so the screen is made directly):
        /// a script run on the analyzer stand-in (C5100_PORT) logs each step's data to ...\Profile.
        /// </summary>
        [Fact]
        public void TheScreenRunsAScriptOnTheAnalyzerAndLogsEachStepsData()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Evdarex/BatteryStore/Profile");
            // Files already in the folder are noted, so the new log can be found as the one extra
            // file.
            string[] before = Directory.Exists(dir) ? Directory.GetFiles(dir) : new string[0];
            string script = Path.GetTempFileName();
            File.WriteAllText(script, "initialize\nfrequency 500 20\ncharge log 1\nrest 3\ngetimpedance\ngetdischargetime\ngetrawdata\nfinish\n");
            C5100Analyzer analyzer = DeviceManager.GetInstance().Add("C5100 profile", UiTest.Port);
            Assert.NotNull(analyzer);
            string log = null;
            try
            {
                using (Form form = new Form())
                {
                    ProfileBatteryControl control = new ProfileBatteryControl();
                    control.C5100 = analyzer;
                    List<string> status = new List<string>();
                    control.StatusLogChangedEvent += (s, e) => status.Add(e.Message);
                    form.Controls.Add(control);
                    form.Show();
                    // The script is started only after the analyzer reports Online.
                    Wait(() => analyzer.CommStatus == OnlineStatus.Online);
                    ((TextBox)UiTest.Member(control, "txtScript")).Text = script;
                    control.Controls.OfType<Button>().Single(b => b.Text == "Run Script").PerformClick();
                    // The run counts as over once "Battery profile test data logged" and a message
                    // starting "Battery profile log" have both appeared.
                    Wait(() => status.Contains("Battery profile test data logged") && status.Any(m => m.StartsWith("Battery profile log")));
                    Assert.Contains("Battery profile test completed", status);
                    log = Directory.GetFiles(dir).Except(before).Single();
                }
                string text = File.ReadAllText(log);
                Assert.Matches(@"(?s)Data Computer\n.*Data Frequency\n500,20\n.*Data Impedance\n42,10,500,\n.*Data Discharge\n\d+\n", text);
                Assert.Matches(@"Data Charge\n1,\d+,\d+\n", text);
                Assert.Matches(@"Data Test\n(\d+,-?\d+,)+\n", text);
            }
            finally
            {
                // The analyzer is disconnected and unregistered even if the run fails, and the new
                // log is deleted when one was found.
                analyzer.Disconnect();
                DeviceManager.GetInstance().Remove("C5100 profile");
                if (log != null) File.Delete(log);
            }
        }
    }
}
