/*
 * The site profiles screen, built in code: the stored sites are listed on the left, and twelve
 * text boxes on the right edit the selected one. The boxes are filled from and written back to
 * SiteInfo by reflection, using the property names in the first column of Fields. Every save,
 * delete or default change reloads the whole list from SiteInformationBL and reselects a site by
 * ID. Changing the selection shows the chosen site, and clearing it means the next Save creates a
 * new site.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Evdarex.BatteryStore.BL;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI.TabPages
{
    /// <summary>
    /// The site profiles: list, edit, save, delete and make one the default that tests and the
    /// C5100 printer use.
    /// </summary>
    public class SiteInfoControl : UserControl
    {
        /// <summary>
        /// SiteInfo properties edited here, with their captions.
        /// </summary>
        private static readonly string[,] Fields = {
            { "SiteName", "Site Name" }, { "CompanyName", "Company" }, { "Street", "Street" }, { "City", "City" },
            { "Province", "Province" }, { "Country", "Country" }, { "PostalCode", "Postal Code" }, { "Phone", "Phone" },
            { "Email", "Email" }, { "Website", "Website" }, { "CustomerMessage", "Message" }, { "CustomerTagline", "Tagline" } };

        private SiteInformationBL _siteBL = new SiteInformationBL();
        /// <summary>
        /// Replaced on each LoadSites; index i matches list item i, which is how SelectedSite finds
        /// the site.
        /// </summary>
        private SiteInfo[] _sites;
        private ListBox lstSites;
        /// <summary>
        /// One box per row of Fields (twelve), and box i edits the property named in Fields[i, 0].
        /// </summary>
        private TextBox[] _textBoxes = new TextBox[Fields.GetLength(0)];

        public SiteInfoControl()
        {
            this.SuspendLayout();
            this.lstSites = new ListBox();
            this.lstSites.Location = new Point(3, 3);
            this.lstSites.Size = new Size(150, 329);
            this.lstSites.SelectedIndexChanged += new EventHandler(this.lstSites_SelectedIndexChanged);
            this.Controls.Add(this.lstSites);
            for (int i = 0; i < _textBoxes.Length; i++)
            {
                Label label = new Label();
                // Rows are 27 pixels apart, with each label 3 pixels lower than its box so the
                // text lines up. The last box, row 11, sits at y 300.
                label.Location = new Point(158, 6 + i * 27);
                label.Size = new Size(75, 13);
                label.Text = Fields[i, 1];
                _textBoxes[i] = new TextBox();
                _textBoxes[i].Location = new Point(236, 3 + i * 27);
                _textBoxes[i].Size = new Size(220, 20);
                this.Controls.Add(label);
                this.Controls.Add(_textBoxes[i]);
            }
            string[] buttons = { "New", "Save", "Delete", "Set Default" };
            EventHandler[] handlers = { this.btnNew_Click, this.btnSave_Click, this.btnDelete_Click, this.btnDefault_Click };
            for (int i = 0; i < buttons.Length; i++)
            {
                Button button = new Button();
                // Four buttons 114 pixels apart, at x 3, 117, 231 and 345, below the
                // 329-pixel-high list.
                button.Location = new Point(3 + i * 114, 340);
                button.Size = new Size(108, 24);
                button.Text = buttons[i];
                button.Click += handlers[i];
                this.Controls.Add(button);
            }
            this.Size = new Size(459, 371);
            // The sites are read from the database in Load, not in the constructor.
            this.Load += new EventHandler(this.SiteInfoControl_Load);
            this.ResumeLayout(false);
        }

        private void SiteInfoControl_Load(object sender, EventArgs e)
        {
            this.LoadSites(0);
        }

        /// <summary>
        /// Lists the sites and selects the one with the ID given, else the first.
        /// </summary>
        private void LoadSites(int selectID)
        {
            _sites = _siteBL.GetAllSitesInfo();
            lstSites.Items.Clear();
            // Stays 0 when no ID matches, so LoadSites(0) selects the first site unless some site
            // has ID 0.
            int selected = 0;
            for (int i = 0; i < _sites.Length; i++)
            {
                lstSites.Items.Add(_sites[i].SiteName + (_sites[i].Default ? " (default)" : ""));
                if (_sites[i].ID == selectID) selected = i;
            }
            // Setting SelectedIndex raises SelectedIndexChanged, which fills the boxes. With no
            // sites the boxes are cleared directly.
            if (_sites.Length > 0)
                lstSites.SelectedIndex = selected;
            else
                this.ShowSite(null);
        }

        private SiteInfo SelectedSite
        {
            // A list index of -1, meaning nothing is selected, gives null, which Save treats as a
            // new site.
            get { return lstSites.SelectedIndex < 0 ? null : _sites[lstSites.SelectedIndex]; }
        }

        private void ShowSite(SiteInfo site)
        {
            SiteFieldBoxes.Show(site, Fields, _textBoxes);
        }

        private void lstSites_SelectedIndexChanged(object sender, EventArgs e)
        {
            this.ShowSite(this.SelectedSite);
        }

        private void btnNew_Click(object sender, EventArgs e)
        {
            // With nothing selected, the next Save adds a new site instead of overwriting one.
            lstSites.ClearSelected();
            this.ShowSite(null);
            _textBoxes[0].Focus();
        }

        /// <summary>
        /// Saves the fields to the selected site, or as a new site when none is selected.
        /// </summary>
        private void btnSave_Click(object sender, EventArgs e)
        {
            SiteInfo site = this.SelectedSite;
            if (site == null)
            {
                site = new SiteInfo();
                // An ID of -1 marks a site not yet stored.
                site.ID = -1;
            }
            SiteFieldBoxes.Store(site, Fields, _textBoxes);
            if (_siteBL.SaveToDatabase(site))
                this.LoadSites(site.ID);
            else
                ErrorMessageForm.ShowError("Unable to save site information", "Site Info");
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            SiteInfo site = this.SelectedSite;
            if (site == null) return;
            // The default site is refused before any question is asked.
            if (site.Default)
            {
                ErrorMessageForm.ShowError("The default site cannot be deleted", "Site Info");
                return;
            }
            if (ErrorMessageForm.ShowQuestion("Delete site " + site.SiteName + "?", "Site Info", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                if (!_siteBL.DeleteSite(site.ID))
                    ErrorMessageForm.ShowError("Unable to delete site", "Site Info");
                // The list is reloaded whether or not the delete succeeded.
                this.LoadSites(0);
            }
        }

        private void btnDefault_Click(object sender, EventArgs e)
        {
            SiteInfo site = this.SelectedSite;
            if (site == null) return;
            if (_siteBL.SetDefaultSite(site.ID))
                this.LoadSites(site.ID);
            else
                ErrorMessageForm.ShowError("Unable to set the default site", "Site Info");
        }
    }
}
