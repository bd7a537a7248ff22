/*
 * Drives the application through Session.Run scripts against the local Dovecot fixture to check
 * backing up an IMAP source. Each test makes a fresh account name and seeds it over IMAP with
 * Fill. It then runs a script built on the SignIn template and checks the printed report rows, the
 * saving log and the written PST, EML or MBOX files. Fill and Clean reach the server directly
 * through MailKit via Connect. Clean sits in a finally block, so the seeded folders and messages
 * are removed even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aspose.Email.Storage.Pst;
using MailKit.Net.Imap;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // Backing up an IMAP source to files: sign in on the generic IMAP entry, tick folders,
    // back them up (bkThreadTab4Next_DoWork), then the report tab and the saving log.
    public class ImapBackupTests : IClassFixture<Dovecot>
    {
        /// <summary>
        /// A string.Format template with the account as {0} and the password as {1}; host and port
        /// are constants, so they are joined in here and are not format slots.
        /// </summary>
        const string SignIn = "row SourceList 29\nset Tab1Email {0}\nset Tab1Pass {1}\nset Tab1Host " + Dovecot.Host +
            "\nset Tab1Port " + Dovecot.Port + "\nclick Tab1LoginButton\nwait 30\n";

        [Fact]
        public void TickedFoldersBackedUpToPstAndEml()
        {
            string account = NewAccount();
            // Only INBOX and Work get ticked, so Spare must appear nowhere in the results; through
            // Fill, INBOX holds Note 1 and Report 2, while Work and Spare each hold Note 1.
            Fill(account, new Dictionary<string, int> { ["INBOX"] = 2, ["Work"] = 1, ["Spare"] = 1 });
            using var dir = new TempDir();
            try
            {
                // The tree lists the server's folders in its own order; the rows are looked up.
                string tree = Session.Run(string.Format(SignIn, account, Dovecot.Password) + "show Tab2Table\nwait\nquit\n", dir.Sub("probe"));
                // Row 0 is switched off before the INBOX and Work rows, found by Row in the probe
                // run's tree, are switched on.
                string script = string.Format(SignIn, account, Dovecot.Password) + "check Tab2Table 0 off\n" +
                    "check Tab2Table " + Row(tree, "INBOX") + " on\ncheck Tab2Table " + Row(tree, "Work") + " on\n";
                // Both formats run in one session, each into a sub-folder of dir named after the
                // format text, which is why every report row and log block below is expected
                // twice.
                foreach (string format in new[] { "Outlook(.pst)", "EML" })
                {
                    script += "select Tab2Combo " + format + "\nchoose " + dir.Sub(format) + "\nclick Tab2Box1DestPathBrowseBT\n" +
                        "click Tab2StartBackup\nwait 120\nshow Tab4Table\n";
                }
                string home = dir.Sub("home");
                string output = Session.Run(script + "wait\nquit\n", home);

                // Each pattern must match once per format run, so two matches in all.
                Assert.Equal(2, Regex.Matches(output, "/INBOX \\| 2 \\| 2 \\| 0 \\| Completed").Count);
                Assert.Equal(2, Regex.Matches(output, "/Work \\| 1 \\| 1 \\| 0 \\| Completed").Count);
                // Text before the first report table is left out, so only the report itself must
                // lack Spare.
                Assert.DoesNotContain("Spare", output.Substring(output.IndexOf("Tab4Table")));
                // The log lands under the home directory given to Session.Run, not under the
                // chosen destinations.
                string log = File.ReadAllText(Path.Combine(home, "Desktop/MacMBoxExport/MailBackup/SavingLog.txt"));
                Assert.Equal(2, Regex.Matches(log, "Folder: INBOX\nConverted: 2\nFailed: 0\nTotal: 2").Count);
                // Three is INBOX's two messages plus Work's one, and it appears once per run.
                Assert.Equal(2, Regex.Matches(log, "Total Messages Converted : 3").Count);

                // Single demands exactly one .pst file anywhere under the PST sub-folder.
                string pstFile = Directory.GetFiles(Path.Combine(dir.Path, "Outlook(.pst)"), "*.pst", SearchOption.AllDirectories).Single();
                using (PersonalStorage pst = PersonalStorage.FromFile(pstFile))
                {
                    FolderInfo inbox = pst.RootFolder.GetSubFolder("INBOX");
                    // Subjects are sorted before comparing, so the order in which the PST holds
                    // messages does not matter.
                    Assert.Equal(new[] { "Note 1", "Report 2" }, inbox.GetContents().Select(m => m.Subject).OrderBy(s => s));
                    Assert.Equal(1, pst.RootFolder.GetSubFolder("Work").ContentCount);
                    Assert.Null(pst.RootFolder.GetSubFolder("Spare"));
                }
                // Each EML file is paired with the name of the folder that directly holds it,
                // which has to match the source folder name.
                var eml = Directory.GetFiles(Path.Combine(dir.Path, "EML"), "*", SearchOption.AllDirectories)
                    .Select(f => (Folder: Path.GetFileName(Path.GetDirectoryName(f)), Mail: MimeMessage.Load(f))).ToList();
                Assert.Equal(new[] { "INBOX", "INBOX", "Work" }, eml.Select(e => e.Folder).OrderBy(s => s));
                MimeMessage report = eml.Single(e => e.Mail.Subject == "Report 2").Mail;
                // Report 2 is the only message whose SampleMail body Fill keeps, so it alone still
                // carries the attachment.
                Assert.Equal(SampleMail.Attachment, report.Attachments.OfType<MimePart>().Single().FileName);
            }
            finally
            {
                Clean(account);
            }
        }

        // Every run is the Demo edition: it stops after 25 messages.
        [Fact]
        public void DemoEditionStopsAfter25Messages()
        {
            string account = NewAccount();
            // Thirty messages go past the 25-message limit, so the row shows 30 found but only 25
            // converted.
            Fill(account, new Dictionary<string, int> { ["INBOX"] = 30 });
            using var dir = new TempDir();
            try
            {
                string output = Session.Run(string.Format(SignIn, account, Dovecot.Password) + "select Tab2Combo MBOX\nchoose " + dir.Path +
                    "\nclick Tab2Box1DestPathBrowseBT\nclick Tab2StartBackup\nwait 120\nshow Tab4Table\nwait\nquit\n", dir.Sub("home"));
                Assert.Contains("/INBOX | 30 | 25 | 0 | Completed", output);
                Assert.Contains("alert info: This will convert first 25 items in trial edition.", output);
                string mbox = Directory.GetFiles(dir.Path, "*.mbox", SearchOption.AllDirectories).Single();
                // With Multiline, each line starting with "Subject: " counts once, giving the
                // number of messages written to the mbox.
                Assert.Equal(25, Regex.Matches(File.ReadAllText(mbox), "^Subject: ", RegexOptions.Multiline).Count);
            }
            finally
            {
                Clean(account);
            }
        }

        [Fact]
        public void EmptyPasswordIsRefused()
        {
            using var dir = new TempDir();
            // An empty {1} leaves the password blank; the app must raise an alert and leave the
            // folder table at a single row.
            string output = Session.Run(string.Format(SignIn, NewAccount(), "") + "show Tab2Table\nwait\nquit\n", dir.Sub("home"));
            Assert.Contains("alert: Password is missing", output);
            Assert.Contains("Tab2Table NSOutlineView rows=1 ", output);
        }

        static string NewAccount()
        {
            // A ten-character random hex suffix gives every test its own address, so tests sharing
            // the fixture see separate mailboxes.
            return "j7-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";
        }

        static int Row(string tree, string folder)
        {
            // Returns the leading number of a tree line such as "4: [ ] Work (1)", which gives 4
            // for Work. The folder name goes into the pattern unescaped, and int.Parse throws if
            // the folder is not listed.
            return int.Parse(Regex.Match(tree, @"(\d+):\s+\[.\] " + folder + @" \(").Groups[1].Value);
        }

        static ImapClient Connect(string account)
        {
            var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            // StartTlsWhenAvailable upgrades the connection to TLS only if the server offers it.
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(account, Dovecot.Password);
            return client;
        }

        // Message n of a folder is "Note n"; the second is SampleMail's message with its attachment.
        static void Fill(string account, Dictionary<string, int> folders)
        {
            using ImapClient client = Connect(account);
            foreach (var pair in folders)
            {
                // INBOX already exists; any other name is created under the first personal
                // namespace, with true making it a folder that holds messages.
                MailKit.IMailFolder folder = pair.Key == "INBOX" ? client.Inbox : client.GetFolder(client.PersonalNamespaces[0]).Create(pair.Key, true);
                for (int n = 1; n <= pair.Value; n++)
                {
                    // Each message is parsed afresh from SampleMail.Eml, so edits don't carry
                    // over; a new Message-Id keeps the copies distinct.
                    MimeMessage mail = MimeMessage.Load(new MemoryStream(SampleMail.Eml));
                    mail.Subject = (n == 2 ? "Report " : "Note ") + n;
                    mail.MessageId = MimeKit.Utils.MimeUtils.GenerateMessageId();
                    // Replacing the body of every message except the second drops SampleMail's
                    // attachment from them.
                    if (n != 2)
                        mail.Body = new TextPart("plain") { Text = "Note " + n };
                    folder.Append(new MailKit.AppendRequest(mail));
                }
            }
            client.Disconnect(true);
        }

        static void Clean(string account)
        {
            using ImapClient client = Connect(account);
            foreach (MailKit.IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0]))
            {
                // INBOX cannot be deleted under IMAP, so its messages are flagged Deleted and
                // expunged, while every other folder is deleted outright.
                if (folder.FullName == "INBOX")
                {
                    folder.Open(MailKit.FolderAccess.ReadWrite);
                    // Silent stops the server from sending back the new flags of each message.
                    folder.Store(MailKit.UniqueIdRange.All, new MailKit.StoreFlagsRequest(MailKit.StoreAction.Add, MailKit.MessageFlags.Deleted) { Silent = true });
                    folder.Expunge();
                }
                else
                    folder.Delete();
            }
            client.Disconnect(true);
        }
    }
}
