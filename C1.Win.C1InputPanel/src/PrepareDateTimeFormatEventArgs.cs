using System;
using System.Globalization;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Provides data for the PrepareDateTimeFormat event.
    /// </summary>
    public class PrepareDateTimeFormatEventArgs : EventArgs
    {
        DateTimeFormatInfo _dtFormat;

        /// <summary>
        /// Internal: only the control creates these. The object is passed by reference, so handlers
        /// change the format the control then uses.
        /// </summary>
        internal PrepareDateTimeFormatEventArgs(DateTimeFormatInfo dateTimeFormat)
        {
            _dtFormat = dateTimeFormat;
        }

        /// <summary>
        /// Gets a DateTimeFormatInfo object which defines a culture-specific datetime format.
        /// </summary>
        public DateTimeFormatInfo DateTimeFormat
        {
            get
            {
                return _dtFormat;
            }
        }
    }
}
