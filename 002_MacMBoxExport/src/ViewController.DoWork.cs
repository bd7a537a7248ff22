using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using AppKit;
using Foundation;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using MailBee.ImapMail;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs one job on a background worker for an IMAP source (the sidebar providers and the
        /// generic IMAP server). It signs in to the source with MailBee, walks every selected
        /// folder in Constants.exporter.inputListFin, sets up that folder's target as
        /// bkThreadTab4Next_DoWorkSO does, and hands the messages to the step chosen by
        /// iExportType: the file formats (0-12) go through retry(), which already holds the
        /// per-message export steps for a MailBee source; the IMAP destinations (13-19), the
        /// cloud drives (20, 21), attachment deletion (24) and address extraction (25) are done
        /// here per message. Per-folder results go into the lists indexed by iForIndex, and
        /// MainThreadCompleteProc ends the run.
        /// </summary>
        private void bkThreadTab4Next_DoWork(object sender, DoWorkEventArgs eArgs)
        {
            MailBee.ImapMail.Imap imapSrc = null;
            PersonalStorage Write = null;
            // The batch workers call this worker once per account, with the account's address as
            // the argument: the run's set-up and completion are theirs, and only this account's
            // folders are done here.
            bool bBatchCall = eArgs.Argument != null;
            BeginRun(!bBatchCall);
            try
            {
                // Index 16 of the culture's formats is the run stamp, as in the other workers.
                string[] arrayDateTime = DateTime.Now.GetDateTimeFormats();
                string strNow = arrayDateTime[16];
                // Every PST folder starts from the PST root, so source folders are not nested.
                FolderInfo folderInfo_ReadTemp = null;

                if (iExportType == 0)
                {
                    string strPSTFilePath = DFP + ConstantsDll.TEN + strNow + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.ELEVEN;
                    int i = 1;
                    while (File.Exists(strPSTFilePath))
                    {
                        strPSTFilePath = DFP + ConstantsDll.TEN + strNow + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + i.ToString() + ConstantsDll.ELEVEN;
                        i++;
                    }
                    // The culture's stamp may hold "/", so the PST's own directory is made first.
                    Directory.CreateDirectory(Path.GetDirectoryName(strPSTFilePath));
                    if (Constants.exporter.CreatePstStore(ref Write, strPSTFilePath, ref folderInfo_Write, strNow) == 1)
                    {
                        this.BeginInvokeOnMainThread(() =>
                        {
                            OnExportCompleteInCaseOfError();
                        });
                        return;
                    }
                    folderInfo_ReadTemp = folderInfo_Write;
                }
                else if (IsImapDestType() && !bDF)
                {
                    // Without the default-folder mapping, every source folder lands under one
                    // parent folder named after the run (type 18 keeps only the bare stamp and
                    // makes flat names per folder).
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                    try
                    {
                        if (iExportType == 18)
                        {
                            DFP = strNow;
                        }
                        else
                        {
                            if (iExportType == 13 && Constants.exporter.MailBeeDelimeterDest == ConstantsDll.THIRTEEN)
                            {
                                DFP = ConstantsDll.ONE + arrayDateTime[21];
                            }
                            if (Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                            {
                                DFP = ConstantsDll.TWO + DFP;
                                Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.002");
                    }
                }
                else if (iExportType == 8)
                {
                    // Thunderbird keeps a folder's children in "<name>.sbd" beside the folder's own
                    // mbox file. The run root gets both, inside the profile when one is found.
                    string strThunderBirdPath = Constants.exporter.FindThunderbirdPath();
                    if (strThunderBirdPath == ConstantsDll.TWOTHREE || strThunderBirdPath.Length == 0)
                    {
                        strThunderBirdPath = DFP;
                    }
                    try
                    {
                        string strRoot = strThunderBirdPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                        TBPP = strRoot + ConstantsDll.FOURTEEN;
                        strDestFilePathForDisplay = TBPP;
                        DFP = TBPP;
                        Directory.CreateDirectory(TBPP);
                        if (!File.Exists(strRoot))
                        {
                            File.Create(strRoot).Close();
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.003");
                    }
                }

                // The tree was read on a session that is closed once the tree is built, so the
                // worker signs in again. Tab1NextThread_LoginForLib2 returns 1 on success.
                int iLogin = 2;
                try
                {
                    iLogin = Constants.exporter.Tab1NextThread_LoginForLib2(ref imapSrc, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.004");
                }
                if (iLogin != 1 || imapSrc == null)
                {
                    Connection1AlertResponse = 0;
                    bMainThreadComplete = true;
                    this.BeginInvokeOnMainThread(() =>
                    {
                        Connection1Alert1();
                        ShowXButton();
                        EnableStartBackupButton();
                    });
                    return;
                }

                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });

                // The run root is kept for the per-folder address CSVs of type 25.
                string strTempDFP = DFP;
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strNow;

                while (iForIndex < Constants.exporter.inputListFin.Count)
                {
                    string curFolder = Constants.exporter.inputListFin[iForIndex];
                    if (bBatchCall && Constants.exporter.inputListFinUserEmail[iForIndex] != Tab1SourceEmail)
                    {
                        break;
                    }
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }
                    NewFailedList.Clear();
                    if (!StartFolder(curFolder, curFolder))
                    {
                        continue;
                    }

                    folderInfo_Write = folderInfo_ReadTemp;
                    if (!PrepareFolderTarget(curFolder))
                    {
                        FailFolder();
                        continue;
                    }
                    BeginFolder();
                    int nCount = 0;
                    int messageCount = 0;
                    try
                    {
                        if (imapSrc.SelectFolder(curFolder))
                        {
                            messageCount = imapSrc.MessageCount;
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.005");
                        if (ReconnectSource(ref imapSrc, curFolder))
                        {
                            messageCount = imapSrc.MessageCount;
                        }
                        else
                        {
                            iFlag1 = 2;
                        }
                    }
                    iTotalMessages = messageCount;

                    if (iExportType <= 12)
                    {
                        if (messageCount > 0)
                        {
                            ExportFolderThroughRetry(ref imapSrc, curFolder, messageCount);
                        }
                    }
                    else
                    {
                        for (int i = 1; i <= messageCount; i++)
                        {
                            if (StopFlag || TrialLimitReached())
                            {
                                break;
                            }
                            // false means the source session could not be brought back.
                            if (!ExportMessage(ref imapSrc, curFolder, i, strTempDFP, ref nCount))
                            {
                                iFlag1 = 2;
                                break;
                            }
                            if (iExportType != 20 && iExportType != 21)
                            {
                                ProgressItem(iForIndex, i);
                            }
                        }
                        // The originals of the stripped messages were only marked deleted; they
                        // go now, after the whole folder, so the message numbers stayed stable.
                        if (iExportType == 24 && imapSrc != null)
                        {
                            try
                            {
                                imapSrc.Expunge();
                            }
                            catch (Exception e)
                            {
                                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.006");
                            }
                        }
                        if (iExportType == 20 || iExportType == 21)
                        {
                            FinishCloudUpload();
                        }
                    }

                    // The IMAP worker's log gives no message count; the file formats list the
                    // messages that failed in both passes of retry().
                    EndFolder(-1, iExportType <= 12 ? NewFailedList : FailedList, nCount);
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.008");
            }

            // Normal end and any error that escaped above end the same way: the sessions and the
            // PST are closed, then the completion runs on the main thread.
            try
            {
                if (imapSrc != null)
                {
                    imapSrc.Disconnect();
                }
                if (Write != null)
                {
                    Write.Dispose();
                }
                if (objMailBeeDest != null && IsImapDestType())
                {
                    objMailBeeDest.Disconnect();
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.009");
            }
            if (!bBatchCall)
            {
                EndRun();
            }
        }

        // The start of a run: the banner and the export type in the saving log, as the sibling
        // workers write them, and, with bReset (a batch run resets once for all its accounts), the
        // per-run state, the folder index and the upload state in ConstantsDll, which outlives a
        // run, as bkThreadTab4Next_DoWorkSO resets them.
        private void BeginRun(bool bReset)
        {
            try
            {
                LogDll.WriteLog(ConstantsDll.FIVE);
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.SEVEN + DateTime.Now.ToString());
                LogDll.WriteLog(ConstantsDll.SIX);
                LogDll.WriteLog(ConstantsDll.FOUR);
                LogDll.WriteLog(ConstantsDll.THREE + Constants.exporter.GetExportTypeString(iExportType));
                LogDll.WriteLog(ConstantsDll.FOUR);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.001");
            }
            if (bReset)
            {
                ThreadInitializaion();
                ConstantsDll.iFileIndexForProgress = 0;
                ConstantsDll.iLastUpload = 0;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = 0;
                bIsThreadRunning = false;
                iForIndex = 0;
                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
            }
            iCurThreadCount = 0;
            folderInfo_Write = null;
            mboxrdStorageWriter = null;
            writeStream = null;
            ConstantsDll.strDestRoot = strDestFilePathTab3;
        }

        // The end of a run: the completion flag first, then the completion procedure and the start
        // button on the main thread.
        private void EndRun()
        {
            bMainThreadComplete = true;
            this.BeginInvokeOnMainThread(() =>
            {
                MainThreadCompleteProc();
            });
            this.BeginInvokeOnMainThread(() =>
            {
                EnableStartBackupButton();
            });
        }

        // Empty entries for a folder that is not exported, so the per-folder lists stay aligned.
        // InsertFolderListEntries also fills some per-type lists that this run does not use, which can throw once
        // they are shorter than iForIndex; the count and status entries come first.
        private void SkipFolderEntries()
        {
            try
            {
                Constants.exporter.InsertFolderListEntries(iForIndex, iExportType);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.023");
            }
            if (iExportType == 8 && Constants.exporter.inputListFinTBFileInfo.Count == iForIndex)
            {
                Constants.exporter.inputListFinTBFileInfo.Add(null);
            }
            if (iExportType == 9 && Constants.exporter.inputListFinOLMFolderInfo.Count == iForIndex)
            {
                Constants.exporter.inputListFinOLMFolderInfo.Add("");
            }
        }

        // The start of a folder: the per-folder lists (the addresses seen, as in
        // bkThreadTab4Next_DoWorkSO) and state start again, and strFolder is named strDestName in
        // the report and the destination. A folder with nothing to export is skipped (false).
        private bool StartFolder(string strFolder, string strDestName)
        {
            Constants.exporter.FromListF.Clear();
            Constants.exporter.ToListF.Clear();
            Constants.exporter.CcListF.Clear();
            Constants.exporter.BccListF.Clear();
            Constants.exporter.BodyList.Clear();
            Constants.exporter.BodyListF.Clear();
            ConstantsDll.iFileIndexForProgress = 0;
            FailedList.Clear();
            curFolder = strFolder;
            curFolderList.Insert(iForIndex, strDestName);
            if (Constants.exporter.TotEMailsPerFolderCountList[iForIndex] == 0)
            {
                SkipFolder();
                return false;
            }
            this.BeginInvokeOnMainThread(() =>
            {
                ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
            });
            return true;
        }

        // A folder with nothing to export: its empty entries and its lines in the saving log, then
        // the next folder.
        private void SkipFolder()
        {
            SkipFolderEntries();
            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
            LogDll.WriteLog(ConstantsDll.FOURNINE);
            LogDll.WriteLog(ConstantsDll.FIFTY);
            LogDll.WriteLog(ConstantsDll.FIVEONE);
            LogDll.WriteLog(ConstantsDll.FOUR);
            iTotFoldersSkippedCount++;
            iFileCountForDispaly++;
            iForIndex++;
        }

        // A folder whose target cannot be made keeps its place in every per-folder list and is
        // marked failed; then the next folder.
        private void FailFolder()
        {
            SkipFolderEntries();
            Constants.exporter.ExportedStatusList[iForIndex] = ConstantsDll.SEVENNINE;
            LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[iForIndex]);
            LogDll.WriteLog(ConstantsDll.EIGHTNINE);
            LogDll.WriteLog(ConstantsDll.NINETY);
            LogDll.WriteLog(ConstantsDll.FOUR);
            this.BeginInvokeOnMainThread(() =>
            {
                UpdateExportStatus();
            });
            iFileCountForDispaly++;
            iForIndex++;
        }

        // The folder's entries at iForIndex in the per-folder lists, once its target exists: what
        // the set-up made for the export type, zero counts and the pending status. The per-folder
        // state starts again.
        private void BeginFolder()
        {
            iFileCountForDispaly++;
            iCurConvertedEMailsPerFolder = 0;
            if (iExportType == 0)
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
            Constants.exporter.ConvertedEMailsPerFolderCountList.Insert(iForIndex, 0);
            Constants.exporter.DeletedAttPerFolderCountList.Insert(iForIndex, 0);
            Constants.exporter.FailedEMailsPerFolderCountList.Insert(iForIndex, 0);
            Constants.exporter.ExportedStatusList.Insert(iForIndex, ConstantsDll.FOURTWO);
            iTotalMessages = 0;
            num = 0;
            iFlag1 = 0;
            this.BeginInvokeOnMainThread(() =>
            {
                UpdateExportStatus();
            });
        }

        /// <summary>
        /// The end of a folder: the per-folder mbox files are closed, the folder gets its final
        /// status (SEVENEIGHT when stopped, SEVENNINE when its listing failed, SEVENFIVE otherwise)
        /// and its share of the progress bar, and its lines go into the saving log: the number of
        /// messages read (none when iMsgNo is negative), the counts, the numbers of the messages
        /// that failed, and for deletion and extraction nCount. Then the next folder.
        /// </summary>
        private void EndFolder(int iMsgNo, List<int> lFailed, int nCount)
        {
            try
            {
                if (iExportType == 4 && mboxrdStorageWriter != null)
                {
                    mboxrdStorageWriter.Dispose();
                }
                if (iExportType == 8 && mboxrdStorageWriterTB != null)
                {
                    mboxrdStorageWriterTB.Dispose();
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.007");
            }

            if (StopFlag)
            {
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
            Progress = ProgressValue * (iForIndex + 1);
            this.BeginInvokeOnMainThread(() =>
            {
                UpdateProgressBar();
                UpdateExportStatus();
            });

            LogDll.WriteLog(ConstantsDll.FOUREIGHT + curFolderList[iForIndex]);
            if (iMsgNo >= 0)
            {
                LogDll.WriteLog(ConstantsDll.EIGHTY + iMsgNo.ToString());
            }
            if (iExportType == 24 || iExportType == 25)
            {
                LogDll.WriteLog(ConstantsDll.EIGHTONE + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
            }
            else
            {
                LogDll.WriteLog(ConstantsDll.EIGHTTWO + Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
            }
            LogDll.WriteLog(ConstantsDll.EIGHTTHREE + Constants.exporter.FailedEMailsPerFolderCountList[iForIndex].ToString());
            if (lFailed.Count > 0)
            {
                LogDll.WriteLog(ConstantsDll.EIGHTFOUR + string.Join(", ", lFailed));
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

            iCurMsgFilesCount++;
            iForIndex++;
        }

        // Counts one item of folder index as converted or as failed and refreshes the status table.
        private void CountItem(int index, bool bConverted)
        {
            try
            {
                if (bConverted)
                {
                    Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                    iTotConvertedEmailsCount++;
                }
                else
                {
                    Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                    iTotFailedEmailsCount++;
                }
                this.BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.024");
            }
        }

        // Intermediate progress after item n of folder index: index whole folders plus n items'
        // share of one folder.
        private void ProgressItem(int index, int n)
        {
            try
            {
                if (Constants.exporter.TotEMailsPerFolderCountList[index] > 0)
                {
                    IntermediateProgress = (index * ProgressValue) + (n * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[index]));
                    this.BeginInvokeOnMainThread(() =>
                    {
                        UpdateIntermediateProgressBar();
                    });
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.025");
            }
        }

        // The IMAP destinations that this worker uploads to through objMailBeeDest.
        private bool IsImapDestType()
        {
            return iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 18 || iExportType == 19;
        }

        // Demo edition: 20 attachments or addresses for types 24 and 25, 25 items otherwise.
        private bool TrialLimitReached()
        {
            if (strProductType != ConstantsDll.TWOFIVE)
            {
                return false;
            }
            if (iExportType == 24 || iExportType == 25)
            {
                return iTotAttDeletedCount >= 20;
            }
            // The cloud drives count an item when its upload callback runs, so the files saved
            // and not yet uploaded are counted here as well.
            if (iExportType == 20 || iExportType == 21)
            {
                return iTotSavedForCloudCount >= 25;
            }
            return iTotConvertedEmailsCount >= 25;
        }

        // With a language chosen, each segment of a folder path is translated through
        // ReturnLanguageText; a segment without a translation keeps its text.
        private string TranslateFolderPath(string strPath)
        {
            if (!ChangeLangFlag || selectedLang == ConstantsDll.NINEONE)
            {
                return strPath;
            }
            string[] arrParts = strPath.Split(ConstantsDll.TEN);
            for (int j = 0; j < arrParts.Length; j++)
            {
                string strPart = arrParts[j];
                string strCPr1 = Constants.exporter.ReturnLanguageText(ref strPart, selectedLang);
                if (strCPr1.Length > 0)
                {
                    arrParts[j] = strCPr1;
                }
            }
            return string.Join(ConstantsDll.TEN, arrParts);
        }

        /// <summary>
        /// The per-folder set-up of bkThreadTab4Next_DoWorkSO for this worker's types: the PST
        /// folder, the mbox writer, the CSV file, the Thunderbird writer, the OLM directory, the
        /// destination IMAP folder (IMAPDestPath) or the folder's output directory. Returns false
        /// when the folder cannot be exported.
        /// </summary>
        private bool PrepareFolderTarget(string curFolder)
        {
            try
            {
                if (iExportType == 0)
                {
                    return Constants.exporter.GetOrCreatePstFolderPath(curFolder, ref folderInfo_Write) == 0;
                }
                if (iExportType == 4)
                {
                    string strFilePathTemp = string.Empty;
                    Constants.exporter.NameMboxFile(ref strFilePathTemp, curFolder, DFP);
                    // OpenMboxWriter returns 1 once the file and its writer are open.
                    return Constants.exporter.OpenMboxWriter(ref writeStream, strFilePathTemp, ref mboxrdStorageWriter) == 1;
                }
                if (iExportType == 7)
                {
                    Constants.exporter.PrepareCsvPaths(ref strCsvFileName, ref strCsvAttDir, curFolder, DFP);
                    Directory.CreateDirectory(Path.GetDirectoryName(strCsvFileName));
                    return true;
                }
                if (iExportType == 8)
                {
                    // Each level of the source path gets a ".sbd" directory for its children and a
                    // sibling mbox file; only the deepest level receives messages.
                    mboxrdStorageWriterTB = null;
                    string[] arrTemp = Constants.exporter.getSubDirInfo(curFolder);
                    string strParent = DFP;
                    for (int cnt = 0; arrTemp != null && cnt < arrTemp.Length; cnt++)
                    {
                        string strMboxFile = strParent + ConstantsDll.TEN + arrTemp[cnt];
                        strParent = strMboxFile + ConstantsDll.FOURTEEN;
                        Directory.CreateDirectory(strParent);
                        if (cnt == arrTemp.Length - 1)
                        {
                            return Constants.exporter.OpenMboxWriterForAppend(ref writeStreamTB, strMboxFile, ref mboxrdStorageWriterTB) == 1;
                        }
                        if (!File.Exists(strMboxFile))
                        {
                            File.Create(strMboxFile).Close();
                        }
                    }
                    return false;
                }
                if (iExportType == 9)
                {
                    string strTemp = DFP + ConstantsDll.THREEONE + curFolder;
                    string strTempTT = strTemp;
                    for (int i = 1; Directory.Exists(strTemp); i++)
                    {
                        strTemp = strTempTT + ConstantsDll.NINE + i.ToString();
                    }
                    Directory.CreateDirectory(strTemp);
                    OLMDestPath = strTemp;
                    return true;
                }
                if (IsImapDestType())
                {
                    return MakeImapDestFolder(curFolder);
                }
                if (iExportType == 24)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
                    });
                    return true;
                }
                if (iExportType == 25)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
                    });
                }
                Directory.CreateDirectory(DFP + ConstantsDll.TEN + curFolder);
                return true;
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.010");
                return false;
            }
        }

        /// <summary>
        /// Creates the destination folder for one source folder and sets IMAPDestPath, with the
        /// rules of bkThreadTab4Next_DoWorkSO: with bDF the source path itself (translated when a
        /// language is chosen, and for type 13 written with the destination's delimiter), falling
        /// back to a prefixed name when it cannot be made; otherwise a child of the run's parent
        /// folder DFP. Type 18 gets one flat name of at most 20 characters.
        /// </summary>
        private bool MakeImapDestFolder(string curFolder)
        {
            string strDelim = Constants.exporter.MailBeeDelimeterDest;
            string strTemp;
            if (bDF)
            {
                strTemp = TranslateFolderPath(curFolder);
                if (iExportType == 13)
                {
                    strTemp = strTemp.Replace(ConstantsDll.TEN, strDelim);
                }
            }
            else
            {
                string strFolderTemp = curFolder;
                if (curFolder.IndexOf(ConstantsDll.TWO) == 0)
                {
                    strFolderTemp = curFolder.Remove(0, ConstantsDll.TWO.Length);
                }
                // CreateIMAPFolderMailBee hands the parent back with SEP in front when the
                // destination keeps everything under the inbox (ind ONET), and puts SEP in front
                // again when it makes the child, so the child is built from the bare name.
                string strParent = DFP;
                if (ind == ConstantsDll.ONET && strParent.StartsWith(ConstantsDll.SEP))
                {
                    strParent = strParent.Substring(ConstantsDll.SEP.Length);
                }
                strTemp = strParent + strDelim + strFolderTemp;
            }

            if (iExportType == 18)
            {
                strTemp = strTemp.Replace(ConstantsDll.TEN, ConstantsDll.NINE);
                if (strTemp.Length > 20)
                {
                    strTemp = strTemp.Substring(0, 20);
                    for (int j = 1; ImapDestFolderExists(strTemp) && j < ConstantsDll.ONHUDL; j++)
                    {
                        strTemp = strTemp.Substring(0, 17) + ConstantsDll.NINE + j.ToString();
                    }
                }
                Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
            }
            else
            {
                string strTempZZ = strTemp;
                int iCreate = Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                if (bDF && !ImapDestFolderExists(strTemp))
                {
                    // A name the destination refuses (a reserved top-level name, say) is put
                    // under its prefix instead.
                    strTemp = (iExportType == 14 || iExportType == 15 ? ConstantsDll.THIRTY : ConstantsDll.TWONINE) + strTempZZ;
                    if (Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind) == 1)
                    {
                        strTemp = ConstantsDll.TWO + strTempZZ;
                        Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                    }
                }
                else if (!bDF && iCreate == 1)
                {
                    strTemp = ConstantsDll.TWO + strTempZZ;
                    Constants.exporter.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                }
            }
            IMAPDestPath = strTemp;
            return ImapDestFolderExists(strTemp);
        }

        private bool ImapDestFolderExists(string strFolder)
        {
            try
            {
                return objMailBeeDest.ExamineFolder(strFolder);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.011");
                return false;
            }
        }

        /// <summary>
        /// File formats (types 0-12): retry() holds the per-message export steps for a MailBee
        /// source, so it runs once over every message of the folder and once more over the ones
        /// that failed (NewFailedList). retry() treats each number as already counted as failed
        /// and moves one count from failed to converted per exported message (types 10 and 11
        /// only add the converted count), and it counts a message that fails again once more.
        /// The counts are squared after each pass, so each message ends counted once: converted,
        /// failed, or neither when the filter passed it over.
        /// </summary>
        private void ExportFolderThroughRetry(ref MailBee.ImapMail.Imap imapSrc, string curFolder, int messageCount)
        {
            int index = iForIndex;
            bool bMovesFailed = iExportType != 10 && iExportType != 11;
            FailedList.Clear();
            for (int i = 1; i <= messageCount; i++)
            {
                FailedList.Add(i);
            }
            int iConvertedBefore = Constants.exporter.ConvertedEMailsPerFolderCountList[index];
            retry(imapSrc, curFolder, 0);
            int iConverted = Constants.exporter.ConvertedEMailsPerFolderCountList[index] - iConvertedBefore;
            if (bMovesFailed)
            {
                Constants.exporter.FailedEMailsPerFolderCountList[index] += iConverted;
                iTotFailedEmailsCount += iConverted;
            }
            // retry() reconnects on a copy of the session and leaves this one closed.
            if (!imapSrc.IsConnected && !ReconnectSource(ref imapSrc, curFolder))
            {
                iFlag1 = 2;
                return;
            }
            if (NewFailedList.Count == 0 || StopFlag)
            {
                return;
            }

            FailedList.Clear();
            FailedList.AddRange(NewFailedList);
            iConvertedBefore = Constants.exporter.ConvertedEMailsPerFolderCountList[index];
            // The OLM file numbers go on after those of the first pass.
            retry(imapSrc, curFolder, messageCount + 1);
            iConverted = Constants.exporter.ConvertedEMailsPerFolderCountList[index] - iConvertedBefore;
            int iRecount = NewFailedList.Count + (bMovesFailed ? 0 : iConverted);
            Constants.exporter.FailedEMailsPerFolderCountList[index] -= iRecount;
            iTotFailedEmailsCount -= iRecount;
            if (!imapSrc.IsConnected)
            {
                ReconnectSource(ref imapSrc, curFolder);
            }
            this.BeginInvokeOnMainThread(() =>
            {
                UpdateExportStatus();
            });
        }

        // Signs in to the source again and selects the folder. The old session is dropped; a
        // failed login leaves imapSrc null, a folder that cannot be selected leaves it signed in.
        private bool ReconnectSource(ref MailBee.ImapMail.Imap imapSrc, string curFolder)
        {
            try
            {
                if (imapSrc != null)
                {
                    imapSrc.Disconnect();
                }
            }
            catch
            {
            }
            imapSrc = null;
            try
            {
                if (Constants.exporter.Tab1NextThread_LoginForLib2(ref imapSrc, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource) != 1)
                {
                    imapSrc = null;
                    return false;
                }
                LogDll.WriteErrorLog("Server Connected again");
                return imapSrc.SelectFolder(curFolder);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.012");
                return false;
            }
        }

        /// <summary>
        /// One message of an IMAP destination, cloud, attachment-deletion or address job: it is
        /// downloaded by its sequence number, read into Aspose.Email for the filter and the
        /// writers, and handed to the step for iExportType. Returns false only when the source
        /// session is lost and cannot be brought back.
        /// </summary>
        private bool ExportMessage(ref MailBee.ImapMail.Imap imapSrc, string curFolder, int i, string strTempDFP, ref int nCount)
        {
            int index = iForIndex;
            MailBee.Mime.MailMessage msg = null;
            MailMessage mailMessage = null;
            try
            {
                msg = imapSrc.DownloadEntireMessage(i, false);
                MemoryStream memStrm = new MemoryStream();
                msg.SaveMessage(memStrm);
                memStrm.Position = 0;
                mailMessage = MailMessage.Load(memStrm);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.013");
                LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + curFolder);
                FailedList.Add(i);
                CountItem(index, false);
                return (imapSrc != null && imapSrc.IsConnected) || ReconnectSource(ref imapSrc, curFolder);
            }
            if (msg == null || mailMessage == null)
            {
                FailedList.Add(i);
                CountItem(index, false);
                return true;
            }
            if (T3C1 && !Constants.exporter.CheckMessageSave(mailMessage, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType))
            {
                return true;
            }
            ConstantsDll.iFileIndexForProgress++;
            try
            {
                if (IsImapDestType())
                {
                    if (!Constants.exporter.TwoFive(mailMessage))
                    {
                        FailedList.Add(i);
                        CountItem(index, false);
                        return true;
                    }
                    string strFlags = "";
                    DateTime dtDate = DateTime.MinValue;
                    GetSourceFlags(imapSrc, i, msg, ref strFlags, ref dtDate);
                    UploadToImapDest(msg, mailMessage, strFlags, dtDate, index, i);
                }
                else if (iExportType == 20 || iExportType == 21)
                {
                    SaveForCloud(mailMessage, index);
                }
                else if (iExportType == 24)
                {
                    RemoveAttachments(imapSrc, curFolder, i, msg, mailMessage, index, ref nCount);
                }
                else if (iExportType == 25)
                {
                    ExtractAddresses(mailMessage, index, strTempDFP, ref nCount);
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.014");
                FailedList.Add(i);
                CountItem(index, false);
            }
            return true;
        }

        // The source message's system flags (without \Deleted) and its server date, for an
        // upload that keeps them. The header date stands in when the server gives none.
        private void GetSourceFlags(MailBee.ImapMail.Imap imapSrc, int i, MailBee.Mime.MailMessage msg, ref string strFlags, ref DateTime dtDate)
        {
            strFlags = "";
            dtDate = msg.Date;
            try
            {
                EnvelopeCollection envelopes = imapSrc.DownloadEnvelopes(i.ToString(), false, EnvelopeParts.Flags | EnvelopeParts.InternalDate, 0);
                if (envelopes != null && envelopes.Count > 0)
                {
                    strFlags = MessageFlagSet.SystemFlagsToString(envelopes[0].Flags.SystemFlags & ~SystemMessageFlags.Deleted);
                    if (envelopes[0].DateReceived != DateTime.MinValue)
                    {
                        dtDate = envelopes[0].DateReceived;
                    }
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.015");
            }
        }

        /// <summary>
        /// Types 13-19: appends message number iMsgNo to IMAPDestPath on objMailBeeDest with the
        /// flags and date given. Up to three tries, signing in to the destination again when the
        /// session dropped; after that the message is kept as EML under
        /// ~/PRODUCTROOTDIR/PRODUCTNAMEDIR/IMAPDestPath and counted as failed.
        /// </summary>
        private void UploadToImapDest(MailBee.Mime.MailMessage msg, MailMessage mailMessage, string strFlags, DateTime dtDate, int index, int iMsgNo)
        {
            for (int iCur = 0; ; iCur++)
            {
                if (SkipFile)
                {
                    StopFlag = true;
                }
                try
                {
                    objMailBeeDest.UploadMessage(msg, IMAPDestPath, strFlags, dtDate);
                    CountItem(index, true);
                    return;
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.016");
                    if (iCur >= 2)
                    {
                        break;
                    }
                    if (objMailBeeDest == null || !objMailBeeDest.IsConnected)
                    {
                        try
                        {
                            objMailBeeDest.Disconnect();
                        }
                        catch
                        {
                        }
                        objMailBeeDest = null;
                        Tab2MailBeeLogin();
                    }
                }
            }
            try
            {
                string strFailDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;
                Directory.CreateDirectory(strFailDir);
                string strSubjectName = ToFileNamePart(mailMessage.Subject);
                string strMessageFilePath = strFailDir + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                for (int j = 1; File.Exists(strMessageFilePath); j++)
                {
                    strMessageFilePath = strFailDir + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + j.ToString() + ConstantsDll.FIVETHREE;
                }
                mailMessage.Save(strMessageFilePath, SaveOptions.DefaultEml);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.017");
            }
            FailedList.Add(iMsgNo);
            CountItem(index, false);
        }

        /// <summary>
        /// Types 20 and 21: the message is written as EML under DFP by NameEmlFile/SaveEmlOrEmlx, and every
        /// 10 files a Dropbox or Google Drive upload thread takes the batch. The converted count
        /// comes from the upload callbacks.
        /// </summary>
        private void SaveForCloud(MailMessage mailMessage, int index)
        {
            if (T3C2 && T3C22)
            {
                mailMessage.Body = "";
                mailMessage.HtmlBody = "";
                mailMessage.Attachments.Clear();
                mailMessage.LinkedResources.Clear();
            }
            string strName;
            try
            {
                MapiMessage mapi = MapiMessage.FromMailMessage(mailMessage, MapiConversionOptions.UnicodeFormat);
                strName = Constants.exporter.GetSavingName(mapi, mailMessage, Constants.exporter.ConvertedEMailsPerFolderCountList[index], SelectedNamingCon);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.018");
                strName = iCurConvertedEMailsPerFolder.ToString();
            }
            string strFilePathTemp1 = string.Empty;
            string strTempFileName1 = string.Empty;
            Constants.exporter.NameEmlFile(ref strFilePathTemp1, DFP, curFolderList[index], strName, index, ref strTempFileName1, iExportType);
            Constants.exporter.SaveEmlOrEmlx(iExportType, ref mailMessage, strFilePathTemp1, strTempFileName1);
            iTotSavedForCloudCount++;
            iUploadCount++;
            if (iUploadCount >= 10 && bIsThreadRunning == false)
            {
                ConstantsDll.lUploadFiles.Clear();
                ConstantsDll.iLastUpload = 0;
                foreach (string file in Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                {
                    ConstantsDll.lUploadFiles.Add(file);
                }
                bIsThreadRunning = true;
                Thread thread1 = iExportType == 20 ? new Thread(ThreadDPUpload) : new Thread(ThreadGDUpload);
                thread1.Start();
                iUploadCount = 0;
            }
        }

        // Last cloud pass for a folder, as in bkThreadTab4Next_DoWorkSO: waits for the batch
        // thread, uploads what is left, then gives the uploaded files (marked ".upload") their
        // names back, or removes the local copy when none is there.
        private void FinishCloudUpload()
        {
            try
            {
                for (int iOF = 0; bIsThreadRunning && iOF <= ConstantsDll.ONTHDL; iOF++)
                {
                    Thread.Sleep(ConstantsDll.FIHUDL);
                }
                // The files not taken by a batch yet go with this last one.
                ConstantsDll.lUploadFiles.Clear();
                foreach (string file in Directory.EnumerateFiles(DFP, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories))
                {
                    ConstantsDll.lUploadFiles.Add(file);
                }
                ConstantsDll.iLastUpload = 1;
                if (iExportType == 20)
                {
                    DropBoxImplDll.StartDropBoxSaving();
                }
                else
                {
                    GoogleDriveAPIV3Dll.upload();
                }
                Constants.nSObject = this;
                int iFileCountTemp = 0;
                foreach (string file22 in Directory.EnumerateFiles(ConstantsDll.PathForDropBox, ConstantsDll.SEVENSEVEN))
                {
                    File.Move(file22, file22.Remove(file22.Length - 7));
                    iFileCountTemp++;
                }
                if (iFileCountTemp == 0)
                {
                    Directory.Delete(ConstantsDll.PathForDropBox, true);
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.019");
            }
        }

        /// <summary>
        /// Type 24 on an IMAP source: the attachments that the filter picks are taken out of the
        /// message (TakeOutAttachments), and the stripped copy replaces the original in the same
        /// folder with the original's flags and date. The original is marked deleted and expunged
        /// at the end of the folder. A message with nothing to remove is left as it is.
        /// </summary>
        private void RemoveAttachments(MailBee.ImapMail.Imap imapSrc, string curFolder, int i, MailBee.Mime.MailMessage msg, MailMessage mailMessage, int index, ref int nCount)
        {
            int iDeleted = TakeOutAttachments(mailMessage, index);
            if (iDeleted == 0)
            {
                return;
            }
            MemoryStream memStrm = new MemoryStream();
            mailMessage.Save(memStrm, SaveOptions.DefaultEml);
            MailBee.Mime.MailMessage msgStripped = new MailBee.Mime.MailMessage();
            msgStripped.LoadMessage(memStrm.ToArray());
            string strFlags = "";
            DateTime dtDate = DateTime.MinValue;
            GetSourceFlags(imapSrc, i, msg, ref strFlags, ref dtDate);
            // The copy goes in first, so a failed upload leaves the original untouched.
            imapSrc.UploadMessage(msgStripped, curFolder, strFlags, dtDate);
            imapSrc.DeleteMessages(i.ToString(), false);

            CountDeleted(index, iDeleted, ref nCount);
        }

        /// <summary>
        /// Type 24: takes out of the message the attachments that the filter picks (extension
        /// list, size; inline parts always stay), up to the Demo edition's 20, each saved first
        /// with SaveGraphAttachmentToFolder under the folder's name when bFilter8 is set. Returns how many were taken
        /// out; the caller puts the message back in place of the original.
        /// </summary>
        private int TakeOutAttachments(MailMessage mailMessage, int index)
        {
            List<Attachment> lDeleteAtt = new List<Attachment>();
            foreach (Attachment att in mailMessage.Attachments)
            {
                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount + lDeleteAtt.Count >= 20)
                {
                    break;
                }
                if (att.ContentDisposition.Inline)
                {
                    continue;
                }
                bool boolANo = true;
                bool boolExtFlag = true;
                string strExt = string.Empty;
                int iTT = att.Name.LastIndexOf(".");
                if (iTT != -1)
                {
                    strExt = att.Name.Substring(iTT + 1);
                }
                if (att.ContentType.MediaType == ConstantsDll.SIXONE)
                {
                    strExt = ConstantsDll.SIXTWO.TrimStart('.');
                }
                MemoryStream attData = new MemoryStream();
                att.ContentStream.CopyTo(attData);
                if (bFilter5)
                {
                    if (bFilter6)
                    {
                        // The list may hold ".doc" or "doc"; both mean the same extension.
                        boolExtFlag = FilterExt.Exists(x => string.Equals(x.TrimStart('.'), strExt, StringComparison.OrdinalIgnoreCase));
                    }
                    if (bFilter7)
                    {
                        try
                        {
                            boolANo = false;
                            boolANo = Constants.exporter.AttachmentIsLargerThan((int)attData.Length, dTab3AttSizeCheckDouble1);
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.020");
                        }
                    }
                    if (bFilter8 && boolExtFlag && boolANo)
                    {
                        Microsoft.Graph.Models.FileAttachment fileAtt = new Microsoft.Graph.Models.FileAttachment { Name = att.Name, ContentBytes = attData.ToArray() };
                        Constants.exporter.SaveGraphAttachmentToFolder(DFP, curFolderList[index], att.Name, fileAtt);
                    }
                }
                if (boolANo && boolExtFlag)
                {
                    lDeleteAtt.Add(att);
                }
            }
            foreach (Attachment att in lDeleteAtt)
            {
                mailMessage.Attachments.Remove(att);
            }
            return lDeleteAtt.Count;
        }

        // Counts the attachments deleted from one message of folder index, and the message.
        private void CountDeleted(int index, int iDeleted, ref int nCount)
        {
            nCount += iDeleted;
            iTotAttDeletedCount += iDeleted;
            Constants.exporter.DeletedAttPerFolderCountList[index] = nCount;
            CountItem(index, true);
        }

        /// <summary>
        /// Type 25: writes the From, To, Cc, Bcc and body addresses of the message, each address
        /// once, either all into one CSV (iSingleCsv 1) or into the folder's From/To/Cc/Bcc/Body
        /// CSVs under the run root. With iExtractAttFlag 1 only messages with attachments count.
        /// </summary>
        private void ExtractAddresses(MailMessage mailMessage, int index, string strTempDFP, ref int nCount)
        {
            if (iExtractAttFlag == 1 && (mailMessage.Attachments == null || mailMessage.Attachments.Count <= 0))
            {
                return;
            }
            CountItem(index, true);

            List<MailAddress> lFrom = new List<MailAddress>();
            if (mailMessage.From != null)
            {
                lFrom.Add(mailMessage.From);
            }
            nCount += WriteAddresses(lFrom, "From.csv", Constants.exporter.FromListF, Constants.exporter.FindFileInFromFList, index, strTempDFP);
            nCount += WriteAddresses(mailMessage.To, "To.csv", Constants.exporter.ToListF, Constants.exporter.FindFileInToFList, index, strTempDFP);
            nCount += WriteAddresses(mailMessage.CC, "Cc.csv", Constants.exporter.CcListF, Constants.exporter.FindFileInCcFList, index, strTempDFP);
            nCount += WriteAddresses(mailMessage.Bcc, "Bcc.csv", Constants.exporter.BccListF, Constants.exporter.FindFileInBccFList, index, strTempDFP);

            Constants.exporter.BodyList.Clear();
            Constants.exporter.GetEmailFromMessageBody(mailMessage.Body);
            foreach (string strTemp in new List<string>(Constants.exporter.BodyList))
            {
                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                {
                    break;
                }
                try
                {
                    if (iSingleCsv == 1)
                    {
                        if (IsAddressNew(strTemp))
                        {
                            Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, (MailAddress)strTemp);
                            nCount++;
                            iTotAttDeletedCount++;
                            Constants.exporter.BodyListF.Add(strTemp);
                        }
                    }
                    else if (Constants.exporter.FindFileInBodyFList(strTemp) == false)
                    {
                        Constants.exporter.writeEmailAddrFromBody(strTempDFP + ConstantsDll.TEN + curFolderList[index], "Body.csv", strTemp);
                        nCount++;
                        iTotAttDeletedCount++;
                        Constants.exporter.BodyListF.Add(strTemp);
                    }
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.021");
                }
            }
            Constants.exporter.DeletedAttPerFolderCountList[index] = nCount;
            this.BeginInvokeOnMainThread(() =>
            {
                UpdateExportStatus();
            });
        }

        // In the single CSV an address is new only when none of the five seen-lists holds it.
        private bool IsAddressNew(string strAddress)
        {
            return Constants.exporter.FindFileInFromFList(strAddress) == false && Constants.exporter.FindFileInToFList(strAddress) == false &&
                Constants.exporter.FindFileInCcFList(strAddress) == false && Constants.exporter.FindFileInBccFList(strAddress) == false &&
                Constants.exporter.FindFileInBodyFList(strAddress) == false;
        }

        // Writes the addresses of one header field that are not yet written; returns how many.
        private int WriteAddresses(IEnumerable<MailAddress> addresses, string strFieldFile, List<string> lSeen, Func<string, bool> findInFieldList, int index, string strTempDFP)
        {
            int iWritten = 0;
            if (addresses == null)
            {
                return 0;
            }
            foreach (MailAddress t in addresses)
            {
                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                {
                    break;
                }
                try
                {
                    string strAddress = t.Address;
                    bool bNew = iSingleCsv == 1 ? IsAddressNew(strAddress) : findInFieldList(strAddress) == false;
                    if (!bNew)
                    {
                        continue;
                    }
                    if (iSingleCsv == 1)
                    {
                        Constants.exporter.writeEmailAddr(filePathExportEmail, fileNameExportEmail, t);
                    }
                    else
                    {
                        Constants.exporter.writeEmailAddr(strTempDFP + ConstantsDll.TEN + curFolderList[index], strFieldFile, t);
                    }
                    iWritten++;
                    iTotAttDeletedCount++;
                    lSeen.Add(strAddress);
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.DW.022");
                }
            }
            return iWritten;
        }
    }
}
