/*
 * Handles the destination login step and the warning dialogs around it. Background workers run
 * Tab2_IMAPLoginThread or Tab2_EWSLoginThread. These log in over IMAP through the exporter DLL, or
 * over EWS with a password or an interactive token. They then post status text, spinner and button
 * changes to the main thread, switch to the fourth tab and start a second BackgroundWorker whose
 * handler depends on export type, selected source and batch mode. The GetSelectedItems methods
 * walk the folder tree into parallel lists on Constants.exporter, which ThreadInitializaion
 * empties before a run.
 */
using System;
using AppKit;
using Foundation;
using MailBee.ImapMail;
using MimeKit;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Aspose.Email;
using Aspose.Email.Storage.Pst;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Clients;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using Microsoft.Graph;
using System.Linq;
using Foundation;
using AppKit;
using CoreGraphics;
using System.Runtime.CompilerServices;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		#region Initialization Functions

		public void HideXButton()
		{
			NSButton xButton;
			// StandardWindowButton is read from View.Window, so this needs the view to already sit
			// in a window; ShowXButton below undoes it the same way.
			xButton = View.Window.StandardWindowButton (NSWindowButton.CloseButton);
			xButton.Hidden = true;
		}

		public void ShowXButton()
		{
			NSButton xButton;
			xButton = View.Window.StandardWindowButton (NSWindowButton.CloseButton);
			xButton.Hidden = false;
		}

		/// <summary>
		/// The lists live on the shared Constants.exporter and would carry over from the previous
		/// run unless cleared here. An exception stops the reset part-way and is only logged.
		/// </summary>
		public void ThreadInitializaion()
		{
			try
			{
				iFileCountForDispaly = ConstantsDll.ZEDL;
				MainThreadCompleteFlag = ConstantsDll.ZEDL;

				TotOtherCountList.Clear ();
				Constants.exporter.ExportedStatusList.Clear();
				Constants.exporter.ConvertedEMailsPerFolderCountList.Clear ();

				Constants.exporter.DeletedAttPerFolderCountList.Clear ();

				Constants.exporter.FailedEMailsPerFolderCountList.Clear();
				Constants.exporter.inputListFinPSTFolderInfo.Clear();
				Constants.exporter.inputListFinOLMFolderInfo.Clear();
				Constants.exporter.inputListFinMBOXFileInfo.Clear();
				Constants.exporter.inputListFinCSVFolderInfo.Clear();
				Constants.exporter.inputListFinCSVAttFolderInfo.Clear();
				Constants.exporter.inputListFinTBFileInfo.Clear();
				iCurConvertedEMailsPerFolder = ConstantsDll.ZEDL;
				bMainThreadComplete = false;
				iTotConvertedEmailsCount = ConstantsDll.ZEDL;
				iTotSavedForCloudCount = ConstantsDll.ZEDL;
				iTotAttDeletedEmailsCount = ConstantsDll.ZEDL;
				iTotAttDeletedCount = ConstantsDll.ZEDL;
				iTotFailedEmailsCount = ConstantsDll.ZEDL;
				iTotFoldersSkippedCount = ConstantsDll.ZEDL;
				curFolderList.Clear();
			}
			catch(Exception e1) 
			{
				string strError = string.Format(ConstantsDll.TWELVE, e1);
				LogDll.WriteErrorLog(" " + strError + " in VC.TI01");
			}
		}
		#endregion

		public void Connection1Alert()
		{
			try
			{
				// Connection1AlertResponse is shared with Connection1Alert1, so once either dialog
				// has been answered neither shows again; nothing in these methods sets it back.
				if (Connection1AlertResponse == 1)
				{
					return;
				}

				// iAlertFlag guards against a second copy of this dialog while one is open; it is
				// cleared only after RunModal returns normally.
				if (iAlertFlag == 1)
				{
					return;
				}

				iAlertFlag = 1;

				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Connection lost. Please make sure your system is connected to internet. Try Again?",
					MessageText = "Connection lost"
				};

				alert.AddButton("Ok");
				alert.AddButton("Cancel");

				//Applying commands for after alert submit. 
				nint val = alert.RunModal();
				// The response is recorded before the button is examined, so pressing either
				// button suppresses later calls.
				Connection1AlertResponse = 1;

				if (val == ConstantsDll.ONTHDL)
				{
					Connection1AlertFlag = true;
				}
				// RunModal numbers added buttons from 1000 upward, so 1001 is the second button,
				// "Cancel", which clears Connection1AlertFlag.
				if (val == 1001)
				{
					Connection1AlertFlag = false;
				}
				iAlertFlag = ConstantsDll.ZEDL;
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.C1A01");
				// If the dialog cannot be shown, the code behaves as though the user chose to try
				// again.
				Connection1AlertFlag = true;
			}
		}

		public void Connection1Alert1()
		{
			try
			{
				if (Connection1AlertResponse == 1)
				{
					return;
				}

				// Uses its own re-entrancy flag, iAlert1Flag, but the same
				// Connection1AlertResponse as Connection1Alert.
				if (iAlert1Flag == 1)
				{
					return;
				}

				iAlert1Flag = 1;

				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Server connection failure. Couldn't not connect to server.",
					MessageText = "Connection lost"
				};

				alert.RunModal();

				Connection1AlertResponse = 1;
				iAlert1Flag = ConstantsDll.ZEDL;
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.C1A01");
			}
		}

		public void IMAPLoginAlert()
		{
			try
			{
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Email or password is wrong. Please enter valid Email Address or Password.",
					MessageText = "Authentication failed",
				};

				alert.RunModal();
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.ILA01");
			}
			// The help link is opened in a separate try, so a failure to show the alert still lets
			// the link open.
			try
			{
				// Only Gmail, G Suite and the two Yahoo sources open a help page; any other source
				// just closes the dialog.
				switch (selectedSource)
				{
					case "G Suite":
					case "Gmail":
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.GMAIL_HELP_LINK));
						break;
					case "Yahoo Mail":
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK));
						break;

					case "Yahoo Small Business Mail":
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK));
						break;				
				}
			}
			catch(Exception ex)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strError + " in VC.ITOA02");
			}
		}

		public void IMAPTimeOutAlert()
		{

			try
			{
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Please enter valid host address.",
					MessageText = "Authentication failed",
				};

				alert.RunModal();
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.ITOA01");
			}
			try
			{
				// Same source-to-link mapping as in IMAPLoginAlert, opened after the modal dialog
				// is dismissed.
				switch (selectedSource)
				{
					case "G Suite":
					case "Gmail":
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.GMAIL_HELP_LINK));
						break;
					case "Yahoo Mail":
						NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK));
						break;
				case "Yahoo Small Business Mail":
					NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(ConstantsDll.YAHOO_HELP_LINK));
					break;
			}
			}
			catch (Exception ex)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strError + " in VC.ITOA02");
			}
		}

		public void IMAPAlert()
		{
			try
			{
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Please check your internet connection or host address.",
					MessageText = "Authentication failed",
				};

				alert.RunModal();
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.IA01");
			}
		}

		public void IMAPLoginError()
		{
			try
			{
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					InformativeText = "Error in authenticating. Please enter full email address along with domain name (@yourdomain.com) and its password. Make sure its IMAP setting should be turn on.",
					MessageText = "Authentication failed",
				};

				alert.RunModal();
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.ILE01");
			}
		}

		public void EnableTab4BackButton()
		{
		}

		public void MboxErrorAlert()
		{
			try
			{
				NSAlert alert = new NSAlert()
				{
					AlertStyle = NSAlertStyle.Warning,
					Icon = NSImage.ImageNamed(NSImageName.Caution),
					MessageText = "Error in creating mbox file.",
				};

				alert.RunModal();
			}
			catch (Exception ex3)
			{
				string strError = string.Format(ConstantsDll.TWELVE, ex3);
				LogDll.WriteErrorLog(" " + strError + " in VC.MEA01");
			}
		}

		public void CallTab4()
		{
			Tab2LeftPane.Hidden = true;
			Tab1LeftPane.Hidden = false;
			EmailBackupReportsClick(this);
			var tabItem = TabView.Item(3);
			TabView.Select(tabItem);
		}

		public void StopTab2ProgressBar()
		{
			Tab2WaitCursor.StopAnimation(this);
		}

		public void ChangeTab2StatusTextFailure()
		{
			Tab2WaitMessage2.StringValue = "Unable to connect.";
		}

		public void ChangeTab2StatusTextSuccess()
		{
			Tab2WaitMessage2.StringValue = "Connected";
		}

		/// <summary>
		/// Returns ConstantsDll.ZEDL on a successful login and 1 otherwise, and leaves
		/// objMailBeeDest connected when it succeeds. ind counts folders whose name contains
		/// "INBOX".
		/// </summary>
		public int Tab2MailBeeLoginRe()
		{
			ind = 0;
			int Port = 993;
			// The default of 993 is replaced at once; a port text that Int32.Parse cannot read
			// throws before the try block.
			Port = Int32.Parse(this.IMAPPortDest);
			try
			{
				objMailBeeDest = new MailBee.ImapMail.Imap();
				if (objMailBeeDest.Connect(this.IMAPHostDest, Port))
				{
					if (objMailBeeDest.Login(this.IMAPEmailDest, this.IMAPPassDest))
					{
						objMailBeeDest.Timeout = ConstantsDll.ZEDL;
						int iFolIndex = 0;
						int paraCount = 0;

						// Every listed folder overwrites MailBeeDelimeterDest, so the delimiter of
						// the last folder listed is the one kept.
						foreach (MailBee.ImapMail.Folder imapFolder in objMailBeeDest.DownloadFolders())
						{
							if ((imapFolder.Name.IndexOf("INBOX", 0)) != -1)
							{
								ind++;
							}
							Constants.exporter.MailBeeDelimeterDest = imapFolder.Delimiter;
							iFolIndex++;
						}

						// paraCount stays 0, so this sets ind to 1 only when the server listed no
						// folders at all.
						if (paraCount == iFolIndex)
						{
							ind = 1;
						}
						return ConstantsDll.ZEDL;
					}
					else
					{
						objMailBeeDest.Disconnect();
					}
				}
			}
			catch (Exception ex)
			{
				// This local IMAPHostDest holds the formatted exception text, not a host.
				string IMAPHostDest = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + IMAPHostDest + " in VC.T2MBLR.01");

				//User Email
				string IMAPPassDest = "";
				try
				{
					int indexOfParticular = this.IMAPEmailDest.IndexOf("@");
					if (indexOfParticular != -1)
					{
						IMAPPassDest = this.IMAPEmailDest.Substring(ConstantsDll.ZEDL, indexOfParticular);

						// The first connection may still be open, so it is dropped before
						// reconnecting; any error from that is ignored.
						try
						{
							objMailBeeDest.Disconnect();
						}
						catch
						{
						}

						if (objMailBeeDest.Connect(this.IMAPHostDest, Port))
						{
							// The local IMAPPassDest is the shortened user name, while
							// this.IMAPPassDest is the password field.
							if (objMailBeeDest.Login(IMAPPassDest, this.IMAPPassDest))
							{
								int iFolIndex = 0;
								int paraCount = 0;

								foreach (MailBee.ImapMail.Folder imapFolder in objMailBeeDest.DownloadFolders())
								{
									if ((imapFolder.Name.IndexOf("INBOX", 0)) != -1)
									{
										ind++;
									}
									Constants.exporter.MailBeeDelimeterDest = imapFolder.Delimiter;
									iFolIndex++;
								}

								if (paraCount == iFolIndex)
								{
									ind = 1;
								}
								return ConstantsDll.ZEDL;
							}
							else
							{
								objMailBeeDest.Disconnect();
							}
						}
					}
				}
				catch(Exception ex1)
				{
					string strError = string.Format(ConstantsDll.TWELVE, ex1);
					LogDll.WriteErrorLog(" " + strError + " in VC.T2MBLR.02");
				}
			}
			// Reached when connect or login returns false, or when the retry also fails or the
			// email has no "@".
			return 1;
		}

		public int Tab2MailBeeLogin()
		{
			// objMailBeeDest and ind are passed by ref, so the DLL can replace the client object
			// and the INBOX count that later code reads. Returns 1 on failure.
			return Constants.exporter.Tab2MailBeeLoginReDLL(ref this.objMailBeeDest, this.IMAPEmailDest, this.IMAPPassDest, this.IMAPHostDest, this.IMAPPortDest,ref this.ind);
		}

		/// <summary>
		/// Sets iAsyncThreadRet to 1 on each exit so the polling loop in Tab2_EWSLoginThread stops.
		/// The return value is 1 on failure and ConstantsDll.ZEDL on success.
		/// </summary>
		public async Task<int> Tab2EWS_Login()
		{
			try
			{
				// The process-wide protocol is forced to TLS 1.2 unless its current value equals
				// ConstantsDll.ZEDL.
				if ((int)ServicePointManager.SecurityProtocol != ConstantsDll.ZEDL)
				{
					ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

				}
				ServicePointManager.ServerCertificateValidationCallback += RemoteCertificateValidationHandler;

				if ((iExportType == 16) || (iExportType == 17) || (iExportType == 23))
				{
					//Open authentication
					NetworkCredential networkCredential = null;

					//Create Exchange Service object using the source Exchange credentials
					if (iExportType == 16)
					{
						// Export type 16 logs in with an interactive MSAL token, hinted with
						// EWSEmail. Types 17 and 23 use the plain EWSEmail and EWSPass credential
						// instead.
						IPublicClientApplication publicClientApp = PublicClientApplicationBuilder
						.Create(ConstantsDll.FOSTR)
						.WithRedirectUri(ConstantsDll.SEVENTEEN)
						.WithAuthority(AzureCloudInstance.AzurePublic, ConstantsDll.SIXTEEN, true)
						.Build();

						string[] scopes = new string[] { ConstantsDll.EIGHTEEN };
						AuthenticationResult result = await publicClientApp.AcquireTokenInteractive(scopes).WithLoginHint(EWSEmail)
						.ExecuteAsync();

						string accessToken = result.AccessToken;

						credentialsTarget = new OAuthNetworkCredential(accessToken);
						// The client application is kept so the same token cache can be used again
						// later.
						publicClientAppBkpTarget = publicClientApp;
					}
					else
					{
						networkCredential = new NetworkCredential(EWSEmail, EWSPass, "");

					}
					// makeL fills strMailbox with candidate service URLs. The loop keeps the first
					// one for which GetEWSClient does not throw and records it in
					// strOffice365URINameTarget.
					Constants.exporter.makeL();
					//Exchange Service
					for (int i = ConstantsDll.ZEDL; i < Constants.exporter.strMailbox.Count; i++)
					{
						try
						{
							//Create Exchange Service object using the source Exchange credentials
							if (iExportType == 16)
							{
								Client = EWSClient.GetEWSClient(Constants.exporter.strMailbox[i], credentialsTarget);
							}
							else
							{
								Client = EWSClient.GetEWSClient(Constants.exporter.strMailbox[i], networkCredential);
							}

							strOffice365URINameTarget = Constants.exporter.strMailbox[i];
							break;

						}
						catch
						{ }
					}

					//Other property assignments and calls
					Client.UseSlashAsFolderSeparator = true;
					// GetMailboxInfo runs against the chosen URL; if it throws, the outer catch
					// returns 1.
					mailboxInfo = Client.GetMailboxInfo(EWSEmail);

					//Return if flag is set else porceed
					if (Client == null)
					{
						iAsyncThreadRet = 1;
						return 1;
					}
				}
				// Types 22 and 26 build the service URL from EWSServer and pass user, password and
				// domain separately.
				if ((iExportType == 22) || (iExportType == 26))
				{
					//Setting Exchange server URI
					string url = "https://" + EWSServer + ConstantsDll.TWOONE;

					//Get email details without domain
					int iIndex = EWSEmail.IndexOf(ConstantsDll.TWOTWO);
					string EWSEmailD = string.Empty;
					string EDomain = string.Empty;

					// With the ConstantsDll.TWOTWO separator present, the text before it is the
					// user and the text after it the domain. Without the separator, the whole
					// email is the user and the domain stays empty.
					if (iIndex != -1)
					{
						EWSEmailD = EWSEmail.Substring(ConstantsDll.ZEDL, iIndex);
						EDomain = EWSEmail.Substring(iIndex + 1);
					}
					else
					{
						EWSEmailD = this.EWSEmail;
					}
					//Create Exchange Service object using the source Exchange credentials
					Client = EWSClient.GetEWSClient(url, EWSEmailD, EWSPass, EDomain);

					mailboxInfo = Client.GetMailboxInfo();

					//Return if flag is set else porceed
					if (Client == null)
					{
						iAsyncThreadRet = 1;
						return 1;
					}
				}
			}
			catch (Exception ex)
			{
				string strEMailBytes = string.Format(ConstantsDll.TWELVE, ex);
				LogDll.WriteErrorLog(" " + strEMailBytes + " in VC.T1NT_L03");
				iAsyncThreadRet = 1;
				return 1;
			}
			iAsyncThreadRet = 1;
			return ConstantsDll.ZEDL;
		}

		/// <summary>
		/// Runs on a BackgroundWorker thread. It waits for the async login, then does all UI work
		/// through BeginInvokeOnMainThread, because AppKit controls must be touched on the main
		/// thread.
		/// </summary>
		private void Tab2_EWSLoginThread(object sender, DoWorkEventArgs e)
		{
			// Must be cleared before the task starts; otherwise a 1 left by an earlier run would
			// end the wait at once.
			iAsyncThreadRet = ConstantsDll.ZEDL;
			int tr = 1;
			Task<int> status = null;
			if ((iExportType == 16) || (iExportType == 22) || (iExportType == 26))
			{
				status = Task.Run(Tab2EWS_Login);
				// Polls every ConstantsDll.ONHUDL milliseconds until Tab2EWS_Login sets the flag.
				// status.Result then blocks until the task has fully returned.
				while (iAsyncThreadRet == ConstantsDll.ZEDL)
				{
					Thread.Sleep(ConstantsDll.ONHUDL);
				}
				if (status.Result == 1)
				{
					tr = 1;
				}
				else
				{
					tr = 0;
				}
			}
			else if ((iExportType == 17) || (iExportType == 23))
			{
				// Types 17 and 23 use Tab2EWS_LoginO and the separate ConstantsDll.iAsyncThreadRet
				// flag, which is cleared before the task starts for the same reason.
				ConstantsDll.iAsyncThreadRet = ConstantsDll.ZEDL;
				status = Task.Run(Tab2EWS_LoginO);
				while (ConstantsDll.iAsyncThreadRet == ConstantsDll.ZEDL)
				{
					Thread.Sleep(100);
				}

				// The window is raised, presumably because an external sign-in step can take
				// focus.
				BeginInvokeOnMainThread(() =>
				{
					BringWindowFront();
				});
				if (status.Result == 1)
				{
					tr = 1;
				}
				else
				{
					//Call login function
					if (ConstantsDll.resultTar.AccessToken != null)
					{
						Constants.exporter.CreateMSGraphObjTar();
						tr = 0;
					}
					else
					{
						tr = 1;
					}
				}
			}

			//Return if login failed else process initialization
			if (tr == 1)
			{
				BeginInvokeOnMainThread(() =>
				{
					ChangeTab2StatusTextFailure();
				});
				BeginInvokeOnMainThread(() =>
				{
					StopTab2ProgressBar();
				});
				BeginInvokeOnMainThread(() =>
				{
					ShowXButton();
				});
			}
			else
			{
				BeginInvokeOnMainThread(() =>
				{
					ChangeTab2StatusTextSuccess();
				});
				BeginInvokeOnMainThread(() =>
				{
					StopTab2ProgressBar();
				});
				BeginInvokeOnMainThread(() =>
				{
					ShowStopButton();
				});
				BeginInvokeOnMainThread(() =>
				{
					CallTab4();
				});
				// A fresh worker picks its DoWork handler from the export type, then the selected
				// source, then bBatchModeFlag. In the first two branches a handler is attached
				// only when batch mode is off.
				BackgroundWorker bkTab4NextThread = new BackgroundWorker();

				if ((iExportType == 16) || (iExportType == 22) || (iExportType == 26))
				{
					if ((selectedSource == ConstantsDll.FO) || (selectedSource == ConstantsDll.NINETEEN) || (selectedSource == ConstantsDll.TWENTY))
					{
						if (ConstantsDll.bBatchModeFlag == false)
						{
							bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
						}
					}
					else if ((selectedSource == ConstantsDll.UO) || (selectedSource == ConstantsDll.MH))
					{
						if (ConstantsDll.bBatchModeFlag == false)
						{
							bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkOffice365SO);
						}
					}
					else
					{
						if (ConstantsDll.bBatchModeFlag == false)
						{
							bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkOffice365);
						}
					}
				}
				else if ((iExportType == 17) || (iExportType == 23))
				{
					if ((selectedSource == ConstantsDll.FO) || (selectedSource == ConstantsDll.NINETEEN) || (selectedSource == ConstantsDll.TWENTY))
					{
						if (ConstantsDll.bBatchModeFlag == false)
						{
							bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365TO);
						}
					}
					else if ((selectedSource == ConstantsDll.UO) || (selectedSource == ConstantsDll.MH))
					{
						if (ConstantsDll.bBatchModeFlag == false)
						{
							bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSOTO);
						}
					}
					else
					{
						if (ConstantsDll.bBatchModeFlag == false)
						{
							bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkTO);
						}
					}
				}
				else
				{
					if (ConstantsDll.bBatchModeFlag == true)
					{
						bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchMode);
					}
					else
					{
						bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
					}
				}
				bkTab4NextThread.RunWorkerAsync();
			}
		}
		/// <summary>
		/// Walks the folder tree depth-first. The root adds nothing but still recurses, and a leaf
		/// adds itself and returns. Each selected node (State 2 or 3) appends one entry to each of
		/// seven lists, which keeps the same index pointing at the same folder across all of them.
		/// </summary>
		public void GetSelectedItems(Node node)
		{
			try
			{
				if (node.Name == "Root")
				{
					if (node.State == 2)
					{
						if (!node.HasChildren)
						{

						}
					}

				}
				else if (node.HasChildren)
				{
					if ((node.State == 2) || (node.State == 3))
					{
						// Skips nodes standing for the account itself, the admin entry, nodes with
						// ArchFol 2 and nodes whose FItemID is "Cal".
						if ((node.FullName != this.Tab1SourceEmail) && (node.ArchFol != 2) && (node.FullName != node.AdminEmail) && (node.FullName != "Admin (" + this.Tab1SourceEmail + ConstantsDll.TENTWOEIGHT) && (node.FItemID != "Cal"))
						{
							Constants.exporter.inputListFin.Add(node.UpdatedStr);
							Constants.inputListFinFID.Add(node.FItemID);
							Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
							Constants.exporter.inputListFinRoot.Add(node.root);
							Constants.exporter.inputListAEmail.Add(node.AdminEmail);
							// Note that inputListFinFID lives on Constants rather than on
							// Constants.exporter, so both must be cleared to keep the lists
							// aligned.
							Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
							Constants.exporter.inputListFinUserEmail.Add(Tab1SourceEmail);
						}

					}
				}
				else
				{
					if ((node.State == 2) || (node.State == 3))
					{
						if ((node.FullName != this.Tab1SourceEmail) && (node.ArchFol != 2) && (node.FullName != node.AdminEmail) && (node.FullName != "Admin (" + this.Tab1SourceEmail + ConstantsDll.TENTWOEIGHT) && (node.FItemID != "Cal"))
						{
							Constants.exporter.inputListFin.Add(node.UpdatedStr);
							Constants.inputListFinFID.Add(node.FItemID);
							Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
							Constants.exporter.inputListFinRoot.Add(node.root);
							Constants.exporter.inputListAEmail.Add(node.AdminEmail);
							Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
							Constants.exporter.inputListFinUserEmail.Add(Tab1SourceEmail);
						}

					}
					return;
				}
				// Each recursive call catches its own exceptions, so a failing child is logged and
				// its siblings are still visited.
				foreach (Node subnode in node.leaf)
					GetSelectedItems(subnode);


			}
			catch (Exception ex)
			{
				string strEMailBytes = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + strEMailBytes + " in VC.GetSelectedItems func");
			}
		}

		/// <summary>
		/// Same walk as GetSelectedItems, but it only collects FullName of selected nodes whose
		/// name does not contain "Admin (" into OfficeAdminUserList.
		/// </summary>
		public void GetSelectedItemsAdmin(Node node)
		{
			try
			{
				if (node.Name == "Root")
				{
					if (node.State == 2)
					{
						if (!node.HasChildren)
						{

						}
					}

				}
				else if (node.HasChildren)
				{
					if ((node.State == 2) || (node.State == 3))
					{
						if (node.FullName.IndexOf("Admin (") == -1)
						{
							Constants.exporter.OfficeAdminUserList.Add(node.FullName);
						}
					}
				}
				else
				{
					if ((node.State == 2) || (node.State == 3))
					{
						if (node.FullName.IndexOf("Admin (") == -1)
						{
							Constants.exporter.OfficeAdminUserList.Add(node.FullName);
						}
					}
					return;
				}
				foreach (Node subnode in node.leaf)
					GetSelectedItemsAdmin(subnode);


			}
			catch (Exception ex)
			{
				string strEMailBytes = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + strEMailBytes + " in VC.GetSelectedItems func");
			}
		}

		/// <summary>
		/// Batch variant: the root is the node named after selectedSource, and there is no
		/// exclusion filter. Each entry records node.UserEmail instead of Tab1SourceEmail, and
		/// nothing is added to inputListFinFID.
		/// </summary>
		public void GetSelectedItemsBatchMode(Node node)
		{
			try
			{
				if (node.Name == this.selectedSource)
				{
					if (node.State == 2)
					{
						if (!node.HasChildren)
						{

						}
					}

				}
				else if (node.HasChildren)
				{
					if ((node.State == 2) || (node.State == 3))
					{
						Constants.exporter.inputListFin.Add(node.UpdatedStr);
						Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
						Constants.exporter.inputListFinRoot.Add(node.root);
						Constants.exporter.inputListAEmail.Add(node.AdminEmail);
						Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
						Constants.exporter.inputListFinUserEmail.Add(node.UserEmail);
					}
				}
				else
				{
					if ((node.State == 2) || (node.State == 3))
					{
						Constants.exporter.inputListFin.Add(node.UpdatedStr);
						Constants.exporter.inputListFinArchFlag.Add(node.ArchFol);
						Constants.exporter.inputListFinRoot.Add(node.root);
						Constants.exporter.inputListAEmail.Add(node.AdminEmail);
						Constants.exporter.TotEMailsPerFolderCountList.Add(node.fileCount);
						Constants.exporter.inputListFinUserEmail.Add(node.UserEmail);
					}

					return;
				}
				foreach (Node subnode in node.leaf)
					GetSelectedItemsBatchMode(subnode);


			}
			catch (Exception ex)
			{
				string strEMailBytes = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" " + strEMailBytes + " in VC.GetSelectedItems func");
			}
		}

		/// <summary>
		/// IMAP counterpart of Tab2_EWSLoginThread: the login is synchronous, so no polling flag is
		/// needed. For UO and MH sources, bkThreadTab4Next_DoWorkSO is attached whatever
		/// bBatchModeFlag holds.
		/// </summary>
		private void Tab2_IMAPLoginThread(object sender, DoWorkEventArgs e)
		{
			//This api will updat mailbee server data
			int tr = Tab2MailBeeLogin();

			//Return if login failed else process initialization
			if (tr == 1)
			{
				BeginInvokeOnMainThread(() =>
				{
					ChangeTab2StatusTextFailure();
				});
				BeginInvokeOnMainThread(() =>
				{
					StopTab2ProgressBar();
				});
				BeginInvokeOnMainThread(() =>
				{
					ShowXButton();
				});

				return;
			}
			else
			{
				BeginInvokeOnMainThread(() =>
				{
					ChangeTab2StatusTextSuccess();
				});
				BeginInvokeOnMainThread(() =>
				{
					StopTab2ProgressBar();
				});
				BeginInvokeOnMainThread(() =>
				{
					ShowStopButton();
				});

				BeginInvokeOnMainThread(() =>
				{
					CallTab4();
				});
				BackgroundWorker bkTab4NextThread = new BackgroundWorker();

				if ((selectedSource == ConstantsDll.FO) || (selectedSource == ConstantsDll.NINETEEN) || (selectedSource == ConstantsDll.TWENTY))
				{
					if (ConstantsDll.bBatchModeFlag == false)
					{
						bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSourceOffice365);
					}
				}
				else if ((selectedSource == ConstantsDll.UO) || (selectedSource == ConstantsDll.MH))
				{
					bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWorkSO);
				}
				else
				{
					if (ConstantsDll.bBatchModeFlag == true)
					{
						bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork_BatchMode);
					}
					else
					{
						bkTab4NextThread.DoWork += new DoWorkEventHandler(bkThreadTab4Next_DoWork);
					}
				}
				bkTab4NextThread.RunWorkerAsync();
			}
		}
		public void ShowStopButton()
		{
			StopButton.Title = "Stop";
		}

		public void EnableStartBackupButton()
		{
			Tab2StartBackup.Enabled = true;
			Tab3StartBackup.Enabled = true;
		}

		public void DisableStartBackupButton()
		{
			Tab2StartBackup.Enabled = false;
			Tab3StartBackup.Enabled = false;
		}


		public void LoadAdminCSVUser()
		{
		}

		private void AdminCSVThread(object sender, DoWorkEventArgs e)
		{
			FillDataForTab2TreeEWSCSV();

			// The flag is set on the worker thread before the UI update is queued, so the
			// main-thread status update already sees it.
			iAdminCSVButtonClickFlagG = 1;

			BeginInvokeOnMainThread(() =>
			{
				Tab2UIStatusUpdatePostOLMScan();
			});
		}
		private void BatchMode_ThreadDest(object sender, DoWorkEventArgs e)
		{
			Tab2StartBackupClickBatchMode();
		}


	}
}
