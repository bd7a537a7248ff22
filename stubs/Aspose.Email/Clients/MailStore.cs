// Stand-in for the Exchange and Graph servers behind Aspose.Email's clients: the local mailbox store under MBOXEXPORT_MAILSTORE.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace Aspose.Email.Clients
{
    // <root>/<address>/ is a mailbox; each directory below is a folder; *.eml, *.vcf and *.ics files are items
    // (file name without extension = id). A folder or item URI is its full path. A message is read when its
    // "Status" header holds an R (as in mbox and the Graph stand-in).
    internal static class MailStore
    {
        internal static readonly string[] ItemExtensions = { ".eml", ".vcf", ".ics" };

        internal static string Root
        {
            get
            {
                string root = Environment.GetEnvironmentVariable("MBOXEXPORT_MAILSTORE");
                if (string.IsNullOrEmpty(root) || !Directory.Exists(root))
                    throw new InvalidOperationException("Unable to connect to the remote server: no mail store (MBOXEXPORT_MAILSTORE).");
                return Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar);
            }
        }

        internal static Exception Unauthorized(string address)
        {
            return new UnauthorizedAccessException("The request failed with HTTP status 401: Unauthorized (" + address + ").");
        }

        internal static string MailboxDirectory(string address)
        {
            if (string.IsNullOrEmpty(address))
                throw Unauthorized("no user");
            string dir = FindChild(Root, address.Trim());
            if (dir == null)
                throw Unauthorized(address);
            return dir;
        }

        internal static string[] Mailboxes()
        {
            return Directory.GetDirectories(Root).Select(Path.GetFileName).Where(n => n.Contains('@')).OrderBy(n => n, StringComparer.OrdinalIgnoreCase).ToArray();
        }

        // The user an access token was issued to: the MSAL stand-in's tokens read "local:<address>".
        internal static string AddressFromToken(string token)
        {
            if (string.IsNullOrEmpty(token))
                throw Unauthorized("empty token");
            return token.Substring(token.LastIndexOf(':') + 1);
        }

        // A child directory by name, matched without regard to case as Exchange does.
        internal static string FindChild(string dir, string name)
        {
            if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name.Contains(Path.DirectorySeparatorChar))
                return null;
            string exact = Path.Combine(dir, name);
            if (Directory.Exists(exact))
                return exact;
            return Directory.GetDirectories(dir).FirstOrDefault(d => string.Equals(Path.GetFileName(d), name, StringComparison.OrdinalIgnoreCase));
        }

        // A folder URI (full path inside the store) or a folder path relative to the mailbox directory.
        internal static string ResolveFolder(string mailboxDir, string uri, char separator)
        {
            if (string.IsNullOrEmpty(uri))
                throw new ArgumentException("ErrorInvalidIdEmpty: the folder id is empty.");
            if (Path.IsPathRooted(uri))
            {
                string full = Path.GetFullPath(uri).TrimEnd(Path.DirectorySeparatorChar);
                if (full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal) && Directory.Exists(full))
                    return full;
                throw FolderNotFound(uri);
            }
            string dir = mailboxDir;
            foreach (string part in uri.Split(separator, StringSplitOptions.RemoveEmptyEntries))
            {
                dir = FindChild(dir, part);
                if (dir == null)
                    throw FolderNotFound(uri);
            }
            return dir;
        }

        internal static Exception FolderNotFound(string uri)
        {
            return new DirectoryNotFoundException("ErrorFolderNotFound: The specified folder could not be found in the store (" + uri + ").");
        }

        internal static string ResolveItem(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                throw new ArgumentException("ErrorInvalidIdEmpty: the item id is empty.");
            string full = Path.GetFullPath(uri);
            if (!full.StartsWith(Root + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(full))
                throw new FileNotFoundException("ErrorItemNotFound: The specified object was not found in the store (" + uri + ").");
            return full;
        }

        internal static string[] Items(string dir)
        {
            return Directory.GetFiles(dir).Where(f => ItemExtensions.Contains(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f, StringComparer.Ordinal).ToArray();
        }

        internal static string[] SubFolders(string dir)
        {
            return Directory.GetDirectories(dir).Where(d => !Path.GetFileName(d).StartsWith(".")).OrderBy(d => d, StringComparer.Ordinal).ToArray();
        }

        internal static bool IsTask(string icsPath)
        {
            using StreamReader reader = new StreamReader(icsPath);
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                if (line.StartsWith("BEGIN:VTODO", StringComparison.OrdinalIgnoreCase))
                    return true;
                if (line.StartsWith("BEGIN:VEVENT", StringComparison.OrdinalIgnoreCase))
                    return false;
            }
            return false;
        }

        internal static bool IsRead(string item)
        {
            return Path.GetExtension(item).ToLowerInvariant() != ".eml" || (HeaderList.Load(item)["Status"] ?? string.Empty).Contains('R');
        }

        internal static void SetRead(string eml, bool isRead)
        {
            MimeMessage message = MimeMessage.Load(eml);
            string status = (message.Headers["Status"] ?? string.Empty).Replace("R", string.Empty);
            if (isRead)
                status = "R" + status;
            if (status.Length == 0)
                message.Headers.Remove("Status");
            else
                message.Headers["Status"] = status;
            message.WriteTo(eml);
        }

        internal static string NewItemPath(string dir, string extension)
        {
            return Path.Combine(dir, Guid.NewGuid().ToString("N") + extension);
        }
    }
}
