/*
 * Holds the program's shared static state and its named constants in one class that is never
 * instantiated. The window writes the static fields and the engine reads them. The Graph clients,
 * sign-in results and token providers come in pairs: one for the source mailbox and one for the
 * target ("Tar"). GRAPH_URL and the day, year, month, language and character arrays are built
 * once, when the type first initializes; the day and year arrays are built through Numbers.
 * EngineConstantsDll derives from this class and redeclares a set of names as ints, so a name's
 * value depends on which class the calling file compiles against.
 */
using System;
using System.Collections.Generic;
using MacMBoxExport;

// The program's shared constants and shared state, used by the engine (001) and the window (002).
// Names are the program's own; each value is what its callers need.
public class ConstantsDll
{
    /// <summary>
    /// The protected constructor stops callers from creating instances but still lets
    /// EngineConstantsDll derive from the class; every member is static or const.
    /// </summary>
    protected ConstantsDll() { }

    // ---- Shared state, written by the window and read by the engine ----
    public static Microsoft.Graph.GraphServiceClient graphClient, graphClientTar;
    public static Aspose.Email.Clients.Graph.IGraphClient client, clientTar;
    /// <summary>
    /// GraphTokenProvider.SignIn reads result and GraphTokenProviderTar.SignIn reads resultTar, and
    /// both then read AccessToken. Each field must therefore be assigned before its provider's
    /// GetAccessToken runs; while it is null, that call throws NullReferenceException.
    /// </summary>
    public static Microsoft.Identity.Client.AuthenticationResult result, resultTar;
    public static GraphTokenProvider tokenProvider;
    public static GraphTokenProviderTar tokenProviderTar;
    /// <summary>
    /// volatile makes each read see the latest write from another thread, but it does not make a
    /// read-modify-write such as ++ atomic.
    /// </summary>
    public static volatile int iAsyncThreadRet;
    /// <summary>
    /// These counters and flags are plain statics; they are 0 or false until the window sets them.
    /// </summary>
    public static int iFileIndexForProgress, iLastUpload, iTotCountG, batch_mode, iBKModeG, EXIT_STATUS;
    public static bool bBatchModeFlag, bBatchModeFlagDest, bBatModeIMAPFlag, bBatModeIMAPFlagDest, bPDFFlag1;
    public static double dProgress;
    /// <summary>
    /// Counts milliseconds since the Unix epoch, the same unit GetCurrentTimeInMS returns, so a
    /// token's age is GetCurrentTimeInMS() minus this value. Until assigned it is 0, which makes
    /// that age the full epoch time.
    /// </summary>
    public static long lastAcquiredAccessTokenInMS;
    /// <summary>
    /// These start as empty strings rather than null, so calls such as Length or StartsWith on them
    /// succeed before the window fills them.
    /// </summary>
    public static string PathForDropBox = "", RootPathForDropBox = "", strDestRoot = "", strProdTypeG = "", strSelectedGDProfile = "";
    public static string DAccessCode = "none", EML = "", EMLTAR = "", parentContactFolder = "";
    public static string BatchModeHost = "", BatchModePort = "", BatchModeHostDest = "", BatchModePortDest = "";
    /// <summary>
    /// Each list is created once, when the type initializes, and is shared by the whole process;
    /// List&lt;T&gt; does no locking of its own.
    /// </summary>
    public static List<string> BatchModeEmailList = new List<string>(), BatchModePassList = new List<string>(), lUploadFiles = new List<string>();
    public static List<string> BatchModeEmailListDest = new List<string>(), BatchModePassListDest = new List<string>();
    public static List<bool> BatchModeFlagList = new List<bool>();

    // The Microsoft Graph service address; the environment variable MBOXEXPORT_GRAPH_URL points it elsewhere.
    public static readonly string GRAPH_URL = Environment.GetEnvironmentVariable("MBOXEXPORT_GRAPH_URL") ?? "https://graph.microsoft.com/v1.0";

    /// <summary>
    /// Reads UTC, so the value does not move with time-zone or daylight-saving changes; two
    /// readings one second apart differ by 1000.
    /// </summary>
    public static long GetCurrentTimeInMS() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    // ---- Numbers ----
    public const int ZEDL = 0, ZERO = 0, Int0 = 0, ONET = 1, Int1 = 1, ONEZED = 1, Int3 = 3, Int1024 = 1024;
    public const int M_ONE = -1, MINUS_ONE = -1, PLACE_HOLDER = -1, UNDERNEGATIVEONE = 0, ONEN = 0;
    public const int ONDL = 1, TWDL = 2, THDL = 3, FODL = 4, FIDL = 5, SIDL = 6, SEDL = 7, TWEIDL = 28, TWNIDL = 29;
    public const int ONHUDL = 100, FIHUDL = 500, ONTHDL = 1000, TWO_THOUSAND = 2000, TWOTHREETHOUSAND = 2000;
    public const long ONEZEROTWO = 102;
    /// <summary>
    /// An int initialized from the char '/', which converts implicitly to its character code, 47.
    /// </summary>
    public const int TWO_FOUR_SEVEN = '/';
    public const char SLASH = '/';
    /// <summary>
    /// Computed at compile time: 10 × 1024 × 1024 = 10,485,760, which is ten mebibytes when read as
    /// bytes.
    /// </summary>
    public const int TEN0SEVEN = 10 * 1024 * 1024;
    public const bool TRUE = true, TrueFalg = true, FALSE = false, FalseFlag = false;
    // Result codes: callers test 0 for success, except the licence file code (AE.cs tests SUCCESS as 1).
    public const int SUCCESS = 1, ERROR = 0, ERRORTMO = 1, ERRORFLR = 1, ERRORRGCR = 1;
    public const int UNDERTHREE = 0, UNDERNEGATIVEFIVE = 0, NINEFIVEONE = 0, SEVENZEROTENTHREE = 0, Int8 = 0;
    public const int SEVENZEROTENEIGHT = 1, SEVENZEROTENTWO = 2, Int6 = 1, Int7 = 2;
    // Licence: edition codes (1 trial, 2 Standard, 3 Pro) and the XOR values of the activation check
    // (GetEncryptedEmail returns "" for any input, so no typed key ever matches).
    public const int TRIALLICENCE = 1, ACTIVATEDLICENCE = 2, EXPIREDLICENCE = 3, LICENSETRIAL = 1, LICENSEEXPIRED = 0;
    public const int HASHCODE1 = 7, HASHCODE2 = 11;

    // ---- Text pieces ----
    public const string TWELVE = "{0}", CYANS = "{0}", TWENTY_THREE = "{0}", TWO_ONE = "{0}", createMailBoxFin = "{0}";
    public const string TEN = "/", THREEONE = "/Local/", NINE = "_", at = "@", TWOTWO = "@", SEVEN_THOUSAND_SEVEN_HUNDRED_EIGHTY_FIVE = "@";
    public const string Empty = "", ZERO_STR = "0", DASH = "-", COLON = ":", LETTER_T = "T", LETTER_S = "s";
    public const string TENTWONINE = " (", TENTWOEIGHT = ")", TWOFOUR = "|", STRINCLUSIVECOMMA = ",";
    public const string btnmFolders_Tag1 = "Inbox", btnmFolders_Tag2 = "Sent", btnmFolders_Tag3 = "Drafts", btnmFolders_Tag4 = "Trash";
    public const string btnmFolders_Tag5 = "Junk", btnmFolders_Tag7 = "Archive";
    /// <summary>
    /// The reply and forward prefixes end in a space so the subject follows directly. SEP, TWO,
    /// TWONINE and THIRTY all hold "INBOX." with its trailing dot, so appending a folder name gives
    /// a dotted path such as "INBOX.Sent".
    /// </summary>
    public const string SUBJECT_RE = "RE: ", SUBJECT_FW = "FW: ", INBOX = "INBOX", SEP = "INBOX.", TWO = "INBOX.", TWONINE = "INBOX.", THIRTY = "INBOX.";
    public const string STROPENTRIPPLEANGLEBRAKET = "<<<", STRCLOSETRIPPLEANGLEBRAKET = ">>>", THIRTEENEIGHT = "\"";
    public const string http2 = "http://", http3 = "https://", CSS = "css";
    /// <summary>
    /// TWENTY_ONE, TKN_INVALID and ErrorTokenIssue on the next line hold the same text, so matching
    /// any one of them matches the others.
    /// </summary>
    public const string TWENTY_ONE = "InvalidAuthenticationToken", TWENTY_TWO = "80049228", TKN_EXPIRED = "token has expired", TKN_INVALID = "InvalidAuthenticationToken";
    public const string ErrorTokenExpired = "expired", ErrorTokenIssue = "InvalidAuthenticationToken", ErrorTooManyRequests = "already exists";
    public const string GRAPHAPIUNSUPPORTEDQUERY = "UnsupportedQuery", GRAPHAPIINVALIDREQUEST = "invalidRequest";
    public const string STRARCHIVE = "Archive", NKEXIT = "ALREADYEXISTS", FIVEEIGHTONE = "TRYCREATE", EIGHTEIGHT = "denied";
    public const string FIVEFOUR = "connection", FIVEFIVE = "socket", FIVESIX = "timed out", FIVESEVEN = "aborted", FIVEEIGHT = "closed";
    public const string FILE_ATTACHMENT = "#microsoft.graph.fileAttachment", NET_OD_AT = "@odata.type", NET_CNT_MT = "contentType";
    public const string MAPI_ISREAD = "Integer 0x0E07", MAPI_MESSAGE_SUBMIT_TIME = "SystemTime 0x0039", MAPI_MESSAGE_DELIVERY_TIME = "SystemTime 0x0E06";
    public const string TENTHREEONE = "NSAppearanceNameDarkAqua", TENTHREETWO = "NSAppearanceNameAqua";

    // File names and endings.
    public const string FIVETHREE = ".eml", DOCX_EXT = ".docx", ZEROFOUR = ".docx", ZEROSIXONE = ".docx", TWOEIGHT = ".mbox", SIXTWO = ".msg";
    /// <summary>
    /// SIXONE is the MIME type for Outlook .msg files. FIVETWO is a suffix added to a base name,
    /// giving for example "report_merged.pdf".
    /// </summary>
    public const string SIXONE = "application/vnd.ms-outlook", FIVETWO = "_merged.pdf", SIXTY = ".xml", FIVENINE = "message_", FOURTEEN = ".sbd";
    /// <summary>
    /// SEVENSEVEN and FOURSEVEN are file-search patterns in which * matches any run of characters.
    /// TWOTHREE is one backslash, doubled in the literal only because C# escapes it.
    /// </summary>
    public const string SEVENSEVEN = "*.upload", FOURSEVEN = "*", TWOTHREE = "\\";
    public const string TEN0ONE = "recurrence", TEN0TWO = ".ics", TEN0THREE = "Calendar_", TEN0FOUR = "Calendar";
    /// <summary>
    /// Every iCalendar line ends in CRLF, as RFC 5545 requires. Writing TEN0FIVE, HUNDREDTEN,
    /// TENELEVEN and TENTWELVE, then the events, then TEN0SIX gives one calendar file; TENTHIRTEEN
    /// is the same closing line as TEN0SIX.
    /// </summary>
    public const string TEN0FIVE = "BEGIN:VCALENDAR\r\n", HUNDREDTEN = "VERSION:2.0\r\n", TENELEVEN = "METHOD:PUBLISH\r\n", TENTWELVE = "CALSCALE:GREGORIAN\r\n";
    public const string TEN0EIGHT = "X-MS-OLK-FORCEINSPECTOROPEN:TRUE\r\n", TEN0NINE = "X-WR-CALNAME:Calendar\r\n", TEN0SIX = "END:VCALENDAR\r\n", TENTHIRTEEN = "END:VCALENDAR\r\n";
    public const string SIXTHREE = ".doc", SIXFOUR = ".docx", SIXFIVE = ".xls", SIXSIX = ".xlsx", SIXSEVEN = ".pdf";
    public const string PRODUCTROOTDIR = "MacMBoxExport", PRODUCTNAMEDIR = "MailBackup", PRODUCTNAMEDIRWITHSLASH = "MailBackup/";
    public const string CONFIGFILE = "config.dat", FILECREATEDVERIFICATIONSTRING = " config created", DTokFile = "dropbox.token", TokFile = "gdrive";
    public const string ENC_DEC_KEY = "MacMBoxExport config", SECURITY_KEY = "MacMBoxExport config";
    public const int PREFIXLICBYTENO = 11;
    /// <summary>
    /// These one-character strings carry the same numbers as the int licence codes above: "1"
    /// matches TRIALLICENCE, "2" ACTIVATEDLICENCE and "3" EXPIREDLICENCE.
    /// </summary>
    public const string TRIALLIC = "1", ACTIVATEDLIC = "2", EXPIREDLIC = "3", UNDEFINEDLICWITHDELIMITER = "0";
    public const string TWOFIVE = UNDEFINEDLICWITHDELIMITER;

    // HTML / DOC header blocks written before a message body.
    public const string MAILMESSAGETITTLE = "<html><head><meta charset=\"utf-8\"><title>", STRNOTRUNCATE = "</title></head><body>", HTMLNEWLINEEXTRA = "<br>";
    /// <summary>
    /// Each label ends in a space so its value follows directly, as in MAILFROM + sender.
    /// </summary>
    public const string MAILSENT = "<b>Sent:</b> ", MAILFROM = "<b>From:</b> ", RECIPIENTTO = "<b>To:</b> ", RECIPIENTCC = "<b>Cc:</b> ";
    public const string RECIPIENTBCC = "<b>Bcc:</b> ", MAILSUBJECTEIGHTTEEN = "<b>Subject:</b> ", MAILBACKEDATTACH = "<b>Attachments:</b> ";
    public const string SEVEN = "", ONEEIGHT = "<br>", SEVENZEROONE = "<b>To:</b> ", SEVENZEROTHREE = "<b>Cc:</b> ", SEVENZEROFOUR = "<b>Bcc:</b> ";
    public const string SEVENZEROFIVE = "<b>Subject:</b> ", SEVENZEROEIGHT = "<b>Attachments not saved:</b> ", SEVENZERONINE = "<br><pre>";
    /// <summary>
    /// Thirty5 opens the page and its table; Twelve3 closes the body and the page.
    /// </summary>
    public const string Thirty5 = "<html><body><table>", Twelve4 = "</td></tr>", Twelve3 = "</body></html>";
    /// <summary>
    /// Each of these row pieces opens a table row, writes a bold label cell and opens the value
    /// cell; Twelve4 closes the row. So Thirty7 + sender + Twelve4 makes one complete From row.
    /// </summary>
    public const string Thirty6 = "<tr><td><b>Date:</b></td><td>", Thirty7 = "<tr><td><b>From:</b></td><td>", Thirty8 = "<tr><td><b>To:</b></td><td>";
    public const string Thirty9 = "<tr><td><b>Cc:</b></td><td>", Thirty10 = "<tr><td><b>Bcc:</b></td><td>", Thirty11 = "<tr><td><b>Subject:</b></td><td>";
    public const string Thirty12 = "<tr><td><b>Attachments:</b></td><td>";

    // Log prefixes and the step each failure names.
    public const string Tab = "\t", STRERRORMSG2 = " ", errFlag1 = " ", ERRORMSG = " ", EXCEPTION = " ", TELEVEN = " ", REPLACEMENTCHARACTER = " ";
    public const string THREE = " ", ONE = "MacMBoxExport_", THIRTEEN = ".";
    /// <summary>
    /// Both markers start with a space so they can be appended straight after a log line.
    /// </summary>
    public const string MarkAndEnter = " (retrying)", Markdahao = " (retry failed)";
    /// <summary>
    /// Each failure text starts with a space, so "Failed" + TargetMailboxJFShibai reads "Failed in
    /// sending to the target mailbox".
    /// </summary>
    public const string TargetMailboxYXZShibai = " in creating a target folder", TargetMailboxZCShibai = " in creating a target subfolder", TargetMailboxJFShibai = " in sending to the target mailbox";
    public const string CreateFolderErre = "Folder could not be created.", CreateFolderErrre = "Subfolder could not be created.";
    public const string CreateFolderErreee = "Folder could not be created after retry.", CreateFolderErrree = "Subfolder could not be created after retry.";
    public const string ELEVEN = ".pst", SEVENTEEN = "http://localhost", EIGHTEEN = "https://outlook.office365.com/EWS.AccessAsUser.All";
    public const string FIVE = "*****", SIX = "-----", FOUR = "\n", FIFTEEN = "Skipped", SIXTEEN = "common";
    /// <summary>
    /// Each step text starts with " in ", so appending it to a failure word names the step: "Error"
    /// + TWENTYFOUR gives "Error in creating a folder".
    /// </summary>
    public const string TWENTYONE = " in reading Cc", TWENTYTWO = " in reading the subject", TWENTYFOUR = " in creating a folder", TWENTYFIVE = " in reading folders";
    public const string TWENTYSIX = " in creating an Exchange folder", TWENTYSEVEN = " in splitting a folder path", TWENTYEIGHT = " in splitting a directory";
    public const string TWENTYNINE = " in creating the PST file", TWENTY_FOUR = " in creating a message", TWENTY_FIVE = " in adding an attachment";
    public const string TWENTY_SIX = " in reading events", TWENTY_SEVEN = " in reading calendars", TWENTY_EIGHT = " in reading the next events";
    public const string TWENTY_NINE = " in reading attachments", THIRTY_ONE = " in reading the next attachments", THIRTY_TWO = " in reading an attachment";
    public const string THIRTY_THREE = " in deleting an attachment", THIRTY_FOUR = " Attachment list is empty.", THIRTY_FIVE = " in saving an attachment";
    public const string THIRTY_SIX = " in copying a message", THIRTY_SEVEN = " in creating a PST folder", THIRTY_EIGHT = " in creating a folder";
    public const string TWO_TWO = " in reading contacts", TWO_FOUR = " Token refreshed.", TWO_FIVE = " in reading the next contacts";
    public const string HEADER_SIX = " in setting To", HEADER_SEVEN = " in setting Cc", HEADER_EIGHT = " in setting Bcc", HEADER_NINE = " in setting the subject", HEADER_TEN = " in setting the body";
    public const string JFOURFIVE = " in saving the DOC file", JFIVEZERO = " in naming the DOC file";
    public const string errFlag3 = " in reading the body", errFlag4 = " in saving the DOCX file", errFlag5 = " in checking the attachment size";
    public const string errFlag6 = " in checking the attachment name", errFlag7 = " in saving an attachment";
    public const string Thirty1 = " in reading the date", Thirty2 = " in reading From", Thirty3 = " in reading To", Thirty4 = " in reading Cc";
    public const string Thirty13 = " in reading Bcc", Thirty14 = " in reading the subject";

    // Window: titles of the sources (sidebar) and of the destinations (Tab2Combo).
    public const string SMI = "IMAP Server", MI = "IMAP Server", MG = "Gmail", SG = "G Suite", FO = "Office 365", FOS = "Office 365";
    public const string UO = "Outlook", MH = "Hotmail", ER = "Rediffmail", AY = "Yahoo", NINETEEN = "Exchange Server", TWENTY = "Hosted Exchange Server";
    public const string SP = "Outlook(.pst)", BM = "MBOX", SC = "CSV", BT = "Thunderbird", MLO = "OLM", TENTWOTHREE = "DOCX", TENTWOTWO = "PDF";
    public const string TENEIGHTEEN = "DropBox", TENSEVENTEEN = "google drive", TENTWOFOUR = "Delete Attachments", TENTWOFIVE = "Extract Email Addresses";
    public const string TENTWENTY = "Sign in to", TENTWOONE = "Email Address", TENTWOSIX = "Online Archive", TENTWOSEVEN = "Top of Information Store";
    public const string NINEEIGHT = "Archive/", EIGHT = "archivemsgfolderroot";
    /// <summary>
    /// TENTHIRTY is a complete EWS endpoint, while TWOONE is only its path, to be appended to a
    /// server host name.
    /// </summary>
    public const string TENTHIRTY = "https://outlook.office365.com/EWS/Exchange.asmx", TWOONE = "/EWS/Exchange.asmx";
    // Window: report columns, statuses and log lines.
    public const string TWOSIXONE = "Converted Counts", TWOSEVENONE = "Failed Counts", THREETWO = "Processed Counts", THREETHREE = "Att Removed", FOURONE = "Email Extracted";
    public const string FOURTWO = "In progress", SEVENFIVE = "Completed", SEVENEIGHT = "Stopped", SEVENNINE = "Failed";
    /// <summary>
    /// These end with a space so a value can follow: FOURFIVE + 12 + FOURSIX + "Inbox" gives
    /// "Failed at index 12 in folder Inbox".
    /// </summary>
    public const string SEVENTHREE = "Total messages: ", SEVENFOUR = "Message no: ", FOURFIVE = "Failed at index ", FOURSIX = " in folder ";
    public const string FOUREIGHT = "Folder: ", FOURNINE = "Folder is empty.", FIFTY = "Converted: 0", FIVEONE = "Failed: 0";
    public const string EIGHTNINE = "Folder could not be created.", NINETY = "Skipped.", EIGHTY = "Messages: ";
    /// <summary>
    /// Each label ends in ": ", so EIGHTTWO + 12 gives "Converted: 12". FIFTY and FIVEONE hold the
    /// same kind of label with a zero already filled in.
    /// </summary>
    public const string EIGHTONE = "Processed: ", EIGHTTWO = "Converted: ", EIGHTTHREE = "Failed: ", EIGHTFOUR = "Folder: ", EIGHTFIVE = "Total: ";
    public const string EIGHTSIX = "Total failed: ", EIGHTSEVEN = "Total not converted: ";
    public const string TENNINETEEN = "Feb", TENTHREETHREE = "Bytes", TENTHREEFOUR = "KB", TENTHREEFIVE = "MB", NINEONE = "None";
    /// <summary>
    /// Numbers fills both arrays when the type initializes: sDateDll gets the 31 strings "1" to
    /// "31" and sYearDll the 41 strings "2000" to "2040". readonly fixes only the array reference,
    /// so any caller can still overwrite an element.
    /// </summary>
    public static readonly string[] sDateDll = Numbers(1, 31), sYearDll = Numbers(2000, 2040);
    /// <summary>
    /// Index 0 is "Jan", so month number m maps to sMonthDll[m - 1]; 12 maps to "Dec".
    /// </summary>
    public static readonly string[] sMonthDll = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
    public static readonly string[] LanDL = { "EN", "PT", "DE", "FR", "ES", "NL", "EL", "SV" };
    /// <summary>
    /// Holds 58 characters: the 26 upper-case letters, 31 punctuation marks and a final space.
    /// There are no lower-case letters, no digits and no full stop.
    /// </summary>
    public static readonly char[] chArrDll = "ABCDEFGHIJKLMNOPQRSTUVWXYZ!\"#$%&'()*+,-/:;<=>?@[\\]^_`{|}~ ".ToCharArray();
    // Window: alerts, tool tips and product names.
    public const string SEVENONE = "Invalid Size", SEVENTY = "Attachment Filter", SIXNINE = "Please enter a valid attachment size.";
    public const string SIXEIGHT = "Please select at least one attachment type.";
    public const string TENFOURTEEN = "Sign-in to the cloud service failed. Please try again.", TENFIFTEEN = "Please choose a Google Drive profile.", TENSIXTEEN = "No Profile Selected";
    public const string TENTHREEEIGHT = "Invalid activation key.", TENTHREENINE = "Please enter the activation key.";
    public const string TENTHREETEN = "Please enter your e-mail address.", TENTHREESIX = "Thank you. The product is activated.", TENTHREESEVEN = "Activation Successful";
    public const string To_HELP = "Only messages sent to these addresses.", From_HELP = "Only messages from these addresses.";
    public const string Cc_HELP = "Only messages copied to these addresses.", Bcc_HELP = "Only messages blind-copied to these addresses.";
    public const string Size_HELP = "Only messages smaller than this size.", Sub_HELP = "Only messages whose subject contains this text.";
    public const string Body_HELP = "Only messages whose body contains this text.", Att_HELP = "Attachment extensions, separated by commas, e.g. zip,exe";
    public const string TAB2_AUTH_HELP_TEXT = "Choose a saved Google Drive profile or sign in with a new one.";
    public const string TAB3_TB_HELP_TEXT = "No Thunderbird profile was found. Please choose the destination folder.";
    public const string STANDARD_PRODUCTNAME = "MacMBoxExport Standard", PRO_PRODUCTNAME = "MacMBoxExport Pro", PRODUCTNAMEDEMO = "MacMBoxExport (Demo)";
    public const string PRODUCTNAMEFORIMAGE1 = "MacMBoxExport";
    // Window: help pages (the product's own are local pages beside the app; providers' are their public help).
    public const string HELPURL = "help/index.html", SUPPORTURL = "help/support.html", BUYURL = "help/buy.html";
    public const string ADMIN_HELP = "help/admin.html", ADMIN_CSV_HELP = "help/admin-csv.html";
    public const string IMAPHELPURL = "help/imap.html", IMAPHELPURL_NEW = "help/app-password.html";
    public const string GMAIL_HELP_LINK = "https://support.google.com/mail/answer/7126229", YAHOO_HELP_LINK = "https://help.yahoo.com/kb/SLN4075.html";
    public const string AOL_HELP_LINK = "https://help.aol.com/articles/how-do-i-use-other-email-applications-to-send-and-receive-my-aol-mail";
    public const string GMX_HELP_LINK = "https://support.gmx.com/pop-imap/imap/index.html", YANDEX_HELP_LINK = "https://yandex.com/support/mail/mail-clients/others.html";
    public const string PROTON_HELP_LINK = "https://proton.me/support/protonmail-bridge-install";
    // Sign-in: the stand-in sign-in accepts these placeholders; no secret is kept here.
    public const string CLIENT_ID = "00000000-0000-0000-0000-000000000000", FOSTR = CLIENT_ID, DC = CLIENT_ID, DT = "common", TC = "";
    /// <summary>
    /// Mail.ReadWrite and Mail.Send are Microsoft Graph permission names: the first for reading and
    /// writing mail, the second for sending it.
    /// </summary>
    public const string RED_URI = "http://localhost", RED_EXT = "common", MAIL_RD_WR = "Mail.ReadWrite", MAIL_SND = "Mail.Send";

    // ---- Providers: titles (as the source list shows them), IMAP hosts, address domains ----
    public const string IMAP_PORT = "993", IMAP_PORT_EARTHLINK = "143", IMAP_PORT_PROTON = "1143", PROTON_HOST = "127.0.0.1";
    public const string ONEAND1_HS = "1&1 Mail", ONE26_HS = "126", ONE63_HS = "163", ARCOR_HS = "Arcor", BOL_HS = "BOL", KPN_HS = "KPN Mail";
    public const string LIBERO_HS = "Libero Mail", LYCOS_HS = "Lycos Mail", MWEB_HS = "MWEB WebMail", NAVER_HS = "NAVER", o2_MAILTELEFONICADE = "O2PL";
    public const string QQCOM_HS = "QQ.com", REDIFF_HS = "Rediffmail", SAPO_HS = "Sapo", SKY_HS = "Sky Mail", SWISSCOM_HS = "Swisscom Bluewin";
    public const string VAOL_HS = "Verizon Mail (AOL Users)", VYAHOO_HS = "Verizon Mail (Yahoo Users", YAHOO_HS = "Yahoo Mail", YANDEX_HS = "Yandex";
    public const string YEAH_HS = "Yeah", ZOHO_HS = "Zoho Mail";
    public const string ONEAND1_HOST = "imap.1and1.com", ONEAND1_ID = "@1and1.com", ONE26_HOST = "imap.126.com", ONE26_ID = "@126.com";
    public const string ONE63_HOST = "imap.163.com", ONE63_ID = "@163.com", AIM_HOST = "imap.aim.com", AIM_ID = "@aim.com";
    public const string AMAZON_HOST = "imap.mail.us-east-1.awsapps.com", AOL_HOST = "imap.aol.com", AOL_ID = "@aol.com";
    public const string ARCOR_HOST = "imap.arcor.de", ARCOR_ID = "@arcor.de", ARUBA_HOST = "imaps.aruba.it", ARUBA_ID = "@aruba.it";
    public const string ATNT_HOST = "imap.mail.att.net", ATNT_ID = "@att.net", BOL_HOST = "imap.bol.com.br", BOL_ID = "@bol.com.br";
    public const string BTMAIL_HOST = "mail.btinternet.com", BTMAIL_ID = "@btinternet.com", BTOPENWORLDMAIL_HOST = "mail.btopenworld.com", BTOPENWORLDMAIL_ID = "@btopenworld.com";
    public const string CENTURY_HOST = "mail.centurylink.net", CENTURY_ID = "@centurylink.net", CHARTER_HOST = "mobile.charter.net", CHARTER_ID = "@charter.net";
    public const string COMCAST_HOST = "imap.comcast.net", COMCAST_ID = "@comcast.net", COX_HOST = "imap.cox.net", COX_ID = "@cox.net";
    public const string EARTHLINK_HOST = "imap.earthlink.net", FASTMAIL_HOST = "imap.fastmail.com", FASTMAIL_ID = "@fastmail.com";
    public const string FAST_WEBNET_HOST = "imap.fastwebnet.it", FAST_WEBNET_ID = "@fastwebnet.it", GMAIL_HOST = "imap.gmail.com", GMAIL_ID = "@gmail.com";
    public const string GMX_HOST = "imap.gmx.com", GMX_ID = "@gmx.com", GODADDY_HOST = "imap.secureserver.net", HOTMAIL_ID = "@hotmail.com";
    public const string IBMV_HOST = "imap.notes.na.collabserv.com", ICLOUD_HOST = "imap.mail.me.com", ICLOUD_ID = "@icloud.com";
    public const string KPN_HOST = "imap.kpnmail.nl", KPN_ID = "@kpnmail.nl", LIBERO_HOST = "imapmail.libero.it", LIBERO_ID = "@libero.it";
    public const string LYCOS_HOST = "imap.mail.lycos.com", LYCOS_ID = "@lycos.com", MAIL2WORLD_HOST = "imap.mail2world.com", MAIL2WORLD_ID = "@mail2world.com";
    public const string MAILRU_HOST = "imap.mail.ru", MAILRU_ID = "@mail.ru", MWEB_HOST = "imap.mweb.co.za", MWEB_ID = "@mweb.co.za";
    public const string NAMECHEAP_HOST = "mail.privateemail.com", NAVER_HOST = "imap.naver.com", NAVER_ID = "@naver.com";
    public const string O2PL_HOST = "poczta.o2.pl", O2PL_ID = "@o2.pl", OUTLOOK_HOST = "outlook.office365.com", OUTLOOK_ID = "@outlook.com", PROTON_ID = "@proton.me";
    public const string QQCOM_HOST = "imap.qq.com", QQCOM_ID = "@qq.com", RACKSPACE_HOST = "secure.emailsrvr.com", RACKSPACE_ID = "@rackspace.com";
    public const string REDIFF_HOST = "imap.rediffmail.com", REDIFF_ID = "@rediffmail.com", SAPO_HOST = "imap.sapo.pt", SAPO_ID = "@sapo.pt";
    public const string SHAW_HOST = "imap.shaw.ca", SHAW_ID = "@shaw.ca", SKY_HOST = "imap.tools.sky.com", SKY_ID = "@sky.com";
    public const string STOFA_HOST = "mail.stofanet.dk", STOFA_ID = "@stofanet.dk", SWISSCOM_HOST = "imaps.bluewin.ch", SWISSCOM_ID = "@bluewin.ch";
    public const string TALK21_HOST = "mail.btinternet.com", TALK21_ID = "@talk21.com", TELENET_HOST = "imap.telenet.be", TELENET_ID = "@telenet.be";
    public const string TELSTRA_HOST = "imap.telstra.com", TELSTRA_ID = "@bigpond.com", TELUS_HOST = "imap.telus.net", TELUS_ID = "@telus.net";
    public const string TISCALI_HOST = "imap.tiscali.it", TISCALI_ID = "@tiscali.it", T_ONLINE_HOST = "secureimap.t-online.de", T_ONLINE_ID = "@t-online.de";
    /// <summary>
    /// VAOL_ID and VYAHOO_ID are the same domain, so an address's domain alone cannot choose
    /// between these two providers. VAOL_HOST equals AOL_HOST, and VYAHOO_HOST equals YAHOO_HOST.
    /// </summary>
    public const string VAOL_HOST = "imap.aol.com", VAOL_ID = "@verizon.net", VYAHOO_HOST = "imap.mail.yahoo.com", VYAHOO_ID = "@verizon.net";
    public const string VIDEOTRON_HOST = "imap.videotron.ca", VIDEOTRON_ID = "@videotron.ca", VIRGIN_HOST = "imap.virginmedia.com", VIRGIN_ID = "@virginmedia.com";
    public const string WANADOO_HOST = "imap.orange.fr", WANADOO_ID = "@wanadoo.fr", WEB_DE_HOST = "imap.web.de", WEB_DE_ID = "@web.de";
    public const string WINDSTREAM_HOST = "imap.windstream.net", WINDSTREAM_ID = "@windstream.net", YAHOO_HOST = "imap.mail.yahoo.com", YAHOO_ID = "@yahoo.com";
    public const string YANDEX_HOST = "imap.yandex.com", YANDEX_ID = "@yandex.com", YEAH_HOST = "imap.yeah.net", YEAH_ID = "@yeah.net";
    public const string ZOHO_HOST = "imap.zoho.com", ZOHO_ID = "@zoho.com";

    /// <summary>
    /// Returns the whole numbers from 'from' to 'to', both included, as decimal strings.
    /// </summary>
    static string[] Numbers(int from, int to)
    {
        // The count is to - from + 1. So Numbers(5, 4) gives an empty array, and a 'to' below from
        // - 1 makes the size negative, which throws OverflowException.
        var a = new string[to - from + 1];
        // Element i holds from + i: for Numbers(2000, 2040), a[0] is "2000" and a[40] is "2040".
        for (int i = 0; i < a.Length; i++) a[i] = (from + i).ToString();
        return a;
    }
}

// The engine files that use the numbered names as numbers (return codes, counters, page sizes)
// reach them through this class (using ConstantsDll = EngineConstantsDll;).
public class EngineConstantsDll : ConstantsDll
{
    /// <summary>
    /// Protected like the base constructor, so no instances are made; engine files only name the
    /// type through their using alias.
    /// </summary>
    protected EngineConstantsDll() { }
    /// <summary>
    /// new hides the base member of the same name at compile time. So SUCCESS is 0 here but 1
    /// through ConstantsDll, and ONE, the string "MacMBoxExport_" in the base, is the int 1 here.
    /// </summary>
    public new const int SUCCESS = 0, ONE = 1, TWO = 4, THREE = 7, FOUR = 1, FIVE = 1, SIX = 2, TWENTY = 20, SIXTY = 60;
    /// <summary>
    /// These redeclare base step texts such as THIRTY_FOUR as the ints 0 or 1, so an engine file
    /// that writes THIRTY_FOUR gets a number, not the log text.
    /// </summary>
    public new const int TWENTY_SIX = 0, TWENTY_SEVEN = 1, TWENTY_EIGHT = 0, TWENTY_NINE = 1, THIRTY = 0, THIRTY_TWO = 1;
    public new const int THIRTY_THREE = 0, THIRTY_FOUR = 0, THIRTY_FIVE = 1, THIRTY_SIX = 0, THIRTY_SEVEN = 1, THIRTY_EIGHT = 0;
}
