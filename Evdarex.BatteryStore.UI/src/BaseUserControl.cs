/*
 * Base Windows Forms user control that lets derived controls report status text to listeners from
 * any thread. UpdateStatus moves calls made off the UI thread onto it, then raises
 * StatusLogChangedEvent with the control's Name and the message, while CanClose gives subclasses
 * an overridable close check.
 */
using System.Windows.Forms;
using System.Reflection;

namespace Evdarex.BatteryStore.UI
{
    public class BaseUserControl : UserControl
    {
        #region Event Handler Functions



        public delegate void StatusLogChangedEventHandler(object sender, StatusLogEventArgs e);

        public event StatusLogChangedEventHandler StatusLogChangedEvent;

        #endregion

        #region Protected functions
        protected delegate void StringParameterDelegate(string value);

        /// <summary>
        /// GetCurrentMethod runs inside this class's constructor, so the logger is named after
        /// BaseUserControl even for subclasses.
        /// </summary>
        protected log4net.ILog m_log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);




        protected void UpdateStatus(string value)
        {

            if (this.InvokeRequired)
            {
                StringParameterDelegate pd = new StringParameterDelegate(UpdateStatus);
                // BeginInvoke queues the call and returns without waiting; the return stops the
                // event from also being raised on the calling worker thread.
                this.BeginInvoke(pd, new object[] { value });
                return;
            }

            // Check to see if anything has subscribed to the event
            if (this.StatusLogChangedEvent != null)
            {
                StatusLogEventArgs e = new StatusLogEventArgs(this.Name, value);
                this.StatusLogChangedEvent(this, e);
            }
        }

        #endregion

        #region public virtual functions
        public BaseUserControl() { InitializeComponent(); }

        /// <summary>
        /// The default always allows closing; subclasses override it to return false.
        /// </summary>
        public virtual bool CanClose()
        {
            return true;
        }
        #endregion


        #region Component Designer generated code

        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            //  
            // BaseUserControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
