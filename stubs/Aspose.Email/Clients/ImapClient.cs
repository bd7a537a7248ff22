// Stand-in for Aspose.Email's IMAP client (not served here), over MailKit's ImapClient.
using System;
using System.Collections.Generic;
using System.Linq;
using MailKit;
using MailKit.Security;
using MimeKit;
using KitImapClient = MailKit.Net.Imap.ImapClient;

namespace Aspose.Email.Clients.Imap
{
    public class ImapFolderInfo
    {
        internal ImapFolderInfo(IMailFolder folder)
        {
            Name = folder.FullName;
            TotalMessageCount = folder.Count;
        }

        public string Name { get; }

        public int TotalMessageCount { get; }
    }

    public class ImapFolderInfoCollection : List<ImapFolderInfo>
    {
    }

    public class ImapMessageInfo
    {
        public string UniqueId { get; internal set; }

        public string Subject { get; internal set; }

        public MailAddress From { get; internal set; }

        public DateTime Date { get; internal set; }

        public bool IsRead { get; internal set; }
    }

    public class ImapMessageInfoCollection : List<ImapMessageInfo>
    {
    }

    public class PageSettings
    {
        public bool AscendingSorting { get; set; }
    }

    public class ImapPageInfo
    {
        public ImapMessageInfoCollection Items { get; internal set; } = new ImapMessageInfoCollection();

        public int PageOffset { get; internal set; }

        public int ItemsPerPage { get; internal set; }

        public bool LastPage { get; internal set; }

        public ImapPageInfo NextPage { get; internal set; }
    }

    public class ImapClient : IDisposable
    {
        private readonly string host;
        private readonly int port;
        private readonly string username;
        private readonly string password;
        private readonly KitImapClient client = new KitImapClient();
        private IMailFolder selected;

        // Connects and signs in at once, so a wrong host or password fails here.
        public ImapClient(string host, int port, string username, string password)
        {
            this.host = host;
            this.port = port;
            this.username = username;
            this.password = password;
            try
            {
                Connect();
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }

        // Applies from the next connection on.
        public SecurityOptions SecurityOptions { get; set; } = SecurityOptions.Auto;

        public int Timeout
        {
            get { return client.Timeout; }
            set { client.Timeout = value; }
        }

        // Password sign-in: no OAuth token.
        public string AccessToken => null;

        public object CurrentConnection => Connected;

        public string Delimiter => Connected.PersonalNamespaces.Count > 0 ? Connected.PersonalNamespaces[0].DirectorySeparator.ToString() : "/";

        public ImapFolderInfo CurrentFolder => selected == null ? null : new ImapFolderInfo(selected);

        private void Connect()
        {
            // Any server certificate is taken, as the MailBee stand-in does (the local server's is self-signed).
            client.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
            client.Connect(host, port, SecurityOptions == SecurityOptions.SSLExplicit ? SecureSocketOptions.StartTls : SecureSocketOptions.Auto);
            try
            {
                client.Authenticate(new MailKit.Security.SaslMechanismPlain(username, password));
            }
            catch (AuthenticationException e)
            {
                client.Disconnect(true);
                throw new AuthenticationException("The login credentials are incorrect: " + e.Message, e);
            }
        }

        private KitImapClient Connected
        {
            get
            {
                if (!client.IsConnected)
                {
                    Connect();
                    if (selected != null)
                        selected.Open(FolderAccess.ReadWrite);
                }
                return client;
            }
        }

        private IMailFolder Folder(string name)
        {
            return Connected.GetFolder(name);
        }

        public ImapFolderInfoCollection ListFolders()
        {
            return Collect(Connected.GetFolder(Connected.PersonalNamespaces[0]).GetSubfolders(), false);
        }

        public ImapFolderInfoCollection ListFolders(string folderName, bool childrenOnly)
        {
            return Collect(Folder(folderName).GetSubfolders(), !childrenOnly);
        }

        private static ImapFolderInfoCollection Collect(IEnumerable<IMailFolder> folders, bool descend)
        {
            ImapFolderInfoCollection list = new ImapFolderInfoCollection();
            foreach (IMailFolder folder in folders)
            {
                list.Add(new ImapFolderInfo(folder));
                if (descend)
                    list.AddRange(Collect(folder.GetSubfolders(), true));
            }
            return list;
        }

        public ImapFolderInfo GetFolderInfo(string folderName)
        {
            IMailFolder folder = Folder(folderName);
            folder.Status(StatusItems.Count);
            return new ImapFolderInfo(folder);
        }

        public bool ExistFolder(string folderName)
        {
            try
            {
                Folder(folderName);
                return true;
            }
            catch (FolderNotFoundException)
            {
                return false;
            }
        }

        public void CreateFolder(string folderName)
        {
            int cut = folderName.LastIndexOf(Delimiter, StringComparison.Ordinal);
            IMailFolder parent = cut < 0 ? Connected.GetFolder(Connected.PersonalNamespaces[0]) : Folder(folderName.Substring(0, cut));
            parent.Create(cut < 0 ? folderName : folderName.Substring(cut + Delimiter.Length), true);
        }

        public void SelectFolder(string folderName)
        {
            IMailFolder folder = Folder(folderName);
            folder.Open(FolderAccess.ReadWrite);
            selected = folder;
        }

        private IMailFolder Selected
        {
            get
            {
                _ = Connected;
                return selected ?? throw new InvalidOperationException("No folder is selected.");
            }
        }

        public ImapPageInfo ListMessagesByPage(int itemsPerPage, PageSettings settings)
        {
            return Page(0, itemsPerPage, settings);
        }

        public ImapPageInfo ListMessagesByPage(ImapPageInfo pageInfo, PageSettings settings)
        {
            return Page(pageInfo.PageOffset, pageInfo.ItemsPerPage, settings);
        }

        private ImapPageInfo Page(int pageOffset, int itemsPerPage, PageSettings settings)
        {
            if (itemsPerPage <= 0)
                throw new ArgumentOutOfRangeException(nameof(itemsPerPage), "The page size must be positive.");
            IMailFolder folder = Selected;
            int total = folder.Count;
            int first = pageOffset * itemsPerPage;
            int last = Math.Min(first + itemsPerPage, total) - 1;
            ImapPageInfo page = new ImapPageInfo { PageOffset = pageOffset, ItemsPerPage = itemsPerPage, LastPage = last >= total - 1 };
            if (first <= last)
            {
                bool ascending = settings == null || settings.AscendingSorting;
                int min = ascending ? first : total - 1 - last;
                int max = ascending ? last : total - 1 - first;
                IEnumerable<IMessageSummary> summaries = folder.Fetch(min, max, new FetchRequest(MessageSummaryItems.UniqueId | MessageSummaryItems.Envelope | MessageSummaryItems.Flags)).OrderBy(s => s.Index);
                if (!ascending)
                    summaries = summaries.Reverse();
                foreach (IMessageSummary s in summaries)
                {
                    MailboxAddress from = s.Envelope.From.Mailboxes.FirstOrDefault();
                    page.Items.Add(new ImapMessageInfo
                    {
                        UniqueId = s.UniqueId.Id.ToString(),
                        Subject = s.Envelope.Subject ?? string.Empty,
                        From = from == null ? null : new MailAddress(from),
                        Date = s.Envelope.Date?.UtcDateTime ?? DateTime.MinValue,
                        IsRead = s.Flags.HasValue && s.Flags.Value.HasFlag(MessageFlags.Seen)
                    });
                }
            }
            if (!page.LastPage)
                page.NextPage = new ImapPageInfo { PageOffset = pageOffset + 1, ItemsPerPage = itemsPerPage };
            return page;
        }

        public MailMessage FetchMessage(string uniqueId)
        {
            return new MailMessage(Selected.GetMessage(new UniqueId(uint.Parse(uniqueId))));
        }

        public void AppendMessages(string folderName, IEnumerable<MailMessage> messages)
        {
            IMailFolder folder = Folder(folderName);
            foreach (MailMessage message in messages)
                folder.Append(message.MimeMessage);
        }

        public void AppendMessages(string folderName, MailMessage message)
        {
            AppendMessages(folderName, new[] { message });
        }

        public void Dispose()
        {
            if (client.IsConnected)
                client.Disconnect(true);
            client.Dispose();
        }
    }
}
