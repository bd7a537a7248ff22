using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.IO;
using MailBee.ImapMail;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The local Dovecot (started with the other local servers by Session.StartServers).
    public sealed class Dovecot
    {
        public const string Host = "127.0.0.1", Port = "10143", Password = "secret";

        public Dovecot()
        {
            Session.StartServers();
        }
    }

    // Signing in to a source account (Tab1NextThread_LoginForLib2, as bkThreadTab4Next_DoWorkOffice365 calls
    // it) and to a destination account (Tab2MailBeeLoginReDLL through Tab2MailBeeLoginRe), and the copy of
    // a message into a new folder of the destination.
    public class ImapLoginTests : IClassFixture<Dovecot>
    {
        const string Source = ConstantsDll.SMI, Account = "test3@localhost";
        readonly AttachmentExporter ae = new AttachmentExporter();

        [Fact]
        public void MessageCopiedIntoNewFolderIsThereForTheSourceLogin()
        {
            Imap dest = null, src = null;
            int ind = -1;
            Assert.Equal(0, ae.Tab2MailBeeLoginReDLL(ref dest, Account, Dovecot.Password, Dovecot.Host, Dovecot.Port, ref ind));
            Assert.Equal("/", ae.MailBeeDelimeterDest);
            string dir = "Copy " + Guid.NewGuid().ToString("N").Substring(0, 8) + "/Inbox";
            try
            {
                Assert.Equal(0, ae.CreateIMAPFolderMailBee(ref dir, dest, ind));
                Aspose.Email.MailMessage mail = SampleMail.Load(out _);
                var msg = new MailBee.Mime.MailMessage();
                msg.LoadMessage(SampleMail.Eml);
                Assert.True(ae.TwoFive(mail));
                dest.UploadMessage(msg, dir, MessageFlagSet.SystemFlagsToString(SystemMessageFlags.Seen), msg.Date);

                Assert.Equal(1, ae.Tab1NextThread_LoginForLib2(ref src, Account, Dovecot.Password, Dovecot.Host, Dovecot.Port, Source));
                Assert.True(ae.sourceLoginFlag);
                var folders = new List<string>();
                foreach (Folder f in src.DownloadFolders()) folders.Add(f.Name);
                Assert.Contains(dir, folders);
                src.SelectFolder(dir);
                Assert.Equal(1, src.MessageCount);
                MailBee.Mime.MailMessage back = src.DownloadEntireMessage(1, false);
                Assert.Equal(SampleMail.Subject, back.Subject);
                var attached = new List<string>();
                foreach (MailBee.Mime.Attachment a in back.Attachments) attached.Add(a.Filename);
                Assert.Equal(new[] { SampleMail.Attachment }, attached);
            }
            finally
            {
                src?.Disconnect();
                dest.Disconnect();
                DeleteFolders(dir);
            }
        }

        // Removes the folder this test made, and its parent, with MailKit (the engine deletes no folders).
        static void DeleteFolders(string dir)
        {
            using var client = new MailKit.Net.Imap.ImapClient { ServerCertificateValidationCallback = (s, c, h, e) => true };
            client.Connect(Dovecot.Host, int.Parse(Dovecot.Port), MailKit.Security.SecureSocketOptions.StartTlsWhenAvailable);
            client.Authenticate(Account, Dovecot.Password);
            for (; dir.Length > 0; dir = dir.Contains('/') ? dir.Substring(0, dir.LastIndexOf('/')) : "")
            {
                try { client.GetFolder(dir).Delete(); } catch (MailKit.FolderNotFoundException) { }
            }
            client.Disconnect(true);
        }

        [Fact]
        public void SourceLoginRefusesWrongPassword()
        {
            Imap src = null;
            ae.sourceLoginFlag = true;
            Assert.Equal(2, ae.Tab1NextThread_LoginForLib2(ref src, Account, "wrong", Dovecot.Host, Dovecot.Port, Source));
            Assert.False(ae.sourceLoginFlag);
        }

        [Fact]
        public void DestinationLoginRefusesWrongPassword()
        {
            Imap dest = null;
            int ind = -1;
            Assert.Equal(1, ae.Tab2MailBeeLoginReDLL(ref dest, Account, "wrong", Dovecot.Host, Dovecot.Port, ref ind));
        }
    }
}
