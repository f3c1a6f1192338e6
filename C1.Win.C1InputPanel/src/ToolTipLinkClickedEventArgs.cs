using System;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// This EventArgs class is used for LinkClicked event of C1InputToolTip class.
    /// </summary>
    public class ToolTipLinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// All three values are set once in the constructor and exposed read-only.
        /// </summary>
        private MouseButtons _button;
        private string _hRef;
        private string _target;

        /// <summary>
        /// Initializes a new instance of a ToolTipLinkClickedEventArgs class.
        /// </summary>
        /// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
        /// <param name="hRef">Clicked hypertext reference.</param>
        /// <param name="target">Clicked link target.</param>
        public ToolTipLinkClickedEventArgs(MouseButtons button, string hRef, string target)
        {
            // Unlike LinkClickedEventArgs, no mouse location is kept for tooltip link clicks.
            _button = button;
            // hRef and target are stored as passed; null or empty strings are not checked.
            _hRef = hRef;
            _target = target;
        }

        /// <summary>
        /// One of the MouseButtons values indicating which mouse button was pressed.
        /// </summary>
        public MouseButtons Button
        {
            get { return _button; }
        }

        /// <summary>
        /// Clicked hypertext reference.
        /// </summary>
        public string HRef
        {
            get { return _hRef; }
        }

        /// <summary>
        /// Clicked link target.
        /// </summary>
        public string Target
        {
            get { return _target; }
        }
    }
}
