/*
 * Static helpers log a message through log4net and then show it in a standard message box,
 * returning the button the user pressed; none of them create the form itself, which is an empty
 * top-most window. Each log entry puts the caption in brackets before the text, so caption "Save"
 * and text "Failed" log as "[Save] Failed". Errors log at Error level, information and questions
 * at Info.
 */
using System;
using System.Windows.Forms;

namespace Evdarex.BatteryStore.UI
{
    public partial class ErrorMessageForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private static log4net.ILog log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // ErrorMessageForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(217, 19);
            this.Name = "ErrorMessageForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "ErrorMessageForm";
            this.TopMost = true;
            this.ResumeLayout(false);

        }

        #endregion

        public ErrorMessageForm()
        {
            InitializeComponent();
        }

        public static DialogResult ShowError(string text, string caption)
        {
            log.Error(string.Format("[{0}] {1}", caption, text));
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// The exception goes to the log only; the user sees just the text.
        /// </summary>
        public static DialogResult ShowError(string text, string caption, Exception ex)
        {
            log.Error(string.Format("[{0}] {1}", caption, text), ex);
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static DialogResult ShowInfo(string text, string caption)
        {
            log.Info(string.Format("[{0}] {1}", caption, text));
            return MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Logs the question, then logs the chosen button in a second entry such as "[Save] Dialog
        /// Result=Yes" before returning it.
        /// </summary>
        public static DialogResult ShowQuestion(string text, string caption, MessageBoxButtons buttons)
        {
            log.Info(string.Format("[{0}] {1}", caption, text));
            DialogResult result = MessageBox.Show(text, caption, buttons, MessageBoxIcon.Question);
            log.Info(string.Format("[{0}] Dialog Result={1}", caption, result.ToString()));
            return result;
        }
    }
}
