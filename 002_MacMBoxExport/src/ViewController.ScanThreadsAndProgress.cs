/*
 * Runs the source-login step and the Tab2 and Tab4 progress and report screens of an email export
 * window. Tab1LoginProc reads the typed account, host and port and lets the shared exporter
 * resolve host and port. It then starts a worker running NextButtonClick_Tab1_Thread, which calls
 * IMAPLogin, sets the window title, labels the root tree node and starts a second worker that
 * fills the Tab2 folder tree. Worker code reaches AppKit controls through BeginInvokeOnMainThread
 * or InvokeOnMainThread. Fields such as iTab1SourceConnectionStatus, StopFlag, Tab2StopFlag,
 * iForIndex and the exporter's per-folder lists are shared between those workers and the UI
 * callbacks. During export, per-item callbacks bump counters, recompute progress and rebuild the
 * Tab4 table, and OnExportComplete or its error variant ends the run with alerts.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using AppKit;
using Foundation;
using System.Net;
using System.Drawing;
using System.Linq;
using System.Diagnostics;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Runs on a background worker. When iTab1SourceConnectionStatus is false it calls
        /// IMAPLogin, and a return of 1 takes the failure path: the title and failure status are
        /// set, the progress bar is stopped, the buttons are re-enabled and the method returns with
        /// the flag still false. Any other return takes the success path. When the flag is already
        /// true, no login is made and the UI moves straight to Tab2.
        /// </summary>
        private void NextButtonClick_Tab1_Thread(object sender, DoWorkEventArgs e)
        {
            if (!iTab1SourceConnectionStatus)
            {
                // Only a result of 1 counts as failure here; every other value falls through to
                // the success steps below.
                if (IMAPLogin() == 1)
                {
                    // The title is chosen from strProductType. "2" and "3" each pick a named
                    // title, and any other value, null included, falls back to the demo title. The
                    // same choice is repeated after this block so the title is set on both the
                    // failure and the success path.
                    if (strProductType == "2")
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                        });
                    }
                    else if (strProductType == "3")
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
                        });
                    }
                    else
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
                        });
                    }

                    BeginInvokeOnMainThread(() =>
                    {
                        ChangeTab1StatusTextFailure();
                    });
                    BeginInvokeOnMainThread(() =>
                    {
                        StopTab1ProgressBar();
                    });
                    // Left false so the next Next click retries the login instead of skipping to
                    // Tab2.
                    iTab1SourceConnectionStatus = false;
                    BeginInvokeOnMainThread(() =>
                    {
                        EnableTab1LoginButton();
                    });

                    return;
                }
                if (strProductType == "2")
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
                    });
                }
                else if (strProductType == "3")
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
                    });
                }
                else
                {
                    BeginInvokeOnMainThread(() =>
                    {
                        SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
                    });
                }


                // StopFlag is set false and Tab2StopFlag to ConstantsDll.ZEDL before the scan
                // starts. Tab2UIStatusUpdatePostOLMScan reports an abort only when Tab2StopFlag is
                // 1, and OnExportComplete shows the aborted alert only when StopFlag is true.
                StopFlag = false;
                Tab2StopFlag = ConstantsDll.ZEDL;
         
                BeginInvokeOnMainThread(() =>
                {
                    adminCtrl();
                });

                // Only the FO source sets Fid on the root node. With the admin box ticked, Fid is
                // 999 and the label is "Admin (" plus the email plus a ConstantsDll suffix;
                // otherwise Fid is 99. Other sources leave Fid at whatever value it already held.
                if (selectedSource == ConstantsDll.FO)
                {
                    if (bIAmAdminFlagS)
                    {
                        nodeTree.Name = Convert.ToString("Admin (" + Tab1SourceEmail + ConstantsDll.TENTWOEIGHT);
                        nodeTree.FullName = Convert.ToString("Admin (" + Tab1SourceEmail + ConstantsDll.TENTWOEIGHT);
                        nodeTree.Fid = 999L;
                    }
                    else
                    {
                        nodeTree.Name = Tab1SourceEmail;
                        nodeTree.FullName = Tab1SourceEmail;
                        nodeTree.Fid = 99L;
                    }
                }
                else
                {
                    nodeTree.Name = Tab1SourceEmail;
                    nodeTree.FullName = Tab1SourceEmail;
                }
                // root holds the plain email for every source, even when Name carries the admin
                // label.
                nodeTree.root = Tab1SourceEmail;

                BeginInvokeOnMainThread(() =>
                {
                    ChangeTab1StatusTextSuccess();
                });
                BeginInvokeOnMainThread(() =>
                {
                    StopTab1ProgressBar();
                });
                // Set before CallTab2 and the tree fill run, so a later Next click takes the else
                // branch and goes to Tab2 without logging in again.
                iTab1SourceConnectionStatus = true;

                BeginInvokeOnMainThread(() =>
                {
                    ChangeTab1ToTab2Status();
                });
                BeginInvokeOnMainThread(() =>
                {
                    CallTab2();
                });
                // iOfficeAdminCount becomes 1 only for an FO admin login.
                // Tab2UIStatusUpdatePostOLMScan needs this value of 1 before it shows the admin
                // CSV controls and the "User analysis" messages.
                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                {
                    iOfficeAdminCount = 1;
                }
                else
                {
                    iOfficeAdminCount = ConstantsDll.ZEDL;
                }

                // The tree fill gets its own worker, so this login worker can finish and re-enable
                // the Tab1 buttons without waiting for the scan.
                BackgroundWorker bkThreadTab1Next = new BackgroundWorker();
                bkThreadTab1Next.DoWork += new DoWorkEventHandler(Tab1NextThread_FillTreeData);
                bkThreadTab1Next.RunWorkerAsync();

                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });
            }
            else
            {
                // Already connected, so both the login and the tree fill are skipped.
                BeginInvokeOnMainThread(() =>
                {
                    CallTab2WithoutLogin();
                });
                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });
            }
        }

        /// <summary>
        /// Background-worker handler that fills the Tab2 folder tree for the selected source. The
        /// column rename is queued, and the tree clear runs on the main thread before the fill
        /// begins (queued, it could empty nodes the fill had already added).
        /// </summary>
        private void Tab1NextThread_FillTreeData(object sender, DoWorkEventArgs e)
        {
            try
            {
                BeginInvokeOnMainThread(() =>
                {
                    ChangeColumnName("Email Folders");
                });
                InvokeOnMainThread(() =>
                {
                    ClearTab2Tree();
                });

                // Dispatch by source. FO, NINETEEN and TWENTY use FillDataForTab2TreeEWS, or the
                // CSV variant only for an FO admin once iAdminCSVButtonClickFlagG is 1. UO and MH
                // use FillDataForTab2TreeO, and any other source uses FillDataForTab2Tree.
                if (selectedSource == ConstantsDll.FO || selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                {
                    if (selectedSource == ConstantsDll.FO && iAdminCSVButtonClickFlagG == 1 && bIAmAdminFlagS)
                    {
                        FillDataForTab2TreeEWSCSV();
                    }
                    else
                    {
                        FillDataForTab2TreeEWS();
                    }

                }
                else if (selectedSource == ConstantsDll.UO || selectedSource == ConstantsDll.MH)
                {
                    FillDataForTab2TreeO();
                }
                else
                {
                    FillDataForTab2Tree();
                }

                // Queued only after the fill returns, so the completion text and button titles
                // appear once the tree is filled.
                BeginInvokeOnMainThread(() =>
                {
                    Tab2UIStatusUpdatePostOLMScan();
                });
            }
            catch (Exception ex)
            {
                // On failure the busy cursor is stopped and the same completion update is queued,
                // so the Tab2 buttons become usable again even if the tree is only partly filled.
                // The exception is written to the log and not shown to the user.
                BeginInvokeOnMainThread(() =>
                {
                    Tab2StopBusyCursor();
                });
                BeginInvokeOnMainThread(() =>
                {
                Tab2UIStatusUpdatePostOLMScan();
                });

                // The exception is formatted with a ConstantsDll format string and logged with a
                // tag naming the routine; the same pattern appears throughout this class.
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.bkThreadTab1Next_DoWork func");
            }
        }

        /// <summary>
        /// Turns on both Tab1 buttons. Any exception is logged instead of being thrown to the
        /// caller.
        /// </summary>
        public void EnableTab1LoginButton()
        {
            try
            {
                Tab1LoginButton.Enabled = true;
                Tab1ResetButton.Enabled = true;
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.ENB01");
            }
        }

        /// <summary>
        /// Counterpart of EnableTab1LoginButton; it disables the same two buttons.
        /// </summary>
        public void DisableTab1LoginButton()
        {
            try
            {
                Tab1LoginButton.Enabled = false;
                Tab1ResetButton.Enabled = false;
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.EBB01");
            }
        }

        /// <summary>
        /// Checks connectivity by opening a read stream to a fixed web address, and treats reaching
        /// it as being online. On success it queues Tab1LoginProc on the main thread and returns
        /// true, so a caller must not start the login a second time. Any exception stops the Tab1
        /// progress bar, shows the no-internet text, queues re-enabling the buttons and returns
        /// false.
        /// </summary>
        public bool CheckForInternetConnection()
        {
            try
            {
                using (var client = new WebClient())
                {
                    // The stream is disposed without being read; only whether OpenRead succeeds
                    // matters.
                    using (var stream = client.OpenRead("http://www.google.com"))
                    {
                        BeginInvokeOnMainThread(() =>
                        {
                            Tab1LoginProc();
                        });
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                Tab1ProgressBar.StopAnimation(this);
                Tab1ConnectionStatusText.StringValue = "Connection failed. No internet.";
                BeginInvokeOnMainThread(() =>
                {
                    EnableTab1LoginButton();
                });

                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.CFIC01");

                return false;
            }
        }

        /// <summary>
        /// Uses the same probe as CheckForInternetConnection but changes no UI. It only returns
        /// true or false and logs the failure.
        /// </summary>
        public bool CheckForInternetConnection1()
        {
            try
            {
                using (var client = new WebClient())
                {
                    using (var stream = client.OpenRead("http://www.google.com"))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.CFIC1.01");
                return false;
            }
        }

        // Calls after clicking on Next button on Tab1
        public void Tab1LoginProc()
        {
            // Copies the form fields into the shared fields the login worker reads. The password
            // is read for every source except FO, so for FO Tab1SourcePass keeps whatever it held
            // before.
            Tab1SourceEmail = Tab1Email.StringValue.Trim();
            if (selectedSource != ConstantsDll.FO)
            {
                Tab1SourcePass = Tab1Pass.StringValue.Trim();
            }
            if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
            {
                // Only NINETEEN and TWENTY read the server field into EWSServer.
                EWSServer = HostExServer.StringValue.Trim();
            }

            if (selectedSource == ConstantsDll.FO)
            {
                // The admin box is read only for FO, so for other sources bIAmAdminFlagS keeps its
                // earlier value. Every use of it in this file is paired with a check that the
                // source is FO.
                if (SourceAdminFlag.State == NSCellStateValue.On)
                {
                    bIAmAdminFlagS = true;
                }
                else
                {
                    bIAmAdminFlagS = false;

                }
            }

            // Tab1SourceEmail, Tab1SourceHost and Tab1SourcePort are filled through ref here from
            // the source type and the typed host and port. This must finish before the login
            // worker below starts.
            Constants.exporter.Tab1LoginProcDll(selectedSource, ref Tab1SourceEmail, ref Tab1SourceHost, ref Tab1SourcePort, Tab1Host.StringValue.Trim(), Tab1Port.StringValue.Trim());

            // Progress and status are set here on the main thread; the worker reports the outcome
            // later through BeginInvokeOnMainThread.
            Tab1ProgressBar.StartAnimation(this);
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
            // Set false so NextButtonClick_Tab1_Thread performs a fresh login for this click.
            iTab1SourceConnectionStatus = false;

            BackgroundWorker bkThreadTab1Login = new BackgroundWorker();
            bkThreadTab1Login.DoWork += new DoWorkEventHandler(NextButtonClick_Tab1_Thread);
            bkThreadTab1Login.RunWorkerAsync();
        }



        /// <summary>
        /// Splits a path below root into its parts. It drops root's length plus one character, the
        /// separator, and splits the rest on '/'. Example: root "/Users/a/Box" has 12 characters,
        /// so for "/Users/a/Box/Inbox/Work/m.eml" the first 13 are removed, leaving
        /// "Inbox/Work/m.eml", which gives ["Inbox", "Work", "m.eml"]. If file is shorter than root
        /// plus one, or either argument is null, the exception is logged and null is returned, so
        /// callers must check for null.
        /// </summary>
        public string[] getSubDirInfo(string root, string file)
        {
            try
            {
                int l = root.Length;
                string r = file.Remove(0, l + 1);

                string[] s = r.Split('/');
                return s;

            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.getSubDirInfo func");
                return null;
            }
        }

        /// <summary>
        /// Sets the Tab2 controls once a folder scan finishes or is stopped. The admin CSV controls
        /// are hidden first and shown again only for an FO admin with iOfficeAdminCount 1, where
        /// the main button reads Next. Otherwise the Tab2 and Tab3 button titles follow the action
        /// picked in Tab2Combo. Both paths end by stopping the wait cursor, hiding the stop button
        /// and enabling both start buttons.
        /// </summary>
        public void Tab2UIStatusUpdatePostOLMScan()
        {
            try
            {
                AdminCsv.Hidden = true;
                AdminCsvL1.Hidden = true;
                AdminCsvL2.Hidden = true;
                AdminCSVHelp.Hidden = true;

                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS && iOfficeAdminCount == 1)
                {
                    Tab2StartBackup.Title = "Next";
                    AdminCsv.Hidden = false;
                    AdminCsv.Enabled = true;
                    AdminCsvL1.Hidden = false;
                    AdminCsvL2.Hidden = false;
                    AdminCSVHelp.Hidden = false;
                    // A Tab2StopFlag of 1 means the scan was stopped; any other value is reported
                    // as complete.
                    if (Tab2StopFlag == 1)
                    {
                        Tab2WaitMessage2.StringValue = "User analysis is aborted.";
                        AdminLabel.StringValue = "";
                    }
                    else
                    {
                        Tab2WaitMessage2.StringValue = "User analysis is complete.";
                        // Once the CSV path has been used (flag 1), the CSV button is disabled and
                        // the text asks only for users picked from the tree.
                        if (iAdminCSVButtonClickFlagG == 1)
                        {
                            AdminLabel.StringValue = " Please select email user(s) and click on Start Backup button.";
                            AdminCsv.Enabled = false;
                        }
                        else
                        {
                            AdminLabel.StringValue = " Please select email user(s) or upload csv file and click on Start button.";
                        }
                    }
                }
                else
                {
                    AdminLabel.StringValue = "";
                    // The compared titles come from ConstantsDll. A title that matches neither
                    // gets the backup wording.
                    if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFOUR)
                    {
                        Tab2StartBackup.Title = "Delete";
                        Tab3StartBackup.Title = "Delete";
                    }
                    else if (Tab2Combo.SelectedItem.Title == ConstantsDll.TENTWOFIVE)
                    {
                        Tab2StartBackup.Title = "Start Extraction";
                        Tab3StartBackup.Title = "Start Extraction";
                    }
                    else
                    {
                        Tab2StartBackup.Title = "Start Backup";
                        Tab3StartBackup.Title = "Start Backup";
                    }
                    if (Tab2StopFlag == 1)
                    {
                        Tab2WaitMessage2.StringValue = "Folder analysis is aborted.";
                    }
                    else
                    {
                        Tab2WaitMessage2.StringValue = "Folder analysis is complete.";
                    }
                }
                // Reached on both paths, so the start buttons become usable whether the scan
                // completed or was aborted.
                Tab2WaitCursor.StopAnimation(this);
                Tab2StopButton.Enabled = false;
                Tab2StopButton.Hidden = true;
                Tab2StartBackup.Enabled = true;
                Tab3StartBackup.Enabled = true;
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.Tab2UIStatusUpdatePostOLMScan func");
            }
        }

        /// <summary>
        /// Shows the running total iTotalMessages in the Tab4 item count label; it must run on the
        /// main thread.
        /// </summary>
        public void Tab2ScanInProgressStatusUpdate()
        {
            try
            {
                Tab4ItemCountStatusText.StringValue = iTotalMessages.ToString();
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.Tab2ScanInProgressStatusUpdate func");
            }
        }

        /// <summary>
        /// Empties the root node's child list and reloads the outline, so no folders from an
        /// earlier fill remain before a new one starts.
        /// </summary>
        public void ClearTab2Tree()
        {
            nodeTree.NodeList.Clear();
            Tab2OutlineView.ReloadData();
        }


        /// <summary>
        /// Reloads the outline and expands the root and, when it has children, each first-level
        /// node in nodeTree.leaf. Deeper levels stay collapsed because ExpandItem is called with
        /// expandChildren false.
        /// </summary>
        public void RefreshTab2()
        {
            try
            {
                Tab2OutlineView.ReloadData();
                Tab2OutlineView.ExpandItem(nodeTree, false);
                if (nodeTree.HasChildren)
                {
                    foreach (Node n in nodeTree.leaf)
                    {
                        Tab2OutlineView.ExpandItem(n, false);
                    }
                }
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in VC.RefreshTab2 func");
            }
        }


        // Updating the number of files converted while converting file in Tab4
        public void UpdateExportStatus()
        {
            // Rebuilds the Tab4 table from scratch on each call, using the exporter's parallel
            // per-folder lists, which share one index per folder.
            try
            {
                Tab4DataSourceObj.Tab4TableList.Clear();

                // While no converted counts exist yet, one row is shown for the first folder, with
                // "0" in both count columns. This needs the first entry of the name, total and
                // status lists. If one is absent, the exception is logged and the table is not
                // reloaded.
                if (Constants.exporter.ConvertedEMailsPerFolderCountList.Count == ConstantsDll.ZEDL)
                {
                    // A row label is the user's email, a ConstantsDll separator and the folder
                    // name. FO admin runs take the email from inputListAEmail, and all others take
                    // it from inputListFinUserEmail.
                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                    {
                        Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListAEmail[ConstantsDll.ZEDL] + ConstantsDll.TEN + Constants.exporter.inputListFin[ConstantsDll.ZEDL], Constants.exporter.TotEMailsPerFolderCountList[ConstantsDll.ZEDL].ToString(), "0", "0", Constants.exporter.ExportedStatusList[ConstantsDll.ZEDL]));
                    }
                    else
                    {
                        Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListFinUserEmail[ConstantsDll.ZEDL] + ConstantsDll.TEN + Constants.exporter.inputListFin[ConstantsDll.ZEDL], Constants.exporter.TotEMailsPerFolderCountList[ConstantsDll.ZEDL].ToString(), "0", "0", Constants.exporter.ExportedStatusList[ConstantsDll.ZEDL]));
                    }
                }
                else
                {
                    // One row is added for each index below iFileCountForDispaly, and an index is
                    // skipped while any list checked for it is shorter than index + 1. Example:
                    // with iFileCountForDispaly 3 and ExportedStatusList holding 2 entries, only
                    // rows 0 and 1 appear.
                    for (int index = ConstantsDll.ZEDL; index < iFileCountForDispaly; index++)
                    {
                        // Export types 24 and 25 fill the fourth column from
                        // DeletedAttPerFolderCountList; every other type shows
                        // FailedEMailsPerFolderCountList there.
                        if ((iExportType == 24) || (iExportType == 25))
                        {
                            if (Constants.exporter.inputListFin.Count >= (index + 1) && Constants.exporter.TotEMailsPerFolderCountList.Count >= (index + 1) &&
                           Constants.exporter.ConvertedEMailsPerFolderCountList.Count >= (index + 1) && Constants.exporter.DeletedAttPerFolderCountList.Count >= (index + 1) && Constants.exporter.ExportedStatusList.Count >= (index + 1))
                            {
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListAEmail[index] + ConstantsDll.TEN + Constants.exporter.inputListFin[index], Constants.exporter.TotEMailsPerFolderCountList[index].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString(), Constants.exporter.DeletedAttPerFolderCountList[index].ToString(), Constants.exporter.ExportedStatusList[index]));
                                }
                                else
                                {
                                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListFinUserEmail[index] + ConstantsDll.TEN + Constants.exporter.inputListFin[index], Constants.exporter.TotEMailsPerFolderCountList[index].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString(), Constants.exporter.DeletedAttPerFolderCountList[index].ToString(), Constants.exporter.ExportedStatusList[index]));
                                }
                            }
                        }
                        else
                        {
                            if (Constants.exporter.inputListFin.Count >= (index + 1) && Constants.exporter.TotEMailsPerFolderCountList.Count >= (index + 1) &&
                          Constants.exporter.ConvertedEMailsPerFolderCountList.Count >= (index + 1) && Constants.exporter.FailedEMailsPerFolderCountList.Count >= (index + 1) && Constants.exporter.ExportedStatusList.Count >= (index + 1))
                            {
                                if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS)
                                {
                                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListAEmail[index] + ConstantsDll.TEN + Constants.exporter.inputListFin[index], Constants.exporter.TotEMailsPerFolderCountList[index].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString(), Constants.exporter.FailedEMailsPerFolderCountList[index].ToString(), Constants.exporter.ExportedStatusList[index]));
                                }
                                else
                                {
                                    Tab4DataSourceObj.Tab4TableList.Add(new Tab4Table(Constants.exporter.inputListFinUserEmail[index] + ConstantsDll.TEN + Constants.exporter.inputListFin[index], Constants.exporter.TotEMailsPerFolderCountList[index].ToString(), Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString(), Constants.exporter.FailedEMailsPerFolderCountList[index].ToString(), Constants.exporter.ExportedStatusList[index]));
                                }
                            }
                        }
                    }
                }
                // The data source and a new delegate are assigned again on every call before the
                // reload. The view then scrolls to the last displayed row and shows
                // iCurMsgFilesCount in the file counter.
                Tab4Table.DataSource = Tab4DataSourceObj;
                Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                Tab4Table.ReloadData();
                Tab4Table.ScrollRowToVisible(iFileCountForDispaly - 1);
                Tab4FileCount.DoubleValue = iCurMsgFilesCount;
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UpdateExportStatus func");
            }
        }

        /// <summary>
        /// Copies the shared Progress value into the Tab4 bar; it must run on the main thread.
        /// </summary>
        public void UpdateProgressBar()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = Progress;
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UpdateProgressBar func");
            }
        }

        /// <summary>
        /// Called for each converted item while folder iForIndex is processed. It bumps that
        /// folder's converted count and the two running totals, queues a table refresh and
        /// recomputes IntermediateProgress. If an exception occurs, it is logged, and any counters
        /// already bumped stay bumped.
        /// </summary>
        public void UpdateProgressBarFromThread1(string Message)
        {
            try
            {
                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++; 

                    iTotConvertedEmailsCount++;
                ConstantsDll.iTotCountG++;

                // Both UI updates are queued to the main thread while the counters change at once,
                // so the table shows whatever values the counters hold when the queued call runs.
                BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
                // Completed folders each count ProgressValue, and the current folder adds its
                // share by item index. Example: with ProgressValue 20, iForIndex 2,
                // iFileIndexForProgress 5 and a folder total of 10, the result is 2*20 + 5*(20/10)
                // = 50.
                IntermediateProgress = (iForIndex * ProgressValue) + (ConstantsDll.iFileIndexForProgress * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));

                BeginInvokeOnMainThread(() =>
                {
                    UpdateIntermediateProgressBar();
                });
                


            }
            catch (Exception Ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, Ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UPBFT1.01");
            }
        }

        /// <summary>
        /// Repeats the steps of UpdateProgressBarFromThread1 with its own log tag.
        /// </summary>
        public void UpdateProgressBarFromGDThread1(string Message)
        {
            try
            {

                Constants.exporter.ConvertedEMailsPerFolderCountList[iForIndex]++;

                iTotConvertedEmailsCount++;
                ConstantsDll.iTotCountG++;

                BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
                IntermediateProgress = (iForIndex * ProgressValue) + (ConstantsDll.iFileIndexForProgress * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));

                BeginInvokeOnMainThread(() =>
                {
                    UpdateIntermediateProgressBar();
                });


            }
            catch (Exception Ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, Ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UPBFGDT.01");
            }
        }

        /// <summary>
        /// Counterpart for a failed item. It bumps FailedEMailsPerFolderCountList for folder
        /// iForIndex and iTotFailedEmailsCount, but not ConstantsDll.iTotCountG. It then computes
        /// IntermediateProgress with the same formula, so a failed item still moves the bar.
        /// </summary>
        public void UpdateFailedProgressBarFromGDThread1(NSNotification nSNotification)
        {
            try
            {

                Constants.exporter.FailedEMailsPerFolderCountList[iForIndex]++;

                iTotFailedEmailsCount++;

                BeginInvokeOnMainThread(() =>
                {
                    UpdateExportStatus();
                });
              
                IntermediateProgress = (iForIndex * ProgressValue) + (ConstantsDll.iFileIndexForProgress * (ProgressValue / Constants.exporter.TotEMailsPerFolderCountList[iForIndex]));

                BeginInvokeOnMainThread(() =>
                {
                    UpdateIntermediateProgressBar();
                });


            }
            catch (Exception Ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, Ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UPBFGDT.01");
            }
        }

        /// <summary>
        /// Shows ConstantsDll.dProgress rather than the Progress field that UpdateProgressBar uses;
        /// the two values are kept apart.
        /// </summary>
        public void UpdateProgressBarFromThread2()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = ConstantsDll.dProgress;
            }
            catch (Exception Ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, Ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UPBFT2.01");
            }
        }

        /// <summary>
        /// Main-thread half of the per-item callbacks: it draws the IntermediateProgress value they
        /// compute.
        /// </summary>
        public void UpdateIntermediateProgressBar()
        {
            try
            {
                Tab4ProgressBar.DoubleValue = IntermediateProgress;
            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in UpdateIntermediateProgressBar func");
            }
        }

        /// <summary>
        /// Shows strExpString in a critical alert. RunModal blocks until the alert is dismissed, so
        /// this must be called on the main thread.
        /// </summary>
        public void OnExceptionRaisedInThread()
        {
            NSAlert nsAlert1 = new NSAlert()
            {
                AlertStyle = NSAlertStyle.Critical,
                Icon = NSImage.ImageNamed(NSImageName.Caution),
                MessageText = strExpString
            };
            nsAlert1.RunModal();
        }

        /// <summary>
        /// Ends a normal export run. It shows the close button, sets sourceLoginFlag false, titles
        /// the stop button Show Report and sets the bar to ConstantsDll.ONHUDL. It then shows a
        /// modal result alert whose text depends on iExportType and StopFlag, plus a trial notice
        /// for the trial product type. Next it opens the saving log when the alert's return value
        /// equals ConstantsDll.ONTHDL, and opens DFP for the export types listed at the end.
        /// </summary>
        public void OnExportComplete()
        {
            try
            {
                ShowXButton();
                try
                {
                    sourceLoginFlag = false;
                }
                catch (Exception ex)
                {
                    string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OEC0101");
                }
                StopButton.Title = "Show Report";
                Tab4ProgressBar.DoubleValue = ConstantsDll.ONHUDL;
                string StopMsg = "";
                string SuccessMsg = "";
                string TrialMsg = "";
                // Texts are chosen by iExportType: 24 and 25 have their own, and every other type
                // falls to the final else.
                if (iExportType == 24)
                {
                    StopMsg = "Email attachments deletion is aborted. Please check destination folder " + DFP;
                    SuccessMsg = "Email attachments deletion is completed successfully. Please check destination folder " + DFP;
                    TrialMsg = "This will remove first 20 attachments from emails in trial edition. Purchase licensed edition for removing all attachments.";
                }
                else if (iExportType == 25)
                {
                    StopMsg = "Email ID extraction process is aborted. Please check destination folder " + DFP;
                    SuccessMsg = "Email ID extraction process is completed successfully. Please check destination folder " + DFP;
                    TrialMsg = "This will extract first 20 email IDs from emails in trial edition. Purchase licensed edition for extracting all email IDs.";
                }
                else
                {
                    StopMsg = "Email Attachments deletion aborted. Please check destination folder " + DFP;
                    SuccessMsg = "Email Attachments deletion is completed successfully. Please check destination folder " + DFP;
                    TrialMsg = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.";
                }
                NSAlert nsAlert;
                // When StopFlag is true, the aborted wording and caution icon are used; otherwise
                // the completion wording and info icon are used.
                if (StopFlag)
                {
                    nsAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = StopMsg,
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        MessageText = "Conversion Aborted"
                    };
                }
                else
                {
                    nsAlert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = SuccessMsg,
                        Icon = NSImage.ImageNamed(NSImageName.Info),
                        MessageText = "Conversion Complete"
                    };
                }
                nsAlert.AddButton("Ok");
                nsAlert.AddButton("Cancel");

                // RunModal blocks until a button is pressed. The returned code is tested only
                // after the trial notice, so that notice appears before any file is opened.
                nint value = nsAlert.RunModal();

                if (strProductType == ConstantsDll.TWOFIVE) //Trial
                {
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = TrialMsg,
                        Icon = NSImage.ImageNamed(NSImageName.Info),
                        MessageText = "Trial version"
                    }.RunModal();
                }

                if (value == ConstantsDll.ONTHDL)
                {
                    string AppPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    // The log path is the Desktop folder, then the product root and product
                    // folders, then SavingLog.txt, with ConstantsDll.TEN between parts.
                    AppPath = AppPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + "SavingLog.txt";

                    try
                    {
                        NSWorkspace.SharedWorkspace.OpenFile(AppPath);
                    }
                    catch (Exception ex)
                    {
                        string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OEC01");
                    }
                }

                // To open destination folder (Converted location) after converion is completed
                if (iExportType < 13 || iExportType == 24 || iExportType == 25)
                {
                    // Only export types below 13, and 24 and 25, open DFP; other types open
                    // nothing.
                    NSWorkspace.SharedWorkspace.OpenFile(DFP);
                }

            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OEC02");
            }
        }

        /// <summary>
        /// Error-path counterpart of OnExportComplete. It first disposes both IMAP clients, each in
        /// its own try, so a failure on the source client still lets the destination client be
        /// disposed. It then shows one caution alert titled from ConstantsDll.SEVENEIGHT and
        /// follows the same trial notice, log and folder steps. It neither sets sourceLoginFlag nor
        /// reads StopFlag.
        /// </summary>
        public void OnExportCompleteInCaseOfError()
        {
            try
            {
                ShowXButton();

                try
                {
                    if (imapClient != null)
                    {
                        imapClient.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OECICOE0101");
                }

                try
                {
                    if (imapClientDest != null)
                    {
                        imapClientDest.Dispose();
                    }
                }
                catch (Exception ex)
                {
                    string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                    LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OECICOE0102");
                }
                StopButton.Title = "Show Report";
                Tab4ProgressBar.DoubleValue = ConstantsDll.ONHUDL;
                string StopMsg = "";
                string TrialMsg = "";

                // Chooses the texts by iExportType as OnExportComplete does, with error wording in
                // place of separate stop and success texts.
                if (iExportType == 24)
                {
                    StopMsg = "Email attachments deletion is not complete due to some error. Please check destination folder " + DFP;
                    TrialMsg = "This will remove first 20 attachments from emails in trial edition. Purchase licensed edition for removing all attachments.";
                }
                else if (iExportType == 25)
                {
                    StopMsg = "Email ID extraction process is not complete due to some error. Please check destination folder " + DFP;
                    TrialMsg = "This will extract first 20 email IDs from email messages in trial edition. Purchase licensed edition for extracting all email IDs.";
                }
                else
                {
                    StopMsg = "Email Attachments deletion is not complete due to some error. Please check destination folder " + DFP;
                    TrialMsg = "This will convert first 25 items in trial edition. Purchase licensed edition for converting all data.";
                }
                NSAlert nsAlert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Informational,
                    InformativeText = StopMsg,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = ConstantsDll.SEVENEIGHT
                };

                nsAlert.AddButton("Ok");
                nsAlert.AddButton("Cancel");
                nint value = nsAlert.RunModal();

                if (strProductType == ConstantsDll.TWOFIVE) //Trial
                {
                    new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = TrialMsg,
                        Icon = NSImage.ImageNamed(NSImageName.Info),
                        MessageText = "Trial version"
                    }.RunModal();
                }

                if (value == ConstantsDll.ONTHDL)
                {
                    string AppPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                    AppPath = AppPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.TEN + "SavingLog.txt";

                    try
                    {
                        NSWorkspace.SharedWorkspace.OpenFile(AppPath);
                    }
                    catch (Exception ex)
                    {
                        string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                        LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OECICOE01");
                    }
                }

                // To open destination folder (Converted location) after converion is completed
                if (iExportType < 13 || iExportType == 24 || iExportType == 25)
                {
                    NSWorkspace.SharedWorkspace.OpenFile(DFP);
                    // This path also opens strDestFilePathTab3.
                    NSWorkspace.SharedWorkspace.OpenFile(strDestFilePathTab3);
                }

            }
            catch (Exception ex)
            {
                string strErrorToDisplay = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + strErrorToDisplay + " in OECICOE02");
            }
        }

        /// <summary>
        /// Unhides and animates the Tab2 wait indicator. Tab2StopBusyCursor only stops the
        /// animation and does not set Hidden back.
        /// </summary>
        public void Tab2ShowBusyCursor()
        {
            Tab2WaitCursor.Hidden = false;
            Tab2WaitCursor.StartAnimation(this);
        }

        public void Tab2StopBusyCursor()
        {
            Tab2WaitCursor.StopAnimation(this);
        }

        /// <summary>
        /// Paired with HideFirstProgressBar, which stops the animation and hides the bar again.
        /// </summary>
        public void ShowFirstProgressBar()
        {
            FirstProgressBar.Hidden = false;
            FirstProgressBar.StartAnimation(this);
        }

        public void HideFirstProgressBar()
        {
            FirstProgressBar.StopAnimation(this);
            FirstProgressBar.Hidden = true;
        }

        /// <summary>
        /// Written as a DoWork handler: on a worker it only queues ShowTab1ProgressBar1, so the
        /// controls are changed on the main thread.
        /// </summary>
        private void ShowTab1ProgressBar(object sender, DoWorkEventArgs e)
        {
            BeginInvokeOnMainThread(() =>
            {
                ShowTab1ProgressBar1();
            });
        }
        public void ShowTab1ProgressBar1()
        {
            Tab1ProgressBar.Hidden = false;
            Tab1ProgressBar.StartAnimation(this);
            Tab1ConnectionStatusText.StringValue = "Connecting. Please wait...";
        }

        /// <summary>
        /// Stops and hides the Tab1 indicator; the status text set by ShowTab1ProgressBar1 is left
        /// unchanged.
        /// </summary>
        public void HideTab1ProgressBar()
        {
            Tab1ProgressBar.StopAnimation(this);
            Tab1ProgressBar.Hidden = true;
        }
    }
}
