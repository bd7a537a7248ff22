/*
 * Copies mail folders from an IMAP source into a destination mailbox, mostly through an Aspose EWS
 * client, as the DoWork body of a background worker on a partial ViewController. The worker
 * creates a timestamped root folder and logs in to the source with MailBee, or with Aspose IMAP as
 * a fallback. It then walks Constants.exporter.inputListFin, creating a target folder for each
 * non-empty entry and copying its messages one at a time, with filtering, optional stripping,
 * retries and a desktop EML fallback. Counters, progress and per-folder status live in fields and
 * in Constants.exporter lists indexed by iForIndex, and every UI change is queued with
 * BeginInvokeOnMainThread. Resume points are kept in an info file keyed by source, account and
 * folder. MessageFileName supplies the file names for the desktop fallback.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;

// Aspose Email 
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email;

using MailBee.ImapMail;
using System.Diagnostics;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region BkThread next Office365
        /// <summary>
        /// Background-worker body that copies every folder in Constants.exporter.inputListFin into
        /// the destination mailbox. It runs off the UI thread, so every control change is queued
        /// with BeginInvokeOnMainThread, and the worker never waits for those calls to finish. The
        /// steps run in this order: create the root folder, connect to the source, then for each
        /// folder create the target folder, copy the messages one by one, record status and
        /// progress, and finally disconnect and queue MainThreadCompleteProc. Reaching the end or
        /// the outer catch sets bMainThreadComplete and re-enables the start button.
        /// </summary>
        private void bkThreadTab4Next_DoWorkOffice365(object sender, System.ComponentModel.DoWorkEventArgs eArgs)
        {
            // Aspose IMAP client for the source. It stays null unless the MailBee login fails or
            // iLibFlag is 2, and it is disposed at the end only when iLibFlag is 2.
            Aspose.Email.Clients.Imap.ImapClient imapClientSrc = null;
            // MailBee IMAP client for the source when iLibFlag is 1. The reconnect paths below
            // replace it, and a failed login sets it to null, which is how the code tells that the
            // connection is gone.
            MailBee.ImapMail.Imap imapSrc = null;
            try
            {
                // The banner lines have their own try, so a logging failure never stops the copy.
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                // The banner time uses DateTime.ToString with the current culture, so its format
                // follows the system locale.
                LogDll.WriteLog(ConstantsDll.SEVEN + System.DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.FOUR);
            }
            catch (System.Exception exc)
            {
                // Every catch in this method formats the exception through ConstantsDll.TWELVE and
                // adds a tag of the form VC.2.nnn, so each error log line can be traced to one
                // catch site.
                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.001");
            }
            #region try
            // The main try covers the whole run. An exception that no inner handler catches goes
            // to the catch at the end, which does the same disconnect and completion steps as a
            // normal finish.
            try
            {
                // The export type number is turned into a label only for the log. The branches
                // below test the numeric iExportType.
                string strMailbox = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + strMailbox);
                LogDll.WriteLog(ConstantsDll.FOUR);
                // Per-run state is reset before any connection, so a restart does not carry over
                // counters or upload lists from the previous run.
                ThreadInitializaion();
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                // These index and list fields are static members of ConstantsDll, so they are
                // reset once per run here rather than kept from a previous run.
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;
                System.DateTime dt = new DateTime();
                dt = DateTime.Now;
                // GetDateTimeFormats returns the same moment written in every standard format of
                // the current culture, one string per entry.
                string[] sysDate = dt.GetDateTimeFormats();
                // The Tab3 destination root is stored in a shared static. This method builds its
                // own paths from DFP instead.
                ConstantsDll.strDestRoot = strDestFilePathTab3;

                // The folder name comes from entry 16 of GetDateTimeFormats for the current time.
                // That list depends on the current culture, so the name format follows the system
                // locale. With fewer than 17 entries the index throws, and the outer catch ends
                // the run.
                string strDestinationFilePath = sysDate[16];
                // DFP joins PRODUCTROOTDIR, ConstantsDll.NINE and that timestamp. It is the name
                // of the EWS root folder and the prefix of every destination path.
                DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strDestinationFilePath;
                // bCMSource switches the destination layout. When it is false, a root folder DFP
                // is created and every source folder lands under it. When it is true, no root is
                // created here and the target folder is the source folder name, translated if a
                // language change is active.
                bool bCMSource = bDF;
                #region create folder
                #region EWS Office365 exclusive code
                // ews starts as the shared Client. After a token refresh the code reads Client
                // into ews again, so later folder creation uses the same refreshed client that the
                // uploads use.
                Aspose.Email.Clients.Exchange.WebService.IEWSClient ews = Client;
                // necessaryPath is the parent both for the root folder here and for every
                // per-folder CreateEWSFolder call in the loop below.
                string necessaryPath = string.Empty;
                // For export types 16, 22 and 26, the parent of the root folder depends on
                // bPMailBox: mailboxInfo.RootUri when it is set, ConstantsDll.EIGHT otherwise.
                // Every other type uses the root URI.
                if (iExportType == 16 || iExportType == 22 || iExportType == 26)
                {
                    if (bPMailBox)
                    {
                        necessaryPath = mailboxInfo.RootUri;
                    }
                    else
                    {
                        necessaryPath = ConstantsDll.EIGHT;
                    }
                }
                else
                {
                    necessaryPath = mailboxInfo.RootUri;
                }
                #endregion EWS Office365 exclusive code
                // This try guards only root creation. When bCMSource is true, it does nothing and
                // the run goes straight to the source login.
                try
                {
                    if (!bCMSource)
                    {
                        #region EWS Office365 exclusive code
                        // An existing folder named DFP is looked up and reused rather than created
                        // again.
                        if (!ews.FolderExists(necessaryPath, DFP))
                        {
                            // RootFolder is not declared in this method, so the created folder's
                            // info outlives this call.
                            RootFolder = ews.CreateFolder(necessaryPath, DFP);
                        }
                        else
                        {
                            // On the reuse path an existing folder of the same name is fetched by
                            // name, so two runs that produce the same timestamp share one root.
                            RootFolder = ews.GetFolderInfo(DFP);
                        }
                        #endregion EWS Office365 exclusive code
                    }
                }
                #region catch
                catch (System.Exception exc)
                {
                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.002");
                    // A failed root folder creation ends the whole run before the source is
                    // contacted. The specific alert appears only when the exception text contains
                    // ConstantsDll.EIGHTEIGHT, but the completion flag and the button reset always
                    // happen.
                    if (excStrr1.IndexOf(ConstantsDll.EIGHTEIGHT) != -1)
                    {
                        this.BeginInvokeOnMainThread(() =>
                        {
                            #region Denial of create folder
                            CreatFolderFailedAlert();
                            #endregion Denial of create folder

                        });
                    }
                    // This early exit sets the completion flag, shows the X button and re-enables
                    // start, but it does not queue MainThreadCompleteProc as the normal end does.
                    bMainThreadComplete = true;
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ShowXButton();
                    });
                    this.BeginInvokeOnMainThread(() =>
                    {
                        EnableStartBackupButton();
                    });
                    // Both source clients are still null at this point, so there is nothing to
                    // disconnect before returning.
                    return;
                }
                #endregion

                #endregion
                #region Reset for restart
                // Folder position and counters are reset before connecting to the source.
                iForIndex = 0;
                // IntermediateProgress drives the bar within a folder. It is recomputed after each
                // message from the folder index and the message position or converted count.
                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
                iCurThreadCount = 0;
                #endregion Reset for restart  
                #region lib
                // iLibFlag chooses the source library: 1 for MailBee, 2 for Aspose. With any other
                // value neither login runs, and later folders are still created and marked
                // finished, but no messages are read.
                if (iLibFlag == 1)
                {
                    #region Connecting to source server First Time
                    try
                    {
                        // A failed MailBee login (any result but 1) ends the worker after the
                        // connection alert is queued. An exception instead falls through to the
                        // Aspose login below.
                        if (Constants.exporter.Tab1NextThread_LoginForLib2(ref imapSrc, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource) != 1)
                        {
                            // The response field is cleared before the alert is queued. The same
                            // pattern is used by the polling loops below, which wait for the main
                            // thread to change it.
                            Connection1AlertResponse = 0;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                Connection1Alert1();
                            });
                            // The worker ends without reading any folder. A root folder created
                            // above stays on the destination.
                            return;
                        }
                    }
                    catch (System.Exception exc)
                    {
                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.003");
                        // A null MailBee client is the signal for the Aspose fallback just below.
                        imapSrc = null;
                    }
                    // Fallback when MailBee could not connect: the Aspose client is tried instead.
                    // On success iLibFlag becomes 2, so the per-folder code below takes the Aspose
                    // path. If this login also fails, the worker returns.
                    if (imapSrc == null)
                    {
                        try
                        {
                            // Tab1NextThread_Login fills imapClientSrc through ref. An exception
                            // is logged and leaves the client null, which ends the worker.
                            Tab1NextThread_Login(ref imapClientSrc);
                        }
                        catch (System.Exception exc)
                        {
                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.004");
                            imapClientSrc = null;
                        }
                        #region *****
                        if (imapClientSrc == null)
                        {
                            // Both libraries failed, so the worker stops here before any folder is
                            // read.
                            return;
                        }
                        else
                        {
                            iLibFlag = 2;
                        }
                        #endregion *****
                    }
                    #endregion Connecting to source server First Time
                }
                else if (iLibFlag == 2)
                {
                    try
                    {
                        // With iLibFlag 2 only the Aspose login is tried. This path has no
                        // fallback to MailBee.
                        Tab1NextThread_Login(ref imapClientSrc);
                    }
                    catch (System.Exception exc)
                    {
                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.004");
                        imapClientSrc = null;
                    }
                    if (imapClientSrc == null)
                    {
                        // With no source client the worker ends before the start button is
                        // disabled and before any folder is read.
                        return;
                    }
                }
                #endregion

                // The start button is disabled only after the source connection succeeded.
                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });

                #region convert
                // strOfficeDF keeps the root name for building per-folder destination paths. It
                // equals DFP for the whole run.
                var strOfficeDF = DFP;
                // The root name and its timestamp part are also stored in shared ConstantsDll
                // fields.
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strDestinationFilePath;
                // The per-folder lists ConvertedEMailsPerFolderCountList,
                // FailedEMailsPerFolderCountList, ExportedStatusList and curFolderList each get
                // one Insert at iForIndex, and TotEMailsPerFolderCountList[iForIndex] is read for
                // the same folder. iForIndex must rise by exactly one on every path through the
                // loop body, skip paths included. Otherwise later folders read and write another
                // folder's entries.
                foreach (string strEachFolder in Constants.exporter.inputListFin)
                {
                    // sTarget is used only to build the resume key, so changing it does not move
                    // messages into another folder.
                    string sTarget = strEachFolder;
                    // When the MailBee delimiter equals ConstantsDll.THIRTEEN, every
                    // ConstantsDll.TWO is removed from the folder name used in the resume key.
                    // Selection and destination still use strEachFolder.
                    if (MailBeeDelimeter == ConstantsDll.THIRTEEN)
                    {
                        sTarget = sTarget.Replace(ConstantsDll.TWO, "");
                    }
                    // Per folder, the progress index and the failed list are reset and the resume
                    // start defaults to 1.
                    ConstantsDll.iFileIndexForProgress = 0;
                    // FailedList collects failed MailBee message numbers for this folder only. On
                    // the Aspose path its size decides whether the failed-message log line is
                    // written after the folder.
                    FailedList.Clear();
                    // The resume key joins source, account and target folder with
                    // ConstantsDll.TWOFOUR. Changing any part, or the way the key is built, stops
                    // earlier resume entries from matching.
                    string sScanInfoStr = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + sTarget;
                    bool bIsDone = false;
                    // Without a stored entry the copy starts at the first message, because MailBee
                    // sequence numbers start at 1.
                    int iStartFromThisMessageNo = 1;
                    try
                    {
                        // Resume points are read only when bResume is set. Otherwise, and after
                        // any read error, copying starts at message 1.
                        if (bResume)
                        {
                            LogDll.FindEntryInInfoFile(sScanInfoStr, ref iStartFromThisMessageNo, ref bIsDone);
                        }
                    }
                    catch (System.Exception exc)
                    {
                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.005");
                        iStartFromThisMessageNo = 1;
                    }

                    #region Check For TwoFiveFreeVersion
                    // StopFlag, or 25 converted messages under product type TWOFIVE, ends the
                    // folder loop here. The same test runs before every message and every page, so
                    // no message starts once 25 have been converted, across all folders.
                    if (StopFlag ||
                        (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25))
                    {
                        #region Sending Two-five restrcition alert message

                        // The break ends the folder loop, and the run goes straight to the
                        // disconnect and completion steps.
                        break;
                        #endregion Sending Two-five restrcition alert message
                    }
                    #endregion Check For TwoFiveFreeVersion
                    // curFolder and curFolderList are set before the empty-folder check, so
                    // skipped folders appear there as well.
                    curFolder = strEachFolder;
                    curFolderList.Insert(iForIndex, strEachFolder);
                    // A folder whose count is zero gets zero counters and status FIFTEEN and is
                    // skipped. It is not selected and no target folder is created for it. Skipping
                    // here also keeps that zero out of the progress formulas below, which divide
                    // by this count.
                    if (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0)
                    {
                        Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                        Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.FIFTEEN);
                        LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                        LogDll.WriteLog(ConstantsDll.FOURNINE);
                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.FOUR);
                        // Only empty folders count as skipped. Folders that fail a token refresh
                        // below are not added to this count.
                        iTotFoldersSkippedCount++;
                        // iFileCountForDispaly rises once per folder on every path, skipped
                        // folders included, in step with iForIndex.
                        iFileCountForDispaly++;
                        iForIndex++;
                        continue;
                    }

                    // When bCMSource is true, the target keeps the source folder's own name. Only
                    // the branch below adds the root prefix.
                    string strDestFolder = strEachFolder;
                    if (!bCMSource)
                    {
                        strDestFolder = strOfficeDF;
                        // For a root named R, the folder Inbox maps to R + ConstantsDll.TEN +
                        // Inbox.
                        strDestFolder = strDestFolder + ConstantsDll.TEN + strEachFolder;
                    }
                    #region EWS Office365 exclusive code
                    // Each folder gets a fresh folder info. CreateEWSFolder fills it through ref,
                    // and the upload below uses its Uri.
                    Aspose.Email.Clients.Exchange.ExchangeFolderInfo rFolder = new Aspose.Email.Clients.Exchange.ExchangeFolderInfo();
                    #region Create Folder
                    if (!bCMSource)
                    {
                        // i counts creation attempts, j records a refresh failure, and
                        // createFolderReturnValue keeps the last result. A return of 0 ends the
                        // loop after one attempt.
                        int i = 0;
                        int j = 0;
                        int createFolderReturnValue = 0;
                        // Folder creation gets at most two attempts. Under export type 16, a
                        // return of 2 refreshes the token before the second attempt and re-reads
                        // Client into ews. If both attempts return nonzero without a refresh
                        // error, the folder is still copied using whatever rFolder holds.
                        do
                        {
                            // CreateEWSFolder may replace ews and it fills rFolder, both through
                            // ref. This is why rFolder is created fresh for each folder.
                            createFolderReturnValue = Constants.exporter.CreateEWSFolder(ref ews, strDestFolder, necessaryPath, ref rFolder);
                            if (createFolderReturnValue == 2 && iExportType == 16)
                            {
                                try
                                {
                                    // The refresh targets strOffice365URINameTarget and rebuilds
                                    // rFolder for strDestFolder through ref, so a later attempt or
                                    // upload uses the refreshed folder.
                                    RefreshOfficeToken(16, strOffice365URINameTarget, ref rFolder, strDestFolder, "", "", false, false);
                                }
                                catch (System.Exception exc)
                                {
                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.008");
                                    // A refresh that throws marks this folder SEVENNINE, logs it
                                    // and moves on to the next folder without copying.
                                    j = 1;
                                    break;
                                }
                                ews = Client;

                            }
                            // The attempt counter rises after each round, whether or not a refresh
                            // ran, so CreateEWSFolder is called at most twice per folder.
                            i++;
                        } while ((createFolderReturnValue != 0) && (i < 2));
                        if (j == 1)
                        {
                            // The three list entries are inserted here as well, so this folder
                            // still holds its slot at iForIndex in every list before the loop
                            // moves on.
                            Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                            Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                            Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.SEVENNINE);
                            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                            LogDll.WriteLog(ConstantsDll.FOURNINE);
                            LogDll.WriteLog(ConstantsDll.EIGHTNINE);
                            LogDll.WriteLog(ConstantsDll.NINETY);
                            LogDll.WriteLog(ConstantsDll.FOUR);
                            iFileCountForDispaly++;
                            iForIndex++;
                            continue;
                        }
                        // IMAPDestPath is the desktop path used when an upload finally fails, and
                        // the target of the IMAP append on the Aspose path.
                        IMAPDestPath = strDestFolder;
                    }
                    else
                    {
                        #region For Language Changes
                        // Each segment of the destination path is translated on its own, and only
                        // when ChangeLangFlag is set and the language is not ConstantsDll.NINEONE.
                        // Segments are split on ConstantsDll.TEN and rejoined with it, and a
                        // segment whose translation comes back empty keeps its original text. For
                        // example, "A" + TEN + "B", where only "A" translates to "X", becomes "X"
                        // + TEN + "B".
                        if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                        {
                            // PerFolder is consumed from the left one segment at a time, and
                            // BeforeTargetFolder collects the translated result.
                            var PerFolder = strDestFolder;
                            string BeforeTargetFolder = string.Empty;
                            int iNextDelemenator = 1;
                            // iNextDelemenator starts at 1 only so the loop is entered. The last
                            // segment sets it to -1, which ends the loop.
                            while (iNextDelemenator != -1)
                            {
                                iNextDelemenator = PerFolder.IndexOf(ConstantsDll.TEN);
                                if (iNextDelemenator != -1)
                                {
                                    // The text before the next separator is one folder segment.
                                    var CurrentFolder = PerFolder.Substring(0, iNextDelemenator);
                                    string ModifiedFolder = Constants.exporter.ReturnLanguageText(ref CurrentFolder, selectedLang);
                                    if (ModifiedFolder.Length > 0)
                                    {
                                        CurrentFolder = ModifiedFolder;
                                    }
                                    // The first segment is added without a separator, so the
                                    // result does not start with TEN.
                                    if (BeforeTargetFolder.Length == 0)
                                    {
                                        BeforeTargetFolder += CurrentFolder;
                                    }
                                    else
                                    {
                                        BeforeTargetFolder = BeforeTargetFolder + ConstantsDll.TEN + CurrentFolder;
                                    }
                                    // The segment and the single character at the separator's
                                    // position are removed, so PerFolder starts at the next
                                    // segment.
                                    PerFolder = PerFolder.Remove(0, iNextDelemenator + 1);
                                }
                                else
                                {
                                    // No separator remains, so what is left is the last segment,
                                    // and the loop ends after it.
                                    var CurrentFolder = PerFolder;
                                    string ModifiedFolder = Constants.exporter.ReturnLanguageText(ref CurrentFolder, selectedLang);
                                    if (ModifiedFolder.Length > 0)
                                    {
                                        CurrentFolder = ModifiedFolder;
                                    }
                                    if (BeforeTargetFolder.Length == 0)
                                    {
                                        BeforeTargetFolder += CurrentFolder;
                                    }
                                    else
                                    {
                                        BeforeTargetFolder = BeforeTargetFolder + ConstantsDll.TEN + CurrentFolder;
                                    }
                                }
                            }
                            // The result is empty only when every segment was empty; strDestFolder
                            // then stays as it was.
                            if (BeforeTargetFolder.Length > 0)
                            {
                                strDestFolder = BeforeTargetFolder;
                            }

                        }
                        #endregion For Language Changes
                        // IMAPDestPath gets strOfficeDF as a prefix on this path, because
                        // strDestFolder does not contain it.
                        Constants.exporter.CreateEWSFolder(ref ews, strDestFolder, necessaryPath, ref rFolder);
                        IMAPDestPath = strOfficeDF + ConstantsDll.TEN + strDestFolder;
                    }
                    #endregion
                    #endregion EWS Office365 exclusive code
                    // The display count moves here, after the target folder exists and before any
                    // message is read.
                    iFileCountForDispaly++;
                    // The converted counter is reset for each folder. The values that are logged
                    // come from the per-folder lists below.
                    iCurConvertedEMailsPerFolder = 0;
                    // This folder's entries are inserted only here, after its target folder
                    // exists. Status FOURTWO stays until the final status below replaces it.
                    Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.FOURTWO);
                    try
                    {
                        // The status refresh is queued so the UI shows the folder in its starting
                        // state before copying begins.
                        this.BeginInvokeOnMainThread(() =>
                        {
                            UpdateExportStatus();
                        });

                    }
                    catch (System.Exception exc)
                    {
                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.009");
                    }
                    // Page size for the Aspose listing. Later pages are requested with the same
                    // size.
                    int iPageSize = 30;
                    // messageCount is the MailBee loop bound. It stays 0 on the Aspose path and
                    // when selection fails.
                    int messageCount = 0;
                    // The Aspose page state is kept between rounds: page gives NextPage and
                    // LastPage, ps the sort setting, and messageInfos the items of the current
                    // page.
                    Aspose.Email.Clients.Imap.PageSettings ps = null;
                    Aspose.Email.Clients.Imap.ImapPageInfo page = null;
                    Aspose.Email.Clients.Imap.ImapMessageInfoCollection messageInfos = null;
                    try
                    {
                        if (iLibFlag == 1)
                        {
                            // The folder is selected by its original source name, not by sTarget
                            // or by the destination name.
                            imapSrc.SelectFolder(strEachFolder);
                            messageCount = imapSrc.MessageCount;
                        }
                        else if (iLibFlag == 2)
                        {
                            imapClientSrc.SelectFolder(strEachFolder);
                            // Ascending sorting fixes the order in which the pages are walked for
                            // this folder.
                            ps = new Aspose.Email.Clients.Imap.PageSettings { AscendingSorting = true };
                            page = imapClientSrc.ListMessagesByPage(iPageSize, ps);
                            page = imapClientSrc.ListMessagesByPage(iPageSize, ps);
                            // messageInfos holds the items of the current page. It stays null when
                            // selection or listing fails, and the Aspose loop below treats that as
                            // a failed folder.
                            messageInfos = page.Items;

                        }
                    }
                    catch (System.Exception exc)
                    {
                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.010");
                        // A selection failure queues the connection alert but neither waits nor
                        // stops. On the MailBee path messageCount stays 0, so no messages are read
                        // for this folder.
                        Connection1AlertResponse = 0;
                        this.BeginInvokeOnMainThread(() =>
                        {
                            Connection1Alert1();
                        });
                    }
                    // Per-folder state is reset before copying; iFlag1 later decides whether the
                    // status is SEVENNINE.
                    iTotalMessages = 0;
                    num = 0;
                    int iTotProcessedMsgsForaFolderCounter = 0;
                    iFlag1 = 0;

                    if (iLibFlag == 1)
                    {
                        #region using MailBeeLib
                        // Collects the numbers of messages whose type 16 upload failed for a
                        // reason other than 401, for the second pass after the main loop.
                        List<int> lSkipAttachIndexList = new List<int>();
                        lSkipAttachIndexList.Clear();
                        // A new stream is created for each message. The variable is declared
                        // outside the loop so both passes can use it.
                        System.IO.MemoryStream memStrm = null;
                        // i is declared outside the for loop because its value after the loop
                        // decides whether a resume point is stored.
                        int i;
                        // MailBee addresses messages by their 1-based sequence number, so a resume
                        // point is a position in the folder. Messages added or removed between
                        // runs shift what that position points to.
                        for (i = iStartFromThisMessageNo; i <= messageCount; i++)
                        {
                            // Every tenth message, i - 1 is written as the resume point for this
                            // folder through the main thread.
                            if ((i % 10) == 0)
                            {
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    LogDll.AddEntryToInfoFile(sScanInfoStr, i - 1);
                                });
                            }
                            // msgStr and numStr are reset for each message, so the catch below
                            // never sees the previous message's text.
                            string msgStr = string.Empty;
                            string numStr = string.Empty;
                            try
                            {
                                #region Process Go'in
                                if (StopFlag)
                                {
                                    break;
                                }
                                if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    #region Sending Two five restriction

                                    break;
                                    #endregion Sending Two five restriction
                                }
                                // k fixes the folder index used for this message's counter
                                // updates.
                                int k = iForIndex;
                                #region Mailbee Export Code
                                Aspose.Email.MailMessage asposeMessage = null;
                                MailBee.Mime.MailMessage mailMessage = null;
                                try
                                {
                                    // The whole message is downloaded by its sequence number i in
                                    // the folder selected above.
                                    mailMessage = imapSrc.DownloadEntireMessage(i, false);
                                    if (mailMessage == null)
                                    {
                                        // A null download is counted in the run total, in the
                                        // folder total at k and in FailedList.
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                            FailedList.Add(i);
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.011");
                                        }
                                        // continue skips the rest of this iteration, including the
                                        // progress update after the catch, so the bar does not
                                        // move for this message.
                                        continue;
                                    }

                                }
                                #region catch
                                catch (System.Exception exc)
                                {
                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.012");
                                    #region Special Check
                                    try
                                    {
                                        // Blocks the worker while the connection test fails. The
                                        // prompt is queued on the main thread and the worker polls
                                        // every ConstantsDll.ONHUDL milliseconds until
                                        // Connection1AlertResponse becomes 1. Nothing in this
                                        // method sets it to 1, so the main-thread side must. A
                                        // false Connection1AlertFlag after the prompt sets
                                        // StopFlag and leaves the test loop.
                                        while (!CheckForInternetConnection1())
                                        {
                                            #region Connection1Alert
                                            Connection1AlertResponse = 0;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                Connection1Alert();
                                            });
                                            #region while
                                            while (Connection1AlertResponse != 1)
                                            {
                                                System.Threading.Thread.Sleep(ConstantsDll.ONHUDL);
                                            }
                                            #endregion while
                                            if (!Connection1AlertFlag)
                                            {
                                                // StopFlag also ends the folder loop, because the
                                                // same flag is tested before each folder.
                                                StopFlag = true;
                                                break;
                                            }
                                            #endregion Connection1Alert
                                        }
                                    }
                                    catch (System.Exception exc1)
                                    {
                                        string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                        LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.013");
                                    }
                                    // The flag is read even when the connection test passed at
                                    // once, so its value from an earlier prompt decides whether
                                    // the message loop ends here.
                                    if (!Connection1AlertFlag)
                                    {
                                        break;
                                    }
                                    #endregion Special Check
                                    excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.014");
                                    // Logs the message number and folder before reconnecting.
                                    LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + strEachFolder);
                                    // The failed download is counted once, after the connection
                                    // check and before the reconnect.
                                    iTotFailedEmailsCount++;
                                    try
                                    {
                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                        FailedList.Add(i);
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (System.Exception exc1)
                                    {
                                        string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                        LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.015");
                                    }
                                    #region Resolve connection problem
                                    // Reconnect after a download failure. The old connection is
                                    // dropped and its errors are ignored, a new login is made and
                                    // the folder is selected again. messageCount is re-read, so
                                    // the loop bound follows the folder as the server now reports
                                    // it. Message i stays counted as failed and is not retried,
                                    // and the loop continues with i + 1. If the login fails,
                                    // imapSrc stays null, the next download throws, and this catch
                                    // runs again for every remaining message.
                                    try
                                    {
                                        imapSrc.Disconnect();
                                    }
                                    catch
                                    {
                                    }
                                    #region null
                                    imapSrc = null;
                                    #endregion *****

                                    #region connect Again
                                    try
                                    {
                                        // The login's return value is ignored here. Only whether
                                        // imapSrc comes back non-null decides the next step.
                                        Constants.exporter.Tab1NextThread_LoginForLib2(ref imapSrc, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                    }
                                    catch (System.Exception exc1)
                                    {
                                        string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                        LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.016");
                                        imapSrc = null;
                                    }
                                    if (imapSrc != null)
                                    {
                                        LogDll.WriteErrorLog("Server Connected again");
                                        // The folder is selected again because a new IMAP session
                                        // starts with no folder selected.
                                        imapSrc.SelectFolder(strEachFolder);
                                        messageCount = imapSrc.MessageCount;
                                    }

                                    #endregion connect Again
                                    #endregion Resolve connection problem
                                    // continue goes on to message i + 1 and skips the progress
                                    // update for message i.
                                    continue;
                                }
                                #endregion
                                // The MailBee message is converted by saving its MIME to a memory
                                // stream and loading that stream with Aspose. A null result counts
                                // as failed. An exception here is only logged by the per-message
                                // catch, and the message is counted nowhere.
                                memStrm = new System.IO.MemoryStream();
                                mailMessage.SaveMessage(memStrm);
                                memStrm.Position = 0;
                                asposeMessage = Aspose.Email.MailMessage.Load(memStrm);
                                if (asposeMessage == null)
                                {
                                    // A MIME load that yields null is counted like a failed
                                    // download.
                                    iTotFailedEmailsCount++;
                                    try
                                    {
                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                        FailedList.Add(i);
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.017");
                                    }
                                    continue;
                                }
                                #endregion Mailbee Export Code


                                // A status refresh is queued for every message that loaded.
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                                try
                                {
                                    // numStr and msgStr only feed the per-message catch below.
                                    numStr = i.ToString();
                                    msgStr = asposeMessage.Subject + ConstantsDll.NINE +
                                    asposeMessage.From + ConstantsDll.NINE + asposeMessage.Date.ToString();
                                }
                                catch (System.Exception exc)
                                {
                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.018");
                                }
                                #region Step-2 work
                                // Messages rejected by CheckMessageSave are skipped silently. They
                                // count neither as converted nor as failed, and
                                // iTotProcessedMsgsForaFolderCounter does not move.
                                bool bEmailCheckForConversion = true;
                                #region Tab3Check
                                #region Tab3Check1

                                if (T3C1)
                                {
                                    // CheckMessageSave gets the message and all the Tab3 filter
                                    // settings, and returns false for messages that should be left
                                    // out.
                                    bEmailCheckForConversion = Constants.exporter.CheckMessageSave(asposeMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                                }

                                #endregion Tab3Check1

                                #endregion Tab3Check

                                // Encoding, stripping, the conversion test, the upload and the
                                // progress update happen only for messages that passed the filter.
                                if (bEmailCheckForConversion)
                                {
                                    try
                                    {
                                        try
                                        {
                                            // UTF-8 body encoding is set before any stripping or
                                            // conversion; a failure here is only logged.
                                            asposeMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.019");
                                        }
                                        // When both T3C2 and T3C22 are set, the text and HTML
                                        // bodies, attachments and linked resources are removed
                                        // before upload. Each removal has its own try, so one
                                        // failure does not prevent the others.
                                        if (T3C2 && T3C22)
                                        {
                                            #region DontExportingAttachment
                                            try
                                            {
                                                asposeMessage.Body = "";
                                                asposeMessage.HtmlBody = "";

                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.020");
                                            }
                                            try
                                            {

                                                if (asposeMessage.Attachments != null && asposeMessage.Attachments.Count > 0)
                                                {
                                                    asposeMessage.Attachments.Clear();
                                                }
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.021");
                                            }
                                            try
                                            {
                                                if (asposeMessage.LinkedResources != null &&
                                                    asposeMessage.LinkedResources.Count > 0)
                                                {
                                                    asposeMessage.LinkedResources.Clear();
                                                }
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.022");
                                            }
                                            #endregion DontExportingAttachment
                                        }
                                        #region MapiMessage Code
                                        try
                                        {
                                            // The MAPI conversion only tests that the message
                                            // converts. Its result is discarded and the
                                            // MailMessage itself is uploaded. A null result counts
                                            // the message as failed and skips its upload. An
                                            // exception also counts as a failure, but the upload
                                            // below still runs.
                                            if (Aspose.Email.Mapi.MapiMessage.FromMailMessage(asposeMessage, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat) == null)
                                            {

                                                LogDll.WriteErrorLog(" mapiMessage is null in VC.2.023");
                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.024");
                                                }
                                                // continue also skips the progress update and the
                                                // processed counter for this message.
                                                continue;
                                            }

                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.025");
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception exc1)
                                            {
                                                string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.026");
                                            }
                                        }
                                        #endregion MapiMessage CODE

                                        #region Upload email Office365
                                        try
                                        {
                                            try
                                            {
                                                #region two five email count check
                                                bool bTwoFiveChk = false;

                                                try
                                                {
                                                    // TwoFive decides whether the message is appended. A
                                                    // false result or an exception counts the message as
                                                    // failed. bTwoFiveChk then stays false, so the retry
                                                    // loop below leaves on its first round without
                                                    // appending.
                                                    bTwoFiveChk = Constants.exporter.TwoFive(asposeMessage);
                                                    if (!bTwoFiveChk)
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                        iTotFailedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                }
                                                #region catch
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.027");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                        iTotFailedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (System.Exception exc1)
                                                    {
                                                        string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                        LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.028");
                                                    }
                                                }
                                                #endregion
                                                #endregion two five email count check
                                                #region Connect & Upload to Office365
                                                // Retry loop for one upload. j1 counts failed
                                                // attempts and is tested before it is increased, so
                                                // AppendMessage runs at most three times. The first
                                                // and second failures retry, and the third saves the
                                                // message to the desktop and counts it as failed.
                                                // The loop also leaves at once after a success, or
                                                // when bTwoFiveChk is false, in which case nothing
                                                // is appended.
                                                int j1 = 0;
                                                do
                                                {
                                                    try
                                                    {
                                                        #region Stop Code
                                                        // SkipFile does not abort the current message.
                                                        // StopFlag is set, the append below still runs, and
                                                        // the message loop ends after progress is updated.
                                                        if (SkipFile)
                                                        {
                                                            #region Convertion Stoped by User
                                                            StopFlag = true;
                                                            #endregion Convertion Stoped by User
                                                        }
                                                        #endregion Stop Code
                                                        #region Upload to Office365
                                                        if (bTwoFiveChk)
                                                        {
                                                            string strUploadMsg = string.Empty;
                                                            // Conversion counters move only after AppendMessage
                                                            // returns, so an append that throws never counts as
                                                            // converted. The target is rFolder.Uri as filled by
                                                            // CreateEWSFolder or by a token refresh.
                                                            Client.AppendMessage(rFolder.Uri, asposeMessage);
                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[k]++;
                                                                iTotConvertedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (System.Exception exc)
                                                            {
                                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.029");
                                                            }
                                                        }
                                                        #endregion Upload to Office365
                                                        break;
                                                    }
                                                    #region cath
                                                    catch (System.Exception exc)
                                                    {
                                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.030");
                                                        #region 3 retries were done for uploading an email
                                                        if (j1 >= 2)
                                                        {
                                                            #region Save On local Drive (Upload to Office365 failed)
                                                            // This is the fallback once three appends have
                                                            // failed. The message is written as EML under the
                                                            // desktop, then PRODUCTROOTDIR, PRODUCTNAMEDIR and
                                                            // IMAPDestPath, all joined with ConstantsDll.TEN, so
                                                            // the local tree mirrors the destination folder. If
                                                            // the save throws, the exception leaves the catch
                                                            // and is logged by the outer handler, and the
                                                            // message is not counted as failed.
                                                            string DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                            DesktopPath = DesktopPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;
                                                            if (!System.IO.Directory.Exists(DesktopPath))
                                                            {
                                                                System.IO.Directory.CreateDirectory(DesktopPath);
                                                            }
                                                            // The subject goes through MessageFileName before it
                                                            // becomes part of the path, so separators and
                                                            // invalid characters cannot change the folder the
                                                            // file lands in.
                                                            string strSubjectName = MessageFileName(asposeMessage.Subject);
                                                            string strFileNamePath1 = DesktopPath + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                                                            int nameIndex = 1;
                                                            // Name collisions are resolved by adding
                                                            // ConstantsDll.NINE and a counter before FIVETHREE,
                                                            // starting at 1. A second message with the same
                                                            // subject gets suffix 1 and a third gets 2, so this
                                                            // loop never picks the name of an existing file.
                                                            while (System.IO.File.Exists(strFileNamePath1))
                                                            {
                                                                strFileNamePath1 = DesktopPath + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + nameIndex.ToString() + ConstantsDll.FIVETHREE;
                                                                nameIndex++;
                                                            }
                                                            asposeMessage.Save(strFileNamePath1, Aspose.Email.SaveOptions.DefaultEml);
                                                            #endregion Save On local Drive (Upload to Office365 failed)
                                                            #region file counter
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (System.Exception exc1)
                                                            {
                                                                string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                                LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.031");
                                                            }
                                                            #endregion file counter
                                                            break;
                                                        }
                                                        #endregion 3 retries were done for uploading an email
                                                        j1++;
                                                        // Only export type 16 tells errors apart. If the
                                                        // exception text contains "401", the token is
                                                        // refreshed and the same message is tried again. Any
                                                        // other error waits five seconds, queues message
                                                        // number i for the second pass below and leaves the
                                                        // loop without counting a failure yet. Other export
                                                        // types retry at once, with no pause and no refresh,
                                                        // until the third failure.
                                                        if (iExportType == 16)
                                                        {
                                                            if (excStrr1.IndexOf("401") != -1)
                                                            {
                                                                // RefreshOfficeToken takes rFolder by ref, so the
                                                                // retry appends to whatever folder it leaves there.
                                                                // ews is re-read from Client, so later folder
                                                                // creation uses the same client as the append. If
                                                                // the refresh throws, the exception leaves this
                                                                // catch and is logged by the outer handler, and the
                                                                // message is neither retried nor counted.
                                                                RefreshOfficeToken(16, strOffice365URINameTarget, ref rFolder, strDestFolder, "", "", false, false);
                                                                ews = Client;
                                                            }
                                                            else
                                                            {
                                                                // Five-second pause before the message is queued for
                                                                // the second pass.
                                                                System.Threading.Thread.Sleep(5000);

                                                                lSkipAttachIndexList.Add(i);
                                                                break;
                                                            }
                                                        }
                                                    }
                                                    #endregion cath
                                                } while (true);
                                                #endregion Connect & Upload to Office365
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.032");
                                            }
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.033");
                                        }
                                        #endregion Upload email Office365

                                        try
                                        {
                                            #region Intermediate Progress for Export email from Mailbox
                                            // Progress for every export type except 20 and 21 is k
                                            // whole folders plus i messages' share of one folder.
                                            // For example, ProgressValue 100, the second folder (k
                                            // = 1), 50 messages and i = 25 give 100 + 25 * 2 =
                                            // 150. The count is never 0 here because empty folders
                                            // were skipped earlier.
                                            if (iExportType != 20 && iExportType != 21)
                                            {
                                                IntermediateProgress = (k * ProgressValue)
                                                                        + (i *
                                                                            (ProgressValue /
                                                                             Constants.exporter
                                                                                 .TotEMailsPerFolderCountList[k]));
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateIntermediateProgressBar();
                                                });
                                            }
                                            #endregion  Intermediate Progress for Export email from Mailbox
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.034");
                                        }
                                        // StopFlag ends the message loop after the current
                                        // message.
                                        if (StopFlag)
                                        {
                                            break;
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.035");
                                    }
                                    // The processed counter rises for every message that passed
                                    // the filter and reached this point, whether it was appended,
                                    // saved to the desktop, queued or counted as failed.
                                    iTotProcessedMsgsForaFolderCounter++;
                                }
                                #endregion Step-2 work
                                #endregion Process Go'in
                            }
                            #region catch
                            catch (System.Exception exc)
                            {
                                // Any other failure while handling a message is only logged. The
                                // message is not counted and the loop moves on.
                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.036");
                                #region Stop3
                                try
                                {
                                    string strstop1 = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                    if (msgStr.Length > 0)
                                    {
                                        string strstop2 = ConstantsDll.SEVENFOUR + numStr + "(" +
                                                           msgStr + ConstantsDll.TENTWOEIGHT;
                                    }
                                }
                                catch (System.Exception exc1)
                                {
                                    string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                    LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.037");
                                }
                                #endregion Stop3
                            }
                            #endregion
                            // Progress is updated again after every message, skipped and failed
                            // ones included, with the same formula.
                            try
                            {
                                #region Intermediate Progress for Mailbox email export
                                if (iExportType != 20 && iExportType != 21)
                                {
                                    IntermediateProgress = (iForIndex * ProgressValue) + (i * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateIntermediateProgressBar();
                                    });
                                }
                                #endregion  Intermediate Progress for Mailbox email export
                            }
                            catch (System.Exception exc)
                            {
                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.038");
                            }
                        }
                        // Second pass over the message numbers that type 16 uploads queued after
                        // failing without a 401. For each queued number it repeats the download,
                        // the conversion test and the upload. It does not apply the
                        // CheckMessageSave filter, because only messages that passed the filter
                        // were queued. Nothing adds to lSkipAttachIndexList during this pass, so
                        // each queued message gets one more round here.
                        int iMainLoopEnd = i;
                        if (lSkipAttachIndexList.Count > 0)
                        {
                            // The second pass walks the queue in the order the messages were
                            // added.
                            for (int j = 0; j < lSkipAttachIndexList.Count; j++)
                            {
                                // i is reused as the message number so the shared progress and log
                                // code keeps working. Its main-loop value is restored after this
                                // pass.
                                i = lSkipAttachIndexList[j];
                                string msgStr = string.Empty;
                                string numStr = string.Empty;
                                try
                                {
                                    #region Process Go'in
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                    {
                                        #region Sending Two five restriction

                                        break;
                                        #endregion Sending Two five restriction
                                    }
                                    // k is the same folder index as in the first pass, because
                                    // iForIndex has not moved.
                                    int k = iForIndex;
                                    #region Mailbee Export Code
                                    Aspose.Email.MailMessage asposeMessage = null;


                                    MailBee.Mime.MailMessage mailMessage = null;
                                    try
                                    {
                                        // imapSrc may be a reconnected client by now, so message
                                        // numbers are read against the folder as the server now
                                        // reports it.
                                        mailMessage = imapSrc.DownloadEntireMessage(i, false);
                                        if (mailMessage == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                FailedList.Add(i);
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.039");
                                            }
                                            continue;
                                        }
                                    }
                                    #region catch
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.040");
                                        #region Special Check
                                        try
                                        {
                                            while (!CheckForInternetConnection1())
                                            {
                                                #region Connection1Alert
                                                Connection1AlertResponse = 0;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    Connection1Alert();
                                                });
                                                #region while
                                                while (Connection1AlertResponse != 1)
                                                {
                                                    System.Threading.Thread.Sleep(ConstantsDll.ONHUDL);
                                                }
                                                #endregion while
                                                if (!Connection1AlertFlag)
                                                {
                                                    StopFlag = true;
                                                    break;
                                                }
                                                #endregion Connection1Alert
                                            }
                                        }
                                        catch (System.Exception exc1)
                                        {
                                            string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                            LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.041");
                                        }
                                        if (!Connection1AlertFlag)
                                        {
                                            break;
                                        }
                                        #endregion Special Check
                                        LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + strEachFolder);
                                        iTotFailedEmailsCount++;
                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                        FailedList.Add(i);
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                        #region Resolve connection problem
                                        try
                                        {
                                            imapSrc.Disconnect();
                                        }
                                        catch
                                        {
                                        }
                                        #region null
                                        imapSrc = null;
                                        #endregion *****

                                        #region connect Again
                                        try
                                        {
                                            Constants.exporter.Tab1NextThread_LoginForLib2(ref imapSrc, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                                        }
                                        catch (System.Exception exc1)
                                        {
                                            string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                            LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.042");
                                            imapSrc = null;
                                        }
                                        if (imapSrc != null)
                                        {
                                            LogDll.WriteErrorLog("Server Connected again");
                                            imapSrc.SelectFolder(strEachFolder);
                                            // The re-read count is what the resume test after this
                                            // pass compares against.
                                            messageCount = imapSrc.MessageCount;
                                        }

                                        #endregion connect Again
                                        #endregion Resolve connection problem
                                        // The retry pass continues with the next queued number
                                        // after the reconnect.
                                        continue;
                                    }
                                    #endregion
                                    memStrm = new System.IO.MemoryStream();
                                    mailMessage.SaveMessage(memStrm);
                                    memStrm.Position = 0;
                                    asposeMessage = Aspose.Email.MailMessage.Load(memStrm);
                                    if (asposeMessage == null)
                                    {
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                            FailedList.Add(i);
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.044");
                                        }
                                        continue;
                                    }
                                    #endregion Mailbee Export Code


                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                    try
                                    {
                                        numStr = i.ToString();
                                        msgStr = asposeMessage.Subject + ConstantsDll.NINE +
                                        asposeMessage.From + ConstantsDll.NINE + asposeMessage.Date.ToString();
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.045");
                                    }


                                    #region Convert To MapiMessage Error Fixation
                                    try
                                    {
                                        try
                                        {
                                            asposeMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.046");
                                        }
                                        if (T3C2 && T3C22)
                                        {
                                            #region DontExportingAttachment
                                            try
                                            {
                                                asposeMessage.Body = "";
                                                asposeMessage.HtmlBody = "";

                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.047");
                                            }
                                            try
                                            {

                                                if (asposeMessage.Attachments != null && asposeMessage.Attachments.Count > 0)
                                                {
                                                    asposeMessage.Attachments.Clear();
                                                }
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.048");
                                            }
                                            try
                                            {
                                                if (asposeMessage.LinkedResources != null &&
                                                    asposeMessage.LinkedResources.Count > 0)
                                                {
                                                    asposeMessage.LinkedResources.Clear();
                                                }
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.049");
                                            }
                                            #endregion DontExportingAttachment
                                        }
                                        #region MapiMessage Code
                                        try
                                        {
                                            // Same conversion test as in the first pass. A null
                                            // result skips the upload; an exception is counted as
                                            // a failure and the upload still runs.
                                            if (Aspose.Email.Mapi.MapiMessage.FromMailMessage(asposeMessage, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat) == null)
                                            {

                                                LogDll.WriteErrorLog(" mapiMessage is null in VC.2.050");
                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.051");
                                                }
                                                continue;
                                            }

                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.053");
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception exc1)
                                            {
                                                string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.054");
                                            }
                                        }
                                        #endregion MapiMessage CODE
                                        #region Upload email Office365
                                        try
                                        {
                                            try
                                            {
                                                #region two five email count check
                                                bool bTwoFiveChk = false;

                                                try
                                                {
                                                    bTwoFiveChk = Constants.exporter.TwoFive(asposeMessage);
                                                    if (!bTwoFiveChk)
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                        iTotFailedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                }
                                                #region catch
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.055");
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                        iTotFailedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (System.Exception exc1)
                                                    {
                                                        string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                        LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.056");
                                                    }
                                                }
                                                #endregion
                                                #endregion two five email count check
                                                #region Connect & Upload to Office365
                                                // Each queued message gets a fresh attempt counter,
                                                // so it gets up to three more appends.
                                                int j1 = 0;
                                                do
                                                {
                                                    try
                                                    {
                                                        #region Stop Code
                                                        if (SkipFile)
                                                        {
                                                            #region Convertion Stoped by User

                                                            StopFlag = true;
                                                            #endregion Convertion Stoped by User
                                                        }
                                                        #endregion Stop Code
                                                        #region Upload to Office365
                                                        if (bTwoFiveChk)
                                                        {
                                                            string strUploadMsg = string.Empty;
                                                            // The append goes to the same rFolder.Uri as in the
                                                            // first pass, which a 401 refresh may have replaced.
                                                            Client.AppendMessage(rFolder.Uri, asposeMessage);
                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[k]++;
                                                                iTotConvertedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (System.Exception exc)
                                                            {
                                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.057");
                                                            }
                                                        }
                                                        #endregion Upload to Office365
                                                        break;
                                                    }
                                                    #region cath
                                                    catch (System.Exception exc)
                                                    {
                                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.058");
                                                        #region 3 retries were done for uploading an email
                                                        // Same three-attempt limit as the first pass. Here a
                                                        // non-401 error retries instead of being queued, so
                                                        // every path that does not succeed ends in the
                                                        // desktop save.
                                                        if (j1 >= 2)
                                                        {
                                                            #region Save On local Drive (Upload to Office365 failed)
                                                            string DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                                                            DesktopPath = DesktopPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;
                                                            if (!System.IO.Directory.Exists(DesktopPath))
                                                            {
                                                                System.IO.Directory.CreateDirectory(DesktopPath);
                                                            }
                                                            string strSubjectName = MessageFileName(asposeMessage.Subject);
                                                            string strFileNamePath1 = DesktopPath + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                                                            int nameIndex = 1;
                                                            while (System.IO.File.Exists(strFileNamePath1))
                                                            {
                                                                strFileNamePath1 = DesktopPath + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + nameIndex.ToString() + ConstantsDll.FIVETHREE;
                                                                nameIndex++;
                                                            }
                                                            asposeMessage.Save(strFileNamePath1, Aspose.Email.SaveOptions.DefaultEml);
                                                            #endregion Save On local Drive (Upload to Office365 failed)
                                                            #region file counter
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (System.Exception exc1)
                                                            {
                                                                string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                                LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.059");
                                                            }
                                                            #endregion file counter
                                                            break;
                                                        }
                                                        #endregion 3 retries were done for uploading an email
                                                        j1++;
                                                        if (iExportType == 16)
                                                        {
                                                            // In this pass any non-401 error for type 16 retries
                                                            // at once, without the pause and queueing of the
                                                            // first pass.
                                                            if (excStrr1.IndexOf("401") != -1)
                                                            {
                                                                // A 401 refreshes the token before the next try, and
                                                                // the attempt still counts toward the limit of
                                                                // three.
                                                                RefreshOfficeToken(16, strOffice365URINameTarget, ref rFolder, strDestFolder, "", "", false, false);
                                                                ews = Client;
                                                            }
                                                        }
                                                    }
                                                    #endregion cath
                                                } while (true);
                                                #endregion Connect & Upload to Office365
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.060");
                                            }
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.061");
                                        }
                                        #endregion Upload email Office365

                                        try
                                        {
                                            #region Intermediate Progress for Export email from Mailbox
                                            if (iExportType != 20 && iExportType != 21)
                                            {
                                                IntermediateProgress = (k * ProgressValue)
                                                                        + (i *
                                                                            (ProgressValue /
                                                                             Constants.exporter
                                                                                 .TotEMailsPerFolderCountList[k]));
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateIntermediateProgressBar();
                                                });
                                            }
                                            #endregion  Intermediate Progress for Export email from Mailbox
                                        }
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.063");
                                        }


                                        if (StopFlag)
                                        {
                                            break;
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.065");
                                    }
                                    #endregion Convert To MapiMessage Error Fixation
                                    iTotProcessedMsgsForaFolderCounter++;
                                    #endregion Process Go'in
                                }
                                #region catch
                                catch (System.Exception exc)
                                {
                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.066");
                                    #region Stop3
                                    try
                                    {
                                        string strstop1 = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                        if (msgStr.Length > 0)
                                        {
                                            string strstop2 = ConstantsDll.SEVENFOUR + numStr + "(" +
                                                               msgStr + ConstantsDll.TENTWOEIGHT;
                                        }
                                    }
                                    catch (System.Exception exc1)
                                    {
                                        string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                        LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.067");
                                    }
                                    #endregion Stop3
                                }
                                #endregion
                                try
                                {
                                    #region Intermediate Progress for Mailbox email export
                                    if (iExportType != 20 && iExportType != 21)
                                    {
                                        IntermediateProgress = (iForIndex * ProgressValue) + (i * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateIntermediateProgressBar();
                                        });
                                    }
                                    #endregion  Intermediate Progress for Mailbox email export
                                }
                                catch (System.Exception exc)
                                {
                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.068");
                                }
                            }
                        }
                        // Restoring i drops the queued numbers, so the resume test sees where the
                        // main loop stopped rather than the last retried message.
                        i = iMainLoopEnd;
                        NewFailedList.Clear();
                        iFlag1 = 0;
                        // When i is below messageCount, i is stored as the resume point for this
                        // folder. Otherwise the entry is removed, so the next resumed run copies
                        // the folder from message 1. For example, with no queued retries, a folder
                        // of 120 messages that finishes leaves i at 121 and the entry is removed.
                        // A StopFlag break at message 57 stores 57.
                        if (i < messageCount)
                        {
                            this.BeginInvokeOnMainThread(() =>
                            {
                                LogDll.AddEntryToInfoFile(sScanInfoStr, i);
                            });
                        }
                        else
                        {
                            this.BeginInvokeOnMainThread(() =>
                            {
                                LogDll.RemoveEntryFromInfoFile(sScanInfoStr);
                            });
                        }
                        #endregion
                    }
                    else if (iLibFlag == 2)
                    {
                        #region using aspose lib
                        // This path ignores any stored resume point and always starts at the first
                        // page. The start value is reset, so the folder log below reports 1.
                        iStartFromThisMessageNo = 1;
                        // s counts failed next-page requests and eof marks the last page. Both are
                        // reset after each page.
                        int s;
                        int eof;
                        // Aspose path: messages come in pages of iPageSize, in ascending order.
                        // After each page the next one is requested with up to five tries. A
                        // successful request sets iFlag1 to 1, and the last page sets eof, which
                        // ends the loop. iFlag1 ends at 2 only when the final try failed, and that
                        // marks the folder SEVENNINE below.
                        do
                        {
                            if (StopFlag || (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25))
                            {
                                #region Sending Two five restriction

                                break;
                                #endregion Sending Two five restriction
                            }
                            // A null item list means selection or listing failed. The folder then
                            // ends with iFlag1 at 2 and is marked SEVENNINE unless StopFlag is
                            // set.
                            if (messageInfos == null)
                            {
                                iFlag1 = 2;
                                break;
                            }
                            // Each message of the current page is handled in turn. A break here
                            // leaves only this page, and the test after the page then leaves the
                            // folder.
                            foreach (Aspose.Email.Clients.Imap.ImapMessageInfo messageInfo in messageInfos)
                            {
                                string msgStr = string.Empty;
                                string numStr = string.Empty;
                                try
                                {
                                    #region Process Go'in
                                    if (StopFlag)
                                    {
                                        break;
                                    }
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                    {
                                        #region Sending Two five restriction

                                        break;
                                        #endregion Sending Two five restriction
                                    }

                                    try
                                    {
                                        numStr = iTotalMessages.ToString();
                                        msgStr = messageInfo.Subject + ConstantsDll.NINE +
                                        messageInfo.From + ConstantsDll.NINE + messageInfo.Date.ToString();
                                    }
                                    #region Catch
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.069");
                                    }
                                    #endregion
                                    Aspose.Email.MailMessage asposeMessage = null;
                                    // k fixes the folder slot for this message's counters, as on
                                    // the MailBee path.
                                    int k = iForIndex;
                                    try
                                    {
                                        // Messages are fetched by the UniqueId from the listing,
                                        // not by position.
                                        asposeMessage = imapClientSrc.FetchMessage(messageInfo.UniqueId);
                                        if (asposeMessage == null)
                                        {
                                            iTotFailedEmailsCount++;
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.070");
                                            }
                                            // A null fetch counts as failed but, unlike on the
                                            // MailBee path, is not added to FailedList.
                                            continue;
                                        }
                                    }
                                    #region Catch
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.071");
                                        iTotFailedEmailsCount++;
                                        try
                                        {
                                            Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (System.Exception exc1)
                                        {
                                            string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                            LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.073");
                                        }
                                        continue;
                                    }
                                    #endregion
                                    #region Step-2 work
                                    // The Aspose path sets UTF-8 encoding before filtering, while
                                    // the MailBee path sets it only after the filter passed.
                                    try
                                    {
                                        asposeMessage.BodyEncoding = System.Text.Encoding.UTF8;
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.074");
                                    }

                                    bool bEmailCheckForConversion = true;
                                    #region Tab3Check
                                    #region Tab3Check1
                                    // Same filter as the MailBee path; rejected messages are not
                                    // counted anywhere.
                                    if (T3C1)
                                    {
                                        bEmailCheckForConversion = Constants.exporter.CheckMessageSave(asposeMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);

                                    }

                                    #endregion Tab3Check1
                                    #endregion Tab3Check

                                    if (bEmailCheckForConversion)
                                    {
                                        try
                                        {
                                            #region Convert To MapiMessage Error Fixation
                                            if (T3C2 && T3C22)
                                            {
                                                #region DontExportingAttachment
                                                try
                                                {
                                                    asposeMessage.Body = "";
                                                    asposeMessage.HtmlBody = "";

                                                }
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.075");
                                                }
                                                try
                                                {

                                                    if (asposeMessage.Attachments != null && asposeMessage.Attachments.Count > 0)
                                                    {
                                                        asposeMessage.Attachments.Clear();
                                                    }
                                                }
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.076");
                                                }
                                                try
                                                {
                                                    if (asposeMessage.LinkedResources != null &&
                                                        asposeMessage.LinkedResources.Count > 0)
                                                    {
                                                        asposeMessage.LinkedResources.Clear();
                                                    }
                                                }
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.078");
                                                }
                                                #endregion DontExportingAttachment
                                            }
                                            try
                                            {
                                                // Unlike the MailBee path, a null result here is
                                                // counted as failed but does not skip the upload
                                                // below.
                                                if (Aspose.Email.Mapi.MapiMessage.FromMailMessage(asposeMessage, Aspose.Email.Mapi.MapiConversionOptions.UnicodeFormat) == null)
                                                {

                                                    LogDll.WriteErrorLog(" mapiMessage is null in VC.2.079");
                                                    iTotFailedEmailsCount++;
                                                    try
                                                    {
                                                        Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (System.Exception exc)
                                                    {
                                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.080");
                                                    }
                                                }
                                            }
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.081");
                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (System.Exception exc1)
                                                {
                                                    string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                    LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.083");
                                                }
                                            }
                                            #endregion Convert To MapiMessage Error Fixation

                                            // Only these export types upload. For any other type
                                            // the message is fetched and checked but not appended,
                                            // and progress still moves by the converted count.
                                            if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 16 ||
                                                iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23)
                                            {
                                                #region convert to Office365
                                                #region Connect & Upload to Office365
                                                try
                                                {
                                                    try
                                                    {
                                                        #region two five email count check
                                                        bool bTwoFiveChk = false;

                                                        try
                                                        {
                                                            bTwoFiveChk = Constants.exporter.TwoFive(asposeMessage);
                                                            if (!bTwoFiveChk)
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                        }
                                                        #region catch
                                                        catch (System.Exception exc)
                                                        {
                                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.084");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (System.Exception exc1)
                                                            {
                                                                string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                                                                LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.085");
                                                            }
                                                        }
                                                        #endregion
                                                        #endregion two five email count check
                                                        #region Upload to Office365
                                                        // This retry loop has no attempt counter. It ends on
                                                        // success, when bTwoFiveChk is false, or when the
                                                        // user's answer sets the flag to 1.
                                                        do
                                                        {
                                                            #region Stop Code
                                                            if (SkipFile)
                                                            {
                                                                #region Convertion Stoped by User

                                                                StopFlag = true;
                                                                #endregion Convertion Stoped by User
                                                            }
                                                            #endregion Stop Code

                                                            try
                                                            {
                                                                #region Upload to Office365
                                                                if (bTwoFiveChk)
                                                                {
                                                                    // Uploads on this path go through imapClientDest to
                                                                    // IMAPDestPath rather than through EWS. A failed
                                                                    // append asks the user instead of saving the message
                                                                    // to the desktop.
                                                                    imapClientDest.AppendMessages(IMAPDestPath, asposeMessage);
                                                                    try
                                                                    {
                                                                        // As on the EWS path, the converted counters move
                                                                        // only after AppendMessages returns.
                                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[k]++;
                                                                        iTotConvertedEmailsCount++;
                                                                        this.BeginInvokeOnMainThread(() =>
                                                                        {
                                                                            UpdateExportStatus();
                                                                        });
                                                                    }
                                                                    catch (System.Exception exc)
                                                                    {
                                                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.086");
                                                                    }
                                                                }
                                                                #endregion Upload to Office365
                                                                break;
                                                            }
                                                            #region cath
                                                            catch (System.Exception exc)
                                                            {
                                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.087");
                                                                // When an IMAP append fails, the worker sets the
                                                                // flag to 2, queues IMAPAppendAlert and spins until
                                                                // the main thread changes the flag. A value of 1
                                                                // counts the message as failed and gives up. Any
                                                                // other value retries the append, with no limit on
                                                                // the number of rounds.
                                                                IMAPAppendAlertReturnFlag = 2;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    IMAPAppendAlert();
                                                                });
                                                                #region while
                                                                while (IMAPAppendAlertReturnFlag == 2)
                                                                {
                                                                }
                                                                #endregion while
                                                                if (IMAPAppendAlertReturnFlag == 1)
                                                                {
                                                                    iTotFailedEmailsCount++;
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[k]++;
                                                                    // Giving up counts the failure on both counters but
                                                                    // queues no status refresh.
                                                                    break;
                                                                }
                                                            }
                                                            #endregion cath
                                                        } while (true);
                                                        #endregion Upload to Office365
                                                    }
                                                    #region catch
                                                    catch (System.Exception exc)
                                                    {
                                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.090");
                                                    }
                                                    #endregion
                                                }
                                                catch (System.Exception exc)
                                                {
                                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.091");
                                                }
                                                #endregion Connect & Upload to Office365

                                                #endregion convert to Office365
                                            }

                                            #region Intermediate Progress for Export email from Mailbox
                                            try
                                            {
                                                // This path measures progress by the converted count
                                                // rather than by position, so failed and filtered
                                                // messages do not advance the bar. For example,
                                                // ProgressValue 100, the first folder (k = 0) and 10
                                                // of 50 converted give 0 + 10 * 2 = 20.
                                                IntermediateProgress = ((k) * ProgressValue) +
                                                                ((Constants.exporter.ConvertedEMailsPerFolderCountList[k]) *
                                                                 (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[k]));
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateIntermediateProgressBar();
                                                });
                                            }
                                            #region catch
                                            catch (System.Exception exc)
                                            {
                                                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.092");
                                            }
                                            #endregion
                                            #endregion  Intermediate Progress for Export email from Mailbox

                                            #region Stop
                                            // StopFlag, which SkipFile also sets in the upload
                                            // loop, ends this page's message loop after progress
                                            // is updated.
                                            if (StopFlag)
                                            {
                                                break;
                                            }
                                            #endregion Stop
                                        }
                                        #region Catch
                                        catch (System.Exception exc)
                                        {
                                            string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                            LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.093");
                                        }
                                        #endregion
                                        // The processed counter rises for each message that passed
                                        // the filter, whether or not the export type uploads.
                                        iTotProcessedMsgsForaFolderCounter++;
                                    }
                                    #endregion Step-2 work
                                    #endregion Process Go'in
                                }
                                #region Catch
                                catch
                                {
                                    // Runs for any exception from the message steps above. Those
                                    // exceptions are not logged; only a failure inside this block
                                    // is.
                                    try
                                    {
                                        string strstop1 = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                        if (msgStr.Length > 0)
                                        {
                                            string strstop2 = ConstantsDll.SEVENFOUR + numStr + "(" +
                                                               msgStr + ConstantsDll.TENTWOEIGHT;
                                        }
                                    }
                                    catch (System.Exception exc)
                                    {
                                        string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                        LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.094");
                                    }
                                }
                                #endregion
                            }
                            // The same stop and cap test runs after each page, before the next
                            // page is requested.
                            if (StopFlag || (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25))
                            {
                                break;
                            }
                            // The next-page state is reset before each round of requests.
                            s = 0;
                            eof = 0;
                            iFlag1 = 0;
                            // s counts failed requests for the next page.
                            while (s < 5)
                            {
                                try
                                {
                                    // When the current page is not the last, the next page number
                                    // comes from page.NextPage with the same sort settings.
                                    if (!page.LastPage)
                                    {
                                        page = imapClientSrc.ListMessagesByPage(page.NextPage, ps);
                                        messageInfos = page.Items;
                                        // iFlag1 1 marks a successful request. The final status
                                        // tests only for 2, so 1 and 0 both end as SEVENFIVE.
                                        iFlag1 = 1;
                                        break;
                                    }
                                    else
                                    {
                                        // eof ends the do loop after this round.
                                        eof = 1;
                                        break;
                                    }
                                }
                                #region Catch
                                catch (System.Exception exc)
                                {
                                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.095");
                                    iFlag1 = 2;
                                    s++;
                                }
                                #endregion
                            }
                        } while (eof != 1);
                        #endregion
                    }

                    #region Exported Status
                    // Final folder status: SEVENEIGHT when stopped, SEVENNINE when the last page
                    // request failed, SEVENFIVE otherwise. iFlag1 is reset to 0 after the MailBee
                    // loop, so MailBee folders end as SEVENEIGHT or SEVENFIVE.
                    if (StopFlag)
                    {
                        #region Status
                        Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENEIGHT;
                        #endregion Status
                    }
                    else
                    {
                        #region Status
                        if (iFlag1 == 2)
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENNINE;
                        }
                        else
                        {
                            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENFIVE;
                        }
                        #endregion Status
                    }
                    #endregion Exported Status

                    // Overall progress after a folder is ProgressValue times the number of folders
                    // passed. For example, ProgressValue 25 after the third folder (index 2) gives
                    // 75. Folders skipped above advance iForIndex but do not set this value.
                    Progress = ProgressValue * (iForIndex + 1);

                    #region Progress
                    // The overall bar is refreshed once for each folder that reached the copy
                    // stage.
                    this.BeginInvokeOnMainThread(() =>
                    {
                        UpdateProgressBar();
                    });
                    #endregion Progress
                    #region Log Result
                    LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                    // On the Aspose path this always logs 1, because the resume start is reset
                    // there.
                    LogDll.WriteLog(ConstantsDll.EIGHTY + iStartFromThisMessageNo.ToString());
                    // Both counts come from the per-folder lists, so they include every increment
                    // made at this folder's index during both passes.
                    LogDll.WriteLog(ConstantsDll.EIGHTTWO + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]);
                    LogDll.WriteLog(ConstantsDll.EIGHTTHREE + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]);

                    if (NewFailedList.Count > 0)
                    {
                        string temp = "";
                        foreach (int f in NewFailedList)
                        {
                            if (temp.Length < 1)
                            {
                                temp = f.ToString();
                            }
                            else
                            {
                                temp = temp + ", " + f.ToString();
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.EIGHTFOUR + temp);
                    }
                    if (iLibFlag == 2 && FailedList.Count > 0)
                    {
                        string temp = "";
                        foreach (int f in NewFailedList)
                        {
                            if (temp.Length < 1)
                            {
                                temp = f.ToString();
                            }
                            else
                            {
                                temp = temp + ", " + f.ToString();
                            }
                        }
                        LogDll.WriteLog(ConstantsDll.EIGHTFOUR + temp);
                    }



                    LogDll.WriteLog(ConstantsDll.EIGHTFIVE + Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.FOUR);
                    #endregion
                    // iCurMsgFilesCount counts folders that reached the copy stage. Skipped
                    // folders and folders whose refresh failed do not add to it.
                    iCurMsgFilesCount++;
                    iForIndex++;
                }
                #endregion convert
                #region dispose & null
                // Releases the source connection of the library in use. After a failed reconnect
                // imapSrc is null and Disconnect throws; that is caught and logged, and the
                // completion steps below still run.
                try
                {
                    #region lib
                    if (iLibFlag == 1)
                    {
                        imapSrc.Disconnect();
                    }
                    #endregion
                    #region lib
                    if (iLibFlag == 2)
                    {
                        imapClientSrc.Dispose();

                    }
                    #endregion
                }
                #region catch
                catch (System.Exception exc)
                {
                    string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                    LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.097");
                }
                #endregion
                #endregion dispose & null
                #region ConvertComplete

                // The flag is set before MainThreadCompleteProc is queued.
                bMainThreadComplete = true;
                #region Main Thread Complete Procedure
                // MainThreadCompleteProc runs on the main thread, and the completion flag is
                // already set before it is queued.
                this.BeginInvokeOnMainThread(() =>
                {
                    #region MainThreadCompleteProc()
                    MainThreadCompleteProc();
                    #endregion MainThreadCompleteProc()
                });
                #endregion Main Thread Complete Procedure
                #region Start Button Enable
                // The start button is re-enabled in a separate queued call after the completion
                // procedure.
                this.BeginInvokeOnMainThread(() =>
                {
                    #region EnableStartBackupButton()
                    EnableStartBackupButton();
                    #endregion EnableStartBackupButton()
                });
                #endregion Start Button Enable
                #endregion ConvertComplete
            }
            #endregion try
            #region CatchBorder
            catch (System.Exception exc)
            {
                // Any exception that escapes the steps above ends the run here, with the same
                // cleanup and completion as a normal finish. The folder-creation alert is shown
                // only when the exception text contains ConstantsDll.EIGHTEIGHT.
                string excStrr1 = string.Format(ConstantsDll.TWELVE, exc);
                LogDll.WriteErrorLog(" " + excStrr1 + " in VC.2.098");
                if (excStrr1.IndexOf(ConstantsDll.EIGHTEIGHT) != -1)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        #region Denial of create folder
                        CreatFolderFailedAlert();
                        #endregion Denial of create folder

                    });
                }
                // This is the same release of the source client as at the normal end. A null
                // client throws here, and that is only logged.
                try
                {
                    #region lib
                    if (iLibFlag == 1)
                    {
                        imapSrc.Disconnect();
                    }
                    #endregion
                    #region lib
                    if (iLibFlag == 2)
                    {
                        imapClientSrc.Dispose();

                    }
                    #endregion
                }
                #region catch
                catch (System.Exception exc1)
                {
                    string excStrr2 = string.Format(ConstantsDll.TWELVE, exc1);
                    LogDll.WriteErrorLog(" " + excStrr2 + " in VC.2.099");
                }
                #endregion
                #region Convert Complete
                bMainThreadComplete = true;
                #region Main Thread Complete Procedure
                this.BeginInvokeOnMainThread(() =>
                {
                    #region MainThreadCompleteProc()
                    MainThreadCompleteProc();
                    #endregion MainThreadCompleteProc()
                });
                #endregion Main Thread Complete Procedure
                #region Start Button Enable
                this.BeginInvokeOnMainThread(() =>
                {
                    #region EnableStartBackupButton()
                    EnableStartBackupButton();
                    #endregion EnableStartBackupButton()
                });
                #endregion Start Button Enable
                #endregion Convert Complete
            }
            #endregion CatchBorder


        }
        #endregion BkThread next Office365

        /// <summary>
        /// Turns a subject into a file name for the desktop fallback. A null or empty subject gives
        /// an empty string, so the file is named by its suffix alone. A name made only of dots
        /// becomes underscores, so "." or ".." cannot name the current or parent folder; ".."
        /// becomes "__".
        /// </summary>
        private static string MessageFileName(string subject)
        {
            if (string.IsNullOrEmpty(subject))
            {
                return string.Empty;
            }
            // The set of invalid characters comes from the platform, so it can differ between
            // operating systems.
            char[] invalid = System.IO.Path.GetInvalidFileNameChars();
            // The builder is sized to the subject because each input character maps to exactly one
            // output character.
            var sb = new System.Text.StringBuilder(subject.Length);
            foreach (char c in subject)
            {
                // '/' and '\\' are replaced with '_' whatever the platform list contains, so a
                // subject never adds subfolders. For example, "Q1/Q2" becomes "Q1_Q2".
                sb.Append(c == '/' || c == '\\' || Array.IndexOf(invalid, c) >= 0 ? '_' : c);
            }
            string name = sb.ToString();
            // A name is made only of dots when trimming dots leaves nothing. Other names keep
            // their dots, so "a.b" stays as it is.
            if (name.Trim('.').Length == 0)
            {
                name = name.Replace('.', '_');
            }
            // No length limit is applied to the name here.
            return name;
        }
    }
}
