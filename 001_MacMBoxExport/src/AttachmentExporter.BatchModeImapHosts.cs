/*
 * Turns a source label chosen on the login screen into an IMAP host and port, which it writes back
 * through the two ref parameters. The label is matched exactly against a fixed set of provider
 * names. Most names map to a host constant in ConstantsDll and the shared IMAP_PORT constant.
 * Three paths differ: one provider builds its host from the user's email address, the generic
 * entries pass the typed host and port through, and batch mode uses its own host and port
 * constants. A label that matches nothing leaves both ref values as the caller set them, so the
 * caller reads back whatever it stored beforehand.
 */
namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Every case writes both Tab1SourceHost and Tab1SourcePort, so after a match the caller
        /// gets a matching pair. Tab1SourceEmail is read only by the EARTHLink.NET case, and
        /// Tab1Host and Tab1Port only by the generic IMAP cases, so other selections ignore those
        /// arguments.
        /// </summary>
        public void Tab1LoginProcBatchModeDll(string selectedSource, ref string Tab1SourceHost, ref string Tab1SourcePort, string Tab1SourceEmail, string Tab1Host, string Tab1Port)
        {
            // Matching a string switch is ordinal and case-sensitive, so the label must equal the
            // case text exactly: "gmail.com", or "GMail.COM" with a trailing space, falls through
            // every case. There is no default branch, and a null selectedSource matches no case
            // either, so in both situations the ref arguments come back unchanged.
            switch (selectedSource)
            {
                case "1 and1.com":
                    Tab1SourceHost = ConstantsDll.ONEAND1_HOST;
                    // Almost every preset assigns ConstantsDll.IMAP_PORT, so changing that one
                    // constant changes the port for all of them at once. The only exceptions are
                    // EARTHLink mail.de, Batch Mode and the generic entries.
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case "1und1.com":
                    Tab1SourceHost = ConstantsDll.ONE26_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case "1&1.com":
                    Tab1SourceHost = ConstantsDll.ONE63_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"AIM.COM"):
                    Tab1SourceHost = ConstantsDll.AIM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Amazon.com"):
                    Tab1SourceHost = ConstantsDll.AMAZON_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"AOL.COM"):
                    Tab1SourceHost = ConstantsDll.AOL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;


                case (@"Arcor.de"):
                    Tab1SourceHost = ConstantsDll.ARCOR_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Aruba.IT"):
                    Tab1SourceHost = ConstantsDll.ARUBA_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;


                // This verbatim string spans a line break, so the newline is part of the text that
                // selectedSource must contain to reach this case.
                case (@"
at.com and t.net) by AT&T."):
                    Tab1SourceHost = ConstantsDll.ATNT_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Bol.com"):
                    Tab1SourceHost = ConstantsDll.BOL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // The slash-separated label is one string, so either domain is selected only by
                // passing the full text, not "BT.COM" alone.
                case (@"BT.COM / BTMAIL.COM"):
                    Tab1SourceHost = ConstantsDll.BTMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"BTOpenWorld.COM"):
                    Tab1SourceHost = ConstantsDll.BTOPENWORLDMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Centurytel.NET"):
                    Tab1SourceHost = ConstantsDll.CENTURY_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Charter.NET"):
                    Tab1SourceHost = ConstantsDll.CHARTER_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Comcast.NET"):
                    Tab1SourceHost = ConstantsDll.COMCAST_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Cox.NET"):
                    Tab1SourceHost = ConstantsDll.COX_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;


                // This is the only preset whose port is not IMAP_PORT; it uses
                // IMAP_PORT_EARTHLINK. Its host is still a fixed constant, unlike the
                // EARTHLink.NET case below.
                case (@"EARTHLink mail.de"):
                    Tab1SourcePort = ConstantsDll.IMAP_PORT_EARTHLINK;
                    Tab1SourceHost = ConstantsDll.EARTHLINK_HOST;

                    break;

                case (@"EARTHLink.NET"):
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;

                    var pos = Tab1SourceEmail.IndexOf('@');
                    var domain = "";
                    // The host is cleared first, so an address with no '@' yields an empty host
                    // rather than the caller's earlier value. For example, "user" gives pos -1 and
                    // host "".
                    Tab1SourceHost = "";

                    if (pos > -1)
                    {
                        domain = Tab1SourceEmail.Substring(pos + 1);
                        Tab1SourceHost = "imap." + domain;
                    }
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"FASTMAIL.FM"):
                    Tab1SourceHost = ConstantsDll.FASTMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Freenet.DE"):
                    Tab1SourceHost = ConstantsDll.FAST_WEBNET_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"IBM.com"):
                    Tab1SourceHost = ConstantsDll.IBMV_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"iCloud.com"):
                    Tab1SourceHost = ConstantsDll.ICLOUD_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // Batch mode takes both values from its own ConstantsDll fields instead of
                // IMAP_PORT, so changing the batch port does not affect the provider presets.
                case "Batch Mode":
                    Tab1SourceHost = ConstantsDll.BatchModeHost;
                    Tab1SourcePort = ConstantsDll.BatchModePort;
                    break;

                // Custom IMAP, and the window's generic IMAP entries, copy the typed host and port
                // through unchanged. Nothing is trimmed or checked, so empty fields give an empty host and port.
                case "IMAP Server":
                case "FTP Email Accounts":
                case "ISP (Internet Service Provider)":
                case "Webmail":
                case "IMAP":
                    // These values reach the caller as the same strings that were typed, with no
                    // port parsing, so a non-numeric port is passed on unchanged.
                    Tab1SourceHost = Tab1Host;
                    Tab1SourcePort = Tab1Port;
                    break;

                case (@"GMail.COM"):
                    Tab1SourceHost = ConstantsDll.GMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"GMX.net"):
                    Tab1SourceHost = ConstantsDll.GMX_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"GoDaddy.COM"):
                    Tab1SourceHost = ConstantsDll.GODADDY_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // Google Apps.COM shares GMAIL_HOST with GMail.COM, so both labels connect to the
                // same server, and editing that constant moves both.
                case (@"Google Apps.COM"):
                    Tab1SourceHost = ConstantsDll.GMAIL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"KPNMail.NL"):
                    Tab1SourceHost = ConstantsDll.KPN_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Libero.IT"):
                    Tab1SourceHost = ConstantsDll.LIBERO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Lycos.COM"):
                    Tab1SourceHost = ConstantsDll.LYCOS_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Mail.RU"):
                    Tab1SourceHost = ConstantsDll.MAILRU_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Mail2World.COM"):
                    Tab1SourceHost = ConstantsDll.MAIL2WORLD_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Mweb.co.za"):
                    Tab1SourceHost = ConstantsDll.MWEB_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Namecheap.COM"):
                    Tab1SourceHost = ConstantsDll.NAMECHEAP_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"NAVER.COM"):
                    Tab1SourceHost = ConstantsDll.NAVER_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"o2online.de"):
                    Tab1SourceHost = ConstantsDll.O2PL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"QQ.COM"):
                    Tab1SourceHost = ConstantsDll.QQCOM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Rackspace.COM"):
                    Tab1SourceHost = ConstantsDll.RACKSPACE_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Rediff.COM"):
                    Tab1SourceHost = ConstantsDll.REDIFF_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"SAPO.PT"):
                    Tab1SourceHost = ConstantsDll.SAPO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Shaw.CA"):
                    Tab1SourceHost = ConstantsDll.SHAW_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"SKY.COM"):
                    Tab1SourceHost = ConstantsDll.SKY_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Sify.COM"):
                    Tab1SourceHost = ConstantsDll.STOFA_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Swisscom.CH"):
                    Tab1SourceHost = ConstantsDll.SWISSCOM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Talk21.COM"):
                    Tab1SourceHost = ConstantsDll.TALK21_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Telenet.BE"):
                    Tab1SourceHost = ConstantsDll.TELENET_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Telstra.COM)"):
                    Tab1SourceHost = ConstantsDll.TELSTRA_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Telus.NET"):
                    Tab1SourceHost = ConstantsDll.TELUS_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Tiscali.IT"):
                    Tab1SourceHost = ConstantsDll.TISCALI_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"T-Online.DE"):
                    Tab1SourceHost = ConstantsDll.T_ONLINE_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // The whole slash-separated list is a single label, so a lone domain such as
                // "VZ15.COM" matches no case and leaves host and port unchanged.
                case (@"Verizon.NET / VZ15.COM / VZ25.COM / VZ25.NET / VZ45.COM / VZ45.NET"):
                    Tab1SourceHost = ConstantsDll.VAOL_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // The leading lowercase "v" is part of the match. This label resolves to
                // VYAHOO_HOST, a separate constant from the YAHOO_HOST used by the YAHOO.COM label
                // below.
                case (@"vYAHOO.COM"):
                    Tab1SourceHost = ConstantsDll.VYAHOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Videotron.CA"):
                    Tab1SourceHost = ConstantsDll.VIDEOTRON_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Virgin.NET"):
                    Tab1SourceHost = ConstantsDll.VIRGIN_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Wanadoo.FR"):
                    Tab1SourceHost = ConstantsDll.WANADOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Web.DE"):
                    Tab1SourceHost = ConstantsDll.WEB_DE_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Windstream / WINDSTREAM.NET"):
                    Tab1SourceHost = ConstantsDll.WINDSTREAM_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"YAHOO.COM"):
                    Tab1SourceHost = ConstantsDll.YAHOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // This long label resolves to the same YAHOO_HOST as YAHOO.COM, so both selections
                // reach one server, and editing that constant changes both.
                case (@"Ymail.com (just Yahoo Mail without @ymail.com domain) can select for rackspace email accounts."):
                    Tab1SourceHost = ConstantsDll.YAHOO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Yandex.RU"):
                    Tab1SourceHost = ConstantsDll.YANDEX_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                case (@"Yeah.net"):
                    Tab1SourceHost = ConstantsDll.YEAH_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;

                // Zoho.COM is the last case. Any label not listed above, including the empty
                // string, skips the switch without touching the ref parameters.
                case (@"Zoho.COM"):
                    Tab1SourceHost = ConstantsDll.ZOHO_HOST;
                    Tab1SourcePort = ConstantsDll.IMAP_PORT;
                    break;
            }
        }
    }
}
