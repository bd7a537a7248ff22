// Stand-in for Syncfusion.Pdf's PdfDocument (not served here): merging PDFs page by page, over PDFsharp.
using System.IO;
using PdfSharp.Pdf.IO;

namespace Syncfusion.Pdf
{
    public abstract class PdfDocumentBase
    {
        internal PdfSharp.Pdf.PdfDocument Doc = new PdfSharp.Pdf.PdfDocument();

        // Appends every page of the PDF in the stream (read from its current position) to dest, and returns dest.
        public static PdfDocumentBase Merge(PdfDocumentBase dest, Stream src)
        {
            var ms = new MemoryStream();
            src.CopyTo(ms);
            ms.Position = 0;
            using PdfSharp.Pdf.PdfDocument from = PdfReader.Open(ms, PdfDocumentOpenMode.Import);
            foreach (PdfSharp.Pdf.PdfPage page in from.Pages) dest.Doc.AddPage(page);
            return dest;
        }
    }

    public class PdfDocument : PdfDocumentBase
    {
        public PdfDocument() { }
        internal PdfDocument(PdfSharp.Pdf.PdfDocument doc) { Doc = doc; }

        // Leaves the stream open, for the caller to close.
        public void Save(Stream stream) => Doc.Save(stream, false);

        public void Close() => Doc.Close();
    }
}
