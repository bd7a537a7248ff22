using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MailKit.Net.Imap;
using MailKit.Security;
using MimeKit;
using Xunit;

namespace MacMBoxExport.Tests
{
    // Copies to Office 365 / Exchange and to Outlook.com / Hotmail from each kind of source
    // (Tab2_EWSLoginThread and its workers), and the cloud destinations, each run as a user drives
    // the window: on fresh Dovecot accounts and fresh mailboxes of the local store, read back after.
    public class CopyAndCloudTests : IClassFixture<Dovecot>, IDisposable
    {
        const string Start = "click Tab2StartBackup\nwait\nshow Tab4Table\nshow Tab2WaitMessage2\nwait\nquit\n";
        readonly List<string> mailboxes = new List<string>();
        readonly TempDir temp = new TempDir();

        static string Unique(string what)
        {
            return "j11-" + what + "-" + Guid.NewGuid().ToString("N").Substring(0, 8);
        }

        // A Dovecot account with the messages "Message 1".."Message n" in its INBOX.
        static string ImapSource(int count)
        {
            string account = Unique("src") + "@localhost";
            using var client = new ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(account, Dovecot.Password);
            for (int i = 1; i <= count; i++)
            {
                var mail = new MimeMessage(new[] { new MailboxAddress("Alice", "alice@example.com") }, new[] { MailboxAddress.Parse(account) },
                    "Message " + i, new TextPart("plain") { Text = "Body " + i });
                client.Inbox.Append(new MailKit.AppendRequest(mail));
            }
            client.Disconnect(true);
            return "row SourceList 29\nset Tab1Email " + account + "\nset Tab1Pass secret\nset Tab1Host 127.0.0.1\nset Tab1Port 10143\nclick Tab1LoginButton\nwait\n";
        }

        // A mailbox of the local store (the Exchange and Graph stand-ins) with an empty Inbox, or
        // with two messages, a contact in contactDir and an event in the calendar "Calendar".
        string StoreMailbox(string address, string contactDir = null)
        {
            string box = Path.Combine(Session.MailStore, address);
            mailboxes.Add(box);
            Directory.CreateDirectory(Path.Combine(box, "Inbox"));
            if (contactDir == null)
                return box;
            for (int i = 1; i <= 2; i++)
                File.WriteAllText(Path.Combine(box, "Inbox", "m" + i + ".eml"), "From: Bob <bob@example.com>\r\nTo: " + address +
                    "\r\nSubject: Message " + i + "\r\nDate: Wed, 06 Mar 2024 10:00:00 +0000\r\n\r\nBody " + i + "\r\n");
            Directory.CreateDirectory(Path.Combine(box, contactDir));
            File.WriteAllText(Path.Combine(box, contactDir, "c1.vcf"), "BEGIN:VCARD\r\nVERSION:3.0\r\nN:Stone;Carol;;;\r\nFN:Carol Stone\r\nEMAIL;TYPE=INTERNET:carol@example.com\r\nEND:VCARD\r\n");
            Directory.CreateDirectory(Path.Combine(box, "Calendar", "Calendar"));
            File.WriteAllText(Path.Combine(box, "Calendar", "Calendar", "e1.ics"), "BEGIN:VCALENDAR\r\nVERSION:2.0\r\nPRODID:-//test//EN\r\nBEGIN:VEVENT\r\nUID:e1\r\n" +
                "DTSTAMP:20240301T090000Z\r\nDTSTART:20240310T090000Z\r\nDTEND:20240310T100000Z\r\nSUMMARY:Planning meeting\r\nORGANIZER;CN=Bob:mailto:" + address +
                "\r\nEND:VEVENT\r\nEND:VCALENDAR\r\n");
            return box;
        }

        // The subjects of the messages the run copied into the mailbox (its own Inbox left out),
        // each with the name of the folder it landed in.
        static string[] Copied(string box)
        {
            return Directory.GetFiles(box, "*.eml", SearchOption.AllDirectories).Where(f => Path.GetDirectoryName(f) != Path.Combine(box, "Inbox"))
                .Select(f => Path.GetFileName(Path.GetDirectoryName(f)) + "/" + MimeMessage.Load(f).Subject).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        static string[] Messages(string folder, int count)
        {
            return Enumerable.Range(1, count).Select(i => folder + "/Message " + i).OrderBy(s => s, StringComparer.Ordinal).ToArray();
        }

        static string Items(string dir, string pattern)
        {
            return string.Concat(Directory.GetFiles(dir, pattern, SearchOption.AllDirectories).Select(File.ReadAllText));
        }

        public void Dispose()
        {
            foreach (string box in mailboxes)
                if (Directory.Exists(box))
                    Directory.Delete(box, true);
            temp.Dispose();
        }

        // IMAP source to Office 365 (bkThreadTab4Next_DoWorkOffice365, MSAL sign-in), Exchange
        // Server (the same worker, password sign-in) and Outlook.com (bkThreadTab4Next_DoWorkTO,
        // Graph): the run folder gets the INBOX, up to the Demo limit of 25 messages.
        [Theory]
        [InlineData("Office 365", "Tab2Box4EmailEdit", "")]
        [InlineData("Exchange Server", "Tab2Box4EmailEdit", "set Tab2Box4PassEdit secret\nset Tab2Box4ServerEdit 127.0.0.1\n")]
        [InlineData("Outlook", "Tab2Box3EmailEdit", "")]
        public void ImapSourceCopiesToExchangeOrOutlookComUpToDemoLimit(string destination, string emailField, string more)
        {
            string address = Unique("dst") + "@example.com", box = StoreMailbox(address);
            string output = Session.Run(ImapSource(26) + "select Tab2Combo " + destination + "\nset " + emailField + " " + address + "\n" + more + Start, temp.Path);

            Assert.Contains("INBOX | 26 | 25 | 0 | Completed", output);
            Assert.Contains("This will convert first 25 items in trial edition.", output);
            Assert.Equal(25, Copied(box).Length);
            Assert.All(Copied(box), s => Assert.StartsWith("INBOX/Message ", s));
        }

        // Exchange source to Outlook.com (bkThreadTab4Next_DoWorkSourceOffice365TO after
        // Tab2EWS_LoginO): mail, the contact and the event arrive; to Exchange Server
        // (bkThreadTab4Next_DoWorkSourceOffice365): mail and the event, contacts having no upload.
        [Theory]
        [InlineData("Outlook", "Tab2Box3EmailEdit", "", true)]
        [InlineData("Exchange Server", "Tab2Box4EmailEdit", "set Tab2Box4PassEdit secret\nset Tab2Box4ServerEdit 127.0.0.1\n", false)]
        public void ExchangeSourceCopiesMailAndEventsToOutlookComOrExchange(string destination, string emailField, string more, bool graph)
        {
            string source = Unique("ex") + "@example.com", address = Unique("dst") + "@example.com", box = StoreMailbox(address);
            StoreMailbox(source, Path.Combine("Contacts", "Contacts"));
            string output = Session.Run("row SourceList 21\nset Tab1Email " + source + "\nset Tab1Pass secret\nset HostExServer 127.0.0.1\nclick Tab1LoginButton\nwait\n" +
                "select Tab2Combo " + destination + "\nset " + emailField + " " + address + "\n" + more + Start, temp.Path);

            Assert.Contains("alert: Conversion Complete", output);
            Assert.Equal(Messages("Inbox", 2), Copied(box));
            Assert.Equal(graph, Directory.Exists(Path.Combine(box, "Contacts")) && Items(Path.Combine(box, "Contacts"), "*.vcf").Contains("FN:Carol Stone"));
            Assert.Contains("SUMMARY:Planning meeting", Items(Path.Combine(box, "Calendar"), "*.ics"));
        }

        // Outlook.com source to Office 365 (bkThreadTab4Next_DoWorkOffice365SO: mail and the event,
        // contacts skipped) and to Hotmail (bkThreadTab4Next_DoWorkSOTO: mail, contact, event).
        [Theory]
        [InlineData("Office 365", "Tab2Box4EmailEdit", false)]
        [InlineData("Hotmail", "Tab2Box3EmailEdit", true)]
        public void OutlookComSourceCopiesToOffice365OrHotmail(string destination, string emailField, bool graph)
        {
            string source = Unique("olsrc") + "@outlook.com", address = Unique("dst") + "@example.com", box = StoreMailbox(address);
            StoreMailbox(source, "Contacts");
            string output = Session.Run("row SourceList 50\nset Tab1Email " + source + "\nclick Tab1LoginButton\nwait\n" +
                "select Tab2Combo " + destination + "\nset " + emailField + " " + address + "\n" + Start, temp.Path);

            Assert.Contains("alert: Conversion Complete", output);
            Assert.Equal(Messages("Inbox", 2), Copied(box));
            Assert.Equal(graph, Directory.Exists(Path.Combine(box, "Contacts")) && Items(Path.Combine(box, "Contacts"), "*.vcf").Contains("FN:Carol Stone"));
            Assert.Contains("SUMMARY:Planning meeting", Items(Path.Combine(box, "Calendar"), "*.ics"));
        }

        // An Exchange destination that refuses the sign-in stops before any copy, with the status
        // "Unable to connect.". The Exchange stand-in keeps no passwords, so the refused sign-in
        // is that of an address it does not hold (the same 401 a wrong password gets).
        [Fact]
        public void RefusedExchangeDestinationSignInShowsUnableToConnect()
        {
            string address = Unique("nobody") + "@example.com";
            string output = Session.Run(ImapSource(1) + "select Tab2Combo Exchange Server\nset Tab2Box4EmailEdit " + address +
                "\nset Tab2Box4PassEdit wrong\nset Tab2Box4ServerEdit 127.0.0.1\n" + Start, temp.Path);

            Assert.Contains("Tab2WaitMessage2 NSTextField value=\"Unable to connect.\"", output);
            Assert.Contains("Tab4Table NSTableView rows=0", output);
            Assert.DoesNotContain("Conversion Complete", output);
            Assert.False(Directory.Exists(Path.Combine(Session.MailStore, address)));
        }

        // IMAP source to Dropbox and to Google Drive: signing in disables the sign-in button, the
        // run goes through the folder, and a Google Drive profile is listed again on the next start.
        // (The engine's EML names end in digits, not ".eml", so the upload batches find nothing.)
        [Theory]
        [InlineData("DropBox", "")]
        [InlineData("google drive", "set AuthCombo j11-profile@gmail.com\n")]
        public void CloudDestinationSignsInAndRunsTheFolders(string destination, string profile)
        {
            string home = temp.Sub("home");
            string output = Session.Run(ImapSource(3) + "select Tab2Combo " + destination + "\n" + profile + "click DestPopupAuth\nshow DestPopupAuth\n" + Start, home);

            Assert.Contains("DestPopupAuth NSButton title=\"Sign in to " + destination + "\" state=Off enabled=no", output);
            Assert.Contains("INBOX | 3 | 3 | 0", output);
            Assert.Contains("alert: Conversion Complete", output);
            string drive = Path.Combine(home, "cloud", destination == "DropBox" ? "Dropbox" : "GoogleDrive");
            Assert.Equal(new[] { "Message 1", "Message 2", "Message 3" }, Directory.GetFiles(drive, "*", SearchOption.AllDirectories).Select(f => Path.GetFileName(f).Split('@')[0]).OrderBy(s => s));
            if (profile.Length > 0)
                Assert.Contains("AuthCombo NSComboBox value=\"j11-profile@gmail.com\" items=\"j11-profile@gmail.com\"",
                    Session.Run("select Tab2Combo google drive\nshow AuthCombo\nquit\n", home));
        }

        // The Demo limit of 25 holds for a cloud destination too, though the files are counted
        // only as they are uploaded.
        [Fact]
        public void CloudDestinationUploadsUpToDemoLimit()
        {
            string home = temp.Sub("home");
            string output = Session.Run(ImapSource(26) + "select Tab2Combo DropBox\nclick DestPopupAuth\n" + Start, home);

            Assert.Contains("INBOX | 26 | 25 | 0", output);
            Assert.Equal(25, Directory.GetFiles(Path.Combine(home, "cloud", "Dropbox"), "*", SearchOption.AllDirectories).Length);
        }
    }
}
