using System;

namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Object containing the information about the surrent status of the station
    /// in the C5100 machine
    /// </summary>
    public struct StationStatus
    {
        /// <summary>
        /// A default instance reports zero for every field, including Program and Step.
        /// </summary>
        public int Program;
        public int Step;
        public int ChargeCount;
        public int DischargeCount;
        public int Capacity;
        public int State;
        public int Status;
    }
}
