/*
 * Each test drives the app with a script of UI steps passed to Session.Run (pick a source row, set
 * fields, tick a checkbox, click, choose a folder, wait, quit), then checks the text that run
 * printed and the result, either EML files on disk or messages read back over IMAP. Source
 * accounts are filled by Seed before the run, and Subjects reads a destination account after it.
 * SourceBatch builds the script prefix shared by the first two tests. Every test works in its own
 * temporary home, which is deleted in a finally block even when an assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // Batch mode (Demo edition): the source batch (BatchModeDlg, BatchMode_Thread, the worker
    // bkThreadTab4Next_DoWork_BatchMode) and the destination batch (DestBatchModeDlg, the worker
    // bkThreadTab4Next_DoWork_BatchModeDest, accounts paired by position), on fresh local IMAP accounts.
    public class BatchModeTests : IClassFixture<Dovecot>
    {
        readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        string Account(string name)
        {
            return "batch-" + name + "-" + tag + "@localhost";
        }

        static ImapClient Connect(string account)
        {
            // The callback accepts any server certificate, and StartTlsWhenAvailable upgrades the
            // connection only if the server offers STARTTLS.
            var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), SecureSocketOptions.StartTlsWhenAvailable);
            // All accounts sign in with the one Dovecot.Password; the scripts type the same
            // password into the dialogs.
            client.Authenticate(account, Dovecot.Password);
            return client;
        }

        // Puts count messages into the account's INBOX; returns their subjects.
        static List<string> Seed(string account, int count)
        {
            // Each subject carries the account address, so messages seeded into different accounts
            // never share a subject, and the comparisons after a run can tell which account a
            // message came from.
            var subjects = new List<string>();
            using var client = Connect(account);
            for (int i = 0; i < count; i++)
            {
                var msg = new MimeMessage();
                msg.From.Add(MailboxAddress.Parse("sender" + i + "@localhost"));
                msg.To.Add(MailboxAddress.Parse(account));
                msg.Subject = account + " message " + i;
                msg.Body = new TextPart("plain") { Text = "Body " + i };
                client.Inbox.Append(msg);
                subjects.Add(msg.Subject);
            }
            client.Disconnect(true);
            return subjects;
        }

        // The subjects of every message in every folder of the account.
        static List<string> Subjects(string account)
        {
            var subjects = new List<string>();
            using var client = Connect(account);
            // Only the first personal namespace is walked; folders flagged NonExistent or NoSelect
            // cannot be opened and are skipped.
            foreach (IMailFolder folder in client.GetFolders(client.PersonalNamespaces[0]))
            {
                if (folder.Attributes.HasFlag(FolderAttributes.NonExistent) || folder.Attributes.HasFlag(FolderAttributes.NoSelect))
                    continue;
                folder.Open(FolderAccess.ReadOnly);
                // Fetch(0, -1) asks for the whole range, from the first message to the last.
                foreach (IMessageSummary s in folder.Fetch(0, -1, MessageSummaryItems.Envelope))
                    subjects.Add(s.Envelope.Subject);
            }
            client.Disconnect(true);
            return subjects;
        }

        // Opens the source batch dialog from the IMAP Server source and starts it with these accounts.
        static string SourceBatch(params string[] accounts)
        {
            // Row 29 of SourceList is the IMAP Server source. Show prints the checkbox's state to
            // the output, and checking it opens the batch dialog, which the steps after it fill
            // in.
            string actions = "row SourceList 29\nset Tab1Host " + Dovecot.Host + "\nset Tab1Port " + Dovecot.Port + "\n"
                + "show Tab1BatchModeCheck\ncheck Tab1BatchModeCheck on\n";
            foreach (string account in accounts)
                actions += "set EmailEdit " + account + "\nset PassEdit " + Dovecot.Password + "\nclick AddButtonClick:\n";
            // Wait 60 gives the batch run time to finish before the script goes on to the
            // destination steps.
            return actions + "click StartButtonClick:\nwait 60\n";
        }

        [Fact]
        public void SourceBatchOfTwoAccountsIsBackedUpToEmlInOneRun()
        {
            string a = Account("a"), b = Account("b");
            var expected = new Dictionary<string, List<string>> { [a] = Seed(a, 3), [b] = Seed(b, 2) };
            string home = Directory.CreateTempSubdirectory().FullName, dest = Path.Combine(home, "out");
            Directory.CreateDirectory(dest);
            try
            {
                // The choose step comes before the click on the browse button, so the path is
                // ready as the answer to the folder chooser that click opens.
                string output = Session.Run(SourceBatch(a, b)
                    + "select Tab2Combo EML\nchoose " + dest + "\nclick Tab2Box1DestPathBrowseBT\nclick Tab2StartBackup\nwait 60\nquit\n", home);

                // After the run, the batch checkbox is back to Off but still enabled and visible.
                Assert.Contains("Tab1BatchModeCheck NSButton title=\"Batch mode\" state=Off enabled=yes hidden=no", output);
                Assert.Contains("alert: Conversion Complete", output);
                Assert.DoesNotContain("exception:", output);
                // One run: each account's folder under the one dated output folder.
                var files = Directory.GetFiles(dest, "*.eml", SearchOption.AllDirectories);
                // Three steps up from a file such as dest/<dated>/<account>/<folder>/x.eml gives
                // dest/<dated>; a single distinct value means both accounts went into the one
                // dated folder.
                var dated = files.Select(f => Path.GetDirectoryName(Path.GetDirectoryName(Path.GetDirectoryName(f)))).Distinct();
                Assert.Single(dated);
                foreach (var pair in expected)
                {
                    // Two steps up from the file gives the account folder, whose name must be the
                    // account address, e.g. dest/<dated>/<a>/<folder>/x.eml belongs to a.
                    var back = files.Where(f => Path.GetFileName(Path.GetDirectoryName(Path.GetDirectoryName(f))) == pair.Key)
                        .Select(f => MimeMessage.Load(f).Subject).OrderBy(s => s);
                    // Both sides are sorted, so the order in which the files were written does not
                    // matter.
                    Assert.Equal(pair.Value.OrderBy(s => s), back);
                }
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }

        [Fact]
        public void DestinationBatchCopiesEachSourceAccountToItsPairedAccount()
        {
            string a = Account("a"), b = Account("b"), c = Account("c"), d = Account("d");
            List<string> fromA = Seed(a, 3), fromB = Seed(b, 2);
            string home = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // The destination accounts c and d are added in that order, so by position a pairs
                // with c and b with d.
                string output = Session.Run(SourceBatch(a, b)
                    + "select Tab2Combo IMAP Server\nshow Tab2BatchModeCheck\ncheck Tab2BatchModeCheck on\n"
                    + "set EmailEdit " + c + "\nset PassEdit " + Dovecot.Password + "\nclick AddButtonClick:\n"
                    + "set EmailEdit " + d + "\nset PassEdit " + Dovecot.Password + "\nclick AddButtonClick:\n"
                    + "set HostEdit " + Dovecot.Host + "\nset PortEdit " + Dovecot.Port + "\nclick StartButtonClick:\nwait 60\nquit\n", home);

                Assert.Contains("Tab2BatchModeCheck NSButton title=\"Batch mode\" state=Off enabled=yes hidden=no", output);
                Assert.Contains("alert: Conversion Complete", output);
                Assert.DoesNotContain("exception:", output);
                // Subjects reads every selectable folder of c, so this also fails if any message
                // from b landed in c.
                Assert.Equal(fromA.OrderBy(s => s), Subjects(c).OrderBy(s => s));
                Assert.Equal(fromB.OrderBy(s => s), Subjects(d).OrderBy(s => s));
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }

        // An empty address is refused by Add in both dialogs, so it never reaches the account lists:
        // Start then still finds no account.
        [Fact]
        public void EmptyAddressInEitherBatchDialogShowsMissingEmail()
        {
            string a = Account("a");
            string home = Directory.CreateTempSubdirectory().FullName;
            try
            {
                // Add with an empty EmailEdit gives the Missing Email alert; Start right after it
                // finds an empty list and gives Missing User Input.
                string empty = "set EmailEdit \nset PassEdit " + Dovecot.Password + "\nclick AddButtonClick:\nclick StartButtonClick:\n";
                // In the source dialog the empty address is refused first, then a is added and
                // started, so the script can reach the destination step.
                string output = Session.Run("row SourceList 29\nset Tab1Host " + Dovecot.Host + "\nset Tab1Port " + Dovecot.Port + "\n"
                    + "check Tab1BatchModeCheck on\n" + empty
                    + "set EmailEdit " + a + "\nset PassEdit " + Dovecot.Password + "\nclick AddButtonClick:\nclick StartButtonClick:\nwait 60\n"
                    + "select Tab2Combo IMAP Server\ncheck Tab2BatchModeCheck on\n" + empty
                    + "click CancelButtonClick:\nshow Tab2BatchModeCheck\nwait\nquit\n", home);

                string refusal = "alert: Missing Email\nalert info: You have not entered an email address.\n"
                    + "alert: Missing User Input\nalert info: You have not added any account.\n";
                // Split returns one piece more than the number of matches, so this asserts the
                // two-alert sequence appeared exactly twice, once for each dialog.
                Assert.Equal(2, output.Split(refusal).Length - 1);
                // Cancelling the destination dialog dismisses it and leaves its batch checkbox
                // Off.
                Assert.Contains("dismissed: DestBatchModeDlg\nTab2BatchModeCheck NSButton title=\"Batch mode\" state=Off", output);
                Assert.DoesNotContain("exception:", output);
            }
            finally
            {
                Directory.Delete(home, true);
            }
        }
    }
}
