/*
 * Fetches a mailbox message's raw content stream through the shared Graph client, and retries once
 * after RefreshO succeeds if the first request throws. Failures are logged and handed to the
 * caller as a null stream rather than an exception.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using System.IO;
using Microsoft.Graph.Models;
using Microsoft.Graph.Me.Messages.Item.Move;
using System.Net.Http;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Returns null instead of throwing, so callers must check for null before reading.
        /// </summary>
        async Task<Stream> GetMessageContentStream(string resourceId)
        {
            try
            {
                var response = await ConstantsDll.graphClient.Me.Messages[resourceId].Content.GetAsync();
                return response;
            }
            catch (Exception ex)
            {
                string strError1 = string.Format(ConstantsDll.TWELVE, ex);
                bool b = LogDll.WriteErrorLog("Error: " +strError1 + " Graph Successfully requires authentication");
                if (strError1.IndexOf("CompactToken parsing failed with error code") == 0 && (strError1.IndexOf("Date difference is over") == -1 && strError1.IndexOf("JWT token has expired") == 0))
                {
                    return null;
                }
                // Only a true result from RefreshO allows the second attempt; a false result stops
                // here with a log entry and null.
                if (!RefreshO())
                {
                    LogDll.WriteErrorLog("Get message temporary token failed. Please resubmit the request.");
                    return null;
                }
                try
                {
                    // The retry repeats the same request once; if it fails too, the error is
                    // logged and control falls through to return null.
                    var response = await ConstantsDll.graphClient.Me.Messages[resourceId].Content.GetAsync();
                    return response;
                }
                catch (Exception e)
                {
                    string strError = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog("Error: " +strError + " Graph Successfully requires authentication");
                }
                return null;
            }
        }
    }
}
