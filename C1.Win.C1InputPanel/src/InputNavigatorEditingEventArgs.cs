using System;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// Carries only the row index; there is no Handled flag, so handlers cannot cancel editing
    /// through these arguments.
    /// </summary>
    public class InputNavigatorEditingEventArgs : EventArgs
    {
        private int _rowIndex;

        /// <summary>
        /// Initializes a new instance of an InputNavigatorEditingEventArgs class.
        /// </summary>
        /// <param name="rowIndex">A zero-based index of the row being edited.</param>
        public InputNavigatorEditingEventArgs(int rowIndex)
        {
            _rowIndex = rowIndex;
        }

        /// <summary>
        /// A zero-based index of the row being edited.
        /// </summary>
        public int RowIndex
        {
            get { return _rowIndex; }
        }
    }
}
