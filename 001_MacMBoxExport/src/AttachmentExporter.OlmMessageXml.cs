/*
 * Builds one message's XML file from a template. The template file named by a resource is copied
 * to strXMLPath, read as UTF-8 text, edited in memory by string search, and written back.
 * CreateXMLFile saves attachments into a folder through GetAttachmentPath, then splices into the
 * text the attachment entries, body, CC, From, To, subject and several delivery-time elements,
 * using start and end markers held in resources. Each section runs in its own try block that logs
 * through LogDll, so a failing section leaves its part of the text unchanged (or already removed)
 * and the later sections still run. mapiMessage supplies the body, subject, delivery time and the
 * HTML-linked attachments; mailMessage supplies the address lists and its own attachment list.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Aspose.Email.Mapi;
using System.Web;
using MacMBoxExport;



namespace MacMBoxExport
{
   public partial class AttachmentExporter
    {
        /// <summary>
        /// Gives the file path for an attachment inside folder and throws IOException when the
        /// resolved path is not below that folder. Both attachment loops in CreateXMLFile call it
        /// before saving, and their per-attachment catch blocks log the exception and skip that
        /// attachment.
        /// </summary>
        private static string GetAttachmentPath(string folder, string separator, string name)
        {
            // Path.GetFileName keeps only the last path segment, so a name such as "sub\a.txt"
            // becomes "a.txt" before it is joined. The separator comes from the caller, not from
            // Path.
            string fullPath = folder + separator + Path.GetFileName(name);
            // A trailing separator is added so that the prefix test matches whole folder names
            // only. Without it, a folder "C:\x\att" would accept a path under "C:\x\att2" as a
            // prefix match.
            string baseDir = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // The comparison ignores case. A name of ".." survives GetFileName, resolves to the
            // parent folder, and fails this test.
            if (!Path.GetFullPath(fullPath).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Attachment name does not resolve to a file inside the attachment folder: " + name);
            }
            return fullPath;
        }

        /// <summary>
        /// Fills the XML file at strXMLPath for one message and returns nothing; every exception is
        /// caught and logged. The attachment folder is created under strFolderPath. DFP is the
        /// leading part of each saved attachment path that gets stripped to make the stored path
        /// relative, so each full path must start with DFP followed by one separator character. The
        /// sections run in a fixed order that depends on markers. Attachments are inserted ahead of
        /// marker str5470, which the body section searches for afterwards. CC is inserted ahead of
        /// str5491, which the To section then uses as its start marker.
        /// </summary>
        public void CreateXMLFile(Aspose.Email.MailMessage mailMessage, Aspose.Email.Mapi.MapiMessage mapiMessage, string strXMLPath, string strFolderPath, string DFP)
        {
            try
            {
                // ExecutableFilePath and the resource are joined without a separator, so any
                // separator must already be part of one of them. File.Copy with overwrite set to
                // true replaces an existing file at strXMLPath.
                string strSampleXML = ExecutableFilePath + MacMBoxExport.Properties.Resources.str5454;
                System.IO.File.Copy(strSampleXML, strXMLPath, true);

                // The copied template is read back and all edits work on this string. Only the
                // write at the end of the method updates the file, so a failure outside the
                // sections leaves the plain template copy on disk.
                byte[] jsonDataBytes = File.ReadAllBytes(strXMLPath);
                string strXML = Encoding.UTF8.GetString(jsonDataBytes);


                #region Attachment and Attachment property
                try
                {
                    // str collects the whole attachment block: a header, one entry per saved
                    // attachment, and a closing resource.
                    string str = string.Empty;
                    string strAttchmentFile = strFolderPath + MacMBoxExport.Properties.Resources.str206 + MacMBoxExport.Properties.Resources.str5455;

                    // The attachment folder and the block header are created only when either
                    // message object has at least one attachment. This check uses the same
                    // condition as the insertion step further down.
                    if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
                    {
                        if (!Directory.Exists(strAttchmentFile))
                        {
                            DirectoryInfo dir_info = System.IO.Directory.CreateDirectory(strAttchmentFile);
                        }

                        try
                        {
                            // When this fails, the failure is logged and str stays empty, while
                            // entries are still appended to it.
                            str = Properties.Resources.str5456 + Properties.Resources.str172;
                        }
                        catch (Exception ex)
                        {
                            string str_Exception = string.Format(Properties.Resources.str147, ex);
                            bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + MacMBoxExport.Properties.Resources.str5457);
                        }
                    }

                    // This loop covers MAPI attachments whose DisplayName occurs in the HTML body
                    // text. The MailMessage loop below runs over its own list with no body check.
                    for (int j = 0; j < mapiMessage.Attachments.Count; j++)
                    {
                        MapiAttachment attch = mapiMessage.Attachments[j];

                        // When BodyHtml is null this attachment is skipped here and left to the
                        // MailMessage loop below.
                        if (mapiMessage.BodyHtml != null && mapiMessage.BodyHtml.Contains(attch.DisplayName))
                        {
                            try
                            {
                                string cid = string.Empty;
                                try
                                {
                                    // The content ID is read from PR_ATTACH_CONTENT_ID first and
                                    // from the _W variant only when the first is absent. A failure
                                    // here is logged, cid stays empty, and the attachment is still
                                    // saved.
                                    if (attch.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) || attch.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                                    {
                                        cid = attch.Properties.ContainsKey(MapiPropertyTag.PR_ATTACH_CONTENT_ID) ? attch.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID].GetString() : attch.Properties[MapiPropertyTag.PR_ATTACH_CONTENT_ID_W].GetString();
                                    }
                                }
                                catch (Exception ex)
                                {
                                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172+ str_Exception + MacMBoxExport.Properties.Resources.str5458 );
                                }
                                string fileName = string.Empty;

                                // The file name is chosen by preference: LongFileName, then
                                // DisplayName, then FileName. When all three are null the name
                                // stays empty, and the path then resolves to the attachment folder
                                // itself.
                                if (attch.LongFileName != null)
                                    fileName = attch.LongFileName;
                                else if (attch.DisplayName != null)
                                    fileName = attch.DisplayName;
                                else if (attch.FileName != null)
                                    fileName = attch.FileName;

                                string fullPath = GetAttachmentPath(strAttchmentFile, MacMBoxExport.Properties.Resources.str206, fileName);
                                attch.Save(fullPath);

                                // An entry is written only when the save actually produced a file
                                // at fullPath. The size is taken from the file on disk.
                                if (System.IO.File.Exists(fullPath))
                                {
                                    long attachfileLength = new FileInfo(fullPath).Length;

                                    string addFile = Properties.Resources.str5459 + Properties.Resources.str172;

                                    string attachmentFileExtension = string.Empty;

                                    // When the MAPI attachment has no Extension, the extension
                                    // becomes the text after the last occurrence of resource
                                    // str5460 in the chosen file name. It is left empty when that
                                    // resource does not occur.
                                    if (attch.Extension != null)
                                    {
                                        attachmentFileExtension = attch.Extension;
                                    }
                                    else
                                    {
                                        int indexOf = fileName.LastIndexOf(Properties.Resources.str5460);
                                        if (indexOf != -1)
                                        {
                                            attachmentFileExtension = fileName.Substring(indexOf + 1);
                                        }
                                    }

                                    addFile = addFile + Properties.Resources.strAttachExtension + Properties.Resources.str213 + attachmentFileExtension + Properties.Resources.str213 + Properties.Resources.str172;

                                    // The size is formatted with the format string held in
                                    // resource str5461.
                                    string attachmentFileSize = attachfileLength.ToString(Properties.Resources.str5461);


                                    addFile = addFile + Properties.Resources.strAttachSize + Properties.Resources.str213 + attachmentFileSize + Properties.Resources.str213 + Properties.Resources.str172;

                                    // The content-ID field is added only when a non-empty cid was
                                    // read above.
                                    if (cid.Length > 0)
                                    {
                                        addFile = addFile + Properties.Resources.str5462 + Properties.Resources.str213 + cid + Properties.Resources.str213 + Properties.Resources.str172;
                                    }
                                    addFile = addFile + Properties.Resources.strAttachMimeType + Properties.Resources.str213 + attch.MimeTag.ToString() + Properties.Resources.str213 + Properties.Resources.str172;
                                    addFile = addFile + Properties.Resources.str5463 + Properties.Resources.str213 + fileName + Properties.Resources.str213 + Properties.Resources.str172;

                                    string strAtt = string.Empty;
                                    // This strips DFP and the one separator after it. For example,
                                    // with DFP "D:\out" and fullPath "D:\out\m1\att\a.pdf", the
                                    // result is "m1\att\a.pdf". The str5464 occurrences are then
                                    // replaced with the str206 separator. A path shorter than
                                    // DFP.Length + 1 throws here and is logged by the catch below.
                                    strAtt = fullPath.Remove(0, DFP.Length + 1);
                                    strAtt = strAtt.Replace(Properties.Resources.str5464, Properties.Resources.str206);

                                    addFile = addFile + Properties.Resources.str5465 + Properties.Resources.str213 + strAtt + Properties.Resources.str213 + Properties.Resources.str5466;
                                    str += addFile;
                                }

                            }
                            catch (Exception ex)
                            {
                                string str_Exception = string.Format(Properties.Resources.str147, ex);
                                bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + MacMBoxExport.Properties.Resources.str5467);
                            }
                        }

                    }

                    // Every MailMessage attachment is saved and listed, whether or not the MAPI
                    // loop above already handled an attachment with the same name. Its Name is
                    // used as given for the path, the extension and the name field.
                    foreach (Aspose.Email.Attachment attch in mailMessage.Attachments)
                    {

                        try
                        {
                            string fullPath = GetAttachmentPath(strAttchmentFile, MacMBoxExport.Properties.Resources.str206, attch.Name);

                            attch.Save(fullPath);

                            if (System.IO.File.Exists(fullPath))
                            {
                                long attachfileLength = new FileInfo(fullPath).Length;

                                string addFile = Properties.Resources.str5459 + Properties.Resources.str172;

                                string attachmentFileExtension = string.Empty;

                                // The extension is only taken from the name: the text after the
                                // last str5460. It is empty when str5460 is absent.
                                int indexOf = attch.Name.LastIndexOf(Properties.Resources.str5460);
                                if (indexOf != -1)
                                {
                                    attachmentFileExtension = attch.Name.Substring(indexOf + 1);
                                }

                                addFile = addFile + Properties.Resources.strAttachExtension + Properties.Resources.str213 + attachmentFileExtension + Properties.Resources.str213 + Properties.Resources.str172;

                                string attachmentFileSize = attachfileLength.ToString(Properties.Resources.str5461);


                                addFile = addFile + Properties.Resources.strAttachSize + Properties.Resources.str213 + attachmentFileSize + Properties.Resources.str213 + Properties.Resources.str172;

                                // Here the MIME type comes from ContentType.MediaType, whereas the
                                // MAPI loop above uses MimeTag.
                                addFile = addFile + Properties.Resources.strAttachMimeType + Properties.Resources.str213 + attch.ContentType.MediaType.ToString() + Properties.Resources.str213 + Properties.Resources.str172;

                                addFile = addFile + Properties.Resources.str5463 + Properties.Resources.str213 + attch.Name + Properties.Resources.str213 + Properties.Resources.str172;

                                // This is the same relative-path step as in the MAPI loop: DFP
                                // plus one character is removed, then str5464 is replaced with
                                // str206.
                                string strAtt = fullPath.Remove(0, DFP.Length + 1);
                                strAtt = strAtt.Replace(Properties.Resources.str5464, Properties.Resources.str206);

                                addFile = addFile + Properties.Resources.str5465 + Properties.Resources.str213 + strAtt + Properties.Resources.str213 + Properties.Resources.str5466;
                                str += addFile;
                            }

                        }
                        catch (Exception ex)
                        {
                            string str_Exception = string.Format(Properties.Resources.str147, ex);
                            bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + MacMBoxExport.Properties.Resources.str5468);
                        }
                    }

                    // The closing resource is appended and the block is inserted just before the
                    // first occurrence of marker str5470. If the marker is missing, IndexOf
                    // returns -1, Insert throws, and the outer region catch logs the error, so no
                    // attachment entries reach the XML.
                    if (mailMessage.Attachments.Count > 0 || mapiMessage.Attachments.Count > 0)
                    {
                        str = str + MacMBoxExport.Properties.Resources.str5469;
                        string refVAR = MacMBoxExport.Properties.Resources.str5470;
                        int v = strXML.IndexOf(refVAR, StringComparison.InvariantCulture);
                        strXML = strXML.Insert(v, str);
                    }
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5471);
                }


                #endregion Attachment and Attachment property

                #region Message
                try
                {
                    string strstart = string.Empty;
                    string strend = string.Empty;
                    // BodyType value 2 selects the str5472/str5473 marker pair and BodyHtml. Any
                    // other value selects str5470/str5474 and Body. The same test chooses the body
                    // at the next step and decides whether the last date section runs.
                    if ((int)mapiMessage.BodyType == 2)
                    {
                        strstart = MacMBoxExport.Properties.Resources.str5472;
                        strend = MacMBoxExport.Properties.Resources.str5473;
                    }
                    else
                    {
                        strstart = MacMBoxExport.Properties.Resources.str5470;
                        strend = MacMBoxExport.Properties.Resources.str5474;
                    }
                    // The element is located by its start marker and by the first end marker after
                    // it. The element is removed through the end of the end marker, and its
                    // rebuilt form is inserted at the same index. When the start marker is
                    // missing, the search from index -1 throws. When the end marker is missing,
                    // Remove gets a bad count and throws. Either way the catch below logs the
                    // error.
                    int startIndex = strXML.IndexOf(strstart, StringComparison.InvariantCulture);
                    int endIndex = strXML.IndexOf(strend, startIndex);
                    endIndex = endIndex + strend.Length;
                    strXML = strXML.Remove(startIndex, endIndex - startIndex);

                    string str = string.Empty;
                    string Body = string.Empty;

                    if ((int)(mapiMessage.BodyType) == 2)//html body
                    {
                        Body = mapiMessage.BodyHtml;
                    }
                    else
                    {
                        Body = mapiMessage.Body;
                    }

                    // Two Replace passes rewrite the resource strings str5475 and str5477 in the
                    // body before it is inserted. A null body throws here after the template
                    // element has already been removed, so that element is then absent from the
                    // output.
                    Body = Body.Replace(MacMBoxExport.Properties.Resources.str5475, MacMBoxExport.Properties.Resources.str5476);
                    Body = Body.Replace(MacMBoxExport.Properties.Resources.str5477, MacMBoxExport.Properties.Resources.str5478);

                    // The element is rebuilt as the start marker, the str172 separator, the body
                    // and the end marker, so its markers are the same as the ones that were
                    // searched for.
                    str = strstart + MacMBoxExport.Properties.Resources.str172 + Body + strend;
                    strXML = strXML.Insert(startIndex, str);
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5479);
                }
                #endregion message

                #region CC
                try
                {
                    string cc = string.Empty;

                    // The CC block is built only when there is at least one CC address. With none,
                    // the template stays untouched at this point.
                    if (mailMessage.CC.Count > 0)
                    {
                        cc = Properties.Resources.str5480 + Properties.Resources.str172;
                    }
                    // Each address becomes a str5481 … str5484 group holding the address field and
                    // then the User field, each value wrapped in str213. The From and To sections
                    // build their groups the same way.
                    for (int jj = 0; jj < mailMessage.CC.Count; jj++)
                    {
                        string strUser = mailMessage.CC[jj].User;
                        string strAddress = mailMessage.CC[jj].Address;
                        cc = cc + Properties.Resources.str5481;
                        cc = cc + Properties.Resources.str5482 + Properties.Resources.str213 + strAddress + Properties.Resources.str213 + Properties.Resources.str172;
                        cc = cc + Properties.Resources.str5483 + Properties.Resources.str213 + strUser + Properties.Resources.str213 + Properties.Resources.str172;
                        cc = cc + Properties.Resources.str5484;


                    }
                    if (mailMessage.CC.Count > 0)
                    {
                        cc = cc + Properties.Resources.str5490;
                    }
                    if (mailMessage.CC.Count > 0)
                    {
                        if (cc.Length > 0)
                        {
                            // The CC block goes directly before the To start marker str5491. The
                            // To section then finds that marker again and replaces only the To
                            // element, so CC ends up just ahead of it.
                            string varCC = Properties.Resources.str5491;
                            int value = strXML.IndexOf(varCC, StringComparison.InvariantCulture);
                            strXML = strXML.Insert(value, cc);
                        }
                    }
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    Boolean bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5492);
                }

                #endregion CC

                #region From
                try
                {
                    // The From element is rebuilt even when the From list is empty, giving a
                    // header and an end marker with no address groups. Its new opening is resource
                    // str5495, not the start marker str5493 that was searched for.
                    string sTart = Properties.Resources.str5493; //start string
                    string eNd = Properties.Resources.str5494; //end string
                    int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                    int EndIndex = strXML.IndexOf(eNd, StartIndex);
                    EndIndex = EndIndex + eNd.Length;
                    strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);

                    string from = Properties.Resources.str5495 + Properties.Resources.str172;

                    for (int jj = 0; jj < mailMessage.From.Count; jj++)
                    {
                        string strUser = mailMessage.From[jj].User;
                        string strAddress = mailMessage.From[jj].Address;
                        from = from + Properties.Resources.str5481;
                        from = from + Properties.Resources.str5482 + Properties.Resources.str213 + strAddress + Properties.Resources.str213 + Properties.Resources.str172;
                        from = from + Properties.Resources.str5483 + Properties.Resources.str213 + strUser + Properties.Resources.str213 + Properties.Resources.str172;
                        from = from + Properties.Resources.str5484;


                    }
                    from = from + Properties.Resources.str5494;
                    strXML = strXML.Insert(StartIndex, from);
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5497);
                }

                #endregion to From

                #region to
                try
                {
                    // To uses the same remove-and-rebuild pattern, searching from str5491 to
                    // str5499. The rebuilt element opens with str5500 and is inserted where
                    // str5491 was found, which is right after the CC block inserted earlier.
                    string sTart = Properties.Resources.str5491; //start string
                    string eNd = Properties.Resources.str5499; //end string
                    int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                    int EndIndex = strXML.IndexOf(eNd, StartIndex);
                    EndIndex = EndIndex + eNd.Length;
                    strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);

                    string to = Properties.Resources.str5500 + Properties.Resources.str172;

                    for (int jj = 0; jj < mailMessage.To.Count; jj++)
                    {
                        string strUser = mailMessage.To[jj].User;
                        string strAddress = mailMessage.To[jj].Address;
                        to = to + Properties.Resources.str5481;
                        to = to + Properties.Resources.str5482 + Properties.Resources.str213 + strAddress + Properties.Resources.str213 + Properties.Resources.str172;
                        to = to + Properties.Resources.str5483 + Properties.Resources.str213 + strUser + Properties.Resources.str213 + Properties.Resources.str172;
                        to = to + Properties.Resources.str5484;


                    }
                    to = to + Properties.Resources.str5499;
                    strXML = strXML.Insert(StartIndex, to);
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5502);
                }

                #endregion To

                #region Subject

                try
                {
                    string sTart = Properties.Resources.str5503; //start string
                    string eNd = Properties.Resources.str5504; //end string
                    int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                    int EndIndex = strXML.IndexOf(eNd, StartIndex);
                    EndIndex = EndIndex + eNd.Length;
                    strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);

                    string subject = string.Empty;
                    // Unlike the body, the subject is inserted without the two Replace passes. A
                    // null Subject is added by string concatenation as an empty string.
                    subject = sTart + Properties.Resources.str172 + mapiMessage.Subject + eNd;

                    strXML = strXML.Insert(StartIndex, subject);
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5508);
                }

                #endregion Subject

                #region date2
                try
                {
                    string sTart = Properties.Resources.str5518; //start string
                    string eNd = Properties.Resources.str5519; //end string
                    int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                    int EndIndex = strXML.IndexOf(eNd, StartIndex);
                    EndIndex = EndIndex + eNd.Length;
                    strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);
                    // The delivery time is built from its parts with separators str5513, str5514
                    // and str5515, and without zero padding. For example, 9 hours and 5 minutes
                    // become "9" and "5", not "09" and "05". The same string is written into the
                    // three elements handled here and in the next two sections.
                    string ctr = mapiMessage.DeliveryTime.Year.ToString() + Properties.Resources.str5513 + mapiMessage.DeliveryTime.Month.ToString() + Properties.Resources.str5513 + mapiMessage.DeliveryTime.Day.ToString() +
                        Properties.Resources.str5514 + mapiMessage.DeliveryTime.Hour.ToString() + Properties.Resources.str5515 + mapiMessage.DeliveryTime.Minute.ToString() +
                        Properties.Resources.str5515 + mapiMessage.DeliveryTime.Second.ToString();
                    string stt = string.Empty;
                    stt = Properties.Resources.str5518 + Properties.Resources.str172 + ctr + Properties.Resources.str5519;
                    strXML = strXML.Insert(StartIndex, stt);

                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5520);
                }

                #endregion date2

                #region date3
                try
                {
                    // This is the second delivery-time element, between markers str5521 and
                    // str5522. It is filled with the same value and pattern as the one above.
                    string sTart = Properties.Resources.str5521; //start string
                    string eNd = Properties.Resources.str5522; //end string
                    int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                    int EndIndex = strXML.IndexOf(eNd, StartIndex);
                    EndIndex = EndIndex + eNd.Length;
                    strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);
                    string ctr = mapiMessage.DeliveryTime.Year.ToString() + Properties.Resources.str5513 + mapiMessage.DeliveryTime.Month.ToString() + Properties.Resources.str5513 + mapiMessage.DeliveryTime.Day.ToString() +
                        Properties.Resources.str5514 + mapiMessage.DeliveryTime.Hour.ToString() + Properties.Resources.str5515 + mapiMessage.DeliveryTime.Minute.ToString() +
                        Properties.Resources.str5515 + mapiMessage.DeliveryTime.Second.ToString();
                    string stt = string.Empty;
                    stt = Properties.Resources.str5521 + Properties.Resources.str172 + ctr + Properties.Resources.str5522;

                    strXML = strXML.Insert(StartIndex, stt);

                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5523);
                }
                #endregion date3

                #region date4

                try
                {
                    // This is the third delivery-time element, between markers str5524 and
                    // str5525. It is filled with the same value and pattern as the two before it.
                    string sTart = Properties.Resources.str5524; //start string
                    string eNd = Properties.Resources.str5525; //end string
                    int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                    int EndIndex = strXML.IndexOf(eNd, StartIndex);
                    EndIndex = EndIndex + eNd.Length;
                    strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);

                    string ctr = mapiMessage.DeliveryTime.Year.ToString() + Properties.Resources.str5513 + mapiMessage.DeliveryTime.Month.ToString() + Properties.Resources.str5513 + mapiMessage.DeliveryTime.Day.ToString() +
                       Properties.Resources.str5514 + mapiMessage.DeliveryTime.Hour.ToString() + Properties.Resources.str5515 + mapiMessage.DeliveryTime.Minute.ToString() +
                       Properties.Resources.str5515 + mapiMessage.DeliveryTime.Second.ToString();
                    string stt = string.Empty;
                    stt = Properties.Resources.str5524 + Properties.Resources.str172 + ctr + Properties.Resources.str5525;

                    strXML = strXML.Insert(StartIndex, stt);

                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5526);
                }
                #endregion date4

                #region date5
                try
                {
                    // This section runs only for BodyType 2. The element between str5527 and
                    // str5528 gets the fixed resource str5529 as its content instead of any
                    // message data.
                    if ((int)mapiMessage.BodyType == 2)
                    {
                        string sTart = Properties.Resources.str5527; //start string
                        string eNd = Properties.Resources.str5528; //end string
                        int StartIndex = strXML.IndexOf(sTart, StringComparison.InvariantCulture);
                        int EndIndex = strXML.IndexOf(eNd, StartIndex);
                        EndIndex = EndIndex + eNd.Length;
                        strXML = strXML.Remove(StartIndex, EndIndex - StartIndex);
                        string addDate = Properties.Resources.str5527 + Properties.Resources.str5529 + Properties.Resources.str5528;

                        strXML = strXML.Insert(StartIndex, addDate);
                    }
                }
                catch (Exception ex)
                {
                    string str_Exception = string.Format(Properties.Resources.str147, ex);
                    bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5531);
                }
                #endregion date5

                // The edited text is written back over the copied template. Encoding.UTF8.GetBytes
                // adds no preamble, so the bytes come only from strXML.
                File.WriteAllBytes(strXMLPath, System.Text.Encoding.UTF8.GetBytes(strXML));

            }
            catch (Exception ex)
            {
                // This catches failures in the template copy, the read and the final write. Those
                // steps have no inner catch, and when one fails no edited XML is written.
                string str_Exception = string.Format(Properties.Resources.str147, ex);
                bool bMsg = LogDll.WriteErrorLog(Properties.Resources.str172 + str_Exception + Properties.Resources.str5532);
            }
        }
    }
}
