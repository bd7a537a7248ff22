/*
 * Opens an IMAP session for a chosen mail source and reports the outcome as a small integer code.
 * Each named source first tries the host the caller supplied. If that throws, it retries up to
 * twice with other host names, some fixed and some derived from the host or from the e-mail
 * address. When every attempt fails, the text of the first failure is matched against a few
 * keywords to pick the code. On success the client is left in the ref parameter, `sourceLoginFlag`
 * is set, and 3 is returned.
 */
using System;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Builds a client for `selectedSource`, matched with exact, case-sensitive string
        /// comparisons, and hands it back through `imapClient`. Failure codes come from an ordered
        /// keyword test: 0 if the text contains "BAD", else 3 if it contains "no response", else 1
        /// if it contains "socket", else 2. Success also returns 3, after `sourceLoginFlag` is set.
        /// Because the parameter is `ref`, the caller's variable ends up holding the last client
        /// created, or whatever it held before if no construction succeeded.
        /// </summary>
        public int Tab1NextThread_LoginDll(ref ImapClient imapClient, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
        {
            try
            {
                int port = 0;
                // `int.Parse` throws on an empty, non-numeric or out-of-range port string. That
                // lands in the outer catch at the bottom and is classified there, before any
                // client is created.
                port = int.Parse(Tab1SourcePort);
                // Each of the named-source branches below makes up to three attempts. Any
                // exception moves on to the next attempt, and only the third failure produces a
                // return value.
                if (selectedSource == "Gmail")
                {
                    try
                    {
                        // The first attempt always uses the host the caller supplied, so a correct
                        // user-entered host never reaches the fallback hosts.
                        imapClient = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        // 300 minutes is 300 × 60 × 1000 = 18,000,000 ms, well within `int` range.
                        // It is set after construction, so it governs only later operations on
                        // this client.
                        imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                    }
                    catch (Exception loginError)
                    {
                        // `message` holds the first failure's full exception text, stack trace
                        // included. The keyword test at the end of this branch reads this string,
                        // not the later retry messages.
                        string message = $"main Catch before error hotmail:- {loginError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + message + " URL:  https://outlook.live.com/UnifiedInbox/");
                        try
                        {
                            // If the first construction threw, no new client was assigned, so this
                            // disposes whatever instance the caller passed in through `ref`.
                            imapClient?.Dispose();
                            // The second attempt replaces the supplied host with a fixed host name
                            // while keeping the same port and credentials.
                            imapClient = new ImapClient("imap.gmail.com", port, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                        }
                        catch (Exception retryError)
                        {
                            string retryMessage = $"main Catch before error hotmail:- {retryError}";
                            LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + retryMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                            try
                            {
                                imapClient?.Dispose();
                                // The third attempt uses the same fixed host as the second, so it
                                // only repeats that connection once more.
                                imapClient = new ImapClient("imap.gmail.com", port, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                            }
                            catch (Exception lastError)
                            {
                                string lastMessage = $"main Catch before error hotmail:- {lastError}";
                                LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + lastMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                                // After the last failure the client reference is disposed but not
                                // set to null. The caller's variable therefore still refers to a
                                // disposed object, or to null if it started as null.
                                imapClient?.Dispose();
                                // The order of the checks decides the code when several keywords
                                // appear. The comparison ignores case, so "bad" inside any word in
                                // the stack trace also yields 0 ahead of the "socket" test.
                                if (message.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 0;
                                }
                                if (message.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (message.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 1;
                                }
                                // Any failure whose first message contains none of the three
                                // keywords is reported as 2.
                                return 2;
                            }
                        }
                    }
                }
                else if (selectedSource == "Hotmail")
                {
                    // Same three-attempt pattern as above, with two different fallback hosts tried
                    // in turn after the supplied one.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                    }
                    catch (Exception loginError)
                    {
                        string message = $"main Catch before error hotmail:- {loginError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + message + " URL:  https://outlook.live.com/UnifiedInbox/");
                        try
                        {
                            imapClient?.Dispose();
                            // The second fallback host differs from the third, so this branch
                            // really tries three distinct hosts when the supplied one is neither.
                            imapClient = new ImapClient("imap.live.com", port, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                        }
                        catch (Exception retryError)
                        {
                            string retryMessage = $"main Catch before error hotmail:- {retryError}";
                            LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + retryMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                            try
                            {
                                imapClient?.Dispose();
                                // The final host is tried with the original port, so a port that
                                // only suits another host will fail here as well.
                                imapClient = new ImapClient("imap-mail.outlook.com", port, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                            }
                            catch (Exception lastError)
                            {
                                string lastMessage = $"main Catch before error hotmail:- {lastError}";
                                LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + lastMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                                imapClient?.Dispose();
                                // The classification again reads `message` from the first attempt,
                                // so the failures of the two fallback hosts affect only the log,
                                // not the code.
                                if (message.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 0;
                                }
                                if (message.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (message.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 1;
                                }
                                return 2;
                            }
                        }
                    }
                }
                else if (selectedSource == "ImapServer")
                {
                    // For a generic server there is no fixed fallback host; both retries derive a
                    // host from the inputs instead.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                    }
                    catch (Exception loginError)
                    {
                        string message = $"main Catch before error hotmail:- {loginError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + message + " URL:  https://outlook.live.com/UnifiedInbox/");
                        try
                        {
                            imapClient?.Dispose();
                            string hostname = Tab1SourceHost;
                            // `Replace` strips every occurrence of "imap.", not only a leading
                            // one. For example, "imap.example.org" becomes "example.org". A host
                            // without that text is retried unchanged.
                            hostname = hostname.Replace("imap.", "");
                            imapClient = new ImapClient(hostname, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                        }
                        catch (Exception retryError)
                        {
                            string retryMessage = $"main Catch before error hotmail:- {retryError}";
                            LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + retryMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                            try
                            {
                                imapClient?.Dispose();
                                string domainHost = Tab1SourceHost;
                                int atIndex = Tab1SourceEmail.IndexOf('@');
                                if (atIndex != -1)
                                {
                                    domainHost = Tab1SourceEmail.Substring(atIndex + 1);
                                }
                                imapClient = new ImapClient(domainHost, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                            }
                            catch (Exception lastError)
                            {
                                string lastMessage = $"main Catch before error hotmail:- {lastError}";
                                LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + lastMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                                imapClient?.Dispose();
                                // Classification uses the first attempt's text, as in the other
                                // branches, after the client reference has been disposed.
                                if (message.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 0;
                                }
                                if (message.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (message.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 1;
                                }
                                return 2;
                            }
                        }
                    }
                }
                else if (selectedSource == "Yahoo")
                {
                    // Three attempts. The two fallbacks use the same fixed host, so that host is
                    // tried twice after the supplied one.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                    }
                    catch (Exception loginError)
                    {
                        string message = $"main Catch before error hotmail:- {loginError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + message + " URL:  https://outlook.live.com/UnifiedInbox/");
                        try
                        {
                            imapClient?.Dispose();
                            // If the supplied host already equals this fixed name, the same host
                            // is tried three times in total.
                            imapClient = new ImapClient("imap.mail.yahoo.com", port, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                        }
                        catch (Exception retryError)
                        {
                            string retryMessage = $"main Catch before error hotmail:- {retryError}";
                            LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + retryMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                            try
                            {
                                imapClient?.Dispose();
                                imapClient = new ImapClient("imap.mail.yahoo.com", port, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                            }
                            catch (Exception lastError)
                            {
                                string lastMessage = $"main Catch before error hotmail:- {lastError}";
                                LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + lastMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                                imapClient?.Dispose();
                                // Same ordered keyword test, applied to the first failure's
                                // message.
                                if (message.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 0;
                                }
                                if (message.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (message.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 1;
                                }
                                return 2;
                            }
                        }
                    }
                }
                else if (selectedSource == "zoho" || selectedSource == "ZohoAsia" || selectedSource == "MellaraOffice365" || selectedSource == "Best" || selectedSource == "GMX" || selectedSource == "GoDaddy" || selectedSource == "iCloud" || selectedSource == "Lycos" || selectedSource == "Mail.com" || selectedSource == "Yandex" || selectedSource == "Arcor" || selectedSource == "AOL")
                {
                    // Every source in this list shares one strategy, so adding a provider name to
                    // the condition gives it the supplied-host, stripped-host and e-mail-domain
                    // sequence without further code.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                    }
                    catch (Exception loginError)
                    {
                        string message = $"main Catch before error hotmail:- {loginError}";
                        // Only the trailing text in the log line differs from the generic-server
                        // branch; the connection logic is identical.
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + message + " URL:  https://mail.zoho.com/");
                        try
                        {
                            imapClient?.Dispose();
                            string hostname = Tab1SourceHost;
                            // For example, "imap.example.com" becomes "example.com". A host that
                            // does not contain "imap." is retried as is.
                            hostname = hostname.Replace("imap.", "");
                            imapClient = new ImapClient(hostname, port, Tab1SourceEmail, Tab1SourcePass);
                            imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                        }
                        catch (Exception retryError)
                        {
                            string retryMessage = $"main Catch before error hotmail:- {retryError}";
                            LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + retryMessage + " URL:  https://mail.zoho.com/");
                            try
                            {
                                imapClient?.Dispose();
                                string domainHost = Tab1SourceHost;
                                // If the address has no '@', `domainHost` falls back to the
                                // supplied host, giving three tries at the same host.
                                int atIndex = Tab1SourceEmail.IndexOf('@');
                                if (atIndex != -1)
                                {
                                    domainHost = Tab1SourceEmail.Substring(atIndex + 1);
                                }
                                imapClient = new ImapClient(domainHost, port, Tab1SourceEmail, Tab1SourcePass);
                                imapClient.Timeout = (int)TimeSpan.FromMinutes(300.0).TotalMilliseconds;
                            }
                            catch (Exception lastError)
                            {
                                string lastMessage = $"main Catch before error hotmail:- {lastError}";
                                LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + lastMessage + " URL:  https://mail.zoho.com/");
                                imapClient?.Dispose();
                                // The first failure's text decides the code, regardless of why the
                                // two fallbacks failed.
                                if (message.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 0;
                                }
                                if (message.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 3;
                                }
                                if (message.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    return 1;
                                }
                                return 2;
                            }
                        }
                    }
                }
                else
                {
                    // Any unrecognised source, including a recognised name in different letter
                    // case, takes this path. It makes a single attempt and sets no 300-minute
                    // timeout.
                    try
                    {
                        imapClient = new ImapClient(Tab1SourceHost, port, Tab1SourceEmail, Tab1SourcePass);
                        // The security mode is changed only after the constructor has run with its
                        // default settings. An exception from either line is handled by the catch
                        // below.
                        imapClient.SecurityOptions = SecurityOptions.SSLExplicit;
                    }
                    catch (Exception loginError)
                    {
                        string message = $"main Catch before error hotmail:- {loginError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + message + " URL:  https://outlook.live.com/UnifiedInbox/");
                        // There is no retry here, so the constructor's own failure text is
                        // classified immediately with the same keyword order.
                        if (message.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            return 0;
                        }
                        if (message.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            return 3;
                        }
                        if (message.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            return 1;
                        }
                        return 2;
                    }
                    try
                    {
                        // This only reads `AccessToken` to see whether the getter throws. Such a
                        // failure is logged and execution continues to the connection check.
                        _ = imapClient.AccessToken;
                    }
                    catch (Exception tokenError)
                    {
                        string tokenMessage = $"main Catch before error hotmail:- {tokenError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + tokenMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                    }
                    try
                    {
                        // A failure reading CurrentConnection is classified like a login failure.
                        _ = imapClient.CurrentConnection;
                    }
                    catch (Exception connectionError)
                    {
                        string connectionMessage = $"main Catch before error hotmail:- {connectionError}";
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + connectionMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                        // Unlike the other branches, this test runs on the connection-check
                        // message itself, since there is no earlier message.
                        if (connectionMessage.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            return 0;
                        }
                        if (connectionMessage.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            return 3;
                        }
                        if (connectionMessage.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                        {
                            return 1;
                        }
                        return 2;
                    }
                    // This is reached only after the constructor returned, and in that case the
                    // reference was already assigned, so a null here would have to come from the
                    // constructor's result.
                    if (imapClient == null)
                    {
                        LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- imapClient is null URL:  https://outlook.live.com/UnifiedInbox/");
                        return 1;
                    }
                }
                // Reached when no attempt in the selected branch ended in a return.
                // `sourceLoginFlag` is a field of the class, so it stays true for later calls, and
                // nothing in this method sets it back to false.
                sourceLoginFlag = true;
                // 3 is also one of the failure codes, so the return value alone does not tell "no
                // response" from success. `sourceLoginFlag` is what records that a client was
                // created.
                return 3;
            }
            catch (Exception error)
            {
                // Catches anything the inner handlers let through, mainly a bad port string from
                // `int.Parse` or an exception thrown while logging.
                string errorMessage = $"main Catch before error hotmail:- {error}";
                LogDll.WriteErrorLog("EmailBackupExport Tab1 Main_catch before run Ex:- " + errorMessage + " URL:  https://outlook.live.com/UnifiedInbox/");
                // Same ordered keyword test as the inner handlers, applied to whatever exception
                // reached this level.
                if (errorMessage.IndexOf("BAD", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    return 0;
                }
                if (errorMessage.IndexOf("no response", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    return 3;
                }
                if (errorMessage.IndexOf("socket", StringComparison.CurrentCultureIgnoreCase) != -1)
                {
                    return 1;
                }
                return 2;
            }
        }
    }
}
