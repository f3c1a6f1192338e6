using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI.TabPages
{
    public partial class TabOptions : BaseUserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TabOptions"/> class.
        /// </summary>
        public TabOptions()
        {
            // Builds the vertical tab strip with its single "Site Info" page.
            InitializeComponent();
        }

        /// <summary>
        /// Adds a page below "Site Info" that shows the control.
        /// </summary>
        public void AddPage(string text, Control control)
        {
            C1.Win.C1Command.C1DockingTabPage page = new C1.Win.C1Command.C1DockingTabPage();
            page.Text = text;
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            this.c1Tab.Controls.Add(page);
        }
    }
}
