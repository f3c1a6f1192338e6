using System;

namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Enum defining the type of battery that can be configured
    /// </summary>
    public enum BatteryTypes
    {
        /// <summary>
        /// Nickel Cadmium battery
        /// </summary>
        NiCd = 1,

        /// <summary>
        /// Nickel Metal Hydride Battery
        /// </summary>
        NiMH = 2,

        /// <summary>
        /// Lead Acid Battery
        /// </summary>
        SLA = 3,

        /// <summary>
        /// Lithium Ion Battery
        /// </summary>
        LiIon = 4
    }
}
