/*
 * Saves each attachment of a message into a directory under cleaned-up, numbered names, then
 * builds an HTML page and converts it to a DOCX file with Aspose.Words. The page holds header rows
 * (date, from, to, cc, bcc, subject, and any overlong attachment names), followed by the text of a
 * file read from a given path inside a pre block. Each attachment and each header field has its
 * own try, and failures there are logged through LogDll while the export goes on. NameDocxFile
 * derives a DOCX path from a source path, shortening and numbering it when it would exceed 200
 * characters, and returns that path through its ref parameter.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data;

using Aspose.Email.Mapi;
using Aspose.Email;

using NReco.Csv;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Takes the message in both MAPI and MailMessage form. strAttDir receives the attachments,
        /// str is the file whose bytes become the body, and strDOCFileName is the requested output
        /// path. Returns SEVENZEROTENTHREE once the DOCX is saved, SEVENZEROTENEIGHT if the naming
        /// step throws, and SEVENZEROTENTWO if loading or saving throws. Failures while saving
        /// attachments or reading header fields are only logged. An exception while reading str is
        /// not caught here.
        /// </summary>
        public int ExportDocWithAttachments(MapiMessage mapiMessage, string strAttDir, MailMessage mailMessage, string str, string strDOCFileName)
        {
            // Collects attachment names longer than 300 characters, each followed by a comma, for
            // a header row.
            string strNotFileName = string.Empty;
            string strHtml = string.Empty;
            

            byte[] ba;
            try
            {
                List<MapiAttachment> listattachments = mapiMessage.Attachments;
                foreach (MapiAttachment mapiAttachment in listattachments)
                {
                    // Each attachment has its own try, so one failing save is logged and the loop
                    // moves on to the next attachment.
                    try
                    {
                        string strActFileName = string.Empty;

                        // Takes the name from LongFileName first, then DisplayName, then FileName,
                        // and uses a fixed text if all three are null. An empty but non-null
                        // string is kept as it is.
                        if (mapiAttachment.LongFileName != null)
                        {
                            strActFileName = mapiAttachment.LongFileName;
                        }
                        else if (mapiAttachment.DisplayName != null)
                        {
                            strActFileName = mapiAttachment.DisplayName;
                        }
                        else if (mapiAttachment.FileName != null)
                        {
                            strActFileName = mapiAttachment.FileName;
                        }
                        else
                        {
                            strActFileName = "File Not Available";
                        }

                        // Names over 300 characters are still saved. They are also listed, as they
                        // were before any replacement, in the header.
                        if (strActFileName.Length > 300)
                        {
                            strNotFileName += strActFileName;
                            strNotFileName += ",";
                        }

                        // For example, "Q1 Report (final).pdf" becomes "Q1_Report__final_.pdf".
                        // Each listed character, and then each character the platform disallows in
                        // file names, becomes an underscore. Dots are kept, so the extension
                        // survives.
                        strActFileName = strActFileName.Replace("-", "_");
                        strActFileName = strActFileName.Replace("+", "_");
                        strActFileName = strActFileName.Replace("=", "_");
                        strActFileName = strActFileName.Replace("#", "_");
                        strActFileName = strActFileName.Replace(" ", "_");
                        strActFileName = strActFileName.Replace("$", "_");
                        strActFileName = strActFileName.Replace("&", "_");
                        strActFileName = strActFileName.Replace("!", "_");
                        strActFileName = strActFileName.Replace("(", "_");
                        strActFileName = strActFileName.Replace(")", "_");
                        strActFileName = strActFileName.Replace("*", "_");
                        strActFileName = strActFileName.Replace("~", "_");
                        strActFileName = strActFileName.Replace("/", "_");
                        strActFileName = strActFileName.Replace("\\", "_");
                        foreach (char cInvalid in Path.GetInvalidFileNameChars())
                        {
                            strActFileName = strActFileName.Replace(cInvalid, '_');
                        }
                        // A name made only of dots, such as "..", would point at the current or
                        // parent directory, so its dots become underscores and it turns into "__".
                        if (strActFileName.Length > 0 && strActFileName.Trim('.').Length == 0)
                        {
                            strActFileName = strActFileName.Replace(".", "_");
                        }

                        string strActualName = strAttDir + ConstantsDll.TEN + strActFileName;

                        string startFileName = strActualName;

                        // If "a.pdf" exists, the loop tries "a" + NINE + "1" + ".pdf", then the
                        // same with 2, and so on. Each try is built from startFileName, so
                        // suffixes do not pile up. A name without an extension gets the number at
                        // its end.
                        int i = 1;
                        while (File.Exists(strActualName))
                        {
                            FileInfo fi = new FileInfo(startFileName);
                            string fileName = fi.Name;
                            string ext = fi.Extension;
                            string noExt = fileName.Remove(fileName.Length - ext.Length, ext.Length);

                            strActualName = strAttDir + ConstantsDll.TEN + noExt + ConstantsDll.NINE + i + ext;
                            i++;
                        }


                        mapiAttachment.Save(strActualName);
                    }
                    catch (Exception ex)
                    {
                        string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                        bool bAi = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Exporting Attachment File");
                    }
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bAp = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting Attachment File's Collection");
            }

            // This read is outside any try, so a missing or unreadable file at str throws to the
            // caller.
            ba = File.ReadAllBytes(str);
            strHtml = ConstantsDll.SEVEN;

            try
            {
                // Uses the MAPI delivery time first, and the MailMessage date only when that
                // string is empty.
                if (mapiMessage.DeliveryTime.ToString().Length > 0)
                {
                    strHtml = strHtml + ConstantsDll.FIFTEEN + mapiMessage.DeliveryTime.ToString() + ConstantsDll.ONEEIGHT;
                }
                else if (mailMessage.Date.ToString().Length > 0)
                {
                    strHtml = strHtml + ConstantsDll.FIFTEEN + mailMessage.Date.ToString() + ConstantsDll.ONEEIGHT;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bDf = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting Date");
            }

            try
            {
                // Each header field sits in its own try, so a null or failing field is logged and
                // left out while the other fields still appear. THIRTEENEIGHT and FOURONE are
                // removed from the address text before it is added.
                if (mailMessage.From.ToString().Length > 0)
                {
                    string strDisplayName = mailMessage.From.ToString();
                    strDisplayName = strDisplayName.Replace(ConstantsDll.THIRTEENEIGHT, "");
                    strDisplayName = strDisplayName.Replace(ConstantsDll.FOURONE, "");
                    strHtml = strHtml + ConstantsDll.SIXTEEN + strDisplayName + ConstantsDll.ONEEIGHT;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bEx = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting From");
            }

            try
            {
                if (mailMessage.To.ToString().Length > 0)
                {
                    string strDisplayName = mailMessage.To.ToString();
                    strDisplayName = strDisplayName.Replace(ConstantsDll.THIRTEENEIGHT, "");
                    strDisplayName = strDisplayName.Replace(ConstantsDll.FOURONE, "");
                    strHtml = strHtml + ConstantsDll.SEVENZEROONE + strDisplayName + ConstantsDll.ONEEIGHT;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bFt = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting To");
            }

            try
            {
                // CC and Bcc are tested by Count rather than by string length, so an empty list
                // adds no row.
                if (mailMessage.CC.Count > 0)
                {
                    string strDisplayName = mailMessage.CC.ToString();
                    strDisplayName = strDisplayName.Replace(ConstantsDll.THIRTEENEIGHT, "");
                    strDisplayName = strDisplayName.Replace(ConstantsDll.FOURONE, "");
                    strHtml = strHtml + ConstantsDll.SEVENZEROTHREE + strDisplayName + ConstantsDll.ONEEIGHT;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bGt = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting CC");
            }

            try
            {
                if (mailMessage.Bcc.Count > 0)
                {
                    string strDisplayName = mailMessage.Bcc.ToString();
                    strDisplayName = strDisplayName.Replace(ConstantsDll.THIRTEENEIGHT, "");
                    strDisplayName = strDisplayName.Replace(ConstantsDll.FOURONE, "");
                    strHtml = strHtml + ConstantsDll.SEVENZEROFOUR + strDisplayName + ConstantsDll.ONEEIGHT;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bHs = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting BCC");
            }

            try
            {
                if (mailMessage.Subject.ToString().Length > 0)
                {
                    strHtml = strHtml + ConstantsDll.SEVENZEROFIVE + mailMessage.Subject.ToString() + ConstantsDll.ONEEIGHT;
                }
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bIc = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + " ---> Tenet Bulk Email Converter -> While Getting Subject");
            }

            // Adds a row listing the overlong attachment names gathered in the loop, with the
            // trailing comma left in place.
            if (strNotFileName.Length > 0)
            {
                strHtml = strHtml + ConstantsDll.SEVENZEROEIGHT + strNotFileName.ToString() + ConstantsDll.ONEEIGHT;
            }

            // The file text follows SEVENZERONINE and is closed with "</pre>". It is decoded as
            // UTF-8 whatever encoding the file was written in.
            strHtml += ConstantsDll.SEVENZERONINE;

            strHtml += System.Text.Encoding.UTF8.GetString(ba);
            strHtml += "</pre>";

            // The finished HTML, encoded as UTF-8, becomes the stream that Aspose.Words loads
            // further down.
            MemoryStream stream1 = new MemoryStream(ASCIIEncoding.UTF8.GetBytes(strHtml));

            try
            {
                string str1 = "";
                // Drops the last four characters, the extension length expected here, then retries
                // with NINE, a counter and ZEROFOUR until no file has that name, e.g. base + NINE
                // + "1", then base + NINE + "2". A path shorter than four characters throws here,
                // and the method returns SEVENZEROTENEIGHT.
                str1 = strDOCFileName.Substring(0, strDOCFileName.Length - 4);
                int k = 1;
                while (File.Exists(strDOCFileName))
                {
                    strDOCFileName = str1 + ConstantsDll.NINE + k.ToString() + ConstantsDll.ZEROFOUR;
                    k++;
                }
                StreamWriter writer = new StreamWriter(stream1);
                writer.Write(strHtml);
                writer.Flush();
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + ConstantsDll.JFOURFIVE);
                return ConstantsDll.SEVENZEROTENEIGHT;
            }

            try
            {
                // HTMLCallBack is set on the load options, so it is called for resources the HTML
                // refers to while the document loads. The save always uses the DOCX format,
                // whatever extension strDOCFileName ends with.
                var options = new Aspose.Words.Loading.HtmlLoadOptions();
                options.ResourceLoadingCallback = new HTMLCallBack();
                Aspose.Words.Document docExporting = new Aspose.Words.Document(stream1, options);
                docExporting.ResourceLoadingCallback = new HTMLCallBack();
                docExporting.Save(strDOCFileName, Aspose.Words.SaveFormat.Docx);
            }
            catch (Exception ex)
            {
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                bool bIc = LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + ConstantsDll.JFOURFIVE);
                return ConstantsDll.SEVENZEROTENTWO;
            }

            // Reached only when the DOCX has been written to the numbered strDOCFileName.
            return ConstantsDll.SEVENZEROTENTHREE;
        }

        /// <summary>
        /// Sets strDOCFileName from strActualName by replacing its last four characters with
        /// ZEROFOUR. For example, a 150-character path keeps its first 146 characters and then gets
        /// ZEROFOUR. Results over 200 characters take the shortened branch below. Whenever the
        /// method returns, it returns NINEFIVEONE, so the name comes back only through the ref
        /// parameter.
        /// </summary>
        public int NameDocxFile(ref string strDOCFileName, string strActualName)
        {
            int iActNameLength = strActualName.Length;
            try
            {
                strDOCFileName = strActualName.Substring(0, iActNameLength - 4);
                strDOCFileName = strDOCFileName + ConstantsDll.ZEROFOUR;
                if (strDOCFileName.Length > 200)
                {
                    string str3 = "";
                    // Keeps the directory and the start of the name, cut so that the name with
                    // ZEROSIXONE added is 200 characters long.
                    str3 = strDOCFileName.Substring(0, 200 - ConstantsDll.ZEROSIXONE.Length);
                    strDOCFileName = str3;
                    strDOCFileName = strDOCFileName + ConstantsDll.ZEROSIXONE;
                    int k = 1;
                    // Only this long-name branch makes the name unique. The short form may name an
                    // existing file, and ExportDocWithAttachments then counts past it.
                    while (File.Exists(strDOCFileName))
                    {
                        strDOCFileName = str3 + ConstantsDll.NINE + k.ToString() + ConstantsDll.ZEROSIXONE;
                        k++;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the failure and falls back to the short form, with no length check.
                string errorMsg = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(ConstantsDll.THREE + errorMsg + ConstantsDll.JFIVEZERO);
                strDOCFileName = strActualName.Substring(0, iActNameLength - 4);
                strDOCFileName = strDOCFileName + ConstantsDll.ZEROFOUR;
            }

            return ConstantsDll.NINEFIVEONE;
        }
    }
}
