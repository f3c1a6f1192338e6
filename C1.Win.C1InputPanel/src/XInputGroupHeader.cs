/*
 * Provides two panel elements: a group header drawn on its own double-buffered canvas, and a host
 * that wraps an existing WinForms control. The header keeps its text, image choice, alignment and
 * collapse state in fields. Most of its setters call Changed, which repaints the canvas and asks
 * for a new layout. Painting runs left to right: optional back fill, collapse box, image, bold
 * text, then a rule along the bottom. The host ties the hosted control's focus events to the
 * element's focused state and the panel's FocusedElement.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Win.C1InputPanel
{
    // A control that its element paints.
    internal class Canvas : Control
    {
        internal Canvas()
        {
            // ResizeRedraw repaints the whole header on resize, so centred or right-aligned text
            // and the bottom rule follow the new width.
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }
    }

    // The group header: a row with a collapse box (when collapsible), an image, the text and a
    // line under them. Clicking a collapsible header collapses or expands its group.
    internal class XInputGroupHeader : InputElementBase
    {
        private readonly InputGroupHeader _owner;
        private readonly Canvas _canvas = new Canvas();
        private string _text = string.Empty;
        private Color _backColor;
        private bool _collapsed, _collapsible;
        private Image _image;
        private int _imageIndex = -1;
        private string _imageKey = string.Empty;
        private HorizontalAlignment _textAlign;

        internal XInputGroupHeader(InputGroupHeader owner)
            : base(owner)
        {
            _owner = owner;
            control = _canvas;
            HotkeyPrefix = HotkeyPrefix.Show;
            // Minus one by minus one means no fixed size: OnPaint uses ImageSize only when both
            // sides are above zero, and otherwise draws the image at its own size.
            ImageSize = new Size(-1, -1);
            _canvas.Paint += OnPaint;
            // Only a left click on a collapsible header toggles it. Going through Collapsed means
            // the owner hears of a real change only.
            _canvas.MouseClick += delegate(object sender, MouseEventArgs e) { if (e.Button == MouseButtons.Left && _collapsible) Collapsed = !_collapsed; };
            Attach(_canvas);
        }

        internal HotkeyPrefix HotkeyPrefix { get; set; }
        internal InputImageAlignment ImageAlign { get; set; }
        internal InputImageScaling ImageScaling { get; set; }
        internal Size ImageSize { get; set; }

        internal string Text { get { return _text; } set { _text = value; Changed(); } }
        internal Image Image { get { return _image; } set { _image = value; Changed(); } }
        internal int ImageIndex { get { return _imageIndex; } set { _imageIndex = value; Changed(); } }
        internal string ImageKey { get { return _imageKey; } set { _imageKey = value; Changed(); } }
        internal HorizontalAlignment TextAlign { get { return _textAlign; } set { _textAlign = value; Changed(); } }
        internal bool Collapsible { get { return _collapsible; } set { _collapsible = value; Changed(); } }

        internal Color BackColor
        {
            get { return _backColor; }
            set
            {
                // An equal value returns early, so the header neither repaints nor raises the
                // owner's event. A colour does not change the size, so there is no layout pass.
                if (_backColor == value) return;
                _backColor = value;
                _canvas.Invalidate();
                _owner.RaiseBackColorChanged();
            }
        }

        internal bool Collapsed
        {
            get { return _collapsed; }
            set
            {
                // Setting the same value does nothing, so RaiseCollapsedChanged fires only on an
                // actual toggle.
                if (_collapsed == value) return;
                _collapsed = value;
                Changed();
                _owner.RaiseCollapsedChanged();
            }
        }

        internal override Size GetPreferredSize()
        {
            // Width is the unbolded text width plus 40, and height is the font height plus 8. For
            // example, text 100 px wide with a 13 px font gives 140 by 21.
            return new Size(TextRenderer.MeasureText(_text, _canvas.Font).Width + 40, _canvas.Font.Height + 8);
        }

        private void Changed()
        {
            _canvas.Invalidate();
            InvalidateLayout();
        }

        // The image of the header: its own, else the one of the panel's image list.
        private Image CurrentImage()
        {
            ImageList list = _owner.ImageList;
            // The header's own Image wins. With no image list, that field is returned even when
            // null, so the key and index are ignored.
            if (_image != null || list == null) return _image;
            // A non-empty key found in the list takes precedence over the index.
            if (_imageKey.Length > 0 && list.Images.ContainsKey(_imageKey)) return list.Images[_imageKey];
            // The default index of -1, or any index past the list, yields no image.
            return _imageIndex >= 0 && _imageIndex < list.Images.Count ? list.Images[_imageIndex] : null;
        }

        private void OnPaint(object sender, PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            Rectangle r = _canvas.ClientRectangle;
            if (!_backColor.IsEmpty)
                using (Brush brush = new SolidBrush(_backColor))
                    g.FillRectangle(brush, r);
            int x = 2;
            if (_collapsible)
            {
                // The 8 by 8 box sits at x 2, centred vertically: for a height of 21 its top is
                // (21 - 9) / 2 = 6. The minus bar is always drawn, and the vertical bar is added
                // only when collapsed, making a plus.
                Rectangle box = new Rectangle(x, (r.Height - 9) / 2, 8, 8);
                g.DrawRectangle(SystemPens.ControlDark, box);
                g.DrawLine(SystemPens.ControlText, box.Left + 2, box.Top + 4, box.Right - 2, box.Top + 4);
                if (_collapsed)
                    g.DrawLine(SystemPens.ControlText, box.Left + 4, box.Top + 2, box.Left + 4, box.Bottom - 2);
                // The text and image start 14 px further right, past the box and a gap.
                x += 14;
            }
            Image img = CurrentImage();
            if (img != null)
            {
                Size size = ImageSize.Width > 0 && ImageSize.Height > 0 ? ImageSize : img.Size;
                g.DrawImage(img, new Rectangle(x, (r.Height - size.Height) / 2, size.Width, size.Height));
                // A 16 px image moves the text 20 px right, leaving a 4 px gap.
                x += size.Width + 4;
            }
            // A hotkey prefix of None draws the ampersand literally, Hide draws no underline, and
            // Show underlines the next character.
            TextFormatFlags flags = TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis
                | (_textAlign == HorizontalAlignment.Center ? TextFormatFlags.HorizontalCenter : _textAlign == HorizontalAlignment.Right ? TextFormatFlags.Right : TextFormatFlags.Left)
                | (HotkeyPrefix == HotkeyPrefix.None ? TextFormatFlags.NoPrefix : HotkeyPrefix == HotkeyPrefix.Hide ? TextFormatFlags.HidePrefix : TextFormatFlags.Default);
            using (Font bold = new Font(_canvas.Font, FontStyle.Bold))
                TextRenderer.DrawText(g, _text, bold, new Rectangle(x, 0, r.Width - x, r.Height), _canvas.ForeColor, flags);
            g.DrawLine(SystemPens.ControlDark, r.Left, r.Bottom - 1, r.Right, r.Bottom - 1);
        }
    }

    // Hosts the component's WinForms control as its element; the component wires its events.
    internal class XInputControlHost : InputElementBase
    {
        internal XInputControlHost(InputControlHost owner)
            : base(owner)
        {
        }

        internal void CustomizeControl(Control hosted)
        {
            control = hosted;
            hosted.GotFocus += delegate { SetFocused(true); if (Panel != null) Panel.FocusedElement = this; };
            // Focus is cleared only if this element still holds it, so an element that has already
            // taken focus keeps it.
            hosted.LostFocus += delegate { SetFocused(false); if (Panel != null && Panel.FocusedElement == this) Panel.FocusedElement = null; };
        }

        internal Control GetControl() { return control; }
        internal bool GetVisible() { return Visible; }
        internal bool IsHostValidating() { return IsValidating(); }
        /// <summary>
        /// The control counts as hosted only while it is a direct child of the panel.
        /// </summary>
        internal bool IsHosted() { return Panel != null && control.Parent == Panel; }
        internal bool IsShown() { return Panel != null && Panel.Visible; }

        internal override Size GetPreferredSize()
        {
            return control.Size;
        }

        internal override void DisposeElement()
        {
            ((InputControlHost)owner).DetachEvent(control);
            base.DisposeElement();
        }
    }
}
