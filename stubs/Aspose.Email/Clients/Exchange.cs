// Stand-in for Aspose.Email's Aspose.Email.Clients.Exchange types (not served here): folder, message and mailbox infos of the EWS client.
using System.Collections.Generic;

namespace Aspose.Email.Clients.Exchange
{
    public enum MessageInfoType
    {
        EMLMessage,
        ContactMessage,
        AppointmentMessage,
        TaskMessage
    }

    public class ExchangeFolderInfo
    {
        public string DisplayName { get; internal set; }

        public string Uri { get; internal set; }

        public int TotalCount { get; internal set; }
    }

    public class ExchangeFolderInfoCollection : List<ExchangeFolderInfo>
    {
    }

    public class ExchangeMessageInfo
    {
        public string UniqueUri { get; internal set; }

        public MessageInfoType MessageInfoType { get; internal set; }

        public bool IsRead { get; internal set; }
    }

    public class ExchangeMessageInfoCollection : List<ExchangeMessageInfo>
    {
    }

    public class ExchangeMessagePageInfo
    {
        public ExchangeMessageInfoCollection Items { get; internal set; } = new ExchangeMessageInfoCollection();

        public int TotalCount { get; internal set; }

        public int PageOffset { get; set; }

        public int ItemsPerPage { get; internal set; }

        public ExchangeMessagePageInfo NextPage { get; internal set; }
    }

    public class ExchangeMailboxInfo
    {
        public string RootUri { get; internal set; }

        public string InboxUri { get; internal set; }

        public string CalendarUri { get; internal set; }

        public string ContactsUri { get; internal set; }

        public string TasksUri { get; internal set; }
    }
}
