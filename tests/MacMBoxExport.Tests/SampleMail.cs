using System;
using System.IO;
using System.Text;
using Aspose.Email;
using Aspose.Email.Mapi;

namespace MacMBoxExport.Tests
{
    // The message the tests export: HTML and text body, one attachment.
    static class SampleMail
    {
        public const string Subject = "Quarterly report", Text = "The figures for March are attached.";
        public const string Attachment = "notes.txt", AttachmentText = "Revenue grew by nine percent.";

        public static readonly byte[] Eml = Encoding.UTF8.GetBytes(string.Join("\r\n",
            "From: Alice Example <alice@example.com>", "To: Bob Stone <bob@example.com>", "Cc: carol@example.com",
            "Subject: " + Subject, "Date: Tue, 05 Mar 2024 09:07:02 +0000", "Message-ID: <q1@example.com>",
            "MIME-Version: 1.0", "Content-Type: multipart/mixed; boundary=\"mix\"", "",
            "--mix", "Content-Type: multipart/alternative; boundary=\"alt\"", "",
            "--alt", "Content-Type: text/plain; charset=utf-8", "", Text,
            "--alt", "Content-Type: text/html; charset=utf-8", "", "<html><body><p>" + Text + "</p></body></html>",
            "--alt--", "--mix", "Content-Type: text/plain; name=\"" + Attachment + "\"",
            "Content-Disposition: attachment; filename=\"" + Attachment + "\"", "", AttachmentText, "--mix--", ""));

        // As the workers load a message: one stream gives the Aspose message and then its MAPI view.
        public static MailMessage Load(out MapiMessage mapi)
        {
            var mem = new MemoryStream(Eml);
            MailMessage mail = MailMessage.Load(mem);
            mapi = MapiMessage.Load(mem);
            return mail;
        }
    }

    // A folder of its own for one test, removed with everything in it.
    sealed class TempDir : IDisposable
    {
        public readonly string Path = Directory.CreateTempSubdirectory("mbx-test-").FullName;

        public string Sub(string name)
        {
            return Directory.CreateDirectory(System.IO.Path.Combine(Path, name)).FullName;
        }

        public void Dispose()
        {
            Directory.Delete(Path, true);
        }
    }
}
