/*
 * Turns an Aspose MapiCalendar into one quoted, comma-separated text row, splits pipe-delimited
 * address strings into the class's To, Cc, Bcc and body-source lists, pulls angle-bracketed
 * addresses out of body text into BodyList, and locates a Thunderbird ImapMail folder under the
 * user's Personal folder. Each list-filling method clears its list first, so every call replaces
 * what an earlier call stored. The CSV builder swallows failures silently, while the other methods
 * log the exception through LogDll and return a fallback value or leave the list partly filled.
 */
using Aspose.Email.Mapi;
using System;
using System.IO;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Each field is read in its own try block, so a property that throws writes an empty
        /// quoted pair instead of ending the row, and the column count stays fixed. The row is:
        /// subject, start, end, all-day, reminder flag, reminder file, two empty columns, billing,
        /// first category, location, mileage; every field is followed by a comma, so the row ends
        /// with one.
        /// </summary>
        public string GetCalendarCSVString(MapiCalendar mapiMessageItem)
        {
            string str = string.Empty;
            try
            {
                char ch = '"';
                char chFieldSeparator = ',';
                try
                {
                    str = str + ch + mapiMessageItem.Subject + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    // The DateTime is turned into text by string concatenation, which uses its
                    // default ToString and therefore the current culture's date format.
                    DateTime dt = Convert.ToDateTime(mapiMessageItem.StartDate);
                    str = str + ch + dt + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    DateTime dt = Convert.ToDateTime(mapiMessageItem.EndDate);
                    str = str + ch + dt + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    // Concatenating a bool writes "True" or "False", unlike the reminder column
                    // below, which writes "Yes" or "No".
                    bool allday = mapiMessageItem.IsAllDay;
                    str = str + ch + allday + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    if (mapiMessageItem.ReminderSet)
                    {
                        str = str + ch + "Yes" + ch + chFieldSeparator;
                    }
                    else
                    {
                        str = str + ch + "No" + ch + chFieldSeparator;
                    }
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    string reminder = mapiMessageItem.ReminderFileParameter;
                    str = str + ch + reminder + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                // These two bare separators create two empty, unquoted columns between the
                // reminder file and billing.
                str = str + chFieldSeparator;
                str = str + chFieldSeparator;
                try
                {
                    string billing = mapiMessageItem.Billing;
                    str = str + ch + billing + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    string[] category = mapiMessageItem.Categories;
                    // Only the first category is written; an empty array or a null Categories
                    // throws here and the catch writes "" instead.
                    str = str + ch + category[0] + ch + chFieldSeparator;

                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    string location = mapiMessageItem.Location;
                    str = str + ch + location + ch + chFieldSeparator;
                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
                try
                {
                    string mileage = mapiMessageItem.Mileage;
                    str = str + ch + mileage + ch + chFieldSeparator;

                }
                catch
                {
                    str = str + ch + ch + chFieldSeparator;
                }
            }
            catch
            {

            }
            // The outer catch is empty, so a failure outside the field blocks returns the row
            // built so far.
            return str;
        }

        /// <summary>
        /// Splits from the right: each pass takes the text after the last '|', adds it, cuts the
        /// string at that '|', and searches again, so entries come out reversed. For "a|b|c",
        /// ToList becomes "c", "b", "a"; for "a||b" it becomes "b", "", "a". A null argument throws
        /// at LastIndexOf after the Clear, leaving ToList empty and the error logged.
        /// </summary>
        public void ToEmailAddress(string str)
        {
            try
            {
                ToList.Clear();
                string str1 = str;
                int No = 0;

                No = str1.LastIndexOf("|");
                while (No != -1)
                {


                    // When '|' is the last character, the length is zero and an empty entry is
                    // added.
                    string str3 = str1.Substring(No + 1, str1.Length - (No + 1));

                    ToList.Add(str3);

                    str1 = str1.Remove(No);

                    No = str1.LastIndexOf("|");
                }




                // Adds the text before the first '|', or the whole string when there is none, so
                // an empty input still yields one "" entry.
                ToList.Add(str1);


            }
            catch (Exception ex)
            {
                string strOutput = string.Format("Error: \nStack Trace : {0}", ex);
                bool Validate = LogDll.WriteErrorLog("In :" + "MacMBoxExport >> ToEmailaddress" + "\n" + strOutput + "\n\n");
            }



        }



        /// <summary>
        /// Same right-to-left '|' split as ToEmailAddress, filling CcList in reverse order and
        /// always ending with the leftmost segment.
        /// </summary>
        public void CcEmailAddress(string str)
        {
            try
            {
                CcList.Clear();
                string str1 = str;

                int No = str1.LastIndexOf("|");
                while (No != -1)
                {


                    string str3 = str1.Substring(No + 1, str1.Length - (No + 1));

                    CcList.Add(str3);

                    str1 = str1.Remove(No);

                    No = str1.LastIndexOf("|");
                }


                CcList.Add(str1);


            }
            catch (Exception ex)
            {
                string strOutput = string.Format("Error: \nStack Trace : {0}", ex);
                LogDll.WriteErrorLog("In :" + "MacMBoxExport >> CcEmailAddress" + "\n" + strOutput + "\n\n");
            }



        }

        /// <summary>
        /// Same right-to-left '|' split, filling BodyListSource, which is separate from the
        /// BodyList filled by GetEmailFromMessageBody.
        /// </summary>
        public void BodyEmailAddress(string str)
        {
            try
            {

                BodyListSource.Clear();
                string str1 = str;

                int No = str1.LastIndexOf("|");
                while (No != -1)
                {


                    string str3 = str1.Substring(No + 1, str1.Length - (No + 1));

                    BodyListSource.Add(str3);

                    str1 = str1.Remove(No);

                    No = str1.LastIndexOf("|");
                }




                BodyListSource.Add(str1);


            }
            catch (Exception ex)
            {
                string strOutput = string.Format("Error: \nStack Trace : {0}", ex);
                bool Validate = LogDll.WriteErrorLog("In :" + "MacMBoxExport >> BodyEmailAddress" + "\n" + strOutput + "\n\n");
            }



        }

        /// <summary>
        /// Same right-to-left '|' split, filling BccList.
        /// </summary>
        public void BccEmailAddress(string str)
        {
            try
            {
                BccList.Clear();
                string str1 = str;

                int No = str1.LastIndexOf("|");
                while (No != -1)
                {


                    string str3 = str1.Substring(No + 1, str1.Length - (No + 1));

                    BccList.Add(str3);

                    str1 = str1.Remove(No);

                    No = str1.LastIndexOf("|");
                }




                BccList.Add(str1);


            }
            catch (Exception ex)
            {
                string strOutput = string.Format("Error: \nStack Trace : {0}", ex);
                LogDll.WriteErrorLog("In :" + "MacMBoxExport >> BodyEmailAddress" + "\n" + strOutput + "\n\n");
            }



        }
        public bool GetEmailFromMessageBody(string body)
        {
            try
            {
                int nIndex = 0;

                BodyList.Clear();
                // Each pass takes the text between the next '<' and its '>', kept when it holds
                // an '@'. The loop stops when no further '<' exists, and any exception is logged
                // and reported as false.
                while (true)
                {
                    int newfrom = body.IndexOf("<", nIndex);
                    if (newfrom == -1)
                    {
                        break;

                    }
                    // If a '<' has no later '>', intTo is -1, the Substring length goes negative
                    // and throws, and the catch returns false even if addresses were already added
                    // to BodyList.
                    int intTo = body.IndexOf(">", newfrom);
                    // The next search starts at this '>'. For "x <a@b> y <c>", the first pass
                    // takes indexes 2 to 6 and keeps "a@b"; the second finds '<' at 10 and '>' at
                    // 12 and drops "c" for lacking '@'.
                    nIndex = intTo;
                    string strEmail;

                    strEmail = body.Substring(newfrom + 1, intTo - newfrom - 1);
                    // Removes Environment.NewLine and then any remaining "\n", so an address split
                    // across lines is joined back into one string.
                    strEmail = strEmail.Replace(Environment.NewLine, "");
                    strEmail = strEmail.Replace("\n", "");



                    if (strEmail.Contains("@"))
                    {
                        BodyList.Add(strEmail);
                    }
                }

                // The result only says whether BodyList is non-empty; duplicates are kept as
                // found.
                if (BodyList.Count > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                string strOutput = string.Format("Error: \nStack Trace : {0}", ex);
                bool Validate = LogDll.WriteErrorLog("In :" + "MacMBoxExport >> GetEmailFormMessageBody" + "\n" + strOutput + "\n\n");
                return false;
            }
        }

        public string FindThunderbirdPath()
        {
            // "\\" is the result whenever no profile folder is found or an exception reaches the
            // outer catch.
            string strPath = "\\";
            try
            {
                string ThunderBirdPath;
                string profileName = string.Empty;
                string strRoot = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                string dirAppData = strRoot;
                ThunderBirdPath = strRoot + "\\Library\\Thunderbird";

                try
                {
                    // profiles.ini is read from the Personal folder itself, not from the
                    // Thunderbird folder; the second line is taken as the profile path after
                    // removing "Path=".
                    dirAppData += "\\profiles.ini";

                    using (StreamReader sr = new StreamReader(dirAppData))
                    {
                        string strFirst = sr.ReadLine();
                        profileName = sr.ReadLine();
                        // With fewer than two lines, ReadLine gives null, so profileName becomes
                        // null and Replace throws into the empty catch; the later Length check
                        // then throws into the outer catch, which returns "\\". A missing file
                        // leaves profileName empty instead.
                        profileName = profileName.Replace("Path=", "");
                    }
                } catch
                {

                }

                DirectoryInfo Db = new DirectoryInfo(ThunderBirdPath + "\\Profiles");
                String ItemText= String.Empty;
                // With an empty profileName this only tests the Profiles folder itself, so the
                // Length check is what rejects an empty name.
                if (System.IO.Directory.Exists(ThunderBirdPath + "\\Profiles\\" + profileName))
                { 
                    if(profileName.Length > 0)
                    {
                        ItemText = ThunderBirdPath + "\\Profiles\\" + profileName;
                    }
                }

                if (ItemText.Length == 0)
                {
                    // Fallback when profiles.ini gave no usable profile. This scans the folders
                    // under Profiles and takes the first name ending in "default". Enumeration
                    // order is not defined, so with several matches the choice is arbitrary. If
                    // the Profiles folder is missing, this throws
                    // and the outer catch returns "\\".
                    foreach (var item in Db.EnumerateDirectories())
                    {
                        if (item.Name.EndsWith("default"))
                        {
                            ItemText = item.FullName;
                            break;
                        }
                    }
                }
                if (ItemText.Length > 0)
                {
                    // "\\ImapMail" is appended without checking that the folder exists.
                    ItemText = ItemText + "\\ImapMail";
                    strPath = ItemText;
                }
                return strPath;
            }
            catch (Exception ex)
            {
                string strOutput = string.Format("Error: \nStack Trace : {0}", ex);
                LogDll.WriteErrorLog("In :" + "MacMBoxExport >> UserDefulineFormWorkTypes" + "\n" + strOutput + "\n\n");

                return strPath;
            }
        }
    }
}
