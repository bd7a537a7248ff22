/*
 * Exports the selected folders of an Exchange mailbox reached over EWS to the destination picked
 * by iExportType. The source is signed in again first. A run-wide target is then prepared: a new
 * PST file, a Thunderbird profile directory, a parent IMAP folder or an EWS parent path. The
 * folders in Constants.exporter.inputListFin are then walked in order. For each folder the path is
 * resolved one level at a time and every page of the listing is read into memory. Each item then
 * goes to ExportEWSItem for contacts and appointments, to ExportEWSMessage (and ExportPdf for type
 * 12) for messages, or to the attachment-removal and address-extraction steps. Counting and
 * progress go through the shared helpers StartFolder, CountItem, ProgressItem and EndFolder, and
 * the helpers here read iForIndex when called to pick the current folder's slot in the exporter's
 * lists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;

using Aspose.Email;
using Aspose.Email.Clients.Exchange;
using Aspose.Email.Clients.Exchange.WebService;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using MailBee.ImapMail;

using iText.Kernel.Pdf;
using iText.Html2pdf;
using iText.Kernel.Pdf.Filespec;

using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Background-worker body for an Office 365, Exchange Server or Hosted Exchange (EWS)
        /// source, to every destination the start button sends there: the file formats (0-12), an
        /// IMAP account (13-15, 18, 19, signed in before as objMailBeeDest), another EWS mailbox
        /// (16, 22, 26, signed in before as Client), Dropbox and Google Drive (20, 21), deleting
        /// attachments in the source mailbox (24) and extracting addresses (25). The folder steps
        /// are those of bkThreadTab4Next_DoWork; per-folder counters live in lists indexed by
        /// iForIndex. Screen changes go through BeginInvokeOnMainThread.
        /// </summary>
        private void bkThreadTab4Next_DoWorkSourceOffice365(object sender, DoWorkEventArgs eArgs)
        {
            BeginRun(true);
            // The whole run sits in this outer try: an uncaught exception anywhere below skips
            // EndRun, and the final catch logs it and queues the completion handling, the start
            // button and the close button on the main thread.
            try
            {
                // The run stamp strNow is taken once from the current culture's list of date-time
                // formats and reused for the PST name, the Thunderbird directory, the IMAP and EWS
                // parent folders and the Dropbox root, so all targets of one run carry the same
                // stamp.
                string[] arrayDateTime = DateTime.Now.GetDateTimeFormats();
                string strNow = arrayDateTime[16];

                // The source is signed in again with the details kept by the login (Tab1E_Login),
                // as bkThreadTab4Next_DoWorkSourceOffice365TO does.
                IEWSClient ewsClientSource = null;
                try
                {
                    // Sources NINETEEN and TWENTY sign in with the Exchange URI, user name,
                    // password and domain; for the others, stored credentials are used when
                    // present, and the Office 365 address and password pair otherwise.
                    if (selectedSource == ConstantsDll.NINETEEN || selectedSource == ConstantsDll.TWENTY)
                    {
                        ewsClientSource = EWSClient.GetEWSClient(strExchangeURIName, strMailUserName, Tab1SourcePass, strExchangeDomainName);
                    }
                    else if (credentialsSource != null)
                    {
                        ewsClientSource = EWSClient.GetEWSClient(strOffice365URINameSource, credentialsSource);
                    }
                    else
                    {
                        ewsClientSource = EWSClient.GetEWSClient(strOffice365URIName, Tab1SourceEmail, Tab1SourcePass);
                    }
                    // A failure in sign-in or in this call reaches the catch below, which shows
                    // the connection alert, ends the run as failed and returns before any
                    // destination is touched.
                    mailboxInfoSource = ewsClientSource.GetMailboxInfo();
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.002");
                    Connection1AlertResponse = 0;
                    this.BeginInvokeOnMainThread(() =>
                    {
                        Connection1Alert1();
                    });
                    this.BeginInvokeOnMainThread(() =>
                    {
                        OnExportCompleteInCaseOfError();
                    });
                    return;
                }

                // PST (type 0): one PST file per run. Every folder starts again from its root.
                PersonalStorage Write = null;
                FolderInfo folderInfo_ReadTemp = null;
                if (iExportType == 0)
                {
                    // The stamp can hold the culture's date separator "/", which may not stand in
                    // a file name.
                    string strPSTName = ToFileNamePart(strNow);
                    string strPSTFilePath = DFP + ConstantsDll.TEN + strPSTName + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.ELEVEN;
                    // Example: when the base PST name already exists, the loop tries the name with
                    // ConstantsDll.NINE and 1, then 2, and so on, and stops at the first name with
                    // no file.
                    int i = 1;
                    while (File.Exists(strPSTFilePath))
                    {
                        strPSTFilePath = DFP + ConstantsDll.TEN + strPSTName + ConstantsDll.NINE + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + i.ToString() + ConstantsDll.ELEVEN;
                        i++;
                    }
                    // CreatePstStore fills Write and the shared field folderInfo_Write through its
                    // ref arguments; a null folder afterwards means no store was made, so the run
                    // ends as failed before any folder is read.
                    Constants.exporter.CreatePstStore(ref Write, strPSTFilePath, ref folderInfo_Write, strNow);
                    if (folderInfo_Write == null)
                    {
                        this.BeginInvokeOnMainThread(() =>
                        {
                            OnExportCompleteInCaseOfError();
                        });
                        return;
                    }
                    folderInfo_ReadTemp = folderInfo_Write;
                }

                // Thunderbird (type 8): the run goes into the local profile when one is found, or
                // into DFP.
                if (iExportType == 8)
                {
                    string strThunderBirdPath = Constants.exporter.FindThunderbirdPath();
                    // A result equal to ConstantsDll.TWOTHREE and an empty path are both treated
                    // as no profile found.
                    if (strThunderBirdPath == ConstantsDll.TWOTHREE || strThunderBirdPath.Length <= 0)
                    {
                        strThunderBirdPath = DFP;
                    }
                    try
                    {
                        TBPP = strThunderBirdPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow + ConstantsDll.FOURTEEN;
                        Directory.CreateDirectory(TBPP);
                        // The run root's own (empty) mbox file sits beside its .sbd directory.
                        File.Create(strThunderBirdPath + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow).Close();
                        // From here DFP points into the new directory, so every later per-folder
                        // path of this run is built under it; if creation throws, the catch only
                        // logs, and DFP keeps its earlier value.
                        strDestFilePathForDisplay = TBPP;
                        DFP = TBPP;
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.003");
                    }
                }

                // IMAP destinations: without the default-folder option every folder goes under one
                // new parent folder named from the product and the time.
                bool bIMAPDest = IsImapDestType();
                bool bEWSDest = iExportType == 16 || iExportType == 22 || iExportType == 26;
                if (bIMAPDest && !bDF)
                {
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                    try
                    {
                        // CreateIMAPFolderMailBee may change DFP through its ref argument; a
                        // return of 1 leads to a second attempt with ConstantsDll.TWO placed in
                        // front of the name.
                        if (Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind) == 1)
                        {
                            DFP = ConstantsDll.TWO + DFP;
                            Constants.exporter.CreateIMAPFolderMailBee(ref DFP, objMailBeeDest, ind);
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.004");
                    }
                }

                // EWS destinations: the folders are made under the primary mailbox root, or under
                // the archive root, as bkThreadTab4Next_DoWorkOffice365 does.
                IEWSClient ews = Client;
                string necessaryPath = string.Empty;
                if (bEWSDest)
                {
                    DFP = ConstantsDll.PRODUCTROOTDIR + ConstantsDll.NINE + strNow;
                    // necessaryPath is the parent under which MakeEWSDestFolder creates each
                    // folder: the destination's primary root URI when bPMailBox is set, or
                    // ConstantsDll.EIGHT, which also serves below as the source archive root.
                    necessaryPath = bPMailBox ? mailboxInfo.RootUri : ConstantsDll.EIGHT;
                }

                this.BeginInvokeOnMainThread(() =>
                {
                    DisableStartBackupButton();
                });
                // The run root is kept, since type 25 writes its per-folder CSV files under it.
                string strTempDFP = DFP;
                // These static fields are set once, before the folder loop, so every folder of the
                // run sees the same run path and stamp.
                ConstantsDll.PathForDropBox = DFP;
                ConstantsDll.RootPathForDropBox = strNow;

                foreach (string strFNIN in Constants.exporter.inputListFin)
                {
                    // nCount is passed by reference to CountDeleted and ExtractAddresses and then
                    // given to EndFolder; iUIDCount is the 1-based position of each listed item,
                    // the number recorded in FailedList.
                    int nCount = 0;
                    int iUIDCount = 0;

                    // The stop flag and trial limit are checked before each folder and again
                    // before each item, so a stop takes effect at the next item rather than at the
                    // end of the folder.
                    if (StopFlag || TrialLimitReached())
                    {
                        break;
                    }

                    // In admin mode each folder can belong to another user, whose mailbox is
                    // impersonated; the user's address becomes the first level of the
                    // destination, so two users' folders of one name stay apart.
                    string strDestName = strFNIN;
                    if (selectedSource == ConstantsDll.FO && bIAmAdminFlagS == true)
                    {
                        // Impersonation changes the identity of later calls on this same client,
                        // and mailboxInfoSource is read again for that user, so the RootUri used
                        // below points into the impersonated mailbox.
                        ewsClientSource.ImpersonateUser(ItemChoice.SmtpAddress, Constants.exporter.inputListAEmail[iForIndex]);
                        mailboxInfoSource = ewsClientSource.GetMailboxInfo(Constants.exporter.inputListAEmail[iForIndex]);
                        strDestName = Constants.exporter.inputListAEmail[iForIndex] + ConstantsDll.TEN + strFNIN;
                    }
                    // A false return skips the folder with no set-up and no counting.
                    if (!StartFolder(strFNIN, strDestName))
                    {
                        continue;
                    }

                    // Per-folder set-up of the destination: a folder in the EWS destination, or the
                    // set-up of bkThreadTab4Next_DoWork, for an IMAP destination with the path in
                    // the destination's delimiter.
                    folderInfo_Write = folderInfo_ReadTemp;
                    ExchangeFolderInfo rFolder = new ExchangeFolderInfo();
                    bool bReady;
                    if (bEWSDest)
                    {
                        bReady = MakeEWSDestFolder(ref ews, strDestName, necessaryPath, ref rFolder);
                    }
                    else
                    {
                        // Only the IMAP case rewrites the separator ConstantsDll.TEN to the
                        // destination's delimiter; file destinations get strDestName as it is.
                        bReady = PrepareFolderTarget(bIMAPDest ? strDestName.Replace(ConstantsDll.TEN, Constants.exporter.MailBeeDelimeterDest) : strDestName);
                    }
                    if (!bReady)
                    {
                        // A folder whose target cannot be prepared is marked failed and none of
                        // its items are read.
                        FailFolder();
                        continue;
                    }
                    BeginFolder();

                    // The display path is resolved one level at a time from the mailbox root, or
                    // from the archive root for archive folders. The whole listing is read before
                    // any item is handled, so replacing messages (type 24) cannot move the pages.
                    // Archive folders are listed as ConstantsDll.NINEEIGHT + path.
                    string strMailboxUri = mailboxInfoSource.RootUri;
                    string strSourcePath = strFNIN;
                    // Example: an archive folder listed as ConstantsDll.NINEEIGHT + "Inbox/Old"
                    // loses that prefix, and "Inbox" is then looked up under ConstantsDll.EIGHT
                    // rather than under the mailbox root.
                    if (Constants.exporter.inputListFinArchFlag[iForIndex] == 1)
                    {
                        strMailboxUri = ConstantsDll.EIGHT;
                        if (strSourcePath.StartsWith(ConstantsDll.NINEEIGHT))
                        {
                            strSourcePath = strSourcePath.Substring(ConstantsDll.NINEEIGHT.Length);
                        }
                    }
                    List<ExchangeMessageInfo> listItems = new List<ExchangeMessageInfo>();
                    try
                    {
                        // Example: "Inbox/Projects" looks up Inbox under the root, then Projects
                        // under Inbox's URI; a missing level throws, the catch logs it and sets
                        // iFlag1 to 2, and the folder goes on with listItems empty, or partial if
                        // a later page failed.
                        foreach (string strLevel in strSourcePath.Split('/'))
                        {
                            ExchangeFolderInfo subFolderInfo;
                            if (ewsClientSource.FolderExists(strMailboxUri, strLevel, out subFolderInfo) == false)
                            {
                                throw new DirectoryNotFoundException(strFNIN);
                            }
                            strMailboxUri = subFolderInfo.Uri;
                        }
                        // Pages of 30 items are requested; NextPage carries the position, and
                        // either a null page or a null NextPage ends the listing.
                        ExchangeMessagePageInfo exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, 30);
                        while (exchangeMessagePageInfo != null)
                        {
                            listItems.AddRange(exchangeMessagePageInfo.Items);
                            if (exchangeMessagePageInfo.NextPage == null)
                            {
                                break;
                            }
                            exchangeMessagePageInfo = ewsClientSource.ListMessagesByPage(strMailboxUri, exchangeMessagePageInfo.NextPage);
                        }
                    }
                    catch (Exception e)
                    {
                        var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                        LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.006");
                        iFlag1 = 2;
                    }

                    foreach (ExchangeMessageInfo emailInfoObj in listItems)
                    {
                        if (StopFlag || TrialLimitReached())
                        {
                            break;
                        }
                        // The position is counted before the type checks, so a task that is passed
                        // over still uses up a position number.
                        iUIDCount++;
                        // Tasks are passed over; contacts and calendar items have their own step.
                        if (emailInfoObj.MessageInfoType == MessageInfoType.TaskMessage)
                        {
                            continue;
                        }
                        // Contacts and appointments go to ExportEWSItem before the T3C1 filter
                        // below, and that method counts them itself.
                        if (emailInfoObj.MessageInfoType == MessageInfoType.ContactMessage || emailInfoObj.MessageInfoType == MessageInfoType.AppointmentMessage)
                        {
                            ExportEWSItem(ewsClientSource, emailInfoObj, bEWSDest);
                            continue;
                        }

                        Aspose.Email.MailMessage message = null;
                        try
                        {
                            message = ewsClientSource.FetchMessage(emailInfoObj.UniqueUri);
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.007");
                            LogDll.WriteErrorLog(ConstantsDll.FOURFIVE + iUIDCount.ToString() + ConstantsDll.FOURSIX + strFNIN);
                        }
                        // A message that could not be fetched is recorded by its position in
                        // FailedList and counted as failed; EndFolder receives the list at the end
                        // of the folder.
                        if (message == null)
                        {
                            FailedList.Add(iUIDCount);
                            CountItem(iForIndex, false);
                            continue;
                        }
                        // When T3C1 is set, CheckMessageSave tests the message against the option
                        // values passed here; a rejected message is neither counted nor given a
                        // ProgressItem call.
                        if (T3C1 == true && Constants.exporter.CheckMessageSave(message, T3C11, nsDate1, nsDate2, T3C12, strFromCtrl, T3C13, T3C14, T3C15, T3C16, T3C17, T3C18, strSubCtrl, dTab3Check1SizeCheckDouble, iTab3Check1SizeCheckType) == false)
                        {
                            continue;
                        }
                        try
                        {
                            if (iExportType == 24)
                            {
                                // The stripped message replaces the original in its folder,
                                // keeping its read state.
                                int iDeleted = TakeOutAttachments(message, iForIndex);
                                // The mailbox is changed only when at least one attachment was
                                // removed: the stripped copy is appended, given the original's
                                // read state, and only then is the original deleted permanently,
                                // so a failure before the delete leaves the original in the
                                // folder.
                                if (iDeleted > 0)
                                {
                                    string strNewUri = ewsClientSource.AppendMessage(strMailboxUri, message);
                                    ewsClientSource.SetReadFlag(strNewUri, emailInfoObj.IsRead);
                                    ewsClientSource.DeleteItem(emailInfoObj.UniqueUri, DeletionOptions.DeletePermanently);
                                    CountDeleted(iForIndex, iDeleted, ref nCount);
                                }
                            }
                            else if (iExportType == 25)
                            {
                                ExtractAddresses(message, iForIndex, strTempDFP, ref nCount);
                            }
                            else
                            {
                                ExportEWSMessage(emailInfoObj, message, rFolder, iUIDCount);
                            }
                        }
                        catch (Exception e)
                        {
                            var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                            LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.008");
                            // An export failure counts the message as failed but does not add it
                            // to FailedList, which holds fetch failures only.
                            CountItem(iForIndex, false);
                        }
                        // For the cloud types no per-message progress is reported here; the
                        // folder's upload is completed after the loop by FinishCloudUpload.
                        if (iExportType != 20 && iExportType != 21)
                        {
                            ProgressItem(iForIndex, iUIDCount);
                        }
                    }

                    if (iExportType == 20 || iExportType == 21)
                    {
                        FinishCloudUpload();
                    }
                    EndFolder(iUIDCount, FailedList, nCount);
                }

                try
                {
                    // The source client is disposed only after every folder is done, and the IMAP
                    // destination connection with it; the EWS destination Client is not disposed
                    // here.
                    ewsClientSource.Dispose();
                    if (bIMAPDest && objMailBeeDest != null)
                    {
                        objMailBeeDest.Dispose();
                    }
                }
                catch (Exception e)
                {
                    var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                    LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.009");
                }
                // EndRun is reached only when the loop finishes without an uncaught exception;
                // otherwise the outer catch does the closing screen steps.
                EndRun();
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.010");
                this.BeginInvokeOnMainThread(() =>
                {
                    MainThreadCompleteProc();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    EnableStartBackupButton();
                });
                this.BeginInvokeOnMainThread(() =>
                {
                    ShowXButton();
                });
            }
        }

        /// <summary>
        /// A contact or calendar item of the folder, fetched as
        /// bkThreadTab4Next_DoWorkSourceOffice365TO fetches it. The file formats (0-12) write it
        /// as bkThreadTab4Next_DoWorkSO writes Graph contacts and events: into the folder's PST
        /// folder, as a CSV line under the contact or calendar header, or as a .vcf / .ics file
        /// named from the display name or subject. An EWS destination (16, 22, 26) receives the
        /// calendar items; the other destinations pass both over.
        /// </summary>
        private void ExportEWSItem(IEWSClient ewsClientSource, ExchangeMessageInfo emailInfoObj, bool bEWSDest)
        {
            // The folder slot is copied from iForIndex on entry, so every counter and list access
            // below uses the same slot.
            int index = iForIndex;
            bool bContact = emailInfoObj.MessageInfoType == MessageInfoType.ContactMessage;
            // Example: type 16 with an appointment passes and is created in the destination; type
            // 16 with a contact, or type 13 with either kind, returns without counting the item.
            if (iExportType > 12 && (bContact || !bEWSDest))
            {
                return;
            }
            try
            {
                MapiMessageItemBase item;
                // strCsvLine is filled only for CSV (type 7); save is bound to the item's own Save
                // method now and called once a free file name is known.
                string strCsvHead, strCsvLine = string.Empty, strName, strExt;
                Action<string> save;
                if (bContact)
                {
                    MapiContact mapiCon = (MapiContact)ewsClientSource.GetContact(emailInfoObj.UniqueUri);
                    if (iExportType == 7)
                    {
                        strCsvLine = Constants.exporter.GetCSVString(mapiCon);
                    }
                    item = mapiCon;
                    strCsvHead = Constants.exporter.strContentsConDll;
                    strName = mapiCon.NameInfo.DisplayName;
                    strExt = ".vcf";
                    save = mapiCon.Save;
                }
                else
                {
                    Aspose.Email.Calendar.Appointment app1 = ewsClientSource.FetchAppointment(emailInfoObj.UniqueUri);
                    if (bEWSDest)
                    {
                        // The appointment is counted as exported once CreateEWSAppointment
                        // returns; an exception from it goes to the catch and counts it as failed
                        // instead.
                        CreateEWSAppointment(app1);
                        CountItem(index, true);
                        return;
                    }
                    // The appointment is wrapped in a mail message as an alternate view and
                    // converted to a MAPI calendar item.
                    MailMessage msg = new MailMessage();
                    msg.AddAlternateView(app1.RequestApointment());
                    MapiCalendar mapiCal = (MapiCalendar)MapiMessage.FromMailMessage(msg, MapiConversionOptions.UnicodeFormat).ToMapiMessageItem();
                    if (iExportType == 7)
                    {
                        strCsvLine = Constants.exporter.GetCalendarCSVString(mapiCal);
                    }
                    item = mapiCal;
                    strCsvHead = Constants.exporter.strContentsCalDll;
                    strName = mapiCal.Subject;
                    strExt = ".ics";
                    save = mapiCal.Save;
                }
                // PST adds the item to this folder's PST folder; CSV writes the contact or
                // calendar header only when the folder's file is new, then a ConstantsDll.FOUR
                // separator and the line.
                if (iExportType == 0)
                {
                    Constants.exporter.inputListFinPSTFolderInfo[index].AddMapiMessageItem(item);
                }
                else if (iExportType == 7)
                {
                    if (File.Exists(Constants.exporter.inputListFinCSVFolderInfo[index]) == false)
                    {
                        File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[index], strCsvHead, Encoding.UTF8);
                    }
                    File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
                    File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], strCsvLine);
                }
                else
                {
                    // Without a name the running count names the file; "/" becomes "_", and
                    // _1, _2 and so on keep items of the same name apart.
                    string strDir = DFP + ConstantsDll.TEN + curFolderList[index];
                    Directory.CreateDirectory(strDir);
                    // Example: a contact named "A/B " is trimmed to "A/B" and becomes "A_B.vcf";
                    // if that file exists the loop tries "A_B_1.vcf", then "A_B_2.vcf", until a
                    // name is free.
                    string strBase = strDir + ConstantsDll.TEN + (string.IsNullOrEmpty(strName) ? iTotConvertedEmailsCount.ToString() : strName.Trim()).Replace("/", "_");
                    string strFile = strBase + strExt;
                    for (int i = 1; File.Exists(strFile); i++)
                    {
                        strFile = strBase + "_" + i.ToString() + strExt;
                    }
                    save(strFile);
                }
                CountItem(index, true);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.014");
                // Any failure, including a failed fetch or cast, counts the item as failed;
                // nothing is added to FailedList.
                CountItem(index, false);
            }
        }

        /// <summary>
        /// Creates a calendar item in the EWS destination (Client), as
        /// bkThreadTab4Next_DoWorkSourceOffice365TO does: a missing organizer is taken from the
        /// attendees, or is the placeholder address, which also stands in for an empty attendee
        /// list.
        /// </summary>
        private void CreateEWSAppointment(Aspose.Email.Calendar.Appointment ap)
        {
            string email = "organizer@mail.example";
            if (ap.Organizer == null)
            {
                if (ap.Attendees.Count > 0)
                {
                    ap.Organizer = ap.Attendees;
                }
                else
                {
                    ap.Organizer = new MailAddress(email);
                }
            }
            if (ap.Attendees.Count == 0)
            {
                ap.Attendees = new MailAddressCollection();
                ap.Attendees.Add(email);
            }
            // The appointment object is changed in place and then created through the destination
            // Client, not the source client.
            Client.CreateAppointment(ap);
        }

        /// <summary>
        /// Writes one fetched message to the file format, account or cloud chosen by iExportType,
        /// with the engine steps the other workers use for it, and counts it.
        /// </summary>
        private void ExportEWSMessage(ExchangeMessageInfo emailInfoObj, Aspose.Email.MailMessage message, ExchangeFolderInfo rFolder, int iMsgNo)
        {
            // The folder slot is read once from iForIndex; the cloud types return before any
            // change or conversion, so SaveForCloud receives the message as fetched.
            int index = iForIndex;
            if (iExportType == 20 || iExportType == 21)
            {
                SaveForCloud(message, index);
                return;
            }
            // UTF-8 body encoding is set before the MAPI conversion, so it applies to the MAPI
            // copy and to every save below.
            message.BodyEncoding = Encoding.UTF8;
            // "Headers only": body, attachments and linked resources are removed first.
            if (T3C2 == true && T3C22 == true)
            {
                message.Body = "";
                message.HtmlBody = "";
                message.Attachments.Clear();
                message.LinkedResources.Clear();
            }
            // The MAPI copy is made after the headers-only strip, so it carries the same reduced
            // content.
            MapiMessage mail = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
            if (emailInfoObj.IsRead == false)
            {
                // Read state comes from the listing, not from the fetched message; the mask clears
                // only the read bit and keeps the other flags.
                mail.SetMessageFlags(mail.Flags & ~MapiMessageFlags.MSGFLAG_READ);
            }
            string strName = string.Empty;
            try
            {
                // If naming throws, the folder's running converted count becomes the name, so the
                // message is still written.
                strName = Constants.exporter.GetSavingName(mail, message, Constants.exporter.ConvertedEMailsPerFolderCountList[index], SelectedNamingCon);
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.011");
                strName = Constants.exporter.ConvertedEMailsPerFolderCountList[index].ToString();
            }
            string strFilePathTemp1 = string.Empty;
            // strFN starts as DFP and may be redirected by PrepareAttachmentOutput through its ref
            // argument; the HTML and Word exports then use it for attachments.
            string strFN = DFP;

            if (iExportType == 0)
            {
                // PST, MBOX and Thunderbird write into the per-folder objects held in the
                // exporter's lists at this index; the other file types build one file per message.
                Constants.exporter.inputListFinPSTFolderInfo[index].AddMessage(mail);
                CountItem(index, true);
            }
            else if (iExportType == 1 || iExportType == 2)
            {
                string strTemp1 = "";
                Constants.exporter.NameEmlFile(ref strFilePathTemp1, DFP, curFolderList[index], strName, index, ref strTemp1, iExportType);
                Constants.exporter.SaveEmlOrEmlx(iExportType, ref message, strFilePathTemp1, strTemp1);
                CountItem(index, true);
            }
            else if (iExportType == 3)
            {
                Constants.exporter.NameMsgFile(ref strFilePathTemp1, DFP, curFolderList[index], strName, iCurConvertedEMailsPerFolder);
                Constants.exporter.SaveAsUnicodeMsg(ref message, strFilePathTemp1);
                CountItem(index, true);
            }
            else if (iExportType == 4)
            {
                Constants.exporter.inputListFinMBOXFileInfo[index].WriteMessage(message);
                CountItem(index, true);
            }
            else if (iExportType == 5)
            {
                Constants.exporter.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                Constants.exporter.SaveAsHtml(message, strFilePathTemp1);
                CountItem(index, true);
                // Attachments are saved and the header added after the HTML file exists, using the
                // strFN set by PrepareAttachmentOutput.
                Constants.exporter.SaveAttachmentsAndAddHtmlHeader(strFilePathTemp1, mail, message, strFN);
            }
            else if (iExportType == 6)
            {
                Constants.exporter.NameMhtFile(ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                Constants.exporter.SaveAsMht(message, strFilePathTemp1);
                CountItem(index, true);
            }
            else if (iExportType == 7)
            {
                // The header line is written once, when the folder's file does not exist yet.
                if (File.Exists(Constants.exporter.inputListFinCSVFolderInfo[index]) == false)
                {
                    File.WriteAllText(Constants.exporter.inputListFinCSVFolderInfo[index], Constants.exporter.strContentsDll, Encoding.UTF8);
                }
                string strTempMessBldr = Constants.exporter.GetCSVStringFromEmail(mail, message, Constants.exporter.inputListFinCSVAttFolderInfo[index]);
                File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], ConstantsDll.FOUR);
                File.AppendAllText(Constants.exporter.inputListFinCSVFolderInfo[index], strTempMessBldr);
                CountItem(index, true);
            }
            else if (iExportType == 8)
            {
                Constants.exporter.inputListFinTBFileInfo[index].WriteMessage(message);
                CountItem(index, true);
            }
            else if (iExportType == 9)
            {
                // The XML file is named from ConstantsDll.FIVENINE, the folder's converted count
                // and ConstantsDll.SIXTY inside the folder's OLM directory, so names follow the
                // running count.
                string strTemp = Constants.exporter.inputListFinOLMFolderInfo[index] + ConstantsDll.TEN + ConstantsDll.FIVENINE + Constants.exporter.ConvertedEMailsPerFolderCountList[index] + ConstantsDll.SIXTY;
                Constants.exporter.CreateXMLFile(message, mail, strTemp, Constants.exporter.inputListFinOLMFolderInfo[index], DFP);
                CountItem(index, true);
            }
            else if (iExportType == 10 || iExportType == 11)
            {
                // The message goes through a temporary HTML file, which is removed afterwards.
                Constants.exporter.PrepareAttachmentOutput(ref strFN, ref strFilePathTemp1, DFP, strName, curFolderList[index], iCurConvertedEMailsPerFolder);
                Constants.exporter.SaveAsHtml(message, strFilePathTemp1);
                string strFN123 = "";
                int iRetTemp;
                if (iExportType == 10)
                {
                    Constants.exporter.NameDocFile(ref strFN123, strFilePathTemp1);
                    iRetTemp = Constants.exporter.ExportDocWithAttachments(mail, strFN, message, strFilePathTemp1, strFN123);
                }
                else
                {
                    Constants.exporter.NameDocxFile(ref strFN123, strFilePathTemp1);
                    iRetTemp = Constants.exporter.ExportDocxWithAttachments(mail, strFN, message, strFilePathTemp1, strFN123);
                }
                // A return of 0 from the Word export counts the message as exported and any other
                // value as failed; the temporary HTML file is deleted in both cases, unless an
                // exception was thrown earlier.
                CountItem(index, iRetTemp == 0);
                if (File.Exists(strFilePathTemp1))
                {
                    File.Delete(strFilePathTemp1);
                }
            }
            else if (iExportType == 12)
            {
                ExportPdf(message, mail, strName, index);
            }
            else if (IsImapDestType())
            {
                // Appended with \Seen only when read in the source, keeping its own date.
                MemoryStream streamMailBee = new MemoryStream();
                // The MailBee message is loaded from the bytes that TwoSix leaves in
                // streamMailBee.
                Constants.exporter.TwoSix(message, ref streamMailBee);
                MailBee.Mime.MailMessage msg = new MailBee.Mime.MailMessage();
                msg.LoadMessage(streamMailBee.ToArray());
                string strFlags = emailInfoObj.IsRead ? MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen) : "";
                // UploadToImapDest receives both forms of the message and iMsgNo, the item's
                // position in the source listing.
                UploadToImapDest(msg, message, strFlags, msg.Date, index, iMsgNo);
            }
            else if (iExportType == 16 || iExportType == 22 || iExportType == 26)
            {
                // rFolder is the folder MakeEWSDestFolder made for this source folder; the message
                // is appended through the destination Client.
                Client.AppendMessage(rFolder.Uri, message);
                CountItem(index, true);
            }
        }

        /// <summary>
        /// PDF (type 12): the message is saved as HTML and converted, its attachments embedded
        /// (or converted and merged by MergeAttachmentsIntoPdf when bPDFFlag is set), and the Demo copy watermarked.
        /// </summary>
        private void ExportPdf(Aspose.Email.MailMessage message, MapiMessage mail, string strName, int index)
        {
            string strFileAttDir = string.Empty;
            string strFileNameTemp = string.Empty;
            string strPDFFileTemp = string.Empty;
            // PreparePdfExportPaths sets the attachment directory, the temporary HTML path and the
            // PDF path through its ref arguments.
            Constants.exporter.PreparePdfExportPaths(ref strFileAttDir, ref strFileNameTemp, strName, DFP, curFolderList[index], ref strPDFFileTemp, index);
            message.Save(strFileNameTemp, SaveOptions.DefaultHtml);
            string strImageTemp = string.Empty;
            string strMessBlder = string.Empty;
            // ExportMessageToFile fills strImageTemp and strMessBlder: strMessBlder is the HTML
            // used if the first conversion fails, and a non-empty strImageTemp is what leads to
            // embedding below.
            Constants.exporter.ExportMessageToFile(strFileAttDir, mail, ref strImageTemp, message, strFileNameTemp, ref strMessBlder);
            try
            {
                // CreateNew throws when the PDF path already exists; that, or any conversion
                // error, leads to the catch.
                using (FileStream fileSourceForPDF = new FileStream(strFileNameTemp, FileMode.Open, FileAccess.Read))
                using (FileStream fileDesForPDF = new FileStream(strPDFFileTemp, FileMode.CreateNew, FileAccess.Write))
                {
                    HtmlConverter.ConvertToPdf(fileSourceForPDF, fileDesForPDF, new ConverterProperties());
                }
            }
            catch (Exception e)
            {
                var strTemp1 = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(" " + strTemp1 + " in VC.5.013");
                // A partial PDF left by the failed conversion is deleted, and Aspose.Words then
                // renders strMessBlder to the same path, with HTMLCallBack handling the loading of
                // resources.
                if (File.Exists(strPDFFileTemp))
                {
                    File.Delete(strPDFFileTemp);
                }
                var lo = new Aspose.Words.Loading.HtmlLoadOptions();
                lo.ResourceLoadingCallback = new HTMLCallBack();
                Aspose.Words.Document doc1 = new Aspose.Words.Document(new MemoryStream(Encoding.UTF8.GetBytes(strMessBlder)), lo);
                doc1.Save(strPDFFileTemp, Aspose.Words.SaveFormat.Pdf);
            }
            if (bPDFFlag == false)
            {
                if (strImageTemp.Length > 0)
                {
                    // Example: for "a.pdf" the last four characters ".pdf" are removed and
                    // ConstantsDll.FIVETWO appended; the copy with embedded files is written
                    // there, then moved back over the original name.
                    string strFinalPDFFile = strPDFFileTemp.Remove(strPDFFileTemp.Length - 4) + ConstantsDll.FIVETWO;
                    PdfDocument pdfDoc = new PdfDocument(new PdfReader(strPDFFileTemp), new PdfWriter(strFinalPDFFile, new WriterProperties().SetPdfVersion(PdfVersion.PDF_2_0)));
                    // Every file in the top level of the attachment directory is read fully into
                    // memory and embedded under its own file name.
                    foreach (string curFileTemp in Directory.EnumerateFiles(strFileAttDir, "*.*", SearchOption.TopDirectoryOnly))
                    {
                        FileInfo curFileFI = new FileInfo(curFileTemp);
                        PdfFileSpec fileLocPdfSpec = PdfFileSpec.CreateEmbeddedFileSpec(pdfDoc, File.ReadAllBytes(curFileTemp), (string)null, curFileFI.Name, (PdfName)null, (PdfDictionary)null, (PdfName)null);
                        pdfDoc.AddFileAttachment(curFileFI.Name, fileLocPdfSpec);
                    }
                    pdfDoc.Close();
                    File.Delete(strPDFFileTemp);
                    File.Move(strFinalPDFFile, strPDFFileTemp);
                }
            }
            else
            {
                Constants.exporter.MergeAttachmentsIntoPdf(strPDFFileTemp, strFileAttDir);
            }
            // The watermark is applied last, to the final PDF, only when strProductType equals
            // ConstantsDll.TWOFIVE.
            if (strProductType == ConstantsDll.TWOFIVE)
            {
                Constants.exporter.WaterMarkPdf(strPDFFileTemp);
            }
            CountItem(index, true);
            // The temporary HTML file and saved attachments go, so the next PDF does not embed
            // this message's files.
            if (File.Exists(strFileNameTemp))
            {
                File.Delete(strFileNameTemp);
            }
            // Only the top level of the attachment directory is emptied; the directory itself
            // stays for the next message.
            foreach (string file in Directory.EnumerateFiles(strFileAttDir, "*.*", SearchOption.TopDirectoryOnly))
            {
                File.Delete(file);
            }
        }
    }
}
