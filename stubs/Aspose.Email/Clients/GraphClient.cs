// Stand-in for Aspose.Email's own Graph client (not served here): folders and calendars of the local mailbox
// store (MailStore) for the mailbox named by ResourceId or, when that is empty, by the access token.
// Calendar ids are the Graph service's (stubs/GraphServer): the path inside the mailbox, base64url-encoded.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Mapi;

namespace Aspose.Email.Clients.Graph
{
    public enum ResourceType
    {
        Users,
        Mail
    }

    public class GraphFolderInfo
    {
        public string DisplayName { get; internal set; }

        public string ItemId { get; internal set; }
    }

    public class GraphFolderInfoCollection : List<GraphFolderInfo>
    {
    }

    public class CalendarInfo
    {
        public string Name { get; internal set; }

        public string ItemId { get; internal set; }
    }

    public class CalendarInfoCollection : List<CalendarInfo>
    {
    }

    public interface IGraphClient : IDisposable
    {
        ResourceType Resource { get; set; }

        string ResourceId { get; set; }

        GraphFolderInfoCollection ListFolders();

        CalendarInfoCollection ListCalendars();

        MapiCalendar CreateCalendarItem(string calendarId, MapiCalendar calendarItem);
    }

    public static class GraphClient
    {
        public static IGraphClient GetClient(ITokenProvider tokenProvider, string tenantId)
        {
            if (tokenProvider == null)
                throw new ArgumentNullException(nameof(tokenProvider));
            // The tenantId argument is ignored in this stub, and the mailbox is looked up only
            // later, on each call, from ResourceId or the access token.
            return new StoreGraphClient(tokenProvider);
        }
    }

    internal class StoreGraphClient : IGraphClient
    {
        private static readonly string[] NotMail = { "Calendar", "Contacts", "Tasks" };
        private readonly ITokenProvider tokenProvider;

        internal StoreGraphClient(ITokenProvider tokenProvider)
        {
            this.tokenProvider = tokenProvider;
        }

        public ResourceType Resource { get; set; }

        public string ResourceId { get; set; }

        private string Mailbox
        {
            get
            {
                // Resource is never read here: ResourceId alone, when set, names the mailbox;
                // otherwise the address after the last colon of the access token does.
                if (!string.IsNullOrEmpty(ResourceId))
                    return MailStore.MailboxDirectory(ResourceId);
                return MailStore.MailboxDirectory(MailStore.AddressFromToken(tokenProvider.GetAccessToken()?.Token));
            }
        }

        public GraphFolderInfoCollection ListFolders()
        {
            string mailbox = Mailbox;
            GraphFolderInfoCollection list = new GraphFolderInfoCollection();
            foreach (string dir in MailStore.SubFolders(mailbox).Where(d => !NotMail.Contains(Path.GetFileName(d), StringComparer.OrdinalIgnoreCase)))
                list.Add(new GraphFolderInfo { DisplayName = Path.GetFileName(dir), ItemId = Path.GetFileName(dir) });
            return list;
        }

        public CalendarInfoCollection ListCalendars()
        {
            CalendarInfoCollection list = new CalendarInfoCollection();
            string mailbox = Mailbox;
            string calendar = MailStore.FindChild(mailbox, "Calendar");
            if (calendar == null)
                return list;
            foreach (string dir in new[] { calendar }.Concat(MailStore.SubFolders(calendar)))
                list.Add(new CalendarInfo { Name = Path.GetFileName(dir), ItemId = Base64Url.EncodeToString(Encoding.UTF8.GetBytes(Path.GetRelativePath(mailbox, dir).Replace('\\', '/'))) });
            return list;
        }

        public MapiCalendar CreateCalendarItem(string calendarId, MapiCalendar calendarItem)
        {
            string mailbox = Mailbox;
            string dir = MailStore.ResolveFolder(mailbox, Encoding.UTF8.GetString(Base64Url.DecodeFromChars(calendarId)), '/');
            string calendar = MailStore.FindChild(mailbox, "Calendar");
            if (calendar == null || !(dir == calendar || dir.StartsWith(calendar + Path.DirectorySeparatorChar, StringComparison.Ordinal)))
                throw new ArgumentException("ErrorItemNotFound: the id is not a calendar (" + calendarId + ").");
            using (FileStream fs = File.Create(MailStore.NewItemPath(dir, ".ics")))
                calendarItem.ToICalendar(fs);
            return calendarItem;
        }

        public void Dispose()
        {
        }
    }
}
