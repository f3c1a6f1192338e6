/*
 * Lets the user pick one of the serial ports found when the dialog is built and attach a C5100 on
 * it through the shared DeviceManager. The Connect button, Enter and a double-click on a port all
 * run one handler. That handler shows progress, reuses an analyzer already on the port or adds
 * one, and returns DialogResult.OK on success. On failure the dialog stays open with a message in
 * the status label.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.C5100.Communication;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Lists the serial ports and connects the C5100 on the port chosen; the main window then
    /// takes the analyzers from the DeviceManager.
    /// </summary>
    public class ConnectForm : Form
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private ListBox lstPorts;
        private Label lblStatus;

        public ConnectForm()
        {
            Label lblPorts = new Label();
            lblPorts.AutoSize = true;
            lblPorts.Location = new Point(12, 9);
            lblPorts.Text = "Serial port of the C5100";
            this.lstPorts = new ListBox();
            this.lstPorts.Location = new Point(12, 28);
            this.lstPorts.Size = new Size(260, 108);
            // The list is filled once, so a port plugged in after the dialog opens appears only in
            // a new dialog.
            this.lstPorts.Items.AddRange(CommPort.GetAllPortNames().ToArray());
            if (this.lstPorts.Items.Count > 0)
                this.lstPorts.SelectedIndex = 0;
            this.lstPorts.DoubleClick += new EventHandler(this.btnConnect_Click);
            this.lblStatus = new Label();
            this.lblStatus.Location = new Point(12, 142);
            this.lblStatus.Size = new Size(260, 30);
            // With no ports, SelectedItem stays null and Connect returns at once.
            this.lblStatus.Text = this.lstPorts.Items.Count > 0 ? "" : "No serial port found";
            Button btnConnect = new Button();
            btnConnect.Location = new Point(116, 178);
            btnConnect.Text = "Connect";
            btnConnect.Click += new EventHandler(this.btnConnect_Click);
            Button btnClose = new Button();
            btnClose.DialogResult = DialogResult.Cancel;
            btnClose.Location = new Point(197, 178);
            btnClose.Text = "Close";

            this.AcceptButton = btnConnect;
            this.CancelButton = btnClose;
            this.ClientSize = new Size(284, 213);
            this.Controls.AddRange(new Control[] { lblPorts, this.lstPorts, this.lblStatus, btnConnect, btnClose });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Connect C5100";
        }

        private void btnConnect_Click(object sender, EventArgs e)
        {
            string port = this.lstPorts.SelectedItem as string;
            if (port == null) return;
            this.lblStatus.Text = "Connecting to " + port + "...";
            this.Cursor = Cursors.WaitCursor;
            // Refresh paints the new text now, because the connect call below blocks the UI thread
            // until it returns.
            this.Refresh();
            C5100Analyzer c5100 = null;
            try
            {
                // A port already connected stays as it is.
                c5100 = DeviceManager.GetInstance().Find(port) ?? DeviceManager.GetInstance().Add(port, port);
            }
            catch (Exception error)
            {
                // A thrown error is logged and then ends in the same status message as a null
                // result.
                log.Error("Unable to connect to " + port, error);
            }
            this.Cursor = Cursors.Default;
            // Null means Add gave nothing or threw; the dialog then stays open for another try.
            if (c5100 != null)
                this.DialogResult = DialogResult.OK;
            else
                this.lblStatus.Text = "No C5100 answers on " + port;
        }
    }
}
