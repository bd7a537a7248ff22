// Stand-in for iText pdfHTML's HtmlConverter (not served here): the page's readable text as paragraphs on A4 pages,
// read with HtmlAgilityPack and written with PDFsharp.
using System.IO;
using System.Text;
using StandIn;

namespace iText.Html2pdf
{
    public class ConverterProperties
    {
    }

    public static class HtmlConverter
    {
        // Closes the PDF stream when done, as iText's writer does.
        public static void ConvertToPdf(Stream htmlStream, Stream pdfStream, ConverterProperties converterProperties)
        {
            string html = new StreamReader(htmlStream, Encoding.UTF8, true).ReadToEnd();
            using PdfSharp.Pdf.PdfDocument doc = PdfText.Render(HtmlText.Parse(html, null));
            doc.Save(pdfStream, true);
        }
    }
}
