using System.Drawing;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Edits the site fields that the C5100 prints at the head and foot of its receipts.
    /// </summary>
    public class C5100PrinterSetup : UserControl
    {
        /// <summary>
        /// SiteInfo properties in the order C5100Analyzer.SetPrinterConfiguration sends them, with
        /// their captions.
        /// </summary>
        private static readonly string[,] Fields = {
            { "SiteName", "Site Name" }, { "CompanyName", "Company" }, { "Phone", "Phone" },
            { "Street", "Street" }, { "City", "City" }, { "Province", "Province" },
            { "Website", "Website" }, { "CustomerMessage", "Message" }, { "CustomerTagline", "Tagline" } };

        private TextBox[] _textBoxes = new TextBox[Fields.GetLength(0)];

        public C5100PrinterSetup()
        {
            this.SuspendLayout();
            for (int i = 0; i < _textBoxes.Length; i++)
            {
                Label label = new Label();
                label.Location = new Point(3, 7 + i * 29);
                label.Size = new Size(95, 20);
                label.Text = Fields[i, 1];
                label.TextAlign = ContentAlignment.MiddleRight;
                _textBoxes[i] = new TextBox();
                _textBoxes[i].Location = new Point(101, 7 + i * 29);
                _textBoxes[i].Name = "txt" + Fields[i, 0];
                _textBoxes[i].Size = new Size(280, 20);
                _textBoxes[i].TabIndex = i;
                StylesHelper.SetFontStyle(label);
                StylesHelper.SetFontStyle(_textBoxes[i]);
                this.Controls.Add(label);
                this.Controls.Add(_textBoxes[i]);
            }
            this.Size = new Size(437, 281);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Shows the site's fields; a null site (no default site) clears them.
        /// </summary>
        public void LoadParameters(SiteInfo site)
        {
            SiteFieldBoxes.Show(site, Fields, _textBoxes);
        }

        /// <summary>
        /// Writes the fields on screen into the site and saves it to the database.
        /// </summary>
        public void SaveParameters(SiteInfo site)
        {
            SiteFieldBoxes.Store(site, Fields, _textBoxes);
            new SiteInformationBL().SaveToDatabase(site);
        }
    }
}
