/*
 * Builds a fixed-size dialog by hand. It shows the product name, the version with the company
 * under it, and a text box holding the product key from the application settings. OK trims the
 * entered key, saves it to the settings store and returns DialogResult.OK. Cancel returns
 * DialogResult.Cancel and leaves the settings unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evdarex.BatteryStore.UI.Properties;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Product, version and the product key of this station.
    /// </summary>
    public class AboutBoxForm : Form
    {
        private TextBox txtProductKey;

        public AboutBoxForm()
        {
            Version version = new Version(Application.ProductVersion);
            Label lblProduct = new Label();
            lblProduct.AutoSize = true;
            lblProduct.Font = new Font("Microsoft Sans Serif", 14F);
            lblProduct.Location = new Point(12, 12);
            lblProduct.Text = Application.ProductName;
            Label lblVersion = new Label();
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(14, 46);
            // The \n puts the company on a second line under the version.
            lblVersion.Text = String.Format("Version {0}.{1}.{2}\n{3}", version.Major, version.Minor, version.Build, Application.CompanyName);
            Label lblKey = new Label();
            lblKey.AutoSize = true;
            lblKey.Location = new Point(14, 92);
            lblKey.Text = "Product key";
            this.txtProductKey = new TextBox();
            this.txtProductKey.Location = new Point(100, 89);
            this.txtProductKey.Size = new Size(260, 20);
            this.txtProductKey.Text = Settings.Default.ProductKey;
            Button btnOK = new Button();
            btnOK.Location = new Point(204, 124);
            btnOK.Text = "OK";
            // OK uses a handler instead of a preset DialogResult so the key is saved before the
            // dialog returns.
            btnOK.Click += new EventHandler(this.btnOK_Click);
            Button btnCancel = new Button();
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(285, 124);
            btnCancel.Text = "Cancel";

            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.ClientSize = new Size(372, 160);
            this.Controls.AddRange(new Control[] { lblProduct, lblVersion, lblKey, this.txtProductKey, btnOK, btnCancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "About " + Application.ProductName;
        }

        /// <summary>
        /// Keeps the product key entered; the main window checks it when the box closes.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Trimming keeps pasted leading or trailing spaces out of the stored key.
            Settings.Default.ProductKey = this.txtProductKey.Text.Trim();
            // Without Save, the new key would last only until the program exits.
            Settings.Default.Save();
            this.DialogResult = DialogResult.OK;
        }
    }
}
