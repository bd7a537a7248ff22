/*
 * Prepares the main view controller when the app starts and reads the attachment filter options
 * before an export. initFunc creates a folder under the user's home directory and registers the
 * licenses. It then sets many tab controls to hidden, disabled or unchecked, fills two pop-ups and
 * resets counters, paths and flags. ViewDidLoad builds the root of the folder tree. GetAttSettings
 * turns the attachment checkboxes into bFilter fields and FilterExt entries, calling
 * UserDefinedExt to split typed extensions, and returns false after a warning when the input is
 * rejected. The remaining methods toggle host-box controls, open fixed links and set status and
 * column titles.
 */
using System;
using System.Collections.Generic;
using AppKit;
using Foundation;
using Aspose;
using Aspose.Words;
using Aspose.Email;
using MailBee;
using System.IO;
using MailBee.ImapMail;
using MailBee.Mime;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.Serialization.Formatters.Binary;
using Microsoft.Identity.Client;
using System.Security.Authentication;
using Microsoft.Graph;
using System.Linq;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// Each group of settings has its own try/catch with its own log tag, so a throw skips only
		/// the rest of that group and the next group still runs. The statements after the last
		/// inner block are covered only by the outer try, so one throw there skips everything after
		/// it.
		/// </summary>
		public void initFunc()
		{
			try
			{
				try
				{
					// The folder path is built from the Personal folder plus two directory names,
					// each preceded by ConstantsDll.TEN. CreateDirectory also creates any missing
					// parent folders.
					string strHomeDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal); //User/<userName>
					strHomeDir = strHomeDir + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.TEN + ConstantsDll.PRODUCTNAMEDIR;;
					if (System.IO.Directory.Exists(strHomeDir) == false)
					{
						System.IO.Directory.CreateDirectory(strHomeDir);
					}
				}
				catch (Exception e)
				{
					// A failure here is only logged, and startup continues without the folder.
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF01");
				}

				// Both calls share one try, so if CreateInfoFile throws, RegisterSyncfusionLicense is not called.
				// RegisterMailBeeLicense gets its own try and still runs.
				try
				{
					LogDll.CreateInfoFile();
					Constants.exporter.RegisterSyncfusionLicense();
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF0101");
				}

				try
				{
					Constants.exporter.RegisterMailBeeLicense();
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF02");
				}

				try
				{
					// Admin mode starts off: the default-folder option is unchecked and disabled,
					// the admin controls are hidden and bAdminFlag is cleared. Of the two Tab2Box4
					// options, the P checkbox starts on and the A checkbox starts off.
					Tab2DefaultFolder.State = NSCellStateValue.Off;
					Tab2DefaultFolder.Enabled = false;
					Tab2AdminRadio.State = NSCellStateValue.Off;
					Tab2AdminRadio.Hidden = true;
					Tab2Box4AdminCheck.Hidden = true;

					 bAdminFlag = false;
					
					
					Tab2Box4ACheck.State = NSCellStateValue.Off;
					Tab2Box4PCheck.State = NSCellStateValue.On;
					SourceAdminFlag.State = NSCellStateValue.Off;
					SourceAdminFlag.Hidden = true;
					SourceAdminFlagText.Hidden = true;
					SourceAdminFlagHelp.Hidden = true;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF0202");
				}


				try
				{				
					// This hides the whole Tab2Box4 group with its email, password and server
					// fields and its three checkboxes.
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
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF020201");
				}

				try
				{
					// Resume and connection-alert state are reset and iLibFlag is set to 1 before
					// any job starts.
					bResume = false;
					Connection1AlertResponse = 0;
					Connection1AlertFlag = true;
					iLibFlag = 1;

					// Tab2's pane is shown and Tab1's is hidden, and the start and stop buttons
					// stay disabled until something enables them.
					Tab2LeftPane.Hidden = false;
					Tab1LeftPane.Hidden = true;
					Tab2StartBackup.Enabled = false;
					Tab3StartBackup.Enabled = false;
					Tab2StopButton.Enabled = false;
					// Every filter checkbox starts unchecked, and the block below disables them
					// with their text fields, so no filter is active until it is turned on.
					Tab3Check1.State = NSCellStateValue.Off;
					Tab3Check1DateRangeCheck.State = NSCellStateValue.Off;
					Tab3Check1FromCheck.State = NSCellStateValue.Off;
					Tab3Check1ToCheck.State = NSCellStateValue.Off;
					Tab3Check1SubCheck.State = NSCellStateValue.Off;
					Tab3Check1CcCheck.State = NSCellStateValue.Off;
					Tab3Check1BccCheck.State = NSCellStateValue.Off;
					Tab3Check1BodyCheck.State = NSCellStateValue.Off;
					Tab3Check1SizeCheck.State = NSCellStateValue.Off;
					Tab3Check2.State = NSCellStateValue.Off;
					Tab3Check21.State = NSCellStateValue.Off;
					Tab3Check22.State = NSCellStateValue.Off;

					Tab2Box2.Hidden = false;
					Tab2Combo2.Hidden = false;
					Tab2Combo2Label.Hidden = false;
					Tab2Box3.Hidden = true;
					Tab2Box3EmailText.Hidden = true;
					Tab2Box3PassText.Hidden = true;
					Tab2Box3PassEdit.Hidden = true;
					Tab2Box3EmailEdit.Hidden = true;
					// The EWS email, server and password start as empty strings.
					EWSEmail = "";
					EWSServer = "";
					EWSPass = "";
					Tab2Box3HostText.Hidden = true;
					Tab2Box3HostEdit.Hidden = true;
					Tab2Box3PortText.Hidden = true;
					Tab2Box3PortEdit.Hidden = true;

					Tab3Check1DateRangeCheck.Enabled = false;
					EDate.Enabled = false;
					SDate.Enabled = false;
					EMonth.Enabled = false;
					SMonth.Enabled = false;
					EYear.Enabled = false;
					SYear.Enabled = false;

					Tab3Check1FromCheck.Enabled = false;
					Tab3Check1FromText.Enabled = false;
					Tab3Check1ToCheck.Enabled = false;
					Tab3Check1ToText.Enabled = false;
					Tab3Check1SubCheck.Enabled = false;
					Tab3Check1SubText.Enabled = false;
					Tab3Check1CcCheck.Enabled = false;
					Tab3Check1CcText.Enabled = false;
					Tab3Check1BccCheck.Enabled = false;
					Tab3Check1BccText.Enabled = false;
					Tab3Check1BodyCheck.Enabled = false;
					Tab3Check1BodyText.Enabled = false;
					Tab3Check1SizeCheck.Enabled = false;
					Tab3Check1SizeText.Enabled = false;
					Tab3Check1SizePopup.Enabled = false;
					Tab3Check1SizeLabel.Enabled = false;

					Tab3Check21.Enabled = false;
					Tab3Check22.Enabled = false;
					Tab3AttExtHelp.Hidden = true;

					// This hides the stop button, wait cursor and both wait messages;
					// UnHideTab2TreeStatusUI shows the same four controls again.
					HideTab2TreeStatusUI();
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF02-02");
				}

				try
				{
					// Each tooltip is set in its own try, so a throw while setting one tooltip
					// does not stop the others.
					Tab3Check1ToHelp.ToolTip = ConstantsDll.To_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA028");
				}

				try
				{
					Tab3Check1FromHelp.ToolTip = ConstantsDll.From_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02801");
				}

				try
				{
					Tab3Check1CcHelp.ToolTip = ConstantsDll.Cc_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02802");
				}

				try
				{
					Tab3Check1BccHelp.ToolTip = ConstantsDll.Bcc_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02803");
				}

				try
				{
					Tab3Check1BodyHelp.ToolTip = ConstantsDll.Body_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02802101");
				}

				try
				{
					Tab3Check1SizeHelp.ToolTip = ConstantsDll.Size_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02802101");
				}

				try
				{
					Tab3Check1SubHelp.ToolTip = ConstantsDll.Sub_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02802102");
				}

				try
				{
					Tab3AttExtHelp.ToolTip = ConstantsDll.Att_HELP;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VWA02802102");
				}

				try
				{
					// The size pop-up is emptied before its three items are added, so calling
					// initFunc again does not add them twice.
					Tab3Check1SizePopup.RemoveAllItems();

					Tab3Check1SizePopup.AddItems(new string[] {ConstantsDll.TENTHREETHREE, ConstantsDll.TENTHREEFOUR, ConstantsDll.TENTHREEFIVE});
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.VWA12");
				}

				try
				{
					Tab2Box1DestPathHelp.Hidden = true;
					Tab2Box1DestPathHelp.ToolTip = ConstantsDll.TAB3_TB_HELP_TEXT;
					// imapClient and imapClientDest are both set to null at startup.
					SkipFile = false;
					imapClient = null;
					imapClientDest = null;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF03");
				}

				try
				{
					Tab3ExtractEmailCheck.Hidden = true;
					Tab3ExtractEmailCheck1.Hidden = true;

					 // This is the default file name for the CSV of extracted addresses; its path
					 // stays empty here.
					 fileNameExportEmail = "EmailAddress.csv";
					 filePathExportEmail = "";
					Tab3ExtractEmailCheck.State = NSCellStateValue.Off;
					Tab3ExtractEmailCheck1.State = NSCellStateValue.Off;
					 iSingleCsv = 0;
					 iExtractAttFlag = 0;
				}
				catch (Exception e)
				{
					string strLogText = String.Format(ConstantsDll.TWELVE, e);
					LogDll.WriteErrorLog(" " + strLogText + " in VC.IF031");
				}
			
				// HideHostBox sets HostHideFlag back to true, so after this pair the flag is true
				// and every host control is hidden.
				HostHideFlag = false;
				HideHostBox();
				Tab1DataSourceObj = new Tab1TableDataSource();
				// TabView.Items[0] throws if the tab view has no tabs, and the outer catch then
				// skips all the setup below.
				NSTabViewItem tabItem = TabView.Items[0];
			    TabView.Select(tabItem);
				Tab2Combo.SelectItem(0);

				// The ten naming choices are shown in this order, and index 0 is selected;
				// SelectedNamingCon is set to 0 further down.
				string[] itemArray = new string[]
				{
					"Subject + Date (dd-mm-yyyy)",
					"From + Subject + Date (yyyy-mm-dd)",
					"From + Subject + Date (dd-mm-yyyy)",
					"Date (dd-mm-yyyy) + From + Subject",
					"Date (yyyy-mm-dd hh:mm:ss) + From + Subject",
					"Date (yyyy-mm-dd-hhmm)",
					"From + Date(yyyy-mm-dd-hhmm)",
					"Date (mm-dd-yyyy) + Subject + From",
					"Date(yyyy-mm-dd) + From + Subject",
					"Auto Increment"
				};

				Tab2Combo2.RemoveAllItems();
				Tab2Combo2.AddItems(itemArray);
				Tab2Combo2.SelectItem(0);


				// Tab2Box2 was shown earlier in initFunc; this line leaves it hidden.
				Tab2Box2.Hidden = true;
				Tab4DataSourceObj = new Tab4TableDataSource();
		        StopFlag = false;

				Tab1ProgressBar.Hidden = true;
				// The split view is asked to lay out again right after its progress bar is hidden.
				Tab1SplitView.LayoutSubtreeIfNeeded();
				Tab1ConnectionStatusText.Hidden = true;
				Tab2WaitCursor.Hidden = true;

				ProgressValue = 0.0;
				Progress = 0;
				iExportType = 0;
				SelectedNamingCon = 0;
				iFileCountForDispaly = 0;

				IntermediateProgress = 0;

				// The destination path, the Tab3 destination and the temp folder all start as the
				// home folder; strTempFolderLen keeps the temp folder's length.
				DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				strExpString = " ";
				Tab2StopFlag = 0;
				strTempFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				strTempFolderLen = strTempFolder.Length;
				iTotMsgFilesCount = 0;
				iCurConvertedEMailsPerFolder = 0;
				downButton = false;

				iTab1SourceConnectionStatus = false;

				AdminCsv.Hidden = true;
				AdminCsvL1.Hidden = true;
				AdminCsvL2.Hidden = true;
				AdminCSVHelp.Hidden = true;

				// selectedSource starts as this fixed string, and NextBatchModeEmail starts empty.
				selectedSource = "1&1 Mail";
				NextBatchModeEmail = "";
				Tab2BatchModeCheck.Hidden = true;
				Tab2BatchModeCheckLabel.Hidden = true;

				// The PDF options are hidden and unchecked. Both the instance bPDFFlag1 and the
				// static ConstantsDll.bPDFFlag1 are cleared, because the static one is reached
				// through the type and not through this controller.
				Tab2PdfCheck1.Hidden = true;				
				Tab2PdfCheck2Label.Hidden = true;
				Tab2PdfCheck2.Hidden = true;				
				Tab2PdfCheck3Label.Hidden = true;;
				bPDFFlag = false;
				bPDFFlag1 = false;
				ConstantsDll.bPDFFlag1 = false;
				Tab2PdfCheck1.State = NSCellStateValue.Off;
				Tab2PdfCheck2.State = NSCellStateValue.Off;
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.initFunc2 func");
			}
		}
		/// <summary>
		/// The root node gets the label "Root" three times, 101, State 2 and no parent. nodeTree
		/// and nodeTreeRoot both start on this node. If the Node constructor throws,
		/// base.ViewDidLoad is skipped and the error is only logged.
		/// </summary>
		public override void ViewDidLoad()
		{
			try
			{
				nodeTree = new Node("Root", "Root", "Root", 101, 0, 0, 0, 0, 0, "", "", "", 0, "");
				nodeTreeRoot = nodeTree;
				nodeTree.Parent = null;
				nodeTree.State = 2;

				base.ViewDidLoad();
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.ViewDidLoad func");
			}
		}
		/// <summary>
		/// The window is brought to the front before its title is set. If View.Window is null, the
		/// exception is caught and logged, and the title stays as it was.
		/// </summary>
		public void SetWindowTitle(string strTitle)
		{
			try
			{
				View.Window.MakeKeyAndOrderFront(this);
				View.Window.Title = strTitle;
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.SetWindowTitle func");
			}

		}
		public void HideTab2TreeStatusUI()
		{
			Tab2StopButton.Hidden = true;
			Tab2WaitCursor.Hidden = true;
			Tab2WaitMessage.Hidden = true;
			Tab2WaitMessage2.Hidden = true;
		}
		public void UnHideTab2TreeStatusUI()
		{
			Tab2StopButton.Hidden = false;
			Tab2WaitCursor.Hidden = false;
			Tab2WaitMessage.Hidden = false;
			Tab2WaitMessage2.Hidden = false;
		}
		/// <summary>
		/// This splits the user-defined extension text on ConstantsDll.TWOFOUR, working from the
		/// end. If the text is x, separator, y, separator, z, the loop adds z and then y, and the
		/// remainder x is added after the loop. Empty pieces are kept. UserExtList is emptied
		/// first, while FilterExt only gets new entries appended.
		/// </summary>
		public void UserDefinedExt()
		{
			try
			{
				UserExtList.Clear();

				string strUserExt = Tab3AttUserDefinedExtCheckEdit.StringValue;
				int iTemp = -1;
				iTemp = strUserExt.LastIndexOf(ConstantsDll.TWOFOUR);
				while (iTemp != -1)
				{
					string strFilterExt = strUserExt.Substring(iTemp + 1);
					UserExtList.Add(strFilterExt);
					FilterExt.Add(strFilterExt);
					strUserExt = strUserExt.Remove(iTemp);
					iTemp = strUserExt.LastIndexOf(ConstantsDll.TWOFOUR);
				}
				UserExtList.Add(strUserExt);
				FilterExt.Add(strUserExt);
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in UDE01");
			}
		}
		/// <summary>
		/// Returns false after a modal warning and sets iErrorFlag to 6 when the extension filter
		/// is on and nothing usable is chosen. It does the same with 71 when the size is empty or
		/// contains a character from chArrDll. Otherwise it returns true, even when the size text
		/// fails to parse. A false return stops the method before the later flags are read, so they
		/// keep their earlier values.
		/// </summary>
		public Boolean GetAttSettings()
		{
			try
			{
				if (Tab3AttCheck.State == NSCellStateValue.On)
				{
					bFilter5 = true;
				}
				else
				{
					bFilter5 = false;
				}

				// bAttExt ends up true if any of doc, xls, pdf or a non-empty user-defined list is
				// chosen. For example, with doc off and xls on, it goes from false to true.
				Boolean bAttExt = false;
				if (Tab3AttExtCheck.State == NSCellStateValue.On)
				{
					bFilter6 = true;
					// Doc adds two ConstantsDll extensions to FilterExt, xls adds two and pdf adds
					// one, on every call.
					if (Tab3AttDocCheck.State == NSCellStateValue.On)
					{
						bFilter61 = true;
						bAttExt = true;
						FilterExt.Add(ConstantsDll.SIXTHREE);
						FilterExt.Add(ConstantsDll.SIXFOUR);
					}
					else
					{
						bFilter61 = false;
						bAttExt = false;
					}

					if (Tab3AttXlsCheck.State == NSCellStateValue.On)
					{
						bFilter62 = true;
						bAttExt = bAttExt || true;
						FilterExt.Add(ConstantsDll.SIXFIVE);
						FilterExt.Add(ConstantsDll.SIXSIX);
					}
					else
					{
						bFilter62 = false;
						bAttExt = bAttExt || false;
					}

					if (Tab3AttPdfCheck.State == NSCellStateValue.On)
					{
						bFilter63 = true;
						bAttExt = bAttExt || true;
						FilterExt.Add(ConstantsDll.SIXSEVEN);
					}
					else
					{
						bFilter63 = false;
						bAttExt = bAttExt || false;
					}


					// A user-defined extension counts only when its text field is non-empty; a
					// checked box with no text leaves bFilter64 false.
					if (Tab3AttUserDefinedExtCheck.State == NSCellStateValue.On)
					{
						if (Tab3AttUserDefinedExtCheckEdit.StringValue.Length > 0)
						{
							bAttExt = bAttExt || true;

							bFilter64 = true;
							UserDefinedExt();
						}
						else
						{
							bFilter64 = false;
							bAttExt = bAttExt || false;
						}
					}
					else
					{
						bFilter64 = false;
					}

					// The warning is modal, and the method returns before reading the size and
					// save checkboxes.
					if (bAttExt == false)
					{
						NSAlert alert = new NSAlert();
						alert.AlertStyle = NSAlertStyle.Warning;
						alert.InformativeText = ConstantsDll.SIXEIGHT;
						alert.MessageText = ConstantsDll.SEVENTY;
						alert.Icon = NSImage.ImageNamed(NSImageName.Caution);
						alert.RunModal();
						iErrorFlag = 6;
						return false;
					}
				}
				else
				{
					bFilter6 = false;
				}

				if (Tab3AttSizeCheck.State == NSCellStateValue.On)
				{
					bFilter7 = true;

					string strVar = Tab3AttSizeEdit.StringValue;

					// An empty size box fails with code 71 and clears bFilter71.
					if (strVar.Length <= 0)
					{
						NSAlert alert4 = new NSAlert();
						alert4.AlertStyle = NSAlertStyle.Warning;
						alert4.InformativeText = ConstantsDll.SIXNINE;
						alert4.MessageText = ConstantsDll.SEVENTY;
						alert4.Icon = NSImage.ImageNamed(NSImageName.Caution);
						alert4.RunModal();
						bFilter71 = false;
						iErrorFlag = 71;
						return false;
					}
					try
					{
						// The upper-cased text is searched for any character in chArrDll, and any
						// match is rejected with code 71 under a different message title.
						char[] chArr = ConstantsDll.chArrDll;
						if (strVar.ToUpper().IndexOfAny(chArr) > -1)
						{
							NSAlert alert4 = new NSAlert();
							alert4.AlertStyle = NSAlertStyle.Warning;
							alert4.InformativeText = ConstantsDll.SIXNINE;
							alert4.MessageText = ConstantsDll.SEVENONE;
							alert4.Icon = NSImage.ImageNamed(NSImageName.Caution);
							alert4.RunModal();
							bFilter71 = false;
							iErrorFlag = 71;
							return false;
						}
						else
						{

							// double.Parse follows the current culture; with an English culture,
							// "12.5" is stored as 12.5. A value the parser rejects is caught
							// below: the size becomes 0 and bFilter71 false, but bFilter7 stays
							// true and the method still returns true.
							double dVar = double.Parse(strVar);
							dTab3AttSizeCheckDouble1 = dVar;

							bFilter71 = true;
						}

					}
					catch (Exception e)
					{
						string strLogText = String.Format(ConstantsDll.TWELVE, e);
						LogDll.WriteErrorLog(" " + strLogText + " in VC.GAS.001");
						dTab3AttSizeCheckDouble1 = 0;
						bFilter71 = false;
					}



				}
				else
				{
					bFilter7 = false;
				}

				if (Tab3AttSaveCheck.State == NSCellStateValue.On)
				{
					bFilter8 = true;
				}
				else
				{
					bFilter8 = false;
				}
				return true;
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.GAS.002");
				return false;
			}
		}
		
		/// <summary>
		/// This layout shows the host box with the Exchange server field and its label in place of
		/// host and port, and sets the email label text.
		/// </summary>
		public void ShowHostBoxForExchangeServer()
		{
			HostHideFlag = false;

			Tab1Host.Hidden = true;
			HostExServer.Hidden = false;
			HostTextExSer.Hidden = false;
			Tab1Port.Hidden = true;
			Tab1HostHelp.Hidden = true;
			
			Tab1Box2HostText.Hidden = true;
			Tab1Box2PortText.Hidden = true;

			Tab1HostBox.Hidden = false;

			Tab1EmailText.StringValue = ConstantsDll.TENTWOONE;
		}
		/// <summary>
		/// HideHostBox hides every host and port control and the Exchange server field;
		/// HostTextExSer is not changed here.
		/// </summary>
		public void HideHostBox()
		{
			HostHideFlag = true;
			Tab1Host.Hidden = true;
			Tab1Port.Hidden = true;
			Tab1HostHelp.Hidden = true;
			Tab1Box2HostText.Hidden = true;
			Tab1Box2PortText.Hidden = true;
			Tab1HostBox.Hidden = true;
			HostExServer.Hidden = true;
		}
		/// <summary>
		/// This is the opposite of the Exchange layout: host, port and their labels are shown, and
		/// the Exchange server field and its label are hidden.
		/// </summary>
		public void UnHideHostBox()
		{
			HostHideFlag = false;

			Tab1Host.Hidden = false;
			Tab1Port.Hidden = false;
			Tab1HostHelp.Hidden = false;
			
			Tab1Box2HostText.Hidden = false;
			Tab1Box2PortText.Hidden = false;

			Tab1HostBox.Hidden = false;
			HostExServer.Hidden = true;
			HostTextExSer.Hidden = true;
		}

		public override NSObject RepresentedObject
		{
			get
			{
				return base.RepresentedObject;
			}
			set
			{
				base.RepresentedObject = value;
			}
		}

		/// <summary>
		/// Returns true only when some inputList entry contains fileName as a substring; for
		/// example, "Inbox" matches "/a/Inbox.mbox". An empty list returns false, and an empty
		/// fileName matches any non-null entry. A throw, such as from a null entry, is logged and
		/// returns false.
		/// </summary>
		public Boolean FindFileInInputList(String fileName)
		{
			try
			{
				Boolean flag = true;
				if (inputList.Count == 0)
				{
					flag = false;
				}
				if (inputList.Find(x => x.Contains(fileName)) == null)
				{
					flag = false;
				}

				return flag;
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.FindFileInInputList func");
				return false;				
			}
		}

		[Export("HelpButtonClick:")]
		public void HelpButtonClick(NSObject sender)
		{
			try
			{
				// NSWorkspace opens the page. A failure is only logged, and the
				// user sees nothing.
				NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.HELPURL);
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.HelpButtonClick func");
			}
		}

		[Export("SuportBottonClick:")]
		public void SuportBottonClick(NSObject sender)
		{
			try
			{
				// As with the help button, a failure to open the support link is only logged.
				NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.SUPPORTURL);
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.SuportBottonClick func");
			}
		}
		[Export("BuyButtonClick:")]
		public void BuyButtonClick(NSObject sender)
		{
			try
			{
				// A failure to open the buy link is only logged, under the tag "BuyBottonClick".
				NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.BUYURL);
			}
			catch (Exception e)
			{
				string strLogText = String.Format(ConstantsDll.TWELVE, e);
				LogDll.WriteErrorLog(" " + strLogText + " in VC.BuyBottonClick func");
			}
		}

	    public void UpdateTab2Status()
        {
            // The status line is the source email and the status text joined by " / ".
            Tab2WaitMessage.StringValue = Tab1SourceEmail + " / " +  Tab2StatusText;
        }

		/// <summary>
		/// This renames the first column of Tab2OutlineView. GetValue(0) throws if the outline has
		/// no columns, and nothing here catches it.
		/// </summary>
		public void ChangeColumnName(string name1)
		{
	      ((NSTableColumn)Tab2OutlineView.TableColumns().GetValue(0)).Title = name1;
		}

		// The report table's two count columns get the titles of the job.
		public void ChangeColumnName(string name1, string name2)
		{
			// The two-argument overload sets the third and fourth report columns, in the order the
			// names are given.
			Tab4TableColumn3.Title = name1;
			Tab4TableColumn4.Title = name2;
		}

	}
}
