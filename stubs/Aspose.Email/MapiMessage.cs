// Stand-in for Aspose.Email's MAPI message view (MapiMessage, MapiAttachment, property tags, conversion options),
// over the MimeKit message of a MailMessage; .msg input is read with MsgReader.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MimeKit;
using MimeKit.Text;

namespace Aspose.Email.Mapi
{
    public enum BodyContentType
    {
        PlainText = 0,
        Rtf = 1,
        Html = 2
    }

    /// <summary>
    /// Only the read flag exists in this stub; the Aspose enum also carries the other MAPI message
    /// flags, such as unsent.
    /// </summary>
    [Flags]
    public enum MapiMessageFlags
    {
        MSGFLAG_READ = 0x1
    }

    public class MapiConversionOptions
    {
        public static MapiConversionOptions UnicodeFormat { get { return new MapiConversionOptions(); } }
    }

    public class MailConversionOptions
    {
        public bool ConvertAsTnef { get; set; }
    }

    // Common part of the MAPI items (message, contact, calendar, task).
    public abstract class MapiMessageItemBase
    {
        public virtual string Subject { get; set; }
        public virtual string Body { get; set; }
        public string[] Categories { get; set; } = new string[0];
        public string Billing { get; set; }
        public string Mileage { get; set; }
    }

    public class MapiMessage : MapiMessageItemBase
    {
        private MailMessage mail;
        private MapiAttachmentCollection attachments;

        public MapiMessage() : this(new MailMessage()) { }

        internal MapiMessage(MailMessage mail)
        {
            this.mail = mail;
            Flags = MapiMessageFlags.MSGFLAG_READ;
        }

        internal MailMessage Mail { get { return mail; } }

        /// <summary>
        /// The options are ignored in this stub, so Unicode or ANSI format makes no difference,
        /// unlike Aspose, which converts by them.
        /// </summary>
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options)
        {
            return new MapiMessage(message);
        }

        public static MapiMessage Load(Stream stream)
        {
            return new MapiMessage(MailMessage.Load(stream));
        }

        /// <summary>
        /// The options are ignored in this stub, so ConvertAsTnef has no effect, whereas Aspose
        /// uses it to decide whether the message is converted as TNEF; here the MIME message is
        /// only written out and parsed again.
        /// </summary>
        public MailMessage ToMailMessage(MailConversionOptions options)
        {
            MemoryStream ms = new MemoryStream();
            mail.MimeMessage.WriteTo(ms);
            ms.Position = 0;
            return MailMessage.Load(ms);
        }

        // The calendar or contact the message carries (text/calendar or text/vcard), else the message.
        public MapiMessageItemBase ToMapiMessageItem()
        {
            // Aspose chooses the item type from the message class; this stub ignores MessageClass
            // and returns an item for the first text/calendar or vCard MIME part it meets.
            foreach (MimePart part in mail.MimeMessage.BodyParts.OfType<MimePart>())
            {
                MemoryStream ms = new MemoryStream();
                if (part.ContentType.IsMimeType("text", "calendar"))
                {
                    part.Content.DecodeTo(ms);
                    ms.Position = 0;
                    return MapiCalendar.FromICalendar(ms);
                }
                if (part.ContentType.IsMimeType("text", "vcard") || part.ContentType.IsMimeType("text", "x-vcard"))
                {
                    part.Content.DecodeTo(ms);
                    ms.Position = 0;
                    return MapiContact.FromVCard(ms);
                }
            }
            return this;
        }

        public override string Subject
        {
            get { return mail.Subject; }
            set { mail.Subject = value; }
        }

        public override string Body
        {
            get { return mail.Body; }
            set { mail.Body = value; }
        }

        public string BodyHtml
        {
            get
            {
                string html = mail.MimeMessage.HtmlBody;
                return html ?? new TextToHtml().Convert(mail.Body ?? string.Empty);
            }
        }

        public BodyContentType BodyType { get { return mail.BodyType; } }

        public DateTime DeliveryTime { get { return mail.Date; } }

        public string SenderEmailAddress { get { return mail.From?.Address ?? string.Empty; } }

        public string DisplayTo { get { return Names(mail.To); } }

        public string DisplayCc { get { return Names(mail.CC); } }

        private static string Names(MailAddressCollection list)
        {
            return string.Join("; ", list.Select(a => string.IsNullOrEmpty(a.DisplayName) ? a.Address : a.DisplayName));
        }

        public MapiMessageFlags Flags { get; private set; }

        public void SetMessageFlags(MapiMessageFlags flags)
        {
            Flags = flags;
        }

        internal string MessageClass { get; set; } = "IPM.Note";

        public MapiAttachmentCollection Attachments
        {
            get
            {
                if (attachments == null)
                {
                    attachments = new MapiAttachmentCollection();
                    foreach (Attachment a in mail.Attachments)
                        attachments.Add(new MapiAttachment(a, false));
                    foreach (LinkedResource r in mail.LinkedResources)
                        attachments.Add(new MapiAttachment(r, true));
                }
                return attachments;
            }
        }
    }

    public class MapiAttachmentCollection : List<MapiAttachment> { }

    public class MapiAttachment
    {
        private readonly AttachmentBase part;

        internal MapiAttachment(AttachmentBase part, bool inline)
        {
            this.part = part;
            MimeEntity e = part.Entity;
            string name = e.ContentDisposition?.FileName ?? e.ContentType.Name;
            if (name == null && e is MessagePart mp)
                name = (mp.Message?.Subject ?? "message") + ".eml";
            LongFileName = name;
            DisplayName = name;
            FileName = name;
            MimeTag = e.ContentType.MimeType;
            Properties = new MapiPropertyCollection();
            Properties.Set(MapiPropertyTag.PR_ATTACH_METHOD, e is MessagePart ? 5L : 1L);
            if (name != null)
            {
                Properties.Set(MapiPropertyTag.PR_ATTACH_FILENAME, name);
                Properties.Set(MapiPropertyTag.PR_ATTACH_LONG_FILENAME, name);
            }
            if (!string.IsNullOrEmpty(e.ContentId))
            {
                Properties.Set(MapiPropertyTag.PR_ATTACH_CONTENT_ID, e.ContentId);
                Properties.Set(MapiPropertyTag.PR_ATTACH_CONTENT_ID_W, e.ContentId);
            }
            if (inline)
            {
                Properties.Set(MapiPropertyTag.PR_ATTACHMENT_FLAGS, (long)Mime.MimeConstant.ATTACH_FLAG_RENDERED_IN_BODY);
                Properties.Set(MapiPropertyTag.PR_ATTACHMENT_HIDDEN, 1L);
            }
        }

        public string LongFileName { get; }
        public string DisplayName { get; }
        public string FileName { get; }
        public string MimeTag { get; }

        public string Extension
        {
            get
            {
                string ext = Path.GetExtension(LongFileName ?? string.Empty);
                return string.IsNullOrEmpty(ext) ? null : ext;
            }
        }

        public MapiPropertyCollection Properties { get; }

        public string GetPropertyString(long tag)
        {
            return Properties.TryGetValue(tag, out MapiProperty p) ? p.GetString() : null;
        }

        public long? GetPropertyLong(long tag)
        {
            return Properties.TryGetValue(tag, out MapiProperty p) ? p.GetLong() : (long?)null;
        }

        public void Save(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                Save(fs);
        }

        public void Save(Stream stream)
        {
            part.WriteContent(stream);
        }
    }

    public class MapiPropertyCollection : Dictionary<long, MapiProperty>
    {
        internal void Set(long tag, object value)
        {
            this[tag] = new MapiProperty(value);
        }
    }

    public class MapiProperty
    {
        private readonly object value;

        internal MapiProperty(object value)
        {
            this.value = value;
        }

        public string GetString()
        {
            return value?.ToString();
        }

        public long GetLong()
        {
            return value is long l ? l : Convert.ToInt64(value);
        }
    }

    // Tag values as MS-OXPROPS publishes them (property id in the high word, type in the low word).
    public static class MapiPropertyTag
    {
        /// <summary>
        /// Only these attachment tags exist in this stub, while Aspose's MapiPropertyTag defines
        /// far more.
        /// </summary>
        public const long PR_ATTACH_CONTENT_ID = 0x3712001E;
        public const long PR_ATTACH_CONTENT_ID_W = 0x3712001F;
        public const long PR_ATTACH_FILENAME = 0x3704001F;
        public const long PR_ATTACH_LONG_FILENAME = 0x3707001F;
        public const long PR_ATTACH_METHOD = 0x37050003;
        public const long PR_ATTACHMENT_FLAGS = 0x7FFD0003;
        public const long PR_ATTACHMENT_HIDDEN = 0x7FFE000B;
        public const long PR_ATTACHMENT_HIDDEN_W = 0x7FFE001F;
    }
}

namespace Aspose.Email.Mime
{
    public static class MimeConstant
    {
        public const int ATTACH_FLAG_RENDERED_IN_BODY = 0x4;
    }
}
