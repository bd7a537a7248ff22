/*
 * Checks three actions the application takes on an IMAP source, each driven by a Session.Run
 * script: copying folders to a second IMAP account, deleting attachments of a chosen type while
 * saving them, and extracting addresses into CSV files. Each test seeds fresh accounts through
 * MailKit with Open, Mail and Append. It then signs in with SignIn, picks the action in Tab2Combo
 * and ends with the shared Start suffix. Results are read back from the server with Read, which
 * also checks that every message kept the Received timestamp, or from the written files with Csv.
 * No account is cleaned up afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The IMAP source's copy to another IMAP account, attachment deletion and address extraction
    // (bkThreadTab4Next_DoWork), each run as a user drives the window, on fresh accounts of the
    // local Dovecot; the results are read back with MailKit and from the CSV files.
    public class ImapCopyDeleteExtractTests : IClassFixture<Dovecot>
    {
        /// <summary>
        /// Every seeded message gets this value as both its Date header and its IMAP internal date,
        /// so Read can check that a copy or rewrite kept both.
        /// </summary>
        static readonly DateTimeOffset Received = new DateTimeOffset(2024, 3, 5, 9, 7, 2, TimeSpan.Zero);

        [Fact]
        public void CopyToImapServerKeepsFoldersFlagsAndDates()
        {
            // Two separate accounts on the same server, one read from and one copied into.
            string source = NewAccount("src"), dest = NewAccount("dst");
            using (var client = Open(source))
            {
                Append(client, "INBOX", Mail("First", "alice@example.com"), MessageFlags.Seen | MessageFlags.Flagged);
                Append(client, "INBOX", Mail("Second", "bob@example.com"), MessageFlags.None);
                Append(client, "Work", Mail("Third", "carol@example.com"), MessageFlags.Seen | MessageFlags.Answered);
            }
            using var temp = new TempDir();
            // The destination fields point at the same local Dovecot with the shared password, and
            // Start runs the action, waits, and prints the report.
            string output = Session.Run(SignIn(source) + "select Tab2Combo IMAP Server\nset Tab2Box3EmailEdit " + dest +
                "\nset Tab2Box3PassEdit secret\nset Tab2Box3HostEdit 127.0.0.1\nset Tab2Box3PortEdit 10143\n" + Start, temp.Path);

            Assert.Contains("alert: Conversion Complete", output);
            using var back = Open(dest);
            // A new account lists only INBOX, so the run's parent folder goes under the INBOX. prefix.
            var copied = back.GetFolders(back.PersonalNamespaces[0]).Where(f => f.FullName.StartsWith("INBOX.MacMBoxExport_")).ToList();
            // Read gives "Subject:flags" in fetch order, so the copy must keep both message order
            // and each message's flags.
            Assert.Equal(new[] { "First:Seen, Flagged", "Second:None" }, Read(copied.Single(f => f.Name == "INBOX")));
            Assert.Equal(new[] { "Third:Seen, Answered" }, Read(copied.Single(f => f.Name == "Work")));
        }

        [Fact]
        public void DeleteAttachmentsTakesOnlyChosenTypeUpToTheDemoLimit()
        {
            string source = NewAccount("src");
            using (var client = Open(source))
            {
                // The message has an inline image tied in by Content-ID, a PDF and a text file;
                // only the PDF is of the ticked type, so the image and notes.txt must stay.
                var report = new BodyBuilder { HtmlBody = "<p>See <img src=\"cid:logo1\"></p>" };
                report.LinkedResources.Add("logo.png", new byte[] { 137, 80, 78, 71, 1, 2, 3 }).ContentId = "logo1";
                report.Attachments.Add("report.pdf", Pdf);
                report.Attachments.Add("notes.txt", new byte[] { 110, 111, 116, 101 });
                Append(client, "INBOX", Mail("Report", "alice@example.com", report), MessageFlags.Seen | MessageFlags.Flagged);
                var many = new BodyBuilder { TextBody = "Many files." };
                // Twenty-one PDFs in one message push the total past the limit of twenty.
                for (int i = 1; i <= 21; i++)
                    many.Attachments.Add("b" + i.ToString("00") + ".pdf", Pdf);
                Append(client, "INBOX", Mail("Many", "bob@example.com", many), MessageFlags.None);
                var plan = new BodyBuilder { TextBody = "Work stuff." };
                plan.Attachments.Add("plan.pdf", Pdf);
                Append(client, "Work", Mail("Plan", "carol@example.com", plan), MessageFlags.Seen);
            }
            using var temp = new TempDir();
            string saved = temp.Sub("saved");
            // With these ticks the run must remove PDFs only and save each removed one under
            // saved, as the final file count checks.
            string output = Session.Run(SignIn(source) + "select Tab2Combo Delete Attachments\nchoose " + saved + "\nclick Tab2Box1DestPathBrowseBT\n" +
                "check Tab3AttCheck on\ncheck Tab3AttExtCheck on\ncheck Tab3AttPdfCheck on\ncheck Tab3AttSaveCheck on\n" + Start, Path.Combine(temp.Path, "home"));

            // The demo alert announces the twenty-attachment cap before anything is removed.
            Assert.Contains("This will remove first 20 attachments", output);
            using var back = Open(source);
            // Work comes first (plan.pdf), then report.pdf, then 18 of the 21: 20 in all.
            Assert.Equal(new[] { "Plan:Seen:" }, Read(back.GetFolder("Work"), true));
            // The three left in Many are its last ones, so removal walks the parts in order, and
            // the message keeps its flags.
            Assert.Equal(new[] { "Report:Seen, Flagged:logo.png(inline) notes.txt", "Many:None:b19.pdf b20.pdf b21.pdf" }, Read(back.Inbox, true));
            // Counted across all sub-folders, because the saved files may sit below saved itself.
            Assert.Equal(20, Directory.GetFiles(saved, "*.pdf", SearchOption.AllDirectories).Length);
        }

        [Fact]
        public void ExtractAddressesWritesEachOncePerFieldAndFolder()
        {
            string source = NewAccount("src");
            FillForExtract(source);
            using var temp = new TempDir();
            string output = Session.Run(SignIn(source) + "select Tab2Combo Extract Email Addresses\nchoose " + temp.Path +
                "\nclick Tab2Box1DestPathBrowseBT\n" + Start, Path.Combine(temp.Path, "home"));

            Assert.Contains("Email ID extraction process is completed successfully", output);
            // Display names are dropped, and alice appears once in From though both messages are
            // from her.
            Assert.Equal(new[] { "alice@example.com" }, Csv(temp.Path, "From.csv"));
            Assert.Equal(new[] { "bob@example.com", "erin@example.com" }, Csv(temp.Path, "To.csv"));
            // Carol comes from Plain and alice from Attached; alice is listed here even though she
            // is already in From.CSV, because each field has its own file.
            Assert.Equal(new[] { "carol@example.com", "alice@example.com" }, Csv(temp.Path, "Cc.csv"));
            Assert.Equal(new[] { "frank@example.com" }, Csv(temp.Path, "Bcc.csv"));
            // Dan is written once despite two mentions, and the link in the second body is not
            // taken for an address.
            Assert.Equal(new[] { "dan@example.org" }, Csv(temp.Path, "Body.csv"));
        }

        // One CSV for all fields, and only the message that has an attachment.
        [Fact]
        public void ExtractAddressesToOneCsvFromMessagesWithAttachments()
        {
            string source = NewAccount("src");
            FillForExtract(source);
            using var temp = new TempDir();
            Session.Run(SignIn(source) + "select Tab2Combo Extract Email Addresses\nchoose " + temp.Path + "\nclick Tab2Box1DestPathBrowseBT\n" +
                "check Tab3ExtractEmailCheck1 on\ncheck Tab3ExtractEmailCheck on\n" + Start, Path.Combine(temp.Path, "home"));

            string file = Directory.GetFiles(temp.Path, "*.csv", SearchOption.AllDirectories).Single();
            // Only Attached counts: alice from From, whose repeat in Cc is not written again, then
            // bob and erin from To, frank from Bcc, and dan from the body; carol, who is only in
            // Plain, is absent.
            Assert.Equal(new[] { "alice@example.com", "bob@example.com", "erin@example.com", "frank@example.com", "dan@example.org" },
                Csv(Path.GetDirectoryName(file), Path.GetFileName(file)));
        }

        [Fact]
        public void CopyToImapServerWithWrongPasswordStopsAtTheLogin()
        {
            string source = NewAccount("src"), dest = NewAccount("dst");
            using (var client = Open(source))
                Append(client, "INBOX", Mail("First", "alice@example.com"), MessageFlags.None);
            using var temp = new TempDir();
            string output = Session.Run(SignIn(source) + "select Tab2Combo IMAP Server\nset Tab2Box3EmailEdit " + dest +
                "\nset Tab2Box3PassEdit wrong\nset Tab2Box3HostEdit 127.0.0.1\nset Tab2Box3PortEdit 10143\nclick Tab2StartBackup\nwait 60\nshow Tab2WaitMessage2\nquit\n", temp.Path);

            // The wait message must show the connection failure and no completion alert may
            // appear.
            Assert.Contains("Tab2WaitMessage2 NSTextField value=\"Unable to connect.\"", output);
            Assert.DoesNotContain("Conversion Complete", output);
            using var back = Open(dest);
            // The destination must still list only INBOX, so nothing was created there.
            Assert.Equal(new[] { "INBOX" }, back.GetFolders(back.PersonalNamespaces[0]).Select(f => f.FullName));
        }

        const string Start = "click Tab2StartBackup\nwait 120\nshow Tab4Table\nwait\nquit\n";
        /// <summary>
        /// The same content is used for every .pdf attachment.
        /// </summary>
        static readonly byte[] Pdf = System.Text.Encoding.ASCII.GetBytes("%PDF-1.4\n% test\n");

        static string NewAccount(string role)
        {
            return "j8" + role + "-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";
        }

        static string SignIn(string account)
        {
            // Host, port and password are fixed here and match the Dovecot constants Open uses.
            return "row SourceList 29\nset Tab1Email " + account + "\nset Tab1Pass secret\nset Tab1Host 127.0.0.1\nset Tab1Port 10143\nclick Tab1LoginButton\nwait 30\n";
        }

        static ImapClient Open(string account)
        {
            var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(account, Dovecot.Password);
            return client;
        }

        static MimeMessage Mail(string subject, string from, BodyBuilder body = null)
        {
            var mail = new MimeMessage { Subject = subject, Date = Received };
            mail.From.Add(MailboxAddress.Parse(from));
            mail.To.Add(MailboxAddress.Parse("owner@localhost"));
            // Without a body a plain "Hello." text is used; every message is addressed to
            // owner@localhost.
            mail.Body = (body ?? new BodyBuilder { TextBody = "Hello." }).ToMessageBody();
            return mail;
        }

        static void Append(ImapClient client, string folder, MimeMessage mail, MessageFlags flags)
        {
            // Looks the folder up by full name first and creates it only when missing, so repeated
            // appends to Work reuse one folder.
            IMailFolder target = folder == "INBOX" ? client.Inbox : client.GetFolders(client.PersonalNamespaces[0]).FirstOrDefault(f => f.FullName == folder)
                ?? client.GetFolder(client.PersonalNamespaces[0]).Create(folder, true);
            // Passing Received sets the internal date to it instead of the time of arrival.
            target.Append(mail, flags, Received);
        }

        // INBOX: one message without attachment, one with one; the From address comes again in Cc.
        static void FillForExtract(string account)
        {
            var plain = Mail("Plain", "Alice <alice@example.com>", new BodyBuilder { TextBody = "Write to <dan@example.org> please." });
            // Mail always adds owner@localhost to To, so To is cleared to leave only the intended
            // recipients.
            plain.To.Clear();
            plain.To.Add(MailboxAddress.Parse("bob@example.com"));
            plain.Cc.Add(MailboxAddress.Parse("carol@example.com"));
            var files = new BodyBuilder { TextBody = "Again <dan@example.org>, and <http://example.org/x>." };
            files.Attachments.Add("notes.txt", new byte[] { 110, 111, 116, 101 });
            var attached = Mail("Attached", "Alice <alice@example.com>", files);
            attached.To.Clear();
            attached.To.AddRange(new[] { MailboxAddress.Parse("bob@example.com"), MailboxAddress.Parse("Erin <erin@example.com>") });
            attached.Cc.Add(MailboxAddress.Parse("alice@example.com"));
            attached.Bcc.Add(MailboxAddress.Parse("frank@example.com"));
            using var client = Open(account);
            Append(client, "INBOX", plain, MessageFlags.None);
            Append(client, "INBOX", attached, MessageFlags.None);
        }

        // "Subject:flags" per message, with its attachments when asked; every date must be the source's.
        static List<string> Read(IMailFolder folder, bool attachments = false)
        {
            folder.Open(FolderAccess.ReadOnly);
            var rows = new List<string>();
            // Index 0 to -1 fetches every message in the folder along with its flags, internal
            // date and UID.
            foreach (var summary in folder.Fetch(0, -1, MessageSummaryItems.Flags | MessageSummaryItems.InternalDate | MessageSummaryItems.UniqueId))
            {
                MimeMessage mail = folder.GetMessage(summary.UniqueId);
                Assert.Equal(Received, summary.InternalDate);
                Assert.Equal(Received, mail.Date);
                // Recent is masked out because the server may set it on its own. Seen and Flagged
                // print as "Seen, Flagged" through the enum's text, and an empty set prints as
                // None.
                string row = mail.Subject + ":" + (summary.Flags.Value & ~MessageFlags.Recent);
                if (attachments)
                    row += ":" + string.Join(" ", mail.BodyParts.OfType<MimePart>().Where(p => p.FileName != null)
                        .Select(p => p.FileName + (p.ContentDisposition.Disposition == ContentDisposition.Inline ? "(inline)" : "")));
                rows.Add(row);
            }
            // The folder is closed so later calls on the same client can open other folders.
            folder.Close();
            return rows;
        }

        // The first field of each row of the one file of that name under root (rows end with </tbody></table>).
        static List<string> Csv(string root, string name)
        {
            string text = File.ReadAllText(Directory.GetFiles(root, name, SearchOption.AllDirectories).Single());
            // Splitting on the table end tag and skipping the first piece drops everything before
            // the first row end; each remaining piece yields its HTML-decoded text up to the first
            // comma, so "head</tbody></table>a@x,1</tbody></table>" gives a@x.
            return text.Split("</tbody></table>", StringSplitOptions.RemoveEmptyEntries).Skip(1)
                .Select(row => WebUtility.HtmlDecode(row.Split(',')[0])).ToList();
        }
    }
}
