namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// The commands of a battery profiling script.
    /// </summary>
    public enum ScriptCommandSet
    {
        Initialize,
        Charge,
        Discharge,
        Frequency,
        Test,
        GetRawData,
        GetImpedance,
        Rest,
        Finish,
        GetDischargeTime
    }
}
