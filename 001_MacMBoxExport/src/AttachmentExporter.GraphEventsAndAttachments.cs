/*
 * Wraps Microsoft Graph calls that read calendar events and message attachments through
 * ConstantsDll.graphClient and that create contacts through ConstantsDll.graphClientTar, and adds
 * a converter from a Graph message to an Aspose MailMessage. Every Graph-calling method except the
 * two token refreshers blocks on the async call. On failure it formats and logs the exception and,
 * only if that text contains TWENTY_ONE or TWENTY_TWO, calls RefreshO or RefreshOTar and retries
 * exactly once. Paging methods take the previous response by ref: first-page calls ask for pages
 * of one item, and next-page calls follow that response's OdataNextLink. Boolean methods report
 * success, and object-returning methods give null on failure.
 */
using Aspose.Email;
using Aspose.Email.Mapi;
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ExternalConnectors;
using NReco.Csv;
using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;
using Syncfusion.Presentation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using static ConstantsDll;
using static MacMBoxExport.LogDll;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        public Boolean GetCalendarsFromFolders(ref Microsoft.Graph.Models.EventCollectionResponse ev, string folderID)
        {

            try
            {
                // Top = 1 asks Graph for one event per page, so a calendar is walked by repeated
                // GetCalendarsFromFoldersNextPage calls; .Result blocks until the request ends and
                // throws failures wrapped in an AggregateException, whose formatted text is what
                // the checks below search.
                ev = ConstantsDll.graphClient.Me.Calendars[folderID].Events.GetAsync(configuration =>
                {
                    configuration.QueryParameters.Top = 1;
                }).Result;

                return true;
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + FOURTEEN);
                // Only when the formatted text contains TWENTY_ONE or TWENTY_TWO is the failure
                // treated as recoverable; any other error skips the refresh and falls through to
                // return false with no retry.
                if (strErr.IndexOf(TWENTY_ONE) != -1 || strErr.IndexOf(TWENTY_TWO) != -1)
                {
                    // A failed RefreshO ends the call with false; after a successful one the
                    // identical request is sent once more, and a second failure is logged and also
                    // ends in false.
                    if (RefreshO() == false)
                    {
                        WriteErrorLog(FIFTEEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            ev = ConstantsDll.graphClient.Me.Calendars[folderID].Events.GetAsync(configuration =>
                            {
                                configuration.QueryParameters.Top = 1;
                            }).Result;

                            return true;
                        }
                        catch (Exception eex)
                        {
                            string st0 = string.Format(TWELVE, eex);
                            WriteErrorLog(ONE + st0 + SIXTEEN);

                        }

                    }
                }
                return false;
            }




        }

        /// <summary>
        /// Precondition: ev must hold a response from GetCalendarsFromFolders or from an earlier
        /// call of this method, because only its OdataNextLink decides which page is fetched;
        /// folderID just builds the request builder that WithUrl redirects.
        /// </summary>
        public Boolean GetCalendarsFromFoldersNextPage(ref Microsoft.Graph.Models.EventCollectionResponse ev, string folderID)
        {

            try
            {


                // On success ev is overwritten with the next page; if this call and any retry both
                // throw, ev still holds the page passed in, because the assignment never
                // completes.
                ev = ConstantsDll.graphClient.Me.Calendars[folderID].Events.WithUrl(ev.OdataNextLink).
                    GetAsync().Result;

                return true;
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + SEVENTEEN);
                // Same recovery rule as the first-page call: only these two markers in the error
                // text lead to RefreshO and one retry.
                if (strErr.IndexOf(TWENTY_ONE) != -1 || strErr.IndexOf(TWENTY_TWO) != -1)
                {
                    if (RefreshO() == false)
                    {
                        WriteErrorLog(EIGHTEEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            ev = ConstantsDll.graphClient.Me.Calendars[folderID].Events.WithUrl(ev.OdataNextLink).
                    GetAsync().Result;
                            return true;
                        }
                        catch (Exception eex)
                        {
                            string st0 = string.Format(TWELVE, eex);
                            WriteErrorLog(ONE + st0 + NINETEEN);

                        }

                    }
                }
                return false;
            }




        }


        /// <summary>
        /// Asks ConstantsDll.tokenProvider for a refreshed access token; the returned string is not
        /// kept, and the method never throws because any exception is only logged with the TWENTY
        /// suffix.
        /// </summary>
        public void RefreshGraphSourceToken(string strUserEmailAdd)
        {
            try
            {
                var accessConfig = new AccessParameters();
                accessConfig.TenantId = ConstantsDll.DT;
                accessConfig.ClientId = ConstantsDll.DC;
                accessConfig.ClientSecret = ConstantsDll.TC;
                accessConfig.UserId = "";
                string strToke = ConstantsDll.tokenProvider.GetRefreshAccessTokenAsync();
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + TWENTY);
            }
            // This runs after both the success and the failure path, so the value 999 marks only
            // that the refresh attempt has finished, not that it worked.
            ConstantsDll.iAsyncThreadRet = 999;

        }
        /// <summary>
        /// Same steps as RefreshGraphSourceToken but goes through ConstantsDll.tokenProviderTar and
        /// logs failures with the TWENTY_ONE suffix.
        /// </summary>
        public void RefreshGraphTarToken(string strUserEmailAdd)
        {
            try
            {
                var accessConfig = new AccessParameters();
                accessConfig.TenantId = ConstantsDll.DT;
                accessConfig.ClientId = ConstantsDll.DC;
                accessConfig.ClientSecret = ConstantsDll.TC;
                accessConfig.UserId = "";
                string strToke = ConstantsDll.tokenProviderTar.GetRefreshAccessTokenAsync();
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + TWENTY_ONE);
            }
            ConstantsDll.iAsyncThreadRet = 999;

        }

        /// <summary>
        /// Copies the sender, the To, Cc and Bcc recipients, the body and the sent date of a Graph
        /// message into an Aspose MailMessage, and returns it. From, Body and all three recipient
        /// lists are dereferenced without null checks.
        /// </summary>
        public MailMessage MessageToMapiMessage(Microsoft.Graph.Models.Message message)
        {
            MailMessage emailMessage = new MailMessage();

            var emailAddress = message.From.EmailAddress;
            MailAddress from = new MailAddress(emailAddress.Address, emailAddress.Name);
            emailMessage.From = from;

            MailAddressCollection toCollection = new MailAddressCollection();

            foreach (var emailTo in message.ToRecipients)
            {
                MailAddress to = new MailAddress(emailTo.EmailAddress.Address, emailTo.EmailAddress.Name);
                toCollection.Add(to);
            }

            emailMessage.To = toCollection;
            // A new collection is made for each list so that CC and Bcc never add into the object
            // already assigned to To.
            toCollection = new MailAddressCollection();


            foreach (var emailTo in message.CcRecipients)
            {
                MailAddress to = new MailAddress(emailTo.EmailAddress.Address, emailTo.EmailAddress.Name);
                toCollection.Add(to);
            }

            emailMessage.CC = toCollection;
            toCollection = new MailAddressCollection();

            foreach (var emailTo in message.BccRecipients)
            {
                MailAddress to = new MailAddress(emailTo.EmailAddress.Address, emailTo.EmailAddress.Name);
                toCollection.Add(to);
            }

            emailMessage.Bcc = toCollection;

            // Only Html and Text content types are copied; a body of any other type leaves the
            // MailMessage body as the constructor set it.
            if (message.Body.ContentType == Microsoft.Graph.Models.BodyType.Html)
            {
                emailMessage.SetHtmlBody(message.Body.Content, true);
            }
            if (message.Body.ContentType == Microsoft.Graph.Models.BodyType.Text)
            {
                emailMessage.Body = message.Body.Content;
            }
            // A missing SentDateTime becomes the default DateTimeOffset, and .DateTime keeps the
            // clock time of the stored offset without converting it to local or UTC time.
            emailMessage.Date = message.SentDateTime.GetValueOrDefault().DateTime;
            return emailMessage;
        }


        /// <summary>
        /// Posts con into the given contact folder through graphClientTar, with the
        /// refresh-and-retry path using RefreshOTar instead of RefreshO; returns the Contact that
        /// Graph sends back, or null after a non-matching error, a failed refresh or a failed
        /// retry.
        /// </summary>
        public Microsoft.Graph.Models.Contact CreateContact(string folder, Microsoft.Graph.Models.Contact con)
        {
            try
            {
                // GetAwaiter().GetResult() rethrows the original exception rather than an
                // AggregateException, so the text searched below is the Graph exception itself,
                // unlike in the .Result-based methods.
                var createResult = ConstantsDll.graphClientTar.Me.ContactFolders[folder].Contacts.PostAsync(con).GetAwaiter().GetResult();
                return createResult;
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWO_ONE, ex);
                WriteErrorLog(ONE + strErr + TWO_TWO);
                if (strErr.IndexOf(TWENTY_ONE) != -1 || strErr.IndexOf(TWENTY_TWO) != -1)
                {
                    if (RefreshOTar() == false)
                    {
                        WriteErrorLog(TWO_FOUR);
                        return null;
                    }
                    else
                    {
                        try
                        {
                            var createResult = ConstantsDll.graphClientTar.Me.ContactFolders[folder].Contacts.PostAsync(con).GetAwaiter().GetResult();
                            return createResult;
                        }
                        catch (Exception exx)
                        {
                            strErr = string.Format(TWELVE, exx);
                            WriteErrorLog(ONE + strErr + TWO_FIVE);

                        }
                    }

                }
                return null;
            }


        }

        /// <summary>
        /// Fetches the first page of a message's attachments, one attachment per page because Top
        /// is 1; GetAttNext reads the rest by following this response's next link.
        /// </summary>
        public Boolean GetAtt(ref Microsoft.Graph.Models.AttachmentCollectionResponse attachmentCollectionResponse, string id)
        {

            try
            {
                attachmentCollectionResponse = ConstantsDll.graphClient.Me.Messages[id].Attachments.GetAsync(configuration =>
                {
                    configuration.QueryParameters.Top = 1;
                }).Result;
                return true;
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + TWENTY_SIX);
                if (strErr.IndexOf(TWENTY_ONE) != -1 || strErr.IndexOf(TWENTY_TWO) != -1)
                {
                    if (RefreshO() == false)
                    {
                        WriteErrorLog(TWENTY_SEVEN);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            attachmentCollectionResponse = ConstantsDll.graphClient.Me.Messages[id].Attachments.GetAsync(configuration =>
                            {
                                configuration.QueryParameters.Top = 1;
                            }).Result;
                            return true;
                        }
                        catch (Exception exx)
                        {
                            string st0 = string.Format(TWELVE, exx);
                            WriteErrorLog(ONE + st0 + TWENTY_EIGHT);

                        }

                    }
                }
                return false;
            }




        }

        /// <summary>
        /// attachmentCollection must hold an earlier page from GetAtt or from this method; it is
        /// replaced by the page at its OdataNextLink on success and keeps its old value when both
        /// attempts throw.
        /// </summary>
        public Boolean GetAttNext( ref Microsoft.Graph.Models.AttachmentCollectionResponse attachmentCollection, string id)
        {

            try
            {

                attachmentCollection = ConstantsDll.graphClient.Me.Messages[id].Attachments.WithUrl(attachmentCollection.OdataNextLink).GetAsync().Result;

                return true;
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + TWENTY_NINE);
                // The retry path mirrors GetAtt: matching error text triggers RefreshO, and a
                // failed refresh or a failed second attempt returns false.
                if (strErr.IndexOf(TWENTY_ONE) != -1 || strErr.IndexOf(TWENTY_TWO) != -1)
                {
                    if (RefreshO() == false)
                    {
                        WriteErrorLog(THIRTY);
                        return false;
                    }
                    else
                    {
                        try
                        {
                            attachmentCollection = ConstantsDll.graphClient.Me.Messages[id].Attachments.WithUrl(attachmentCollection.OdataNextLink).GetAsync().Result;
                            return true;
                        }
                        catch (Exception exx)
                        {
                            string st0 = string.Format(TWELVE, exx);
                            WriteErrorLog(ONE + st0 + THIRTY_ONE);

                        }

                    }
                }
                return false;
            }


        }



        /// <summary>
        /// Fetches one attachment by message ID and attachment ID in a single request with no
        /// paging, so its content comes back in full rather than one page at a time.
        /// </summary>
        public Microsoft.Graph.Models.Attachment GetAttFromID(string MessId, string AttId)
        {
            try
            {
                var attac = ConstantsDll.graphClient.Me.Messages[MessId].Attachments[AttId].GetAsync().Result;
                return attac;
            }
            catch (Exception ex)
            {
                string strErr = string.Format(TWELVE, ex);
                WriteErrorLog(ONE + strErr + THIRTY_TWO);
                // Returns null in three cases: the first error text lacks both markers, RefreshO
                // fails, or the one retry after a successful refresh also throws.
                if (strErr.IndexOf(TWENTY_ONE) != -1 || strErr.IndexOf(TWENTY_TWO) != -1)
                {
                    if (RefreshO() == false)
                    {
                        WriteErrorLog(THIRTY_FOUR);
                        return null;
                    }
                    else
                    {
                        try
                        {
                            var attac = ConstantsDll.graphClient.Me.Messages[MessId].Attachments[AttId].GetAsync().Result;
                            return attac;
                        }
                        catch (Exception exx)
                        {
                            strErr = string.Format(TWELVE, exx);
                            WriteErrorLog(ONE + strErr + THIRTY_FIVE);

                        }
                    }

                }
                return null;
            }
        }


    }
}
