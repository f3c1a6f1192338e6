using System;

namespace Evdarex.BatteryStore.UI
{
    /// <summary>
    /// A status message from a screen, for the main window's status bar.
    /// </summary>
    public class StatusLogEventArgs : EventArgs
    {
        /// <summary>
        /// Name of the screen that sent the message.
        /// </summary>
        public string Name;
        /// <summary>
        /// Message.
        /// </summary>
        public string Message;

        public StatusLogEventArgs(string name, string message)
        {
            this.Name = name;
            this.Message = message;
        }
    }
}
