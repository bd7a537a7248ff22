/*
 * Builds a chain of nested mail folders in the target mailbox, one folder per segment of a path
 * split on ConstantsDll.SLASH, and returns the Id of the deepest one. All requests go through the
 * Microsoft Graph client held in ConstantsDll.graphClientTar and block until the async call
 * finishes. The first segment is posted under Me.MailFolders and each later one under the
 * ChildFolders of the folder from the pass before, so folderID carries the parent Id from one loop
 * pass to the next. When a post fails, the exception text is logged and searched: a match on
 * ErrorTooManyRequests looks the folder up with FindFolderOut, while a token error calls
 * RefreshOTar and repeats the post once. Any level that ends without a folder makes the method
 * return an empty string in place of an Id.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Identity.Client;
using Aspose.Email.Clients;
using Aspose.Email.Mapi;
using System.Linq;

namespace MacMBoxExport
{
    using ConstantsDll = EngineConstantsDll;

    public partial class AttachmentExporter
    {
        /// <summary>
        /// Takes a separator-joined path and returns the Id of the folder for its last segment, or
        /// an empty string when a level could not be made or found. If graphClientTar is not
        /// usable, the first post throws, its handler finds no folder, and the call returns an
        /// empty string.
        /// </summary>
        public string CreateFolderOut(string dir)
        {
            // index starts at ZERO only so the while test passes on entry; the first pass replaces
            // it with the result of the separator search.
            var index = ConstantsDll.ZERO;
            // temp is the unprocessed rest of the path; it loses one segment per pass.
            var temp = dir;
            // name stays empty until the first segment is handled, and that emptiness is what the
            // checks below use to tell the top level from the nested ones.
            string name = "";
            // Holds the Id of the deepest level made so far; each nested post uses it as the
            // parent before it is replaced with the new child's Id.
            var folderID = "";
            try
            {
                // Passes that find a separator keep index unequal to M_ONE and loop again, while
                // the pass that finds none always leaves by break or return, so this test only
                // decides entry.
                while (index != ConstantsDll.M_ONE)
                {
                    // The search runs over the shrinking temp, so successive passes find
                    // successive separators. For a path of three segments, two passes take this
                    // route and the third goes to the final-segment branch.
                    index = temp.IndexOf(ConstantsDll.SLASH);
                    if (index != ConstantsDll.M_ONE)
                    {
                        var str = temp.Substring(ConstantsDll.ZERO, index);
                        // Top-level segment: posted directly under Me.MailFolders, with no parent
                        // Id.
                        if (name.Length <= ConstantsDll.ZERO)
                        {
                            name = str;

                            // Define the new folder properties
                            var newFolder = new Microsoft.Graph.Models.MailFolder
                            {
                                DisplayName = name,
                                IsHidden = false
                            };
                            try
                            {
                                Microsoft.Graph.Models.MailFolder mailFolder = null;
                                try
                                {
                                    mailFolder = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    // The string checks below search this formatted text rather
                                    // than the exception object.
                                    var outStr = string.Format(ConstantsDll.TWELVE, ex);
                                    LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.MarkAndEnter);
                                    // Checked before the token errors, so a text containing both
                                    // goes down the lookup path and never triggers a refresh. The
                                    // top level passes an empty string as the second argument
                                    // where nested levels pass the parent Id.
                                    if (outStr.IndexOf(ConstantsDll.ErrorTooManyRequests) != ConstantsDll.M_ONE)
                                    {
                                        // A null result leaves mailFolder null, which makes the
                                        // method return empty below.
                                        var mailFolderTemp = FindFolderOut(name, "");
                                        if (mailFolderTemp != null)
                                        {
                                            mailFolder = mailFolderTemp;
                                        }
                                    }
                                    else if (outStr.IndexOf(ConstantsDll.ErrorTokenExpired, ConstantsDll.ONE) != ConstantsDll.M_ONE || outStr.IndexOf(ConstantsDll.ErrorTokenIssue, ConstantsDll.ONE) != ConstantsDll.M_ONE)
                                    {
                                        // The token checks start their search at position ONE
                                        // rather than at the start. After a successful refresh the
                                        // same folder object is posted once more, and a second
                                        // failure is only logged, leaving mailFolder null.
                                        if (!RefreshOTar())
                                        {
                                            LogDll.WriteErrorLog(ConstantsDll.CreateFolderErre);
                                            // Unlike the nested levels, which return at this
                                            // point, the top level leaves the loop here.
                                            break;
                                        }
                                        try
                                        {
                                            mailFolder = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                        }
                                        catch (Exception retryEx)
                                        {
                                            var retryOutStr = string.Format(ConstantsDll.TWELVE, retryEx);
                                            LogDll.WriteErrorLog(ConstantsDll.Tab + retryOutStr + ConstantsDll.Markdahao);
                                        }
                                    }
                                }
                                // Reached after a first-try success, after a lookup, after a
                                // retry, or after an error text that matched neither check; the
                                // last case always leaves mailFolder null.
                                if (mailFolder != null)
                                {
                                    folderID = mailFolder.Id;
                                }
                                else
                                {
                                    return string.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                // Catches failures outside the inner post, such as those thrown by
                                // FindFolderOut, RefreshOTar or the logging calls.
                                var outStr = string.Format(ConstantsDll.createMailBoxFin, ex);
                                LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.TargetMailboxYXZShibai);
                                if (outStr.Contains(ConstantsDll.ErrorTooManyRequests))
                                {
                                    try
                                    {
                                        // At the top level a failing GetFolderID is ignored and
                                        // the loop goes on without returning, with folderID
                                        // unchanged.
                                        folderID = GetFolderID(name, folderID);
                                    }
                                    catch { }
                                }
                            }
                        }
                        else
                        {
                            // Nested segment: posted as a child of the folder whose Id folderID
                            // holds from the previous pass.
                            name = str;

                            // Define the new folder properties
                            var newFolder = new Microsoft.Graph.Models.MailFolder
                            {
                                DisplayName = name,
                                IsHidden = false
                            };
                            try
                            {
                                Microsoft.Graph.Models.MailFolder mailFolder = null;
                                try
                                {
                                    mailFolder = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    var outStr = string.Format(ConstantsDll.TWELVE, ex);
                                    LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.MarkAndEnter);
                                    if (outStr.IndexOf(ConstantsDll.ErrorTooManyRequests) != ConstantsDll.M_ONE)
                                    {
                                        // folderID is still the parent's Id at this point, since
                                        // it is replaced only after a folder is obtained.
                                        var mailFolderTemp = FindFolderOut(name, folderID);
                                        if (mailFolderTemp != null)
                                        {
                                            mailFolder = mailFolderTemp;
                                        }
                                    }
                                    else if (outStr.IndexOf(ConstantsDll.ErrorTokenExpired, ConstantsDll.ONE) != ConstantsDll.M_ONE || outStr.IndexOf(ConstantsDll.ErrorTokenIssue, ConstantsDll.ONE) != ConstantsDll.M_ONE)
                                    {
                                        if (!RefreshOTar())
                                        {
                                            LogDll.WriteErrorLog(ConstantsDll.CreateFolderErrre);
                                            // A failed refresh below the top level returns empty
                                            // at once rather than breaking, so the parent's Id is
                                            // never handed back as the result for the full path.
                                            return string.Empty;
                                        }
                                        try
                                        {
                                            mailFolder = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                        }
                                        catch (Exception retryEx)
                                        {
                                            var retryOutStr = string.Format(ConstantsDll.TWELVE, retryEx);
                                            LogDll.WriteErrorLog(ConstantsDll.Tab + retryOutStr + ConstantsDll.Markdahao);
                                        }
                                    }
                                }
                                if (mailFolder != null)
                                {
                                    folderID = mailFolder.Id;
                                }
                                else
                                {
                                    // Returning here stops the chain, so no deeper segment is
                                    // attempted once a level is missing.
                                    return string.Empty;
                                }
                            }
                            catch (Exception ex)
                            {
                                var outStr = string.Format(ConstantsDll.createMailBoxFin, ex);
                                LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.TargetMailboxZCShibai);
                                if (outStr.Contains(ConstantsDll.ErrorTooManyRequests))
                                {
                                    try
                                    {
                                        // Below the top level, a failing lookup, or an error text
                                        // without ErrorTooManyRequests, makes the method return
                                        // empty.
                                        folderID = GetFolderID(name, folderID);
                                    }
                                    catch { return string.Empty; }
                                }
                                else
                                {
                                    return string.Empty;
                                }
                            }
                        }

                        // Removes the first index + ONE characters of temp, the segment just
                        // handled and the character at the separator's position, so the next
                        // IndexOf works on the following segment.
                        temp = temp.Remove(ConstantsDll.ZERO, index + ConstantsDll.ONE);

                    }
                    else
                    {
                        // Both final-segment branches end with break or return on every path, and
                        // after a break what folderID holds at that point is returned.
                        if (name.Length <= ConstantsDll.ZERO)
                        {
                            // Reached when temp has no separator left: the whole dir was one
                            // segment, and an empty dir arrives here with an empty name.
                            name = temp;

                            // Define the new folder properties
                            var newFolder = new Microsoft.Graph.Models.MailFolder
                            {
                                DisplayName = name,
                                IsHidden = false
                            };
                            try
                            {
                                Microsoft.Graph.Models.MailFolder mailFolder = null;
                                try
                                {
                                    mailFolder = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    var outStr = string.Format(ConstantsDll.TWELVE, ex);
                                    LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.MarkAndEnter);
                                    if (outStr.IndexOf(ConstantsDll.ErrorTooManyRequests) != ConstantsDll.M_ONE)
                                    {
                                        // Same lookup as the multi-segment top level, again with
                                        // an empty string as the second argument.
                                        var mailFolderTemp = FindFolderOut(name, "");
                                        if (mailFolderTemp != null)
                                        {
                                            mailFolder = mailFolderTemp;
                                        }
                                    }
                                    else if (outStr.IndexOf(ConstantsDll.ErrorTokenExpired, ConstantsDll.ONE) != ConstantsDll.M_ONE || outStr.IndexOf(ConstantsDll.ErrorTokenIssue, ConstantsDll.ONE) != ConstantsDll.M_ONE)
                                    {
                                        if (!RefreshOTar())
                                        {
                                            LogDll.WriteErrorLog(ConstantsDll.CreateFolderErreee);
                                            // For a single-segment path this break ends the call
                                            // with nothing created.
                                            break;
                                        }
                                        try
                                        {
                                            mailFolder = ConstantsDll.graphClientTar.Me.MailFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                        }
                                        catch (Exception retryEx)
                                        {
                                            var retryOutStr = string.Format(ConstantsDll.TWELVE, retryEx);
                                            LogDll.WriteErrorLog(ConstantsDll.Tab + retryOutStr + ConstantsDll.Markdahao);
                                        }
                                    }
                                }
                                if (mailFolder != null)
                                {
                                    folderID = mailFolder.Id;
                                }
                                else
                                {
                                    // Success falls through to the break below, which ends the
                                    // loop with this new Id as the result.
                                    return string.Empty;
                                }

                                break;
                            }
                            catch (Exception ex)
                            {
                                var outStr = string.Format(ConstantsDll.createMailBoxFin, ex);
                                LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.TargetMailboxYXZShibai);
                                if (outStr.Contains(ConstantsDll.ErrorTooManyRequests))
                                {
                                    try
                                    {
                                        // If GetFolderID throws, folderID keeps its earlier value,
                                        // empty for a single-segment path, and the break below
                                        // returns it.
                                        folderID = GetFolderID(name, folderID);
                                    }
                                    catch { }
                                }

                                break;
                            }
                        }
                        else
                        {
                            // Last segment of a nested path: its parent is the folder from the
                            // previous pass, and its Id becomes the method's result.
                            name = temp;

                            // Define the new folder properties
                            var newFolder = new Microsoft.Graph.Models.MailFolder
                            {
                                DisplayName = name,
                                IsHidden = false
                            };
                            try
                            {
                                Microsoft.Graph.Models.MailFolder mailFolder = null;
                                try
                                {
                                    mailFolder = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                }
                                catch (Exception ex)
                                {
                                    var outStr = string.Format(ConstantsDll.TWELVE, ex);
                                    LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.MarkAndEnter);
                                    if (outStr.IndexOf(ConstantsDll.ErrorTooManyRequests) != ConstantsDll.M_ONE)
                                    {
                                        // The parent's Id is passed, as in the intermediate nested
                                        // levels.
                                        var mailFolderTemp = FindFolderOut(name, folderID);
                                        if (mailFolderTemp != null)
                                        {
                                            mailFolder = mailFolderTemp;
                                        }
                                    }
                                    else if (outStr.IndexOf(ConstantsDll.ErrorTokenExpired, ConstantsDll.ONE) != ConstantsDll.M_ONE || outStr.IndexOf(ConstantsDll.ErrorTokenIssue, ConstantsDll.ONE) != ConstantsDll.M_ONE)
                                    {
                                        if (!RefreshOTar())
                                        {
                                            LogDll.WriteErrorLog(ConstantsDll.CreateFolderErrree);
                                            // A failed refresh on the last nested level returns
                                            // empty instead of the parent's Id.
                                            return string.Empty;
                                        }
                                        try
                                        {
                                            mailFolder = ConstantsDll.graphClientTar.Me.MailFolders[folderID].ChildFolders.PostAsync(newFolder).GetAwaiter().GetResult();
                                        }
                                        catch (Exception retryEx)
                                        {
                                            var retryOutStr = string.Format(ConstantsDll.TWELVE, retryEx);
                                            LogDll.WriteErrorLog(ConstantsDll.Tab + retryOutStr + ConstantsDll.Markdahao);
                                        }
                                    }
                                }
                                if (mailFolder != null)
                                {
                                    folderID = mailFolder.Id;
                                }
                                else
                                {
                                    return string.Empty;
                                }

                                // Ends the loop so the Id just stored is the one returned.
                                break;
                            }
                            catch (Exception ex)
                            {
                                var outStr = string.Format(ConstantsDll.createMailBoxFin, ex);
                                LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.TargetMailboxZCShibai);
                                if (outStr.Contains(ConstantsDll.ErrorTooManyRequests))
                                {
                                    try
                                    {
                                        // A failing GetFolderID on the last level returns empty
                                        // rather than the parent's Id.
                                        folderID = GetFolderID(name, folderID);
                                    }
                                    catch { return string.Empty; }
                                }
                                else
                                {
                                    return string.Empty;
                                }

                                // Reached only when GetFolderID returned normally, so its result
                                // is what the method gives back.
                                break;
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // Catches anything thrown outside the per-level handlers; a null dir, for example,
                // fails on the first IndexOf and ends up here with an empty result.
                var outStr = string.Format(ConstantsDll.createMailBoxFin, ex);
                LogDll.WriteErrorLog(ConstantsDll.Tab + outStr + ConstantsDll.TargetMailboxJFShibai);
                return string.Empty;
            }
            // Also reached after a break from a failed refresh at the first level. In that case
            // no level has been made yet, so this is empty.
            return folderID;
        }
    }
}
