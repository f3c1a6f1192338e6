// Stand-in for the C1.C1Report report engine (see C1Report.cs): writes the laid-out pages as
// text, HTML and PDF (through PDFsharp) and paints them on a PrintDocument.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Fonts;
using PdfSharp.Pdf;

namespace C1.C1Report
{
    internal static class ReportRenderer
    {
        /// <summary>
        /// Text columns are 120 twips wide (12 per inch).
        /// </summary>
        private const double ColumnWidth = 120;

        static ReportRenderer()
        {
            GlobalFontSettings.FontResolver = new SystemFontResolver();
        }

        internal static void RenderToFile(C1Report report, string fileName, FileFormatEnum format)
        {
            List<List<Placed>> pages = report.Paginate();
            switch (format)
            {
                case FileFormatEnum.Text:
                    File.WriteAllText(fileName, string.Join("\f", pages.Select(RenderText)));
                    break;
                case FileFormatEnum.HTML:
                    File.WriteAllText(fileName, RenderHtml(report.ReportName, pages));
                    break;
                case FileFormatEnum.PDF:
                case FileFormatEnum.PDFEmbedFonts:
                    RenderPdf(report.ReportName, pages, fileName);
                    break;
                // Excel and OpenXml end here with NotSupportedException, whereas the C1Report
                // engine exports both formats as spreadsheet files.
                default:
                    throw new NotSupportedException("The report stand-in writes PDF, HTML and text only, not " + format);
            }
        }

        private static bool IsLine(Placed p)
        {
            return p.Field.LineSlant != LineSlantEnum.NoSlant && p.Field.BorderStyle == BorderStyleEnum.Solid;
        }

        /// <summary>
        /// Where a picture goes in its field, in points: scaled to fit and keep its shape, or at
        /// its own size.
        /// </summary>
        private static RectangleF PictureRect(Placed p)
        {
            Image img = p.Field.Picture;
            float w = (float)p.Field.Width / 20, h = (float)p.Field.Height / 20;
            float scale = p.Field.PictureScale == PictureScaleEnum.Scale
                ? Math.Min(w / img.Width, h / img.Height) : 72f / img.HorizontalResolution;
            return new RectangleF((float)p.X / 20, (float)p.Y / 20, img.Width * scale, img.Height * scale);
        }

        private static string RenderText(List<Placed> page)
        {
            StringBuilder sb = new StringBuilder();
            // A line gets a row of its own, above the text that starts level with it.
            foreach (var row in page.Where(p => IsLine(p) || !string.IsNullOrEmpty(p.Text)).GroupBy(p => Tuple.Create(p.Y, !IsLine(p))).OrderBy(g => g.Key))
            {
                StringBuilder line = new StringBuilder();
                foreach (Placed p in row.OrderBy(p => p.X))
                {
                    int start = (int)((p.X - C1Report.Margin) / ColumnWidth);
                    string text = IsLine(p) ? new string('-', (int)(p.Field.Width / ColumnWidth)) : p.Text.Replace('\n', ' ');
                    if (p.Field.Align == FieldAlignEnum.RightTop)
                    {
                        start = Math.Max(start, (int)((p.X - C1Report.Margin + p.Field.Width) / ColumnWidth) - text.Length);
                    }
                    line.Append(' ', Math.Max(0, start - line.Length));
                    line.Remove(start, Math.Min(text.Length, line.Length - start)).Insert(start, text);
                }
                sb.AppendLine(line.ToString().TrimEnd());
            }
            return sb.ToString();
        }

        private static string RenderHtml(string title, List<List<Placed>> pages)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{0}</title></head>\n<body style=\"background:#eee\">\n", WebUtility.HtmlEncode(title));
            foreach (List<Placed> page in pages)
            {
                sb.AppendFormat("<div style=\"position:relative;width:{0}pt;height:{1}pt;margin:10pt auto;background:#fff\">\n", C1Report.PageWidth / 20, C1Report.PageHeight / 20);
                foreach (Placed p in page)
                {
                    string box = string.Format("position:absolute;left:{0}pt;top:{1}pt;width:{2}pt", p.X / 20, p.Y / 20, p.Field.Width / 20);
                    if (p.Field.Picture != null)
                    {
                        RectangleF r = PictureRect(p);
                        using (MemoryStream ms = new MemoryStream())
                        {
                            p.Field.Picture.Save(ms, ImageFormat.Png);
                            sb.AppendFormat("<img style=\"position:absolute;left:{0}pt;top:{1}pt;width:{2}pt;height:{3}pt\" src=\"data:image/png;base64,{4}\">\n", r.X, r.Y, r.Width, r.Height, Convert.ToBase64String(ms.ToArray()));
                        }
                    }
                    if (IsLine(p))
                    {
                        sb.AppendFormat("<div style=\"{0};border-top:{1}pt solid {2}\"></div>\n", box, p.Field.Height / 20, ColorTranslator.ToHtml(p.Field.BorderColor));
                    }
                    else if (!string.IsNullOrEmpty(p.Text))
                    {
                        sb.AppendFormat("<div style=\"{0};font-family:{1};font-size:{2}pt;font-weight:{3};color:{4};text-align:{5};white-space:pre\">{6}</div>\n",
                            box, p.Field.Font.Name, p.Field.Font.Size, p.Field.Font.Bold ? "bold" : "normal", ColorTranslator.ToHtml(p.Field.ForeColor),
                            p.Field.Align == FieldAlignEnum.RightTop ? "right" : "left", WebUtility.HtmlEncode(p.Text));
                    }
                }
                sb.Append("</div>\n");
            }
            return sb.Append("</body></html>\n").ToString();
        }

        private static void RenderPdf(string title, List<List<Placed>> pages, string fileName)
        {
            using (PdfDocument doc = new PdfDocument())
            {
                doc.Info.Title = title;
                // PDFsharp's netstandard build ends packed streams without their zlib checksum, which
                // strict readers warn about: page content is left unpacked (images are still packed).
                doc.Options.NoCompression = true;
                foreach (List<Placed> page in pages)
                {
                    PdfPage pdfPage = doc.AddPage();
                    pdfPage.Width = XUnit.FromPoint(C1Report.PageWidth / 20);
                    pdfPage.Height = XUnit.FromPoint(C1Report.PageHeight / 20);
                    using (XGraphics g = XGraphics.FromPdfPage(pdfPage))
                    {
                        foreach (Placed p in page)
                        {
                            XRect box = new XRect(p.X / 20, p.Y / 20, p.Field.Width / 20, p.Field.Height / 20);
                            if (p.Field.Picture != null)
                            {
                                using (MemoryStream ms = new MemoryStream())
                                {
                                    p.Field.Picture.Save(ms, ImageFormat.Png);
                                    ms.Position = 0;
                                    RectangleF r = PictureRect(p);
                                    g.DrawImage(XImage.FromStream(ms), r.X, r.Y, r.Width, r.Height);
                                }
                            }
                            if (IsLine(p))
                            {
                                g.DrawLine(new XPen(XColor.FromArgb(p.Field.BorderColor.ToArgb()), box.Height), box.TopLeft, box.TopRight);
                            }
                            else if (!string.IsNullOrEmpty(p.Text))
                            {
                                XFont font = new XFont(p.Field.Font.Name, p.Field.Font.Size, p.Field.Font.Bold ? XFontStyleEx.Bold : XFontStyleEx.Regular);
                                g.DrawString(p.Text, font, new XSolidBrush(XColor.FromArgb(p.Field.ForeColor.ToArgb())), box,
                                    p.Field.Align == FieldAlignEnum.RightTop ? XStringFormats.TopRight : XStringFormats.TopLeft);
                            }
                        }
                    }
                }
                doc.Save(fileName);
            }
        }

        internal static PrintDocument Document(C1Report report)
        {
            PrintDocument pd = new PrintDocument();
            pd.DocumentName = report.ReportName;
            List<List<Placed>> pages = null;
            int index = 0;
            pd.BeginPrint += (s, e) => { pages = report.Paginate(); index = 0; };
            pd.PrintPage += (s, e) =>
            {
                // Drawn in points, the unit of the PostScript page Mono prints through CUPS:
                // libgdiplus misplaces or drops text laid out there in other page units.
                Graphics g = e.Graphics;
                g.PageUnit = GraphicsUnit.Point;
                foreach (Placed p in pages[index])
                {
                    RectangleF box = new RectangleF((float)p.X / 20, (float)p.Y / 20, (float)p.Field.Width / 20, (float)p.Field.Height / 20);
                    if (p.Field.Picture != null)
                    {
                        g.DrawImage(p.Field.Picture, PictureRect(p));
                    }
                    if (IsLine(p))
                    {
                        using (Pen pen = new Pen(p.Field.BorderColor, box.Height))
                        {
                            g.DrawLine(pen, box.Left, box.Top, box.Right, box.Top);
                        }
                    }
                    else if (!string.IsNullOrEmpty(p.Text))
                    {
                        using (Font font = new Font(p.Field.Font.Name, (float)p.Field.Font.Size, p.Field.Font.Bold ? FontStyle.Bold : FontStyle.Regular, GraphicsUnit.Point))
                        using (Brush brush = new SolidBrush(p.Field.ForeColor))
                        using (StringFormat sf = new StringFormat(StringFormatFlags.NoWrap | StringFormatFlags.NoClip) { Alignment = p.Field.Align == FieldAlignEnum.RightTop ? StringAlignment.Far : StringAlignment.Near })
                        {
                            g.DrawString(p.Text, font, brush, box, sf);
                        }
                    }
                }
                index++;
                e.HasMorePages = index < pages.Count;
            };
            return pd;
        }

        /// <summary>
        /// PDFsharp finds no fonts by itself off Windows: every family is drawn with DejaVu Sans
        /// from the system fonts (Debian fonts-dejavu-core), bold where asked.
        /// </summary>
        private class SystemFontResolver : IFontResolver
        {
            public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
            {
                return new FontResolverInfo(isBold ? "DejaVuSans-Bold" : "DejaVuSans");
            }

            public byte[] GetFont(string faceName)
            {
                foreach (string folder in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts" })
                {
                    string file = Directory.Exists(folder) ? Directory.GetFiles(folder, faceName + ".ttf", SearchOption.AllDirectories).FirstOrDefault() : null;
                    if (file != null)
                    {
                        return File.ReadAllBytes(file);
                    }
                }
                throw new FileNotFoundException("Font file not found: " + faceName + ".ttf");
            }
        }
    }
}
