using System;
using System.Windows.Forms;
using C1.Win.C1InputPanel;

namespace InputPanelExample
{
    // Puts an input panel with its editing components on a form.
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "Input panel";
            form.ClientSize = new System.Drawing.Size(420, 320);
            C1InputPanel panel = new C1InputPanel();
            panel.Dock = DockStyle.Fill;
            panel.Padding = new Padding(6);
            form.Controls.Add(panel);

            panel.Items.Add(new InputGroupHeader());
            panel.Items[0].Text = "Order";
            AddRow(panel, "Name", new InputTextBox());
            InputMaskedTextBox phone = new InputMaskedTextBox();
            phone.Mask = "(999) 000-0000";
            AddRow(panel, "Phone", phone);
            InputNumericBox quantity = new InputNumericBox();
            quantity.Format = "n0";
            quantity.Value = 3;
            AddRow(panel, "Quantity", quantity);
            InputDatePicker date = new InputDatePicker();
            date.Value = DateTime.Today;
            AddRow(panel, "Date", date);
            InputTimePicker time = new InputTimePicker();
            time.Value = new TimeSpan(9, 30, 0);
            AddRow(panel, "Time", time);
            InputComboBox kind = new InputComboBox();
            kind.Items.Add(new InputOption("Battery"));
            kind.Items.Add(new InputOption("Charger"));
            kind.Items.Add(new InputOption("Cable"));
            kind.SelectedIndex = 0;
            AddRow(panel, "Kind", kind);
            Application.Run(form);
        }

        private static void AddRow(C1InputPanel panel, string caption, InputComponent editor)
        {
            InputLabel label = new InputLabel();
            label.Text = caption;
            label.Width = 80;
            label.Break = BreakType.None;
            panel.Items.Add(label);
            panel.Items.Add(editor);
            editor.Width = 160;
        }
    }
}
