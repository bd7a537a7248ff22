// Stand-in for Aspose.Email's PersonalStorage (.pst; no served package writes one): a plain container of its own, one
// appended record per change (escaped tab-separated header line, then EML, vCard or iCalendar bytes).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion
    {
        Unicode
    }

    public class MessageStore
    {
        private readonly PersonalStorage pst;

        internal MessageStore(PersonalStorage pst)
        {
            this.pst = pst;
        }

        public string DisplayName { get; internal set; } = string.Empty;

        public void ChangeDisplayName(string name)
        {
            pst.Append("S", "store", string.Empty, string.Empty, name, null);
            DisplayName = name;
        }
    }

    public class PersonalStorage : IDisposable
    {
        private const string Magic = "ASPOSE-EMAIL-STANDIN-PST 1\n";
        private readonly string path;
        private readonly Dictionary<string, FolderInfo> folders = new Dictionary<string, FolderInfo>();
        private readonly Dictionary<string, byte[]> contents = new Dictionary<string, byte[]>();
        private int lastId;

        private PersonalStorage(string path)
        {
            this.path = path;
            Store = new MessageStore(this);
        }

        public FolderInfo RootFolder { get { return folders["0"]; } }
        public MessageStore Store { get; }

        public static PersonalStorage Create(string path, FileFormatVersion version)
        {
            File.WriteAllText(path, Magic, Encoding.ASCII);
            PersonalStorage pst = new PersonalStorage(path);
            pst.folders["0"] = new FolderInfo(pst, "0", null, string.Empty, "IPF.Note");
            return pst;
        }

        public static PersonalStorage FromFile(string path)
        {
            PersonalStorage pst = new PersonalStorage(path);
            pst.folders["0"] = new FolderInfo(pst, "0", null, string.Empty, "IPF.Note");
            byte[] data = File.ReadAllBytes(path);
            int pos = Magic.Length;
            if (data.Length < pos || Encoding.ASCII.GetString(data, 0, pos) != Magic)
                throw new InvalidDataException("Not a personal storage file: " + path);
            while (pos < data.Length)
            {
                int eol = Array.IndexOf(data, (byte)'\n', pos);
                string[] f = Encoding.UTF8.GetString(data, pos, eol - pos).Split('\t').Select(Uri.UnescapeDataString).ToArray();
                pos = eol + 1;
                int length = int.Parse(f[5]);
                byte[] bytes = new byte[length];
                Array.Copy(data, pos, bytes, 0, length);
                pos += length + 1;
                pst.lastId = Math.Max(pst.lastId, int.TryParse(f[1], out int n) ? n : 0);
                if (f[0] == "S")
                    pst.Store.DisplayName = f[4];
                else if (f[0] == "F")
                    pst.AddFolder(new FolderInfo(pst, f[1], f[2], f[4], f[3]));
                else if (f[0] == "M")
                {
                    pst.contents[f[1]] = bytes;
                    pst.folders[f[2]].Messages.Add(new MessageInfo(f[1], f[3], f[4]));
                }
            }
            return pst;
        }

        internal string NextId()
        {
            return (++lastId).ToString();
        }

        internal void AddFolder(FolderInfo folder)
        {
            folders[folder.Id] = folder;
            folders[folder.ParentId].Children.Add(folder);
        }

        internal void Append(string kind, string id, string parent, string cls, string name, byte[] bytes)
        {
            bytes = bytes ?? new byte[0];
            string head = string.Join("\t", new[] { kind, id, parent, cls, name ?? string.Empty, bytes.Length.ToString() }.Select(Uri.EscapeDataString)) + "\n";
            using (FileStream fs = new FileStream(path, FileMode.Append, FileAccess.Write))
            {
                byte[] h = Encoding.UTF8.GetBytes(head);
                fs.Write(h, 0, h.Length);
                fs.Write(bytes, 0, bytes.Length);
                fs.WriteByte((byte)'\n');
            }
            if (kind == "M")
                contents[id] = bytes;
        }

        // The stored item as a MAPI message; a contact or calendar comes back through ToMapiMessageItem.
        public MapiMessage ExtractMessage(MessageInfo info)
        {
            byte[] bytes = contents[info.EntryIdString];
            MapiMessage msg;
            if (info.MessageClass == "IPM.Note")
            {
                msg = MapiMessage.Load(new MemoryStream(bytes));
            }
            else
            {
                string media = info.MessageClass == "IPM.Contact" ? "text/vcard" : "text/calendar";
                MimeKit.MimeMessage m = new MimeKit.MimeMessage { Subject = info.Subject };
                m.Body = new MimeKit.MimePart(media) { Content = new MimeKit.MimeContent(new MemoryStream(bytes)) };
                msg = new MapiMessage(new MailMessage(m));
            }
            msg.MessageClass = info.MessageClass;
            return msg;
        }

        public void Dispose() { }
    }

    public class FolderInfo
    {
        private readonly PersonalStorage pst;

        internal FolderInfo(PersonalStorage pst, string id, string parentId, string name, string containerClass)
        {
            this.pst = pst;
            Id = id;
            ParentId = parentId;
            DisplayName = name;
            ContainerClass = containerClass;
        }

        internal string Id { get; }
        internal string ParentId { get; }
        internal List<FolderInfo> Children { get; } = new List<FolderInfo>();
        internal List<MessageInfo> Messages { get; } = new List<MessageInfo>();

        public string DisplayName { get; }
        public string ContainerClass { get; }
        public int ContentCount { get { return Messages.Count; } }

        public FolderInfo GetSubFolder(string name)
        {
            return Children.FirstOrDefault(f => string.Equals(f.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        }

        public FolderInfo AddSubFolder(string name)
        {
            return AddSubFolder(name, "IPF.Note");
        }

        public FolderInfo AddSubFolder(string name, string containerClass)
        {
            if (GetSubFolder(name) != null)
                throw new InvalidOperationException("A folder named '" + name + "' already exists.");
            FolderInfo folder = new FolderInfo(pst, pst.NextId(), Id, name, containerClass);
            pst.Append("F", folder.Id, Id, containerClass, name, null);
            pst.AddFolder(folder);
            return folder;
        }

        public MessageInfoCollection GetContents()
        {
            MessageInfoCollection list = new MessageInfoCollection();
            list.AddRange(Messages);
            return list;
        }

        public string AddMessage(MapiMessage message)
        {
            MemoryStream ms = new MemoryStream();
            message.Mail.MimeMessage.WriteTo(ms);
            return Add("IPM.Note", message.Subject, ms.ToArray());
        }

        public string AddMapiMessageItem(MapiMessageItemBase item)
        {
            if (item is MapiMessage message)
                return AddMessage(message);
            MemoryStream ms = new MemoryStream();
            string cls;
            if (item is MapiContact contact)
            {
                contact.ToVCard(ms);
                cls = "IPM.Contact";
            }
            else if (item is MapiCalendar calendar)
            {
                calendar.ToICalendar(ms);
                cls = "IPM.Appointment";
            }
            else if (item is MapiTask task)
            {
                task.ToICalendar(ms);
                cls = "IPM.Task";
            }
            else
            {
                throw new ArgumentException("Unsupported item.", nameof(item));
            }
            return Add(cls, item.Subject, ms.ToArray());
        }

        private string Add(string messageClass, string subject, byte[] bytes)
        {
            string id = pst.NextId();
            pst.Append("M", id, Id, messageClass, subject, bytes);
            Messages.Add(new MessageInfo(id, messageClass, subject));
            return id;
        }
    }

    public class MessageInfoCollection : List<MessageInfo> { }

    public class MessageInfo
    {
        internal MessageInfo(string id, string messageClass, string subject)
        {
            EntryIdString = id;
            MessageClass = messageClass;
            Subject = subject ?? string.Empty;
        }

        public string EntryIdString { get; }
        public string MessageClass { get; }
        public string Subject { get; }
    }
}
