/*
 * Checks filtering, stopping, the report and the window's dialogs and buttons by scripting the
 * application through Session.Run. Each mail test creates a fresh account on the shared Dovecot
 * fixture and appends messages to its INBOX with MailKit. It then runs the SignIn script (IMAP
 * source, EML destination) plus its own commands. The exported .eml files, the printed report rows
 * and SavingLog.txt under the run's home directory are compared, and Clean empties the INBOX in a
 * finally block. The licence and button tests need no mail, and the attachment-size rule is called
 * directly.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using MailKit.Net.Imap;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The filter tab (GetTab3Filters, CheckMessageSave through retry), Stop during a backup, the report
    // tab and saving log with what the window opens, the licence dialog, help links, reset and the
    // step buttons.
    public class FilterStopReportTests : IClassFixture<Dovecot>
    {
        /// <summary>
        /// Format string in which {0} is the account and {1} the destination folder. Dovecot's
        /// password, host and port are constants, so they can be joined into this const.
        /// </summary>
        const string SignIn = "row SourceList 29\nset Tab1Email {0}\nset Tab1Pass " + Dovecot.Password + "\nset Tab1Host " + Dovecot.Host +
            "\nset Tab1Port " + Dovecot.Port + "\nclick Tab1LoginButton\nwait 30\nselect Tab2Combo EML\nchoose {1}\nclick Tab2Box1DestPathBrowseBT\n";
        /// <summary>
        /// Relative to the home directory passed to Session.Run.
        /// </summary>
        const string Log = "Desktop/MacMBoxExport/MailBackup/SavingLog.txt";

        // A date range and a From filter keep only Alice's 2024 message (the end day is exclusive);
        // the completion alert and "Show Report" open the saving log, and the destination is opened.
        [Fact]
        public void DateRangeAndSenderFilterKeepOnlyMatchingMessage()
        {
            string account = NewAccount();
            using (ImapClient client = Connect(account))
            {
                // Of these four, only Alice 2024 passes both filters. Alice 2023 is before 1 Jan
                // 2024, Bob 2024 is in range but from Bob, and Alice 2025 falls on the end day, 1
                // Jan 2025, which is excluded.
                AddMail(client, "Alice <alice@example.com>", "Alice 2023", new DateTime(2023, 6, 1));
                AddMail(client, "Alice <alice@example.com>", "Alice 2024", new DateTime(2024, 3, 5));
                AddMail(client, "Bob <bob@example.com>", "Bob 2024", new DateTime(2024, 3, 6));
                AddMail(client, "Alice <alice@example.com>", "Alice 2025", new DateTime(2025, 1, 1));
                client.Disconnect(true);
            }
            using var dir = new TempDir();
            string dest = dir.Sub("out"), home = dir.Sub("home");
            try
            {
                string output = Session.Run(string.Format(SignIn, account, dest) + "click FilterOptions\ncheck Tab3Check1 on\n" +
                    "check Tab3Check1DateRangeCheck on\nselect SDate 1\nselect SMonth Jan\nselect SYear 2024\n" +
                    "select EDate 1\nselect EMonth Jan\nselect EYear 2025\ncheck Tab3Check1FromCheck on\nset Tab3Check1FromText ALICE@\n" +
                    "click Tab3StartBackup\nwait 120\nclick EmailBkReports\nshow TabView\nshow Tab4Table\nclick StopButton\nwait\nquit\n", home);

                Assert.Equal("Alice 2024", MimeMessage.Load(Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories).Single()).Subject);
                Assert.Contains("selected=\"Reports\"", output);
                // 4 messages in INBOX in total, 1 converted, none failed.
                Assert.Contains("/INBOX | 4 | 1 | 0 | Completed", output);
                Assert.Contains("Folder: INBOX\nConverted: 1\nFailed: 0\nTotal: 4", File.ReadAllText(Path.Combine(home, Log)));
                Assert.Equal(2, Regex.Matches(output, "open: " + Regex.Escape(Path.Combine(home, Log)) + "\n").Count);
                Assert.Contains("open: " + dest + "/", output);
            }
            finally
            {
                // The account is emptied even when an assert fails.
                Clean(account);
            }
        }

        // The body filter keeps the message whose body names an address holding the typed text; the
        // typed text lasts past the start of the folder.
        [Fact]
        public void BodyFilterKeepsMessageNamingTheAddress()
        {
            string account = NewAccount();
            using (ImapClient client = Connect(account))
            {
                // Only the first body names an address containing dave@. The erin message and the
                // one without an address must be dropped.
                AddMail(client, "Bob <bob@example.com>", "Write to <dave@example.com>", new DateTime(2024, 3, 5));
                AddMail(client, "Bob <bob@example.com>", "Write to <erin@example.com>", new DateTime(2024, 3, 6));
                AddMail(client, "Bob <bob@example.com>", "No address", new DateTime(2024, 3, 7));
                client.Disconnect(true);
            }
            using var dir = new TempDir();
            string dest = dir.Sub("out");
            try
            {
                string output = Session.Run(string.Format(SignIn, account, dest) + "click FilterOptions\ncheck Tab3Check1 on\n" +
                    "check Tab3Check1BodyCheck on\nset Tab3Check1BodyText dave@\nclick Tab3StartBackup\nwait 120\nshow Tab4Table\nquit\n", dir.Sub("home"));

                Assert.Equal("Write to <dave@example.com>", MimeMessage.Load(Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories).Single()).Subject);
                Assert.Contains("/INBOX | 3 | 1 | 0 | Completed", output);
            }
            finally
            {
                Clean(account);
            }
        }

        // The attachment filter's "Larger than" size is in megabytes of 1024 x 1024 bytes: the rule
        // the IMAP and Exchange sources delete by (AttachmentIsLargerThan) picks an attachment only above it.
        [Fact]
        public void AttachmentSizeRulePicksOnlyAttachmentsAboveTheSize()
        {
            var ae = new AttachmentExporter();
            // 1 MB is 1,048,576 bytes. One byte above it counts as larger, but exactly that size
            // does not, so the comparison is strict.
            Assert.True(ae.AttachmentIsLargerThan(1024 * 1024 + 1, 1));
            Assert.False(ae.AttachmentIsLargerThan(1024 * 1024, 1));
        }

        // Headers only (Tab3Check2 with Tab3Check22) keeps the header and drops body and attachment.
        [Fact]
        public void HeadersOnlyDropsBodyAndAttachment()
        {
            string account = NewAccount();
            using (ImapClient client = Connect(account))
            {
                // The sample message, with its sender, body text and attachment, is the only
                // message in the INBOX.
                client.Inbox.Append(new MailKit.AppendRequest(MimeMessage.Load(new MemoryStream(SampleMail.Eml)), MailKit.MessageFlags.None));
                client.Disconnect(true);
            }
            using var dir = new TempDir();
            string dest = dir.Sub("out");
            try
            {
                Session.Run(string.Format(SignIn, account, dest) + "click FilterOptions\ncheck Tab3Check2 on\ncheck Tab3Check22 on\n" +
                    "click Tab3StartBackup\nwait 120\nquit\n", dir.Sub("home"));

                MimeMessage mail = MimeMessage.Load(Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories).Single());
                Assert.Equal(SampleMail.Subject, mail.Subject);
                Assert.Equal("alice@example.com", mail.From.Mailboxes.Single().Address);
                Assert.Empty(mail.Attachments);
                // The body text is looked for in the whole serialized message, not only in its
                // body parts.
                Assert.DoesNotContain(SampleMail.Text, mail.ToString());
            }
            finally
            {
                Clean(account);
            }
        }

        // Stop, confirmed, ends the backup between messages: the report row, the saving log and the
        // files agree on a partial count below the Demo's 25.
        [Fact]
        public void StopEndsBackupWithPartialCounts()
        {
            string account = NewAccount();
            using (ImapClient client = Connect(account))
            {
                // Each of the 30 messages carries 6 << 20 = 6,291,456 random bytes, the same on
                // every run through seed 13, so the export lasts long enough to be stopped part
                // way.
                var data = new byte[6 << 20];
                new Random(13).NextBytes(data);
                for (int n = 0; n < 30; n++)
                    AddMail(client, "Bob <bob@example.com>", "Big " + n, new DateTime(2024, 1, 1), data);
                client.Disconnect(true);
            }
            using var dir = new TempDir();
            string dest = dir.Sub("out"), home = dir.Sub("home");
            try
            {
                // This Session.Run overload waits until the first .eml file appears in the
                // destination. Only then does it feed the second script, which queues an answer
                // for the confirmation before clicking Stop.
                string output = Session.Run(string.Format(SignIn, account, dest) + "click Tab2StartBackup\n", home,
                    () => Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories).Length > 0,
                    "answer 1000\nclick StopButton\nwait 120\nshow Tab4Table\nquit\n");

                Assert.Contains("alert: Abort", output);
                Assert.Contains("alert: Conversion Aborted", output);
                // Reads the converted count out of the INBOX row, which must show 30 in total, 0
                // failed and Stopped.
                int converted = int.Parse(Regex.Match(output, @"/INBOX \| 30 \| (\d+) \| 0 \| Stopped").Groups[1].Value);
                // At most 24, below the Demo's 25, shows the run ended early rather than at the
                // limit.
                Assert.InRange(converted, 0, 24);
                // The count in the report must equal the .eml files actually on disk.
                Assert.Equal(converted, Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories).Length);
                string log = File.ReadAllText(Path.Combine(home, Log));
                Assert.Contains("Total Messages Converted : " + converted + "\n", log);
                Assert.Contains("Conversion aborted.", log);
            }
            finally
            {
                Clean(account);
            }
        }

        // The licence dialog refuses an empty address and a key that does not match; the edition
        // stays Demo and the activation button stays.
        [Fact]
        public void ActivationWithoutAddressOrWithWrongKeyIsRefused()
        {
            using var dir = new TempDir();
            // The first ApplyButton click has both fields empty, and the second has an address
            // with a wrong key. Each gives one alert, and OKButtonClick: then dismisses the
            // dialog.
            string output = Session.Run("click ActLic\nclick ApplyButton\nset EmailText buyer@example.com\nset LicText WRONG-KEY-13\n" +
                "click ApplyButton\nclick OKButtonClick:\nshow ActLic\nwait\nquit\n", dir.Sub("home"));
            // Exact order: the dialog opens, the empty-address alert, the wrong-key alert, then
            // the dialog closes.
            Assert.Contains("presented: ActivateLicDlg\nalert: " + ConstantsDll.TENTHREETEN + "\nalert: " + ConstantsDll.TENTHREEEIGHT + "\ndismissed: ActivateLicDlg", output);
            Assert.Contains("ActLic NSButton title=\"Activate License\" state=Off enabled=yes hidden=no", output);
            // The printed window titles must be exactly these two, in this order, the last with
            // the Demo suffix.
            Assert.Equal(new[] { "MacMBoxExport", "MacMBoxExport (Demo)" },
                Regex.Matches(output, "window title: (.*)").Select(m => m.Groups[1].Value));
        }

        // The help buttons open the provider's page (Gmail) or the IMAP help; Reset empties the sign-in
        // fields but the port; the step buttons switch tabs.
        [Fact]
        public void HelpResetAndStepButtonsDoWhatTheySay()
        {
            using var dir = new TempDir();
            // Row 31's help opens the Gmail link, and row 29's host help opens the IMAP page. Then
            // the four fields are filled, Reset is clicked, and each field is printed, as is the
            // tab after each step button.
            string output = Session.Run("row SourceList 31\nclick Tab1Help1\nrow SourceList 29\nclick Tab1HostHelp\n" +
                "set Tab1Email someone@localhost\nset Tab1Pass secret\nset Tab1Host 127.0.0.1\nset Tab1Port 10143\nclick Tab1ResetButton\n" +
                "show Tab1Email\nshow Tab1Pass\nshow Tab1Host\nshow Tab1Port\nclick EmailBkReports\nshow TabView\nclick FilterOptions\nshow TabView\n" +
                "click StartEmailBk\nshow TabView\nclick SelectEmailBkSource\nshow TabView\nwait\nquit\n", dir.Sub("home"));
            Assert.Contains("open: " + ConstantsDll.GMAIL_HELP_LINK + "\nopen: " + ConstantsDll.IMAPHELPURL + "\n", output);
            Assert.Contains("Tab1Email NSTextField value=\"\"", output);
            Assert.Contains("Tab1Pass NSTextField value=\"\"", output);
            Assert.Contains("Tab1Host NSTextField value=\"\"", output);
            // Reset leaves the port at the value typed in.
            Assert.Contains("Tab1Port NSTextField value=\"10143\"", output);
            // One selected tab per show TabView line, in the order the step buttons were clicked.
            Assert.Equal(new[] { "Reports", "Filter Options", "Delete Attachments", "Email Source" },
                Regex.Matches(output, "TabView NSTabView selected=\"([^\"]*)\"").Select(m => m.Groups[1].Value));
        }

        static string NewAccount()
        {
            // j13 plus ten hex digits of a GUID at localhost, so each test has its own mailbox.
            return "j13-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";
        }

        static ImapClient Connect(string account)
        {
            // The callback returns true for every certificate, so StartTLS to the local server
            // succeeds whatever certificate it shows.
            var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(account, Dovecot.Password);
            return client;
        }

        static void AddMail(ImapClient client, string from, string subject, DateTime date, byte[] attachment = null)
        {
            // The body is "Text of" followed by the subject, which is how the body filter test
            // gets an address into the body. When an attachment is given, it is named data.bin.
            var body = new BodyBuilder { TextBody = "Text of " + subject };
            if (attachment != null)
                body.Attachments.Add("data.bin", attachment);
            // 10:00 UTC keeps the calendar day the same from UTC-10 (00:00) to UTC+13 (23:00).
            var mail = new MimeMessage { Subject = subject, Date = new DateTimeOffset(date.AddHours(10), TimeSpan.Zero), Body = body.ToMessageBody() };
            mail.From.Add(MailboxAddress.Parse(from));
            mail.To.Add(MailboxAddress.Parse("me@localhost"));
            // Each appended message gets its own generated Message-Id.
            mail.MessageId = MimeKit.Utils.MimeUtils.GenerateMessageId();
            client.Inbox.Append(new MailKit.AppendRequest(mail, MailKit.MessageFlags.None));
        }

        static void Clean(string account)
        {
            using ImapClient client = Connect(account);
            client.Inbox.Open(MailKit.FolderAccess.ReadWrite);
            // Marks every message \Deleted with Silent set, so the server sends back no flag
            // updates; Expunge then removes them.
            client.Inbox.Store(MailKit.UniqueIdRange.All, new MailKit.StoreFlagsRequest(MailKit.StoreAction.Add, MailKit.MessageFlags.Deleted) { Silent = true });
            client.Inbox.Expunge();
            client.Disconnect(true);
        }
    }
}
