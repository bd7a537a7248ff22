/*
 * Runs the end-of-export work and keeps the per-user backup database, then declares storyboard
 * outlets. MainThreadCompleteProc finishes an export: it writes any archive file, writes summary
 * counts to the log, then queues the UI updates on the main thread. The database methods share
 * state and must run in order. CreateRowinRootTable sets RootTableIndex and fills UsersTableList.
 * CreateRowInFolderTable uses RootTableIndex to find the user row and sets FolderTableIndex.
 * UpdateFolderTable then writes progress to that FolderTableIndex row, and GetUserTableName reads
 * UsersTableList. Each database call opens its own connection to the same file under the user's
 * home folder.
 */
using System;
using System.ComponentModel;
using System.IO;
using AppKit;
using Foundation;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using MailBee.ImapMail;
using MailBee.Mime;
using System.Globalization;
using NReco.Csv;
using System.Net;
using Microsoft.Identity.Client;
using Aspose.Email;
using Aspose.Email.Clients;
using Aspose.Email.Clients.Imap;
using Mono.Data.Sqlite;
using System.Security.Cryptography.X509Certificates;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Called when the export ends, whether it finished or was stopped. Each stage has its own
		/// try block, so a failure in one stage is logged with its own tag and the later stages
		/// still run. This matters most for the final stage, which queues the status update and the
		/// completion handler.
		/// </summary>
		public void MainThreadCompleteProc()
		{
			// Set first, so anything that polls this flag sees the export as finished before the
			// slower archive and log work below.
			MainThreadCompleteFlag = 1;

			// show the title bar button
			ShowXButton();

			// if outlook for mac is selected
			if(iExportType == 9)
			{
				// Export type 9 first collects items in a "Local" working folder under DFP. Here
				// they are packed into a single .olm archive, and the working folder is then
				// removed.
				try
				{
					// rename the file to something readable
					string strDateTime = DateTime.Now.ToString("dd-MM-yyyy hh-mm");
					// The format uses hh, a 12-hour clock. A morning run and an afternoon run at
					// the same clock time on the same day get the same file name.
					string strOLMName = "Outlook for Mac Archive_" + strDateTime + ".olm";

					// save the outlook file
					string strOLMPath = DFP + ConstantsDll.TEN + strOLMName;
					// The working folder DFP is passed along with the target path. The archive is
					// written before the folder is deleted in the next block.
					Constants.exporter.CreateOLMFile(DFP, strOLMPath);
				}
				catch (Exception ex)
				{
					string strErr = string.Format(ConstantsDll.TWELVE, ex);
					LogDll.WriteErrorLog(" " + strErr + " in VC.MTCP01");
				}

				// delete all files
				try
				{
					// Deleted recursively. This still runs when the archive step above threw, so a
					// failed archive also loses its working files.
					Directory.Delete(DFP + ConstantsDll.TEN + "Local", true);
				}
				catch (Exception ex)
				{
					string strErr = string.Format(ConstantsDll.TWELVE, ex);
					LogDll.WriteErrorLog(" " + strErr + " in VC.MTCP02");
				}

			}

			// write the log
			try
			{
				// These export types send mail to an IMAP destination, so the logged destination
				// is the IMAP address joined to DFP rather than DFP alone.
				if ((iExportType == 13) ||
					(iExportType == 14) ||
					(iExportType == 15) ||
					(iExportType == 16) ||
					(iExportType == 17) ||
					(iExportType == 18) ||
					(iExportType == 19) ||
					(iExportType == 23)
					)
				{
					LogDll.WriteLog("Destination Path : " + IMAPEmailDest + ConstantsDll.TEN + DFP);
				}
				else
				{
					LogDll.WriteLog("Destination Path : " + DFP);
				}
				LogDll.WriteLog("==============================================");
				LogDll.WriteLog(ConstantsDll.FOUR);
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.MTCP03");
			}
			// log parameters
			int iTotFoldersProcessed = 0;
			try
			{
				// inputListFin holds every folder queued for export. For example, 10 queued
				// folders with 2 skipped gives 8 processed. If this line throws, the count stays 0
				// and the log below still runs.
				iTotFoldersProcessed = Constants.exporter.inputListFin.Count - iTotFoldersSkippedCount;
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.MTCP04");
			}

			try
			{
				// Logs the processed count, then the separator, then the queued total, such as 8,
				// the separator, then 10.
				LogDll.WriteLog("Total Folders Processed :" + iTotFoldersProcessed.ToString() +
					ConstantsDll.TEN + Constants.exporter.inputListFin.Count.ToString());
				LogDll.WriteLog("Total Folders Skipped :" + iTotFoldersSkippedCount.ToString());

				// Both branches write the same line, so the converted count is logged the same way
				// for every export type.
				if (iExportType == 24)
				{
					LogDll.WriteLog("Total Messages Converted : " + iTotConvertedEmailsCount.ToString());
				}
				else
				{
					LogDll.WriteLog("Total Messages Converted : " + iTotConvertedEmailsCount.ToString());
				}

				LogDll.WriteLog("Total Messages Failed : " + iTotFailedEmailsCount.ToString());

				if (iExportType == 24)
				{
					// For type 24 the counter holds removed attachments.
					LogDll.WriteLog("Total Attachments Removed: " + iTotAttDeletedCount.ToString());
				}

				if (iExportType == 25)
				{
					// Type 25 reuses the same counter, here logged as the number of extracted
					// email IDs.
					LogDll.WriteLog("Total Email ID Extracted: " + iTotAttDeletedCount.ToString());
				}


				LogDll.WriteLog(ConstantsDll.FOUR);
				// StopFlag is set when the user stops the run. It decides only the wording of this
				// line, not which counts were logged above.
				if (StopFlag)
				{
					LogDll.WriteLog("Conversion aborted.");
				}
				else
				{
					LogDll.WriteLog("Conversion completed successfully");
				}
				LogDll.WriteLog(ConstantsDll.SIX);
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.MTCP05");
			}

			try
			{
				// Both calls are queued on the main thread and run in the order they were queued.
				// The status display is refreshed before OnExportComplete runs.
				BeginInvokeOnMainThread(() =>
				{
					UpdateExportStatus();
				});
				BeginInvokeOnMainThread(OnExportComplete);
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.MTCP06");
			}
		}

		/// <summary>
		/// Retitles the window to match the product type read from the config file. It runs again
		/// after each successful activation through the ActivateLicDlg segue.
		/// </summary>
		public void PostActivation()
		{
			strProductType = Constants.exporter.ReadEntryFromConfigFile();
			// Type "2" also selects the first item in Tab2Combo. Type "3" only changes the title.
			// Any other value, including an empty one, gets the demo title.
			if (strProductType == "2")
			{
				try
				{
					SetWindowTitle(ConstantsDll.STANDARD_PRODUCTNAME);
					Tab2Combo.SelectItem(0);
				}
				catch (Exception ex)
				{
					string strErr = string.Format(ConstantsDll.TWELVE, ex);
					LogDll.WriteErrorLog(" " + strErr + " in VC.PA01");
				}
			}
			else
			{
				try
				{
					if (strProductType == "3")
					{
						SetWindowTitle(ConstantsDll.PRO_PRODUCTNAME);
					}
					else
					{
						SetWindowTitle(ConstantsDll.PRODUCTNAMEDEMO);
					}
				}
				catch (Exception ex)
				{
					string strErr = string.Format(ConstantsDll.TWELVE, ex);
					LogDll.WriteErrorLog(" " + strErr + " in VC.PA02");
				}
			}
		}

		/// <summary>
		/// Wires handlers onto each dialog before the storyboard shows it. A segue whose identifier
		/// is not listed gets no handlers.
		/// </summary>
		public override void PrepareForSegue(NSStoryboardSegue segue, NSObject sender)
		{
			base.PrepareForSegue(segue, sender);

			// Take action based on the segue's Identifier and DestinationController
			switch (segue.Identifier)
			{
				case "BatchModeDlg":
					BatchModeDlg dialog = segue.DestinationController as BatchModeDlg;

					// handle the turn off checkbox action
					dialog.OffTab1CheckBox += (object s, EventArgs e) => {
						Tab1BatchModeCheck.State = 0;
					};
					// handle the start processing
					dialog.StartProcessing += (object s, EventArgs e) => {
						// Host and port are copied into plain fields on the main thread here. The
						// background worker then reads the copies instead of touching AppKit
						// controls off the main thread.
						Tab1PortG = Tab1Port.StringValue.Trim();
						Tab1HostG = Tab1Host.StringValue.Trim();

						// A new worker is created for each start. BatchMode_Thread runs on a
						// thread-pool thread while the UI stays responsive.
						BackgroundWorker worker = new BackgroundWorker();
						// what to do in the background thread
						worker.DoWork += new DoWorkEventHandler(BatchMode_Thread);

						// launch it 
						worker.RunWorkerAsync();
					};
					// Gives the dialog a reference back to this controller.
					dialog.Presentor = this;

					break;

				case "DestBatchModeDlg":
					DestBatchModeDlg dialogDest = segue.DestinationController as DestBatchModeDlg;

					// handle the turn off checkbox action
					dialogDest.OffTab1CheckBox += (object s, EventArgs e) => {
						// For the destination dialog, Presentor is set only inside these handlers,
						// so it is not set until one of them fires.
						Tab2BatchModeCheck.State = 0;
						dialogDest.Presentor = this;
					};

					// handle the start processing
					dialogDest.StartProcessing += (object s, EventArgs e) => {
						dialogDest.Presentor = this;
						// Starts the tab 2 backup in batch mode directly from the event, with no
						// background worker created here.
						Tab2StartBackupClickBatchMode();
					};
					break;

				case "ActivateLicDlg":
					// A successful activation hides the activation button and retitles the window.
					ActivateLicDlg dialogLic = segue.DestinationController as ActivateLicDlg;
					dialogLic.HideActButton += (object s, EventArgs e) => {
						ActLic.Hidden = true;
						PostActivation();
					};
					break;
			}
		}

		/// <summary>
		/// Sets IMAPAppendAlertReturnFlag to 1 only when the destination port parses as an integer
		/// and the login returns.
		/// </summary>
		public void IMAPAppendAlert()
		{
			try
			{
				int i = 1001;
				if (i == 1001)
				{
					// The parsed value is discarded. A non-numeric port throws here, is caught by
					// the outer handler, and sets the flag to 0.
					int.Parse(IMAPPortDest);
					try
					{
						// A login failure is caught by the inner handler. It is logged, and the
						// flag keeps whatever value it had before.
						Tab2MailBeeLogin();
						IMAPAppendAlertReturnFlag = 1;
					}
					catch (Exception ex)
					{
						var strErr = string.Format(ConstantsDll.TWELVE, ex);
						LogDll.WriteErrorLog(" " + strErr + " in VC.IAA01");
					}
				}
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.IAA02");
				IMAPAppendAlertReturnFlag = 0;
			}
		}

		/// <summary>
		/// Runs the save to the cloud service, then clears bIsThreadRunning. The flag is cleared
		/// only if the call returns without throwing.
		/// </summary>
		public void ThreadDPUpload()
		{
			DropBoxImplDll.StartDropBoxSaving();
			bIsThreadRunning = false;
		}

		/// <summary>
		/// Same pattern as ThreadDPUpload, for the Google Drive upload.
		/// </summary>
		public void ThreadGDUpload()
		{
			GoogleDriveAPIV3Dll.upload();
			bIsThreadRunning = false;
		}

		/// <summary>
		/// The auth button and the auth combo box are always disabled and enabled together.
		/// </summary>
		public void DisableAuthButton()
		{
			DestPopupAuth.Enabled = false;
			AuthCombo.Enabled = false;
		}

		public void EnableAuthButton()
		{
			DestPopupAuth.Enabled = true;
			AuthCombo.Enabled = true;
		}

		public void SetFocusOnStartButton()
		{
			// A disabled button is not made first responder, so focus stays where it is.
			if(Tab2StartBackup.Enabled)
			{
				Tab2StartBackup.BecomeFirstResponder();
			}
		}

		/// <summary>
		/// Finds or creates the FolderTable row for one user folder and stores its key in
		/// FolderTableIndex. It needs RootTableIndex from CreateRowinRootTable. It returns false
		/// only when the database file is missing, the connection does not open, or a read finds no
		/// row. A logged exception still ends in the final return of true.
		/// </summary>
		public bool CreateRowInFolderTable(FolderTableRecord obj, ref int lastID)
        {
			// Reset first, so lastID stays 0 whenever no existing folder row is found.
			lastID = 0;
			// The file is only checked, never created. The tables must already exist at this path.
			string db_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Projects/DB/Backup.db");
			if (!File.Exists(db_path))
			{
				return false;
			}

			SqliteConnection DB = null;
			try
            {
				DB = new SqliteConnection("Data Source=" + db_path);
				if (DB != null)
				{
					// open the DB
					DB.Open();
					if (DB.State != System.Data.ConnectionState.Open)
                    {
						LogDll.WriteErrorLog("SQLite open failed in VC.CRIT1.001");
						return false;
					}

					SqliteCommand selectCommand = DB.CreateCommand();
					if (selectCommand != null)
					{
						// select query
						String sql = "SELECT * FROM UserTable WHERE " + "FKey = @FKey AND UEmail = @UEmail";
						selectCommand.CommandText = sql;
						// The user row is matched by the root row key and the user address in
						// obj.uName. Without a prior CreateRowinRootTable, RootTableIndex can
						// match no user, and nothing is written.
						selectCommand.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
						selectCommand.Parameters.Add("@UEmail", System.Data.DbType.String).Value = obj.uName;

						SqliteDataReader reader = selectCommand.ExecuteReader();

						if (reader.HasRows)
						{
							// read only the first row
							if (!reader.Read())
							{
								return false;
							}
							// The user row's first column becomes the FKey of the folder rows.
							int fKey = reader.GetInt32(0);

							bool bEntryPresent = false;
							SqliteCommand selectCommand1 = DB.CreateCommand();
							// A folder is identified by its name together with its UIDVALIDITY. If
							// the server's UIDVALIDITY changes, a new row is inserted instead of
							// reusing the old one.
							sql = "SELECT * FROM FolderTable WHERE " + "FKey = @FKey AND FolderName = @FolderName AND UidValidity = @UidValidity";
							selectCommand1.CommandText = sql;
							selectCommand1.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = fKey;
							selectCommand1.Parameters.Add("@FolderName", System.Data.DbType.String).Value = obj.fName;
							selectCommand1.Parameters.Add("@UidValidity", System.Data.DbType.Int32).Value = obj.uidValidity;
							SqliteDataReader reader1 = selectCommand1.ExecuteReader();

							if (reader1.HasRows)
							{
								bEntryPresent = true;
								// read only the first row
								if (!reader1.Read())
								{
									return false;
								}
								FolderTableIndex = reader1.GetInt32(0);
								// The sixth column of the existing row is handed back through
								// lastID.
								lastID = reader1.GetInt32(5);
							}
							selectCommand1.Dispose();

							if (!bEntryPresent)
							{
								SqliteCommand selectCommand2 = DB.CreateCommand();
								// New rows start with StatusFlag 0 and the current timestamp.
								// LastSeq is seeded from obj.lastEmailReadID.
								sql = "INSERT INTO FolderTable (FKey, FolderName, UidValidity, UidNext, LastSeq, LastTime, StatusFlag) " +
									"VALUES(@FKey, @FolderName, @UidValidity, @UidNext, @LastSeq, CURRENT_TIMESTAMP, @StatusFlag)";
								selectCommand2.CommandText = sql;
								selectCommand2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = fKey;
								selectCommand2.Parameters.Add("@FolderName", System.Data.DbType.String).Value = obj.fName;
								selectCommand2.Parameters.Add("@UidValidity", System.Data.DbType.Int32).Value = obj.uidValidity;
								selectCommand2.Parameters.Add("@UidNext", System.Data.DbType.Int32).Value = obj.uidNext;
								selectCommand2.Parameters.Add("@LastSeq", System.Data.DbType.Int32).Value = obj.lastEmailReadID;
								selectCommand2.Parameters.Add("@StatusFlag", System.Data.DbType.Int32).Value = 0;

								if (selectCommand2.ExecuteNonQuery() == 1)
								{
									SqliteCommand selectCommand3 = DB.CreateCommand();
									// The insert does not return the new key, so the row is
									// selected again by the same three values to learn its first
									// column.
									String sql3 = "SELECT * FROM FolderTable WHERE " + "FKey = @FKey AND FolderName = @FolderName AND UidValidity = @UidValidity";
									selectCommand3.CommandText = sql3;
									selectCommand3.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = fKey;
									selectCommand3.Parameters.Add("@FolderName", System.Data.DbType.String).Value = obj.fName;
									selectCommand3.Parameters.Add("@UidValidity", System.Data.DbType.Int32).Value = obj.uidValidity;
									SqliteDataReader reader2 = selectCommand3.ExecuteReader();

									if (reader2.HasRows)
									{
										if (!reader2.Read())
										{
											return false;
										}
										FolderTableIndex = reader2.GetInt32(0);
									}
									selectCommand3.Dispose();
								}
								selectCommand2.Dispose();
							}
						}
					}
					selectCommand.Dispose();

					// close the Database
					DB.Close();
				}
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.UUT.001");
				if (DB != null)
				{
					DB.Close();
				}
			}
			return true;
		}

		/// <summary>
		/// Records progress for the folder row chosen by the last CreateRowInFolderTable call. The
		/// WHERE clause uses FolderTableIndex and not anything in obj, so the order of calls
		/// decides which row changes.
		/// </summary>
		public bool UpdateFolderTable(FolderTableRecord obj)
        {
			string db_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Projects/DB/Backup.db");
			if (!File.Exists(db_path))
			{
				return false;
			}

			SqliteConnection DB = null;
			try
            {
				DB = new SqliteConnection("Data Source=" + db_path);
				if (DB != null)
				{
					// open the DB
					DB.Open();
					if (DB.State != System.Data.ConnectionState.Open)
					{
						LogDll.WriteErrorLog("SQLite open failed in VC.CRIT1.001");
						return false;
					}

					SqliteCommand insertCommand = DB.CreateCommand();
					if (insertCommand != null)
					{
						String sql = "UPDATE FolderTable SET "
								+ " LastSeq=@LastSeq, LastTime=CURRENT_TIMESTAMP, StatusFlag=@StatusFlag WHERE IndexP = @Index";
						insertCommand.CommandText = sql;
						insertCommand.Parameters.Add("@Index", System.Data.DbType.Int32).Value = FolderTableIndex;
						insertCommand.Parameters.Add("@LastSeq", System.Data.DbType.Int32).Value = obj.lastEmailReadID;
						insertCommand.Parameters.Add("@StatusFlag", System.Data.DbType.Int32).Value = obj.status;
						// The number of affected rows is not checked. If FolderTableIndex matches
						// no row, the method still returns true.
						insertCommand.ExecuteNonQuery();
					}
					// close the Database
					DB.Close();
				}
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.UUT.001");
				// Unlike the other database methods, an exception here makes the method return
				// false.
				return false;
			}

			return true;
		}

		/// <summary>
		/// Finds or creates the RootTable row for this source, destination and user id, and then a
		/// UserTable row for each address in obj.users. It rebuilds UsersTableList and sets
		/// RootTableIndex.
		/// </summary>
		public bool CreateRowinRootTable(RootTableRecord obj)
		{
			// Cleared first, so entries from an earlier run never mix with this one. If the
			// database is missing, the list stays empty and the index stays 0.
			UsersTableList.Clear();
			RootTableIndex = 0;
			// if file doesnt exist
			string db_path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Projects/DB/Backup.db");
			if (!File.Exists(db_path))
			{
				return false;
			}

			SqliteConnection DB = null;
			try
			{
				DB = new SqliteConnection("Data Source=" + db_path);
				if (DB != null)
				{
					// open the DB
					DB.Open();
					if (DB.State != System.Data.ConnectionState.Open)
					{
						LogDll.WriteErrorLog("SQLite open failed in VC.CRIT1.001");
						return false;
					}

					bool bEntryPresent = false;
					try
					{
						SqliteCommand selectCommand1 = DB.CreateCommand();
						if (selectCommand1 != null)
						{
							// A root row is matched on all five of these fields. Changing any one
							// of them, such as the destination address, creates a new root row
							// with its own users.
							String sql = "SELECT * FROM RootTable WHERE " + "Email_Source = @Email_Source AND Source = @Source AND Dest = @Dest AND Email_Dest = @Email_Dest AND Userid = @Userid";
							selectCommand1.CommandText = sql;
							selectCommand1.Parameters.Add("@Source", System.Data.DbType.String).Value = obj.source;
							selectCommand1.Parameters.Add("@Email_Source", System.Data.DbType.String).Value = obj.sEmail;
							selectCommand1.Parameters.Add("@Dest", System.Data.DbType.String).Value = obj.dest;
							selectCommand1.Parameters.Add("@Email_Dest", System.Data.DbType.String).Value = obj.dEmail;
							selectCommand1.Parameters.Add("@Userid", System.Data.DbType.String).Value = obj.uid;
							SqliteDataReader reader1 = selectCommand1.ExecuteReader();

							if (reader1.HasRows)
							{
								bEntryPresent = true;
								// read only the first row
								if (!reader1.Read())
								{
									return false;
								}
								int iIndex1 = reader1.GetInt32(0);
								RootTableIndex = iIndex1;
							}
							// close
							selectCommand1.Dispose();
						}
					}
					catch (Exception ex)
					{
						string strErr = string.Format(ConstantsDll.TWELVE, ex);
						LogDll.WriteErrorLog(" " + strErr + " in VC.CRIT1.001");
						DB.Close();
						// failed
						return false;
					}

					if (bEntryPresent)
					{
						// obj.usersF gets one "YES" or "NO" for each user, in the same order as
						// obj.users. "YES" means the user row already existed.
						foreach (string strUser in obj.users)
						{
							var uName = strUser;
							try
							{
								SqliteCommand selectCommand1 = DB.CreateCommand();
								if (selectCommand1 != null)
								{
									String sql = "SELECT * FROM UserTable WHERE " + "FKey = @FKey AND UEmail = @UEmail";
									selectCommand1.CommandText = sql;
									selectCommand1.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
									selectCommand1.Parameters.Add("@UEmail", System.Data.DbType.String).Value = strUser;
									SqliteDataReader reader1 = selectCommand1.ExecuteReader();

									if (reader1.HasRows)
									{
										obj.usersF.Add("YES");
										// read only the first row
										if (!reader1.Read())
										{
											// Returning here skips DB.Close, so the connection is
											// left open.
											return false;
										}
										int iIndex = reader1.GetInt32(0);
										UserTableIndex = iIndex;
										// Each list entry is the address, the TWOFOUR separator,
										// then the UserTable key. GetUserTableName relies on this
										// shape.
										String strNew = uName + ConstantsDll.TWOFOUR + iIndex.ToString();
										UsersTableList.Add(strNew);
									}
									else
									{
										obj.usersF.Add("NO");
										SqliteCommand insertCommand2 = DB.CreateCommand();
										sql = "INSERT INTO UserTable (FKey, UEmail) VALUES(@FKey, @UEmail)";
										insertCommand2.CommandText = sql;
										insertCommand2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
										insertCommand2.Parameters.Add("@UEmail", System.Data.DbType.String).Value = strUser;

										if (insertCommand2.ExecuteNonQuery() == 1)
										{
											// The new user row is selected again to read its
											// generated first-column key.
											SqliteCommand selectCommand2 = DB.CreateCommand();
											String sql2 = "SELECT * FROM UserTable WHERE " + "FKey = @FKey AND UEmail = @UEmail";
											selectCommand2.CommandText = sql2;
											selectCommand2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = RootTableIndex;
											selectCommand2.Parameters.Add("@UEmail", System.Data.DbType.String).Value = strUser;
											SqliteDataReader reader2 = selectCommand2.ExecuteReader();

											if (reader2.HasRows)
											{
												// read only the first row
												if (!reader2.Read())
												{
													return false;
												}
												int iIndex = reader2.GetInt32(0);

												UserTableIndex = iIndex;
												// add to the list
												String strNew = uName + ConstantsDll.TWOFOUR + iIndex.ToString();

												UsersTableList.Add(strNew);
											}
											// close
											selectCommand2.Dispose();
										}
										insertCommand2.Dispose();
									}
								}
								selectCommand1.Dispose();
							}
							catch (Exception ex)
							{
								// A failure for one user is logged and the loop moves on to the
								// next user. That user then has no list entry, and usersF may be
								// missing its value.
								string strErr = string.Format(ConstantsDll.TWELVE, ex);
								LogDll.WriteErrorLog(" " + strErr + " in VC.CRIT1.001");
							}
						}
					}
					else
					{
						// New root row: the sender's IP and the current region's display name are
						// stored with it.
						SqliteCommand insertCommand1 = DB.CreateCommand();
						if (insertCommand1 != null)
						{
							// insert query
							String sql = "INSERT INTO RootTable (Source, Email_Source, Dest, Email_Dest, Ip, Country, Userid) " +
								"VALUES(@Source,@Email_Source,@Dest,@Email_Dest, @Ip, @Country, @Userid)";
							insertCommand1.CommandText = sql;
							insertCommand1.Parameters.Add("@Source", System.Data.DbType.String).Value = obj.source;
							insertCommand1.Parameters.Add("@Email_Source", System.Data.DbType.String).Value = obj.sEmail;
							insertCommand1.Parameters.Add("@Dest", System.Data.DbType.String).Value = obj.dest;
							insertCommand1.Parameters.Add("@Email_Dest", System.Data.DbType.String).Value = obj.dEmail;
							insertCommand1.Parameters.Add("@Ip", System.Data.DbType.String).Value = obj.ip;
							string strRegion = System.Globalization.RegionInfo.CurrentRegion.DisplayName;
							insertCommand1.Parameters.Add("@Country", System.Data.DbType.String).Value = strRegion;
							insertCommand1.Parameters.Add("@Userid", System.Data.DbType.String).Value = obj.uid;
							// now execute the insert command
							if (insertCommand1.ExecuteNonQuery() != 1)
							{
								// The root row must be inserted before any user row, because each
								// user row needs the root key.
								return false;
							}

							// newly added row, now get the index
							SqliteCommand selectCommand1 = DB.CreateCommand();
							String sql1 = "SELECT * FROM RootTable WHERE " + "Userid = @Userid AND Email_Source = @Email_Source AND Source = @Source AND Dest = @Dest AND Email_Dest = @Email_Dest";
							selectCommand1.CommandText = sql1;
							selectCommand1.Parameters.Add("@Source", System.Data.DbType.String).Value = obj.source;
							selectCommand1.Parameters.Add("@Email_Source", System.Data.DbType.String).Value = obj.sEmail;
							selectCommand1.Parameters.Add("@Dest", System.Data.DbType.String).Value = obj.dest;
							selectCommand1.Parameters.Add("@Email_Dest", System.Data.DbType.String).Value = obj.dEmail;
							selectCommand1.Parameters.Add("@Userid", System.Data.DbType.String).Value = obj.uid;
							SqliteDataReader reader1 = selectCommand1.ExecuteReader();

							if (reader1.HasRows)
							{
								// read only the first row
								if (!reader1.Read())
								{
									return false;
								}
								int iIndex = reader1.GetInt32(0);
								RootTableIndex = iIndex;

								foreach (string strUser in obj.users)
								{
									// USERTABLE INSERT
									SqliteCommand insertCommand2 = DB.CreateCommand();
									sql = "INSERT INTO UserTable (FKey, UEmail) VALUES(@FKey, @UEmail)";
									insertCommand2.CommandText = sql;
									// On a new root, no user row can exist yet, so every user is
									// inserted without a lookup and usersF is not filled.
									insertCommand2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = iIndex;
									insertCommand2.Parameters.Add("@UEmail", System.Data.DbType.String).Value = strUser;
									if (insertCommand2.ExecuteNonQuery() != 1)
									{
										// One failed user insert ends the whole method with false,
										// leaving earlier rows in the database.
										return false;
									}

									SqliteCommand selectCommand2 = DB.CreateCommand();
									String sql2 = "SELECT * FROM UserTable WHERE " + "FKey = @FKey AND UEmail = @UEmail";
									selectCommand2.CommandText = sql2;
									selectCommand2.Parameters.Add("@FKey", System.Data.DbType.Int32).Value = iIndex;
									selectCommand2.Parameters.Add("@UEmail", System.Data.DbType.String).Value = strUser;
									SqliteDataReader reader2 = selectCommand2.ExecuteReader();

									if (reader2.HasRows)
									{
										// read only the first row
										if (!reader2.Read())
										{
											return false;
										}
										int iIndex1 = reader2.GetInt32(0);

										// add to the list
										String strNew = strUser + ConstantsDll.TWOFOUR + iIndex1.ToString();
										UsersTableList.Add(strNew);
									}
								}
							}
						}
						else
						{
							return false;
						}
					}
					// close the Database
					DB.Close();
				}
				else
				{
					// Returned only when the connection object is null.
					return false;
				}
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.CRIT1.001");
			}
			// After a logged exception in the outer block, the method still returns true.
			return true;
		}

		/// <summary>
		/// Looks up the UserTable key for an address in UsersTableList, which CreateRowinRootTable
		/// fills.
		/// </summary>
		public bool GetUserTableName(string UserEmail, ref string TableName)
		{
			// If no entry matches, the method returns false and TableName is left unchanged.
			bool bRet = false;
			try
			{
				foreach (string strItem in UsersTableList)
				{
					if (strItem.StartsWith(UserEmail + ConstantsDll.TWOFOUR, StringComparison.Ordinal))
					{
						// Entries are built as address, one separator character, then the
						// UserTable index, so skipping UserEmail.Length + 1 characters leaves the
						// index. Only the entry that starts with the address and the separator matches.
						String strSplit = strItem.Substring(UserEmail.Length + 1);
						bRet = true;
						TableName = strSplit;
						break;
					}
				}
			}
			catch (Exception ex)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strErr + " in VC.GUTN.001");
				return false;
			}
			return bRet;
		}

		/// <summary>
		/// Gets the public IP address by downloading a plain-text status page and cutting the value
		/// out of the HTML. Network errors are not caught here and pass to the caller.
		/// </summary>
		public string GetIP()
		{
			string externalip = "";

			using (WebResponse response = WebRequest.Create("http://checkip.dyndns.org/").GetResponse())
			using (StreamReader stream = new StreamReader(response.GetResponseStream()))
			{
				externalip = stream.ReadToEnd();
			}

			// 9 is the length of "Address: ". The value runs from just after that label up to the
			// last "</body>". For example, "Address: X</body>" gives "X".
			int first = externalip.IndexOf("Address: ") + 9;
			int last = externalip.LastIndexOf("</body>");
			externalip = externalip.Substring(first, last - first);

			return externalip;
		}

		/// <summary>
		/// These outlet properties are connected to their controls when the storyboard loads this
		/// controller. Their values are not set until then.
		/// </summary>
		[Outlet]
		AppKit.NSButton ActLic { get; set; }

		[Outlet]
		AppKit.NSButton AdminCsv { get; set; }

		[Outlet]
		AppKit.NSButton AdminCSVHelp { get; set; }

		[Outlet]
		AppKit.NSTextField AdminCsvL1 { get; set; }

		[Outlet]
		AppKit.NSTextField AdminCsvL2 { get; set; }

		[Outlet]
		AppKit.NSTextField AdminLabel { get; set; }

		[Outlet]
		AppKit.NSComboBox AuthCombo { get; set; }

		[Outlet]
		AppKit.NSButton AuthHelp { get; set; }

		[Outlet]
		AppKit.NSButton AuthReset { get; set; }

		[Outlet]
		AppKit.NSTextField AuthText { get; set; }

		[Outlet]
		AppKit.NSButton BackButton { get; set; }

		[Outlet]
		AppKit.NSBox Box1 { get; set; }

		[Outlet]
		AppKit.NSBox Box2 { get; set; }

		[Outlet]
		AppKit.NSBox Box3 { get; set; }

		[Outlet]
		AppKit.NSButton ChangeLangCheck { get; set; }

		[Outlet]
		AppKit.NSPopUpButton ChangeLangPopup { get; set; }

		[Outlet]
		AppKit.NSButton CheckPST1 { get; set; }

		[Outlet]
		AppKit.NSButton CheckPst2 { get; set; }

		[Outlet]
		AppKit.NSPopUpButton CheckPST3 { get; set; }

		[Outlet]
		AppKit.NSComboBox ComboExportType { get; set; }

		[Outlet]
		AppKit.NSComboBox ComboNameCon { get; set; }

		[Outlet]
		AppKit.NSTextField DestPathField { get; set; }

		[Outlet]
		AppKit.NSPopUpButton DestPopup { get; set; }

		[Outlet]
		AppKit.NSButton DestPopupAuth { get; set; }

		[Outlet]
		AppKit.NSTextField DestPopupText { get; set; }

		[Outlet]
		AppKit.NSPopUpButton EDate { get; set; }
    }
}
