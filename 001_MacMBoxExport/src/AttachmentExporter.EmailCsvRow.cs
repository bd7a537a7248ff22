/*
 * Builds one delimited text row describing a mail message, and saves each of the message's
 * attachments into a folder as a side effect. Each field is written as separator, value,
 * separator, second separator. A field whose value cannot be read is still written, but empty, so
 * the columns stay in the same positions. Attachment names are listed in the row before their
 * files are written. Each file name is cleaned and reduced to its last path segment, and it gets a
 * numbered suffix when a file with that name already exists. Failures are logged through LogDll
 * and never propagate to the caller.
 */
using System;
using System.IO;
using Aspose.Email.Mapi;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        #region GetCSVStringFromEmail

        /// <summary>
        /// Returns seven fields in this order: delivery time, subject, body, sender, To, Cc and
        /// attachment names. An eighth field with strFolderPath follows only when the attachment
        /// list is longer than three characters, so rows for messages without attachments are one
        /// field shorter. mailMessageObj is not read here.
        /// </summary>
        public string GetCSVStringFromEmail (MapiMessage mapiMessageObj,Aspose.Email.MailMessage mailMessageObj,string strFolderPath)
        {
            string strCSVstring = string.Empty;
            try
            {
                // The first separator encloses every field, and the second ends it. Values are not
                // escaped, so a value that contains either character shifts the row.
                var separator = (char)0x14;
                var sepatator2 = (char)0x15;
                try
                {                    
                    // Concatenating the DateTime calls its ToString(), so the text depends on the
                    // current culture.
                    DateTime dateTime = mapiMessageObj.DeliveryTime; 
                    strCSVstring = strCSVstring + separator + dateTime + separator + sepatator2;                    
                }
                catch (Exception Ex1)
                {                    
                    // Writes an empty field so the later columns keep their positions. Every field
                    // below uses the same fallback.
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                }
                try
                {
                    strCSVstring = strCSVstring + separator + mapiMessageObj.Subject + separator + sepatator2;
                }
                catch (Exception Ex3)
                {
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                }
                try
                {
                    string body = mapiMessageObj.Body;
                    // A null Body throws a NullReferenceException here, which falls to the catch
                    // and gives an empty field.
                    body = body.Replace(A.DCsv.Constants.Str_Comma, ""); 
                    // A body longer than 30000 characters keeps its first 30001, because
                    // Remove(30001) cuts from index 30001. For example, a 40000-character body
                    // becomes 30001 characters.
                    if (body.Length > 30000)
                    {
                        body = body.Remove(30001);
                    }
                    strCSVstring = strCSVstring + separator + body + separator + sepatator2;
                }
                catch (Exception Ex4)
                {
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                }
                try
                {
                    string SenderEmailAddress = mapiMessageObj.SenderEmailAddress;
                    SenderEmailAddress = SenderEmailAddress.Replace(A.DCsv.Constants.Str_Comma, "");
                    // Sender, To and Cc also go through the line-break replacement, unlike the
                    // body. A null value throws on the first Replace and yields an empty field.
                    SenderEmailAddress = SenderEmailAddress.Replace(A.DCsv.Constants.Str_LineBreakFirstChar, A.DCsv.Constants.Str_LineBreakSecondChar);
                    strCSVstring = strCSVstring + separator + SenderEmailAddress + separator + sepatator2;
                }
                catch (Exception Ex5)
                {
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                }
                try
                {
                    string strTo = mapiMessageObj.DisplayTo;
                    strTo = strTo.Replace(A.DCsv.Constants.Str_Comma, "");
                    strTo = strTo.Replace(A.DCsv.Constants.Str_LineBreakFirstChar, A.DCsv.Constants.Str_LineBreakSecondChar);
                    strCSVstring = strCSVstring + separator + strTo + separator + sepatator2;
                }
                catch(Exception Ex4)
                {
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                }
                try
                {
                    string strCC = mapiMessageObj.DisplayCc;
                    strCC = strCC.Replace(A.DCsv.Constants.Str_Comma, "");
                    strCC = strCC.Replace(A.DCsv.Constants.Str_LineBreakFirstChar, A.DCsv.Constants.Str_LineBreakSecondChar);
                    strCSVstring = strCSVstring + separator + strCC + separator + sepatator2;
                }
                catch(Exception ex4)
                {
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                }
                // Collects the attachment names, each one followed by Str_AttachmentSeparator. The
                // length check before the folder-path field reads this value.
                string str_allAttachments = String.Empty;
                try
                {
                    foreach (Aspose.Email.Mapi.MapiAttachment onebj in mapiMessageObj.Attachments)
                    { 
                        try
                        {
                            string str_attchName = string.Empty;
                            // Takes the first non-null name in this order: LongFileName,
                            // DisplayName, FileName. A LongFileName that is empty but not null is
                            // still chosen, and the length check below then skips the attachment
                            // entirely.
                            if (onebj.LongFileName != null)
                            {
                                str_attchName = onebj.LongFileName;
                            }
                            else if (onebj.DisplayName != null)
                            { 
                                str_attchName = onebj.DisplayName;
                            }
                            else if (onebj.FileName != null)
                            {
                                str_attchName = onebj.FileName;
                            }
                            else
                            {
                                str_attchName = "No_File_Name_Found";
                            }
                            if (str_attchName.Length > 0)
                            { 
                                // The raw, unsanitized name is recorded before the file is saved.
                                // An attachment is therefore listed even if the cleanup or the
                                // save below fails.
                                str_allAttachments += str_attchName;
                                str_allAttachments += A.DCsv.Constants.Str_AttachmentSeparator;
                                try
                                {
                                    // Applies a fixed sequence of character substitutions taken
                                    // from the constants before the name is used as a path.
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_DEL, A.DCsv.Constants.Char_NUL);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_QuotationMark, A.DCsv.Constants.Char_ApostropheSign);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_BagslashStart, A.DCsv.Constants.Char_DiagonalLine);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_BagslashEnd, A.DCsv.Constants.Char_DiagonalLine);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_ColonStart, A.DCsv.Constants.Char_StdColon);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_ColonEnd, A.DCsv.Constants.Char_StdColon);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_QuestionMarkStart, A.DCsv.Constants.Char_UnderlineSign);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_QuestionMarkEnd, A.DCsv.Constants.Char_UnderlineSign);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_AsteriskStart, A.DCsv.Constants.Char_UnderlineSign);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_AsteriskEnd, A.DCsv.Constants.Char_UnderlineSign);
                                    str_attchName = str_attchName.Replace(A.DCsv.Constants.Char_RightSquareBracketStart, A.DCsv.Constants.Char_LeftCornerBracket);
                                    // Strips any directory part from the name. It throws for names
                                    // that are blank or made only of dots; the catch below logs
                                    // that, and the file is not saved.
                                    str_attchName = GetAttachmentFileName(str_attchName);
                                    var fileAbsPath = strFolderPath + A.DCsv.Constants.Str_Bagslash + str_attchName;
                                    var originalFileAbsPath = fileAbsPath;
                                    var j = 0;
                                    // Suffixes are always built from originalFileAbsPath, so they
                                    // never pile up. If "report.pdf" exists, the loop tries
                                    // "report" + Str_LeftSquareBracket + "0" + ".pdf", then the
                                    // same with "1", and so on until a name is free. A name
                                    // without an extension gets an empty Extension, and Remove
                                    // then drops nothing.
                                    while (File.Exists(fileAbsPath))
                                    {
                                        FileInfo fileInformation = new FileInfo(originalFileAbsPath);
                                        var NameOfFile = fileInformation.Name;
                                        var fileExtension = fileInformation.Extension;
                                        var nameWithoutExtension = NameOfFile.Remove(NameOfFile.Length - fileExtension.Length, fileExtension.Length);
                                        fileAbsPath = strFolderPath + A.DCsv.Constants.Str_Bagslash + nameWithoutExtension + A.DCsv.Constants.Str_LeftSquareBracket + j + fileExtension;
                                        j = j + 1;
                                    }
                                    onebj.Save(fileAbsPath);

                                }
                                catch (Exception ex3)
                                {
                                    string strEx3 = string.Format(A.DCsv.Languages.Str_EnHitLogFileExceptionFormat, ex3);
                                    var ErrorToWrite_3 = LogDll.WriteErrorLog(A.DCsv.Constants.Str_HitChkLog + strEx3 + A.DCsv.Constants.Str_GetCSVBodyMessageFThree);
                                }
                            }

                        }
                        catch(Exception ex2)
                        {
                            // Catches per attachment, so one failing attachment does not stop the
                            // loop over the remaining ones.
                            string strEx2 = string.Format(A.DCsv.Languages.Str_EnHitLogFileExceptionFormat, ex2);
                            var ErrorToWrite_2 = LogDll.WriteErrorLog(A.DCsv.Constants.Str_HitChkLog + strEx2 + A.DCsv.Constants.Str_GetCSVBodyMessageFTwo);
                        }
                    }
                    strCSVstring = strCSVstring + separator + str_allAttachments + separator + sepatator2;

                }
                catch (Exception ex)
                {
                    // Reached only if reading or enumerating Attachments fails, because each
                    // attachment has its own catch. The empty field keeps the column in place.
                    strCSVstring = strCSVstring + separator + separator + sepatator2;
                    string strEx = string.Format(A.DCsv.Languages.Str_EnHitLogFileExceptionFormat, ex);
                    var ErrorToWrite = LogDll.WriteErrorLog(A.DCsv.Constants.Str_HitChkLog + strEx + A.DCsv.Constants.Str_GetCSVBodyMessageF);
                }
                
                // The folder path is appended only when str_allAttachments is longer than three
                // characters. A message with no attachments, or with only skipped ones, gets no
                // path column.
                try
                {
                    //Add full path if Attachments is not Empty
                    if (str_allAttachments.Length > 3)
                    {
                        strCSVstring = strCSVstring + separator + strFolderPath + separator + sepatator2;
                    }
                    
                }
                catch (Exception ex2)
                {
                    string strEx2 = string.Format(A.DCsv.Languages.Str_EnHitLogFileExceptionFormat, ex2);
                    var ErrorToWrite = LogDll.WriteErrorLog(A.DCsv.Constants.Str_HitChkLog + strEx2 + A.DCsv.Constants.Str_GetCSVBodyMessageFFour);
                }

            }
            catch (Exception ex)
            {
                // Any escaped exception is logged, and the fields built so far are still returned.
                string strEx = string.Format(A.DCsv.Languages.Str_EnHitLogFileExceptionFormat, ex);
                var ErrorToWrite = LogDll.WriteErrorLog(A.DCsv.Constants.Str_HitChkLog + strEx + A.DCsv.Constants.Str_GetCSVBodyMessageFFive);
            }

            return strCSVstring;
        }

        /// <summary>
        /// Turns both '/' and '\' into the platform separator, then keeps only the last segment.
        /// For example, "docs/sub\a.txt" becomes "a.txt" on either platform.
        /// </summary>
        private static string GetAttachmentFileName(string name)
        {
            var fileName = Path.GetFileName(name.Replace('/', '\\').Replace('\\', Path.DirectorySeparatorChar));
            // Rejects results that are empty, whitespace, or only dots once trimmed, such as "..",
            // " . ", or a name ending in a separator. These are rejected so the saved path stays
            // inside strFolderPath.
            if (string.IsNullOrWhiteSpace(fileName) || fileName.Trim().Trim('.').Length == 0)
            {
                throw new ArgumentException("Invalid attachment file name: " + name);
            }
            return fileName;
        }

        #endregion
    }
}
