/*
 * A fixed-size modal dialog with a prompt, one text box preloaded with the initial text, and OK
 * and Cancel buttons. The caller shows it with ShowDialog, checks for DialogResult.OK, then reads
 * InputString.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Asks the user for one line of text.
    /// </summary>
    public class StringInputForm : Form
    {
        private Label lblPrompt;
        private TextBox txtInput;
        private Button btnOK;
        private Button btnCancel;

        public StringInputForm(string prompt, string initialText, string caption)
        {
            this.lblPrompt = new Label();
            this.txtInput = new TextBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.lblPrompt.AutoSize = true;
            this.lblPrompt.Location = new Point(12, 12);
            this.lblPrompt.Text = prompt;
            this.txtInput.Location = new Point(12, 32);
            this.txtInput.Size = new Size(360, 20);
            this.txtInput.Text = initialText;
            // With DialogResult set on the buttons, a click closes the modal form and ShowDialog
            // returns that result, so no click handlers are needed.
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(216, 64);
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(297, 64);
            this.btnCancel.Text = "Cancel";
            // Enter presses OK and Escape presses Cancel.
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(384, 100);
            this.Controls.AddRange(new Control[] { this.lblPrompt, this.txtInput, this.btnOK, this.btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = caption;
        }

        /// <summary>
        /// The text entered.
        /// </summary>
        public string InputString
        {
            // Read straight from the box, so the value is the text as it stands when read. It is
            // still there after the dialog closes, as long as the form is not disposed.
            get { return this.txtInput.Text; }
        }
    }
}
