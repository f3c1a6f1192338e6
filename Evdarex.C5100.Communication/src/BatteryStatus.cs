/*
 * Two states for whether a battery is detected in a station.
 */
namespace Evdarex.C5100.Communication
{
    public enum BatteryStatus
    {
        Absent,
        Present
    }
}
