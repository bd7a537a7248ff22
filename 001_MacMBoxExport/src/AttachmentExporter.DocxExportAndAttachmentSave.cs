/*
 * Builds a DOCX copy of one mail message, saves its attachments alongside it, and provides size
 * checks and a per-folder attachment save. ExportDocxWithAttachments first writes every attachment
 * of the MAPI message into strAttDir while collecting their names. It then assembles a header
 * block from MAPI and MIME fields, appends the text of the file at str, and has Aspose.Words load
 * that string and save it as DOCX. Both attachment save paths pick a free file name with the same
 * counter scheme and run names through AttachmentLeafName. Failures are logged through LogDll and
 * turned into return codes or false, except when reading the message file.
 */
using System;
using System.IO;
using System.Text;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Returns ConstantsDll.Int6 when the output name or stream cannot be prepared, Int7 when
        /// Aspose.Words fails to load or save, and Int8 after the DOCX is saved. Attachment and
        /// header failures are only logged and do not change the result. mapiMessage supplies the
        /// attachments and delivery time, mailMessage the date, address and subject fields, str the
        /// file whose bytes become the body, and strDOCFileName the target path, which is
        /// renumbered if taken.
        /// </summary>
        public int ExportDocxWithAttachments(Aspose.Email.Mapi.MapiMessage mapiMessage, string strAttDir, Aspose.Email.MailMessage mailMessage, string str, string strDOCFileName)
        {
            // Collects the attachment names for the header row, each followed by "; ", as they
            // were found and before any characters are replaced.
            string strTempAtt = string.Empty;
            try
            {
                foreach (var attachment in mapiMessage.Attachments)
                {
                    // Per-attachment try: a bad name or failed save is logged with errFlag3 and
                    // the loop moves on, so one broken attachment stops neither the others nor the
                    // DOCX export.
                    try
                    {
                        String strAttachmentName = string.Empty;
                        // Names are tried in the order LongFileName, DisplayName, FileName, then
                        // "Unknown-Name" when all are null. An empty but non-null LongFileName
                        // still wins and is later turned into "Unknown-Name" by
                        // AttachmentLeafName.
                        if (attachment.LongFileName != null)
                            strAttachmentName = attachment.LongFileName;
                        else if (attachment.DisplayName != null)
                            strAttachmentName = attachment.DisplayName;
                        else if (attachment.FileName != null)
                            strAttachmentName = attachment.FileName;
                        else
                        {
                            strAttachmentName = "Unknown-Name";
                        }

                        // Single-character names are still saved but are left out of the header
                        // list.
                        if (strAttachmentName.Length > 1)
                        {
                            strTempAtt += strAttachmentName;
                            strTempAtt += "; ";
                        }
                        string strName = strAttachmentName.Trim();
                        // The listed characters become underscores and carriage returns become
                        // spaces before the name is used as a file name.
                        strAttachmentName = strAttachmentName.Replace('Ç', '_');
                        strAttachmentName = strAttachmentName.Replace('À', '_');
                        strAttachmentName = strAttachmentName.Replace('È', '_');
                        strAttachmentName = strAttachmentName.Replace('Ì', '_');
                        strAttachmentName = strAttachmentName.Replace('Ò', '_');
                        strAttachmentName = strAttachmentName.Replace('Ó', '_');
                        strAttachmentName = strAttachmentName.Replace('Ù', '_');
                        strAttachmentName = strAttachmentName.Replace('Ô', '_');
                        strAttachmentName = strAttachmentName.Replace('±', '_');
                        strAttachmentName = strAttachmentName.Replace('Â', '_');
                        strAttachmentName = strAttachmentName.Replace('\r', ' ');
                        // Strips any directory part so the file is written directly inside
                        // strAttDir, e.g. "folder/report.pdf" becomes "report.pdf".
                        strAttachmentName = AttachmentLeafName(strAttachmentName);
                        string strAttFilePath = strAttDir + ConstantsDll.TEN + strAttachmentName;
                        string newFullFilePath = strAttFilePath;
                        int FileNameIncreSignal = ConstantsDll.Int0;
                        // newFullFilePath keeps the first candidate, so each retry is built from
                        // the original base name and extension: base + NINE + 0 + ext, then base +
                        // NINE + 1 + ext, and so on until no file exists. For a name without an
                        // extension, ext is empty and the counter simply goes at the end.
                        while (File.Exists(strAttFilePath))
                        {
                            FileInfo file = new FileInfo(newFullFilePath);
                            string path = file.DirectoryName;
                            string name = file.Name;
                            string ext = file.Extension;
                            string newName = name.Remove((name.Length - ext.Length), ext.Length);
                            strAttFilePath = strAttDir + ConstantsDll.TEN + newName + ConstantsDll.NINE + FileNameIncreSignal + ext;
                            FileNameIncreSignal = FileNameIncreSignal + ConstantsDll.Int1;
                        }
                        attachment.Save(strAttFilePath);
                    }
                    catch (Exception ex)
                    {
                        string strTemp = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag3);
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                string strTemp = string.Format(ConstantsDll.TWELVE, ex);
                bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag4);
            }

            //* Create MIME data
            byte[] mimeMailData = File.ReadAllBytes(str);

            // mainBody starts from ConstantsDll.Thirty5, and each header present adds one entry
            // made of a label constant, the value and Twelve4. The message file read just above is
            // outside any try, so a missing or unreadable str throws to the caller instead of
            // producing a return code.
            string mainBody = ConstantsDll.Thirty5;
            //* Looking for Head information : SendDate 
            try
            {
                // Each header field has its own try, so an exception in one (for example a null
                // From) is logged with its own flag and the rest are still added. mailMessage.Date
                // is used only when the delivery time text is not longer than Int3; if both are
                // that short, no date entry is written.
                if (mapiMessage.DeliveryTime.ToString().Length > ConstantsDll.Int3)
                {
                    mainBody += ConstantsDll.Thirty6 + mapiMessage.DeliveryTime.ToString() + ConstantsDll.Twelve4;
                }
                else if (mailMessage.Date.ToString().Length > ConstantsDll.Int3)
                {
                    mainBody += ConstantsDll.Thirty6 + mailMessage.Date.ToString() + ConstantsDll.Twelve4;
                }
            }
            catch (Exception ex)
            { string strTemp = string.Format(ConstantsDll.TWELVE, ex); bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.Thirty1); }

            //* Looking for Head information : From
            try
            {
                // The ConstantsDll.http2 and http3 substrings are removed from the address text
                // before it goes into the header; To, CC and BCC get the same treatment.
                if (mailMessage.From.ToString().Length > ConstantsDll.Int3)
                {
                    string strTemp = mailMessage.From.ToString();
                    strTemp = strTemp.Replace(ConstantsDll.http2, ConstantsDll.Empty);
                    strTemp = strTemp.Replace(ConstantsDll.http3, ConstantsDll.Empty);
                    mainBody += ConstantsDll.Thirty7 + strTemp + ConstantsDll.Twelve4;
                }
            }
            catch (Exception ex)
            { string strTemp = string.Format(ConstantsDll.TWELVE, ex); bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.Thirty2); }

            //* Looking for Head information : To
            try
            {
                if (mailMessage.To.ToString().Length > ConstantsDll.Int3)
                {
                    string strTemp = mailMessage.To.ToString();
                    strTemp = strTemp.Replace(ConstantsDll.http2, ConstantsDll.Empty);
                    strTemp = strTemp.Replace(ConstantsDll.http3, ConstantsDll.Empty);
                    mainBody += ConstantsDll.Thirty8 + strTemp + ConstantsDll.Twelve4;
                }
            }
            catch (Exception ex)
            { string strTemp = string.Format(ConstantsDll.TWELVE, ex); bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.Thirty3); }

            //* Looking for Head information : CC
            try
            {
                // CC and BCC are tested by count rather than by text length, so even a single
                // short address appears.
                if (mailMessage.CC.Count > ConstantsDll.Int0)
                {
                    string strTemp = mailMessage.CC.ToString();
                    strTemp = strTemp.Replace(ConstantsDll.http2, ConstantsDll.Empty);
                    strTemp = strTemp.Replace(ConstantsDll.http3, ConstantsDll.Empty);
                    mainBody += ConstantsDll.Thirty9 + strTemp + ConstantsDll.Twelve4;
                }
            }
            catch (Exception ex)
            { string strTemp = string.Format(ConstantsDll.TWELVE, ex); bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.Thirty4); }

            //* Looking for Head information : BCC
            try
            {
                if (mailMessage.Bcc.Count > ConstantsDll.Int0)
                {
                    string strTemp = mailMessage.Bcc.ToString();
                    strTemp = strTemp.Replace(ConstantsDll.http2, ConstantsDll.Empty);
                    strTemp = strTemp.Replace(ConstantsDll.http3, ConstantsDll.Empty);
                    mainBody += ConstantsDll.Thirty10 + strTemp + ConstantsDll.Twelve4;
                }
            }
            catch (Exception ex)
            { string strTemp = string.Format(ConstantsDll.TWELVE, ex); bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.Thirty13); }

            //* Looking for Head information : Subject
            try
            {
                string strSubjuct = string.Empty;
                // A subject whose text is not longer than ConstantsDll.Int3 is left out of the
                // header.
                if (mailMessage.Subject.ToString().Length > ConstantsDll.Int3)
                {
                    mainBody += ConstantsDll.Thirty11 + mailMessage.Subject.ToString() + ConstantsDll.Twelve4;
                    string strName = mailMessage.Subject.ToString();
                    string strTemp = strName.Trim();
                    strName = strName.Replace('Ç', '_');
                    strName = strName.Replace('À', '_');
                    strName = strName.Replace('È', '_');
                    strName = strName.Replace('Ì', '_');
                    strName = strName.Replace('Ò', '_');
                    strName = strName.Replace('Ó', '_');
                    strName = strName.Replace('Ù', '_');
                    strName = strName.Replace('Ô', '_');
                    strName = strName.Replace('±', '_');
                    strName = strName.Replace('Â', '_');
                    strName = strName.Replace('\r', ' ');
                }

            }
            catch (Exception ex)
            { string strTemp = string.Format(ConstantsDll.TWELVE, ex); LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.Thirty14); }

            //* Including attachment 
            if (strTempAtt.Length > ConstantsDll.Int3)
            {
                // The attachment row is added only when the collected list text is longer than
                // ConstantsDll.Int3 characters.
                mainBody += ConstantsDll.Thirty12 + strTempAtt.ToString() + ConstantsDll.Twelve4;
            }
            //* Injection mail body
            mainBody += "</table><br>";
            // The whole message file is decoded as UTF-8 and appended after the literal table end
            // and line break, so the header rows come first and the file text follows; Twelve3 is
            // then appended last.
            mainBody += System.Text.Encoding.UTF8.GetString(mimeMailData);
            mainBody += ConstantsDll.Twelve3;

            // The UTF-8 bytes of mainBody seed the stream that Aspose.Words reads below.
            MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(mainBody));
            try
            {
                String newFile = "";
                // Drops the last DOCX_EXT.Length characters to get the base name, so
                // strDOCFileName must be at least that long; a shorter path makes Substring throw,
                // which is caught and returns Int6.
                newFile = strDOCFileName.Substring(ConstantsDll.Int0, strDOCFileName.Length - ConstantsDll.DOCX_EXT.Length);
                int FileNameIncreSignal = ConstantsDll.Int1;
                // If the target exists, the name becomes base + NINE + 1 + DOCX_EXT, then 2, and
                // so on; unlike the attachment loop, this counter starts at Int1.
                while (File.Exists(strDOCFileName))
                {
                    strDOCFileName = newFile + ConstantsDll.NINE + FileNameIncreSignal + ConstantsDll.DOCX_EXT;
                    FileNameIncreSignal = FileNameIncreSignal + ConstantsDll.Int1;
                }
                StreamWriter writer = new System.IO.StreamWriter(stream);
                writer.Write(mainBody);
                writer.Flush();
                // Resets the position to the start before the stream is handed to Aspose.Words for
                // loading.
                stream.Position = ConstantsDll.Int0;
            }
            catch (Exception ex)
            {
                string strTemp = string.Format(ConstantsDll.TWELVE, ex);

                bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag4);
                return ConstantsDll.Int6;
            }
            try
            {
                Aspose.Words.Loading.LoadOptions Lo = new Aspose.Words.Loading.LoadOptions();
                // Setting Encoding makes Aspose.Words decode the stream as UTF-8, matching how
                // mainBody was turned into bytes; the input format is detected by the loader from
                // the content.
                Lo.Encoding = System.Text.Encoding.UTF8;
                Aspose.Words.Document docc = new Aspose.Words.Document(stream, Lo);
                // Writes the loaded document as DOCX to the renumbered strDOCFileName, so an
                // existing file is never replaced.
                Aspose.Words.Saving.SaveOutputParameters PoisiTemp = docc.Save(strDOCFileName, Aspose.Words.SaveFormat.Docx);
            }
            catch (Exception ex)
            {
                string strTemp = string.Format(ConstantsDll.TWELVE, ex);
                bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag4);
                return ConstantsDll.Int7;
            }
            return ConstantsDll.Int8;
        }

        /// <summary>
        /// Measures the attachment by saving it into a memory stream and comparing the byte length
        /// with dTab3AttSizeCheckDouble1 * Int1024 * Int1024. Returns TrueFalg only when the length
        /// is strictly larger. An equal size, a failed save or any other exception gives FalseFlag,
        /// with the exception logged under errFlag5.
        /// </summary>
        public bool SavedAttachmentIsLargerThan(Aspose.Email.Mapi.MapiAttachment att, double dTab3AttSizeCheckDouble1)
        {
            try
            {
                MemoryStream stream = new MemoryStream();
                att.Save(stream);
                long attSizeToBefiltered = stream.Length;
                // Convert.ToInt64 rounds the product to the nearest whole number and throws
                // OverflowException for NaN or out-of-range thresholds; that is caught below, so
                // such a threshold makes the check answer FalseFlag.
                long attSizeToBefilteredTemp = Convert.ToInt64(dTab3AttSizeCheckDouble1 * ConstantsDll.Int1024 * ConstantsDll.Int1024);
                if (attSizeToBefiltered > attSizeToBefilteredTemp)
                {
                    return ConstantsDll.TrueFalg;
                }
            }
            catch (Exception ex)
            {
                string strTemp = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag5);
            }
            return ConstantsDll.FalseFlag;
        }

        /// <summary>
        /// Applies the same strictly-greater rule to a size already known, without saving anything.
        /// With a threshold of 0 the limit is 0, so any positive size returns TrueFalg and a size
        /// of 0 returns FalseFlag. Failures are logged with errFlag6.
        /// </summary>
        public bool AttachmentIsLargerThan(int size, double dTab3AttSizeCheckDouble1)
        {
            try
            {
                long attSizeToBefiltered = size;
                long attSizeToBefilteredTemp = Convert.ToInt64(dTab3AttSizeCheckDouble1 * ConstantsDll.Int1024 * ConstantsDll.Int1024);
                if (attSizeToBefiltered > attSizeToBefilteredTemp)
                {
                    return ConstantsDll.TrueFalg;
                }
            }
            catch (Exception ex)
            {
                string strTemp = string.Format(ConstantsDll.TWELVE, ex);
                bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag6);
            }
            return ConstantsDll.FalseFlag;
        }

        /// <summary>
        /// Saves att into the subfolder strTempItem under DFP and creates that folder when needed.
        /// Existing files are never overwritten, following the same numbering rule as ExportDocxWithAttachments.
        /// Unlike ExportDocxWithAttachments, the name only goes through AttachmentLeafName and no characters are
        /// replaced. Returns TrueFalg after a save, FalseFlag on any failure.
        /// </summary>
        public bool SaveMapiAttachmentToFolder(string DFP, string strTempItem, string strAttachmentName, Aspose.Email.Mapi.MapiAttachment att)
        {
            try
            {
                // The subfolder path is DFP and strTempItem joined with ConstantsDll.TEN. It is
                // created on first use, so later calls for the same item reuse it.
                string strAttFilePathTemp = DFP + ConstantsDll.TEN + strTempItem;
                if (!(Directory.Exists(strAttFilePathTemp)))
                {
                    DirectoryInfo di = Directory.CreateDirectory(strAttFilePathTemp);

                }
                string strAttFilePath = strAttFilePathTemp + ConstantsDll.TEN + AttachmentLeafName(strAttachmentName);
                string newFullFilePath = strAttFilePath;
                int FileNameIncreSignal = ConstantsDll.Int0;
                while (File.Exists(strAttFilePath))
                {
                    FileInfo file = new FileInfo(newFullFilePath);
                    string path = file.DirectoryName;
                    string name = file.Name;
                    string ext = file.Extension;
                    string newName = name.Remove((name.Length - ext.Length), ext.Length);
                    strAttFilePath = strAttFilePathTemp + ConstantsDll.TEN + newName + ConstantsDll.NINE + FileNameIncreSignal + ext;
                    FileNameIncreSignal = FileNameIncreSignal + ConstantsDll.Int1;
                }
                att.Save(strAttFilePath);
                return ConstantsDll.TrueFalg;
            }
            catch (Exception ex)
            {
                // Failures such as creating the folder or an unusable name are logged with
                // errFlag7, and execution falls through to the FalseFlag return.
                string strTemp = string.Format(ConstantsDll.TWELVE, ex);
                bool IsntLogError = LogDll.WriteErrorLog(ConstantsDll.errFlag1 + strTemp + ConstantsDll.errFlag7);
            }

            return ConstantsDll.FalseFlag;
        }

        /// <summary>
        /// Reduces a name to its last path component so any directory parts are dropped and the
        /// file lands directly in the folder it is joined to; null is treated as empty first.
        /// Results that are blank, whitespace or only dots after trimming, such as "..", "..." or
        /// "a/" (whose file part is empty), return "Unknown-Name".
        /// </summary>
        private static string AttachmentLeafName(string name)
        {
            string leaf = Path.GetFileName(name ?? string.Empty);
            if (string.IsNullOrWhiteSpace(leaf) || leaf.Trim().Trim('.').Length == 0)
                return "Unknown-Name";
            return leaf;
        }
    }
}
