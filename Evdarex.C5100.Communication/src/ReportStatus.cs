/*
 * Holds one station's program, step, charge and discharge counts and capacity.
 */
namespace Evdarex.C5100.Communication
{
    public struct ReportStatus
    {
        public int Station;
        public int Program;
        public int Step;
        public int ChargeCount;
        public int DischargeCount;
        public int Capacity;
    }
}
