/*
 * Shows one analyzer as a coloured square plus a status line. The square is green with "Online on"
 * and the port when the analyzer reports Online, and red with "Offline" otherwise. Setting C5100
 * moves the status-change subscription from the old analyzer to the new one and repaints at once.
 * Later events arrive on other threads and are passed to the UI thread with BeginInvoke. Creating
 * the handle repaints once more, so a state set before the control existed still appears.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// One analyzer in the "C5100 Status" tab: its name, port and whether it is online.
    /// </summary>
    public class C5100LinkControl : UserControl
    {
        private C5100Analyzer _c5100;
        private PictureBox picStatus;
        private Label lblName;
        private Label lblStatus;

        public C5100LinkControl()
        {
            this.picStatus = new PictureBox();
            this.picStatus.Location = new Point(15, 3);
            this.picStatus.Size = new Size(70, 70);
            this.lblName = new Label();
            this.lblName.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Bold);
            this.lblName.Location = new Point(3, 78);
            this.lblName.Size = new Size(150, 18);
            this.lblStatus = new Label();
            this.lblStatus.Location = new Point(3, 98);
            this.lblStatus.Size = new Size(150, 32);
            this.Controls.AddRange(new Control[] { this.picStatus, this.lblName, this.lblStatus });
            this.Size = new Size(159, 132);
        }

        public string DeviceName
        {
            get { return this.lblName.Text; }
            set { this.lblName.Text = value; }
        }

        /// <summary>
        /// The analyzer shown; its online state is followed from then on.
        /// </summary>
        public C5100Analyzer C5100
        {
            get { return _c5100; }
            set
            {
                // Unsubscribing keeps the replaced analyzer from holding this control and
                // repainting it.
                if (_c5100 != null)
                    _c5100.C5OnlineStatusChangedEvent -= new C5100Analyzer.OnlineStatusChangedEventHandler(_c5100_C5OnlineStatusChangedEvent);
                _c5100 = value;
                if (_c5100 != null)
                    _c5100.C5OnlineStatusChangedEvent += new C5100Analyzer.OnlineStatusChangedEventHandler(_c5100_C5OnlineStatusChangedEvent);
                // A null value shows Offline with no port.
                this.ShowOnlineStatus();
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            this.ShowOnlineStatus();
        }

        /// <summary>
        /// Raised on the analyzer's scanner or watchdog thread.
        /// </summary>
        private void _c5100_C5OnlineStatusChangedEvent(object sender, EventArgs e)
        {
            // BeginInvoke throws before a window handle exists, so the event is dropped then;
            // OnHandleCreated later shows the current state.
            if (this.IsHandleCreated)
                this.BeginInvoke(new MethodInvoker(this.ShowOnlineStatus));
        }

        private void ShowOnlineStatus()
        {
            bool online = _c5100 != null && _c5100.CommStatus == OnlineStatus.Online;
            this.picStatus.BackColor = online ? Color.LimeGreen : Color.Firebrick;
            // For example, an online analyzer on COM3 reads "Online on COM3", and no analyzer
            // reads just "Offline".
            this.lblStatus.Text = (online ? "Online" : "Offline") + (_c5100 == null ? "" : " on " + _c5100.CommPort);
        }
    }
}
