using System;
using System.Globalization;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Provides data for the PrepareNumberFormat event.
    /// </summary>
    public class PrepareNumberFormatEventArgs : EventArgs
    {
        NumberFormatInfo _numberFormat;

        /// <summary>
        /// Internal constructor; handlers get the same NumberFormatInfo the control formats with,
        /// so changes to it take effect.
        /// </summary>
        internal PrepareNumberFormatEventArgs(NumberFormatInfo nf)
        {
            _numberFormat = nf;
        }

        /// <summary>
        /// Gets a NumberFormatInfo object which defines a culture-specific number format.
        /// </summary>
        public NumberFormatInfo NumberFormat
        {
            get
            {
                return _numberFormat;
            }
        }
    }
}
