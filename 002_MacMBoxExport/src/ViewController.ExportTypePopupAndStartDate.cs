/*
 * Handles AppKit control actions for an export screen. When the export-type popup changes, one
 * handler first puts every option control back to a default visibility. It then shows the controls
 * for the chosen type, sets a default destination path, and adds the per-type option groups last,
 * so later steps override earlier ones. Two date handlers keep the start-day popup within the
 * length of the chosen month, and for one month they also read the year popup. The remaining
 * handlers switch the left pane and the first tab, or open a help file.
 */
using System;
using System.Data;
using System.Timers;
using AppKit;
using CoreGraphics;
using Foundation;
using MailBee.ImapMail;
using Microsoft.Identity.Client;
using Microsoft.Graph;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Core File Export_V4_07 Apr 2022

        //MARK: Core File Export_V4_07 Apr 2022
        [Action("PopupExportTypeClick:")]
        private void PopupExportTypeClick(NSObject sender)
        {
            // The whole handler is wrapped so that any failure, such as a popup with no selected
            // item, is logged under the tag PUETC.001 and not raised. Controls changed before the
            // failure keep the state they were given.
            try
            {
                // This sets the baseline layout. The destination-path group, Tab2Box2 and the
                // second combo are visible, while the server, account, authorisation, language,
                // batch, PDF and attachment controls are hidden. Each branch below changes only
                // the controls it needs, so this reset must run first; without it, controls shown
                // for the previous type would stay visible.
                Tab2DefaultFolder.Hidden = true;
                Tab2Box2.Hidden = false;
                Tab2Combo2.Hidden = false;
                Tab2Combo2Label.Hidden = false;
                Tab2Box3.Hidden = true;
                Tab2Box3EmailText.Hidden = true;
                Tab2Box3PassText.Hidden = true;
                Tab2Box3PassEdit.Hidden = true;
                Tab2Box3EmailEdit.Hidden = true;
                Tab2Box3HostText.Hidden = true;
                Tab2Box3HostEdit.Hidden = true;
                Tab2Box3PortText.Hidden = true;
                Tab2Box3PortEdit.Hidden = true;
                Tab2Box3HostHelp.Hidden = true;
                Tab2Box1DestPathText.Hidden = false;
                Tab2Box1DestPathEdit.Hidden = false;
                Tab2Box1DestPathHelp.Hidden = false;
                Tab2Box1DestPathBrowseBT.Hidden = false;
                DestPopupAuth.Hidden = true;
                AuthCombo.Hidden = true;
                AuthHelp.Hidden = true;
                AuthText.Hidden = true;
                AuthReset.Hidden = true;

                // The default-folder checkbox stays disabled unless one of the branches below
                // enables it.
                Tab2DefaultFolder.Enabled = false;

                Tab2AdminRadio.Hidden = true;
                Tab2AMailBox.Hidden = true;
                Tab2PMailBox.Hidden = true;
                Tab2Box4.Hidden = true;
                Tab2Box4EmailText.Hidden = true;
                Tab2Box4EmailEdit.Hidden = true;
                Tab2Box4PassText.Hidden = true;
                Tab2Box4PassEdit.Hidden = true;
                Tab2Box4ServerText.Hidden = true;
                Tab2Box4ServerEdit.Hidden = true;
                Tab2Box4AdminCheck.Hidden = true;
                Tab2Box4ACheck.Hidden = true;
                Tab2Box4PCheck.Hidden = true;
                ChangeLangPopup.Hidden = true;
                ChangeLangCheck.Hidden = true;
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
                Tab3AttExtHelp.Hidden = true;
                Tab3Check2.Hidden = false;
                Tab3Check21.Hidden = false;
                Tab3Check22.Hidden = false;
                Tab2BatchModeCheck.Hidden = true;
                Tab2BatchModeCheckLabel.Hidden = true;
                // This flag is cleared on every type change, and only the ConstantsDll.MI branch
                // sets it back to true.
                ConstantsDll.bBatModeIMAPFlagDest = false;
                Tab2PdfCheck1.Hidden = true;
                Tab2PdfCheck2Label.Hidden = true;
                Tab2PdfCheck2.Hidden = true;
                Tab2PdfCheck3Label.Hidden = true;
                Tab3ExtractEmailCheck.Hidden = true;
                Tab3ExtractEmailCheck1.Hidden = true;

                // Each test is an exact string match against the title of the selected popup item,
                // and the chain runs at most one branch. A title that matches none of them falls
                // to the final else, which shows Tab2Box2.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.SP || Tab2Combo.SelectedItem.Title == ConstantsDll.MLO)
                {
                    Tab2Box2.Hidden = true;

                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.SC || Tab2Combo.SelectedItem.Title == ConstantsDll.BM)
                {
                    Tab2Box2.Hidden = true;
                    
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.BT)
                {
                    Tab2Box2.Hidden = true;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI)
                {
                    // The language controls are visible for this type but usable only while
                    // Tab2DefaultFolder is checked. When it is unchecked, both controls are
                    // disabled.
                    ChangeLangPopup.Hidden = false;
                    ChangeLangCheck.Hidden = false;
                    if (Tab2DefaultFolder.State == NSCellStateValue.Off)
                    {
                        ChangeLangPopup.Enabled = false;
                        ChangeLangCheck.Enabled = false;
                    }
                    else
                    {
                        ChangeLangPopup.Enabled = true;
                        ChangeLangCheck.Enabled = true;
                    }

                    // This swaps the local path group and the second combo for the Box3 host,
                    // port, email and password fields.
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;
                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;
                    Tab2Box3PassText.Hidden = false;
                    Tab2Box3PassEdit.Hidden = false;
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = false;
                    Tab2Box3HostEdit.Hidden = false;
                    Tab2Box3PortText.Hidden = false;
                    Tab2Box3PortEdit.Hidden = false;
                    Tab2Box3HostHelp.Hidden = false;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    DestPopupAuth.Hidden = true; 
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    // The label here is fixed to "Email", whereas the cloud-account branch below
                    // puts the type title in front of it.
                    Tab2Box3EmailText.StringValue = "Email";
                    Tab2DefaultFolder.Enabled = true;

                    // The batch-mode checkbox appears only when the global batch flag is on and
                    // strProductType is not "2". In that case the IMAP destination flag is raised
                    // as well.
                    if (ConstantsDll.bBatchModeFlag && strProductType != "2")
                    {
                        Tab2BatchModeCheck.Hidden = false;
                        Tab2BatchModeCheckLabel.Hidden = false;
                        ConstantsDll.bBatModeIMAPFlagDest = true;
                    }

                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
                {
                    // Same language-control rule as the branch above: the controls are enabled
                    // only while Tab2DefaultFolder is checked.
                    ChangeLangPopup.Hidden = false;
                    ChangeLangCheck.Hidden = false;
                    if (Tab2DefaultFolder.State == NSCellStateValue.Off)
                    {
                        ChangeLangPopup.Enabled = false;
                        ChangeLangCheck.Enabled = false;
                    }
                    else
                    {
                        ChangeLangPopup.Enabled = true;
                        ChangeLangCheck.Enabled = true;
                    }
                    // This branch shows only the account part of Box3; the host, port and
                    // host-help controls stay hidden.
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;
                    Tab2Box3.Hidden = false;
                    Tab2Box3EmailText.Hidden = false;
                    // For ConstantsDll.UO and ConstantsDll.MH only the email field is shown, with
                    // no password field. The other four titles get both fields.
                    if (Tab2Combo.SelectedItem.Title != ConstantsDll.UO && Tab2Combo.SelectedItem.Title != ConstantsDll.MH)
                    {
                        Tab2Box3PassEdit.Hidden = false;
                        Tab2Box3PassText.Hidden = false;
                    }
                    // The label is built from the type title, so a title "X" gives the label "X
                    // Email".
                    Tab2Box3EmailText.StringValue = Tab2Combo.SelectedItem.Title + " Email";
                    Tab2Box3EmailEdit.Hidden = false;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab2Box3HostHelp.Hidden = true;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    DestPopupAuth.Hidden = true; 
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    Tab2DefaultFolder.Enabled = true;

                    // Same batch-checkbox visibility rule as the MI branch, but
                    // bBatModeIMAPFlagDest keeps the false value set by the reset.
                    if (ConstantsDll.bBatchModeFlag && strProductType != "2")
                    {
                        Tab2BatchModeCheck.Hidden = false;
                        Tab2BatchModeCheckLabel.Hidden = false;                    }

                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                {
                    // These three types use the Box4 group instead of Box3, so Box3 and all of its
                    // fields are hidden here.
                    ChangeLangPopup.Hidden = false;
                    ChangeLangCheck.Hidden = false;
                    if (Tab2DefaultFolder.State == NSCellStateValue.Off)
                    {
                        ChangeLangPopup.Enabled = false;
                        ChangeLangCheck.Enabled = false;
                    }
                    else
                    {
                        ChangeLangPopup.Enabled = true;
                        ChangeLangCheck.Enabled = true;
                    }
                    Tab2Box2.Hidden = true;
                    Tab2Combo2.Hidden = true;
                    Tab2Combo2Label.Hidden = true;
                    Tab2Box3.Hidden = true;
                    Tab2Box3EmailText.Hidden = true;
                    Tab2Box3PassText.Hidden = true;
                    Tab2Box3EmailText.StringValue = Tab2Combo.SelectedItem.Title + " Email";
                    Tab2Box3PassEdit.Hidden = true;
                    Tab2Box3EmailEdit.Hidden = true;
                    Tab2Box3HostText.Hidden = true;
                    Tab2Box3HostEdit.Hidden = true;
                    Tab2Box3PortText.Hidden = true;
                    Tab2Box3PortEdit.Hidden = true;
                    Tab2Box3HostHelp.Hidden = true;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    DestPopupAuth.Hidden = true; 
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;

                    Tab2AMailBox.Hidden = true;
                    Tab2PMailBox.Hidden = true;
                    // The default-folder checkbox is usable only while Tab2Box4ACheck is off.
                    if (Tab2Box4ACheck.State == NSCellStateValue.Off)
                    {
                        Tab2DefaultFolder.Enabled = true;
                    }
                    else
                    {
                        Tab2DefaultFolder.Enabled = false;
                    }
                    Tab2Box4.Hidden = false;
                    Tab2Box4EmailText.Hidden = false; Tab2Box4EmailEdit.Hidden = false;
                    // ConstantsDll.NINETEEN and ConstantsDll.TWENTY also show the password and
                    // server fields and differ only in the email label. ConstantsDll.FOS shows
                    // just the email field, labelled with its title plus " Email".
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN)
                    {
                        Tab2Box4PassText.Hidden = false; Tab2Box4PassEdit.Hidden = false; Tab2Box4ServerText.Hidden = false; Tab2Box4ServerEdit.Hidden = false; Tab2Box4EmailText.StringValue = ConstantsDll.TENTWOONE;
                    }
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                    { 
                        Tab2Box4PassText.Hidden = false; Tab2Box4PassEdit.Hidden = false; Tab2Box4ServerText.Hidden = false; Tab2Box4ServerEdit.Hidden = false; Tab2Box4EmailText.StringValue = "Email Address"; 
                    }
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS) { Tab2Box4EmailText.StringValue = ConstantsDll.FOS + " Email"; }
                    // Tab2Box4ACheck and Tab2Box4PCheck are shown for all three types, while
                    // Tab2AMailBox and Tab2PMailBox stay hidden.
                    Tab2Box4ACheck.Hidden = false;
                    Tab2Box4PCheck.Hidden = false;

                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENEIGHTEEN)
                {
                    // The authorisation button is shown, but it is disabled once bDropBoxAuth is
                    // true, so it can only be pressed before that flag is set. Its title joins
                    // ConstantsDll.TENTWENTY and the type title with a space.
                    DestPopupAuth.Hidden = false;
                    if(bDropBoxAuth) {
                        DestPopupAuth.Enabled = false;
                    }
                    else
                    {
                        DestPopupAuth.Enabled = true;
                    }
                    Tab2Box2.Hidden = true;
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    DestPopupAuth.Title = ConstantsDll.TENTWENTY + " " + ConstantsDll.TENEIGHTEEN;
                }
                else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENSEVENTEEN)
                {
                    // This follows the same show-then-disable pattern, keyed on bGoogleDriveAuth.
                    // This type also shows the AuthCombo, AuthHelp, AuthText and AuthReset
                    // controls.
                    Tab2Box2.Hidden = true;
                    DestPopupAuth.Hidden = false;
                    if (bGoogleDriveAuth)
                    {
                        DestPopupAuth.Enabled = false;
                    }
                    else
                    {
                        DestPopupAuth.Enabled = true;
                    }
                    Tab2Box1DestPathText.Hidden = true;
                    Tab2Box1DestPathEdit.Hidden = true;
                    Tab2Box1DestPathHelp.Hidden = true;
                    Tab2Box1DestPathBrowseBT.Hidden = true;
                    DestPopupAuth.Title = ConstantsDll.TENTWENTY + " " + ConstantsDll.TENSEVENTEEN;
                    AuthCombo.Hidden = false;
                    AuthHelp.Hidden = false;
                    AuthText.Hidden = false;
                    AuthReset.Hidden = false;

                }
                else
                {
                    Tab2Box2.Hidden = false;

                }

                // The destination default is set on every type change, so any path already typed
                // into DestPathField is replaced.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.BT)
                {
                    try
                    {
                        // A result equal to ConstantsDll.TWOTHREE counts as not found: the field
                        // is cleared, the help text is shown, and a modal warning blocks until it
                        // is dismissed. Any other result becomes both strDestFilePathTab3 and the
                        // field text.
                        string destFilePath = Constants.exporter.FindThunderbirdPath();
                       
                        if (destFilePath != ConstantsDll.TWOTHREE)
                        {
                            strDestFilePathTab3 = destFilePath;
                            DestPathField.StringValue = destFilePath;
                            Tab2Box1DestPathHelp.Hidden = true;
                        }
                        else
                        {
                            DestPathField.StringValue = "";
                            Tab2Box1DestPathHelp.Hidden = false;
                            NSAlert alert = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = ConstantsDll.TAB3_TB_HELP_TEXT
                            };
                            alert.RunModal();
                        }
                    }
                    catch (Exception ex)
                    {
                        // If the lookup throws, the error is logged and the path falls back to the
                        // user's Desktop folder, as it does for the other types.
                        string ExceptionString = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + ExceptionString + " in VC.FindFileInInputList func");
                        strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        DestPathField.StringValue = strDestFilePathTab3;

                    }
                }
                else
                {
                    // Every other type defaults to the Desktop folder, with the path help hidden.
                    Tab2Box1DestPathHelp.Hidden = true;
                    strDestFilePathTab3 = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    DestPathField.StringValue = strDestFilePathTab3;

                }

                // The ifs from here run after the chain and independently of it, so they can
                // override the Tab2Box2 and Tab2DefaultFolder visibility set above.
                // ConstantsDll.TENTWOFOUR shows the attachment filter group in place of the
                // Tab3Check2 group.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                {
                    Tab3AttCheck.Hidden = false;
                    Tab3AttExtCheck.Hidden = false;
                    Tab3AttDocCheck.Hidden = false;
                    Tab3AttXlsCheck.Hidden = false;
                    Tab3AttPdfCheck.Hidden = false;
                    Tab3AttUserDefinedExtCheck.Hidden = false;
                    Tab3AttUserDefinedExtCheckEdit.Hidden = false;
                    Tab3AttSaveCheck.Hidden = false;
                    Tab3AttSizeCheck.Hidden = false;
                    Tab3AttSizeEdit.Hidden = false;
                    Tab3AttSizeLabel.Hidden = false;
                    Tab3AttExtHelp.Hidden = false;
                    Tab3Check2.Hidden = true;
                    Tab3Check21.Hidden = true;
                    Tab3Check22.Hidden = true;


                    Tab2Box2.Hidden = true;
                    Tab2DefaultFolder.Hidden = true;
                }
                // ConstantsDll.TENTWOFIVE swaps the Tab3Check2 group for the two extract-email
                // checkboxes.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFIVE)
                {
                    Tab3ExtractEmailCheck.Hidden = false;
                    Tab3ExtractEmailCheck1.Hidden = false;
                    Tab3Check2.Hidden = true;
                    Tab3Check21.Hidden = true;
                    Tab3Check22.Hidden = true;

                    Tab2Box2.Hidden = true;
                    Tab2DefaultFolder.Hidden = true;
                }
                // ConstantsDll.TENTWOTWO shows all four PDF controls, while
                // ConstantsDll.TENTWOTHREE shows only Tab2PdfCheck2 and its third label.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTWO)
                {
                    Tab2PdfCheck1.Hidden = false;
                    Tab2PdfCheck2Label.Hidden = false;
                    Tab2PdfCheck2.Hidden = false;
                    Tab2PdfCheck3Label.Hidden = false;

                }
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTHREE)
                {
                    Tab2PdfCheck2.Hidden = false;
                    Tab2PdfCheck3Label.Hidden = false;

                }
            }
            catch (Exception ex)
            {
                // Logs the exception with the handler tag. The controls keep whatever state they
                // reached before the failure.
                string ExceptionString = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + ExceptionString + " in PUETC.001 ");
            }

        }
        /// <summary>
        /// Runs when the day popup changes and pulls the selected day back if it is past the end of
        /// the chosen month. SelectItem takes an item index, not a day number. Day and year titles
        /// go through Int32.Parse, which throws FormatException on a non-numeric title, and nothing
        /// here catches it.
        /// </summary>
        [Action("SDateClick:")]
        private void SDateClick(NSObject sender)
        {
            // For the month titled ConstantsDll.TENNINETEEN, the limit depends on the year. A year
            // divisible by 4 but not by ConstantsDll.ONHUDL, or divisible by 400, takes the first
            // branch. For example, 2000 % 400 == 0 takes it, so a day above ConstantsDll.TWNIDL
            // moves to index ConstantsDll.TWEIDL.
            if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
            {
                int intYearValue = Int32.Parse(SYear.SelectedItem.Title);
                if ((intYearValue % 4 == 0 && intYearValue % ConstantsDll.ONHUDL != 0) || (intYearValue % 400 == 0))
                {
                    if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        SDate.SelectItem(ConstantsDll.TWEIDL);
                    }
                }
                else
                {
                    if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        // For years outside that test, a day above ConstantsDll.TWEIDL moves to
                        // the literal index 27.
                        SDate.SelectItem(27);
                    }
                }
            }

            // In these four months any day above 30 is moved to index ConstantsDll.TWNIDL. The
            // four checks are separate, but only one month title can match.
            if (SMonth.SelectedItem.Title == "Apr" && Int32.Parse(SDate.SelectedItem.Title) > 30)
            {
                SDate.SelectItem(ConstantsDll.TWNIDL);
            }
            if (SMonth.SelectedItem.Title == "Jun" && Int32.Parse(SDate.SelectedItem.Title) > 30)
            {
                SDate.SelectItem(ConstantsDll.TWNIDL);
            }
            if (SMonth.SelectedItem.Title == "Sep" && Int32.Parse(SDate.SelectedItem.Title) > 30)
            {
                SDate.SelectItem(ConstantsDll.TWNIDL);
            }
            if (SMonth.SelectedItem.Title == "Nov" && Int32.Parse(SDate.SelectedItem.Title) > 30)
            {
                SDate.SelectItem(ConstantsDll.TWNIDL);
            }
        }
        /// <summary>
        /// Marks source selection as the active step. It is the only one of the four buttons made
        /// borderless, and NSButtonCell draws its background colour only for borderless buttons. It
        /// then shows Tab2LeftPane, hides Tab1LeftPane and selects the tab at index 0.
        /// </summary>
        [Action("SelectEmailBackUpClick:")]
        private void SelectEmailBackUpClick(NSObject sender)
        {
            SelectEmailBkSource.Bordered = false;
            StartEmailBk.Bordered = true;
            FilterOptions.Bordered = true;
            EmailBkReports.Bordered = true;
            SelectEmailBkSource.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
            Tab2LeftPane.Hidden = false;
            Tab1LeftPane.Hidden = true;

            NSTabViewItem tabOne = TabView.Item(0);
            TabView.Select(tabOne);
        }
        /// <summary>
        /// Runs when the month popup changes and applies the same clamping as SDateClick, with the
        /// same parse behaviour. Here the first branch returns right after clamping, and the four
        /// 30-day checks sit in the else, so at most one clamp runs per call.
        /// </summary>
        [Action("SMonthClick:")]
        private void SMonthClick(NSObject sender)
        {
            if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
            {
                // The year is read only for this month, because only its day limit depends on the
                // year.
                int intYearValue = Int32.Parse(SYear.SelectedItem.Title);
                if ((intYearValue % 4 == 0 && intYearValue % ConstantsDll.ONHUDL != 0) || (intYearValue % 400 == 0))
                {
                    if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWNIDL)
                    {
                        SDate.SelectItem(ConstantsDll.TWEIDL);
                        return;
                    }
                }
                else
                {
                    if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWEIDL)
                    {
                        SDate.SelectItem(27);
                        return;
                    }
                }
            }
            else
            {
                // Reached only for months other than ConstantsDll.TENNINETEEN. For example,
                // choosing "Apr" while day 31 is selected moves the selection to index
                // ConstantsDll.TWNIDL.
                if (SMonth.SelectedItem.Title == "Apr" && Int32.Parse(SDate.SelectedItem.Title) > 30)
                {
                    SDate.SelectItem(ConstantsDll.TWNIDL);
                }
                if (SMonth.SelectedItem.Title == "Jun" && Int32.Parse(SDate.SelectedItem.Title) > 30)
                {
                    SDate.SelectItem(ConstantsDll.TWNIDL);
                }
                if (SMonth.SelectedItem.Title == "Sep" && Int32.Parse(SDate.SelectedItem.Title) > 30)
                {
                    SDate.SelectItem(ConstantsDll.TWNIDL);
                }
                if (SMonth.SelectedItem.Title == "Nov" && Int32.Parse(SDate.SelectedItem.Title) > 30)
                {
                    SDate.SelectItem(ConstantsDll.TWNIDL);
                }
            }

        }
        [Action("SourceAdminFlagHelpClick:")]
        private void SourceAdminFlagHelpClick(NSObject sender)
        {
            try
            {
                // ADMIN_HELP is handed to NSWorkspace to open. A failure is only logged; the
                // user sees no message.
                NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.ADMIN_HELP);
            }
            catch (Exception ex)
            {
                // The error is logged with the tag VC.SAFHC.001, which identifies this handler in
                // the log.
                string ExceptionString = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + ExceptionString + " in VC.SAFHC.001");
            }
        }
        #endregion
    }
}
