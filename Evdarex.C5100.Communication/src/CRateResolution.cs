using System;

namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Enum describing the C-Rate resolution
    /// </summary>
    public enum CRateResolution
    {
        /// <summary>
        /// Standard 1.0C, 0.1A
        /// </summary>
        Standard = 0,

        /// <summary>
        /// 0.01C,0.001
        /// </summary>
        Fine = 1
    }
}
