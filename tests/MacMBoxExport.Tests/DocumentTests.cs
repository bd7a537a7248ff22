/*
 * Checks the PDF and DOCX exports of AttachmentExporter by calling its steps on the sample message
 * in a temporary directory and reading the results back. The PDF tests build pages from HTML with
 * iText and then run the exporter's header, watermark or merge steps. PdfPages and Strings pull
 * each page's text out of its content stream so the asserts can look for header lines and body
 * text. The DOCX test reads the document body through Open XML.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email;
using Aspose.Email.Mapi;
using DocumentFormat.OpenXml.Packaging;
using iText.Html2pdf;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The PDF (type 12) and DOCX (type 11) backups, as bkThreadTab4Next_DoWorkSO makes them.
    public class DocumentTests
    {
        readonly AttachmentExporter ae = new AttachmentExporter();

        // The text of each page: the strings of its text operators, one a line (the stand-ins write WinAnsi text).
        static List<string> PdfPages(string path)
        {
            using PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Import);
            // Import mode opens the file for reading only. Each page's content stream is parsed
            // and its strings joined by newlines, so the list has one entry per page and its Count
            // is the page count.
            return doc.Pages.Cast<PdfPage>().Select(p => string.Join("\n", Strings(ContentReader.ReadContent(p)).Select(s => s.Value))).ToList();
        }

        static IEnumerable<CString> Strings(CObject o)
        {
            // Walks the parsed content recursively. A string is yielded, while a sequence
            // (including the arrays of kerned TJ text) and an operator's operands are searched;
            // numbers, names and other objects add nothing.
            return o is CString s ? new[] { s } : o is CSequence seq ? seq.SelectMany(Strings)
                : o is COperator op ? op.Operands.SelectMany(Strings) : Enumerable.Empty<CString>();
        }

        // PreparePdfExportPaths names the files, the message is saved as HTML, ExportMessageToFile puts the header in front
        // and saves the attachments, the window converts the page, and a Demo run adds the watermark.
        [Fact]
        public void PdfShowsHeaderAndMessageText()
        {
            using var dir = new TempDir();
            dir.Sub("Inbox");
            string attDir = "", html = "", pdf = "", images = "", header = "";
            MailMessage mail = SampleMail.Load(out MapiMessage mapi);
            // Gives ConvertedEMailsPerFolderCountList an entry at index 0, the folder index passed
            // to PreparePdfExportPaths below.
            ae.ConvertedEMailsPerFolderCountList.Add(0);
            ae.PreparePdfExportPaths(ref attDir, ref html, "m1", dir.Path, "Inbox", ref pdf, 0);
            // The HTML must exist at the chosen path before ExportMessageToFile edits it, and the
            // converter then reads the edited page.
            mail.Save(html, SaveOptions.DefaultHtml);
            ae.ExportMessageToFile(attDir, mapi, ref images, mail, html, ref header);
            // CreateNew makes the conversion throw if a PDF already sits at that path.
            using (var source = new FileStream(html, FileMode.Open, FileAccess.Read))
                HtmlConverter.ConvertToPdf(source, new FileStream(pdf, FileMode.CreateNew, FileAccess.Write), new ConverterProperties());
            ae.WaterMarkPdf(pdf);

            Assert.Equal(Path.Combine(dir.Path, "Inbox", "m1.pdf"), pdf);
            string text = string.Join("\n", PdfPages(pdf));
            Assert.Contains("Subject: " + SampleMail.Subject, text);
            Assert.Contains("Attachments: " + SampleMail.Attachment, text);
            Assert.Contains(SampleMail.Text, text);
            // FroMail is looked for as the text of the Demo watermark.
            Assert.Contains("FroMail", text);
            Assert.Equal(SampleMail.AttachmentText, File.ReadAllText(Path.Combine(attDir, SampleMail.Attachment)).Trim());
        }

        // MergeAttachmentsIntoPdf converts the saved attachments and appends their pages to the message's PDF.
        [Fact]
        public void AttachmentPagesAreMergedAfterTheMessage()
        {
            using var dir = new TempDir();
            string pdf = Path.Combine(dir.Path, "m1.pdf"), attDir = dir.Sub("att");
            File.WriteAllText(Path.Combine(dir.Path, "m1.html"), "<p>" + SampleMail.Text + "</p>");
            using (var source = File.OpenRead(Path.Combine(dir.Path, "m1.html")))
                HtmlConverter.ConvertToPdf(source, File.Create(pdf), new ConverterProperties());
            File.WriteAllText(Path.Combine(attDir, SampleMail.Attachment), SampleMail.AttachmentText);
            File.WriteAllText(Path.Combine(attDir, "second.html"), "<p>Second attachment</p>");
            using (var source = File.OpenRead(Path.Combine(attDir, "second.html")))
                HtmlConverter.ConvertToPdf(source, File.Create(Path.Combine(attDir, "second.pdf")), new ConverterProperties());
            // Only second.pdf is left, so the merge meets one attachment already in PDF and one
            // text file it has to convert.
            File.Delete(Path.Combine(attDir, "second.html"));

            ae.MergeAttachmentsIntoPdf(pdf, attDir);
            List<string> pages = PdfPages(pdf);
            // One message page, plus one page for each of the two attachments.
            Assert.Equal(3, pages.Count);
            Assert.Contains(SampleMail.Text, pages[0]);
            Assert.Contains(pages, p => p.Contains(SampleMail.AttachmentText));
            Assert.Contains(pages, p => p.Contains("Second attachment"));
            // The attachment files are gone after the merge.
            Assert.Empty(Directory.EnumerateFiles(attDir));
        }

        // PrepareAttachmentOutput and SaveAsHtml write the page, NameDocxFile names the document, ExportDocxWithAttachments writes it.
        [Fact]
        public void DocxShowsHeaderAndMessageText()
        {
            using var dir = new TempDir();
            dir.Sub("Inbox");
            // attDir starts as the destination root and is replaced through ref by
            // PrepareAttachmentOutput.
            string attDir = dir.Path, page = "", doc = "";
            MailMessage mail = SampleMail.Load(out MapiMessage mapi);
            ae.PrepareAttachmentOutput(ref attDir, ref page, dir.Path, "m1", "Inbox", 0);
            ae.SaveAsHtml(mail, page);
            ae.NameDocxFile(ref doc, page);
            Assert.Equal(0, ae.ExportDocxWithAttachments(mapi, attDir, mail, page, doc));

            using WordprocessingDocument word = WordprocessingDocument.Open(doc, false);
            // InnerText joins all text runs without separators, so the checks below only look for
            // substrings.
            string text = word.MainDocumentPart.Document.Body.InnerText;
            Assert.Contains(SampleMail.Subject, text);
            Assert.Contains("Alice Example", text);
            Assert.Contains(SampleMail.Text, text);
            Assert.True(File.Exists(Path.Combine(attDir, SampleMail.Attachment)));
        }
    }
}
