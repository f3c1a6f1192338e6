using System;
using Evdarex.C5100.Communication;
using Evdarex.BatteryStore.DataAccess;

namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// A polled station status of the named analyzer.
    /// </summary>
    public class StationStatusEventArgs : EventArgs
    {
        public string ID;
        public StationStatus Status;

        public StationStatusEventArgs(string id, StationStatus status)
        {
            this.ID = id;
            this.Status = status;
        }
    }

    /// <summary>
    /// A finished test with its completed record.
    /// </summary>
    public class TestCompleteEventArgs : EventArgs
    {
        public string C5100_Id;
        public ServiceRecord Record;

        public TestCompleteEventArgs(string id, ServiceRecord rec)
        {
            this.C5100_Id = id;
            this.Record = rec;
        }
    }

    /// <summary>
    /// A report event (3D) from a station; device errors are negative.
    /// </summary>
    public class ReportEventArgs : EventArgs
    {
        public string ID;
        public int Station;
        public ErrorCodes EventCode;

        public ReportEventArgs(string id, int station, int eventCode)
        {
            this.ID = id;
            this.Station = station;
            this.EventCode = (ErrorCodes)eventCode;
        }
    }
}
