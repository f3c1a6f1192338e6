namespace Evdarex.C5100.Communication
{
    /// <summary>
    /// Enumeration specifying all the commands that the C5100 supports
    /// </summary>
    public enum C5100Command
    {
        /// <summary>
        /// Enables/disables debug messages to be sent via serial port
        /// </summary>
        EnableDebugMessage = 0,

        /// <summary>
        /// Gets ccode from a chosen index from the adapter ( ccode meaning C-Code )
        /// </summary>
        ReadAdapterCCode = 3,

        /// <summary>
        /// Sets ccode to a chosen index from the adapter
        /// </summary>
        SetAdapterCCode = 4,

        /// <summary>
        /// Sends keyboard command to the C5100
        /// </summary>
        SendKeyboardCommand = 6,

        /// <summary>
        /// Sets the index for the active ccode
        /// </summary>
        SetActiveCCode = 7,

        /// <summary>
        /// Gets the index for the active CCode
        /// </summary>
        ReadActiveCCode = 8,

        /// <summary>
        /// Gets the class information of the current step of each station
        /// </summary>
        GetStationStatus = 9,

        /// <summary>
        /// Sets the clock of the C5100
        /// </summary>
        SetTime = 10,

        /// <summary>
        /// Get the current LCD display per station
        /// </summary>
        ReadDisplayData = 11,

        /// <summary>
        /// Gets the information for the current setup
        /// </summary>
        ReadCurrentSetup = 12,

        /// <summary>
        /// Sets the interval for logging the data to C5100
        /// </summary>
        SetStationDataLogging = 20,

        /// <summary>
        /// Checks to see if the battery is properly conected
        /// </summary>
        GetBatteryReadyStatus = 21,

        /// <summary>
        /// Checks to see if battery is connected
        /// </summary>
        GetBatteryPresentStatus = 22,

        /// <summary>
        /// Gets the type of adapter present  by station
        /// </summary>
        GetAvailableAdapterSetups = 23,

        /// <summary>
        /// Gets the adapter unique ID number
        /// </summary>
        GetAdapterPresentStatus = 24,

        /// <summary>
        /// Unimplemented command
        /// </summary>
        StartFirmwareDownload = 28,

        /// <summary>
        /// Resets the C5100 unit
        /// </summary>
        ResetUnit = 33,

        /// <summary>
        /// Resets the status of the station
        /// </summary>
        ResetStation = 34,

        /// <summary>
        /// Gets the firmware version of C5100 in XML format
        /// </summary>
        GetFirmwareVersion = 36,

        /// <summary>
        /// Gets the name of a specific CCode
        /// </summary>
        ReadAdapterCCodeName = 39,

        /// <summary>
        /// Sets the name of a specific CCode
        /// </summary>
        WriteAdapterCCodeName = 40,

        /// <summary>
        /// Checks if a station is in final report mode
        /// </summary>
        GetReportStatus = 60,

        /// <summary>
        /// Denotes a report is ready to be printed
        /// </summary>
        ReportEvent = 61,

        /// <summary>
        /// Manually removes the adapter
        /// </summary>
        ForceRemoveAdapter = 75,

        /// <summary>
        /// Manually removes the batter
        /// </summary>
        ForceRemoveBattery = 76,

        /// <summary>
        /// Manually ends a step
        /// </summary>
        ForceEndStep = 77,

        /// <summary>
        /// Forces a complete
        /// </summary>
        ForceGotoFinishStep = 78,

        /// <summary>
        /// Enables/disables data stream
        /// </summary>
        EnableStream = 79,

        /// <summary>
        /// Unimplemented command
        /// </summary>
        SetStream = 80,

        /// <summary>
        /// Unimplemented command
        /// </summary>
        DataStream = 81,

        /// <summary>
        /// Enables/disables event logging
        /// </summary>
        EnableEventLogging = 88,

        /// <summary>
        /// Unimplemented command
        /// </summary>
        OhmTestResultDump = 94,

        /// <summary>
        /// Resets the serial numbers and other information for the serial number portion of memory
        /// </summary>
        ResetAnalyzerNVRAM = 97,

        /// <summary>
        /// Gets any one of a list of strings saved in C5100 storage
        /// </summary>
        GetAnalyzerString = 98,

        /// <summary>
        /// Sets any one of a list of strings saved in C5100 storage
        /// </summary>
        SetAnalyzerString = 99,

        /// <summary>
        /// Sets the printer mode
        /// </summary>
        SetPrintMode = 101,

        /// <summary>
        /// Gets the printer status
        /// </summary>
        GetPrinterStatus = 102,

        /// <summary>
        /// Prints all the report for a single station
        /// </summary>
        PrintReceipt = 103,

        /// <summary>
        /// Enables/disables sounds that notify transition from one station to another
        /// </summary>
        EnableSound = 105,

        /// <summary>
        /// Retrieves results of the most recently tested ( see GetStationStatus )
        /// </summary>
        GetTestResult = 106,

        /// <summary>
        /// Gets the QuickSort range of a station
        /// </summary>
        GetQuickSortRange = 108,

        /// <summary>
        /// Gets the QuickSort Model's capacity
        /// </summary>
        GetQSMSModelCapacity = 114,

        /// <summary>
        /// Codes 210 to 254 appear in no case of the int, DateTime or index overloads, so only the
        /// string constructor builds them. Every code is sent as two hex digits of a byte, so
        /// values must stay within 0 to 255, and changing a value changes the code on the wire.
        /// </summary>
        InitializeQBProfileTest = 210,

        GetQBPTData = 211,

        GetImpedanceData = 212,

        GetDischargeTime = 213,

        GetChargeLog = 214,

        StartProfileTest = 215,

        RemoveQSMSMatrix = 219,

        GetQSMSMatrix = 220,

        SetQSMSMatrix = 221,

        /// <summary>
        /// The highest code here; the header sends it as "FE".
        /// </summary>
        SetFrequency = 254
    }
}
