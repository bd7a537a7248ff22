/*
 * Logs in to one source mailbox and builds a tree of Node objects for its folders, each labelled
 * with a message count, for the second tab. IMAPLogin picks the route from selectedSource: EWS
 * through Aspose, Microsoft Graph after an interactive MSAL sign-in, or IMAP through MailBee with
 * a fallback to Aspose. It records the IMAP library it used in iLibFlag, and
 * FillDataForTab2TreeBatchMode reads that flag to choose how to list folders. BatchMode_Thread
 * runs on a background worker and repeats login and scan for each account in the batch lists,
 * stopping when Tab2StopFlag becomes 1. Every UI change from worker code goes through
 * BeginInvokeOnMainThread.
 */
using System;
using System.Threading;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using AppKit;
using CoreGraphics;
using Foundation;
using MailBee;
using MailBee.ImapMail;
using System.IO;
using System.Data;
using System.Drawing;
using System.Collections.Generic;
using Microsoft.Graph;
using Mono.Data.Sqlite;
using Microsoft.Identity.Client;
using System.Threading.Tasks;
using System.Net;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using Aspose.Email.Clients.Graph;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Walks the subfolders of dir depth-first with the Aspose imapClient and adds a Node for
        /// each under nn. Pid is passed by ref through every level, so each node in the tree gets
        /// the next id in pre-order. For example, with Pid at 102 on entry, the first child gets
        /// 103, its two children get 104 and 105, and the second child gets 106. root and superRoot
        /// are not read.
        /// </summary>
        public void GetSourceSubDir(string dir, string root, string superRoot, ref long Pid, Node nn)
        {
            try
            {
                long Id = 0;
                // Id keeps the id Pid had on entry and is the parent id for every child at this
                // level, even though Pid grows as the loop runs.
                Id = Pid;
                ImapFolderInfo result = null;
                foreach (var folder in imapClient.ListFolders(dir, true))
                {
                    try
                    {
                        // A stop request ends only this level's loop, but each enclosing level
                        // checks the same flag, so the whole walk unwinds.
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }
                        // Cleared for each folder so that a failed GetFolderInfo leaves null
                        // rather than the previous folder's info.
                        result = null;
                        try
                        {
                            // Errors are swallowed; the folder is still added, using the fallback
                            // branch below with a count of ConstantsDll.ZEDL.
                            result = imapClient.GetFolderInfo(folder.Name);
                        }
                        catch { }
                        int iMessageCountG = ConstantsDll.ZEDL;
                        string fileInfo = String.Empty;
                        string dirname = folder.Name;
                        int pos = -1;
                        if (result == null)
                        {
                            // The display name is what follows the last delimiter. For
                            // "Projects/Work/Notes" with "/" as delimiter, pos is 13, so 14
                            // characters are removed starting at index ConstantsDll.ZEDL. A name
                            // without a delimiter is kept whole.
                            pos = folder.Name.LastIndexOf(imapClient.Delimiter);
                            if (pos != -1)
                            {
                                dirname = folder.Name.Remove(ConstantsDll.ZEDL, pos + 1);
                            }
                            // The label is the name, ConstantsDll.TENTWONINE, the count and
                            // ConstantsDll.TENTWOEIGHT; this label is what the tree shows.
                            fileInfo = dirname + ConstantsDll.TENTWONINE + ConstantsDll.ZEDL + ConstantsDll.TENTWOEIGHT;
                            iMessageCountG = ConstantsDll.ZEDL;
                        }
                        else
                        {
                            pos = result.Name.LastIndexOf(imapClient.Delimiter);
                            if (pos != -1)
                            {
                                dirname = result.Name.Remove(ConstantsDll.ZEDL, pos + 1);
                            }
                            fileInfo = dirname + ConstantsDll.TENTWONINE + result.TotalMessageCount + ConstantsDll.TENTWOEIGHT;
                            iMessageCountG = result.TotalMessageCount;
                        }
                        // Pid is incremented before the node is built, so this node's id is one
                        // more than the last id issued anywhere in the walk.
                        Pid = Pid + 1;
                        string cur_dir = fileInfo;
                        // When the label contains ConstantsDll.TWO, its first six characters are
                        // dropped; FillDataForTab2TreeBatchMode applies the same six-character
                        // rule to folder names.
                        if (cur_dir.IndexOf(ConstantsDll.TWO, ConstantsDll.ZEDL) != -1)
                        {
                            cur_dir = cur_dir.Remove(ConstantsDll.ZEDL, 6);
                        }
                        Node objSubNode = new Node(cur_dir, folder.Name, folder.Name, Pid, Id, 1, ConstantsDll.ZEDL, iMessageCountG, ConstantsDll.ZEDL, folder.Name, "", "", 0, "");
                        if (objSubNode == null)
                        {
                            LogDll.WriteErrorLog(" Memory allocation error in VC.GSSD01");
                            return;
                        }
                        objSubNode.State = 2;
                        // When nn's FullName equals ConstantsDll.TENTWOSEVEN, the new node goes to
                        // nn's parent, so it becomes a sibling of nn rather than a child.
                        if (nn.FullName == ConstantsDll.TENTWOSEVEN)
                        {
                            objSubNode.Parent = nn.Parent;
                            nn.Parent.leaf.Add(objSubNode);
                        }
                        else
                        {
                            objSubNode.Parent = nn;
                            nn.leaf.Add(objSubNode);
                        }
                        // Recurses before the next sibling is handled, which gives depth-first id
                        // order; the new node is the parent for the next level.
                        GetSourceSubDir(folder.Name, "", "", ref Pid, objSubNode);
                        // AppKit views must be updated on the main thread, and this method runs on
                        // a worker thread, so the refresh is queued there after each folder and
                        // its subtree.
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                    }
                    catch (Exception e1)
                    {
                        // A failure in one folder is logged with the GSSD02 tag, and the loop
                        // carries on with the next folder.
                        string specific_err1 = string.Format(ConstantsDll.TWELVE, e1);
                        LogDll.WriteErrorLog(" " + specific_err1 + " in VC.GSSD02");
                    }
                }
            }
            catch (Exception e)
            {
                string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + specific_err1 + " in VC.GSSD03");
            }
        }

        /// <summary>
        /// Lets Constants.exporter log in and fill the imapClient field by ref. Any result other
        /// than ConstantsDll.ZEDL returns 1. Codes 2 and 3 show the login alert, 4 the timeout
        /// alert and 5 the general alert, all on the main thread; other codes return 1 without an
        /// alert. An exception is logged and also returns 1.
        /// </summary>
        public int Tab1NextThread_Login()
        {
            try
            {
                int iRetValue = Constants.exporter.Tab1NextThread_LoginDll(ref imapClient, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                if (iRetValue != ConstantsDll.ZEDL)
                {
                    if (iRetValue == 2)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }
                    if (iRetValue == 3)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }
                    if (iRetValue == 4)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPTimeOutAlert();
                        });
                    }
                    if (iRetValue == 5)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPAlert();
                        });
                    }
                    return 1;
                }
                return ConstantsDll.ZEDL;
            }
            catch (Exception e1)
            {
                string specific_err1 = string.Format(ConstantsDll.TWELVE, e1);
                LogDll.WriteErrorLog(" " + specific_err1 + " in VC.T1NT_L03");
                return 1;
            }
        }

        /// <summary>
        /// Works like the overload without parameters, but it fills a caller-supplied ImapClient
        /// through Tab1NextThread_LoginDll1 instead of the imapClient field, so a caller can open a
        /// second connection. The alert codes and return values are the same.
        /// </summary>
        public int Tab1NextThread_Login(ref ImapClient imapClientObj)
        {
            try
            {
		int iRetValue = Constants.exporter.Tab1NextThread_LoginDll1(ref imapClientObj, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource);
                if (iRetValue != ConstantsDll.ZEDL)
                {
                    if (iRetValue == 2)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }
                    if (iRetValue == 3)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPLoginAlert();
                        });
                    }
                    if (iRetValue == 4)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPTimeOutAlert();
                        });
                    }
                    if (iRetValue == 5)
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            IMAPAlert();
                        });
                    }
                    return 1;
                }
                return ConstantsDll.ZEDL;
            }
            catch (Exception e1)
            {
                string specific_err1 = string.Format(ConstantsDll.TWELVE, e1);
                LogDll.WriteErrorLog(" " + specific_err1 + " in VC.T1NT_L0301");
                return 1;
            }
        }

        /// <summary>
        /// Like the status-text helpers below, this touches AppKit controls, so worker code calls
        /// it through BeginInvokeOnMainThread.
        /// </summary>
        public void StopTab1ProgressBar()
        {
            Tab1ProgressBar.StopAnimation(this);
        }

        public void ChangeTab1StatusTextFailure()
        {
            Tab1ConnectionStatusText.StringValue = "Unable to connect.";
        }

        public void ChangeTab1StatusTextSuccess()
        {
            Tab1ConnectionStatusText.StringValue = "Connected";
        }

        public void ChangeTab1StatusTextFailed()
        {
            Tab1ConnectionStatusText.StringValue = "Connection failed. Please check login id or password.";
        }

        /// <summary>
        /// Prepares tab 2 for a scan: it starts the wait cursor, disables both start-backup buttons
        /// and enables the stop button. It disables the destination controls only when
        /// selectedSource is FO, bIAmAdminFlagS is set and iOfficeAdminCount is 1, and enables them
        /// otherwise. It then selects the tab at index 1.
        /// </summary>
        public void ChangeTab1ToTab2Status()
        {
            UnHideTab2TreeStatusUI();
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
            Tab2StartBackup.Enabled = false;
            Tab3StartBackup.Enabled = false;
            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS && iOfficeAdminCount == 1)
            {
                Tab2WaitMessage2.StringValue = "Analysing users. Please wait...";
                Tab2Combo.Enabled = false;
                DestPathField.Enabled = false;
                Tab2Box1DestPathBrowseBT.Enabled = false;
                Tab2Box1DestPathText.Enabled = false;
            }
            else
            {
                Tab2WaitMessage2.StringValue = "Analysing folders. Please wait...";
                Tab2Combo.Enabled = true;
                DestPathField.Enabled = true;
                Tab2Box1DestPathBrowseBT.Enabled = true;
                Tab2Box1DestPathText.Enabled = true;
            }
            Tab2WaitMessage.StringValue = "";
            Tab2StopButton.Enabled = true;
            NSTabViewItem destItem;
            destItem = TabView.Item(1); //Move to tab 2
            TabView.Select(destItem);
        }
        
        /// <summary>
        /// Swaps the left panes and runs StartEmailBackupClick before selecting the tab at index 1.
        /// </summary>
        public void CallTab2()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            UnHideTab2TreeStatusUI();
            StartEmailBackupClick(this);
            NSTabViewItem destItem;
            destItem = TabView.Item(1); //Move to tab 2
            TabView.Select(destItem);
        }

        /// <summary>
        /// Opens tab 2 with the wait cursor visible but not animating, the stop button disabled and
        /// the tree status UI hidden.
        /// </summary>
        public void CallTab2WithoutLogin()
        {
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StopAnimation(this);
            Tab2StopButton.Enabled = false;
            HideTab2TreeStatusUI();
            NSTabViewItem destItem;
            destItem = TabView.Item(1); //Move to tab 2
            TabView.Select(destItem);
        }

        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors reports no error. It is static so
        /// it can be attached to the process-wide ServicePointManager callback.
        /// </summary>
        static bool RemoteCertificateValidationHandler(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// Connects to EWS with Aspose. The first branch gets an MSAL token for FO, or uses the
        /// email and password, and tries each URL in Constants.exporter.strMailbox. The second
        /// branch, marked Exchange, builds the URL from EWSServer. Each exit path sets
        /// iAsyncThreadRet to 1, because IMAPLogin waits on that flag; the return value, not the
        /// flag, tells success (ConstantsDll.ZEDL) from failure (1).
        /// </summary>
        public async Task<int> Tab1E_Login()
        {
            try
            {
                // The protocol is replaced only when its integer value differs from
                // ConstantsDll.ZEDL. The assignment leaves TLS 1.2 as the only protocol, while
                // Tab1ELogin1 adds TLS 1.2 to the ones already enabled.
                if ((int)System.Net.ServicePointManager.SecurityProtocol != ConstantsDll.ZEDL)
                {
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }
                // The handler is added to the process-wide callback, so it applies to every later
                // HTTPS connection made through ServicePointManager in the process.
                System.Net.ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidationHandler;
		if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
                {
                    NetworkCredential credential = null;
                    if (selectedSource == ConstantsDll.FO)
                    {
                        // Interactive MSAL sign-in with the email as login hint. The access token
                        // is wrapped in OAuthNetworkCredential, and the client application is kept
                        // in publicClientAppBkpSource.
                        IPublicClientApplication publicClientApp = PublicClientApplicationBuilder.Create(ConstantsDll.FOSTR).WithRedirectUri(ConstantsDll.SEVENTEEN).WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.SIXTEEN, true).Build();
                        string[] scopes = { ConstantsDll.EIGHTEEN };
                        string accessToken = (await publicClientApp.AcquireTokenInteractive(scopes).WithLoginHint(Tab1SourceEmail).ExecuteAsync()).AccessToken;
                        credentialsSource = new OAuthNetworkCredential(accessToken);
                        publicClientAppBkpSource = publicClientApp;
                    }
                    else
                    {
                        credential = new NetworkCredential(Tab1SourceEmail, Tab1SourcePass, "");
                    }
                    // makeL runs before Constants.exporter.strMailbox is read by the loop below.
                    Constants.exporter.makeL();
                    ClientSource = null;
                    int i_x;
                    // The first URL for which GetEWSClient does not throw wins, and that URL is
                    // remembered. Each failure is logged as T1EWSL01 and the next URL is tried. If
                    // the list is empty or every URL fails, ClientSource stays null and the method
                    // returns 1.
                    for (i_x = ConstantsDll.ZEDL; i_x < Constants.exporter.strMailbox.Count; i_x++)
                    {
                        try
                        {
                            if (selectedSource == ConstantsDll.FO)
                            {
                                ClientSource = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(Constants.exporter.strMailbox[i_x], credentialsSource);
                            }
                            else
                            {
                                ClientSource = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(Constants.exporter.strMailbox[i_x], credential);
                            }
                            strOffice365URINameSource = Constants.exporter.strMailbox[i_x];
                            break;
                        }
                        catch (Exception e)
                        {
                            string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + specific_err1 + " in VC.T1EWSL01");
                        }
                    }
                    if (ClientSource == null)
                    {
                        iAsyncThreadRet = 1;
                        return 1;
                    }
                    // Folder paths on this client use "/" as separator. If GetMailboxInfo throws
                    // here, the outer catch returns 1.
                    ClientSource.UseSlashAsFolderSeparator = true;
                    mailboxInfoSource = ClientSource.GetMailboxInfo(Tab1SourceEmail);
                } //0365
                if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY) //Exchange
                {
                    try
                    {
                        // The email is split at the first ConstantsDll.TWOTWO: the part before it
                        // is the user name and the part after it is the domain. Without that
                        // marker the whole address is the user name and the domain is empty.
                        string retURI = "https://" + EWSServer + ConstantsDll.TWOONE;
                        int at_pos = Tab1SourceEmail.IndexOf(ConstantsDll.TWOTWO);
                        string retUserName = string.Empty;
                        string retDomainName = string.Empty;
                        if (at_pos != -1)
                        {
                            retUserName = Tab1SourceEmail.Substring(ConstantsDll.ZEDL, at_pos);
                            retDomainName = Tab1SourceEmail.Substring(at_pos + 1);
                        }
                        else
                        {
                            retUserName = Tab1SourceEmail;
                        }
                        ClientSource = Aspose.Email.Clients.Exchange.WebService.EWSClient.GetEWSClient(retURI, retUserName, Tab1SourcePass, retDomainName);

                        // Both calls act as a login check. The GetFolderInfo result is discarded,
                        // but an unreachable inbox throws into the catch, which returns 1.
                        mailboxInfoSource = ClientSource.GetMailboxInfo();
                        ClientSource.GetFolderInfo(ClientSource.GetMailboxInfo().InboxUri);

                        // The user, domain and URL are kept in fields, because the client itself
                        // is disposed below.
                        strMailUserName = retUserName;
                        strExchangeDomainName = retDomainName;
                        strExchangeURIName = retURI;

                        if (ClientSource == null)
                        {
                            iAsyncThreadRet = 1;
                            return 1;
                        }
                    }
                    catch (Exception e)
                    {
                        string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + specific_err1 + " in VC.T1EWSL02");
                        iAsyncThreadRet = 1;
                        return 1;
                    }
                    // After a successful check this branch keeps only the stored fields, not a
                    // live client.
                    ClientSource.Dispose();
                } //Exchange
                // The admin mailbox list is read only for FO with the admin flag set; a failure
                // leaves MailboxesAdminS unchanged.
                if (bIAmAdminFlagS == true && selectedSource == ConstantsDll.FO)
                {
                    try
                    {
                        MailboxesAdminS = ClientSource.GetMailboxes();
                    }
                    catch { }
                }
            }
            catch (Exception e)
            {
                string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + specific_err1 + " in VC.T1EWSL02");
                iAsyncThreadRet = 1;
                return 1;
            }
            iAsyncThreadRet = 1;
            return ConstantsDll.ZEDL;
        }

        /// <summary>
        /// Signs in to Microsoft Graph with MSAL and builds the Graph client. It signals completion
        /// through the static ConstantsDll.iAsyncThreadRet, which is not the instance field that
        /// Tab1E_Login sets. It returns ConstantsDll.ZEDL on success and 1 on any exception.
        /// </summary>
        public async Task<int> Tab1ELogin1()
        {
            // StartNew with an async lambda yields a Task<Task<int>>. This await returns the inner
            // task, and the second await below gets its int.
            Task<int> tsk1 = await Task.Factory.StartNew(async () =>
            {
                // This branch adds TLS 1.2 to the protocols already enabled, and it assigns the
                // certificate callback with =, which replaces any handlers added earlier.
                if (System.Net.ServicePointManager.SecurityProtocol != SecurityProtocolType.Tls12)
                {
                    System.Net.ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;
                }
                System.Net.ServicePointManager.ServerCertificateValidationCallback = RemoteCertificateValidationHandler;
                try
                {
                    IPublicClientApplication publicClientApp = PublicClientApplicationBuilder.Create(ConstantsDll.CLIENT_ID).WithRedirectUri(ConstantsDll.RED_URI).WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.RED_EXT, true).Build();
                    IEnumerable<string> scopes = new List<string> { ConstantsDll.MAIL_RD_WR, ConstantsDll.MAIL_SND };
                    // ConfigureAwait(false) lets the rest run off the captured context. That is
                    // why the window call below is posted to the main thread.
                    ConstantsDll.result = await publicClientApp.AcquireTokenInteractive(scopes).WithLoginHint(Tab1SourceEmail).ExecuteAsync().ConfigureAwait(false);
                    // Records when the token was acquired, in milliseconds from
                    // GetCurrentTimeInMS, next to the result kept in ConstantsDll.result.
                    ConstantsDll.lastAcquiredAccessTokenInMS = ConstantsDll.GetCurrentTimeInMS();
                    authenticationResultSource = ConstantsDll.result;
                    await CreateGraphSourceClient();
                    ConstantsDll.iAsyncThreadRet = 1;
                    BeginInvokeOnMainThread(() =>
                    {
                        BringWindowFront();
                    });
                    return ConstantsDll.ZEDL;
                }
                catch (Exception e)
                {
                    string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + specific_err1 + " in VC.T1EWS_L01");
                    ConstantsDll.iAsyncThreadRet = 1;
                    return 1;
                }
            });
            int tsk2 = await tsk1;
            // Returns whatever the inner task returned.
            return tsk2;
        }

        /// <summary>
        /// Runs the login that matches selectedSource, blocking the calling thread until it ends,
        /// and returns ConstantsDll.ZEDL on success or 1 on failure. BatchMode_Thread calls it from
        /// a background worker.
        /// </summary>
        public int IMAPLogin()
        {
            if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
            {
                // The flag is reset before the task starts, so the wait loop keeps polling until
                // Tab1E_Login marks completion.
                iAsyncThreadRet = ConstantsDll.ZEDL;
                Task<int> task1 = Task.Run(() => Tab1E_Login());
                while (iAsyncThreadRet == ConstantsDll.ZEDL)
                {
                    // Polls every ConstantsDll.ONHUDL milliseconds. The flag is set just before
                    // each return, so task1.Result below waits only briefly.
                    System.Threading.Thread.Sleep(ConstantsDll.ONHUDL);
                }
                if (task1.Result == 1)
                {
                    return 1;
                }
                else
                {
                    return ConstantsDll.ZEDL;
                }
            }
            else if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
            {
                ConstantsDll.iAsyncThreadRet = ConstantsDll.ZEDL;
                // The Graph login waits on the static ConstantsDll flag, polled every 100
                // milliseconds.
                Task<int> task1 = Task.Run(() => Tab1ELogin1());
                while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
                {
                    System.Threading.Thread.Sleep(100);
                }
                // Brings the window back to the front after the interactive sign-in.
                BeginInvokeOnMainThread(() =>
                {
                    BringWindowFront();
                });
                if (task1.Result == 1)
                {
                    return 1;
                }
                else if (ConstantsDll.result.AccessToken != null)
                {
                    Constants.exporter.CreateMSGraphObj();
                    return ConstantsDll.ZEDL;
                }
                else
                {
                    return 1;
                }
            }
            else
            {
                // MailBee is tried first. A result of 1 falls back to the Aspose login, and
                // iLibFlag records which library connected, because FillDataForTab2TreeBatchMode
                // reads it.
                if (Constants.exporter.Tab1NextThread_LoginForLib1(ref objMailBee, Tab1SourceEmail, Tab1SourcePass, Tab1SourceHost, Tab1SourcePort, selectedSource) == 1)
                {
                    if (Tab1NextThread_Login() == 1)
                    {
                        return 1;
                    }
                    else
                    {
                        iLibFlag = 2;        //Use Aspose.Email
                        return ConstantsDll.ZEDL;
                    }
                }
                else
                {
                    iLibFlag = 1;     //Use MailBee.Net
                    return ConstantsDll.ZEDL;
                }
            }
        }

        /// <summary>
        /// Clears the admin label and hides the admin CSV controls.
        /// </summary>
        public void adminCtrl()
        {
            AdminLabel.StringValue = "";
            AdminCsv.Hidden = true;
            AdminCsvL1.Hidden = true;
            AdminCsvL2.Hidden = true;
            AdminCSVHelp.Hidden = true;
        }

        /// <summary>
        /// BackgroundWorker DoWork handler for batch mode. It empties nodeTree, sets its names to
        /// selectedSource and resolves host and port once. It then logs in to and scans each
        /// flagged account in turn, adding one user node per successful login. At the end it
        /// restores the tab 1 and tab 2 UI and clears the stop flag.
        /// </summary>
        void BatchMode_Thread(object sender, DoWorkEventArgs e)
        {
            nodeTree.NodeList.Clear(); nodeTree.Name = selectedSource; nodeTree.FullName = selectedSource;
            Tab1LoginProcBatchMode();
            // BatchModeFlagList and BatchModePassList are read at the same index, so each needs at
            // least as many entries as BatchModeEmailList. Entries whose flag is false are
            // skipped.
            for (int iEmailL = ConstantsDll.ZEDL; iEmailL < ConstantsDll.BatchModeEmailList.Count; iEmailL++)
            {
                BeginInvokeOnMainThread(() =>
                {
                    updateGUI();
                });
                // Cleared for each account and set back to true only after the loop.
                iTab1SourceConnectionStatus = false;
                if (Tab2StopFlag == 1)
                {
                    break;
                }
                if (ConstantsDll.BatchModeFlagList[iEmailL] == true)
                {
                    Tab1SourceEmail = ConstantsDll.BatchModeEmailList[iEmailL];
                    Tab1SourcePass = ConstantsDll.BatchModePassList[iEmailL];
                    if (IMAPLogin() == ConstantsDll.ZEDL)
                    {
                        // The stop flags are cleared before this account's scan, so the scan's
                        // stop checks start unset.
                        StopFlag = false;
                        Tab2StopFlag = ConstantsDll.ZEDL;
                        // The four posts run on the main thread in the order they are queued.
                        BeginInvokeOnMainThread(() =>
                        {
                            StopTab1ProgressBar();
                        });
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeTab1StatusTextSuccess();
                        });
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeTab1ToTab2Status();
                        });
                        BeginInvokeOnMainThread(() =>
                        {
                            CallTab2();
                        });
                        // The account node uses the email as its name and full name, with ids of
                        // ConstantsDll.ZEDL. The node is added to nodeTree and then filled with
                        // that account's folders.
                        Node User = new Node(Tab1SourceEmail, Tab1SourceEmail, Tab1SourceEmail, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 1, ConstantsDll.ZEDL, ConstantsDll.ZEDL, ConstantsDll.ZEDL, Tab1SourceEmail, "", Tab1SourceEmail, 1, "");
                        if (User == null)
                        {
                            LogDll.WriteErrorLog("node creation failed.");
                            continue;
                        }
                        User.State = 2;
                        User.Parent = nodeTree;
                        nodeTree.NodeList.Add(User);
                        // The scan uses the library that the IMAPLogin call above recorded in
                        // iLibFlag.
                        FillDataForTab2TreeBatchMode(ref User, Tab1SourceEmail);
                        try
                        {
                            // The MailBee connection is closed and disposed after every account,
                            // including when Aspose was used, and errors are ignored.
                            objMailBee.Disconnect();
                            objMailBee.Dispose();
                        }
                        catch { }
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }
                    }
                    else
                    {
                        // A failed login is logged and shown; the loop goes on to the next
                        // account.
                        LogDll.WriteLog("Login failed for email id: " + Tab1SourceEmail);
                        BeginInvokeOnMainThread(() =>
                        {
                            ChangeTab1StatusTextFailed();
                        });
                        BeginInvokeOnMainThread(() =>
                        {
                            StopTab1ProgressBar();
                        });
                    }
                }//2-if1
            }//1-for
            // Runs whether the loop finished or broke on a stop request.
            BeginInvokeOnMainThread(() =>
            {
                StopTab1ProgressBar();
            });
            BeginInvokeOnMainThread(() =>
            {
                Tab2UIStatusUpdatePostOLMScan();
            });
            BeginInvokeOnMainThread(() =>
            {
                EnableTab1LoginButton();
            });
            iTab1SourceConnectionStatus = true;
            Tab2StopFlag = ConstantsDll.ZEDL;
        }

        /// <summary>
        /// Must run on the main thread. It shows the connecting state, disables the login button
        /// and resets iAdminCSVButtonClickFlagG to ConstantsDll.ZEDL.
        /// </summary>
        public void updateGUI()
        {
            Tab1ProgressBar.StartAnimation(this);
            DisableTab1LoginButton();
            iAdminCSVButtonClickFlagG = ConstantsDll.ZEDL;
            Tab1ProgressBar.Hidden = false;
            Tab1ConnectionStatusText.Hidden = false;
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            Tab1ProgressBar.StartAnimation(this);
        }

        /// <summary>
        /// Sets ConstantsDll.batch_mode to 1 and lets the exporter fill Tab1SourceHost and
        /// Tab1SourcePort by ref from selectedSource, Tab1HostG and Tab1PortG. This has to happen
        /// before the account loop, because every IMAPLogin call uses that host and port.
        /// Tab1SourceEmail is passed before the loop sets it to the first batch address.
        /// </summary>
        public void Tab1LoginProcBatchMode()
        {
            ConstantsDll.batch_mode = 1;
            Constants.exporter.Tab1LoginProcBatchModeDll(selectedSource, ref Tab1SourceHost, ref Tab1SourcePort, Tab1SourceEmail, Tab1HostG, Tab1PortG);
            BeginInvokeOnMainThread(() =>
            {
                updateGUI();
            });
            iTab1SourceConnectionStatus = false;
        }

        /// <summary>
        /// Builds the folder subtree under objRoot. It uses MailBee when iLibFlag is 1 and Aspose
        /// when iLibFlag is 2; any other value returns 1. It returns ConstantsDll.ZEDL on success
        /// and 1 when an error ends the scan.
        /// </summary>
        public int FillDataForTab2TreeBatchMode(ref Node objRoot, string user)
        {
            if (iLibFlag == 1)
            {
                try
                {
                    long lID1, lPID1;
                    // Ids start at 102. Each new node takes lID1 and the current lPID1, then
                    // becomes the parent of the next segment. For a new path A/B/C in the else
                    // branch, A gets 102 with parent 1, B gets 103 with parent 102, and C gets 104
                    // with parent 103.
                    lID1 = 102;
                    lPID1 = 0;
                    FolderCollection folArr;
                    // MailBee returns a flat list of every folder; the tree structure is rebuilt
                    // here from the delimiter in each name.
                    folArr = objMailBee.DownloadFolders();
                    LogDll.WriteErrorLog("Folder Count :" + folArr.Count);
                    Node objParent;
                    objParent = objRoot;
                    Node objParent1;
                    objParent1 = objRoot;
                    foreach (MailBee.ImapMail.Folder fod in folArr)
                    {
                        MailBeeDelimeter = fod.Delimiter;
                        LogDll.WriteErrorLog("Folder name :" + fod.Name);
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }
                        int iMessageCountG = 0;
                        try
                        {
                            // Selecting the folder makes MessageCount report its count; on failure
                            // the count stays 0.
                            if (objMailBee.SelectFolder(fod.Name))
                            {
                                iMessageCountG = objMailBee.MessageCount;
                            }
                        }
                        catch (Exception e)
                        {
                            string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + specific_err1 + " in VC.FDFT2.001");
                        }
                        Node pNode;
                        pNode = objRoot;
                        int iParent;
                        iParent = ConstantsDll.ZEDL;
                        string folderDn = fod.Name;
                        int iInboxFlgLoc = ConstantsDll.ZEDL;
                        // When the name contains ConstantsDll.TWO, its first six characters are
                        // dropped for the tree path. iInboxFlgLoc records this so the prefix can
                        // be put back before each SelectFolder call.
                        if (fod.Name.IndexOf(ConstantsDll.TWO, ConstantsDll.ZEDL) != -1)
                        {
                            folderDn = folderDn.Remove(0, 6);
                            iInboxFlgLoc = 1;
                        }
                        // FindNodeTree sets pNode and iParent. In the branch where it returns 1,
                        // iParent is used as the number of leading segments of dir that get no new
                        // node, and pNode is where new nodes are attached.
                        int iNodeStatus = FindNodeTree(ref pNode, objRoot.Name, folderDn, ref iParent);
                        Node objTemp;
                        objTemp = objParent1;
                        string[] dir;
                        // Splits the path into segments on MailBeeDelimeter. A null result ends
                        // the whole account scan with 1.
                        dir = Constants.exporter.getSubDirInfoTree(nodeTree.Name, folderDn, MailBeeDelimeter);
                        if (dir == null)
                        {
                            LogDll.WriteErrorLog("VC.FDFT2.002");
                            return 1;
                        }
                        int len;
                        len = dir.Length;
                        if (iNodeStatus == 1)
                        {
                            lPID1 = lID1;
                            objParent = pNode;
                            string constructDir1 = "";
                            if (iParent == ConstantsDll.ZEDL)
                            {
                                constructDir1 = dir[ConstantsDll.ZEDL];
                            }
                            // Rebuilds the path of the segments that already exist. With dir
                            // {A,B,C} and iParent 2, it yields A, the delimiter and B, and the
                            // loop below appends C.
                            for (int k = ConstantsDll.ZEDL; k < iParent; k++)
                            {
                                if (k == ConstantsDll.ZEDL)
                                {
                                    constructDir1 = dir[k];
                                }
                                else
                                {
                                    constructDir1 = constructDir1 + MailBeeDelimeter + dir[k];
                                }
                            }
                            Node nX;
                            for (int k = iParent; k < dir.Length; k++)
                            {
                                // Extends the path by one segment, so each node's path includes
                                // all of its ancestors.
                                constructDir1 = k == ConstantsDll.ZEDL ? dir[k] : constructDir1 + MailBeeDelimeter + dir[k];
                                try
                                {
                                    string constructDir1Temp;
                                    constructDir1Temp = constructDir1;
                                    // The server name still carries the ConstantsDll.TWO prefix,
                                    // so it is added back before selecting the folder.
                                    if (iInboxFlgLoc == 1)
                                    {
                                        constructDir1Temp = ConstantsDll.TWO + constructDir1;
                                    }
                                    if (objMailBee.SelectFolder(constructDir1Temp))
                                    {
                                        iMessageCountG = objMailBee.MessageCount;
                                    }
                                }
                                catch (Exception e1)
                                {
                                    string specific_err1 = string.Format(ConstantsDll.TWELVE, e1);
                                    iMessageCountG = ConstantsDll.ZEDL;
                                }
                                // If selection fails, the label keeps the count from the previous
                                // selection.
                                string fileInfo1 = dir[k] + ConstantsDll.TENTWONINE + iMessageCountG + ConstantsDll.TENTWOEIGHT;
                                string constructDir1Temp1;
                                constructDir1Temp1 = constructDir1;
                                if (iInboxFlgLoc == 1)
                                {
                                    constructDir1Temp1 = ConstantsDll.TWO + constructDir1Temp1;
                                }
                                // The node's full name is the path without the prefix, and the
                                // later path argument carries the server name with the prefix, for
                                // the account user.
                                nX = new Node(fileInfo1, dir[k], constructDir1, lID1, lPID1, 1, ConstantsDll.ZEDL, iMessageCountG, ConstantsDll.ZEDL, constructDir1Temp1, "", user, 0, "");
                                if (nX == null)
                                {
                                    NSAlert alert = new NSAlert(); alert.AlertStyle = NSAlertStyle.Critical; alert.Icon = NSImage.ImageNamed(NSImageName.Caution);
                                    alert.MessageText = "Memory allocation error during dir2 Tree creation.";
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + fod.Name + " Memory allocation error in VC.FDFT2.003");
                                    return 1;
                                }
                                nX.State = 2;
                                nX.Parent = objParent;
                                objParent.NodeList.Add(nX);
                                lPID1 = lID1;
                                lID1 = lID1 + 1;
                                // Descends, so the next segment becomes a child of this node.
                                objParent = nX;
                            }
                        }//1-if
                        else
                        {
                            // In this branch the whole path is created under objTemp, which is
                            // objRoot, and its first node gets parent id 1.
                            lPID1 = 1;
                            objParent = objTemp;
                            string constructDir1 = "";
                            int ik3;
                            ik3 = ConstantsDll.ZEDL;
                            foreach (string dirName in dir)
                            {

                                // ik3 counts segments, so only the first one starts the path
                                // without a delimiter.
                                if (ik3 == ConstantsDll.ZEDL)
                                {
                                    constructDir1 = dirName;
                                }
                                else
                                {
                                    constructDir1 = constructDir1 + MailBeeDelimeter + dirName;
                                }

                                try
                                {
                                    string constructDir1Temp;
                                    constructDir1Temp = constructDir1;
                                    if (iInboxFlgLoc == 1)
                                    {
                                        constructDir1Temp = ConstantsDll.TWO + constructDir1Temp;
                                    }
                                    if (objMailBee.SelectFolder(constructDir1Temp))
                                    {
                                        iMessageCountG = objMailBee.MessageCount;
                                    }
                                }
                                catch (Exception e1)
                                {
                                    string specific_err1 = string.Format(ConstantsDll.TWELVE, e1);
                                    LogDll.WriteErrorLog(" " + specific_err1 + " in VC.FDFT2T.004");
                                    iMessageCountG = ConstantsDll.ZEDL;
                                }
                                ik3++;
                                string fileInfo1 = dirName + ConstantsDll.TENTWONINE + iMessageCountG + ConstantsDll.TENTWOEIGHT;
                                string constructDir1Temp1;
                                constructDir1Temp1 = constructDir1;
                                if (iInboxFlgLoc == 1)
                                {
                                    constructDir1Temp1 = ConstantsDll.TWO + constructDir1Temp1;
                                }
                                Node nX = new Node(fileInfo1, dirName, constructDir1, lID1, lPID1, 1, ConstantsDll.ZEDL, iMessageCountG, ConstantsDll.ZEDL, constructDir1Temp1, "", user, 0, "");
                                if (nX == null)
                                {
                                    NSAlert alert = new NSAlert(); alert.AlertStyle = NSAlertStyle.Critical; alert.Icon = NSImage.ImageNamed(NSImageName.Caution);
                                    alert.MessageText = "Memory allocation error during dir3 Tree creation.";
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + fod.Name + " Memory allocation error in VC.FDFT2.005");
                                    return 1;
                                }
                                nX.State = 2;
                                nX.Parent = objParent;
                                objParent.NodeList.Add(nX);
                                lPID1 = lID1;
                                lID1 = lID1 + 1;
                                objParent = nX;
                            }
                        }//0-else
                        // Refreshes the tree once per top-level folder, after all of its segments
                        // are added.
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });
                    }//for loop
                } //try
                catch (Exception e)
                {
                    string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + specific_err1 + " in VC.FDFT2.006");
                    // On failure the connection is closed and 1 is returned; BatchMode_Thread also
                    // disconnects afterwards.
                    try
                    {
                        objMailBee.Disconnect();
                    }
                    catch { }
                    return 1;
                }
                try
                {
                    objMailBee.Disconnect();
                }
                catch { }
                return ConstantsDll.ZEDL;
            }//1-if
            else if (iLibFlag == 2)
            {
                try
                {
                    long lID1, lPID1;
                    lID1 = 102;
                    // Top-level folders get parent id 101, and their subfolders are numbered by
                    // GetSourceSubDir through the shared lID1.
                    lPID1 = 101;
                    ImapFolderInfo result = null;
                    int iMessageCountG = ConstantsDll.ZEDL;
                    // result is declared outside the loop and cleared before each GetFolderInfo
                    // call, so a failed call leaves it null.
                    foreach (ImapFolderInfo folder in imapClient.ListFolders())
                    {
                        if (Tab2StopFlag == 1)
                        {
                            break;
                        }
                        result = null;
                        try
                        {
                            result = imapClient.GetFolderInfo(folder.Name);
                        }
                        catch { }
                        string fileInfo = String.Empty;
                        if (result == null)
                        {
                            fileInfo = folder.Name + ConstantsDll.TENTWONINE + ConstantsDll.ZEDL + ConstantsDll.TENTWOEIGHT;
                            iMessageCountG = ConstantsDll.ZEDL;
                        }
                        else
                        {
                            fileInfo = result.Name + ConstantsDll.TENTWONINE + result.TotalMessageCount + ConstantsDll.TENTWOEIGHT;
                            iMessageCountG = result.TotalMessageCount;
                        }
                        // The folder being scanned is shown in the tab 2 status line.
                        Tab2StatusText = folder.Name;
                        BeginInvokeOnMainThread(() =>
                        {
                            UpdateTab2Status();
                        });
                        // Top-level nodes are attached to objRoot, the node for this account.
                        Node objSubNode = new Node(fileInfo, folder.Name, "", lID1, lPID1, 1, ConstantsDll.ZEDL, iMessageCountG, ConstantsDll.ZEDL, "", "", user, 0, "");
                        if (objSubNode == null)
                        {
                            LogDll.WriteErrorLog("Null reference for in VC.FDFT2T04");
                        }
                        else
                        {
                            objSubNode.Parent = objRoot;
                            objSubNode.State = 2;
                            long luTemp;
                            luTemp = lID1;
                            // Only top-level counts are added to iTotMsgFilesCount;
                            // GetSourceSubDir does not add subfolder counts.
                            iTotMsgFilesCount = iTotMsgFilesCount + iMessageCountG;
                            // The getSubDir delegate must match GetSourceSubDir's signature,
                            // including the ref long.
                            getSubDir A_ImapGetSub = GetSourceSubDir;
                            A_ImapGetSub(folder.Name, "", "", ref lID1, objSubNode);
                            // After the recursion lID1 holds the last id issued. Adding 1 gives
                            // the next top-level folder a fresh id: 103 if the folder at 102 had
                            // no subfolders, or 106 if its subtree used 103 to 105.
                            lID1 = lID1 + 1;
                            // The node is added to objRoot only after its whole subtree has been
                            // built.
                            objRoot.NodeList.Add(objSubNode);
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                        }//1-else
                    }//1-for-loop
                }//1-try
                catch (Exception e)
                {
                    string specific_err1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + specific_err1 + " in VC.FDFT2T04");
                    return 1;
                }
                return ConstantsDll.ZEDL;
            }//2-else-if
            // Reached only when iLibFlag is neither 1 nor 2.
            return 1;
        }
    }
}
