using System;
using AppKit;
using Foundation;
using System.IO;
using System.Collections;
using System.Text;
using System.Threading;

using System.ComponentModel;

using System.Collections.Generic;

using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using MailBee.ImapMail;

using Aspose.Email;

using iText.Kernel.Pdf;
using iText.Layout;
using iText.Html2pdf;
using iText.Kernel.Pdf.Filespec;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {

        /// <summary>
        /// Runs one export pass on a background worker. It walks every selected folder in
        /// Constants.exporter.inputListFin, reads its items through Microsoft Graph and writes
        /// each item to the target chosen by iExportType. Per-folder results go into lists indexed
        /// by iForIndex, and progress goes to the UI through BeginInvokeOnMainThread. Nearly every
        /// step catches and logs its own exception with a short location tag, so one bad item or
        /// folder does not end the run.
        /// </summary>
        private void bkThreadTab4Next_DoWorkSO(object sender,DoWorkEventArgs eArgs)
        {
            // iTest is fixed at 1 for the whole method, so every iTest == 1 test below picks the
            // MailBee calls on objMailBeeDest rather than the imapClientDest calls.
            int iTest = 1;

            string strTempPath = Path.GetTempPath();

            try
            {
                // Writes the run header to the log: the ConstantsDll text lines around the current
                // local time. A logging failure is caught on its own, so it cannot stop the export
                // before it starts.
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.FOUR);
            }
            catch (Exception e)
            {
                // ConstantsDll.TWELVE is used as a format string with the exception as its only
                // argument; the same pattern recurs in every catch below, each with its own VC tag
                // appended.
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.001");
            }
            try
            {
                // GetExportTypeString maps the numeric iExportType to the text written into the
                // log header, so the log shows which target this run used.
                string strTemp123 = Constants.exporter.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + strTemp123);
                LogDll.WriteLog(ConstantsDll.FOUR);

                ThreadInitializaion();

                // Holds the PST file that CreatePstStore opens. Per-folder PST folders are reached
                // through folderInfo_Write and inputListFinPSTFolderInfo, not through this
                // variable.
                PersonalStorage Write = null;

                // Resets the upload bookkeeping used by the type 20 and 21 logic below
                // (lUploadFiles, iLastUpload, iUploadCount, bIsThreadRunning), so a new run starts
                // with no pending batch and no thread marked as running.
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;

                // folderInfo_Write is cleared so that a PST folder left from a previous run is not
                // reused; for type 0, CreatePstStore sets it again just below.
                folderInfo_Write = null;

                DateTime theDateTime = DateTime.Now;
                // GetDateTimeFormats returns every standard format of the current time for the
                // current culture. Entries 16 and 21 are used below as time stamps in folder and
                // file names, so the exact text depends on the culture. Because theDateTime is
                // taken once, every name built in this run shares the same stamp.
                string[] arrayDateTime = theDateTime.GetDateTimeFormats();

                // folderInfo_ReadTemp keeps the PST root set up by CreatePstStore. Each folder
                // pass copies it back into folderInfo_Write before creating that folder's
                // subfolder, because GetOrCreatePstSubFolder and GetOrCreatePstFolderPath replace
                // folderInfo_Write through ref.
                Aspose.Email.Storage.Pst.FolderInfo folderInfo_ReadTemp = null;
                // strDestRoot records the path from strDestFilePathTab3 before DFP is changed
                // further down for the IMAP and type 8 targets.
                ConstantsDll.strDestRoot = strDestFilePathTab3;

                #region "PST And MBOX DestPath"

                // Type 0 writes one PST file for the whole run, named from DFP, the time stamp at
                // arrayDateTime[16] and PRODUCTROOTDIR, joined by the ConstantsDll separators.
                if (iExportType == 0)
                {
                    string strNow = arrayDateTime[16];

                    string strPSTFilePath = DFP + ConstantsDll.TEN + strNow + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.ELEVEN;

                    // Finds a free PST name. When the base name exists, ConstantsDll.NINE and a
                    // counter are put before ConstantsDll.ELEVEN, trying 1, then 2 and so on. For
                    // example, with the base name and the 1 variant both taken, the loop stops at
                    // the 2 variant and i ends at 3.
                    int i = 1;
                    while (File.Exists(strPSTFilePath))
                    {
                        strPSTFilePath = DFP + ConstantsDll.TEN + strNow + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + i.ToString() + ConstantsDll.ELEVEN;
                        i++;
                    }

                    // The try covers only PST creation; on success the run goes on to the per-type
                    // root setup below, with Write holding the store that CreatePstStore opened.
                    try
                    {
                        // A return value of 1 from CreatePstStore means the PST could not be set up, and
                        // the whole run stops here. This path does not go through
                        // OnExportCompleteInCaseOfError.
                        if (Constants.exporter.CreatePstStore(ref Write, strPSTFilePath, ref folderInfo_Write, strNow) == 1)
                        {
                            return;
                        }

                        // Saves the PST root that CreatePstStore set up (see the note where
                        // folderInfo_ReadTemp is declared).
                        folderInfo_ReadTemp = folderInfo_Write;
                    }

                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.002");
                        // A thrown error, as opposed to a return of 1, reports the failure to the
                        // UI through OnExportCompleteInCaseOfError before the worker leaves.
                        this.BeginInvokeOnMainThread(() =>
                        {
                            OnExportCompleteInCaseOfError();
                        });
                        return;
                    }

                }

                // New Requirement diffrenet naming for each type
                if (!bDF)
                {
                    // Types 14, 15, 16, 18 and 19 share this root setup; type 13 has its own block
                    // below because it also checks the destination delimiter.
                    if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 18 || iExportType == 19)
                    {
                        // arrayDateTime[16] gives the same stamp as in the PST branch, since all
                        // entries come from one DateTime value.
                        string strTemp = arrayDateTime[16];
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strTemp;

                        try
                        {
                            // Type 18 uses only the time stamp as its root name and does not
                            // create the folder here; its folders are created per source folder
                            // further down, with a 20-character limit.
                            if (iExportType == 18)
                            {
                                DFP = strTemp;
                            }
                            else
                            {
                                if (iTest == 1)
                                {
                                    // CreateIMAPFolderMailBee can rewrite DFP through ref. A
                                    // return of 1 leads to one more attempt with ConstantsDll.TWO
                                    // put in front of the name DFP then holds.
                                    if (Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                                    {
                                        DFP = ConstantsDll.TWO + DFP;
                                        Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                                    }
                                }
                                else
                                {
                                    if (Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest) == 1)
                                    {
                                        DFP = ConstantsDll.TWO + DFP;
                                        Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest);
                                    }
                                }
                            }

                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            // A failed root creation is only logged; the per-folder names below
                            // are still built on whatever DFP holds.
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.003");
                        }

                    }
                    // Type 13 root: the same name as above, except that when the destination
                    // delimiter equals ConstantsDll.THIRTEEN the name becomes ConstantsDll.ONE
                    // plus the culture format at index 21. Creation then follows the same return-1
                    // retry with ConstantsDll.TWO.
                    if (iExportType == 13)
                    {
                        string strTemp = arrayDateTime[16];
                        DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strTemp;

                        try
                        {
                            if (iTest == 1)
                            {
                                if (Constants.exporter.MailBeeDelimeterDest == ConstantsDll.THIRTEEN)
                                {
                                    DFP = ConstantsDll.ONE + arrayDateTime[21];
                                }
                                if (Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                                {
                                    DFP = ConstantsDll.TWO + DFP;
                                    Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                                }
                            }
                            else
                            {

                                if (imapClientDest.Delimiter == ConstantsDll.THIRTEEN)
                                {
                                    DFP = ConstantsDll.ONE + arrayDateTime[21];
                                }
                                if (Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest) == 1)
                                {
                                    DFP = ConstantsDll.TWO + DFP;
                                    Constants.exporter.CreateIMAPFolder(ref DFP, imapClientDest);
                                }
                            }


                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.004");
                        }

                    }
                }
                #endregion

                #region MBOX File Creation

                // writer is only assigned in the type 8 setup below; the per-folder MBOX writers
                // are kept in mboxrdStorageWriter and mboxrdStorageWriterTB instead.
                MboxrdStorageWriter writer = null;

                #region "MBOX DestPath"
                // Type 8 asks FindThunderbirdPath for a base path; a result equal to
                // ConstantsDll.TWOTHREE makes the method fall back to DFP as the base.
                if (iExportType == 8)
                {
                    string strThunderBirdPath = Constants.exporter.FindThunderbirdPath();
                    if (strThunderBirdPath == ConstantsDll.TWOTHREE)
                    {
                        strThunderBirdPath = DFP;
                    }

                    try
                    {
                        // An empty base sets flag12 to 1; the per-folder type 8 code then builds
                        // its paths under DFP instead of TBPP.
                        if (strThunderBirdPath.Length > 0)
                        {
                            TBPP = strThunderBirdPath;
                            if (TBPP.Length <= 0)
                            {
                                flag12 = 1;
                            }
                            else
                            {
                                // strNow is the same culture format entry used for the other
                                // roots, so the type 8 directory and file names from one run share
                                // the stamp.
                                string strNow = arrayDateTime[16];

                                string stra = TBPP;

                                // TBPP becomes a new directory under the base, named from
                                // PRODUCTROOTDIR, NINE, the time stamp and FOURTEEN. DFP and the
                                // displayed destination are switched to it, so the later
                                // per-folder type 8 paths start there.
                                TBPP = TBPP + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow + ConstantsDll.FOURTEEN;

                                strDestFilePathForDisplay = TBPP;
                                DFP = TBPP;
                                try
                                {
                                    // Directory.CreateDirectory succeeds when the directory
                                    // already exists, so a repeated name does not fail here; the
                                    // Exists test below covers the case where creation threw.
                                    Directory.CreateDirectory(TBPP);
                                }
                                catch (Exception e)
                                {
                                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.005");
                                }
                                if (Directory.Exists(TBPP))
                                {
                                    try
                                    {
                                        // strTemp2 names a file beside the new directory, with the
                                        // same name minus ConstantsDll.FOURTEEN. The
                                        // MboxrdStorageWriter is opened on it with
                                        // FileMode.Create, which empties any existing file of that
                                        // name.
                                        string strTemp2 = stra + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                                        // Create the mbox storage writer
                                        try
                                        {
                                            writer = new MboxrdStorageWriter(new FileStream(strTemp2, FileMode.Create, FileAccess.Write), false);
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.006");
                                            if (writer != null)
                                            {
                                                writer.Dispose();
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.007");
                                    }


                                }
                            }
                        }
                        else
                        {
                            flag12 = 1;
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.008");
                    }

                }
                #endregion

                #endregion
                // Clears the MBOX writer and stream fields. For type 4, OpenMboxWriter sets them again
                // per folder, so a writer from an earlier run is never reused.
                mboxrdStorageWriter = null;
                writeStream = null;

                // Per-run counters. iForIndex is the slot of the current folder in the per-folder
                // lists; it starts at 0 and each folder pass adds to it, on the skip paths as well
                // as at the end of the loop body.
                iForIndex = 0;
                IntermediateProgress = 0.0;
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
                iCurThreadCount = 0;

                Aspose.Email.Clients.Imap.ImapClient imapClient = null;
                MailBee.ImapMail.Imap imap = null;

                // The start button is disabled through the main thread while the worker runs;
                // EnableStartBackupButton at the end, or in the outer catch, turns it back on.
                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                // strTempDFP keeps DFP as it stands after the type 8 and IMAP root changes; the
                // type 25 per-folder address files are written under it.
                string strTempDFP = DFP;
                // PathForDropBox is the directory whose matching files the type 20 and 21
                // folder-end step renames, or deletes when none match; RootPathForDropBox gets the
                // run's time stamp.
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = arrayDateTime[16]; ;

                // Type 25 checks each address with the FindFileIn...FList calls before writing it
                // and then adds it to the matching list here, so these lists decide what counts as
                // already written.
                Constants.exporter.FromListF.Clear();
                Constants.exporter.ToListF.Clear();
                Constants.exporter.CcListF.Clear();
                Constants.exporter.BccListF.Clear();
                Constants.exporter.BodyList.Clear();
                Constants.exporter.BodyListF.Clear();

                foreach (string curFolder in Constants.exporter.inputListFin)
                {

                    // Because the address lists are also cleared at the start of each folder, an
                    // address written for an earlier folder can be written again for this one,
                    // even in single-file mode.
                    Constants.exporter.FromListF.Clear();
                    Constants.exporter.ToListF.Clear();
                    Constants.exporter.CcListF.Clear();
                    Constants.exporter.BccListF.Clear();
                    Constants.exporter.BodyList.Clear();
                    Constants.exporter.BodyListF.Clear();

                    string strNewFolderTemp = curFolder;
                    // nCount counts, per folder, the attachments deleted for type 24 or the
                    // addresses written for type 25; it is copied into
                    // DeletedAttPerFolderCountList and logged when the folder ends.
                    int nCount = 0;
                    ConstantsDll.iFileIndexForProgress = 0;

                    // FailedList collects, per folder, the message numbers (mNo) whose content
                    // could not be read or loaded.
                    FailedList.Clear();

                    string strDest2 = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + curFolder;
                    // iMsgNo starts each folder at 1 and is copied into mNo; it is the message
                    // number written to FailedList and to the end-of-folder log.
                    int iMsgNo = 1;

                    // StopFlag ends the folder loop before the next folder starts; items already
                    // exported stay where they were written.
                    if (StopFlag)
                        break;

                    // Limit for the ConstantsDll.TWOFIVE product type: 20 deletions or addresses
                    // (iTotAttDeletedCount) for types 24 and 25, and 25 converted items
                    // (iTotConvertedEmailsCount) for all other types. For example, after the 25th
                    // converted mail no further folder is started. The same test is repeated at
                    // every page and item boundary below.
                    if (iExportType == 24 || iExportType == 25)
                    {
                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                        {
                            break;
                        }
                    }
                    else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                    {
                        break;
                    }

                    // this.curFolder and curFolderList carry the folder name to the UI and to the
                    // file-naming calls, which read curFolderList[index].
                    this.curFolder = curFolder;
                    curFolderList.Insert(iForIndex, curFolder);

                    // A folder with a known count of zero is skipped. It is recorded through InsertFolderListEntries,
                    // logged, and iForIndex is still advanced so the per-folder lists stay
                    // aligned.
                    if (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0)
                    {
                        Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
                        LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                        LogDll.WriteLog(ConstantsDll.FOURNINE);
                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.FOUR);
                        // A skipped folder adds to iTotFoldersSkippedCount, and
                        // iFileCountForDispaly still moves on so the display counts the folder as
                        // handled.
                        iTotFoldersSkippedCount++;
                        iFileCountForDispaly++;
                        iForIndex++;
                        continue;
                    }

                    // ChangeColumnName sets the status table headings for this run; types 24 and
                    // 25 replace them with their own headings later in the same pass.
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
                    });

                    // Starts from the PST root for every folder; without this, the folder would be
                    // looked up under whatever PST folder the previous pass left in
                    // folderInfo_Write.
                    folderInfo_Write = folderInfo_ReadTemp;

                    // The first three characters of the Graph folder ID mark the kind of folder:
                    // "Con" for contacts, "Cal" for calendars, anything else is read as mail. An
                    // ID shorter than three characters throws here, and the outer catch ends the
                    // run.
                    string strFolderID = Constants.inputListFinFID[iForIndex].Substring(0, 3);

                    if (iExportType == 0)
                    {

                        try
                        {
                            int iflag;
                            // Contact and calendar folders become PST subfolders with the MAPI
                            // container class IPF.Contact or IPF.Appointment; mail folders go
                            // through GetOrCreatePstFolderPath with the plain folder path.
                            if (strFolderID == "Con")
                            {
                                iflag = Constants.exporter.GetOrCreatePstSubFolder(curFolder, ref folderInfo_Write, "IPF.Contact");
                            }
                            else if (strFolderID == "Cal")
                            {
                                iflag = Constants.exporter.GetOrCreatePstSubFolder(curFolder, ref folderInfo_Write, "IPF.Appointment");
                            }
                            else

                                iflag = Constants.exporter.GetOrCreatePstFolderPath(curFolder, ref folderInfo_Write);
                            // A non-zero result means no PST folder could be made. The loop moves
                            // to the next name without reading any items; its list slots are filled
                            // as for a skipped folder, and iForIndex moves on.
                            if (iflag != 0)
                            {
                                Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
                                iForIndex++;
                                continue;
                            }
                        }

                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.012");
                            // A throw while getting the PST folder is handled like a non-zero
                            // result: the folder's slots are filled as for a skipped folder, and
                            // the loop goes to the next folder.
                            Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
                            iForIndex++;
                            continue;
                        }

                    }
                    else
                    if (iExportType == 4) // MBOX MBoxExport
                    {
                        string strFilePathTemp = string.Empty;
                        // NameMboxFile builds this folder's mbox file path under DFP into
                        // strFilePathTemp.
                        Constants.exporter.NameMboxFile(ref strFilePathTemp, curFolder, DFP);

                        try
                        {
                            // OpenMboxWriter opens the stream and writer for this folder's mbox file. A
                            // result of 0 (not opened) skips the folder.
                            if (Constants.exporter.OpenMboxWriter(ref writeStream, strFilePathTemp, ref mboxrdStorageWriter) == 0)
                            {
                                Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
                                iForIndex++;
                                continue;
                            }

                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.013");
                            // A throw from OpenMboxWriter skips the folder the same way a result
                            // of 0 does.
                            Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
                            iForIndex++;
                            continue;
                        }
                    }
                    else if (iExportType == 7)// CSV Convert
                    {
                        // PrepareCsvPaths fills the class fields strCsvFileName and strCsvAttDir.
                        // They are stored per folder below and read back by the writing code, so a
                        // throw here leaves the values the previous folder set.
                        try
                        {
                            // PrepareCsvPaths sets the CSV file name and the attachment directory for this
                            // folder. Both are stored in the per-folder lists further down.
                            Constants.exporter.PrepareCsvPaths(ref strCsvFileName, ref strCsvAttDir, curFolder, DFP);
                            // PrepareCsvPaths makes only the attachment directory, not the CSV file's.
                            Directory.CreateDirectory(Path.GetDirectoryName(strCsvFileName));
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.014");
                        }
                    }
                    else if (iExportType == 8)// MBOX Export For ThunderBird
                    {
                        // Type 8 per-folder: getSubDirInfo splits the mail folder path into parts,
                        // and each level gets a FOURTEEN-suffixed directory plus a same-named file
                        // in its parent; the last file receives the messages. For example, parts A
                        // and B give the directory A<FOURTEEN> and an empty file A under the root,
                        // then B<FOURTEEN> inside A<FOURTEEN> and the file B, opened for append,
                        // beside it.
                        string strTBDFP = "";
                        try
                        {
                            // flag12 equal to 1 means the setup found no base path, so paths start
                            // from DFP rather than TBPP.
                            if (flag12 == 1)
                            {
                                strTBDFP = DFP;
                            }
                            else
                            {
                                strTBDFP = TBPP;
                            }

                            string strTemp1 = strTBDFP;
                            string strTemp3 = "";
                            string[] arrTemp = Constants.exporter.getSubDirInfo(curFolder);
                            // A null result from getSubDirInfo means no level is created and no
                            // writer is opened for this folder in this block.
                            if (arrTemp != null)
                            {
                                for (int cnt = 0; cnt < arrTemp.Length; cnt++)
                                {
                                    string strDirTemp = arrTemp[cnt];
                                    strTemp3 = strTemp1;

                                    // strTemp3 keeps the parent directory before descending, so
                                    // each level's file is made beside its directory, not inside
                                    // it.
                                    strTemp1 = strTemp1 + ConstantsDll.TEN + strDirTemp + ConstantsDll.FOURTEEN;
                                    if (!Directory.Exists(strTemp1))
                                    { Directory.CreateDirectory(strTemp1); }

                                    // Create the mbox storage writer
                                    if (Directory.Exists(strTemp1))
                                    {
                                        try
                                        {
                                            string strTemp2 = strTemp3 + ConstantsDll.TEN + strDirTemp;
                                            // An existing file at a level is left as it is; only
                                            // missing files are created or opened.
                                            if (!File.Exists(strTemp2))
                                            {
                                                if (cnt == arrTemp.Length - 1)
                                                {
                                                    #region
                                                    try
                                                    {
                                                        // OpenMboxWriterForAppend opens the writer into
                                                        // mboxrdStorageWriterTB. A result of 0 (not opened)
                                                        // disposes the writer and, together with the catch
                                                        // below, advances iForIndex.
                                                        if (Constants.exporter.OpenMboxWriterForAppend(ref writeStreamTB, strTemp2, ref mboxrdStorageWriterTB) == 0)
                                                        {
                                                            // The continue here belongs to the loop over
                                                            // arrTemp. As this is its last entry, that loop ends
                                                            // and the folder pass goes on, with iForIndex
                                                            // already advanced here.
                                                            if (mboxrdStorageWriterTB != null)
                                                            {
                                                                mboxrdStorageWriterTB.Dispose();
                                                            }
                                                            iForIndex++;
                                                            iFileCountForDispaly++;
                                                            continue;
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp4 = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp4 + " in VC.1.017");
                                                        if (mboxrdStorageWriterTB != null)
                                                        {
                                                            mboxrdStorageWriterTB.Dispose();
                                                        }
                                                        iForIndex++;
                                                        iFileCountForDispaly++;
                                                        continue;
                                                    }
                                                    #endregion
                                                }
                                                else
                                                {
                                                    // Levels above the last get an empty file.
                                                    // File.Create returns an open stream, which Close
                                                    // releases at once so the file is not held open.
                                                    File.Create(strTemp2).Close();
                                                }
                                            }


                                        }
                                        catch (Exception e)
                                        {
                                            // A failure at one level is logged and advances
                                            // iForIndex and iFileCountForDispaly; the loop over
                                            // the remaining levels still continues.
                                            var strTemp5 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp5 + " in VC.1.018");
                                            iForIndex++;
                                            iFileCountForDispaly++;
                                        }
                                    }
                                }
                            }
                        }


                        catch (Exception e)
                        {
                            // An error outside the level loop ends this folder's pass; this
                            // continue belongs to the folder loop.
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.019");
                            iForIndex++;
                            iFileCountForDispaly++;
                            continue;
                        }
                    }
                    else if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 18 || iExportType == 19)
                    {
                        // IMAP Destination
                        string strTemp = curFolder;

                        if (bDF)
                        {
                            strTemp = curFolder;
                            // With a language chosen other than ConstantsDll.NINEONE, each part of
                            // the folder path between ConstantsDll.TEN separators is looked up
                            // through ReturnLanguageText, and an empty answer keeps the part as it
                            // was. For example, parts X and Y, where only X has the translation
                            // tX, give tX, then TEN, then Y.
                            if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                            {
                                string strTempName = strTemp;
                                string strCPrZz = string.Empty;

                                int iTT = 1;
                                // iTT starts at 1 only to enter the loop; the loop stops after the
                                // first pass that finds no separator, and that pass handles the
                                // last part.
                                while (iTT != -1)
                                {
                                    iTT = strTempName.IndexOf(ConstantsDll.TEN);
                                    if (iTT != -1)
                                    {
                                        string strTemp3 = strTempName.Substring(0, iTT);
                                        string strCPr1 = Constants.exporter.ReturnLanguageText(ref strTemp3, selectedLang);
                                        if (strCPr1.Length > 0)
                                            strTemp3 = strCPr1;
                                        if (strCPrZz.Length == 0)
                                        {
                                            strCPrZz += strTemp3;
                                        }
                                        else
                                        {
                                            strCPrZz += ConstantsDll.TEN + strTemp3;
                                        }
                                        // Drops the handled part plus one character at the
                                        // separator position, so the next pass starts at the
                                        // following part.
                                        strTempName = strTempName.Remove(0, iTT + 1);
                                    }
                                    else
                                    {
                                        string strTemp3 = strTempName;
                                        string strCPr1 = Constants.exporter.ReturnLanguageText(ref strTemp3, selectedLang);
                                        if (strCPr1.Length > 0)
                                            strTemp3 = strCPr1;
                                        if (strCPrZz.Length == 0)
                                        {
                                            strCPrZz += strTemp3;
                                        }
                                        else
                                        {
                                            strCPrZz += ConstantsDll.TEN + strTemp3;
                                        }


                                    }

                                }
                                // An empty result keeps the untranslated name.
                                if (strCPrZz.Length > 0)
                                    strTemp = strCPrZz;

                            }



                        }
                        else
                        {
                            // Without bDF the folder goes under the run root DFP.
                            strTemp = DFP;
                            string strFolderTemp = curFolder;

                            int iCurInt = -1;
                            iCurInt = curFolder.IndexOf(ConstantsDll.TWO);
                            // A name that begins with ConstantsDll.TWO loses its first six
                            // characters before it is joined to the root.
                            if (iCurInt != -1 && iCurInt == 0)
                            {
                                strFolderTemp = curFolder.Remove(0, 6);
                            }

                            // The join uses the destination's delimiter, so the new folder is a
                            // child of the run root on the server.
                            if (iTest == 1)
                                strTemp = strTemp + Constants.exporter.MailBeeDelimeterDest + strFolderTemp;
                            else
                                strTemp = strTemp + imapClientDest.Delimiter + strFolderTemp;
                        }
                        try
                        {
                            if (iExportType == 18)
                            {
                                // Type 18 flattens the path by replacing ConstantsDll.TEN with
                                // ConstantsDll.NINE, so each source folder becomes one top-level
                                // name.
                                strTemp = strTemp.Replace(ConstantsDll.TEN, ConstantsDll.NINE);
                                // Type 18 folder names are limited to 20 characters. A shorter
                                // name is created as it stands.
                                if (strTemp.Length > 20)
                                {
                                    // The cut keeps the first 20 characters; a 27-character name,
                                    // for example, keeps characters 1 to 20.
                                    strTemp = strTemp.Substring(0, 20);

                                    bool boolFlag = false;
                                    try
                                    {
                                        // Whether the cut name already exists is asked of the
                                        // server; if that check throws, boolFlag stays false and
                                        // the cut name is created as it stands.
                                        if (iTest == 1)
                                        {
                                            boolFlag = objMailBeeDest.ExamineFolder(strTemp);
                                        }
                                        else
                                        {
                                            boolFlag = imapClientDest.ExistFolder(strTemp);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp2 = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.020");
                                    }

                                    if (boolFlag)
                                    {

                                        // Looks for a free name made of the first 17 characters,
                                        // ConstantsDll.NINE and a counter j, from 1 up to
                                        // ConstantsDll.ONHUDL - 1, and creates the first one the
                                        // server does not report. If every candidate exists,
                                        // strTemp keeps the cut 20-character name and nothing is
                                        // created.
                                        for (int j = 1; j < ConstantsDll.ONHUDL; j++)
                                        {
                                            string strTempAdd = strTemp.Substring(0, 17);
                                            strTempAdd = strTempAdd + ConstantsDll.NINE + j.ToString();
                                            if (iTest == 1)
                                            {
                                                boolFlag = objMailBeeDest.ExamineFolder(strTempAdd);
                                            }
                                            else
                                            {
                                                boolFlag = imapClientDest.ExistFolder(strTempAdd);
                                            }
                                            if (boolFlag == false)
                                            {
                                                if (iTest == 1)
                                                {
                                                    Constants.exporter.CreateIMAPFolderMailBee(ref strTempAdd, objMailBeeDest, ind);
                                                }
                                                else
                                                {
                                                    Constants.exporter.CreateIMAPFolder(ref strTempAdd, imapClientDest);
                                                }
                                                strTemp = strTempAdd;
                                                break;
                                            }

                                        }

                                    }
                                    else
                                    {
                                        // When the cut name is free on the server, it is created
                                        // as it stands.
                                        if (iTest == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                        }
                                    }
                                }
                                else if (iTest == 1)
                                {
                                    // Names of 20 characters or fewer are created without any
                                    // check.
                                    Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                }
                                else
                                {
                                    Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                }
                            }
                            else if (iExportType == 13)
                            {
                                if (bDF)
                                {
                                    strTemp = curFolder;
                                    if (iTest == 1)
                                    {
                                        strTemp = strTemp.Replace(ConstantsDll.TEN, Constants.exporter.MailBeeDelimeterDest);
                                    }
                                    else
                                    {

                                        strTemp = strTemp.Replace(ConstantsDll.TEN, imapClientDest.Delimiter);
                                    }
                                    string strTempZZ = strTemp;
                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }

                                    bool boolFlag = false;
                                    try
                                    {
                                        if (iTest == 1)
                                        {
                                            boolFlag = objMailBeeDest.ExamineFolder(strTemp);
                                        }
                                        else
                                        {
                                            boolFlag = imapClientDest.ExistFolder(strTemp);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.021");
                                    }

                                    if (boolFlag == false)
                                    {

                                        strTemp = ConstantsDll.TWONINE + strTemp;
                                        if (iTest == 1)
                                        {
                                            if (Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind) == 1)
                                            {
                                                strTemp = ConstantsDll.TWO + strTempZZ;
                                                Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                            }

                                        }
                                        else
                                        {
                                            if (Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest) == 1)
                                            {
                                                strTemp = ConstantsDll.TWO + strTempZZ;
                                                Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    if (iTest == 1)
                                    {
                                        if (Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind) == 1)
                                        {
                                            strTemp = ConstantsDll.TWO + strTemp;
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                        }
                                    }
                                    else
                                    {
                                        if (Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest) == 1)
                                        {
                                            strTemp = ConstantsDll.TWO + strTemp;
                                            Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                        }
                                    }

                                }
                            }
                            else if (iExportType == 14)
                            {
                                // For type 14 with bDF, the folder is created and then checked on
                                // the server; if it is not found, ConstantsDll.THIRTY is put in
                                // front of the name, the folder is created again, and that
                                // prefixed name becomes IMAPDestPath.
                                if (bDF)
                                {
                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }


                                    bool boolFlag = false;
                                    try
                                    {
                                        if (iTest == 1)
                                        {
                                            boolFlag = objMailBeeDest.ExamineFolder(strTemp);
                                        }
                                        else
                                        {
                                            boolFlag = imapClientDest.ExistFolder(strTemp);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.022");
                                    }
                                    if (boolFlag == false)
                                    {
                                        strTemp = ConstantsDll.THIRTY + strTemp;

                                        if (iTest == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                        }


                                    }
                                }
                                else
                                {
                                    // Without bDF, type 14 creates the DFP-based name once, with
                                    // no check afterward.
                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }


                                }

                            }
                            else if (iExportType == 15)
                            {
                                // Type 15 follows the same create, check and ConstantsDll.THIRTY
                                // retry as type 14.
                                if (bDF)
                                {
                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }


                                    bool boolFlag = false;
                                    try
                                    {
                                        if (iTest == 1)
                                        {
                                            boolFlag = objMailBeeDest.ExamineFolder(strTemp);
                                        }
                                        else
                                        {
                                            boolFlag = imapClientDest.ExistFolder(strTemp);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.023");
                                    }
                                    if (boolFlag == false)
                                    {
                                        strTemp = ConstantsDll.THIRTY + strTemp;

                                        if (iTest == 1)
                                        {
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                        }
                                        else
                                        {
                                            Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                        }


                                    }
                                }
                                else
                                {
                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }


                                }

                            }
                            else if (bDF)
                            {

                                // Types 16 and 19 with bDF: create, check, and on a miss create
                                // once more with ConstantsDll.TWONINE in front of the name.
                                if (iTest == 1)
                                {
                                    Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                }
                                else
                                {
                                    Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                }


                                bool boolFlag = false;
                                try
                                {
                                    if (iTest == 1)
                                    {
                                        boolFlag = objMailBeeDest.ExamineFolder(strTemp);
                                    }
                                    else
                                    {
                                        boolFlag = imapClientDest.ExistFolder(strTemp);
                                    }
                                }
                                catch (Exception e)
                                {
                                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.025");
                                }
                                if (boolFlag == false)
                                {
                                    strTemp = ConstantsDll.TWONINE + strTemp;

                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }

                                }

                            }
                            else
                            {

                                // Without bDF, types 16 and 19 create the DFP-based name built
                                // above, with no check afterward.
                                if (iTest == 1)
                                {
                                    Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                }
                                else
                                {

                                    Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);


                                }
                            }
                            // IMAPDestPath is set only when every step above ran without throwing;
                            // after a throw, the catch leaves it at the previous folder's value.
                            IMAPDestPath = strTemp;
                        }
                        catch (Exception e)
                        {
                            // A throw anywhere in the creation steps is only logged; the folder's
                            // messages still go through the loop with IMAPDestPath as it was.
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.026");
                        }
                    }
                    else if (iExportType == 13)
                    {
                        // Type 13 (IMAP Server); the IMAP branch above takes the other IMAP types.
                        string strTemp = curFolder;
                        // With bDF, the type 13 name is the source path, translated as for the
                        // other IMAP types, with ConstantsDll.TEN replaced by the destination
                        // delimiter.
                        if (bDF)
                        {
                            strTemp = curFolder;
                            if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                            {
                                string strTempName = strTemp;
                                string strCPrZz = string.Empty;

                                int iTT = 1;
                                while (iTT != -1)
                                {
                                    iTT = strTempName.IndexOf(ConstantsDll.TEN);
                                    if (iTT != -1)
                                    {
                                        string strTemp3 = strTempName.Substring(0, iTT);
                                        string strCPr1 = Constants.exporter.ReturnLanguageText(ref strTemp3, selectedLang);
                                        if (strCPr1.Length > 0)
                                            strTemp3 = strCPr1;
                                        if (strCPrZz.Length == 0)
                                        {
                                            strCPrZz += strTemp3;
                                        }
                                        else
                                        {
                                            strCPrZz += ConstantsDll.TEN + strTemp3;
                                        }
                                        strTempName = strTempName.Remove(0, iTT + 1);
                                    }
                                    else
                                    {
                                        string strTemp3 = strTempName;
                                        string strCPr1 = Constants.exporter.ReturnLanguageText(ref strTemp3, selectedLang);
                                        if (strCPr1.Length > 0)
                                            strTemp3 = strCPr1;
                                        if (strCPrZz.Length == 0)
                                        {
                                            strCPrZz += strTemp3;
                                        }
                                        else
                                        {
                                            strCPrZz += ConstantsDll.TEN + strTemp3;
                                        }


                                    }

                                }
                                if (strCPrZz.Length > 0)
                                    strTemp = strCPrZz;

                            }
                            if (iTest == 1)
                            {
                                strTemp = strTemp.Replace(ConstantsDll.TEN, Constants.exporter.MailBeeDelimeterDest);
                            }
                            else
                            {

                                strTemp = strTemp.Replace(ConstantsDll.TEN, imapClientDest.Delimiter);
                            }
                        }
                        else
                        {
                            strTemp = DFP;
                            // CreateIMAPFolderMailBee handed DFP back with SEP in front (ind ONET) and puts
                            // SEP in front of the child again, so the child is built from the bare name.
                            if (ind == ConstantsDll.ONET && strTemp.StartsWith(ConstantsDll.SEP))
                                strTemp = strTemp.Substring(ConstantsDll.SEP.Length);
                            string strTemp2 = curFolder;

                            int iCurInt = -1;
                            iCurInt = curFolder.IndexOf(ConstantsDll.TWO);
                            if (iCurInt != -1 && iCurInt == 0)
                            {
                                strTemp2 = curFolder.Remove(0, 6);
                            }

                            if (iTest == 1)
                                strTemp = strTemp + Constants.exporter.MailBeeDelimeterDest + strTemp2;
                            else
                                strTemp = strTemp + imapClientDest.Delimiter + strTemp2;
                        }
                        // For bDF, strTemp is rebuilt from curFolder here with the same
                        // translation and delimiter steps, so the value computed above is
                        // replaced; without bDF the value from above is used.
                        try
                        {
                            if (iExportType == 13)
                            {
                                if (bDF)
                                {
                                    strTemp = curFolder;
                                    if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                                    {
                                        string strTempName = strTemp;
                                        string strCPrZz = string.Empty;

                                        int iTT = 1;
                                        while (iTT != -1)
                                        {
                                            iTT = strTempName.IndexOf(ConstantsDll.TEN);
                                            if (iTT != -1)
                                            {
                                                string strTemp3 = strTempName.Substring(0, iTT);
                                                string strCPr1 = Constants.exporter.ReturnLanguageText(ref strTemp3, selectedLang);
                                                if (strCPr1.Length > 0)
                                                    strTemp3 = strCPr1;
                                                if (strCPrZz.Length == 0)
                                                {
                                                    strCPrZz += strTemp3;
                                                }
                                                else
                                                {
                                                    strCPrZz += ConstantsDll.TEN + strTemp3;
                                                }
                                                strTempName = strTempName.Remove(0, iTT + 1);
                                            }
                                            else
                                            {
                                                string strTemp3 = strTempName;
                                                string strCPr1 = Constants.exporter.ReturnLanguageText(ref strTemp3, selectedLang);
                                                if (strCPr1.Length > 0)
                                                    strTemp3 = strCPr1;
                                                if (strCPrZz.Length == 0)
                                                {
                                                    strCPrZz += strTemp3;
                                                }
                                                else
                                                {
                                                    strCPrZz += ConstantsDll.TEN + strTemp3;
                                                }


                                            }

                                        }
                                        if (strCPrZz.Length > 0)
                                            strTemp = strCPrZz;

                                    }

                                    if (iTest == 1)
                                    {
                                        strTemp = strTemp.Replace(ConstantsDll.TEN, Constants.exporter.MailBeeDelimeterDest);
                                    }
                                    else
                                    {

                                        strTemp = strTemp.Replace(ConstantsDll.TEN, imapClientDest.Delimiter);
                                    }
                                    // strTempZZ keeps the delimiter-joined name before creation,
                                    // since CreateIMAPFolderMailBee may rewrite strTemp through
                                    // ref; the last fallback is built from this saved name.
                                    string strTempZZ = strTemp;
                                    if (iTest == 1)
                                    {
                                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                    }
                                    else
                                    {
                                        Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                    }

                                    // After creation the folder is examined on the server. A false
                                    // result or a throw leads to a retry with ConstantsDll.TWONINE
                                    // in front, and if that call returns 1, a last try with
                                    // ConstantsDll.TWO in front of the saved name.
                                    bool boolFlag = false;
                                    try
                                    {
                                        if (iTest == 1)
                                        {
                                            boolFlag = objMailBeeDest.ExamineFolder(strTemp);
                                        }
                                        else
                                        {
                                            boolFlag = imapClientDest.ExistFolder(strTemp);
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.027");
                                    }

                                    if (boolFlag == false)
                                    {

                                        strTemp = ConstantsDll.TWONINE + strTemp;
                                        if (iTest == 1)
                                        {
                                            if (Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind) == 1)
                                            {
                                                strTemp = ConstantsDll.TWO + strTempZZ;
                                                Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);

                                            }

                                        }
                                        else
                                        {
                                            if (Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest) == 1)
                                            {
                                                strTemp = ConstantsDll.TWO + strTempZZ;
                                                Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);

                                            }

                                        }
                                    }
                                }
                                else
                                {
                                    // Without bDF, one create call is made, with one retry under
                                    // ConstantsDll.TWO when it returns 1.
                                    if (iTest == 1)
                                    {
                                        if (Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind) == 1)
                                        {
                                            strTemp = ConstantsDll.TWO + strTemp;
                                            Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                                        }
                                    }
                                    else
                                    {
                                        if (Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest) == 1)
                                        {
                                            strTemp = ConstantsDll.TWO + strTemp;
                                            Constants.exporter.CreateIMAPFolder(ref strTemp, imapClientDest);
                                        }
                                    }

                                }
                            }
                            // IMAPDestPath carries the created name into the type 13 upload loop,
                            // where it is also part of the local fallback path.
                            IMAPDestPath = strTemp;
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.028");
                        }

                    }
                    else if (iExportType == 9)
                    {
                        try
                        {
                            // Type 9 makes one new directory per folder at DFP +
                            // ConstantsDll.THREEONE + folder name. When that is taken, NINE and a
                            // counter are added to the base: name, then name+NINE+1, name+NINE+2
                            // and so on. OLMDestPath then holds the result for the per-folder
                            // list.
                            string strTemp = "";

                            strTemp = DFP + ConstantsDll.THREEONE + curFolder;
                            int i = 1;
                            string strTempTT = strTemp;
                            while (Directory.Exists(strTemp))
                            {
                                strTemp = strTempTT + ConstantsDll.NINE + i.ToString();
                                i++;

                            }
                            Directory.CreateDirectory(strTemp);
                            OLMDestPath = strTemp;
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.029");
                        }

                    }
                    else if (iExportType == 24)
                    {
                        // Type 24 only relabels the status columns here; it needs no destination
                        // object, since attachments are handled per message.
                        this.BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.THREETWO,ConstantsDll.THREETHREE);
                        });
                    }
                    else if (iExportType == 25)
                    {
                        this.BeginInvokeOnMainThread(() =>
                        {
                            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
                        });

                        // Type 25 writes its per-folder address files under DFP + ConstantsDll.TEN
                        // + folder name, so that directory is created here.
                        string strTemp = DFP;
                        strTemp = strTemp + ConstantsDll.TEN + curFolder;
                        try
                        {
                            Directory.CreateDirectory(strTemp);
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.037");
                        }

                    }
                    else
                    {
                        // All other types write per-message files into DFP + ConstantsDll.TEN +
                        // folder name; CreateDirectory does nothing when the directory already
                        // exists.
                        string strTemp = DFP;
                        strTemp = strTemp + ConstantsDll.TEN + curFolder;
                        try
                        {
                            Directory.CreateDirectory(strTemp);
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.038");
                        }
                    }
                    // iFileCountForDispaly counts folders started or skipped, for the display.
                    // iCurConvertedEMailsPerFolder restarts at 0 and is passed as the number for
                    // file naming by several targets.
                    iFileCountForDispaly++;
                    iCurConvertedEMailsPerFolder = 0;

                    #region "lists for each PST File"

                    // The per-folder destination list that matches the target type gets its entry
                    // at iForIndex, so the message code can look it up by position, e.g.
                    // inputListFinPSTFolderInfo[index] for type 0.
                    if (iExportType == 0)
                    {
                            Constants.exporter.inputListFinPSTFolderInfo.Insert(iForIndex, folderInfo_Write);
                    }
                    #endregion
                    #region "lists for each Outlook OLM File"

                    if (iExportType == 9)
                    {
                        // OLMDestPath is stored as a plain path; type 9 builds each XML file name
                        // from this entry.
                        Constants.exporter.inputListFinOLMFolderInfo.Insert(iForIndex, OLMDestPath);
                    }
                    #endregion

                    #region "lists for each MBOX File"
                    if (iExportType == 4)// MBOX MBoxExport
                    {
                        // The field mboxrdStorageWriter is overwritten by the next folder's
                        // OpenMboxWriter call, so the list entry is what keeps each folder's
                        // writer reachable.
                        Constants.exporter.inputListFinMBOXFileInfo.Insert(iForIndex, mboxrdStorageWriter);
                    }
                    #endregion
                    #region CSV
                    if (iExportType == 7)// CSV Convert
                    {
                        // Both CSV paths are stored even when PrepareCsvPaths threw, so every type
                        // 7 folder has entries at iForIndex.
                        Constants.exporter.inputListFinCSVFolderInfo.Insert(iForIndex, strCsvFileName);
                        Constants.exporter.inputListFinCSVAttFolderInfo.Insert(iForIndex, strCsvAttDir);
                    }
                    #endregion
                    #region "lists for each MBOX File For ThunderBird"
                    if (iExportType == 8)
                    {
                        // The value in mboxrdStorageWriterTB at this point is stored for the
                        // folder; the type 8 branch of the message loop writes through this entry.
                        Constants.exporter.inputListFinTBFileInfo.Insert(iForIndex, mboxrdStorageWriterTB);
                    }
                    #endregion

                    // Each folder gets zeroed counters and the ConstantsDll.FOURTWO status at
                    // iForIndex; the loops below only add to these slots, and the status is
                    // replaced when the folder ends.
                    Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
                    Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.FOURTWO);

                    try
                    {
                        // BeginInvokeOnMainThread queues UpdateExportStatus and returns at once,
                        // so the worker does not wait for the UI.
                        this.BeginInvokeOnMainThread(() =>
                        {
                            UpdateExportStatus();
                        });
                    }
                    catch (Exception e)
                    {
                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040");
                    }

                    // mailsList holds the current page of the Graph mail listing;
                    // GetMailFromFolders fills the first page and GetMailFromFoldersNextPage
                    // replaces it with the next.
                    Microsoft.Graph.Models.MessageCollectionResponse mailsList = null;

                    // iTotalMessages, num and iFlag1 are reset for each folder. iCount numbers the
                    // messages that reach the export step and feeds the type 9 file names.
                    iTotalMessages = 0;
                    num = 0;

                    int iCount = 0;
                    iFlag1 = 0;

                    if (strFolderID == "Con" || strFolderID == "Cal")
                    {
                        // Drops the three-letter kind prefix from the shared list entry itself, so
                        // the Graph calls below and the NextPage calls get the bare folder ID.
                        Constants.inputListFinFID[iForIndex] = Constants.inputListFinFID[iForIndex].Remove(0, 3);

                        if (strFolderID == "Con")
                        {
                            // Perform contacts Backup
                            Microsoft.Graph.Models.ContactCollectionResponse conts = null;
                            // An ID of "0" sends the read to GetContactsFromRoot; any other ID
                            // goes to GetContactsFromFolders with that ID.
                            if (Constants.inputListFinFID[iForIndex] == "0")
                            {
                                try
                                {
                                    Constants.exporter.GetContactsFromRoot(ref conts);
                                }
                                catch (Exception e)
                                {
                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040090");
                                }
                            }
                            else
                            {
                                try
                                {
                                    Constants.exporter.GetContactsFromFolders(ref conts, Constants.inputListFinFID[iForIndex]);
                                }
                                catch (Exception e)
                                {
                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040091");
                                }
                            }


                            // Pages through the contacts: each pass handles conts.Value, then
                            // fetches the next page while OdataNextLink is set and the NextPage
                            // call returns true. If the first read threw, conts stays null and the
                            // loop is skipped.
                            while (conts != null && conts.Value != null)
                            {
                                if (StopFlag)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
                                    }
                                }
                                else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    break;
                                }

                                // Item loop over one page. The stop and limit checks inside break
                                // only this loop; the same checks after it end the paging.
                                foreach (var contact in conts.Value)
                                {
                                    if (StopFlag)
                                        break;

                                    if (iExportType == 24 || iExportType == 25)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                    }
                                    else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                    {
                                        break;
                                    }

                                    // Each Graph contact is turned into a MapiContact by
                                    // CreateMapiContactFromGraph; the same object then feeds the
                                    // PST, CSV or VCF output.
                                    Aspose.Email.Mapi.MapiContact cont = new Aspose.Email.Mapi.MapiContact();
                                    Constants.exporter.CreateMapiContactFromGraph(ref cont, contact);

                                    if (iExportType == 0)
                                    {
                                        try
                                        {
                                            // inputListFinPSTFolderInfo[iForIndex] is the PST
                                            // folder set up for this folder; a throw from
                                            // AddMapiMessageItem counts the contact as failed
                                            // instead of converted.
                                            Constants.exporter.inputListFinPSTFolderInfo[iForIndex].AddMapiMessageItem(cont);
                                            try
                                            {
                                                // The converted counters rise only after
                                                // AddMapiMessageItem returned, and a status refresh
                                                // is queued to the main thread.
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotConvertedEmailsCount++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e)
                                            {
                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040001");
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040002");
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount++;
                                        }

                                    }
                                    else if (iExportType == 7)
                                    {
                                        try
                                        {
                                            // strCsvFileName is the value stored at
                                            // inputListFinCSVFolderInfo[iForIndex] for this
                                            // folder, so the existence test and the write name the
                                            // same file. The header strContentsConDll is written
                                            // once, in UTF-8, when the file does not exist yet.
                                            if (File.Exists(strCsvFileName) == false)// initial write
                                            {
                                                string strFirstRecord = Constants.exporter.strContentsConDll;
                                                File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strFirstRecord, Encoding.UTF8);
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.103");
                                        }
                                        string strTempMessBldr = string.Empty;
                                        try
                                        {
                                            if (cont != null)
                                            {
                                                strTempMessBldr = Constants.exporter.GetCSVString(cont);
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.104");
                                        }

                                        try
                                        {
                                            // Each record is appended after ConstantsDll.FOUR. If
                                            // GetCSVString threw, strTempMessBldr is still empty
                                            // and only the separator is written.
                                            File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], ConstantsDll.FOUR);
                                            File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strTempMessBldr);

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.105");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotFailedEmailsCount++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e2)
                                            {
                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.3.106");
                                            }
                                        }

                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotConvertedEmailsCount++;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.107");
                                        }


                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The VCF name starts as the running total and is
                                            // replaced by the trimmed display name when there is
                                            // one; "/" becomes "_" so the name cannot open a
                                            // subdirectory. If NameInfo is null the access throws,
                                            // and the catch falls back to the running total.
                                            string strNameVcard = iTotConvertedEmailsCount.ToString();
                                            try
                                            {
                                                if (cont.NameInfo.DisplayName != null && cont.NameInfo.DisplayName.Length > 0)
                                                {
                                                    strNameVcard = cont.NameInfo.DisplayName.Trim();
                                                }

                                                strNameVcard = strNameVcard.Replace("/", "_");
                                            }
                                            catch (Exception e)
                                            {
                                                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.1070901");
                                                strNameVcard = iTotConvertedEmailsCount.ToString();
                                            }

                                            // Files go to DFP/folder/name.vcf; an existing file
                                            // moves the name on to name_1.vcf, name_2.vcf and so
                                            // on. For example, with Ann.vcf and Ann_1.vcf present,
                                            // the contact is saved as Ann_2.vcf.
                                            string strFileNameVcard = DFP + "/" + curFolderList[iForIndex] + "/" + strNameVcard + ".vcf";
                                            int iTemp = 1;

                                            while (File.Exists(strFileNameVcard))
                                            {
                                                strFileNameVcard = DFP + "/" + curFolderList[iForIndex] + "/" + strNameVcard + "_" + iTemp.ToString() + ".vcf";
                                                iTemp = iTemp + 1;
                                            }


                                            try
                                            {
                                                // cont.Save writes the contact to the chosen path; a
                                                // throw counts the contact as failed and queues a
                                                // refresh.
                                                cont.Save(strFileNameVcard);

                                                try
                                                {
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                    iTotConvertedEmailsCount++;
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });
                                                }
                                                catch (Exception e)
                                                {
                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.3.10709");
                                                }



                                            }
                                            catch (Exception e)
                                            {
                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.3.107091");
                                                iTotFailedEmailsCount++;
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });

                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.3.10709102");
                                        }
                                    }

                                }

                                if (StopFlag)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
                                    }
                                }
                                else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    break;
                                }

                                // No next link means this was the last page; the loop stops
                                // without another Graph call.
                                if (string.IsNullOrEmpty(conts.OdataNextLink))
                                    break;

                                try
                                {
                                    if (Constants.inputListFinFID[iForIndex] == "0")
                                    {
                                        // The next page comes from GetContactsFromRootNextPage or
                                        // GetContactsFromFoldersNextPage, chosen by the same "0"
                                        // test as the first page; a false return or a throw ends
                                        // the paging.
                                        if (Constants.exporter.GetContactsFromRootNextPage(ref conts) == false)
                                            break;
                                    }
                                    else
                                    {
                                        if (Constants.exporter.GetContactsFromFoldersNextPage(ref conts, Constants.inputListFinFID[iForIndex]) == false)
                                            break;
                                    }
                                }
                                catch (Exception e)
                                {
                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.0400911");
                                    break;
                                }
                            }
                        }
                        else if (strFolderID == "Cal")
                        {
                            // Calendars are read only through GetCalendarsFromFolders with the
                            // bare ID; there is no "0" case as there is for contacts.
                            Microsoft.Graph.Models.EventCollectionResponse conts = null;
                            try
                            {
                                Constants.exporter.GetCalendarsFromFolders(ref conts, Constants.inputListFinFID[iForIndex]);
                            }
                            catch (Exception e)
                            {
                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040091098");
                            }
                            // Same paging scheme as for contacts: item loop, limit checks,
                            // next-link test, next-page call.
                            while (conts != null && conts.Value != null)
                            {
                                if (StopFlag)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
                                    }
                                }
                                else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    break;
                                }

                                foreach (var contact in conts.Value)
                                {
                                    if (StopFlag)
                                        break;

                                    if (iExportType == 24 || iExportType == 25)
                                    {
                                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                        {
                                            break;
                                        }
                                    }
                                    else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                    {
                                        break;
                                    }

                                    // Each Graph event becomes a MapiCalendar through
                                    // CreateMapiCalendarFromGraph before it is written.
                                    Aspose.Email.Mapi.MapiCalendar cont = new Aspose.Email.Mapi.MapiCalendar();
                                    Constants.exporter.CreateMapiCalendarFromGraph(ref cont, contact);

                                    if (iExportType == 0)
                                    {
                                        try
                                        {
                                            // Events go into the folder's PST folder through
                                            // AddMapiMessageItem, just as contacts do.
                                            Constants.exporter.inputListFinPSTFolderInfo[iForIndex].AddMapiMessageItem(cont);

                                            try
                                            {
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotConvertedEmailsCount++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e)
                                            {
                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040001");
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040002");
                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotFailedEmailsCount++;
                                        }

                                    }
                                    else if (iExportType == 7)
                                    {
                                        try
                                        {
                                            // Calendar CSV files use the strContentsCalDll header
                                            // and GetCalendarCSVString rows, in the same
                                            // one-file-per-folder scheme as contacts.
                                            if (File.Exists(strCsvFileName) == false)// initial write
                                            {
                                                string strFirstRecord = Constants.exporter.strContentsCalDll;
                                                File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strFirstRecord, Encoding.UTF8);
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.103");
                                        }
                                        string strTempMessBldr = string.Empty;
                                        try
                                        {
                                            if (cont != null)
                                            {
                                                strTempMessBldr = Constants.exporter.GetCalendarCSVString(cont);
                                            }

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.104");
                                        }

                                        try
                                        {
                                            File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], ConstantsDll.FOUR);
                                            File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[iForIndex], strTempMessBldr);

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.105");
                                            try
                                            {
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotFailedEmailsCount++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e2)
                                            {
                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.3.106");
                                            }
                                        }

                                        try
                                        {
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                            iTotConvertedEmailsCount++;
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.107");
                                        }

                                    }
                                    else
                                    {
                                        try
                                        {
                                            // ICS names use the trimmed subject, or the running
                                            // total when there is none, with "/" replaced by "_".
                                            string strNameVcard = iTotConvertedEmailsCount.ToString();
                                            try
                                            {
                                                if (cont.Subject != null && cont.Subject.Length > 0)
                                                {
                                                    strNameVcard = cont.Subject.Trim();
                                                }

                                                strNameVcard = strNameVcard.Replace("/", "_");
                                            }
                                            catch (Exception e)
                                            {
                                                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.3.10708101");
                                                strNameVcard = iTotConvertedEmailsCount.ToString();
                                            }

                                            // Calendar files use the .ics extension in the
                                            // DFP/folder directory, with the same _1, _2 collision
                                            // suffixes as the VCF files.
                                            string strFileNameVcard = DFP + "/" + curFolderList[iForIndex] + "/" + strNameVcard + ".ics";
                                            int iTemp = 1;

                                            while (File.Exists(strFileNameVcard))
                                            {
                                                strFileNameVcard = DFP + "/" + curFolderList[iForIndex] + "/" + strNameVcard + "_" + iTemp.ToString() + ".ics";
                                                iTemp = iTemp + 1;
                                            }


                                            try
                                            {
                                                cont.Save(strFileNameVcard);

                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                iTotConvertedEmailsCount++;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });

                                            }
                                            catch (Exception e)
                                            {
                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.3.107081");
                                                iTotFailedEmailsCount++;
                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });

                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.3.10708102");
                                        }
                                    }
                                }

                                if (StopFlag)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
                                    }
                                }
                                else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    break;
                                }

                                if (string.IsNullOrEmpty(conts.OdataNextLink))
                                    break;

                                try
                                {
                                    // GetCalendarsFromFoldersNextPage replaces conts with the next
                                    // page; a false return or a throw ends the paging.
                                    if (Constants.exporter.GetCalendarsFromFoldersNextPage(ref conts, Constants.inputListFinFID[iForIndex]) == false)
                                        break;
                                }
                                catch (Exception e)
                                {
                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.0400911");
                                    break;
                                }
                            }


                        }

                    }
                    else
                    {
                        try
                        {
                            // Mail folders: GetMailFromFolders fills mailsList with the first page
                            // of messages for the bare Graph folder ID. On a throw, mailsList
                            // stays null and the folder ends with no items.
                            Constants.exporter.GetMailFromFolders(ref mailsList, Constants.inputListFinFID[iForIndex]);
                        }
                        catch (Exception e)
                        {
                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040100");
                        }
                        int mNo = 0;  //Message Number
                        mNo = iMsgNo;
                        // Mail paging: each pass exports the messages on mailsList.Value, then
                        // loads the next page while OdataNextLink is set.
                        while (mailsList != null && mailsList.Value != null)
                        {
                            if (StopFlag)
                                break;
                            if (iExportType == 24 || iExportType == 25)
                            {
                                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                {
                                    break;
                                }
                            }
                            else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                            {
                                break;
                            }


                            List<string> lSen = new List<string>();
                            List<int> lSen1 = new List<int>();
                            // Messages are taken by position within the page; continue statements
                            // directly inside this loop move on to the next message on the same
                            // page.
                            for (int cnt = 0; cnt < mailsList.Value.Count; cnt++)
                            {
                                if (StopFlag)
                                    break;

                                if (iExportType == 24 || iExportType == 25)
                                {
                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                    {
                                        break;
                                    }
                                }
                                else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                {
                                    break;
                                }


                                Microsoft.Graph.Models.Message message = mailsList.Value[cnt];
                                Stream strea = null;

                                try
                                {
                                    // GetMessageContent is waited on with .Result, so the worker
                                    // blocks until the raw message stream arrives. An exception,
                                    // including one wrapped by the task, skips the message without
                                    // counting it.
                                    strea = Constants.exporter.GetMessageContent(message.Id).Result;

                                }
                                catch (Exception e)
                                {
                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.040101");
                                    continue;
                                }
                                // A null stream counts as failed: the subject and sent date go to
                                // the error log, the number goes to FailedList, and the loop moves
                                // to the next message.
                                if (strea == null)
                                {
                                   
                                    try
                                    {
                                        LogDll.WriteErrorLog("Mess.sub:" + message.Subject);
                                    }
                                    catch
                                    {

                                    }

                                    try
                                    {
                                        LogDll.WriteErrorLog("Mess.date:" + message.SentDateTime.ToString());
                                    }
                                    catch
                                    {
                                    }
                                    iTotFailedEmailsCount++;
                                    try
                                    {
                                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                        FailedList.Add(mNo);
                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });

                                        continue;
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.045");
                                        continue;
                                    }

                                }


                                // The raw content is read to the end as text and turned back into
                                // UTF-8 bytes; every loader below works on those bytes.
                                string contents = new StreamReader(strea).ReadToEnd();


                                if (contents != null)
                                {
                                    byte[] byteArray = Encoding.UTF8.GetBytes(contents);
                                    MemoryStream mem = new MemoryStream(byteArray);
                                    // Three views of the same bytes: mailForTempFlag (Aspose
                                    // MailMessage) feeds the file targets, mail (MapiMessage)
                                    // feeds the PST and the naming calls, and msg (MailBee) is
                                    // what the IMAP upload sends.
                                    Aspose.Email.MailMessage mailForTempFlag = new Aspose.Email.MailMessage();

                                    mailForTempFlag = Aspose.Email.MailMessage.Load(mem);
                                    // Rewinds the shared stream so that MapiMessage.Load reads
                                    // from the first byte again.
                                    mem.Position = 0;

                                    Aspose.Email.Mapi.MapiMessage mail = new Aspose.Email.Mapi.MapiMessage();

                                    mail = Aspose.Email.Mapi.MapiMessage.Load(mem);

                                    MailBee.Mime.MailMessage msg = new MailBee.Mime.MailMessage();

                                    try
                                    {
                                        // A MailBee parse error is only logged; msg then stays the
                                        // empty message created above, and that is what an IMAP
                                        // upload would send.
                                        msg.LoadMessage(byteArray);
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.042009");
                                    }

                                    bool bReadFlag = false;
                                   
                                    // message.IsRead is a nullable bool; only a true value marks
                                    // the message as seen, so null and false both upload as
                                    // unread.
                                    if (message.IsRead == true)
                                    {
                                        bReadFlag = true;
                                    }

                                    string strFHTemp = string.Empty;
                                    string strFHTempMessNo = string.Empty;

                                    try
                                    {
                                        // This limit check sits inside the try, so its break
                                        // leaves the page's message loop; the page loop then
                                        // repeats the check and stops the paging.
                                        if (StopFlag)
                                            break;

                                        if (iExportType == 24 || iExportType == 25)
                                        {
                                            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                            {
                                                break;
                                            }
                                        }
                                        else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                                        {
                                            break;
                                        }

                                        // index and tempCountx copy iForIndex and iCount before
                                        // any work, so the slot and the type 9 number stay fixed
                                        // for this message.
                                        int index = iForIndex;
                                        int tempCountx = iCount;
                                        try
                                        {
                                            // A null mail counts as failed, its number goes to
                                            // FailedList, and continue moves to the next message.
                                            if (mail == null)
                                            {
                                                iTotFailedEmailsCount++;
                                                try
                                                {
                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                    FailedList.Add(mNo);
                                                    this.BeginInvokeOnMainThread(() =>
                                                    {
                                                        UpdateExportStatus();
                                                    });


                                                }
                                                catch (Exception e)
                                                {
                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.045");
                                                }
                                                continue;
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            // A throw while handling a null mail is logged with
                                            // the message number and folder and added to the run's
                                            // failed total only, and the message is skipped.
                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.047");
                                            LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + mNo.ToString() + ConstantsDll.FOURSIX + curFolder);
                                            iTotFailedEmailsCount++;
                                            continue;
                                        }

                                        MemoryStream mText = new MemoryStream();

                                        this.BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });

                                        try
                                        {
                                            strFHTempMessNo = mNo.ToString();
                                            strFHTemp = mailForTempFlag.Subject + ConstantsDll.NINE + mailForTempFlag.From + ConstantsDll.NINE + mailForTempFlag.Date.ToString();

                                        }
                                        catch (Exception e)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.051");
                                        }




                                        // bBoolFlag stays true unless the filter option T3C1 is
                                        // on; CheckMessageSave then decides from the T3C1x flags
                                        // and the nsDate1, nsDate2, strFromCtrl, strSubCtrl and
                                        // size values. A filtered-out message is not counted in
                                        // iCount but still moves the progress bar below.
                                        bool bBoolFlag = true;

                                        if (T3C1)
                                        {
                                            bBoolFlag = Constants.exporter.CheckMessageSave(mailForTempFlag, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);

                                        }

                                        // Filter size check
                                        if (bBoolFlag)
                                        {


                                            try
                                            {
                                                try
                                                {
                                                    // UTF-8 body encoding is set before any target saves
                                                    // mailForTempFlag.
                                                    mailForTempFlag.BodyEncoding = Encoding.UTF8;
                                                }
                                                catch (Exception e)
                                                {
                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.055");
                                                }


                                                // With both T3C2 and T3C22 on, mailForTempFlag loses
                                                // its body, HTML body, attachments and linked
                                                // resources before saving. Only this view is
                                                // stripped: mail and msg are separate loads, so the
                                                // PST and IMAP targets still carry the full content.
                                                if (T3C2 == true && T3C22 == true)
                                                {
                                                    try
                                                    {
                                                        mailForTempFlag.Body = "";
                                                        mailForTempFlag.HtmlBody = "";

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.056");
                                                    }

                                                    try
                                                    {
                                                        if (mailForTempFlag.Attachments != null && mailForTempFlag.Attachments.Count > 0)
                                                        {
                                                            mailForTempFlag.Attachments.Clear();
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.057");
                                                    }

                                                    try
                                                    {
                                                        if (mailForTempFlag.LinkedResources != null && mailForTempFlag.LinkedResources.Count > 0)
                                                        {
                                                            mailForTempFlag.LinkedResources.Clear();
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.058");
                                                    }
                                                }


                                                // Each target below writes the message and then
                                                // raises ConvertedEMailsPerFolderCountList for the
                                                // folder and iTotConvertedEmailsCount for the run;
                                                // failures raise the Failed counterparts, and each
                                                // change is followed by a queued UpdateExportStatus.
                                                if (iExportType == 0)
                                                {
                                                    try
                                                    {
                                                        // Type 0 adds the MapiMessage to this folder's PST
                                                        // folder, looked up at index.
                                                        Constants.exporter.inputListFinPSTFolderInfo[index].AddMessage(mail);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.065");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e2)
                                                        {
                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.066");
                                                        }
                                                        // After a failed add, the folder counts as finished
                                                        // once converted plus failed reaches
                                                        // TotEMailsPerFolderCountList[index]. Its status is
                                                        // then set, UpdateLog runs on a new BackgroundWorker
                                                        // with a ThreadParam for the index, and the bar
                                                        // jumps to the end of this folder's share,
                                                        // ProgressValue * (index + 1).
                                                        if ((Constants.exporter.ConvertedEMailsPerFolderCountList[index] + Constants.exporter.FailedEMailsPerFolderCountList[index]) >= Constants.exporter.TotEMailsPerFolderCountList[index])
                                                        {
                                                            LogDll.WriteErrorLog("1=Constants.exporter.ConvertedEMailsPerFolderCountList[index] :" + Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString() + "Constants.exporter.FailedEMailsPerFolderCountList[index]" +
                                                                Constants.exporter.FailedEMailsPerFolderCountList[index].ToString() + "TotEMailsPerFolderCountList[index]" + Constants.exporter.TotEMailsPerFolderCountList[index].ToString()
                                                                );

                                                            Constants.exporter.ExportedStatusList[index] = ConstantsDll.SEVENFIVE;
                                                            ThreadParam threadParamX = new ThreadParam("", index, 0);

                                                            BackgroundWorker bkThread = new BackgroundWorker();
                                                            bkThread.DoWork += UpdateLog;
                                                            bkThread.RunWorkerAsync(threadParamX);

                                                            Progress = ProgressValue * (index + 1);
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateProgressBar();
                                                            });
                                                        }
                                                        else
                                                        {
                                                            try
                                                            {
                                                                // Otherwise the bar is set inside this folder's
                                                                // share: index * ProgressValue plus mNo shares of
                                                                // ProgressValue divided by the folder's total; with
                                                                // index 2 and ProgressValue 10 it lies between 20
                                                                // and 30. The total is not zero here, because
                                                                // zero-count folders were skipped before this point.
                                                                IntermediateProgress = index * ProgressValue + (mNo) * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[index]);
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateIntermediateProgressBar();
                                                                });

                                                            }
                                                            catch (Exception e99)
                                                            {
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.068");
                                                            }
                                                            // Under the ConstantsDll.TWOFIVE product type, a
                                                            // folder is also closed off once converted plus
                                                            // failed reaches 25.
                                                            if (strProductType == ConstantsDll.TWOFIVE && (Constants.exporter.ConvertedEMailsPerFolderCountList[index] + Constants.exporter.FailedEMailsPerFolderCountList[index]) >= 25)
                                                            {
                                                                Constants.exporter.ExportedStatusList[index] = ConstantsDll.SEVENFIVE;
                                                                ThreadParam threadParamX = new ThreadParam("", index, 0);
                                                                BackgroundWorker bkThread = new BackgroundWorker();
                                                                bkThread.DoWork += UpdateLog;
                                                                bkThread.RunWorkerAsync(threadParamX);

                                                                Progress = ProgressValue * (index + 1);

                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateProgressBar();
                                                                });
                                                            }
                                                        }
                                                    }
                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                        iTotConvertedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.070");
                                                    }


                                                }
                                                else
                                                if (iExportType == 1 || iExportType == 2 || iExportType == 20 || iExportType == 21)
                                                {
                                                    string strName = string.Empty;
                                                    string strFilePathTemp1 = string.Empty;

                                                    try
                                                    {
                                                        // Types 1, 2, 20 and 21 save one message per file.
                                                        // GetSavingName builds the base name from both
                                                        // message views, the naming choice SelectedNamingCon
                                                        // and the folder's converted count; on a throw,
                                                        // iCurConvertedEMailsPerFolder is used as the name.
                                                        strName = Constants.exporter.GetSavingName(mail, mailForTempFlag, Constants.exporter.ConvertedEMailsPerFolderCountList[index], SelectedNamingCon);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.071");
                                                        strName = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                    }

                                                    string strTemp1 = "";
                                                    // NameEmlFile fills the full path in
                                                    // strFilePathTemp1 and a second value in strTemp1,
                                                    // and both go to SaveEmlOrEmlx together with
                                                    // iExportType.
                                                    Constants.exporter.NameEmlFile(ref strFilePathTemp1, DFP, curFolderList[index], strName, index, ref strTemp1, iExportType);



                                                    try
                                                    {
                                                        // SaveEmlOrEmlx writes the file. On failure the message
                                                        // counts as failed and is skipped with continue.
                                                        Constants.exporter.SaveEmlOrEmlx(iExportType, ref mailForTempFlag, strFilePathTemp1, strTemp1);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.072");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });

                                                        }
                                                        catch (Exception e2)
                                                        {
                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.073");
                                                        }

                                                        // continue skips this message's counting and the
                                                        // progress update at the end of its block.
                                                        continue;


                                                    }

                                                    try
                                                    {

                                                        // Types 1 and 2 count the file as converted now;
                                                        // types 20 and 21 instead add to iUploadCount, the
                                                        // number of files written since the last upload
                                                        // batch started.
                                                        if (iExportType == 1 || iExportType == 2)
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[index] = Constants.exporter.ConvertedEMailsPerFolderCountList[index] + 1;
                                                            iTotConvertedEmailsCount++;
                                                        }
                                                        else
                                                            iUploadCount++;

                                                        // When iUploadCount reaches 10 and no batch is
                                                        // running, an upload batch starts. For example,
                                                        // files 1 to 9 only count; the 10th starts a batch
                                                        // and resets iUploadCount to 0. While a batch runs,
                                                        // the count keeps rising and each later file tries
                                                        // again.
                                                        if (iUploadCount >= 10)
                                                        {
                                                            if (bIsThreadRunning == false)
                                                            {
                                                                if (iExportType == 20)
                                                                {
                                                                    // The batch lists every file under DFP that matches
                                                                    // ConstantsDll.FOURSEVEN, at any depth, into
                                                                    // lUploadFiles. iLastUpload goes back to 0 here and
                                                                    // is set to 1 only after the folder's last message,
                                                                    // before the final upload call.
                                                                    ConstantsDll.lUploadFiles.Clear();
                                                                    ConstantsDll.iLastUpload = 0;
                                                                    foreach (string file in Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, System.IO.SearchOption.AllDirectories))
                                                                    {
                                                                        ConstantsDll.lUploadFiles.Add(file);
                                                                    }
                                                                    // bIsThreadRunning is set before the thread starts;
                                                                    // the folder end waits for it to go false before the
                                                                    // final upload.
                                                                    bIsThreadRunning = true;
                                                                    Thread thread1 = new Thread(ThreadDPUpload);
                                                                    thread1.Start();
                                                                    iUploadCount = 0;
                                                                }
                                                                if (iExportType == 21)
                                                                {
                                                                    ConstantsDll.lUploadFiles.Clear();
                                                                    ConstantsDll.iLastUpload = 0;
                                                                    foreach (string file in Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, System.IO.SearchOption.AllDirectories))
                                                                    {
                                                                        ConstantsDll.lUploadFiles.Add(file);
                                                                    }
                                                                    bIsThreadRunning = true;
                                                                    Thread thread1 = new Thread(ThreadGDUpload);
                                                                    thread1.Start();
                                                                    iUploadCount = 0;
                                                                }


                                                            }


                                                        }
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.074");
                                                    }
                                                }
                                                else if (iExportType == 3)
                                                {
                                                    string strName = string.Empty;
                                                    string strFilePathTemp1 = string.Empty;

                                                    try
                                                    {
                                                        // Type 3 names come from GetSavingName with
                                                        // iCurConvertedEMailsPerFolder, and NameMsgFile
                                                        // turns the name into a path in the folder's
                                                        // directory.
                                                        strName = Constants.exporter.GetSavingName(mail, mailForTempFlag, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.075");
                                                        strName = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                    }

                                                    Constants.exporter.NameMsgFile(ref strFilePathTemp1, DFP, curFolderList[index], strName, iCurConvertedEMailsPerFolder);
                                                    try
                                                    {
                                                        // SaveAsUnicodeMsg writes type 3 from mailForTempFlag to the
                                                        // path that NameMsgFile built.
                                                        Constants.exporter.SaveAsUnicodeMsg(ref mailForTempFlag, strFilePathTemp1);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.076");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e2)
                                                        {
                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.077");
                                                        }

                                                    }
                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                        iTotConvertedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.078");
                                                    }

                                                }
                                                else if (iExportType == 4)
                                                {
                                                    try
                                                    {
                                                        // Type 4 appends the message to this folder's MBOX
                                                        // file through the writer stored at index.
                                                        Constants.exporter.inputListFinMBOXFileInfo[index].WriteMessage(mailForTempFlag);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.080");

                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e2)
                                                        {
                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.081");
                                                        }


                                                    }
                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                        iTotConvertedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.082");
                                                    }
                                                }
                                                else if (iExportType == 5 || iExportType == 6)
                                                {
                                                    // Type 6 writes through NameMhtFile and SaveAsMht. Type 5
                                                    // writes a temporary file through PrepareAttachmentOutput and SaveAsHtml,
                                                    // and SaveAttachmentsAndAddHtmlHeader then builds the final output from it.
                                                    if (iExportType == 6)
                                                    {
                                                        string strName = string.Empty;
                                                        string strFilePathTemp1 = string.Empty;

                                                        try
                                                        {
                                                            strName = Constants.exporter.GetSavingName(mail, mailForTempFlag, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.083");
                                                            strName = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                        }

                                                        // NameMhtFile builds the path for this message, and
                                                        // SaveAsMht writes mailForTempFlag there.
                                                        Constants.exporter.NameMhtFile(ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                                        try
                                                        {
                                                            Constants.exporter.SaveAsMht(mailForTempFlag, strFilePathTemp1);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.084");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.085");
                                                            }

                                                        }

                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotConvertedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.086");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        try
                                                        {
                                                            string strName = string.Empty;
                                                            string strFilePathTemp1 = string.Empty;
                                                            string strFN = string.Empty;
                                                            try
                                                            {
                                                                strName = Constants.exporter.GetSavingName(mail, mailForTempFlag, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.087");
                                                                strName = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                            }

                                                            // strFN starts as DFP, and PrepareAttachmentOutput
                                                            // may change it through ref; the changed value is
                                                            // what SaveAttachmentsAndAddHtmlHeader receives.
                                                            strFN = DFP;
                                                            Constants.exporter.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                                            string strFileNameTemp = strFilePathTemp1;
                                                            try
                                                            {
                                                                // SaveAsHtml writes mailForTempFlag to the temporary
                                                                // path that PrepareAttachmentOutput set.
                                                                Constants.exporter.SaveAsHtml(mailForTempFlag, strFilePathTemp1);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.088");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception e2)
                                                                {
                                                                    var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                    LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.089");
                                                                }
                                                            }

                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotConvertedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.090");
                                                            }
                                                            byte[] shTemp = File.ReadAllBytes(strFileNameTemp);

                                                            // SaveAttachmentsAndAddHtmlHeader is given the temporary file, both message
                                                            // views and the folder path from Ten.
                                                            Constants.exporter.SaveAttachmentsAndAddHtmlHeader(strFileNameTemp, mail, mailForTempFlag, strFN);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.091");
                                                        }
                                                    }

                                                }
                                                else if (iExportType == 7)
                                                {
                                                    // Mail CSV rows use the strContentsDll header and
                                                    // GetCSVStringFromEmail, which is also given the
                                                    // folder's attachment directory from
                                                    // inputListFinCSVAttFolderInfo[index].
                                                    string strTempMessBldr = string.Empty;
                                                    // Write CSV
                                                    try
                                                    {
                                                        // The header is written once per file, when the file
                                                        // is missing; later messages only append.
                                                        if (File.Exists(strCsvFileName) == false)// initial write
                                                        {
                                                            string strFirstRecord = Constants.exporter.strContentsDll;
                                                            File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[index], strFirstRecord, Encoding.UTF8);
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.092");
                                                    }

                                                    try
                                                    {
                                                        strTempMessBldr = Constants.exporter.GetCSVStringFromEmail(mail, mailForTempFlag, Constants.exporter.inputListFinCSVAttFolderInfo[index]);
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.093");
                                                    }

                                                    try
                                                    {
                                                        // Every row is preceded by ConstantsDll.FOUR,
                                                        // including the first row after the header.
                                                        File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
                                                        File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], strTempMessBldr);

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.094");
                                                        try
                                                        {
                                                            Constants.exporter.FailedEMailsPerFolderCountList[index] = Constants.exporter.FailedEMailsPerFolderCountList[index] + 1;
                                                            iTotFailedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e2)
                                                        {
                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.095");
                                                        }

                                                    }


                                                    try
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[index] = Constants.exporter.ConvertedEMailsPerFolderCountList[index] + 1;
                                                        iTotConvertedEmailsCount++;
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.097");
                                                    }



                                                }
                                                else if (iExportType == 12)
                                                {
                                                    // Type 12 writes one PDF per message: the message is
                                                    // saved as HTML, converted to PDF, attachments are
                                                    // embedded or merged, and the temporary HTML and
                                                    // attachment files are then deleted.
                                                    string strFileAttDir = string.Empty;
                                                    string strFileAttTempName = string.Empty;
                                                    string strFileNameTemp1 = string.Empty;
                                                    string strNameTemp1 = string.Empty;
                                                    string strPDFFileTemp = "";

                                                    try
                                                    {
                                                        try
                                                        {
                                                            strNameTemp1 = Constants.exporter.GetSavingName(mail, mailForTempFlag, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.098");
                                                            strNameTemp1 = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                        }

                                                        // PreparePdfExportPaths sets the attachment directory, the temporary
                                                        // HTML path and the target PDF path for this
                                                        // message.
                                                        Constants.exporter.PreparePdfExportPaths(ref strFileAttDir, ref strFileNameTemp1, strNameTemp1, DFP, curFolderList[index], ref strPDFFileTemp, index);

                                                        string strFileNameTemp = strFileNameTemp1;

                                                        try
                                                        {
                                                            mailForTempFlag.BodyEncoding = Encoding.UTF8;
                                                            // The HTML saved here is the input of the iText
                                                            // conversion below.
                                                            mailForTempFlag.Save(strFileNameTemp, Aspose.Email.SaveOptions.DefaultHtml);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.099");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });

                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.100");
                                                            }

                                                        }

                                                        string strDT = string.Empty;

                                                        try
                                                        {
                                                            strDT = mail.DeliveryTime.ToString();
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            strDT = (mailForTempFlag.Date).ToString();
                                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.101");
                                                        }

                                                        string strImageTemp = string.Empty;
                                                        string strMessBlder = string.Empty;

                                                        // ExportMessageToFile fills strImageTemp, whose
                                                        // length later decides whether attachments are
                                                        // embedded, and strMessBlder, the text the fallback
                                                        // loads as HTML.
                                                        Constants.exporter.ExportMessageToFile(strFileAttDir, mail, ref strImageTemp, mailForTempFlag, strFileNameTemp, ref strMessBlder);

                                                        var byteArray1 = Encoding.UTF8.GetBytes(strMessBlder);
                                                        var stream = new MemoryStream(byteArray1);

                                                        try
                                                        {
                                                            StreamWriter writerPdf1 = new StreamWriter(stream);
                                                            writerPdf1.Write(strMessBlder);
                                                            writerPdf1.Flush();

                                                            // ConverterProperties is left at its defaults for
                                                            // the iText HTML conversion.
                                                            var properties = new ConverterProperties();

                                                            // The conversion reads the temporary HTML file, not
                                                            // strMessBlder; strMessBlder is used only by the
                                                            // fallback.
                                                            FileStream fileSourceForPDF = new FileStream(strFileNameTemp, FileMode.Open, FileAccess.Read);
                                                            // FileMode.CreateNew throws if strPDFFileTemp
                                                            // already exists, which sends the message to the
                                                            // Aspose.Words fallback below.
                                                            FileStream fileDesForPDF = new FileStream(strPDFFileTemp, FileMode.CreateNew, FileAccess.Write);
                                                            HtmlConverter.ConvertToPdf(fileSourceForPDF, fileDesForPDF, properties);

                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.102");
                                                            try
                                                            {

                                                                // The fallback removes any partial PDF left by
                                                                // iText, then loads strMessBlder as HTML with
                                                                // HTMLCallBack as the resource loader and saves it
                                                                // as PDF to the same path; stream is rewound first
                                                                // because the writer above left it at its end.
                                                                if (File.Exists(strPDFFileTemp))
                                                                {
                                                                    File.Delete(strPDFFileTemp);

                                                                }
                                                                var lo = new Aspose.Words.Loading.HtmlLoadOptions();
                                                                lo.ResourceLoadingCallback = new HTMLCallBack();
                                                                stream.Position = 0;
                                                                Aspose.Words.Document doc1 = new Aspose.Words.Document(stream, lo);
                                                                doc1.ResourceLoadingCallback = new HTMLCallBack();
                                                                doc1.Save(strPDFFileTemp, Aspose.Words.SaveFormat.Pdf);
                                                            }
                                                            catch (Exception e1)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e1);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.103");
                                                            }

                                                        }
                                                        // strFinalPDFFile is the PDF path without its last
                                                        // four characters, plus ConstantsDll.FIVETWO; it
                                                        // serves only as a scratch name while attachments
                                                        // are embedded.
                                                        string strFinalPDFFile = strPDFFileTemp.Remove(strPDFFileTemp.Length - 4);
                                                        strFinalPDFFile += ConstantsDll.FIVETWO;
                                                        if (bPDFFlag == false)
                                                        {



                                                            try
                                                            {
                                                                // When strImageTemp is not empty, the PDF is copied
                                                                // into a PDF 2.0 file with attachments embedded;
                                                                // closing pdfDoc writes the copy, which then
                                                                // replaces the original under strPDFFileTemp.
                                                                if (strImageTemp.Length > 0)
                                                                {
                                                                    PdfReader source_pdf = new PdfReader(strPDFFileTemp);
                                                                    PdfWriter dest_pdf = new PdfWriter(strFinalPDFFile, new WriterProperties().SetPdfVersion(PdfVersion.PDF_2_0));
                                                                    PdfDocument pdfDoc = new PdfDocument(source_pdf, dest_pdf);
                                                                    Document LayoutDoc = new Document(pdfDoc);


                                                                    // Every top-level file in strFileAttDir is embedded
                                                                    // under its own file name, with no description or
                                                                    // MIME type given.
                                                                    foreach (string curFileTemp in Directory.EnumerateFiles(strFileAttDir, "*.*", System.IO.SearchOption.TopDirectoryOnly))
                                                                    {
                                                                        FileInfo curFileFI = new FileInfo(curFileTemp);
                                                                        byte[] bytesLocTemp = File.ReadAllBytes(curFileTemp);
                                                                        PdfFileSpec fileLocPdfSpec = PdfFileSpec.CreateEmbeddedFileSpec(pdfDoc, bytesLocTemp, (string)null, curFileFI.Name, (PdfName)null, (PdfDictionary)null, (PdfName)null);
                                                                        pdfDoc.AddFileAttachment(curFileFI.Name, fileLocPdfSpec);
                                                                    }
                                                                    pdfDoc.Close();

                                                                    File.Delete(strPDFFileTemp);
                                                                    File.Move(strFinalPDFFile, strPDFFileTemp);
                                                                    File.Delete(strFinalPDFFile);
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.104");
                                                            }
                                                        }
                                                        else
                                                        {

                                                            try
                                                            {
                                                                // When bPDFFlag is set, MergeAttachmentsIntoPdf handles the
                                                                // attachments instead.
                                                                Constants.exporter.MergeAttachmentsIntoPdf(strPDFFileTemp, strFileAttDir);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.105");
                                                            }

                                                        }

                                                        // Under the ConstantsDll.TWOFIVE product type,
                                                        // WaterMarkPdf is applied to the final PDF.
                                                        if (strProductType == ConstantsDll.TWOFIVE)
                                                        {
                                                            try
                                                            {
                                                                Constants.exporter.WaterMarkPdf(strPDFFileTemp);
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.106");
                                                            }
                                                        }

                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotConvertedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.107");
                                                        }

                                                        // Cleanup: the temporary HTML and every top-level
                                                        // file in the attachment directory are deleted, so
                                                        // the next message starts with an empty attachment
                                                        // directory and embeds only its own files.
                                                        if (File.Exists(strFileNameTemp))
                                                        {
                                                            File.Delete(strFileNameTemp);
                                                        }

                                                        strFileAttTempName = strFileNameTemp;

                                                        foreach (string file in Directory.EnumerateFiles(strFileAttDir, "*.*", System.IO.SearchOption.TopDirectoryOnly))
                                                        {
                                                            File.Delete(file);
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.108");

                                                        if (File.Exists(strFileAttTempName))
                                                        {
                                                            File.Delete(strFileAttTempName);
                                                        }
                                                    }

                                                }
                                                else if (iExportType == 8)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            // Type 8 appends to the writer stored for this
                                                            // folder; the converted count rises only when
                                                            // WriteMessage returns without a throw.
                                                            Constants.exporter.inputListFinTBFileInfo[index].WriteMessage(mailForTempFlag);




                                                            try
                                                            {
                                                                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotConvertedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.109");
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.110");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.111");
                                                            }

                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.112");
                                                    }
                                                }
                                                else if (iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 18 || iExportType == 19)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            // boolRFlag decides whether the upload runs at all;
                                                            // it stays false if TwoFive throws.
                                                            bool boolRFlag = false;
                                                            try
                                                            {
                                                                // TwoFive is called with the message and returns a
                                                                // bool. False counts the message as failed, and no
                                                                // upload is then attempted in the loop below.
                                                                boolRFlag = Constants.exporter.TwoFive(mailForTempFlag);
                                                                if (boolRFlag == false)
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.113");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception e2)
                                                                {
                                                                    var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                    LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.114");
                                                                }

                                                            }
                                                            // iTestFailedC counts the upload errors handled in
                                                            // the else branch of the catch below; for this type
                                                            // the loop exit is decided by iCur.
                                                            int iTestFailedC = 0;
                                                            int iCur = 0;
                                                            // Upload loop for types 14 to 19. iCur counts
                                                            // passes; each upload error goes to the catch below,
                                                            // which may log in again or reconnect and loop. Once
                                                            // a fourth pass starts, the top check saves the
                                                            // message locally, counts it failed and ends the
                                                            // loop.
                                                            while (true)
                                                            {
                                                                try
                                                                {
                                                                    if (iCur >= 3)
                                                                    {
                                                                        // The local copy goes under the folder
                                                                        // Environment.GetFolderPath returns for
                                                                        // SpecialFolder.Personal, then PRODUCTROOTDIR,
                                                                        // PRODUCTNAMEDIR and the IMAP destination path.
                                                                        // ToFileNamePart makes the subject usable as a file
                                                                        // name, and NINE plus a counter avoids overwriting
                                                                        // an earlier copy.
                                                                        string strMboxDesFolderFail = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                                                        strMboxDesFolderFail = strMboxDesFolderFail + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;


                                                                        if (!Directory.Exists(strMboxDesFolderFail))
                                                                        {
                                                                            Directory.CreateDirectory(strMboxDesFolderFail);
                                                                        }

                                                                        string strSubjectName = ToFileNamePart(mailForTempFlag.Subject);
                                                                        string strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                                                                        int i = 1;

                                                                        while (File.Exists(strMessageFilePath))
                                                                        {
                                                                            strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + i.ToString() + ConstantsDll.FIVETHREE;
                                                                            i++;
                                                                        }

                                                                        // Saves mailForTempFlag, not msg, as EML; after the
                                                                        // filter step this copy may lack body and
                                                                        // attachments.
                                                                        mailForTempFlag.Save(strMessageFilePath, Aspose.Email.SaveOptions.DefaultEml);
                                                                        try
                                                                        {
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            iTotFailedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception e2)
                                                                        {
                                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.115");
                                                                        }
                                                                        break;
                                                                    }
                                                                    iCur++;
                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.116");
                                                                }


                                                                try
                                                                {
                                                                    // A true SkipFile sets StopFlag, so the run stops at
                                                                    // the next StopFlag check after this message; the
                                                                    // current message is still uploaded.
                                                                    if (SkipFile == true)
                                                                    {
                                                                        StopFlag = true;
                                                                    }

                                                                    if (boolRFlag == true)
                                                                    {
                                                                        // The Seen flag string is passed only for messages
                                                                        // read in the source; an empty string uploads the
                                                                        // message with no flags. msg.Date is passed as the
                                                                        // date argument.
                                                                        string mailFSTemp111 = MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                                                                        if (bReadFlag == false)
                                                                            mailFSTemp111 = "";
                                                                        // An append error reaches the outer catch, which
                                                                        // retries, signs in again or saves the message.
                                                                        objMailBeeDest.UploadMessage(msg, IMAPDestPath, mailFSTemp111, msg.Date);
                                                                        try
                                                                        {
                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            iTotConvertedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception e)
                                                                        {
                                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.117");
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            iTotFailedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });

                                                                        }
                                                                    }




                                                                    // Reached after a successful append. The loop ends
                                                                    // here.
                                                                    break;
                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.118");

                                                                    // On the error at the second pass (iCur is 2), the
                                                                    // message is saved locally as EML under sender and
                                                                    // subject, all attachments are removed from msg, and
                                                                    // the loop continues, so the next pass uploads the
                                                                    // message without them. Trace: pass 1 fails, leading
                                                                    // to a re-login or reconnect; pass 2 fails, giving
                                                                    // the local copy and dropping attachments; pass 3
                                                                    // tries again without attachments.
                                                                    if (iCur == 2)
                                                                    {
                                                                        string strMboxDesFolderFail = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                                                        strMboxDesFolderFail = strMboxDesFolderFail + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;


                                                                        if (!Directory.Exists(strMboxDesFolderFail))
                                                                        {
                                                                            Directory.CreateDirectory(strMboxDesFolderFail);
                                                                        }
                                                                        // The file name joins the sender's display name in
                                                                        // parentheses, the sender address and the subject,
                                                                        // each made safe by ToFileNamePart.
                                                                        string strFROM = ToFileNamePart("(" + msg.From.DisplayName + ") " + msg.From.Email);
                                                                        string strSUB = msg.Subject;
                                                                        // ConstantsDll.TEN in the subject is replaced by
                                                                        // ConstantsDll.NINE before ToFileNamePart runs.
                                                                        strSUB = strSUB.Replace(ConstantsDll.TEN, ConstantsDll.NINE);
                                                                        strSUB = ToFileNamePart(strSUB);
                                                                        string strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strFROM + ConstantsDll.NINE + strSUB + ConstantsDll.FIVETHREE;
                                                                        int i = 1;

                                                                        while (File.Exists(strMessageFilePath))
                                                                        {
                                                                            strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strFROM + ConstantsDll.NINE + strSUB + ConstantsDll.NINE + i.ToString() + ConstantsDll.FIVETHREE;
                                                                            i++;
                                                                        }
                                                                        mailForTempFlag.Save(strMessageFilePath, Aspose.Email.SaveOptions.DefaultEml);

                                                                        // Attachment file names are gathered first and
                                                                        // removed in a second loop, so msg.Attachments is
                                                                        // not changed while it is being enumerated.
                                                                        List<string> lList = new List<string>();
                                                                        MailBee.Mime.AttachmentCollection mAttX = msg.Attachments;

                                                                        foreach (MailBee.Mime.Attachment attX in mAttX)
                                                                        {
                                                                            lList.Add(attX.Filename);
                                                                        }

                                                                        foreach (string strAtTemp in lList)
                                                                        {
                                                                            msg.Attachments.Remove(strAtTemp);
                                                                        }

                                                                        continue;


                                                                    }

                                                                    // Error texts containing any of
                                                                    // ConstantsDll.FIVEFOUR, FIVEFIVE, FIVESIX,
                                                                    // FIVESEVEN or FIVEEIGHT lead to a new session: the
                                                                    // MailBee client is disconnected and set to null,
                                                                    // and Tab2MailBeeLoginRe logs in before the next
                                                                    // pass.
                                                                    if ((strTemp.IndexOf(ConstantsDll.FIVEFOUR) != -1) || (strTemp.IndexOf(ConstantsDll.FIVEFIVE) != -1)
                                                                        || (strTemp.IndexOf(ConstantsDll.FIVESIX) != -1) || (strTemp.IndexOf(ConstantsDll.FIVESEVEN) != -1) || (strTemp.IndexOf(ConstantsDll.FIVEEIGHT) != -1))
                                                                    {
                                                                        try
                                                                        {
                                                                            // Any error from Disconnect is ignored, so the
                                                                            // re-login still runs.
                                                                            objMailBeeDest.Disconnect();
                                                                            objMailBeeDest = null;
                                                                        }
                                                                        catch { }

                                                                        Tab2MailBeeLoginRe();
                                                                        continue;
                                                                    }
                                                                    else
                                                                    {
                                                                        // Other errors reconnect through Tab2MailBeeLogin
                                                                        // only when the client reports it is no longer
                                                                        // connected; a text containing
                                                                        // ConstantsDll.FIVEEIGHTONE creates IMAPDestPath
                                                                        // again before the retry.
                                                                        if (objMailBeeDest.IsConnected == false)
                                                                        {
                                                                            try
                                                                            {
                                                                                objMailBeeDest.Disconnect();
                                                                                objMailBeeDest = null;
                                                                            }
                                                                            catch { }

                                                                            Tab2MailBeeLogin();
                                                                        }


                                                                        if (strTemp.IndexOf(ConstantsDll.FIVEEIGHTONE) != -1)// No slot error
                                                                        {
                                                                            Constants.exporter.CreateIMAPFolderMailBee(ref IMAPDestPath, objMailBeeDest, ind);
                                                                        }
                                                                        iTestFailedC++;
                                                                        // iCur above 2 means the attempt without attachments
                                                                        // has also failed, so the loop ends; this path adds
                                                                        // nothing to the failed count.
                                                                        if (iCur > 2)
                                                                        {
                                                                            break;
                                                                        }

                                                                    }
                                                                }

                                                            }
                                                        }

                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.119");
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.120");
                                                    }
                                                }
                                                else if (iExportType == 13)
                                                {
                                                    try
                                                    {
                                                        try
                                                        {
                                                            bool boolRFlag = false;
                                                            try
                                                            {
                                                                // The same TwoFive check as for the other IMAP types
                                                                // decides whether type 13 uploads the message.
                                                                boolRFlag = Constants.exporter.TwoFive(mailForTempFlag);
                                                                if (boolRFlag == false)
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                            }
                                                            catch (Exception e)
                                                            {
                                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.121");
                                                                try
                                                                {
                                                                    Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotFailedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception e2)
                                                                {
                                                                    var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                    LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.122");
                                                                }


                                                            }
                                                            int iTestFailedC = 0;
                                                            int iCur = 0;
                                                            // Upload loop for type 13, with at most two upload
                                                            // attempts. Trace: pass 1 fails and iTestFailedC
                                                            // becomes 1; pass 2 fails and it becomes 2; pass 3
                                                            // finds iCur at 2 and saves the message locally,
                                                            // counting it failed.
                                                            while (true)
                                                            {
                                                                try
                                                                {
                                                                    if (iCur >= 2)
                                                                    {
                                                                        // The local save path is built as in the other IMAP
                                                                        // loop: the Personal folder, PRODUCTROOTDIR,
                                                                        // PRODUCTNAMEDIR and IMAPDestPath.
                                                                        string strMboxDesFolderFail = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                                                        strMboxDesFolderFail = strMboxDesFolderFail + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;


                                                                        if (!Directory.Exists(strMboxDesFolderFail))
                                                                        {
                                                                            Directory.CreateDirectory(strMboxDesFolderFail);
                                                                        }

                                                                        string strSubjectName = ToFileNamePart(mailForTempFlag.Subject);
                                                                        string strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                                                                        int i = 1;

                                                                        while (File.Exists(strMessageFilePath))
                                                                        {
                                                                            strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + i.ToString() + ConstantsDll.FIVETHREE;
                                                                            i++;
                                                                        }

                                                                        mailForTempFlag.Save(strMessageFilePath, Aspose.Email.SaveOptions.DefaultEml);

                                                                        try
                                                                        {
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            iTotFailedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception e2)
                                                                        {
                                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.123");
                                                                        }




                                                                        break;
                                                                    }
                                                                    iCur++;
                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.124");
                                                                }


                                                                try
                                                                {
                                                                    if (SkipFile == true)
                                                                    {
                                                                        StopFlag = true;
                                                                    }

                                                                    if (boolRFlag == true)
                                                                    {
                                                                        string mailFSTemp111 = MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen);
                                                                        if (bReadFlag == false)
                                                                            mailFSTemp111 = "";

                                                                        // As for types 14 to 19, an append error here
                                                                        // reaches the outer catch, which decides between a
                                                                        // retry, a new login, a local save or asking the
                                                                        // user.
                                                                        objMailBeeDest.UploadMessage(msg, IMAPDestPath, mailFSTemp111, msg.Date);

                                                                        try
                                                                        {
                                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            iTotConvertedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception e)
                                                                        {
                                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.125");
                                                                        }
                                                                    }




                                                                    break;
                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.126");

                                                                    if (iTestFailedC >= 2)
                                                                    {
                                                                        string strMboxDesFolderFail = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                                                                        strMboxDesFolderFail = strMboxDesFolderFail + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;


                                                                        if (!Directory.Exists(strMboxDesFolderFail))
                                                                        {
                                                                            Directory.CreateDirectory(strMboxDesFolderFail);
                                                                        }

                                                                        string strSubjectName = ToFileNamePart(mailForTempFlag.Subject);
                                                                        string strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                                                                        int i = 1;

                                                                        while (File.Exists(strMessageFilePath))
                                                                        {
                                                                            strMessageFilePath = strMboxDesFolderFail + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + i.ToString() + ConstantsDll.FIVETHREE;
                                                                            i++;
                                                                        }
                                                                        mailForTempFlag.Save(strMessageFilePath, Aspose.Email.SaveOptions.DefaultEml);

                                                                        try
                                                                        {
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            iTotFailedEmailsCount++;
                                                                            this.BeginInvokeOnMainThread(() =>
                                                                            {
                                                                                UpdateExportStatus();
                                                                            });
                                                                        }
                                                                        catch (Exception e2)
                                                                        {
                                                                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.127");
                                                                        }




                                                                        break;
                                                                    }
                                                                    iTestFailedC++;

                                                                    if ((strTemp.IndexOf(ConstantsDll.FIVEFOUR) != -1) || (strTemp.IndexOf(ConstantsDll.FIVEFIVE) != -1)
                                                                                || (strTemp.IndexOf(ConstantsDll.FIVESIX) != -1) || (strTemp.IndexOf(ConstantsDll.FIVESEVEN) != -1) || (strTemp.IndexOf(ConstantsDll.FIVEEIGHT) != -1))
                                                                    {
                                                                        try
                                                                        {
                                                                            objMailBeeDest.Disconnect();
                                                                            objMailBeeDest = null;
                                                                        }
                                                                        catch { }

                                                                        // After the new login the loop starts another pass;
                                                                        // an iCur of 2 or more sends it to the local save at
                                                                        // the top.
                                                                        Tab2MailBeeLoginRe();
                                                                        continue;
                                                                    }
                                                                    else
                                                                    {

                                                                        // Other errors ask the user through IMAPAppendAlert
                                                                        // on the main thread. The flag is set to 2 first,
                                                                        // and the worker polls it up to FIHUDL + 1 times,
                                                                        // sleeping FIHUDL milliseconds between checks, until
                                                                        // the alert changes it. A 1 counts the message as
                                                                        // failed and ends its loop; any other value,
                                                                        // including a poll that ran out at 2, leads to
                                                                        // another pass.
                                                                        IMAPAppendAlertReturnFlag = 2;
                                                                        this.BeginInvokeOnMainThread(() =>
                                                                        {
                                                                            IMAPAppendAlert();
                                                                        });

                                                                        for (int cnt1 = 0; cnt1 <= ConstantsDll.FIHUDL; cnt1++)
                                                                        {
                                                                            if (IMAPAppendAlertReturnFlag != 2)
                                                                            {
                                                                                break;
                                                                            }
                                                                            Thread.Sleep(ConstantsDll.FIHUDL);
                                                                        }

                                                                        if (IMAPAppendAlertReturnFlag == 1)
                                                                        {
                                                                            // A 1 from the alert is counted as failed without a
                                                                            // local copy.
                                                                            iTotFailedEmailsCount++;
                                                                            Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                            break;
                                                                        }


                                                                    }


                                                                }

                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.128");
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.129");
                                                    }



                                                }
                                                else if (iExportType == 10)
                                                {
                                                    try
                                                    {
                                                        string strName = string.Empty;
                                                        string strFilePathTemp1 = string.Empty;

                                                        try
                                                        {
                                                            strName = Constants.exporter.GetSavingName(mail, mailForTempFlag, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.130");
                                                            strName = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                        }

                                                        string strFN = DFP;
                                                        // Types 10 and 11 write a temporary file through PrepareAttachmentOutput
                                                        // and SaveAsHtml, and ExportDocWithAttachments or ExportDocxWithAttachments then builds the
                                                        // output. A return of 0 means success and anything
                                                        // else counts as failed.
                                                        Constants.exporter.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                                        string strFileNameTemp = strFilePathTemp1;
                                                        try
                                                        {
                                                            Constants.exporter.SaveAsHtml(mailForTempFlag, strFilePathTemp1);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.131");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.132");
                                                            }

                                                        }

                                                        string strFN123 = "";
                                                        Constants.exporter.NameDocFile(ref strFN123, strFileNameTemp);
                                                        int iRetTemp = Constants.exporter.ExportDocWithAttachments(mail, strFN, mailForTempFlag, strFileNameTemp, strFN123);

                                                        try
                                                        {
                                                            if (iRetTemp == 0)
                                                            {
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotConvertedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });

                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.133");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });

                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.134");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.135");
                                                            }

                                                        }

                                                        // Type 10 removes the temporary HTML after the
                                                        // export, whatever ExportDocWithAttachments
                                                        // returned.
                                                        if (File.Exists(strFileNameTemp))
                                                        {
                                                            File.Delete(strFileNameTemp);
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.137");
                                                    }

                                                }
                                                else if (iExportType == 11)
                                                {
                                                    try
                                                    {
                                                        string strName = string.Empty;
                                                        string strFilePathTemp1 = string.Empty;

                                                        try
                                                        {
                                                            strName = Constants.exporter.GetSavingName(mail, mailForTempFlag, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.140");
                                                            strName = iCurConvertedEMailsPerFolder.ToString();// only for export2k
                                                        }

                                                        string strFN = DFP;
                                                        Constants.exporter.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                                        string strFileNameTemp = strFilePathTemp1;
                                                        try
                                                        {
                                                            Constants.exporter.SaveAsHtml(mailForTempFlag, strFilePathTemp1);
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.141");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.142");
                                                            }

                                                        }

                                                        strFileNameTemp.Length.ToString();

                                                        string strFN123 = "";
                                                        // NameDocxFile derives the output name from the
                                                        // temporary HTML path, as NameDocFile does for type
                                                        // 10.
                                                        Constants.exporter.NameDocxFile(ref strFN123, strFileNameTemp);

                                                        int iRetTemp = Constants.exporter.ExportDocxWithAttachments(mail, strFN, mailForTempFlag, strFileNameTemp, strFN123);

                                                        try
                                                        {
                                                            if (iRetTemp == 0)
                                                            {
                                                                try
                                                                {
                                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                                    iTotConvertedEmailsCount++;
                                                                    this.BeginInvokeOnMainThread(() =>
                                                                    {
                                                                        UpdateExportStatus();
                                                                    });
                                                                }
                                                                catch (Exception e)
                                                                {
                                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.143");
                                                                }
                                                            }
                                                            else
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.144");
                                                            try
                                                            {
                                                                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] = Constants.exporter.FailedEMailsPerFolderCountList[iForIndex] + 1;
                                                                iTotFailedEmailsCount++;
                                                                this.BeginInvokeOnMainThread(() =>
                                                                {
                                                                    UpdateExportStatus();
                                                                });
                                                            }
                                                            catch (Exception e2)
                                                            {
                                                                var strTemp2 = string.Format(ConstantsDll.TWELVE, e2);
                                                                LogDll.WriteErrorLog(" " + strTemp2 + " in VC.1.145");
                                                            }

                                                        }


                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.146");
                                                    }
                                                }
                                                else if (iExportType == 9)
                                                {

                                                    try
                                                    {
                                                        // Type 9 XML name: the folder's OLM directory,
                                                        // ConstantsDll.TEN, ConstantsDll.FIVENINE,
                                                        // tempCountx and ConstantsDll.SIXTY. tempCountx is
                                                        // iCount before this message, so files in a folder
                                                        // are numbered 0, 1, 2 in the order messages reach
                                                        // the export step.
                                                        string strTemp = Constants.exporter.inputListFinOLMFolderInfo[index] + ConstantsDll.TEN + ConstantsDll.FIVENINE + tempCountx + ConstantsDll.SIXTY;
                                                        Constants.exporter.CreateXMLFile(mailForTempFlag, mail, strTemp, Constants.exporter.inputListFinOLMFolderInfo[index], DFP);
                                                        try
                                                        {
                                                            Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                            iTotConvertedEmailsCount++;
                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.150");
                                                        }
                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.151");
                                                    }


                                                }
                                                else if (iExportType == 24)
                                                {
                                                    // boolANo and boolExtFlag are set once per message
                                                    // and start true; each filter that is on resets its
                                                    // own flag for every attachment.
                                                    bool boolANo = true;
                                                    bool boolExtFlag = true;

                                                    // This break leaves the page's message loop when the
                                                    // deletion limit for the ConstantsDll.TWOFIVE
                                                    // product type has already been reached.
                                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                    {
                                                        break;
                                                    }

                                                    Microsoft.Graph.Models.AttachmentCollectionResponse attCont = null;
                                                    List<string> lDeleteAtt = new List<string>();

                                                    // GetAtt loads the first page of the message's
                                                    // attachments from Graph into attCont; GetAttNext
                                                    // replaces it with the next page.
                                                    Constants.exporter.GetAtt(ref attCont, message.Id);


                                                    while (attCont.Value != null)
                                                    {
                                                        for (int i = 0; i < attCont.Value.Count; i++)
                                                        {
                                                            Microsoft.Graph.Models.Attachment att = attCont.Value[i];

                                                            // Inline attachments are neither saved nor deleted;
                                                            // att.IsInline.Value throws if Graph left IsInline
                                                            // unset, and that throw lands in the catch at the
                                                            // end of the export step.
                                                            if (!att.IsInline.Value)
                                                            {
                                                                bool hasExtension = false;
                                                                int iTT = -1;
                                                                // The extension is the text after the last dot,
                                                                // without the dot, so report.v2.pdf gives pdf and a
                                                                // name with no dot gives an empty extension. An
                                                                // attachment whose ContentType equals
                                                                // ConstantsDll.SIXONE gets ConstantsDll.SIXTWO as
                                                                // its extension instead.
                                                                iTT = att.Name.LastIndexOf(".");
                                                                string strExt = string.Empty;
                                                                if (iTT != -1)
                                                                {
                                                                    strExt = att.Name.Substring(iTT + 1);
                                                                }
                                                                if (att.ContentType == ConstantsDll.SIXONE)
                                                                {
                                                                    hasExtension = true;
                                                                }
                                                                if (hasExtension)
                                                                {
                                                                    strExt = ConstantsDll.SIXTWO;
                                                                }

                                                                // With bFilter5 off, both flags keep their starting
                                                                // value true, so every non-inline attachment is
                                                                // queued for deletion. With it on, bFilter6 limits
                                                                // by extension, bFilter7 by size, and bFilter8 saves
                                                                // a copy before deletion.
                                                                if (bFilter5)
                                                                {
                                                                    if (bFilter6)
                                                                    {
                                                                        boolExtFlag = false;
                                                                        foreach (string strFilPTemp in FilterExt)
                                                                        {

                                                                            // FilterExt holds ".pdf" and the like: compared without the dot.
                                                                            if (strExt.TrimStart('.') == strFilPTemp.TrimStart('.'))
                                                                            {
                                                                                boolExtFlag = true;
                                                                                break;
                                                                            }
                                                                        }

                                                                    }
                                                                    if (bFilter7)
                                                                    {
                                                                        try
                                                                        {
                                                                            // If AttachmentIsLargerThan throws, boolANo stays false, so the
                                                                            // attachment is neither saved nor deleted.
                                                                            boolANo = false;
                                                                            boolANo = Constants.exporter.AttachmentIsLargerThan(att.Size.Value, dTab3AttSizeCheckDouble1);
                                                                        }
                                                                        catch (Exception e)
                                                                        {
                                                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.153");
                                                                        }

                                                                    }
                                                                    // Only attachments that pass both filters are saved,
                                                                    // as a FileAttachment fetched again by its ID, into
                                                                    // the folder for curFolder under DFP.
                                                                    if (bFilter8 && boolExtFlag && boolANo)
                                                                    {
                                                                        //Save It
                                                                        Microsoft.Graph.Models.FileAttachment fileAtt = Constants.exporter.GetAttFromID(message.Id, att.Id) as Microsoft.Graph.Models.FileAttachment;

                                                                        Constants.exporter.SaveGraphAttachmentToFolder(DFP, curFolder, att.Name, fileAtt);
                                                                    }

                                                                }

                                                                // Deletion uses the same two flags as saving,
                                                                // without bFilter8, so with bFilter8 off, matching
                                                                // attachments are deleted without a copy.
                                                                if (boolANo && boolExtFlag)//All Filter Tru
                                                                {
                                                                    lDeleteAtt.Add(att.Id);
                                                                }

                                                            }
                                                        }

                                                        // The attachment pages end when there is no next
                                                        // link or GetAttNext returns false.
                                                        if (string.IsNullOrEmpty(attCont.OdataNextLink))
                                                            break;

                                                        if (Constants.exporter.GetAttNext(ref attCont, message.Id) == false)
                                                            break;

                                                    }

                                                    // Deletes the queued attachments one by one; each
                                                    // successful DeleteAtt raises nCount and
                                                    // iTotAttDeletedCount and stores nCount for the
                                                    // folder.
                                                    for (int i = 0; i < lDeleteAtt.Count; i++)
                                                    {
                                                        try
                                                        {
                                                            if (Constants.exporter.DeleteAtt(message.Id, lDeleteAtt[i]) == true)
                                                            {
                                                                nCount++;
                                                                iTotAttDeletedCount++;
                                                                Constants.exporter.DeletedAttPerFolderCountList[index] = nCount;
                                                            }

                                                            this.BeginInvokeOnMainThread(() =>
                                                            {
                                                                UpdateExportStatus();
                                                            });

                                                            // Under ConstantsDll.TWOFIVE, the deletion loop
                                                            // stops once 20 deletions have been made, so the
                                                            // rest of the list is left in place.
                                                            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                            {
                                                                break;
                                                            }
                                                        }
                                                        catch (Exception e)
                                                        {
                                                            var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                            LogDll.WriteErrorLog(" " + strTemp + " in VC.1.156");
                                                        }

                                                    }

                                                    // A message counts as converted when at least one
                                                    // attachment was queued for deletion.
                                                    if (lDeleteAtt.Count != 0)
                                                    {
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                        iTotConvertedEmailsCount++;
                                                    }

                                                }
                                                else if (iExportType == 25)
                                                {
                                                    if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                                    {
                                                        break;
                                                    }

                                                    // With iExtractAttFlag equal to 1, messages without
                                                    // attachments are skipped before counting; the
                                                    // continue bypasses iCount and the per-message
                                                    // progress update.
                                                    if (iExtractAttFlag == 1)
                                                    {
                                                        if (mailForTempFlag.Attachments == null || mailForTempFlag.Attachments.Count <= 0)
                                                        {
                                                            continue;
                                                        }
                                                    }

                                                    // Each message that reaches this point counts as
                                                    // converted for type 25, whether or not it yields a
                                                    // new address.
                                                    Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] = Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex] + 1;
                                                    iTotConvertedEmailsCount++;



                                                    /////////////////FROM////////////////////

                                                    try
                                                    {
                                                        // iSingleCsv equal to 1 writes every address to one
                                                        // file, filePathExportEmail/fileNameExportEmail, and
                                                        // skips an address already in any of the five lists.
                                                        // Otherwise each folder gets From.csv, To.csv,
                                                        // Cc.csv, Bcc.csv and Body.csv, and an address is
                                                        // checked only against its own list. Each written
                                                        // address raises nCount and iTotAttDeletedCount.
                                                        if (iSingleCsv == 1)
                                                        {
                                                            if (Constants.exporter.FindFileInFromFList(mailForTempFlag.From.Address) == false && Constants.exporter.FindFileInToFList(mailForTempFlag.From.Address) == false &&
                                                            Constants.exporter.FindFileInCcFList(mailForTempFlag.From.Address) == false && Constants.exporter.FindFileInBccFList(mailForTempFlag.From.Address) == false &&
                                                            Constants.exporter.FindFileInBodyFList(mailForTempFlag.From.Address) == false)
                                                            {

                                                                Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, mailForTempFlag.From);
                                                                nCount++;
                                                                iTotAttDeletedCount++;
                                                                Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                Constants.exporter.FromListF.Add(mailForTempFlag.From.Address);
                                                            }
                                                        }

                                                        else
                                                        {
                                                            if (Constants.exporter.FindFileInFromFList(mailForTempFlag.From.Address) == false)
                                                            {
                                                                // Per-folder mode writes From.csv under strTempDFP
                                                                // plus the folder name, the directory created for
                                                                // type 25 at the start of the folder.
                                                                Constants.exporter.writeEmailAddr(strTempDFP + ConstantsDll.TEN + curFolderList[iForIndex], "From.csv", mailForTempFlag.From);
                                                                nCount++;
                                                                iTotAttDeletedCount++;
                                                                Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                Constants.exporter.FromListF.Add(mailForTempFlag.From.Address);
                                                            }

                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.161");
                                                    }





                                                    /////////////////TO////////////////////

                                                    try
                                                    {
                                                        Aspose.Email.MailAddressCollection tocoltemp = new Aspose.Email.MailAddressCollection();

                                                        // Each To recipient is checked and written
                                                        // separately; the text from ToString is what goes
                                                        // into the lists.
                                                        foreach (MailAddress t in mailForTempFlag.To)
                                                        {
                                                            if (iSingleCsv == 1)
                                                            {
                                                                if (Constants.exporter.FindFileInFromFList(t.ToString()) == false && Constants.exporter.FindFileInToFList(t.ToString()) == false &&
                                                                Constants.exporter.FindFileInCcFList(t.ToString()) == false && Constants.exporter.FindFileInBccFList(t.ToString()) == false &&
                                                                Constants.exporter.FindFileInBodyFList(t.ToString()) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, t);
                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.ToListF.Add(t.ToString());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Constants.exporter.FindFileInToFList(t.ToString()) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(strTempDFP + ConstantsDll.TEN + curFolderList[iForIndex], "To.csv", t);
                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.ToListF.Add(t.ToString());
                                                                }
                                                            }
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.162");
                                                    }





                                                    /////////////////CC////////////////////

                                                    try
                                                    {
                                                        Aspose.Email.MailAddressCollection cccoltemp = new Aspose.Email.MailAddressCollection();

                                                        // Cc recipients follow the same rules as To, with
                                                        // CcListF and Cc.csv.
                                                        foreach (MailAddress t in mailForTempFlag.CC)
                                                        {
                                                            if (iSingleCsv == 1)
                                                            {
                                                                if (Constants.exporter.FindFileInFromFList(t.ToString()) == false && Constants.exporter.FindFileInToFList(t.ToString()) == false &&
                                                              Constants.exporter.FindFileInCcFList(t.ToString()) == false && Constants.exporter.FindFileInBccFList(t.ToString()) == false &&
                                                              Constants.exporter.FindFileInBodyFList(t.ToString()) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, t);
                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.CcListF.Add(t.ToString());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Constants.exporter.FindFileInCcFList(t.ToString()) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(strTempDFP + ConstantsDll.TEN + curFolderList[iForIndex], "Cc.csv", t);
                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.CcListF.Add(t.ToString());
                                                                }
                                                            }
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.164");
                                                    }





                                                    /////////////////BCC////////////////////

                                                    try
                                                    {
                                                        Aspose.Email.MailAddressCollection bcccoltemp = new Aspose.Email.MailAddressCollection();

                                                        // Bcc recipients follow the same rules, with
                                                        // BccListF and Bcc.csv.
                                                        foreach (MailAddress t in mailForTempFlag.Bcc)
                                                        {
                                                            if (iSingleCsv == 1)
                                                            {
                                                                if (Constants.exporter.FindFileInFromFList(t.ToString()) == false && Constants.exporter.FindFileInToFList(t.ToString()) == false &&
                                                                Constants.exporter.FindFileInCcFList(t.ToString()) == false && Constants.exporter.FindFileInBccFList(t.ToString()) == false &&
                                                                Constants.exporter.FindFileInBodyFList(t.ToString()) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, t);
                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.BccListF.Add(t.ToString());
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Constants.exporter.FindFileInBccFList(t.ToString()) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(strTempDFP + ConstantsDll.TEN + curFolderList[iForIndex], "Bcc.csv", t);
                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.BccListF.Add(t.ToString());
                                                                }
                                                            }
                                                        }

                                                    }
                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.165");
                                                    }


                                                    /////////////Body//////////////////////

                                                    try
                                                    {
                                                        // The loop reads Constants.exporter.BodyList right
                                                        // after GetEmailFromMessageBody has run on the plain
                                                        // body.
                                                        Constants.exporter.GetEmailFromMessageBody(mailForTempFlag.Body);

                                                        foreach (string strTemp in Constants.exporter.BodyList)
                                                        {
                                                            if (iSingleCsv == 1)
                                                            {
                                                                if (Constants.exporter.FindFileInFromFList(strTemp) == false && Constants.exporter.FindFileInToFList(strTemp) == false &&
                                                                    Constants.exporter.FindFileInCcFList(strTemp) == false && Constants.exporter.FindFileInBccFList(strTemp) == false &&
                                                                    Constants.exporter.FindFileInBodyFList(strTemp) == false)
                                                                {
                                                                    Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, (MailAddress)strTemp);

                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.BodyListF.Add(strTemp);
                                                                }
                                                            }
                                                            else
                                                            {
                                                                if (Constants.exporter.FindFileInBodyFList(strTemp) == false)
                                                                {
                                                                    // Per-folder body addresses are written with
                                                                    // writeEmailAddrFromBody, which takes the plain
                                                                    // string; single-file mode casts the string to
                                                                    // MailAddress for writeEmailAddr.
                                                                    Constants.exporter.writeEmailAddrFromBody(strTempDFP + ConstantsDll.TEN + curFolderList[iForIndex], "Body.csv", strTemp);

                                                                    nCount++;
                                                                    iTotAttDeletedCount++;
                                                                    Constants.exporter.DeletedAttPerFolderCountList[iForIndex] = nCount;
                                                                    Constants.exporter.BodyListF.Add(strTemp);
                                                                }
                                                            }

                                                        }

                                                    }

                                                    catch (Exception e)
                                                    {
                                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.166");
                                                    }

                                                }



                                                try
                                                {
                                                    // Types 20 and 21 do not move the intermediate bar
                                                    // here.
                                                    if (iExportType != 20 && iExportType != 21)
                                                    {
                                                        IntermediateProgress = index * ProgressValue + (mNo) * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[index]);
                                                        this.BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateIntermediateProgressBar();
                                                        });

                                                    }
                                                }
                                                catch (Exception e)
                                                {
                                                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.169");
                                                }

                                                // The stop check after the export step ends the
                                                // page's message loop right after this message.
                                                if (StopFlag)
                                                    break;
                                            }
                                            catch (Exception e)
                                            {
                                                // Any other error in the export step is logged; the
                                                // message is not counted as failed here.
                                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.170");
                                            }

                                            iCount++;

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.171");
                                        try
                                        {
                                            string strTemp1 = ConstantsDll.SEVENTHREE + iTotalMessages.ToString();
                                            if (strFHTemp.Length > 0)
                                            {
                                                string strTemp2 = ConstantsDll.SEVENFOUR + strFHTempMessNo.ToString() + "(" + strFHTemp + ConstantsDll.TENTWOEIGHT;
                                            }
                                        }
                                        catch (Exception e1)
                                        {
                                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e1);
                                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.1.172");
                                        }
                                    }
                                    // Moves the bar for every message that got this far, including
                                    // filtered ones, using iForIndex.
                                    try
                                    {
                                        if (iExportType != 20 && iExportType != 21)
                                        {
                                            IntermediateProgress = iForIndex * ProgressValue + (mNo) * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]);
                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateIntermediateProgressBar();
                                            });

                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                        LogDll.WriteErrorLog(" " + strTemp + " in VC.1.173");
                                    }
                                }
                            }
                            if (StopFlag)
                                break;

                            if (iExportType == 24 || iExportType == 25)
                            {
                                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                {
                                    break;
                                }
                            }
                            else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                            {
                                break;
                            }

                            // Mail paging ends when there is no next link, or when
                            // GetMailFromFoldersNextPage returns false or throws.
                            if (string.IsNullOrEmpty(mailsList.OdataNextLink))
                                break;

                            try
                            {
                                if (Constants.exporter.GetMailFromFoldersNextPage(ref mailsList, Constants.inputListFinFID[iForIndex]) == false)
                                    break;
                            }
                            catch (Exception e)
                            {
                                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.04010231");
                                break;
                            }

                            iFlag1 = 0;
                        }
                    }


                    // After the last message of a type 20 folder, the worker waits for a running
                    // batch, sleeping FIHUDL milliseconds at most ONTHDL + 1 times. It then marks
                    // the final upload with iLastUpload = 1 and calls StartDropBoxSaving on this
                    // thread.
                    if (iExportType == 20)
                    {
                        int iOF = 0;
                        while (bIsThreadRunning == true)
                        {
                            if (iOF > ConstantsDll.ONTHDL)
                            {
                                break;
                            }

                            Thread.Sleep(ConstantsDll.FIHUDL);
                            iOF++;
                        }
                        ConstantsDll.iLastUpload = 1;
                        DropBoxImplDll.StartDropBoxSaving();
                        Constants.nSObject = this;

                        // Files at the top of PathForDropBox that match ConstantsDll.SEVENSEVEN
                        // lose their last seven characters; a 12-character name, for example,
                        // keeps its first 5. If none matched, the PathForDropBox directory is
                        // deleted with all its contents.
                        IEnumerable<string> SEFiles = Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                        int iFileCountTemp = 0;

                        foreach (string file22 in SEFiles)
                        {
                            if (File.Exists(file22))
                            {
                                string ttp = file22;
                                ttp = file22.Remove(file22.Length - 7);
                                File.Move(file22, ttp);
                                iFileCountTemp++;
                            }
                        }
                        if (iFileCountTemp == 0)
                        {
                            Directory.Delete(ConstantsDll.PathForDropBox, true);
                        }

                    }
                    // Type 21 follows the same wait, final upload and rename steps, with
                    // GoogleDriveAPIV3Dll.upload as the final call.
                    if (iExportType == 21)
                    {
                        int iOF = 0;
                        while (bIsThreadRunning == true)
                        {
                            if (iOF > ConstantsDll.ONTHDL)
                            {
                                break;
                            }

                            Thread.Sleep(ConstantsDll.FIHUDL);
                            iOF++;
                        }
                        ConstantsDll.iLastUpload = 1;
                        GoogleDriveAPIV3Dll.upload();

                        Constants.nSObject = this;

                        IEnumerable<string> SEFiles = Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN);
                        int iFileCountTemp = 0;

                        foreach (string file22 in SEFiles)
                        {
                            if (File.Exists(file22))
                            {
                                string ttp = file22;
                                ttp = file22.Remove(file22.Length - 7);
                                File.Move(file22, ttp);
                                iFileCountTemp++;
                            }
                        }
                        if (iFileCountTemp == 0)
                        {
                            Directory.Delete(ConstantsDll.PathForDropBox, true);
                        }
                    }

                    // The folder's final status is ConstantsDll.SEVENEIGHT when stopped, SEVENNINE
                    // when iFlag1 is 2, and SEVENFIVE otherwise. Progress then moves to the end of
                    // this folder's share, ProgressValue * (iForIndex + 1); with ProgressValue 10
                    // and the third folder (iForIndex 2), that is 30.
                    if (StopFlag)
                        Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENEIGHT;
                    else
                    if (iFlag1 == 2)
                        Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENNINE;
                    else
                        Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENFIVE;
                    Progress = ProgressValue * (iForIndex + 1);

                    this.BeginInvokeOnMainThread(() =>
                    {
                        UpdateProgressBar();
                    });


                    // Writes the per-folder summary to the log: the folder name, iMsgNo, the
                    // converted count (under EIGHTONE for types 24 and 25, EIGHTTWO otherwise),
                    // the failed count, the total, and nCount for types 24 and 25.
                    LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
                    LogDll.WriteLog(ConstantsDll.EIGHTY + iMsgNo.ToString());
                    if (iExportType == 24 || iExportType == 25)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTONE + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                    }
                    else
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTTWO + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                    }
                    LogDll.WriteLog(ConstantsDll.EIGHTTHREE + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex].ToString());

                    // NewFailedList is joined with commas, for example "1, 4, 7", and logged when
                    // it is not empty.
                    if (NewFailedList.Count > 0)
                    {
                        string strNewFailedE = "";
                        foreach (int iFCount in NewFailedList)
                        {
                            if (strNewFailedE.Length < 1)
                            {
                                strNewFailedE = iFCount.ToString();
                            }
                            else
                            {
                                strNewFailedE = strNewFailedE + ", " + iFCount.ToString();
                            }

                        }

                        LogDll.WriteLog(ConstantsDll.EIGHTFOUR + strNewFailedE);
                    }

                    if (iLibFlag == 2 && FailedList.Count > 0)
                    {
                        string strNewFailed = "";
                        foreach (int iFCount in NewFailedList)
                        {
                            if (strNewFailed.Length < 1)
                            {
                                strNewFailed = iFCount.ToString();
                            }
                            else
                            {
                                strNewFailed = strNewFailed + ", " + iFCount.ToString();
                            }

                        }

                        LogDll.WriteLog(ConstantsDll.EIGHTFOUR + strNewFailed);
                    }

                    LogDll.WriteLog(ConstantsDll.EIGHTFIVE + Constants.exporter.TotEMailsPerFolderCountList[iForIndex].ToString());
                    if (iExportType == 24)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTSIX + nCount.ToString());
                    }
                    if (iExportType == 25)
                    {
                        LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + nCount.ToString());
                    }

                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.FOUR);

                    // iCurMsgFilesCount and iForIndex move on here only for folders that reach the
                    // end of the loop body; the skip paths above advance iForIndex themselves.
                    iCurMsgFilesCount++;

                    iForIndex++;


                }
                try
                {
                    if (iLibFlag == 1)
                    {
                        imap.Disconnect();
                    }
                    if (iLibFlag == 2)
                    {
                        imapClient.Dispose();
                    }
                    // Disposes the MailBee destination client once all folders are done.
                    if (objMailBeeDest != null)
                    {
                        objMailBeeDest.Dispose();
                    }
                }
                catch (Exception e)
                {
                    var strTemp = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp + " in VC.1.271");
                }

                // bMainThreadComplete is set before the completion calls are queued;
                // MainThreadCompleteProc is queued on the main thread before
                // EnableStartBackupButton.
                bMainThreadComplete = true;

                base.BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
                base.BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });

            }
            catch (Exception e)
            {
                // Any error not caught further in ends the run here; only the start button is
                // re-enabled, MainThreadCompleteProc is not called, and bMainThreadComplete is not
                // set.
                var strTemp = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp + " in VC.1.272");
                base.BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });
            }
        }

        /// <summary>
        /// Returns strName with every character listed by Path.GetInvalidFileNameChars, and both
        /// directory separators, replaced by '_'; null or empty input is returned unchanged. For
        /// example, "Q1/Q2 report" becomes "Q1_Q2 report" on any platform, since '/' is a separator
        /// or an alternate separator wherever .NET runs.
        /// </summary>
        private static string ToFileNamePart(string strName)
        {
            if (string.IsNullOrEmpty(strName))
                return strName;
            StringBuilder sbName = new StringBuilder(strName);
            // StringBuilder.Replace changes every occurrence at once, so one call per invalid
            // character covers the whole name.
            foreach (char c in Path.GetInvalidFileNameChars())
            {
                sbName.Replace(c, '_');
            }
            sbName.Replace(Path.DirectorySeparatorChar, '_');
            sbName.Replace(Path.AltDirectorySeparatorChar, '_');
            return sbName.ToString();
        }
    }
}
