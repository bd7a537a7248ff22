/*
 * Decides whether a parsed mail message passes a set of optional filters. CheckMessageSave runs up
 * to eight independent checks: day range, sender, To, subject, Cc, Bcc, body and size. Each check
 * is switched on by its own boolean flag, and the method counts how many checks are enabled and
 * how many of them pass. The To, Cc, Bcc and body checks read pattern lists held on the
 * AttachmentExporter instance (ToList, CcList, BccList, BodyList, BodyListSource), so those lists
 * must be filled before the call. Each check runs in its own try block, so an exception inside one
 * check only makes that check fail while the rest still run.
 */
using Aspose.Email;
using System;
using System.IO;


namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Returns true when no filter flag is set, or when every enabled filter passes; one
        /// failing enabled filter gives false. T3C11 enables the day range nsDate1 to nsDate2, and
        /// T3C12 the sender match against strFromCtrl. T3C13, T3C15 and T3C16 enable the To, Cc and
        /// Bcc list matches, and T3C14 the subject match against strSubCtrl. T3C17 enables the body
        /// match, and T3C18 the size limit given by dTab3Check1SizeCheckDouble in the unit chosen
        /// by iTab3Check1SizeCheckType.
        /// </summary>
        public bool CheckMessageSave(MailMessage mailMessage, bool T3C11, DateTime nsDate1,DateTime nsDate2, bool T3C12, string strFromCtrl, bool T3C13, bool T3C14, bool T3C15, bool T3C16, bool T3C17, bool T3C18, string strSubCtrl, double dTab3Check1SizeCheckDouble, int iTab3Check1SizeCheckType)
        {
            // Concatenating with an empty string turns a null property into an empty string and
            // otherwise uses the value's string form, so the later Length checks never see null.
            string strCurrentMessageFrom = mailMessage.From + "";
            string strCurrentMessageTo = mailMessage.To + "";

            string strCurrentMessageSubject = mailMessage.Subject + "";
            DateTime dtCurrentMessageDate = mailMessage.Date;

            string strMessageSub = mailMessage.Subject + "";
            string strMessageFrom = "";

            try
            {
                // From and Date are read again inside try blocks; if a read throws, the exception
                // is swallowed and the value already held is kept.
                strMessageFrom = mailMessage.From + "";

            }
            catch
            { }
            try
            {
                dtCurrentMessageDate = mailMessage.Date;

            }
            catch
            { }


            DateTime dtMessage = dtCurrentMessageDate;
            if (dtCurrentMessageDate.ToString() != ResourceTable.Literals.Get(19926))
            {
                dtMessage = dtCurrentMessageDate;
            }
            else
            {
                dtMessage = dtCurrentMessageDate;
            }

            // iAvailability counts enabled filters and iCount counts enabled filters that passed.
            // Each block adds at most one to each counter, so iCount never exceeds iAvailability.
            // Each block adds to iAvailability before any work that could throw, so a check that
            // throws counts as enabled but failed.
            int iAvailability = 0;
            int iCount = 0;

            // This outer try wraps all checks, but each check also has its own catch, so one
            // failing check does not skip the checks after it.
            try
            {
                try
                {

                    if (T3C11 == true)
                    {
                        iAvailability = iAvailability + 1;
                        // Both bounds and the message date are cut to midnight, so only calendar
                        // days are compared; the range includes nsDate1's day and excludes
                        // nsDate2's. For nsDate1 = 1 March and nsDate2 = 5 March, a message dated
                        // 4 March 23:00 passes but one dated 5 March 08:00 fails.
                        DateTime Date1 = new DateTime(nsDate1.Year, nsDate1.Month, nsDate1.Day);
                        DateTime NSDate = new DateTime(dtMessage.Year, dtMessage.Month, dtMessage.Day);
                        if (DateTime.Compare(NSDate, Date1) >= 0)
                        {
                            DateTime Date2 = new DateTime(nsDate2.Year, nsDate2.Month, nsDate2.Day);
                            if (DateTime.Compare(NSDate, Date2) < 0)
                            {
                                iCount = iCount + 1;
                            }
                        }
                    }

                }
                catch
                { }
                try
                {
                    if (T3C12 == true)
                    {
                        // Because the filter is counted as enabled before the sender is examined,
                        // a message with an empty sender makes the overall result false.
                        iAvailability = iAvailability + 1;

                        if (strMessageFrom.Length > 0)
                        {

                            string strTempToCk = strMessageFrom.Trim();
                            // Each listed character code in the sender text is replaced with code
                            // 45 before matching, so those characters compare equal to character
                            // 45 in strFromCtrl.
                            strMessageFrom = strMessageFrom.Replace(((Char)65446), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65376), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65413), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)8211), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65282), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65331), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65446), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65416), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65288), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65369), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)65528), ((Char)45));
                            strMessageFrom = strMessageFrom.Replace(((Char)8722), ((Char)45));
                        }

                        // The sender passes only if both strings are non-empty and the lower-cased
                        // filter text occurs anywhere in the lower-cased sender; for example,
                        // filter "Smith" matches sender text "j.smith". An empty strFromCtrl makes
                        // the check fail, and a null one throws on Length and is caught, which
                        // also fails it.
                        string strFromCheck = strFromCtrl;
                        if (strMessageFrom.Length > 0)
                        {
                            if (strFromCheck.Length > 0)
                            {
                                if (strMessageFrom.ToLower().IndexOf(strFromCheck.ToLower()) != -1)
                                {
                                    iCount = iCount + 1;
                                }
                            }
                        }
                    }
                }
                catch
                { }
                try
                {
                    if (T3C13 == true)
                    {
                        iAvailability = iAvailability + 1;
                        int iFoundTo = 0;
                        MailAddressCollection mailAddressCollection = new MailAddressCollection();
                        mailAddressCollection = mailMessage.To;

                        // Every ToList entry is compared against every To address, and one
                        // case-insensitive substring hit on any pair is enough. With an empty
                        // ToList nothing can match and the check fails. An empty-string entry
                        // matches any address, because IndexOf of an empty string returns 0.
                        foreach (string strToListCurrent in ToList)
                        {
                            foreach (MailAddress mailToCurrent in mailAddressCollection)
                            {
                                string strToMessage = mailToCurrent + "";
                                if (strToMessage.Length > 0)
                                {

                                    string strTempToCk = strToMessage.Trim();
                                    // Addresses get the same character replacement as the sender
                                    // before they are searched.
                                    strToMessage = strToMessage.Replace(((Char)65446), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65376), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65413), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)8211), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65282), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65331), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65446), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65416), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65288), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65369), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65528), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)8722), ((Char)45));
                                }
                                // The ToList entry is searched for inside the address text, not
                                // the other way round. A hit only sets the flag, and the loops
                                // keep running, so the result records only whether at least one
                                // pair matched.
                                if (strToMessage.IndexOf(strToListCurrent, StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    iFoundTo = 1;
                                }
                            }
                        }

                        if (iFoundTo == 1)
                        {
                            iCount = iCount + 1;
                        }
                    }

                }
                catch
                { }
                try
                {
                    if (T3C14 == true)
                    {
                        iAvailability = iAvailability + 1;

                        // The subject gets the same character replacement as the sender; the
                        // modified subject is used only by this check.
                        if (strCurrentMessageSubject.Length > 0)
                        {

                            string strTempToCk = strCurrentMessageSubject.Trim();
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65446), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65376), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65413), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)8211), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65282), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65331), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65446), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65416), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65288), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65369), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)65528), ((Char)45));
                            strCurrentMessageSubject = strCurrentMessageSubject.Replace(((Char)8722), ((Char)45));
                        }

                        // Matching mirrors the sender check: a lower-cased substring search that
                        // fails when either string is empty and throws, then fails, when
                        // strSubCtrl is null.
                        string strSubCheck = strSubCtrl;
                        if (strCurrentMessageSubject.Length > 0)
                        {
                            if (strSubCheck.Length > 0)
                            {
                                if (strCurrentMessageSubject.ToLower().IndexOf(strSubCheck.ToLower()) != -1)
                                {
                                    iCount = iCount + 1;
                                }
                            }
                        }
                    }
                }
                catch
                { }

                try
                {
                    if (T3C15 == true)
                    {
                        iAvailability = iAvailability + 1;
                        int iFoundTo = 0;
                        MailAddressCollection mailAddressCollection = new MailAddressCollection();
                        mailAddressCollection = mailMessage.CC;
                        // This check is the same pairwise match as the To check, using CcList
                        // against the message's CC addresses; an empty CcList means the check
                        // fails.
                        foreach (string strToListCurrent in CcList)
                        {
                            foreach (MailAddress mailToCurrent in mailAddressCollection)
                            {
                                string strToMessage = mailToCurrent + "";
                                if (strToMessage.Length > 0)
                                {

                                    string strTempToCk = strToMessage.Trim();
                                    strToMessage = strToMessage.Replace(((Char)65446), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65376), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65413), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)8211), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65282), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65331), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65446), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65416), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65288), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65369), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65528), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)8722), ((Char)45));
                                }
                                if (strToMessage.IndexOf(strToListCurrent, StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    iFoundTo = 1;
                                }
                            }
                        }

                        if (iFoundTo == 1)
                        {
                            iCount = iCount + 1;
                        }
                    }
                }
                catch
                { }
                try
                {
                    if (T3C16 == true)
                    {
                        iAvailability = iAvailability + 1;
                        int iFoundTo = 0;
                        MailAddressCollection mailAddressCollection = new MailAddressCollection();
                        mailAddressCollection = mailMessage.Bcc;
                        // This check is the same pairwise match as the To check, using BccList
                        // against the message's Bcc addresses; an empty BccList means the check
                        // fails.
                        foreach (string strToListCurrent in BccList)
                        {
                            foreach (MailAddress mailToCurrent in mailAddressCollection)
                            {
                                string strToMessage = mailToCurrent + "";
                                if (strToMessage.Length > 0)
                                {

                                    string strTempToCk = strToMessage.Trim();
                                    strToMessage = strToMessage.Replace(((Char)65446), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65376), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65413), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)8211), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65282), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65331), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65446), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65416), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65288), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65369), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)65528), ((Char)45));
                                    strToMessage = strToMessage.Replace(((Char)8722), ((Char)45));
                                }
                                if (strToMessage.IndexOf(strToListCurrent, StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    iFoundTo = 1;
                                }
                            }
                        }

                        if (iFoundTo == 1)
                        {
                            iCount = iCount + 1;
                        }
                    }
                }
                catch
                { }
                try
                {
                    if (T3C17 == true)
                    {
                        iAvailability = iAvailability + 1;
                        int iFound = 0;

                        // The loops below read BodyList and BodyListSource as they stand after
                        // this call, not mailMessage.Body directly.
                        bool bAddressCheck = GetEmailFromMessageBody(mailMessage.Body);

                        // The body check passes when any BodyListSource entry occurs, ignoring
                        // case, inside any BodyList entry; if either list is empty, it fails.
                        foreach (string BodyListSourceValue in BodyListSource)
                        {
                            foreach (string BodyListValue in BodyList)
                            {
                                if (BodyListValue.IndexOf(BodyListSourceValue, StringComparison.CurrentCultureIgnoreCase) != -1)
                                {
                                    iFound = 1;
                                }
                            }
                        }

                        if (iFound == 1)
                        {
                            iCount = iCount + 1;
                        }
                    }
                }
                catch
                { }

                try
                {
                    if (T3C18 == true)
                    {
                        iAvailability = iAvailability + 1;
                        int iFileSize = 0;

                        // The size measured is that of the whole message serialized as EML into
                        // memory, not the size of any source file.
                        MemoryStream memoryStreamCheckSize = new MemoryStream();
                        mailMessage.Save(memoryStreamCheckSize, SaveOptions.DefaultEml);
                        long lMessageSize = memoryStreamCheckSize.Length;
                        double f3 = dTab3Check1SizeCheckDouble;
                        // Type 1 scales the limit by 1000 and type 2 by 1000 × 1000; any other
                        // type leaves it in bytes. For example, 2.5 with type 1 gives 2500, so a
                        // 2400-byte message passes and a 2500-byte one fails, because the
                        // comparison is strict.
                        if (iTab3Check1SizeCheckType == 1)
                        {
                            f3 = f3 * 1000;
                        }
                        if (iTab3Check1SizeCheckType == 2)
                        {
                            f3 = f3 * 1000 * 1000;
                        }
                        // Convert.ToInt64 rounds to the nearest whole number, with halves going to
                        // even. A limit too large for Int64 throws OverflowException, which is
                        // caught and leaves the size check failed.
                        Int64 iTab3Check1SizeCheck = Convert.ToInt64(f3);

                        if (lMessageSize < iTab3Check1SizeCheck)
                        {
                            iFileSize = 1;
                        }

                        if (iFileSize == 1)
                        {
                            iCount = iCount + 1;
                        }
                    }
                }
                catch
                { }
            }
            catch
            { }
            // With no filter enabled, every message is accepted. Otherwise, because iCount never
            // exceeds iAvailability, equality means every enabled filter passed.
            if (iAvailability == 0)
            {
                return true;
            }
            else if (iCount > 0 && iAvailability == iCount)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
