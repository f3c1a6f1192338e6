using System;

namespace Evdarex.BatteryStore.BL
{
    /// <summary>
    /// Class contains the profile test state change event arguments.
    /// </summary>
    public class ProfileTestStatusEventArgs : EventArgs
    {
        /// <summary>
        /// New profile test status ID.
        /// </summary>
        public string ID;
        /// <summary>
        /// New profile test status.
        /// </summary>
        public int Status;
        /// <summary>
        /// Message.
        /// </summary>
        public string Message;

        /// <summary>
        /// Values are stored as given, without checks, so id and msg may be null.
        /// </summary>
        public ProfileTestStatusEventArgs(string id, int status, string msg)
        {
            this.ID = id;
            this.Status = status;
            this.Message = msg;
        }
    }
}
