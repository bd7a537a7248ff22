/*
 * Handles the authorization button for the two destination choices, the end-date pop-ups and two
 * sidebar buttons that switch tabs. Authorization depends on which item Tab2Combo shows: one
 * branch calls DropBoxImplDll and checks ConstantsDll.DAccessCode, and the other resolves a
 * profile from AuthCombo, calls GoogleDriveAPIV3Dll.GetAuth and renames token files. Token files
 * sit in one directory under the user's home folder. A file without "___" in its name is the
 * active token, and a file named "<profile>___<name>" is a token stored for that profile. The
 * three date handlers keep the EDate selection within the length of the chosen month and year.
 */
using System;
using System.IO;
using AppKit;
using Foundation;
using System.Collections.Generic;
using NReco.Csv;
using System.Linq.Expressions;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Each Action attribute binds a selector from the interface file to the partial method
        /// declared under it, and the bodies are implemented further down.
        /// </summary>
        [Action("DestPopupAuthClick:")]
        partial void DestPopupAuthClick(Foundation.NSObject sender);

        [Action("EMonthClick:")]
        partial void EMonthClick(Foundation.NSObject sender);

        [Action("EYearClick:")]
        partial void EYearClick(Foundation.NSObject sender);

        [Action("EDateClick:")]
        partial void EDateClick(Foundation.NSObject sender);

        [Action("FilterOptionsClick:")]
        partial void FilterOptionsClick(Foundation.NSObject sender);

        [Action("EmailBackupReportsClick:")]
        partial void EmailBackupReportsClick(Foundation.NSObject sender);

        partial void DestPopupAuthClick(Foundation.NSObject sender)
        {
            // The branch is chosen by the visible title of the selected destination item. If the
            // title matches neither constant, the method only brings the window forward.
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENEIGHTEEN)
            {
                DropBoxImplDll.GetDropBoxAuth();
                // The button is locked only once an access code other than the literal "none" has
                // been stored, so an abandoned authorization leaves the button enabled for another
                // try.
                if (ConstantsDll.DAccessCode != "none")
                {
                    bDropBoxAuth = true;
                    DestPopupAuth.Enabled = false;
                }
            }
            else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENSEVENTEEN)
            {
                try
                {
                    // bExistingProfile means the entered text matches a saved entry, and
                    // bNewProfile means no entries were saved yet. When both are false, the entry
                    // is typed text that matches no saved entry. These flags decide whether a
                    // stored token is restored before authorization and whether the profile is
                    // added to the list afterwards.
                    bool bExistingProfile = false;
                    string strProfile = "";
                    bool bNewProfile = false;
                    string strHome;
                    string strTokenDir;
                    // Saved profiles exist, so the profile comes from the typed text, or from the
                    // selection if nothing was typed.
                    if (AuthCombo.Count > 0)
                    {
                        if (AuthCombo.StringValue != null && AuthCombo.StringValue.Length > 0)
                        {
                            strProfile = AuthCombo.StringValue;
                            // A linear scan compares each item's string form with the typed text
                            // and stops at the first match. An item that throws is logged and
                            // skipped.
                            for (int i = 0; i < AuthCombo.Count; i++)
                            {
                                try
                                {
                                    if (AuthCombo.GetItemObject(i).ToString() == AuthCombo.StringValue)
                                    {
                                        bExistingProfile = true;
                                        break;
                                    }
                                }
                                catch (Exception e1)
                                {
                                    string strException = (string.Format(ConstantsDll.TWELVE, e1));
                                    LogDll.WriteErrorLog(" " + strException + " in VC.DPAC01");
                                }
                            }
                        }
                        else
                        {
                            // Nothing is typed and nothing is selected. The user is warned, the
                            // first item is selected for the next attempt, and the method returns
                            // before BringWindowFront.
                            if ((int)AuthCombo.SelectedIndex == -1)
                            {
                                new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    InformativeText = ConstantsDll.TENFIFTEEN,
                                    MessageText = ConstantsDll.TENSIXTEEN,
                                    Icon = NSImage.ImageNamed(NSImageName.Computer)
                                }.RunModal();
                                try
                                {
                                    AuthCombo.SelectItem(0);
                                }
                                catch (Exception e2)
                                {
                                    string strException = (string.Format(ConstantsDll.TWELVE, e2));
                                    LogDll.WriteErrorLog(" " + strException + " in VC.DPAC03");
                                }
                                return;
                            }
                            strProfile = AuthCombo.GetItemObject(AuthCombo.SelectedIndex).ToString();
                        }
                    }
                    else
                    {
                        // With an empty list, the typed text is always treated as a brand-new
                        // profile.
                        strProfile = AuthCombo.StringValue;
                        if (strProfile.Length <= 0)
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = "Please enter google drive profile email id.",
                                MessageText = "Enter profile",
                                Icon = NSImage.ImageNamed(NSImageName.Computer)
                            }.RunModal();
                            // The hint text is written into the field itself, and the early return
                            // skips both authorization and BringWindowFront.
                            AuthCombo.StringValue = "Enter google drive profile email id";
                            return;
                        }
                        bNewProfile = true;
                    }
                    strHome = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                    // The path is home folder, product root, product name and token folder, joined
                    // with ConstantsDll.TEN between them.
                    strTokenDir = strHome + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + ConstantsDll.TokFile;
                    if (Directory.Exists(strTokenDir))
                    {
                        IEnumerable<string> tokenFiles = Directory.EnumerateFiles(strTokenDir, "*.*", SearchOption.TopDirectoryOnly);
                        // Only a profile that matched a saved entry gets its stored token
                        // restored. New or unmatched profiles authorize from whatever unprefixed
                        // file is already there.
                        if (bExistingProfile)
                        {
                            foreach (string strFile in tokenFiles)
                            {
                                try
                                {
                                    string strName = new FileInfo(strFile).Name;
                                    // Example: the file "profileA___token" splits at the index of
                                    // "___" into "profileA" and "token". When "profileA" equals
                                    // strProfile, the file is renamed to "token" (removing iPos +
                                    // 3 characters). That makes it the active token GetAuth can
                                    // pick up.
                                    int iPos = strName.IndexOf("___");
                                    if (iPos != -1)
                                    {
                                        string strPart = strName.Substring(0, iPos);
                                        if (strPart == strProfile)
                                        {
                                            strPart = strName.Remove(0, iPos + 3);
                                            File.Move(strFile, strTokenDir + ConstantsDll.TEN + strPart);
                                            ConstantsDll.strSelectedGDProfile = strProfile;
                                            // Only the first file carrying this profile's prefix
                                            // is restored.
                                            break;
                                        }
                                    }
                                }
                                catch (Exception e3)
                                {
                                    string strException = (string.Format(ConstantsDll.TWELVE, e3));
                                    LogDll.WriteErrorLog(" " + strException + " in VC.DPAC04");
                                }
                            }
                        }
                    }
                    // The button is disabled through a block queued on the main thread instead of
                    // directly.
                    BeginInvokeOnMainThread(() =>
                    {
                        DisableAuthButton();
                    });
                    try
                    {
                        // A true result sets the flag and locks the button. A false result or an
                        // exception shows or logs the problem and queues EnableAuthButton so the
                        // user can retry.
                        if (GoogleDriveAPIV3Dll.GetAuth())
                        {
                            bGoogleDriveAuth = true;
                            DestPopupAuth.Enabled = false;
                            // Both branches add the profile to AuthCombo and clear the field, so a
                            // profile that already matched a saved entry is not added twice.
                            if (bNewProfile)
                            {
                                NSString strItem = new NSString(strProfile);
                                AuthCombo.Add(strItem);
                                AuthCombo.StringValue = "";
                            }
                            else if (!bExistingProfile)
                            {
                                try
                                {
                                    NSString strItem = new NSString(strProfile);
                                    AuthCombo.Add(strItem);
                                    AuthCombo.StringValue = "";
                                }
                                catch (Exception e4)
                                {
                                    string strException = (string.Format(ConstantsDll.TWELVE, e4));
                                    LogDll.WriteErrorLog(" " + strException + " in VC.DPAC02");
                                }
                            }
                            // After authorization the first file whose full path has no "___" is
                            // taken as the active token. It is renamed to "<profile>___<name>" so
                            // it is stored under this profile and no unprefixed token is left
                            // behind.
                            foreach (string strFile in Directory.EnumerateFiles(strTokenDir, "*.*", SearchOption.TopDirectoryOnly))
                            {
                                if (strFile.IndexOf("___") == -1)
                                {
                                    FileInfo fileInfo = new FileInfo(strFile);
                                    string strNewName = strTokenDir + ConstantsDll.TEN + strProfile + "___" + fileInfo.Name;
                                    File.Move(strFile, strNewName);
                                    break;
                                }
                            }
                        }
                        else
                        {
                            new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                InformativeText = ConstantsDll.TENFOURTEEN,
                                MessageText = ConstantsDll.SEVENNINE,
                                Icon = NSImage.ImageNamed(NSImageName.Computer)
                            }.RunModal();
                            BeginInvokeOnMainThread(() =>
                            {
                                EnableAuthButton();
                            });
                        }
                    }
                    catch (Exception e5)
                    {
                        // Failures from GetAuth, the list update or the renaming land here. They
                        // are logged and the button is re-enabled.
                        string strException = (string.Format(ConstantsDll.TWELVE, e5));
                        LogDll.WriteErrorLog(" " + strException + " in VC.DPAC05");
                        BeginInvokeOnMainThread(() =>
                        {
                            EnableAuthButton();
                        });
                    }
                }
                catch (Exception e)
                {
                    string strException = (string.Format(ConstantsDll.TWELVE, e));
                    LogDll.WriteErrorLog(" " + strException + " in VC.DPAC06");
                }
            }
            // Reached after both branches and after unmatched titles, but not after the two early
            // returns above.
            BringWindowFront();
        }

        /// <summary>
        /// Runs when the end month changes. It moves the day selection back when the current day
        /// exceeds what the checks below allow. Parse failures are not caught here, unlike in
        /// EYearClick.
        /// </summary>
        partial void EMonthClick(Foundation.NSObject sender)
        {
            if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
            {               
                int iTemp = int.Parse(EYear.SelectedItem.Title);
                // Which limit applies to the ConstantsDll.TENNINETEEN month depends on this year
                // test. A year passing it allows days up to ConstantsDll.TWNIDL, and the selection
                // falls back to index TWEIDL. Otherwise days above ConstantsDll.TWEIDL fall back
                // to index 27.
                if (iTemp % 4 == 0 && iTemp % ConstantsDll.ONHUDL != 0 || iTemp % 400 == 0)
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        EDate.SelectItem(ConstantsDll.TWEIDL);
                    }
                }
                else
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        EDate.SelectItem(27);
                    }
                }
            }
            // The four months titled "Apr", "Jun", "Sep" and "Nov" are capped by day title: a day
            // above 30 selects index ConstantsDll.TWNIDL. These checks compare the parsed title
            // text but select by index, so they rely on the order of items in EDate.
            if (EMonth.SelectedItem.Title == "Apr")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Jun")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Sep")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Nov")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            return;
        }

        /// <summary>
        /// Only the ConstantsDll.TENNINETEEN month is rechecked when the year changes, because it
        /// is the only month whose limit in these handlers depends on the year. Any exception,
        /// including a non-numeric year title, is logged instead of propagating.
        /// </summary>
        partial void EYearClick(Foundation.NSObject sender)
        {
            try
            {
                int iTemp = int.Parse(EYear.SelectedItem.Title);
                if (iTemp % ConstantsDll.FODL == 0 && iTemp % ConstantsDll.ONHUDL != 0 ||
                    iTemp % 400 == 0)
                {
                    // Both the month title and the parsed day must meet the condition before the
                    // selection moves. Example: with a passing year and a day title above
                    // ConstantsDll.TWNIDL, index ConstantsDll.TWEIDL is selected.
                    if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN && int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        try
                        {
                            EDate.SelectItem(ConstantsDll.TWEIDL);
                        }
                        catch (Exception e1)
                        {
                            string strException = (string.Format(ConstantsDll.TWELVE, e1));
                            LogDll.WriteErrorLog(" " + strException + " in EC01");
                        }
                    }
                }
                else
                {
                    // A year that fails the test uses the lower limit ConstantsDll.TWEIDL and
                    // falls back to index 27, as in EMonthClick.
                    if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN && int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        EDate.SelectItem(27);
                    }
                }
              
            }
            catch (Exception e)
            {
                string strException = (string.Format(ConstantsDll.TWELVE, e));
                LogDll.WriteErrorLog(" " + strException + " in EC13");
            }
            return;
        }

        /// <summary>
        /// Uses the same body as EMonthClick, so picking a day directly cannot leave a day the
        /// month or year does not allow. Any change to the limits must be made in both handlers,
        /// plus the year handler.
        /// </summary>
        partial void EDateClick(Foundation.NSObject sender)
        {
            if (EMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
            {               
                int iTemp = int.Parse(EYear.SelectedItem.Title);
                if (iTemp % 4 == 0 && iTemp % ConstantsDll.ONHUDL != 0 || iTemp % 400 == 0)
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        EDate.SelectItem(ConstantsDll.TWEIDL);
                    }
                }
                else
                {
                    if (int.Parse(EDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        EDate.SelectItem(27);
                    }
                }
            }
            if (EMonth.SelectedItem.Title == "Apr")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Jun")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Sep")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            if (EMonth.SelectedItem.Title == "Nov")
            {
                if (int.Parse(EDate.SelectedItem.Title) > 30)
                {
                    EDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }
            return;
        }

        /// <summary>
        /// The clicked sidebar button loses its border and gets the highlight color, while the
        /// other three keep their borders. The left pane switches from Tab2LeftPane to
        /// Tab1LeftPane, and the tab view shows the item at index 2.
        /// </summary>
        partial void FilterOptionsClick(Foundation.NSObject sender)
        {
            SelectEmailBkSource.Bordered = true;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = false;
            EmailBkReports.Bordered = true;
            FilterOptions.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            NSTabViewItem Emailbackup = TabView.Item(2);
            TabView.Select(Emailbackup);
        }

        /// <summary>
        /// Same pattern as FilterOptionsClick, highlighting EmailBkReports and selecting the tab
        /// view item at index 3. The indexes follow the order of tabs in TabView, so reordering the
        /// tabs changes which page each button opens.
        /// </summary>
        partial void EmailBackupReportsClick(Foundation.NSObject sender)
        {
            SelectEmailBkSource.Bordered = true;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = false;
            EmailBkReports.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            Tab2LeftPane.Hidden = true;
            Tab1LeftPane.Hidden = false;
            NSTabViewItem EmailbackupReport = TabView.Item(3);
            TabView.Select(EmailbackupReport);
        }
    }
}
