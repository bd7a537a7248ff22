#pragma warning disable CS0219

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Threading;
using Aspose.Email;
using Aspose.Email.Mapi;
using iText.Kernel.Pdf;
using iText.Html2pdf;

using Foundation;
using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController{
        
        /// <summary>
        /// Retries every message index in FailedList on the given source connection, for the folder
        /// named by item. Each message is downloaded again and goes through the same filter,
        /// stripping and export steps, chosen by iExportType. Indices that still cannot be
        /// downloaded or loaded are collected in NewFailedList. Errors in the export steps further
        /// on are logged and counted but not queued again. This method must run off the main
        /// thread: it posts alerts to the main thread and then blocks until they are answered.
        /// imapClientObjMailBee and tempIndex are passed by value, so a reconnect or the numbering
        /// advanced here is not visible to the caller.
        /// </summary>
        public void retry(MailBee.ImapMail.Imap imapClientObjMailBee, string item, int tempIndex){
            
            // Cleared first, so that after this pass the list holds only the indices that failed
            // again during it.
            NewFailedList.Clear();
            foreach (int i in FailedList){
                string t1 = string.Empty;
                string str_1 = string.Empty;
                // Set when this message's export step fails, so its count is not then moved from
                // failed to converted.
                bool bExportFailed = false;
                try{
                    // Checked before each download so a stop request takes effect between
                    // messages. The method then returns with NewFailedList holding only what
                    // failed so far.
                    if (StopFlag == true){
                        return;
                    }
                    // With this product type, the whole retry ends once 25 messages have been
                    // converted in total. The PST branch applies the same cap per folder.
                    if (strProductType == ConstantsDll.TWOFIVE && iTotConvertedEmailsCount >= 25){
                        return;
                    }
                    // index selects this folder's entries in the per-folder count, status, path
                    // and writer lists. k keeps the value of tempIndex when this message started,
                    // and type 9 uses it in the XML file name.
                    int index = iForIndex;
                    int k = tempIndex;
                    Aspose.Email.MailMessage msgClone = null;
                    MailBee.Mime.MailMessage msg1 = null;
                    try{
                        // The false argument makes i a message sequence number rather than a UID.
                        // The indices in FailedList must therefore be sequence numbers in the
                        // folder item.
                        msg1 = imapClientObjMailBee.DownloadEntireMessage(i, false);
                        // A null download counts as a fresh failure, and the index goes back into
                        // NewFailedList for a later pass.
                        if (msg1 == null){
                            iTotFailedEmailsCount++;
                            try{
                                // Counting and queuing sit in a try, so an index outside the
                                // per-folder lists is only logged and the loop still moves on.
                                Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                NewFailedList.Add(i);
                                BeginInvokeOnMainThread(() =>
                                {
                                    UpdateExportStatus();
                                });
                            }
                            catch(Exception e){
                                
                                string str1 = String.Format(ConstantsDll.TWELVE, e);
                                
                       LogDll.WriteErrorLog (" " + str1 + " in VC.TPR0201");
                            }
                            continue;
                        }
                    }
                    catch (Exception e){
                        try{
                            while (CheckForInternetConnection1() == false){
                                // Reset to 0 before the alert is posted, so the wait below blocks
                                // until the alert handler sets it to 1. A 1 left over from an
                                // earlier alert would otherwise skip the wait at once.
                                Connection1AlertResponse = 0;
                                BeginInvokeOnMainThread(() =>
                                {
                                    Connection1Alert();
                                });
                                // Polls at the ConstantsDll.ONHUDL interval until the user answers
                                // the alert.
                                while (Connection1AlertResponse != 1){
                                    Thread.Sleep (ConstantsDll.ONHUDL);
                                }
                                // Connection1AlertFlag false means the user chose not to wait for
                                // the connection. The loop ends here, and the check below abandons
                                // the whole retry.
                                if (Connection1AlertFlag == false){
                                    break;
                                }
                                
                            }
                        }
                        catch(Exception e1){
                            
                            string str1 = String.Format(ConstantsDll.TWELVE, e1);
                            
                   LogDll.WriteErrorLog (" " + str1 + " in VC.TPR201.01");
                        }
                        // Returns without counting this message as failed or adding it to
                        // NewFailedList.
                        if (Connection1AlertFlag == false){
                            return;
                        }
                        string str = String.Format(ConstantsDll.TWELVE, e);
                        
               LogDll.WriteErrorLog (" " + str + " in VC.TPR01");
                // Records which index failed in which folder, using the ConstantsDll.FOURFIVE and
                // ConstantsDll.FOURSIX texts around the values.
                LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + item);
                        // The message is counted and queued before reconnecting, so it is not
                        // attempted again in this pass.
                        iTotFailedEmailsCount++;
                        try{
                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                            NewFailedList.Add(i);
                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                        }
                        catch (Exception e1){
                            
                            string str1 = String.Format(ConstantsDll.TWELVE, e1);
                            
                   LogDll.WriteErrorLog (" " + str1 + " in VC.TPR02");
                        }
                        // Errors are ignored here because the old session may already be dead.
                        try{
                            imapClientObjMailBee.Disconnect();
                        }
                        catch{
                        }
                        // Cleared before the login call, which takes the variable by ref. A login
                        // that throws or assigns nothing therefore leaves it null rather than
                        // pointing at the disconnected client.
                        imapClientObjMailBee = null;
                        try{
                            Constants.exporter.Tab1NextThread_LoginForLib2(ref imapClientObjMailBee, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                        }
                        catch (Exception e1){
                            
                            string str1 = String.Format(ConstantsDll.TWELVE, e1);
                            
                   LogDll.WriteErrorLog (" " + str1 + " in VC.Thread03001");
                            imapClientObjMailBee = null;
                        }
                        // A new IMAP session starts with no folder selected, so item must be
                        // selected again before the next download. If login failed, the variable
                        // stays null and the next download throws a NullReferenceException. That
                        // exception lands in the handler above, which repeats the connection check
                        // and reconnect for that message.
                        if (imapClientObjMailBee != null){
                            LogDll.WriteErrorLog("Server Connected again");
                            imapClientObjMailBee.SelectFolder(item);
                        }
                        // Skips the remaining steps for this message, and tempIndex is not
                        // advanced.
                        continue;
                    }
                    // The MailBee message reaches Aspose.Email by being written to memory and
                    // loaded back. Every step below works on this Aspose copy, not on msg1.
                    MemoryStream inStr23 = new MemoryStream();
                    msg1.SaveMessage(inStr23);
                    inStr23.Position = 0;
                    msgClone = Aspose.Email.MailMessage.Load(inStr23);
                    // A message that Aspose cannot load counts as failed and is queued again, like
                    // a download failure.
                    if (msgClone == null){
                        iTotFailedEmailsCount++;
                        try{
                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                            NewFailedList.Add(i);
                            BeginInvokeOnMainThread(() =>
                            {
                                UpdateExportStatus();
                            });
                        }
                        catch(Exception e1){
                            
                            string str1 = String.Format(ConstantsDll.TWELVE, e1);
                            
                   LogDll.WriteErrorLog (" " + str1 + " in VC.TPR0201001");
                        }
                        continue;
                    }
                    // The status display is refreshed once the message has loaded, before the
                    // filter runs.
                    BeginInvokeOnMainThread(() =>
                    {
                        UpdateExportStatus();
                    });
                    try{
                        // Set inside their own try so a header that cannot be read does not stop
                        // the export. These values are read only by the outermost handler.
                        str_1 = i.ToString();
                        t1 = msgClone.Subject + ConstantsDll.NINE + msgClone.From + ConstantsDll.NINE + msgClone.Date.ToString();
                    }
                    catch (Exception e1){
                        
                        string str1 = String.Format(ConstantsDll.TWELVE, e1);
                        
               LogDll.WriteErrorLog (" " + str1 + " in VC.Thread20");
                    }
                    // With T3C1 false, every message passes. A message that CheckMessageSave
                    // rejects is skipped with no count changes, so it stays counted as failed from
                    // the earlier pass. It is not queued again and does not advance tempIndex.
                    bool bCheckFlag = true;
                    if (T3C1 == true){
                        bCheckFlag = Constants.exporter.CheckMessageSave(msgClone, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType);
                    }
                    if (bCheckFlag == true){
                        try{
                            try
                            {
                                // UTF-8 is set before stripping and export so every output format
                                // sees the same body encoding.
                                msgClone.BodyEncoding = UTF8Encoding.UTF8;
                            }
                            catch (Exception e1){
                                
                                string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                
                       LogDll.WriteErrorLog (" " + str1 + " in VC.TPR03");
                            }
                            // Stripping happens before the MAPI conversion, so every format gets
                            // the stripped message, including those that use msg25. Each part is
                            // cleared in its own try so one failure does not stop the others from
                            // being removed.
                            if (T3C2 == true && T3C22 == true){
                                try{
                                    msgClone.Body = "";
                                    msgClone.HtmlBody = "";
                                }
                                catch (Exception e1){
                                    
                                    string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                    
                           LogDll.WriteErrorLog (" " + str1 + " in VC.TPR04");
                                }
                                try{
                                    if (msgClone.Attachments != null && msgClone.Attachments.Count > 0){
                                        msgClone.Attachments.Clear();
                                    }
                                }
                                catch (Exception e1){
                                    
                                    string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                    
                           LogDll.WriteErrorLog (" " + str1 + " in VC.TPR05");
                                }
                                try{
                                    if (msgClone.LinkedResources != null && msgClone.LinkedResources.Count > 0){
                                        msgClone.LinkedResources.Clear();
                                    }
                                }
                                catch (Exception e1){
                                    
                                    string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                    
                           LogDll.WriteErrorLog (" " + str1 + " in VC.TPR06");
                                }
                            }
                            // msg25 is the MAPI form of the message. It is used for PST, for file
                            // naming, for CSV and PDF, and by the branches that take it along with
                            // msgClone.
                            MapiMessage msg25 = null;
                            try{
                                msg25 = MapiMessage.FromMailMessage(msgClone, MapiConversionOptions.UnicodeFormat);
                                // A null result is counted as failed but not queued again. The
                                // message is skipped without advancing tempIndex or the progress
                                // bar.
                                if (msg25 == null){
                                    LogDll.WriteErrorLog(" mapiMessage is null in VC.TPR0701");
                                    iTotFailedEmailsCount++;
                                    try{
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch(Exception e1){
                                        
                                        string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                        
                               LogDll.WriteErrorLog (" " + str1 + " in VC.TPR0801");
                                    }
                                    continue;
                                }
                            }
                            catch (Exception e1){
                                
                                string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                
                       LogDll.WriteErrorLog (" " + str1 + " in VC.TPR07");
                                iTotFailedEmailsCount++;
                                try{
                                    Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception e2){
                                    
                                    string str2 = String.Format(ConstantsDll.TWELVE, e2);
                                    
                           LogDll.WriteErrorLog (" " + str2 + " in VC.TPR08");
                                }
                            }
                            // Type 0 adds the MAPI message to this folder's PST folder entry at
                            // position index.
                            if (iExportType == 0){
                                try{
                                    Constants.exporter.inputListFinPSTFolderInfo[index].AddMessage(msg25);
                                }
                                catch (Exception e2){
                                    
                                    string str2 = String.Format(ConstantsDll.TWELVE, e2);
                                    
                           LogDll.WriteErrorLog (" " + str2 + " in VC.TPR09");
                                    try{
                                        bExportFailed = true;
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                        iTotFailedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception e3){
                                        
                                        string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                        
                               LogDll.WriteErrorLog (" " + str3 + " in VC.TPR10");
                                    }
                                    // When converted plus failed reaches the folder's total, the
                                    // folder is marked ConstantsDll.SEVENFIVE. UpdateLog is then
                                    // run on a background worker with a ThreadParam carrying
                                    // index, and the bar jumps to the end of this folder's share.
                                    // Each folder owns ProgressValue of the bar, so with
                                    // ProgressValue 20 and index 2 the bar moves to 60.
                                    if (Constants.exporter.ConvertedEMailsPerFolderCountList[index] + Constants.exporter.FailedEMailsPerFolderCountList[index] >= Constants.exporter.TotEMailsPerFolderCountList[index]){
                                        LogDll.WriteErrorLog("1=Constants.exporter.ConvertedEMailsPerFolderCountList[index] :" + Constants.exporter.ConvertedEMailsPerFolderCountList[index] + "Constants.exporter.FailedEMailsPerFolderCountList[index]" + Constants.exporter.FailedEMailsPerFolderCountList[index] + "TotEMailsPerFolderCountList[index]" + Constants.exporter.TotEMailsPerFolderCountList[index]);
                                        Constants.exporter.ExportedStatusList[index] = ConstantsDll.SEVENFIVE;
                                        ThreadParam p12 = new ThreadParam("", index, 0);
                                        BackgroundWorker backgroundWorker110 = new BackgroundWorker();
                                        backgroundWorker110.DoWork += UpdateLog;
                                        backgroundWorker110.RunWorkerAsync(p12);
                                        Progress = ProgressValue * (index + 1);
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateProgressBar();
                                        });
                                    }
                                    else{
                                        try{
                                            // This is the position inside this folder's share of
                                            // the bar. With ProgressValue 20, index 1 and 5 of 10
                                            // messages converted, it is 20 + 5 * (20 / 10) = 30.
                                            IntermediateProgress = (index) * ProgressValue + Constants.exporter.ConvertedEMailsPerFolderCountList[index] * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[index]);
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateIntermediateProgressBar();
                                            });
                                        }
                                        catch (Exception e3){
                                            
                                            string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                            
                                            LogDll.WriteErrorLog(" " + str3 + " in VC.TPR10-01");
                                        }
                                        // Trial Version 25
                                        if (strProductType == ConstantsDll.TWOFIVE && Constants.exporter.ConvertedEMailsPerFolderCountList[index] + Constants.exporter.FailedEMailsPerFolderCountList[index] >= 25)
                                        {
                                            // At 25 processed messages in this folder, the folder
                                            // is closed the same way as a finished one.
                                            Constants.exporter.ExportedStatusList[index] = ConstantsDll.SEVENFIVE;
                                            ThreadParam p12 = new ThreadParam("", index, 0);
                                            BackgroundWorker backgroundWorker110 = new BackgroundWorker();
                                            backgroundWorker110.DoWork += UpdateLog;
                                            backgroundWorker110.RunWorkerAsync(p12);
                                            Progress = ProgressValue * (index + 1);
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateProgressBar();
                                            });
                                        }
                                    }
                                }
                                // Each index in FailedList was already counted as failed in the
                                // earlier pass. A converted retry therefore moves one count from
                                // the failed totals to the converted totals, both per folder and
                                // overall.
                                if (!bExportFailed)
                                try{
                                    Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                    iTotFailedEmailsCount--;
                                    Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                    iTotConvertedEmailsCount++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch(Exception e2){
                                    
                                    string str2 = String.Format(ConstantsDll.TWELVE, e2);
                                    
                       LogDll.WriteErrorLog (" " + str2 + " in VC.TPR11");
                                }
                            }
                            else if (iExportType == 1 || iExportType == 2){
                                string strNewEmailSaveFileName = string.Empty;
                                try{
                                    // Here the saving name is numbered from this folder's
                                    // converted count. The other branches pass
                                    // iCurConvertedEMailsPerFolder instead.
                                    strNewEmailSaveFileName = Constants.exporter.GetSavingName(msg25, msgClone, Constants.exporter.ConvertedEMailsPerFolderCountList[index], SelectedNamingCon);
                                }
                                catch (Exception e2){
                                    
                                    string str2 = String.Format(ConstantsDll.TWELVE, e2);
                                    
                           LogDll.WriteErrorLog (" " + str2 + " in VC.TPR12");
                                    // When no name can be built, the current per-folder number
                                    // becomes the file name.
                                    strNewEmailSaveFileName = iCurConvertedEMailsPerFolder.ToString();
                                }
                                // The output path is DFP, the folder name and the saving name,
                                // joined with ConstantsDll.TEN and ending in
                                // ConstantsDll.FIVETHREE.
                                string outputFileName12 = DFP + ConstantsDll.TEN + curFolderList[index] + ConstantsDll.TEN + strNewEmailSaveFileName + ConstantsDll.FIVETHREE;
                                // On a name clash, the folder's converted count is added after
                                // ConstantsDll.NINE to tell the files apart.
                                if (File.Exists(outputFileName12)){
                                    outputFileName12 = string.Empty;
                                    outputFileName12 = DFP + ConstantsDll.TEN + curFolderList[index] + ConstantsDll.TEN + strNewEmailSaveFileName + ConstantsDll.NINE + Constants.exporter.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.FIVETHREE;
                                }
                                try{
                                    // Paths over 250 characters are cut to 250, and then
                                    // ConstantsDll.FIVETHREE is added back, so the final length is
                                    // 250 plus that ending. A 300-character path keeps its first
                                    // 250 characters. If that name is taken, a counter starting at
                                    // 0 is added after ConstantsDll.NINE and raised until the name
                                    // is free.
                                    if (outputFileName12.Length > 250){
                                        string strPathAdjusted111 = outputFileName12.Remove(250, (outputFileName12.Length - 250));
                                        outputFileName12 = strPathAdjusted111;
                                        outputFileName12 = outputFileName12 + ConstantsDll.FIVETHREE;
                                        for (int i1 = 0; File.Exists(outputFileName12); i1++)
                                        {
                                            outputFileName12 = strPathAdjusted111 + ConstantsDll.NINE + i1 + ConstantsDll.FIVETHREE;
                                        }
                                    }
                                    // An empty file is created here and deleted below to prove the
                                    // path can be written. If creation fails, the file does not
                                    // exist afterwards, and the message falls back to DFP plus
                                    // this folder's converted count. The same fallback is used
                                    // when the deletion fails.
                                    File.Create(outputFileName12).Close();
                                }
                                catch (Exception e3){
                                    
                                    string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                    
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR13");
                                }
                                if (File.Exists(outputFileName12)){
                                    try{
                                        File.Delete(outputFileName12);
                                    }
                                    catch (Exception e4){
                                        
                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                        
                               LogDll.WriteErrorLog (" " + str4 + " in VC.TPR14");
                                        outputFileName12 = DFP + ConstantsDll.TEN + Constants.exporter.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.FIVETHREE;
                                    }
                                }
                                else{
                                    outputFileName12 = DFP + ConstantsDll.TEN + Constants.exporter.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.FIVETHREE;
                                }
                                string TempMsgName1 = "";
                                // Type 2 appends "x" to the ending. It also needs a temporary file
                                // beside the output, named with ConstantsDll.SIXTWO.
                                if (iExportType == 2){
                                    outputFileName12 = outputFileName12 + "x";
                                    TempMsgName1 = DFP + ConstantsDll.TEN + curFolderList[index] + ConstantsDll.TEN + strNewEmailSaveFileName + ConstantsDll.SIXTWO;
                                }
                                try{
                                    if (iExportType == 2){
                                        // The type 2 output is written from a copy that is saved
                                        // as MSG, loaded back and saved as EMLX. The temporary MSG
                                        // file is removed afterwards.
                                        msgClone.Save(TempMsgName1, SaveOptions.DefaultMsg);
                                        MailMessage msgClone12 = MailMessage.Load(TempMsgName1);
                                        msgClone12.Save(outputFileName12, SaveOptions.CreateSaveOptions(MailMessageSaveType.EmlxFormat));
                                        if (File.Exists(TempMsgName1)){
                                            File.Delete(TempMsgName1);
                                        }
                                    }
                                    else{
                                        msgClone.Save(outputFileName12, SaveOptions.DefaultEml);
                                    }
                                }
                                catch (Exception e3){
                                    
                                    string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                    
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR15");
                                    try{
                                        bExportFailed = true;
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                        iTotFailedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception e4){
                                        
                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                        
                               LogDll.WriteErrorLog (" " + str4 + " in VC.TPR16");
                                    }
                                }
                                if (!bExportFailed)
                                try{
                                    Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                    iTotFailedEmailsCount--;
                                    Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                    iTotConvertedEmailsCount++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception e3){
                                    
                                    string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                    
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR17");
                                }
                            }
                            else if (iExportType == 3){
                                string strNewEmailSaveFileName = string.Empty;
                                string strMSGFilePath = string.Empty;
                                try{
                                    strNewEmailSaveFileName = Constants.exporter.GetSavingName(msg25, msgClone, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                }
                                catch (Exception e3){
                                    
                                    string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                    
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR18");
                                    strNewEmailSaveFileName = iCurConvertedEMailsPerFolder.ToString();
                                }
                                Constants.exporter.NameMsgFile(ref strMSGFilePath, DFP, curFolderList[index], strNewEmailSaveFileName, iCurConvertedEMailsPerFolder);
                                try{
                                    Constants.exporter.SaveAsUnicodeMsg(ref msgClone, strMSGFilePath);
                                }
                                catch (Exception e4){
                                    
                                    string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                    
                           LogDll.WriteErrorLog (" " + str4 + " in VC.TPR21");
                                    try{
                                        bExportFailed = true;
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                        iTotFailedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch(Exception e5){
                                        
                                        string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                        
                               LogDll.WriteErrorLog (" " + str5 + " in VC.TPR22");
                                    }
                                }
                                if (!bExportFailed)
                                try{
                                    Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                    iTotFailedEmailsCount--;
                                    Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                    iTotConvertedEmailsCount++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception e4){
                                    
                                    string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                    
                           LogDll.WriteErrorLog (" " + str4 + " in VC.TPR23");
                                }
                            }
                            // Mbox export
                            else if (iExportType == 4){
                                try
                                {
                                    // Type 4 appends the message to this folder's mbox writer at
                                    // position index.
                                    Constants.exporter.inputListFinMBOXFileInfo[index].WriteMessage(msgClone);
                                }
                                catch (Exception e2){
                                    
                                    string str2 = String.Format(ConstantsDll.TWELVE, e2);
                                    
                        LogDll.WriteErrorLog(" " + str2 + " in VC.TPR24");
                                    try{
                                        bExportFailed = true;
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                        iTotFailedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch(Exception e3){
                                        
                                        string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                        
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR25");
                                    }
                                }
                                if (!bExportFailed)
                                try{
                                    Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                    iTotFailedEmailsCount--;
                                    Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                    iTotConvertedEmailsCount++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception e4){
                                    
                                    string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                    
                           LogDll.WriteErrorLog (" " + str4 + " in VC.TPR26");
                                }
                            }
                            // EMLX and EML Thunderbird export
                            else if (iExportType == 5 || iExportType == 6){
                                // Type 6 uses NameMhtFile for the path and SaveAsMht for the write. Type 5
                                // uses PrepareAttachmentOutput, SaveAsHtml and then SaveAttachmentsAndAddHtmlHeader.
                                if (iExportType == 6){
                                    // EMLX export
                                    string strNewEmailSaveFileName = string.Empty;
                                    string strConvEmlxFilePath = string.Empty;
                                  
                                    try{
                                        strNewEmailSaveFileName = Constants.exporter.GetSavingName(msg25, msgClone, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                    }
                                    catch (Exception e3){
                                        
                                        string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                        
                               LogDll.WriteErrorLog (" " + str3 + " in VC.TP28");
                                        strNewEmailSaveFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }
                                  
                                    Constants.exporter.NameMhtFile(ref strConvEmlxFilePath, DFP, strNewEmailSaveFileName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                    try{
                                        Constants.exporter.SaveAsMht(msgClone, strConvEmlxFilePath);
                                    }
                                    catch (Exception e4){
                                        
                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                        
                               LogDll.WriteErrorLog (" " + str4 + " in VC.TP31");
                                        try{
                                            bExportFailed = true;
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch(Exception e5){
                                            
                                            string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                            
                                   LogDll.WriteErrorLog (" " + str5 + " in VC.TP32");
                                        }
                                    }
                                    if (!bExportFailed)
                                    try{
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                        iTotFailedEmailsCount--;
                                        Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                        iTotConvertedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception e4){
                                        
                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                        
                               LogDll.WriteErrorLog (" " + str4 + " in VC.TP33");
                                    }
                                }
                                else{
                                    // EML Thunderbird export
                                    try{
                                        string strNewEmailSaveFileName = string.Empty;
                                        string strTBSaveFileName = string.Empty;
                                        try{
                                            strNewEmailSaveFileName = Constants.exporter.GetSavingName(msg25, msgClone, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                        }
                                        catch (Exception e3){
                                            
                                            string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                            
                                   LogDll.WriteErrorLog (" " + str3 + " in VC.TP34");
                                            strNewEmailSaveFileName = iCurConvertedEMailsPerFolder.ToString();
                                        }
                                        string outputFilePath1 = DFP;
                                        // Ten sets both the output directory and the file name by
                                        // ref, and both are passed on to SaveAttachmentsAndAddHtmlHeader.
                                        Constants.exporter.PrepareAttachmentOutput(ref outputFilePath1, ref strTBSaveFileName, DFP, strNewEmailSaveFileName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                        string outputFilePath12 = strTBSaveFileName;
                                        try{
                                            Constants.exporter.SaveAsHtml(msgClone, strTBSaveFileName);
                                        }
                                        catch (Exception e4){
                                            
                                            string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                            
                                   LogDll.WriteErrorLog (" " + str4 + " in VC.TP39");
                                            try{
                                                bExportFailed = true;
                                                Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch(Exception e5){
                                                
                                                string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                                
                                       LogDll.WriteErrorLog (" " + str5 + " in VC.TP40");
                                            }
                                        }
                                        if (!bExportFailed)
                                        try{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                            iTotFailedEmailsCount--;
                                            Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                            iTotConvertedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception e4){
                                            
                                            string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                            
                                   LogDll.WriteErrorLog (" " + str4 + " in VC.TP41");
                                        }
                                        // SaveAttachmentsAndAddHtmlHeader runs after the counts are updated. Its errors are
                                        // caught only by the handler around this branch.
                                        Constants.exporter.SaveAttachmentsAndAddHtmlHeader(outputFilePath12, msg25, msgClone, outputFilePath1);
                                    }
                                    catch (Exception e5){
                                        
                                        string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                        
                               LogDll.WriteErrorLog (" " + str5 + " in VC.TP53");
                                    }
                                }
                            }
                            // CSV with attachments export
                            else if (iExportType == 7){
                                // When strCsvFileName does not exist, this folder's CSV file is
                                // written from scratch with strContentsDll. File.WriteAllText
                                // replaces anything already in that file.
                                if (!File.Exists(strCsvFileName)){
                                    try
                                    {
                                        string strTemp = Constants.exporter.strContentsDll;
                                        File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[index], strTemp, System.Text.Encoding.UTF8);
                                    }
                                    catch (Exception e3){
                                        
                                        string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                        
                               LogDll.WriteErrorLog (" " + str3 + " in VC.TPR55");
                                    }
                                }
                                string temp11 = string.Empty;
                                try{
                                    temp11 = (Constants.exporter.GetCSVStringFromEmail(msg25, msgClone, Constants.exporter.inputListFinCSVAttFolderInfo[index]));
                                }
                                catch (Exception e3){
                                    
                                    string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                    
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR56");
                                }
                                try{
                                    // ConstantsDll.FOUR is written before each row. If building
                                    // the row failed above, temp11 is empty and only that
                                    // separator is added for this message.
                                    File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
                                    File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], temp11);
                                }
                                catch (Exception e3){
                                    
                                    string str3 = String.Format(ConstantsDll.TWELVE, e3);
                                    
                           LogDll.WriteErrorLog (" " + str3 + " in VC.TPR57");
                                    try{
                                        bExportFailed = true;
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                        iTotFailedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception e4){
                                        
                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                        
                               LogDll.WriteErrorLog (" " + str4 + " in VC.TPR58");
                                    }
                                }
                                if (!bExportFailed)
                                try{
                                    Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                    iTotFailedEmailsCount--;
                                    Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                    iTotConvertedEmailsCount++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        UpdateExportStatus();
                                    });
                                }
                                catch (Exception e4){
                                    
                                    string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                    
                           LogDll.WriteErrorLog (" " + str4 + " in VC.TPR59");
                                }
                            }
                            // PDF export
                            else if (iExportType == 12){
                                string strHTMLFilePath = string.Empty;
                                string outputFileName11 = string.Empty;
                                string outputFileName112 = string.Empty;
                                string outputFileName120 = string.Empty;
                                string outputFileName121 = "";
                                try{
                                    try{
                                        outputFileName120 = Constants.exporter.GetSavingName(msg25, msgClone, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                    }
                                    catch(Exception e4){
                                        
                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                        
                               LogDll.WriteErrorLog (" " + str4 + " in VC.TP61");
                                        outputFileName120 = iCurConvertedEMailsPerFolder.ToString();
                                    }
                                    // PreparePdfExportPaths fills in the paths used below. outputFileName11 is the
                                    // directory whose top-level files become PDF attachments,
                                    // outputFileName112 is the intermediate HTML file, and
                                    // outputFileName121 is the PDF.
                                    Constants.exporter.PreparePdfExportPaths(ref outputFileName11, ref outputFileName112, outputFileName120, DFP, curFolderList[index], ref outputFileName121, index);
                                    string outputFileName1123 = outputFileName112;
                                    try{
                                        msgClone.BodyEncoding = UTF8Encoding.UTF8;
                                        msgClone.Save(outputFileName1123, SaveOptions.DefaultHtml);
                                    }
                                    catch (Exception e5){
                                        
                                        string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                        
                               LogDll.WriteErrorLog (" " + str5 + " in VC.TP63");
                                        try{
                                            bExportFailed = true;
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch(Exception e6){
                                            
                                            string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                            
                                   LogDll.WriteErrorLog (" " + str6 + " in VC.TP64");
                                        }
                                    }
                                    string strMailAttachmentsList = string.Empty;
                                    try{
                                        string my1r = msg25.DeliveryTime.ToString();
                                    }
                                    catch (Exception e6){
                                        string temp67 = msgClone.Date.ToString();
                                        
                                        string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                        
                               LogDll.WriteErrorLog (" " + str6 + " in VC.TP67");
                                    }
                                    string strTemp67 = string.Empty;
                                    string strHTMLContent67 = string.Empty;
                                    // Six fills in two values. strTemp67 decides by its length
                                    // whether attachments are embedded, and strHTMLContent67 feeds
                                    // the Aspose.Words fallback.
                                    Constants.exporter.ExportMessageToFile(outputFileName11, msg25, ref strTemp67, msgClone, outputFileName1123, ref strHTMLContent67);
                                    MemoryStream sourceByteArray572 = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(strHTMLContent67));
                                    try{
                                        StreamWriter htmlStreamWriter = new StreamWriter(sourceByteArray572);
                                        htmlStreamWriter.Write(strHTMLContent67);
                                        htmlStreamWriter.Flush();
                                        iText.Html2pdf.ConverterProperties converterProperties = new iText.Html2pdf.ConverterProperties();
                                        FileStream outPutStream11 = new FileStream(outputFileName1123, FileMode.Open, FileAccess.Read);
                                        FileStream pdfDest = new FileStream(outputFileName121, FileMode.CreateNew, FileAccess.Write);
                                        // iText renders the HTML file saved above, not
                                        // strHTMLContent67. FileMode.CreateNew throws if the PDF
                                        // already exists, which sends the message to the
                                        // Aspose.Words fallback below.
                                        HtmlConverter.ConvertToPdf(outPutStream11, pdfDest, converterProperties);
                                    }
                                    catch (Exception e6)
                                    {
                                        string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                        LogDll.WriteErrorLog(" " + str6 + " in VC.TP80");
                                        try{
                                            // The partial or older PDF is removed first, and the
                                            // HTML is then rendered with Aspose.Words instead.
                                            // HTMLCallBack handles loading the resources the HTML
                                            // refers to.
                                            if (System.IO.File.Exists(outputFileName121)){
                                                File.Delete(outputFileName121);
                                            }
                                            var saveOptions2 = new Aspose.Words.Loading.HtmlLoadOptions();
                                            saveOptions2.ResourceLoadingCallback = new HTMLCallBack();
                                            sourceByteArray572.Position = 0;
                                            Aspose.Words.Document doc2 = new Aspose.Words.Document(sourceByteArray572, saveOptions2);
                                            doc2.ResourceLoadingCallback = new HTMLCallBack();
                                            doc2.Save(outputFileName121, Aspose.Words.SaveFormat.Pdf);
                                        }
                                        catch (Exception e7){
                                            
                                            string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                            
                   LogDll.WriteErrorLog ($" {str7} in VC.TP800123");
                                        }
                                    }
                                    // Drops the last 4 characters of the PDF path, which are its
                                    // ending, and adds ConstantsDll.FIVETWO to get a temporary
                                    // output path. For example, "/out/a.pdf" becomes "/out/a"
                                    // followed by ConstantsDll.FIVETWO.
                                    string outputFileName12 = outputFileName121.Remove(outputFileName121.Length - 4);
                                    outputFileName12 += ConstantsDll.FIVETWO;
                                    // With bPDFFlag false, the attachment files are embedded with
                                    // iText below. With it true, the work goes to MergeAttachmentsIntoPdf.
                                    if (bPDFFlag == false){
                                        try{
                                            if (strTemp67.Length > 0){
                                                // The PDF is read and rewritten as PDF 2.0, with
                                                // every top-level file in outputFileName11 attached.
                                                // The rewritten copy then takes the original's
                                                // place.
                                                PdfReader pdfReader = new PdfReader(outputFileName121);
                                                PdfWriter pdfWriter = new PdfWriter(outputFileName12, new WriterProperties().SetPdfVersion(PdfVersion.PDF_2_0));
                                                PdfDocument pdfDocument = new PdfDocument(pdfReader, pdfWriter);
                                                var document1 = new iText.Layout.Document(pdfDocument);
                                                foreach (string file in Directory.EnumerateFiles(outputFileName11, "*.*", SearchOption.TopDirectoryOnly)){
                                                    FileInfo fileInfo = new FileInfo(file);
                                                    byte[] data = System.IO.File.ReadAllBytes(file);
                                                    iText.Kernel.Pdf.Filespec.PdfFileSpec fileSpec = iText.Kernel.Pdf.Filespec.PdfFileSpec.CreateEmbeddedFileSpec(pdfDocument, data, null, fileInfo.Name, null, null, null);
                                                    pdfDocument.AddFileAttachment(fileInfo.Name, fileSpec);
                                                }
                                                // Closing writes the new file out. Only after that
                                                // can the original be deleted and the copy moved
                                                // into its place.
                                                pdfDocument.Close();
                                                File.Delete(outputFileName121);
                                                File.Move(outputFileName12, outputFileName121);
                                                File.Delete(outputFileName12);
                                            }
                                        }
                                        catch (Exception e7){
                                            
                                            string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                            
                                   LogDll.WriteErrorLog (" " + str7 + " in VC.TPR79");
                                        }
                                    }
                                    else{
                                        try{
                                            Constants.exporter.MergeAttachmentsIntoPdf(outputFileName121, outputFileName11);
                                        }
                                        catch (Exception e7){
                                            
                                            string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                            
                                   LogDll.WriteErrorLog (" " + str7 + " in VC.Thread26");
                                        }
                                    }
                                    // The watermark is applied after attachments are embedded, so
                                    // it lands on the final file.
                                    if (strProductType == ConstantsDll.TWOFIVE){
                                        try{
                                            Constants.exporter.WaterMarkPdf(outputFileName121);
                                        }
                                        catch (Exception e7){
                                            
                                            string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                            
                                   LogDll.WriteErrorLog (" " + str7 + " in VC.TPR7901");
                                        }
                                    }
                                    if (!bExportFailed)
                                    try{
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                        iTotFailedEmailsCount--;
                                        Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                        iTotConvertedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception e7){
                                        
                                        string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                        
                               LogDll.WriteErrorLog (" " + str7 + " in VC.TPR81");
                                    }
                                    // The intermediate HTML file and the extracted attachment
                                    // files are removed once the PDF is done. Only the top level
                                    // is touched, and the directory itself is kept.
                                    if (File.Exists(outputFileName1123)){
                                        File.Delete(outputFileName1123);
                                    }
                                    strHTMLFilePath = outputFileName1123;
                                    foreach (string file in Directory.EnumerateFiles(outputFileName11, "*.*", SearchOption.TopDirectoryOnly)){
                                        File.Delete(file);
                                    }
                                }
                                catch (Exception e9){
                                    string str9 = System.String.Format(ConstantsDll.TWELVE, e9);
                   LogDll.WriteErrorLog (" " + str9 + " in VC.TPR82");
                                    if (File.Exists(strHTMLFilePath)){
                                        File.Delete(strHTMLFilePath);
                                    }
                                }
                            }
                            // MBox TB export
                            else if (iExportType == 8){
                                try{
                                    try{
                                        try{
                                            // For type 8, the count move sits in the same try as
                                            // WriteMessage, so here it happens only when the write
                                            // succeeds.
                                            Constants.exporter.inputListFinTBFileInfo[index].WriteMessage(msgClone);
                                            try{
                                                Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                                iTotFailedEmailsCount--;
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e4)
                                            {
                                                
                                                string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                                
                                   LogDll.WriteErrorLog (" " + str4 + " in VC.TPR84");
                                            }
                                        }
                                        catch (Exception e5)
                                        {
                                            
                                            string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                            
                                   LogDll.WriteErrorLog (" " + str5 + " in VC.TPR85");
                                            try{
                                                Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e6)
                                            {
                                                
                                                string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                                
                                       LogDll.WriteErrorLog (" " + str6 + " in VC.TPR86");
                                            }
                                        }
                                    }
                                    catch (Exception e7){
                                        
                                        string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                        
                               LogDll.WriteErrorLog (" " + str7 + " in VC.TPR87");
                                    }
                                }
                                catch (Exception e8){
                                    
                                    string str8 = String.Format(ConstantsDll.TWELVE, e8);
                                    
                           LogDll.WriteErrorLog (" " + str8 + " in VC.TPR88");
                                }
                            }
                            // Upload to the destination mail server
                            else if (iExportType == 13 || iExportType == 14 || iExportType == 15 || iExportType == 16 || iExportType == 17 || iExportType == 18 || iExportType == 19 || iExportType == 23){
                                // The upload types append the message to IMAPDestPath on
                                // imapClientDest.
                                try{
                                    try
                                    {
                                        bool bFlagUseImapOrNot = false;
                                        #region Check for Valid Message
                                        try{
                                            // TwoFive decides whether the message can be uploaded.
                                            // When it returns false or throws, the message is
                                            // counted as failed and the loop below ends without
                                            // appending.
                                            bFlagUseImapOrNot = Constants.exporter.TwoFive(msgClone);
                                            if(bFlagUseImapOrNot == false){
                                                Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                        }
                                        catch (Exception e4){
                                            
                                            string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                            
                                   LogDll.WriteErrorLog (" " + str4 + " in VC.TPR89");
                                            try{
                                                Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                                iTotFailedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e5)
                                            {
                                                
                                                string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                                
                                       LogDll.WriteErrorLog (" " + str5 + " in VC.TPR90");
                                            }
                                        }
                                        #endregion
                                        // Repeats the append until it succeeds or the user gives
                                        // up in the alert.
                                        while (true){
                                            try
                                            {

                                                #region Else Part

                                                // SkipFile becomes a stop request. The current
                                                // message is still appended, and the method returns
                                                // at the stop check after the progress update below.
                                                if (SkipFile) { StopFlag = true; }
                                                if (bFlagUseImapOrNot){
                                                    // The single message is wrapped in a list because
                                                    // AppendMessages takes a collection.
                                                    imapClientDest.AppendMessages(IMAPDestPath, new List<MailMessage>(new MailMessage[] { msgClone }));
                                                    
                                                    try{
                                                        Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                                        iTotFailedEmailsCount--;
                                                        Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                                        iTotConvertedEmailsCount++;
                                                        BeginInvokeOnMainThread(() =>
                                                        {
                                                            UpdateExportStatus();
                                                        });
                                                    }
                                                    catch (Exception e4){
                                                        
                                                        string str4 = String.Format(ConstantsDll.TWELVE, e4);
                                                        
                                               LogDll.WriteErrorLog (" " + str4 + " in VC.TPR91");
                                                    }
                                                }
                                                #endregion

                                                break;
                                            }
                                            catch (Exception e5)
                                            {
                                                string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                    LogDll.WriteErrorLog (" " + str5 + " in VC.TPR92");

                                                // Set to 2 before the alert is posted, and the loop
                                                // below spins until the alert handler changes it. A
                                                // value of 1 means give up, and the message is
                                                // counted as failed. Any other value goes round the
                                                // outer loop and tries the append again.
                                                IMAPAppendAlertReturnFlag = 2;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    IMAPAppendAlert();
                                                });
                                                while (IMAPAppendAlertReturnFlag == 2) {}
                                                // On the give-up path, the failed counts rise but no
                                                // status refresh is posted.
                                                if (IMAPAppendAlertReturnFlag == 1){
                                                    iTotFailedEmailsCount++;
                                                    Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e5){
                                        
                                        string str5 = String.Format(ConstantsDll.TWELVE, e5);
                                        
                               LogDll.WriteErrorLog (" " + str5 + " in VC.TPR93");
                                    }
                                }
                                catch (Exception e6){
                                    
                                    string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                    
                           LogDll.WriteErrorLog (" " + str6 + " in VC.TPR94");
                                }
                            }
                            else if (iExportType == 10){
                                try{
                                    string strNewEmailSaveFileName = string.Empty;
                                    string outputFilePath1 = string.Empty;
                                    string strTBSaveFileName = string.Empty;
                                    try{
                                        strNewEmailSaveFileName = Constants.exporter.GetSavingName(msg25, msgClone, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                    }
                                    catch (Exception e6){
                                        
                                        string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                        
                               LogDll.WriteErrorLog (" " + str6 + " in VC.1.130");
                                        strNewEmailSaveFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }
                                    string outputDirectoryPath1 = DFP;
                                    // For type 10, Ten sets the output directory and file name,
                                    // and SaveAsHtml writes the message to that file. NameDocFile then
                                    // derives folderName from the file name for ExportDocWithAttachments.
                                    Constants.exporter.PrepareAttachmentOutput(ref outputDirectoryPath1, ref strTBSaveFileName, DFP, strNewEmailSaveFileName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                    outputFilePath1 = strTBSaveFileName;
                                    try{
                                        Constants.exporter.SaveAsHtml(msgClone, strTBSaveFileName);
                                    }
                                    catch (Exception e6){
                                        
                                        string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                        
                               LogDll.WriteErrorLog (" " + str6 + " in VC.1.131");
                                        try{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception e7){
                                            
                                            string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                            
                                   LogDll.WriteErrorLog (" " + str7 + " in VC.1.132");
                                        }
                                    }
                                    string folderName = "";
                                    Constants.exporter.NameDocFile(ref folderName, strTBSaveFileName);
                                    int iResult = Constants.exporter.ExportDocWithAttachments(msg25, outputDirectoryPath1, msgClone, outputFilePath1, folderName);
                                    try{
                                        // A result of 0 from ExportDocWithAttachments means success. Any other
                                        // value counts the message as failed.
                                        if (iResult == 0){
                                            try{
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e7){
                                                
                                                string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                                
                                       LogDll.WriteErrorLog (" " + str7 + " in VC.1.133");
                                            }
                                        }
                                        else{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                    }
                                    catch (Exception e7){
                                        
                                        string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                        
                               LogDll.WriteErrorLog (" " + str7 + " in VC.1.134");
                                        try{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch(Exception e8){
                                            
                                            string str8 = String.Format(ConstantsDll.TWELVE, e8);
                                            
                                   LogDll.WriteErrorLog (" " + str8 + " in VC.1.135");
                                        }
                                    }
                                    // The file written by SaveAsHtml is removed once ExportDocWithAttachments has used
                                    // it.
                                    if (File.Exists(outputFilePath1)){
                                        File.Delete(outputFilePath1);
                                    }
                                }
                                catch (Exception e8){
                                    
                                    string str8 = String.Format(ConstantsDll.TWELVE, e8);
                                    
                           LogDll.WriteErrorLog (" " + str8 + " in VC.1.137");
                                }
                            }
                            else if (iExportType == 11){
                                try{
                                    string strNewEmailSaveFileName = string.Empty;
                                    string outputFilePath1 = string.Empty;
                                    string strTBSaveFileName = string.Empty;
                                    try{
                                        strNewEmailSaveFileName = Constants.exporter.GetSavingName(msg25, msgClone, iCurConvertedEMailsPerFolder, SelectedNamingCon);
                                    }
                                    catch (Exception e6){
                                        
                                        string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                        
                               LogDll.WriteErrorLog (" " + str6 + " in VC.1.140");
                                        strNewEmailSaveFileName = iCurConvertedEMailsPerFolder.ToString();
                                    }
                                    string outputDirectoryPath1 = DFP;
                                    // Type 11 follows the same steps as type 10, with NameDocxFile and
                                    // ExportDocxWithAttachments in place of NameDocFile and ExportDocWithAttachments. A result of 0
                                    // again means success.
                                    Constants.exporter.PrepareAttachmentOutput(ref outputDirectoryPath1, ref strTBSaveFileName, DFP, strNewEmailSaveFileName, curFolderList[index], iCurConvertedEMailsPerFolder);
                                    outputFilePath1 = strTBSaveFileName;
                                    try{
                                        Constants.exporter.SaveAsHtml(msgClone, strTBSaveFileName);
                                    }
                                    catch (Exception e6){
                                        
                                        string str6 = String.Format(ConstantsDll.TWELVE, e6);
                                        
                               LogDll.WriteErrorLog (" " + str6 + " in VC.1.141");
                                        try{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch (Exception e7){
                                            
                                            string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                            
                                   LogDll.WriteErrorLog (" " + str7 + " in VC.1.142");
                                        }
                                    }
                                    int i11111 = strTBSaveFileName.Length;
                                    string folderName = "";
                                    Constants.exporter.NameDocxFile(ref folderName, strTBSaveFileName);
                                    int iResult = Constants.exporter.ExportDocxWithAttachments(msg25, outputDirectoryPath1, msgClone, outputFilePath1, folderName);
                                    try{
                                        if (iResult == 0){
                                            try{
                                                Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                                iTotConvertedEmailsCount++;
                                                BeginInvokeOnMainThread(() =>
                                                {
                                                    UpdateExportStatus();
                                                });
                                            }
                                            catch (Exception e7){
                                                
                                                string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                                
                                       LogDll.WriteErrorLog (" " + str7 + " in VC.1.143");
                                            }
                                        }
                                        else{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                    }
                                    catch (Exception e7){
                                        
                                        string str7 = String.Format(ConstantsDll.TWELVE, e7);
                                        
                               LogDll.WriteErrorLog (" " + str7 + " in VC.1.144");
                                        try{
                                            Constants.exporter.FailedEMailsPerFolderCountList[index]++;
                                            iTotFailedEmailsCount++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                UpdateExportStatus();
                                            });
                                        }
                                        catch(Exception e8){
                                            
                                            string str8 = String.Format(ConstantsDll.TWELVE, e8);
                                            
                                   LogDll.WriteErrorLog (" " + str8 + " in VC.1.145");
                                        }
                                    }
                                }
                                catch (Exception e8){
                                    
                                    string str8 = String.Format(ConstantsDll.TWELVE, e8);
                                    
                           LogDll.WriteErrorLog (" " + str8 + " in VC.1.146");
                                }
                            }   
                            else if (iExportType == 9){
                                try{
                                    // Type 9 writes one XML file per message into this folder's
                                    // inputListFinOLMFolderInfo directory. The name is built from
                                    // ConstantsDll.FIVENINE, k and ConstantsDll.SIXTY.
                                    string strEmailxmlPath12 = Constants.exporter.inputListFinOLMFolderInfo[index] + ConstantsDll.TEN + ConstantsDll.FIVENINE + k + ConstantsDll.SIXTY;
                                    // CreateXMLFile gets both forms of the message, plus the
                                    // folder directory and DFP.
                                    Constants.exporter.CreateXMLFile(msgClone, msg25, strEmailxmlPath12, Constants.exporter.inputListFinOLMFolderInfo[index], DFP);
                                    try{
                                        Constants.exporter.FailedEMailsPerFolderCountList[index]--;
                                        iTotFailedEmailsCount--;
                                        Constants.exporter.ConvertedEMailsPerFolderCountList[index]++;
                                        iTotConvertedEmailsCount++;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            UpdateExportStatus();
                                        });
                                    }
                                    catch (Exception e9){
                                        
                                        string str9 = String.Format(ConstantsDll.TWELVE, e9);
                                        
                               LogDll.WriteErrorLog (" " + str9 + " in VC.TPR141");
                                    }
                                }
                                catch (Exception e40){
                                    
                                    string str40 = String.Format(ConstantsDll.TWELVE, e40);
                                    
                           LogDll.WriteErrorLog (" " + str40 + " in VC.TPR142");
                                }
                            }
                            // Runs for every export type once the message has been handled,
                            // whatever the outcome.
                            try{
                                IntermediateProgress = (index) * ProgressValue + Constants.exporter.ConvertedEMailsPerFolderCountList[index] * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[index]);
                                BeginInvokeOnMainThread(() =>
                                {
                                    UpdateIntermediateProgressBar();
                                });
                            } 
                            catch (Exception e1){
                                
                                string str1 = String.Format(ConstantsDll.TWELVE, e1);
                                
                       LogDll.WriteErrorLog (" " + str1 + " in VC.TPR94-01");
                            }
                            // Checked after the message is finished, so a stop request ends the
                            // retry between messages. This includes a stop raised by SkipFile.
                            if(StopFlag == true){
                                return;
                            }
                        }
                        catch (Exception e1){
                            
                            string str1 = String.Format(ConstantsDll.TWELVE, e1);
                            
                   LogDll.WriteErrorLog (" " + str1 + " in VC.TPR95");
                        }
                        // Advanced only for messages that passed the filter and reached the export
                        // step, including ones whose export threw. The `continue` paths skip it,
                        // so the XML file numbers of type 9 count only messages that reached an
                        // export.
                        tempIndex++;
                    }
                }
                catch{
                    try{
                        string strLog = ConstantsDll.SEVENTHREE + iTotalMessages.ToString(); 
                        if (t1.Length > 0){
                            strLog = ConstantsDll.SEVENFOUR + str_1 + "(" + t1 + ConstantsDll.TENTWOEIGHT;
                        }
                        // The message is logged, counted and queued like one that could not be
                        // downloaded.
                        LogDll.WriteErrorLog(strLog);
                        iTotFailedEmailsCount++;
                        Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;
                        NewFailedList.Add(i);
                    }
                    catch (Exception e2){
                        
                        string str2 = String.Format(ConstantsDll.TWELVE, e2);
                        
               LogDll.WriteErrorLog (" " + str2 + " in VC.ThreadPR21");
                    }
                }
            }
          
            return;
        }
    }
}
