using System;
using System.Drawing;

namespace C1.Win.C1InputPanel
{
	/// <summary>
	/// This EventArgs class is used for ContextMenuShowing event of C1Input control.
	/// </summary>
	public class ContextMenuShowingEventArgs : EventArgs
	{
		/// <summary>
		/// Stored as one Point; X and Y read from it, so they always match Location.
		/// </summary>
		private Point _location;
		/// <summary>
		/// False until a handler sets it; when true the control shows no menu of its own.
		/// </summary>
		private bool _handled;
		/// <summary>
		/// Initializes a new instance of the ContextMenuShowingEventArgs class.
		/// </summary>
		/// <param name="x">X coordinate of the context menu in C1Input control coordinates.</param>
		/// <param name="y">Y coordinate of the context menu in C1Input control coordinates.</param>
        public ContextMenuShowingEventArgs(int x, int y)
		{
            // Coordinates are relative to the control, not the screen.
            _location = new Point(x, y);
		}

        /// <summary>
        /// X and Y coordinates of the context menu in C1Input control coordinates.
        /// </summary>
        public System.Drawing.Point Location
        {
            get { return _location; }
        }

		/// <summary>
		/// X coordinate of the context menu in C1Input control coordinates.
		/// </summary>
        public int X
        {
            get { return _location.X; }
        }

		/// <summary>
		/// Y coordinate of the context menu in C1Input control coordinates.
		/// </summary>
        public int Y
        {
            get { return _location.Y; }
        }

        /// <summary>
        /// The value indicating whether the showing context menu event has already been handled by user. 
        /// </summary>
        /// <remarks>
        /// If user handles this event and sets this property to true 
        /// then C1Input does nothing and user can handle this event without limitations.
        /// </remarks>
        public bool Handled
        {
            get { return _handled; }
            set { _handled = value; }
        }
	}
}
