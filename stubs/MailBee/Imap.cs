// Stand-in for MailBee.NET's IMAP client (not served here), over MailKit's ImapClient.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace MailBee.ImapMail
{
    public class Imap : IDisposable
    {
        private readonly ImapClient client = new ImapClient();
        private IMailFolder selected;

        public Imap()
        {
            client.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }

        // Milliseconds; 0 waits without limit.
        public int Timeout
        {
            get { return client.Timeout; }
            set { client.Timeout = value > 0 ? value : System.Threading.Timeout.Infinite; }
        }

        public bool IsConnected
        {
            get { return client.IsConnected; }
        }

        public int MessageCount
        {
            get { return selected.Count; }
        }

        // TLS by port: 993 is implicit TLS; any other port starts plain and upgrades with STARTTLS when the server offers it.
        public bool Connect(string serverName, int port)
        {
            selected = null;
            client.Connect(serverName, port, SecureSocketOptions.Auto);
            return true;
        }

        public bool Login(string accountName, string password)
        {
            client.Authenticate(accountName, password);
            return true;
        }

        public bool Disconnect()
        {
            selected = null;
            client.Disconnect(true);
            return true;
        }

        public void Dispose()
        {
            client.Dispose();
        }

        public FolderCollection DownloadFolders()
        {
            var folders = client.GetFolders(client.PersonalNamespaces[0]);
            return new FolderCollection(folders.Select(f => new Folder(f.FullName, f.DirectorySeparator)).ToList());
        }

        public bool SelectFolder(string folderName)
        {
            return Open(folderName, FolderAccess.ReadWrite);
        }

        public bool ExamineFolder(string folderName)
        {
            return Open(folderName, FolderAccess.ReadOnly);
        }

        public bool CreateFolder(string folderName)
        {
            char separator = client.PersonalNamespaces[0].DirectorySeparator;
            int cut = folderName.LastIndexOf(separator);
            IMailFolder parent = cut < 0 ? client.GetFolder(client.PersonalNamespaces[0]) : client.GetFolder(folderName.Substring(0, cut));
            parent.Create(folderName.Substring(cut + 1), true);
            return true;
        }

        // index is a sequence number (from 1) unless indexIsUid.
        public MailBee.Mime.MailMessage DownloadEntireMessage(int index, bool indexIsUid)
        {
            var message = indexIsUid ? selected.GetMessage(new UniqueId((uint)index)) : selected.GetMessage(index - 1);
            return new MailBee.Mime.MailMessage(message);
        }

        // flags: IMAP system flags such as "\Seen", separated by spaces; DateTime.MinValue leaves the date to the server.
        public bool UploadMessage(MailBee.Mime.MailMessage msg, string folderName, string flags, DateTime dateTime)
        {
            var set = MessageFlags.None;
            foreach (string word in (flags ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                if (Enum.TryParse(word.TrimStart('\\'), true, out MessageFlags flag))
                {
                    set |= flag;
                }
            }
            var request = new AppendRequest(msg.Message, set);
            if (dateTime != DateTime.MinValue)
            {
                request.InternalDate = dateTime;
            }
            client.GetFolder(folderName).Append(request);
            return true;
        }

        private bool Open(string folderName, FolderAccess access)
        {
            selected = null;
            var folder = client.GetFolder(folderName);
            folder.Open(access);
            selected = folder;
            return true;
        }
    }

    public class Folder
    {
        internal Folder(string name, char delimiter)
        {
            Name = name;
            Delimiter = delimiter == '\0' ? "" : delimiter.ToString();
        }

        public string Name { get; }

        public string Delimiter { get; }
    }

    public class FolderCollection
    {
        private readonly List<Folder> folders;

        internal FolderCollection(List<Folder> folders)
        {
            this.folders = folders;
        }

        public int Count
        {
            get { return folders.Count; }
        }

        public IEnumerator<Folder> GetEnumerator()
        {
            return folders.GetEnumerator();
        }
    }

    [Flags]
    public enum SystemMessageFlags
    {
        Seen = 1
    }

    public static class MessageFlagSet
    {
        public static string SystemFlagsToString(SystemMessageFlags flags)
        {
            return string.Join(" ", Enum.GetValues<SystemMessageFlags>().Where(f => flags.HasFlag(f)).Select(f => "\\" + f));
        }
    }
}
