using System.Windows.Forms;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// Text boxes that edit SiteInfo properties, one box for each property named in the first
    /// column of fields.
    /// </summary>
    internal static class SiteFieldBoxes
    {
        /// <summary>
        /// Shows the site's fields; a null site clears the boxes.
        /// </summary>
        internal static void Show(SiteInfo site, string[,] fields, TextBox[] boxes)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                boxes[i].Text = site == null ? "" : (string)typeof(SiteInfo).GetProperty(fields[i, 0]).GetValue(site, null);
            }
        }

        internal static void Store(SiteInfo site, string[,] fields, TextBox[] boxes)
        {
            for (int i = 0; i < boxes.Length; i++)
            {
                typeof(SiteInfo).GetProperty(fields[i, 0]).SetValue(site, boxes[i].Text, null);
            }
        }
    }
}
