// Stand-in for the C1.Win.C1Ribbon library (ribbon form, ribbon items, status bar), written from
// the program's callers only. The status bar draws the text of its left-pane items.
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.C1Ribbon
{
    /// <summary>
    /// The main window's base: a plain Form.
    /// </summary>
    public class C1RibbonForm : Form
    {
    }

    public class RibbonItem
    {
        private string _text;
        internal C1StatusBar Owner;

        public string Name { get; set; }

        /// <summary>
        /// Setting the text repaints the status bar that shows the item, from any thread.
        /// </summary>
        public string Text
        {
            get { return _text; }
            set
            {
                _text = value;
                if (Owner != null && Owner.IsHandleCreated)
                {
                    Owner.BeginInvoke((MethodInvoker)Owner.Invalidate);
                }
            }
        }
    }

    public class RibbonButton : RibbonItem
    {
        public Image SmallImage { get; set; }
    }

    public class RibbonLabel : RibbonItem
    {
    }

    public class RibbonItemCollection : Collection<RibbonItem>
    {
        private readonly C1StatusBar _owner;

        internal RibbonItemCollection(C1StatusBar owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, RibbonItem item)
        {
            item.Owner = _owner;
            base.InsertItem(index, item);
            _owner.Invalidate();
        }
    }

    /// <summary>
    /// A bar docked at the bottom of the form that shows its left-pane items' texts side by side.
    /// </summary>
    public class C1StatusBar : Control, ISupportInitialize
    {
        public C1StatusBar()
        {
            LeftPaneItems = new RibbonItemCollection(this);
            Dock = DockStyle.Bottom;
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true);
        }

        public RibbonItemCollection LeftPaneItems { get; private set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            ControlPaint.DrawBorder3D(e.Graphics, ClientRectangle, Border3DStyle.Etched, Border3DSide.Top);
            int x = 4;
            foreach (RibbonItem item in LeftPaneItems)
            {
                Rectangle r = new Rectangle(x, 0, Width - x, Height);
                TextRenderer.DrawText(e.Graphics, item.Text, Font, r, ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                x += TextRenderer.MeasureText(item.Text ?? "", Font).Width + 8;
            }
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
