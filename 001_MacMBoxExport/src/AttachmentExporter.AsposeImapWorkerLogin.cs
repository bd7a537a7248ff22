/*
 * Opens an IMAP source connection by building an Aspose ImapClient into a caller-supplied
 * reference and turning the outcome into an integer status code. Depending on the selected source,
 * it tries up to three host variants in a row, disposing the previous client before each retry.
 * Success sets the shared sourceLoginFlag field and returns 3. On failure it scans exception text
 * for known phrases to pick 2, 6 or 14, and otherwise returns 0. Callers must read imapClientObj
 * only after a 3 result.
 */
using System;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        #region Tab 1 Methods

        /// <summary>
        /// Returns 3 when a client ends up assigned to imapClientObj without throwing. Returns 2, 6
        /// or 14 when the exception text matches a known phrase, and 0 for any other failure. The
        /// ref parameter is overwritten on every attempt, so whatever the caller passed in may be
        /// replaced or disposed. After a full failure, the reference is not reset to null and may
        /// point at a disposed client.
        /// </summary>
        public int Tab1NextThread_LoginDll1(ref Aspose.Email.Clients.Imap.ImapClient imapClientObj, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
        {
            try
            {
                int port = 0;
                // A non-numeric or out-of-range port throws here, before any branch runs. The
                // outer catch handles it, and because that text matches none of the known phrases,
                // the result is normally 0.
                port = int.Parse(Tab1SourcePort);
                // The IdeaSV and Other branches run the same three attempts and differ only in
                // their log text: the host as given, then with an "imap." prefix, then with a
                // "secure.imap." prefix.
                if (selectedSource == "IdeaSV")
                {
                    try
                    {
                        #region without client.dispose

                        // The first attempt uses the host exactly as entered. If it and the
                        // Timeout assignment complete without throwing, control skips every
                        // fallback and reaches the success return at the end.
                        imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        // The same Timeout value of 500000 is set on every attempt in the
                        // named-source branches. The final else branch does not set it.
                        imapClientObj.Timeout = 500000;

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        // strLogErrorNew keeps the first attempt's exception text. The final
                        // status code is chosen from this text, even after later attempts fail.
                        string strLogErrorNew = string.Format("[EmailSettings] Login for email options IdeaSV failed-1 : {0}", ex);
                        LogDll.WriteErrorLog("[EmailSettings] Falling back to 'imap' in IdeaSV" + strLogErrorNew);
                        try
                        {
                            #region appended imap. in host URL with dispose

                            // If the constructor threw, the assignment never took place, so this
                            // disposes whatever the reference held before, possibly the caller's
                            // incoming client. The null-conditional call covers the case where the
                            // caller passed null.
                            imapClientObj?.Dispose();
                            // Example: host "example.com" becomes "imap.example.com", with the
                            // same port and credentials.
                            imapClientObj = new Aspose.Email.Clients.Imap.ImapClient("imap." + Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 500000;

                            #endregion
                        }
                        catch (Exception ex1)
                        {
                            string strLogErrorNew1 = string.Format("[EmailSettings] Login for email options IdeaSV failed-2 : {0}", ex1);
                            bool exeData4 = LogDll.WriteErrorLog("[EmailSettings] Falling back to secure appended imap. in host URL with dispose in IdeaSV" + strLogErrorNew1);
                            try
                            {
                                #region secure appended imap. in host URL

                                imapClientObj?.Dispose();
                                // Example: host "example.com" becomes "secure.imap.example.com".
                                imapClientObj = new Aspose.Email.Clients.Imap.ImapClient("secure.imap." + Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 500000;

                                #endregion
                            }
                            catch (Exception ex2)
                            {
                                string strLogErrorNew2 = string.Format("[EmailSettings] Login for email options IdeaSV failed-3 : {0}", ex2);
                                bool exeData5 = LogDll.WriteErrorLog("[EmailSettings] Falling back to 'secure imap' in IdeaSV" + strLogErrorNew2);
                                // After the last attempt fails, the client is disposed but the ref
                                // still points at it, so the caller must not reuse it.
                                imapClientObj?.Dispose();
                                // The checks run in order against the first attempt's message, so
                                // when the text contains more than one phrase, the earliest check
                                // decides: "credentials are incorrect" gives 2, the unexpected
                                // "Success" greeting gives 6 and "Login failed" gives 14.
                                if (strLogErrorNew.IndexOf("The login credentials are incorrect") != -1)
                                {
                                    return 2;
                                }
                                if (strLogErrorNew.IndexOf("Unexpected greeting of type \"Success\" received from server") != -1)
                                {
                                    return 6;
                                }
                                if (strLogErrorNew.IndexOf("Failed to login by user: Login failed") != -1)
                                {
                                    return 14;
                                }
                                // None of the known phrases matched, so the failure is reported as
                                // the generic 0.
                                return 0;
                            }
                        }
                    }
                }
                else if (selectedSource == "Other")
                {
                    try
                    {
                        #region without client.dispose

                        // Same first attempt as the IdeaSV branch: host as entered. Success here
                        // falls through to return 3.
                        imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 500000;

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        string strLogErrorNew = string.Format("[EmailSettings] Login for email options OtherOption failed-1 : {0}", ex);
                        bool exeData4 = LogDll.WriteErrorLog("[EmailSettings]  Falling back to appended imap. in host URL with client.dispose in OtherOption" + strLogErrorNew);
                        try
                        {
                            #region appended imap. in host URL with dispose

                            imapClientObj?.Dispose();
                            imapClientObj = new Aspose.Email.Clients.Imap.ImapClient("imap." + Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 500000;

                            #endregion
                        }
                        catch (Exception ex1)
                        {
                            string strLogErrorNew1 = string.Format("[EmailSettings] Login for email options OtherOption failed-2 : {0}", ex1);
                            bool exeData5 = LogDll.WriteErrorLog("[EmailSettings] Falling back to secure appended imap. in host URL with dispose in OtherOption" + strLogErrorNew1);
                            try
                            {
                                #region secure appended imap. in host URL

                                imapClientObj?.Dispose();
                                imapClientObj = new Aspose.Email.Clients.Imap.ImapClient("secure.imap." + Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 500000;

                                #endregion
                            }
                            catch (Exception ex2)
                            {
                                string strLogErrorNew2 = string.Format("[EmailSettings] Login for email options OtherOption failed-3 : {0}", ex2);
                                bool exeData6 = LogDll.WriteErrorLog("[EmailSettings] Falling back to 'secure imap' in OtherOption" + strLogErrorNew2);
                                imapClientObj?.Dispose();
                                // Classification again reads the first attempt's message, held in
                                // strLogErrorNew, not ex1 or ex2.
                                if (strLogErrorNew.IndexOf("The login credentials are incorrect") != -1)
                                {
                                    return 2;
                                }
                                if (strLogErrorNew.IndexOf("Unexpected greeting of type \"Success\" received from server") != -1)
                                {
                                    return 6;
                                }
                                if (strLogErrorNew.IndexOf("Failed to login by user: Login failed") != -1)
                                {
                                    return 14;
                                }
                                return 0;
                            }
                        }
                    }
                }
                else if (selectedSource == "ExchangeOption")
                {
                    try
                    {
                        #region without client.dispose

                        // The ExchangeOption fallbacks differ from the prefix scheme: the second
                        // attempt strips a domain suffix, and the third derives the host from the
                        // email address.
                        imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 500000;

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        string strLogErrorNew = string.Format("[EmailSettings] Login for email options ExchangeOption failed-1 : {0}", ex);
                        LogDll.WriteErrorLog("[EmailSettings] Falling back to truncated '.exchangeserver.com' in ExchangeOption" + strLogErrorNew);
                        try
                        {
                            #region truncated .exchangeserver.com in host URL

                            imapClientObj?.Dispose();
                            string tab1SourceHostNew = Tab1SourceHost;
                            // Every occurrence of ".exchangeserver.com" is removed. For example,
                            // "mail.exchangeserver.com" becomes "mail". A host without that suffix
                            // stays unchanged, so this attempt then repeats the first one.
                            tab1SourceHostNew = tab1SourceHostNew.Replace(".exchangeserver.com", "");
                            imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(tab1SourceHostNew, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 500000;

                            #endregion
                        }
                        catch (Exception ex1)
                        {
                            string strLogErrorNew1 = string.Format("[EmailSettings] Login for email options ExchangeOption failed-2 : {0}", ex1);
                            bool exeData5 = LogDll.WriteErrorLog("[EmailSettings] Falling back to host URL truncated at '@' in ExchangeOption" + strLogErrorNew1);
                            try
                            {
                                #region host URL truncated at @

                                imapClientObj?.Dispose();
                                // The variable starts as the entered host, so an email without '@'
                                // leaves the host unchanged for this third attempt.
                                string tab1SourceEmailNew = Tab1SourceHost;
                                int position = Tab1SourceEmail.IndexOf("@");
                                if (position != -1)
                                {
                                    tab1SourceEmailNew = Tab1SourceEmail.Substring(position + 1);
                                }
                                imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(tab1SourceEmailNew, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 500000;

                                #endregion
                            }
                            catch (Exception ex2)
                            {
                                string strLogErrorNew2 = string.Format("[EmailSettings] Login for email options ExchangeOption failed-3 : {0}", ex2);
                                bool exeData6 = LogDll.WriteErrorLog("[EmailSettings] Falling back to host URL truncated at '@' in ExchangeOption" + strLogErrorNew2);
                                // The last failure disposes the client and classifies by the first
                                // attempt's text, as in the other branches.
                                imapClientObj?.Dispose();
                                if (strLogErrorNew.IndexOf("The login credentials are incorrect") != -1)
                                {
                                    return 2;
                                }
                                if (strLogErrorNew.IndexOf("Unexpected greeting of type \"Success\" received from server") != -1)
                                {
                                    return 6;
                                }
                                if (strLogErrorNew.IndexOf("Failed to login by user: Login failed") != -1)
                                {
                                    return 14;
                                }
                                return 0;
                            }
                        }
                    }
                }
                else if (selectedSource == "Yahoo" || selectedSource == "YahooTaiwan" || selectedSource == "YahooFrance" || selectedSource == "YahooGermany" || selectedSource == "YahooJapan" || selectedSource == "YahooMexico"
                    || selectedSource == "YahooQuebec" || selectedSource == "YahooIndia" || selectedSource == "YahooCanada" || selectedSource == "YahooIndonesia" || selectedSource == "GMailPartnerImapgmocommail.comNoAuth"
                    || selectedSource == "GMailPartnerImapgmocommail.comOAuth" || selectedSource == "ATT" || selectedSource == "Earthlink" || selectedSource == "MSN" || selectedSource == "Hotmail" || selectedSource == "SMS")
                {
                    #region without client.dispose

                    // This provider list runs the same three attempts as ExchangeOption: the host
                    // as given, the host with ".exchangeserver.com" removed, then the domain taken
                    // from the email address.
                    try
                    {
                        imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.Timeout = 500000;
                    }
                    catch (Exception ex)
                    {
                        string strLogErrorNew = string.Format("[EmailSettings] Login for email options failedDEFAULT-1 : {0}", ex);
                        LogDll.WriteErrorLog("[EmailSettings] Falling back to truncated .exchangeserver.com from host URL in Yahoo" + strLogErrorNew);
                        try
                        {
                            #region truncated .exchangeserver.com from host URL

                            imapClientObj?.Dispose();
                            string tab1SourceHostNew = Tab1SourceHost;
                            // For a host such as "imap.mail.example.com", nothing is removed, so
                            // this retry uses the same host as the first attempt.
                            tab1SourceHostNew = tab1SourceHostNew.Replace(".exchangeserver.com", "");
                            imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(tab1SourceHostNew, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClientObj.Timeout = 500000;

                            #endregion
                        }
                        catch (Exception ex1)
                        {
                            string strLogErrorNew1 = string.Format("[EmailSettings] Login for email options failedDEFAULT-2 : {0}", ex1);
                            bool exeData3 = LogDll.WriteErrorLog("[EmailSettings] Falling back to host URL truncated at '@' Yahoo" + strLogErrorNew1);
                            try
                            {
                                #region host URL truncated at @ and login done

                                imapClientObj?.Dispose();
                                string tab1SourceHostNew = Tab1SourceHost;
                                int position = Tab1SourceEmail.IndexOf("@");
                                if (position != -1)
                                {
                                    tab1SourceHostNew = Tab1SourceEmail.Substring(position + 1);
                                }
                                imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(tab1SourceHostNew, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClientObj.Timeout = 500000;

                                #endregion
                            }
                            catch (Exception ex2)
                            {
                                string strLogErrorNew2 = string.Format("[EmailSettings] Login for email options failedDEFAULT-3 : {0}", ex2);
                                bool exeData4 = LogDll.WriteErrorLog("[EmailSettings] Final login failed in Yahoo" + strLogErrorNew2);
                                imapClientObj?.Dispose();
                                // Whichever later attempt failed, the code returned here depends
                                // only on the first exception message.
                                if (strLogErrorNew.IndexOf("The login credentials are incorrect") != -1)
                                {
                                    return 2;
                                }
                                if (strLogErrorNew.IndexOf("Unexpected greeting of type \"Success\" received from server") != -1)
                                {
                                    return 6;
                                }
                                if (strLogErrorNew.IndexOf("Failed to login by user: Login failed") != -1)
                                {
                                    return 14;
                                }
                                return 0;
                            }
                        }
                    }

                    #endregion
                }
                else
                {
                    try
                    {
                        #region without client.dispose

                        // Any source not named above gets a single attempt, with no host
                        // fallbacks. It sets explicit SSL instead of a Timeout.
                        imapClientObj = new Aspose.Email.Clients.Imap.ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClientObj.SecurityOptions = Aspose.Email.Clients.SecurityOptions.SSLExplicit;

                        #endregion
                    }
                    catch (Exception ex)
                    {
                        string strLogErrorNew = string.Format("[EmailSettings] Login for email options failed-1 : {0}", ex);
                        bool exeData2 = LogDll.WriteErrorLog("[EmailSettings] Any other non-specified selection" + strLogErrorNew);
                        // With only one attempt, this classification uses the only exception there
                        // was.
                        if (strLogErrorNew.IndexOf("The login credentials are incorrect") != -1)
                        {
                            return 2;
                        }
                        if (strLogErrorNew.IndexOf("Unexpected greeting of type \"Success\" received from server") != -1)
                        {
                            return 6;
                        }
                        if (strLogErrorNew.IndexOf("Failed to login by user: Login failed") != -1)
                        {
                            return 14;
                        }
                        return 0;
                    }
                    // The AccessToken read sits outside the inner try, so an exception here
                    // reaches the outer catch, which still maps the message to 2, 6, 14 or 0.
                    string accessToken = imapClientObj.AccessToken;
                    try
                    {
                        // Reading CurrentConnection serves as the connection check. Any exception
                        // here returns 0 right away, without matching the message against the
                        // known phrases.
                        var currentConnection = imapClientObj.CurrentConnection;
                    }
                    catch (Exception ex)
                    {
                        string strLogErrorNew = string.Format("[EmailSettings] Easy function exception where login may be failed : {0}", ex);
                        bool exeData = LogDll.WriteErrorLog("[EmailSettings]" + strLogErrorNew);
                        return 0;
                    }
                    // This guard is reached only when the earlier steps did not throw. It reports
                    // 0 without setting sourceLoginFlag.
                    if (imapClientObj == null)
                    {
                        bool exeData3 = LogDll.WriteErrorLog("[EmailSettings] Login failed but no exception caught imapClientObj == null ");
                        return 0;
                    }
                }
            }
            catch (Exception ex)
            {
                // This catches anything not handled by an inner catch, such as the port parse, a
                // throw from a fallback's log call or the AccessToken read. It applies the same
                // phrase-to-code mapping to that exception.
                string strLogErrorNew = string.Format("[EmailSettings] Exception in Tab1NextThread_LoginDll1() : {0}", ex);
                LogDll.WriteErrorLog("[EmailSettings]  Exception in Tab1NextThread_LoginDll1() : {0}" + strLogErrorNew);
                if (strLogErrorNew.IndexOf("The login credentials are incorrect") != -1)
                {
                    return 2;
                }
                if (strLogErrorNew.IndexOf("Unexpected greeting of type \"Success\" received from server") != -1)
                {
                    return 6;
                }
                if (strLogErrorNew.IndexOf("Failed to login by user: Login failed") != -1)
                {
                    return 14;
                }
                return 0;
            }
            // Reached only when some attempt produced a client without a final failure. The flag
            // is set before returning 3, so code that reads sourceLoginFlag sees success only
            // after this point.
            sourceLoginFlag = true;
            return 3;
        }

        #endregion
    }
}
