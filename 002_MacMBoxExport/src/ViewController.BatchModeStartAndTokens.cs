/*
 * Starts a backup run from the batch-mode start button, logs per-folder results, keeps the Dropbox
 * and Google Drive tokens, and refreshes Office 365 EWS connections. The start method reads the
 * checkbox and combo states into fields and refills the shared selection lists from the tree. It
 * then checks the input and hands the work to a BackgroundWorker. The title chosen in Tab2Combo
 * picks one of two paths: online destinations go through login threads, and file outputs need a
 * destination path and a dated subfolder. UpdateLog reads the per-folder lists on
 * Constants.exporter by the same index the workers use. The two token-refresh methods replace a
 * client that is in use with a new one built from a force-refreshed OAuth token.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using Foundation;
using AppKit;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Microsoft.Identity.Client;
using File = System.IO.File;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Collects settings and selections, checks them, and starts one background worker. Each
        /// check that fails shows a modal alert and returns before any worker exists. That means a
        /// half-filled form never starts a thread or changes the progress UI.
        /// </summary>
        public void Tab2StartBackupClickBatchMode()
        {
            // These parallel lists are filled per selected folder by GetSelectedItemsBatchMode.
            // They are cleared first so a second click doesn't append to the previous run's
            // selection and shift indexes between lists.
            Constants.exporter.inputListFin.Clear();
            Constants.inputListFinFID.Clear();
            Constants.exporter.inputListAEmail.Clear();
            Constants.exporter.inputListFinRoot.Clear();
            Constants.exporter.TotEMailsPerFolderCountList.Clear();
            Constants.exporter.inputListFinArchFlag.Clear();
            Constants.exporter.inputListFinUserEmail.Clear();

            // A state of 0 is Off. Any other state, including mixed, sets the flag.
            if (Tab2DefaultFolder.State == 0)
            {
                bDF = false;
            }
            else
            {
                bDF = true;
            }


            if (Tab2AdminRadio.State == 0)
            {
                bAdminFlag = false;
            }
            else
            {
                bAdminFlag = true;
            }

            // With the checkbox off, selectedLang falls back to ConstantsDll.NINEONE rather than
            // keeping an older popup choice.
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

            if (Tab2Box4PCheck.State == 0)
            {
                bPMailBox = false;
            }
            else
            {
                bPMailBox = true;
            }

            if (Tab2Box4ACheck.State == 0)
            {
                bAMailBox = false;
            }
            else
            {
                bAMailBox = true;
            }

            // Fills Constants.exporter.inputListFin and its sibling lists from the checked nodes.
            // The empty check below depends on this call having run.
            GetSelectedItemsBatchMode(nodeTree);

            if (Constants.exporter.inputListFin.Count <= ConstantsDll.ZEDL)
            {
                NSAlert alert = new NSAlert
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    InformativeText = "You have not selected any files or folders.",
                    MessageText = "Missing User Input"
                };
                alert.RunModal();
                return;

            }

            // iExportType is the number that the host table and the worker choice below switch on.
            // The titles only pick which inputs to check.
            iExportType = Constants.exporter.GetSelectedExportType(Tab2Combo.SelectedItem.Title);

            if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
            {
                //attach setting save
                GetAttSettings();
                //attach setting save
            }

            // Titles in this list write to an online destination and take the login-thread path.
            // Every other title falls to the file-output branch, which needs DestPathField.
            if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI || Tab2Combo.SelectedItem.Title == ConstantsDll.MG ||
                Tab2Combo.SelectedItem.Title == ConstantsDll.SG || Tab2Combo.SelectedItem.Title == "Outlook" ||
                Tab2Combo.SelectedItem.Title == "Rediffmail" || Tab2Combo.SelectedItem.Title == "Yahoo" ||
                Tab2Combo.SelectedItem.Title == ConstantsDll.FOS || Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN ||
                Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY || Tab2Combo.SelectedItem.Title == ConstantsDll.MH)
            {
                // FOS, NINETEEN and TWENTY read the Tab2Box4 fields, so they are checked in the
                // else-if below. The other titles use the Tab2Box3 fields.
                if (Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN && Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY)
                {
                    // With destination batch mode on, the credentials come from the batch
                    // settings, so none of these field checks run.
                    if (!ConstantsDll.bBatchModeFlagDest)
                    {
                        //destination
                        //email
                        if (Tab2Box3EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address.",
                                MessageText = "Missing Email"
                            };
                            alert.RunModal();
                            return;
                        }
                        //pass
                        if (Tab2Box3PassEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password.",
                                MessageText = "Missing Password"
                            };
                            alert.RunModal();
                            return;
                        }
                        // Only MI asks for host and port. The other IMAP titles get a fixed host
                        // from the iExportType table below.
                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.MI)
                        {
                            //host
                            if (Tab2Box3HostEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                NSAlert alert = new NSAlert
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " host.",
                                    MessageText = "Missing Host"
                                };
                                alert.RunModal();
                                return;
                            }
                            //port
                            if (Tab2Box3PortEdit.StringValue.Length == ConstantsDll.ZEDL)
                            {
                                NSAlert alert = new NSAlert
                                {
                                    AlertStyle = NSAlertStyle.Warning,
                                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                                    InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " port.",
                                    MessageText = "Missing Port"
                                };
                                alert.RunModal();
                                return;
                            }
                        }

                        // Fields are trimmed only here. The emptiness checks above test the
                        // untrimmed length.
                        IMAPEmailDest = Tab2Box3EmailEdit.StringValue.Trim();
                        IMAPPassDest = Tab2Box3PassEdit.StringValue.Trim();
                    }
                }
                else if (!ConstantsDll.bBatchModeFlagDest)
                {
                    // FOS needs only the email address. Server and password are cleared so values
                    // from an earlier run don't carry over.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.FOS)
                    {
                        if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " email address",
                                MessageText = "Missing Server"
                            };
                            alert.RunModal();
                            return;
                        }

                        EWSServer = "";
                        EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                        EWSPass = "";
                    }
                    // NINETEEN and TWENTY need email, password and server. They are checked in
                    // that order, and the first empty one stops the run.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.NINETEEN || Tab2Combo.SelectedItem.Title == ConstantsDll.TWENTY)
                    {
                        if (Tab2Box4EmailEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " login details",
                                MessageText = "Missing Server"
                            };
                            alert.RunModal();
                            return;
                        }
                        if (Tab2Box4PassEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " password",
                                MessageText = "Missing Server"
                            };
                            alert.RunModal();
                            return;
                        }
                        if (Tab2Box4ServerEdit.StringValue.Length == ConstantsDll.ZEDL)
                        {
                            NSAlert alert = new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                InformativeText = "You have not entered " + Tab2Combo.SelectedItem.Title + " server name.",
                                MessageText = "Missing Server"
                            };
                            alert.RunModal();
                            return;
                        }
                        EWSServer = Tab2Box4ServerEdit.StringValue.Trim();
                        EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                        EWSPass = Tab2Box4PassEdit.StringValue.Trim();
                    }
                }
                

                // Host and port follow the export type, not the title. Types 14 and 15 share the
                // Gmail host. Type 13 takes the batch-mode host and port of a destination batch, else
                // the typed ones. Types not listed keep
                // whatever IMAPHostDest and IMAPPortDest already hold.
                if (iExportType == 14)
                {
                    IMAPHostDest = ConstantsDll.GMAIL_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                }
                else if (iExportType == 15)
                {
                    IMAPHostDest = ConstantsDll.GMAIL_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;

                }
                else if (iExportType == 16)
                {
                    // Type 16 reads the email again, even in destination batch mode where the
                    // block above skipped it.
                    EWSEmail = Tab2Box4EmailEdit.StringValue.Trim();
                }
                else if (iExportType == 17)
                {
                    IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                }
                else if (iExportType == 18)
                {
                    IMAPHostDest = ConstantsDll.REDIFF_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                }
                else if (iExportType == 19)
                {
                    IMAPHostDest = ConstantsDll.YAHOO_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                }
                else if (iExportType == 13)
                {
                    // In destination batch mode, host and port come from
                    // ConstantsDll.BatchModeHostDest and BatchModePortDest, and the text fields
                    // are ignored.
                    IMAPHostDest = ConstantsDll.bBatchModeFlagDest ? ConstantsDll.BatchModeHostDest : Tab2Box3HostEdit.StringValue.Trim();
                    IMAPPortDest = ConstantsDll.bBatchModeFlagDest ? ConstantsDll.BatchModePortDest : Tab2Box3PortEdit.StringValue.Trim();
                }
                else if (iExportType == 23)
                {
                    IMAPHostDest = ConstantsDll.OUTLOOK_HOST;
                    IMAPPortDest = ConstantsDll.IMAP_PORT;
                }

                try
                {
                    // A false result from the filter read cancels the start. An exception is only
                    // logged, and the run goes on with whatever filters were set.
                    if (GetTab3Filters() == false)
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    string strLog = string.Format(ConstantsDll.TWELVE, e.ToString());
                    LogDll.WriteErrorLog(" " + strLog + " in VC.T2SBC02.001");
                }

                // The wait UI is set up before the worker starts. Stop stays hidden and the status
                // line is blanked while the connection is made.
                Tab2WaitCursor.Hidden = false;
                Tab2WaitCursor.StartAnimation(this);
                // Types 22 and 26 drop the word "server" from the message. Every other type says
                // it connects to a server.
                if (iExportType == 22 || iExportType == 26)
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

                // IndexOfSelectedItem is an nint and is cast to int for the naming choice used
                // when items are written.
                SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;
                StopFlag = false;

                HideXButton();

                Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
                // Each folder gets an equal share of ConstantsDll.ONHUDL. For example, with 4
                // selected folders each one finished adds a quarter of it to the bar.
                ProgressValue = ConstantsDll.ONHUDL / Constants.exporter.inputListFin.Count;

                BackgroundWorker bkThreadTab4Next = new BackgroundWorker();
                // The EWS-style types 16, 17, 22, 23 and 26 use the EWS login thread. Other types
                // use the IMAP login thread. In either case, destination batch mode sends the work
                // to bkThreadTab4Next_DoWork_BatchModeDest instead.
                if (iExportType == 16
                    || iExportType == 17
                    || iExportType == 22
                    || iExportType == 23
                    || iExportType == 26)
                {
                    if (ConstantsDll.bBatchModeFlag)
                    {
                        if (!ConstantsDll.bBatchModeFlagDest)
                        {
                            bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_EWSLoginThread);
                        }
                        else
                        {
                            bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchModeDest);
                        }
                    }
                    else
                    {
                        bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_EWSLoginThread);
                    }
                }
                else
                {
                    if (ConstantsDll.bBatchModeFlag)
                    {
                        if (ConstantsDll.bBatchModeFlagDest)
                        {
                            bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchModeDest);
                        }
                        else
                        {
                            bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
                        }
                    }
                    else
                    {
                        bkThreadTab4Next.DoWork += new DoWorkEventHandler(Tab2_IMAPLoginThread);
                    }
                }
                // Returns at once. The login and export run on a thread-pool thread, and this
                // method ends here.
                bkThreadTab4Next.RunWorkerAsync();
            }
            else
            {

                // File-output branch. These titles write to disk, so a destination path is
                // required before anything else.
                if (DestPathField.StringValue.Length == ConstantsDll.ZEDL)
                {
                    NSAlert alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "You have not selected destination path.",
                        MessageText = "Missing Path"
                    };
                    alert.RunModal();
                    return;
                }
                // Clears the results table and gives it a new delegate over the emptied data
                // source, so rows from an earlier run are not shown.
                Tab4DataSourceObj.Tab4TableList.Clear();
                Tab4Table.DataSource = Tab4DataSourceObj;
                Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                Tab4Table.ReloadData();
                Tab4ProgressBar.DoubleValue = ConstantsDll.ZEDL;
                iExportType = Constants.exporter.GetSelectedExportType(Tab2Combo.SelectedItem.Title);
                SelectedNamingCon = (int)Tab2Combo2.IndexOfSelectedItem;

                //reports
                StopButton.Title = "Stop";
                EmailBackupReportsClick(this);

                StopFlag = false;

                DateTime dateBackup = DateTime.Now;
                var convertedDate = dateBackup.GetDateTimeFormats();
                // Takes entry 16 of the culture-dependent list from GetDateTimeFormats. That
                // string becomes the name of the per-run subfolder, so the folder name changes
                // with the machine's culture.
                var strSubName = convertedDate[16];

                // DFP is the run folder: the chosen path, ConstantsDll.TEN, then the date string.
                DFP = strDestFilePathTab3 + ConstantsDll.TEN + strSubName;

                // Every title in the online list has already gone to the branch above. So in this
                // branch this test only filters out BT, which gets no run folder.
                if (Tab2Combo.SelectedItem.Title != ConstantsDll.MI && Tab2Combo.SelectedItem.Title != ConstantsDll.BT &&
                    Tab2Combo.SelectedItem.Title != ConstantsDll.MG && Tab2Combo.SelectedItem.Title != ConstantsDll.SG &&
                    Tab2Combo.SelectedItem.Title != ConstantsDll.FOS && Tab2Combo.SelectedItem.Title != "Outlook" &&
                    Tab2Combo.SelectedItem.Title != "Rediffmail" && Tab2Combo.SelectedItem.Title != "Yahoo" &&
                    Tab2Combo.SelectedItem.Title != ConstantsDll.NINETEEN &&
                    Tab2Combo.SelectedItem.Title != ConstantsDll.MH &&
                    Tab2Combo.SelectedItem.Title != ConstantsDll.TWENTY)
                {
                    try
                    {
                        // TENTWOFOUR makes the run folder only when bFilter8 is set, and does not
                        // set filePathExportEmail. All other titles make it and point
                        // filePathExportEmail at it.
                        if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                        {
                            if (bFilter8)
                            {
                                System.IO.Directory.CreateDirectory(DFP);
                            }
                        }
                        else
                        {
                            System.IO.Directory.CreateDirectory(DFP);
                            filePathExportEmail = DFP;
                        }

                    }
                    catch (System.Exception excScriptPath)
                    {
                        string strErrl = string.Format(ConstantsDll.TWELVE, excScriptPath.ToString());
                        LogDll.WriteErrorLog(" " + strErrl + " in VC.NextButtonClick03 func");
                        // If the folder can't be made, output goes straight into the chosen
                        // destination path, so the run still has somewhere to write.
                        DFP = strDestFilePathTab3;
                    }
                }

                HideXButton();

                //start get filter
                try
                {
                    // Filters are read after the run folder exists. A false result stops here and
                    // leaves that folder in place.
                    if (GetTab3Filters() == false)
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    string strLog = string.Format(ConstantsDll.TWELVE, e.ToString());
                    LogDll.WriteErrorLog(" " + strLog + " in VC.T2SBC02");
                }
                //end get filter

                //starting
                BackgroundWorker bkThreadTab4Next = new BackgroundWorker();

                // The source type is checked before the export type. The Office 365, UO, MH,
                // NINETEEN and TWENTY sources use their own worker whatever the output is.
                if ((selectedSource == ConstantsDll.FO) || 
                    (selectedSource == ConstantsDll.UO) || 
                    (selectedSource == ConstantsDll.MH) ||
                    (selectedSource == ConstantsDll.NINETEEN) ||
                    (selectedSource == ConstantsDll.TWENTY))
                {
                    // Handlers on this source path and on the EWS-type path below are attached
                    // only when batch mode is off. The last else is the only place with a
                    // batch-mode handler.
                    if (!ConstantsDll.bBatchModeFlag)
                    {
                        bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
                    }
                }
                else if (iExportType == 16
                    || iExportType == 17
                    || iExportType == 22
                    || iExportType == 23
                    || iExportType == 26)
                {
                    if (!ConstantsDll.bBatchModeFlag)
                    {
                        bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkOffice365);
                    }
                   
                }
                else
                {
                    if (ConstantsDll.bBatchModeFlag)
                    {
                        bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchMode);
                    }
                    else
                    {
                        bkThreadTab4Next.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
                    }
                }

                bkThreadTab4Next.RunWorkerAsync();
            }
        }

        /// <summary>
        /// Writes one summary block for the folder whose index is in the ThreadParam worker
        /// argument. That index must be valid in every per-folder list on Constants.exporter,
        /// because the lists are read in parallel.
        /// </summary>
        public void UpdateLog(object data, DoWorkEventArgs eArgs)
        {
            int index = ((ThreadParam)eArgs.Argument).index;
            // For an Office 365 source under admin, each folder belongs to a user mailbox. The log
            // line then adds that account's email before the folder, joined by ConstantsDll.TEN.
            if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
            {
                LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListAEmail[index] + ConstantsDll.TEN + Constants.exporter.inputListFin[index]);
            }
            else
            {
                LogDll.WriteLog(ConstantsDll.FOUREIGHT + Constants.exporter.inputListFin[index]);
            }
            // Writes converted, failed and total counts for the folder, then the ConstantsDll.FOUR
            // line that closes the block.
            LogDll.WriteLog(ConstantsDll.EIGHTTWO + Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString());
            LogDll.WriteLog(ConstantsDll.EIGHTTHREE + Constants.exporter.FailedEMailsPerFolderCountList[index].ToString());
            LogDll.WriteLog(ConstantsDll.EIGHTFIVE + Constants.exporter.TotEMailsPerFolderCountList[index].ToString());
            LogDll.WriteLog(ConstantsDll.FOUR);
        }

        /// <summary>
        /// Writes ConstantsDll.DAccessCode to the token file under the user profile only when no
        /// such file exists, so an existing token is never overwritten. Errors, such as a missing
        /// product folder, are only logged.
        /// </summary>
        public void SaveDropboxToken()
        {
            try
            {
                string strUserDir = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                // The path is the user profile, product root folder, product folder and file name,
                // with ConstantsDll.TEN between each part. LoadDropboxToken builds the same path.
                string strTokenFile = strUserDir + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + ConstantsDll.DTokFile;
                if (!File.Exists(strTokenFile))
                {
                    File.WriteAllText(strTokenFile, ConstantsDll.DAccessCode);
                }
            }
            catch (Exception excToken)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, excToken.ToString());
                LogDll.WriteErrorLog(" " + strErr + " in VC.SDBT01");
            }
        }

        /// <summary>
        /// Loads the saved Dropbox token into ConstantsDll.DAccessCode. With no file, the current
        /// value is kept. A read error sets the value to "none".
        /// </summary>
        public void LoadDropboxToken()
        {
            try
            {
                string strUserDir = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                string strTokenFile = strUserDir + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + ConstantsDll.DTokFile;
                if (File.Exists(strTokenFile))
                {
                    ConstantsDll.DAccessCode = File.ReadAllText(strTokenFile);
                }
            }
            catch (Exception excToken)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, excToken.ToString());
                LogDll.WriteErrorLog(" " + strErr + " in VC.LDBT01");
                ConstantsDll.DAccessCode = "none";
            }
        }

        /// <summary>
        /// Shows a warning only when the Google token path exists as a directory and
        /// GoogleDriveAPIV3Dll.GetAuth() returns false. Because of the short-circuit, GetAuth is
        /// not called when the path is missing.
        /// </summary>
        public void LoaGDToken()
        {
            try
            {
                string strUserDir = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
                if (System.IO.Directory.Exists(strUserDir + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + ConstantsDll.TokFile) && !GoogleDriveAPIV3Dll.GetAuth())
                {
                    NSAlert alert = new NSAlert
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        InformativeText = ConstantsDll.TENFOURTEEN,
                        MessageText = ConstantsDll.SEVENNINE,
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();
                }
            }
            catch (Exception excToken)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, excToken.ToString());
                LogDll.WriteErrorLog(" " + strErr + " in VC.LDBT01");
            }
        }


        /// <summary>
        /// Replaces the caller's source EWS client through the ref argument. The old client is
        /// disposed, a new token is taken for an Office 365 source, and the client is rebuilt.
        /// Failures are only logged, so after an error the ref can still hold the disposed client.
        /// </summary>
        private void RefreshOffice365SourceToken(ref IEWSClient objImapClient , string strUserEmailAdd)
        {
            try
            {
                //first removed existing comenction if any
                try
                {
                    // Disposal errors are caught apart from the rest so that a broken old
                    // connection doesn't stop the new one being built.
                    if (objImapClient != null)
                    { objImapClient.Dispose(); }
                }
                catch (Exception excConn7)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, excConn7.ToString());
                    LogDll.WriteErrorLog(" " + strErr + " in VC.ROST01");
                }
                //first removed existing comenction if any

                
                //oath2 0365 Source
                if (selectedSource == ConstantsDll.FO)
                {
                    string[] scopes = new string[] { ConstantsDll.EIGHTEEN };

                    // Blocks on the MSAL tasks with .Result and uses the first cached account. If
                    // no account is cached, the silent call fails and the outer catch logs it.
                    var accounts = publicClientAppBkpSource.GetAccountsAsync().Result;
                    // WithForceRefresh(true) skips the cached access token and asks for a new one,
                    // even if the old one has not expired.
                    var authResult = publicClientAppBkpSource.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true);
                    var resULT = authResult.ExecuteAsync().Result;
                    var accessTOKEN = resULT.AccessToken;

                    credentialsSource = new OAuthNetworkCredential(accessTOKEN);

                }
                //oath2 0365 Source



                if (credentialsSource != null)
                {
                    objImapClient = EWSClient.GetEWSClient(strOffice365URINameSource, credentialsSource);
                }
                else
                {
                    objImapClient = EWSClient.GetEWSClient(strOffice365URINameSource, Tab1SourceEmail, Tab1SourcePass);
                }

            }
            catch (Exception excConn5)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, excConn5.ToString());
                LogDll.WriteErrorLog(" " + strErr + " in VC.ROST01");
            }
        } //O365



        /// <summary>
        /// Rebuilds the shared target Client from a force-refreshed token and looks up newDefName.
        /// The result goes to the caller through exchangeFolderInfo. Steps must run in order:
        /// dispose, new token, new client, separator setting, mailbox info, then folder lookup.
        /// </summary>
        private void RefreshOfficeToken(int iSavingType, string strExchangeUserName, ref
            ExchangeFolderInfo exchangeFolderInfo,
            string newDefName, string strFolderOffice365, string strPathFwSlash,
            bool blCalendarEntry, bool blContactEntry)
        {
            try
            {
                //first removed existing comenction if any
                try
                {
                    // Client is shared state. It is disposed before the rebuild, and the outer
                    // catch covers a failed rebuild.
                    Client.Dispose();
                }
                catch (Exception excConn6)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, excConn6.ToString());
                    LogDll.WriteErrorLog(" " + strErr + " in VC.ROT01");
                }
                //first removed existing comenction if any

                string[] scopes = new string[] { ConstantsDll.EIGHTEEN };

                // Uses the target app, publicClientAppBkpTarget, not the source one. The token it
                // gives is for the destination mailbox.
                var accounts = publicClientAppBkpTarget.GetAccountsAsync().Result;
                var authResult = publicClientAppBkpTarget.AcquireTokenSilent(scopes, accounts.FirstOrDefault()).WithForceRefresh(true);
                var resULT = authResult.ExecuteAsync().Result;
                var accessTOKEN = resULT.AccessToken;

                credentialsTarget = new OAuthNetworkCredential(accessTOKEN);

                if (credentialsTarget != null)
                {
                    Client = EWSClient.GetEWSClient(strOffice365URINameTarget, credentialsTarget);
                }
                else
                {
                    Client = EWSClient.GetEWSClient(strOffice365URINameTarget, EWSEmail, EWSPass);
                }

                // Set on each new client because the setting belongs to the instance. Folder paths
                // built later rely on "/" as the separator.
                Client.UseSlashAsFolderSeparator = true;
                
                mailboxInfo = Client.GetMailboxInfo(EWSEmail);
                
                string strRootDir = string.Empty;
                // With the primary-mailbox flag, the lookup starts at the mailbox root URI.
                // Otherwise it starts at ConstantsDll.EIGHT.
                if (bPMailBox)
                {
                    strRootDir = mailboxInfo.RootUri;
                }
                else
                {
                    strRootDir = ConstantsDll.EIGHT;

                }
                // The lookup result is written through the out argument straight into the caller's
                // ref variable.
                Client.FolderExists(strRootDir, newDefName, out exchangeFolderInfo);
            }
            catch (Exception excConn67)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, excConn67.ToString());
                LogDll.WriteErrorLog(" " + strErr + " in VC.ROT05");
            }
        }

        /// <summary>
        /// Shows a modal critical alert with a fixed folder-creation error message. It blocks until
        /// the user dismisses it.
        /// </summary>
        public void CreatFolderFailedAlert()
        {
            NSAlert alert = new NSAlert
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                InformativeText = "Create folder failed. Error code: ErrorFolderNotFound",
                MessageText = ConstantsDll.SEVENNINE
            };
            alert.RunModal();
        }
       
    }
}
