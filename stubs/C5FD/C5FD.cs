// Stand-in for C5FD.exe, the C5100 firmware download tool (another program, not had here), which
// BatteryStore starts from its folder and waits for. It carries no firmware image: Download asks the
// analyzer on the chosen serial port to take one (command 1C), and the analyzer stand-in then
// reports its new firmware version.
using System;
using System.Drawing;
using System.Windows.Forms;
using Evdarex.C5100.Communication;

namespace C5FD
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Form form = new Form { Text = "C5100 Firmware Download", ClientSize = new Size(284, 190), FormBorderStyle = FormBorderStyle.FixedDialog };
            ListBox ports = new ListBox { Location = new Point(12, 12), Size = new Size(260, 95) };
            ports.Items.AddRange(CommPort.GetAllPortNames().ToArray());
            Label status = new Label { Location = new Point(12, 112), Size = new Size(260, 36), Text = "Serial port of the C5100" };
            Button download = new Button { Location = new Point(116, 155), Text = "Download" };
            Button close = new Button { Location = new Point(197, 155), Text = "Close" };
            download.Click += delegate
            {
                string port = ports.SelectedItem as string;
                if (port == null) return;
                using (C5100 c5100 = new C5100())
                {
                    bool ok = c5100.Connect(port) && c5100.Ping() && c5100.StartFirmwareDownload(1);
                    status.Text = ok ? "Firmware downloaded to the C5100 on " + port : "No C5100 answers on " + port;
                }
            };
            close.Click += delegate { form.Close(); };
            form.Controls.AddRange(new Control[] { ports, status, download, close });
            Application.Run(form);
        }
    }
}
