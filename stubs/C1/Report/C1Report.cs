// Stand-in for the C1.C1Report report engine, which can't be had here. Written from its callers
// in this repository (ServiceReportBL, ServicesControl) with only the members they use.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace C1.C1Report
{
    public enum FileFormatEnum { Excel, HTML, PDF, PDFEmbedFonts, OpenXml, Text }
    public enum SectionTypeEnum { Header, PageFooter, Detail }
    public enum OrientationEnum { Portrait }
    public enum PictureScaleEnum { Clip, Scale }
    public enum FieldAlignEnum { LeftTop, RightTop }
    public enum LineSlantEnum { NoSlant, Forward }
    public enum BorderStyleEnum { Transparent, Solid }
    public enum ForcePageBreakEnum { None, BeforeAndAfter }

    /// <summary>
    /// A font whose parts can be set one by one.
    /// </summary>
    public class ReportFont
    {
        public string Name = "Arial";
        public double Size = 10;
        public bool Bold;
    }

    /// <summary>
    /// Measures are in twips (1440 per inch).
    /// </summary>
    public class Layout
    {
        public OrientationEnum Orientation;
        public double Width = 9360;
    }

    public class Field
    {
        public string Name;
        public string Text;
        public double Left, Top, Width, Height;
        public ReportFont Font;
        public Color ForeColor = Color.Black;
        public Image Picture;
        public PictureScaleEnum PictureScale;
        /// <summary>
        /// The text is an expression: string literals joined with &amp;, and the names Now, Page
        /// and Pages.
        /// </summary>
        public bool Calculated;
        public FieldAlignEnum Align;
        /// <summary>
        /// A Forward field draws a line from its top left to its bottom right corner.
        /// </summary>
        public LineSlantEnum LineSlant;
        public BorderStyleEnum BorderStyle;
        public Color BorderColor = Color.Black;
    }

    public class FieldCollection : List<Field>
    {
        private readonly C1Report _report;

        internal FieldCollection(C1Report report)
        {
            _report = report;
        }

        public Field Add(string name, string text, double left, double top, double width, double height)
        {
            Field f = new Field { Name = name, Text = text, Left = left, Top = top, Width = width, Height = height };
            f.Font = new ReportFont { Name = _report.Font.Name, Size = _report.Font.Size, Bold = _report.Font.Bold };
            Add(f);
            return f;
        }
    }

    /// <summary>
    /// A section grows to hold its fields.
    /// </summary>
    public class Section
    {
        public double Height;
        public bool Visible = true;
        public Color BackColor = Color.White;
        public ForcePageBreakEnum ForcePageBreak;
        public FieldCollection Fields;

        internal Section(C1Report report)
        {
            Fields = new FieldCollection(report);
        }
    }

    public class SectionCollection
    {
        private readonly Dictionary<SectionTypeEnum, Section> _sections = new Dictionary<SectionTypeEnum, Section>();

        internal SectionCollection(C1Report report)
        {
            foreach (SectionTypeEnum type in Enum.GetValues(typeof(SectionTypeEnum)))
            {
                _sections[type] = new Section(report);
            }
        }

        public Section this[SectionTypeEnum type]
        {
            get { return _sections[type]; }
        }
    }

    /// <summary>
    /// A field placed on a page, in twips from the paper's top left corner, with its text worked
    /// out.
    /// </summary>
    internal class Placed
    {
        public Field Field;
        public double X, Y;
        public string Text;
    }

    /// <summary>
    /// A report on US Letter paper with one-inch margins: the header once at the top of the first
    /// page, then the detail fields, flowing onto more pages when they pass the page footer, which
    /// every page carries. The detail's forced page break leaves the header with the first rows.
    /// </summary>
    public class C1Report
    {
        internal const double PageWidth = 12240, PageHeight = 15840, Margin = 1440;

        public ReportFont Font;
        public string ReportName;
        public Layout Layout;
        public SectionCollection Sections;

        public C1Report()
        {
            Clear();
        }

        public void Clear()
        {
            Font = new ReportFont();
            ReportName = "";
            Layout = new Layout();
            Sections = new SectionCollection(this);
        }

        /// <summary>
        /// A new document that prints the report's pages.
        /// </summary>
        public PrintDocument Document
        {
            get { return ReportRenderer.Document(this); }
        }

        public void RenderToFile(string fileName, FileFormatEnum format)
        {
            ReportRenderer.RenderToFile(this, fileName, format);
        }

        internal List<List<Placed>> Paginate()
        {
            List<List<Placed>> pages = new List<List<Placed>> { new List<Placed>() };
            double y = Margin;
            Section header = Sections[SectionTypeEnum.Header];
            if (header.Visible)
            {
                pages[0].AddRange(header.Fields.Select(f => new Placed { Field = f, X = Margin + f.Left, Y = y + f.Top }));
                y += header.Height;
            }
            Section footer = Sections[SectionTypeEnum.PageFooter];
            double bottom = PageHeight - Margin - (footer.Visible ? footer.Height : 0);
            Section detail = Sections[SectionTypeEnum.Detail];
            if (detail.Visible)
            {
                foreach (Field f in detail.Fields.OrderBy(f => f.Top))
                {
                    if (y + f.Top + f.Height > bottom && y + f.Top > Margin)
                    {
                        pages.Add(new List<Placed>());
                        y = Margin - f.Top;
                    }
                    pages[pages.Count - 1].Add(new Placed { Field = f, X = Margin + f.Left, Y = y + f.Top });
                }
            }
            for (int i = 0; i < pages.Count; i++)
            {
                if (footer.Visible)
                {
                    pages[i].AddRange(footer.Fields.Select(f => new Placed { Field = f, X = Margin + f.Left, Y = bottom + f.Top }));
                }
                foreach (Placed p in pages[i])
                {
                    p.Text = p.Field.Calculated ? Evaluate(p.Field.Text, i + 1, pages.Count) : p.Field.Text;
                }
            }
            return pages;
        }

        private static string Evaluate(string expression, int page, int pages)
        {
            StringBuilder sb = new StringBuilder();
            foreach (Match m in Regex.Matches(expression, "\"([^\"]*)\"|(\\w+)"))
            {
                if (m.Groups[1].Success) sb.Append(m.Groups[1].Value);
                else if (m.Value == "Page") sb.Append(page);
                else if (m.Value == "Pages") sb.Append(pages);
                else if (m.Value == "Now") sb.Append(DateTime.Now);
                else sb.Append(m.Value);
            }
            return sb.ToString();
        }
    }
}
