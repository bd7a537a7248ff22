/*
 * Exports a mail message's attachments and rewrites the message file so that it starts with an
 * HTML summary header. It also loads a one-column CSV into the shared OfficeAdminUserList, builds
 * nested Exchange Web Services folders from a slash-separated path, splits folder paths into their
 * parts, and creates a Unicode PST store with a renamed root. Failures are logged through
 * LogDll.WriteErrorLog with a distinct ConstantsDll suffix for each site. Callers get a bool, an
 * int status code or null in place of an exception, except where a read happens outside any try
 * block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Exchange;

using NReco.Csv;

namespace MacMBoxExport
{
    using ConstantsDll = EngineConstantsDll;

    public partial class AttachmentExporter
    {
        /// <summary>
        /// Update attachments names and message content
        /// </summary>
        public void SaveAttachmentsAndAddHtmlHeader(string str, MapiMessage mapiMessage, MailMessage mailMessage, string strAttDir)
        {
            // The original file content is read before anything else because the file at str is
            // overwritten at the end. This call is outside every try, so a missing or unreadable
            // file throws to the caller before any attachment is saved.
            byte[] bytesmsg1 = File.ReadAllBytes(str);
            // Collects every non-empty attachment name, each followed by CRLF, for the backed-up
            // attachments line in the header.
            string pAttachmentName = string.Empty;

            try
            {
                foreach (MapiAttachment attachment in mapiMessage.Attachments)
                {
                    // Each attachment has its own try, so one failing save is logged and skipped
                    // while the others are still written.
                    try
                    {
                        string pAttachmentName1 = string.Empty;
                        // The name comes from the first of LongFileName, DisplayName or FileName
                        // that is not null, else "Noname". Only null is tested, so an empty
                        // LongFileName is still chosen and then left out of the summary list.
                        if (attachment.LongFileName != null)
                            pAttachmentName1 = attachment.LongFileName;
                        else if (attachment.DisplayName != null)
                            pAttachmentName1 = attachment.DisplayName;
                        else if (attachment.FileName != null)
                            pAttachmentName1 = attachment.FileName;
                        else
                            pAttachmentName1 = "Noname";

                        if (pAttachmentName1.Length > 0)
                        {
                            pAttachmentName += pAttachmentName1;
                            pAttachmentName += "\r\n";
                        }

                        string pAttachmentName2 = pAttachmentName1.Trim();
                        // Characters that are invalid or awkward in file names are swapped for
                        // safe ones, for example "a b:c?.txt" becomes "a_b;c_.txt". '/' becomes
                        // the look-alike U+2215 so the name stays one path segment.
                        pAttachmentName1 = pAttachmentName1.Replace(' ', '_');
                        pAttachmentName1 = pAttachmentName1.Replace(':', ';');
                        pAttachmentName1 = pAttachmentName1.Replace('+', '-');
                        pAttachmentName1 = pAttachmentName1.Replace('/', '\u2215');//&#8725;
                        pAttachmentName1 = pAttachmentName1.Replace('\\', '_');
                        pAttachmentName1 = pAttachmentName1.Replace('*', 'x');
                        pAttachmentName1 = pAttachmentName1.Replace('\"', '_');
                        pAttachmentName1 = pAttachmentName1.Replace('?', '_');
                        pAttachmentName1 = pAttachmentName1.Replace('<', '_');
                        pAttachmentName1 = pAttachmentName1.Replace('>', '_');
                        pAttachmentName1 = pAttachmentName1.Replace('|', '_');
                        String strrAttachmentFile = strAttDir + ConstantsDll.TEN + pAttachmentName1;
                        String strrAttachmentFileBKP = strrAttachmentFile;
                        int j = 1;
                        // On a name clash, the suffix is rebuilt from the unsuffixed backup name
                        // each time, so "x.pdf" tries x + NINE + "1" + ".pdf", then x + NINE + "2"
                        // + ".pdf", and suffixes never stack.
                        while (File.Exists(strrAttachmentFile))
                        {
                            FileInfo fi = new FileInfo(strrAttachmentFileBKP);
                            string dir = fi.DirectoryName;
                            string fName = fi.Name;
                            string fExt = fi.Extension;
                            // Strips the extension from the file name, so "report.pdf" gives
                            // "report" and a name without a dot keeps its full text.
                            string fNameOnly = fName.Remove(fName.Length - fExt.Length, fExt.Length);

                            strrAttachmentFile = strAttDir + ConstantsDll.TEN + fNameOnly;
                            strrAttachmentFile += ConstantsDll.NINE + j.ToString();
                            strrAttachmentFile += fExt;
                            j ++;
                        }

                        attachment.Save(strrAttachmentFile);
                    }
                    catch (Exception ex)
                    {
                        String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                        Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                            + ConstantsDll.TEN);
                        continue;
                    }
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.NINE);
            }

            string messageContent = string.Empty;
            string data = string.Empty;
            string dateTemp = string.Empty;
            try
            {
                // If this fails, dateTemp stays empty and the title line is built without a
                // timestamp.
                dateTemp = LogDll.CreateCompatibleEmailDateTime();
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.ELEVEN);
            }

            messageContent = ConstantsDll.MAILMESSAGETITTLE + dateTemp + ConstantsDll.STRNOTRUNCATE;
            // Each header field has its own try, so one missing or failing property drops only
            // that line and the rest of the summary is still built.
            try
            {
                if (mapiMessage.DeliveryTime.ToString().Length > 1)
                {
                    messageContent = messageContent + ConstantsDll.MAILSENT + mapiMessage.DeliveryTime.ToString() + ConstantsDll.HTMLNEWLINEEXTRA;
                }
                else if (mailMessage.Date.ToString().Length > 1)
                {
                    messageContent = messageContent + ConstantsDll.MAILSENT + mailMessage.Date.ToString() + ConstantsDll.HTMLNEWLINEEXTRA;
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.SEVENTEEN);
            }

            try
            {
                if (mailMessage.From.ToString().Length > 1)
                {
                    string strFrom = mailMessage.From.ToString();
                    // The triple angle bracket markers are removed before HTML encoding, so they
                    // do not show up as escaped text in the header.
                    strFrom = strFrom.Replace(ConstantsDll.STROPENTRIPPLEANGLEBRAKET, "");
                    strFrom = strFrom.Replace(ConstantsDll.STRCLOSETRIPPLEANGLEBRAKET, "");

                    messageContent = messageContent + ConstantsDll.MAILFROM + WebUtility.HtmlEncode(strFrom) + ConstantsDll.HTMLNEWLINEEXTRA;
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.EIGHTEEN);
            }

            try
            {
                if (mailMessage.To.ToString().Length > 1)
                {
                    string strDispTo = mailMessage.To.ToString();
                    strDispTo = strDispTo.Replace(ConstantsDll.STROPENTRIPPLEANGLEBRAKET, "");
                    strDispTo = strDispTo.Replace(ConstantsDll.STRCLOSETRIPPLEANGLEBRAKET, "");

                    messageContent = messageContent + ConstantsDll.RECIPIENTTO + WebUtility.HtmlEncode(strDispTo) + ConstantsDll.HTMLNEWLINEEXTRA;
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.NINETEEN);
            }

            try
            {
                // CC and Bcc are tested by Count rather than by string length, so an empty
                // collection adds no line.
                if (mailMessage.CC.Count > 0)
                {
                    string strDispTo = mailMessage.CC.ToString();
                    strDispTo = strDispTo.Replace(ConstantsDll.STROPENTRIPPLEANGLEBRAKET, "");
                    strDispTo = strDispTo.Replace(ConstantsDll.STRCLOSETRIPPLEANGLEBRAKET, "");

                    messageContent = messageContent + ConstantsDll.RECIPIENTCC + WebUtility.HtmlEncode(strDispTo) + ConstantsDll.HTMLNEWLINEEXTRA;
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.TWENTY);
            }

            try
            {
                if (mailMessage.Bcc.Count > 0)
                {
                    string strDispTo = mailMessage.Bcc.ToString();
                    strDispTo = strDispTo.Replace(ConstantsDll.STROPENTRIPPLEANGLEBRAKET, "");
                    strDispTo = strDispTo.Replace(ConstantsDll.STRCLOSETRIPPLEANGLEBRAKET, "");

                    messageContent = messageContent + ConstantsDll.RECIPIENTBCC + WebUtility.HtmlEncode(strDispTo) + ConstantsDll.HTMLNEWLINEEXTRA;
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.TWENTYONE);
            }

            try
            {
                if (mailMessage.Subject.ToString().Length > 1)
                {
                    // The subject is HTML-encoded before it goes into the header, so markup in a
                    // subject is shown as text.
                    messageContent = messageContent + ConstantsDll.MAILSUBJECTEIGHTTEEN + WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + ConstantsDll.HTMLNEWLINEEXTRA;

                    string psubject = mailMessage.Subject.ToString();
                    string psubject2 = psubject.Trim();
                    psubject = psubject.Replace(' ', '_');
                    psubject = psubject.Replace(':', ';');
                    psubject = psubject.Replace('+', '-');
                    psubject = psubject.Replace('/', '\u2215');
                    psubject = psubject.Replace('\\', '_');
                    psubject = psubject.Replace('*', 'x');
                    psubject = psubject.Replace('\"', '_');
                    psubject = psubject.Replace('?', '_');
                    psubject = psubject.Replace('<', '_');
                    psubject = psubject.Replace('>', '_');
                    psubject = psubject.Replace('|', '_');
                }
            }
            catch (Exception ex)
            {
                String strMessage1 = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage1
                    + ConstantsDll.TWENTYTWO);
            }

            #region  //BACKED UP ATTACHMENTS

            // The attachment list is appended only when at least one name was recorded. Entries
            // stay separated by CRLF inside the encoded text.
            if (pAttachmentName.Length > 1)
            {
                messageContent = messageContent + ConstantsDll.MAILBACKEDATTACH + WebUtility.HtmlEncode(pAttachmentName.ToString()) + ConstantsDll.HTMLNEWLINEEXTRA;
            }
            #endregion

            messageContent += "<html><body>";
            // The original bytes are decoded as UTF-8 and placed after the header text, wrapped in
            // html and body tags.
            messageContent += Encoding.UTF8.GetString(bytesmsg1);
            messageContent += "</body>";
            messageContent += "</html>";

            // Overwrites the source file in place, so the header is added to the file itself and
            // no copy is kept.
            File.WriteAllBytes(str, Encoding.UTF8.GetBytes(messageContent));
        }

        /// <summary>
        /// Rebuilds OfficeAdminUserList from the first column of each CSV row, using
        /// ConstantsDll.STRINCLUSIVECOMMA as the delimiter. Returns false after logging if reading
        /// fails, and the list may then hold only the rows read before the error.
        /// </summary>
        public bool readCSV(String file)
        {
            try
            {
                // Clearing first means repeated calls replace the list rather than adding to it.
                OfficeAdminUserList.Clear();
                using (var reader = new StreamReader(file))
                {
                    string value;
                    var csvReader = new CsvReader(reader, ConstantsDll.STRINCLUSIVECOMMA);

                    while (csvReader.Read())
                    {
                        value = csvReader[0];
                        OfficeAdminUserList.Add(value);
                    }
                }
            }
            catch (Exception ex)
            {
                String strMessage = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage
                    + ConstantsDll.TWENTYFIVE);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Walks a '/'-separated path one level at a time. At each level it reuses an existing
        /// folder under the current URI or creates it, then descends into it. On return,
        /// exchangeFolderInfoTemp holds the deepest folder. Returns ConstantsDll.UNDERTHREE on
        /// success. On error it returns ConstantsDll.FIVE if the exception text contains
        /// ConstantsDll.STRARCHIVE, else ConstantsDll.SIX, and levels already created stay in
        /// place.
        /// </summary>
        public int CreateEWSFolder(ref IEWSClient client, String folder, String rootURI, ref ExchangeFolderInfo exchangeFolderInfoTemp)
        {
            try
            {
                int k = 0;
                while (k != -1)
                {
                    // For "Inbox/Projects/Q1", the first pass takes "Inbox" and leaves
                    // "Projects/Q1", the second takes "Projects" and leaves "Q1", and the last
                    // segment is handled below once no '/' remains.
                    k = folder.IndexOf('/');
                    if (k != -1)
                    {
                        String subFolder = folder.Substring(0, k);

                        if (client.FolderExists(rootURI, subFolder, out exchangeFolderInfoTemp))
                        {
                            // rootURI is a local copy, so advancing it here only moves the walk
                            // down one level and does not change the caller's value.
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        else
                        {
                            exchangeFolderInfoTemp = client.CreateFolder(rootURI, subFolder);
                            rootURI = exchangeFolderInfoTemp.Uri;
                        }
                        // Drops the processed segment and its '/'. A leading or doubled '/' yields
                        // an empty segment name for that level.
                        folder = folder.Remove(0, k + 1);
                        continue;
                    }

                    // The final segment takes the same exists-or-create choice, then the loop ends
                    // with break rather than by k reaching -1.
                    if (client.FolderExists(rootURI, folder, out exchangeFolderInfoTemp))
                    {
                        rootURI = exchangeFolderInfoTemp.Uri;
                        break;
                    }
                    else
                    {
                        exchangeFolderInfoTemp = client.CreateFolder(rootURI, folder);
                        rootURI = exchangeFolderInfoTemp.Uri;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                String strMessage = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage
                    + ConstantsDll.TWENTYSIX);

                if (strMessage.IndexOf(ConstantsDll.STRARCHIVE) != -1)  //Cannot create folders under Archive folder.
                    return ConstantsDll.FIVE;
                else
                    return ConstantsDll.SIX;
            }
            return ConstantsDll.UNDERTHREE;
        }

        /// <summary>
        /// Splits file on the single character at index ConstantsDll.UNDERNEGATIVEONE of
        /// MailBeeDelimeter, for example "A.B.C" with '.' gives A, B and C. Returns null after
        /// logging if the delimiter index is out of range or file is null.
        /// </summary>
        public string[] getSubDirInfoTree(string root, string file, string MailBeeDelimeter)
        {
            try
            {
                return file.Split(new Char[] { MailBeeDelimeter[ConstantsDll.UNDERNEGATIVEONE]});
            }
            catch (Exception ex)
            {
                String strMessage = String.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage
                    + ConstantsDll.TWENTYSEVEN);
            }
            return null;
        }

        /// <summary>
        /// Splits dir on ConstantsDll.SLASH and keeps empty entries, so "a//b" gives "a", "" and
        /// "b". Returns null after logging if dir is null.
        /// </summary>
        public string[] getSubDirInfo(string dir)
        {
            try
            {
                return dir.Split(new Char[] { ConstantsDll.SLASH });
            }
            catch (Exception ex)
            {
                String strMessage = String.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage
                    + ConstantsDll.TWENTYEIGHT);
            }
            return null;
        }

        /// <summary>
        /// Creates a new Unicode-format PST at strDestFile and hands the store and its root folder
        /// back through the ref parameters, ready for later writes. The store display name is set
        /// to strDateTime, then ConstantsDll.NINE, then ConstantsDll.PRODUCTROOTDIR. Returns
        /// ConstantsDll.UNDERNEGATIVEFIVE on success and ConstantsDll.FOUR after logging a failure.
        /// </summary>
        public int CreatePstStore(ref Aspose.Email.Storage.Pst.PersonalStorage PSObject, String strDestFile, ref Aspose.Email.Storage.Pst.FolderInfo folderInfo_Write, string strDateTime)
        {
            try
            {
                PSObject =
                    PersonalStorage.Create(strDestFile,
                                              FileFormatVersion.Unicode);

                // The root folder is taken straight after creation, so callers write into the
                // store's top level unless they make subfolders.
                folderInfo_Write = PSObject.RootFolder;
                PSObject.Store.ChangeDisplayName(strDateTime + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR);
                return ConstantsDll.UNDERNEGATIVEFIVE;
            }
            catch (Exception ex)
            {
                String strMessage = String.Format(ConstantsDll.TWELVE, ex);
                Boolean write = LogDll.WriteErrorLog(ConstantsDll.STRERRORMSG2 + strMessage
                    + ConstantsDll.TWENTYNINE);
                return ConstantsDll.FOUR;
            }
        }
    }
}
