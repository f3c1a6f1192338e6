using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    /// <summary>
    /// This EventArgs class is used for LinkClicked event of InputNavigator class.
    /// </summary>
    public class LinkClickedEventArgs : EventArgs
    {
        /// <summary>
        /// Location is stored as separate X and Y and rebuilt on each read of Location.
        /// </summary>
        MouseButtons _button;
        string _hRef;
        string _target;
        int _x;
        int _y;

        /// <summary>
        /// Initializes a new instance of a LinkClickedEventArgs class.
        /// </summary>
        /// <param name="button">One of the MouseButtons values indicating which mouse button was pressed.</param>
        /// <param name="location">The location of the mouse during the click.</param>
        /// <param name="hRef">Clicked hypertext reference.</param>
        /// <param name="target">Clicked link target.</param>
        public LinkClickedEventArgs(MouseButtons button, Point location, string hRef, string target)
        {
            _button = button;
            _hRef = hRef;
            _target = target;
            _x = location.X;
            _y = location.Y;
        }

        /// <summary>
        /// One of the MouseButtons values indicating which mouse button was pressed.
        /// </summary>
        public MouseButtons Button
        {
            get { return _button; }
        }

        /// <summary>
        /// The location of the mouse during the click.
        /// </summary>
        public Point Location
        {
            // A new Point each time, so changing the returned value does not change these
            // arguments.
            get { return new Point(_x, _y); }
        }

        /// <summary>
        /// X coordinate of the mouse during the click.
        /// </summary>
        public int X
        {
            get { return _x; }
        }
        
        /// <summary>
        /// Y coordinate of the mouse during the click.
        /// </summary>
        public int Y
        {
            get { return _y; }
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
