namespace Evdarex.BatteryStore.BL
{
    // These are the codes the C5100 analyzer sends: StationStatus.State and .Status in the 09 reply,
    // the error code in the 3D report event. The device stand-in sends the same numbers.
    // A station runs: EmptyAdapter/Idle, battery in: Ready/Idle, test started: BatteryToTest with
    // Status 1 (a test is running; the code names no member for it), test over: BatteryToTest with
    // COMPLETE_OK (or LOW_CHARGE, ERROR, ...), Enter pressed: TEST_COMPLETE, battery out:
    // EmptyAdapter. Names of the UI and the BL that mean the same device status share a value.

    public enum OnlineStatus
    {
        Offline = 0,
        Online = 1
    }

    /// <summary>
    /// Values follow the C5100KeyCommand that starts each method.
    /// </summary>
    public enum TestMethods
    {
        Idle = 0,
        Test = 1,
        Charge = 2,
        Cycle = 3,
        Discharge = 6,
        ProfileCharge = 8,
        ProfileTest = 9
    }

    public enum C5StationStatus
    {
        Idle = 0,
        NONE = Idle,
        Removed = 2,
        INSERT_BATTERY = Removed,
        UserInput = 3,
        LOW_CHARGE = UserInput,
        UserInputOK = 4,
        COMPLETE_OK = UserInputOK,
        UserInputCancel = 5,
        Fault = 6,
        ERROR = Fault,
        Interrupt = 7,
        TEST_ERROR = Interrupt,
        TEST_COMPLETE = 8,
        BATTERY_UNSUITABLE = 9
    }

    public enum StationStates
    {
        Empty = 0,
        System = 1,
        PreparingAdapter = 2,
        EmptyAdapter = 3,
        Ready = 4,
        BatteryToTest = 5
    }

    /// <summary>
    /// Device errors are negative. Any code at or below QSMS_FORMAT stops a test from starting.
    /// </summary>
    public enum ErrorCodes
    {
        OK = 0,
        TIMEOUT_ERROR = -1,
        QSMS_FORMAT = -2
    }
}
