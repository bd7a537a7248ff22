/*
 * Connects to a destination IMAP account through MailBee, retries with a shortened login name if
 * the first attempt throws, and stores the server's folder delimiter in shared instance state. The
 * file also rebuilds the mailbox list, keeps the per-folder tracking lists aligned, and finds or
 * creates nested folders in a PST through Aspose.Email. Each method reports its outcome as an
 * integer code from the constants class, and caught exceptions are written to the error log
 * instead of being rethrown. The PST helpers move a FolderInfo passed by ref, so the caller is
 * left holding the deepest folder reached.
 */
using System;
using MailBee.ImapMail;

using System.Collections.Generic;

namespace MacMBoxExport
{
    using ConstantsDll = EngineConstantsDll;

    public partial class AttachmentExporter
    {
        /// <summary>
        /// Creates the Imap object and hands it back through ref. The return code tells a
        /// first-attempt login, a retry login and a failure apart. ind is set to a starting value
        /// and is overwritten only when every downloaded folder name contains the inbox constant.
        /// </summary>
        public int Tab2MailBeeLoginReDLL(ref MailBee.ImapMail.Imap objMailBeeDest, string IMAPEmailDest, string IMAPPassDest, string IMAPHostDest, string IMAPPortDest, ref int ind)
        {
            ind = ConstantsDll.TWENTY_SIX;
            int IMAPPortNo_Dest = ConstantsDll.TWO;

            // The parse sits outside the try, so a non-numeric port propagates to the caller
            // instead of being logged.
            IMAPPortNo_Dest = int.Parse(IMAPPortDest);

            try
            {
                objMailBeeDest = new MailBee.ImapMail.Imap();

                if (objMailBeeDest.Connect(IMAPHostDest, IMAPPortNo_Dest))
                {
                    if (objMailBeeDest.Login(IMAPEmailDest, IMAPPassDest))
                    {
                        // The timeout is set only after a successful login, so it does not affect
                        // the connect or login calls above.
                        objMailBeeDest.Timeout = ConstantsDll.TWO_THOUSAND;
                        int MailBee_HomeFolderCount = ConstantsDll.ZERO;
                        int MailBee_TotalFolderCount = ConstantsDll.ZERO;

                        // Compares the number of folders whose name contains the inbox constant,
                        // ignoring case, with the total number of folders. For example, three
                        // folders with one match gives 1 against 3, which leaves ind unchanged. An
                        // empty folder list gives 0 against 0, which counts as a match.
                        foreach (Folder objMailBeeFolder in objMailBeeDest.DownloadFolders())
                        {
                            if (objMailBeeFolder.Name.IndexOf(ConstantsDll.INBOX, StringComparison.OrdinalIgnoreCase) != ConstantsDll.MINUS_ONE)
                            {
                                MailBee_HomeFolderCount += ConstantsDll.ONE;
                            }

                            // This value is overwritten on each pass, so the last folder's
                            // delimiter is the one kept.
                            this.MailBeeDelimeterDest = objMailBeeFolder.Delimiter;
                            MailBee_TotalFolderCount += ConstantsDll.ONE;
                        }

                        if (MailBee_HomeFolderCount == MailBee_TotalFolderCount)
                        {
                            ind = ConstantsDll.TWENTY_SEVEN;
                        }
                        return ConstantsDll.TWENTY_EIGHT;
                    }
                    else
                    {
                        objMailBeeDest.Disconnect();
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TEN, ex);
                LogDll.WriteErrorLog(ConstantsDll.TELEVEN + strErr + ConstantsDll.THIRTEEN);
                // The fallback path cuts the login name at the first occurrence of a constant and
                // logs in again with only the part before it.
                string TempEmailDest = "";

                try
                {
                    int iUsername = IMAPEmailDest.IndexOf(ConstantsDll.SEVEN_THOUSAND_SEVEN_HUNDRED_EIGHTY_FIVE);

                    // A match at position zero skips the retry. If the constant is absent,
                    // Substring throws and the inner catch logs the error.
                    if (iUsername != ConstantsDll.ZERO)
                    {
                        TempEmailDest = IMAPEmailDest.Substring(ConstantsDll.ZERO, iUsername);
                        try
                        {
                            // Errors from disconnecting are ignored so that the reconnect is still
                            // attempted.
                            objMailBeeDest.Disconnect();
                        }
                        catch
                        {
                        }

                        if (objMailBeeDest.Connect(IMAPHostDest, IMAPPortNo_Dest))
                        {
                            if (objMailBeeDest.Login(TempEmailDest, IMAPPassDest))
                            {
                                int MailBee_HomeFolderCount = ConstantsDll.ZERO;
                                int MailBee_TotalFolderCount = ConstantsDll.ZERO;

                                foreach (Folder objMailBeeFolder in objMailBeeDest.DownloadFolders())
                                {
                                    if (objMailBeeFolder.Name.IndexOf(ConstantsDll.INBOX, StringComparison.OrdinalIgnoreCase) != ConstantsDll.MINUS_ONE)
                                    {
                                        MailBee_HomeFolderCount += ConstantsDll.ONE;
                                    }

                                    this.MailBeeDelimeterDest = objMailBeeFolder.Delimiter;
                                    MailBee_TotalFolderCount += ConstantsDll.ONE;
                                }

                                if (MailBee_HomeFolderCount == MailBee_TotalFolderCount)
                                {
                                    // The retry path uses different codes from the first attempt
                                    // so the caller can tell which login name succeeded.
                                    ind = ConstantsDll.TWENTY_NINE;
                                }
                                return ConstantsDll.THIRTY;
                            }
                            else
                            {
                                objMailBeeDest.Disconnect();
                            }
                        }
                    }
                }
                catch (Exception ex2)
                {
                    string strErr2 = string.Format(ConstantsDll.TEN, ex2);
                    bool rturn = LogDll.WriteErrorLog(ConstantsDll.TELEVEN + strErr2 + ConstantsDll.ELEVEN);
                }
            }
            // This code is reached when the connection fails, when the login is refused on either
            // path, or when the retry is skipped.
            return ConstantsDll.THIRTY_TWO;
        }
        /// <summary>
        /// Clears strMailbox and refills it with six tag constants. The order of the list comes
        /// from the order of these Add calls, not from the tag numbers.
        /// </summary>
        public int makeL()
        {
            strMailbox.Clear();

            strMailbox.Add(ConstantsDll.btnmFolders_Tag2);
            strMailbox.Add(ConstantsDll.btnmFolders_Tag1);
            strMailbox.Add(ConstantsDll.btnmFolders_Tag3);
            strMailbox.Add(ConstantsDll.btnmFolders_Tag5);
            strMailbox.Add(ConstantsDll.btnmFolders_Tag4);
            strMailbox.Add(ConstantsDll.btnmFolders_Tag7);

            return ConstantsDll.THIRTY_THREE;
        }
        /// <summary>
        /// Inserts zero counters and a status constant at iForIndex into the four shared lists. It
        /// then adds a placeholder to the one list that matches the export type: 0, 1, 2, 3 or 6.
        /// Any other type touches only the shared lists. Insert shifts later entries up, so calling
        /// this once per new folder keeps all the lists indexed alike. An index outside 0..Count
        /// throws from List.Insert and is not caught here.
        /// </summary>
        public int InsertFolderListEntries(int iForIndex, int iExportType)
        {
            this.ConvertedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZERO);
            this.FailedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZERO);
            this.ExportedStatusList.Insert(iForIndex, ConstantsDll.FIFTEEN);
            this.DeletedAttPerFolderCountList.Insert(iForIndex, ConstantsDll.ZERO);

            if (iExportType == ConstantsDll.ZERO) // PST
            {
                this.inputListFinPSTFolderInfo.Insert(iForIndex, null);
            }

            if (iExportType == ConstantsDll.ONE) // OLM
            {
                this.inputListFinOLMFolderInfo.Insert(iForIndex, "");
            }

            if (iExportType == ConstantsDll.TWO) // MBOX
            {
                this.inputListFinMBOXFileInfo.Insert(iForIndex, null);
            }

            if (iExportType == ConstantsDll.THREE) // CSV
            {
                this.inputListFinCSVFolderInfo.Insert(iForIndex, "");
                this.inputListFinCSVAttFolderInfo.Insert(iForIndex, "");
            }

            if (iExportType == 6) // TBirdZip
            {
                this.inputListFinTBFileInfo.Insert(iForIndex, null);
            }
            return ConstantsDll.THIRTY_FOUR;
        }
        /// <summary>
        /// Splits strTempItem at a separator character taken from a constant and descends one
        /// folder per segment, reusing a subfolder if it exists and adding it if not. For example,
        /// "A&lt;sep&gt;B" finds or creates A under the starting folder, then B under A, and leaves
        /// folderInfo_Write at B.
        /// </summary>
        public int GetOrCreatePstFolderPath(string strTempItem, ref Aspose.Email.Storage.Pst.FolderInfo folderInfo_Write)
        {
            try
            {
                string strTempDest = strTempItem;
                int iTemp1 = ConstantsDll.ONE;

                while (iTemp1 != ConstantsDll.PLACE_HOLDER)
                {
                    iTemp1 = strTempDest.IndexOf((char)ConstantsDll.TWO_FOUR_SEVEN);
                    if (iTemp1 != ConstantsDll.MINUS_ONE)
                    {
                        string strTempStore = strTempDest.Substring(ConstantsDll.ZERO, iTemp1);
                        Aspose.Email.Storage.Pst.FolderInfo folderInfo_WriteTemp = folderInfo_Write.GetSubFolder(strTempStore);

                        if (folderInfo_WriteTemp == null)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strTempStore);
                        }
                        else
                        {
                            folderInfo_Write = folderInfo_WriteTemp;
                        }
                        // Drops the segment and its separator so the next IndexOf finds the
                        // following separator.
                        strTempDest = strTempDest.Remove(ConstantsDll.ZERO, iTemp1 + ConstantsDll.ONE);
                    }
                    else
                    {
                        // The final segment has no separator after it, so it is resolved here and
                        // the loop ends.
                        Aspose.Email.Storage.Pst.FolderInfo folderInfo_WriteTemp2 = folderInfo_Write.GetSubFolder(strTempDest);

                        if (folderInfo_WriteTemp2 == null)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strTempDest);

                            break;
                        }
                        else
                        {
                            folderInfo_Write = folderInfo_WriteTemp2;

                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(ConstantsDll.TELEVEN + strErr + ConstantsDll.THIRTEEN);
                return ConstantsDll.THIRTY_FIVE;
            }
            return ConstantsDll.THIRTY_SIX;
        }
        /// <summary>
        /// Handles a single level. The type argument is used only when a folder has to be created,
        /// and an existing folder with that name is reused whatever its type.
        /// </summary>
        public int GetOrCreatePstSubFolder(string strTempItem, ref Aspose.Email.Storage.Pst.FolderInfo folderInfo_Write, string type)
        {
            try
            {
                Aspose.Email.Storage.Pst.FolderInfo folderInfo_WriteTemp = folderInfo_Write.GetSubFolder(strTempItem);

                if (folderInfo_WriteTemp == null)
                {
                    folderInfo_Write = folderInfo_Write.AddSubFolder(strTempItem, type);
                }
                else
                {
                    folderInfo_Write = folderInfo_WriteTemp;
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                bool rturn = LogDll.WriteErrorLog(ConstantsDll.TELEVEN + strErr + ConstantsDll.THIRTEEN);
                return ConstantsDll.THIRTY_SEVEN;
            }
            return ConstantsDll.THIRTY_EIGHT;
        }

    }
}
