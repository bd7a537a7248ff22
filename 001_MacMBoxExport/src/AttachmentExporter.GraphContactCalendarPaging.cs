/*
 * Reads the signed-in user's contacts, contact folders, contacts inside a given folder, and
 * calendars from Microsoft Graph, one page at a time, blocking on each async call through .Result.
 * The first-page methods send a query shaped by the shared QueryTopConfigurators instance. The
 * next-page methods follow the OdataNextLink of the response passed by ref and overwrite that same
 * variable, so a caller can feed one variable back in page after page. Every method returns true
 * on success and false otherwise, logging each exception. When the exception text contains either
 * of two ConstantsDll marker strings, RefreshO is called and the request is retried exactly once.
 * All requests go through the static ConstantsDll.graphClient.
 */
using Microsoft.Graph.Models;
using Microsoft.Kiota.Abstractions;
using System;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Replaces result1 with the page its OdataNextLink points to. A null result1, or a null
        /// link, makes the first request throw inside the try, so that case ends in the catch path
        /// and normally returns false.
        /// </summary>
        public bool GetContactsFromRootNextPage(ref ContactCollectionResponse result1)
        {
            try
            {
                // .Result blocks the calling thread until Graph answers. A failure surfaces here
                // as an exception, typically an AggregateException wrapping the Graph error.
                result1 = ConstantsDll.graphClient.Me.Contacts.WithUrl(result1.OdataNextLink).GetAsync().Result;
               
                return true;
            }
            catch (Exception ex)
            {
                // Formatting the exception calls its ToString. That text includes inner exceptions
                // and stack traces, so the marker search below also sees errors wrapped inside an
                // AggregateException.
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYFOUR));
                // Only errors whose text contains one of the two marker strings are retried. Any
                // other failure falls through to return false after a single log entry.
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    // RefreshO must succeed before the retry; if it returns false, the method logs
                    // and gives up without calling Graph again.
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.THIRTEEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // The assignment in the first try never completed, so result1 still
                            // holds the previous page. Its OdataNextLink therefore requests the
                            // same page that just failed.
                            result1 = ConstantsDll.graphClient.Me.Contacts.WithUrl(result1.OdataNextLink).GetAsync().Result;
                            
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYFIVE));
                        }
                    }
                }
            }
            // Reached when the error text had no marker, or when the one retry also threw. result1
            // is left unchanged in both cases.
            return false;
        }

        /// <summary>
        /// Loads the first page of the user's contact folders into result2, discarding whatever it
        /// held before.
        /// </summary>
        public bool GetContactsFoldersRoot(ref ContactFolderCollectionResponse result2)
        {
            try
            {
                // The first attempt and the retry pass different configurator delegates
                // (SetContactFoldersTop1 here, SetContactFoldersTop2 on retry), so the two
                // requests may be shaped differently.
                result2 = ConstantsDll.graphClient.Me.ContactFolders.GetAsync(QueryTopConfigurators.Instance.SetContactFoldersTop1).Result;
           
                return true;
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWELVE));
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    // On a failed RefreshO, false is returned at once and result2 keeps its value
                    // from before the call.
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.ELEVEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            result2 = ConstantsDll.graphClient.Me.ContactFolders.GetAsync(QueryTopConfigurators.Instance.SetContactFoldersTop2).Result;
                     
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYFIVE));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same follow-the-link pattern as GetContactsFromRootNextPage, but for contact folders. On
        /// any false return, result2 still refers to the previous page.
        /// </summary>
        public bool GetContactsFoldersRootNextPage(ref ContactFolderCollectionResponse result2)
        {
            try
            {
                result2 = ConstantsDll.graphClient.Me.ContactFolders.WithUrl(result2.OdataNextLink).GetAsync().Result;
             
                return true;
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.SIXTEEN));
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.FIFTEEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // Retries the same next link, because the failed first request left
                            // result2 untouched.
                            result2 = ConstantsDll.graphClient.Me.ContactFolders.WithUrl(result2.OdataNextLink).GetAsync().Result;
                        
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYFIVE));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the first page of contacts inside the folder named by folderID. The id is used
        /// as-is as the path segment of the Graph request, so an unknown id fails on the server and
        /// takes the catch path.
        /// </summary>
        public bool GetContactsFromFolders(ref ContactCollectionResponse result1, String folderID)
        {
            try
            {
                // SetFolderContactsTop1 shapes the first attempt; the retry below uses
                // SetFolderContactsTop2 instead.
                result1 = ConstantsDll.graphClient.Me.ContactFolders[folderID].Contacts.GetAsync(QueryTopConfigurators.Instance.SetFolderContactsTop1).Result;
               
                return true;
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.SEVENTEEN));
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    // Two separate conditions lead to false here: RefreshO failing, or the retry
                    // throwing. Only the second one logs the retry's exception.
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.EIGHTEEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            result1 = ConstantsDll.graphClient.Me.ContactFolders[folderID].Contacts.GetAsync(QueryTopConfigurators.Instance.SetFolderContactsTop2).Result;
                           
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.NINETEEN));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Pages through one folder's contacts. The next link is resolved against the folder's
        /// Contacts builder, so the same folderID as the first-page call is expected.
        /// </summary>
        public bool GetContactsFromFoldersNextPage(ref ContactCollectionResponse result1, string folderID)
        {
            try
            {
                // WithUrl makes the request go to the full OdataNextLink URL, so the paging state
                // comes from that link rather than from folderID.
                result1 = ConstantsDll.graphClient.Me.ContactFolders[folderID].Contacts.WithUrl(result1.OdataNextLink).GetAsync().Result;
                
                return true;
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTY));
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.TWENTYONE);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            result1 = ConstantsDll.graphClient.Me.ContactFolders[folderID].Contacts.WithUrl(result1.OdataNextLink).GetAsync().Result;
                            
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYFIVE));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Loads the first page of the user's calendars into calendarCollectionResponse, with
        /// SetCalendarsTop1 on the first attempt and SetCalendarsTop2 on the retry.
        /// </summary>
        public bool GetCalendarFoldersRoot(ref CalendarCollectionResponse calendarCollectionResponse)
        {

            try
            {

                calendarCollectionResponse  = ConstantsDll.graphClient.Me.Calendars.GetAsync(QueryTopConfigurators.Instance.SetCalendarsTop1).Result;
              
                return true;
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYSEVEN));
                // Same two-marker test as the contact methods, so a calendar failure leads to a
                // token refresh under exactly the same conditions.
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.TWENTYSIX);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            calendarCollectionResponse = ConstantsDll.graphClient.Me.Calendars.GetAsync(QueryTopConfigurators.Instance.SetCalendarsTop2).Result;
                            
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYEIGHT));
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Follows calendarCollectionResponse.OdataNextLink and overwrites the variable with the
        /// next page. A null argument throws inside the try and is handled by the catch path.
        /// </summary>
        public bool GetCalendarFoldersRootNextPage(ref CalendarCollectionResponse calendarCollectionResponse)
        {
            try
            {
               calendarCollectionResponse = ConstantsDll.graphClient.Me.Calendars.WithUrl(calendarCollectionResponse.OdataNextLink).GetAsync().Result;
          
                return true;
            }
            catch (Exception ex)
            {
                string str1 = string.Format(ConstantsDll.TWELVE, ex);
                bool z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYNINE));
                if ((str1.IndexOf(ConstantsDll.THREE) != -1) || (str1.IndexOf(ConstantsDll.FOURTEEN) != -1))
                {
                    if (!RefreshO())
                    {
                        z = LogDll.WriteErrorLog(ConstantsDll.THIRTY);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            // Single retry after a successful RefreshO. It reuses the unchanged
                            // previous page's link, and if this attempt throws too, the method
                            // logs it and returns false.
                            calendarCollectionResponse = ConstantsDll.graphClient.Me.Calendars.WithUrl(calendarCollectionResponse.OdataNextLink).GetAsync().Result;
                            
                            return true;
                        }
                        catch (Exception ex2)
                        {
                            str1 = string.Format(ConstantsDll.TWELVE, ex2);
                            z = LogDll.WriteErrorLog(string.Concat(ConstantsDll.TWO, str1, ConstantsDll.TWENTYEIGHT));
                        }
                    }
                }
            }
            return false;
        }
    }
}
