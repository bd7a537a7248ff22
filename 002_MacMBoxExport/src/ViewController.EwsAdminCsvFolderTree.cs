using System;
using System.Linq;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Imap;
using Attachment = Aspose.Email.Attachment;
using SaveOptions = Aspose.Email.SaveOptions;
using MailMessage = Aspose.Email.MailMessage;
using Folder = MailBee.ImapMail.Folder;
using System.Runtime.InteropServices;
using Microsoft.Identity.Client;
using AppKit;
using MailBee.ImapMail;
using Microsoft.Graph;
using System.Security.Cryptography;

namespace MacMBoxExport
{
    using Aspose.Email.Clients.Exchange.WebService;
    using Foundation;
    using Microsoft.Identity.Client;
    using System.Net.Mail;

    public partial class ViewController : NSViewController
    {
        public int FillDataForTab2TreeEWSCSV()
        {
            nodeTree.NodeList.Clear();
            nodeTree.State = NodeCheckState.Checked;
            try
            {
                if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {



                    ClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    if (mailboxInfoSource == null)
                    {
                        mailboxInfoSource = ClientSource.GetMailboxInfo();
                    }
                    string InboxURI = mailboxInfoSource.RootUri;
                    ExchangeFolderInfo folders = ClientSource.GetFolderInfo(InboxURI);
                    var subFolders1 = ClientSource.ListSubFolders(folders);
                    var tempnode1 = nodeTree;
                    long t2 = ConstantsDll.ONEZEROTWO;
                    long x2 = ConstantsDll.ZEDL;
                    foreach (ExchangeFolderInfo getMenoInfoItems in subFolders1)
                    {
                        try
                        {
                            if (Tab2StopFlag == ConstantsDll.ONEZED)
                            {
                                break;
                            }
                            var tempnode2 = tempnode1;
                            tempnode2 = new Node(getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT, getMenoInfoItems.DisplayName, getMenoInfoItems.DisplayName, t2, x2, ConstantsDll.ONEZED, ConstantsDll.ZEDL, getMenoInfoItems.TotalCount, ConstantsDll.ZEDL, getMenoInfoItems.DisplayName, "", "", ConstantsDll.ZEDL, "");
                            if (tempnode2 == null)
                            {
                                NSAlert alert3 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                _ = alert3.RunModal();

                                _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return ConstantsDll.ONEZED;
                            }

                            tempnode2.State = NodeCheckState.Checked;
                            tempnode2.Parent = tempnode1;
                            tempnode1.NodeList.Add(tempnode2);
                            x2 = t2;
                            t2++;

                            this.BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });


                            var subFolders = ClientSource.ListSubFolders(getMenoInfoItems);
                            CheckSubFolder(getMenoInfoItems.DisplayName, tempnode2, null, ClientSource, subFolders, ConstantsDll.ZEDL, "");
                        }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                        catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                        {
                        }
                    }


                    InboxURI = ConstantsDll.EIGHT;
                    folders = ClientSource.GetFolderInfo(InboxURI);
                    var subFolders2 = ClientSource.ListSubFolders(folders);
                    tempnode1 = nodeTree;
                    t2 = ConstantsDll.ONEZEROTWO;
                    x2 = ConstantsDll.ZEDL;
                    int k = ConstantsDll.ZEDL;
                    Node tempnode3 = null;
                    foreach (ExchangeFolderInfo getMenoInfoItems in subFolders2)
                    {
                        try
                        {
                            k++;
                            if (k == ConstantsDll.ONEZED)
                            {
                                tempnode3 = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, t2, x2, ConstantsDll.ONEZED, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 2, ConstantsDll.TENTWOSIX, "", "", ConstantsDll.ZEDL, "");
                                tempnode3.State = NodeCheckState.Checked;
                                tempnode3.Parent = tempnode1;
                                tempnode1.NodeList.Add(tempnode3);
                            }
                            if (Tab2StopFlag == ConstantsDll.ONEZED)
                            {
                                break;
                            }
                            var tempnode4 = tempnode3;
                            long treeflagTemp = ConstantsDll.ZEDL;
                            tempnode4 = new Node(getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT, getMenoInfoItems.DisplayName, getMenoInfoItems.DisplayName, t2, x2, ConstantsDll.ONEZED, treeflagTemp, getMenoInfoItems.TotalCount, ConstantsDll.ONEZED, getMenoInfoItems.DisplayName, "", "", ConstantsDll.ZEDL, "");
                            if (tempnode4 == null)
                            {
                                NSAlert alert3 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                };
                                _ = alert3.RunModal();
                                _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return ConstantsDll.ONEZED;
                            }

                            tempnode4.State = NodeCheckState.Checked;
                            tempnode4.Parent = tempnode3;
                            tempnode3.NodeList.Add(tempnode4);
                            x2 = t2;
                            t2++;

                            this.BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });

                            var subFolders = ClientSource.ListSubFolders(getMenoInfoItems);
                            CheckSubFolder(getMenoInfoItems.DisplayName, tempnode4, null, ClientSource, subFolders, ConstantsDll.ONEZED, "");
                        }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                        catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                        {
                        }
                    }
                }
                else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                {
                    this.BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName("Email Users");
                    });
                    var mailboxInfoSource1 = (ExchangeMailboxInfo)null;
                    string mruserName = "";
                    for (int i = ConstantsDll.ZEDL; i < Constants.exporter.OfficeAdminUserList.Count(); i++)
                    {
                        try
                        {
                            ClientSource.ImpersonateUser(ItemChoice.SmtpAddress, Constants.exporter.OfficeAdminUserList[i]);
                        }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                        catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                        {
                        }
                        try
                        {
                            mailboxInfoSource1 = ClientSource.GetMailboxInfo(Constants.exporter.OfficeAdminUserList[i]);
                            mruserName = Constants.exporter.OfficeAdminUserList[i];
                        }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                        catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                        {
                            continue;
                        }

                        string InboxURI = mailboxInfoSource1.RootUri;

                        Node tempnode1 = nodeTree;

                        var tempnode2 = new Node(mruserName, mruserName, mruserName, ConstantsDll.ZEDL, ConstantsDll.ZEDL, ConstantsDll.ONEZED, ConstantsDll.ZEDL, ConstantsDll.ZEDL, ConstantsDll.ZEDL, mruserName, mruserName, "", ConstantsDll.ZEDL, "");
                        if (tempnode2 == null)
                        {
#if DEBUG

                            _ = LogDll.WriteErrorLog(" Memory allocation error in VC.FDFT2.003012");
#else

                      _ = LogDll.WriteErrorLog(" Memory allocation error in VC.FDFT2.003012");

#endif
                        }
                        else
                        {
                            tempnode2.State = NodeCheckState.Checked;
                            tempnode2.Parent = tempnode1;
                            tempnode1.NodeList.Add(tempnode2);
                            this.BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            });
                            try
                            {
                                bool errorStatusAdmin = false;

                                if (iOfficeAdminCount != 1)
                                {
                                    errorStatusAdmin = true;
                                }
                                else if (iAdminCSVButtonClickFlagG == 1)
                                {
                                    errorStatusAdmin = true;
                                }

                                if (errorStatusAdmin)
                                {
                                    ExchangeFolderInfo folders = ClientSource.GetFolderInfo(InboxURI);
                                    var subFolders1 = ClientSource.ListSubFolders(folders);
                                    var tempnode3 = tempnode2;
                                    long t2 = ConstantsDll.ONEZEROTWO;
                                    long x2 = ConstantsDll.ZEDL;
                                    foreach (ExchangeFolderInfo getMenoInfoItems in subFolders1)
                                    {
                                        try
                                        {
                                            if (Tab2StopFlag == ConstantsDll.ONEZED)
                                            {
                                                break;
                                            }

                                            var tempnode4 = tempnode3;
                                            tempnode4 = new Node(getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT, getMenoInfoItems.DisplayName, getMenoInfoItems.DisplayName, t2, x2, ConstantsDll.ONEZED, ConstantsDll.ZEDL, getMenoInfoItems.TotalCount, ConstantsDll.ZEDL, getMenoInfoItems.DisplayName, mruserName, "", ConstantsDll.ZEDL, "");
                                            if (tempnode4 == null)
                                            {
                                                NSAlert alert3 = new NSAlert()
                                                {
                                                    AlertStyle = NSAlertStyle.Critical,
                                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                                };
                                                _ = alert3.RunModal();
                                                _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                                return ConstantsDll.ONEZED;
                                            }

                                            tempnode4.State = NodeCheckState.Checked;
                                            tempnode4.Parent = tempnode3;
                                            tempnode3.NodeList.Add(tempnode4);
                                            x2 = t2;
                                            t2++;

                                            this.BeginInvokeOnMainThread(() =>
                                            {
                                                RefreshTab2();
                                            });
                                            var subFolders = ClientSource.ListSubFolders(getMenoInfoItems);
                                            CheckSubFolder(getMenoInfoItems.DisplayName, tempnode4, null, ClientSource, subFolders, ConstantsDll.ZEDL, mruserName);
                                        }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                                        catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                                        {
                                        }
                                    }
                                    try
                                    {
                                        InboxURI = ConstantsDll.EIGHT;
                                        folders = ClientSource.GetFolderInfo(InboxURI);
                                        var subFolders2 = ClientSource.ListSubFolders(folders);
                                        tempnode1 = nodeTree;
                                        t2 = ConstantsDll.ONEZEROTWO;
                                        x2 = ConstantsDll.ZEDL;
                                        int k = ConstantsDll.ZEDL;
                                        Node tempnode6 = null;
                                        foreach (ExchangeFolderInfo getMenoInfoItems in subFolders2)
                                        {
                                            try
                                            {
                                                k++;
                                                if (k == ConstantsDll.ONEZED)
                                                {
                                                    tempnode6 = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, t2, x2, ConstantsDll.ONEZED, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 2, ConstantsDll.TENTWOSIX, "", "", ConstantsDll.ZEDL, "");
                                                    tempnode6.State = NodeCheckState.Checked;
                                                    tempnode6.Parent = tempnode1;
                                                    tempnode1.NodeList.Add(tempnode6);
                                                }
                                                if (Tab2StopFlag == ConstantsDll.ONEZED)
                                                {
                                                    break;
                                                }
                                                var tempnode5 = tempnode6;
                                                long treeflagTemp = ConstantsDll.ZEDL;
                                                tempnode5 = new Node(getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT, getMenoInfoItems.DisplayName, getMenoInfoItems.DisplayName, t2, x2, ConstantsDll.ONEZED, treeflagTemp, getMenoInfoItems.TotalCount, ConstantsDll.ONEZED, getMenoInfoItems.DisplayName, "", "", ConstantsDll.ZEDL, "");
                                                if (tempnode5 == null)
                                                {
                                                    NSAlert alert3 = new NSAlert()
                                                    {
                                                        AlertStyle = NSAlertStyle.Critical,
                                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                                        MessageText = "Memory allocation error during dir2 Tree creation."
                                                    };
                                                    _ = alert3.RunModal();
                                                    _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                                    return ConstantsDll.ONEZED;
                                                }

                                                tempnode5.State = NodeCheckState.Checked;
                                                tempnode5.Parent = tempnode6;
                                                tempnode6.NodeList.Add(tempnode5);
                                                x2 = t2;
                                                t2++;

                                                this.BeginInvokeOnMainThread(() =>
                                                {
                                                    RefreshTab2();
                                                });
                                                var subFolders = ClientSource.ListSubFolders(getMenoInfoItems);
                                                CheckSubFolder(getMenoInfoItems.DisplayName, tempnode5, null, ClientSource, subFolders, ConstantsDll.ONEZED, mruserName);
                                            }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                                            catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                                            {
                                            }
                                        }
                                    }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
                                    catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
                                    {
                                    }
                                }
                            }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
                            catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
                            {
                            }

                        }

                    }
                }
                else
                {
                    try
                    {


                        string strmuserName = "";
                        string InboxURI = mailboxInfoSource.RootUri;
                        ExchangeFolderInfo folders = ClientSource.GetFolderInfo(InboxURI);
                        var subFolders1 = ClientSource.ListSubFolders(folders);
                        var tempnode1 = nodeTree;
                        long t2 = ConstantsDll.ONEZEROTWO;
                        long x2 = ConstantsDll.ZEDL;
                        foreach (ExchangeFolderInfo getMenoInfoItems in subFolders1)
                        {
                            try
                            {
                                if (Tab2StopFlag == ConstantsDll.ONEZED)
                                {
                                    break;
                                }
                                var tempnode2 = tempnode1;
                                tempnode2 = new Node(getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT, getMenoInfoItems.DisplayName, getMenoInfoItems.DisplayName, t2, x2, ConstantsDll.ONEZED, ConstantsDll.ZEDL, getMenoInfoItems.TotalCount, ConstantsDll.ZEDL, getMenoInfoItems.DisplayName, "", "", ConstantsDll.ZEDL, "");
                                if (tempnode2 == null)
                                {
                                    NSAlert alert3 = new NSAlert()
                                    {
                                        AlertStyle = NSAlertStyle.Critical,
                                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                                        MessageText = "Memory allocation error during dir2 Tree creation."
                                    };
                                    _ = alert3.RunModal();
                                    _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                    return ConstantsDll.ONEZED;
                                }

                                tempnode2.State = NodeCheckState.Checked;
                                tempnode2.Parent = tempnode1;
                                tempnode1.NodeList.Add(tempnode2);
                                x2 = t2;
                                t2++;

                                this.BeginInvokeOnMainThread(() =>
                                {
                                    RefreshTab2();
                                });
                                var subFolders = ClientSource.ListSubFolders(getMenoInfoItems);
                                CheckSubFolder(getMenoInfoItems.DisplayName, tempnode2, null, ClientSource, subFolders, ConstantsDll.ZEDL, strmuserName);
                            }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                            catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                            {
                            }
                        }






                        try
                        {

                            InboxURI = ConstantsDll.EIGHT;
                            folders = ClientSource.GetFolderInfo(InboxURI);
                            var subFolders2 = ClientSource.ListSubFolders(folders);
                            tempnode1 = nodeTree;
                            t2 = ConstantsDll.ONEZEROTWO;
                            x2 = ConstantsDll.ZEDL;
                            int k = ConstantsDll.ZEDL;
                            Node tempnode3 = null;
                            foreach (ExchangeFolderInfo getMenoInfoItems in subFolders2)
                            {
                                try
                                {
                                    k++;
                                    if (k == ConstantsDll.ONEZED)
                                    {
                                        tempnode3 = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, t2, x2, ConstantsDll.ONEZED, ConstantsDll.ZEDL, ConstantsDll.ZEDL, 2, ConstantsDll.TENTWOSIX, "", "", ConstantsDll.ZEDL, "");
                                        tempnode3.State = NodeCheckState.Checked;
                                        tempnode3.Parent = tempnode1;
                                        tempnode1.NodeList.Add(tempnode3);
                                    }
                                    if (Tab2StopFlag == ConstantsDll.ONEZED)
                                    {
                                        break;
                                    }
                                    var tempnode4 = tempnode3;
                                    long treeflagTemp = ConstantsDll.ZEDL;
                                    tempnode4 = new Node(getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT, getMenoInfoItems.DisplayName, getMenoInfoItems.DisplayName, t2, x2, ConstantsDll.ONEZED, treeflagTemp, getMenoInfoItems.TotalCount, ConstantsDll.ONEZED, getMenoInfoItems.DisplayName, "", "", ConstantsDll.ZEDL, "");
                                    if (tempnode4 == null)
                                    {
                                        NSAlert alert3 = new NSAlert()
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            MessageText = "Memory allocation error during dir2 Tree creation."
                                        };
                                        _ = alert3.RunModal();
                                        _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                        return ConstantsDll.ONEZED;
                                    }

                                    tempnode4.State = NodeCheckState.Checked;
                                    tempnode4.Parent = tempnode3;
                                    tempnode3.NodeList.Add(tempnode4);
                                    x2 = t2;
                                    t2++;

                                    this.BeginInvokeOnMainThread(() =>
                                    {
                                        RefreshTab2();
                                    });
                                    var subFolders = ClientSource.ListSubFolders(getMenoInfoItems);
                                    CheckSubFolder(getMenoInfoItems.DisplayName, tempnode4, null, ClientSource, subFolders, ConstantsDll.ONEZED, "");
                                }
#pragma warning disable CS0168 // The variable 'e1' is declared but never used
                                catch (Exception e1)
#pragma warning restore CS0168 // The variable 'e1' is declared but never used
                                {
                                }
                            }
                        }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
                        catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
                        {
                        }
                    }
#pragma warning disable CS0168 // The variable 'e' is declared but never used
                    catch (Exception e)
#pragma warning restore CS0168 // The variable 'e' is declared but never used
                    {
                    }

                }
            }
            catch (Exception eMain)
            {
                string exStr = string.Format(ConstantsDll.TWELVE, eMain);
                _ = LogDll.WriteErrorLog(" " + exStr + " in VC.FDFT2TEWS001");
            }
            return ConstantsDll.ONEZED;

        }

        private void CheckSubFolder(string strFolderName, Node treeNodesRoot, ImapClient clientImap, IEWSClient clientImapExchange, ExchangeFolderInfoCollection exchangeFolderInfoCollection, int archFlag, string email)
        {
            try
            {

                foreach (ExchangeFolderInfo getMenoInfoItems in exchangeFolderInfoCollection)
                {
                    try
                    {
                        if (Tab2StopFlag == ConstantsDll.ONEZED)
                        {
                            break;
                        }

                        string treenodename = strFolderName + ConstantsDll.TEN + getMenoInfoItems.DisplayName;
                        string treeData = getMenoInfoItems.DisplayName + ConstantsDll.TENTWONINE + getMenoInfoItems.TotalCount + ConstantsDll.TENTWOEIGHT;
                        var tempNodes = treeNodesRoot;
                        if (archFlag == ConstantsDll.ONEZED)
                        {
                            tempNodes = new Node(treeData, getMenoInfoItems.DisplayName, ConstantsDll.NINEEIGHT + treenodename, ConstantsDll.ZEDL, ConstantsDll.ZEDL, ConstantsDll.ONEZED, ConstantsDll.ZEDL, getMenoInfoItems.TotalCount, archFlag, treenodename, email, "", ConstantsDll.ZEDL, "");
                        }
                        else
                        {
                            tempNodes = new Node(treeData, getMenoInfoItems.DisplayName, treenodename, ConstantsDll.ZEDL, ConstantsDll.ZEDL, ConstantsDll.ONEZED, ConstantsDll.ZEDL, getMenoInfoItems.TotalCount, archFlag, treenodename, email, "", ConstantsDll.ZEDL, "");
                        }

                        if (tempNodes == null)
                        {
                            NSAlert alert3 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Critical,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = "Memory allocation error during dir2 Tree creation."
                            };
                            _ = alert3.RunModal();
                            _ = LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + getMenoInfoItems.DisplayName + " Memory allocation error in VC.FDFT2.003");
                        }

                        tempNodes.State = NodeCheckState.Checked;
                        tempNodes.Parent = treeNodesRoot;
                        treeNodesRoot.NodeList.Add(tempNodes);

                        this.BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        });

                        var subFolders = clientImapExchange.ListSubFolders(getMenoInfoItems);
                        CheckSubFolder(treenodename, tempNodes, clientImap, clientImapExchange, subFolders, archFlag, email);
                    }
                    catch (Exception e1)
                    {
                        string stre1 = string.Format(ConstantsDll.TWELVE, e1);
                        _ = LogDll.WriteErrorLog("Exception in VC.CSF.001001 : " + getMenoInfoItems.DisplayName);
                        if (e1.Message.IndexOf("The request failed with HTTP status 401", ConstantsDll.ZEDL) != -1 || e1.Message.IndexOf("401", ConstantsDll.ZEDL) != -1)
                        {
                            RefreshOffice365SourceToken(ref clientImapExchange, "");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                string stre = string.Format(ConstantsDll.TWELVE, e);
                _ = LogDll.WriteErrorLog(" " + stre + " in VC.CSF.002");
            }

        }




        public void Show(Node node)
        {
            try
            {
                _ = LogDll.WriteErrorLog("node:" + node.Name + ":" + node.FullName);
                foreach (Node childNode in node.leaf)
                {
                    Show(childNode);
                }
            }
            catch (Exception ex)
            {
                string errStr = string.Format(ConstantsDll.TWELVE, ex);
                _ = LogDll.WriteErrorLog(" " + errStr + " in VC.GetSelectedItems func");
            }

        }


    }
}
