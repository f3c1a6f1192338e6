using System;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// This EventArgs class is used for SpinClick event of InputNavigator class.
    /// </summary>
    /// <include file='codegen/XmlDocs/SpinButtonClickEventArgs.xml' path='doc/member[@name="T:SpinButtonClickEventArgs"]/*' />
    public class SpinButtonClickEventArgs : EventArgs
    {
        /// <summary>
        /// Signed step between row indexes; for example -1 moves to the previous row and 1 to the
        /// next.
        /// </summary>
        private int _delta;
        /// <summary>
        /// False by default; a handler sets true to mark the spin click as handled by user code.
        /// </summary>
        private bool _handled;

        /// <summary>
        /// Initializes a new instance of a SpinButtonClickEventArgs class.
        /// </summary>
        /// <param name="delta">The delta value indicating the difference between the new index and the old index of the current row.</param>
        public SpinButtonClickEventArgs(int delta)
        {
            // Delta is taken as given; no range check is made against the row count.
            _delta = delta;
        }

        /// <summary>
        /// The delta value indicating the difference between the new index and the old index of the current row.
        /// </summary>
        /// <include file='codegen/XmlDocs/SpinButtonClickEventArgs.xml' path='doc/member[@name="P:SpinButtonClickEventArgs.Delta"]/*' />
        public int Delta
        {
            get { return _delta; }
        }

        /// <summary>
        /// The value indicating whether the SpinButtonClick event has already been handled by user. 
        /// </summary>
        /// <include file='codegen/XmlDocs/SpinButtonClickEventArgs.xml' path='doc/member[@name="P:SpinButtonClickEventArgs.Handled"]/*' />
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
    }
}
