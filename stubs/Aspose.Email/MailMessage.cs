// Stand-in for Aspose.Email's MailMessage and its parts (not served here), over MimeKit; .msg is written
// with MsgKit and read back with MsgReader.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using MimeKit;
using MimeKit.Text;

namespace Aspose.Email
{
    public class MailMessage : IDisposable
    {
        private MimeMessage mime;
        private bool dirty;
        private string body;
        private string htmlBody;
        private MailAddressCollection to, cc, bcc, replyTo;

        public MailMessage() : this(new MimeMessage()) { }

        internal MailMessage(MimeMessage message)
        {
            mime = message;
            Attachments = new AttachmentCollection(this);
            LinkedResources = new LinkedResourceCollection(this);
            AlternateViews = new AlternateViewCollection(this);
            ReadParts();
        }

        internal MimeMessage MimeMessage
        {
            get
            {
                if (dirty)
                {
                    mime.Body = BuildBody();
                    dirty = false;
                }
                return mime;
            }
        }

        internal void Touch() { dirty = true; }

        /// <summary>
        /// These two encodings are stored but never read when the message is built or saved here,
        /// unlike Aspose.Email, which encodes the body and the subject with them.
        /// </summary>
        public Encoding BodyEncoding { get; set; } = Encoding.UTF8;
        public Encoding SubjectEncoding { get; set; } = Encoding.UTF8;

        public string Subject
        {
            get { return mime.Subject ?? string.Empty; }
            set { mime.Subject = value; }
        }

        public DateTime Date
        {
            get { return mime.Date == DateTimeOffset.MinValue ? DateTime.MinValue : mime.Date.UtcDateTime; }
            set { mime.Date = value == DateTime.MinValue ? DateTimeOffset.MinValue : new DateTimeOffset(value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value); }
        }

        public MailAddress From
        {
            get
            {
                MailboxAddress box = mime.From.Mailboxes.FirstOrDefault();
                return box == null ? null : new MailAddress(box);
            }
            set
            {
                mime.From.Clear();
                if (value != null)
                    mime.From.Add(value.Mailbox);
            }
        }

        public MailAddressCollection To { get { return to ??= new MailAddressCollection(mime.To); } set { SetList(mime.To, value); to = null; } }
        public MailAddressCollection CC { get { return cc ??= new MailAddressCollection(mime.Cc); } set { SetList(mime.Cc, value); cc = null; } }
        public MailAddressCollection Bcc { get { return bcc ??= new MailAddressCollection(mime.Bcc); } set { SetList(mime.Bcc, value); bcc = null; } }
        public MailAddressCollection ReplyToList { get { return replyTo ??= new MailAddressCollection(mime.ReplyTo); } set { SetList(mime.ReplyTo, value); replyTo = null; } }

        private static void SetList(InternetAddressList list, MailAddressCollection value)
        {
            List<InternetAddress> items = value == null ? new List<InternetAddress>() : value.List.ToList();
            list.Clear();
            list.AddRange(items);
        }

        public string Body
        {
            get { return body ?? (htmlBody != null ? HtmlToText(htmlBody) : string.Empty); }
            set { body = value; Touch(); }
        }

        public string HtmlBody
        {
            get { return htmlBody ?? string.Empty; }
            set { htmlBody = value; Touch(); }
        }

        public Mapi.BodyContentType BodyType
        {
            get { return htmlBody != null ? Mapi.BodyContentType.Html : Mapi.BodyContentType.PlainText; }
        }

        public void SetHtmlBody(string html, bool addTextBody)
        {
            htmlBody = html;
            if (addTextBody)
                body = HtmlToText(html ?? string.Empty);
            Touch();
        }

        public AttachmentCollection Attachments { get; }
        public LinkedResourceCollection LinkedResources { get; }
        public AlternateViewCollection AlternateViews { get; }

        public void AddAlternateView(AlternateView view)
        {
            AlternateViews.Add(view);
        }

        public static MailMessage Load(string path)
        {
            using (FileStream fs = File.OpenRead(path))
                return Load(fs);
        }

        // Reads from the stream's position (from the start when a seekable stream is left at its end)
        // and puts a seekable stream back where it was.
        public static MailMessage Load(Stream stream)
        {
            long start = stream.CanSeek ? stream.Position : 0;
            if (stream.CanSeek && start == stream.Length)
                stream.Position = 0;
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            if (stream.CanSeek)
                stream.Position = start;
            copy.Position = 0;
            return new MailMessage(ParseAny(copy));
        }

        internal static MimeMessage ParseAny(MemoryStream data)
        {
            byte[] head = new byte[4];
            int n = data.Read(head, 0, 4);
            data.Position = 0;
            if (n == 4 && head[0] == 0xD0 && head[1] == 0xCF && head[2] == 0x11 && head[3] == 0xE0)
                return MsgFile.Read(data);
            return MimeKit.MimeMessage.Load(data);
        }

        public void Save(string path, SaveOptions options)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                Save(fs, options);
        }

        public void Save(Stream stream, SaveOptions options)
        {
            MimeMessage message = MimeMessage;
            switch (options.SaveType)
            {
                case MailMessageSaveType.EmlxFormat:
                    MsgFile.WriteEmlx(message, stream);
                    break;
                case MailMessageSaveType.HtmlFormat:
                    byte[] html = Encoding.UTF8.GetBytes(ToHtml(true));
                    stream.Write(html, 0, html.Length);
                    break;
                case MailMessageSaveType.MHtmlFormat:
                    ToMhtml().WriteTo(stream);
                    break;
                // Both .msg save types write the same file in this stub, unlike Aspose.Email,
                // which writes an ANSI message for OutlookMessageFormat and a Unicode one for
                // OutlookMessageFormatUnicode.
                case MailMessageSaveType.OutlookMessageFormat:
                case MailMessageSaveType.OutlookMessageFormatUnicode:
                    MsgFile.WriteMessage(message, stream, !(options is MsgSaveOptions mo) || mo.PreserveOriginalDates);
                    break;
                default:
                    message.WriteTo(stream);
                    break;
            }
        }

        /// <summary>
        /// Does nothing in this stub, because every part is already held in memory, unlike
        /// Aspose.Email, whose Dispose releases the message's attachment streams.
        /// </summary>
        public void Dispose() { }

        // Body text of the HTML file: a header block, then the HTML (or escaped text) body with
        // linked resources inlined as data addresses so the file stands alone.
        internal string ToHtml(bool inlineResources)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<html><head><meta http-equiv=\"Content-Type\" content=\"text/html; charset=utf-8\"></head><body>");
            sb.Append("<div><b>From:</b> ").Append(Esc(From?.ToString())).Append("<br>");
            sb.Append("<b>Sent:</b> ").Append(Esc(mime.Date.ToString("R"))).Append("<br>");
            sb.Append("<b>To:</b> ").Append(Esc(To.ToString())).Append("<br>");
            if (CC.Count > 0)
                sb.Append("<b>Cc:</b> ").Append(Esc(CC.ToString())).Append("<br>");
            sb.Append("<b>Subject:</b> ").Append(Esc(Subject)).Append("</div><hr>");
            string content = htmlBody != null ? BodyOf(htmlBody) : "<pre>" + Esc(body ?? string.Empty) + "</pre>";
            if (inlineResources)
            {
                foreach (LinkedResource res in LinkedResources)
                {
                    if (string.IsNullOrEmpty(res.ContentId))
                        continue;
                    using (MemoryStream ms = new MemoryStream())
                    {
                        res.ContentStream.CopyTo(ms);
                        content = content.Replace("cid:" + res.ContentId, "data:" + res.ContentType.MediaType + ";base64," + Convert.ToBase64String(ms.ToArray()));
                    }
                }
            }
            sb.Append(content).Append("</body></html>");
            return sb.ToString();
        }

        private MimeMessage ToMhtml()
        {
            MimeMessage m = new MimeMessage();
            m.From.AddRange(mime.From);
            m.To.AddRange(mime.To);
            m.Cc.AddRange(mime.Cc);
            m.Subject = Subject;
            m.Date = mime.Date;
            MultipartRelated related = new MultipartRelated();
            related.Root = new TextPart(TextFormat.Html) { Text = ToHtml(false) };
            foreach (LinkedResource res in LinkedResources)
                related.Add(res.Entity);
            m.Body = WithAttachments(related);
            return m;
        }

        private static string BodyOf(string html)
        {
            int b = html.IndexOf("<body", StringComparison.OrdinalIgnoreCase);
            int e = html.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
                return html;
            int gt = html.IndexOf('>', b);
            return gt < 0 ? html : html.Substring(gt + 1, (e > gt ? e : html.Length) - gt - 1);
        }

        private static string Esc(string s)
        {
            return System.Net.WebUtility.HtmlEncode(s ?? string.Empty);
        }

        internal static string HtmlToText(string html)
        {
            string s = Regex.Replace(html, "<(script|style|head)[^>]*>.*?</\\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<(br|/p|/div|/tr|/h[1-6]|/li)[^>]*>", "\n", RegexOptions.IgnoreCase);
            s = Regex.Replace(s, "<[^>]+>", string.Empty);
            return System.Net.WebUtility.HtmlDecode(s).Trim();
        }

        // Sorts the MIME leaves into the body texts, attachments, linked resources and
        // alternate views.
        private void ReadParts()
        {
            AlternateView htmlView = null;
            foreach (MimeEntity entity in Leaves(mime.Body, null))
            {
                MultipartRelated related = parents.TryGetValue(entity, out Multipart parent) ? parent as MultipartRelated : null;
                bool attachment = entity.ContentDisposition != null && entity.ContentDisposition.IsAttachment;
                if (entity is TextPart text && !attachment)
                {
                    if (text.IsHtml && htmlBody == null && (related == null || related.Root == entity))
                    {
                        htmlBody = text.Text;
                        continue;
                    }
                    if (text.IsPlain && body == null)
                    {
                        body = text.Text;
                        continue;
                    }
                    if (parent is MultipartAlternative && !text.IsHtml && !text.IsPlain)
                    {
                        AlternateViews.List.Add(new AlternateView(text));
                        continue;
                    }
                }
                if (related != null && related.Root != entity && !attachment)
                {
                    LinkedResource res = new LinkedResource(entity);
                    LinkedResources.List.Add(res);
                    if (htmlView == null)
                    {
                        htmlView = new AlternateView(null);
                        AlternateViews.List.Add(htmlView);
                    }
                    htmlView.LinkedResources.List.Add(res);
                    continue;
                }
                Attachments.List.Add(new Attachment(entity));
            }
        }

        private readonly Dictionary<MimeEntity, Multipart> parents = new Dictionary<MimeEntity, Multipart>();

        private IEnumerable<MimeEntity> Leaves(MimeEntity entity, Multipart parent)
        {
            if (entity == null)
                yield break;
            if (parent != null)
                parents[entity] = parent;
            if (entity is Multipart multi)
            {
                foreach (MimeEntity child in multi)
                    foreach (MimeEntity leaf in Leaves(child, multi))
                        yield return leaf;
            }
            else
            {
                yield return entity;
            }
        }

        private MimeEntity BuildBody()
        {
            MultipartAlternative alt = new MultipartAlternative();
            if (body != null || htmlBody == null)
                alt.Add(new TextPart(TextFormat.Plain) { Text = body ?? string.Empty });
            if (htmlBody != null)
            {
                TextPart html = new TextPart(TextFormat.Html) { Text = htmlBody };
                if (LinkedResources.Count > 0)
                {
                    MultipartRelated related = new MultipartRelated();
                    related.Root = html;
                    foreach (LinkedResource res in LinkedResources)
                        related.Add(res.Entity);
                    alt.Add(related);
                }
                else
                {
                    alt.Add(html);
                }
            }
            foreach (AlternateView view in AlternateViews)
                if (view.Entity != null)
                    alt.Add(view.Entity);
            return WithAttachments(alt.Count == 1 ? alt[0] : alt);
        }

        // The body followed by the message's attachments, in multipart/mixed when there are any.
        private MimeEntity WithAttachments(MimeEntity main)
        {
            if (Attachments.Count == 0)
                return main;
            Multipart mixed = new Multipart("mixed");
            mixed.Add(main);
            foreach (Attachment att in Attachments)
                mixed.Add(att.Entity);
            return mixed;
        }
    }

    public class MailAddress
    {
        internal MailboxAddress Mailbox { get; }
        private readonly string original;

        internal MailAddress(MailboxAddress box)
        {
            Mailbox = box;
            original = ToString();
        }

        public MailAddress(string address)
        {
            Mailbox = MailboxAddress.TryParse(address, out MailboxAddress box) ? box : new MailboxAddress(string.Empty, address);
            original = address;
        }

        public MailAddress(string address, string displayName)
        {
            Mailbox = new MailboxAddress(displayName ?? string.Empty, address);
            original = ToString();
        }

        public string Address { get { return Mailbox.Address; } }
        public string DisplayName { get { return Mailbox.Name ?? string.Empty; } }
        public string User { get { return Mailbox.LocalPart; } }
        public string OriginalAddressString { get { return original; } }

        // The code walks a single sender like a list (From.Count, From[i]).
        public int Count { get { return 1; } }
        public MailAddress this[int index] { get { return this; } }

        public static explicit operator MailAddress(string address)
        {
            return new MailAddress(address);
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Mailbox.Name) ? Mailbox.Address : Mailbox.Name + " <" + Mailbox.Address + ">";
        }
    }

    public class MailAddressCollection : Collection<MailAddress>
    {
        internal InternetAddressList List { get; }

        public MailAddressCollection() : this(new InternetAddressList()) { }

        internal MailAddressCollection(InternetAddressList list)
        {
            List = list;
            foreach (MailboxAddress box in list.Mailboxes)
                Items.Add(new MailAddress(box));
        }

        public void Add(string address)
        {
            if (InternetAddressList.TryParse(address, out InternetAddressList parsed))
                foreach (MailboxAddress box in parsed.Mailboxes)
                    Add(new MailAddress(box));
            else
                Add(new MailAddress(address));
        }

        protected override void InsertItem(int index, MailAddress item)
        {
            base.InsertItem(index, item);
            List.Insert(Math.Min(index, List.Count), item.Mailbox);
        }

        protected override void RemoveItem(int index)
        {
            List.Remove(this[index].Mailbox);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            List.Clear();
        }

        public static implicit operator MailAddress(MailAddressCollection list)
        {
            return list == null || list.Count == 0 ? null : list[0];
        }

        public override string ToString()
        {
            return string.Join(", ", this.Select(a => a.ToString()));
        }
    }

    // Common part of an attachment, a linked resource and an alternate view: one MIME entity.
    public abstract class AttachmentBase
    {
        internal MimeEntity Entity { get; }

        internal AttachmentBase(MimeEntity entity)
        {
            Entity = entity;
        }

        public System.Net.Mime.ContentType ContentType
        {
            get
            {
                System.Net.Mime.ContentType ct = new System.Net.Mime.ContentType();
                if (Entity == null)
                    return ct;
                try { ct.MediaType = Entity.ContentType.MimeType; } catch (FormatException) { }
                try { ct.Name = Entity.ContentType.Name; } catch (FormatException) { }
                return ct;
            }
        }

        public System.Net.Mime.ContentDisposition ContentDisposition
        {
            get
            {
                System.Net.Mime.ContentDisposition cd = new System.Net.Mime.ContentDisposition();
                if (Entity?.ContentDisposition != null)
                {
                    cd.Inline = !Entity.ContentDisposition.IsAttachment;
                    try { cd.FileName = Entity.ContentDisposition.FileName; } catch (FormatException) { }
                }
                else
                {
                    cd.Inline = this is LinkedResource;
                }
                return cd;
            }
        }

        public string ContentId { get { return Entity?.ContentId; } }

        public Stream ContentStream
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                WriteContent(ms);
                ms.Position = 0;
                return ms;
            }
        }

        internal void WriteContent(Stream stream)
        {
            if (Entity is MimePart part && part.Content != null)
                part.Content.DecodeTo(stream);
            else if (Entity is MessagePart mp)
                mp.Message.WriteTo(stream);
        }
    }

    public class Attachment : AttachmentBase
    {
        internal Attachment(MimeEntity entity) : base(entity) { }

        public string Name
        {
            get
            {
                string name = Entity.ContentDisposition?.FileName ?? Entity.ContentType.Name;
                if (name == null && Entity is MessagePart mp)
                    name = (mp.Message?.Subject ?? "message") + ".eml";
                return name ?? string.Empty;
            }
        }

        public void Save(string path)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                WriteContent(fs);
        }
    }

    public class LinkedResource : AttachmentBase
    {
        internal LinkedResource(MimeEntity entity) : base(entity) { }
    }

    public class AlternateView : AttachmentBase
    {
        internal AlternateView(MimeEntity entity) : base(entity)
        {
            LinkedResources = new LinkedResourceCollection(null);
        }

        public LinkedResourceCollection LinkedResources { get; }
    }

    // A list that tells its message when it changes, so the MIME body is rebuilt before saving.
    public abstract class PartCollection<T> : Collection<T>
    {
        private readonly MailMessage owner;

        internal PartCollection(MailMessage owner)
        {
            this.owner = owner;
        }

        internal IList<T> List { get { return Items; } }

        protected override void InsertItem(int index, T item) { base.InsertItem(index, item); owner?.Touch(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner?.Touch(); }
        protected override void ClearItems() { base.ClearItems(); owner?.Touch(); }
        protected override void SetItem(int index, T item) { base.SetItem(index, item); owner?.Touch(); }
    }

    public class AttachmentCollection : PartCollection<Attachment>
    {
        internal AttachmentCollection(MailMessage owner) : base(owner) { }
    }

    public class LinkedResourceCollection : PartCollection<LinkedResource>
    {
        internal LinkedResourceCollection(MailMessage owner) : base(owner) { }
    }

    public class AlternateViewCollection : PartCollection<AlternateView>
    {
        internal AlternateViewCollection(MailMessage owner) : base(owner) { }
    }
}
