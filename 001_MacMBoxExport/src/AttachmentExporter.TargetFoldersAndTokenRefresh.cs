/*
 * Finds and creates destination mail folders. Lookups by display name go through the target
 * Microsoft Graph client, either among top-level folders or among the children of a given folder
 * ID, and follow OData paging links from page to page. When a Graph call in FindFolderOut fails
 * with a mailbox-not-enabled or authentication-failed message, RefreshOTar renews the target token
 * and rebuilds the client, and the call is retried once. The refresh methods share the static
 * iAsyncThreadRet flag and the token results with the refresh routines, and they block the calling
 * thread while polling. CreateIMAPFolderMailBee builds an IMAP folder path one segment at a time
 * on a MailBee connection, selecting each prefix and creating it when it is absent.
 */
using System;
namespace MacMBoxExport
{
    using ConstantsDll = EngineConstantsDll;

    public partial class AttachmentExporter
    {
        public Microsoft.Graph.Models.MailFolder FindFolderOut(string dir,string folderID)
        {
            // An empty folderID means search the mailbox's top-level folders; any other value is
            // treated as the parent whose child folders are searched.
            if (folderID == "")
            {
                Microsoft.Graph.Models.MailFolderCollectionResponse mailFolders = null;
                try
                {
                    // .Result blocks until the Graph call completes, so failures surface here as
                    // exceptions. The retry test below matches text in the formatted message, so
                    // it relies on TWELVE putting the exception text into that string.
                    mailFolders = ConstantsDll.graphClientTar.Me.MailFolders.GetAsync((config => config.QueryParameters.Top = ConstantsDll.ONET)).Result;
                }
                catch (Exception ex)
                {
                    string exs = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog("  <== " + exs + " ExceptionSynced");
                    if (exs.IndexOf("UserMailboxNotEnabledForRESTAPI", 0) != -1 || exs.IndexOf("AuthenticationFailed", 0) != -1)
                    {
                        // If the token cannot be renewed, the lookup gives up and returns null.
                        if (!RefreshOTar())
                        {
                            LogDll.WriteErrorLog(" refresh tar returned NOK");
                            return null;
                        }

                        // A failed second attempt is only logged. mailFolders stays null, the
                        // paging loop is skipped and null is returned. Other exception messages
                        // fall through the same way.
                        try
                        {
                            mailFolders = ConstantsDll.graphClientTar.Me.MailFolders.GetAsync((config => config.QueryParameters.Top = ConstantsDll.ONET)).Result;
                        }
                        catch (Exception ex2)
                        {
                            string msgx = string.Format(ConstantsDll.TWELVE, ex2);
                            LogDll.WriteErrorLog("  <== " + msgx + " ExceptionSynced");
                        }
                    }
                }

                // Pages are scanned in order and the first folder whose DisplayName equals dir
                // exactly (case-sensitive) is returned, so duplicate names resolve to the earliest
                // one seen.
                while (mailFolders != null && mailFolders.Value != null)
                {
                    for (int i = ConstantsDll.ZEDL; i < mailFolders.Value.Count; i += ConstantsDll.ONET)
                    {
                        foreach (Microsoft.Graph.Models.MailFolder p in mailFolders.Value)
                        {
                            if (dir == p.DisplayName)
                            {
                                return p;
                            }
                        }
                    }
                    // No next link means this was the last page and the folder was not found.
                    if (string.IsNullOrEmpty(mailFolders.OdataNextLink))
                    {
                        break;
                    }
                    else
                    {
                        try
                        {
                            // A throwing call never assigns, so mailFolders still holds the
                            // previous page and its OdataNextLink. The retry below can therefore
                            // reuse the same link.
                            mailFolders = ConstantsDll.graphClientTar.Me.MailFolders.WithUrl(mailFolders.OdataNextLink).GetAsync().Result;
                        }
                        catch (Exception ex2)
                        {
                            string msgx = string.Format(ConstantsDll.TWELVE, ex2);
                            bool stsw = LogDll.WriteErrorLog("  <== " + msgx + " ExceptionSynced");
                            // Only authentication-type failures get a token refresh. Any other
                            // error stops paging at the final break and the method returns null.
                            if (msgx.IndexOf("UserMailboxNotEnabledForRESTAPI", 0) != -1 || msgx.IndexOf("AuthenticationFailed", 0) != -1)
                            {
                                if (!RefreshOTar())
                                {
                                    bool stsx = LogDll.WriteErrorLog(" refresh tar returned NOK");
                                    break;
                                }
                                try
                                {
                                    // On success, continue rescans the freshly fetched page. A
                                    // second failure ends the search.
                                    mailFolders = ConstantsDll.graphClientTar.Me.MailFolders.WithUrl(mailFolders.OdataNextLink).GetAsync().Result;
                                    continue;
                                }
                                catch (Exception ex3)
                                {
                                    string msgxx = string.Format(ConstantsDll.TWELVE, ex3);
                                    bool stswx = LogDll.WriteErrorLog("  <== " + msgxx + " ExceptionSynced");
                                    break;
                                }
                            }
                            break;
                        }
                    }
                }
                // Null covers both "not found" and "lookup failed", and callers cannot tell these
                // apart.
                return null;
            }
            Microsoft.Graph.Models.MailFolderCollectionResponse mailChildFolders = null;
            try
            {
                // Child-folder branch: it pages through the children of folderID using the same
                // match and retry scheme as the top-level branch.
                mailChildFolders = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.GetAsync((config => config.QueryParameters.Top = ConstantsDll.ONET)).Result;
            }
            catch (Exception ex)
            {
                string msg = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                if (msg.IndexOf("UserMailboxNotEnabledForRESTAPI", 0) != -1 || msg.IndexOf("AuthenticationFailed", 0) != -1)
                {
                    if (!RefreshOTar())
                    {
                        bool sts = LogDll.WriteErrorLog(" refresh tar returned NOK");
                        return null;
                    }

                    try
                    {
                        mailChildFolders = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.GetAsync((config => config.QueryParameters.Top = ConstantsDll.ONET)).Result;
                    }
                    catch (Exception ex2)
                    {
                        string msgx = string.Format(ConstantsDll.TWELVE, ex2);
                        bool sts = LogDll.WriteErrorLog("  <== " + msgx + " ExceptionSynced");
                        return null;
                    }
                }
                else
                {
                    // Unlike the top-level branch, a non-authentication error on the first child
                    // request returns null at once.
                    return null;
                }
            }

            // Each page is checked for an exact DisplayName match before the next link is
            // followed.
            while (mailChildFolders.Value != null)
            {
                for (int j = ConstantsDll.ZEDL; j < mailChildFolders.Value.Count; j += ConstantsDll.ONET)
                {
                    foreach (Microsoft.Graph.Models.MailFolder p in mailChildFolders.Value)
                    {
                        if (dir == p.DisplayName)
                        {
                            return p;
                        }
                    }
                }
                if (string.IsNullOrEmpty(mailChildFolders.OdataNextLink))
                {
                    break;
                }
                else
                {
                    try
                    {
                        // The next-link request keeps the folderID path, and a failed call leaves
                        // mailChildFolders unchanged, so its link is still available for the
                        // retry.
                        mailChildFolders = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.WithUrl(mailChildFolders.OdataNextLink).GetAsync().Result;
                    }
                    catch (Exception ex)
                    {
                        string msg = string.Format(ConstantsDll.TWELVE, ex);
                        bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                        if (msg.IndexOf("UserMailboxNotEnabledForRESTAPI", 0) != -1 || msg.IndexOf("AuthenticationFailed", 0) != -1)
                        {
                            if (!RefreshOTar())
                            {
                                LogDll.WriteErrorLog(" refresh tar returned NOK");
                                return null;
                            }
                            try
                            {
                                mailChildFolders = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.WithUrl(mailChildFolders.OdataNextLink).GetAsync().Result;
                                continue;
                            }
                            catch (Exception ex2)
                            {
                                string msgx = string.Format(ConstantsDll.TWELVE, ex2);
                                bool stsx = LogDll.WriteErrorLog("  <== " + msgx + " ExceptionSynced");
                                break;
                            }
                        }
                        // Non-authentication errors while paging end the search with null.
                        break;
                    }
                }

            }

            return null;
        }
        /// <summary>
        /// Source-side counterpart of RefreshOTar. It renews the source token through
        /// RefreshGraphSourceToken, reads ConstantsDll.result, and rebuilds the source Graph client
        /// through CreateMSGraphObj.
        /// </summary>
        public bool RefreshO()
        {
            ConstantsDll.iAsyncThreadRet = ConstantsDll.ONEN;
            try
            {
                // Exceptions from starting the refresh are swallowed. Success is judged only by
                // whether an access token is present afterwards.
                RefreshGraphSourceToken("");
            }
            catch
            {
            }
            // Blocks the calling thread, sleeping TWOTHREETHOUSAND milliseconds per check, for as
            // long as the shared flag equals ZEDL. How long it waits depends on how the refresh
            // routine updates iAsyncThreadRet.
            while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
            {
                System.Threading.Thread.Sleep(ConstantsDll.TWOTHREETHOUSAND);
            }
            // A null token reports failure and leaves the existing client untouched.
            if (ConstantsDll.result.AccessToken == null)
            {
                return false;
            }
            else
            {
                // The client is rebuilt only after a token is present, so later calls that read
                // the shared client pick up the new credentials.
                CreateMSGraphObj();
                return true;
            }
        }
        /// <summary>
        /// Target-side refresh used by FindFolderOut. It calls RefreshGraphTarToken, waits on the
        /// same shared flag, checks resultTar, and rebuilds graphClientTar through
        /// CreateMSGraphObjTar. Every retry in FindFolderOut reads ConstantsDll.graphClientTar
        /// again, so the retried call runs on the rebuilt client.
        /// </summary>
        public bool RefreshOTar()
        {
            ConstantsDll.iAsyncThreadRet = ConstantsDll.ONEN;
            try
            {
                RefreshGraphTarToken("");
            }
            catch
            { 
            }
            while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
            {
                System.Threading.Thread.Sleep(ConstantsDll.TWOTHREETHOUSAND);
            }
            if (ConstantsDll.resultTar.AccessToken == null)
            {
                return false;
            }
            else
            {
                CreateMSGraphObjTar();
                return true;
            }
        }
        /// <summary>
        /// Returns the Id of the first folder whose DisplayName exactly equals FolderName. It
        /// searches top-level folders when RootID is empty and the children of RootID otherwise.
        /// Any exception, including a null RootID, is logged and yields string.Empty, and no token
        /// refresh or retry is attempted.
        /// </summary>
        public string GetFolderID(string FolderName, string RootID)
        {
            try
            {
                if (RootID.Length <= ConstantsDll.ZEDL)
                {
                    Microsoft.Graph.Models.MailFolderCollectionResponse mailFolders = ConstantsDll.graphClientTar.Me.MailFolders.GetAsync((config => config.QueryParameters.Top = ConstantsDll.ONET)).Result;
                    // Pages are walked through OdataNextLink until a match is found or no link
                    // remains. Reaching the end without a match falls through to the empty-string
                    // return.
                    while (mailFolders.Value != null)
                    {
                        for (int i = ConstantsDll.ZEDL; i < mailFolders.Value.Count; i += ConstantsDll.ONET)
                        {
                            Microsoft.Graph.Models.MailFolder mf_info = mailFolders.Value[i];
                            if (mf_info.DisplayName == FolderName)
                            {
                                return mf_info.Id;
                            }
                        }
                        if (string.IsNullOrEmpty(mailFolders.OdataNextLink))
                        {
                            break;
                        }
                        else
                        {
                            mailFolders = ConstantsDll.graphClientTar.Me.MailFolders.WithUrl(mailFolders.OdataNextLink).GetAsync().Result;
                        }
                    }
                }
                else
                {
                    // Child lookup under RootID. A failure on any page goes straight to the catch
                    // and aborts the search.
                    Microsoft.Graph.Models.MailFolderCollectionResponse childmailFolders = ConstantsDll.graphClientTar.Me.MailFolders[RootID].ChildFolders.GetAsync((config => config.QueryParameters.Top = ConstantsDll.ONET)).Result;
                    while (childmailFolders.Value != null)
                    {
                        for (int i = ConstantsDll.ZEDL; i < childmailFolders.Value.Count; i += ConstantsDll.ONET)
                        {
                            Microsoft.Graph.Models.MailFolder mf_info = childmailFolders.Value[i];
                            if (mf_info.DisplayName == FolderName)
                            {
                                return mf_info.Id;
                            }
                        }
                        if (string.IsNullOrEmpty(childmailFolders.OdataNextLink))
                        {
                            break;
                        }
                        else
                        {
                            childmailFolders = ConstantsDll.graphClientTar.Me.MailFolders[RootID].ChildFolders.WithUrl(childmailFolders.OdataNextLink).GetAsync().Result;
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                string msg = string.Format(ConstantsDll.CYANS, ex);
                bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
            }
            // Empty string means "not found" as well as "error".
            return string.Empty;
        }

        /// <summary>
        /// Makes sure every level of the delimited path dir exists on the IMAP server. For each
        /// prefix it tries SelectFolder and calls CreateFolder when the select does not succeed.
        /// For example, with a delimiter of "/" and dir "A/B/C", it handles "A", then "A/B", then
        /// "A/B/C". When ind equals ONET, every select, every create and the returned dir are
        /// prefixed with SEP. It returns SUCCESS, ERRORTMO if creating an intermediate level
        /// throws, ERRORFLR if creating the last level throws, or ERRORRGCR on any other exception.
        /// </summary>
        public int CreateIMAPFolderMailBee(ref string dir, MailBee.ImapMail.Imap imapClient,int ind)
        {
            int pos = ConstantsDll.ONEN;
            // pathx is the unconsumed remainder of the path, and path accumulates the levels
            // handled so far, joined with the destination delimiter.
            string pathx = dir;
            string path = "";
            try
            {
                while (pos != -1)
                {
                    // pos marks the end of the next segment. When it is -1, pathx holds the final
                    // segment and the else branch finishes the walk.
                    pos = pathx.IndexOf(MailBeeDelimeterDest);
                    if (pos != -1)
                    {
                        string dd = pathx.Substring(ConstantsDll.ZEDL, pos);
                        if (path.Length <= ConstantsDll.ZEDL)
                        {
                            path = dd;
                        }
                        else
                        {
                            path = path + MailBeeDelimeterDest + dd;
                        }

                        // An exception from SelectFolder is only logged, leaving bSuccess false,
                        // so the level is then treated as missing and created.
                        bool bSuccess = false;
                        try
                        {
                            if (ind == ConstantsDll.ONET)
                            {
                                bSuccess = imapClient.SelectFolder(ConstantsDll.SEP + path);
                            }
                            else
                            {
                                bSuccess = imapClient.SelectFolder(path);
                            }
                        }
                        catch (Exception ex)
                        {
                            string msg = string.Format(ConstantsDll.CYANS, ex);
                            bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                            int p = msg.IndexOf(ConstantsDll.NKEXIT);
                        }
                        // Only an exception from CreateFolder stops the walk; a create call that
                        // returns normally lets processing move on to the next level.
                        if (!bSuccess)
                        {
                            try
                            {
                                if (ind == ConstantsDll.ONET)
                                {
                                    bSuccess = imapClient.CreateFolder(ConstantsDll.SEP + path);
                                }
                                else
                                {
                                    bSuccess = imapClient.CreateFolder(path);
                                }
                            }
                            catch (Exception ex)
                            {
                                string msg = string.Format(ConstantsDll.CYANS, ex);
                                bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                                return ConstantsDll.ERRORTMO;
                            }
                        }
                        // Drops the consumed segment and its delimiter from pathx, so the next
                        // IndexOf finds the following boundary. In the example, "A/B/C" becomes
                        // "B/C".
                        pathx = pathx.Remove(ConstantsDll.ZEDL, pos + ConstantsDll.ONET);
                    }
                    else
                    {
                        // Last level: the remaining text is appended to complete the full path.
                        if (path.Length <= ConstantsDll.ZEDL)
                        {
                            path = pathx;
                        }
                        else
                        {
                            path = path + MailBeeDelimeterDest + pathx;
                        }
                        bool bSuccess = false;
                        try
                        {
                            if (ind == ConstantsDll.ONET)
                            {
                                bSuccess = imapClient.SelectFolder(ConstantsDll.SEP + path);
                            }
                            else
                            {
                                bSuccess = imapClient.SelectFolder(path);
                            }
                        }
                        catch (Exception ex)
                        {
                            string msg = string.Format(ConstantsDll.CYANS, ex);
                            bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                            int p = msg.IndexOf(ConstantsDll.NKEXIT);
                        }
                        // If the full path already exists, no create is attempted.
                        if (bSuccess)
                        {
                            break;
                        }
                        else
                        {
                            try
                            {
                                if (ind == ConstantsDll.ONET)
                                {
                                    bSuccess = imapClient.CreateFolder(ConstantsDll.SEP + path);
                                }
                                else
                                {
                                    bSuccess = imapClient.CreateFolder(path);
                                }
                                // The walk ends after the create attempt for the final level,
                                // whatever CreateFolder returned.
                                break;
                            }
                            catch (Exception ex)
                            {
                                string msg = string.Format(ConstantsDll.CYANS, ex);
                                bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                                return ConstantsDll.ERRORFLR;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format(ConstantsDll.CYANS, ex);
                bool sts = LogDll.WriteErrorLog("  <== " + msg + " ExceptionSynced");
                return ConstantsDll.ERRORRGCR;
            }
            // dir is handed back by ref as the rebuilt path, with SEP in front when ind equals
            // ONET. This matches the name that was selected or created.
            dir = path;
            if (ind == ConstantsDll.ONET)
            {
                dir = ConstantsDll.SEP + dir;
            }
            return ConstantsDll.SUCCESS;
        }
    }
}
