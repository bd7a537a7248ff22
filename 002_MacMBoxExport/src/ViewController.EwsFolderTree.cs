/*
 * Rebuilds the second tab's folder tree from an Exchange Web Services mailbox. It clears nodeTree,
 * adds a Node for each folder it lists and hands deeper levels to CheckSubFolder. selectedSource
 * picks one of three paths: a fresh EWS client for one mailbox; an administrator walk over
 * MailboxesAdminS that impersonates each mailbox and roots its folders under a per-mailbox node;
 * or a pass reusing the ClientSource and mailboxInfoSource already held by the controller. Each
 * path lists the root folder's children, then the children of the folder at ConstantsDll.EIGHT
 * grouped under one extra node. Tab2StopFlag is polled between folders, and a main-thread refresh
 * is queued after each node is added.
 */
using System;
using System.Linq;
using AppKit;
using Foundation;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;

namespace MacMBoxExport {
    public partial class ViewController : NSViewController {

        /// <summary>
        /// Always returns 1, whether the tree was built fully, partly, stopped or not at all, so
        /// callers cannot learn the outcome from the result. Failures are swallowed per folder or
        /// logged by the outer catch.
        /// </summary>
        public int FillDataForTab2TreeEWS()
        {
            string strFolderPath;
            // tL is the number given to each new sibling node, and the index variable carries the
            // previous sibling's number. So the first folder gets (102, 0), the second (103, 102)
            // and the third (104, 103).
            long tL=102;
            long index1;

            // Clearing first means a rebuild never appends to an earlier listing. Nodes are then
            // added to this same root while queued RefreshTab2 calls may be drawing it.
            nodeTree.NodeList.Clear();

            // The root gets state 2, the same value that every node created below is given.
            nodeTree.State = 2;
            try {
                // Single-mailbox path: a new client is created on every call, replacing any
                // earlier ClientSource.
                if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY) {
                    // The client is built from the URI, user name, password and domain held in
                    // fields. If this throws, the outer catch logs it and the tree stays empty.
                    ClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    // Mailbox info is fetched only when null, so a value left from an earlier call
                    // is reused with the newly created client.
                    if (mailboxInfoSource == null) {
                        mailboxInfoSource = ClientSource.GetMailboxInfo();
                    }

                    // Calendar, contacts and tasks are each fetched in their own try. A failing
                    // listing leaves that list at its previous value and stops neither the other
                    // listings nor the folder scan.
                    try {
                        uriCalendarList = ClientSource.ListItems(mailboxInfoSource.CalendarUri);
                    } catch {
                    }
                    try {
                        uriContactsList = ClientSource.ListItems(mailboxInfoSource.ContactsUri);
                    } catch {
                    }
                    try {
                        uriTaskList = ClientSource.ListItems(mailboxInfoSource.TasksUri);
                    }
                    catch {
                    }

                    // First pass: each direct child of the mailbox root becomes a top-level node,
                    // with 0 in the slot that marks the pass.
                    strFolderPath = mailboxInfoSource.RootUri;
                    ExchangeFolderInfo eFolder = ClientSource.GetFolderInfo(strFolderPath);
                    ExchangeFolderInfoCollection childrenFolderList = ClientSource.ListSubFolders(eFolder);
                    Node node = nodeTree;
                    Node child;
                    long index2 = 0;
                    // Each folder has its own try with an empty catch, so a server error skips the
                    // rest of that folder's work and the loop moves on. The node is added before
                    // ListSubFolders runs, so a failure there leaves it in the tree without
                    // children.
                    foreach (ExchangeFolderInfo eFolder1 in childrenFolderList) {
                        try {
                            // The stop flag is read only between folders at this level; once it is
                            // set, the remaining siblings are not added.
                            if (Tab2StopFlag == 1) {
                                break;
                            }
                            child = node;
                            // The label is the display name, then the total item count between two
                            // constant pieces. For example, a folder with 42 items gives
                            // DisplayName + TENTWONINE + "42" + TENTWOEIGHT. The count is also
                            // passed separately as a number.
                            child = new Node(eFolder1.DisplayName + ConstantsDll.TENTWONINE + eFolder1.TotalCount + ConstantsDll.TENTWOEIGHT, eFolder1.DisplayName, eFolder1.DisplayName, tL, index2, 1, 0, eFolder1.TotalCount, 0, eFolder1.DisplayName, "","",0,"");
                            if (child == null) {
                                NSAlert alert = new NSAlert() {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                                    MessageText = "Memory allocation error during dir2 Tree creation.",

                                };
                                var choice = alert.RunModal();
                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + eFolder1.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return 1;
                            }
                            child.State = 2;
                            child.Parent = node;
                            node.NodeList.Add(child);
                            // The node just added becomes the index for the next sibling, and the
                            // counter moves on by one.
                            index2 = tL;
                            tL = tL + 1;

                            // The refresh is queued rather than run, so it may draw the tree while
                            // this method is still adding to it.
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            }
                            );
                            // The folder's own children are listed here and passed to
                            // CheckSubFolder. It receives the new node as parent, 0 as the pass
                            // value and, on this path, an empty mailbox string.
                            ExchangeFolderInfoCollection folderList = ClientSource.ListSubFolders(eFolder1);
                            CheckSubFolder(eFolder1.DisplayName, child, null, ClientSource, folderList, 0, "");
                        } catch {

                        }
                    }


            // Second pass over the folder at ConstantsDll.EIGHT. It has no try of its own, so a
            // failure here reaches the outer catch and is logged, and the first pass's nodes stay
            // in the tree.
            strFolderPath = ConstantsDll.EIGHT;
                    eFolder = ClientSource.GetFolderInfo(strFolderPath);
                    childrenFolderList = ClientSource.ListSubFolders(eFolder);
                    node = nodeTree;
                    // Numbering restarts at 102, so numbers in this pass repeat those of the first
                    // pass.
                    tL = 102;
                    index1 = 0;
                    Int32 Tab2IndexSub = 0;
                    Node subNode = null;
                    foreach (ExchangeFolderInfo eFolder1 in childrenFolderList) {
                        try {
                            Tab2IndexSub++;
                            // The group node is created on the first iteration only, so it appears
                            // only when this folder has at least one child. It is created before
                            // the stop flag is checked, so a stop at that moment still leaves the
                            // empty group node in place.
                            if (Tab2IndexSub == 1) {
                                // The group node takes (102, 0), the same pair its first child
                                // then receives. It carries 2 in the slot where ordinary folders
                                // carry 0 or 1.
                                subNode = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, tL, index1, 1, 0, 0, 2, ConstantsDll.TENTWOSIX, "","", 0,"");
                                subNode.State = 2;
                                subNode.Parent = node;
                                node.NodeList.Add(subNode);
                            }
                            if (Tab2StopFlag == 1) {
                                break;
                            }
                            child = subNode;
                            // Children in this pass hang from the group node and carry 1 in that
                            // slot, setting them apart from the first pass's 0.
                            child = new Node(eFolder1.DisplayName + ConstantsDll.TENTWONINE + eFolder1.TotalCount + ConstantsDll.TENTWOEIGHT, eFolder1.DisplayName, eFolder1.DisplayName, tL, index1, 1, 0, eFolder1.TotalCount, 1, eFolder1.DisplayName, "","", 0,"");
                            if (child == null) {
                                NSAlert alert = new NSAlert() {
                                    AlertStyle = NSAlertStyle.Critical,
                                    Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                                    MessageText = "Memory allocation error during dir2 Tree creation.",
                                };
                                var choice = alert.RunModal();
                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + eFolder1.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                return 1;
                            }
                            child.State = 2;
                            child.Parent = subNode;
                            subNode.NodeList.Add(child);
                            index1 = tL;
                            tL++;
                            BeginInvokeOnMainThread(() =>
                            {
                                RefreshTab2();
                            }
                            );
                            ExchangeFolderInfoCollection folderList = ClientSource.ListSubFolders(eFolder1);
                            // CheckSubFolder is given subNode as the parent node here, not the
                            // child just created, with 1 as the pass value.
                            CheckSubFolder(eFolder1.DisplayName, subNode, null, ClientSource, folderList, 1, "");
                        } catch {

                        }
                    }
                } else if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS) {

                    // Administrator path: the list column is renamed for mailbox rows, queued on
                    // the main thread like the refreshes. This path keeps the existing
                    // ClientSource rather than creating one.
                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeColumnName("Email Users");
                    }
                    );

                    // Both values are reassigned for every mailbox before use. Any throw while
                    // filling them skips that mailbox, so a node is never built from the previous
                    // mailbox's values.
                    ExchangeMailboxInfo mailboxInfoS0 = null;
                    string strMailbox="";

                    // The mailbox loop itself does not read Tab2StopFlag. After a stop, each
                    // remaining mailbox is still impersonated and given a node; only the folder
                    // loops inside it break.
                    for (int i = 0; i < MailboxesAdminS.Count(); i++) {

                        // Impersonation uses EmailAddresses[0], while the mailbox info and the
                        // node's address below use the entry at ConstantsDll.ZEDL.
                        try {
                            // A mailbox that cannot be impersonated is skipped, so no folders are
                            // listed under it with an earlier user's identity.
                            ClientSource.ImpersonateUser(ItemChoice.SmtpAddress, MailboxesAdminS[i].EmailAddresses[0].Address);
                        } catch (Exception) {
                            continue;
                        }

                        try {
                            mailboxInfoS0 = ClientSource.GetMailboxInfo(MailboxesAdminS[i].EmailAddresses[ConstantsDll.ZEDL].Address);
                            strMailbox = MailboxesAdminS[i].EmailAddresses[ConstantsDll.ZEDL].Address;
                            // MatchFound starts at ZEDL and is set to 1 only when strMailbox
                            // equals an OfficeAdminUserList entry exactly, by case-sensitive
                            // string comparison. A mailbox with no match is skipped.
                            int MatchFound = ConstantsDll.ZEDL;
                            // When iOfficeAdminCount is 1, no filtering happens here and no
                            // folders are listed further down. The tree then shows one bare node
                            // per mailbox that could be impersonated and read.
                            if (iOfficeAdminCount != 1)
                            {
                                foreach (string strEmail in Constants.exporter.OfficeAdminUserList)
                                {
                                    if (strEmail == strMailbox)
                                    {
                                        MatchFound = 1;
                                    }
                                }
                                if (MatchFound == ConstantsDll.ZEDL)
                                    continue;
                            }
                        } catch (Exception) {
                            continue;
                        }
                        // This mailbox's own root URI, not mailboxInfoSource's, is where its
                        // folders start.
                        strFolderPath = mailboxInfoS0.RootUri;

                        Node node = nodeTree;

                        // The address serves as label, name and mailbox value of this node. It is
                        // numbered 99, outside the 102 sequence used for folders.
                        Node child = new Node(strMailbox, strMailbox, strMailbox, 99, ConstantsDll.ZEDL, 1, ConstantsDll.ZEDL, 0, 0, strMailbox, strMailbox,"", 0,"");

                        if (child == null) {
                            LogDll.WriteErrorLog(" Memory allocation error in VC.FDFT2.003012");
                        } else {

                        child.State = 2;
                        child.Parent = node;
                        node.NodeList.Add(child);


                        // Numbering restarts at 102 for each mailbox, so folders of different
                        // mailboxes share numbers and differ only in the strMailbox they carry.
                        long tL1 = 102;
                        long index;
                        BeginInvokeOnMainThread(() =>
                        {
                            RefreshTab2();
                        }
                        );

                        try {
                            // The whole listing sits in one try. A failure fetching this mailbox's
                            // root drops both passes for it, and the loop moves to the next
                            // mailbox.
                            if (iOfficeAdminCount != 1) {
                                string strFolderPath1 = strFolderPath;
                                ExchangeFolderInfo eFolder = ClientSource.GetFolderInfo(strFolderPath1);
                                ExchangeFolderInfoCollection childrenFolderList1 = ClientSource.ListSubFolders(eFolder);
                                Node node1 = child;
                                long index2 = 0;
                                // Same per-folder pattern as the single-mailbox path, but nodes
                                // hang from the mailbox node and carry strMailbox. Each folder's
                                // own try keeps one bad folder from ending this mailbox's listing.
                                foreach (ExchangeFolderInfo eFolder1 in childrenFolderList1) {
                                    try {
                                        if (Tab2StopFlag == 1) {
                                            break;
                                        }
                                        Node child1 = node1;

                                        child1 = new Node(eFolder1.DisplayName + ConstantsDll.TENTWONINE + eFolder1.TotalCount + ConstantsDll.TENTWOEIGHT, eFolder1.DisplayName, eFolder1.DisplayName, tL1, index2, 1, 0, eFolder1.TotalCount, 0, eFolder1.DisplayName, strMailbox, "", 0, "");
                                        if (child1 == null) {
                                            NSAlert alert = new NSAlert() {
                                                AlertStyle = NSAlertStyle.Critical,
                                                Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                                                MessageText = "Memory allocation error during dir2 Tree creation."
                                            };
                                            var choice = alert.RunModal();
                                            LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + eFolder1.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                            return 1;
                                        }
                                        child1.State = 2;
                                        child1.Parent = node1;
                                        node1.NodeList.Add(child1);
                                        index2 = tL1;

                                        tL1 = tL1 + 1;
                                        BeginInvokeOnMainThread(() =>
                                        {
                                            RefreshTab2();
                                        }
                                        );
                                        ExchangeFolderInfoCollection folderList = ClientSource.ListSubFolders(eFolder1);
                                        CheckSubFolder(eFolder1.DisplayName, child1, null, ClientSource, folderList, 0, strMailbox);
                                    } catch {

                                    }
                                }

                                try {
                                    // Second pass for this mailbox. Its own try means a failure
                                    // here keeps the first pass's nodes and goes on with the next
                                    // mailbox.
                                    strFolderPath1 = ConstantsDll.EIGHT;
                                    eFolder = ClientSource.GetFolderInfo(strFolderPath1);
                                    childrenFolderList1 = ClientSource.ListSubFolders(eFolder);
                                    node1 = child;
                                    tL1 = 102;
                                    index = 0;
                                    Int32 Tab2IndexSub = 0;
                                    Node subNode = null;
                                    foreach (ExchangeFolderInfo eFolder1 in childrenFolderList1) {
                                        try {
                                            Tab2IndexSub++;
                                            if (Tab2IndexSub == 1) {
                                                // The group node hangs from the mailbox node rather
                                                // than the tree root, and it is created before the
                                                // stop check as on the first path.
                                                subNode = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, tL1, index, 1, 0, 0, 2, ConstantsDll.TENTWOSIX, strMailbox, "", 0,"");
                                                subNode.State = 2;
                                                subNode.Parent = node1;
                                                node1.NodeList.Add(subNode);
                                            }
                                            if (Tab2StopFlag == 1) {
                                                break;
                                            }
                                            Node child1 = subNode;

                                            child1 = new Node(eFolder1.DisplayName + ConstantsDll.TENTWONINE + eFolder1.TotalCount + ConstantsDll.TENTWOEIGHT, eFolder1.DisplayName, eFolder1.DisplayName, tL1, index, 1, 0, eFolder1.TotalCount, 1, eFolder1.DisplayName, strMailbox, "", 0, "");
                                            if (child1 == null) {
                                                NSAlert alert = new NSAlert() {
                                                    AlertStyle = NSAlertStyle.Critical,
                                                    Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                                                    MessageText = "Memory allocation error during dir2 Tree creation."
                                                };
                                                var choice = alert.RunModal();
                                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + eFolder1.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                                return 1;
                                            }
                                            child1.State = 2;
                                            child1.Parent = subNode;
                                            subNode.NodeList.Add(child1);
                                            index = tL1;

                                            tL1++;
                                            BeginInvokeOnMainThread(() =>
                                            {
                                                RefreshTab2();
                                            }
                                            );
                                            ExchangeFolderInfoCollection folderList = ClientSource.ListSubFolders(eFolder1);
                                            // As on the single-mailbox path, CheckSubFolder gets
                                            // the group node, not the folder's own node, as
                                            // parent, with 1 as the pass value.
                                            CheckSubFolder(eFolder1.DisplayName, subNode, null, ClientSource, folderList, 1, strMailbox);
                                        } catch {

                                        }
                                    }
                                } catch {

                                }
                            }
                        }
                        catch {

                        }

                        }


                    }
                }
                else {

                    // Reuse path: ClientSource and mailboxInfoSource must already have been set by
                    // an earlier call. If either is null, the exception is caught by this try with
                    // no log, and the tree stays empty.
                    try {
                        // Only contacts are fetched on this path; the calendar and task lists keep
                        // whatever they held.
                        uriContactsList = ClientSource.ListItems(mailboxInfoSource.ContactsUri);

                        // The empty mailbox value is passed to every node and to CheckSubFolder on
                        // this path.
                        string strMailbox = "";

                        strFolderPath = mailboxInfoSource.RootUri;
                        ExchangeFolderInfo eFolder = ClientSource.GetFolderInfo(strFolderPath);
                        ExchangeFolderInfoCollection childrenFolderList = ClientSource.ListSubFolders(eFolder);
                        Node node = nodeTree;
                        long tL1 = 102;
                        long index = 0;
                        Node child;
                        foreach (ExchangeFolderInfo eFolder1 in childrenFolderList) {
                            try {
                                if (Tab2StopFlag == 1) {
                                    break;
                                }
                                child = node;
                                child = new Node(eFolder1.DisplayName + ConstantsDll.TENTWONINE + eFolder1.TotalCount + ConstantsDll.TENTWOEIGHT, eFolder1.DisplayName, eFolder1.DisplayName, tL1, index, 1, 0, eFolder1.TotalCount, 0, eFolder1.DisplayName, strMailbox,"", 0,"");
                                if (child == null) {
                                    NSAlert alert = new NSAlert() {
                                        AlertStyle = NSAlertStyle.Critical,
                                        Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                                        MessageText = "Memory allocation error during dir2 Tree creation.",
                                    };
                                    var choice = alert.RunModal();
                                    LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + eFolder1.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                    return 1;
                                }
                                child.State = 2;
                                child.Parent = node;
                                node.NodeList.Add(child);
                                index = tL1;
                                tL1 = tL1 + 1;

                                BeginInvokeOnMainThread(() =>
                                {
                                    RefreshTab2();
                                }
                                );
                                ExchangeFolderInfoCollection folderList = ClientSource.ListSubFolders(eFolder1);
                                CheckSubFolder(eFolder1.DisplayName, child, null, ClientSource, folderList, 0, strMailbox);
                            } catch {

                            }
                        }

                        try {
                            // The second pass has its own try, so a failure in it keeps the first
                            // pass's nodes and is not logged.
                            strFolderPath = ConstantsDll.EIGHT;
                            eFolder = ClientSource.GetFolderInfo(strFolderPath);
                            childrenFolderList = ClientSource.ListSubFolders(eFolder);
                            node = nodeTree;
                            tL1 = 102;
                            index = 0;
                            Int32 Tab2IndexSub = 0;
                            Node subNode = null;
                            foreach (ExchangeFolderInfo eFolder1 in childrenFolderList) {
                                try {
                                    Tab2IndexSub++;
                                    if (Tab2IndexSub == 1) {
                                        subNode = new Node(ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, ConstantsDll.TENTWOSIX, tL1, index, 1, 0, 0, 2, ConstantsDll.TENTWOSIX, strMailbox, "", 0,"");
                                        subNode.State = 2;
                                        subNode.Parent = node;
                                        node.NodeList.Add(subNode);
                                    }
                                    if (Tab2StopFlag == 1) {
                                        break;
                                    }
                                    child = subNode;
                                    // Unlike the other paths, the third value of each node is
                                    // prefixed with ConstantsDll.NINEEIGHT.
                                    child = new Node(eFolder1.DisplayName + ConstantsDll.TENTWONINE + eFolder1.TotalCount + ConstantsDll.TENTWOEIGHT, eFolder1.DisplayName, ConstantsDll.NINEEIGHT + eFolder1.DisplayName, tL1, index, 1, 0, eFolder1.TotalCount, 1, eFolder1.DisplayName, strMailbox, "", 0,"");

                                    if (child == null) {
                                        NSAlert alert = new NSAlert() {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.StopProgressTemplate),
                                            MessageText = "Memory allocation error during dir2 Tree creation."
                                        };
                                        var choice = alert.RunModal();
                                        LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + eFolder1.DisplayName + " Memory allocation error in VC.FDFT2.003");
                                        return 1;
                                    }
                                    child.State = 2;
                                    child.Parent = subNode;
                                    subNode.NodeList.Add(child);
                                    index = tL1;
                                    tL1++;
                                    BeginInvokeOnMainThread(() =>
                                    {
                                        RefreshTab2();
                                    }
                                    );
                                    ExchangeFolderInfoCollection folderList = ClientSource.ListSubFolders(eFolder1);
                                    // Here CheckSubFolder is given the child itself as parent,
                                    // while the other two paths pass the group node in their
                                    // second pass.
                                    CheckSubFolder(eFolder1.DisplayName, child, null, ClientSource, folderList, 1, strMailbox);
                                } catch {

                                }
                            }
                        } catch {

                        }

                    } catch {

                    }
                }

            } catch (Exception eX1) {
                // The exception is formatted through the ConstantsDll.TWELVE pattern and written
                // to the error log. Nodes added before the failure remain in the tree.
                string str2 = string.Format(ConstantsDll.TWELVE, eX1);
                LogDll.WriteErrorLog(" " + str2 + " in VC.FDFT2TEWS001");
            }
            // Also reached after a stop, after every swallowed failure and after an empty listing.
            return 1;
        }
    }
}
