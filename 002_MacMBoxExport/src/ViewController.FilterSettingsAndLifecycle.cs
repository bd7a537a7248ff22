/*
 * Reads the third tab's filter controls into the controller's flag and value fields, and resets
 * the window each time the view fully appears. GetTab3Filters turns each checkbox and text box
 * into a T3C* flag plus its text or number. It passes the To, Cc, Bcc and Body texts to
 * Constants.exporter and calls GetTab3Date to build the start and end dates from the S* and E*
 * popups. ViewWillAppear fills those popups, creates new exporter and cloud helper objects, lists
 * saved token names, sets the product title and resets the attachment and batch controls before
 * running initFunc and PopupExportTypeClick. The downButton field links the lifecycle methods:
 * ViewWillDisappear sets it, and the next ViewWillAppear clears it and returns early without
 * resetting anything.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;
using Microsoft.Graph;
using Microsoft.Identity.Client;
using System.Net.Http.Headers;
using static ConstantsDll;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Returns false only when the size text contains a character from chArrDll, after showing
        /// a warning; otherwise it returns true, even when the size text cannot be parsed. On that
        /// early return, T3C2 and its sub-flags are left as they were.
        /// </summary>
        public bool GetTab3Filters()
        {
            // The two extraction checkboxes are read only when Tab2Combo shows the TENTWOFIVE
            // item; for any other selection both iSingleCsv and iExtractAttFlag are forced to 0.
            if(Tab2Combo.SelectedItem.Title == TENTWOFIVE)
            {
                try
                {
                    // The two checks are tested differently: Tab3ExtractEmailCheck1 gives 1 for
                    // any state other than Off, including a mixed state, while
                    // Tab3ExtractEmailCheck gives 1 only when it is exactly On.
                    if (Tab3ExtractEmailCheck1.State == NSCellStateValue.Off)
                    {
                        iSingleCsv = 0;
                    }
                    else
                    {
                        iSingleCsv = 1;
                    }
                    if (Tab3ExtractEmailCheck.State == NSCellStateValue.On)
                    {
                        iExtractAttFlag = 1;
                    }
                    else
                    {
                        iExtractAttFlag = 0;
                    }
                }
                catch (Exception ex)
                {
                    string ss = String.Format(TWELVE, ex);
                    LogDll.WriteErrorLog(" " + ss + " in GSS000-00");
                }
            }
            else
            {
                iSingleCsv = 0;
                iExtractAttFlag = 0;
            }
            if (Tab3Check1.State == NSCellStateValue.On)
            {
                T3C1 = true;
                if (Tab3Check1DateRangeCheck.State == NSCellStateValue.On)
                {
                    T3C11 = true;
                    // nsDate1 and nsDate2 are refreshed only when the date-range box is checked.
                    // GetTab3Date logs its own errors and switches T3C11 off when the dates
                    // cannot be read.
                    GetTab3Date(ref nsDate1, ref nsDate2);
                }
                else
                {
                    T3C11 = false;
                }
                // Each text filter below follows one pattern: the flag is set when its box is
                // checked, the text is copied into its str*Ctrl field, and the flag is cleared if
                // the text is empty, so a checked box with an empty field counts as off. The From
                // and Subject texts are only stored in fields, while To, Cc, Bcc and Body are also
                // passed to the exporter.
                if (Tab3Check1FromCheck.State == NSCellStateValue.On)
                {
                    T3C12 = true;
                    strFromCtrl = Tab3Check1FromText.StringValue;
                    if (strFromCtrl.Length <= 0)
                    {
                        T3C12 = false;
                    }
                }
                else
                {
                    T3C12 = false;
                }
                if (Tab3Check1ToCheck.State == NSCellStateValue.On)
                {
                    T3C13 = true;
                    strToCtrl = Tab3Check1ToText.StringValue;
                    if (strToCtrl.Length <= 0)
                    {
                        T3C13 = false;
                    }
                    else
                    {
                        // The address text goes to exporter only when the box is checked and the
                        // text is non-empty.
                        Constants.exporter.ToEmailAddress(strToCtrl);
                    }
                }
                else
                {
                    T3C13 = false;
                }
                if (Tab3Check1SubCheck.State == NSCellStateValue.On)
                {
                    T3C14 = true;
                    strSubCtrl = Tab3Check1SubText.StringValue;
                    if (strSubCtrl.Length <= 0)
                    {
                        T3C14 = false;
                    }
                }
                else
                {
                    T3C14 = false;
                }
                if (Tab3Check1CcCheck.State == NSCellStateValue.On)
                {
                    T3C15 = true;
                    strCcCtrl = Tab3Check1CcText.StringValue;
                    if (strCcCtrl.Length <= 0)
                    {
                        T3C15 = false;
                    }
                    else
                    {
                        Constants.exporter.CcEmailAddress(strCcCtrl);
                    }
                }
                else
                {
                    T3C15 = false;
                }
                if (Tab3Check1BccCheck.State == NSCellStateValue.On)
                {
                    T3C16 = true;
                    strBccCtrl = Tab3Check1BccText.StringValue;
                    if (strBccCtrl.Length <= 0)
                    {
                        T3C16 = false;
                    }
                    else
                    {
                        Constants.exporter.BccEmailAddress(strBccCtrl);
                    }
                }
                else
                {
                    T3C16 = false;
                }
                if (Tab3Check1BodyCheck.State == NSCellStateValue.On)
                {
                    T3C17 = true;
                    strBodyCtrl = Tab3Check1BodyText.StringValue;
                    if (strBodyCtrl.Length <= 0)
                    {
                        T3C17 = false;
                    }
                    else
                    {
                        Constants.exporter.BodyEmailAddress(strBodyCtrl);
                    }
                }
                else
                {
                    T3C17 = false;
                }
                // The outer handler catches anything thrown before the inner try, such as reading
                // the checkbox or the text field. Both handlers zero dTab3Check1SizeCheckDouble
                // and clear T3C18, and they differ only in the GSS004 or GSS005 tag written to the
                // log.
                try
                {
                    if (Tab3Check1SizeCheck.State == NSCellStateValue.On)
                    {
                        T3C18 = true;
                        string strEmailSize = Tab3Check1SizeText.StringValue;
                        if (strEmailSize.Length <= 0)
                        {
                            T3C18 = false;
                        }
                        else
                        {
                            try
                            {
                                // The text is uppercased before the search, so lowercase input
                                // also matches uppercase entries in chArrDll. Any match ends the
                                // whole method with a warning dialog and a false result, and none
                                // of the later filters are read.
                                char[] punctuation = chArrDll;
                                int strLenPunctuation = strEmailSize.ToUpper().IndexOfAny(punctuation);
                                if (strLenPunctuation > -1)
                                {
                                    NSAlert alert2 = new NSAlert
                                    {
                                        AlertStyle = NSAlertStyle.Warning,
                                        InformativeText = "Please enter valid email size value to continue saving.",
                                        MessageText = SEVENONE,
                                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                                    };
                                    alert2.RunModal();
                                    return false;
                                }
                                // double.Parse uses the current culture; text such as 10 that has
                                // no character from chArrDll stores 10. Text that Parse rejects
                                // goes to the GSS004 handler, which leaves the size filter off
                                // with a zero value.
                                double dTab3Check1SizeCheck = double.Parse(strEmailSize);
                                dTab3Check1SizeCheckDouble = dTab3Check1SizeCheck;
                                // The unit index comes from the popup title: TENTHREETHREE gives
                                // 0, TENTHREEFOUR gives 1, TENTHREEFIVE gives 2, and any other
                                // title gives 3.
                                if (Tab3Check1SizePopup.SelectedItem.Title == TENTHREETHREE)
                                {
                                    iTab3Check1SizeCheckType = 0;
                                }
                                else if (Tab3Check1SizePopup.SelectedItem.Title == TENTHREEFOUR)
                                {
                                    iTab3Check1SizeCheckType = 1;
                                }
                                else if (Tab3Check1SizePopup.SelectedItem.Title == TENTHREEFIVE)
                                {
                                    iTab3Check1SizeCheckType = 2;
                                }
                                else
                                {
                                    iTab3Check1SizeCheckType = 3;
                                }
                                T3C18 = true;
                            }
                            catch (Exception ex)
                            {
                                string ss = String.Format(TWELVE, ex);
                                LogDll.WriteErrorLog(" " + ss + " in GSS004");
                                dTab3Check1SizeCheckDouble = 0;
                                T3C18 = false;
                            }
                        }
                    }
                    else
                    {
                        T3C18 = false;
                    }
                }
                catch (Exception ex)
                {
                    string ss = String.Format(TWELVE, ex);
                    LogDll.WriteErrorLog(" " + ss + " in GSS005");
                    dTab3Check1SizeCheckDouble = 0;
                    T3C18 = false;
                }
            }
            else
            {
                // Only the master flag is cleared here; T3C11 to T3C18 and the str*Ctrl fields
                // keep their values from an earlier call, so readers must check T3C1 before using
                // them.
                T3C1 = false;
            }
            // Export types 24 and 25 force T3C2 off, whatever Tab3Check2 shows.
            if(iExportType != 24 && iExportType != 25)
            {
                if (Tab3Check2.State == NSCellStateValue.On)
                {
                    T3C2 = true;
                    if (Tab3Check21.State == NSCellStateValue.On)
                    {
                        T3C21 = true;
                    }
                    else
                    {
                        T3C21 = false;
                    }
                    if (Tab3Check22.State == NSCellStateValue.On)
                    {
                        T3C22 = true;
                    }
                    else
                    {
                        T3C22 = false;
                    }
                }
                else
                {
                    // When Tab3Check2 is off, T3C21 and T3C22 are not touched and keep their
                    // previous values.
                    T3C2 = false;
                }
            }
            else
            {
                T3C2 = false;
            }
            return true;
        }
        /// <summary>
        /// Builds both dates from the popup titles and writes them through the ref parameters. SD
        /// is assigned before the end popups are read, so if only the end date fails, SD holds the
        /// new start date while ED keeps its old value. Either failure is logged under GT3D01 and
        /// clears T3C11.
        /// </summary>
        public void GetTab3Date(ref DateTime SD, ref DateTime ED)
        {
            try
            {
                int yy = int.Parse(SYear.SelectedItem.Title);
                int mm = 1;
                // A month title that matches no case leaves mm at 1. The DateTime constructor
                // throws when the day number is larger than the chosen month has, for example day
                // 31 in a 30-day month, and that exception is handled by the catch below.
                switch(SMonth.SelectedItem.Title)
                {
                    case "Jan": mm = ONDL;
                        break;
                    case "Feb": mm = TWDL;
                        break;
                    case "Mar": mm = THDL;
                        break;
                    case "Apr": mm = FODL;
                        break;
                    case "May": mm = FIDL;
                        break;
                    case "Jun": mm = SIDL;
                        break;
                    case "Jul": mm = SEDL;
                        break;
                    case "Aug": mm = 8;
                        break;
                    case "Sep": mm = 9;
                        break;
                    case "Oct": mm = 10;
                        break;
                    case "Nov": mm = 11;
                        break;
                    case "Dec": mm = 12;
                        break;
                }
                int dd = int.Parse(SDate.SelectedItem.Title);
                SD = new DateTime(yy, mm, dd);

                yy = int.Parse(EYear.SelectedItem.Title);
                mm = 1;
                switch (EMonth.SelectedItem.Title)
                {
                    case "Jan": mm = ONDL;
                        break;
                    case "Feb": mm = TWDL;
                        break;
                    case "Mar": mm = THDL;
                        break;
                    case "Apr": mm = FODL;
                        break;
                    case "May": mm = FIDL;
                        break;
                    case "Jun": mm = SIDL;
                        break;
                    case "Jul": mm = SEDL;
                        break;
                    case "Aug": mm = 8;
                        break;
                    case "Sep": mm = 9;
                        break;
                    case "Oct": mm = 10;
                        break;
                    case "Nov": mm = 11;
                        break;
                    case "Dec": mm = 12;
                        break;
                }
                dd = int.Parse(EDate.SelectedItem.Title);
                ED = new DateTime(yy, mm, dd);
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in GT3D01");
                T3C11 = false;
            }
        }
        /// <summary>
        /// When EXIT_STATUS is 1, the process is killed at once, so the flag below is never set.
        /// Otherwise downButton is set so that the next ViewWillAppear returns right after the base
        /// call and keeps the current control states.
        /// </summary>
        public override void ViewWillDisappear()
        {
            LogDll.WriteErrorLog(DateTime.Now.ToString() + " VWD.001");
            if (ConstantsDll.EXIT_STATUS == 1)
            {
                Process.GetCurrentProcess().Kill();
            }
            downButton = true;
        }
        public override void ViewDidDisappear()
        {
            base.ViewDidDisappear();
        }
        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
        }
        /// <summary>
        /// Runs the full reset only on an appearance that does not follow a ViewWillDisappear; an
        /// appearance that does only clears the flag. Each step has its own try block, so a failure
        /// is logged with its own tag and the later steps still run.
        /// </summary>
        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            if (downButton)
            {
                downButton = false;
                return;
            }
            try
            {
                // Items are removed before they are added, so repeated appearances do not stack
                // duplicate entries. The month is chosen by position, so sMonthDll is expected in
                // calendar order: in month 3, index 2 is selected. The day and year are chosen by
                // their text.
                SDate.RemoveAllItems();
                SMonth.RemoveAllItems();
                SYear.RemoveAllItems();
                SDate.AddItems(sDateDll);
                SMonth.AddItems(sMonthDll);
                SYear.AddItems(sYearDll);
                SYear.PreferredEdge = NSRectEdge.MinYEdge;
                DateTime dT = DateTime.Now;
                SMonth.SelectItem(dT.Month - 1);
                SDate.SelectItem(dT.Day.ToString());
                SYear.SelectItem(dT.Year.ToString());
                ind = 0;
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VWA01");
            }
            try
            {
                // The end-date popups get the same lists and also start at today's values, so the
                // start and end selections initially match.
                EDate.RemoveAllItems();
                EMonth.RemoveAllItems();
                EYear.RemoveAllItems();
                EDate.AddItems(sDateDll);
                EMonth.AddItems(sMonthDll);
                EYear.AddItems(sYearDll);
                EYear.PreferredEdge = NSRectEdge.MinYEdge;
                DateTime dT = DateTime.Now;
                EMonth.SelectItem(dT.Month - 1);
                EDate.SelectItem(dT.Day.ToString());
                EYear.SelectItem(dT.Year.ToString());
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VWA02");
            }
            try
            {
                // New AttachmentExporter and cloud helper objects are created on every full appearance, and
                // the progress callbacks are attached to them.
                Constants.exporter = new AttachmentExporter();
                Constants.dropBoxImpl = new DropBoxImplDll();
                // The Dropbox handler is attached to the new instance. The Google Drive event is
                // static on GoogleDriveAPIV3Dll, so that subscription is made on the type rather
                // than on the object just created.
                Constants.dropBoxImpl.UpdateStatusMessageToMainApp += new DropBoxImplDll.MessageToService(UpdateProgressBarFromThread1);
                Constants.googleDriveAPIV3 = new GoogleDriveAPIV3Dll();
                GoogleDriveAPIV3Dll.UpdateStatusMessageToMainApp1 += new GoogleDriveAPIV3Dll.MessageToService1(UpdateProgressBarFromGDThread1);
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VC.VWA04512");
            }
            try
            {
                // The license is read through the exporter created in the block above. All three
                // auth flags are then cleared, every auth control is hidden and iDesType is set to
                // 1.
                Constants.exporter.ReadEncodedLic();
                bDropBoxAuth = false;
                bGoogleDriveAuth = false;
                bOneNoteAuth = false;
                DestPopupAuth.Hidden = true;
                iDesType = 1;
                AuthCombo.Hidden = true;
                AuthHelp.Hidden = true;
                AuthText.Hidden = true;
                AuthReset.Hidden = true;
                AuthHelp.ToolTip = TAB2_AUTH_HELP_TEXT;
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VWA03");
            }
            try
            {
                // The language list is rebuilt from LanDL, selectedLang is reset to NINEONE, and
                // the language checkbox and popup are hidden and unchecked.
                ChangeLangPopup.RemoveAllItems();
                ChangeLangPopup.AddItems(LanDL);
                ChangeLangFlag = true;
                selectedLang = NINEONE;
                ChangeLangCheck.Hidden = true;
                ChangeLangPopup.Hidden = true;
                ChangeLangCheck.State = NSCellStateValue.Off;
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VWA0301");
            }
            try
            {
                string strExecPath = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // Only top-level files in the Google Drive token folder (where DestPopupAuthClick
                // saves them) are listed. A file contributes the part of its name before the first
                // "___", and files without that marker are ignored.
                IEnumerable<string> files = Directory.EnumerateFiles(strExecPath + TEN + PRODUCTROOTDIR + TEN + PRODUCTNAMEDIR + TEN + TokFile, "*.*", SearchOption.TopDirectoryOnly);
                // The combo is emptied first, then gets one name for each matching file in
                // enumeration order; a file named abc___tok adds the entry abc. The first entry is
                // selected only when at least one name was added.
                AuthCombo.RemoveAll();
                foreach (string curfile in files)
                {
                    FileInfo fileInfo = new FileInfo(curfile);
                    int index = fileInfo.Name.IndexOf("___");
                    if ( index != -1)
                    {
                        NSString objBucketNames = new NSString(fileInfo.Name.Substring(0, index));
                        AuthCombo.Add(objBucketNames);
                    }
                }
                if (AuthCombo.Count > 0)
                {
                    AuthCombo.SelectItem(0);
                }
            }
            catch (Exception ex)
            {
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VWA04");
            }
            try
            {
                Tab1Box1PassHelp.Title = "";
                Tab1Box1PassHelp.SizeToFit();
                Tab1Help1.SizeToFit();
                if (!downButton)
                {
                    SourceList.SelectRow(1, true);
                    SourceList.ScrollRowToVisible(1);
                }
                sourceLoginFlag = false;
                // strProductType is read from the config file through the exporter and also copied
                // to ConstantsDll.strProdTypeG. A value of "2" hides the four batch-mode controls,
                // "3" only changes the title, and any other value gets the demo title.
                strProductType = Constants.exporter.ReadEntryFromConfigFile();
                ConstantsDll.strProdTypeG = strProductType;
                Tab2Combo.SelectItem(0);
                if (strProductType == "2") // STANDARD
                {
                    SetWindowTitle(STANDARD_PRODUCTNAME);
                    Tab1BatchModeCheck.Hidden = true;
                    Tab2BatchModeCheck.Hidden = true;
                    Tab1BatchModeCheckLabel.Hidden = true;
                    Tab2BatchModeCheckLabel.Hidden = true;
                }
                else if (strProductType == "3") // Pro
                {
                    SetWindowTitle(PRO_PRODUCTNAME);
                }
                else
                {
                    SetWindowTitle(PRODUCTNAMEDEMO);
                }
                try
                {
                    // All attachment filter controls are hidden and unchecked first. Then
                    // Tab3AttCheckClick is invoked so its handler runs against that unchecked
                    // state, and the Tab3Check2 group is shown again afterwards.
                    Tab3AttCheck.Hidden = true;
                    Tab3AttExtCheck.Hidden = true;
                    Tab3AttDocCheck.Hidden = true;
                    Tab3AttXlsCheck.Hidden = true;
                    Tab3AttPdfCheck.Hidden = true;
                    Tab3AttUserDefinedExtCheck.Hidden = true;
                    Tab3AttUserDefinedExtCheckEdit.Hidden = true;
                    Tab3AttSaveCheck.Hidden = true;
                    Tab3AttSizeCheck.Hidden = true;
                    Tab3AttSizeEdit.Hidden = true;
                    Tab3AttSizeLabel.Hidden = true;
                    Tab3AttCheck.State = NSCellStateValue.Off;
                    Tab3AttExtCheck.State = NSCellStateValue.Off;
                    Tab3AttDocCheck.State = NSCellStateValue.Off;
                    Tab3AttXlsCheck.State = NSCellStateValue.Off;
                    Tab3AttPdfCheck.State = NSCellStateValue.Off;
                    Tab3AttUserDefinedExtCheck.State = NSCellStateValue.Off;
                    Tab3AttSaveCheck.State = NSCellStateValue.Off;
                    Tab3AttSizeCheck.State = NSCellStateValue.Off;
                    Tab3AttCheckClick(this);
                    Tab3Check2.Hidden = false;
                    Tab3Check21.Hidden = false;
                    Tab3Check22.Hidden = false;
                }
                catch (Exception ex)
                {
                    string ss = String.Format(TWELVE, ex);
                    LogDll.WriteErrorLog(" " + ss + " in VC.VWA0501");
                }
                try
                {
                    // Batch mode is switched off on both tabs for every product type, including
                    // the standard type, where these checks were hidden above.
                    Tab1BatchModeCheck.State = NSCellStateValue.Off;
                    Tab2BatchModeCheck.State = NSCellStateValue.Off;
                }
                catch (Exception ex)
                {
                    string ss = String.Format(TWELVE, ex);
                    LogDll.WriteErrorLog(" " + ss + " in VC.VWA0502");
                }
                // initFunc and PopupExportTypeClick run only after the product, attachment and
                // batch controls are set. The two button titles are assigned after those calls, so
                // these are the values left on the buttons.
                initFunc();
                PopupExportTypeClick(this);
                StartEmailBk.Title = "Delete Attachments";
                EmailBkReports.Title = "Deletion Reports";
            }
            catch (Exception ex)
            {
                // Any exception in this block that the inner handlers do not catch, including one
                // from initFunc or PopupExportTypeClick, skips the remaining steps. ActLic is then
                // enabled and shown.
                string ss = String.Format(TWELVE, ex);
                LogDll.WriteErrorLog(" " + ss + " in VC.VWA05");
                ActLic.Enabled = true;
                ActLic.Hidden = false;
            }
        }
    }
}
