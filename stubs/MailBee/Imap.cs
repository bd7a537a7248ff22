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
            // This stub always authenticates with SASL PLAIN, so a server that does not offer
            // PLAIN refuses the login. MailBee picks among the methods the server offers.
            client.Authenticate(new MailKit.Security.SaslMechanismPlain(accountName, password));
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
            // Words that do not parse as MailKit system flag names, such as keywords, are dropped
            // here. MailBee sends the flag list it is given.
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

        // Only the flags and the internal date are fetched, whatever parts are asked for.
        public EnvelopeCollection DownloadEnvelopes(string messageIndexSet, bool indexIsUid, EnvelopeParts parts, int bodyPreviewSize)
        {
            var items = indexIsUid ? selected.Fetch(ToUids(messageIndexSet), MessageSummaryItems.Flags | MessageSummaryItems.InternalDate)
                : selected.Fetch(ToIndexes(messageIndexSet), MessageSummaryItems.Flags | MessageSummaryItems.InternalDate);
            return new EnvelopeCollection(items.Select(m => new Envelope(m)).ToList());
        }

        public bool DeleteMessages(string messageIndexSet, bool indexIsUid)
        {
            if (indexIsUid)
                selected.AddFlags(ToUids(messageIndexSet), MessageFlags.Deleted, true);
            else
                selected.AddFlags(ToIndexes(messageIndexSet), MessageFlags.Deleted, true);
            return true;
        }

        public bool Expunge()
        {
            selected.Expunge();
            return true;
        }

        private static UniqueIdSet ToUids(string set)
        {
            UniqueIdSet.TryParse(set, out UniqueIdSet uids);
            return uids;
        }

        // "3", "1,4" or "2:5" (sequence numbers from 1) as zero-based indexes.
        private static List<int> ToIndexes(string set)
        {
            // Only plain numbers are read here, so a '*' end, as in "1:*", makes int.Parse throw.
            // MailBee passes the set to the server, which reads '*' as the last message.
            var list = new List<int>();
            foreach (string item in set.Split(','))
            {
                string[] range = item.Split(':');
                int first = int.Parse(range[0]);
                int last = range.Length > 1 ? int.Parse(range[1]) : first;
                for (int i = first; i <= last; i++)
                    list.Add(i - 1);
            }
            return list;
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

    [Flags]
    public enum EnvelopeParts
    {
        Flags = 1,
        InternalDate = 2
    }

    public class Envelope
    {
        internal Envelope(IMessageSummary summary)
        {
            var set = SystemMessageFlags.Seen & 0;
            foreach (SystemMessageFlags flag in Enum.GetValues<SystemMessageFlags>())
            {
                if (Enum.TryParse(flag.ToString(), out MessageFlags imapFlag) && summary.Flags.HasValue && summary.Flags.Value.HasFlag(imapFlag))
                    set |= flag;
            }
            Flags = new MessageFlagSet(set);
            DateReceived = summary.InternalDate.HasValue ? summary.InternalDate.Value.LocalDateTime : DateTime.MinValue;
        }

        public MessageFlagSet Flags { get; }

        // Local time; the server's internal date of the message.
        public DateTime DateReceived { get; }
    }

    public class EnvelopeCollection
    {
        private readonly List<Envelope> envelopes;

        internal EnvelopeCollection(List<Envelope> envelopes)
        {
            this.envelopes = envelopes;
        }

        public int Count
        {
            get { return envelopes.Count; }
        }

        public Envelope this[int index]
        {
            get { return envelopes[index]; }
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
        Seen = 1,
        Answered = 2,
        Flagged = 4,
        Deleted = 8,
        Draft = 16
    }

    public class MessageFlagSet
    {
        internal MessageFlagSet(SystemMessageFlags systemFlags)
        {
            SystemFlags = systemFlags;
        }

        public SystemMessageFlags SystemFlags { get; }

        public static string SystemFlagsToString(SystemMessageFlags flags)
        {
            return string.Join(" ", Enum.GetValues<SystemMessageFlags>().Where(f => flags.HasFlag(f)).Select(f => "\\" + f));
        }
    }
}
