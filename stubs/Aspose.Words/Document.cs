// Stand-in for Aspose.Words' Document, DocumentBuilder and License (not served here): loads HTML, text, RTF, .docx or a
// picture (with ImageSharp) as paragraphs and saves .docx with DocumentFormat.OpenXml (a ".doc" name gets the same OpenXML content) or PDF with PDFsharp.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Aspose.Words.Drawing;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using SixLabors.ImageSharp;
using StandIn;
using W = DocumentFormat.OpenXml.Wordprocessing;

namespace Aspose.Words
{
    public enum SaveFormat { Docx, Pdf }

    public class License
    {
        // No key is valid for this stand-in.
        public void SetLicense(Stream stream)
        {
            // Aspose.Words returns normally for a valid licence; this stub throws on every call.
            throw new InvalidOperationException("The licence is not valid.");
        }
    }

    public class DocumentBuilder
    {
        readonly Document doc;
        public DocumentBuilder(Document doc) { this.doc = doc; }

        public Shape InsertImage(string fileName)
        {
            byte[] data = Document.Picture(File.ReadAllBytes(fileName)) ?? throw new InvalidDataException("The file is not a picture.");
            doc.Blocks.Add(new Block { Image = data });
            return new Shape();
        }
    }

    public class Document
    {
        internal readonly List<Block> Blocks = new List<Block>();
        static readonly Regex ControlWord = new Regex(@"\G\\([a-zA-Z]+)(-?\d+)? ?");
        static readonly HashSet<string> RtfHidden = new HashSet<string>
        {
            "fonttbl", "colortbl", "stylesheet", "info", "pict", "object", "header", "footer", "listtable",
            "listoverridetable", "rsidtbl", "generator", "themedata", "datastore", "latentstyles"
        };

        public IResourceLoadingCallback ResourceLoadingCallback { get; set; }

        public Document() { }

        // Reads the whole stream (from its start when it can seek) and tells the format from the content:
        // HTML (always with HtmlLoadOptions), .docx, RTF, a JPEG/PNG/GIF/BMP/TIFF picture, else plain text.
        public Document(Stream stream, LoadOptions loadOptions)
        {
            if (stream.CanSeek) stream.Position = 0;
            var ms = new MemoryStream();
            stream.CopyTo(ms);
            byte[] data = ms.ToArray();
            Encoding enc = loadOptions?.Encoding ?? Encoding.UTF8;
            string Text() => new StreamReader(new MemoryStream(data), enc, true).ReadToEnd();
            if (loadOptions is HtmlLoadOptions) { Html(Text(), loadOptions.ResourceLoadingCallback); return; }
            if (Starts(data, 0x50, 0x4B)) { Docx(ms); return; }
            // Aspose.Words reads Word 97-2003 files; this stub throws for them.
            if (Starts(data, 0xD0, 0xCF, 0x11, 0xE0)) throw new NotSupportedException("Binary Word 97-2003 files are not read by this stand-in.");
            byte[] picture = Picture(data);
            if (picture != null) { Blocks.Add(new Block { Image = picture }); return; }
            string text = Text();
            if (text.TrimStart().StartsWith("{\\rtf")) text = Rtf(text);
            else if (text.TrimStart().StartsWith("<")) { Html(text, loadOptions?.ResourceLoadingCallback); return; }
            foreach (string line in text.Replace("\r\n", "\n").Split('\n', '\r')) Blocks.Add(new Block { Text = line });
        }

        public SaveOutputParameters Save(string fileName, SaveFormat saveFormat)
        {
            if (saveFormat == SaveFormat.Pdf)
            {
                using PdfSharp.Pdf.PdfDocument pdf = PdfText.Render(Blocks);
                pdf.Save(fileName);
            }
            else
            {
                using var fs = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite);
                using WordprocessingDocument w = WordprocessingDocument.Create(fs, WordprocessingDocumentType.Document);
                MainDocumentPart main = w.AddMainDocumentPart();
                var body = new W.Body();
                uint n = 0;
                foreach (Block b in Blocks)
                    body.Append(b.Image == null
                        ? new W.Paragraph(new W.Run(new W.Text(b.Text) { Space = SpaceProcessingModeValues.Preserve }))
                        : new W.Paragraph(new W.Run(Drawing(main, b.Image, ++n))));
                main.Document = new W.Document(body);
                main.Document.Save();
            }
            return new SaveOutputParameters();
        }

        static bool Starts(byte[] data, params byte[] magic) => data.Length >= magic.Length && magic.Select((m, i) => data[i] == m).All(x => x);

        // The picture as JPEG or PNG (GIF, BMP and TIFF are turned into PNG with ImageSharp), or null for other bytes.
        internal static byte[] Picture(byte[] d)
        {
            if (Starts(d, 0xFF, 0xD8) || Starts(d, 0x89, 0x50, 0x4E, 0x47)) return d;
            if (!(Starts(d, 0x42, 0x4D) || Starts(d, 0x47, 0x49, 0x46, 0x38) || Starts(d, 0x49, 0x49, 0x2A, 0) || Starts(d, 0x4D, 0x4D, 0, 0x2A))) return null;
            try
            {
                using Image img = Image.Load(d);
                var ms = new MemoryStream();
                img.SaveAsPng(ms);
                return ms.ToArray();
            }
            catch (ImageFormatException) { return null; }
        }

        void Html(string html, IResourceLoadingCallback callback)
        {
            Blocks.AddRange(HtmlText.Parse(html, src =>
            {
                var args = new ResourceLoadingArgs(src);
                ResourceLoadingAction action = callback?.ResourceLoading(args) ?? ResourceLoadingAction.Default;
                byte[] data = null;
                if (action == ResourceLoadingAction.Default && src.StartsWith("data:") && src.Contains(";base64,"))
                    data = Convert.FromBase64String(src.Substring(src.IndexOf(',') + 1));
                else if (action == ResourceLoadingAction.Default)
                {
                    string path = src.StartsWith("file://") ? new Uri(src).LocalPath : src;
                    // Only rooted local paths and base64 data URIs give a picture here. Web
                    // addresses and relative paths give none, where Aspose.Words would fetch or
                    // resolve them.
                    if (Path.IsPathRooted(path) && File.Exists(path)) data = File.ReadAllBytes(path);
                }
                return data == null ? null : Picture(data);
            }));
        }

        void Docx(Stream stream)
        {
            using WordprocessingDocument w = WordprocessingDocument.Open(stream, false);
            // Only paragraph text is kept; pictures and formatting in the file are dropped, while
            // Aspose.Words keeps them.
            foreach (W.Paragraph p in w.MainDocumentPart.Document.Body.Descendants<W.Paragraph>())
                Blocks.Add(new Block { Text = p.InnerText });
        }

        // The text of an RTF document: paragraphs, tabs, escaped and Unicode characters; tables of fonts, colours etc. left out.
        static string Rtf(string rtf)
        {
            var sb = new StringBuilder();
            var groups = new Stack<bool>();
            bool hidden = false;
            for (int i = 0; i < rtf.Length; i++)
            {
                char c = rtf[i];
                if (c == '{') { groups.Push(hidden); continue; }
                if (c == '}') { hidden = groups.Count > 0 && groups.Pop(); continue; }
                if (c == '\r' || c == '\n') continue;
                if (c != '\\' || i + 1 >= rtf.Length) { if (!hidden) sb.Append(c); continue; }
                char next = rtf[i + 1];
                if (next == '\\' || next == '{' || next == '}') { if (!hidden) sb.Append(next); i++; continue; }
                if (next == '*') { hidden = true; i++; continue; }
                if (next == '\'' && i + 3 < rtf.Length)
                {
                    if (!hidden) sb.Append((char)Convert.ToByte(rtf.Substring(i + 2, 2), 16));
                    i += 3;
                    continue;
                }
                Match m = ControlWord.Match(rtf, i);
                if (!m.Success) { i++; continue; }
                i += m.Length - 1;
                string word = m.Groups[1].Value;
                if (RtfHidden.Contains(word)) hidden = true;
                if (hidden) continue;
                if (word == "par" || word == "line" || word == "row") sb.Append('\n');
                else if (word == "tab" || word == "cell") sb.Append('\t');
                else if (word == "u" && m.Groups[2].Success)
                {
                    sb.Append((char)(short)int.Parse(m.Groups[2].Value));
                    if (i + 1 < rtf.Length && rtf[i + 1] == '?') i++;
                }
            }
            return sb.ToString();
        }

        // An inline picture, as wide as it is in points up to the text width of an A4 page.
        static W.Drawing Drawing(MainDocumentPart main, byte[] data, uint id)
        {
            ImagePart part = main.AddImagePart(Starts(data, 0xFF, 0xD8) ? ImagePartType.Jpeg : ImagePartType.Png);
            using (var s = new MemoryStream(data)) part.FeedData(s);
            double w, h;
            using (PdfSharp.Drawing.XImage img = PdfSharp.Drawing.XImage.FromStream(new MemoryStream(data))) { w = img.PointWidth; h = img.PointHeight; }
            double scale = Math.Min(1, 450 / w);
            long cx = (long)(w * scale * 12700), cy = (long)(h * scale * 12700);
            string rid = main.GetIdOfPart(part);
            return new W.Drawing(
                "<w:drawing xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\">" +
                "<wp:inline xmlns:wp=\"http://schemas.openxmlformats.org/drawingml/2006/wordprocessingDrawing\">" +
                $"<wp:extent cx=\"{cx}\" cy=\"{cy}\"/><wp:docPr id=\"{id}\" name=\"Picture {id}\"/>" +
                "<a:graphic xmlns:a=\"http://schemas.openxmlformats.org/drawingml/2006/main\">" +
                "<a:graphicData uri=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
                "<pic:pic xmlns:pic=\"http://schemas.openxmlformats.org/drawingml/2006/picture\">" +
                $"<pic:nvPicPr><pic:cNvPr id=\"{id}\" name=\"image{id}\"/><pic:cNvPicPr/></pic:nvPicPr>" +
                $"<pic:blipFill><a:blip r:embed=\"{rid}\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"/>" +
                "<a:stretch><a:fillRect/></a:stretch></pic:blipFill>" +
                $"<pic:spPr><a:xfrm><a:off x=\"0\" y=\"0\"/><a:ext cx=\"{cx}\" cy=\"{cy}\"/></a:xfrm>" +
                "<a:prstGeom prst=\"rect\"><a:avLst/></a:prstGeom></pic:spPr></pic:pic></a:graphicData></a:graphic></wp:inline></w:drawing>");
        }
    }
}
