using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;

using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using MailBee.ImapMail;

using iText.Kernel.Pdf;
using iText.Html2pdf;
using iText.Kernel.Pdf.Filespec;

using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Background-worker body for an Office 365, Exchange Server or Hosted Exchange (EWS)
        /// source, to every destination the start button sends there: the file formats (0-12), an
        /// IMAP account (13-15, 18, 19, signed in before as objMailBeeDest), another EWS mailbox
        /// (16, 22, 26, signed in before as Client), Dropbox and Google Drive (20, 21), deleting
        /// attachments in the source mailbox (24) and extracting addresses (25). Per-folder
        /// counters live in lists indexed by iForIndex, as in the other workers. Screen changes go
        /// through BeginInvokeOnMainThread.
        /// </summary>
        void bkThreadTab4Next_DoWorkSourceOffice365(object sender, DoWorkEventArgs eArgs)
        {
            WriteRunBanner();
            try
            {
                string strExportType = Constants.class1Obj.GetExportTypeString(iExportType);
                LogDll.WriteLog(ConstantsDll.THREE + strExportType);
                LogDll.WriteLog(ConstantsDll.FOUR);

                ThreadInitializaion();
                // Upload state in ConstantsDll outlives a run, so it is reset here.
                ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                ConstantsDll.iLastUpload = ConstantsDll.ZEDL;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = ConstantsDll.ZEDL;
                bIsThreadRunning = false;
                folderInfo_Write = null;
                mboxrdStorageWriter = null;
                writeStream = null;
                ConstantsDll.strDestRoot = strDestFilePathTab3;
                string[] arrayDateTime = DateTime.Now.GetDateTimeFormats();
                string strNow = arrayDateTime[16];

                // The source is signed in again with the details kept by the login (Tab1E_Login),
                // as bkThreadTab4Next_DoWorkSourceOffice365TO does.
                IEWSClient ewsClientSource = null;
                try
                {
                    if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                    {
                        ewsClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    }
                    else if (credentialsSource != null)
                    {
                        ewsClientSource = EWSClient.GetEWSClient(strOffice365URINameSource, credentialsSource);
                    }
                    else
                    {
                        ewsClientSource = EWSClient.GetEWSClient(strOffice365URIName, Tab1SourceEmail, Tab1SourcePass);
                    }
                    mailboxInfoSource = ewsClientSource.GetMailboxInfo();
                }
                catch (Exception ex)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErr + " in VC.5.002");
                    Connection1AlertResponse = ConstantsDll.ZEDL;
                    BeginInvokeOnMainThread(delegate
                    {
                        Connection1Alert1();
                    });
                    BeginInvokeOnMainThread(delegate
                    {
                        OnExportCompleteInCaseOfError();
                    });
                    return;
                }

                // PST (type 0): one PST file per run. Every folder starts again from its root.
                PersonalStorage Write = null;
                FolderInfo folderInfo_ReadTemp = null;
                if (iExportType == 0)
                {
                    // The stamp can hold the culture's date separator "/", which may not stand in
                    // a file name.
                    string strPSTName = ToFileNamePart(strNow);
                    string strPSTFilePath = DFP + ConstantsDll.TEN + strPSTName + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.ELEVEN;
                    int i = 1;
                    while (File.Exists(strPSTFilePath))
                    {
                        strPSTFilePath = DFP + ConstantsDll.TEN + strPSTName + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + i.ToString() + ConstantsDll.ELEVEN;
                        i++;
                    }
                    Constants.class1Obj.Thirteen(ref Write, strPSTFilePath, ref folderInfo_Write, strNow);
                    if (folderInfo_Write == null)
                    {
                        BeginInvokeOnMainThread(delegate
                        {
                            OnExportCompleteInCaseOfError();
                        });
                        return;
                    }
                    folderInfo_ReadTemp = folderInfo_Write;
                }

                // Thunderbird (type 8): the run goes into the local profile when one is found, or
                // into DFP. flag12 set means the folders are built under DFP.
                flag12 = 0;
                if (iExportType == 8)
                {
                    string strThunderBirdPath = Constants.class1Obj.FindThunderbirdPath();
                    if (strThunderBirdPath == ConstantsDll.TWOTHREE || strThunderBirdPath.Length <= 0)
                    {
                        strThunderBirdPath = DFP;
                    }
                    try
                    {
                        TBPP = strThunderBirdPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow + ConstantsDll.FOURTEEN;
                        Directory.CreateDirectory(TBPP);
                        // The run root's own (empty) mbox file sits beside its .sbd directory.
                        File.Create(strThunderBirdPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow).Close();
                        strDestFilePathForDisplay = TBPP;
                        DFP = TBPP;
                    }
                    catch (Exception ex)
                    {
                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErr + " in VC.5.003");
                        flag12 = 1;
                    }
                }

                // IMAP destinations: without the default-folder option every folder goes under one
                // new parent folder named from the product and the time.
                bool bIMAPDest = iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 18 || iExportType == 19;
                bool bEWSDest = iExportType == 16 || iExportType == 22 || iExportType == 26;
                if (bIMAPDest && !bDF)
                {
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                    try
                    {
                        if (Constants.class1Obj.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                        {
                            DFP = ConstantsDll.TWO + DFP;
                            Constants.class1Obj.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErr + " in VC.5.004");
                    }
                }

                // EWS destinations: the folders are made under the primary mailbox root, or under
                // the archive root, as bkThreadTab4Next_DoWorkOffice365 does.
                IEWSClient ews = Client;
                string necessaryPath = string.Empty;
                if (bEWSDest)
                {
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                    necessaryPath = bPMailBox ? mailboxInfo.RootUri : ConstantsDll.EIGHT;
                }

                iForIndex = 0;
                IntermediateProgress = 0;
                iCurMsgFilesCount = 0;
                iFileCountForDispaly = 0;
                iCurThreadCount = 0;
                BeginInvokeOnMainThread(delegate
                {
                    DisableStartBackupButton();
                });
                // The run root is kept, since type 25 writes its per-folder CSV files under it.
                string strTempDFP = DFP;
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strNow;
                Constants.class1Obj.FromListF.Clear();
                Constants.class1Obj.ToListF.Clear();
                Constants.class1Obj.CcListF.Clear();
                Constants.class1Obj.BccListF.Clear();
                Constants.class1Obj.BodyList.Clear();
                Constants.class1Obj.BodyListF.Clear();

                foreach (string strFNIN in Constants.class1Obj.inputListFin)
                {
                    Constants.class1Obj.FromListF.Clear();
                    Constants.class1Obj.ToListF.Clear();
                    Constants.class1Obj.CcListF.Clear();
                    Constants.class1Obj.BccListF.Clear();
                    Constants.class1Obj.BodyList.Clear();
                    Constants.class1Obj.BodyListF.Clear();
                    ConstantsDll.iFileIndexForProgress = 0;
                    FailedList.Clear();
                    int nCount = 0;
                    int iUIDCount = 0;

                    if (StopFlag)
                        break;
                    if (iExportType == 24 || iExportType == 25)
                    {
                        if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                            break;
                    }
                    else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                    {
                        break;
                    }

                    // In admin mode each folder can belong to another user, whose mailbox is
                    // impersonated; the user's address becomes the first level of the
                    // destination, so two users' folders of one name stay apart.
                    string strDestName = strFNIN;
                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                    {
                        ewsClientSource.ImpersonateUser(ItemChoice.SmtpAddress, Constants.class1Obj.inputListAEmail[iForIndex]);
                        mailboxInfoSource = ewsClientSource.GetMailboxInfo(Constants.class1Obj.inputListAEmail[iForIndex]);
                        strDestName = Constants.class1Obj.inputListAEmail[iForIndex] + ConstantsDll.TEN + strFNIN;
                    }
                    curFolder = strFNIN;
                    curFolderList.Insert(iForIndex, strDestName);

                    if (Constants.class1Obj.TotEMailsPerFolderCountList[iForIndex] == 0)
                    {
                        SkipFolderEntries();
                        LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.class1Obj.inputListFin[iForIndex]);
                        LogDll.WriteLog(ConstantsDll.FOURNINE);
                        LogDll.WriteLog(ConstantsDll.FIFTY);
                        LogDll.WriteLog(ConstantsDll.FIVEONE);
                        LogDll.WriteLog(ConstantsDll.FOUR);
                        iTotFoldersSkippedCount++;
                        iFileCountForDispaly++;
                        iForIndex++;
                        continue;
                    }

                    BeginInvokeOnMainThread(delegate
                    {
                        ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
                    });

                    // Per-folder set-up of the destination, the same steps as in
                    // bkThreadTab4Next_DoWorkSO.
                    folderInfo_Write = folderInfo_ReadTemp;
                    ExchangeFolderInfo rFolder = null;
                    try
                    {
                        if (iExportType == 0)
                        {
                            Constants.class1Obj.Two(strDestName, ref folderInfo_Write);
                        }
                        else if (iExportType == 4)
                        {
                            string strFilePathTemp = string.Empty;
                            mboxrdStorageWriter = null;
                            Constants.class1Obj.Fourteen(ref strFilePathTemp, strDestName, DFP);
                            // Fourteen only probes the name and removes its probe file, and
                            // Fifteen opens the file with Truncate, so the file is made here.
                            if (!File.Exists(strFilePathTemp))
                                File.Create(strFilePathTemp).Close();
                            Constants.class1Obj.Fifteen(ref writeStream, strFilePathTemp, ref mboxrdStorageWriter);
                        }
                        else if (iExportType == 7)
                        {
                            Constants.class1Obj.Sixteen(ref strCsvFileName, ref strCsvAttDir, strDestName, DFP);
                            // Sixteen makes only the attachment directory, not the CSV file's.
                            Directory.CreateDirectory(Path.GetDirectoryName(strCsvFileName));
                        }
                        else if (iExportType == 8)
                        {
                            // Each level gets a .sbd directory for its children and a sibling mbox
                            // file; only the deepest level gets an open writer.
                            mboxrdStorageWriterTB = null;
                            string strTemp1 = flag12 == 1 ? DFP : TBPP;
                            string[] arrTemp = Constants.class1Obj.getSubDirInfo(strDestName);
                            for (int cnt = 0; arrTemp != null && cnt < arrTemp.Length; cnt++)
                            {
                                string strTemp2 = strTemp1 + ConstantsDll.TEN + arrTemp[cnt];
                                strTemp1 = strTemp2 + ConstantsDll.FOURTEEN;
                                Directory.CreateDirectory(strTemp1);
                                if (cnt == arrTemp.Length - 1)
                                {
                                    Constants.class1Obj.Seventeen(ref writeStreamTB, strTemp2, ref mboxrdStorageWriterTB);
                                }
                                else if (!File.Exists(strTemp2))
                                {
                                    File.Create(strTemp2).Close();
                                }
                            }
                        }
                        else if (iExportType == 9)
                        {
                            string strTemp = DFP + ConstantsDll.THREEONE + strDestName;
                            string strTempTT = strTemp;
                            int i = 1;
                            while (Directory.Exists(strTemp))
                            {
                                strTemp = strTempTT + ConstantsDll.NINE + i.ToString();
                                i++;
                            }
                            Directory.CreateDirectory(strTemp);
                            OLMDestPath = strTemp;
                        }
                        else if (bIMAPDest)
                        {
                            string strTemp = strDestName;
                            if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                            {
                                strTemp = TranslateFolderPathSourceOffice365(strTemp);
                            }
                            strTemp = strTemp.Replace(ConstantsDll.TEN, Constants.class1Obj.MailBeeDelimeterDest);
                            if (!bDF)
                            {
                                // With ind ONET, CreateIMAPFolderMailBee handed DFP back with SEP
                                // in front and puts SEP in front again, so the bare parent is used.
                                string strParent = DFP;
                                if (ind == ConstantsDll.ONET && strParent.StartsWith(ConstantsDll.SEP))
                                    strParent = strParent.Substring(ConstantsDll.SEP.Length);
                                strTemp = strParent + Constants.class1Obj.MailBeeDelimeterDest + strTemp;
                            }
                            if (Constants.class1Obj.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind) == 1)
                            {
                                strTemp = ConstantsDll.TWO + strTemp;
                                Constants.class1Obj.CreateIMAPFolderMailBee(ref strTemp, objMailBeeDest, ind);
                            }
                            IMAPDestPath = strTemp;
                        }
                        else if (bEWSDest)
                        {
                            string strDestFolder = strDestName;
                            if (ChangeLangFlag && selectedLang != ConstantsDll.NINEONE)
                            {
                                strDestFolder = TranslateFolderPathSourceOffice365(strDestFolder);
                            }
                            if (!bDF)
                            {
                                strDestFolder = DFP + ConstantsDll.TEN + strDestFolder;
                            }
                            rFolder = new ExchangeFolderInfo();
                            if (Constants.class1Obj.CreateEWSFolder(ref ews, strDestFolder, necessaryPath, ref rFolder) != 0)
                            {
                                Constants.class1Obj.CreateEWSFolder(ref ews, strDestFolder, necessaryPath, ref rFolder);
                            }
                            IMAPDestPath = strDestFolder;
                        }
                        else if (iExportType == 24)
                        {
                            BeginInvokeOnMainThread(delegate
                            {
                                ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
                            });
                        }
                        else if (iExportType == 25)
                        {
                            BeginInvokeOnMainThread(delegate
                            {
                                ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
                            });
                            Directory.CreateDirectory(DFP + ConstantsDll.TEN + strDestName);
                        }
                        else
                        {
                            Directory.CreateDirectory(DFP + ConstantsDll.TEN + strDestName);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErr + " in VC.5.005");
                    }

                    iFileCountForDispaly++;
                    iCurConvertedEMailsPerFolder = 0;
                    InsertFolderEntries();
                    BeginInvokeOnMainThread(delegate
                    {
                        UpdateExportStatus();
                    });
                    iFlag1 = 0;

                    // The display path is resolved one level at a time from the mailbox root, or
                    // from the archive root for archive folders. The whole listing is read before
                    // any item is handled, so replacing messages (type 24) cannot move the pages.
                    // Archive folders are listed as ConstantsDll.NINEEIGHT + path.
                    string strMailboxUri = mailboxInfoSource.RootUri;
                    string strSourcePath = strFNIN;
                    if (Constants.class1Obj.inputListFinArchFlag[iForIndex] == 1)
                    {
                        strMailboxUri = ConstantsDll.EIGHT;
                        if (strSourcePath.StartsWith(ConstantsDll.NINEEIGHT))
                            strSourcePath = strSourcePath.Substring(ConstantsDll.NINEEIGHT.Length);
                    }
                    List<ExchangeMessageInfo> listItems = new List<ExchangeMessageInfo>();
                    try
                    {
                        foreach (string strLevel in strSourcePath.Split('/'))
                        {
                            ExchangeFolderInfo subFolderInfo;
                            if (ewsClientSource.FolderExists(strMailboxUri, strLevel, out subFolderInfo) == false)
                            {
                                throw new DirectoryNotFoundException(strFNIN);
                            }
                            strMailboxUri = subFolderInfo.Uri;
                        }
                        ExchangeMessagePageInfo exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, 30);
                        while (exchangeMessagePageInfo != null)
                        {
                            listItems.AddRange(exchangeMessagePageInfo.Items);
                            if (exchangeMessagePageInfo.NextPage == null)
                                break;
                            exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                        }
                    }
                    catch (Exception ex)
                    {
                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErr + " in VC.5.006");
                        iFlag1 = 2;
                    }

                    foreach (ExchangeMessageInfo emailInfoObj in listItems)
                    {
                        if (StopFlag)
                            break;
                        if (iExportType == 24 || iExportType == 25)
                        {
                            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                                break;
                        }
                        else if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25)
                        {
                            break;
                        }
                        iUIDCount++;
                        // Tasks are passed over; contacts and calendar items have their own step.
                        if (emailInfoObj.MessageInfoType == MessageInfoType.TaskMessage)
                            continue;
                        if (emailInfoObj.MessageInfoType == MessageInfoType.ContactMessage || emailInfoObj.MessageInfoType == MessageInfoType.AppointmentMessage)
                        {
                            ExportItemSourceOffice365(ewsClientSource, emailInfoObj, bEWSDest);
                            BeginInvokeOnMainThread(delegate
                            {
                                UpdateExportStatus();
                            });
                            continue;
                        }

                        Aspose.Email.MailMessage message = null;
                        try
                        {
                            message = ewsClientSource.FetchMessage(emailInfoObj.UniqueUri);
                        }
                        catch (Exception ex)
                        {
                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                            LogDll.WriteErrorLog(" " + strErr + " in VC.5.007");
                            LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + iUIDCount.ToString() + ConstantsDll.FOURSIX + strFNIN);
                        }
                        if (message == null)
                        {
                            FailedList.Add(iUIDCount);
                            CountMessageSourceOffice365(false);
                            continue;
                        }
                        if (T3C1 == true && Constants.class1Obj.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType) == false)
                            continue;
                        try
                        {
                            if (iExportType == 24)
                            {
                                DeleteAttSourceOffice365(ewsClientSource, emailInfoObj, message, strMailboxUri, strDestName, ref nCount);
                            }
                            else if (iExportType == 25)
                            {
                                if (iExtractAttFlag == 1 && (message.Attachments == null || message.Attachments.Count <= 0))
                                    continue;
                                Constants.class1Obj.ConvertedEMailsPerFolderCountList[iForIndex]++;
                                iTotConvertedEmailsCount++;
                                ExtractAddrSourceOffice365(message, strTempDFP + ConstantsDll.TEN + strDestName, ref nCount);
                            }
                            else
                            {
                                ExportMessageSourceOffice365(emailInfoObj, message, rFolder);
                            }
                        }
                        catch (Exception ex)
                        {
                            string strErr = string.Format(ConstantsDll.TWELVE, ex);
                            LogDll.WriteErrorLog(" " + strErr + " in VC.5.008");
                            CountMessageSourceOffice365(false);
                        }
                        BeginInvokeOnMainThread(delegate
                        {
                            UpdateExportStatus();
                        });
                        if (iExportType != 20 && iExportType != 21)
                        {
                            IntermediateProgress = iForIndex * ProgressValue + iUIDCount * (ProgressValue / Constants.class1Obj.TotEMailsPerFolderCountList[iForIndex]);
                            BeginInvokeOnMainThread(delegate
                            {
                                UpdateIntermediateProgressBar();
                            });
                        }
                    }

                    // Last cloud pass for the folder: waits for the batch thread, then uploads the
                    // rest, as bkThreadTab4Next_DoWorkSO does.
                    if (iExportType == 20 || iExportType == 21)
                    {
                        int iOF = 0;
                        while (bIsThreadRunning == true && iOF <= ConstantsDll.ONTHDL)
                        {
                            Thread.Sleep(ConstantsDll.FIHUDL);
                            iOF++;
                        }
                        // The folder's files written since the last batch are queued for this pass.
                        string strUploadDir = DFP + ConstantsDll.TEN + strDestName;
                        QueueUploadSourceOffice365(strUploadDir);
                        ConstantsDll.iLastUpload = 1;
                        if (iExportType == 20)
                            DropBoxImplDll.StartDropBoxSaving();
                        else
                            GoogleDriveAPIV3Dll.upload();
                        Constants.nSObject = this;
                        // Uploaded files get their names back; a folder that wrote nothing
                        // leaves no empty local directory.
                        int iFileCountTemp = 0;
                        foreach (string file22 in Directory.EnumerateFiles(strUploadDir, ConstantsDll.SEVENSEVEN))
                        {
                            if (File.Exists(file22))
                            {
                                File.Move(file22, file22.Remove(file22.Length - 7));
                                iFileCountTemp++;
                            }
                        }
                        if (iFileCountTemp == 0 && Directory.GetFileSystemEntries(strUploadDir).Length == 0)
                        {
                            Directory.Delete(strUploadDir);
                        }
                    }

                    if (StopFlag)
                        Constants.class1Obj.ExportedStatusList[iForIndex] = ConstantsDll.SEVENEIGHT;
                    else if (iFlag1 == 2)
                        Constants.class1Obj.ExportedStatusList[iForIndex] = ConstantsDll.SEVENNINE;
                    else
                        Constants.class1Obj.ExportedStatusList[iForIndex] = ConstantsDll.SEVENFIVE;
                    Progress = ProgressValue * (iForIndex + 1);
                    BeginInvokeOnMainThread(delegate
                    {
                        UpdateProgressBar();
                    });

                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                        LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.class1Obj.inputListAEmail[iForIndex] + ConstantsDll.TEN + strFNIN);
                    else
                        LogDll.WriteLog(ConstantsDll.FOUREIGHT + strFNIN);
                    LogDll.WriteLog(ConstantsDll.EIGHTY + iUIDCount.ToString());
                    if (iExportType == 24 || iExportType == 25)
                        LogDll.WriteLog(ConstantsDll.EIGHTONE + Constants.class1Obj.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                    else
                        LogDll.WriteLog(ConstantsDll.EIGHTTWO + Constants.class1Obj.ConvertedEMailsPerFolderCountList[iForIndex].ToString());
                    LogDll.WriteLog(ConstantsDll.EIGHTTHREE + Constants.class1Obj.FailedEMailsPerFolderCountList[iForIndex].ToString());
                    if (FailedList.Count > 0)
                        LogDll.WriteLog(ConstantsDll.EIGHTFOUR + string.Join(", ", FailedList));
                    LogDll.WriteLog(ConstantsDll.EIGHTFIVE + Constants.class1Obj.TotEMailsPerFolderCountList[iForIndex].ToString());
                    if (iExportType == 24)
                        LogDll.WriteLog(ConstantsDll.EIGHTSIX + nCount.ToString());
                    if (iExportType == 25)
                        LogDll.WriteLog(ConstantsDll.EIGHTSEVEN + nCount.ToString());
                    LogDll.WriteLog(ConstantsDll.SIX);
                    LogDll.WriteLog(ConstantsDll.FOUR);
                    iCurMsgFilesCount++;
                    iForIndex++;
                }

                try
                {
                    ewsClientSource.Dispose();
                    if (bIMAPDest && objMailBeeDest != null)
                    {
                        objMailBeeDest.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErr + " in VC.5.009");
                }

                // Set before the completion call is queued, so MainThreadCompleteProc sees the
                // run as finished.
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
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErr + " in VC.5.010");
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

        /// <summary>
        /// Counts one message of the current folder as converted or as failed.
        /// </summary>
        void CountMessageSourceOffice365(bool bConverted)
        {
            if (bConverted)
            {
                Constants.class1Obj.ConvertedEMailsPerFolderCountList[iForIndex]++;
                iTotConvertedEmailsCount++;
            }
            else
            {
                Constants.class1Obj.FailedEMailsPerFolderCountList[iForIndex]++;
                iTotFailedEmailsCount++;
            }
        }

        /// <summary>
        /// Queues for the cloud upload every file of the folder's directory not uploaded yet (an
        /// uploaded file carries the ".upload" ending until the folder's last pass).
        /// </summary>
        void QueueUploadSourceOffice365(string strDir)
        {
            ConstantsDll.lUploadFiles.Clear();
            foreach (string file in Directory.EnumerateFiles(strDir))
            {
                if (!file.EndsWith(ConstantsDll.SEVENSEVEN.Substring(1)))
                    ConstantsDll.lUploadFiles.Add(file);
            }
        }

        /// <summary>
        /// Each segment of a folder path through ReturnLanguageText; a segment without a
        /// translation keeps its text.
        /// </summary>
        string TranslateFolderPathSourceOffice365(string strPath)
        {
            string[] arrParts = strPath.Split(ConstantsDll.TEN);
            for (int i = 0; i < arrParts.Length; i++)
            {
                string strPart = arrParts[i];
                string strCPr1 = Constants.class1Obj.ReturnLanguageText(ref strPart, selectedLang);
                if (strCPr1.Length > 0)
                    arrParts[i] = strCPr1;
            }
            return string.Join(ConstantsDll.TEN, arrParts);
        }

        /// <summary>
        /// Writes one fetched message to the file format, account or cloud chosen by iExportType,
        /// with the engine steps the other workers use for it, and counts it.
        /// </summary>
        void ExportMessageSourceOffice365(ExchangeMessageInfo emailInfoObj, Aspose.Email.MailMessage message, ExchangeFolderInfo rFolder)
        {
            int index = iForIndex;
            message.BodyEncoding = Encoding.UTF8;
            // "Headers only": body, attachments and linked resources are removed first.
            if (T3C2 == true && T3C22 == true)
            {
                message.Body = "";
                message.HtmlBody = "";
                message.Attachments.Clear();
                message.LinkedResources.Clear();
            }
            MapiMessage mail = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
            if (emailInfoObj.IsRead == false)
                mail.SetMessageFlags(mail.Flags & ~MapiMessageFlags.MSGFLAG_READ);
            string strName = string.Empty;
            try
            {
                strName = Constants.class1Obj.GetSavingName(mail, message, Constants.class1Obj.ConvertedEMailsPerFolderCountList[index], SelectedNamingCon);
            }
            catch (Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErr + " in VC.5.011");
                strName = Constants.class1Obj.ConvertedEMailsPerFolderCountList[index].ToString();
            }
            string strFilePathTemp1 = string.Empty;
            string strFN = DFP;

            if (iExportType == 0)
            {
                Constants.class1Obj.inputListFinPSTFolderInfo[index].AddMessage(mail);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 1 || iExportType == 2 || iExportType == 20 || iExportType == 21)
            {
                string strTemp1 = "";
                Constants.class1Obj.Twenty(ref strFilePathTemp1, DFP, curFolderList[index], strName, index, ref strTemp1, iExportType);
                Constants.class1Obj.TwentyOne(iExportType, ref message, strFilePathTemp1, strTemp1);
                if (iExportType == 1 || iExportType == 2)
                {
                    CountMessageSourceOffice365(true);
                    return;
                }
                // Cloud files go up in batches of 10; the upload callbacks count them.
                iUploadCount++;
                if (iUploadCount >= 10 && bIsThreadRunning == false)
                {
                    QueueUploadSourceOffice365(DFP + ConstantsDll.TEN + curFolderList[index]);
                    ConstantsDll.iLastUpload = 0;
                    bIsThreadRunning = true;
                    Thread thread1 = new Thread(iExportType == 20 ? new ThreadStart(ThreadDPUpload) : new ThreadStart(ThreadGDUpload));
                    thread1.Start();
                    iUploadCount = 0;
                }
            }
            else if (iExportType == 3)
            {
                Constants.class1Obj.TwoTwo(ref strFilePathTemp1, DFP, curFolderList[index], strName, iCurConvertedEMailsPerFolder);
                Constants.class1Obj.TwoThree(ref message, strFilePathTemp1);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 4)
            {
                Constants.class1Obj.inputListFinMBOXFileInfo[index].WriteMessage(message);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 5)
            {
                Constants.class1Obj.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                Constants.class1Obj.Eleven(message, strFilePathTemp1);
                CountMessageSourceOffice365(true);
                Constants.class1Obj.Twelve(strFilePathTemp1, mail, message, strFN);
            }
            else if (iExportType == 6)
            {
                Constants.class1Obj.Eight(ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                Constants.class1Obj.Nine(message, strFilePathTemp1);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 7)
            {
                // The header line is written once, when the folder's file does not exist yet.
                if (File.Exists(Constants.class1Obj.inputListFinCSVFolderInfo[index]) == false)
                {
                    File.WriteAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], Constants.class1Obj.strContentsDll, Encoding.UTF8);
                }
                string strTempMessBldr = Constants.class1Obj.GetCSVStringFromEmail(mail, message, Constants.class1Obj.inputListFinCSVAttFolderInfo[index]);
                File.AppendAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
                File.AppendAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], strTempMessBldr);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 8)
            {
                Constants.class1Obj.inputListFinTBFileInfo[index].WriteMessage(message);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 9)
            {
                string strTemp = Constants.class1Obj.inputListFinOLMFolderInfo[index] + ConstantsDll.TEN + ConstantsDll.FIVENINE + Constants.class1Obj.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.SIXTY;
                Constants.class1Obj.CreateXMLFile(message, mail, strTemp, Constants.class1Obj.inputListFinOLMFolderInfo[index], DFP);
                CountMessageSourceOffice365(true);
            }
            else if (iExportType == 10 || iExportType == 11)
            {
                // The message goes through a temporary HTML file, which is removed afterwards.
                Constants.class1Obj.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                Constants.class1Obj.Eleven(message, strFilePathTemp1);
                string strFN123 = "";
                int iRetTemp;
                if (iExportType == 10)
                {
                    Constants.class1Obj.TwoSeven(ref strFN123, strFilePathTemp1);
                    iRetTemp = Constants.class1Obj.TwoEight(mail, strFN, message, strFilePathTemp1, strFN123);
                }
                else
                {
                    Constants.class1Obj.TwoNine(ref strFN123, strFilePathTemp1);
                    iRetTemp = Constants.class1Obj.Thirty(mail, strFN, message, strFilePathTemp1, strFN123);
                }
                CountMessageSourceOffice365(iRetTemp == 0);
                if (File.Exists(strFilePathTemp1))
                    File.Delete(strFilePathTemp1);
            }
            else if (iExportType == 12)
            {
                ExportPdfSourceOffice365(message, mail, strName, index);
            }
            else if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 18 || iExportType == 19)
            {
                // Appended with \Seen only when read in the source, keeping its own date. After
                // three failed tries the message is saved as EML under the user's documents.
                MemoryStream streamMailBee = new MemoryStream();
                Constants.class1Obj.TwoSix(message, ref streamMailBee);
                MailBee.Mime.MailMessage msg = new MailBee.Mime.MailMessage();
                msg.LoadMessage(streamMailBee.ToArray());
                string strFlags = emailInfoObj.IsRead ? MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen) : "";
                for (int iCur = 0; ; iCur++)
                {
                    if (iCur >= 3)
                    {
                        string strFailDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;
                        Directory.CreateDirectory(strFailDir);
                        string strMessageFilePath = strFailDir + ConstantsDll.TEN + ToFileNamePart(message.Subject) + ConstantsDll.FIVETHREE;
                        for (int i = 1; File.Exists(strMessageFilePath); i++)
                        {
                            strMessageFilePath = strFailDir + ConstantsDll.TEN + ToFileNamePart(message.Subject) + ConstantsDll.NINE + i.ToString() + ConstantsDll.FIVETHREE;
                        }
                        message.Save(strMessageFilePath, SaveOptions.DefaultEml);
                        CountMessageSourceOffice365(false);
                        break;
                    }
                    try
                    {
                        objMailBeeDest.UploadMessage(msg, IMAPDestPath, strFlags, msg.Date);
                        CountMessageSourceOffice365(true);
                        break;
                    }
                    catch (Exception ex)
                    {
                        string strErr = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErr + " in VC.5.012");
                        // A lost connection is signed in again before the next try.
                        try
                        {
                            objMailBeeDest.Disconnect();
                        }
                        catch
                        {
                        }
                        Tab2MailBeeLogin();
                    }
                }
            }
            else if (iExportType == 16 || iExportType == 22 || iExportType == 26)
            {
                Client.AppendMessage(rFolder.Uri, message);
                CountMessageSourceOffice365(true);
            }
        }

        /// <summary>
        /// A contact or calendar item of the folder, fetched as
        /// bkThreadTab4Next_DoWorkSourceOffice365TO fetches it. The file formats (0-12) write it
        /// as bkThreadTab4Next_DoWorkSO writes Graph contacts and events: into the folder's PST
        /// folder, as a CSV line under the contact or calendar header, or as a .vcf / .ics file
        /// named from the display name or subject. An EWS destination (16, 22, 26) receives the
        /// calendar items; the other destinations pass both over.
        /// </summary>
        void ExportItemSourceOffice365(IEWSClient ewsClientSource, ExchangeMessageInfo emailInfoObj, bool bEWSDest)
        {
            int index = iForIndex;
            bool bContact = emailInfoObj.MessageInfoType == MessageInfoType.ContactMessage;
            if (iExportType > 12 && (bContact || !bEWSDest))
                return;
            try
            {
                MapiMessageItemBase item;
                string strCsvHead, strCsvLine = string.Empty, strName, strExt;
                Action<string> save;
                if (bContact)
                {
                    MapiContact mapiCon = (MapiContact)ewsClientSource.GetContact(emailInfoObj.UniqueUri);
                    if (iExportType == 7)
                        strCsvLine = Constants.class1Obj.GetCSVString(mapiCon);
                    item = mapiCon;
                    strCsvHead = Constants.class1Obj.strContentsConDll;
                    strName = mapiCon.NameInfo.DisplayName;
                    strExt = ".vcf";
                    save = mapiCon.Save;
                }
                else
                {
                    Aspose.Email.Calendar.Appointment app1 = ewsClientSource.FetchAppointment(emailInfoObj.UniqueUri);
                    if (bEWSDest)
                    {
                        CreateAppointmentEWSTar(app1);
                        CountMessageSourceOffice365(true);
                        return;
                    }
                    // The appointment is wrapped in a mail message as an alternate view and
                    // converted to a MAPI calendar item.
                    MailMessage msg = new MailMessage();
                    msg.AddAlternateView(app1.RequestApointment());
                    MapiCalendar mapiCal = (MapiCalendar)MapiMessage.FromMailMessage(msg, MapiConversionOptions.UnicodeFormat).ToMapiMessageItem();
                    if (iExportType == 7)
                        strCsvLine = Constants.class1Obj.GetCalendarCSVString(mapiCal);
                    item = mapiCal;
                    strCsvHead = Constants.class1Obj.strContentsCalDll;
                    strName = mapiCal.Subject;
                    strExt = ".ics";
                    save = mapiCal.Save;
                }
                if (iExportType == 0)
                {
                    Constants.class1Obj.inputListFinPSTFolderInfo[index].AddMapiMessageItem(item);
                }
                else if (iExportType == 7)
                {
                    if (File.Exists(Constants.class1Obj.inputListFinCSVFolderInfo[index]) == false)
                    {
                        File.WriteAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], strCsvHead, Encoding.UTF8);
                    }
                    File.AppendAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
                    File.AppendAllText(Constants.class1Obj.inputListFinCSVFolderInfo[index], strCsvLine);
                }
                else
                {
                    // Without a name the running count names the file; "/" becomes "_", and
                    // _1, _2 and so on keep items of the same name apart.
                    string strDir = DFP + ConstantsDll.TEN + curFolderList[index];
                    Directory.CreateDirectory(strDir);
                    string strBase = strDir + ConstantsDll.TEN + (string.IsNullOrEmpty(strName) ? iTotConvertedEmailsCount.ToString() : strName.Trim()).Replace("/", "_");
                    string strFile = strBase + strExt;
                    for (int i = 1; File.Exists(strFile); i++)
                    {
                        strFile = strBase + "_" + i.ToString() + strExt;
                    }
                    save(strFile);
                }
                CountMessageSourceOffice365(true);
            }
            catch (Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErr + " in VC.5.014");
                CountMessageSourceOffice365(false);
            }
        }

        /// <summary>
        /// Creates a calendar item in the EWS destination (Client), as
        /// bkThreadTab4Next_DoWorkSourceOffice365TO does: a missing organizer is taken from the
        /// attendees, or is the placeholder address, which also stands in for an empty attendee
        /// list.
        /// </summary>
        void CreateAppointmentEWSTar(Aspose.Email.Calendar.Appointment ap)
        {
            string email = "organizer@mail.example";
            if (ap.Organizer == null)
            {
                if (ap.Attendees.Count > 0)
                {
                    ap.Organizer = ap.Attendees;
                }
                else
                {
                    ap.Organizer = new MailAddress(email);
                }
            }
            if (ap.Attendees.Count == 0)
            {
                ap.Attendees = new MailAddressCollection();
                ap.Attendees.Add(email);
            }
            Client.CreateAppointment(ap);
        }

        /// <summary>
        /// PDF (type 12): the message is saved as HTML and converted, its attachments embedded
        /// (or converted and merged by Seven when bPDFFlag is set), and the Demo copy watermarked.
        /// </summary>
        void ExportPdfSourceOffice365(Aspose.Email.MailMessage message, MapiMessage mail, string strName, int index)
        {
            string strFileAttDir = string.Empty;
            string strFileNameTemp = string.Empty;
            string strPDFFileTemp = string.Empty;
            Constants.class1Obj.Five(ref strFileAttDir, ref strFileNameTemp, strName, DFP, curFolderList[index], ref strPDFFileTemp, index);
            message.Save(strFileNameTemp, SaveOptions.DefaultHtml);
            string strImageTemp = string.Empty;
            string strMessBlder = string.Empty;
            Constants.class1Obj.ExportMessageToFile(strFileAttDir, mail, ref strImageTemp, message, strFileNameTemp, ref strMessBlder);
            try
            {
                using (FileStream fileSourceForPDF = new FileStream(strFileNameTemp, FileMode.Open, FileAccess.Read))
                using (FileStream fileDesForPDF = new FileStream(strPDFFileTemp, FileMode.CreateNew, FileAccess.Write))
                {
                    HtmlConverter.ConvertToPdf(fileSourceForPDF, fileDesForPDF, new ConverterProperties());
                }
            }
            catch (Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErr + " in VC.5.013");
                if (File.Exists(strPDFFileTemp))
                    File.Delete(strPDFFileTemp);
                var lo = new Aspose.Words.Loading.HtmlLoadOptions();
                lo.ResourceLoadingCallback = new HTMLCallBack();
                Aspose.Words.Document doc1 = new Aspose.Words.Document(new MemoryStream(Encoding.UTF8.GetBytes(strMessBlder)), lo);
                doc1.Save(strPDFFileTemp, Aspose.Words.SaveFormat.Pdf);
            }
            if (bPDFFlag == false)
            {
                if (strImageTemp.Length > 0)
                {
                    string strFinalPDFFile = strPDFFileTemp.Remove(strPDFFileTemp.Length - 4) + ConstantsDll.FIVETWO;
                    PdfDocument pdfDoc = new PdfDocument(new PdfReader(strPDFFileTemp), new PdfWriter(strFinalPDFFile, new WriterProperties().SetPdfVersion(PdfVersion.PDF_2_0)));
                    foreach (string curFileTemp in Directory.EnumerateFiles(strFileAttDir, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        FileInfo curFileFI = new FileInfo(curFileTemp);
                        PdfFileSpec fileLocPdfSpec = PdfFileSpec.CreateEmbeddedFileSpec(pdfDoc, File.ReadAllBytes(curFileTemp), (string)null, curFileFI.Name, (PdfName)null, (PdfDictionary)null, (PdfName)null);
                        pdfDoc.AddFileAttachment(curFileFI.Name, fileLocPdfSpec);
                    }
                    pdfDoc.Close();
                    File.Delete(strPDFFileTemp);
                    File.Move(strFinalPDFFile, strPDFFileTemp);
                }
            }
            else
            {
                Constants.class1Obj.Seven(strPDFFileTemp, strFileAttDir);
            }
            if (strProductType == ConstantsDll.TWOFIVE)
            {
                Constants.class1Obj.WaterMarkPdf(strPDFFileTemp);
            }
            CountMessageSourceOffice365(true);
            // The temporary HTML file and saved attachments go, so the next PDF does not embed
            // this message's files.
            if (File.Exists(strFileNameTemp))
                File.Delete(strFileNameTemp);
            foreach (string file in Directory.EnumerateFiles(strFileAttDir, "*.*", SearchOption.TopDirectoryOnly))
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Delete attachments (type 24): the non-inline attachments that pass the extension and
        /// size filters (bFilter5..7) are optionally saved under DFP (bFilter8), and the message in
        /// the source folder is replaced by the same message without them, keeping its read state.
        /// </summary>
        void DeleteAttSourceOffice365(IEWSClient ewsClientSource, ExchangeMessageInfo emailInfoObj, Aspose.Email.MailMessage message, string strMailboxUri, string strFolderName, ref int nCount)
        {
            MapiMessage mail = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
            List<Aspose.Email.Attachment> lDeleteAtt = new List<Aspose.Email.Attachment>();
            for (int i = 0; i < message.Attachments.Count && i < mail.Attachments.Count; i++)
            {
                if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount + lDeleteAtt.Count >= 20)
                    break;
                Aspose.Email.Attachment att = message.Attachments[i];
                MapiAttachment mapiAtt = mail.Attachments[i];
                if (Constants.class1Obj.IsInlineAttachment(mapiAtt, mail))
                    continue;
                bool boolExtFlag = true;
                bool boolANo = true;
                if (bFilter5)
                {
                    if (bFilter6)
                    {
                        // The built-in types are listed with their dot (".pdf") and the
                        // user-defined ones without it, so both forms are compared.
                        string strExt = Path.GetExtension(att.Name).ToLowerInvariant();
                        if (att.ContentType.MediaType == ConstantsDll.SIXONE)
                            strExt = ConstantsDll.SIXTWO;
                        boolExtFlag = strExt.Length > 0 && (FilterExt.Contains(strExt) || FilterExt.Contains(strExt.Substring(1)));
                    }
                    if (bFilter7)
                    {
                        boolANo = Constants.class1Obj.ThreeOne(mapiAtt, dTab3AttSizeCheckDouble1);
                    }
                    if (bFilter8 && boolExtFlag && boolANo)
                    {
                        Constants.class1Obj.ThreeTwo(DFP, strFolderName, att.Name, mapiAtt);
                    }
                }
                if (boolExtFlag && boolANo)
                    lDeleteAtt.Add(att);
            }
            if (lDeleteAtt.Count == 0)
                return;
            foreach (Aspose.Email.Attachment att in lDeleteAtt)
            {
                message.Attachments.Remove(att);
            }
            string strNewUri = ewsClientSource.AppendMessage(strMailboxUri, message);
            ewsClientSource.SetReadFlag(strNewUri, emailInfoObj.IsRead);
            ewsClientSource.DeleteItem(emailInfoObj.UniqueUri, DeletionOptions.DeletePermanently);
            nCount += lDeleteAtt.Count;
            iTotAttDeletedCount += lDeleteAtt.Count;
            Constants.class1Obj.DeletedAttPerFolderCountList[iForIndex] = nCount;
            CountMessageSourceOffice365(true);
        }

        /// <summary>
        /// Extract addresses (type 25): From, To, Cc, Bcc and the addresses in the body, each
        /// written once, to the single CSV (iSingleCsv) or to the folder's own CSV per field.
        /// </summary>
        void ExtractAddrSourceOffice365(Aspose.Email.MailMessage message, string strFolderDir, ref int nCount)
        {
            if (message.From != null)
                WriteAddrSourceOffice365(message.From.Address, message.From, Constants.class1Obj.FromListF, strFolderDir, "From.csv", ref nCount);
            foreach (MailAddress t in message.To)
                WriteAddrSourceOffice365(t.ToString(), t, Constants.class1Obj.ToListF, strFolderDir, "To.csv", ref nCount);
            foreach (MailAddress t in message.CC)
                WriteAddrSourceOffice365(t.ToString(), t, Constants.class1Obj.CcListF, strFolderDir, "Cc.csv", ref nCount);
            foreach (MailAddress t in message.Bcc)
                WriteAddrSourceOffice365(t.ToString(), t, Constants.class1Obj.BccListF, strFolderDir, "Bcc.csv", ref nCount);
            // GetEmailFromMessageBody fills BodyList with the addresses found in the plain body.
            Constants.class1Obj.GetEmailFromMessageBody(message.Body);
            foreach (string strTemp in Constants.class1Obj.BodyList)
                WriteAddrSourceOffice365(strTemp, null, Constants.class1Obj.BodyListF, strFolderDir, "Body.csv", ref nCount);
        }

        /// <summary>
        /// Writes one address unless it was written before: in single-CSV mode checked against all
        /// five lists, otherwise against its own field's list. Each address counts toward the Demo
        /// limit of 20, as in bkThreadTab4Next_DoWorkSO.
        /// </summary>
        void WriteAddrSourceOffice365(string strAddr, MailAddress addr, List<string> listSeen, string strFolderDir, string strFile, ref int nCount)
        {
            if (strProductType == ConstantsDll.TWOFIVE && iTotAttDeletedCount >= 20)
                return;
            if (iSingleCsv == 1)
            {
                if (Constants.class1Obj.FindFileInFromFList(strAddr) || Constants.class1Obj.FindFileInToFList(strAddr) || Constants.class1Obj.FindFileInCcFList(strAddr) ||
                    Constants.class1Obj.FindFileInBccFList(strAddr) || Constants.class1Obj.FindFileInBodyFList(strAddr))
                    return;
                Constants.class1Obj.writeEmailAddr(filePathExportEmail, fileNameExportEmail, addr ?? (MailAddress)strAddr);
            }
            else
            {
                if (listSeen.Contains(strAddr))
                    return;
                if (addr == null)
                    Constants.class1Obj.writeEmailAddrFromBody(strFolderDir, strFile, strAddr);
                else
                    Constants.class1Obj.writeEmailAddr(strFolderDir, strFile, addr);
            }
            listSeen.Add(strAddr);
            nCount++;
            iTotAttDeletedCount++;
            Constants.class1Obj.DeletedAttPerFolderCountList[iForIndex] = nCount;
        }
    }
}
