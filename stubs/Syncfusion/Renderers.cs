// Stand-ins for Syncfusion's Word, Excel and PowerPoint to PDF renderers (not served here): a plain stand-in, as no served
// package renders Office files; each gives a one-page PDF naming the file. The licence provider accepts any key.
using System;
using System.IO;
using StandIn;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Pdf;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        // Registers the key and never throws, as the real one does.
        public static void RegisterLicense(string licenseKey) { }
    }
}

namespace Syncfusion.DocIO
{
    public enum FormatType { Doc, Automatic }
}

namespace Syncfusion.DocIO.DLS
{
    public class WordDocument : IDisposable
    {
        internal readonly string Name;

        // FormatType.Doc takes a Word 97-2003 file only; FormatType.Automatic also takes a .docx (a zip package).
        public WordDocument(Stream stream, FormatType type)
        {
            var magic = new byte[4];
            bool doc = stream.Read(magic, 0, 4) == 4 && magic[0] == 0xD0 && magic[1] == 0xCF && magic[2] == 0x11 && magic[3] == 0xE0;
            bool docx = magic[0] == (byte)'P' && magic[1] == (byte)'K';
            if (!doc && !(docx && type == FormatType.Automatic))
                throw new InvalidDataException("The file is not a Word 97-2003 document.");
            Name = Names.Of(stream);
        }

        public void Dispose() { }
    }
}

namespace Syncfusion.DocIORenderer
{
    public class DocIORenderer : IDisposable
    {
        public PdfDocument ConvertToPDF(WordDocument document) => Names.Page("Word document", document.Name);
        public void Dispose() { }
    }
}

namespace Syncfusion.XlsIORenderer
{
    public class XlsIORenderer
    {
        public PdfDocument ConvertToPDF(Stream stream) => Names.Page("Excel workbook", Names.Of(stream));
    }
}

namespace Syncfusion.Presentation
{
    public class Presentation
    {
        internal readonly string Name;
        Presentation(string name) { Name = name; }

        public static Presentation Open(string fileName)
        {
            if (!File.Exists(fileName)) throw new FileNotFoundException("Presentation not found.", fileName);
            return new Presentation(Path.GetFileName(fileName));
        }
    }
}

namespace Syncfusion.PresentationToPdfConverter
{
    public static class PresentationToPdfConverter
    {
        public static PdfDocument Convert(Syncfusion.Presentation.Presentation presentation) => Names.Page("PowerPoint presentation", presentation.Name);
    }
}

namespace StandIn
{
    internal static class Names
    {
        public static string Of(Stream stream) => stream is FileStream fs ? Path.GetFileName(fs.Name) : "(stream)";

        public static PdfDocument Page(string kind, string name) =>
            new PdfDocument(PdfText.Render(new[] { new Block { Text = kind + ": " + name }, new Block { Text = "(not rendered: no Office renderer here)" } }));
    }
}
