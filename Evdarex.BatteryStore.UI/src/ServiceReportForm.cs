/*
 * Displays a test record's service report as read-only monospaced text. Setting Record writes the
 * report to a temporary text file, loads it into the text box with line endings made uniform, and
 * deletes the file again.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Shows the service report of one test record.
    /// </summary>
    public class ServiceReportForm : Form
    {
        private TextBox txtReport;
        private ServiceRecord _record;

        public ServiceReportForm()
        {
            this.txtReport = new TextBox();
            this.txtReport.Dock = DockStyle.Fill;
            this.txtReport.Font = new Font(FontFamily.GenericMonospace, 9F);
            this.txtReport.Multiline = true;
            this.txtReport.ReadOnly = true;
            this.txtReport.ScrollBars = ScrollBars.Both;
            this.ClientSize = new Size(640, 600);
            this.Controls.Add(this.txtReport);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The record whose report is shown: setting it renders the report.
        /// </summary>
        public ServiceRecord Record
        {
            get { return _record; }
            set
            {
                // Assigning renders at once, so the value must not be null: ShowReport reads its
                // ServiceID.
                _record = value;
                this.ShowReport();
            }
        }

        private void ShowReport()
        {
            this.Text = "Test Report " + _record.ServiceID.ToString();
            string file = Path.GetTempFileName();
            try
            {
                new ServiceReportBL().SaveAsServiceReport(_record, file, C1.C1Report.FileFormatEnum.Text);
                // CRLF pairs first become LF, then every LF becomes CRLF, so "a\nb\r\nc" turns
                // into "a\r\nb\r\nc". The multiline TextBox breaks lines only at CRLF.
                this.txtReport.Text = File.ReadAllText(file).Replace("\r\n", "\n").Replace("\n", "\r\n");
                // Puts the caret at the start with nothing selected, so the whole text isn't shown
                // highlighted.
                this.txtReport.Select(0, 0);
            }
            finally
            {
                // Runs even when saving or reading throws, so the temporary file is not left
                // behind.
                File.Delete(file);
            }
        }
    }
}
