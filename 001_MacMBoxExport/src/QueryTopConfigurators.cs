/*
 * Supplies request-configuration callbacks that set the page size ($top) on Microsoft Graph
 * listings of the user's contact folders, a folder's contacts and the calendars. The methods come
 * in pairs that differ only in size: the 1 methods ask for 100 items and the 2 methods for 10. The
 * shared Instance lets callers pass these methods as delegates without creating new objects.
 */
using Microsoft.Kiota.Abstractions;
using Microsoft.Graph.Me.ContactFolders;
using Microsoft.Graph.Me.ContactFolders.Item.Contacts;
using Microsoft.Graph.Me.Calendars;

namespace MacMBoxExport
{
    /// <summary>
    /// The page sizes of the Graph contact and calendar listings: the first attempt asks for a
    /// full page, the retry after a fresh sign-in for a smaller one.
    /// </summary>
    public class QueryTopConfigurators
    {
        public static readonly QueryTopConfigurators Instance = new QueryTopConfigurators();

        const int FirstPage = 100;
        const int RetryPage = 10;

        /// <summary>
        /// Top bounds the number of items in one response page, not the total returned across
        /// pages.
        /// </summary>
        public void SetContactFoldersTop1(RequestConfiguration<ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config) { config.QueryParameters.Top = FirstPage; }
        public void SetContactFoldersTop2(RequestConfiguration<ContactFoldersRequestBuilder.ContactFoldersRequestBuilderGetQueryParameters> config) { config.QueryParameters.Top = RetryPage; }
        public void SetFolderContactsTop1(RequestConfiguration<ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> config) { config.QueryParameters.Top = FirstPage; }
        public void SetFolderContactsTop2(RequestConfiguration<ContactsRequestBuilder.ContactsRequestBuilderGetQueryParameters> config) { config.QueryParameters.Top = RetryPage; }
        public void SetCalendarsTop1(RequestConfiguration<CalendarsRequestBuilder.CalendarsRequestBuilderGetQueryParameters> config) { config.QueryParameters.Top = FirstPage; }
        public void SetCalendarsTop2(RequestConfiguration<CalendarsRequestBuilder.CalendarsRequestBuilderGetQueryParameters> config) { config.QueryParameters.Top = RetryPage; }
    }
}
