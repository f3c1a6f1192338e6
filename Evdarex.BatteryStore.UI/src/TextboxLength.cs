using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// A text box that takes at most Length characters.
    /// </summary>
    public class TextboxLength : TextBox
    {
        public int Length
        {
            get { return this.MaxLength; }
            set { this.MaxLength = value; }
        }
    }
}
