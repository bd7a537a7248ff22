/*
 * Appends the files found under a folder to the end of an existing PDF, then puts the combined
 * result in place of that PDF. The source PDF's pages are merged first into an empty in-memory
 * document. Each attachment is then converted by its type, through Syncfusion or Aspose.Words,
 * into a temporary PDF that is read back and merged after them. An attachment is deleted once its
 * pages are merged; a failed one is logged and left on disk, as is any file whose extension
 * matches no branch. The merged document is written under a second name and then moved over the
 * original.
 */
using Aspose.Words;
using Aspose.Words.Drawing;
using Aspose.Words.Loading;
using Aspose.Words.Saving;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.DocIORenderer;
using Syncfusion.Pdf;
using Syncfusion.Presentation;
using Syncfusion.PresentationToPdfConverter;
using Syncfusion.XlsIORenderer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// strActualPDFName is the PDF to extend and replace; strAttPath is searched with all its
        /// subfolders. Pages follow the order in which EnumerateFiles yields the files, which the
        /// code does not sort. Errors inside the try are reported only through LogDll, never to the
        /// caller.
        /// </summary>
        public int MergeAttachmentsIntoPdf(string strActualPDFName, string strAttPath)
        {
            // Cuts the last four characters, meant for ".pdf", and adds a suffix, so "mail.pdf"
            // becomes "mail_BA.pdf". This runs before the try, so a name shorter than four
            // characters throws ArgumentOutOfRangeException to the caller instead of being logged.
            String strFinalName = strActualPDFName.Remove(strActualPDFName.Length - 4);
            strFinalName += "_BA.pdf";
            try
            {
                // macDoc starts empty and collects every page; the source PDF is merged into it
                // first, so its pages lead the result.
                PdfDocument macDoc = new PdfDocument();
                // This stream is closed only after macDoc has been saved at the end of the method,
                // since the source pages are merged from it.
                FileStream fileStreamMac = new FileStream(strActualPDFName, FileMode.Open, FileAccess.Read);
                PdfDocumentBase pdfDozzmacDoc = PdfDocument.Merge(macDoc, fileStreamMac);
                // The extension tests below are case-sensitive, so "A.DOCX" or "b.JPG" matches no
                // branch and is left untouched. Each matching branch converts to file + ".pdf",
                // merges that, then deletes both the attachment and the temporary file.
                foreach (String file in System.IO.Directory.EnumerateFiles(strAttPath, "*.*", SearchOption.AllDirectories))
                {
                    // ".doc" and ".docx" are tested separately because EndsWith(".doc") is false
                    // for "x.docx".
                    if (file.EndsWith(".doc") || file.EndsWith(".docx"))
                    {
                        // First attempt uses the Syncfusion DocIO renderer; any exception in it
                        // passes control to the Aspose.Words attempt in the catch below.
                        try
                        {
                            DocIORenderer render = new DocIORenderer();
                            FileStream fileStreamPPTX = new FileStream(file,
                               FileMode.Open, FileAccess.Read);
                            // FormatType.Automatic lets DocIO detect from the content whether the
                            // file is a binary .doc or a .docx.
                            WordDocument document = new WordDocument(fileStreamPPTX, Syncfusion.DocIO.FormatType.Automatic);
                            PdfDocument pdfDoc = render.ConvertToPDF(document);
                            FileStream pdfFile = new FileStream(file + ".pdf",
                                             FileMode.Create, FileAccess.Write);
                            pdfDoc.Save(pdfFile);
                            pdfDoc.Close();
                            render.Dispose();
                            document.Dispose();
                            fileStreamPPTX.Close();
                            pdfFile.Close();

                            // The converted pages go through a temporary file beside the
                            // attachment, so "a.docx" becomes "a.docx.pdf". Its bytes are read
                            // whole, so no handle stays open on it.
                            MemoryStream fileStreamPdf = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            // Merge appends this PDF's pages after those already in macDoc, so
                            // attachment pages follow the source PDF and any attachments merged
                            // earlier.
                            PdfDocumentBase pdfDoczz = PdfDocument.Merge(macDoc, fileStreamPdf);

                            // The attachment is removed only after its pages are in macDoc, so a
                            // failure anywhere above keeps it on disk.
                            File.Delete(file);
                            // A failed delete of the temporary PDF is only logged; the pages are
                            // already merged, so the loop goes on to the next file.
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - DOCX TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception e1)
                        {
                            // Second attempt with Aspose.Words, writing the same temporary name.
                            // If this also throws, the error is logged and the Word file stays on
                            // disk.
                            try
                            {
                                string strEX = string.Format(ConstantsDll.TWELVE, e1); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - DOCX TO PDF CONVERSION FAILED! TRYING DIFFERENT CONVERTER!");

                                // Default LoadOptions let Aspose.Words detect the load format from
                                // the stream content.
                                LoadOptions loadOptions = new LoadOptions();

                                Aspose.Words.Document docxDozz11 = new Aspose.Words.Document(new FileStream(file,
                                   FileMode.Open, FileAccess.Read), loadOptions);

                                docxDozz11.Save(file + ".pdf", SaveFormat.Pdf);

                                // Read whole, as in the first attempt, so the temporary file can
                                // be deleted right after the merge.
                                MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                                PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                                File.Delete(file);
                                try { File.Delete(file + ".pdf"); }
                                catch (Exception ex) { string strDeleteEX = string.Format(ConstantsDll.TWELVE, ex); bool isDeleteError = LogDll.WriteErrorLog("@@@@@" + strDeleteEX + " - DOCX TO PDF CONVERSION FAILED!"); }
                            }
                            catch (Exception e2)
                            {
                                string strEX = string.Format(ConstantsDll.TWELVE, e2);
                                LogDll.WriteErrorLog("@@@@@" + strEX + " - DOCX TO PDF CONVERSION FAILED!");
                            }
                        }
                    }
                    else if (file.EndsWith(".xls") || file.EndsWith(".xlsx"))
                    {
                        // Excel files go only through Syncfusion XlsIO. Unlike the Word branch
                        // there is no second converter, so a failure is logged and the workbook
                        // kept.
                        try
                        {
                            XlsIORenderer xlsIORenderer = new XlsIORenderer();
                            FileStream fileStreamPPTX = new FileStream(file,
                               FileMode.Open, FileAccess.Read);
                            PdfDocument pdfDoc = xlsIORenderer.ConvertToPDF(fileStreamPPTX);
                            FileStream pdfFile = new FileStream(file + ".pdf",
                                             FileMode.Create, FileAccess.Write);
                            pdfDoc.Save(pdfFile);
                            pdfDoc.Close();
                            fileStreamPPTX.Close();
                            pdfFile.Close();

                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(file);
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - XLSX TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - XLSX TO PDF CONVERSION FAILED!"); }
                    }
                    else if (file.EndsWith(".ppt") || file.EndsWith(".pptx"))
                    {
                        try
                        {
                            // Presentation.Open reads straight from the path, so no FileStream is
                            // opened for PowerPoint files.
                            Presentation presentation = Presentation.Open(file);
                            PdfDocument doc = PresentationToPdfConverter.Convert(presentation);

                            //Save the PDF file
                            FileStream pdfFile = new FileStream(file + ".pdf",
                                             FileMode.Create, FileAccess.Write);
                            doc.Save(pdfFile);
                            doc.Close();

                            pdfFile.Close();

                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(file);
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - PPTX TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - PPTX TO PDF CONVERSION FAILED!"); }
                    }
                    else if (file.EndsWith(".txt"))
                    {

                        // Plain text is loaded by Aspose.Words with default options and saved as
                        // PDF, the same steps as the Word fallback.
                        try
                        {
                            LoadOptions loadOptions = new LoadOptions();

                            Aspose.Words.Document docxDozz11 = new Aspose.Words.Document(new FileStream(file,
                               FileMode.Open, FileAccess.Read), loadOptions);

                            docxDozz11.Save(file + ".pdf", SaveFormat.Pdf);

                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(file);
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - MSG TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception e1)
                        {
                            string strEX = string.Format(ConstantsDll.TWELVE, e1); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - MSG TO PDF CONVERSION FAILED!");
                        }
                    }
                    else if (file.EndsWith(".csv"))
                    {
                        try
                        {
                            // The bytes are decoded as UTF-8; invalid sequences become replacement
                            // characters rather than causing an exception.
                            var fileContent = System.Text.Encoding.UTF8.GetString(File.ReadAllBytes(file));

                            // The inner catch only logs, so execution goes on to read file +
                            // ".pdf". If no PDF was written, that read throws, the outer catch
                            // logs a second time and the CSV is kept.
                            try
                            {
                                var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(fileContent));
                                var writer = new StreamWriter(stream);
                                writer.Write(fileContent);
                                writer.Flush();
                                // Encoding is set to UTF-8 so Aspose.Words reads the stream as
                                // UTF-8 instead of detecting the encoding itself.
                                LoadOptions loadOptions = new LoadOptions() { Encoding = Encoding.UTF8 };
                                var doc = new Aspose.Words.Document(stream, loadOptions);
                                doc.Save(file + ".pdf", SaveFormat.Pdf);
                            }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - CSV TO PDF CONVERSION FAILED!"); }

                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(file);
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - CSV TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception e1)
                        {
                            string strEX = string.Format(ConstantsDll.TWELVE, e1); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - CSV TO PDF CONVERSION FAILED!");
                        }
                    }
                    else if (file.EndsWith(".rtf"))
                    {
                        try
                        {
                            LoadOptions loadOptions = new LoadOptions();

                            Aspose.Words.Document docxDozz11 = new Aspose.Words.Document(new FileStream(file,
                               FileMode.Open, FileAccess.Read), loadOptions);

                            docxDozz11.Save(file + ".pdf", SaveFormat.Pdf);

                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(file);
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - RTF TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception e1)
                        {
                            string strEX = string.Format(ConstantsDll.TWELVE, e1); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - RTF TO PDF CONVERSION FAILED!");
                        }
                    }
                    else if (file.EndsWith(".jpeg"))
                    {
                        try
                        {
                            // ".jpeg" has its own branch, separate from ".jpg" below. Both insert
                            // the image into a new Aspose.Words document and save that as a PDF.
                            String textLines = file;

                            Aspose.Words.Document docxDozz11 = new Aspose.Words.Document();
                            DocumentBuilder builder = new Aspose.Words.DocumentBuilder(docxDozz11);
                            // InsertImage takes the path, so the image is read from disk at this
                            // point.
                            builder.InsertImage(textLines);

                            docxDozz11.Save(textLines + ".pdf", SaveFormat.Pdf);

                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(textLines + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(textLines);
                            try { File.Delete(textLines + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); LogDll.WriteErrorLog("@@@@@" + strEX + " - CSV TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception e1)
                        {
                            string strEX = string.Format(ConstantsDll.TWELVE, e1); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - CSV TO PDF CONVERSION FAILED!");
                        }
                    }

                    else if (file.EndsWith(".png") || file.EndsWith(".jpg") || file.EndsWith(".gif") || file.EndsWith(".tiff") || file.EndsWith(".bmp"))
                    {
                        try
                        {
                            try
                            {
                                // A new Document holds one empty section and paragraph, where the
                                // builder places the image.
                                Aspose.Words.Document doc = new Aspose.Words.Document();
                                DocumentBuilder builder = new Aspose.Words.DocumentBuilder(doc);
                                Aspose.Words.Drawing.Shape image = builder.InsertImage(file);
                                doc.Save(file + ".pdf", Aspose.Words.SaveFormat.Pdf);
                            }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - IMG TO PDF CONVERSION FAILED!"); }

                            // As with CSV, a failed image conversion leaves no ".pdf" here. This
                            // read then throws and the image file is kept.
                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file + ".pdf"));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);

                            File.Delete(file);
                            try { File.Delete(file + ".pdf"); }
                            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - IMG TO PDF CONVERSION FAILED!"); }
                        }
                        catch (Exception e1) { string strEX = string.Format(ConstantsDll.TWELVE, e1); LogDll.WriteErrorLog("@@@@@" + strEX + " - IMG TO PDF CONVERSION FAILED!"); }
                    }
                    else if (file.EndsWith(".pdf"))
                    {
                        try
                        {
                            // Existing PDFs need no conversion; their bytes are merged as they
                            // are, and the file is deleted afterward.
                            MemoryStream pdfFile1 = new MemoryStream(File.ReadAllBytes(file));
                            PdfDocumentBase pdfDoc1 = PdfDocument.Merge(macDoc, pdfFile1);
                            File.Delete(file);
                        }
                        catch (Exception e1) { string strEX = string.Format(ConstantsDll.TWELVE, e1); LogDll.WriteErrorLog("@@@@@" + strEX + " - IMG TO PDF CONVERSION FAILED!"); }
                    }
                }
                // Any older file with the output name is removed before the merged pages are
                // written.
                if (File.Exists(strFinalName)) { File.Delete(strFinalName); }
                FileStream pdfFileZZ = new FileStream(strFinalName, FileMode.Create, FileAccess.Write);
                // All pages gathered in macDoc are written in this single save. fileStreamMac is
                // closed only after this save and Close.
                macDoc.Save(pdfFileZZ);
                macDoc.Close();
                pdfFileZZ.Close();
                fileStreamMac.Close();
                macDoc = null;
                // The original PDF is deleted first because File.Move throws when the destination
                // already exists.
                if (File.Exists(strActualPDFName)) { File.Delete(strActualPDFName); }
                // After the move the combined PDF carries the original name, so callers keep using
                // strActualPDFName.
                File.Move(strFinalName, strActualPDFName);
                File.Delete(strFinalName);
            }
            catch (Exception ex) { string strEX = string.Format(ConstantsDll.TWELVE, ex); bool isError = LogDll.WriteErrorLog("@@@@@" + strEX + " - ATTACHMENT APPENDING PDF FAILED!"); }
            // Returns 3 whether the merge succeeded or the outer catch logged a failure.
            return 3;
        }
    }
}
