/*
 * Builds a form filled by one docked C1InputPanel and runs it. Each component goes through Add,
 * which appends it to the panel's Items and returns it with its own type, so its properties can be
 * set right away. AddRow puts an 80-wide caption label ahead of a 160-wide editor. Items are laid
 * out in the order they are added.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1InputPanel;

namespace InputPanelExample
{
    // Puts an input panel with its components on a form: the editors of an order, a navigator over
    // a small table in a collapsible group, a hosted WinForms control and a split button.
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            // Called before any control exists, so the form and the panel draw with visual styles.
            Application.EnableVisualStyles();
            Form form = new Form();
            form.Text = "Input panel";
            form.ClientSize = new System.Drawing.Size(460, 400);
            C1InputPanel panel = new C1InputPanel();
            panel.Dock = DockStyle.Fill;
            panel.Padding = new Padding(6);
            form.Controls.Add(panel);

            Add(panel, new InputGroupHeader()).Text = "Order";
            AddRow(panel, "Name", new InputTextBox());
            InputMaskedTextBox phone = AddRow(panel, "Phone", new InputMaskedTextBox());
            // In this mask, 9 is an optional digit and 0 is a required one.
            phone.Mask = "(999) 000-0000";
            InputNumericBox quantity = AddRow(panel, "Quantity", new InputNumericBox());
            quantity.Format = "n0";
            quantity.Value = 3;
            AddRow(panel, "Date", new InputDatePicker()).Value = DateTime.Today;
            AddRow(panel, "Time", new InputTimePicker()).Value = new TimeSpan(9, 30, 0);
            InputComboBox kind = AddRow(panel, "Kind", new InputComboBox());
            foreach (string text in new[] { "Battery", "Charger", "Cable" })
                kind.Items.Add(new InputOption(text));
            // Index 0 selects "Battery", the first option added above.
            kind.SelectedIndex = 0;

            DataTable table = new DataTable();
            table.Columns.Add("Model", typeof(string));
            foreach (string name in new[] { "C5100", "C5200", "C6000" })
                table.Rows.Add(name);
            InputGroupHeader stock = Add(panel, new InputGroupHeader());
            stock.Text = "Stock";
            stock.Collapsible = true;
            // The navigator and the Model box below share one DataTable, so stepping through its
            // three rows changes the model the box shows.
            Add(panel, new InputDataNavigator()).DataSource = table;
            InputTextBox model = AddRow(panel, "Model", new InputTextBox());
            model.DataSource = table;
            model.DataField = "Model";

            Add(panel, new InputGroupHeader()).Text = "Actions";
            LinkLabel details = new LinkLabel();
            details.Text = "Details";
            details.AutoSize = true;
            InputControlHost host = Add(panel, new InputControlHost(details));
            host.Break = BreakType.None;
            InputSplitButton save = Add(panel, new InputSplitButton());
            save.Text = "Save";
            save.Items.Add(new InputButton());
            save.Items[0].Text = "Save a copy";
            save.Items.Add(new InputSeparator());
            save.Items.Add(new InputButton());
            // This is index 2 because the separator took index 1.
            save.Items[2].Text = "Export";
            Application.Run(form);
        }

        private static T Add<T>(C1InputPanel panel, T component) where T : InputComponent
        {
            panel.Items.Add(component);
            return component;
        }

        private static T AddRow<T>(C1InputPanel panel, string caption, T editor) where T : InputComponent
        {
            InputLabel label = Add(panel, new InputLabel());
            label.Text = caption;
            label.Width = 80;
            // BreakType.None keeps the editor added next on the label's row.
            label.Break = BreakType.None;
            // The chained assignment gives the label and the editor the same padding.
            label.Padding = editor.Padding = new Padding(2);
            Add(panel, editor).Width = 160;
            return editor;
        }
    }
}
