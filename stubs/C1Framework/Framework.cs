// Stand-in for the framework and theme types that the input-panel library (C1.Win.C1InputPanel) calls,
// written from those callers only: element sizes, an element list, text rules, a gesture record and theme brushes.
using System.Drawing;

namespace C1.Framework
{
    public class XElement
    {
        protected int width = -1;

        public virtual void SetWidth(int width)
        {
            this.width = width;
        }
    }

    public class LayoutElement : XElement
    {
        protected int height = -1;

        public virtual void SetHeight(int height)
        {
            this.height = height;
        }
    }

    public class ElementCollection : System.Collections.ObjectModel.Collection<XElement>
    {
    }

    public enum WrapTextAlignment
    {
    }

    public enum State
    {
        Linked,
        Hovering,
        HoveringLinked,
        Grayed
    }

    // A text rule: stores what it is given; it has no state rules of its own.
    public class ElementRule
    {
        private Font _font;
        private C1.Drawing.Thickness _padding;
        private bool _singleLine;
        private WrapTextAlignment _alignment, _lineAlignment;
        private Color _textFillColor;

        public ElementRule Copy() { return (ElementRule)MemberwiseClone(); }
        public ElementRule GetStateRule(State state) { return null; }
        public void SetFont(Font font) { _font = font; }
        public void SetPadding(C1.Drawing.Thickness padding) { _padding = padding; }
        public void SetSingleLine(bool singleLine) { _singleLine = singleLine; }
        public void SetTextAlignment(WrapTextAlignment alignment) { _alignment = alignment; }
        public void SetTextLineAlignment(WrapTextAlignment alignment) { _lineAlignment = alignment; }
        public void SetTextFillColor(Color color) { _textFillColor = color; }
    }

    public interface IBrushSource
    {
        bool DependsOnBounds();
        Brush GetBrush(Rectangle bounds);
        Color GetColor();
    }
}

namespace C1.Framework.Gestures
{
    public class ActivityRecord
    {
        private long _timeStamp = System.DateTime.UtcNow.Ticks;

        public long GetTimeStamp()
        {
            return _timeStamp;
        }
    }
}

namespace C1.Drawing
{
    public struct Thickness
    {
        public int Left, Top, Right, Bottom;

        public Thickness(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }
    }
}

namespace C1.Win.C1Themes.Shared
{
    // A theme brush: a solid colour here.
    public class ThemeBrush
    {
        protected Color color;

        public static bool AreEqual(ThemeBrush x, ThemeBrush y)
        {
            return ReferenceEquals(x, y) || (x != null && y != null && x.color == y.color);
        }

        public bool DependsOnBounds()
        {
            return false;
        }

        public Brush GetBrush(Rectangle bounds)
        {
            return new SolidBrush(color);
        }
    }

    public class ThemeColorBrush : ThemeBrush
    {
        public Color GetColor()
        {
            return color;
        }
    }
}
