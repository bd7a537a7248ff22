/*
 * Prepares output for exported mail: it stamps a translucent text watermark onto every page of a
 * PDF, picks a free .mht file name with an optional attachments folder, and saves an Aspose
 * MailMessage as MHTML or HTML. The naming methods return their results through ref parameters;
 * the caller then passes the chosen name to SaveAsMht or SaveAsHtml. Both naming methods test the
 * name by creating and deleting an empty file, and fall back to a name built from the per-folder
 * email count when that test fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Aspose.Email;
using iText.Kernel.Pdf;
using iText.Layout;
using iText.Layout.Element;
using iText.Kernel.Colors;
using iText.Kernel.Font;
using iText.Kernel.Pdf.Canvas;
using iText.Kernel.Pdf.Extgstate;
using iText.IO.Font;
using iText.Kernel.Geom;
using iText.Layout.Properties;


namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        //To add water mark for Non - Empty PDF Files
        public void WaterMarkPdf(string strFile)
        {
            // Drops the last four characters, which assumes a four-character extension; "Mail.pdf"
            // becomes "Mail_WaterMarked.PDF".
            string tempFile = strFile.Remove(strFile.Length - 4);
            tempFile = tempFile + "_WaterMarked.PDF";
            //////// Create a PdfReader instance.
            PdfDocument pdfDoc = new PdfDocument(new PdfReader(strFile),
                    new PdfWriter(tempFile));
            PdfCanvas canvas = new PdfCanvas(pdfDoc.GetFirstPage().NewContentStreamBefore(),
                               new PdfResources(), pdfDoc);
            PdfFont font = PdfFontFactory.CreateFont(FontProgramFactory.CreateFont(iText.IO.Font.Constants.StandardFonts.HELVETICA));
            string text = "FroMail";
            // Chooses the alternate watermark text only when PRODUCTROOTDIR equals this exact
            // string; otherwise the default text above is used.
            if (ConstantsDll.PRODUCTROOTDIR == "Fenrotro Techonologies Private Limited")
            {
                text = "Fenrotro Mail Backup Tool";
            }
            var numberOfPages = pdfDoc.GetNumberOfPages();
            for (int i = 1; i <= numberOfPages; i++)
            {
                // A fresh canvas is made for each page, so graphics state set here does not carry
                // over to the next page.
                PdfCanvas under = new PdfCanvas(pdfDoc.GetPage(i));
                under = under.SetFillColor(ColorConstants.RED);
                Paragraph p = new Paragraph(text).SetFont(font).SetFontSize(40);
                // Saves the state after the red fill is set, so the later restore undoes only the
                // 0.4 fill opacity.
                PdfCanvas over = under.SaveState();
                PdfExtGState gs1 = new PdfExtGState().SetFillOpacity(.4f);
                over = under.SetExtGState(gs1);
                // Draws the paragraph centred on the fixed point (298, 421), with 45 passed as the
                // rotation angle.
                new Canvas(under, pdfDoc.GetDefaultPageSize())
                .ShowTextAligned(p, 298, 421, 1, TextAlignment.CENTER, VerticalAlignment.MIDDLE, 45);
                under.RestoreState();
            }
            // The document must be closed before the files are swapped, because closing is what
            // flushes and releases the temp output.
            pdfDoc.Close();
            // Replaces the original with the watermarked copy so callers keep using the same path.
            File.Delete(strFile);
            File.Move(tempFile, strFile);
            File.Delete(tempFile);
        }

        /// <summary>
        /// Sets strActualName to a .mht path that is free and writable, or to the fallback name if
        /// that path cannot be created or removed.
        /// </summary>
        public void NameMhtFile(ref string strActualName, string DFP, string strFileSavingName, string str, int iCurConvertedEMailsPerFolder)
        {
            strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + ".mht";
            int i = 1;
            // Collision suffixes count up from 1 until an unused name is found; for example, if
            // "x.mht" exists, the next try appends NINE and 1 to the base name.
            while (File.Exists(strActualName))
            {
                strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + ConstantsDll.NINE + i + ".mht";
                i++;
            }
            try
            {
                // Long paths are cut to their first 255 characters before ".mht" is added, so a
                // 300-character name ends up 259 characters long. Because the cut can cause a new
                // clash, the loop below checks for collisions again with its own counter.
                if (strActualName.Length > 255)
                {
                    string tempstr = strActualName.Remove(255, strActualName.Length - 255);
                    strActualName = tempstr;
                    strActualName = strActualName + ".mht";
                    int j = 1;
                    while (File.Exists(strActualName))
                    {
                        strActualName = tempstr + ConstantsDll.NINE + j + ".mht";
                        j++;
                    }
                }
                // Creating and closing an empty file checks that the name can really be written;
                // if it throws, the error is logged and the file is not there for the check below.
                File.Create(strActualName).Close();
            }
            catch (Exception err)
            {
                string errormsg = string.Format(ConstantsDll.TWELVE, err);
                bool bFlagError = LogDll.WriteErrorLog(ConstantsDll.EXCEPTION + errormsg + "strFileSavingName");
            }
            // The probe file is removed so the real save starts on a free path; if removal fails,
            // or if the probe was never created, the name falls back to the folder path plus the
            // email count.
            if (File.Exists(strActualName))
            {
                try
                {
                    File.Delete(strActualName);
                }
                catch (Exception err)
                {
                    string errormsg = string.Format(ConstantsDll.TWELVE, err);
                    bool bFlagError = LogDll.WriteErrorLog(ConstantsDll.EXCEPTION + errormsg + "strFileSavingName");
                    strActualName = DFP + ConstantsDll.TEN + iCurConvertedEMailsPerFolder + ".mht";
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.TEN + iCurConvertedEMailsPerFolder + ".mht";
            }
        }


        /// <summary>
        /// Changes the caller's message to UTF-8 body encoding before writing it as MHTML.
        /// </summary>
        public void SaveAsMht(MailMessage mailMessage, string strActualName)
        {
            mailMessage.BodyEncoding = Encoding.UTF8;
            mailMessage.Save(strActualName, SaveOptions.DefaultMhtml);
        }
        /// <summary>
        /// Works like NameMhtFile, but first sets strAttDir for attachments.
        /// </summary>
        public void PrepareAttachmentOutput(ref string strAttDir, ref string strActualName, string DFP, string strFileSavingName, string str, int iCurConvertedEMailsPerFolder)
        {
            strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + ".mht";
            try
            {
                // Only an existing base directory gets a per-message "_Attachments/" subfolder. If
                // the base is missing, or creating the subfolder throws, attachments go straight
                // into DFP.
                if (Directory.Exists(strAttDir))
                {
                    strAttDir = strAttDir + ConstantsDll.TEN + str + "_Attachments/";
                    try
                    {
                        DirectoryInfo di = Directory.CreateDirectory(strAttDir);
                    }
                    catch (Exception err)
                    {
                        string errormsg = string.Format(ConstantsDll.TWELVE, err);
                        bool bFlagError = LogDll.WriteErrorLog(ConstantsDll.EXCEPTION + errormsg + "strFileSavingName");
                        strAttDir = DFP;
                    }
                }
                else
                {
                    strAttDir = DFP;
                }
            }
            catch (Exception ex)
            {
                string errormsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bFlagError = LogDll.WriteErrorLog(ConstantsDll.EXCEPTION + errormsg + "strFileSavingName");
                strAttDir = DFP;
            }
            // From here on the name is chosen the same way as in NameMhtFile: suffix on collision,
            // cut to 255 characters, create-and-delete probe, then fall back to the email count.
            int i = 1;
            while (File.Exists(strActualName))
            {
                strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + ConstantsDll.NINE + i + ".mht";
                i++;
            }
            try
            {
                if (strActualName.Length > 255)
                {
                    string tempstr = strActualName.Remove(255, strActualName.Length - 255);
                    strActualName = tempstr;
                    strActualName = strActualName + ".mht";
                    int j = 1;
                    while (File.Exists(strActualName))
                    {
                        strActualName = tempstr + ConstantsDll.NINE + j + ".mht";
                        j++;
                    }
                }
                File.Create(strActualName).Close();
            }
            catch (Exception err)
            {
                string errormsg = string.Format(ConstantsDll.TWELVE, err);
                bool bFlagError = LogDll.WriteErrorLog(ConstantsDll.EXCEPTION + errormsg + "strFileSavingName");
            }
            if (File.Exists(strActualName))
            {
                try
                {
                    File.Delete(strActualName);
                }
                catch (Exception err)
                {
                    string errormsg = string.Format(ConstantsDll.TWELVE, err);
                    bool bFlagError = LogDll.WriteErrorLog(ConstantsDll.EXCEPTION + errormsg + "strFileSavingName");
                    strActualName = DFP + ConstantsDll.TEN + iCurConvertedEMailsPerFolder + ".mht";
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.TEN + iCurConvertedEMailsPerFolder + ".mht";
            }
        }

        /// <summary>
        /// Same as SaveAsMht, but writes HTML with Aspose's default HTML options.
        /// </summary>
        public void SaveAsHtml(MailMessage mailMessage, string strActualName)
        {
            mailMessage.BodyEncoding = Encoding.UTF8;
            mailMessage.Save(strActualName, SaveOptions.DefaultHtml);
        }
    }
}
