/*
 * Sets shared fonts and colours: an 18-point blue header, a 9-point body font, and a read-only
 * look that keeps that font but uses the system control background.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// The fonts and colours the screens share.
    /// </summary>
    public static class StylesHelper
    {
        private static readonly Color HeaderColor = Color.FromArgb(21, 66, 139);

        public static void SetHeaderFontStyle(Control control)
        {
            // Each call makes a new Font object.
            control.Font = new Font("Microsoft Sans Serif", 18F, FontStyle.Regular, GraphicsUnit.Point);
            control.ForeColor = HeaderColor;
        }

        public static void SetFontStyle(Control control)
        {
            control.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Regular, GraphicsUnit.Point);
        }

        public static void SetReadOnlyFontStyle(Control control)
        {
            SetFontStyle(control);
            // The system control colour makes the box look grey and inactive.
            control.BackColor = SystemColors.Control;
        }
    }
}
