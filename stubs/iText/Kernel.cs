// Stand-in for iText 7's kernel (not served here): an existing PDF opened for changes, embedded file attachments,
// and the watermark canvas state, over PDFsharp.
using System.Collections.Generic;
using System.IO;
using PdfSharp.Drawing;
using PdfSharp.Pdf.IO;
using iText.Kernel.Geom;
using iText.Kernel.Pdf.Filespec;

namespace iText.IO.Font.Constants
{
    public static class StandardFonts
    {
        public const string HELVETICA = "Helvetica";
    }
}

namespace iText.IO.Font
{
    public class FontProgram
    {
        internal readonly string Name;
        internal FontProgram(string name) { Name = name; }
    }

    public static class FontProgramFactory
    {
        /// <summary>
        /// Keeps the argument only as a family name and reads no file, unlike iText, which loads
        /// the font program from the given path or name.
        /// </summary>
        public static FontProgram CreateFont(string fontProgram) => new FontProgram(fontProgram);
    }
}

namespace iText.Kernel.Font
{
    public class PdfFont
    {
        internal readonly string Family;
        internal PdfFont(string family) { Family = family; }
    }

    public static class PdfFontFactory
    {
        public static PdfFont CreateFont(iText.IO.Font.FontProgram fontProgram) => new PdfFont(fontProgram.Name);
    }
}

namespace iText.Kernel.Colors
{
    public class Color
    {
        internal readonly XColor Value;
        internal Color(XColor value) { Value = value; }
    }

    public static class ColorConstants
    {
        public static readonly Color RED = new Color(XColor.FromArgb(255, 0, 0));
    }
}

namespace iText.Kernel.Geom
{
    public class Rectangle
    {
        internal readonly float Width, Height;
        internal Rectangle(float width, float height) { Width = width; Height = height; }
    }

    public class PageSize : Rectangle
    {
        internal static readonly PageSize A4 = new PageSize(595, 842);
        PageSize(float width, float height) : base(width, height) { }
    }
}

namespace iText.Kernel.Pdf
{
    public class PdfDictionary
    {
    }

    public class PdfStream : PdfDictionary
    {
    }

    public class PdfName
    {
    }

    public class PdfResources
    {
    }

    public class PdfVersion
    {
        public static readonly PdfVersion PDF_2_0 = new PdfVersion(20);
        internal readonly int Number;
        PdfVersion(int number) { Number = number; }
    }

    public class WriterProperties
    {
        internal PdfVersion Version;
        public WriterProperties SetPdfVersion(PdfVersion version) { Version = version; return this; }
    }

    public class PdfReader
    {
        internal readonly MemoryStream Data;
        public PdfReader(string filename) { Data = new MemoryStream(File.ReadAllBytes(filename)); }
    }

    // Creates the output file at once, as iText does; the PDF is written on PdfDocument.Close.
    public class PdfWriter
    {
        internal readonly Stream Stream;
        internal readonly WriterProperties Properties;
        public PdfWriter(string filename) : this(filename, new WriterProperties()) { }
        public PdfWriter(string filename, WriterProperties properties)
        {
            Stream = new FileStream(filename, FileMode.Create, FileAccess.Write);
            Properties = properties;
        }
    }

    public class PdfPage
    {
        internal readonly PdfSharp.Pdf.PdfPage Page;
        internal PdfPage(PdfSharp.Pdf.PdfPage page) { Page = page; }

        // An empty content stream changes nothing on the page.
        public PdfStream NewContentStreamBefore() => new PdfStream();
    }

    public class PdfDocument
    {
        internal readonly PdfSharp.Pdf.PdfDocument Doc;
        readonly PdfWriter writer;

        public PdfDocument(PdfReader reader, PdfWriter writer)
        {
            StandIn.MachineFonts.Ensure();
            Doc = PdfSharp.Pdf.IO.PdfReader.Open(reader.Data, PdfDocumentOpenMode.Modify);
            if (writer.Properties.Version != null) Doc.Version = writer.Properties.Version.Number;
            this.writer = writer;
        }

        public int GetNumberOfPages() => Doc.PageCount;
        public PdfPage GetPage(int pageNum) => new PdfPage(Doc.Pages[pageNum - 1]);
        public PdfPage GetFirstPage() => GetPage(1);
        public PageSize GetDefaultPageSize() => PageSize.A4;

        public void AddFileAttachment(string key, PdfFileSpec fs) => Doc.AddEmbeddedFile(key, new MemoryStream(fs.Data));

        public void Close()
        {
            Doc.Save(writer.Stream, true);
            Doc.Close();
        }
    }
}

namespace iText.Kernel.Pdf.Filespec
{
    public class PdfFileSpec
    {
        internal readonly byte[] Data;
        /// <summary>
        /// Only the bytes are kept; the description and MIME type passed to CreateEmbeddedFileSpec
        /// are dropped, while iText writes them into the file specification.
        /// </summary>
        PdfFileSpec(byte[] data) { Data = data; }

        // The name the viewer shows is the key given to PdfDocument.AddFileAttachment.
        public static PdfFileSpec CreateEmbeddedFileSpec(iText.Kernel.Pdf.PdfDocument doc, byte[] fileStore, string description,
            string fileDisplay, iText.Kernel.Pdf.PdfName mimeType, iText.Kernel.Pdf.PdfDictionary fileParameter,
            iText.Kernel.Pdf.PdfName afRelationshipValue) => new PdfFileSpec(fileStore);
    }
}

namespace iText.Kernel.Pdf.Extgstate
{
    public class PdfExtGState
    {
        internal float? FillOpacity;
        public PdfExtGState SetFillOpacity(float fillingOpacity) { FillOpacity = fillingOpacity; return this; }
    }
}

namespace iText.Kernel.Pdf.Canvas
{
    // Keeps the fill colour and opacity that iText.Layout.Canvas draws with; SaveState/RestoreState stack them.
    public class PdfCanvas
    {
        internal readonly PdfSharp.Pdf.PdfPage Page;
        internal XColor Fill = XColors.Black;
        internal double Opacity = 1;
        readonly Stack<(XColor, double)> saved = new Stack<(XColor, double)>();

        public PdfCanvas(iText.Kernel.Pdf.PdfPage page) { Page = page.Page; }
        /// <summary>
        /// Keeps no page in this stub, so nothing drawn through this canvas reaches the document,
        /// unlike iText, which writes its operators into the given content stream.
        /// </summary>
        public PdfCanvas(iText.Kernel.Pdf.PdfStream contentStream, iText.Kernel.Pdf.PdfResources resources, iText.Kernel.Pdf.PdfDocument document) { }

        public PdfCanvas SetFillColor(iText.Kernel.Colors.Color color) { Fill = color.Value; return this; }
        public PdfCanvas SaveState() { saved.Push((Fill, Opacity)); return this; }
        public PdfCanvas RestoreState() { (Fill, Opacity) = saved.Pop(); return this; }

        /// <summary>
        /// Only the fill opacity is taken from the graphics state here; iText applies every entry
        /// the PdfExtGState carries.
        /// </summary>
        public PdfCanvas SetExtGState(iText.Kernel.Pdf.Extgstate.PdfExtGState extGState)
        {
            if (extGState.FillOpacity.HasValue) Opacity = extGState.FillOpacity.Value;
            return this;
        }
    }
}
