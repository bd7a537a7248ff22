/*
 * Exports the selected folders of an Exchange or Office 365 mailbox, read over EWS, to the
 * destination that iExportType picks. Types 17 and 23 upload items, other types write files, and
 * types 20 and 21 start a cloud upload after each folder. Per-folder counters and status live in
 * the exporter's parallel lists, all addressed through iForIndex, which advances once per folder
 * on skip and on finish. Each folder path is resolved to a URI, and its first page decides whether
 * it holds tasks, appointments, contacts or mail. A page loop then runs the matching block, while
 * listing errors refresh the Office 365 token and retry.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

using Aspose.Email;
using Aspose.Email.Calendar;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;

using Microsoft.Identity.Client;


using Foundation;
using AppKit;
using CoreGraphics;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Background-worker body for exporting from an Exchange or Office 365 source. It runs off
        /// the UI thread, so every screen change goes through BeginInvokeOnMainThread. For each
        /// selected folder it resolves the folder, picks a handler from the kind of item it holds
        /// and walks the listing one page at a time. Per-folder counters live in lists indexed by
        /// iForIndex. A failed connection ends the job early. Anything that escapes later is caught
        /// at the bottom, which still restores the buttons.
        /// </summary>
        void bkThreadTab4Next_DoWorkSourceOffice365TO(object sender, DoWorkEventArgs eArgs)
        {
            // ret picks which separator form the destination paths below use. It is assigned 1
            // just after the banner, and nothing else in this method changes it. So the ret == 1
            // branches, which join parts with MailBeeDelimeterDest, are the ones taken when folder
            // names are built.
            int ret;
            // Banner lines for the log. A logging failure is recorded, and the job goes on.
            try
            {
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                // DateTime.Now.ToString() uses the current culture's default pattern, so the start
                // time in the log follows the user's regional settings.
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.FOUR);
            }
            catch (Exception ex)
            {
                // Every handler in this method formats the exception through ConstantsDll.TWELVE
                // and appends its own location tag, so each log entry can be matched to the block
                // that caught it.
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErr + " in VC.3.001");
            }

            ret = 1;

            // Separator used to join the destination path parts built below.
            Constants.exporter.MailBeeDelimeterDest = "/";

            // The whole job runs inside this try. An exception that escapes the inner handlers
            // skips the remaining folders, their status entries and their summary lines, and goes
            // to the catch at the bottom.
            try
            {
                // Used only for the log line that records which export was chosen.
                string strExportType = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + strExportType);
                LogDll.WriteLog(ConstantsDll.FOUR);
                // Stays null when selectedSource matches none of the three source values tested
                // below. It also stays null when an Office 365 connection fails without "401" in
                // the message, because that failure is only logged.
                IEWSClient ewsClientSource = null;
                ThreadInitializaion();
                // Shared upload state in ConstantsDll is static, so it is reset here. This keeps
                // files and counts from an earlier run out of this one.
                ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                ConstantsDll.iLastUpload = ConstantsDll.ZEDL;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = ConstantsDll.ZEDL;
                // Cleared before any folder is handled. The wait loops that types 20 and 21 run
                // after each folder then do not start from a state left by an earlier job.
                bIsThreadRunning = false;
                // The run's folder name is entry 16 of the current culture's standard date-time
                // formats for the current time. So the text depends on the culture, and the array
                // must have at least 17 entries, or the outermost handler ends the job.
                DateTime dt = DateTime.Now;
                string[] formats = dt.GetDateTimeFormats();
                // folderInfo_Write is copied from folderInfo at the start of each processed
                // folder, and type 0 inserts it into inputListFinPSTFolderInfo. Both begin the job
                // as null.
                folderInfo_Write = null;
                FolderInfo folderInfo = null;
                // strDestFilePathTab3 becomes the destination root kept in ConstantsDll, where
                // code outside this method can read it.
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                string strTime = formats[16];
                // DFP, the local run root, is set only for export types 17 and 23. For other types
                // it keeps whatever value it had before the job. The folder itself is created only
                // when bDF is false.
                if (iExportType == 17 || iExportType == 23)
                {
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strTime;
                }
                string strPath = string.Empty;
                if (bDF == false)
                {
                    if (iExportType == 17 || iExportType == 23)
                    {
                        // Same value as assigned a few lines up. Here it is also passed to
                        // CreateFolderOut, and the result is kept in strPath.
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strTime;
                        // strPath keeps this result until a type 17 or 23 mail folder replaces it
                        // with that folder's own CreateFolderOut result further down.
                        strPath = Constants.exporter.CreateFolderOut(DFP);
                    }
                }
                // Per-job counters start at zero here. iForIndex is the folder cursor for every
                // per-folder list, and iFileCountForDispaly counts the folders reached, skipped
                // ones included.
                iForIndex = ConstantsDll.ZEDL;
                IntermediateProgress = ConstantsDll.ZEDL;
                iCurMsgFilesCount = ConstantsDll.ZEDL;
                iFileCountForDispaly = ConstantsDll.ZEDL;
                iCurThreadCount = ConstantsDll.ZEDL;
                ImapClient imapClient = null;
                MailBee.ImapMail.Imap imap = null;
                string strBaseDestFolderPath;
                try
                {
                    // Exchange sources (ConstantsDll.NINETEEN or TWENTY) log in with user,
                    // password and domain. Office 365 (ConstantsDll.FO) uses credentialsSource
                    // when it is set, and email and password otherwise. Any other value leaves
                    // ewsClientSource null.
                    if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                    {
                        // Exchange sources connect with the tab 1 URI, user name, password and
                        // domain. There is no token refresh on this path, so any failure goes
                        // straight to the catch below and ends the job.
                        ewsClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    }
                    else if (selectedSource == ConstantsDll.FO)
                    {
                        if (credentialsSource != null)
                        {
                            try
                            {
                                // Office 365 with a credential object uses the source-specific URI
                                // strOffice365URINameSource.
                                ewsClientSource = EWSClient.GetEWSClient(strOffice365URINameSource, credentialsSource);
                            }
                            catch (Exception exRef)
                            {
                                string strErr3 = string.Format(ConstantsDll.TWELVE, exRef);
                                LogDll.WriteErrorLog(" " + strErr3 + " in VC.3.010");
                                // The second test matches "401" anywhere in the message, so it
                                // also covers the first. After a token refresh the client is built
                                // once more. If that throws, the outer catch below shows the
                                // connection alert and the job returns.
                                if (exRef.Message.IndexOf("The request failed with HTTP status 401", ConstantsDll.ZEDL) != -1 || exRef.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                {
                                    // The refresh receives the client by ref. The next line then
                                    // replaces that client with a new one built from
                                    // strOffice365URINameSource and credentialsSource, so the
                                    // retry is built from credentialsSource as it stands after the
                                    // refresh.
                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                    ewsClientSource = EWSClient.GetEWSClient(strOffice365URINameSource, credentialsSource);
                                }
                            }
                        }
                        else
                        {
                            try
                            {
                                // Without a credential object, the connection uses
                                // strOffice365URIName instead of the source-specific URI, together
                                // with the tab 1 email and password.
                                ewsClientSource = EWSClient.GetEWSClient(strOffice365URIName, Tab1SourceEmail, Tab1SourcePass);
                            }
                            catch (Exception exRef)
                            {
                                string strErr4 = string.Format(ConstantsDll.TWELVE, exRef);
                                LogDll.WriteErrorLog(" " + strErr4 + " in VC.3.011");
                                // Same retry rule as in the credential branch. An error without
                                // "401" in its message is only logged here. ewsClientSource then
                                // stays null, and the job goes on to the folder loop.
                                if (exRef.Message.IndexOf("The request failed with HTTP status 401", ConstantsDll.ZEDL) != -1 || exRef.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                {
                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                    ewsClientSource = EWSClient.GetEWSClient(strOffice365URIName, Tab1SourceEmail, Tab1SourcePass);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.012");
                    // Reset before the alert is queued on the main thread.
                    Connection1AlertResponse = ConstantsDll.ZEDL;
                    BeginInvokeOnMainThread(delegate
                    {
                        Connection1Alert1();
                    });
                    // This return queues neither MainThreadCompleteProc nor
                    // EnableStartBackupButton, so the alert is the only report of the failed
                    // connection.
                    return;
                }
                // The start button is disabled only once a source connection exists.
                BeginInvokeOnMainThread(delegate
                {
                    DisableStartBackupButton();
                });
                // The run root is kept here so DFP can be restored for each folder. PathForDropBox
                // is the folder searched and renamed after a cloud upload.
                strBaseDestFolderPath = DFP;
                ConstantsDll.PathForDropBox = DFP;
                // RootPathForDropBox holds only the time-based folder name, without the product
                // root in front of it.
                ConstantsDll.RootPathForDropBox = strTime;
                // These header and body lists are cleared once here and again at the top of every
                // folder, so each folder starts with them empty.
                Constants.exporter.FromListF.Clear();
                Constants.exporter.ToListF.Clear();
                Constants.exporter.CcListF.Clear();
                Constants.exporter.BccListF.Clear();
                Constants.exporter.BodyList.Clear();
                Constants.exporter.BodyListF.Clear();
                // One pass per selected folder. iForIndex is the position of strFNIN in
                // inputListFin and in the parallel lists: inputListAEmail, inputListFinArchFlag
                // and the per-folder counts. The skip paths and the normal end of a pass each
                // advance it by one.
                foreach (string strFNIN in Constants.exporter.inputListFin)
                {
                    Constants.exporter.FromListF.Clear();
                    Constants.exporter.ToListF.Clear();
                    Constants.exporter.CcListF.Clear();
                    Constants.exporter.BccListF.Clear();
                    Constants.exporter.BodyList.Clear();
                    Constants.exporter.BodyListF.Clear();
                    int iTotNonConvertedEmails = ConstantsDll.ZEDL;
                    // DFP goes back to the run root on every folder, because the admin branch
                    // below appends the user's address to it.
                    DFP = strBaseDestFolderPath;
                    // iUIDCount, reset just below, numbers the items tried in this folder from 1,
                    // and FailedList collects those numbers. So both start over for every folder,
                    // together with the progress index.
                    ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                    FailedList.Clear();
                    int iUIDCount = 0;
                    bool bContactF = false;
                    bool bCalF = false;
                    bool bTaskF = false;

                    // A stop request ends the folder loop. Folders after this one get no status
                    // entry.
                    if (StopFlag == true)
                        break;

                    if (iExportType == 24 || iExportType == 25)
                    {

                        // For types 24 and 25 the limit is on iTotAttDeletedCount across the whole
                        // run (20), and reaching it ends the folder loop. For the other types the
                        // limit is on this folder's converted count (25), and reaching it only
                        // skips the folder. Both limits apply only when strProductType equals
                        // ConstantsDll.TWOFIVE.
                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                            break;

                    }
                    else
                    {
                        // ConvertedEMailsPerFolderCountList gets this folder's entry only further
                        // down, so this index can be out of range. The empty catch then lets the
                        // folder go on.
                        try
                        {
                            if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                continue;

                        }
                        catch
                        {
                        }
                    }
                    // In admin mode each folder can belong to a different user. The client is
                    // switched to impersonate that folder's address from inputListAEmail, and
                    // mailboxInfoSource is read for that user before its RootUri is used below.
                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                    {
                        ewsClientSource.ImpersonateUser(ItemChoice.SmtpAddress, Constants.exporter.inputListAEmail[iForIndex]);
                        mailboxInfoSource = ewsClientSource.GetMailboxInfo(Constants.exporter.inputListAEmail[iForIndex]);
                    }
                    // Set before the empty-folder check, so it also names folders that are then
                    // skipped.
                    curFolder = strFNIN;
                    // Recorded even for folders that are skipped below.
                    curFolderList.Insert(iForIndex, strFNIN);
                    // Both stay null until the first listing succeeds. The kind detection and the
                    // page loop read them after that, and the page loop replaces them with each
                    // new page.
                    ExchangeMessagePageInfo exchangeMessagePageInfo = null;
                    ExchangeMessageInfoCollection exchangeMessageInfoCollection = null;
                    // Page size for ListMessagesByPage. Every page holds at most this many items.
                    int iPageSize = 30;
                    // A new ExchangeFolderInfo is made for each folder. It is passed by ref to
                    // RefreshOfficeToken when a type 16 calendar item fails with a 401.
                    ExchangeFolderInfo exchangeFolderInfo = new ExchangeFolderInfo();
                    // A folder whose total is zero is logged and counted as skipped without being
                    // listed. It still advances iForIndex, since every per-folder list is read
                    // through that index.
                    if (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == ConstantsDll.ZEDL)
                    {
                        // For a skipped folder, this call takes the place of the Insert calls that
                        // a processed folder makes at iForIndex further down. It gets the same
                        // index and the export type.
                        Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
                        // Admin runs write the mailbox address and ConstantsDll.TEN before the
                        // folder name, so the entry names both the user and the folder.
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                        {
                            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.TEN + Constants.exporter.inputListFin[iForIndex]);
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                        }
                        LogDll.WriteLog(ConstantsDll.FOURNINE);

                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.FOUR);

                        // Counted as skipped and as reached, but not in iCurMsgFilesCount, which
                        // counts only folders that run through to the end.
                        iTotFoldersSkippedCount = iTotFoldersSkippedCount + 1;
                        iFileCountForDispaly = iFileCountForDispaly + 1;
                        iForIndex = iForIndex + 1;
                        continue;
                    }

                    else

                    {
                        // Starts as the source path. For types 17 and 23 it is rewritten below
                        // into the destination name. For other types it keeps the source path,
                        // which is then used in file paths under DFP.
                        string tempFolderName = strFNIN;
                        BeginInvokeOnMainThread(delegate
                        {
                            ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
                        });
                        // folderInfo_Write takes folderInfo's value for this folder. Type 0
                        // inserts it into inputListFinPSTFolderInfo further down.
                        folderInfo_Write = folderInfo;
                        string strMailboxUri;
                        // Working copy that the resolver below trims as it matches levels. strFNIN
                        // itself stays whole for naming and logging.
                        string k1 = strFNIN;
                        // Archive folders are resolved from the root held in ConstantsDll.EIGHT;
                        // all other folders start from the mailbox's RootUri.
                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                        {
                            strMailboxUri = ConstantsDll.EIGHT;
                        }
                        else
                        {
                            strMailboxUri = mailboxInfoSource.RootUri;
                        }
                        // The resolve and the first listing share this try. A failed listing,
                        // including one caused by a null client, lands in the catch at the end of
                        // this block, which tries the listing once more.
                        try
                        {

                            try
                            {
                                ExchangeFolderInfo subFolderInfo = new ExchangeFolderInfo();
                                bool bFolderExists = false;
                                int iCharCount = ConstantsDll.ZEDL;
                                bool bFFlag = false;
                                iCharCount = ConstantsDll.ZEDL;
                                // Resolves the slash-separated display path in k1 to a folder URI,
                                // one level at a time, starting from strMailboxUri. A prefix that
                                // exists becomes the new parent and is cut off k1 together with
                                // its slash. A prefix that does not exist sets bFFlag, so the next
                                // search starts after that slash and the next try takes in one
                                // more segment. This lets a folder whose own name holds a slash be
                                // found. Example: "Inbox/a/b" first tries "Inbox". If it is found,
                                // k1 becomes "a/b". If "a" is then not found and no slash follows,
                                // the rest, "a/b", is tried as one name.
                                while (iCharCount != -1)
                                {
                                    if (bFFlag == true)
                                        iCharCount = k1.IndexOf('/', iCharCount + 1);
                                    else
                                        iCharCount = k1.IndexOf('/', ConstantsDll.ZEDL);
                                    // Cleared on every pass, so a miss widens only the very next
                                    // search.
                                    bFFlag = false;
                                    bFolderExists = false;
                                    if (iCharCount != -1)
                                    {
                                        // Prefix up to the slash, without the slash. Example: k1
                                        // "Inbox/a" with the slash at index 5 gives "Inbox".
                                        string subFolderName = k1.Substring(ConstantsDll.ZEDL, iCharCount);
                                        try
                                        {

                                            // FolderExists looks the name up directly under the
                                            // current parent. On a match, subFolderInfo carries
                                            // the folder's URI.
                                            bFolderExists = ewsClientSource.FolderExists(strMailboxUri, subFolderName, out subFolderInfo);
                                        }
                                        catch (Exception exRef)
                                        {
                                            string strErr3 = string.Format(ConstantsDll.TWELVE, exRef);
                                            LogDll.WriteErrorLog(" " + strErr3 + " in VC.3.014");
                                            // Any failure here, not only a 401, refreshes the
                                            // source token and repeats the check once. A second
                                            // throw goes to the catch below, which logs it.
                                            // Listing then uses the URI reached so far.
                                            RefreshOffice365SourceToken(ref ewsClientSource, "");
                                            bFolderExists = ewsClientSource.FolderExists(strMailboxUri, subFolderName, out subFolderInfo);

                                        }
                                        if (bFolderExists == true)
                                        {
                                            // The matched folder becomes the parent for the next
                                            // level.
                                            strMailboxUri = subFolderInfo.Uri;
                                        }
                                        else
                                        {
                                            bFFlag = true;
                                        }
                                        if (bFFlag == false)
                                        {
                                            // Runs only after a match. After a miss the segment
                                            // stays, and the next prefix includes it.
                                            k1 = k1.Remove(ConstantsDll.ZEDL, iCharCount + 1);
                                        }
                                    }
                                    else
                                    {
                                        // No slash is left, so whatever remains of k1 is tried as
                                        // the last level. Both outcomes leave the loop.
                                        bool bFolderExists2 = false;
                                        try
                                        {

                                            bFolderExists2 = ewsClientSource.FolderExists(strMailboxUri, k1, out subFolderInfo);
                                        }
                                        catch (Exception exRef)
                                        {
                                            string strErr3 = string.Format(ConstantsDll.TWELVE, exRef);
                                            LogDll.WriteErrorLog(" " + strErr3 + " in VC.3.015");
                                            RefreshOffice365SourceToken(ref ewsClientSource, "");
                                            bFolderExists2 = ewsClientSource.FolderExists(strMailboxUri, k1, out subFolderInfo);

                                        }
                                        if (bFolderExists2 == false)
                                        {
                                            // Not found: strMailboxUri keeps the deepest level
                                            // matched so far, and the listing below runs on that
                                            // folder.
                                            break;
                                        }
                                        else
                                        {
                                            // The whole path has matched, so the listing below
                                            // runs on the folder itself.
                                            strMailboxUri = subFolderInfo.Uri;
                                            break;
                                        }
                                    }
                                }
                            }

                            catch (Exception ex)
                            {
                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.016");
                            }
                            // First page of at most iPageSize items. Its Items collection feeds
                            // both the kind detection and the first pass of the page loop.
                            exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, iPageSize);
                            exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                        }
                        catch (Exception exRef)
                        {
                            string strErr3 = string.Format(ConstantsDll.TWELVE, exRef);
                            LogDll.WriteErrorLog(" " + strErr3 + " in VC.3.017");
                            // Only Office 365 sources refresh the token before the retry. A null
                            // client and a message holding "401" are tested one after the other,
                            // so when both hold, the token is refreshed twice.
                            if (selectedSource == ConstantsDll.FO)
                            {
                                if (ewsClientSource == null)
                                {
                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                }
                                if (exRef.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                {
                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                }
                            }
                            try
                            {
                                // exchangeMessagePageInfo is non-null here only when the failing
                                // step came after ListMessagesByPage returned. Then a total under
                                // 30 becomes the new page size, and a larger total gives 1.
                                // Example: 12 items give a page size of 12. When it is null, the
                                // retry keeps 30.
                                if (exchangeMessagePageInfo != null && exchangeMessagePageInfo.TotalCount < iPageSize)
                                {
                                    iPageSize = exchangeMessagePageInfo.TotalCount;
                                }
                                else if (exchangeMessagePageInfo != null)
                                {
                                    iPageSize = 1;
                                }
                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, iPageSize);
                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                            }
                            catch (Exception exceptionRef)
                            {
                                string strErrortext = string.Format(ConstantsDll.TWELVE, exceptionRef);
                                LogDll.WriteErrorLog(" " + strErrortext + " in VC.3.018");
                                // A second failure counts the folder as skipped and as reached. It
                                // then moves to the next folder without the per-folder entries
                                // that are made below.
                                iTotFoldersSkippedCount = iTotFoldersSkippedCount + 1;
                                iFileCountForDispaly = iFileCountForDispaly + 1;
                                iForIndex = iForIndex + 1;
                                continue;
                            }
                        }

                        // Cleared again before detection, so the folder's kind depends only on its
                        // own first page.
                        bCalF = false;
                        bContactF = false;
                        bTaskF = false;

                        // The kind of folder is taken from its first listed item. That item's
                        // UniqueUri is looked up in uriContactsList, uriCalendarList and
                        // uriTaskList. If it is not found there, the item's MessageInfoType
                        // decides. For contacts, every item on the first page is checked; for
                        // calendar and tasks, only the first. An empty first page makes the [0]
                        // index throw. The throw is swallowed, all three flags stay false, and the
                        // folder is handled as mail.
                        try
                        {
                            try
                            {
                                // Array.IndexOf throws ArgumentNullException when uriContactsList
                                // is null. The empty catch absorbs that, just as it absorbs an
                                // empty page, and detection falls back to the item types.
                                if (System.Array.IndexOf<string>(uriContactsList, exchangeMessageInfoCollection[ConstantsDll.ZEDL].UniqueUri) > -1)
                                {
                                    bContactF = true;
                                }
                            }
                            catch
                            {

                            }
                            if (bContactF == false)
                            {
                                // Any contact item on the first page marks the whole folder as
                                // contacts, even when the first item is of another type.
                                foreach (ExchangeMessageInfo emailObj in exchangeMessageInfoCollection)
                                {
                                    if (emailObj.MessageInfoType == MessageInfoType.ContactMessage)
                                    {
                                        bContactF = true;
                                        break;
                                    }
                                }
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            try
                            {
                                if (System.Array.IndexOf<string>(uriCalendarList, exchangeMessageInfoCollection[ConstantsDll.ZEDL].UniqueUri) > -1)
                                {
                                    bCalF = true;
                                }
                            }
                            catch
                            {
                            }
                            if (bCalF == false)
                            {
                                // Only the first item is tested. A folder whose first listed item
                                // is not an appointment is not treated as calendar by this rule.
                                if ((exchangeMessageInfoCollection[ConstantsDll.ZEDL]).MessageInfoType == MessageInfoType.AppointmentMessage)
                                {
                                    bCalF = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            try
                            {
                                if (System.Array.IndexOf<string>(uriTaskList, exchangeMessageInfoCollection[ConstantsDll.ZEDL].UniqueUri) > -1)
                                {
                                    bTaskF = true;
                                }
                            }
                            catch
                            {

                            }
                            if (bTaskF == false)
                            {
                                // Same single-item test as for calendar, using the task type.
                                if ((exchangeMessageInfoCollection[ConstantsDll.ZEDL]).MessageInfoType == MessageInfoType.TaskMessage)
                                {
                                    bTaskF = true;
                                }
                            }
                        }
                        catch
                        {
                        }
                        string strTemp = "";
                        bool bFF = false;
                        // Destination names are built only for types 17 and 23. Calendar, contact
                        // and task folders drop a leading "Calendar/", "Contacts/" or "Tasks/" (9,
                        // 9 and 6 characters). Example: "Calendar/Work" becomes "Work". If more
                        // than one flag is set, the later step wins, so tasks win over contacts
                        // and contacts over calendar.
                        if (iExportType == 17 || iExportType == 23)
                        {
                            if (bContactF == true || bCalF == true || bTaskF == true)
                            {
                                if (bCalF == true)
                                {
                                    tempFolderName = strFNIN;
                                    if (tempFolderName.IndexOf("Calendar/", 0) != -1)
                                        tempFolderName = tempFolderName.Remove(0, 9);
                                }

                                if (bContactF == true)
                                {
                                    tempFolderName = strFNIN;
                                    if (tempFolderName.IndexOf("Contacts/", 0) != -1)
                                        tempFolderName = tempFolderName.Remove(0, 9);
                                }

                                if (bTaskF == true)
                                {
                                    tempFolderName = strFNIN;
                                    if (tempFolderName.IndexOf("Tasks/", 0) != -1)
                                        tempFolderName = tempFolderName.Remove(0, 6);
                                }
                            }
                            else if (bDF == true)
                            {
                                // With bDF set, names stay relative. Archive folders get
                                // ConstantsDll.NINEEIGHT in front of the source path, and other
                                // folders keep the source path unchanged.
                                if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                {
                                    tempFolderName = ConstantsDll.NINEEIGHT + strFNIN;
                                }
                                else
                                {
                                    tempFolderName = strFNIN;
                                }
                            }
                            else
                            {
                                // Mail folders go under the run root. Example: root "R", admin
                                // user entry "U" and folder "Inbox" give "R/U/Inbox", and DFP
                                // becomes "R/U". Archive folders add ConstantsDll.TENTWOSIX as an
                                // extra level before the folder name.
                                tempFolderName = strBaseDestFolderPath;
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                                {
                                    // With ret at 1, the parts are joined with
                                    // MailBeeDelimeterDest, which is set to "/" at job start. The
                                    // branch for any other ret value joins them with
                                    // ConstantsDll.TEN instead.
                                    if (ret == 1)
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            // Example, writing X for ConstantsDll.TENTWOSIX: root
                                            // "R", user "U" and archive folder "F" give "R/U/X/F".
                                            tempFolderName = tempFolderName + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex] + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + strFNIN;
                                        }
                                        else
                                        {
                                            tempFolderName = tempFolderName + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex] + Constants.exporter.MailBeeDelimeterDest + strFNIN;
                                        }
                                        // DFP is extended only after tempFolderName was built from
                                        // the unchanged root, so the user level appears exactly
                                        // once in each.
                                        DFP = DFP + Constants.exporter.MailBeeDelimeterDest + Constants.exporter.inputListAEmail[iForIndex];
                                    }
                                    else
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            // This form puts ConstantsDll.NINEEIGHT directly
                                            // before the folder name instead of adding a separate
                                            // archive level.
                                            tempFolderName = tempFolderName + ConstantsDll.TEN + Constants.exporter.inputListAEmail[iForIndex] + "/" + ConstantsDll.NINEEIGHT + strFNIN;
                                        }
                                        else
                                        {
                                            tempFolderName = tempFolderName + ConstantsDll.TEN + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.TEN + strFNIN;
                                        }
                                        DFP = DFP + ConstantsDll.TEN + Constants.exporter.inputListAEmail[iForIndex];
                                    }
                                }
                                else
                                {
                                    if (ret == 1)
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            // Without admin mode there is no user level. Root "R"
                                            // and folder "F" give "R/F", and an archive folder
                                            // gives "R/X/F", writing X for ConstantsDll.TENTWOSIX.
                                            tempFolderName = tempFolderName + Constants.exporter.MailBeeDelimeterDest + ConstantsDll.TENTWOSIX + Constants.exporter.MailBeeDelimeterDest + strFNIN;
                                        }
                                        else
                                        {
                                            tempFolderName = tempFolderName + Constants.exporter.MailBeeDelimeterDest + strFNIN;
                                        }
                                    }
                                    else
                                    {
                                        if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                                        {
                                            tempFolderName = tempFolderName + "/" + ConstantsDll.NINEEIGHT + strFNIN;
                                        }
                                        else
                                        {
                                            tempFolderName = tempFolderName + ConstantsDll.TEN + strFNIN;
                                        }
                                    }
                                }
                            }

                            try
                            {
                                if (iExportType == 17 || iExportType == 23)
                                {
                                    try
                                    {
                                        // One branch picks the target for the whole folder: a
                                        // contact folder, a calendar folder, or, for mail, a plain
                                        // folder from CreateFolderOut.
                                        if (bContactF == true)
                                        {
                                            bFF = false;
                                            // The top-level "Contacts" folder is neither looked up
                                            // nor created. bFF is set and strTemp stays empty, and
                                            // both are passed to CreateSingleContact for every
                                            // contact.
                                            if (tempFolderName == "Contacts")
                                            {
                                                bFF = true;
                                            }
                                            else
                                            {
                                                strTemp = "";
                                                // An empty result means the target has no folder of
                                                // that name, so it is created. strTemp then holds
                                                // the result, which is used for every item of this
                                                // folder.
                                                strTemp = Constants.exporter.FindContactFolder(tempFolderName);
                                                if (strTemp.Length <= 0)
                                                {
                                                    strTemp = Constants.exporter.CreateContactFolder(tempFolderName);
                                                }
                                            }
                                        }
                                        else if (bCalF == true)
                                        {
                                            strTemp = "";
                                            // Calendar targets follow the contact rule. The name
                                            // is looked up with FindCalendarFolderAspose, and the
                                            // folder is created when the lookup returns an empty
                                            // string.
                                            strTemp = Constants.exporter.FindCalendarFolderAspose(tempFolderName);
                                            if (strTemp.Length <= 0)
                                            {
                                                strTemp = Constants.exporter.CreateCandendarFolderAspose(tempFolderName);
                                            }
                                        }
                                        else
                                        {
                                            // Tasks get no destination folder here. strPath is the
                                            // folder that CreateMessageMSGraph uses for mail.
                                            if (bTaskF == false)
                                            {
                                                strPath = Constants.exporter.CreateFolderOut(tempFolderName);
                                                IMAPDestPath = DFP + ConstantsDll.TEN + tempFolderName;
                                            }

                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failed lookup or creation is only logged. Items of
                                        // this folder are then sent with whatever strTemp or
                                        // strPath held at that point.
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.036");

                                    }
                                }
                                // IMAPDestPath is the folder name used under the Desktop for EML
                                // files that could not be uploaded.
                                IMAPDestPath = tempFolderName;
                            }
                            catch (Exception ex)
                            {
                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.038");
                            }
                        }

                        // The folder counts as reached before any of its items is handled.
                        iFileCountForDispaly = iFileCountForDispaly + 1;
                        iCurConvertedEMailsPerFolder = ConstantsDll.ZEDL;
                        // For the types that use one, this folder's writer or path is inserted at
                        // iForIndex. Insert shifts any later entries rather than replacing them.
                        if (iExportType == ConstantsDll.ZEDL)
                        {
                            Constants.exporter.inputListFinPSTFolderInfo.Insert(iForIndex, folderInfo_Write);
                        }
                        if (iExportType == 9)
                        {
                            Constants.exporter.inputListFinOLMFolderInfo.Insert(iForIndex, OLMDestPath);
                        }
                        if (iExportType == 4)
                        {
                            Constants.exporter.inputListFinMBOXFileInfo.Insert(iForIndex, mboxrdStorageWriter);
                        }
                        if (iExportType == 7)
                        {
                            Constants.exporter.inputListFinCSVFolderInfo.Insert(iForIndex, strCsvFileName);
                            Constants.exporter.inputListFinCSVAttFolderInfo.Insert(iForIndex, strCsvAttDir);
                        }
                        if (iExportType == 8)
                        {
                            Constants.exporter.inputListFinTBFileInfo.Insert(iForIndex, mboxrdStorageWriterTB);
                        }
                        // This folder's counters start at zero, and its status starts at
                        // ConstantsDll.FOURTWO. These entries must exist before any item is
                        // counted, because every increment below indexes them with iNewIndex.
                        Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                        Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                        Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, ConstantsDll.ZEDL);
                        Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.FOURTWO);
                        try
                        {
                            BeginInvokeOnMainThread(delegate
                            {
                                UpdateExportStatus();
                            });
                        }
                        catch (Exception ex)
                        {
                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.044");
                        }
                        iTotalMessages = ConstantsDll.ZEDL;
                        // num is the number used in task file names and in the per-item calendar
                        // file name. It restarts at zero in each folder.
                        num = ConstantsDll.ZEDL;
                        int iTotalMessagesPerFolder = ConstantsDll.ZEDL;
                        iFlag1 = ConstantsDll.ZEDL;
                        List<string> streamList = new List<string>();
                        // One pass per page of at most iPageSize items. The task, calendar and
                        // contact blocks each end every pass with continue or break. So the mail
                        // block further down runs only when none of the three flags is set. If
                        // more than one flag is set, tasks are handled before calendar items, and
                        // calendar items before contacts.
                        while (true) // while loop till no more pages in the email list in inbox folder, 
                        {

                            if (bTaskF == true)
                            {
                                // Tasks on the current page, handled one at a time.
                                foreach (ExchangeMessageInfo emailObj in exchangeMessageInfoCollection)
                                {
                                    try
                                    {
                                        MapiTask MT = null;
                                        try
                                        {
                                            // Tasks are fetched one at a time. A null result or a
                                            // failed fetch skips the item without counting it as
                                            // failed.
                                            MT = ewsClientSource.FetchMapiTasks(new string[] { emailObj.UniqueUri })[ConstantsDll.ZEDL];
                                            if (MT == null)
                                                continue;
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.045");
                                            continue;
                                        }
                                        // Checked after the fetch, so a stop drops the fetched
                                        // task unsaved.
                                        if (StopFlag == true)
                                            break;
                                        // Limits are checked per task, after the fetch. Reaching
                                        // one leaves the page early, and the same checks after the
                                        // loop then end the folder.
                                        if (iExportType == 24 || iExportType == 25)
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                break;
                                        }
                                        else
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                break;
                                        }
                                        int iNewIndex = iForIndex;
                                        if (MT != null)
                                        {
                                            // Types 17 and 23 count the task as converted without
                                            // writing it or uploading it.
                                            if (iExportType == 17 || iExportType == 23)
                                            {
                                                try
                                                {
                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                        iTotConvertedEmailsCount++;
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.050");
                                                    }
                                                    continue;
                                                }
                                                catch (Exception ex)
                                                {
                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.051");
                                                    continue;
                                                }
                                            }
                                            else
                                            {
                                                // Other types save each task as an MSG file under
                                                // DFP and the destination folder name. The folder is
                                                // created first.
                                                string finalFileName2 = string.Empty;
                                                // DFP joined to the destination folder name through
                                                // ConstantsDll.TEN. A failure to create this folder
                                                // is ignored here.
                                                string strFile2 = DFP + ConstantsDll.TEN + tempFolderName;
                                                try
                                                {
                                                    if (!Directory.Exists(strFile2))
                                                        Directory.CreateDirectory(strFile2);
                                                }
                                                catch
                                                {
                                                }
                                                // Example: with num 3, the name is strFile2,
                                                // ConstantsDll.TEN, "Tasks_3" and
                                                // ConstantsDll.SIXTWO, in that order.
                                                finalFileName2 = strFile2 + ConstantsDll.TEN + "Tasks_" + num.ToString() + ConstantsDll.SIXTWO;

                                                // A failed Save is caught by the empty per-item
                                                // catch below. The task is then neither counted nor
                                                // logged, and num keeps its value.
                                                MT.Save(finalFileName2, TaskSaveFormat.Msg);
                                                num = num + 1;
                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                    iTotConvertedEmailsCount++;
                                                    BeginInvokeOnMainThread(delegate
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception ex)
                                                {
                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.052");
                                                }
                                            }
                                        }
                                    }
                                    catch
                                    {
                                    }
                                }

                                // Same stop and limit checks as inside the loop, so a break from
                                // the item loop also ends the page loop.
                                if (StopFlag == true)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        break;
                                }
                                else
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        break;
                                }

                                // No NextPage means the last page has been handled and the folder
                                // is finished.
                                if (exchangeMessagePageInfo.NextPage == null)//Last Page
                                    break;
                                else
                                {
                                    // Kept so that after a token refresh the retry asks for the
                                    // page that just failed, not the next one.
                                    int saveNextPageOffset = exchangeMessagePageInfo.NextPage.PageOffset;
                                    try
                                    {
                                        // On success the loop starts over on the new page. The
                                        // flags are unchanged, so the task block runs first again.
                                        exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage); // else process next page first       
                                        exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.053");

                                        // Only Office 365 sources retry. After a 401, the token is
                                        // refreshed and the saved offset is requested again; any
                                        // other error moves one past it. Example: a saved offset
                                        // of 60 is retried as 60 after a 401, and as 61 otherwise.
                                        if (selectedSource == ConstantsDll.FO)
                                        {
                                            if (exchangeMessagePageInfo == null)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            if (ewsClientSource == null)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            if (ex.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            else
                                            {
                                                exchangeMessagePageInfo.NextPage.PageOffset = exchangeMessagePageInfo.NextPage.PageOffset + 1;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }

                                        }
                                        continue;
                                    }
                                }
                            }

                            if (bCalF == true)
                            {
                                try
                                {
                                    int fileCount = ConstantsDll.ZEDL;
                                    // streamList holds the names of the combined ICS files written
                                    // for this folder. fileCount starts over on every page.
                                    foreach (ExchangeMessageInfo obj1 in exchangeMessageInfoCollection)
                                    {
                                        try
                                        {

                                            Aspose.Email.Calendar.Appointment app1 = null;
                                            try
                                            {
                                                // Appointments are fetched one at a time by
                                                // UniqueUri. A null result or a failed fetch skips
                                                // the item without counting it.
                                                app1 = ewsClientSource.FetchAppointment(obj1.UniqueUri);
                                                if (app1 == null)
                                                    continue;
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.054");
                                                continue;
                                            }
                                            // Stop and limits are checked after the fetch, as for
                                            // tasks.
                                            if (StopFlag == true)
                                                break;
                                            if (iExportType == 24 || iExportType == 25)
                                            {
                                                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                    break;
                                            }
                                            else
                                            {
                                                if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                    break;
                                            }
                                            // Copy of the folder index, used for this item's
                                            // counters.
                                            int iNewIndex = iForIndex;
                                            MailMessage msg = new MailMessage();

                                            // The appointment is wrapped in a mail message as an
                                            // alternate view, converted to a Unicode MAPI message
                                            // and cast to MapiCalendar. A cast failure is caught
                                            // by the per-item handler at the end of this loop
                                            // body.
                                            msg.AddAlternateView(app1.RequestApointment());
                                            MapiMessage calMapi;
                                            MapiCalendar mapiCal;
                                            try
                                            {
                                                // Body and subject encodings are set before the
                                                // conversion below reads the message. A failure here
                                                // is logged, and the conversion still runs.
                                                msg.BodyEncoding = System.Text.Encoding.UTF8;
                                                msg.SubjectEncoding = System.Text.Encoding.UTF8;
                                            }
                                            catch (Exception ex)
                                            {

                                                string strErr22 = string.Format(ConstantsDll.TWELVE, ex);
                                                LogDll.WriteErrorLog(" " + strErr22 + " in VC.3.055");
                                            }

                                            calMapi = MapiMessage.FromMailMessage(msg, MapiConversionOptions.UnicodeFormat);

                                            mapiCal = (MapiCalendar)calMapi.ToMapiMessageItem();
                                            try
                                            {
                                                // A round trip through MSG in memory, so calMapi is
                                                // loaded from the calendar item as saved. If it
                                                // throws, calMapi keeps the first conversion.
                                                MemoryStream ms = new MemoryStream();
                                                mapiCal.Save(ms, Aspose.Email.Calendar.AppointmentSaveFormat.Msg);
                                                ms.Position = 0;
                                                calMapi = MapiMessage.Load(ms);


                                            }
                                            catch (Exception ex)
                                            {
                                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.056");
                                            }

                                            // A failed cast throws before this test is reached. So
                                            // the test only catches a null result from
                                            // ToMapiMessageItem.
                                            if (mapiCal != null)
                                            {
                                                // These types upload the MAPI calendar into the
                                                // target folder strTemp. strTemp is filled only for
                                                // types 17 and 23 and stays empty for the others.
                                                if (iExportType == 16 || iExportType == 17 || iExportType == 22 || iExportType == 23 || iExportType == 26)
                                                {
                                                    MailMessage mMEml = null;
                                                    try
                                                    {
                                                        mMEml = calMapi.ToMailMessage(new Aspose.Email.Mapi.MailConversionOptions() { ConvertAsTnef = true });
                                                        try
                                                        {
                                                            mMEml.BodyEncoding = System.Text.Encoding.UTF8;
                                                            mMEml.SubjectEncoding = System.Text.Encoding.UTF8;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strErr11 = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr11 + " in VC.3.061");
                                                        }
                                                        string resp = string.Empty;
                                                        try
                                                        {
                                                            // Same as for mail: StopFlag set here takes effect
                                                            // at the next check, so this calendar item is still
                                                            // created.
                                                            if (SkipFile == true)
                                                            {
                                                                StopFlag = true;
                                                            }
                                                            // The item is created in the target folder strTemp
                                                            // through ConstantsDll.clientTar, from the MAPI
                                                            // calendar, not from the converted message.
                                                            ConstantsDll.clientTar.CreateCalendarItem(strTemp, mapiCal);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.062");
                                                            // Rethrowing after the log sends this item to the
                                                            // fallback handler below instead of counting it.
                                                            throw;
                                                        }
                                                        try
                                                        {
                                                            // Counted as converted once the create call returns.
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                            iTotConvertedEmailsCount++;
                                                            BeginInvokeOnMainThread(delegate
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.063");
                                                        }

                                                        try
                                                        {
                                                            Client.SetReadFlag(resp, true);
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.064");
                                                        }
                                                        continue;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        // Reached when the conversion or upload above
                                                        // throws. For type 16, a 401 refreshes the target
                                                        // token; other types wait five seconds. The
                                                        // appointment is then sent through
                                                        // Client.CreateAppointment. The placeholder address
                                                        // in email fills a missing organizer and an empty
                                                        // attendee list.
                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.065");
                                                        if (iExportType == 16)
                                                        {
                                                            if (strErr.IndexOf("401") != -1)
                                                            {
                                                                RefreshOfficeToken(16, strOffice365URINameTarget, ref exchangeFolderInfo, tempFolderName, "", "", false, false);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            System.Threading.Thread.Sleep(5000);
                                                        }
                                                        string email = "organizer@mail.example";
                                                        try
                                                        {
                                                            // ap is the same object as app1, so the organizer
                                                            // and attendee changes below are made on the fetched
                                                            // appointment.
                                                            Aspose.Email.Calendar.Appointment ap = app1;
                                                            if (ap.Organizer == null)
                                                            {
                                                                if (ap.Attendees.Count > ConstantsDll.ZEDL)
                                                                {
                                                                    ap.Organizer = ap.Attendees;
                                                                }
                                                                else
                                                                {
                                                                    ap.Organizer = new MailAddress(email);
                                                                }

                                                            }
                                                            if (ap.Attendees.Count == ConstantsDll.ZEDL)
                                                            {
                                                                ap.Attendees = new MailAddressCollection();
                                                                ap.Attendees.Add(email);
                                                            }
                                                            // The fallbacks create the appointment through
                                                            // Client, not through ConstantsDll.clientTar, which
                                                            // the first attempt used.
                                                            Client.CreateAppointment(ap);
                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                                iTotConvertedEmailsCount++;
                                                                BeginInvokeOnMainThread(delegate
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception ex1)
                                                            {
                                                                string.Format(ConstantsDll.TWELVE, ex1);
                                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.066");
                                                            }
                                                        }
                                                        catch
                                                        {
                                                            // Second fallback, used when the first one throws. A
                                                            // new appointment is built from the MAPI calendar's
                                                            // location, start, end, subject and body, with the
                                                            // placeholder address standing in for an empty
                                                            // recipient list.
                                                            try
                                                            {
                                                                MailAddressCollection attendeesMailC = new MailAddressCollection();
                                                                MapiRecipientCollection mapiRecipients = mapiCal.Recipients;
                                                                try
                                                                {
                                                                    // A recipient whose address MailAddress rejects is
                                                                    // dropped on its own. A failure while walking the
                                                                    // collection keeps the addresses gathered so far.
                                                                    foreach (MapiRecipient rec in mapiRecipients)
                                                                    {
                                                                        try
                                                                        {
                                                                            attendeesMailC.Add(new MailAddress(rec.EmailAddress));
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                MailAddressCollection attendeesMailC1 = new MailAddressCollection();
                                                                // Second list, built the same way, from the
                                                                // calendar's appointment attendees.
                                                                MapiRecipientCollection mapiRecipients1 = mapiCal.Attendees.AppointmentRecipients;
                                                                try
                                                                {
                                                                    foreach (MapiRecipient rec in mapiRecipients1)
                                                                    {
                                                                        try
                                                                        {
                                                                            attendeesMailC1.Add(new MailAddress(rec.EmailAddress));
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                                if (attendeesMailC.Count == ConstantsDll.ZEDL)
                                                                {
                                                                    attendeesMailC.Add(email);
                                                                }
                                                                if (attendeesMailC1.Count == ConstantsDll.ZEDL)
                                                                {
                                                                    attendeesMailC1.Add(email);
                                                                }
                                                                // A null location becomes a single space, so the
                                                                // constructor never gets null.
                                                                string location = string.Empty;
                                                                if (mapiCal.Location == null)
                                                                {
                                                                    location = " ";
                                                                }
                                                                else
                                                                {
                                                                    location = mapiCal.Location;
                                                                }
                                                                // Start and end come straight from the MAPI
                                                                // calendar, and attendeesMailC1 is passed for both
                                                                // address arguments.
                                                                Aspose.Email.Calendar.Appointment ap2 = new Aspose.Email.Calendar.Appointment(location, mapiCal.StartDate, mapiCal.EndDate, attendeesMailC1, attendeesMailC1);
                                                                ap2.Summary = mapiCal.Subject;

                                                                ap2.Description = mapiCal.Body;
                                                                // A blank plain-text body falls back to the HTML
                                                                // body.
                                                                if (ap2.Description.Trim() == string.Empty)
                                                                    ap2.Description = mapiCal.BodyHtml;
                                                                try
                                                                {
                                                                    // Recurrence goes through a temporary ICS file. The
                                                                    // MAPI calendar is saved as ICS, loaded back as an
                                                                    // Appointment, and its Recurrence is copied. The
                                                                    // file name is fixed, so a leftover copy is deleted
                                                                    // first. A failure here drops only the recurrence.
                                                                    if (mapiCal.Recurrence.RecurrencePattern != null)
                                                                    {
                                                                        try
                                                                        {
                                                                            string tempFileName = Path.GetTempPath();
                                                                            tempFileName = tempFileName + ConstantsDll.TEN0ONE + ConstantsDll.TEN0TWO;
                                                                            if (File.Exists(tempFileName))
                                                                            {
                                                                                File.Delete(tempFileName);
                                                                            }
                                                                            mapiCal.Save(tempFileName, AppointmentSaveFormat.Ics);
                                                                            if (File.Exists(tempFileName))
                                                                            {
                                                                                // Loading the ICS file back gives an Appointment
                                                                                // whose Recurrence is copied to ap2. A null load
                                                                                // leaves ap2 without recurrence, and the file is
                                                                                // deleted in both cases.
                                                                                Aspose.Email.Calendar.Appointment a1 = Aspose.Email.Calendar.Appointment.Load(tempFileName);
                                                                                if (a1 != null)
                                                                                {
                                                                                    ap2.Recurrence = a1.Recurrence;
                                                                                }
                                                                                File.Delete(tempFileName);
                                                                            }
                                                                        }
                                                                        catch
                                                                        {
                                                                        }
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }

                                                                // A throw here, or while building ap2, ends in the
                                                                // catch below. That catch logs it and leaves the
                                                                // item uncounted.
                                                                Client.CreateAppointment(ap2);

                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                                    iTotConvertedEmailsCount++;
                                                                    BeginInvokeOnMainThread(delegate
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex1)
                                                                {
                                                                    string.Format(ConstantsDll.TWELVE, ex1);
                                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.067");
                                                                }

                                                            }
                                                            catch (Exception ex1)
                                                            {
                                                                string.Format(ConstantsDll.TWELVE, ex1);
                                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.068");
                                                            }
                                                        }
                                                        // The item is done, whichever fallback ran and
                                                        // whether or not it succeeded.
                                                        continue;
                                                    }
                                                }

                                                else if (iExportType == 7)
                                                {
                                                    try
                                                    {

                                                        // The header from strContentsCalDll is written only
                                                        // when the CSV file does not exist yet. Each item
                                                        // then appends ConstantsDll.FOUR and its CSV line.
                                                        // The check uses strCsvFileName, while the append
                                                        // uses this folder's copy inserted at folder start.
                                                        if (!File.Exists(strCsvFileName))
                                                        {
                                                            string str11 = Constants.exporter.strContentsCalDll;
                                                            File.WriteAllText(strCsvFileName, str11);
                                                        }
                                                        if (mapiCal != null)
                                                        {
                                                            string str11 = Constants.exporter.GetCalendarCSVString(mapiCal);
                                                            try
                                                            {
                                                                File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iNewIndex], ConstantsDll.FOUR);
                                                                File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iNewIndex], str11);
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                                    iTotConvertedEmailsCount++;
                                                                    BeginInvokeOnMainThread(delegate
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex1)
                                                                {
                                                                    string strErr1 = string.Format(ConstantsDll.TWELVE, ex1);
                                                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.3.069");
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                // In the CSV branch, only a failed append is counted
                                                                // as failed. Fetch failures earlier skip the item
                                                                // without counting it.
                                                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.070");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                                    iTotFailedEmailsCount++;
                                                                    BeginInvokeOnMainThread(delegate
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex1)
                                                                {
                                                                    string strErr1 = string.Format(ConstantsDll.TWELVE, ex1);
                                                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.3.071");
                                                                }
                                                            }
                                                        }
                                                        continue;
                                                    }
                                                    catch
                                                    {
                                                        // Any other CSV error, such as a failed header
                                                        // write, skips the item without counting it.
                                                        continue;
                                                    }
                                                }

                                                else
                                                {
                                                    string finalFileName = string.Empty;
                                                    {
                                                        // Other types write ICS files into DFP plus the
                                                        // destination folder name. The folder is created
                                                        // when missing, and a failure to create it is
                                                        // ignored.
                                                        string strFile3 = DFP + ConstantsDll.TEN + tempFolderName;
                                                        try
                                                        {
                                                            if (!Directory.Exists(strFile3))
                                                                Directory.CreateDirectory(strFile3);
                                                        }
                                                        catch
                                                        {
                                                        }
                                                        try
                                                        {
                                                            // num is not changed in this block, so every
                                                            // appointment writes the same per-item name. The
                                                            // delete after the append clears that file before
                                                            // the next item is saved.
                                                            finalFileName = strFile3 + ConstantsDll.TEN + ConstantsDll.TEN0THREE + num.ToString() + ConstantsDll.TEN0TWO;
                                                            string finalFileName2 = string.Empty;
                                                            // Picks the combined calendar file for this item.
                                                            // With fileCount 0 it is the base name. With
                                                            // fileCount n it is the base name plus
                                                            // ConstantsDll.NINE and n, but only while the base
                                                            // file still exists. If the base file is gone,
                                                            // fileCount drops back to zero.
                                                            if (fileCount == ConstantsDll.ZEDL)
                                                            {
                                                                finalFileName2 = strFile3 + ConstantsDll.TEN + ConstantsDll.TEN0FOUR + ConstantsDll.TEN0TWO;
                                                            }
                                                            else
                                                            {
                                                                finalFileName2 = strFile3 + ConstantsDll.TEN + ConstantsDll.TEN0FOUR + ConstantsDll.TEN0TWO;
                                                                if (File.Exists(finalFileName2))
                                                                {
                                                                    finalFileName2 = strFile3 + ConstantsDll.TEN + ConstantsDll.TEN0FOUR + ConstantsDll.NINE + fileCount.ToString() + ConstantsDll.TEN0TWO;
                                                                }
                                                                else
                                                                {
                                                                    fileCount = ConstantsDll.ZEDL;
                                                                }
                                                            }
                                                            // The size is read before this item is appended. So
                                                            // the item that finds the file at or over
                                                            // ConstantsDll.TEN0SEVEN bytes still goes into that
                                                            // file, and only the next item moves on to the next
                                                            // number. Example: the base file is at the limit and
                                                            // fileCount is 0. This item is appended to the base
                                                            // file, fileCount becomes 1, and the next item goes
                                                            // to the file numbered 1.
                                                            if (File.Exists(finalFileName2))
                                                            {
                                                                try
                                                                {
                                                                    long length = new FileInfo(finalFileName2).Length;
                                                                    int sizeCheck = ConstantsDll.TEN0SEVEN;
                                                                    if (length >= sizeCheck)
                                                                    {
                                                                        fileCount = fileCount + 1;
                                                                    }
                                                                }
                                                                catch
                                                                {
                                                                }
                                                            }
                                                            // Each combined file is listed once, so the closing
                                                            // text is appended to it only once.
                                                            if (!streamList.Contains(finalFileName2))
                                                            {
                                                                streamList.Add(finalFileName2);
                                                            }
                                                            if (mapiCal != null)
                                                            {
                                                                // Each appointment is first written to its own ICS
                                                                // file named with num. That file is read back as
                                                                // UTF-8 and appended to the combined file. The
                                                                // single-item file is deleted only after the append
                                                                // and the count have run.
                                                                mapiCal.Save(finalFileName, AppointmentSaveFormat.Ics);
                                                                try
                                                                {
                                                                    byte[] fileBytes = File.ReadAllBytes(finalFileName);
                                                                    string sText = System.Text.Encoding.UTF8.GetString(fileBytes);
                                                                    // A new combined file receives everything except
                                                                    // ConstantsDll.TEN0SIX. An existing file also loses
                                                                    // the other six listed strings. So those parts are
                                                                    // written only by the item that creates the file.
                                                                    if (!File.Exists(finalFileName2))
                                                                    {
                                                                        sText = sText.Replace(ConstantsDll.TEN0SIX, "");
                                                                        File.AppendAllText(finalFileName2, sText);
                                                                    }
                                                                    else
                                                                    {
                                                                        sText = sText.Replace(ConstantsDll.TEN0FIVE, "");
                                                                        sText = sText.Replace(ConstantsDll.HUNDREDTEN, "");
                                                                        sText = sText.Replace(ConstantsDll.TENELEVEN, "");
                                                                        sText = sText.Replace(ConstantsDll.TENTWELVE, "");
                                                                        sText = sText.Replace(ConstantsDll.TEN0EIGHT, "");
                                                                        sText = sText.Replace(ConstantsDll.TEN0NINE, "");
                                                                        sText = sText.Replace(ConstantsDll.TEN0SIX, "");
                                                                        File.AppendAllText(finalFileName2, sText);
                                                                    }
                                                                    // Counted as converted only after the text has
                                                                    // reached the combined file.
                                                                    try
                                                                    {
                                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                                        iTotConvertedEmailsCount++;
                                                                        BeginInvokeOnMainThread(delegate
                                                                        {
                                                                            UpdateExportStatus();
                                                                        });
                                                                    }
                                                                    catch (Exception ex)
                                                                    {
                                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.072");
                                                                    }
                                                                    // If reading or appending throws, this line is
                                                                    // skipped and the single-item file stays on disk.
                                                                    File.Delete(finalFileName);
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.073");
                                                                }
                                                            }
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.074");
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // For type 16, an error whose message holds "401"
                                            // refreshes the target token. The item itself is
                                            // dropped in either case, without being counted.
                                            if (iExportType == 16)
                                            {
                                                try
                                                {
                                                    if (ex.Message.IndexOf("The request failed with HTTP status 401", ConstantsDll.ZEDL) != -1 || ex.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                                    {
                                                        RefreshOfficeToken(16, strOffice365URINameTarget, ref exchangeFolderInfo, tempFolderName, "", "", false, false);
                                                    }
                                                }
                                                catch
                                                {
                                                }
                                            }
                                        }
                                    }

                                    // Same stop and limit checks after the page.
                                    if (StopFlag == true)
                                        break;

                                    if (iExportType == 24 || iExportType == 25)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                            break;
                                    }
                                    else
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                            break;
                                    }

                                    // The next page is requested before the closing text is
                                    // appended. bNextPage records whether there was one, and it
                                    // decides after the append whether the loop goes on.
                                    bool bNextPage = false;
                                    if (exchangeMessagePageInfo.NextPage != null)
                                    {
                                        int saveNextPageOffset = exchangeMessagePageInfo.NextPage.PageOffset;
                                        try
                                        {
                                            exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage); // else process next page first
                                            exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.075");

                                            // Same retry rules as the task block: the saved offset
                                            // after a 401, one past it after any other error.
                                            if (selectedSource == ConstantsDll.FO)
                                            {
                                                if (exchangeMessagePageInfo == null)
                                                {
                                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                    exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                    exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                    exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                                }
                                                if (ewsClientSource == null)
                                                {
                                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                    exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                    exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                    exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                                }
                                                if (ex.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                                {
                                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                    exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                    exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                    exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                                }
                                                else
                                                {
                                                    exchangeMessagePageInfo.NextPage.PageOffset = exchangeMessagePageInfo.NextPage.PageOffset + 1;
                                                    exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                    exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                                }

                                            }
                                        }
                                        // Also set when the request for the next page failed and
                                        // the retry returned without an error, so the loop goes
                                        // round again.
                                        bNextPage = true;
                                    }
                                    // Appends ConstantsDll.TENTHIRTEEN once to every combined file
                                    // used in this folder, after the last page.
                                    if (bNextPage == false && streamList.Count > ConstantsDll.ZEDL)
                                    {
                                        for (int iStream = ConstantsDll.ZEDL; iStream < streamList.Count; iStream++)
                                        {
                                            try
                                            {
                                                File.AppendAllText(streamList[iStream], ConstantsDll.TENTHIRTEEN);
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    if (bNextPage == false)//Last Page
                                        break;
                                    continue;
                                }
                                catch (Exception ex)
                                {
                                    // An error that escapes the calendar block is logged. The loop
                                    // then goes round again with the page info as it stands.
                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.076");
                                    continue;
                                }
                            }
                            
                            if (bContactF == true)
                            {
                                foreach (ExchangeMessageInfo emailObj in exchangeMessageInfoCollection)
                                {
                                    MapiContact mapiCon = null;
                                    try
                                    {
                                        // A null contact or a failed fetch skips the item without
                                        // counting it.
                                        mapiCon = (MapiContact)ewsClientSource.GetContact(emailObj.UniqueUri);
                                        if (mapiCon == null)
                                            continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.077");
                                        continue;
                                    }
                                    // Contacts check only the per-folder limit, even for types 24
                                    // and 25.
                                    if (StopFlag == true || (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25))
                                        break;
                                    // Counted as converted only when CreateSingleContact returns
                                    // non-null. Otherwise the contact is counted neither way.
                                    if (Constants.exporter.CreateSingleContact(mapiCon, strTemp, bFF) != null)
                                    {
                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.109");
                                        }
                                    }
                                }

                                if (StopFlag == true)
                                    break;

                                // Same page-end checks as in the other blocks.
                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        break;
                                }
                                else
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        break;
                                }

                                if (exchangeMessagePageInfo.NextPage == null)//Last Page
                                    break;
                                else
                                {
                                    int saveNextPageOffset = exchangeMessagePageInfo.NextPage.PageOffset;
                                    try
                                    {
                                        exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage); // else process next page first
                                        exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                        continue;
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.114");

                                        // Same retry rules as the task block.
                                        if (selectedSource == ConstantsDll.FO)
                                        {
                                            if (exchangeMessagePageInfo == null)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            if (ewsClientSource == null)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            if (ex.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            else
                                            {
                                                exchangeMessagePageInfo.NextPage.PageOffset = exchangeMessagePageInfo.NextPage.PageOffset + 1;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                        }
                                        continue;                         
                                    }
                                }
                            }

                            {
                                // Mail: each item is fetched in full, filtered and optionally
                                // stripped. For types 17 and 23 it is then uploaded. The stop flag
                                // and the limits are checked before each fetch.
                                foreach (ExchangeMessageInfo emailInfoObj in exchangeMessageInfoCollection)
                                {
                                    string mailDet = string.Empty;
                                    string simpleSub = string.Empty;
                                    try
                                    {
                                        if (StopFlag == true)
                                            break;
                                        if (iExportType == 24 || iExportType == 25)
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                break;
                                        }
                                        else
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                                break;
                                        }
                                        int iNewIndex = iForIndex;
                                        // Advances for every item that reaches the fetch,
                                        // including items that later fail or are filtered out. So
                                        // it gives the item's position in the folder.
                                        iUIDCount++;
                                        Aspose.Email.MailMessage message = null;
                                        bool bAllowSave;
                                        try
                                        {
                                            message = ewsClientSource.FetchMessage(emailInfoObj.UniqueUri);
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.115");
                                            // The folder name gets its own log line after the
                                            // error, so a failed fetch can be traced to its
                                            // folder.
                                            LogDll.WriteErrorLog("Folder : " + strFNIN);
                                            // On a 401 the source token is refreshed and the fetch
                                            // is retried once. A message that is still null is
                                            // counted as failed, and iUIDCount is recorded in
                                            // FailedList.
                                            if (ex.Message.IndexOf("The request failed with HTTP status 401", ConstantsDll.ZEDL) != -1 || ex.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                try
                                                {
                                                    message = ewsClientSource.FetchMessage(emailInfoObj.UniqueUri);
                                                }
                                                catch (Exception ex1)
                                                {
                                                    string strErr1 = string.Format(ConstantsDll.TWELVE, ex1);
                                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.3.116");
                                                }
                                            }
                                        }
                                        if (message == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                // FailedList gets the item's position; for example,
                                                // 7 for the seventh item tried in this folder.
                                                FailedList.Add(iUIDCount);
                                                BeginInvokeOnMainThread(delegate
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.117");
                                            }
                                            continue;
                                        }

                                        BeginInvokeOnMainThread(delegate
                                        {
                                            UpdateExportStatus();
                                        });

                                        try
                                        {
                                            simpleSub = iUIDCount.ToString();
                                            mailDet = message.Subject + ConstantsDll.NINE + message.From + ConstantsDll.NINE + message.Date;
                                        }
                                        catch (Exception ex)
                                        {
                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.118");
                                        }
                                        // Every message is allowed unless the filter below is on
                                        // and rejects it.
                                        bAllowSave = true;

                                        // With the filter on (T3C1), messages that
                                        // CheckMessageSave rejects are skipped. They are counted
                                        // neither as converted nor as failed, and they are not
                                        // added to iTotalMessagesPerFolder.
                                        if (T3C1 == true)
                                        {
                                            bAllowSave = Constants.exporter.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                        }

                                        if (bAllowSave == true)
                                        {
                                            try
                                            {
                                                // Read state comes from the listing and is taken
                                                // before the message is changed. It is passed to the
                                                // upload and used to clear MSGFLAG_READ on the MAPI
                                                // copy.
                                                bool isRead = emailInfoObj.IsRead;


                                                try
                                                {
                                                    // UTF-8 is set before conversion. A failure here is
                                                    // logged, and the message is still processed.
                                                    message.BodyEncoding = System.Text.Encoding.UTF8;
                                                }
                                                catch (Exception ex)
                                                {
                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.119");
                                                }

                                                // With both options on, body text, HTML body,
                                                // attachments and linked resources are removed
                                                // before conversion and upload. Each removal can
                                                // fail on its own without stopping the others.
                                                if (T3C2 == true && T3C22 == true)
                                                {
                                                    try
                                                    {
                                                        // Both bodies are set to empty strings, not to null.
                                                        message.Body = "";
                                                        message.HtmlBody = "";
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.120");
                                                    }

                                                    try
                                                    {

                                                        // Clear runs only when the collection exists and has
                                                        // items, so a message without attachments is left as
                                                        // it is.
                                                        if (message.Attachments != null && message.Attachments.Count > ConstantsDll.ZEDL)
                                                        {
                                                            message.Attachments.Clear();
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.121");
                                                    }
                                                    try
                                                    {
                                                        if (message.LinkedResources != null && message.LinkedResources.Count > ConstantsDll.ZEDL)
                                                        {
                                                            message.LinkedResources.Clear();
                                                        }
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.122");
                                                    }
                                                }

                                                Aspose.Email.Mapi.MapiMessage msgMapi = null;
                                                try
                                                {
                                                    msgMapi = MapiMessage.FromMailMessage(message, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat);
                                                    // A null conversion result counts the message as
                                                    // failed and skips it.
                                                    if (msgMapi == null)
                                                    {
                                                        LogDll.WriteErrorLog(" mapiMessage is null in VC.3.123");
                                                        iTotFailedEmailsCount++;
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                            BeginInvokeOnMainThread(delegate
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.124");
                                                        }

                                                        continue;
                                                    }
                                                    try
                                                    {
                                                        // Clears only the read bit and keeps every other
                                                        // flag. A message that was read keeps its flags as
                                                        // converted.
                                                        if (isRead == false)
                                                            msgMapi.SetMessageFlags(msgMapi.Flags & ~MapiMessageFlags.MSGFLAG_READ);
                                                    }
                                                    catch
                                                    {

                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // A conversion error counts the message as failed
                                                    // but does not skip it. The type 17 and 23 upload
                                                    // below uses the unchanged MailMessage and still
                                                    // runs.
                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.125");
                                                    iTotFailedEmailsCount++;
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception ex1)
                                                    {
                                                        string strErr1 = string.Format(ConstantsDll.TWELVE, ex1);
                                                        LogDll.WriteErrorLog(" " + strErr1 + " in VC.3.126");
                                                    }
                                                }
                                                // Types 17 and 23 upload the message into strPath
                                                // through CreateMessageMSGraph.
                                                if (iExportType == 17 || iExportType == 23)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            bool bFreeSpace = false;
                                                            try
                                                            {
                                                                // If TwoFive returns false or throws, the message is
                                                                // counted as failed. bFreeSpace then stays false,
                                                                // and the upload below is not tried.
                                                                bFreeSpace = Constants.exporter.TwoFive(message);
                                                                if (bFreeSpace == false)
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                                    iTotFailedEmailsCount++;
                                                                    BeginInvokeOnMainThread(delegate
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.180");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                                    iTotFailedEmailsCount++;
                                                                    BeginInvokeOnMainThread(delegate
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception ex1)
                                                                {
                                                                    string strErr1 = string.Format(ConstantsDll.TWELVE, ex1);
                                                                    LogDll.WriteErrorLog(" " + strErr1 + " in VC.3.181");
                                                                }
                                                            }
                                                            int skipCounter = ConstantsDll.ZEDL;
                                                            // Up to three tries at uploading the message.
                                                            // skipCounter counts the failures. On the third
                                                            // failure, with skipCounter already at 2, the
                                                            // message is saved as an EML file under the Desktop
                                                            // and counted as failed. When TwoFive did not return
                                                            // true, the first pass only breaks, because that
                                                            // message was already counted as failed above.
                                                            while (true)
                                                            {
                                                                try
                                                                {
                                                                    // StopFlag set here is not checked until this
                                                                    // message is done. So the current message is still
                                                                    // uploaded, and the stop takes effect at the check
                                                                    // after it.
                                                                    if (SkipFile == true)
                                                                    {
                                                                        StopFlag = true;
                                                                    }
                                                                    if (bFreeSpace == true)
                                                                    {
                                                                        // The original MailMessage, its read state and
                                                                        // strPath go to the upload. A throw from this call
                                                                        // is the failure that the retry loop counts.
                                                                        Constants.exporter.CreateMessageMSGraph(message, isRead, strPath);
                                                                        try
                                                                        {
                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iNewIndex]++;
                                                                            iTotConvertedEmailsCount++;
                                                                            BeginInvokeOnMainThread(delegate
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception ex)
                                                                        {
                                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.182");
                                                                        }
                                                                    }
                                                                    break;
                                                                }
                                                                catch (Exception ex)
                                                                {
                                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.183");
                                                                    if (skipCounter >= 2)
                                                                    {
                                                                        // Fallback folder: the Desktop, then PRODUCTROOTDIR,
                                                                        // PRODUCTNAMEDIR and IMAPDestPath, joined with
                                                                        // ConstantsDll.TEN. CreateDirectory builds every
                                                                        // missing level, and IMAPDestPath may itself hold
                                                                        // several.
                                                                        string emlWritePath2 = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                                                                        emlWritePath2 = emlWritePath2 + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;
                                                                        if (!Directory.Exists(emlWritePath2))
                                                                        {
                                                                            Directory.CreateDirectory(emlWritePath2);
                                                                        }
                                                                        // A null subject gives an empty base name. Every
                                                                        // character not allowed in a file name, and both
                                                                        // directory separators, become '_'. This keeps the
                                                                        // subject from reaching into another directory.
                                                                        // Example: "Q1/Q2 report" becomes "Q1_Q2 report".
                                                                        string subjectFileName = message.Subject ?? string.Empty;
                                                                        foreach (char invalidChar in Path.GetInvalidFileNameChars())
                                                                        {
                                                                            subjectFileName = subjectFileName.Replace(invalidChar, '_');
                                                                        }
                                                                        subjectFileName = subjectFileName.Replace(Path.DirectorySeparatorChar, '_').Replace(Path.AltDirectorySeparatorChar, '_');
                                                                        string emlWritePath = emlWritePath2 + ConstantsDll.TEN + subjectFileName + ConstantsDll.FIVETHREE;
                                                                        // Existing files are never overwritten. A numbered
                                                                        // suffix counts up from 1 until a free name is
                                                                        // found.
                                                                        int fileSuffix = 1;
                                                                        while (File.Exists(emlWritePath))
                                                                        {
                                                                            // Example: with two earlier files for the subject
                                                                            // "Notes", the loop tries the plain name, then
                                                                            // suffix 1, then suffix 2, and writes to the first
                                                                            // name that is free.
                                                                            emlWritePath = emlWritePath2 + ConstantsDll.TEN + subjectFileName + ConstantsDll.NINE + fileSuffix.ToString() + ConstantsDll.FIVETHREE;
                                                                            fileSuffix++;
                                                                        }
                                                                        // If this save throws, the error escapes the retry
                                                                        // catch to the handler around the loop, and the
                                                                        // message is not counted.
                                                                        message.Save(emlWritePath, SaveOptions.DefaultEml);
                                                                        try
                                                                        {
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iNewIndex]++;
                                                                            iTotFailedEmailsCount++;
                                                                            BeginInvokeOnMainThread(delegate
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception ex1)
                                                                        {
                                                                            string strErr1 = string.Format(ConstantsDll.TWELVE, ex1);
                                                                            LogDll.WriteErrorLog(" " + strErr1 + " in VC.3.184");
                                                                        }
                                                                        break;
                                                                    }
                                                                    // A failed try that is not the third adds one, and
                                                                    // the next try follows at once, without a wait.
                                                                    skipCounter = skipCounter + 1;
                                                                }
                                                            }
                                                        }

                                                        catch (Exception ex)
                                                        {
                                                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                            LogDll.WriteErrorLog(" " + strErr + " in VC.3.185");
                                                        }


                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.186");
                                                    }
                                                }
                                                try
                                                {
                                                    if (iExportType != 20 && iExportType != 21)
                                                    {
                                                        // Completed folders' share plus this message's share
                                                        // of one folder's slice. Example: ProgressValue 10,
                                                        // iNewIndex 2, 5 messages in the folder and
                                                        // iUIDCount 1 give 2*10 + 1*(10/5) = 22. The divisor
                                                        // is never zero here, because folders with a zero
                                                        // total are skipped before the page loop. Export
                                                        // types 20 and 21 leave this bar alone.
                                                        IntermediateProgress = iNewIndex * ProgressValue + iUIDCount * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iNewIndex]);
                                                        BeginInvokeOnMainThread(delegate
                                                        {
                                                            UpdateIntermediateProgressBar();
                                                        });
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.211");
                                                }
                                                // A stop seen after this message leaves the page at
                                                // once.
                                                if (StopFlag == true)
                                                    break;
                                            }
                                            catch (Exception ex)
                                            {
                                                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                                LogDll.WriteErrorLog(" " + strErr + " in VC.3.212");
                                            }
                                            // Counts messages that passed the filter, whether or
                                            // not their upload succeeded.
                                            iTotalMessagesPerFolder++;
                                        }
                                    }
                                    catch (Exception ex2)
                                    {
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex2);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.213");
                                    }
                                    try
                                    {
                                        // Progress is updated after every item, whether it was
                                        // saved, filtered out or failed, with the same formula
                                        // over iForIndex.
                                        if (iExportType != 20 && iExportType != 21)
                                        {
                                            IntermediateProgress = iForIndex * ProgressValue + iUIDCount * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                                            BeginInvokeOnMainThread(delegate
                                            {
                                                UpdateIntermediateProgressBar();
                                            });
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.215");
                                    }
                                }
                                NewFailedList.Clear();
                                iFlag1 = ConstantsDll.ZEDL;
                                if (StopFlag == true)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        break;
                                }
                                else
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] >= 25)
                                        break;
                                }

                                if (exchangeMessagePageInfo == null)
                                    RefreshOffice365SourceToken(ref ewsClientSource, "");
                                // No NextPage means the mail loop has handled the last page.
                                if (exchangeMessagePageInfo.NextPage == null)//Last Page
                                    break;
                                else
                                {
                                    int saveNextPageOffset = exchangeMessagePageInfo.NextPage.PageOffset;
                                    try
                                    {

                                        exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage); // else process next page first

                                        exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                    }
                                    catch (Exception ex)
                                    {
                                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                                        LogDll.WriteErrorLog(" " + strErr + " in VC.3.216");
                                        // Same retry rules as the task block.
                                        if (selectedSource == ConstantsDll.FO)
                                        {
                                            if (exchangeMessagePageInfo == null)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            if (ewsClientSource == null)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            if (ex.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                                            {
                                                RefreshOffice365SourceToken(ref ewsClientSource, "");
                                                exchangeMessagePageInfo.NextPage.PageOffset = saveNextPageOffset;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                            else
                                            {
                                                exchangeMessagePageInfo.NextPage.PageOffset = exchangeMessagePageInfo.NextPage.PageOffset + 1;
                                                exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                                                exchangeMessageInfoCollection = exchangeMessagePageInfo.Items;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Type 20 waits for bIsThreadRunning to clear, polling every
                        // ConstantsDll.FIHUDL ms. It gives up after more than ConstantsDll.ONTHDL
                        // polls and then starts the upload. This runs once for every folder, not
                        // once per job.
                        if (iExportType == 20)
                        {
                            int iWaitCount = ConstantsDll.ZEDL;
                            while (bIsThreadRunning == true)
                            {
                                if (iWaitCount > ConstantsDll.ONTHDL)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(ConstantsDll.FIHUDL);
                                iWaitCount = iWaitCount + 1;
                            }
                            // Set to 1 before the upload call. It was reset to zero at job start.
                            ConstantsDll.iLastUpload = 1;
                            // The rename pass below runs only after this call returns.
                            DropBoxImplDll.StartDropBoxSaving();
                            Constants.nSObject = this;

                            // Only files directly inside PathForDropBox that match
                            // ConstantsDll.SEVENSEVEN are handled; subfolders are not searched.
                            IEnumerable<string> fileList = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                            int loopCount = 0;
                            foreach (string currentFile in fileList)
                            {

                                // The listing is read lazily, so a file may be gone by the time it
                                // is reached.
                                if (System.IO.File.Exists(currentFile))
                                {
                                    string finalPath1 = currentFile;
                                    // Cuts the last seven characters off the path. Example: a
                                    // 20-character path becomes 13 characters. A path shorter than
                                    // seven characters throws, and File.Move throws if the shorter
                                    // name already exists. Either one ends the job through the
                                    // outermost handler.
                                    finalPath1 = currentFile.Remove(currentFile.Length - 7);
                                    System.IO.File.Move(currentFile, finalPath1);
                                    loopCount = loopCount + 1;
                                }
                            }
                            // When no file matched, PathForDropBox is deleted together with
                            // everything under it.
                            if (loopCount == 0)
                            {
                                System.IO.Directory.Delete(ConstantsDll.PathForDropBox, true);
                            }
                        }
                        // Type 21 follows the same steps, with the Google Drive upload in place of
                        // the Dropbox one.
                        if (iExportType == 21)
                        {
                            int iWaitCount = 0;
                            while (bIsThreadRunning == true)
                            {
                                if (iWaitCount > ConstantsDll.ONTHDL)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(ConstantsDll.FIHUDL);
                                iWaitCount = iWaitCount + 1;
                            }
                            ConstantsDll.iLastUpload = 1;
                            // Google Drive upload step. The rename and delete steps after it are
                            // the same as for type 20.
                            GoogleDriveAPIV3Dll.upload();
                            Constants.nSObject = this;

                            IEnumerable<string> fileList = System.IO.Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                            int loopCount = 0;
                            foreach (string currentFile in fileList)
                            {

                                if (System.IO.File.Exists(currentFile))
                                {
                                    string finalPath1 = currentFile;
                                    finalPath1 = currentFile.Remove(currentFile.Length - 7);
                                    System.IO.File.Move(currentFile, finalPath1);
                                    loopCount = loopCount + 1;
                                }
                            }
                            if (loopCount == 0)
                            {
                                System.IO.Directory.Delete(ConstantsDll.PathForDropBox, true);
                            }
                        }
                        // The final status replaces the ConstantsDll.FOURTWO set at folder start.
                        // A stop takes priority, then iFlag1 of 2, then the normal result.
                        if (StopFlag == true)
                        {
                            // A stop gives this folder ConstantsDll.SEVENEIGHT, whatever its
                            // counts show.
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENEIGHT;
                        }
                        else if (iFlag1 == 2)
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENNINE;
                        }
                        else
                        {

                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENFIVE;
                        }
                        // Folders finished so far times the per-folder share. Example:
                        // ProgressValue 10 and iForIndex 2, the third folder, give 30.
                        Progress = ProgressValue * (iForIndex + 1);
                        BeginInvokeOnMainThread(delegate
                        {
                            UpdateProgressBar();
                        });
                        // Summary lines for the folder: name, iUIDCount, converted, failed, failed
                        // item numbers and the folder total.
                        if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                        {
                            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.TEN + Constants.exporter.inputListFin[iForIndex]);
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                        }

                        // iUIDCount here is the number of items tried in the folder, including
                        // filtered and failed ones.
                        LogDll.WriteLog(ConstantsDll.EIGHTY + iUIDCount.ToString());
                        // Types 24 and 25 log the converted count under ConstantsDll.EIGHTONE, and
                        // the rest under EIGHTTWO.
                        if (iExportType == 24 || iExportType == 25)
                        {
                            LogDll.WriteLog(ConstantsDll.EIGHTONE + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                        }
                        else
                        {
                            LogDll.WriteLog(ConstantsDll.EIGHTTWO + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                        }
                        // Failed count as held in this folder's entry of the list.
                        LogDll.WriteLog(ConstantsDll.EIGHTTHREE + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex].ToString());
                        if (NewFailedList.Count > 0)
                        {
                            // Item numbers are joined with ", ". For example, 3, 7 and 12 give "3,
                            // 7, 12".
                            string str1 = "";
                            foreach (int i in NewFailedList)
                            {
                                if (str1.Length < 1)
                                {
                                    str1 = i.ToString();
                                }
                                else
                                {
                                    str1 = str1 + ", " + i.ToString();
                                }
                            }
                            LogDll.WriteLog(ConstantsDll.EIGHTFOUR + str1);
                        }
                        if (iLibFlag == 2 && FailedList.Count > 0)
                        {
                            string str1 = "";
                            foreach (int i in NewFailedList)
                            {
                                if (str1.Length < 1)
                                {
                                    str1 = i.ToString();
                                }
                                else
                                {
                                    str1 = str1 + ", " + i.ToString();
                                }
                            }
                            LogDll.WriteLog(ConstantsDll.EIGHTFOUR + str1);
                        }
                        // The folder total from TotEMailsPerFolderCountList, the same value the
                        // progress formula divides by.
                        LogDll.WriteLog(ConstantsDll.EIGHTFIVE + Constants.exporter.TotEMailsPerFolderCountList[iForIndex].ToString());
                        if (iExportType == 24)
                        {
                            LogDll.WriteLog(ConstantsDll.EIGHTSIX + iTotNonConvertedEmails.ToString());
                        }
                        if (iExportType == 25)
                        {
                            LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + iTotNonConvertedEmails.ToString());
                        }
                        LogDll.WriteLog(ConstantsDll.SIX);
                        LogDll.WriteLog(ConstantsDll.FOUR);
                        // Counts folders that ran through to the end.
                        iCurMsgFilesCount = iCurMsgFilesCount + 1;
                        iForIndex = iForIndex + 1;
                    }
                }
                try
                {
                    // Only the client that matches iLibFlag is closed, and a null client is passed
                    // over.
                    if (iLibFlag == 1)
                    {
                        if (imap != null)
                            imap.Disconnect();
                    }
                    if (iLibFlag == 2)
                    {
                        if (imapClient != null)
                            imapClient.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErr + " in VC.3.218");
                }
                // Set before the completion call is queued. The main queue runs blocks in order,
                // so MainThreadCompleteProc runs before the start button is enabled again.
                bMainThreadComplete = true;

                BeginInvokeOnMainThread(delegate
                {
                    MainThreadCompleteProc();
                });

                BeginInvokeOnMainThread(delegate
                {
                    EnableStartBackupButton();
                });
            }
            catch (Exception ex)
            {
                // Unlike the normal end, this path does not set bMainThreadComplete. It also
                // queues ShowXButton after the start button is enabled.
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErr + " in VC.3.219");
                BeginInvokeOnMainThread(delegate
                {
                    MainThreadCompleteProc();
                });

                BeginInvokeOnMainThread(delegate
                {
                    EnableStartBackupButton();
                });

                BeginInvokeOnMainThread(delegate
                {
                    ShowXButton();
                });
            }

        }
    }
}
