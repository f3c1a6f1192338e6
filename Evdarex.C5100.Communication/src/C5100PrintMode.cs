using System.Linq;

namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Enumerations describing the printing modes
    /// </summary>
    public enum C5100PrintMode
    {
        /// <summary>
        /// No printing
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// Manual printing from C5100
        /// </summary>
        Standalone_Manual = 1,

        /// <summary>
        /// Automatic printing from C5100 machine once a test as completed
        /// </summary>
        Standalone_Auto = 2,

        /// <summary>
        /// Manual printing via PC with macrotel printer attached
        /// </summary>
        PC_Manual = 3,

        /// <summary>
        /// Automatic printing via PC with macrotel printerattached when a 
        /// test is completed
        /// </summary>
        PC_Auto = 4
    }
}
