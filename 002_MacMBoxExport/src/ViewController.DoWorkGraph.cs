using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;

using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Microsoft.Identity.Client;

using Foundation;
using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region T2EWS_LO
        /// <summary>
        /// Signs in to an Outlook.com / Hotmail destination (export types 17 and 23) through
        /// Microsoft Graph, for the address in EWSEmail. The sign-in result goes to
        /// ConstantsDll.resultTar; the target's Aspose Graph client (CreateGraphTargetClient, used for calendars)
        /// and graphClientTar are built from it, and one folder listing checks that the mailbox
        /// answers. Tab2_EWSLoginThread waits for ConstantsDll.iAsyncThreadRet to leave zero, so
        /// every exit sets it, and only after CreateGraphTargetClient, which resets it. Returns 1 on failure and
        /// the zero constant on success.
        /// </summary>
        public async Task<int> Tab2EWS_LoginO()
        {
            try
            {
                if (ServicePointManager.SecurityProtocol != SecurityProtocolType.Tls12)
                {
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                }
                ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationHandler;

                IPublicClientApplication publicClientApp = PublicClientApplicationBuilder.Create(ConstantsDll.CLIENT_ID).WithRedirectUri(ConstantsDll.RED_URI).WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.RED_EXT, true).Build();
                IEnumerable<string> scopes = new List<string> { ConstantsDll.MAIL_RD_WR, ConstantsDll.MAIL_SND };
                // Interactive sign-in. If the user closes it, ExecuteAsync throws and the catch
                // below reports the failure.
                ConstantsDll.resultTar = await publicClientApp.AcquireTokenInteractive(scopes).WithLoginHint(EWSEmail).ExecuteAsync().ConfigureAwait(false);
                if (ConstantsDll.resultTar == null || ConstantsDll.resultTar.AccessToken == null)
                {
                    ConstantsDll.iAsyncThreadRet = 1;
                    return 1;
                }
                await CreateGraphTargetClient().ConfigureAwait(false);
                Constants.exporter.CreateMSGraphObjTar();
                // The first call on the new client. A wrong account or a mailbox without mail
                // access surfaces here as an exception.
                await ConstantsDll.graphClientTar.Me.MailFolders.GetAsync(config => config.QueryParameters.Top = 1).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.T2EWS_LO01");
                ConstantsDll.iAsyncThreadRet = 1;
                return 1;
            }
            ConstantsDll.iAsyncThreadRet = 1;
            return ConstantsDll.ZEDL;
        }
        #endregion

        #region BkThread next TO
        /// <summary>
        /// Background-worker body that copies the mail of an IMAP source into an Outlook.com /
        /// Hotmail destination through Microsoft Graph (export types 17 and 23). The source side
        /// is that of bkThreadTab4Next_DoWorkOffice365 (MailBee when iLibFlag is 1, with the
        /// Aspose client as fallback, resume points every ten messages); the destination side is
        /// that of bkThreadTab4Next_DoWorkSourceOffice365TO: the run's root folder DFP unless bDF
        /// is set, one target folder per source folder through CreateFolderOut, and each message
        /// through CreateMessageMSGraph.
        /// </summary>
        private void bkThreadTab4Next_DoWorkTO(object sender, DoWorkEventArgs eArgs)
        {
            Aspose.Email.Clients.Imap.ImapClient imapClientSrc = null;
            MailBee.ImapMail.Imap imapSrc = null;
            try
            {
                BeginCopyRun();
                bool bCMSource = bDF;
                if (!bCMSource && CreateGraphRootFolder() == false)
                {
                    return;
                }
                #region lib
                // The source library is the one the source login chose: MailBee when iLibFlag is
                // 1 (Tab1NextThread_LoginForLib2 returns 1 on success), with the Aspose client as
                // fallback (iLibFlag then becomes 2). When neither connects, the connection alert
                // is queued and the worker ends.
                if (iLibFlag == 1)
                {
                    try
                    {
                        if (Constants.exporter.Tab1NextThread_LoginForLib2(ref imapSrc, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource) != 1)
                        {
                            imapSrc = null;
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.001");
                        imapSrc = null;
                    }
                    if (imapSrc == null)
                    {
                        iLibFlag = 2;
                    }
                }
                if (iLibFlag == 2)
                {
                    if (Tab1NextThread_Login(ref imapClientSrc) != ConstantsDll.ZEDL || imapClientSrc == null)
                    {
                        Connection1AlertResponse = 0;
                        this.BeginInvokeOnMainThread(() =>
                        {
                            Connection1Alert1();
                        });
                        return;
                    }
                }
                #endregion
                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });

                #region convert
                foreach (string strEachFolder in Constants.exporter.inputListFin)
                {
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }
                    // The resume key is built as in bkThreadTab4Next_DoWorkOffice365, so a resumed
                    // run finds the points an earlier run of either worker wrote.
                    string sTarget = strEachFolder;
                    if (MailBeeDelimeter == ConstantsDll.THIRTEEN)
                    {
                        sTarget = sTarget.Replace(ConstantsDll.TWO, "");
                    }
                    string sScanInfoStr = selectedSource + ConstantsDll.TWOFOUR + Tab1SourceEmail + ConstantsDll.TWOFOUR + sTarget;
                    bool bIsDone = false;
                    int iStartFromThisMessageNo = 1;
                    try
                    {
                        if (bResume && iLibFlag == 1)
                        {
                            LogDll.FindEntryInInfoFile(sScanInfoStr, ref iStartFromThisMessageNo, ref bIsDone);
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.002");
                        iStartFromThisMessageNo = 1;
                    }
                    if (!StartFolder(strEachFolder, strEachFolder))
                    {
                        continue;
                    }
                    string strDestFolder = bCMSource ? TranslateFolderPath(strEachFolder) : DFP + ConstantsDll.TEN + strEachFolder;
                    // IMAPDestPath names the Desktop folder for messages that could not be sent.
                    IMAPDestPath = strDestFolder;
                    string strPath = Constants.exporter.CreateFolderOut(strDestFolder);
                    if (strPath.Length == 0)
                    {
                        FailFolder();
                        continue;
                    }
                    BeginFolder();
                    int k = iForIndex;

                    if (iLibFlag == 1)
                    {
                        #region using MailBeeLib
                        int messageCount = 0;
                        try
                        {
                            imapSrc.SelectFolder(strEachFolder);
                            messageCount = imapSrc.MessageCount;
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.003");
                            iFlag1 = 2;
                            Connection1AlertResponse = 0;
                            this.BeginInvokeOnMainThread(() =>
                            {
                                Connection1Alert1();
                            });
                        }
                        // MailBee addresses messages by their 1-based sequence number, so a resume
                        // point is a position in the folder.
                        for (int i = iStartFromThisMessageNo; i <= messageCount; i++)
                        {
                            if (StopFlag || TrialLimitReached())
                            {
                                break;
                            }
                            if ((i % 10) == 0)
                            {
                                int iDone = i - 1;
                                this.BeginInvokeOnMainThread(() =>
                                {
                                    LogDll.AddEntryToInfoFile(sScanInfoStr, iDone);
                                });
                            }
                            Aspose.Email.MailMessage asposeMessage = null;
                            string strFlags = "";
                            try
                            {
                                // The MailBee message is handed on through its MIME text.
                                MailBee.Mime.MailMessage mailMessage = imapSrc.DownloadEntireMessage(i, false);
                                if (mailMessage != null)
                                {
                                    MemoryStream memStrm = new MemoryStream();
                                    mailMessage.SaveMessage(memStrm);
                                    memStrm.Position = 0;
                                    asposeMessage = Aspose.Email.MailMessage.Load(memStrm);
                                    DateTime dtDate = DateTime.MinValue;
                                    GetSourceFlags(imapSrc, i, mailMessage, ref strFlags, ref dtDate);
                                }
                            }
                            catch (Exception e)
                            {
                                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.004");
                            }
                            if (asposeMessage == null)
                            {
                                LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + strEachFolder);
                                FailedList.Add(i);
                                CountItem(k, false);
                                continue;
                            }
                            CopyMessageToGraph(asposeMessage, strFlags.Contains("\\Seen"), strPath, k);
                            ProgressItem(k, i);
                        }
                        #endregion using MailBeeLib
                    }
                    else if (iLibFlag == 2)
                    {
                        #region using Aspose
                        Aspose.Email.Clients.Imap.PageSettings ps = new Aspose.Email.Clients.Imap.PageSettings { AscendingSorting = true };
                        Aspose.Email.Clients.Imap.ImapPageInfo page = null;
                        try
                        {
                            imapClientSrc.SelectFolder(strEachFolder);
                            page = imapClientSrc.ListMessagesByPage(30, ps);
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.005");
                            iFlag1 = 2;
                        }
                        int i = 0;
                        while (page != null)
                        {
                            foreach (Aspose.Email.Clients.Imap.ImapMessageInfo messageInfo in page.Items)
                            {
                                if (StopFlag || TrialLimitReached())
                                {
                                    break;
                                }
                                i++;
                                Aspose.Email.MailMessage asposeMessage = null;
                                try
                                {
                                    asposeMessage = imapClientSrc.FetchMessage(messageInfo.UniqueId);
                                }
                                catch (Exception e)
                                {
                                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.006");
                                }
                                if (asposeMessage == null)
                                {
                                    LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + i.ToString() + ConstantsDll.FOURSIX + strEachFolder);
                                    FailedList.Add(i);
                                    CountItem(k, false);
                                    continue;
                                }
                                CopyMessageToGraph(asposeMessage, messageInfo.IsRead, strPath, k);
                                ProgressItem(k, i);
                            }
                            if (StopFlag || TrialLimitReached() || page.LastPage)
                            {
                                break;
                            }
                            try
                            {
                                page = imapClientSrc.ListMessagesByPage(page.NextPage, ps);
                            }
                            catch (Exception e)
                            {
                                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.007");
                                iFlag1 = 2;
                                break;
                            }
                        }
                        #endregion using Aspose
                    }
                    EndFolder(iStartFromThisMessageNo, FailedList, 0);
                }
                #endregion convert
                DisconnectImapSource(imapSrc, imapClientSrc);
                EndRun();
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.008");
                DisconnectImapSource(imapSrc, imapClientSrc);
                EndRun();
            }
        }
        #endregion BkThread next TO

        #region BkThread next Office365SO
        /// <summary>
        /// Background-worker body that copies the mail of an Outlook.com / Hotmail source (read
        /// through Microsoft Graph, as bkThreadTab4Next_DoWorkSO reads it) into Office 365,
        /// Exchange Server or Hosted Exchange (export types 16, 22 and 26, signed in before as
        /// Client). The destination side is that of bkThreadTab4Next_DoWorkOffice365: the root
        /// folder DFP under the primary or archive root unless bDF is set, one folder per source
        /// folder through CreateEWSFolder, and each message through AppendMessage. Events go into
        /// the destination's calendar; contact folders of the source have no such step here and
        /// are recorded as skipped.
        /// </summary>
        private void bkThreadTab4Next_DoWorkOffice365SO(object sender, DoWorkEventArgs eArgs)
        {
            try
            {
                BeginCopyRun();
                bool bCMSource = bDF;
                IEWSClient ews = Client;
                string necessaryPath = bPMailBox ? mailboxInfo.RootUri : ConstantsDll.EIGHT;
                try
                {
                    if (!bCMSource)
                    {
                        // An existing folder named DFP is reused rather than created again.
                        if (!ews.FolderExists(necessaryPath, DFP))
                        {
                            RootFolder = ews.CreateFolder(necessaryPath, DFP);
                        }
                        else
                        {
                            RootFolder = ews.GetFolderInfo(DFP);
                        }
                    }
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.010");
                    RootFolderFailed(strTemp1.IndexOf(ConstantsDll.EIGHTEIGHT) != -1);
                    return;
                }
                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                foreach (string strEachFolder in Constants.exporter.inputListFin)
                {
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }
                    string strFID = Constants.inputListFinFID[iForIndex];
                    if (!StartFolder(strEachFolder, strEachFolder))
                    {
                        continue;
                    }
                    if (strFID.StartsWith("Con"))
                    {
                        SkipFolder();
                        continue;
                    }
                    if (strFID.StartsWith("Cal"))
                    {
                        // Events go into the destination's calendar through CreateAppointment.
                        BeginFolder();
                        CopyGraphContactsOrEvents(strFID.Remove(0, 3), false, item =>
                        {
                            MapiCalendar cal = (MapiCalendar)item;
                            Aspose.Email.MailAddressCollection attendees = new Aspose.Email.MailAddressCollection();
                            foreach (MapiRecipient rec in cal.Attendees.AppointmentRecipients)
                            {
                                attendees.Add(new Aspose.Email.MailAddress(rec.EmailAddress));
                            }
                            CreateEWSAppointment(new Aspose.Email.Calendar.Appointment(cal.Location ?? " ", cal.StartDate, cal.EndDate, null, attendees) { Summary = cal.Subject, Description = cal.Body });
                            return true;
                        });
                        EndFolder(1, FailedList, 0);
                        continue;
                    }
                    ExchangeFolderInfo rFolder = new ExchangeFolderInfo();
                    if (MakeEWSDestFolder(ref ews, strEachFolder, necessaryPath, ref rFolder) == false)
                    {
                        FailFolder();
                        continue;
                    }
                    BeginFolder();
                    ReadGraphSourceMail((message, isRead, k) =>
                    {
                        CopyMessageToEWS(message, ref ews, ref rFolder, k);
                    });
                    EndFolder(1, FailedList, 0);
                }
                EndRun();
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.011");
                if (strTemp1.IndexOf(ConstantsDll.EIGHTEIGHT) != -1)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        CreatFolderFailedAlert();
                    });
                }
                EndRun();
            }
        }
        #endregion BkThread next Office365SO

        #region BkThread next SOTO
        /// <summary>
        /// Background-worker body that copies an Outlook.com / Hotmail source into an Outlook.com /
        /// Hotmail destination, both through Microsoft Graph (export types 17 and 23). The source
        /// is read as bkThreadTab4Next_DoWorkSO reads it (the "Con" and "Cal" folder ids mark
        /// contact and calendar folders); the destination steps are those of
        /// bkThreadTab4Next_DoWorkSourceOffice365TO: mail through CreateFolderOut and
        /// CreateMessageMSGraph, contacts through CreateSingleContact into the folder of the same
        /// name (the default "Contacts" folder goes to the root contact list), and events into the
        /// calendar of the same name, created when missing.
        /// </summary>
        private void bkThreadTab4Next_DoWorkSOTO(object sender, DoWorkEventArgs eArgs)
        {
            try
            {
                BeginCopyRun();
                bool bCMSource = bDF;
                if (!bCMSource && CreateGraphRootFolder() == false)
                {
                    return;
                }
                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                foreach (string strEachFolder in Constants.exporter.inputListFin)
                {
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }
                    if (!StartFolder(strEachFolder, strEachFolder))
                    {
                        continue;
                    }
                    IMAPDestPath = strEachFolder;
                    string strFID = Constants.inputListFinFID[iForIndex];
                    if (strFID.StartsWith("Con"))
                    {
                        #region contacts
                        // The default contacts ("Con0") go to the target's root contact list;
                        // other folders to the folder of the same name, created when missing.
                        bool bFF = strEachFolder == "Contacts";
                        string strTemp = string.Empty;
                        if (!bFF)
                        {
                            strTemp = Constants.exporter.FindContactFolder(strEachFolder);
                            if (strTemp.Length <= 0)
                            {
                                strTemp = Constants.exporter.CreateContactFolder(strEachFolder);
                            }
                            if (strTemp.Length <= 0)
                            {
                                FailFolder();
                                continue;
                            }
                        }
                        BeginFolder();
                        CopyGraphContactsOrEvents(strFID.Remove(0, 3), true, item => Constants.exporter.CreateSingleContact((MapiContact)item, strTemp, bFF) != null);
                        #endregion contacts
                    }
                    else if (strFID.StartsWith("Cal"))
                    {
                        #region calendars
                        string strTemp = Constants.exporter.FindCalendarFolder(strEachFolder);
                        if (strTemp.Length <= 0)
                        {
                            strTemp = Constants.exporter.CreateCandendarFolder(strEachFolder);
                        }
                        if (strTemp.Length <= 0)
                        {
                            FailFolder();
                            continue;
                        }
                        BeginFolder();
                        CopyGraphContactsOrEvents(strFID.Remove(0, 3), false, item =>
                        {
                            Microsoft.Graph.Models.Event event1 = Constants.exporter.CreateSingleCalendar((MapiCalendar)item);
                            return event1 != null && Constants.exporter.CreateEventInTarget(event1, strTemp) != null;
                        });
                        #endregion calendars
                    }
                    else
                    {
                        #region mail
                        string strDestFolder = bCMSource ? TranslateFolderPath(strEachFolder) : DFP + ConstantsDll.TEN + strEachFolder;
                        IMAPDestPath = strDestFolder;
                        string strPath = Constants.exporter.CreateFolderOut(strDestFolder);
                        if (strPath.Length == 0)
                        {
                            FailFolder();
                            continue;
                        }
                        BeginFolder();
                        ReadGraphSourceMail((message, isRead, k) =>
                        {
                            CopyMessageToGraph(message, isRead, strPath, k);
                        });
                        #endregion mail
                    }
                    EndFolder(1, FailedList, 0);
                }
                EndRun();
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.020");
                EndRun();
            }
        }
        #endregion BkThread next SOTO

        #region Graph worker steps
        /// <summary>
        /// The start of a copy run: BeginRun, then DFP, the run's root folder name, from entry 16
        /// of the current culture's date-time formats.
        /// </summary>
        private void BeginCopyRun()
        {
            BeginRun(true);
            string strTime = DateTime.Now.GetDateTimeFormats()[16];
            DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strTime;
            ConstantsDll.PathForDropBox = DFP;
            ConstantsDll.RootPathForDropBox = strTime;
        }

        /// <summary>
        /// Creates the run's root folder DFP in the Graph target. A failure ends the run as a
        /// failed root folder does in bkThreadTab4Next_DoWorkOffice365, and false is returned.
        /// </summary>
        private bool CreateGraphRootFolder()
        {
            if (Constants.exporter.CreateFolderOut(DFP).Length > 0)
            {
                return true;
            }
            LogDll.WriteErrorLog(" " + ConstantsDll.CreateFolderErre + " in VC.G.031");
            RootFolderFailed(true);
            return false;
        }

        /// <summary>
        /// Ends a run whose root folder could not be made: the alert when bAlert is set, then the
        /// completion flag and the buttons, without the completion procedure.
        /// </summary>
        private void RootFolderFailed(bool bAlert)
        {
            if (bAlert)
            {
                this.BeginInvokeOnMainThread(() =>
                {
                    CreatFolderFailedAlert();
                });
            }
            bMainThreadComplete = true;
            this.BeginInvokeOnMainThread(() =>
            {
                ShowXButton();
            });
            this.BeginInvokeOnMainThread(() =>
            {
                EnableStartBackupButton();
            });
        }

        /// <summary>
        /// Makes the EWS destination folder for the source folder strFolder under necessaryPath:
        /// with bDF the source path (translated when a language is chosen), otherwise a child of
        /// the run's root folder DFP; IMAPDestPath names it for the messages that cannot be sent.
        /// Two tries, as bkThreadTab4Next_DoWorkOffice365 makes them (under export type 16 a result
        /// of 2 refreshes the target token first). False when the refresh throws or no folder was
        /// reached.
        /// </summary>
        private bool MakeEWSDestFolder(ref IEWSClient ews, string strFolder, string necessaryPath, ref ExchangeFolderInfo rFolder)
        {
            string strDestFolder = bDF ? TranslateFolderPath(strFolder) : DFP + ConstantsDll.TEN + strFolder;
            IMAPDestPath = strDestFolder;
            int i = 0;
            int createFolderReturnValue = 0;
            do
            {
                createFolderReturnValue = Constants.exporter.CreateEWSFolder(ref ews, strDestFolder, necessaryPath, ref rFolder);
                if (createFolderReturnValue == 2 && iExportType == 16)
                {
                    try
                    {
                        RefreshOfficeToken(16, strOffice365URINameTarget, ref rFolder, strDestFolder, "", "", false, false);
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.034");
                        return false;
                    }
                    ews = Client;
                }
                i++;
            } while ((createFolderReturnValue != 0) && (i < 2));
            return rFolder != null && !string.IsNullOrEmpty(rFolder.Uri);
        }

        /// <summary>
        /// Applies the Tab3 filter (CheckMessageSave) and the headers-only option (T3C2 with
        /// T3C22) to a message before it is copied. A message the filter rejects is skipped
        /// without being counted, as in the sibling workers.
        /// </summary>
        private bool PrepareMessageCopy(Aspose.Email.MailMessage message)
        {
            if (T3C1 && !Constants.exporter.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType))
            {
                return false;
            }
            try
            {
                message.BodyEncoding = Encoding.UTF8;
                if (T3C2 && T3C22)
                {
                    message.Body = "";
                    message.HtmlBody = "";
                    if (message.Attachments != null && message.Attachments.Count > 0)
                    {
                        message.Attachments.Clear();
                    }
                    if (message.LinkedResources != null && message.LinkedResources.Count > 0)
                    {
                        message.LinkedResources.Clear();
                    }
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.035");
            }
            return true;
        }

        /// <summary>
        /// TwoFive decides whether a message is sent at all; a false result or an exception counts
        /// it as failed.
        /// </summary>
        private bool PassesTwoFive(Aspose.Email.MailMessage message, int k)
        {
            try
            {
                if (Constants.exporter.TwoFive(message))
                {
                    return true;
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.036");
            }
            CountItem(k, false);
            return false;
        }

        /// <summary>
        /// Copies one message into the Graph target folder strPath through CreateMessageMSGraph,
        /// with up to three tries (a null result counts as a failed try). After the third the
        /// message is saved on the Desktop and counted as failed. SkipFile stops the run after
        /// this message.
        /// </summary>
        private void CopyMessageToGraph(Aspose.Email.MailMessage message, bool isRead, string strPath, int k)
        {
            if (!PrepareMessageCopy(message) || !PassesTwoFive(message, k))
            {
                return;
            }
            if (SkipFile)
            {
                StopFlag = true;
            }
            for (int j1 = 0; j1 < 3; j1++)
            {
                try
                {
                    if (Constants.exporter.CreateMessageMSGraph(message, isRead, strPath) != null)
                    {
                        CountItem(k, true);
                        return;
                    }
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.037");
                }
            }
            SaveUnsentMessage(message, k);
        }

        /// <summary>
        /// Copies one message into the EWS target folder rFolder through AppendMessage, with up to
        /// three tries; under export type 16 a 401 refreshes the target token (and rFolder) before
        /// the next try. After the third the message is saved on the Desktop and counted as failed.
        /// </summary>
        private void CopyMessageToEWS(Aspose.Email.MailMessage message, ref IEWSClient ews, ref ExchangeFolderInfo rFolder, int k)
        {
            if (!PrepareMessageCopy(message) || !PassesTwoFive(message, k))
            {
                return;
            }
            if (SkipFile)
            {
                StopFlag = true;
            }
            for (int j1 = 0; j1 < 3; j1++)
            {
                try
                {
                    Client.AppendMessage(rFolder.Uri, message);
                    CountItem(k, true);
                    return;
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.038");
                    if (iExportType == 16 && strTemp1.IndexOf("401") != -1)
                    {
                        try
                        {
                            RefreshOfficeToken(16, strOffice365URINameTarget, ref rFolder, IMAPDestPath, "", "", false, false);
                            ews = Client;
                        }
                        catch (Exception e1)
                        {
                            var strTemp2 = string.Format(ConstantsDll.TWELVE, e1);
                            LogDll.WriteErrorLog(" " + strTemp2 + " in VC.G.039");
                        }
                    }
                }
            }
            SaveUnsentMessage(message, k);
        }

        /// <summary>
        /// Saves a message that could not be sent as EML under the Desktop, in PRODUCTROOTDIR,
        /// PRODUCTNAMEDIR and IMAPDestPath, never over an existing file, and counts it as failed.
        /// </summary>
        private void SaveUnsentMessage(Aspose.Email.MailMessage message, int k)
        {
            try
            {
                string DesktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                DesktopPath = DesktopPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + IMAPDestPath;
                if (!Directory.Exists(DesktopPath))
                {
                    Directory.CreateDirectory(DesktopPath);
                }
                string strSubjectName = MessageFileName(message.Subject);
                string strFileNamePath1 = DesktopPath + ConstantsDll.TEN + strSubjectName + ConstantsDll.FIVETHREE;
                int nameIndex = 1;
                while (File.Exists(strFileNamePath1))
                {
                    strFileNamePath1 = DesktopPath + ConstantsDll.TEN + strSubjectName + ConstantsDll.NINE + nameIndex.ToString() + ConstantsDll.FIVETHREE;
                    nameIndex++;
                }
                message.Save(strFileNamePath1, Aspose.Email.SaveOptions.DefaultEml);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.040");
            }
            CountItem(k, false);
        }

        /// <summary>
        /// Walks the messages of the Graph source mail folder at iForIndex page by page, as
        /// bkThreadTab4Next_DoWorkSO does, and hands each one, with its read state and the folder
        /// index, to copyMessage. The MIME content is read with the source client
        /// (ConstantsDll.graphClient). A message without content counts as failed, and a listing
        /// that fails part-way marks the folder failed (iFlag1 = 2).
        /// </summary>
        private void ReadGraphSourceMail(Action<Aspose.Email.MailMessage, bool, int> copyMessage)
        {
            int k = iForIndex;
            string strFID = Constants.inputListFinFID[k];
            Microsoft.Graph.Models.MessageCollectionResponse mailsList = null;
            try
            {
                Constants.exporter.GetMailFromFolders(ref mailsList, strFID);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.041");
            }
            int mNo = 0;
            while (mailsList != null && mailsList.Value != null)
            {
                foreach (Microsoft.Graph.Models.Message message in mailsList.Value)
                {
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }
                    mNo++;
                    Aspose.Email.MailMessage mailMessage = null;
                    // A failed read renews the source sign-in (RefreshO) and is tried once more.
                    for (int iTry = 0; iTry < 2 && mailMessage == null; iTry++)
                    {
                        try
                        {
                            Stream strea = ConstantsDll.graphClient.Me.Messages[message.Id].Content.GetAsync().Result;
                            if (strea != null)
                            {
                                MemoryStream mem = new MemoryStream();
                                strea.CopyTo(mem);
                                mem.Position = 0;
                                mailMessage = Aspose.Email.MailMessage.Load(mem);
                            }
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.042");
                            if (iTry > 0 || Constants.exporter.RefreshO() == false)
                            {
                                break;
                            }
                        }
                    }
                    if (mailMessage == null)
                    {
                        LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + mNo.ToString() + ConstantsDll.FOURSIX + curFolder);
                        FailedList.Add(mNo);
                        CountItem(k, false);
                        continue;
                    }
                    try
                    {
                        copyMessage(mailMessage, message.IsRead == true, k);
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.043");
                    }
                    ProgressItem(k, mNo);
                }
                if (StopFlag || TrialLimitReached() || string.IsNullOrEmpty(mailsList.OdataNextLink))
                {
                    break;
                }
                try
                {
                    if (Constants.exporter.GetMailFromFoldersNextPage(ref mailsList, strFID) == false)
                    {
                        iFlag1 = 2;
                        break;
                    }
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.044");
                    iFlag1 = 2;
                    break;
                }
            }
        }

        /// <summary>
        /// Copies the contacts (bContacts) or the events of the Graph source folder strSourceID
        /// ("0" for the root contact list) page by page: each one becomes a MAPI contact or
        /// calendar item (CreateMapiContactFromGraph, CreateMapiCalendarFromGraph) that copyItem
        /// creates in the destination. An item that is not created counts as failed, and a page
        /// that cannot be read marks the folder failed (iFlag1 = 2).
        /// </summary>
        private void CopyGraphContactsOrEvents(string strSourceID, bool bContacts, Func<MapiMessageItemBase, bool> copyItem)
        {
            int k = iForIndex;
            int n = 0;
            Microsoft.Graph.Models.ContactCollectionResponse conts = null;
            Microsoft.Graph.Models.EventCollectionResponse events = null;
            try
            {
                if (!bContacts)
                {
                    Constants.exporter.GetCalendarsFromFolders(ref events, strSourceID);
                }
                else if (strSourceID == "0")
                {
                    Constants.exporter.GetContactsFromRoot(ref conts);
                }
                else
                {
                    Constants.exporter.GetContactsFromFolders(ref conts, strSourceID);
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.050");
            }
            while (bContacts ? conts != null && conts.Value != null : events != null && events.Value != null)
            {
                IEnumerable<object> items = bContacts ? conts.Value : events.Value;
                foreach (object graphItem in items)
                {
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }
                    n++;
                    if (SkipFile)
                    {
                        StopFlag = true;
                    }
                    bool bConverted = false;
                    try
                    {
                        if (bContacts)
                        {
                            MapiContact cont = new MapiContact();
                            Constants.exporter.CreateMapiContactFromGraph(ref cont, (Microsoft.Graph.Models.Contact)graphItem);
                            bConverted = copyItem(cont);
                        }
                        else
                        {
                            MapiCalendar cal = new MapiCalendar();
                            Constants.exporter.CreateMapiCalendarFromGraph(ref cal, (Microsoft.Graph.Models.Event)graphItem);
                            bConverted = copyItem(cal);
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.051");
                    }
                    if (!bConverted)
                    {
                        FailedList.Add(n);
                    }
                    CountItem(k, bConverted);
                    ProgressItem(k, n);
                }
                if (StopFlag || TrialLimitReached() || string.IsNullOrEmpty(bContacts ? conts.OdataNextLink : events.OdataNextLink))
                {
                    break;
                }
                try
                {
                    bool bNext;
                    if (!bContacts)
                    {
                        bNext = Constants.exporter.GetCalendarsFromFoldersNextPage(ref events, strSourceID);
                    }
                    else if (strSourceID == "0")
                    {
                        bNext = Constants.exporter.GetContactsFromRootNextPage(ref conts);
                    }
                    else
                    {
                        bNext = Constants.exporter.GetContactsFromFoldersNextPage(ref conts, strSourceID);
                    }
                    if (!bNext)
                    {
                        iFlag1 = 2;
                        break;
                    }
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.052");
                    iFlag1 = 2;
                    break;
                }
            }
        }

        /// <summary>
        /// Releases the IMAP source connection of the library in use; errors are only logged.
        /// </summary>
        private void DisconnectImapSource(MailBee.ImapMail.Imap imapSrc, Aspose.Email.Clients.Imap.ImapClient imapClientSrc)
        {
            try
            {
                if (imapSrc != null)
                {
                    imapSrc.Disconnect();
                }
                if (imapClientSrc != null)
                {
                    imapClientSrc.Dispose();
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.G.063");
            }
        }
        #endregion Graph worker steps
    }
}
