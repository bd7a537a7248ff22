/*
 * Runs the application through Session.Run with a script of commands: pick a source row, fill
 * fields, click, choose paths, wait, show a control and quit. It then checks the text the run
 * returns together with the files, PST or IMAP folders it produced. Mailbox writes each source or
 * destination mailbox as folders of .eml files under Session.MailStore and deletes them on
 * dispose. The Dovecot fixture, shared by the class, is the IMAP destination read back with
 * MailKit. Report rows reach the log as folder | total | converted | failed | status.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Storage.Pst;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The Office 365, Exchange Server and Hosted Exchange sources (EWS over the mailbox store,
    // bkThreadTab4Next_DoWorkSourceOffice365), each run as a user drives the window; the results
    // are read back from the files, the store and the local Dovecot.
    public class EwsSourceTests : IClassFixture<Dovecot>
    {
        /// <summary>
        /// Shared tail of most scripts: start the backup, wait up to 120, and print the report
        /// table so its rows appear in the returned log before the session quits.
        /// </summary>
        const string Start = "click Tab2StartBackup\nwait 120\nshow Tab4Table\nwait\nquit\n";

        // The administrator reads two users from a CSV file and backs both up; each user's folders
        // go under the user's address, the empty folders before and between them being skipped.
        [Fact]
        public void AdminCsvUsersAreBackedUpToEml()
        {
            using var temp = new TempDir();
            using var admin = new Mailbox("admin");
            using var user1 = new Mailbox("user1", ("Inbox", "U1 first"), ("Inbox", "U1 second"), ("Inbox/Projects", "U1 plan"));
            using var user2 = new Mailbox("user2", ("Inbox", "U2 first"));
            string csv = Path.Combine(temp.Path, "users.csv"), output = temp.Sub("out");
            File.WriteAllText(csv, user1.Address + "\n" + user2.Address + "\n");
            // Row 49 with SourceAdminFlag on signs the admin in. As everywhere in these scripts,
            // each choose line comes right before the click that asks for a path: the CSV before
            // AdminCsv, the output folder before its browse button.
            string log = Session.Run("row SourceList 49\ncheck SourceAdminFlag on\nset Tab1Email " + admin.Address + "\nclick Tab1LoginButton\nwait 30\n" +
                "choose " + csv + "\nclick AdminCsv\nwait 30\nclick Tab2StartBackup\nwait 30\nselect Tab2Combo EML\nchoose " + output +
                "\nclick Tab2Box1DestPathBrowseBT\n" + Start, temp.Sub("home"));

            // Mailbox always creates Sent Items empty, so the run reports it with zero counts and
            // Skipped.
            Assert.Contains(user1.Address + "/Sent Items | 0 | 0 | 0 | Skipped", log);
            // Exactly one run folder is made under the output, and the users' folders sit inside
            // it under their addresses.
            string run = Directory.GetDirectories(output).Single();
            // Subjects sorts by subject, so file order and file names do not matter. The pattern
            // "*" reads every file in the folder as a message.
            Assert.Equal(new[] { "U1 first", "U1 second" }, Subjects(Path.Combine(run, user1.Address, "Inbox"), "*"));
            Assert.Equal(new[] { "U1 plan" }, Subjects(Path.Combine(run, user1.Address, "Inbox", "Projects"), "*"));
            Assert.Equal(new[] { "U2 first" }, Subjects(Path.Combine(run, user2.Address, "Inbox"), "*"));
        }

        // Exchange Server signs in without the port its form hides, and copies to a new IMAP account
        // under one run folder.
        [Fact]
        public void ExchangeServerCopiesToImapServer()
        {
            using var temp = new TempDir();
            using var source = new Mailbox("ex", ("Inbox", "First"), ("Inbox", "Second"), ("Inbox/Projects", "Plan"));
            // A fresh IMAP account for each run; ten hex digits of a GUID keep it apart from
            // earlier runs.
            string dest = "j10dst-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@localhost";
            string log = Session.Run(SignIn(21, source.Address) + "select Tab2Combo IMAP Server\nset Tab2Box3EmailEdit " + dest +
                "\nset Tab2Box3PassEdit secret\nset Tab2Box3HostEdit 127.0.0.1\nset Tab2Box3PortEdit 10143\n" + Start, temp.Path);

            Assert.Contains("alert: Conversion Complete", log);
            // The callback returns true for every certificate, so StartTLS to the local server
            // succeeds whatever certificate it shows.
            using var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(dest, Dovecot.Password);
            // Lists the personal namespace and drops INBOX itself, leaving the run folder and the
            // copied folders.
            var folders = client.GetFolders(client.PersonalNamespaces[0]).Where(f => f.FullName != "INBOX").ToList();
            // The run folder is the one folder whose parent is the namespace root, whose name is
            // empty.
            string root = folders.Single(f => f.ParentFolder.FullName == "").FullName;
            Assert.StartsWith("INBOX.MacMBoxExport_", root);
            // Ordinal sorting puts the run folder first because its name is a prefix of the other
            // two, giving root, root/Inbox, root/Inbox/Projects.
            Assert.Equal(new[] { root, root + "/Inbox", root + "/Inbox/Projects" }, folders.Select(f => f.FullName).OrderBy(n => n, StringComparer.Ordinal));
            Assert.Equal(new[] { "First", "Second" }, Subjects(folders.Single(f => f.FullName == root + "/Inbox")));
            Assert.Equal(new[] { "Plan" }, Subjects(folders.Single(f => f.FullName == root + "/Inbox/Projects")));
        }

        // Exchange Server: the contact and the calendar item go into the PST, under the CSV headers
        // of their kind, and beside the EML files as .vcf and .ics files; the report counts them.
        [Fact]
        public void ContactAndCalendarItemAreBackedUpToPstCsvAndEml()
        {
            using var temp = new TempDir();
            using var source = new Mailbox("items", ("Inbox", "First"));
            File.WriteAllText(Path.Combine(source.Dir, "Contacts", "c1.vcf"), "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Holm;Greta;;;\r\nFN:Greta Holm\r\nEMAIL;TYPE=INTERNET:greta@example.com\r\nEND:VCARD\r\n");
            Directory.CreateDirectory(Path.Combine(source.Dir, "Calendar"));
            File.WriteAllText(Path.Combine(source.Dir, "Calendar", "e1.ics"), "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//test//EN\r\nBEGIN:VEVENT\r\nUID:e1\r\n" +
                "DTSTAMP:20260401T090000Z\r\nDTSTART:20260512T100000Z\r\nDTEND:20260512T113000Z\r\nSUMMARY:Budget review\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            // One session backs up to the three formats in turn, each into a directory named by
            // the format's first three letters: Outlook(.pst) gives Out, CSV gives CSV, EML gives
            // EML. The report is shown after each run, so each folder row is logged three times.
            string log = Session.Run(SignIn(21, source.Address) + string.Concat(new[] { "Outlook(.pst)", "CSV", "EML" }.Select(format => "select Tab2Combo " + format +
                "\nchoose " + temp.Sub(format.Substring(0, 3)) + "\nclick Tab2Box1DestPathBrowseBT\nclick Tab2StartBackup\nwait 120\nshow Tab4Table\n")) + "quit\n", temp.Sub("home"));

            // Splitting on the row text gives one more piece than there are occurrences, so 3
            // means one Completed Contacts row per format.
            Assert.Equal(3, log.Split("/Contacts | 1 | 1 | 0 | Completed").Length - 1);
            Assert.Equal(3, log.Split("/Calendar | 1 | 1 | 0 | Completed").Length - 1);
            // Exactly one PST must exist anywhere under Out.
            using (PersonalStorage pst = PersonalStorage.FromFile(Directory.GetFiles(Path.Combine(temp.Path, "Out"), "*.pst", SearchOption.AllDirectories).Single()))
            {
                Assert.Equal(1, pst.RootFolder.GetSubFolder("Contacts").ContentCount);
                Assert.Equal(1, pst.RootFolder.GetSubFolder("Calendar").ContentCount);
            }
            // Finds the single file of that name under a format's directory, and fails if there is
            // none or several.
            string Read(string dir, string name) => File.ReadAllText(Directory.GetFiles(Path.Combine(temp.Path, dir), name, SearchOption.AllDirectories).Single());
            Assert.Contains("greta@example.com", Read("CSV", "Contacts.csv"));
            Assert.Contains("Budget review", Read("CSV", "Calendar.csv"));
            // The vCard file is named after its FN and the calendar file after its SUMMARY.
            Assert.Contains("FN:Greta Holm", Read("EML", "Greta Holm.vcf"));
            Assert.Contains("SUMMARY:Budget review", Read("EML", "Budget review.ics"));
        }

        // Office 365 to another mailbox on an Exchange server: without the server name the start
        // stops at its alert; with it the folders are made under one run folder.
        [Fact]
        public void Office365CopiesToExchangeMailboxOnceTheServerIsNamed()
        {
            using var temp = new TempDir();
            using var source = new Mailbox("o365", ("Inbox", "First"), ("Inbox", "Second"), ("Inbox/Projects", "Plan"));
            using var dest = new Mailbox("exdst");
            // The first click of Tab2StartBackup comes before Tab2Box4ServerEdit is filled, so it
            // must raise the Missing Server alert. Start clicks again once the name is set.
            string log = Session.Run("row SourceList 49\nset Tab1Email " + source.Address + "\nclick Tab1LoginButton\nwait 30\n" +
                "select Tab2Combo Exchange Server\nset Tab2Box4EmailEdit " + dest.Address + "\nset Tab2Box4PassEdit secret\nclick Tab2StartBackup\n" +
                "set Tab2Box4ServerEdit exchange.example.com\n" + Start, temp.Path);

            // Both alert lines and then the completion alert must appear adjacent and in this
            // order.
            Assert.Contains("alert: Missing Server\nalert info: You have not entered Exchange Server server name.\nalert: Conversion Complete", log);
            // The copy lands in the destination mailbox's directory in the store, under exactly
            // one MacMBoxExport_ folder.
            string run = Directory.GetDirectories(dest.Dir, "MacMBoxExport_*").Single();
            Assert.Equal(new[] { "First", "Second" }, Subjects(Path.Combine(run, "Inbox"), "*.eml"));
            Assert.Equal(new[] { "Plan" }, Subjects(Path.Combine(run, "Inbox", "Projects"), "*.eml"));
        }

        // Hosted Exchange: the addresses are extracted, then the attachments deleted in the mailbox
        // up to the Demo edition's 20, each message keeping its text.
        [Fact]
        public void HostedExchangeExtractsAddressesThenDeletesAttachmentsUpToTheDemoLimit()
        {
            using var temp = new TempDir();
            // Range(10, 21) yields Mail 10 to Mail 30. That is 21 copies of the sample, each with
            // its one attachment, one more than the Demo limit.
            using var source = new Mailbox("hx", Enumerable.Range(10, 21).Select(i => ("Inbox", "Mail " + i)).ToArray());
            string output = temp.Sub("out");
            // Extraction runs first into output. The second start, after Delete Attachments is
            // selected, changes the messages in the store itself.
            string log = Session.Run(SignIn(22, source.Address) + "select Tab2Combo Extract Email Addresses\nchoose " + output +
                "\nclick Tab2Box1DestPathBrowseBT\nclick Tab2StartBackup\nwait 120\nselect Tab2Combo Delete Attachments\n" + Start, temp.Sub("home"));

            Assert.Contains("Email ID extraction process is completed successfully", log);
            Assert.Contains("This will remove first 20 attachments", log);
            string inbox = Path.Combine(Directory.GetDirectories(output).Single(), "Inbox");
            Assert.StartsWith("alice@example.com,", Row(inbox, "From.csv"));
            Assert.StartsWith("bob@example.com,", Row(inbox, "To.csv"));
            Assert.StartsWith("carol@example.com,", Row(inbox, "Cc.csv"));
            var mails = Directory.GetFiles(Path.Combine(source.Dir, "Inbox"), "*.eml").Select(f => MimeMessage.Load(f)).ToList();
            // All 21 messages remain. With 20 attachments removed, exactly one message still
            // carries its attachment.
            Assert.Equal(21, mails.Count);
            Assert.Equal(1, mails.Count(m => m.Attachments.Any()));
            Assert.All(mails, m => Assert.Equal(SampleMail.Text, m.TextBody.Trim()));
        }

        static string SignIn(int row, string address)
        {
            // Sign-in used for the Exchange rows 21 and 22: address, password and server name are
            // filled, but no port.
            return "row SourceList " + row + "\nset Tab1Email " + address + "\nset Tab1Pass secret\nset HostExServer exchange.example.com\nclick Tab1LoginButton\nwait 30\n";
        }

        static List<string> Subjects(string dir, string pattern)
        {
            // Subjects of all files matching the pattern, sorted so the asserts do not depend on
            // directory order.
            return Directory.GetFiles(dir, pattern).Select(f => MimeMessage.Load(f).Subject).OrderBy(s => s).ToList();
        }

        static List<string> Subjects(IMailFolder folder)
        {
            folder.Open(FolderAccess.ReadOnly);
            // Fetch(0, -1) reads the envelope of every message in the folder, which was opened
            // read-only first.
            var subjects = folder.Fetch(0, -1, MessageSummaryItems.Envelope).Select(m => m.Envelope.Subject).OrderBy(s => s).ToList();
            folder.Close();
            return subjects;
        }

        // The one address row of a CSV file (rows end with </tbody></table>).
        static string Row(string dir, string name)
        {
            string text = File.ReadAllText(Path.Combine(dir, name));
            // Splits on the table end, drops empty pieces and trims the rest. Single fails unless
            // exactly one piece contains an @.
            return text.Split("</tbody></table>", StringSplitOptions.RemoveEmptyEntries).Select(r => r.Trim()).Single(r => r.Contains('@'));
        }

        // A fresh mailbox in the store: empty Contacts and Sent Items folders (as a real mailbox has)
        // and the sample message, with the subjects given, in the folders given.
        sealed class Mailbox : IDisposable
        {
            public readonly string Address, Dir;

            public Mailbox(string role, params (string Folder, string Subject)[] mails)
            {
                // A unique address per mailbox (j10, the role and ten hex digits of a GUID), so
                // each run gets its own directory.
                Address = "j10" + role + "-" + Guid.NewGuid().ToString("N").Substring(0, 10) + "@example.com";
                Dir = Path.Combine(Session.MailStore, Address);
                // Inbox, Contacts and Sent Items exist even when no message goes there, which
                // yields the skipped empty folders the admin test expects.
                foreach (string folder in new[] { "Inbox", "Contacts", "Sent Items" })
                    Directory.CreateDirectory(Path.Combine(Dir, folder));
                string eml = Encoding.UTF8.GetString(SampleMail.Eml);
                for (int i = 0; i < mails.Length; i++)
                {
                    // CreateDirectory accepts nested names such as Inbox/Projects and returns the
                    // existing folder when it is already there.
                    string folder = Directory.CreateDirectory(Path.Combine(Dir, mails[i].Folder)).FullName;
                    // Files are numbered m00, m01 and so on by their index across all folders. The
                    // subject is swapped by replacing the sample's literal Subject header line, so
                    // the new subject only appears if that line occurs in this exact form.
                    File.WriteAllText(Path.Combine(folder, "m" + i.ToString("00") + ".eml"), eml.Replace("Subject: " + SampleMail.Subject, "Subject: " + mails[i].Subject));
                }
            }

            public void Dispose()
            {
                // Deletes the mailbox directory recursively, together with anything the run wrote
                // into it, such as a destination's run folder.
                Directory.Delete(Dir, true);
            }
        }
    }
}
