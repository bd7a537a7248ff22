// Stand-in for iText 7's layout module (not served here): a paragraph drawn rotated at a point of a page, over PDFsharp.
using System;
using PdfSharp.Drawing;
using iText.Kernel.Font;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Canvas;
using iText.Layout.Element;
using iText.Layout.Properties;

namespace iText.Layout.Properties
{
    public enum TextAlignment { CENTER }

    public enum VerticalAlignment { MIDDLE }
}

namespace iText.Layout.Element
{
    public class Paragraph
    {
        internal readonly string Text;
        internal PdfFont Font;
        internal float FontSize = 12;
        public Paragraph(string text) { Text = text; }
        public Paragraph SetFont(PdfFont font) { Font = font; return this; }
        public Paragraph SetFontSize(float fontSize) { FontSize = fontSize; return this; }
    }
}

namespace iText.Layout
{
    public class Document
    {
        readonly iText.Kernel.Pdf.PdfDocument pdfDoc;
        public Document(iText.Kernel.Pdf.PdfDocument pdfDoc) { this.pdfDoc = pdfDoc; }
    }

    public class Canvas
    {
        readonly PdfCanvas canvas;
        public Canvas(PdfCanvas pdfCanvas, Rectangle rootArea) { canvas = pdfCanvas; }

        // (x, y) in PDF units from the page's lower left corner; the angle is in radians, counter-clockwise.
        // The text is centred on the point; pageNumber is not used, the canvas draws on its own page.
        public Canvas ShowTextAligned(Paragraph p, float x, float y, int pageNumber, TextAlignment? textAlign,
            VerticalAlignment? vertAlign, float radAngle)
        {
            StandIn.MachineFonts.Ensure();
            using XGraphics g = XGraphics.FromPdfPage(canvas.Page, XGraphicsPdfPageOptions.Append);
            g.TranslateTransform(x, canvas.Page.Height.Point - y);
            g.RotateTransform(-radAngle * 180 / Math.PI);
            var font = new XFont(p.Font?.Family ?? "Helvetica", p.FontSize);
            var brush = new XSolidBrush(XColor.FromArgb((int)Math.Round(canvas.Opacity * 255), canvas.Fill));
            g.DrawString(p.Text, font, brush, 0, 0, XStringFormats.Center);
            return this;
        }
    }
}
