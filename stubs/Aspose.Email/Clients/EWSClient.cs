// Stand-in for Aspose.Email's EWS client (not served here): a plain stand-in for the Exchange server that works
// on the local mailbox store (MailStore), choosing the mailbox by the signed-in or impersonated address.
using System;
using System.IO;
using System.Linq;
using System.Net;
using Aspose.Email.Calendar;
using Aspose.Email.Mapi;
using Aspose.Email.PersonalInfo;
using MimeKit;

namespace Aspose.Email.Clients.Exchange.WebService
{
    public enum ItemChoice
    {
        SmtpAddress
    }

    public interface IEWSClient : IDisposable
    {
        bool UseSlashAsFolderSeparator { get; set; }

        ExchangeMailboxInfo GetMailboxInfo();

        ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress);

        Contact[] GetMailboxes();

        void ImpersonateUser(ItemChoice itemChoice, string itemValue);

        ExchangeFolderInfo GetFolderInfo(string folderUri);

        ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo folder);

        bool FolderExists(string parentFolderUri, string folderName);

        bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo);

        ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName);

        string[] ListItems(string folderUri);

        ExchangeMessagePageInfo ListMessagesByPage(string folderUri, int itemsPerPage);

        ExchangeMessagePageInfo ListMessagesByPage(string folderUri, ExchangeMessagePageInfo pageInfo);

        MailMessage FetchMessage(string messageUri);

        Appointment FetchAppointment(string appointmentUri);

        MapiTask[] FetchMapiTasks(string[] taskUris);

        MapiContact GetContact(string contactUri);

        string AppendMessage(string folderUri, MailMessage message);

        string CreateAppointment(Appointment appointment);

        void SetReadFlag(string messageUri, bool isRead);

        void DeleteItem(string itemUri, DeletionOptions options);
    }

    public static class EWSClient
    {
        public static IEWSClient GetEWSClient(string mailboxUri, NetworkCredential credentials)
        {
            // The service address is only checked for being empty and is otherwise ignored, so the
            // mailbox comes from the credentials alone, whereas Aspose.Email's client sends its
            // requests to that address.
            if (string.IsNullOrEmpty(mailboxUri))
                throw new ArgumentException("The EWS service address is empty.", nameof(mailboxUri));
            if (credentials == null)
                throw new ArgumentNullException(nameof(credentials));
            string user;
            if (credentials is OAuthNetworkCredential oauth)
                user = MailStore.AddressFromToken(oauth.AccessToken);
            else if (!string.IsNullOrEmpty(credentials.Domain) && !credentials.UserName.Contains('@'))
                user = credentials.UserName + "@" + credentials.Domain;
            else
                user = credentials.UserName;
            return new StoreEwsClient(MailStore.MailboxDirectory(user));
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password)
        {
            return GetEWSClient(mailboxUri, new NetworkCredential(username, password));
        }

        public static IEWSClient GetEWSClient(string mailboxUri, string username, string password, string domain)
        {
            return GetEWSClient(mailboxUri, new NetworkCredential(username, password, domain));
        }
    }

    public class DeletionOptions
    {
        public static DeletionOptions DeletePermanently { get; } = new DeletionOptions();
    }

    internal class StoreEwsClient : IEWSClient
    {
        private string current;
        private bool disposed;

        internal StoreEwsClient(string mailboxDir)
        {
            current = mailboxDir;
        }

        public bool UseSlashAsFolderSeparator { get; set; }

        private string Mailbox
        {
            get
            {
                if (disposed)
                    throw new ObjectDisposedException(nameof(IEWSClient));
                return current;
            }
        }

        private string Folder(string uri)
        {
            return MailStore.ResolveFolder(Mailbox, uri, UseSlashAsFolderSeparator ? '/' : '\\');
        }

        public ExchangeMailboxInfo GetMailboxInfo()
        {
            return MailboxInfo(Mailbox);
        }

        public ExchangeMailboxInfo GetMailboxInfo(string mailboxAddress)
        {
            _ = Mailbox;
            return MailboxInfo(MailStore.MailboxDirectory(mailboxAddress));
        }

        private static ExchangeMailboxInfo MailboxInfo(string dir)
        {
            string Well(string name) => MailStore.FindChild(dir, name) ?? Path.Combine(dir, name);
            return new ExchangeMailboxInfo
            {
                RootUri = dir,
                InboxUri = Well("Inbox"),
                CalendarUri = Well("Calendar"),
                ContactsUri = Well("Contacts"),
                TasksUri = Well("Tasks")
            };
        }

        public Contact[] GetMailboxes()
        {
            _ = Mailbox;
            return MailStore.Mailboxes().Select(a =>
            {
                Contact c = new Contact();
                c.EmailAddresses.Add(new EmailAddress { Address = a });
                return c;
            }).ToArray();
        }

        public void ImpersonateUser(ItemChoice itemChoice, string itemValue)
        {
            _ = Mailbox;
            current = MailStore.MailboxDirectory(itemValue);
        }

        private static ExchangeFolderInfo Info(string dir)
        {
            return new ExchangeFolderInfo { DisplayName = Path.GetFileName(dir), Uri = dir, TotalCount = MailStore.Items(dir).Length };
        }

        public ExchangeFolderInfo GetFolderInfo(string folderUri)
        {
            return Info(Folder(folderUri));
        }

        public ExchangeFolderInfoCollection ListSubFolders(string folderUri)
        {
            ExchangeFolderInfoCollection list = new ExchangeFolderInfoCollection();
            list.AddRange(MailStore.SubFolders(Folder(folderUri)).Select(Info));
            return list;
        }

        public ExchangeFolderInfoCollection ListSubFolders(ExchangeFolderInfo folder)
        {
            return ListSubFolders(folder.Uri);
        }

        public bool FolderExists(string parentFolderUri, string folderName)
        {
            return FolderExists(parentFolderUri, folderName, out _);
        }

        public bool FolderExists(string parentFolderUri, string folderName, out ExchangeFolderInfo folderInfo)
        {
            string dir = MailStore.FindChild(Folder(parentFolderUri), folderName);
            folderInfo = dir == null ? null : Info(dir);
            return dir != null;
        }

        public ExchangeFolderInfo CreateFolder(string parentFolderUri, string folderName)
        {
            string parent = Folder(parentFolderUri);
            if (string.IsNullOrWhiteSpace(folderName) || folderName == "." || folderName == ".." || folderName.Contains('/'))
                throw new ArgumentException("ErrorInvalidFolderName: the folder name is not valid (" + folderName + ").");
            if (MailStore.FindChild(parent, folderName) != null)
                throw new InvalidOperationException("ErrorFolderExists: A folder with the specified name already exists (" + folderName + ").");
            return Info(Directory.CreateDirectory(Path.Combine(parent, folderName)).FullName);
        }

        public string[] ListItems(string folderUri)
        {
            return MailStore.Items(Folder(folderUri));
        }

        public ExchangeMessagePageInfo ListMessagesByPage(string folderUri, int itemsPerPage)
        {
            return Page(folderUri, 0, itemsPerPage);
        }

        public ExchangeMessagePageInfo ListMessagesByPage(string folderUri, ExchangeMessagePageInfo pageInfo)
        {
            return Page(folderUri, pageInfo.PageOffset, pageInfo.ItemsPerPage);
        }

        private ExchangeMessagePageInfo Page(string folderUri, int pageOffset, int itemsPerPage)
        {
            if (itemsPerPage <= 0)
                throw new ArgumentOutOfRangeException(nameof(itemsPerPage), "The page size must be positive.");
            string[] items = MailStore.Items(Folder(folderUri));
            ExchangeMessagePageInfo page = new ExchangeMessagePageInfo { TotalCount = items.Length, PageOffset = pageOffset, ItemsPerPage = itemsPerPage };
            foreach (string item in items.Skip(pageOffset * itemsPerPage).Take(itemsPerPage))
                page.Items.Add(new ExchangeMessageInfo { UniqueUri = item, MessageInfoType = TypeOf(item), IsRead = MailStore.IsRead(item) });
            if ((pageOffset + 1) * itemsPerPage < items.Length)
                page.NextPage = new ExchangeMessagePageInfo { TotalCount = items.Length, PageOffset = pageOffset + 1, ItemsPerPage = itemsPerPage };
            return page;
        }

        private static MessageInfoType TypeOf(string item)
        {
            switch (Path.GetExtension(item).ToLowerInvariant())
            {
                case ".vcf":
                    return MessageInfoType.ContactMessage;
                case ".ics":
                    return MailStore.IsTask(item) ? MessageInfoType.TaskMessage : MessageInfoType.AppointmentMessage;
                default:
                    return MessageInfoType.EMLMessage;
            }
        }

        private string Item(string uri)
        {
            _ = Mailbox;
            return MailStore.ResolveItem(uri);
        }

        public MailMessage FetchMessage(string messageUri)
        {
            return new MailMessage(MimeMessage.Load(Item(messageUri)));
        }

        public Appointment FetchAppointment(string appointmentUri)
        {
            return Appointment.Load(Item(appointmentUri));
        }

        public MapiTask[] FetchMapiTasks(string[] taskUris)
        {
            return taskUris.Select(uri =>
            {
                using FileStream fs = File.OpenRead(Item(uri));
                return MapiTask.FromICalendar(fs);
            }).ToArray();
        }

        public MapiContact GetContact(string contactUri)
        {
            using FileStream fs = File.OpenRead(Item(contactUri));
            return MapiContact.FromVCard(fs);
        }

        public string AppendMessage(string folderUri, MailMessage message)
        {
            string path = MailStore.NewItemPath(Folder(folderUri), ".eml");
            message.MimeMessage.WriteTo(path);
            return path;
        }

        public string CreateAppointment(Appointment appointment)
        {
            string calendar = MailStore.FindChild(Mailbox, "Calendar") ?? Directory.CreateDirectory(Path.Combine(Mailbox, "Calendar")).FullName;
            string path = MailStore.NewItemPath(calendar, ".ics");
            using (Stream ics = appointment.RequestApointment().ContentStream)
            using (FileStream fs = File.Create(path))
                ics.CopyTo(fs);
            return path;
        }

        public void SetReadFlag(string messageUri, bool isRead)
        {
            MailStore.SetRead(Item(messageUri), isRead);
        }

        public void DeleteItem(string itemUri, DeletionOptions options)
        {
            // The options argument is ignored, and the item's file is always deleted outright,
            // whichever option is passed.
            File.Delete(Item(itemUri));
        }

        public void Dispose()
        {
            disposed = true;
        }
    }
}
