/*
 * Runs the app through Session.Run scripts against mail files written into Session.MailStore, then
 * checks the script output and the files each destination leaves behind. Each test builds a
 * Mailbox, which writes one directory of .eml, .vcf and .ics files and deletes it on Dispose. The
 * test then chains SignIn and Backup script fragments, ending with "wait" and "quit". Only the
 * last test calls AttachmentExporter directly. It points the static ConstantsDll.graphClient at a
 * closed port, so Graph paging fails at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Email.Storage.Pst;
using MailKit;
using MailKit.Net.Imap;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The Outlook.com / Hotmail source (sign-in Tab1ELogin1, worker bkThreadTab4Next_DoWorkSO):
    // a fresh stand-in mailbox read through Microsoft Graph, and each of the worker's destinations.
    public class GraphSourceTests : IClassFixture<Dovecot>
    {
        /// <summary>
        /// SourceList rows that SignIn selects for the Outlook and Hotmail entries.
        /// </summary>
        const string Outlook = "50", Hotmail = "38";
        /// <summary>
        /// The smallest bytes that still open as a PDF; PdfAttachmentDeletedAndSaved compares the
        /// saved copy with them byte for byte.
        /// </summary>
        static readonly byte[] Pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n%%EOF\n");

        /// <summary>
        /// Each fragment ends in a newline and a "wait", so fragments can be concatenated and the
        /// next command only runs after the sign-in has finished.
        /// </summary>
        static string SignIn(string entry, string address)
        {
            return "row SourceList " + entry + "\nset Tab1Email " + address + "\nclick Tab1LoginButton\nwait\n";
        }

        /// <summary>
        /// The "choose" line comes before the browse click, so the folder dialog that click opens
        /// receives the destination.
        /// </summary>
        static string Backup(string format, string dest)
        {
            return "select Tab2Combo " + format + "\nchoose " + dest + "\nclick Tab2Box1DestPathBrowseBT\nclick Tab2StartBackup\nwait\n";
        }

        // A mailbox in the Graph stand-in's store: Inbox with a plain message and one with two
        // attachments, Sent Items with one message, a contact and an event.
        sealed class Mailbox : IDisposable
        {
            /// <summary>
            /// "j9-" plus the first ten hex digits of a new GUID keeps each Mailbox in its own
            /// directory under the shared store, so parallel or repeated runs do not see each
            /// other's messages and Dispose removes only this one.
            /// </summary>
            public readonly string Address = "j9-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@outlook.test";
            public readonly string Root;

            public Mailbox()
            {
                // The servers are started before anything is written under Session.MailStore.
                Session.StartServers();
                // Each folder is a subdirectory of Root; messages are stored as "<id>.eml",
                // contacts as .vcf and events as .ics files.
                Root = Path.Combine(Session.MailStore, Address);
                // The address inside this body is the one AddressesExtractedToCsv expects to find
                // in Body.csv.
                Mail("Inbox", "m1", "Hello plain", "Alice <alice@example.com>", "Write to <carol@example.org>.", false);
                // The only message with attachments and a Cc recipient; the delete, IMAP and cloud
                // tests all look for it by this subject.
                Mail("Inbox", "m2", "Report with files", "Dave <dave@example.com>", "Two files attached.", true);
                Mail("Sent Items", "m3", "Reply sent", "Bob <bob@example.com>", "Thanks.", false);
                Directory.CreateDirectory(Path.Combine(Root, "Contacts"));
                // Contacts CSV test looks for this card's email address.
                File.WriteAllText(Path.Combine(Root, "Contacts", "c1.vcf"), "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Smith;John;;;\r\nFN:John Smith\r\n" +
                    "EMAIL;TYPE=INTERNET:john.smith@example.com\r\nORG:Acme\r\nEND:VCARD\r\n");
                Directory.CreateDirectory(Path.Combine(Root, "Calendar"));
                // The CSV test checks the SUMMARY value in quotes in Calendar.csv.
                File.WriteAllText(Path.Combine(Root, "Calendar", "e1.ics"), "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//test//EN\r\nBEGIN:VEVENT\r\n" +
                    "UID:ev1@example.com\r\nDTSTAMP:20260301T090000Z\r\nDTSTART:20260310T100000Z\r\nDTEND:20260310T110000Z\r\n" +
                    "SUMMARY:Team meeting\r\nLOCATION:Room 1\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            }

            void Mail(string folder, string id, string subject, string from, string text, bool attachments)
            {
                var body = new BodyBuilder { TextBody = text };
                if (attachments)
                {
                    body.Attachments.Add("report.pdf", Pdf, new ContentType("application", "pdf"));
                    body.Attachments.Add("notes.txt", System.Text.Encoding.ASCII.GetBytes("some notes"), new ContentType("text", "plain"));
                }
                // A fixed date keeps the generated file names and columns the same from run to
                // run.
                var m = new MimeMessage { Subject = subject, Date = new DateTimeOffset(2026, 3, 2, 10, 0, 0, TimeSpan.Zero), Body = body.ToMessageBody() };
                m.From.Add(MailboxAddress.Parse(from));
                // The Sent Items message goes to one recipient and the other two go to another,
                // which gives To.csv its expected entry.
                m.To.Add(MailboxAddress.Parse(subject == "Reply sent" ? "Alice <alice@example.com>" : "Bob <bob@example.com>"));
                // The Cc is set only here, so Cc.csv gets exactly one sender's entry.
                if (attachments)
                    m.Cc.Add(MailboxAddress.Parse("Erin <erin@example.com>"));
                Directory.CreateDirectory(Path.Combine(Root, folder));
                m.WriteTo(Path.Combine(Root, folder, id + ".eml"));
            }

            public void Dispose()
            {
                // Recursive delete removes the folders, contacts and calendar written by the
                // constructor.
                Directory.Delete(Root, true);
            }
        }

        // The tree lists the mail folders, the contacts and the calendar; the backup to PST holds
        // all of them, and the one to CSV writes a file a folder, contacts and calendar included.
        [Fact]
        public void FoldersContactsAndCalendarListedAndBackedUpToPstAndCsv()
        {
            using var box = new Mailbox();
            using var dir = new TempDir();
            // One session runs both backups in turn, showing the tree once and the results table
            // after each backup.
            string output = Session.Run(SignIn(Outlook, box.Address) + "show Tab2OutlineView\n" + Backup("Outlook(.pst)", dir.Sub("pst")) +
                "show Tab4Table\n" + Backup("CSV", dir.Sub("csv")) + "show Tab4Table\nwait\nquit\n", dir.Sub("home"));

            Assert.Contains("rows=6 ", output);
            foreach (string row in new[] { "Inbox (2)", "Sent Items (1)", "Contacts (1)", "Calendar (1)" })
                Assert.Contains("[x] " + row, output);
            // The table is shown twice, once after each backup, so the Contacts row completes once
            // per run.
            Assert.Equal(2, Regex.Matches(output, "/Contacts \\| 1 \\| 1 \\| 0 \\| Completed").Count);
            Assert.Equal(2, Regex.Matches(output, "/Calendar \\| 1 \\| 1 \\| 0 \\| Completed").Count);

            // The PST may sit in a subdirectory the app creates, so the search goes through all
            // levels and Single demands exactly one file.
            using (PersonalStorage pst = PersonalStorage.FromFile(Directory.GetFiles(Path.Combine(dir.Path, "pst"), "*.pst", SearchOption.AllDirectories).Single()))
            {
                // Subjects are sorted first, because the order of the contents in the store is not
                // fixed.
                Assert.Equal(new[] { "Hello plain", "Report with files" }, pst.RootFolder.GetSubFolder("Inbox").GetContents().Select(m => m.Subject).OrderBy(s => s));
                Assert.Equal(1, pst.RootFolder.GetSubFolder("Sent Items").ContentCount);
                Assert.Equal(1, pst.RootFolder.GetSubFolder("Contacts").ContentCount);
                Assert.Equal(1, pst.RootFolder.GetSubFolder("Calendar").ContentCount);
            }
            // Finds "<folder>.csv" at any depth under the csv destination; Single fails if two
            // folders wrote a file of the same name.
            string Csv(string folder) => File.ReadAllText(Directory.GetFiles(Path.Combine(dir.Path, "csv"), folder + ".csv", SearchOption.AllDirectories).Single());
            Assert.Contains("Report with files", Csv("Inbox"));
            Assert.Contains("john.smith@example.com", Csv("Contacts"));
            Assert.Contains("\"Team meeting\"", Csv("Calendar"));
        }

        // The copy to an IMAP account puts each folder's messages, attachments included, into one
        // new parent folder.
        [Fact]
        public void MailCopiedToImapAccount()
        {
            using var box = new Mailbox();
            using var dir = new TempDir();
            // A new account name each run, so the folder list below holds only what this backup
            // created.
            string account = "j9-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";
            Session.Run(SignIn(Outlook, box.Address) + "select Tab2Combo IMAP Server\nset Tab2Box3EmailEdit " + account +
                "\nset Tab2Box3PassEdit " + Dovecot.Password + "\nset Tab2Box3HostEdit " + Dovecot.Host + "\nset Tab2Box3PortEdit " + Dovecot.Port +
                "\nclick Tab2StartBackup\nwait\nquit\n", dir.Sub("home"));

            using var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(account, Dovecot.Password);
            // INBOX is left out because the account has it before any copy is made.
            var folders = client.GetFolders(client.PersonalNamespaces[0]).Where(f => f.FullName != "INBOX").ToList();
            try
            {
                // The parent is the single folder whose name holds no "/" separator; the copied
                // folders are its children.
                IMailFolder parent = folders.Single(f => !f.FullName.Contains('/'));
                // Cutting the parent name and the separator off each full name leaves the source
                // folder names.
                Assert.Equal(new[] { "Calendar", "Contacts", "Inbox", "Sent Items" },
                    folders.Where(f => f != parent).Select(f => f.FullName).OrderBy(s => s).Select(s => s.Substring(parent.FullName.Length + 1)));
                IMailFolder inbox = client.GetFolder(parent.FullName + "/Inbox");
                inbox.Open(FolderAccess.ReadOnly);
                var mails = Enumerable.Range(0, inbox.Count).Select(i => inbox.GetMessage(i)).ToList();
                Assert.Equal(new[] { "Hello plain", "Report with files" }, mails.Select(m => m.Subject).OrderBy(s => s));
                Assert.Equal(new[] { "notes.txt", "report.pdf" }, mails.Single(m => m.Subject == "Report with files").Attachments.Select(a => a.ContentDisposition.FileName).OrderBy(s => s));
                inbox.Close();
            }
            finally
            {
                // Longest names first deletes children before their parent; the finally block
                // cleans up even when an assertion fails.
                foreach (IMailFolder folder in folders.OrderByDescending(f => f.FullName.Length))
                    folder.Delete();
                client.Disconnect(true);
            }
        }

        // Dropbox and Google Drive: "Sign in to" authorises, then the run writes contacts and calendar
        // and completes. (The mail files are named with hidden-literal endings, not ".eml", so the
        // upload, which takes "*.eml" files, finds none: reported, not asserted here.)
        [Fact]
        public void CloudDestinationsSignInAndRun()
        {
            using var box = new Mailbox();
            using var dir = new TempDir();
            string output = Session.Run(SignIn(Outlook, box.Address) + "select Tab2Combo DropBox\nclick DestPopupAuth\nshow DestPopupAuth\nclick Tab2StartBackup\nwait\n" +
                "select Tab2Combo google drive\nset AuthCombo j9@gmail.test\nclick DestPopupAuth\nshow DestPopupAuth\nshow AuthCombo\nclick Tab2StartBackup\nwait\n" +
                "show Tab4Table\nwait\nquit\n", dir.Sub("home"));

            // After signing in, the "Sign in to" button reads Off and is disabled; the
            // case-insensitive match lets the title use any capitalisation of the drive name.
            Assert.Contains("title=\"Sign in to dropbox\" state=Off enabled=no", output, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("title=\"Sign in to google drive\" state=Off enabled=no", output);
            Assert.Contains("items=\"j9@gmail.test\"", output);
            // One "Conversion Complete" alert per run, Dropbox and Google Drive.
            Assert.Equal(2, Regex.Matches(output, "alert: Conversion Complete").Count);
            // The files of each run land under home/cloud/<drive>; a name starting with the
            // subject shows the message with attachments was written.
            foreach (string drive in new[] { "Dropbox", "GoogleDrive" })
                Assert.Contains(Directory.GetFiles(Path.Combine(dir.Sub("home"), "cloud", drive), "*", SearchOption.AllDirectories), f => Path.GetFileName(f).StartsWith("Report with files"));
        }

        // Deleting attachments with the filter on pdf and a saved copy: the pdf leaves the message
        // in the mailbox and lands in the destination, the text attachment and the body stay.
        [Fact]
        public void PdfAttachmentDeletedAndSaved()
        {
            using var box = new Mailbox();
            using var dir = new TempDir();
            // Attachment handling is turned on, filtered by extension, limited to pdf, and set to
            // keep a copy before the run.
            string output = Session.Run(SignIn(Hotmail, box.Address) + "select Tab2Combo Delete Attachments\ncheck Tab3AttCheck on\ncheck Tab3AttExtCheck on\n" +
                "check Tab3AttPdfCheck on\ncheck Tab3AttSaveCheck on\n" + Backup("Delete Attachments", dir.Sub("saved")) + "show Tab4Table\nwait\nquit\n", dir.Sub("home"));

            Assert.Contains("/Inbox | 2 | 1 | 1 | Completed", output);
            // The message file in the mailbox itself is read back, since the deletion rewrites the
            // source.
            MimeMessage mail = MimeMessage.Load(Path.Combine(box.Root, "Inbox", "m2.eml"));
            Assert.Equal("notes.txt", mail.Attachments.Single().ContentDisposition.FileName);
            Assert.Equal("Two files attached.", mail.TextBody.Trim());
            Assert.Equal("Report with files", mail.Subject);
            // The saved copy must match the original PDF bytes exactly, not just carry its name.
            Assert.Equal(Pdf, File.ReadAllBytes(Directory.GetFiles(Path.Combine(dir.Path, "saved"), "report.pdf", SearchOption.AllDirectories).Single()));
        }

        // Address extraction writes From, To, Cc and body addresses into per-folder CSV files.
        [Fact]
        public void AddressesExtractedToCsv()
        {
            using var box = new Mailbox();
            using var dir = new TempDir();
            string output = Session.Run(SignIn(Outlook, box.Address) + Backup("Extract Email Addresses", dir.Sub("out")) + "show Tab4Table\nwait\nquit\n", dir.Sub("home"));

            Assert.Contains("/Inbox | 2 | 2 | 5 | Completed", output);
            // The app creates its own directory levels, so the single "Inbox" directory is
            // searched for at any depth.
            string inbox = Directory.GetDirectories(Path.Combine(dir.Path, "out"), "Inbox", SearchOption.AllDirectories).Single();
            string Csv(string name) => File.ReadAllText(Path.Combine(inbox, name + ".csv"));
            Assert.Contains("alice@example.com,Alice", Csv("From"));
            Assert.Contains("dave@example.com,Dave", Csv("From"));
            Assert.Contains("bob@example.com,Bob", Csv("To"));
            Assert.Contains("erin@example.com,Erin", Csv("Cc"));
            Assert.Contains("carol@example.org", Csv("Body"));
        }

        /// <summary>
        /// Without a "set Tab1Email" line the address stays empty, so signing in stops with the
        /// missing-email alerts.
        /// </summary>
        [Fact]
        public void EmptyAddressIsRefused()
        {
            using var dir = new TempDir();
            string output = Session.Run("row SourceList " + Outlook + "\nclick Tab1LoginButton\nwait\nshow Tab2OutlineView\nquit\n", dir.Sub("home"));
            Assert.Contains("alert: Email is missing", output);
            Assert.Contains("alert info: You have not entered email address.", output);
            // The tree keeps a single row here, while a good sign-in shows six rows.
            Assert.Contains("Tab2OutlineView NSOutlineView rows=1 ", output);
        }

        // A page request that fails with an error other than the two that lead to a fresh sign-in
        // reports failure, so the paging loops stop instead of reading the previous page again.
        [Fact]
        public void FailedPageRequestEndsThePaging()
        {
            // Port 9 on the loopback address refuses connections, so every request fails with an
            // error that is not one of the two that lead to a fresh sign-in.
            const string closed = "http://127.0.0.1:9/v1.0";
            var ae = new AttachmentExporter();
            // graphClient is static, so every call below goes through this client.
            ConstantsDll.graphClient = new Microsoft.Graph.GraphServiceClient(new AccessTokenCredential("token"), closed);
            // Responses with a next link make the methods request that link, which fails.
            var messages = new Microsoft.Graph.Models.MessageCollectionResponse { OdataNextLink = closed + "/me/mailFolders/f1/messages?$skip=20" };
            var folders = new Microsoft.Graph.Models.MailFolderCollectionResponse { OdataNextLink = closed + "/me/mailFolders?$skip=60" };
            // The child-folder and contact responses start as null, so those methods make their
            // first request rather than following a link.
            Microsoft.Graph.Models.MailFolderCollectionResponse children = null;
            Microsoft.Graph.Models.ContactCollectionResponse contacts = null;

            // Each method reports false, the result its caller's paging loop takes as the signal
            // to stop.
            Assert.False(ae.GetMailFromFoldersNextPage(ref messages, "f1"));
            Assert.False(ae.GetMailFolsersRootNextPage(ref folders));
            Assert.False(ae.GetMailFoldersChild(ref children, "f1"));
            Assert.False(ae.GetContactsFromRoot(ref contacts));
        }
    }
}
