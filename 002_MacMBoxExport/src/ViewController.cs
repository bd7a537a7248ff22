/*
 * Sets up the main window's controller once its view has loaded from the nib. It reads the system
 * appearance into a light or dark mode value and colors the boxes, labels and help buttons to
 * match. It then wires the second tab's table to a data source and a delegate, and fills the
 * sidebar source list with mail source entries before selecting the first one. The mode is stored
 * both in iBKMode and in the shared ConstantsDll.iBKModeG, and every color step reads iBKMode, so
 * appearance detection has to run first. darkmode repeats the help-button tinting from the current
 * iBKMode. In AwakeFromNib each setup stage runs in its own try block, which logs a failure under
 * its own tag and lets the later stages still run.
 */
using AppKit;
using Foundation;
using System;
using System.Collections.Generic;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Imap;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Aspose.Email.PersonalInfo;
using Microsoft.Identity.Client;

namespace MacMBoxExport {
	[Register("ViewController")]
	public partial class ViewController : NSViewController {
		/// <summary>
		/// Two independent Exchange Web Services client slots from Aspose.Email, exposed as public
		/// properties; assigning one leaves the other unchanged.
		/// </summary>
		public Aspose.Email.Clients.Exchange.WebService.IEWSClient Client { get; set; }
		public Aspose.Email.Clients.Exchange.WebService.IEWSClient ClientSource { get; set; }
		/// <summary>
		/// Per-tab table data sources. Tab2DataSourceObj is created in AwakeFromNib, and that one
		/// instance is handed to both the table and its delegate.
		/// </summary>
		Tab1TableDataSource Tab1DataSourceObj;
		Tab2TableDataSource Tab2DataSourceObj;
		Tab4TableDataSource Tab4DataSourceObj;
		string DFP;
		bool StopFlag;
		double Progress;
		double IntermediateProgress;
		double ProgressValue;
		int iExportType;
		/// <summary>
		/// These public lists are built by field initializers, so they already exist and are empty
		/// once either constructor has run, before AwakeFromNib is called.
		/// </summary>
		public List<string> inputList = new List<string>();
		public List<string> inputListTab2 = new List<string>();
		public List<string> curFolderList = new List<string>();
		public List<ImapPageInfo> pagesList = new List<ImapPageInfo>();
		public List<string> tempList1 = new List<string>();
		public List<string> tempList2 = new List<string>();
		public List<string> tempList3 = new List<string>();
		public List<string> tempList4 = new List<string>();
		public List<List<ImapPageInfo>> pagesListArr = new List<List<ImapPageInfo>>();
		public List<int> TotExportedCountList = new List<int>();
		public List<int> TotOtherCountList = new List<int>();
		public List<int> FailedList = new List<int>();
		public List<int> NewFailedList = new List<int>();
		int SelectedNamingCon;
		int iFileCountForDispaly;
		string strProductType;
		string strDestFilePathTab3;
		string strConfigBasePath;
		string CONFIGFILEPATH;
		string CONFIGFILENAMEWITHPATH;
		string strCsvAttDir = String.Empty;
		string strCsvFileName = String.Empty;
		string strExpString;
		string strTempFolder;
		protected Node nodeTree;
		protected Node nodeTreeRoot;
		int Tab2StopFlag;
		int strTempFolderLen;
		int iTotMsgFilesCount;
		int iCurMsgFilesCount;
		int iTotConvertedEmailsCount;
		int iTotFailedEmailsCount;
		int iCurConvertedEMailsPerFolder;
		bool downButton;
		bool SkipFile;
		string Tab1SourceEmail;
		string Tab1SourcePass;
		string Tab1SourceHost;
		string Tab1SourcePort;
		ImapClient imapClient;
		int IMAPAppendAlertReturnFlag;
		int flag12;
		string TBPP;
		string strDestFilePathForDisplay;
		bool iTab1SourceConnectionStatus;
		string Tab2StatusText;
		bool T3C1;
		bool T3C11;
		bool T3C12;
		bool T3C13;
		bool T3C14;
		bool T3C15;
		bool T3C16;
		bool T3C17;
		bool T3C18;
		bool T3C2;
		bool T3C21;
		bool T3C22;
		DateTime nsDate1, nsDate2;
		string strFromCtrl, strToCtrl, strSubCtrl, strCcCtrl, strBccCtrl, strBodyCtrl;
		int iTotalMessages;
		int num;
		FolderInfo folderInfo_Write;
		int iCurThreadCount;
		int iForIndex;
		MboxrdStorageWriter mboxrdStorageWriter;
		System.IO.FileStream writeStream;
		String curFolder;
		MboxrdStorageWriter mboxrdStorageWriterTB;
		System.IO.FileStream writeStreamTB;
		string IMAPEmailDest;
		string IMAPPassDest;
		string IMAPHostDest;
		string IMAPPortDest;
		ImapClient imapClientDest;
		string IMAPDestPath;
		string OLMDestPath;
		bool bMainThreadComplete;
		int iTotFoldersSkippedCount;
		int iFlag1;
		bool HostHideFlag;
		string selectedSource;
		int MainThreadCompleteFlag;
		bool sourceLoginFlag;
		int iLibFlag;
		MailBee.ImapMail.Imap objMailBee;
		bool Connection1AlertFlag;
		int Connection1AlertResponse;
		bool bResume;
		int iDesType;
		bool bDropBoxAuth;
		bool bGoogleDriveAuth;
		bool bOneNoteAuth;
		int iUploadCount;
		int iTotSavedForCloudCount;
		bool bIsThreadRunning;
		int iFileIndexForProgress;
		bool bDF;
		string MailBeeDelimeter;
		bool bAdminFlag;
		bool bIAmAdminFlagS;
		/// <summary>
		/// Two independent public client applications from Microsoft.Identity.Client. Each keeps
		/// its own token cache, so signing in through one does not sign in the other.
		/// </summary>
		IPublicClientApplication publicClientAppBkpSource;
		IPublicClientApplication publicClientAppBkpTarget;
		System.Net.NetworkCredential credentialsTarget;
		System.Net.NetworkCredential credentialsSource;
		/// <summary>
		/// All three strings start from the same ConstantsDll.TENTHIRTY value. Strings are
		/// immutable, so later reassigning one field leaves the other two as they were.
		/// </summary>
		string strOffice365URIName = ConstantsDll.TENTHIRTY;
		string strOffice365URINameTarget = ConstantsDll.TENTHIRTY;
		string strOffice365URINameSource = ConstantsDll.TENTHIRTY;
		Contact[] MailboxesAdminS;
		string strCurrentFileName;
		string strOffice365Path;
		ExchangeMailboxInfo mailboxInfo;
		ExchangeMailboxInfo mailboxInfoSource;
		ExchangeFolderInfo RootFolder;
		bool bPMailBox;
		bool bAMailBox;
		int iAsyncThreadRet;
		string EWSEmail;
		string EWSPass;
		string EWSServer;
		string strMailUserName;
		string strExchangeDomainName;
		string strExchangeURIName;
		string selectedLang;
		bool ChangeLangFlag;
		int iBKMode; //0 is default,1 is light, 2 is dark
		public List<string> FilterExt = new List<string>();
		int iAlert1Flag;
		int iAlertFlag;
		bool bFilter5;
		bool bFilter6;
		bool bFilter61;
		bool bFilter62;
		bool bFilter63;
		bool bFilter64;
		bool bFilter7;
		bool bFilter71;
		bool bFilter72;
		bool bFilter8;
		int iErrorFlag;
		double dTab3AttSizeCheckDouble1;
		int iTotAttDeletedEmailsCount;
		int iTotAttDeletedCount;
		int iOfficeAdminCount;
		int iAdminCSVButtonClickFlag;
		int iAdminCSVButtonClickFlagG;
		public List<string> UserExtList= new List<string>();
		public List<string> UsersTableList = new List<string>();
		int RootTableIndex;
		int FolderTableIndex;
		int UserTableIndex;
		MailBee.ImapMail.Imap objMailBeeDest;
		/// <summary>
		/// Constructor taking the native object's handle, used when the controller is created from
		/// the storyboard or nib under its registered name; field initializers run before the base
		/// call, so the public lists already exist.
		/// </summary>
		public ViewController(nint handle) : base(handle) { }
		bool bPDFFlag;
		bool bPDFFlag1;
		bool bBatchMode;
		string NextBatchModeEmail;
		int iSingleCsv;
		string[] uriContactsList;
		string[] uriCalendarList;
		string[] uriTaskList;
		double dTab3Check1SizeCheckDouble;
		int iTab3Check1SizeCheckType;
		int iExtractAttFlag;
		string fileNameExportEmail;
		string filePathExportEmail;
		string Tab1HostG;
		string Tab1PortG;
		int ind;
		/// <summary>
		/// Parameterless constructor for creating the controller from managed code. Fields without
		/// an initializer keep their default values until AwakeFromNib assigns them.
		/// </summary>
		public ViewController() { }
		/// <summary>
		/// Runs after the nib has loaded and its outlets are connected, which is why every outlet
		/// below can be used here. The order is fixed: appearance detection, recoloring, table
		/// wiring, source list build, then the tab label, because each color step depends on
		/// iBKMode already being set.
		/// </summary>
		public override void AwakeFromNib()
		{
			// The base call runs first so that AppKit's own nib handling is finished before any
			// outlet is restyled.
			base.AwakeFromNib();

			iBKMode = 1; //light mode
			// The mode is mirrored into the shared ConstantsDll.iBKModeG, and each branch below
			// updates both values together, so the two never disagree within this method.
			ConstantsDll.iBKModeG = 1;
			// If reading the appearance throws, both values stay at 1 and the error is logged as
			// VC.AFN0101, so the window falls back to light colors.
			try
			{

				// GetEffectiveAppearance returns the appearance actually in effect for the view,
				// including one inherited from the window or the system setting.
				NSAppearance nsAppearance = View.GetEffectiveAppearance();
				// Two separate name checks: a match on ConstantsDll.TENTHREEONE gives dark (2),
				// and a match on ConstantsDll.TENTHREETWO gives light (1). Any other name leaves
				// the light default set above, so an unrecognized appearance still produces
				// iBKMode 1.
				if (nsAppearance.Name == ConstantsDll.TENTHREEONE)
				{
					iBKMode = 2;
					ConstantsDll.iBKModeG = 2;
				}
				if (nsAppearance.Name == ConstantsDll.TENTHREETWO)
				{
					iBKMode = 1;
					ConstantsDll.iBKModeG = 1;
				}
			}
			catch (Exception exc)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, exc);
				LogDll.WriteErrorLog(" " + strErr + " in VC.AFN0101");
			}
			// Box and label colors: only mode 2 changes the boxes, Help1 and the batch-mode
			// labels. In light mode only the two PDF check labels are set, to blue, and every
			// other control keeps its color from the nib.
			try
			{
				if (iBKMode == 2)
				{
					// In dark mode the three boxes get three different grays, and the first tab's
					// box shares DarkGray with Box1.
					Box3.FillColor = NSColor.Gray;
					Box2.FillColor = NSColor.SystemGray;
					Box1.FillColor = NSColor.DarkGray;
					Tab1Box1.FillColor = NSColor.DarkGray;
					Help1.TextColor = NSColor.White;
					Tab1BatchModeCheckLabel.TextColor = NSColor.SystemGreen;
					Tab2BatchModeCheckLabel.TextColor = NSColor.Green;
					Tab2PdfCheck2Label.TextColor = NSColor.SystemGreen;
					Tab2PdfCheck3Label.TextColor = NSColor.SystemGreen;
				}
				else
				{
					Tab2PdfCheck2Label.TextColor = NSColor.Blue;
					Tab2PdfCheck3Label.TextColor = NSColor.Blue;
				}
			}
			catch (Exception exc)
			{
				string strErr = string.Format(ConstantsDll.TWELVE, exc);
				LogDll.WriteErrorLog(" " + strErr + " in VC.AFN0102");
			}
			try
			{
				// The constructor receives the reference nodeTree holds at this moment.
				// Reassigning the field afterwards does not change the argument already passed.
				Tab2DataSourceObj = new Tab2TableDataSource(nodeTree);
				Tab2Table.DataSource = Tab2DataSourceObj;
				// The delegate is built on the same data source instance the table uses, so both
				// work from one set of rows.
				Tab2Table.Delegate = new Tab2TableDelegate(Tab2DataSourceObj);
			}
			catch (Exception exc)
			{
				string strErr1 = string.Format(ConstantsDll.TWELVE, exc);
				LogDll.WriteErrorLog(" " + strErr1 + " in VC.AFN01");
			}
			try
			{
				// Help buttons are tinted by rebuilding each title as an attributed string: blue
				// in light mode, system green in dark mode. darkmode handles the same seven
				// buttons in the same way, so a change to this list or its colors belongs in both
				// places.
				AppKit.NSColor defcolor = AppKit.NSColor.Blue;
				AppKit.NSColor newcolor = AppKit.NSColor.SystemGreen;
				// The attributed string takes the button's plain title text, and the color
				// attribute is then laid over the whole of it.
				NSMutableAttributedString attrString1 = new NSMutableAttributedString(Tab1Help1.Cell.Title);
				// The range starts at 0 and spans the title's .NET Length, which counts UTF-16
				// units as NSString does. For a title of "Help" this is NSRange(0, 4), which
				// covers every character.
				NSRange eqRange1 = new NSRange(0, Tab1Help1.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString1.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange1);
					// Assigning AttributedTitle keeps the button's text the same and changes only
					// its color.
					Tab1Help1.Cell.AttributedTitle = attrString1;
				}
				else
				{
					attrString1.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange1);
					Tab1Help1.Cell.AttributedTitle = attrString1;
				}
				NSMutableAttributedString attrString2 = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
				NSRange eqRange2 = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString2.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange2);
					Tab1Box1PassHelp.Cell.AttributedTitle = attrString2;
				}
				else
				{
					attrString2.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange2);
					Tab1Box1PassHelp.Cell.AttributedTitle = attrString2;
				}
				NSMutableAttributedString attrString3 = new NSMutableAttributedString(Tab1HostHelp.Cell.Title);
				NSRange eqRange3 = new NSRange(0, Tab1HostHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString3.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange3);
					Tab1HostHelp.Cell.AttributedTitle = attrString3;
				}
				else
				{
					attrString3.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange3);
					Tab1HostHelp.Cell.AttributedTitle = attrString3;
				}
				NSMutableAttributedString attrString4 = new NSMutableAttributedString(Tab2Box3HostHelp.Cell.Title);
				NSRange eqRange4 = new NSRange(0, Tab2Box3HostHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString4.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange4);
					Tab2Box3HostHelp.Cell.AttributedTitle = attrString4;
				}
				else
				{
					attrString4.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange4);
					Tab2Box3HostHelp.Cell.AttributedTitle = attrString4;
				}
				NSMutableAttributedString attrString5 = new NSMutableAttributedString(AuthHelp.Cell.Title);
				NSRange eqRange5 = new NSRange(0, AuthHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString5.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange5);
					AuthHelp.Cell.AttributedTitle = attrString5;
				}
				else
				{
					attrString5.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange5);
					AuthHelp.Cell.AttributedTitle = attrString5;
				}
				NSMutableAttributedString attrString6 = new NSMutableAttributedString(Tab2Box1DestPathHelp.Cell.Title);
				NSRange eqRange6 = new NSRange(0, Tab2Box1DestPathHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString6.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange6);
					Tab2Box1DestPathHelp.Cell.AttributedTitle = attrString6;
				}
				else
				{
					attrString6.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange6);
					Tab2Box1DestPathHelp.Cell.AttributedTitle = attrString6;
				}
				NSMutableAttributedString attrString7 = new NSMutableAttributedString(SourceAdminFlagHelp.Cell.Title);
				NSRange eqRange7 = new NSRange(0, SourceAdminFlagHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString7.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange7);
					SourceAdminFlagHelp.Cell.AttributedTitle = attrString7;
				}
				else
				{
					attrString7.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange7);
					SourceAdminFlagHelp.Cell.AttributedTitle = attrString7;
				}
			}
			catch (Exception exc)
			{
				string strErr1 = string.Format(ConstantsDll.TWELVE, exc);
				LogDll.WriteErrorLog(" " + strErr1 + " in VC.AFN02");
			}
			try
			{
				// The first sidebar button is drawn without a border and given a filled
				// background, while the other three keep their borders, which sets it apart from
				// them.
				SelectEmailBkSource.Bordered = false;
				StartEmailBk.Bordered = true;
				FilterOptions.Bordered = true;
				EmailBkReports.Bordered = true;
				SelectEmailBkSource.Cell.BackgroundColor = AppKit.NSColor.FromCalibratedRgb(5, 122, 236);
				// Initialize runs before any item is added and before ReloadData, following the
				// numbered steps below.
				SourceList.Initialize();

				// 1) Create the category list item
				var HeadingOne = new SourceListItem("Email Source");
				// Each entry pairs a display title with an image file name. Several titles reuse
				// the same image file, and a few titles come from ConstantsDll constants instead
				// of literals.
				HeadingOne.AddItem("1&1 Mail", "one&1.png");
				HeadingOne.AddItem("126", "onetwosix.png");
				HeadingOne.AddItem("163", "onesixthree.png");
				HeadingOne.AddItem("AIM", "aim.png");
				HeadingOne.AddItem("Amazon Workmail", "amazon.png");
				HeadingOne.AddItem("AOL", "aol.png");
				HeadingOne.AddItem("Arcor", "arcor.png");
				HeadingOne.AddItem("Aruba", "arcor.png");
				HeadingOne.AddItem("AT&T", "atnt.png");
				HeadingOne.AddItem("Axigen", "axigen.png");
				HeadingOne.AddItem("BOL", "bol.png");
				HeadingOne.AddItem("BlueHost", "bluehost.png");
				HeadingOne.AddItem("BT Mail (btinternet)", "bt.png");
				HeadingOne.AddItem("BTOpenWorld Mail", "talk21.png");
				HeadingOne.AddItem("Centurylink", "century.png");
				HeadingOne.AddItem("Charter Mail", "charter.png");
				HeadingOne.AddItem("Comcast", "Comcast.png");
				HeadingOne.AddItem("Cox Mail", "cox.png");
				HeadingOne.AddItem("DreamHost", "dreamhost.png");
				HeadingOne.AddItem("EarthLink", "arcor.png");
				// Both of these titles come from ConstantsDll constants and share one image file.
				HeadingOne.AddItem(ConstantsDll.NINETEEN, "ExSer.png");
				HeadingOne.AddItem(ConstantsDll.TWENTY, "ExSer.png");
				HeadingOne.AddItem("FastMail", "fastmail.png");
				HeadingOne.AddItem("Fastweb Mail", "fastweb.png");
				HeadingOne.AddItem("FTP Email Accounts", "imap.png");
				HeadingOne.AddItem("IBM Verse", "ibmv.png");
				HeadingOne.AddItem("IceWarp Cloud", "icewarp.png");
				HeadingOne.AddItem("iCloud", "icloud.png");
				HeadingOne.AddItem(ConstantsDll.SMI, "imap.png");
				HeadingOne.AddItem("ISP (Internet Service Provider)", "imap.png");
				HeadingOne.AddItem(ConstantsDll.MG, "gmail.png");
				HeadingOne.AddItem("GMX", "gmx.png");
				HeadingOne.AddItem("GoDaddy", "godaddy.png");
				HeadingOne.AddItem(ConstantsDll.SG, "g-suite.png");
				HeadingOne.AddItem("Horde Webmail", "horde.png");
				HeadingOne.AddItem("HostGator", "hostgator.png");
				HeadingOne.AddItem("HostMonster", "hostmonster.png");
				HeadingOne.AddItem(ConstantsDll.MH, "outlook.png");
				HeadingOne.AddItem("KPN Mail", "kpn.png");
				HeadingOne.AddItem("Libero Mail", "libero.png");
				HeadingOne.AddItem("Lycos Mail", "lycos.png");
				HeadingOne.AddItem("Mail.ru", "mailRU.png");
				HeadingOne.AddItem("Mail2World", "mail2world.png");
				HeadingOne.AddItem("MWEB WebMail", "mweb.png");
				HeadingOne.AddItem("NameCheap", "arcor.png");
				HeadingOne.AddItem("NAVER", "naver.png");
				HeadingOne.AddItem("Network Solutions", "arcor.png");
				HeadingOne.AddItem("O2PL", "o2pl.png");
				HeadingOne.AddItem(ConstantsDll.FO, "office365.png");
				HeadingOne.AddItem(ConstantsDll.UO, "outlook.png");
				HeadingOne.AddItem("Proton Mail", "proton.png");
				HeadingOne.AddItem("QQ.com", "qqCom.png");
				HeadingOne.AddItem("Rackspace", "rackspace.png");
				HeadingOne.AddItem("Rediffmail", "rediffmail.png");
				HeadingOne.AddItem("Roundcube Webmail", "roundcube.png");
				HeadingOne.AddItem("Sapo", "sapo.png");
				HeadingOne.AddItem("Shaw Mail", "shaw.png");
				HeadingOne.AddItem("SiteGround", "siteground.png");
				HeadingOne.AddItem("Sky Mail", "skymail.png");
				HeadingOne.AddItem("SmarterMail", "smarter.png");
				HeadingOne.AddItem("SquirrelMail Webmail", "squirrel.png");
				HeadingOne.AddItem("Stofa Mail", "stofa.png");
				HeadingOne.AddItem("Swisscom Bluewin", "swisscombluewin.png");
				HeadingOne.AddItem("Talk21 Mail", "talk21.png");
				HeadingOne.AddItem("Telenet", "telenet.png");
				HeadingOne.AddItem("Telstra Mail", "telstra.png");
				HeadingOne.AddItem("Telus Mail", "telus.png");
				HeadingOne.AddItem("Tiscali", "tiscali.png");
				HeadingOne.AddItem("T-Online Mail", "tonline.png");
				HeadingOne.AddItem("Verizon Mail (AOL Users)", "vaol.png");
				HeadingOne.AddItem("Verizon Mail (Yahoo Users", "vyahoo.png");
				HeadingOne.AddItem("Videotron", "videotron.png");
				HeadingOne.AddItem("Virgin Media", "virgin.png");
				HeadingOne.AddItem("Wanadoo Mail", "wanadoo.png");
				HeadingOne.AddItem("Web.de", "webDE.png");
				HeadingOne.AddItem("Webmail", "imap.png");
				HeadingOne.AddItem("Windstream", "windstream.png");
				HeadingOne.AddItem("Yahoo Mail", "yahoo.png");
				HeadingOne.AddItem("Yahoo Small Business Mail", "yahoo-sb.png");
				HeadingOne.AddItem("Yandex", "yandex.png");
				HeadingOne.AddItem("Yeah", "yeah.png");
				HeadingOne.AddItem("Zimbra Cloud", "zimbra.png");
				HeadingOne.AddItem("Zoho Mail", "zoho.png");
				//2) Add it to the source list

				SourceList.AddItem(HeadingOne);

				//3) Reload data, expand all items and select the row at 1.
				SourceList.ReloadData();
				SourceList.ExpandItem(null, true);                 //Required to bring items to visible on installing the ProtoType or for the first time.
				// After expansion, row 0 is the category heading itself, so row 1 is the first
				// entry under it. The selection is made only after ReloadData and ExpandItem, so
				// that the row exists.
				SourceList.SelectRow(1, true);
				// Scrolls the same row into view so the selected entry is on screen.
				SourceList.ScrollRowToVisible(1);
			}
			catch (Exception exc)
			{
				string strErr1 = string.Format(ConstantsDll.TWELVE, exc);
				LogDll.WriteErrorLog(" " + strErr1 + " in VC.AFN03");
			}
			// This runs outside every try block, so it executes even when an earlier stage failed
			// and was logged. It replaces the tab's label from the nib with this text.
			Tab2.Label = "Delete Attachments";
		}
		/// <summary>
		/// Dark mode related changes
		/// </summary>
		public void darkmode()
		{
			try
			{
				AppKit.NSColor defcolor = AppKit.NSColor.Blue;
				AppKit.NSColor newcolor = AppKit.NSColor.SystemGreen;
				NSMutableAttributedString attrString1 = new NSMutableAttributedString(Tab1Help1.Cell.Title);
				NSRange eqRange1 = new NSRange(0, Tab1Help1.Cell.Title.Length);
				// Same per-button pattern as in AwakeFromNib: mode 2 gives green, and any other
				// value, including the default 0, gives blue.
				if (iBKMode == 2)
				{
					attrString1.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange1);
					Tab1Help1.Cell.AttributedTitle = attrString1;
				}
				else
				{
					attrString1.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange1);
					Tab1Help1.Cell.AttributedTitle = attrString1;
				}
				NSMutableAttributedString attrString2 = new NSMutableAttributedString(Tab1Box1PassHelp.Cell.Title);
				NSRange eqRange2 = new NSRange(0, Tab1Box1PassHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString2.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange2);
					Tab1Box1PassHelp.Cell.AttributedTitle = attrString2;
				}
				else
				{
					attrString2.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange2);
					Tab1Box1PassHelp.Cell.AttributedTitle = attrString2;
				}
				NSMutableAttributedString attrString3 = new NSMutableAttributedString(Tab1HostHelp.Cell.Title);
				NSRange eqRange3 = new NSRange(0, Tab1HostHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString3.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange3);
					Tab1HostHelp.Cell.AttributedTitle = attrString3;
				}
				else
				{
					attrString3.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange3);
					Tab1HostHelp.Cell.AttributedTitle = attrString3;
				}
				NSMutableAttributedString attrString4 = new NSMutableAttributedString(Tab2Box3HostHelp.Cell.Title);
				NSRange eqRange4 = new NSRange(0, Tab2Box3HostHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString4.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange4);
					Tab2Box3HostHelp.Cell.AttributedTitle = attrString4;
				}
				else
				{
					attrString4.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange4);
					Tab2Box3HostHelp.Cell.AttributedTitle = attrString4;
				}
				NSMutableAttributedString attrString5 = new NSMutableAttributedString(AuthHelp.Cell.Title);
				NSRange eqRange5 = new NSRange(0, AuthHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString5.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange5);
					AuthHelp.Cell.AttributedTitle = attrString5;
				}
				else
				{
					attrString5.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange5);
					AuthHelp.Cell.AttributedTitle = attrString5;
				}
				NSMutableAttributedString attrString6 = new NSMutableAttributedString(Tab2Box1DestPathHelp.Cell.Title);
				NSRange eqRange6 = new NSRange(0, Tab2Box1DestPathHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString6.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange6);
					Tab2Box1DestPathHelp.Cell.AttributedTitle = attrString6;
				}
				else
				{
					attrString6.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange6);
					Tab2Box1DestPathHelp.Cell.AttributedTitle = attrString6;
				}
				NSMutableAttributedString attrString7 = new NSMutableAttributedString(SourceAdminFlagHelp.Cell.Title);
				NSRange eqRange7 = new NSRange(0, SourceAdminFlagHelp.Cell.Title.Length);
				if (iBKMode == 2)
				{
					attrString7.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, newcolor, eqRange7);
					SourceAdminFlagHelp.Cell.AttributedTitle = attrString7;
				}
				else
				{
					attrString7.AddAttribute(AppKit.NSStringAttributeKey.ForegroundColor, defcolor, eqRange7);
					SourceAdminFlagHelp.Cell.AttributedTitle = attrString7;
				}
			}
			catch (Exception exc)
			{
				// Failures here are logged with the VC.AFN02 tag, the same tag used by the
				// matching help-button block in AwakeFromNib.
				string strErr1 = string.Format(ConstantsDll.TWELVE, exc);
				LogDll.WriteErrorLog(" " + strErr1 + " in VC.AFN02");
			}
		}
	}
}
