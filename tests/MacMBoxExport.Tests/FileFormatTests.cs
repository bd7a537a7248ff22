using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Mbox;
using Aspose.Email.Storage.Pst;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The backup to files, one message through the engine calls the worker (bkThreadTab4Next_DoWorkSO)
    // makes for each format, then read back.
    public class FileFormatTests
    {
        readonly AttachmentExporter ae = new AttachmentExporter();

        static void AssertIsSample(MailMessage m)
        {
            Assert.Equal(SampleMail.Subject, m.Subject);
            Assert.Contains(SampleMail.Text, m.Body);
            Assert.Equal(SampleMail.Attachment, Assert.Single(m.Attachments).Name);
        }

        // The messages of an mbox file, read with MimeKit.
        static List<MailMessage> ReadMbox(string path)
        {
            var messages = new List<MailMessage>();
            using var stream = File.OpenRead(path);
            var parser = new MimeKit.MimeParser(stream, MimeKit.MimeFormat.Mbox);
            while (!parser.IsEndOfStream)
            {
                var ms = new MemoryStream();
                parser.ParseMessage().WriteTo(ms);
                ms.Position = 0;
                messages.Add(MailMessage.Load(ms));
            }
            return messages;
        }

        // The file name of a naming layout of GetSavingName, as the workers call it with the folder's
        // converted count: subject first with the day-first date (2 builds the same), the year-first
        // date (as in 3, 5, 7 and 9), sender first, date first, date and time, and the count alone.
        [Theory]
        [InlineData(0, "Quarterly report@Alice Example  alice@example com @05-03-2024")]
        [InlineData(1, "Quarterly report@Alice Example  alice@example com @2024-03-05")]
        [InlineData(4, "Alice Example  alice@example com @05-03-2024@Quarterly report")]
        [InlineData(6, "05-03-2024@Quarterly report@Alice Example  alice@example com")]
        [InlineData(8, "05-03-2024@09-07-02@Quarterly report@Alice Example  alice@example com")]
        [InlineData(10, "7")]
        public void NamingLayoutGivesItsFileName(int layout, string name)
        {
            MailMessage mail = SampleMail.Load(out MapiMessage mapi);
            Assert.Equal(name, ae.GetSavingName(mapi, mail, 7, layout));
        }

        // Types 1 and 2 (EML, EMLX): NameEmlFile names the file in the folder's directory, SaveEmlOrEmlx writes it.
        [Fact]
        public void EmlFileHoldsTheMessage()
        {
            using var dir = new TempDir();
            string folder = dir.Sub("Inbox"), path = "", temp = "";
            MailMessage mail = SampleMail.Load(out _);
            ae.ConvertedEMailsPerFolderCountList.Add(0);
            ae.NameEmlFile(ref path, dir.Path, "Inbox", "m1", 0, ref temp, 1);
            ae.SaveEmlOrEmlx(1, ref mail, path, temp);
            Assert.Equal(folder, Path.GetDirectoryName(path));
            AssertIsSample(MailMessage.Load(path));
        }

        // Type 3 (MSG): NameMsgFile names the file, SaveAsUnicodeMsg writes an Outlook message.
        [Fact]
        public void MsgFileIsAnOutlookMessage()
        {
            using var dir = new TempDir();
            string folder = dir.Sub("Inbox"), path = "";
            MailMessage mail = SampleMail.Load(out _);
            ae.NameMsgFile(ref path, dir.Path, "Inbox", "m1", 0);
            ae.SaveAsUnicodeMsg(ref mail, path);
            Assert.Equal(folder, Path.GetDirectoryName(path));
            Assert.Equal(new byte[] { 0xD0, 0xCF, 0x11, 0xE0 }, File.ReadAllBytes(path).Take(4));
            AssertIsSample(MailMessage.Load(path));
        }

        // Type 4 (MBOX): NameMboxFile names the folder's mbox file, OpenMboxWriter opens its writer.
        [Fact]
        public void MboxFileHoldsTheFoldersMessages()
        {
            using var dir = new TempDir();
            string path = "";
            FileStream stream = null;
            MboxrdStorageWriter writer = null;
            ae.NameMboxFile(ref path, "Inbox", dir.Path);
            Assert.Equal(1, ae.OpenMboxWriter(ref stream, path, ref writer));
            writer.WriteMessage(SampleMail.Load(out _));
            writer.WriteMessage(SampleMail.Load(out _));
            writer.Dispose();
            stream.Dispose();
            List<MailMessage> messages = ReadMbox(path);
            Assert.Equal(2, messages.Count);
            AssertIsSample(messages[0]);
        }

        // A path longer than 260 characters gets a shorter file name, still in the folder's own
        // directory under the destination and with one extension.
        [Fact]
        public void LongMboxPathStaysInTheDestination()
        {
            using var dir = new TempDir();
            string dest = Path.Combine(dir.Path, new string('d', 120), new string('e', 120)), path = "";
            ae.NameMboxFile(ref path, "Inbox", dest);
            Assert.Equal(Path.Combine(dest, "Inbox", "Inbox.mbox"), path);
        }

        // Type 8 (Thunderbird): OpenMboxWriterForAppend opens the profile folder's mbox file for appending.
        [Fact]
        public void ThunderbirdMboxKeepsEarlierMessages()
        {
            using var dir = new TempDir();
            string path = Path.Combine(dir.Path, "Inbox");
            for (int run = 0; run < 2; run++)
            {
                FileStream stream = null;
                MboxrdStorageWriter writer = null;
                Assert.Equal(1, ae.OpenMboxWriterForAppend(ref stream, path, ref writer));
                writer.WriteMessage(SampleMail.Load(out _));
                writer.Dispose();
                stream.Dispose();
            }
            List<MailMessage> messages = ReadMbox(path);
            Assert.Equal(2, messages.Count);
            AssertIsSample(messages[0]);
        }

        // Type 6 (MHT): NameMhtFile names the file, SaveAsMht writes the web archive.
        [Fact]
        public void MhtFileHoldsTheMessage()
        {
            using var dir = new TempDir();
            string folder = dir.Sub("Inbox"), path = "";
            ae.NameMhtFile(ref path, dir.Path, "m1", "Inbox", 0);
            ae.SaveAsMht(SampleMail.Load(out _), path);
            Assert.Equal(Path.Combine(folder, "m1.mht"), path);
            var mht = MimeKit.MimeMessage.Load(path);
            Assert.Equal(SampleMail.Subject, mht.Subject);
            Assert.Contains(SampleMail.Text, mht.HtmlBody);
        }

        // Type 5 (HTML): PrepareAttachmentOutput names the page and the attachment folder, SaveAsHtml writes
        // the page, SaveAttachmentsAndAddHtmlHeader saves the attachments and puts the message header in front.
        [Fact]
        public void HtmlPageShowsHeaderBodyAndSavedAttachment()
        {
            using var dir = new TempDir();
            dir.Sub("Inbox");
            string attDir = dir.Path, path = "";
            MailMessage mail = SampleMail.Load(out MapiMessage mapi);
            ae.PrepareAttachmentOutput(ref attDir, ref path, dir.Path, "m1", "Inbox", 0);
            ae.SaveAsHtml(mail, path);
            ae.SaveAttachmentsAndAddHtmlHeader(path, mapi, mail, attDir);
            string html = File.ReadAllText(path);
            Assert.Contains("<b>From:</b> Alice Example &lt;alice@example.com&gt;", html);
            Assert.Contains("<b>Subject:</b> " + SampleMail.Subject, html);
            Assert.Contains("<b>Attachments:</b> " + SampleMail.Attachment, html);
            Assert.Contains(SampleMail.Text, html);
            Assert.Equal(SampleMail.AttachmentText, File.ReadAllText(Path.Combine(attDir, SampleMail.Attachment)).Trim());
        }

        // Type 0 (PST): CreatePstStore creates the store, GetOrCreatePstFolderPath the folder path, and the worker adds the message.
        [Fact]
        public void PstHoldsTheMessageInItsFolder()
        {
            using var dir = new TempDir();
            string path = Path.Combine(dir.Path, "backup.pst");
            PersonalStorage pst = null;
            FolderInfo folder = null;
            Assert.Equal(0, ae.CreatePstStore(ref pst, path, ref folder, "05-03-2024"));
            Assert.Equal(0, ae.GetOrCreatePstFolderPath("Inbox/Projects", ref folder));
            SampleMail.Load(out MapiMessage mapi);
            folder.AddMessage(mapi);
            pst.Dispose();

            using PersonalStorage back = PersonalStorage.FromFile(path);
            Assert.Equal("05-03-2024_MacMBoxExport", back.Store.DisplayName);
            FolderInfo projects = back.RootFolder.GetSubFolder("Inbox").GetSubFolder("Projects");
            MapiMessage m = back.ExtractMessage(Assert.Single(projects.GetContents()));
            Assert.Equal(SampleMail.Subject, m.Subject);
            Assert.Contains(SampleMail.Text, m.Body);
        }

        // Type 9 (OLM): CreateXMLFile writes the message record into the folder's directory, and at the end
        // CreateOLMFile packs the destination into the archive (MainThreadCompleteProc).
        [Fact]
        public void OlmArchiveCarriesTheMessageRecord()
        {
            using var dir = new TempDir();
            string folder = dir.Sub("Inbox"), olm = Path.Combine(dir.Path, "Outlook for Mac Archive.olm");
            MailMessage mail = SampleMail.Load(out MapiMessage mapi);
            ae.CreateXMLFile(mail, mapi, folder + "/message_0.xml", folder, dir.Path);
            ae.CreateXMLFile(mail, mapi, dir.Sub("Entwürfe") + "/message_0.xml", dir.Sub("Entwürfe"), dir.Path);
            ae.CreateOLMFile(dir.Path, olm);

            // An entry: 20 bytes of header, the name, 2 bytes, the body length (big-endian), 12 bytes, the body.
            byte[] data = File.ReadAllBytes(olm), name = Encoding.UTF8.GetBytes("Inbox/message_0.xml");
            int at = data.AsSpan().IndexOf(name) + name.Length;
            Assert.True(at > name.Length);
            int length = data[at + 2] << 24 | data[at + 3] << 16 | data[at + 4] << 8 | data[at + 5];
            string xml = Encoding.UTF8.GetString(data, at + 18, length);
            // The header's third word is the body's CRC-32, low byte first.
            Assert.Equal(Crc32.CountCrc(data.AsSpan(at + 18, length).ToArray()), BitConverter.ToUInt32(data, at - name.Length - 12));
            Assert.Contains(SampleMail.Subject + "</OPFMessageCopySubject>", xml);
            Assert.Contains(SampleMail.Text, xml);
            Assert.Contains("OPFContactEmailAddressAddress=\"alice@example.com\"", xml);
            Assert.True(data.AsSpan().IndexOf(Encoding.UTF8.GetBytes("Inbox/com.microsoft.__Attachments/" + SampleMail.Attachment)) > 0);

            // The name length, the two bytes before the 1,1 marker, counts the name's UTF-8 bytes.
            name = Encoding.UTF8.GetBytes("Entwürfe/message_0.xml");
            at = data.AsSpan().IndexOf(name);
            Assert.Equal(name.Length, data[at - 4] | data[at - 3] << 8);
        }
    }
}
