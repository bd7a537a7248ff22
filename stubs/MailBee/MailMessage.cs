// Stand-in for MailBee.NET's MailBee.Mime message classes (not served here), over MimeKit's MimeMessage.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;

namespace MailBee.Mime
{
    public class MailMessage
    {
        internal MimeMessage Message;

        public MailMessage()
        {
            Message = new MimeMessage();
        }

        internal MailMessage(MimeMessage message)
        {
            Message = message;
        }

        public EmailAddress From
        {
            get
            {
                var sender = Message.From.Mailboxes.FirstOrDefault();
                return new EmailAddress(sender?.Address ?? "", sender?.Name ?? "");
            }
        }

        public string Subject
        {
            get { return Message.Subject ?? ""; }
        }

        // Local time; DateTime.MinValue when the message has no date.
        public DateTime Date
        {
            get { return Message.Date == DateTimeOffset.MinValue ? DateTime.MinValue : Message.Date.LocalDateTime; }
        }

        public AttachmentCollection Attachments
        {
            get { return new AttachmentCollection(Message); }
        }

        public bool LoadMessage(byte[] data)
        {
            Message = MimeMessage.Load(new MemoryStream(data));
            return true;
        }

        // Leaves the stream at the start of the written message, ready to be read back.
        public bool SaveMessage(Stream stream)
        {
            long start = stream.Position;
            Message.WriteTo(stream);
            stream.Position = start;
            return true;
        }
    }

    public class EmailAddress
    {
        internal EmailAddress(string email, string displayName)
        {
            Email = email;
            DisplayName = displayName;
        }

        public string Email { get; }

        public string DisplayName { get; }
    }

    public class Attachment
    {
        internal readonly MimeEntity Entity;

        internal Attachment(MimeEntity entity)
        {
            Entity = entity;
        }

        public string Filename
        {
            get { return Entity.ContentDisposition?.FileName ?? Entity.ContentType.Name ?? ""; }
        }
    }

    public class AttachmentCollection
    {
        private readonly MimeMessage message;

        internal AttachmentCollection(MimeMessage message)
        {
            this.message = message;
        }

        public IEnumerator<Attachment> GetEnumerator()
        {
            // MimeKit's Attachments lists only parts marked as attachments, so inline parts with
            // file names are left out here. MailBee's collection also holds inline attachments.
            return message.Attachments.Select(e => new Attachment(e)).ToList().GetEnumerator();
        }

        // Takes the first attachment with this file name out of its multipart.
        public void Remove(string filename)
        {
            var target = message.Attachments.Select(e => new Attachment(e)).FirstOrDefault(a => a.Filename == filename);
            var iterator = new MimeIterator(message);
            while (target != null && iterator.MoveNext())
            {
                if (iterator.Current == target.Entity && iterator.Parent is Multipart parent)
                {
                    parent.Remove(target.Entity);
                    return;
                }
            }
        }
    }
}
