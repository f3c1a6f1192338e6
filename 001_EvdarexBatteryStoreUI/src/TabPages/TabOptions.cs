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
    }
}
