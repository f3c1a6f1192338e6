/*
 * Opens a resizable window that shows BatteryStoreManual.txt from the Help folder beside the
 * executable, read-only and in a monospace font.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Shows the help manual that ships beside the program.
    /// </summary>
    public class HelpManualForm : Form
    {
        public HelpManualForm()
        {
            TextBox txtManual = new TextBox();
            txtManual.Dock = DockStyle.Fill;
            txtManual.Font = new Font(FontFamily.GenericMonospace, 9F);
            txtManual.Multiline = true;
            txtManual.ReadOnly = true;
            txtManual.ScrollBars = ScrollBars.Vertical;
            // A missing file makes ReadAllText throw from the constructor. Bare \n line ends
            // become \r\n, which a multiline TextBox needs to break lines.
            txtManual.Text = File.ReadAllText(Path.Combine(Path.Combine(Application.StartupPath, "Help"), "BatteryStoreManual.txt")).Replace("\n", "\r\n");
            txtManual.Select(0, 0);
            this.ClientSize = new Size(700, 520);
            this.Controls.Add(txtManual);
            this.Text = "BatteryStore Help";
        }
    }
}
