using System;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// This EventArgs class is used for PreviousError and NextError events of InputNavigator class.
    /// </summary>
    public class InputNavigatorErrorEventArgs : EventArgs
    {
        /// <summary>
        /// The button and exception are fixed at creation; only Handled can be changed by handlers.
        /// </summary>
        private InputNavigatorButton _btn;
        private Exception _ex;
        /// <summary>
        /// Defaults to false, so the exception is rethrown unless a handler opts out.
        /// </summary>
        private bool _handled;

        /// <summary>
        /// Initializes a new instance of an InputNavigatorErrorEventArgs class.
        /// </summary>
        /// <param name="button">The InputNavigatorButton object which caused this error.</param>
        /// <param name="exception">Exception which was raised while moving to previous or next error.</param>
        public InputNavigatorErrorEventArgs(InputNavigatorButton button, Exception exception)
        {
            _btn = button;
            // Can be any exception type raised while moving between errors; it is passed through
            // unchanged.
            _ex = exception;
        }

        /// <summary>
        /// InputNavigatorButton object which caused this error.
        /// </summary>
        public InputNavigatorButton Button
        {
            get { return _btn; }
        }

        /// <summary>
        /// Exception which was raised while moving to previous or next error.
        /// </summary>
        public Exception Exception
        {
            get { return _ex; }
        }

        /// <summary>
        /// The value indicating whether the editing event has already been handled by user. 
        /// </summary>
        /// <remarks>
        /// If user will set this property to true then an occured exception will not be rethrown.
        /// </remarks>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
    }
}
