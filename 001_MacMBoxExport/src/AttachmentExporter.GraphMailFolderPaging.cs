/*
 * Wraps Microsoft Graph reads of the signed-in user's mail folders, child folders, folder messages
 * and contacts in methods that report success as a bool and hand back one response page through a
 * ref parameter. First-page methods build the request with a Top page size, while NextPage methods
 * follow the OdataNextLink of the page passed in and overwrite it with the following page. Every
 * call blocks on the async request through .Result and goes through the shared static
 * ConstantsDll.graphClient. On failure the formatted exception text is searched for two
 * request-error markers; only when one is found is RefreshO() called and the request tried once
 * more, and a retried first page sets no Top value.
 */
using System;

namespace MacMBoxExport;

using ConstantsDll = EngineConstantsDll;

public partial class AttachmentExporter
{
    /// <summary>
    /// Reads the first page of top-level mail folders, at most ConstantsDll.SIXTY entries, and
    /// returns it through folderID.
    /// </summary>
    public bool GetMailFoldersRoot(ref Microsoft.Graph.Models.MailFolderCollectionResponse folderID)
    {
        // Cleared first so that each false return, including one after an unrecognised error,
        // leaves folderID null.
        folderID = null;
        try
        {
            // .Result blocks the calling thread until Graph replies, so a failed request surfaces
            // here as an exception that the catch below handles.
            folderID = ConstantsDll.graphClient.Me.MailFolders.GetAsync((requestConfiguration) =>
            {
                requestConfiguration.QueryParameters.Top = ConstantsDll.SIXTY;
            }).Result;
            return true;
        }
        catch (Exception ex)
        {
            // The exception is rendered through the format string ConstantsDll.TWELVE, and that
            // rendered text, not the exception type, decides whether a retry happens.
            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            LogDll.WriteErrorLog($"GetMailFoldersRoot(): Error : {exceptionText} Trying To Recover .." );

            // Only errors whose text contains one of these two markers count as recoverable; any
            // other error skips the retry and falls through to the final return false.
            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {
                // RefreshO() must succeed before the retry; when it returns false the failure is
                // logged as a failed login and the method ends.
                if (!RefreshO())
                {
                    bool b = LogDll.WriteErrorLog($"GetMailFoldersRoot() : Login Failed!");
                    return false;

                }
                else
                {
                    try
                    {
                        // The retry passes an empty configuration, so unlike the first attempt it
                        // sets no Top value.
                        folderID = ConstantsDll.graphClient.Me.MailFolders.GetAsync((requestConfiguration) =>
                        {
                        }).Result;
                        return true;
                    }
                    catch (Exception e)
                    {
                        string et = string.Format(ConstantsDll.TWELVE, e);
                        // A second failure is not retried again; the log marks the backup as
                        // stopped and false is returned.
                        bool b = LogDll.WriteErrorLog($"GetMailFoldersRoot(): Error : {et} Stopped Backup!");
                        return false;
                    }
                }

            }


        }
        return false;

    }

    /// <summary>
    /// Continues root-folder paging from folderID.OdataNextLink, so folderID must hold the previous
    /// page; a null folderID throws inside the try and is handled as an error. When the error is
    /// not one of the two recognised request errors, the method returns false and folderID keeps
    /// the previous page.
    /// </summary>
    public  bool GetMailFolsersRootNextPage(ref Microsoft.Graph.Models.MailFolderCollectionResponse folderID)
    {

        try
        {
            folderID = ConstantsDll.graphClient.Me.MailFolders.WithUrl(folderID.OdataNextLink).GetAsync().Result;
            return true;
        }
        catch (Exception ex)
        {

            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            bool b = LogDll.WriteErrorLog($"GetMailFolsersRootNextPage(): Error : {exceptionText} Trying To Recover .." );

            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {
                if (!RefreshO())
                {
                    b = LogDll.WriteErrorLog($"GetMailFolsersRootNextPage() : Login Failed!");
                    return false;

                }
                else
                {
                    try
                    {
                        // The failed first attempt never assigned folderID, so it still holds the
                        // previous page and its OdataNextLink can be reused for the retry.
                        folderID = ConstantsDll.graphClient.Me.MailFolders.WithUrl(folderID.OdataNextLink).GetAsync().Result;
                        return true;
                    }
                    catch (Exception e)
                    {
                        string et = string.Format(ConstantsDll.TWELVE, e);
                        bool r = LogDll.WriteErrorLog($"GetMailFolsersRootNextPage(): Error : {et} Stopped Backup!");
                        return false;
                    }
                }

            }
        }
        return false;
    }

    /// <summary>
    /// Reads one page of subfolders under the folder whose id is folToken. Unlike the root variant,
    /// the first successful attempt does not return early; control reaches the final return.
    /// </summary>
    public bool GetMailFoldersChild(ref Microsoft.Graph.Models.MailFolderCollectionResponse folderID, string folToken)
    {
        folderID = null;
        try
        {
            // folToken is the key of the parent folder in the MailFolders indexer, and the page of
            // its subfolders is limited to ConstantsDll.SIXTY entries.
            folderID = ConstantsDll.graphClient.Me.MailFolders[folToken].ChildFolders.GetAsync((requestConfiguration) =>
            {
                requestConfiguration.QueryParameters.Top = ConstantsDll.SIXTY;
            }).Result;
        }
        catch (Exception ex)
        {

            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            bool b = LogDll.WriteErrorLog($"GetMailFoldersChild(): Error : {exceptionText} Trying To Recover .." );
            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {
                if (!RefreshO())
                {
                    bool bt = LogDll.WriteErrorLog($"GetMailFoldersChild() : Login Failed!");
                    return false;

                }
                else
                {
                    try
                    {
                        // As in the root variant, the retry sets no Top, and on success control
                        // drops to the final return instead of returning here.
                        folderID = ConstantsDll.graphClient.Me.MailFolders[folToken].ChildFolders.GetAsync((requestConfiguration) =>
                        {
                        }).Result;
                    }
                    catch (Exception e)
                    {
                        string et = string.Format(ConstantsDll.TWELVE, e);
                        bool r = LogDll.WriteErrorLog($"GetMailFoldersChild(): Error : {et} Stopped Backup!");
                        return false;
                    }
                }

            }
        }
        // Reached after success, after a successful retry, and also after an unrecognised error,
        // in which case folderID is still null and false is returned.
        return folderID != null;


    }

    /// <summary>
    /// Follows folderID.OdataNextLink for the subfolders of folToken, so folderID must hold the
    /// previous child page; a null folderID throws inside the try and is handled as an error.
    /// </summary>
    public bool GetMailFoldersChildNextPage(ref Microsoft.Graph.Models.MailFolderCollectionResponse folderID, string folToken)
    {
        try
        {

            // The request goes to the OdataNextLink address passed to WithUrl, which carries the
            // paging position.
            folderID = ConstantsDll.graphClient.Me.MailFolders[folToken].ChildFolders.WithUrl(folderID.OdataNextLink).GetAsync().Result;
            return true;
        }
        catch (Exception ex)
        {

            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            bool b = LogDll.WriteErrorLog($"GetMailFoldersChildNextPage(): Error : {exceptionText} Trying To Recover .." );

            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {
                // When RefreshO() fails the method returns here, so the try below runs only after
                // a successful refresh.
                if (!RefreshO())
                {
                    bool bt = LogDll.WriteErrorLog($"GetMailFoldersChildNextPage() : Login Failed!");
                    return false;
                }

                try
                {
                    // folderID was not reassigned by the failed attempt, so the same next link is
                    // requested again.
                    folderID = ConstantsDll.graphClient.Me.MailFolders[folToken].ChildFolders.WithUrl(folderID.OdataNextLink).GetAsync().Result;
                    return true;
                }
                catch (Exception e)
                {
                    string et = string.Format(ConstantsDll.TWELVE, e);
                    bool r = LogDll.WriteErrorLog($"GetMailFoldersChildNextPage(): Error : {et} Stopped Backup!");
                    return false;
                }

            }
        }
        // An error without either marker returns false, leaving folderID on the previous page.
        return false;
    }
    /// <summary>
    /// Reads the first message page of a folder. Top limits the page to ConstantsDll.TWENTY
    /// messages.
    /// </summary>
    public  bool GetMailFromFolders(ref Microsoft.Graph.Models.MessageCollectionResponse messageCollectionResponse, string folderID)
    {

        // Cleared first so a false return leaves messageCollectionResponse null; passing that null
        // on to GetMailFromFoldersNextPage would throw inside its try and be logged as an error.
        messageCollectionResponse = null;

        try
        {
            // The first attempt asks for ConstantsDll.TWENTY messages per page from the folder
            // whose id is folderID.
            messageCollectionResponse = ConstantsDll.graphClient.Me.MailFolders[folderID].Messages.GetAsync((requestConfiguration) =>
            {
                requestConfiguration.QueryParameters.Top = ConstantsDll.TWENTY;
            }).Result;
            return true;


        }
        catch (Exception ex)
        {
            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            bool t = LogDll.WriteErrorLog($"GetMailFromFolders(): Error : {exceptionText} Trying To Recover .." );

            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {
                if (!RefreshO())
                {
                    bool b = LogDll.WriteErrorLog($"GetMailFromFolders() : Login Failed!");
                    return false;

                }
                else
                {
                    try
                    {
                        // The retry sets no Top, so this page is not limited to
                        // ConstantsDll.TWENTY messages.
                        messageCollectionResponse = ConstantsDll.graphClient.Me.MailFolders[folderID].Messages.GetAsync((requestConfiguration) =>
                        {

                        }).Result;
                        return true;

                    }
                    catch (Exception e)
                    {

                        string et = string.Format(ConstantsDll.TWELVE, e);
                        bool b = LogDll.WriteErrorLog($"GetMailFromFolders(): Error : {et} Stopped Backup!");
                        return false;

                    }
                }

            }

        }
        // Reached only for an error without either marker; false is returned while
        // messageCollectionResponse is still null.
        return false;

    }

    /// <summary>
    /// Replaces messageCollectionResponse with the page at its OdataNextLink; it must hold the
    /// previous message page, and folderID here is the folder id string.
    /// </summary>
    public bool GetMailFromFoldersNextPage(ref Microsoft.Graph.Models.MessageCollectionResponse messageCollectionResponse, string folderID)
    {

        try
        {

            // The page position comes from the OdataNextLink handed to WithUrl, so the returned
            // page replaces the one whose link was followed.
            messageCollectionResponse = ConstantsDll.graphClient.Me.MailFolders[folderID].Messages.WithUrl(messageCollectionResponse.OdataNextLink).GetAsync().Result;
            return true;
        }
        catch (Exception ex)
        {

            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            bool e = LogDll.WriteErrorLog($"GetMailFromFoldersNextPage(): Error : {exceptionText} Trying To Recover .." );

            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {
                // A failed RefreshO() returns here, so the retry below runs only after a
                // successful refresh.
                if (!RefreshO())
                {
                    bool bt = LogDll.WriteErrorLog($"GetMailFromFoldersNextPage() : Login Failed!");
                    return false;

                }

                try
                {
                    // messageCollectionResponse was left unchanged by the failed attempt, so its
                    // OdataNextLink still points at the wanted page.
                    messageCollectionResponse = ConstantsDll.graphClient.Me.MailFolders[folderID].Messages.WithUrl(messageCollectionResponse.OdataNextLink).GetAsync().Result;
                    return true;

                }
                catch (Exception ex2)
                {
                    string et = string.Format(ConstantsDll.TWELVE, ex2);
                    bool r = LogDll.WriteErrorLog($"GetMailFromFoldersNextPage(): Error : {et} Stopped Backup!");
                    return false;

                }

            }
        }
        // Unrecognised errors return false here with the previous page unchanged, so the paging
        // loop stops instead of fetching the same page again.
        return false;

    }


    /// <summary>
    /// Reads the first page of the user's contacts, at most ConstantsDll.SIXTY entries, into
    /// result1; unlike the folder and message readers it does not clear result1 first.
    /// </summary>
    public  bool GetContactsFromRoot(ref Microsoft.Graph.Models.ContactCollectionResponse result1)
    {
        try
        {
	  result1 = ConstantsDll.graphClient.Me.Contacts.GetAsync((requestConfiguration) =>
            {
                requestConfiguration.QueryParameters.Top = ConstantsDll.SIXTY;
            }).Result;

            return true;
        }
        catch (Exception ex)
        {
            string exceptionText = string.Format(ConstantsDll.TWELVE, ex);
            bool t = LogDll.WriteErrorLog($"GetContactsFromRoot(): Error : {exceptionText} Trying To Recover .." );
            // The same two markers decide recovery here as in the mail readers, so a contacts
            // error without them is logged and not retried.
            if (exceptionText.IndexOf(ConstantsDll.GRAPHAPIUNSUPPORTEDQUERY) != -1 || exceptionText.IndexOf(ConstantsDll.GRAPHAPIINVALIDREQUEST) != -1)
            {

                if (!RefreshO())
                {
                    bool b = LogDll.WriteErrorLog($"GetContactsFromRoot() : Login Failed!");
                    return false;

                }
                else
                {
                    try
                    {
                        // The retry passes an empty configuration and therefore sets no Top value
                        // for the contacts page.
                        result1 = ConstantsDll.graphClient.Me.Contacts.GetAsync((requestConfiguration) =>
                        {
                        }).Result;
                        return true;
                    }

                    catch (Exception ex2)
                    {
                        // A failure of the retried contacts request is logged as stopping the
                        // backup and returns false without another attempt.
                        string et = string.Format(ConstantsDll.TWELVE, ex2);
                        bool b = LogDll.WriteErrorLog($"GetContactsFromRoot(): Error : {et} Stopped Backup!");
                        return false;

                    }

                }

            }
        }
        // False here means an unrecognised error was logged and result1 was left unchanged.
        return false;
    }
}
