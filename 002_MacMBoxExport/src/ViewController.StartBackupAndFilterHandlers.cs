/*
 * Handles the start-backup button and the filter-tab check boxes of the main view controller. The
 * start button works in two clicks. While its title is "Next", it rebuilds the admin user list
 * from nodeTree, runs Tab1NextThread_FillTreeData on a BackgroundWorker and renames itself "Start
 * Backup". The next click copies the option check boxes into controller fields, gathers the
 * selected folders, validates destination inputs and starts a login worker for account
 * destinations or an export worker for path destinations. The remaining actions enable or disable
 * dependent filter and attachment controls from their boxes, or show help alerts; state passes
 * through controller fields and the shared Constants, Constants.exporter and ConstantsDll members
 * rather than parameters.
 */
using System;
using System.IO;
using System.ComponentModel;
using Foundation;
using AppKit;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
        #region Navigations

		/// <summary>
		/// The button's Title decides the phase: "Next" runs the admin analysis, and any other
		/// title runs validation and starts the backup. Each failed validation shows a modal
		/// NSAlert and returns before a worker is created, so a rejected click starts nothing.
		/// </summary>
		[Action("Tab2StartBackupClick:")]
		void Tab2StartBackupClick(Foundation.NSObject sender)
		{
			// Batch mode is handled entirely by Tab2StartBackupClickBatchMode; returning here
			// leaves the interactive controls below untouched.
			if (ConstantsDll.bBatchModeFlag == true)
            {
                Tab2StartBackupClickBatchMode();
                return;
            }

            AdminLabel.StringValue = "";
           
            AdminCsv.Hidden = true;

			// Renaming the button to "Start Backup" here is what sends the following click into
			// the backup branch.
			if (Tab2StartBackup.Title == "Next")
			{
                AdminLabel.StringValue = "";
                iOfficeAdminCount = ConstantsDll.ZEDL;
                Tab2StartBackup.Title = "Start Backup";
               
                Tab2WaitCursor.StartAnimation(this);
				// Both start buttons are disabled so the analysis cannot be launched again from
				// either tab while its worker runs.
				Tab2StartBackup.Enabled = false;
                Tab3StartBackup.Enabled = false;

				// Only an FO source with bIAmAdminFlagS set and an iOfficeAdminCount of 1 gets the
				// user-analysis message and locked destination controls; every other case
				// re-enables those controls.
				if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true && iOfficeAdminCount == 1)
				{
                    Tab2WaitMessage2.StringValue = "Analysing users. Please wait...";
                    Tab2Combo.Enabled = false;
                    DestPathField.Enabled = false;
                    Tab2Box1DestPathBrowseBT.Enabled = false;
                    Tab2Box1DestPathText.Enabled = false;
				}
				else
				{
					Tab2WaitMessage2.StringValue = "Analysing folders. Please wait...";
                    Tab2Combo.Enabled = true;
                    DestPathField.Enabled = true;
                    Tab2Box1DestPathBrowseBT.Enabled = true;
                    Tab2Box1DestPathText.Enabled = true;
				}

				Tab2WaitMessage.StringValue = "";
                Tab2StopButton.Hidden = false;
				Tab2StopButton.Enabled = true;

				// The admin list is emptied before GetSelectedItemsAdmin so it starts each pass
				// from nothing.
				Constants.exporter.OfficeAdminUserList.Clear();

				GetSelectedItemsAdmin(nodeTree);

				// A fresh worker is made per click with only DoWork wired, so this method returns
				// as soon as the work is queued.
				BackgroundWorker bkThrAdmin = new BackgroundWorker();
				bkThrAdmin.DoWork += new DoWorkEventHandler(Tab1NextThread_FillTreeData);
				bkThrAdmin.RunWorkerAsync();
			}
			else
			{
				// One list on Constants and six on Constants.exporter are emptied together, so
				// GetSelectedItems starts from empty lists.
				Constants.exporter.inputListFin.Clear();
				Constants.inputListFinFID.Clear();
				Constants.exporter.inputListAEmail.Clear();
				Constants.exporter.inputListFinRoot.Clear();
				Constants.exporter.TotEMailsPerFolderCountList.Clear();
                Constants.exporter.inputListFinArchFlag.Clear();
                Constants.exporter.inputListFinUserEmail.Clear();

                // Check box states are snapshotted into bool fields here, before any worker is
                // started below.
                if (Tab2DefaultFolder.State == NSCellStateValue.Off)
				{
					bDF = false;
				}
				else
				{
					bDF = true;
				}

                if (Tab2AdminRadio.State == NSCellStateValue.Off)
				{
					bAdminFlag = false;
				}
				else
				{
					bAdminFlag = true;
				}

				// With the language box off, selectedLang takes ConstantsDll.NINEONE instead of
				// the popup's title.
				if (ChangeLangCheck.State == NSCellStateValue.On)
				{
					ChangeLangFlag = true;
					selectedLang = ChangeLangPopup.SelectedItem.Title;
				}
				else
				{
					ChangeLangFlag = false;
					selectedLang = ConstantsDll.NINEONE;
				}

                if(Tab2Box4PCheck.State == NSCellStateValue.Off)
				{
					bPMailBox = false;
				}
				else
				{
					bPMailBox = true;
				}

				if (Tab2Box4ACheck.State == NSCellStateValue.Off)
				{
					bAMailBox = false;
				}
				else
				{
					bAMailBox = true;
				}

                // The PDF flags are refreshed only for TENTWOTWO or TENTWOTHREE titles; for any
                // other title bPDFFlag and bPDFFlag1 keep their earlier values. bPDFFlag1 is also
                // mirrored into the static ConstantsDll.bPDFFlag1.
                if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTWO)
				{
                    if(Tab2PdfCheck1.State == NSCellStateValue.On)
                    {
                        bPDFFlag = true;
                    }
                    else
                    {
                        bPDFFlag = false;
                    }

                    if (Tab2PdfCheck2.State == NSCellStateValue.On)
					{
						bPDFFlag1 = true;
						ConstantsDll.bPDFFlag1 = true;
					}
					else
					{
						bPDFFlag1 = false;
						ConstantsDll.bPDFFlag1 = false;
					}
				}

				// Same PDF flag copying as the block above, for the TENTWOTHREE title.
				if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOTHREE)
				{
                    if (Tab2PdfCheck1.State == NSCellStateValue.On)
                    {
                        bPDFFlag = true;
                    }
                    else
                    {
                        bPDFFlag = false;
                    }

                    if (Tab2PdfCheck2.State == NSCellStateValue.On)
					{
						bPDFFlag1 = true;
						ConstantsDll.bPDFFlag1 = true;
					}
					else
					{
						bPDFFlag1 = false;
						ConstantsDll.bPDFFlag1 = false;
					}
				}

				GetSelectedItems(nodeTree);

				// The count of inputListFin after GetSelectedItems decides whether anything was
				// picked; at or below ConstantsDll.ZEDL the run stops with an alert.
				if (Constants.exporter.inputListFin.Count <= ConstantsDll.ZEDL)
				{
					var msg1 = new NSAlert()
					{
						AlertStyle = NSAlertStyle.Informational,
						Icon = NSImage.ImageNamed(NSImageName.Caution),
						InformativeText = "You have not selected any files or folders.",
						MessageText = "Missing User Input",
					};

					msg1.RunModal();

					return;
				}

				// iExportType drives the host, login worker and export worker choices below.
				iExportType = Constants.exporter.GetSelectedExportType(Tab2Combo.SelectedItem.Title);

				if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
				{
					GetAttSettings();
				}

				// These titles take account details and always end in a login worker; every other
				// title goes to the else branch, which requires a destination path instead.
				if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.MG || Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.ER || Tab2Combo.SelectedItem.Title == ConstantsDll.AY || Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY || Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
				{
                    // Outside FOS, NINETEEN and TWENTY, details come from the Tab2Box3 fields:
                    // email is always required, password unless the title is UO or MH, host and
                    // port only for MI. Checks run in that order, so one click reports one missing
                    // field.
                    if (Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN && Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY)
                    {
                        if (Tab2Box3EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            var msg1 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Informational,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address.",
                                MessageText = "Missing Email",
                            };

                            msg1.RunModal();

                            return;
                        }

                        if (Tab2Combo.SelectedItem.Title != ConstantsDll.UO && Tab2Combo.SelectedItem.Title != ConstantsDll.MH && Tab2Box3PassEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            var msg1 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Informational,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password.",
                                MessageText = "Missing Password",
                            };

                            msg1.RunModal();

                            return;
                        }

                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI)
                        {
                            if (Tab2Box3HostEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " host.",
                                    MessageText = "Missing Host",
                                };

                                msg1.RunModal();

                                return;
                            }

                            if (Tab2Box3PortEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " port.",
                                    MessageText = "Missing Port",
                                };

                                msg1.RunModal();

                                return;
                            }
                        }

                        IMAPEmailDest = Tab2Box3EmailEdit.StringValue.Trim();
                        IMAPPassDest = Tab2Box3PassEdit.StringValue.Trim();
                    }
                    else
                    {

                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.UO || Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
                        {
                            if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address",
                                    MessageText = "Missing Server",
                                };

                                msg1.RunModal();

                                return;
                            }

                            EWSServer = "";
                            EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                            EWSPass = "";
                        }


                        // FOS needs only an email from Tab2Box4; EWSServer and EWSPass are reset
                        // to empty strings so values from an earlier run are not reused.
                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS)
                        {
                            if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address",
                                    MessageText = "Missing Server",
                                };

                                msg1.RunModal();

                                return;
                            }

                            EWSServer = "";
                            EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                            EWSPass = "";
                        }

                        // NINETEEN and TWENTY need email, password and server from Tab2Box4,
                        // checked in that order; all three are stored trimmed in the EWS fields.
                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                        {
                            if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " login details",
                                    MessageText = "Missing Server",
                                };

                                msg1.RunModal();

                                return;
                            }

                            if (Tab2Box4PassEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password",
                                    MessageText = "Missing Server",
                                };

                                msg1.RunModal();

                                return;
                            }

                            if (Tab2Box4ServerEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                var msg1 = new NSAlert()
                                {
                                    AlertStyle = NSAlertStyle.Informational,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " server name.",
                                    MessageText = "Missing Server",
                                };

                                msg1.RunModal();

                                return;
                            }

                            EWSServer = Tab2Box4ServerEdit.StringValue.Trim();
                            EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                            EWSPass = Tab2Box4PassEdit.StringValue.Trim();
                        }



                    }

                    // For types 14, 15, 18 and 19, host and port come from ConstantsDll, and a
                    // name with no "@" gets a domain suffix: for type 14, "user" becomes "user" +
                    // ConstantsDll.GMAIL_ID, while "user@host" stays as typed.
                    if (iExportType == 14)
                    {
                        IMAPHostDest = ConstantsDll.GMAIL_HOST;
                        IMAPPortDest = ConstantsDll.IMAP_PORT;

                        if (IMAPEmailDest.LastIndexOf("@") == -1)
                        {
                            IMAPEmailDest = IMAPEmailDest + ConstantsDll.GMAIL_ID;
                        }
                    }
                    else if (iExportType == 15)
                    {
                        IMAPHostDest = ConstantsDll.GMAIL_HOST;
                        IMAPPortDest = ConstantsDll.IMAP_PORT;

                        if (IMAPEmailDest.LastIndexOf("@") == -1)
                        {
                            IMAPEmailDest = IMAPEmailDest + ConstantsDll.GMAIL_ID;
                        }
                    }
                    else if (iExportType == 16)
                    {
                        // Type 16 takes EWSEmail from Tab2Box4EmailEdit and leaves the IMAP host
                        // and port unchanged.
                        EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                    }
                    else if (iExportType == 17)
                    {
                        // Type 17, like 23 below, rejects an address without "@" rather than
                        // appending a suffix, then copies the IMAP email and password into the EWS
                        // fields.
                        IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
                        IMAPPortDest = ConstantsDll.IMAP_PORT;

                        if (IMAPEmailDest.LastIndexOf("@") == -1)
                        {
                            var msg1 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Informational,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "Please enter a valid email id",
                                MessageText = "Wrong Email Id",
                            };

                            msg1.RunModal();

                            return;
                        }

                        EWSEmail = IMAPEmailDest;
                        EWSPass = Tab2Box3PassEdit.StringValue.Trim();
                    }
                    else if (iExportType == 18)
                    {
                        IMAPHostDest = ConstantsDll.REDIFF_HOST;
                        IMAPPortDest = ConstantsDll.IMAP_PORT;

                        if (IMAPEmailDest.LastIndexOf("@") == -1)
                        {
                            IMAPEmailDest = IMAPEmailDest + ConstantsDll.REDIFF_ID;
                        }
                    }
                    else if (iExportType == 19)
                    {
                        IMAPHostDest = ConstantsDll.YAHOO_HOST;
                        IMAPPortDest = ConstantsDll.IMAP_PORT;

                        if (IMAPEmailDest.LastIndexOf("@") == -1)
                        {
                            IMAPEmailDest = IMAPEmailDest + ConstantsDll.YAHOO_ID;
                        }
                    }
                    else if (iExportType == 13)
                    {
                        // Type 13 uses the host and port typed into Tab2Box3.
                        IMAPHostDest = Tab2Box3HostEdit.StringValue.Trim();
                        IMAPPortDest = Tab2Box3PortEdit.StringValue.Trim();
                    }
                    else if (iExportType == 23)
                    {
                        IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
                        IMAPPortDest = ConstantsDll.IMAP_PORT;

                        if (IMAPEmailDest.LastIndexOf("@") == -1)
                        {
                            var msg1 = new NSAlert()
                            {
                                AlertStyle = NSAlertStyle.Informational,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "Please enter a valid email id",
                                MessageText = "Wrong Email Id",
                            };

                            msg1.RunModal();

                            return;
                        }

                        EWSEmail = IMAPEmailDest;
                        EWSPass = Tab2Box3PassEdit.StringValue.Trim();
                    }

                    // A false from GetTab3Filters stops the start; an exception inside it is only
                    // logged under this tag, and the start continues as if the filters passed.
                    try
					{
						if (GetTab3Filters() == false)
						{
							return;
						}
					}
					catch (Exception ex)
					{
						string errlog = string.Format(ConstantsDll.TWELVE, ex);
						LogDll.WriteErrorLog(" " + errlog + " in VC.T2SBC02.001");
					}

					Tab2WaitCursor.Hidden = false;
					Tab2WaitCursor.StartAnimation(this);

					// Types 22 and 26 get a connecting message without the word "server".
					if(iExportType == 22 || iExportType == 26)
					{
						Tab2WaitMessage2.StringValue = "Connecting to " + Tab2Combo.SelectedItem.Title + ". Please wait...";
					}
					else
					{
						Tab2WaitMessage2.StringValue = "Connecting to " + Tab2Combo.SelectedItem.Title + " server. Please wait...";
					}
					
					Tab2WaitMessage.StringValue = "";

					Tab2WaitMessage.Hidden = true;
                    Tab2StopButton.Hidden = true;
					
					SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;
					
					// Reset before each run so a stop request left from the previous run is
					// cleared.
					StopFlag = false;
					
					HideXButton();

					Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
					// ProgressValue is one item's share of ConstantsDll.ONHUDL: with 4 entries in
					// inputListFin, each gets ONHUDL / 4. The earlier count check returns for
					// lists at or below ZEDL, so only lists that passed it reach this division.
					ProgressValue = ConstantsDll.ONHUDL / (Constants.exporter.inputListFin.Count);
						
					BackgroundWorker bkThrLogin = new BackgroundWorker();
					
					// Types 16, 22, 26, 17 and 23 log in through Tab2_EWSLoginThread; every other
					// type goes through Tab2_IMAPLoginThread.
					if (iExportType == 16 || iExportType == 22 || iExportType == 26 || iExportType == 17 || iExportType == 23)
					{
						bkThrLogin.DoWork += new DoWorkEventHandler(Tab2_EWSLoginThread);
					}
					else
					{
						bkThrLogin.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
					}
					
					bkThrLogin.RunWorkerAsync();
				}
				else
				{
					// Path branch: an empty destination field stops the run before any table or
					// folder is touched.
					if (DestPathField.StringValue.Length == ConstantsDll.ZEDL)
					{
						var msg1 = new NSAlert()
						{
							AlertStyle = NSAlertStyle.Informational,
							Icon = NSImage.ImageNamed(NSImageName.Caution),
							InformativeText = "You have not selected destination path.",
							MessageText = "Missing Path",
						};

						msg1.RunModal();

						return;
					}
						
					// The results table is emptied, rebound to its data source with a new
					// delegate, and reloaded so it shows no rows from a previous run.
					Tab4DataSourceObj.Tab4TableList.Clear();

					Tab4Table.DataSource = Tab4DataSourceObj;

					Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);

					Tab4Table.ReloadData();

					Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
					ProgressValue = ConstantsDll.ONHUDL / (Constants.exporter.inputListFin.Count);

					// Recomputed from the same combo title, so it yields the same value as the
					// earlier call.
					iExportType = Constants.exporter.GetSelectedExportType(Tab2Combo.SelectedItem.Title);

                    SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;

					StopButton.Title = "Stop";

					// Runs the email-backup-reports action as if it had been clicked.
					EmailBackupReportsClick(this);

					StopFlag = false;

					DateTime GT = System.DateTime.Now;

					// Index 16 is the seventeenth string of GetDateTimeFormats() for the current
					// time; that list depends on the current culture, so the folder suffix's form
					// follows the system locale, and the array needs more than 16 entries.
					string strT = GT.GetDateTimeFormats() [16];

					// DFP is the chosen base path, then ConstantsDll.TEN, then that date string.
					DFP = strDestFilePathTab3 + ConstantsDll.TEN + strT;

                    // The dated folder is created unless the title is in this list. For TENTWOFOUR
                    // it is created only when bFilter8 is set, and filePathExportEmail is not
                    // assigned. For any other title it is created and filePathExportEmail points
                    // to it. If creation throws, the error is logged and DFP falls back to
                    // strDestFilePathTab3 without the date suffix.
                    if (Tab2Combo.SelectedItem.Title != ConstantsDll.MI && Tab2Combo.SelectedItem.Title != ConstantsDll.BT && Tab2Combo.SelectedItem.Title != ConstantsDll.MG && Tab2Combo.SelectedItem.Title != ConstantsDll.SG && Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && Tab2Combo.SelectedItem.Title != "Outlook" && Tab2Combo.SelectedItem.Title != "Rediffmail" && Tab2Combo.SelectedItem.Title != "Yahoo" && Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN && Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY && Tab2Combo.SelectedItem.Title != ConstantsDll.MH)
                    {
                        try
                        {
                            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                            {
                                if (bFilter8 == true)
                                {
                                    Directory.CreateDirectory(DFP);
                                }
                            }
                            else
                            {
                                Directory.CreateDirectory(DFP);
                                filePathExportEmail = DFP;
                            }
                        }
                        catch (Exception ex)
                        {
							string errlog = string.Format(ConstantsDll.TWELVE, ex);
							LogDll.WriteErrorLog(" " + errlog + " in VC.NextButtonClick03 func");

                            DFP = strDestFilePathTab3;
                        }
                    }

                    HideXButton();

					// Unlike the account branch, a false from GetTab3Filters here also opens the
					// filter options before returning; exceptions are only logged.
					try
					{
						if (GetTab3Filters() == false)
						{
							FilterOptionsClick(this);
							return;
						}
					}
					catch (Exception ex)
					{
						string errlog = string.Format(ConstantsDll.TWELVE, ex);
						LogDll.WriteErrorLog(" " + errlog + " in VC.T2SBC02");
					}

					// Source checks win over export type: FO, NINETEEN or TWENTY sources use the
					// Office365-source worker, and UO or MH sources use DoWorkSO, whatever
					// iExportType is. Only other sources fall through to the 16/22/26, 17/23 or
					// default workers.
					BackgroundWorker bkThrT4 = new BackgroundWorker();

                    if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                    {
                        bkThrT4.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
                    }
                    else if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
                    {
                        bkThrT4.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSO);
                    }
                    else if (iExportType == 16 || iExportType == 22 || iExportType == 26)
					{
						bkThrT4.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkOffice365);
					}
					else if (iExportType == 17 || iExportType == 23)
					{
						bkThrT4.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkTO);
					}
					else
					{
						bkThrT4.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
					}

					bkThrT4.RunWorkerAsync();
                }              
			}
		}

		/// <summary>
		/// Asks before stopping, with "Ok" added first and "Cancel" second. Tab2StopFlag becomes 1
		/// only when RunModal's result equals ConstantsDll.ONTHDL; setting the flag is this
		/// method's only effect, and no worker is cancelled directly here.
		/// </summary>
		[Action("Tab2StopButtonClick:")]
		void Tab2StopButtonClick(Foundation.NSObject sender)
		{
			var msg1 = new NSAlert()
			{
				AlertStyle = NSAlertStyle.Critical,
				InformativeText = "Are you sure, you want to stop ?",
				Icon = NSImage.ImageNamed(NSImageName.Caution),
				MessageText = "Abort",
			};

			msg1.AddButton("Ok");
			msg1.AddButton("Cancel");
                               
			if (msg1.RunModal() == ConstantsDll.ONTHDL)
			{
                Tab2StopFlag = 1;
			}
		}

        /// <summary>
        /// Turning the attachment box on enables all ten attachment controls, then reruns the
        /// extension and size handlers. Controls under an unchecked extension or size box are thus
        /// disabled again instead of staying enabled by the assignments above.
        /// </summary>
        [Action("Tab3AttCheckClick:")]
		void Tab3AttCheckClick(Foundation.NSObject sender)
		{
			if (Tab3AttCheck.State == NSCellStateValue.On)
			{
				Tab3AttExtCheck.Enabled = true;
				Tab3AttDocCheck.Enabled = true;
				Tab3AttXlsCheck.Enabled = true;
				Tab3AttPdfCheck.Enabled = true;
				Tab3AttUserDefinedExtCheck.Enabled = true;
				Tab3AttUserDefinedExtCheckEdit.Enabled = true;
				Tab3AttSaveCheck.Enabled = true;
				Tab3AttSizeCheck.Enabled = true;
				Tab3AttSizeEdit.Enabled = true;
				Tab3AttSizeLabel.Enabled = true;

				Tab3AttExtCheckClick(this);
				Tab3AttSizeCheckClick(this);
			}
			else
			{
				Tab3AttExtCheck.Enabled = false;
				Tab3AttDocCheck.Enabled = false;
                Tab3AttXlsCheck.Enabled = false;
                Tab3AttPdfCheck.Enabled = false;
				Tab3AttUserDefinedExtCheck.Enabled = false;
				Tab3AttUserDefinedExtCheckEdit.Enabled = false;
				Tab3AttSaveCheck.Enabled = false;
				Tab3AttSizeCheck.Enabled = false;
				Tab3AttSizeEdit.Enabled = false;
				Tab3AttSizeLabel.Enabled = false;
			}
		}

		/// <summary>
		/// Same pattern one level down: the extension choices are enabled, then
		/// Tab3AttUserDefinedExtCheckClick disables the custom-extension field again if its own box
		/// is off.
		/// </summary>
		[Action("Tab3AttExtCheckClick:")]
		void Tab3AttExtCheckClick(Foundation.NSObject sender)
		{
			if (Tab3AttExtCheck.State == NSCellStateValue.On)
			{
				Tab3AttDocCheck.Enabled = true;
                Tab3AttXlsCheck.Enabled = true;
                Tab3AttPdfCheck.Enabled = true;
                Tab3AttUserDefinedExtCheck.Enabled = true;
				Tab3AttUserDefinedExtCheckEdit.Enabled = true;

				Tab3AttUserDefinedExtCheckClick(this);
			}
			else
			{
				Tab3AttDocCheck.Enabled = false;
                Tab3AttXlsCheck.Enabled = false;
                Tab3AttPdfCheck.Enabled = false;
				Tab3AttUserDefinedExtCheck.Enabled = false;
				Tab3AttUserDefinedExtCheckEdit.Enabled = false;
			}
		}

		/// <summary>
		/// Shows ConstantsDll.Att_HELP in a modal alert; any exception is logged under this tag
		/// instead of propagating out of the action.
		/// </summary>
		[Action("Tab3AttExtHelpClick:")]
		void Tab3AttExtHelpClick(Foundation.NSObject sender)
		{
			try
			{
				var msg = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Informational,
					Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
					MessageText = "Help",
					InformativeText = ConstantsDll.Att_HELP,
				};

                msg.RunModal();
			}
			catch (Exception ex)
            {
                string strEr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strEr + " in VC.T3AEHC01");
            }
		}

		[Action("Tab3AttSaveCheckClick:")]
        void Tab3AttSaveCheckClick(Foundation.NSObject sender)
		{
		
		}

        /// <summary>
        /// The size field and its label follow the size box, including when Tab3AttCheckClick calls
        /// this handler.
        /// </summary>
        [Action("Tab3AttSizeCheckClick:")]
		void Tab3AttSizeCheckClick(Foundation.NSObject sender)
		{
			if (Tab3AttSizeCheck.State == NSCellStateValue.On)
			{
				Tab3AttSizeEdit.Enabled = true;
				Tab3AttSizeLabel.Enabled = true;
			}
			else
			{
				Tab3AttSizeEdit.Enabled = false;
				Tab3AttSizeLabel.Enabled = false;
			}
		}

        /// <summary>
        /// The custom-extension text field follows its own box, including when Tab3AttExtCheckClick
        /// calls this handler.
        /// </summary>
        [Action("Tab3AttUserDefinedExtCheckClick:")]
		void Tab3AttUserDefinedExtCheckClick(Foundation.NSObject sender)
		{
			if (Tab3AttUserDefinedExtCheck.State == NSCellStateValue.On)
			{
				Tab3AttUserDefinedExtCheckEdit.Enabled = true;
			}
			else
			{
				Tab3AttUserDefinedExtCheckEdit.Enabled = false;
			}
		}
		
		/// <summary>
		/// The Bcc text field follows its box; Tab3Check1Click also calls this to resync it.
		/// </summary>
		[Action("Tab3BccClick:")]
		void Tab3BccClick(Foundation.NSObject sender)
		{
			if (Tab3Check1BccCheck.State == NSCellStateValue.On)
			{
				Tab3Check1BccText.Enabled = true;
			}
			else
			{
				Tab3Check1BccText.Enabled = false;
			}
		}
		
		/// <summary>
		/// The body text field follows its box; Tab3Check1Click also calls this to resync it.
		/// </summary>
		[Action("Tab3BodyClick:")]
		void Tab3BodyClick(Foundation.NSObject sender)
		{
			if (Tab3Check1BodyCheck.State == NSCellStateValue.On)
			{
				Tab3Check1BodyText.Enabled = true;
			}
			else
			{
				Tab3Check1BodyText.Enabled = false;
			}
			
		}
		
		/// <summary>
		/// The Cc text field follows its box; Tab3Check1Click also calls this to resync it.
		/// </summary>
		[Action("Tab3CcClick:")]
		void Tab3CcClick(Foundation.NSObject sender)
		{
			if (Tab3Check1CcCheck.State == NSCellStateValue.On)
			{
				Tab3Check1CcText.Enabled = true;
			}
			else
			{
				Tab3Check1CcText.Enabled = false;
			}
		}

		// The master box enables the filter boxes; switched off, it clears them, and each box's
		// own handler then sets its fields.
		[Action("Tab3Check1Click:")]
		void Tab3Check1Click(Foundation.NSObject sender)
		{
			bool bOn = Tab3Check1.State == NSCellStateValue.On;
			// States are forced Off before the handler calls below, so with the master off every
			// handler sees Off and disables its fields. With the master on, boxes keep their
			// earlier states: From checked and To unchecked leaves the From text enabled and the
			// To text disabled.
			foreach (NSButton check in new NSButton[] { Tab3Check1DateRangeCheck, Tab3Check1FromCheck, Tab3Check1ToCheck, Tab3Check1SubCheck, Tab3Check1CcCheck, Tab3Check1BccCheck, Tab3Check1BodyCheck, Tab3Check1SizeCheck })
			{
				check.Enabled = bOn;
				if (!bOn)
				{
					check.State = NSCellStateValue.Off;
				}
			}
			Tab3DateRangeClick(sender);
			Tab3FromClick(sender);
			Tab3ToClick(sender);
			Tab3SubClick(sender);
			Tab3CcClick(sender);
			Tab3BccClick(sender);
			Tab3BodyClick(sender);
			Tab3SizeClick(sender);
		}

		/// <summary>
		/// One date-range box controls all six start and end date controls together.
		/// </summary>
		[Action("Tab3DateRangeClick:")]
		void Tab3DateRangeClick(Foundation.NSObject sender)
		{
			bool bOn = Tab3Check1DateRangeCheck.State == NSCellStateValue.On;
			SDate.Enabled = bOn;
			SMonth.Enabled = bOn;
			SYear.Enabled = bOn;
			EDate.Enabled = bOn;
			EMonth.Enabled = bOn;
			EYear.Enabled = bOn;
		}

		[Action("Tab3FromClick:")]
		void Tab3FromClick(Foundation.NSObject sender)
		{
			Tab3Check1FromText.Enabled = Tab3Check1FromCheck.State == NSCellStateValue.On;
		}

		[Action("Tab3ToClick:")]
		void Tab3ToClick(Foundation.NSObject sender)
		{
			Tab3Check1ToText.Enabled = Tab3Check1ToCheck.State == NSCellStateValue.On;
		}

		[Action("Tab3SubClick:")]
		void Tab3SubClick(Foundation.NSObject sender)
		{
			Tab3Check1SubText.Enabled = Tab3Check1SubCheck.State == NSCellStateValue.On;
		}

		/// <summary>
		/// The size text, unit popup and label are enabled or disabled as one group.
		/// </summary>
		[Action("Tab3SizeClick:")]
		void Tab3SizeClick(Foundation.NSObject sender)
		{
			bool bOn = Tab3Check1SizeCheck.State == NSCellStateValue.On;
			Tab3Check1SizeText.Enabled = bOn;
			Tab3Check1SizePopup.Enabled = bOn;
			Tab3Check1SizeLabel.Enabled = bOn;
		}

		// The attachment filter box enables its two choices.
		[Action("Tab3Check2Click:")]
		void Tab3Check2Click(Foundation.NSObject sender)
		{
			bool bOn = Tab3Check2.State == NSCellStateValue.On;
			Tab3Check21.Enabled = bOn;
			Tab3Check22.Enabled = bOn;
		}

		/// <summary>
		/// Shows ConstantsDll.Bcc_HELP in a modal alert; exceptions are logged instead of
		/// propagating.
		/// </summary>
		[Action("Tab3Check1BccHelpClick:")]
		void Tab3Check1BccHelpClick(Foundation.NSObject sender)
		{
			try
			{
				var msg = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Informational,
					Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
					MessageText = "Bcc Help",
					InformativeText = ConstantsDll.Bcc_HELP,
				};

                msg.RunModal();
			}
			catch (Exception ex)
            {
                string strEr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strEr + " in T3C1BHC01");
            }
		}

		/// <summary>
		/// Shows ConstantsDll.Body_HELP in a modal alert; exceptions are logged instead of
		/// propagating.
		/// </summary>
		[Action("Tab3Check1BodyHelpClick:")]
		void Tab3Check1BodyHelpClick(Foundation.NSObject sender)
		{
			try
			{
				var msg = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Informational,
					Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
					MessageText = "Body Help",
					InformativeText = ConstantsDll.Body_HELP,
				};

                msg.RunModal();
			}
			catch (Exception ex)
            {
                string strEr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strEr + " in T3C1BHC01");
            }
		}

		/// <summary>
		/// Shows ConstantsDll.Cc_HELP in a modal alert; exceptions are logged instead of
		/// propagating.
		/// </summary>
		[Action("Tab3Check1CcHelpClick:")]
		void Tab3Check1CcHelpClick(Foundation.NSObject sender)
		{
			try
			{
				var msg = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Informational,
					Icon = NSImage.ImageNamed(NSImageName.InfoTemplate),
					MessageText = "Cc Help",
					InformativeText = ConstantsDll.Cc_HELP,
				};

                msg.RunModal();
			}
			catch (Exception ex)
            {
                string strEr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strEr + " in T3C1CHC01");
            }
		}
		#endregion


	}
}
