// Stand-in for Aspose.Email's mboxrd writer (not served here): "From " separated MIME with mboxrd
// quoting (every ">*From " body line gets one more '>'), messages through MimeKit.
using System;
using System.Globalization;
using System.IO;
using System.Text;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageWriter : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;

        public MboxrdStorageWriter(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
        }

        public void WriteMessage(MailMessage message)
        {
            MemoryStream ms = new MemoryStream();
            message.MimeMessage.WriteTo(ms);
            string sender = message.From?.Address;
            DateTime date = message.Date == DateTime.MinValue ? DateTime.UtcNow : message.Date;
            StringBuilder sb = new StringBuilder();
            sb.Append("From ").Append(string.IsNullOrEmpty(sender) ? "MAILER-DAEMON" : sender).Append(' ')
              .Append(date.ToString("ddd MMM d HH:mm:ss yyyy", CultureInfo.InvariantCulture)).Append('\n');
            // Latin-1 maps each byte to one char, so the message bytes pass through unchanged.
            string text = Encoding.Latin1.GetString(ms.ToArray());
            foreach (string line in text.Replace("\r\n", "\n").TrimEnd('\n').Split('\n'))
            {
                if (line.TrimStart('>').StartsWith("From ", StringComparison.Ordinal))
                    sb.Append('>');
                sb.Append(line).Append('\n');
            }
            sb.Append('\n');
            byte[] bytes = Encoding.Latin1.GetBytes(sb.ToString());
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        public void Dispose()
        {
            stream.Flush();
            if (!leaveOpen)
                stream.Dispose();
        }
    }
}
