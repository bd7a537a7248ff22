using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Foundation;
using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Worker for a batch of source accounts (BatchModeDlg). The ticked folders of every
        /// account's user node go to the one destination chosen on Tab 2 (for a server, the
        /// account Tab2_IMAPLoginThread signed in to).
        /// </summary>
        private void bkThreadTab4Next_DoWork_BatchMode(object sender, DoWorkEventArgs eArgs)
        {
            BatchModeRun(sender, false);
        }

        /// <summary>
        /// Worker for a batch of destination accounts (DestBatchModeDlg, offered only with a
        /// source batch). Source and destination accounts are paired by their position in the two
        /// dialogs' lists: the n-th source account is copied to the n-th destination account.
        /// </summary>
        private void bkThreadTab4Next_DoWork_BatchModeDest(object sender, DoWorkEventArgs eArgs)
        {
            BatchModeRun(sender, true);
        }

        /// <summary>
        /// Runs bkThreadTab4Next_DoWork once for each batch account, with that account's sign-in
        /// in place, over one set of lists and counters for the whole run. The single worker is
        /// called with the account's address as its argument. It then skips its run resets, starts
        /// at iForIndex, stops at the first folder of another account, and leaves the completion to
        /// this method, which completes once after the last account.
        /// </summary>
        private void BatchModeRun(object sender, bool bDest)
        {
            string strBaseDFP = DFP;
            // Only a file destination made a dated folder (Tab2StartBackupClickBatchMode). Each
            // account then gets its own subfolder, as admin exports do per mailbox. OLM is left
            // out because its archive is built from DFP once the run is complete.
            bool bFileDest = !bDest && iExportType != 9 && !IsImapDestType() && Directory.Exists(strBaseDFP);
            bool bDestConnected = false;
            try
            {
                // The selection is gathered again account by account as GetSelectedItems does for
                // one account, so the lists have the shape the single worker expects. Each
                // account's folders form one run tagged in inputListFinUserEmail, and the user
                // nodes themselves are left out.
                List<Node> users = nodeTree.NodeList.FindAll(n => n.BatchModeUser == 1);
                Constants.exporter.inputListFin.Clear();
                Constants.inputListFinFID.Clear();
                Constants.exporter.inputListAEmail.Clear();
                Constants.exporter.inputListFinRoot.Clear();
                Constants.exporter.TotEMailsPerFolderCountList.Clear();
                Constants.exporter.inputListFinArchFlag.Clear();
                Constants.exporter.inputListFinUserEmail.Clear();
                foreach (Node user in users)
                {
                    Tab1SourceEmail = user.UserEmail;
                    GetSelectedItems(user);
                }

                // Counters and progress cover the whole batch, so the Demo limit and the report
                // count every account together.
                ProgressValue = ConstantsDll.ONHUDL / Math.Max(Constants.exporter.inputListFin.Count, 1);
                ThreadInitializaion();
                ConstantsDll.iFileIndexForProgress = ConstantsDll.ZEDL;
                ConstantsDll.iLastUpload = ConstantsDll.ZEDL;
                ConstantsDll.lUploadFiles.Clear();
                iUploadCount = ConstantsDll.ZEDL;
                bIsThreadRunning = false;
                iForIndex = ConstantsDll.ZEDL;
                iCurMsgFilesCount = ConstantsDll.ZEDL;
                IntermediateProgress = ConstantsDll.ZEDL;

                foreach (Node user in users)
                {
                    if (StopFlag)
                    {
                        break;
                    }
                    string strEmail = user.UserEmail;
                    int iEnd = iForIndex;
                    while (iEnd < Constants.exporter.inputListFin.Count && Constants.exporter.inputListFinUserEmail[iEnd] == strEmail)
                    {
                        iEnd++;
                    }
                    if (iEnd == iForIndex)
                    {
                        continue;
                    }

                    // The e-mail and password lists are matched by index, and the destination
                    // lists pair with them by the same index.
                    int iAccount = ConstantsDll.BatchModeEmailList.IndexOf(strEmail);
                    if (bDest && (iAccount < ConstantsDll.ZEDL || iAccount >= ConstantsDll.BatchModeEmailListDest.Count))
                    {
                        LogDll.WriteLog("No destination account for email id: " + strEmail);
                        DropBatchModeFolders(iEnd);
                        continue;
                    }

                    // BatchMode_Thread closed each account's session once its folders were read.
                    // The account is signed in to again as there, so one that fails now is left
                    // out; the worker then opens its own session with the same details.
                    Tab1SourceEmail = strEmail;
                    if (iAccount < ConstantsDll.ZEDL)
                    {
                        Tab1SourcePass = "";
                    }
                    else
                    {
                        Tab1SourcePass = ConstantsDll.BatchModePassList[iAccount];
                    }
                    int iLogin = IMAPLogin();
                    try
                    {
                        objMailBee.Disconnect();
                        objMailBee.Dispose();
                    }
                    catch
                    {
                    }
                    if (iLogin != ConstantsDll.ZEDL)
                    {
                        LogDll.WriteLog("Login failed for email id: " + strEmail);
                        DropBatchModeFolders(iEnd);
                        continue;
                    }

                    // The worker closes an IMAP destination at its end, so the destination (the
                    // account's own one in a destination batch) is signed in to for each account.
                    if (IsImapDestType())
                    {
                        if (bDest)
                        {
                            IMAPEmailDest = ConstantsDll.BatchModeEmailListDest[iAccount];
                            IMAPPassDest = ConstantsDll.BatchModePassListDest[iAccount];
                        }
                        try
                        {
                            objMailBeeDest.Disconnect();
                        }
                        catch
                        {
                        }
                        if (Tab2MailBeeLogin() == 1)
                        {
                            LogDll.WriteLog("Login failed for email id: " + IMAPEmailDest);
                            DropBatchModeFolders(iEnd);
                            continue;
                        }
                        // The first destination signed in to moves the window on to the report,
                        // as Tab2_IMAPLoginThread does for one.
                        if (bDest && !bDestConnected)
                        {
                            bDestConnected = true;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                ChangeTab2StatusTextSuccess();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                StopTab2ProgressBar();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                ShowStopButton();
                            });
                            this.BeginInvokeOnMainThread(() =>
                            {
                                CallTab4();
                            });
                        }
                    }

                    if (bFileDest)
                    {
                        DFP = strBaseDFP + ConstantsDll.TEN + strEmail;
                        try
                        {
                            Directory.CreateDirectory(DFP);
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.BMR01");
                            DFP = strBaseDFP;
                        }
                    }

                    bkThreadTab4Next_DoWork(sender, new DoWorkEventArgs(strEmail));
                    // The worker stopped before this account's last folder (stop, Demo limit or an
                    // error), so the run ends here, as a single run leaves its remaining folders.
                    if (iForIndex < iEnd)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.BMR02");
            }

            if (bFileDest)
            {
                DFP = strBaseDFP;
            }
            // No destination could be signed in to: the same end as a failed login in
            // Tab2_IMAPLoginThread, with nothing to complete.
            if (bDest && !bDestConnected)
            {
                this.BeginInvokeOnMainThread(() =>
                {
                    ChangeTab2StatusTextFailure();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    StopTab2ProgressBar();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    ShowXButton();
                });
                return;
            }
            EndRun();
        }

        /// <summary>
        /// Removes the folders from iForIndex up to iEnd (one account that could not be signed in
        /// to) from the selection lists, so the later accounts' folders keep their place in the
        /// per-folder result lists.
        /// </summary>
        private void DropBatchModeFolders(int iEnd)
        {
            int iCount = iEnd - iForIndex;
            Constants.exporter.inputListFin.RemoveRange(iForIndex, iCount);
            Constants.inputListFinFID.RemoveRange(iForIndex, iCount);
            Constants.exporter.inputListAEmail.RemoveRange(iForIndex, iCount);
            Constants.exporter.inputListFinRoot.RemoveRange(iForIndex, iCount);
            Constants.exporter.TotEMailsPerFolderCountList.RemoveRange(iForIndex, iCount);
            Constants.exporter.inputListFinArchFlag.RemoveRange(iForIndex, iCount);
            Constants.exporter.inputListFinUserEmail.RemoveRange(iForIndex, iCount);
        }
    }
}
