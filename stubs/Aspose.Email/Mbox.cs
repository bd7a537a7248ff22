// Stand-in for Aspose.Email's mboxrd writer and reader (not served here): "From " separated MIME with
// mboxrd quoting (every ">*From " body line gets one more '>'), messages through MimeKit.
using System;
using System.Collections.Generic;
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

    public class MboxrdStorageReader : IDisposable
    {
        private readonly Stream stream;
        private readonly bool leaveOpen;
        private readonly List<byte[]> messages = new List<byte[]>();
        private int next;

        public MboxrdStorageReader(Stream stream, bool leaveOpen)
        {
            this.stream = stream;
            this.leaveOpen = leaveOpen;
            Split();
        }

        public MboxrdStorageReader(string path, bool leaveOpen) : this(File.OpenRead(path), false) { }

        private void Split()
        {
            MemoryStream all = new MemoryStream();
            stream.CopyTo(all);
            string text = Encoding.Latin1.GetString(all.ToArray());
            StringBuilder cur = null;
            foreach (string line in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.StartsWith("From ", StringComparison.Ordinal))
                {
                    if (cur != null)
                        messages.Add(Encoding.Latin1.GetBytes(cur.ToString()));
                    cur = new StringBuilder();
                    continue;
                }
                if (cur == null)
                    continue;
                cur.Append(line.TrimStart('>').StartsWith("From ", StringComparison.Ordinal) && line.StartsWith(">") ? line.Substring(1) : line).Append("\r\n");
            }
            if (cur != null)
                messages.Add(Encoding.Latin1.GetBytes(cur.ToString()));
        }

        public int GetTotalItemsCount()
        {
            return messages.Count;
        }

        public MailMessage ReadNextMessage()
        {
            if (next >= messages.Count)
                return null;
            return MailMessage.Load(new MemoryStream(messages[next++]));
        }

        public void Dispose()
        {
            if (!leaveOpen)
                stream.Dispose();
        }
    }
}
