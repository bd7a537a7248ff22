/*
 * Handles the view controller's clicks for picking a mail source, logging in and moving between
 * tabs. A click in the source list saves the row title in selectedSource and resets the login
 * fields. It then asks Constants.exporter.Three for host-box visibility and help text, and applies
 * fixed per-source overrides on top. The help buttons and Tab1LoginClick later read the same
 * selectedSource to choose a link, or to decide which fields must be filled before
 * CheckForInternetConnection is queued. The other handlers confirm a stop or open the saving log,
 * keep the date pickers consistent, and toggle paired checkboxes on the second tab.
 */
using System;
using System.Diagnostics;
using Foundation;
using AppKit;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
        /// <summary>
        /// Rebuilds the login panel for the clicked source in three layers. First the controls are
        /// reset to defaults, then the exporter's answer is applied, then the switch applies
        /// per-source overrides. Later layers win, so the order of these steps decides what the
        /// user sees. Any exception is logged with the VC.SLVC01 tag, which can leave the panel
        /// half updated.
        /// </summary>
        partial void SourceListViewClick(NSObject sender)
		{
            try
			{
				SourceListView EsourceList = SourceList;
				// ClickedRow is an nint, so it is narrowed to int before the row lookup.
				int ei = (int)EsourceList.ClickedRow;
				selectedSource = EsourceList.Data.ItemForRow(ei).Title;
				// Clears what an earlier source may have changed: the password help title, the
				// hidden password field, the email label and the admin-flag controls. Without
				// this, choosing a different source would carry the old layout over.
				Tab1Box1PassHelp.Title = ""; Tab1Box1PassHelp.SizeToFit(); Tab1Pass.Hidden = false; Tab1PassText.Hidden = false;
				Tab1EmailText.StringValue = "Email Address"; SourceAdminFlag.Hidden = true; SourceAdminFlagText.Hidden = true; SourceAdminFlagHelp.Hidden = true;
				// The batch-mode checkbox and the IMAP batch flag are reset only when
				// strProductType is not "2". For product type "2" the flag keeps whatever value an
				// earlier click left.
				if (strProductType != "2") { Tab1BatchModeCheck.Hidden = false; Tab1BatchModeCheckLabel.Hidden = false; ConstantsDll.bBatModeIMAPFlag = false; }
				int iTemp1 = 0, iTemp2 = 0; string strTemp = string.Empty, strTemp1 = string.Empty;
				// Three fills the four ref outputs: two flags for host-box visibility and two help
				// titles. They start as 0 and empty, so any output Three leaves alone has no
				// effect below.
				Constants.exporter.Three(selectedSource, ref iTemp1, ref iTemp2, ref strTemp, ref strTemp1);
				if (iTemp1 == 1) { HideHostBox(); }
				// This runs after the hide check, so if both flags are 1 the host box ends up
				// shown.
				if (iTemp2 == 1) { UnHideHostBox(); }
				// An empty result keeps the current title. If Three returns null, Length throws,
				// the catch swallows it and the title is left as it was.
				try { if (strTemp.Length > 0) { Tab1Help1.Title = strTemp; Tab1Help1.SizeToFit(); } } catch { }
				try { if (strTemp1.Length > 0) { Tab1Box1PassHelp.Title = strTemp1; Tab1Box1PassHelp.SizeToFit(); } } catch { }
				// These cases override what Three set. The last three cases replace Tab1Help1's
				// title with a fixed tutorial caption, even when strTemp supplied one.
				switch (selectedSource)
				{
					case "Exchange Server":
						if (strProductType != "2") { Tab1BatchModeCheck.Hidden = true; Tab1BatchModeCheckLabel.Hidden = true; }
						ShowHostBoxForExchangeServer(); 
						break;
						case "Hosted Exchange Server":
						if (strProductType != "2") { Tab1BatchModeCheck.Hidden = true; Tab1BatchModeCheckLabel.Hidden = true; }
						ShowHostBoxForExchangeServer(); Tab1EmailText.StringValue = "Email Address"; break;
					case "FTP Email Accounts": case "ISP (Internet Service Provider)": case "Webmail": case "IMAP Server":
						UnHideHostBox(); Tab1Host.StringValue = ""; Tab1Port.StringValue = ConstantsDll.IMAP_PORT; ConstantsDll.bBatModeIMAPFlag = true; break;
					// Sets the host and port values but leaves host-box visibility to whatever
					// Three decided.
					case "Proton Mail": Tab1Host.StringValue = ConstantsDll.PROTON_HOST; Tab1Port.StringValue = ConstantsDll.IMAP_PORT_PROTON; break;
					case "Office 365":
						if (strProductType != "2") { Tab1BatchModeCheck.Hidden = true; Tab1BatchModeCheckLabel.Hidden = true; }
						Tab1Pass.Hidden = true; Tab1PassText.Hidden = true;
						// The admin-flag controls are shown only when strProductType is not "2".
						// Their help title is forced to "?" in both branches, so the colouring
						// below always has text to work on.
						if (strProductType == "2")
						{ SourceAdminFlag.Hidden = true; SourceAdminFlagText.Hidden = true; SourceAdminFlagHelp.Hidden = true; SourceAdminFlagHelp.Title = "?"; }
						else { SourceAdminFlag.Hidden = false; SourceAdminFlagText.Hidden = false; SourceAdminFlagHelp.Hidden = false; SourceAdminFlagHelp.Title = "?"; }
						break;
					case "Hotmail": case "Outlook":
						if (strProductType != "2") { Tab1BatchModeCheck.Hidden = true; Tab1BatchModeCheckLabel.Hidden = true; }
						Tab1Pass.Hidden = true; Tab1PassText.Hidden = true; break;
					case "Yeah":
						HideHostBox(); Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]"; Tab1Help1.SizeToFit(); break;
					case "Zimbra Cloud":
						HideHostBox(); Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]"; Tab1Help1.SizeToFit(); break;
					case "Zoho Mail":
						HideHostBox(); Tab1Help1.Title = "[ Visit settings and troubleshooting tutorial ]"; Tab1Help1.SizeToFit(); break;
				}
				// When iBKMode is 1, the three help buttons get blue titles. Otherwise darkmode()
				// styles them. This must run after the switch, because the attributed titles are
				// built from the final title text.
				if (iBKMode == 1)
				{
					NSColor blueColor = NSColor.Blue; NSMutableAttributedString stringHolder1 = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
					// Each range runs from 0 to the full title length, so the colour covers the
					// whole title. An empty title gives a zero-length range.
					NSRange stringRange1 = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length); NSRange stringRange2 = new NSRange(0, Tab1Help1.Cell.Title.Length);
					stringHolder1.AddAttribute(NSStringAttributeKey.ForegroundColor, blueColor, stringRange1);
					Tab1Box1PassHelp.Cell.AttributedTitle = stringHolder1; NSMutableAttributedString stringHolder2 = new NSMutableAttributedString(Tab1Help1.Cell.Title);
					stringHolder2.AddAttribute(NSStringAttributeKey.ForegroundColor, blueColor, stringRange2);
					Tab1Help1.Cell.AttributedTitle = stringHolder2; NSRange stringRange3 = new NSRange(0, SourceAdminFlagHelp.Cell.Title.Length);
					NSMutableAttributedString stringHolder3 = new NSMutableAttributedString(SourceAdminFlagHelp.Cell.Title);
					stringHolder3.AddAttribute(NSStringAttributeKey.ForegroundColor, blueColor, stringRange3); SourceAdminFlagHelp.Cell.AttributedTitle = stringHolder3;
				} else { darkmode(); }
			}
            catch (Exception ex)
            {
                string exp = string.Format(ConstantsDll.TWELVE, ex); LogDll.WriteErrorLog(" " + exp + " in VC.SLVC01");
            }
		}

		/// <summary>
		/// Marks StartEmailBk as the active navigation button: it loses its border and gets a fill
		/// colour, while the other three keep borders. It then shows the first left pane and
		/// selects tab index 1.
		/// </summary>
		partial void StartEmailBackupClick(NSObject sender)
		{
			SelectEmailBkSource.Bordered = true; StartEmailBk.Bordered = false; FilterOptions.Bordered = true; EmailBkReports.Bordered = true;
			StartEmailBk.Cell.BackgroundColor = NSColor.FromCalibratedRgb(5, 122, 236);
			Tab2LeftPane.Hidden = true; Tab1LeftPane.Hidden = false; NSTabViewItem item = TabView.Item(1); TabView.Select(item);
		}

		/// <summary>
		/// One button does two jobs depending on its current title: "Stop" asks for confirmation,
		/// and "Show Report" opens the saving log. Any other title does nothing.
		/// </summary>
		partial void StopButtonClick(NSObject sender)
		{
            try 
			{
				if (StopButton.Title == "Stop")
				{
					NSAlert showSaveResult = new NSAlert
					{
						AlertStyle = NSAlertStyle.Informational,
						InformativeText = "Are you sure, you want to stop ?",
						Icon = NSImage.ImageNamed(NSImageName.Computer),
						MessageText = "Abort"
					};
					showSaveResult.AddButton("Ok"); showSaveResult.AddButton("Cancel");
					nint indexValueResult = showSaveResult.RunModal();
					// Only sets StopFlag. Whatever polls the flag does the actual stopping. Any
					// other modal result leaves the flag unchanged.
					if (indexValueResult == ConstantsDll.ONTHDL) { StopFlag = true; }
				}
				else if (StopButton.Title == "Show Report")
				{
					string reportNameVal = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
					// Builds the log path from the user's Desktop folder, the product root
					// directory and the product-name directory, with ConstantsDll.TEN between each
					// part, ending in SavingLog.txt.
					reportNameVal = reportNameVal + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + "/SavingLog.txt";
					// A missing report file is not opened (OpenFile returns false).
					NSWorkspace.SharedWorkspace.OpenFile(reportNameVal);
				}
			}catch(Exception exp)
            {
                string exc = string.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in VC.T4StopButtonClick func");
            }
		}

		/// <summary>
		/// Keeps the selected day valid for the selected year and month after the year changes.
		/// Parse errors on the popup titles are caught and logged with the SYC01 tag.
		/// </summary>
		partial void SYearClick(NSObject sender)
		{
            try
            {
                int yearVal = Int32.Parse(SYear.SelectedItem.Title);
                // Divisibility test on the year: divisible by 4 and not by ConstantsDll.ONHUDL, or
                // divisible by 400.
                if ((((yearVal % 4) == 0) && ((yearVal % ConstantsDll.ONHUDL) != 0)) || ((yearVal % 400) == 0))
                {
                    // The day is clamped only when the month title equals
                    // ConstantsDll.TENNINETEEN. For other months the current index is simply
                    // selected again.
                    if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN)
                    {
                        if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWNIDL) { try { SDate.SelectItem(ConstantsDll.TWEIDL); } catch { } }
                    }
                    else { nint selval = SDate.IndexOfSelectedItem; SDate.SelectItem(selval); }
                }
                else
                {
                    // In the non-matching year branch, a day above ConstantsDll.TWEIDL is moved to
                    // index 27, and the leap branch above selects index ConstantsDll.TWEIDL. This
                    // clamp has no try/catch of its own, so a failure goes to the outer log.
                    if (SMonth.SelectedItem.Title == ConstantsDll.TENNINETEEN) { if (Int32.Parse(SDate.SelectedItem.Title) > ConstantsDll.TWEIDL) { SDate.SelectItem(27); } }
                    else { nint selval = SDate.IndexOfSelectedItem; SDate.SelectItem(selval); }
                }
                System.DateTime.IsLeapYear(yearVal);
            }
            catch (Exception exp)
            {
                string exc = String.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in SYC01");
            }
        }

        /// <summary>
        /// Opens the password-help target for the current selectedSource. Five sources use
        /// dedicated web links, and the two Yahoo entries share one link.
        /// </summary>
        partial void Tab1Box1PassHelpClick(NSObject sender)
        {
            try
            {
                switch (selectedSource)
                {
                    case "AOL": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.AOL_HELP_LINK)); break;
                    case "Proton Mail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.PROTON_HELP_LINK)); break;
                    case "Yahoo Mail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK)); break;
                    case "Yahoo Small Business Mail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK)); break;
                    case "Yandex": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YANDEX_HELP_LINK)); break;
                    case "Gmail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.GMAIL_HELP_LINK)); break;
                    // Every source not listed above opens ConstantsDll.IMAPHELPURL through
                    // OpenFile rather than OpenUrl.
                    default: NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.IMAPHELPURL); break;
                }
            }
            catch(Exception exp)
            {
                string exc = string.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in VC.T1B1PHC01");
            }
        }

		/// <summary>
		/// Same routing pattern as the password help, with a longer source list and a second local
		/// help target.
		/// </summary>
		partial void Tab1Help1Click(NSObject sender)
		{
            try
            {
                switch (selectedSource)
                {
                    case "GMX": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.GMX_HELP_LINK)); break;
                    case "AOL": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.AOL_HELP_LINK)); break;
                    case "G Suite": case "Gmail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.GMAIL_HELP_LINK)); break;
                    case "Proton Mail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.PROTON_HELP_LINK)); break;
                    case "Yahoo Mail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK)); break;
                    case "Yahoo Small Business Mail": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK)); break;
                    case "Yandex": NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YANDEX_HELP_LINK)); break;
                    // These sources share ConstantsDll.IMAPHELPURL_NEW. Anything unmatched falls
                    // back to the older IMAPHELPURL.
                    case "Office 365": case "Hotmail": case "Outlook": case "AT&T": case "Comcast": case "FastMail": case "Zoho Mail": case "iCloud": case "Exchange Server": case "Hosted Exchange Server": NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.IMAPHELPURL_NEW); break;
                    default: NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.IMAPHELPURL); break;
                }
            }
            catch(Exception exp)
            {
                string exc = string.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in VC.T1H1C01");
            }
		}

		partial void Tab1HostClick(NSObject sender)
		{
            try { NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.IMAPHELPURL); } catch(Exception exp)
            {
                string exc = string.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in VC.T1HC01");
            }
		}

		/// <summary>
		/// Runs the checks in this order: email present, '@' for some hosted sources, password
		/// unless the source is FO, UO or MH, '@' for UO and MH, then host and port when the host
		/// box is visible. Each failure shows an alert, queues the login button to be re-enabled
		/// and returns.
		/// </summary>
		partial void Tab1LoginClick(NSObject sender)
		{
			// Clears batch_mode and the admin-CSV click flag, and disables the login button so
			// repeated clicks cannot start a second attempt while this one runs.
			ConstantsDll.batch_mode = ConstantsDll.ZEDL; DisableTab1LoginButton(); iAdminCSVButtonClickFlagG = ConstantsDll.ZEDL;
			if (Tab1Email.StringValue.Length == ConstantsDll.ZEDL)
			{
				NSAlert showAlert = new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Computer), InformativeText = "You have not entered email address.", MessageText = "Email is missing" }; showAlert.RunModal();
                // Re-enabling is queued on the main thread instead of run inline. The same pattern
                // repeats after every failed check below.
                BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); }); return;
			}
			// For these hosted sources the email must include a domain, so an entry without '@' is
			// rejected.
			if (selectedSource == "EarthLink" || selectedSource == "BlueHost" || selectedSource == "HostGator" || selectedSource == "HostMonster" || selectedSource == "DreamHost" || selectedSource == "SiteGround" || selectedSource == "IceWarp Cloud" || selectedSource == "Roundcube Webmail" || selectedSource == "SquirrelMail Webmail" || selectedSource == "Zimbra Cloud" || selectedSource == "Axigen" || selectedSource == "SmarterMail" || selectedSource == "Network Solutions" || selectedSource == "NameCheap")
			{
				if (Tab1Email.StringValue.LastIndexOf("@") == -1)
				{
					NSAlert showAlert = new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Computer), InformativeText = "Please enter full email address along with domain name (@yourdomain.com).", MessageText = "Incorrect Email" }; showAlert.RunModal();
                    BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); }); return;
				}
			}
			// FO, UO and MH are exempt from the password check. UO and MH still get their own '@'
			// check on the next line.
			if (selectedSource != ConstantsDll.FO && selectedSource != ConstantsDll.UO && selectedSource != ConstantsDll.MH && Tab1Pass.StringValue.Length == ConstantsDll.ZEDL)
			{
				NSAlert showAlert = new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Computer), InformativeText = "You have not entered password.", MessageText = "Password is missing" }; showAlert.RunModal();
                BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); }); return;
			}
			if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH) { if (Tab1Email.StringValue.LastIndexOf("@") == -1) { NSAlert showAlert = new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Computer), InformativeText = "Please enter valid email id.", MessageText = "Wrong Email" }; showAlert.RunModal(); BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); }); return; } }
			// Host and port are checked only while the host box is visible (HostHideFlag false).
			// Sources whose box Three or the switch hid skip this check.
			if (HostHideFlag == false)
			{
				string txt = "";
				// NINETEEN and TWENTY take their host from the Exchange host field instead of
				// Tab1Host, and have no port (ShowHostBoxForExchangeServer hides Tab1Port).
				bool bExchange = selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY;
				if (bExchange) { txt = HostExServer.StringValue; } else { txt = Tab1Host.StringValue; }
				if (txt.Length == ConstantsDll.ZEDL) { NSAlert showAlert = new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Computer), InformativeText = "You have not entered host details.", MessageText = "Host is missing" }; showAlert.RunModal(); BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); }); return; }
				if (!bExchange && Tab1Port.StringValue.Length == ConstantsDll.ZEDL) { NSAlert showAlert = new NSAlert { AlertStyle = NSAlertStyle.Warning, Icon = NSImage.ImageNamed(NSImageName.Computer), InformativeText = "You have not entered port details.", MessageText = "Port is missing" }; showAlert.RunModal(); BeginInvokeOnMainThread(() => { EnableTab1LoginButton(); }); return; }
			}
			// The progress bar and status text are shown and the animation is started before the
			// connection check is queued.
			Tab1ProgressBar.Hidden = false; Tab1ConnectionStatusText.Hidden = false; Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            Tab1ProgressBar.StartAnimation(this);
            // CheckForInternetConnection runs after this handler returns. It is queued on the main
            // thread and not awaited here.
            BeginInvokeOnMainThread(() => { CheckForInternetConnection(); });
		}

		partial void Tab1ResetClick(NSObject sender)
		{
            try
            {
                // Clears the email, password and host fields and the cached Tab1Source values. The
                // port field and selectedSource are left as they are.
                Tab1Email.StringValue = ""; Tab1Pass.StringValue = ""; Tab1Host.StringValue = ""; Tab1SourceEmail = ""; Tab1SourcePass = ""; Tab1SourceHost = "";
            }
            catch (Exception exp)
            {
                string exc = string.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in VC.T1RC01");
            }
		}

		#region OTHERS
		partial void Tab2Box3HostHelpClick(NSObject sender)
		{
            try { NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.IMAPHELPURL); }catch(Exception exp) { string exc = string.Format(ConstantsDll.TWELVE, exp); LogDll.WriteErrorLog(" " + exc + " in VC.T1H1C01"); }
		}

		/// <summary>
		/// Keeps the A and P checkboxes exclusive: turning one off turns the other on. The
		/// default-folder checkbox is enabled only while P is on, and it is switched off whenever
		/// it is disabled.
		/// </summary>
		partial void Tab2Box4ACheckClick(NSObject sender)
		{
			if (Tab2Box4ACheck.State == NSCellStateValue.On) { Tab2Box4PCheck.State = NSCellStateValue.Off; Tab2DefaultFolder.State = NSCellStateValue.Off; Tab2DefaultFolder.Enabled = false; }
			else { Tab2Box4PCheck.State = NSCellStateValue.On; Tab2DefaultFolder.Enabled = true; }
		}

		/// <summary>
		/// Mirror of the A handler, so the pair ends up in the same state whichever checkbox is
		/// clicked.
		/// </summary>
		partial void Tab2Box4PCheckClick(NSObject sender)
		{
			if (Tab2Box4PCheck.State == NSCellStateValue.On) { Tab2Box4ACheck.State = NSCellStateValue.Off; Tab2DefaultFolder.Enabled = true; }
			else
			{ Tab2Box4ACheck.State = NSCellStateValue.On; Tab2DefaultFolder.State = NSCellStateValue.Off; Tab2DefaultFolder.Enabled = false; }
		}

		/// <summary>
		/// Copies the default-folder checkbox into bDF. A state of 0 means off.
		/// </summary>
		partial void Tab2DefaultFolderClick(NSObject sender)
		{
			if (Tab2DefaultFolder.State == 0)
			{
				bDF = false;
				// The language controls follow bDF only for the destinations listed in Tab2Combo.
				// Any other selection leaves their enabled state unchanged.
				if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH || Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY) { ChangeLangCheck.Enabled = false; ChangeLangPopup.Enabled = false; }
			}
			else
			{
				bDF = true;
				if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH || Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY) { ChangeLangCheck.Enabled = true; ChangeLangPopup.Enabled = true; }
			}
		}

		/// <summary>
		/// Forwards to FilterOptionsClick, passing this controller as the sender, so this button
		/// behaves the same as the filter navigation button.
		/// </summary>
		partial void Tab2FilterOptionButtonClick(NSObject sender)
		{
			FilterOptionsClick(this);
		}
        #endregion
    }
}
