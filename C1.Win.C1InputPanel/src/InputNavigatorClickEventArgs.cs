using System;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// This EventArgs class is used for Click event of InputNavigator class.
    /// </summary>
    public class InputNavigatorClickEventArgs : EventArgs
    {
        /// <summary>
        /// Read-only after creation so every handler sees the same button.
        /// </summary>
        private InputNavigatorButton _button;
        /// <summary>
        /// Starts false; a handler sets it to true to tell the navigator the click is dealt with.
        /// </summary>
        private bool _handled;

        /// <summary>
        /// Initializes a new instance of an InputNavigatorClickEventArgs class.
        /// </summary>
        /// <param name="button">The InputNavigatorButton object which was clicked.</param>
        public InputNavigatorClickEventArgs(InputNavigatorButton button)
        {
            _button = button;
        }

        /// <summary>
        /// InputNavigatorButton which was clicked.
        /// </summary>
        public InputNavigatorButton Button
        {
            get { return _button; }
        }

        /// <summary>
        /// The value indicating whether the button click event has already been handled by user. 
        /// </summary>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
    }
}
