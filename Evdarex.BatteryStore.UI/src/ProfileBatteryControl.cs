/*
 * Builds the profiling screen in code and drives one analyzer through a single ProfileTestScript.
 * Check parses the script file named in the box and lists its commands. Run Script checks the
 * script again, makes a new log record and hands it to a thread-pool worker. That worker starts
 * the analyzer's profile test, runs the script, logs the charge data and ends the test. Profile
 * Test and Profile Charge start an analysis directly, and Stop halts the script and resets the
 * station, while the status messages the script raises are moved onto the UI thread into the
 * status list.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// The profiling screen of a profiling unit: checks a profile test script and runs it on the
    /// analyzer, logging its data to ...\Profile\*.log (sent at start-up), or starts a profile
    /// test or charge. Profile runs are not kept with the test results.
    /// </summary>
    public class ProfileBatteryControl : BaseUserControl
    {
        /// <summary>
        /// Null until the C5100 property is first set. AnalyzerOnline checks for null, so the
        /// buttons show an error instead of failing.
        /// </summary>
        private C5100Analyzer _c5100;
        /// <summary>
        /// One script object serves the control's whole life: Check and Run both parse into it, and
        /// each run gives it a new Record.
        /// </summary>
        private ProfileTestScript _script = new ProfileTestScript();
        private TextBox txtScript;
        private ListBox lstCommands;
        private ListBox lstStatus;

        public ProfileBatteryControl()
        {
            Label labelHeader = new Label();
            labelHeader.AutoSize = true;
            labelHeader.Location = new Point(3, 8);
            labelHeader.Text = " Battery Profiling";
            StylesHelper.SetHeaderFontStyle(labelHeader);
            Label lblScript = new Label();
            lblScript.AutoSize = true;
            lblScript.Location = new Point(8, 54);
            lblScript.Text = "Test script";
            this.txtScript = new TextBox();
            this.txtScript.Location = new Point(80, 51);
            this.txtScript.Size = new Size(320, 20);
            this.lstCommands = new ListBox();
            this.lstCommands.Location = new Point(80, 80);
            this.lstCommands.Size = new Size(320, 160);
            this.lstStatus = new ListBox();
            this.lstStatus.Location = new Point(80, 280);
            this.lstStatus.Size = new Size(428, 160);
            this.Controls.AddRange(new Control[] { labelHeader, lblScript, this.txtScript, this.lstCommands, this.lstStatus });
            // The captions and the handlers are parallel arrays: entry i of one goes with entry i
            // of the other, so both must keep the same length and order.
            string[] buttons = { "Browse", "Check", "Run Script", "Profile Test", "Profile Charge", "Stop" };
            EventHandler[] handlers = { this.btnBrowse_Click, this.btnCheck_Click, this.btnRun_Click, this.btnProfileTest_Click, this.btnProfileCharge_Click, this.btnStop_Click };
            for (int i = 0; i < buttons.Length; i++)
            {
                Button button = new Button();
                // Browse and Check (i 0 and 1) stack to the right of the script box at y 49 and
                // 79. The others form a row at y 250, 108 apart: Run Script at x 80, Profile Test
                // at 188, Profile Charge at 296 and Stop at 404.
                button.Location = i < 2 ? new Point(406, 49 + i * 30) : new Point(80 + (i - 2) * 108, 250);
                button.Size = new Size(100, 24);
                button.Text = buttons[i];
                button.Click += handlers[i];
                this.Controls.Add(button);
            }
            this.Name = "ProfileBatteryControl";
            this.Size = new Size(600, 450);
            // The handler is hooked once, here, and the script may raise the event from the worker
            // thread that runs it.
            _script.ProfileTestStatusChangedEvent += new ProfileTestScript.TestStatusChangedEventHandler(_script_ProfileTestStatusChangedEvent);
        }

        /// <summary>
        /// The analyzer profiled; the first one set is kept.
        /// </summary>
        public C5100Analyzer C5100
        {
            get { return _c5100; }
            set
            {
                // Later assignments are ignored, so the field and the script's analyzer always
                // stay the same object.
                if (_c5100 == null)
                {
                    _c5100 = value;
                    _script.C5100 = value;
                }
            }
        }

        /// <summary>
        /// Runs wherever the script raises it: the message is shown on the UI thread.
        /// </summary>
        private void _script_ProfileTestStatusChangedEvent(object sender, ProfileTestStatusEventArgs e)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues this same handler on the UI thread and returns without
                // waiting, so the script's thread is not held up. On that second call
                // InvokeRequired is false.
                this.BeginInvoke(new ProfileTestScript.TestStatusChangedEventHandler(_script_ProfileTestStatusChangedEvent), sender, e);
                return;
            }
            // Items.Add returns the new item's index, and making it the TopIndex scrolls the list
            // to the latest message.
            this.lstStatus.TopIndex = this.lstStatus.Items.Add(e.Message);
            this.UpdateStatus(e.Message);
        }

        private void btnBrowse_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Profile test scripts (*.txt)|*.txt|All files (*.*)|*.*";
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    this.txtScript.Text = dlg.FileName;
                    // Checking straight after a file is chosen fills the command list, or reports
                    // the file as invalid.
                    this.btnCheck_Click(sender, e);
                }
            }
        }

        /// <summary>
        /// Parses the script and lists its commands.
        /// </summary>
        private void btnCheck_Click(object sender, EventArgs e)
        {
            // The list is cleared first, so a script that fails to parse leaves it empty.
            this.lstCommands.Items.Clear();
            if (this.ValidateScript())
            {
                foreach (ScriptCommand cmd in _script.Commands)
                    this.lstCommands.Items.Add(cmd.ToString());
                this.UpdateStatus("Test script is valid");
            }
        }

        /// <summary>
        /// Parses the script named on screen; says so when it is not valid.
        /// </summary>
        private bool ValidateScript()
        {
            if (_script.ValidateScript(this.txtScript.Text)) return true;
            ErrorMessageForm.ShowError("Invalid profile test script " + this.txtScript.Text, "Battery Profiling");
            return false;
        }

        private bool AnalyzerOnline()
        {
            // Both conditions are needed: an analyzer must have been assigned and its CommStatus
            // must be Online.
            if (_c5100 != null && _c5100.CommStatus == OnlineStatus.Online) return true;
            ErrorMessageForm.ShowError("No C5100 connected", "Battery Profiling");
            return false;
        }

        /// <summary>
        /// Runs the checked script on a worker thread, between the analyzer's start and end of
        /// profile test, into a new log file.
        /// </summary>
        private void btnRun_Click(object sender, EventArgs e)
        {
            // The analyzer is checked before the script, so an offline unit shows only the
            // connection error. Parsing again means a run uses the file as it is now, not as it
            // was at the last Check.
            if (!this.AnalyzerOnline()) return;
            if (!this.ValidateScript()) return;
            // The log folder sits under the all-users application data folder. CreateDirectory
            // does nothing when it already exists.
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            dir += @"\Evdarex\BatteryStore\Profile\";
            Directory.CreateDirectory(dir);
            ProfileTestRecord rec = new ProfileTestRecord();
            // The name is the 14-digit local start time to the second, so two runs started in the
            // same second get the same file name.
            rec.LogFilename = dir + DateTime.Now.ToString("yyyyMMddHHmmss") + ".log";
            // The record is given to the script before the worker starts, so the script can write
            // into this run's log.
            _script.Record = rec;
            // The run goes to the thread pool so the UI stays responsive, and the record travels
            // as the work item's state.
            ThreadPool.QueueUserWorkItem(new WaitCallback(RunScript), rec);
        }

        private void RunScript(object state)
        {
            ProfileTestRecord rec = (ProfileTestRecord)state;
            try
            {
                rec.LogComputerInfo();
                // The script runs only when the analyzer accepts the start. The charge log is
                // still read and EndProfileTest is still called when it does not.
                if (_c5100.StartProfileTest())
                    _script.Run();
                string data = "";
                // The charge data comes back through the ref string, and it is stored and logged
                // only when GetChargeLog returns true.
                if (_c5100.GetChargeLog(ref data))
                {
                    rec.ChargeData = data;
                    rec.LogChargeData();
                }
                _c5100.EndProfileTest();
                this.UpdateStatus("Battery profile log " + rec.LogFilename);
            }
            catch (Exception ex)
            {
                // An exception at any step skips the rest, EndProfileTest included. It is logged
                // here because an unhandled exception on a thread-pool thread would end the
                // process.
                m_log.Error("Error running battery profile test", ex);
            }
        }

        private void btnProfileTest_Click(object sender, EventArgs e)
        {
            this.StartProfile(TestMethods.ProfileTest);
        }

        private void btnProfileCharge_Click(object sender, EventArgs e)
        {
            this.StartProfile(TestMethods.ProfileCharge);
        }

        private void StartProfile(TestMethods method)
        {
            if (!this.AnalyzerOnline()) return;
            // A fresh record with only StartTime set, passed to the analyzer for this one
            // analysis.
            ServiceRecord rec = new ServiceRecord();
            rec.StartTime = DateTime.Now;
            if (_c5100.AnalyseBattery(rec, method))
                this.UpdateStatus(method.ToString() + " started");
            else
                ErrorMessageForm.ShowError("Unable to start " + method.ToString(), "Battery Profiling");
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            // The script is told to stop before the station is reset. That first step runs even
            // when no analyzer is assigned.
            _script.StopProfileTest();
            if (_c5100 != null)
                _c5100.ResetStation();
            this.UpdateStatus("Battery profiling stopped");
        }
    }
}
