/*
 * Builds the checkable folder tree behind Tab2 from a source mailbox, with one path for Microsoft
 * Graph and one for IMAP. The Graph path, FillDataForTab2TreeO, clears nodeTree and adds three
 * groups in order: mail folders with their item counts, then a Contacts node with its contact
 * folders, then a "My Calendars" node with one child per calendar. GetSourceSubDirO adds the mail
 * subfolders depth-first, and a shared Pid counter passed by ref gives each mail node its own id.
 * The IMAP path, FillDataForTab2Tree, uses MailBee or the Aspose imapClient depending on iLibFlag;
 * for MailBee it rebuilds nesting from delimited folder names with FindNodeTree and searchFolder.
 * Every Graph list is read page by page through OdataNextLink, Tab2StopFlag is checked often so a
 * stop request ends the build with a partial tree, and each change is followed by a RefreshTab2
 * posted to the main thread.
 */
using System;
using Aspose.Email.Clients.Imap;
using Foundation;
using AppKit;
using Microsoft.Graph.Models;
namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Returns 1 when the root mail folders can't be fetched, when a section throws, or when a
        /// node comes back null, and 0 on completion or on a stop request. A failure in the
        /// contacts or calendar section returns 1 after the mail nodes have already been added, so
        /// nodeTree can hold a partial tree even when the result is 1.
        /// </summary>
        public int FillDataForTab2TreeO()
        {
            
            // The children are cleared first so a repeated call rebuilds the tree instead of
            // appending a second copy; the root is set to checked so everything starts selected.
            nodeTree.NodeList.Clear();
            nodeTree.State = (int)NodeState.CheckState.Checked;
            Node currentNodeLevel1, currentNodeLevel2Contacts, currentNodeLevel2Calendar;
            // MailBeeDelimeter is a shared field that FindNodeTree also splits on; the Graph path
            // sets it to "/" so it matches the separator GetSourceSubDirO writes into child paths.
            try
            {
                //Getting Tab2 Tree start
                MailBeeDelimeter = "/";
                // Pid starts at 102 for the first top-level folder. GetSourceSubDirO moves it
                // forward by ref for each descendant, and Pid++ after the recursion reserves the
                // next id. Example: folder one gets 102, its two children get 103 and 104, and the
                // next top-level folder gets 105.
                long Pid = 102;
                long PParentId = 0;
               

                // The shared Graph client is pointed at the mail resource and ConstantsDll.EML
                // before any folder listing is requested.
                ConstantsDll.client.Resource = Aspose.Email.Clients.Graph.ResourceType.Mail;
                ConstantsDll.client.ResourceId = ConstantsDll.EML;
                MailFolderCollectionResponse fls = null;

                // A failed root fetch or a null response returns 1 before any node is added,
                // leaving only the cleared root.
                if (Constants.exporter.GetMailFoldersRoot(ref fls) == false)
                {
                    return 1;
                }

                if (fls == null)
                {
                    return 1;
                }






                // FNode starts at the root and is reassigned to each new top-level node before
                // that node is handed to GetSourceSubDirO as the parent of its subfolders.
                currentNodeLevel1 = nodeTree;
                Node FNode = nodeTree;


                // Each pass handles one page and then follows OdataNextLink. The loop ends on a
                // null Value, an empty next link, a next-page call that returns false or throws,
                // or a stop request.
                while (fls.Value != null)
                {
                    if (Tab2StopFlag == 1) break;

                    for (int i = 0; i < fls.Value.Count; i++)
                    {
                        // Each folder has its own try, so an exception on one folder is logged
                        // with code 006 and the loop goes on to the next folder without adding a
                        // node for it.
                        try
                        {
                            if (Tab2StopFlag == 1) break;

                            int count = 0;
                            // TotalItemCount is nullable in the Graph model, and casting a null
                            // value throws. In that case the error is logged, and if the second
                            // read in the catch also throws, continue skips the folder and adds no
                            // node.
                            try
                            {
                                count = (int)fls.Value[i].TotalItemCount;
                            }
                            catch (Exception excp)
                            {
                                string msg = string.Format(ConstantsDll.TWELVE, excp);
                                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.003");

                                try
                                {
                                    count = (int)fls.Value[i].TotalItemCount;
                                }
                                catch (Exception excp2)
                                {
                                    string msg2 = string.Format(ConstantsDll.TWELVE, excp2);
                                    LogDll.WriteErrorLog(" " + msg2 + " in VC.FDFT2TO.004");
                                    continue;
                                }
                            }
                            Node nodeTemp;
                            // The label is the display name followed by the count placed between
                            // ConstantsDll.TENTWONINE and ConstantsDll.TENTWOEIGHT. For "Inbox"
                            // with 42 items it is "Inbox" + TENTWONINE + "42" + TENTWOEIGHT. The
                            // Graph folder Id is stored as the last argument.
                            nodeTemp = new Node(fls.Value[i].DisplayName + ConstantsDll.TENTWONINE + count + ConstantsDll.TENTWOEIGHT, fls.Value[i].DisplayName, fls.Value[i].DisplayName, Pid, PParentId, 1, 0, count, 0, fls.Value[i].DisplayName, "", "", 0, fls.Value[i].Id);

                            if (nodeTemp == null)
                            {
                                
                                LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name  + "FileInfo2: " + fls.Value[i].DisplayName + " Memory allocation error in VC.FDFT2TO.004");
                                return 1;
                            }

                            // The node is attached to nodeTree.NodeList before recursing, so the
                            // subfolders that GetSourceSubDirO adds hang under a node already in
                            // the visible tree.
                            nodeTemp.State = (int)NodeState.CheckState.Checked;
                            nodeTemp.Parent = nodeTree;
                            nodeTree.NodeList.Add(nodeTemp);
                            PParentId = Pid;

                            FNode = nodeTemp;

                            // The refresh is posted before the subfolder walk, so the top-level
                            // folder shows up while its children are still being fetched.
                            BeginInvokeOnMainThread(() => { RefreshTab2(); });
                            // Pid comes back from the recursion moved past every descendant, so
                            // the Pid++ that follows can't reuse an id already given to a
                            // subfolder.
                            GetSourceSubDirO(fls.Value[i].Id, fls.Value[i].DisplayName, "", ref Pid, FNode);
                            Pid++;
                        }

                        catch (Exception excp)
                        {
                            string msg = string.Format(ConstantsDll.TWELVE, excp);
                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.006");
                        }
                    }

                    // An empty next link marks the last page of top-level folders.
                    if (string.IsNullOrEmpty(fls.OdataNextLink) == true)
                    {
                        break;
                    }
                    // Any next-page result other than true ends paging, and the folders already
                    // added stay in the tree.
                    try
                    {
                        // If the next-page fetch throws, the error is logged and the paging ends.
                        if (Constants.exporter.GetMailFolsersRootNextPage(ref fls) == false)
                        {
                            break;
                        }
                    }
                    catch (Exception excp)
                    {
                        string msg = string.Format(ConstantsDll.TWELVE, excp);
                        LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.007");
                        break;
                    }
                }
            }
            catch (Exception excp)
            {
                // An exception outside the per-folder try, such as in the first paging step,
                // abandons the whole build with 1 and skips contacts and calendars.
                string msg = string.Format(ConstantsDll.TWELVE, excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.008");
                return 1;
            }

            // A stop after the mail section counts as success. It refreshes once and returns 0
            // without building the contacts or calendar groups.
            if (Tab2StopFlag == 1)
            {
                BeginInvokeOnMainThread(() => { RefreshTab2(); });

                return 0;
            }
            // The contacts parent defaults to the root, so if the root contacts fetch returns
            // false, the contact folders below attach directly to nodeTree.
            currentNodeLevel2Contacts = nodeTree;
            try
            {
                // Only a count is kept for root contacts, with no node per contact. The total is
                // the sum of all page sizes: pages of 100, 100 and 37 give 237.
                int ContactCount = 0;
                ContactCollectionResponse Cons = null;

                if (Constants.exporter.GetContactsFromRoot(ref Cons) == true)
                {
                    // The same paging pattern applies: add this page's size, stop when the next
                    // link is empty or the next-page call returns false.
                    while (Cons.Value != null)
                    {
                        if (Tab2StopFlag == 1) break;
                        ContactCount += Cons.Value.Count;

                        if (string.IsNullOrEmpty(Cons.OdataNextLink) == true)
                        {
                            break;

                        }

                        if (Constants.exporter.GetContactsFromRootNextPage(ref Cons) == false)
                        {
                            break;
                        }


                    }
                    // The Contacts node is added only when GetContactsFromRoot succeeds, even if
                    // the count ends at 0.
                    string fullname1 = "Contacts" + ConstantsDll.TENTWONINE + ContactCount + ConstantsDll.TENTWOEIGHT;
                    try
                    {
                        // The fixed id "Con0" sets the root contacts node apart from the
                        // contact-folder nodes, whose ids are "Con" followed by a Graph folder id.
                        Node nodeTemp1 = new Node(fullname1, "Contacts", "Contacts", 0, 0, 1, 0, ContactCount, 0, "Contacts", "", "", 0, "Con0");
                        if (nodeTemp1 == null)
                        {
                            return 1;
                        }

                        nodeTemp1.State = (int)NodeState.CheckState.Checked;
                        nodeTemp1.Parent = nodeTree;
                        nodeTree.NodeList.Add(nodeTemp1);

                        // Later contact folders become children of this node instead of the root.
                        currentNodeLevel2Contacts = nodeTemp1;

                    }
                    catch (Exception excp)
                    {
                        // A refresh is posted before returning 1, so the tree built so far is
                        // shown.
                        BeginInvokeOnMainThread(() => { RefreshTab2(); });
                        string msg = string.Format(ConstantsDll.TWELVE, excp);
                        LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.013");
                        return 1;
                    }
                }
            }
            catch (Exception excp)
            {
                string msg = string.Format(ConstantsDll.TWELVE, excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.0014");
                return 1;
            }

            // The refresh shows the Contacts node and its count before the contact folders are
            // read.
            BeginInvokeOnMainThread(() => { RefreshTab2(); });
            if (Tab2StopFlag == 1)
            {
                BeginInvokeOnMainThread(() => { RefreshTab2(); });

                return 0;
            }
            try
            {
                ContactFolderCollectionResponse Conf = null;

                // If the contact folder listing returns false, the contact-folder section is
                // skipped without error and the build goes on to calendars.
                if (Constants.exporter.GetContactsFoldersRoot(ref Conf) == true)
                {
                    while (Conf.Value != null)
                    {
                        if (Tab2StopFlag == 1) break;

                        // Each contact folder has its contacts counted across every page of its
                        // own listing before its node is made.
                        foreach (Microsoft.Graph.Models.ContactFolder Confolder in Conf.Value)
                        {
                            if (Tab2StopFlag == 1) break;

                            int ContactCount = 0;
                            ContactCollectionResponse Confolders = null;

                            // If the per-folder contact fetch returns false, that folder gets no
                            // node and the loop goes on to the next folder.
                            if (Constants.exporter.GetContactsFromFolders(ref Confolders, Confolder.Id) == true)
                            {
                                while (Confolders.Value != null)
                                {
                                    if (Tab2StopFlag == 1) break;
                                    ContactCount += Confolders.Value.Count;

                                    if (string.IsNullOrEmpty(Confolders.OdataNextLink) == true)
                                    {
                                        break;

                                    }

                                    if (Constants.exporter.GetContactsFromFoldersNextPage(ref Confolders, Confolder.Id) == false)
                                    {
                                        break;
                                    }


                                }
                                // A folder whose display name is exactly "Contacts" gets no node,
                                // and the count gathered for it is dropped.
                                if (Confolder.DisplayName != "Contacts")
                                {
                                    string fullname1 = Confolder.DisplayName + ConstantsDll.TENTWONINE + ContactCount + ConstantsDll.TENTWOEIGHT;
                                    try
                                    {
                                        // The id is "Con" plus the Graph folder id, and the node
                                        // is placed under the Contacts node or, when that node
                                        // wasn't made, under the root.
                                        Node nodeTemp1 = new Node(fullname1, Confolder.DisplayName, Confolder.DisplayName, 0, 0, 1, 0, ContactCount, 0, Confolder.DisplayName, "", "", 0, "Con" + Confolder.Id);
                                        if (nodeTemp1 == null)
                                        {
                                            return 1;
                                        }

                                        nodeTemp1.State = (int)NodeState.CheckState.Checked;
                                        nodeTemp1.Parent = currentNodeLevel2Contacts;
                                        currentNodeLevel2Contacts.NodeList.Add(nodeTemp1);

                                    }
                                    catch (Exception excp)
                                    {
                                        // Any exception while adding a contact folder ends the
                                        // whole build with 1 after a refresh.
                                        string msg = string.Format(ConstantsDll.TWELVE, excp);
                                        LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.021");
                                        BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                        return 1;
                                    }
                                }

                            }

                            BeginInvokeOnMainThread(() => { RefreshTab2(); });

                        }

                        // The || short-circuits, so a next page is requested only when a link
                        // exists; a missing link or a false result ends the loop.
                        if ((string.IsNullOrEmpty(Conf.OdataNextLink) == true) || (Constants.exporter.GetContactsFoldersRootNextPage(ref Conf) == false))
                        {
                            break;

                        }


                    }
                }
            }
            catch (Exception excp)
            {
                // An exception while listing contact folders returns 1, and the calendar group
                // isn't built.
                string msg = string.Format(ConstantsDll.TWELVE, excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.0024");
                return 1;
            }

            // The refresh shows the finished contacts group.
            BeginInvokeOnMainThread(() => { RefreshTab2(); });

            if (Tab2StopFlag == 1)
            {
                BeginInvokeOnMainThread(() => { RefreshTab2(); });
                return 0;
            }
            // "My Calendars" is a container with count 0 and the fixed id "Cal", added under the
            // root, and each calendar hangs under it.
            currentNodeLevel2Calendar = null;

            try
            {
                currentNodeLevel2Calendar = new Node("My Calendars", "My Calendars", "My Calendars", 0, 0, 1, 0, 0, 0, "My Calendars", "", "", 0, "Cal");
                if (currentNodeLevel2Calendar == null)
                {
                    return 1;
                }

                currentNodeLevel2Calendar.State = (int)NodeState.CheckState.Checked;
                currentNodeLevel2Calendar.Parent = nodeTree;
                nodeTree.NodeList.Add(currentNodeLevel2Calendar);
            }
            catch (Exception excp)
            {
                string msg = string.Format(ConstantsDll.TWELVE, excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.0025");
                return 1;
            }

            // A stop at this point leaves an empty "My Calendars" node in the tree and returns 0.
            if (Tab2StopFlag == 1)
            {
                BeginInvokeOnMainThread(() => { RefreshTab2(); });

                return 0;
            }
            // The level-one pointer is moved to the container so calendar nodes become its
            // children.
            currentNodeLevel1 = currentNodeLevel2Calendar;
            try
            {

                int CalendarCount = 0;
                CalendarCollectionResponse caldars = null;

                // If the calendar listing returns false, the container stays empty and the method
                // still reaches the final return 0.
                if (Constants.exporter.GetCalendarFoldersRoot(ref caldars) == true)
                {
                    while (caldars.Value != null)
                    {
                        if (Tab2StopFlag == 1) break;


                        foreach (Calendar curca in caldars.Value)
                        {
                            if (Tab2StopFlag == 1) break;


                            // The count is reset for each calendar. The node is added first with 0
                            // and updated as event pages arrive, so it shows up before its events
                            // are counted.
                            CalendarCount = 0;


                            string fullname = curca.Name + ConstantsDll.TENTWONINE + CalendarCount + ConstantsDll.TENTWOEIGHT;
                            Node nodeTemp = null;
                            try
                            {
                                // The id is "Cal" plus the Graph calendar id, which keeps it apart
                                // from the container's plain "Cal".
                                nodeTemp = new Node(fullname, curca.Name, curca.Name, 0, 0, 1, 0, CalendarCount, 0, curca.Name, "", "", 0, "Cal" + curca.Id);
                                if (nodeTemp == null)
                                {
                                    return 1;
                                }

                                nodeTemp.State = (int)NodeState.CheckState.Checked;
                                nodeTemp.Parent = currentNodeLevel1;
                                currentNodeLevel1.NodeList.Add(nodeTemp);

                            }
                            catch (Exception excp)
                            {
                                string msg = string.Format(ConstantsDll.TWELVE, excp);
                                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.030");
                                return 1;
                            }
                            EventCollectionResponse Calendrs = null;

                            // Events are read per calendar id. If the first fetch returns false,
                            // the calendar stays in the tree with a count of 0.
                            if (Constants.exporter.GetCalendarsFromFolders(ref Calendrs, curca.Id) == true)
                            {
                                while (Calendrs.Value != null)
                                {
                                    if (Tab2StopFlag == 1) break;
                                    // The running total goes up by each page's size. With pages of
                                    // 50 and 20 events, the label shows 50 and then 70.
                                    CalendarCount += Calendrs.Value.Count;
                                    fullname = curca.Name + ConstantsDll.TENTWONINE + CalendarCount + ConstantsDll.TENTWOEIGHT;
                                    // Name and fileCount are changed in place on a node already in
                                    // the tree, and the refresh after each page shows the growing
                                    // count.
                                    nodeTemp.Name = fullname;
                                    nodeTemp.fileCount = CalendarCount;

                                    BeginInvokeOnMainThread(() => { RefreshTab2(); });
                                    if (string.IsNullOrEmpty(Calendrs.OdataNextLink) == true)
                                    {
                                        break;

                                    }

                                    if (Constants.exporter.GetCalendarsFromFoldersNextPage(ref Calendrs, curca.Id) == false)
                                    {
                                        break;
                                    }


                                }
                            }
                        }

                        // An empty link on the calendar page ends the calendar listing.
                        if (string.IsNullOrEmpty(caldars.OdataNextLink) == true)
                        {
                            break;

                        }

                        if (Constants.exporter.GetCalendarFoldersRootNextPage(ref caldars) == false)
                        {
                            break;
                        }


                    }
                }
            }
            catch (Exception excp)
            {
                // An exception in the calendar section returns 1, while the mail and contacts
                // groups already built stay in nodeTree.
                string msg = string.Format(ConstantsDll.TWELVE, excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2TO.031");
                return 1;
            }
            // The final refresh shows the finished tree, and 0 reports success.
            BeginInvokeOnMainThread(() => { RefreshTab2(); });
            return 0;
        }

        /// <summary>
        /// Adds the Graph child folders of folder id dir under nn, recursing depth-first into each
        /// child. root is the "/"-joined path of names down to nn, and Pid is the shared id counter
        /// moved forward once per added node. Failures are only logged: the method returns nothing,
        /// so the caller can't tell a failed walk from a folder with no subfolders.
        /// </summary>
        public void GetSourceSubDirO(string dir, string root, string superRoot, ref long Pid, Node nn)
        {
            try
            {
                // PParentId keeps the parent's id from entry, so every child on this level records
                // the same parent even though Pid keeps rising during the recursion.
                long PParentId = Pid;
                MailFolderCollectionResponse subfolders = null;
                // A failed child fetch leaves nn with no children.
                if (Constants.exporter.GetMailFoldersChild(ref subfolders, dir) == false)
                {
                    return;
                }
                // Paging works as it does for the top level: handle a page, then follow
                // OdataNextLink until it is empty, a fetch fails, or a stop is raised.
                while (subfolders.Value != null)
                {
                    if (Tab2StopFlag == 1)
                    {
                        break;
                    }

                    for (int i = 0; i < subfolders.Value.Count; i++)
                    {
                        // Each child has its own try, so an error in one child, including one
                        // inside its recursion, is logged with code GSSD02 and the next sibling is
                        // still handled.
                        try
                        {
                            if (Tab2StopFlag == 1)
                            {
                                break;
                            }

                            // The starting value is overwritten by TotalItemCount on the next
                            // reads.
                            int count = ConstantsDll.ZEDL;
                            string fullname = string.Empty;

                            string name = subfolders.Value[i].DisplayName;

                            // Unlike the top level there is no second read, so a null
                            // TotalItemCount throws straight into the per-child catch, and that
                            // child and its whole subtree are skipped.
                            count = (int)subfolders.Value[i].TotalItemCount;
                            fullname = name + ConstantsDll.TENTWONINE + count + ConstantsDll.TENTWOEIGHT;
                            // Pid is raised before the node is made, so each child gets a fresh
                            // id, and through ref the caller's counter moves as well.
                            Pid = Pid + 1;
                            string Rt = root;
                            

                            // The child path is root + "/" + name, so parent path "Inbox" and
                            // child "Work" give "Inbox/Work", used as both the second and tenth
                            // arguments; the third argument keeps the parent's path.
                            Node nodeTemp = new Node(fullname, root + "/" + subfolders.Value[i].DisplayName, root, Pid, PParentId, 1, ConstantsDll.ZEDL, count, ConstantsDll.ZEDL, Rt + "/" + subfolders.Value[i].DisplayName, "", "", 0, subfolders.Value[i].Id);
                            if ((nodeTemp == null))
                            {
                                LogDll.WriteErrorLog(" Memory allocation error in VC.GSSDO.003");
                                return;
                            }

                            nodeTemp.State = (int)NodeState.CheckState.Checked;
                            // When the parent's FullName equals ConstantsDll.TENTWOSEVEN, the
                            // child is attached to the parent's parent, moving that node's
                            // children up one level. Children go into the leaf collection, which
                            // searchFolder walks.
                            if (nn.FullName == ConstantsDll.TENTWOSEVEN)
                            {
                                nodeTemp.Parent = nn.Parent;
                                nn.Parent.leaf.Add(nodeTemp);
                            }
                            else
                            {
                                nodeTemp.Parent = nn;
                                nn.leaf.Add(nodeTemp);
                            }
                            BeginInvokeOnMainThread(() => { RefreshTab2(); });

                            // Rt is extended to this child's path before recursing, so a
                            // grandchild "Q1" gets the path "Inbox/Work/Q1".
                            Rt = Rt + "/" + subfolders.Value[i].DisplayName;

                            // The recursion is depth-first: the whole subtree of this child is
                            // added, and Pid is moved past it, before the next sibling is read.
                            GetSourceSubDirO(subfolders.Value[i].Id, Rt, "", ref Pid, nodeTemp);
                            BeginInvokeOnMainThread(() => { RefreshTab2(); });

                        }
                        catch (Exception excp)
                        {
                            string msg = string.Format(ConstantsDll.TWELVE, excp);
                            LogDll.WriteErrorLog(" " + msg + " in VC.GSSD02");

                        }
                    }
                
                    // An empty next link ends the listing of this folder's children.
                    if (string.IsNullOrEmpty(subfolders.OdataNextLink) == true)
                    {
                        break;

                    }

                    try
                    {
                        // A failed or throwing next-page call keeps the children already added and
                        // returns to the caller.
                        if (Constants.exporter.GetMailFoldersChildNextPage(ref subfolders, dir) == false)
                        {
                            break;
                        }
                    }
                    catch (Exception excp)
                    {
                        string msg = string.Format(ConstantsDll.TWELVE, excp);
                        LogDll.WriteErrorLog(" " + msg + " in VC.GSSD02.003");
                        break;
                    }


                }

            }
            catch (Exception excp)
            {
                // The outer catch swallows the error after logging, so the caller goes on with the
                // next folder.
                string msg = string.Format(ConstantsDll.TWELVE, excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.GSSD02.005");

            }

        }


        /// <summary>
        /// Builds the tree over IMAP. iLibFlag 1 uses the MailBee client objMailBee and rebuilds
        /// nesting from delimited folder names; iLibFlag 2 uses the Aspose imapClient. Any other
        /// value returns 1 with only the cleared root.
        /// </summary>
        public int FillDataForTab2Tree()
        {
            // The root is cleared and checked first, for the same reason as in the Graph path.
            nodeTree.NodeList.Clear();
            nodeTree.State = (int)NodeState.CheckState.Checked;

            if(iLibFlag == 1)
            {
                try
                {
                    // Pid starts at 102 as in the Graph path. PParentId changes as each nested
                    // chain is built.
                    long Pid = 102;
                    long PParentId = 0;


                  
                    // DownloadFolders returns a flat list of full folder names, and the nesting is
                    // rebuilt from the delimiter inside each name.
                    MailBee.ImapMail.FolderCollection folders = objMailBee.DownloadFolders();
                    LogDll.WriteErrorLog("Folder Count :" + folders.Count.ToString());
                    Node currentNodeLevel2 = nodeTree;
                    currentNodeLevel2 = nodeTree;
                    foreach (MailBee.ImapMail.Folder currentFolder in folders)
                    {
                        try
                        {
                            // The delimiter is taken from each folder, so FindNodeTree and
                            // getSubDirInfoTree split that folder's name with the server's own
                            // separator.
                            MailBeeDelimeter = currentFolder.Delimiter;
                            LogDll.WriteErrorLog("Folder name :" + currentFolder.Name);
                            if (Tab2StopFlag == 1) break;

                            int count = 0;
                            try
                            {
                                // The count is MessageCount after a successful SelectFolder. If
                                // the select returns false, the count stays 0.
                                if (objMailBee.SelectFolder(currentFolder.Name))
                                    count = objMailBee.MessageCount;
                            }
                            catch (Exception excp)
                            {
                                string msg = string.Format(ConstantsDll.TWELVE, excp);
                                LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2.001");
                                // An error whose text contains any of ConstantsDll.FIVEFIVE to
                                // FIVEEIGHT drops the connection and logs in again. If IMAPLogin
                                // returns 1 the folder is skipped; otherwise the select is tried
                                // once more, and a second failure skips the folder.
                                if (msg.IndexOf(ConstantsDll.FIVEFIVE) != -1 || msg.IndexOf(ConstantsDll.FIVESIX) != -1 || msg.IndexOf(ConstantsDll.FIVESEVEN) != -1 || msg.IndexOf(ConstantsDll.FIVEEIGHT) != -1)
                                {
                                    try
                                    {
                                        objMailBee.Disconnect();
                                        objMailBee = null;
                                    }
                                    catch
                                    {
                                    }
                                    if (IMAPLogin() == 1) continue;

                                    try
                                    {
                                        if (objMailBee.SelectFolder(currentFolder.Name))
                                            count = objMailBee.MessageCount;
                                    }
                                    catch (Exception excp2)
                                    {
                                        string msg2 = string.Format(ConstantsDll.TWELVE, excp2);
                                        LogDll.WriteErrorLog(" " + msg2 + " in VC.FDFT2.0010897");
                                        continue;
                                    }
                                }
                            }

                            // The search for this folder starts from the root each time.
                            Node currentNode2 = nodeTree;
                            int foundLevel = 0;
                            string parseStr = currentFolder.Name;
                            int flag = 0;
                            // When the name contains ConstantsDll.TWO, the first six characters
                            // are removed for tree matching and flag is set. Later SelectFolder
                            // calls put ConstantsDll.TWO back in front, so the server gets the
                            // full name while the tree uses the shorter one.
                            if (currentFolder.Name.IndexOf(ConstantsDll.TWO, 0) != -1)
                            {
                                parseStr = parseStr.Remove(0, 6);
                                flag = 1;
                            }

                            // FindNodeTree returns 1 when a leading part of the path already
                            // exists in the tree. It points currentNode2 at the deepest match and
                            // sets foundLevel to the number of segments matched.
                            int FNodeFlag = FindNodeTree(ref currentNode2, nodeTree.Name, parseStr, ref foundLevel);
                            Node FNode = currentNodeLevel2;
                            // The path is split into segments. A null result returns 1 and
                            // abandons the rest of the folders.
                            string[] subdirfiles = Constants.exporter.getSubDirInfoTree(nodeTree.Name, parseStr, MailBeeDelimeter);
                            if (subdirfiles == null)
                            {
                                LogDll.WriteErrorLog("VC.FDFT2.002");
                                return 1;
                            }

                            int h = subdirfiles.Length;

                            // Example of the match branch: with segments A, B, C, if the tree
                            // already holds A and A/B then foundLevel is 2. The loop below
                            // rebuilds curFolder as "A/B", and only C is added, under the A/B
                            // node.
                            if (FNodeFlag == 1)
                            {
                                PParentId = Pid;
                                currentNodeLevel2 = currentNode2;
                                string curFolder = "";
                                
                                if (foundLevel == 0) curFolder = subdirfiles[0];
                                // The first foundLevel segments are joined with MailBeeDelimeter
                                // to rebuild the path of the matched node.
                                for (int i = 0; i < foundLevel; i++)
                                {
                                    
                                    if (i == 0)
                                    {
                                        curFolder = subdirfiles[i];
                                    }
                                    else
                                    {
                                        curFolder = curFolder + MailBeeDelimeter + subdirfiles[i];
                                    }

                                }
                                string lastFolder = curFolder;
                              



                                // Each remaining segment adds a node nested under the one added
                                // just before, so a folder whose parents are missing gets them
                                // created in order.
                                for (int i = foundLevel; i < subdirfiles.Length; i++)
                                {
                                    curFolder = curFolder + MailBeeDelimeter + subdirfiles[i];
                                    lastFolder = curFolder;
                                    try
                                    {
                                        if(flag == 1)
                                        {
                                            lastFolder = ConstantsDll.TWO + lastFolder;
                                        }

                                        // Each new level selects its own path to read its count,
                                        // and an exception sets the count to 0.
                                        if (objMailBee.SelectFolder(lastFolder)) count = objMailBee.MessageCount;
                                    }
                                    catch (Exception excp)
                                    {
                                        string msg = string.Format(ConstantsDll.TWELVE, excp);


                                        count = 0;

                                    }

                                    // The label is the segment name with its count placed between
                                    // ConstantsDll.TENTWONINE and ConstantsDll.TENTWOEIGHT, as in
                                    // the Graph path.
                                    string fullname = subdirfiles[i] + ConstantsDll.TENTWONINE + count + ConstantsDll.TENTWOEIGHT;

                                    lastFolder = curFolder;
                                    if (flag == 1)
                                    {
                                        lastFolder = ConstantsDll.TWO + lastFolder;
                                    }
                                    // curFolder is the path without the removed prefix, and
                                    // lastFolder is the server name with ConstantsDll.TWO put back
                                    // when flag is set. No Graph id is stored, so the last
                                    // argument is empty.
                                    Node nodeTemp = new Node(fullname, subdirfiles[i], curFolder, Pid, PParentId, 1, ConstantsDll.ZEDL, count, ConstantsDll.ZEDL, lastFolder, "", "", 0, "");
                                    if (nodeTemp == null)
                                    {
                                        var alert2 = new NSAlert
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            MessageText = "Memory allocation error during dir2 Tree creation."

                                        };
                                        LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + currentFolder.Name + " Memory allocation error in VC.FDFT2.003");
                                        return 1;
                                    }

                                    nodeTemp.State = (int)NodeState.CheckState.Checked;
                                    nodeTemp.Parent = currentNodeLevel2;
                                    currentNodeLevel2.NodeList.Add(nodeTemp);
                                    // The new node's id becomes the parent id of the next segment,
                                    // and currentNodeLevel2 moves down to it, which makes the
                                    // chain nest.
                                    PParentId = Pid;
                                    Pid++;

                                    currentNodeLevel2 = nodeTemp;
                                }
                            }

                            else
                            {
                                // Example of the no-match branch: nothing in the tree matches the
                                // first segment, so the full chain is built from the root. "X/Y"
                                // gives node X under nodeTree and node Y under X, with the first
                                // node's parent id set to 1.
                                PParentId = 1;
                                currentNodeLevel2 = nodeTree;
                                string curFolder = "";
                                int ii = 0;
                                // ii tells the first segment, which starts the path, apart from
                                // later ones, which are added after the delimiter.
                                foreach (string curFd in subdirfiles)
                                {
                                    
                                    if (ii == 0)
                                    {
                                        curFolder = curFd;
                                    }
                                    else
                                    {
                                        curFolder = curFolder + MailBeeDelimeter + curFd;
                                    }

                                    string lastFolder = curFolder;
                                    try
                                    {
                                        if (flag == 1)
                                        {
                                            lastFolder = ConstantsDll.TWO + lastFolder;
                                        }
                                        // Each segment's count comes from selecting its own path,
                                        // with the prefix when flag is set. An exception sets it
                                        // to 0 and is logged.
                                        if (objMailBee.SelectFolder(lastFolder)) count = objMailBee.MessageCount;
                                    }
                                    catch (Exception excp)
                                    {
                                        string msg = string.Format(ConstantsDll.TWELVE, excp);
                                        LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2T.004");
                                        count = 0;

                                    }
                                    ii++;

                                    // The label uses the segment name alone, while curFolder keeps
                                    // the full joined path.
                                    string fullname = curFd + ConstantsDll.TENTWONINE + count + ConstantsDll.TENTWOEIGHT;


                                    Node nodeTemp = new Node(fullname, curFd, curFolder, Pid, PParentId, 1, 0, count, 0, lastFolder, "", "", 0, "");

                                    if (nodeTemp == null)
                                    {
                                        var alert2 = new NSAlert
                                        {
                                            AlertStyle = NSAlertStyle.Critical,
                                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                                            MessageText = "Memory allocation error during dir3 Tree creation."

                                        };
                                        LogDll.WriteErrorLog("FileInfo1: " + nodeTree.Name + "FileInfo2: " + currentFolder.Name + " Memory allocation error in VC.FDFT2.005");
                                        return 1;
                                    }




                                    nodeTemp.State = (int)NodeState.CheckState.Checked;
                                    nodeTemp.Parent = currentNodeLevel2;
                                    currentNodeLevel2.NodeList.Add(nodeTemp);
                                    PParentId = Pid;
                                    Pid++;

                                    // Moving the pointer down makes the next segment a child of
                                    // this node.
                                    currentNodeLevel2 = nodeTemp;

                                }
                            }
                            // A refresh is posted once per server folder after its chain is in
                            // place.
                            BeginInvokeOnMainThread(() => { RefreshTab2(); });
                        }
                        catch (Exception excp)
                        {
                            string msg = string.Format(ConstantsDll.TWELVE, excp);
                            LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2.006");
                            // An error on one folder is logged and the folder is skipped. The same
                            // message test as above also triggers a reconnect, and the result of
                            // IMAPLogin is not checked before the next folder.
                            if (msg.IndexOf(ConstantsDll.FIVEFIVE) != -1 || msg.IndexOf(ConstantsDll.FIVESIX) != -1 || msg.IndexOf(ConstantsDll.FIVESEVEN) != -1 || msg.IndexOf(ConstantsDll.FIVEEIGHT) != -1)
                            {
                                try
                                {
                                    objMailBee.Disconnect();
                                    objMailBee = null;
                                }
                                catch
                                {
                                }
                                IMAPLogin();

                            }
                        }
                    }
                }
                catch (Exception excp)
                {
                    // Any error outside the per-folder try ends the MailBee build with 1 after
                    // trying to disconnect.
                    string msg = string.Format(ConstantsDll.TWELVE, excp);
                    LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2.006123");
                    try
                    {
                        objMailBee.Disconnect();
                    }
                    catch
                    {
                    }
                    return 1;

                }
                // The connection is closed after the last folder, and a failed disconnect is
                // ignored.
                try
                {
                    objMailBee.Disconnect();
                }
                catch
                {
                }
                return 0;
            }

            else if(iLibFlag == 2)
            {
                try
                {
                    // In the Aspose branch, top-level nodes get parent id 101, and Pid starts at
                    // 102 for the first folder.
                    long Pid = 102;
                    long PParentId = 101;

                    
                    
                    

                    // fInfo is reset for every folder, so a failed lookup can't reuse the last
                    // folder's info.
                    ImapFolderInfo? fInfo = null;
                    
                    int allCount;
                    // Each listed folder becomes a top-level node. Its nested folders are left to
                    // GetSourceSubDir.
                    foreach (ImapFolderInfo folder in imapClient.ListFolders())
                    {
                        if (Tab2StopFlag == 1) break;

                        fInfo = null;
                        try{
                            // A failed GetFolderInfo is ignored. The node is then labeled with
                            // folder.Name and a count of 0.
                            fInfo = imapClient.GetFolderInfo(folder.Name);
                        }
                        catch{}
                        string fullname = string.Empty;
                        if (fInfo == null)
                        {
                            fullname = folder.Name + ConstantsDll.TENTWONINE + 0 + ConstantsDll.TENTWOEIGHT;
                             allCount = 0;
                        }
                        else
                        {
                            // With info present, the label and count come from TotalMessageCount.
                            fullname = fInfo.Name + ConstantsDll.TENTWONINE + fInfo.TotalMessageCount + ConstantsDll.TENTWOEIGHT;
                            allCount = fInfo.TotalMessageCount;
                        }

                        // The status line shows the folder being read through UpdateTab2Status,
                        // posted to the main thread.
                        Tab2StatusText = folder.Name;
                        BeginInvokeOnMainThread(() => { UpdateTab2Status(); });
                        Node nodeTemp = new Node(fullname,folder.Name,"",  Pid, PParentId, 1, 0, allCount, 0, folder.Name, "", "", 0, "");
                            

                        if (nodeTemp == null)
                            {
                                LogDll.WriteErrorLog("Null reference for in VC.FDFT2T04");
                            continue;
                            
                        }

                        nodeTemp.Parent = nodeTree;
                        nodeTemp.State = (int)NodeState.CheckState.Checked;
                        long PCurrentParentId = Pid;
                        // iTotMsgFilesCount grows by each top-level folder's count. This method
                        // adds to it but never resets it.
                        iTotMsgFilesCount = iTotMsgFilesCount + allCount;

                        // Pid is passed by ref to GetSourceSubDir, and Pid++ after it reserves the
                        // next top-level id.
                        new getSubDir(GetSourceSubDir).Invoke(folder.Name, "", "", ref Pid, nodeTemp);
                        Pid++;
                        
                        // The node is added to the root only after the GetSourceSubDir call
                        // returns, unlike the Graph path, which adds it first.
                        nodeTree.NodeList.Add(nodeTemp);
                        BeginInvokeOnMainThread(() => { RefreshTab2(); });

                        

                       

                    }
                }
                catch (Exception excp)
                {

                    // Any exception, including one from ListFolders, ends the Aspose build with 1,
                    // while the folders already added stay in the tree.
                    string msg = string.Format(ConstantsDll.TWELVE, excp);
                    LogDll.WriteErrorLog(" " + msg + " in VC.FDFT2T04");
                    return 1;
                }
                return 0;

            }
            // An iLibFlag other than 1 or 2 falls through to 1.
            return 1;
            
        }

        /// <summary>
        /// Walks the tree for the longest leading run of delimited segments of folder that already
        /// has nodes. node is set to the deepest match and foundLevel to the number of segments
        /// matched. Returns 1 when at least one segment matched and ConstantsDll.ZEDL otherwise. An
        /// exception is logged and returns 0.
        /// </summary>
        public int FindNodeTree(ref Node node, string root, string folder, ref int foundLevel)
        {
            try
            {

                // Splitting uses the shared MailBeeDelimeter, which must already be set for the
                // current server before this is called.
                string[] Separators = folder.Split(MailBeeDelimeter);
                int curSeperatorCount = Separators.Length;
                int found = 0;
                int i = 0;
                foundLevel = 0;
                Node childnode = null;
                string parseStr = Separators[i];
                for (i = 0; i < curSeperatorCount; i++)
                {
                    if (i == 0)
                    {
                        parseStr = Separators[0];
                    }
                    else
                    {
                        parseStr = parseStr + MailBeeDelimeter + Separators[i];
                    }
                    found = 0;

                    // Each longer prefix is searched from the node found for the one before it, so
                    // the search stays inside that subtree. Example: "A", then "A/B" under A, then
                    // "A/B/C" under A/B.
                    node = searchFolder(node, parseStr, ref found);
                    // A miss stops the walk at the first segment not found. The last match is
                    // still held in childnode.
                    if (node == null)
                    {
                        found = 0;
                        break;
                    }
                    // childnode keeps the last non-null match, because node becomes null on a
                    // miss.
                    childnode = node;
                    foundLevel++;
                }
                // On success node is set back to the deepest match, since it may be null after a
                // miss.
                if (foundLevel > 0)
                {
                    node = childnode;
                    return 1;
                }
                // With no match, node may have been set to null by the failed search. The caller
                // uses it only on the match branch.
                return ConstantsDll.ZEDL;
            }
            catch (Exception excp)
            {
                string msg = string.Format("{0} exception caught", excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.FNT001" );
                return 0;

            }
        }


       /// <summary>
       /// Depth-first, parent-first search for the first node whose root equals folder, following
       /// the leaf collections. found is set to 1 by ref on a match and read by each level to stop
       /// the search early. Returns null when nothing matches or on an exception.
       /// </summary>
       public Node searchFolder(Node node, string folder, ref int found)
        {


            try
            {
                // A null start node, which FindNodeTree can pass after a miss, returns null with
                // found unchanged.
                if (node == null)
                {
                    return null;
                }
                // The match is on root, not on the labeled Name, so the count text in the label
                // does not affect it.
                if (node.root == folder)
                {
                    found = 1;
                    return node;
                }

                if (node.HasChildren)
                {
                    foreach (Node childnode in node.leaf)
                    {
                        // found is shared by ref across the recursion, so one match deep in the
                        // tree stops the sibling loops at every level above it.
                        Node childnode1 = searchFolder(childnode, folder, ref found);
                        if (found == 1)
                        {
                            return childnode1;
                        }
                    }
                }
                // found is not reset here, so the caller must clear it before each search, as
                // FindNodeTree does.
                return null;
            }
            catch (Exception excp)
            {
                string msg = string.Format("{0} exception caught", excp);
                LogDll.WriteErrorLog(" " + msg + " in VC.searchFolder func");
                return null;
            }
        }


    }
}
