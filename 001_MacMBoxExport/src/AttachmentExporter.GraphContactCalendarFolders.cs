/*
 * Looks up and creates contact folders and calendars in the target mailbox, and streams a
 * message's raw content from the source mailbox. The lookups return the Id of the first folder
 * whose name matches, and the creators post a new folder and return its Id. All of them except
 * GetMessageContent return "" on failure instead of throwing. Four methods share one recovery
 * path: if the formatted exception text contains either of two permission phrases, RefreshOTar is
 * called and, when it succeeds, the request is tried once more. FindContactFolder leaves a parent
 * folder Id in ConstantsDll.parentContactFolder, which CreateContactFolder reads, so the find
 * should run before the create. Both Aspose-named methods retry without refreshing, and
 * FindCalendarFolderAspose lists calendars through ConstantsDll.clientTar.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Graph;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Returns the raw content stream of the message with id messID from the source mailbox.
        /// There is no error handling here, so exceptions reach the caller, and the caller owns and
        /// disposes the returned stream.
        /// </summary>
        public async Task<System.IO.Stream> GetMessageContent(String messID)
        {
            Stream messStream;
            // Uses graphClient, not graphClientTar, so the message is read from the source
            // mailbox, while every other method here works on the target.
            messStream = await ConstantsDll.graphClient.Me.Messages[messID].Content.GetAsync();

            return messStream;
        }


        /// <summary>
        /// Returns the Id of the first contact folder whose DisplayName equals name exactly
        /// (ordinal, case-sensitive), or "" when none matches or a call fails. Every page of the
        /// listing is searched by following the next-page link.
        /// </summary>
        public string FindContactFolder(string name)
        { 
            // Starting at null matters: if the first call fails with any other error, cfolders
            // stays null, the paging loop is skipped and the method returns "".
            Microsoft.Graph.Models.ContactFolderCollectionResponse? cfolders = null;
            try
            {
                // With a null graphClientTar the null-conditional gives null, so no request is
                // sent and the result is "".
                cfolders = ConstantsDll.graphClientTar?.Me.ContactFolders.GetAsync().GetAwaiter().GetResult();
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "053ef843d2a28b97ae9b6ffde1ec4ce6da1e2e21752499be8b1ac03b30e64414");
                // errtext is the exception formatted through ConstantsDll.TWELVE; only these two
                // substrings lead to a refresh and retry, and any other failure falls through to
                // the empty result.
                if (errtext.IndexOf("insufficient privileges", 0) != -1 || errtext.IndexOf("Request processing violated the tenant restrictions", 0) != -1)
                {
                    // The retry below reads ConstantsDll.graphClientTar again, so it uses whatever
                    // client is there after RefreshOTar returns true.
                    bool r = RefreshOTar();
                    if (r == false)
                    {
                        LogDll.WriteErrorLog("983f9b33c34d6a5f4b0388b884ccebdaf384fde7160c4e716e441fe2f40589bf");
                        return "";
                    }
                    // Only one retry is made; a second failure is logged and ends the method with
                    // "".
                    try
                    {
                        cfolders = ConstantsDll.graphClientTar?.Me.ContactFolders.GetAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception xx)
                    {
                        string errtextt = string.Format(ConstantsDll.TWELVE, xx);
                        bool terrt = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtextt + "bedb1038332714154b56f83144b9222e22b190608aec08f134d816f9f9ee2340");
                        return "";
                    }
                }

            }


            try
            {
                // Each pass scans one page; for example, with three pages and the match on the
                // third, two next-page requests are made before the Id is returned.
                while (cfolders != null)
                {
                    foreach (var current in cfolders.Value)
                    {
                        // This write happens for every folder examined. The shared value ends up
                        // as the matching folder's parent, or as the last folder's parent when
                        // nothing matches, and it stays unchanged when the listing is empty.
                        ConstantsDll.parentContactFolder = current.ParentFolderId;

                        if (current.DisplayName == name)
                        {
                            return current.Id;
                        }
                    }
                    // A null next-page link ends the loop; otherwise the link is followed with the
                    // same target client.
                    cfolders = cfolders.OdataNextLink == null ? null : ConstantsDll.graphClientTar?.Me.ContactFolders.WithUrl(cfolders.OdataNextLink).GetAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception x)
            {
                // A failure while paging is logged and yields "", even if some pages were already
                // searched.
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "560efb795d8002ac507f80252a84586fcf6fa6b6b1f6d95c23e37d925bb20883");
            }

            return "";
        }

        /// <summary>
        /// Returns the Id of the first target calendar whose Name equals name, or "" when none
        /// matches or a request fails; it uses the same refresh, retry and paging flow as
        /// FindContactFolder but writes no shared state.
        /// </summary>
        public string FindCalendarFolder(string name)
        {
            Microsoft.Graph.Models.CalendarCollectionResponse? cfolders = null;
            try
            {
                cfolders = ConstantsDll.graphClientTar?.Me.Calendars.GetAsync().GetAwaiter().GetResult();
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "053ef843d2a28b97ae9b6ffde1ec4ce6da1e2e21752499be8b1ac03b30e64414");
                if (errtext.IndexOf("insufficient privileges", 0) != -1 || errtext.IndexOf("Request processing violated the tenant restrictions", 0) != -1)
                {
                    bool r = RefreshOTar();
                    if (r == false)
                    {
                        bool terr = LogDll.WriteErrorLog("4417f430f28f3dd5ebbf9676ef60b1d27aa79efbf3d951ef724805fd29317ec5");
                        return "";
                    }
                    try
                    {
                        cfolders = ConstantsDll.graphClientTar?.Me.Calendars.GetAsync().GetAwaiter().GetResult();
                    }
                    catch (Exception xx)
                    {
                        string errtextt = string.Format(ConstantsDll.TWELVE, xx);
                        bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtextt + "bedb1038332714154b56f83144b9222e22b190608aec08f134d816f9f9ee2340");
                        return "";
                    }
                }
            }


            try
            {
                while (cfolders != null)
                {
                    foreach (var current in cfolders.Value)
                    {
                        // == on strings is an ordinal comparison, so names differing only in case
                        // do not match.
                        if (current.Name == name)
                        {
                            return current.Id;
                        }
                    }
                    cfolders = cfolders.OdataNextLink == null ? null : ConstantsDll.graphClientTar?.Me.Calendars.WithUrl(cfolders.OdataNextLink).GetAsync().GetAwaiter().GetResult();
                }
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "560efb795d8002ac507f80252a84586fcf6fa6b6b1f6d95c23e37d925bb20883");
            }

            return "";
        }




        /// <summary>
        /// Returns the ItemId of the first calendar from a single
        /// ConstantsDll.clientTar.ListCalendars call whose Name equals name, with no paging; on a
        /// permission error it repeats the same call without calling RefreshOTar first.
        /// </summary>
        public string FindCalendarFolderAspose(string name)
        {
            Aspose.Email.Clients.Graph.CalendarInfoCollection? cfolders = null;
            try
            {
                cfolders = ConstantsDll.clientTar.ListCalendars();
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "053ef843d2a28b97ae9b6ffde1ec4ce6da1e2e21752499be8b1ac03b30e64414");
                if (errtext.IndexOf("insufficient privileges", 0) != -1 || errtext.IndexOf("Request processing violated the tenant restrictions", 0) != -1)
                {
                    try
                    {
                        cfolders = ConstantsDll.clientTar.ListCalendars();
                    }
                    catch (Exception xx)
                    {
                        string errtextt = string.Format(ConstantsDll.TWELVE, xx);
                        bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtextt + "bedb1038332714154b56f83144b9222e22b190608aec08f134d816f9f9ee2340");
                        return "";
                    }
                }
            }


            try
            {
                // When both list calls fail with a permission error, the method has already
                // returned; any other first failure leaves cfolders null and ends with "".
                if (cfolders != null)
                {
                    foreach (var current in cfolders)
                    {
                        if (current.Name == name)
                        {
                            return current.ItemId;
                        }
                    }
                }
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "560efb795d8002ac507f80252a84586fcf6fa6b6b1f6d95c23e37d925bb20883");
            }

            return "";
        }



        /// <summary>
        /// Creates a contact folder named name under ConstantsDll.parentContactFolder, the value
        /// left by the latest FindContactFolder scan, and returns the new folder's Id or "" on
        /// failure.
        /// </summary>
        public string CreateContactFolder(string name)
        {
            Microsoft.Graph.Models.ContactFolder? cfolder = new Microsoft.Graph.Models.ContactFolder
            {
                ParentFolderId = ConstantsDll.parentContactFolder,
                DisplayName = name,
            };

            Microsoft.Graph.Models.ContactFolder? result = null;
            try
            {
                result = ConstantsDll.graphClientTar.Me.ContactFolders
                         .PostAsync(cfolder)?.GetAwaiter().GetResult();
                return result.Id;
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "053ef843d2a28b97ae9b6ffde1ec4ce6da1e2e21752499be8b1ac03b30e64414");
                if (errtext.IndexOf("insufficient privileges", 0) != -1 || errtext.IndexOf("Request processing violated the tenant restrictions", 0) != -1)
                {
                    // The retry only runs if RefreshOTar returns true, and it posts the same
                    // cfolder object built above.
                    bool r = RefreshOTar();
                    if (r == false)
                    {
                        bool terr = LogDll.WriteErrorLog("4417f430f28f3dd5ebbf9676ef60b1d27aa79efbf3d951ef724805fd29317ec5");
                        return "";
                    }
                    try
                    {
                        result = ConstantsDll.graphClientTar.Me.ContactFolders
                     .PostAsync(cfolder)?.GetAwaiter().GetResult();
                        // A null result from the retried post falls through to the empty return.
                        if (result != null)
                        {
                            return result.Id;
                        }
                    }
                    catch (Exception xx)
                    {
                        string errtextt = string.Format(ConstantsDll.TWELVE, xx);
                        bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtextt + "bedb1038332714154b56f83144b9222e22b190608aec08f134d816f9f9ee2340");
                    }
                }
                
            }
            return "";
        }




        /// <summary>
        /// Creates a calendar carrying only a Name in the target mailbox and returns its Id, or ""
        /// on failure; it posts without looking for an existing calendar named name, and it uses
        /// the same refresh-and-retry flow as CreateContactFolder.
        /// </summary>
        public string CreateCandendarFolder(string name)
        {
            Microsoft.Graph.Models.Calendar? cfolder = new Microsoft.Graph.Models.Calendar
            {
                Name = name,
            };

            Microsoft.Graph.Models.Calendar? result = null;
            try
            {
                result = ConstantsDll.graphClientTar.Me.Calendars
         .PostAsync(cfolder)?.GetAwaiter().GetResult();
                return result.Id;

            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "053ef843d2a28b97ae9b6ffde1ec4ce6da1e2e21752499be8b1ac03b30e64414");
                if (errtext.IndexOf("insufficient privileges", 0) != -1 || errtext.IndexOf("Request processing violated the tenant restrictions", 0) != -1)
                {
                    bool r = RefreshOTar();
                    if (r == false)
                    {
                        LogDll.WriteErrorLog("4417f430f28f3dd5ebbf9676ef60b1d27aa79efbf3d951ef724805fd29317ec5");
                        return "";
                    }
                    try
                    {
                        result = ConstantsDll.graphClientTar.Me.Calendars
                     .PostAsync(cfolder)?.GetAwaiter().GetResult();
                        if (result != null)
                        {
                            return result.Id;
                        }
                    }
                    catch (Exception xx)
                    {
                        string errtextt = string.Format(ConstantsDll.TWELVE, xx);
                        bool terrt = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtextt + "bedb1038332714154b56f83144b9222e22b190608aec08f134d816f9f9ee2340");
                    }
                }
            }
            return "";
        }

        /// <summary>
        /// Posts a calendar through graphClientTar like CreateCandendarFolder, but on a permission
        /// error it retries without calling RefreshOTar and reads the new Id back through the
        /// Aspose listing.
        /// </summary>
        public string CreateCandendarFolderAspose(string name)
        {
            Microsoft.Graph.Models.Calendar? cfolder = new Microsoft.Graph.Models.Calendar
            {
                Name = name,
            };


            try
            {
                Microsoft.Graph.Models.Calendar? res = ConstantsDll.graphClientTar.Me.Calendars
                 .PostAsync(cfolder)?.GetAwaiter().GetResult();
                // On the first attempt the Id comes straight from the created calendar.
                string folderId = res.Id;

                return folderId;
            }
            catch (Exception x)
            {
                string errtext = string.Format(ConstantsDll.TWELVE, x);
                LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtext + "053ef843d2a28b97ae9b6ffde1ec4ce6da1e2e21752499be8b1ac03b30e64414");
                if (errtext.IndexOf("insufficient privileges", 0) != -1 || errtext.IndexOf("Request processing violated the tenant restrictions", 0) != -1)
                {
                    try
                    {
                        Microsoft.Graph.Models.Calendar? res = ConstantsDll.graphClientTar.Me.Calendars
                         .PostAsync(cfolder)?.GetAwaiter().GetResult();
                        if (res != null)
                        {
                            // After a successful retry the Id is found by name through
                            // FindCalendarFolderAspose, which returns the first calendar with that
                            // name, so an older calendar with the same name can be returned
                            // instead of the new one.
                            return FindCalendarFolderAspose(name);
                        }
                    }
                    catch (Exception xx)
                    {
                        string errtextt = string.Format(ConstantsDll.TWELVE, xx);
                        bool terr = LogDll.WriteErrorLog("86a063b3f73eada789de51b1bd67481424639d4c3700826b9d2064418c5fdfca" + errtextt + "bedb1038332714154b56f83144b9222e22b190608aec08f134d816f9f9ee2340");
                    }
                }
            }
            // Reached when the error is not a permission error, when the retry throws, or when the
            // retried post returns null.
            return "";
        }
    }

}
