/*
 * Builds a base file name for one exported message from its subject, sender and delivery date,
 * laid out by a numbered naming scheme. Subject and sender text come from the MailMessage, while
 * the date parts come from the MapiMessage DeliveryTime, with the MailMessage Date used instead if
 * reading DeliveryTime throws. Each of the three gathering steps has its own try/catch that logs
 * through LogDll and moves on, so one unreadable field leaves its part empty without stopping the
 * others. The joined string is trimmed and scrubbed once more before it is returned.
 */
using System;


namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {

        /// <summary>
        /// SelectedNamingCon picks a layout from 0 to 10, and any other value leaves the result
        /// empty. iFileNo is read only by scheme 10, but both messages are still read for every
        /// scheme.
        /// </summary>
        public string GetSavingName(Aspose.Email.Mapi.MapiMessage mapiMessage,Aspose.Email.MailMessage mailMessages, int iFileNo,int SelectedNamingCon)
        { 
            string sTime = string.Empty;
            string sSubjectT = string.Empty;
            string sFromNameT = string.Empty;
            string sTimeDay = string.Empty;
            string sTimeMonth = string.Empty;
            string sTimeYear = string.Empty;
            string sTimeHour = string.Empty;
            string sTimeMinute = string.Empty;
            string sTimeSecond = string.Empty;


            //Code for replacing invalid characters from Subject.
            try
            {

                // If Subject is null, ToString throws. The catch below then logs it and the
                // subject part stays empty.
                if (mailMessages.Subject.ToString().Length > 0)
                {
                    sSubjectT = mailMessages.Subject.ToString();
                    sSubjectT.Trim();
                    // Each Replace turns one character that file names commonly reject into a
                    // space: double quote, asterisk, slash, colon, less-than, greater-than,
                    // backslash, question mark and pipe. The period is also replaced, so no dot
                    // survives from the subject. For example, 'Re: v1.2?' becomes 'Re  v1 2 '.
                    sSubjectT = sSubjectT.Replace((char)34, (char)32);
                    sSubjectT = sSubjectT.Replace((char)42, (char)32);
                    sSubjectT = sSubjectT.Replace((char)47, (char)32);
                    sSubjectT = sSubjectT.Replace((char)58, (char)32);
                    sSubjectT = sSubjectT.Replace((char)60, (char)32);
                    sSubjectT = sSubjectT.Replace((char)62, (char)32);
                    sSubjectT = sSubjectT.Replace((char)92, (char)32);
                    sSubjectT = sSubjectT.Replace((char)63, (char)32);
                    sSubjectT = sSubjectT.Replace((char)124, (char)32);
                    sSubjectT = sSubjectT.Replace((char)46, (char)32);
                }
            }
            catch (Exception ex)
            {
                string sErrInfo = string.Format("Error Raised in getting Subject in Saving Name{0}", ex);
                bool bNoErrLogSubj = LogDll.WriteErrorLog("#=========================================================================" + Environment.NewLine + sErrInfo + Environment.NewLine + "#=========================================================================");
            }


            //Code for replacing invalid characters from FromName
            try
            {
                // The From text gets the same scrubbing as the subject. A null From ends in the
                // catch and leaves the sender part empty.
                if (mailMessages.From.ToString().Length > 0)
                {
                    sFromNameT = mailMessages.From.ToString();
                    string sFromNameT1 = sFromNameT.Trim();
                    sFromNameT = sFromNameT.Replace((char)34, (char)32);
                    sFromNameT = sFromNameT.Replace((char)42, (char)32);
                    sFromNameT = sFromNameT.Replace((char)47, (char)32);
                    sFromNameT = sFromNameT.Replace((char)58, (char)32);
                    sFromNameT = sFromNameT.Replace((char)60, (char)32);
                    sFromNameT = sFromNameT.Replace((char)62, (char)32);
                    sFromNameT = sFromNameT.Replace((char)92, (char)32);
                    sFromNameT = sFromNameT.Replace((char)63, (char)32);
                    sFromNameT = sFromNameT.Replace((char)124, (char)32);
                    sFromNameT = sFromNameT.Replace((char)46, (char)32);
                }
            }
            catch (Exception ex)
            {
                string sErrInfo = string.Format("Error Raised in getting FromName in Saving Name {0}", ex);
                bool bNoErrLogFrom = LogDll.WriteErrorLog("#=========================================================================" + Environment.NewLine + sErrInfo + Environment.NewLine + "#=========================================================================");
            }


            //Code for getting DeliveryTime.
            try
            {

                // Each date part is read from DeliveryTime on its own and padded to two digits. So
                // 5 March 2021 09:07:03 yields '05', '03', '2021', '09', '07' and '03'.
                sTimeDay = mapiMessage.DeliveryTime.Day.ToString();

                //Inserting '0'(Zero) if Day is in single digit.
                if (sTimeDay.Length == 1)
                {
                    sTimeDay = sTimeDay.Insert(0, "0");
                }

                sTimeMonth = mapiMessage.DeliveryTime.Month.ToString();
                //Inserting '0'(Zero) if Month is in single digit.
                if (sTimeMonth.Length == 1)
                {
                    sTimeMonth = sTimeMonth.Insert(0, "0");
                }
                sTimeYear = mapiMessage.DeliveryTime.Year.ToString();
               
                //Inserting '0'(Zero) if Year is in two or three digit.
                if (sTimeYear.Length == 2)
                {

                    sTimeYear = sTimeYear.Insert(0, "0");
                }
                else
                    if ((sTimeYear.Length == 3))
                {
                    sTimeYear = sTimeYear.Insert(1, "0");
                }
                else
                        if (sTimeYear.Length == 4)
                {
                    sTimeYear = sTimeYear;
                }

               
                sTimeHour = mapiMessage.DeliveryTime.Hour.ToString();
                //Inserting '0'(Zero) if Hour is in single digit.
                if (sTimeHour.Length == 1)
                {
                    sTimeHour = sTimeHour.Insert(0, "0");
                }
                sTimeMinute = mapiMessage.DeliveryTime.Minute.ToString();
                //Inserting '0'(Zero) if Minute is in single digit.
                if (sTimeMinute.Length == 1)
                {
                    sTimeMinute = sTimeMinute.Insert(0, "0");
                }
                sTimeSecond = mapiMessage.DeliveryTime.Second.ToString();
                //Inserting '0'(Zero) if Second is in single digit.
                if (sTimeSecond.Length == 1)
                {
                    sTimeSecond = sTimeSecond.Insert(0, "0");
                }
            }
            catch (Exception ex)
            {

                string sErrInfo = string.Format("Error Raised in getting DeliveryTime from MapiMessage{0}", ex);
                // This fallback runs when any DeliveryTime read throws. All six parts are
                // overwritten from the MailMessage Date, even those already set before the
                // failure. No padding is applied here, so day 5 gives '5' rather than '05'.
                sTimeDay = mailMessages.Date.Day.ToString();
                sTimeMonth = mailMessages.Date.Month.ToString();
                sTimeYear = mailMessages.Date.Year.ToString();
                sTimeHour = mailMessages.Date.Hour.ToString();
                sTimeMinute = mailMessages.Date.Minute.ToString();
                sTimeSecond = mailMessages.Date.Second.ToString();
                bool bNoErrLogTime = LogDll.WriteErrorLog("#=========================================================================" + Environment.NewLine + sErrInfo + Environment.NewLine + "#=========================================================================");
            }

            // The schemes differ only in part order and date order. '@' separates subject, sender
            // and date, and '-' separates the date fields. With subject 'Re  plan', sender 'Ann'
            // and the date above, scheme 1 gives 'Re  plan@Ann@2021-03-05'.
            if (SelectedNamingCon == 0)
            {
                sTime = sSubjectT + "@" + sFromNameT+ "@" + sTimeDay+  "-" + sTimeMonth + "-" + sTimeYear;
            }
            else if (SelectedNamingCon == 1)
            {
                sTime = sSubjectT + "@" + sFromNameT + "@" + sTimeYear+  "-" + sTimeMonth + "-" + sTimeDay;
            }
            else if (SelectedNamingCon == 2)
            {
                sTime = sSubjectT + "@" + sFromNameT +  "@" + sTimeDay + "-" + sTimeMonth + "-" + sTimeYear;
            }
            else if (SelectedNamingCon == 3)
            {
                sTime = sSubjectT + "@" + sFromNameT + "@" + sTimeYear + "-" + sTimeMonth + "-" + sTimeDay;
            }
            else if (SelectedNamingCon == 4)
            {
                // Schemes 4 and 5 put the sender first and the subject last, with the date between
                // them.
                sTime = sFromNameT +  "@" + sTimeDay + "-" + sTimeMonth + "-" + sTimeYear + "@" + sSubjectT;
            }
            else if (SelectedNamingCon == 5)
            {
                sTime = sFromNameT + "@" +  sTimeYear + "-" + sTimeMonth + "-" + sTimeDay + "@" + sSubjectT;
            }
            else if (SelectedNamingCon == 6)
            {
                sTime = sTimeDay + "-" + sTimeMonth + "-" + sTimeYear + "@" + sSubjectT + "@" + sFromNameT;
            }
            else if (SelectedNamingCon == 7)
            {
                sTime = sTimeYear + "-" + sTimeMonth + "-" + sTimeDay + "@" + sSubjectT + "@" + sFromNameT;
            }
            else if (SelectedNamingCon == 8)
            {
                // Only schemes 8 and 9 add the time of day, as a second dash-separated group. For
                // the same inputs, scheme 8 gives '05-03-2021@09-07-03@Re  plan@Ann'.
                sTime = sTimeDay + "-" + sTimeMonth + "-" + sTimeYear + "@" + sTimeHour + "-" + sTimeMinute + "-" + sTimeSecond+ "@" + sSubjectT + "@" + sFromNameT;
            }
            else if (SelectedNamingCon == 9)
            {
                sTime = sTimeYear+ "-" + sTimeMonth + "-" + sTimeDay + "@" + sTimeHour + "-" + sTimeMinute + "-" + sTimeSecond + "@" + sSubjectT + "@" + sFromNameT ;
            }
            else if (SelectedNamingCon == 10)
            {
                // Scheme 10 uses only the caller's running number and ignores the subject, sender
                // and date gathered above.
                sTime = iFileNo.ToString();
            }

            // Trim removes only outer whitespace, such as the trailing space left when a subject
            // ends in '?'. Inner runs of spaces from replaced characters stay as they are.
            sTime = sTime.Trim();
            // This second pass scrubs the joined string. '@' and '-' are not among the replaced
            // characters, so the separators survive.
            sTime = sTime.Replace((char)34, (char)32);
            sTime = sTime.Replace((char)42, (char)32);
            sTime = sTime.Replace((char)47, (char)32);
            sTime = sTime.Replace((char)58, (char)32);
            sTime = sTime.Replace((char)60, (char)32);
            sTime = sTime.Replace((char)62, (char)32);
            sTime = sTime.Replace((char)92, (char)32);
            sTime = sTime.Replace((char)63, (char)32);
            sTime = sTime.Replace((char)124, (char)32);
            sTime = sTime.Replace((char)46, (char)32);

            // No extension is appended and no length limit is applied. An unrecognised scheme
            // number yields an empty string.
            return sTime;
        }

    }
}
