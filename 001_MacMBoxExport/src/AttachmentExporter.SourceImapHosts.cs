/*
 * Maps the source entry chosen in the window to the IMAP host and port used to log in, and for
 * most entries completes an address the user typed as just `at`. Tab1LoginProcDll switches on the
 * exact text of selectedSource. Each matching case writes Tab1SourceHost and Tab1SourcePort
 * through ref, so the caller's variables change in place. Most cases also append an entry-specific
 * *_ID constant to Tab1SourceEmail when its last `at` is at index 0. A few generic entries copy
 * the typed Tab1Host and Tab1Port instead, two cyber-mail entries build the host from the address,
 * and an unlisted or null selectedSource leaves all three ref values unchanged.
 */
using System;
using static ConstantsDll;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        //***********************************************************
        /// <summary>
        /// Tab1LoginProc
        /// </summary>
        //***********************************************************
        public void Tab1LoginProcDll(string selectedSource, ref string Tab1SourceEmail, ref string Tab1SourceHost, ref string Tab1SourcePort,
            string Tab1Host, string Tab1Port)
        {
            // i and tType are read only in the cyber-mail case. Every other case leaves them
            // unassigned, which C# allows because no other path reads them.
            int i;
            // tType holds the suffix cut from the address when a cyber-mail entry builds its host.
            // It is a local, so each call starts fresh.
            string tType;

            // Matching is an exact, case-sensitive ordinal comparison of the whole label, so each
            // literal label must equal the window's text character for character, including
            // spaces, Japanese text and full-width parentheses. Each *_HS label comes from
            // ConstantsDll and must be a compile-time string distinct from every other label, or
            // the switch will not compile. With no default, a null or unlisted selectedSource runs
            // no case and returns silently.
            switch (selectedSource)
            {
                // Host and port come from ConstantsDll. The port is passed as a string like every
                // ref value here, and IMAP_PORT is shared by nearly every entry.
                case ONEAND1_HS:    //----- 1and1
                    Tab1SourceHost = ONEAND1_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    // This completion rule is repeated in most cases. LastIndexOf returns 0 only
                    // when the last `at` is the first character, meaning the user typed `at` with
                    // nothing before it and no later `at`. If a name precedes it, the index is
                    // above 0; if it is absent, the result is -1. Either way the address is left
                    // untouched. A null Tab1SourceEmail throws NullReferenceException at this
                    // check.
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        // The constant is concatenated after the typed text, so the result is the
                        // user's `at` followed by ONEAND1_ID. Nothing else in the address is
                        // checked, trimmed or lower-cased.
                        Tab1SourceEmail += ONEAND1_ID;
                    }
                    break;

                // Each entry here has its own host and ID constants. Editing a value in
                // ConstantsDll changes only the entries that name it.
                case ONE26_HS:      //----- 1&1
                    Tab1SourceHost = ONE26_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ONE26_ID;
                    }
                    break;

                case ONE63_HS:      //----- 1&1 IONOS
                    Tab1SourceHost = ONE63_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ONE63_ID;
                    }
                    break;

                // A literal label such as this one needs no constant. Renaming the entry in the
                // window requires changing this string too.
                case "AIM":         //----- AIM
                    Tab1SourceHost = AIM_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += AIM_ID;
                    }
                    break;

                // No completion check is made for this entry, so the address is returned exactly
                // as typed, and a null address does not throw here.
                case "AmazonWorkMail":  //----- AmazonWorkMail
                    Tab1SourceHost = AMAZON_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // The order differs from the cases above: the address is completed before the host
                // is written. The two steps don't depend on each other, but with a null address
                // the check throws first, so here the host and port stay unchanged. In cases that
                // set the host first, they are already overwritten when the exception is thrown.
                case "AOL":         //----- AOL
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += AOL_ID;
                    }
                    Tab1SourceHost = AOL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // ARCOR_HS is a ConstantsDll value. Changing it changes which window text selects
                // this case, not the host that is used.
                case ARCOR_HS:      //----- ARCOR
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ARCOR_ID;
                    }
                    Tab1SourceHost = ARCOR_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "ARUBA":       //----- ARUBA
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ARUBA_ID;
                    }
                    Tab1SourceHost = ARUBA_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "AT&T":        //----- AT&T
                    Tab1SourceHost = ATNT_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ATNT_ID;
                    }
                    break;

                // The BOL_HS entry follows the same pattern: constant host, shared IMAP_PORT, and
                // completion with BOL_ID only when the address starts with `at` and has no later
                // `at`.
                case BOL_HS:        //----- BOL (BOL(Telecom Italia, Italia))
                    Tab1SourceHost = BOL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += BOL_ID;
                    }
                    break;

                // The label mixes Latin and Japanese text. Only this exact string, with its spaces
                // and parentheses, reaches this case.
                case "BTマイルz (BT Mailz)":  //----- BTMAIL (BTマイルz)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += BTMAIL_ID;
                    }
                    Tab1SourceHost = BTMAIL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "BTオープンワールド":     //----- BT_OPEN (BTオープンワールド)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += BTOPENWORLDMAIL_ID;
                    }
                    Tab1SourceHost = BTOPENWORLDMAIL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // The label includes the long name in parentheses, so text holding only the short
                // name matches nothing and falls through without changes.
                case "CENTURY (Century Link)":
                    Tab1SourceHost = CENTURY_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += CENTURY_ID;
                    }
                    break;

                case "CHARTER (Charter Communications)":
                    Tab1SourceHost = CHARTER_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += CHARTER_ID;
                    }
                    break;

                case "COMCAST (Comcast)":
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += COMCAST_ID;
                    }
                    Tab1SourceHost = COMCAST_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "COX (Cox Communications)":
                    Tab1SourceHost = COX_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += COX_ID;
                    }
                    break;

                // This entry uses IMAP_PORT_EARTHLINK instead of the shared IMAP_PORT. Like the
                // entries without a completion check, it returns the address as typed.
                case "EARTHLINK (EarthLink, Inc.)":  //----- EARTHLINK (EarthLink, Inc.)
                    Tab1SourcePort = IMAP_PORT_EARTHLINK;
                    Tab1SourceHost = EARTHLINK_HOST;
                    break;

                // Both labels share one body, which derives the host from the address instead of a
                // constant. The address itself is never modified here.
                case "Cyber mail(G***B.net)":
                case "Cyber mail(ドイツテレコム-dti)":
                    Tab1SourcePort = IMAP_PORT;
                    // IndexOf finds the first '.' anywhere in the address, including before `at`.
                    // A null address throws here.
                    i = Tab1SourceEmail.IndexOf('.');
                    tType = "";
                    Tab1SourceHost = "";
                    // IndexOf returns -1 when the address has no '.'. The block is then skipped
                    // and the host comes back as the empty string set above, replacing whatever
                    // the caller held.
                    if (i != (-1))
                    {
                        // Everything after the first '.' becomes the suffix. Example: for name.xy,
                        // i is 4, tType is xy and the host becomes gio.cyber.ne.xy. A trailing '.'
                        // gives an empty suffix, so the host ends with gio.cyber.ne. and nothing
                        // after it.
                        tType = Tab1SourceEmail.Substring(i + 1);
                        Tab1SourceHost = ("gio.cyber.ne." + tType);
                    }
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "Fastmail":    //----- Fastmail
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += FASTMAIL_ID;
                    }
                    Tab1SourceHost = FASTMAIL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "FAST WEBNET": //----- FAST WEBNET
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += FAST_WEBNET_ID;
                    }
                    Tab1SourceHost = FAST_WEBNET_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // No completion check is made here: host and port are constants, and the address,
                // even if it is only `at`, goes back unchanged.
                case "IBMV":        //----- IBMV (IBMV)
                    Tab1SourceHost = IBMV_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // Unlike the block above, this case writes the host before completing the address.
                // The result is the same unless the address is null.
                case "iCloud(Apple)":   //----- iCloud(Apple)
                    Tab1SourceHost = ICLOUD_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ICLOUD_ID;
                    }
                    break;

                // These two address labels, the window's generic IMAP entries and the bridge take the host and port the user typed,
                // unchanged. An empty field stays empty, and the address is never read, so null is
                // accepted here.
                case "203.0.113.39":    //----- Others
                case "192.168.1.132":   //----- Others
                case "IMAP Server":
                case "FTP Email Accounts":
                case "ISP (Internet Service Provider)":
                case "Webmail":
                case "Proton IMAP_BRIDGE":
                    Tab1SourceHost = Tab1Host;
                    Tab1SourcePort = Tab1Port;
                    break;

                // This entry completes the address like the provider entries but keeps the host
                // and port typed in the window. An empty Tab1Host or Tab1Port therefore stays
                // empty. A null address throws at the check, before anything is copied.
                case "Proton ProtonMail デスクトップ用 IMAP":   //----- Proton ProtonMail デスクトップ用 IMAP
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += PROTON_ID;
                    }
                    Tab1SourceHost = Tab1Host;
                    Tab1SourcePort = Tab1Port;
                    break;

                // This is a standard provider entry: the address is completed with GMAIL_ID first,
                // then the constant host and the shared IMAP_PORT are set.
                case "Gmail":       //----- Gmail
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += GMAIL_ID;
                    }
                    Tab1SourceHost = GMAIL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "GMX":
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += GMX_ID;
                    }
                    Tab1SourceHost = GMX_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // There is no completion check, so a caller relying on automatic completion gets
                // the typed address back for this entry.
                case "GODADDY (GoDaddy)":   //----- GODADDY (GoDaddy)
                    Tab1SourceHost = GODADDY_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // This entry and the OUTLOOK_ID entry further down share OUTLOOK_HOST but append
                // different constants, so which label is chosen decides only the completed
                // address, not the server.
                case "Outlook.com(hotmail)":
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += HOTMAIL_ID;
                    }
                    Tab1SourceHost = OUTLOOK_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case KPN_HS:        //----- KPN (KPN(TelfortMail))
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += KPN_ID;
                    }
                    Tab1SourceHost = KPN_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // LIBERO_HS, LYCOS_HS and the other *_HS labels below resolve through ConstantsDll
                // like the earlier ones, and their cases keep the same completion rule.
                case LIBERO_HS:     //----- LIBERO
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += LIBERO_ID;
                    }
                    Tab1SourceHost = LIBERO_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case LYCOS_HS:      //----- LYCOS
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += LYCOS_ID;
                    }
                    Tab1SourceHost = LYCOS_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // Here the host is set before the address is completed, so with a null address the
                // new host and port are already written when the check throws.
                case "Mail.ru (Mail.ru Group)":
                    Tab1SourceHost = MAILRU_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += MAILRU_ID;
                    }
                    break;

                case "mail.2world.com":     //----- MAIL_2 mail.2world.com
                    Tab1SourceHost = MAIL2WORLD_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += MAIL2WORLD_ID;
                    }
                    break;

                case MWEB_HS:       //----- MWEB
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += MWEB_ID;
                    }
                    Tab1SourceHost = MWEB_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // This entry takes NAMECHEAP_HOST and, with no completion check, returns the
                // address exactly as typed.
                case "Keyholder (キーホルダ)":    //----- Keyholder (キーホルダ)
                    Tab1SourceHost = NAMECHEAP_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case NAVER_HS:      //----- NAVER
                    Tab1SourceHost = NAVER_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += NAVER_ID;
                    }
                    break;

                // The case label is o2_MAILTELEFONICADE rather than an *_HS constant, while the
                // host and completion use the O2PL_ constants.
                case o2_MAILTELEFONICADE:   //---- O2 (mail.telefonica.de)
                    Tab1SourceHost = O2PL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += O2PL_ID;
                    }
                    break;

                // This entry shares OUTLOOK_HOST with the HOTMAIL_ID entry above; only the
                // appended constant differs.
                case "Office365(里MSA)":     //----- Office365
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += OUTLOOK_ID;
                    }
                    Tab1SourceHost = OUTLOOK_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case QQCOM_HS:      //----- QQ.com
                    Tab1SourceHost = QQCOM_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += QQCOM_ID;
                    }
                    break;

                // The completion comes first, then host and port, so this case matches the AOL
                // ordering described above.
                case "RACKSPACE":   //----- RACKSPACE
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += RACKSPACE_ID;
                    }
                    Tab1SourceHost = RACKSPACE_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case REDIFF_HS:     //----- REDIFF
                    Tab1SourceHost = REDIFF_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += REDIFF_ID;
                    }
                    break;

                case SAPO_HS:       //----- SAPO
                    Tab1SourceHost = SAPO_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += SAPO_ID;
                    }
                    break;

                case "SHAW (Shaw Communications)":  //----- SHAW (Shaw Communications)
                    Tab1SourceHost = SHAW_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += SHAW_ID;
                    }
                    break;

                case SKY_HS:        //----- SKY
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += SKY_ID;
                    }
                    Tab1SourceHost = SKY_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // This is a literal label with its own STOFA_ constants. The completion rule and
                // the shared IMAP_PORT are unchanged.
                case "STOFA":       //----- STOFA (STOFA)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += STOFA_ID;
                    }
                    Tab1SourceHost = STOFA_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case SWISSCOM_HS:   //----- SWISSCOM (SWISSCOM)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += SWISSCOM_ID;
                    }
                    Tab1SourceHost = SWISSCOM_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // The label contains a CJK character inside ASCII parentheses. The window's text
                // must use the same characters and spacing to match.
                case "Talk21(Talk21, 豪)":   //----- Talk21
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += TALK21_ID;
                    }
                    Tab1SourceHost = TALK21_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "TELENET(Telenet, ベルギー)":  //----- TELENET(Telenet, ベルギー)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += TELENET_ID;
                    }
                    Tab1SourceHost = TELENET_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "TELSTRA(Telstra, 豪)":     //----- TELSTRA(Telstra, 豪)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += TELSTRA_ID;
                    }
                    Tab1SourceHost = TELSTRA_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // The host is written before the completion check, as in the TELUS-style cases
                // above and below. A null address throws only after these assignments.
                case "TELUS wind(TELUS)":   //----- TELUS wind
                    Tab1SourceHost = TELUS_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += TELUS_ID;
                    }
                    break;

                case "TISCALI(Alice, 伊)":   //----- TISCALI (TISCALI(Alice, 伊))
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += TISCALI_ID;
                    }
                    Tab1SourceHost = TISCALI_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "T_Online(Telekom, 独)":    //----- T_Online(Telekom, 独)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += T_ONLINE_ID;
                    }
                    Tab1SourceHost = T_ONLINE_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // VAOL_HS is a separate label from the literal AOL entry, with its own VAOL_HOST
                // and VAOL_ID, so both entries can coexist in the switch.
                case VAOL_HS:       //----- VAOL (V**AOL)
                    Tab1SourceHost = VAOL_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += VAOL_ID;
                    }
                    break;

                // Likewise, VYAHOO_HS is distinct from YAHOO_HS further down, and each has its own
                // host and ID constants.
                case VYAHOO_HS:     //----- VYAHOO (V**YAHOO)
                    Tab1SourceHost = VYAHOO_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += VYAHOO_ID;
                    }
                    break;

                case "VIDEOTRON(Videotron, 加)":  //----- VIDEOTRON(Videotron, 加)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += VIDEOTRON_ID;
                    }
                    Tab1SourceHost = VIDEOTRON_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "VIRGIN(Virgin Media)":    //---- VIRGIN(Virgin Media)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += VIRGIN_ID;
                    }
                    Tab1SourceHost = VIRGIN_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "WANADOO(France)":     //---- WANADOO(France)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += WANADOO_ID;
                    }
                    Tab1SourceHost = WANADOO_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // The parentheses in this label are full-width characters. A label typed with
                // ASCII parentheses would not reach this case.
                case "Web.de（ドイツ）":      //---- Web.de（ドイツ）
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += WEB_DE_ID;
                    }
                    Tab1SourceHost = WEB_DE_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case "WINDSTREAM(Windstream Communications)":   //---- WINDSTREAM(Windstream Communications)
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += WINDSTREAM_ID;
                    }
                    Tab1SourceHost = WINDSTREAM_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                // This label pairs with VYAHOO_HS above: different constants, same completion rule
                // and shared port.
                case YAHOO_HS:      //----- Yahoo!
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += YAHOO_ID;
                    }
                    Tab1SourceHost = YAHOO_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case YANDEX_HS:     //----- YANDEX
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += YANDEX_ID;
                    }
                    Tab1SourceHost = YANDEX_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    break;

                case YEAH_HS:       //----- YEAH
                    Tab1SourceHost = YEAH_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += YEAH_ID;
                    }
                    break;

                // This is the last case. Nothing follows the switch, so the method's only effects
                // are the writes through the three ref parameters. It returns nothing to tell the
                // caller whether any label matched.
                case ZOHO_HS:       //----- Z**HO
                    Tab1SourceHost = ZOHO_HOST;
                    Tab1SourcePort = IMAP_PORT;
                    if (Tab1SourceEmail.LastIndexOf(at) == 0)
                    {               //----- 先頭に@
                        Tab1SourceEmail += ZOHO_ID;
                    }
                    break;
            }
        }
    }
}
