// Stand-in for the C1.Win.C1Chart library, written from the program's callers only. It draws a pie
// from its series (one slice per series, sized by the Y of its first point) with the header,
// footer, legend and data-attached labels. The designer's PropBag is kept but not read.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Win.C1Chart
{
    /// <summary>
    /// 0 means no border.
    /// </summary>
    public enum BorderStyleEnum
    {
        Solid = 1,
        Double
    }

    public enum CompassEnum
    {
        East
    }

    public enum AlignHorzEnum
    {
        Center
    }

    public enum Chart2DTypeEnum
    {
        Pie
    }

    public enum AttachMethodEnum
    {
        DataIndex
    }

    public enum LabelCompassEnum
    {
        Radial
    }

    public class Border
    {
        public BorderStyleEnum BorderStyle { get; set; }

        public Color Color { get; set; }

        public int Thickness { get; set; }

        internal void Draw(Graphics g, Rectangle r)
        {
            if (BorderStyle == 0 || r.Width <= 0 || r.Height <= 0)
            {
                return;
            }
            using (Pen pen = new Pen(Color.IsEmpty ? Color.Black : Color))
            {
                int n = Math.Max(1, Thickness);
                for (int i = 0; i < n; i++)
                {
                    // A double border leaves a gap between its outer and inner lines.
                    if (BorderStyle == BorderStyleEnum.Double && i > 0 && i < n - 1)
                    {
                        continue;
                    }
                    g.DrawRectangle(pen, r.X + i, r.Y + i, r.Width - 1 - 2 * i, r.Height - 1 - 2 * i);
                }
            }
        }
    }

    public class Style
    {
        public Style()
        {
            Border = new Border();
        }

        public Color BackColor { get; set; }

        public Border Border { get; private set; }

        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public AlignHorzEnum HorizontalAlignment { get; set; }
    }

    public class Title
    {
        public Title()
        {
            Style = new Style();
        }

        /// <summary>
        /// DrawTitle never reads this, so titles are always centred on the top or bottom edge,
        /// whereas the library places a title at this point when it is set.
        /// </summary>
        public Point LocationDefault { get; set; }

        public Style Style { get; private set; }

        public string Text { get; set; }

        public bool Visible { get; set; }
    }

    public class Legend
    {
        public Legend()
        {
            Style = new Style();
        }

        public CompassEnum Compass { get; set; }

        public Style Style { get; private set; }

        public string Text { get; set; }

        public bool Visible { get; set; }
    }

    public class Area
    {
        public Area()
        {
            Style = new Style();
        }

        public Style Style { get; private set; }
    }

    public class AttachMethodData
    {
        public int GroupIndex { get; set; }

        public int PointIndex { get; set; }

        public int SeriesIndex { get; set; }
    }

    public class Label
    {
        public Label()
        {
            AttachMethodData = new AttachMethodData();
        }

        public AttachMethodEnum AttachMethod { get; set; }

        public AttachMethodData AttachMethodData { get; private set; }

        public LabelCompassEnum Compass { get; set; }

        public bool Connected { get; set; }

        public int Offset { get; set; }

        public string Text { get; set; }

        public bool Visible { get; set; }
    }

    public class LabelsCollection : List<Label>
    {
        private readonly Control _chart;

        internal LabelsCollection(Control chart)
        {
            _chart = chart;
        }

        public Label AddNewLabel()
        {
            Label label = new Label();
            Add(label);
            _chart.Invalidate();
            return label;
        }

        public new void Clear()
        {
            base.Clear();
            _chart.Invalidate();
        }
    }

    public class ChartLabels
    {
        internal ChartLabels(Control chart)
        {
            DefaultLabelStyle = new Style();
            LabelsCollection = new LabelsCollection(chart);
        }

        public Style DefaultLabelStyle { get; private set; }

        public LabelsCollection LabelsCollection { get; private set; }
    }

    public class LineStyle
    {
        public Color Color { get; set; }
    }

    public class ChartDataArray
    {
        private PointF[] _points = new PointF[0];

        public int Length
        {
            get { return _points.Length; }
            set { Array.Resize(ref _points, value); }
        }

        public PointF this[int index]
        {
            get { return _points[index]; }
            set { _points[index] = value; }
        }
    }

    public class ChartDataSeries
    {
        public ChartDataSeries()
        {
            LineStyle = new LineStyle();
            PointData = new ChartDataArray();
        }

        public string Label { get; set; }

        public LineStyle LineStyle { get; private set; }

        public ChartDataArray PointData { get; private set; }
    }

    public class ChartDataSeriesCollection : List<ChartDataSeries>
    {
        private readonly Control _chart;

        internal ChartDataSeriesCollection(Control chart)
        {
            _chart = chart;
        }

        public ChartDataSeries AddNewSeries()
        {
            ChartDataSeries series = new ChartDataSeries();
            Add(series);
            _chart.Invalidate();
            return series;
        }

        public new void Clear()
        {
            base.Clear();
            _chart.Invalidate();
        }
    }

    public class ChartData
    {
        internal ChartData(Control chart)
        {
            SeriesList = new ChartDataSeriesCollection(chart);
        }

        public ChartDataSeriesCollection SeriesList { get; private set; }
    }

    public class PieProperties
    {
        public int OtherOffset { get; set; }

        /// <summary>
        /// Angle in degrees, clockwise from three o'clock, where the first slice starts.
        /// </summary>
        public int Start { get; set; }
    }

    public class ChartGroup
    {
        internal ChartGroup(Control chart)
        {
            ChartData = new ChartData(chart);
            Pie = new PieProperties();
        }

        public ChartData ChartData { get; private set; }

        public Chart2DTypeEnum ChartType { get; set; }

        public PieProperties Pie { get; private set; }
    }

    public class ChartGroupsCollection
    {
        private readonly ChartGroup[] _groups;

        internal ChartGroupsCollection(Control chart)
        {
            _groups = new ChartGroup[] { new ChartGroup(chart) };
        }

        public ChartGroup this[int index]
        {
            get { return _groups[index]; }
        }
    }

    /// <summary>
    /// Draws the pie of chart group 0.
    /// </summary>
    public class C1Chart : Control, ISupportInitialize
    {
        public C1Chart()
        {
            Header = new Title();
            Footer = new Title();
            Legend = new Legend();
            ChartArea = new Area();
            ChartLabels = new ChartLabels(this);
            ChartGroups = new ChartGroupsCollection(this);
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        public Area ChartArea { get; private set; }

        public ChartGroupsCollection ChartGroups { get; private set; }

        public ChartLabels ChartLabels { get; private set; }

        public Title Footer { get; private set; }

        public Title Header { get; private set; }

        public Legend Legend { get; private set; }

        public string PropBag { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle area = ClientRectangle;
            area.Inflate(-4, -4);
            DrawTitle(g, Header, ref area, true);
            DrawTitle(g, Footer, ref area, false);
            List<ChartDataSeries> series = ChartGroups[0].ChartData.SeriesList;
            if (Legend.Visible && series.Count > 0)
            {
                DrawLegend(g, series, ref area);
            }
            ChartArea.Style.Border.Draw(g, area);
            int size = Math.Min(area.Width, area.Height) - 2 * (40 + Font.Height);
            if (size <= 0)
            {
                return;
            }
            RectangleF pie = new RectangleF(area.X + (area.Width - size) / 2f, area.Y + (area.Height - size) / 2f, size, size);
            float total = 0;
            foreach (ChartDataSeries s in series)
            {
                total += Value(s);
            }
            // The angle in the middle of each slice, for the labels.
            float[] middle = new float[series.Count];
            float angle = ChartGroups[0].Pie.Start;
            for (int i = 0; i < series.Count; i++)
            {
                float sweep = total > 0 ? Value(series[i]) * 360f / total : 0;
                if (sweep > 0)
                {
                    using (Brush brush = new SolidBrush(series[i].LineStyle.Color))
                    {
                        g.FillPie(brush, pie.X, pie.Y, pie.Width, pie.Height, angle, sweep);
                    }
                    g.DrawPie(Pens.Black, pie.X, pie.Y, pie.Width, pie.Height, angle, sweep);
                }
                middle[i] = angle + sweep / 2;
                angle += sweep;
            }
            foreach (Label label in ChartLabels.LabelsCollection)
            {
                int index = label.AttachMethodData.SeriesIndex;
                if (label.Visible && index >= 0 && index < series.Count)
                {
                    DrawLabel(g, label, pie, middle[index]);
                }
            }
        }

        private static float Value(ChartDataSeries s)
        {
            return s.PointData.Length > 0 ? Math.Max(0, s.PointData[0].Y) : 0;
        }

        private void DrawTitle(Graphics g, Title title, ref Rectangle area, bool top)
        {
            if (!title.Visible || string.IsNullOrEmpty(title.Text))
            {
                return;
            }
            Font font = title.Style.Font ?? Font;
            Size text = TextRenderer.MeasureText(title.Text, font);
            int pad = Math.Max(2, title.Style.Border.Thickness) + 2;
            Rectangle r = new Rectangle(area.X + (area.Width - text.Width) / 2 - pad, top ? area.Y : area.Bottom - text.Height - 2 * pad, text.Width + 2 * pad, text.Height + 2 * pad);
            FillBack(g, title.Style, r);
            title.Style.Border.Draw(g, r);
            TextRenderer.DrawText(g, title.Text, font, r, ForeOf(title.Style), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            area.Height -= r.Height + 4;
            if (top)
            {
                area.Y += r.Height + 4;
            }
        }

        private void DrawLegend(Graphics g, List<ChartDataSeries> series, ref Rectangle area)
        {
            Font font = Legend.Style.Font ?? Font;
            int line = font.Height + 2;
            int width = TextRenderer.MeasureText(Legend.Text ?? "", font).Width;
            foreach (ChartDataSeries s in series)
            {
                width = Math.Max(width, TextRenderer.MeasureText(s.Label ?? "", font).Width + line + 4);
            }
            int pad = Math.Max(2, Legend.Style.Border.Thickness) + 4;
            Rectangle r = new Rectangle(area.Right - width - 2 * pad, area.Y + (area.Height - (series.Count + 1) * line) / 2 - pad, width + 2 * pad, (series.Count + 1) * line + 2 * pad);
            FillBack(g, Legend.Style, r);
            Legend.Style.Border.Draw(g, r);
            TextRenderer.DrawText(g, Legend.Text, font, new Rectangle(r.X, r.Y + pad, r.Width, line), ForeOf(Legend.Style), TextFormatFlags.HorizontalCenter);
            for (int i = 0; i < series.Count; i++)
            {
                int y = r.Y + pad + (i + 1) * line;
                using (Brush brush = new SolidBrush(series[i].LineStyle.Color))
                {
                    g.FillRectangle(brush, r.X + pad, y + 2, line - 4, line - 4);
                }
                TextRenderer.DrawText(g, series[i].Label, font, new Point(r.X + pad + line, y), ForeOf(Legend.Style));
            }
            area.Width -= r.Width + 4;
        }

        private void DrawLabel(Graphics g, Label label, RectangleF pie, float angle)
        {
            Style style = ChartLabels.DefaultLabelStyle;
            Font font = style.Font ?? Font;
            double radians = angle * Math.PI / 180;
            float radius = pie.Width / 2;
            PointF center = new PointF(pie.X + radius, pie.Y + radius);
            PointF edge = new PointF(center.X + radius * (float)Math.Cos(radians), center.Y + radius * (float)Math.Sin(radians));
            PointF anchor = new PointF(center.X + (radius + label.Offset) * (float)Math.Cos(radians), center.Y + (radius + label.Offset) * (float)Math.Sin(radians));
            Size text = TextRenderer.MeasureText(label.Text ?? "", font);
            // The label's box sits on the side of the anchor that faces away from the pie.
            float x = Math.Cos(radians) >= 0 ? anchor.X : anchor.X - text.Width - 4;
            float y = anchor.Y - (text.Height + 4) * (1 - (float)Math.Sin(radians)) / 2;
            Rectangle r = new Rectangle((int)x, (int)y, text.Width + 4, text.Height + 4);
            if (label.Connected)
            {
                g.DrawLine(Pens.Black, edge, anchor);
            }
            FillBack(g, style, r);
            style.Border.Draw(g, r);
            TextRenderer.DrawText(g, label.Text, font, r, ForeOf(style), TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        private static void FillBack(Graphics g, Style style, Rectangle r)
        {
            if (style.BackColor.A > 0)
            {
                using (Brush brush = new SolidBrush(style.BackColor))
                {
                    g.FillRectangle(brush, r);
                }
            }
        }

        private Color ForeOf(Style style)
        {
            return style.ForeColor.IsEmpty ? ForeColor : style.ForeColor;
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }
    }
}
