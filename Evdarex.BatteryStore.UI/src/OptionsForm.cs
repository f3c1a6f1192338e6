/*
 * Builds the Options dialog from the Preferences table. For each setting it picks an editor by the
 * setting's current value: a check box for a bool, a drop-down for a setting with choices, or a
 * text box otherwise. These go in a two-column grid beside a battery model update page. OK reads
 * the editors back in the same order and converts each value to its setting's type, saving only if
 * all of them convert. Closing is refused while the update control says it cannot close.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Evdarex.BatteryStore.UI.Properties;
using Evdarex.BatteryStore.UI.TabPages;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// The Options dialog: site information, preferences and the battery model update.
    /// </summary>
    public class OptionsForm : Form
    {
        /// <summary>
        /// The settings edited on the Preferences page, with their captions and, for a setting
        /// that holds the index of a choice, the choices.
        /// </summary>
        private static readonly object[,] Preferences = {
            { "LogoPath", "Report logo file", null },
            { "PrintMode", "Print test reports", new string[] { "Manually", "Automatically" } },
            { "DefaultReceiptPrinter", "Print receipts on", new string[] { "C5100 printer", "PC printer" } },
            { "DefaultPrinter", "PC printer", null },
            { "C5100Sound", "C5100 sound", null },
            { "DBBackupFrequency", "Database backup every (days, 0 = never)", null },
            { "DBBackupPath", "Database backup folder", null },
            { "MinChargeRating", "Lowest rating (mAh)", null },
            { "MaxChargeRating", "Highest rating (mAh)", null },
            { "Username", "Upload user name", null },
            { "Password", "Upload password", null },
            { "UpdateURL", "Battery model update folder", null } };

        private TabOptions tabOptions;
        private ModelUpdateControl modelUpdate;
        /// <summary>
        /// _editors[i] belongs to row i of Preferences, and btnOK_Click relies on that index to
        /// know which setting each editor writes.
        /// </summary>
        private Control[] _editors = new Control[Preferences.GetLength(0)];

        public OptionsForm()
        {
            this.tabOptions = new TabOptions();
            this.modelUpdate = new ModelUpdateControl();
            TableLayoutPanel preferences = new TableLayoutPanel();
            preferences.AutoScroll = true;
            preferences.ColumnCount = 2;
            preferences.RowCount = _editors.Length + 1;
            for (int i = 0; i < _editors.Length; i++)
            {
                string name = (string)Preferences[i, 0];
                string[] choices = (string[])Preferences[i, 2];
                // Each name in the first column must be a defined setting, or the settings indexer
                // throws here.
                object value = Settings.Default[name];
                Label label = new Label();
                label.AutoSize = true;
                label.Anchor = AnchorStyles.Left;
                label.Text = (string)Preferences[i, 1];
                // The value's runtime type is checked before the choices, so a bool setting gets a
                // check box even if choices were listed.
                if (value is bool)
                {
                    CheckBox check = new CheckBox();
                    check.Checked = (bool)value;
                    _editors[i] = check;
                }
                else if (choices != null)
                {
                    ComboBox combo = new ComboBox();
                    combo.DropDownStyle = ComboBoxStyle.DropDownList;
                    combo.Items.AddRange(choices);
                    // A stored index past the end is clamped; for example, 5 with two choices
                    // selects index 1. The cast needs an int setting.
                    combo.SelectedIndex = Math.Min((int)value, choices.Length - 1);
                    _editors[i] = combo;
                }
                else
                {
                    TextBox text = new TextBox();
                    // Formatting with CurrentCulture matches the culture btnOK_Click uses to parse
                    // the text back.
                    text.Text = Convert.ToString(value, CultureInfo.CurrentCulture);
                    text.UseSystemPasswordChar = name == "Password";
                    _editors[i] = text;
                }
                _editors[i].Width = 300;
                preferences.Controls.Add(label, 0, i);
                preferences.Controls.Add(_editors[i], 1, i);
            }
            this.tabOptions.Dock = DockStyle.Fill;
            this.tabOptions.AddPage("Preferences", preferences);
            this.tabOptions.AddPage("Battery Models", this.modelUpdate);

            Button btnOK = new Button();
            btnOK.Text = "OK";
            btnOK.Click += new EventHandler(this.btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.Height = 34;
            // Right-to-left flow puts the first control, Cancel, at the far right, with OK to its
            // left.
            buttons.Controls.AddRange(new Control[] { btnCancel, btnOK });

            this.CancelButton = btnCancel;
            this.ClientSize = new Size(800, 500);
            this.Controls.Add(this.tabOptions);
            this.Controls.Add(buttons);
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Options";
            // FormClosing runs for OK, Cancel and the title-bar close, so the update check covers
            // each way out.
            this.FormClosing += new FormClosingEventHandler(this.OptionsForm_FormClosing);
        }

        /// <summary>
        /// Saves the preferences; a value that is not of its setting's type keeps the dialog open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < _editors.Length; i++)
            {
                string name = (string)Preferences[i, 0];
                try
                {
                    // Check boxes store a bool and combo boxes the selected index; text is
                    // converted to the type the setting declares.
                    if (_editors[i] is CheckBox)
                        Settings.Default[name] = ((CheckBox)_editors[i]).Checked;
                    else if (_editors[i] is ComboBox)
                        Settings.Default[name] = ((ComboBox)_editors[i]).SelectedIndex;
                    else
                        Settings.Default[name] = Convert.ChangeType(_editors[i].Text, Settings.Default.Properties[name].PropertyType, CultureInfo.CurrentCulture);
                }
                catch (Exception)
                {
                    // For example, "abc" typed for a numeric setting fails the conversion and is
                    // reported with that setting's caption.
                    ErrorMessageForm.ShowError(Preferences[i, 1] + ": not a valid value", "Options");
                    _editors[i].Focus();
                    // DialogResult stays unset, so the dialog remains open. Settings assigned
                    // earlier in the loop keep their new values in memory but are not saved.
                    return;
                }
            }
            Settings.Default.Save();
            this.DialogResult = DialogResult.OK;
        }

        private void OptionsForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.modelUpdate.CanClose())
            {
                ErrorMessageForm.ShowInfo("Battery models are being updated", "Options");
                // Cancelling keeps the dialog open even after OK or Cancel has set DialogResult.
                e.Cancel = true;
            }
        }
    }
}
