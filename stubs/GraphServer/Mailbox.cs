// Stand-in for the Graph service's mail store: folders are directories, messages are .eml files read and
// written with MimeKit; ids are the paths inside the mailbox, URL-safe base64 encoded.
using System;
using System.Buffers.Text;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using MimeKit;

namespace GraphServer
{
    public partial class Mailbox
    {
        private const string ContactsDir = "Contacts";
        private const string CalendarDir = "Calendar";
        private readonly string root;

        public Mailbox(string root)
        {
            this.root = Path.GetFullPath(root);
        }

        public static string Id(string relPath)
        {
            return Base64Url.EncodeToString(Encoding.UTF8.GetBytes(relPath));
        }

        private string Rel(string fullPath)
        {
            return Path.GetRelativePath(root, fullPath).Replace('\\', '/');
        }

        // The full path an id names, inside this mailbox only.
        private string PathOf(string id, bool directory)
        {
            string full = null;
            try
            {
                string rel = Encoding.UTF8.GetString(Base64Url.DecodeFromChars(id));
                full = Path.GetFullPath(Path.Combine(root, rel));
            }
            catch (FormatException)
            {
            }
            bool inside = full != null && full.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
            if (!inside || (directory ? !Directory.Exists(full) : !File.Exists(full)))
            {
                // Any id that does not decode to an existing path inside the mailbox gives 404
                // ErrorItemNotFound in this stub, while Graph answers a malformed id with 400
                // ErrorInvalidIdMalformed.
                throw new StoreException(404, "ErrorItemNotFound", "The specified object was not found in the store.");
            }
            return full;
        }

        private static IEnumerable<string> SortedDirs(string dir)
        {
            return Directory.Exists(dir) ? Directory.GetDirectories(dir).OrderBy(d => d, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        private static IEnumerable<string> SortedFiles(string dir, string pattern)
        {
            return Directory.Exists(dir) ? Directory.GetFiles(dir, pattern).OrderBy(f => f, StringComparer.Ordinal) : Enumerable.Empty<string>();
        }

        private static string NewFile(string dir, string ext)
        {
            Directory.CreateDirectory(dir);
            return Path.Combine(dir, Guid.NewGuid().ToString("N") + ext);
        }

        private string NewFolder(string parent, string name)
        {
            if (string.IsNullOrWhiteSpace(name) || name.Contains('/') || name.Contains('\\') || name == "." || name == "..")
            {
                throw new StoreException(400, "ErrorInvalidFolderName", "The folder name is not valid.");
            }
            string dir = Path.Combine(parent, name);
            if (Directory.Exists(dir))
            {
                throw new StoreException(409, "ErrorFolderExists", "A folder with the specified name already exists.");
            }
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Utc(DateTimeOffset d)
        {
            return d.UtcDateTime.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
        }

        private static JsonObject Address(string name, string address)
        {
            return new JsonObject { ["emailAddress"] = new JsonObject { ["name"] = name ?? address, ["address"] = address } };
        }

        private static JsonArray Recipients(InternetAddressList list)
        {
            return new JsonArray(list.Mailboxes.Select(a => (JsonNode)Address(a.Name, a.Address)).ToArray());
        }

        private static void AddRecipients(InternetAddressList list, JsonNode recipients)
        {
            foreach (var r in recipients as JsonArray ?? new JsonArray())
            {
                string address = (string)r?["emailAddress"]?["address"];
                if (!string.IsNullOrEmpty(address))
                {
                    list.Add(new MailboxAddress((string)r["emailAddress"]["name"], address));
                }
            }
        }

        // Mail folders: the mailbox's directories (less Contacts and Calendar at the top), or a folder's children.
        public IReadOnlyList<Func<JsonObject>> MailFolders(string parentId)
        {
            string parent = parentId.Length == 0 ? root : PathOf(parentId, true);
            return SortedDirs(parent)
                .Where(d => parent != root || (Path.GetFileName(d) != ContactsDir && Path.GetFileName(d) != CalendarDir))
                .Select(d => (Func<JsonObject>)(() => FolderJson(d))).ToList();
        }

        private JsonObject FolderJson(string dir)
        {
            string parent = Path.GetDirectoryName(dir);
            // The folder's unreadItemCount is always 0 and isHidden is always false in this stub,
            // whereas Graph reports the folder's actual unread count and hidden state.
            return new JsonObject
            {
                ["id"] = Id(Rel(dir)),
                ["displayName"] = Path.GetFileName(dir),
                ["parentFolderId"] = parent == root ? null : Id(Rel(parent)),
                ["childFolderCount"] = Directory.GetDirectories(dir).Length,
                ["unreadItemCount"] = 0,
                ["totalItemCount"] = Directory.GetFiles(dir, "*.eml").Length,
                ["isHidden"] = false
            };
        }

        public JsonObject CreateMailFolder(string parentId, JsonObject body)
        {
            string parent = parentId.Length == 0 ? root : PathOf(parentId, true);
            return FolderJson(NewFolder(parent, (string)body["displayName"]));
        }

        public IReadOnlyList<Func<JsonObject>> Messages(string folderId)
        {
            string dir = PathOf(folderId, true);
            return SortedFiles(dir, "*.eml").Select(f => (Func<JsonObject>)(() => MessageJson(f))).ToList();
        }

        private JsonObject MessageJson(string file)
        {
            var m = MimeMessage.Load(file);
            DateTimeOffset date = m.Date == DateTimeOffset.MinValue ? File.GetLastWriteTimeUtc(file) : m.Date;
            bool html = m.HtmlBody != null;
            var from = m.From.Mailboxes.FirstOrDefault();
            var sender = m.Sender ?? from;
            // Only a subset of the message properties Graph returns is built here, and
            // receivedDateTime repeats sentDateTime, while Graph keeps the time a message was
            // received apart from the time it was sent.
            return new JsonObject
            {
                ["id"] = Id(Rel(file)),
                ["parentFolderId"] = Id(Rel(Path.GetDirectoryName(file))),
                ["internetMessageId"] = m.MessageId == null ? null : "<" + m.MessageId + ">",
                ["subject"] = m.Subject ?? "",
                ["sentDateTime"] = Utc(date),
                ["receivedDateTime"] = Utc(date),
                ["hasAttachments"] = AttachmentParts(m).Any(a => !IsInline(a.Part)),
                ["isRead"] = (m.Headers["Status"] ?? "").Contains('R'),
                ["body"] = new JsonObject { ["contentType"] = html ? "html" : "text", ["content"] = html ? m.HtmlBody : m.TextBody ?? "" },
                ["from"] = from == null ? null : Address(from.Name, from.Address),
                ["sender"] = sender == null ? null : Address(sender.Name, sender.Address),
                ["toRecipients"] = Recipients(m.To),
                ["ccRecipients"] = Recipients(m.Cc),
                ["bccRecipients"] = Recipients(m.Bcc),
                ["replyTo"] = Recipients(m.ReplyTo)
            };
        }

        public byte[] MessageContent(string messageId)
        {
            return File.ReadAllBytes(PathOf(messageId, false));
        }

        // A message posted as Graph JSON becomes a new .eml file in the folder.
        public JsonObject CreateMessage(string folderId, JsonObject j)
        {
            string dir = PathOf(folderId, true);
            var m = new MimeMessage { Subject = (string)j["subject"] ?? "" };
            AddRecipients(m.From, j["from"] == null ? null : new JsonArray(j["from"].DeepClone()));
            string senderAddress = (string)j["sender"]?["emailAddress"]?["address"];
            if (!string.IsNullOrEmpty(senderAddress) && m.From.Mailboxes.All(a => a.Address != senderAddress))
            {
                m.Sender = new MailboxAddress((string)j["sender"]["emailAddress"]["name"], senderAddress);
            }
            AddRecipients(m.To, j["toRecipients"]);
            AddRecipients(m.Cc, j["ccRecipients"]);
            AddRecipients(m.Bcc, j["bccRecipients"]);
            AddRecipients(m.ReplyTo, j["replyTo"]);
            m.Date = DateTimeOffset.UtcNow;
            // Of the singleValueExtendedProperties, only the two time tags are read, and they only
            // set the Date header; every other property is dropped, unlike Graph, which stores
            // them with the message.
            foreach (var p in j["singleValueExtendedProperties"] as JsonArray ?? new JsonArray())
            {
                string id = (string)p?["id"] ?? "";
                bool timeTag = id.EndsWith("0x0E06", StringComparison.OrdinalIgnoreCase) || id.EndsWith("0x0039", StringComparison.OrdinalIgnoreCase);
                if (timeTag && DateTime.TryParse((string)p["value"], CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime t))
                {
                    m.Date = new DateTimeOffset(t, TimeSpan.Zero);
                }
            }
            if ((bool?)j["isRead"] == true)
            {
                m.Headers.Add("Status", "RO");
            }
            var builder = new BodyBuilder();
            string content = (string)j["body"]?["content"] ?? "";
            if (string.Equals((string)j["body"]?["contentType"], "html", StringComparison.OrdinalIgnoreCase))
            {
                builder.HtmlBody = content;
            }
            else
            {
                builder.TextBody = content;
            }
            foreach (var a in j["attachments"] as JsonArray ?? new JsonArray())
            {
                var part = NewPart((JsonObject)a);
                (IsInline(part) ? builder.LinkedResources : builder.Attachments).Add(part);
            }
            m.Body = builder.ToMessageBody();
            string file = NewFile(dir, ".eml");
            m.WriteTo(file);
            return MessageJson(file);
        }

        // Attachments: the message's non-body MIME parts; an id is a digest of the part's name and content.
        private static List<(string Id, MimePart Part, byte[] Bytes)> AttachmentParts(MimeMessage m)
        {
            var result = new List<(string, MimePart, byte[])>();
            var seen = new Dictionary<string, int>();
            foreach (var part in m.BodyParts.OfType<MimePart>().Where(p => p.IsAttachment || !(p is TextPart)))
            {
                using var ms = new MemoryStream();
                part.Content?.DecodeTo(ms);
                byte[] bytes = ms.ToArray();
                byte[] digest = SHA256.HashData(Encoding.UTF8.GetBytes((part.FileName ?? "") + "\0").Concat(bytes).ToArray());
                string id = Base64Url.EncodeToString(digest.AsSpan(0, 12));
                seen[id] = seen.TryGetValue(id, out int n) ? n + 1 : 0;
                result.Add((seen[id] == 0 ? id : id + "." + seen[id], part, bytes));
            }
            return result;
        }

        private static bool IsInline(MimePart part)
        {
            return !part.IsAttachment && part.ContentId != null;
        }

        private static JsonObject AttachmentJson((string Id, MimePart Part, byte[] Bytes) a)
        {
            return new JsonObject
            {
                ["@odata.type"] = "#microsoft.graph.fileAttachment",
                ["id"] = a.Id,
                ["name"] = a.Part.FileName ?? a.Part.ContentType.Name ?? "",
                ["contentType"] = a.Part.ContentType.MimeType,
                ["size"] = a.Bytes.Length,
                ["isInline"] = IsInline(a.Part),
                ["contentId"] = a.Part.ContentId,
                ["contentBytes"] = Convert.ToBase64String(a.Bytes)
            };
        }

        public IReadOnlyList<Func<JsonObject>> Attachments(string messageId)
        {
            var m = MimeMessage.Load(PathOf(messageId, false));
            return AttachmentParts(m).Select(a => (Func<JsonObject>)(() => AttachmentJson(a))).ToList();
        }

        private static (string Id, MimePart Part, byte[] Bytes) FindAttachment(MimeMessage m, string attachmentId)
        {
            var found = AttachmentParts(m).FirstOrDefault(a => a.Id == attachmentId);
            if (found.Part == null)
            {
                throw new StoreException(404, "ErrorItemNotFound", "The specified object was not found in the store.");
            }
            return found;
        }

        public JsonObject Attachment(string messageId, string attachmentId)
        {
            return AttachmentJson(FindAttachment(MimeMessage.Load(PathOf(messageId, false)), attachmentId));
        }

        public void DeleteAttachment(string messageId, string attachmentId)
        {
            string file = PathOf(messageId, false);
            var m = MimeMessage.Load(file);
            var part = FindAttachment(m, attachmentId).Part;
            if (m.Body == part)
            {
                m.Body = new TextPart("plain") { Text = "" };
            }
            else
            {
                RemovePart(m.Body, part);
            }
            m.WriteTo(file);
        }

        private static bool RemovePart(MimeEntity entity, MimeEntity part)
        {
            if (entity is Multipart multipart)
            {
                return multipart.Remove(part) || multipart.Any(child => RemovePart(child, part));
            }
            return false;
        }

        private static MimePart NewPart(JsonObject a)
        {
            string name = (string)a["name"] ?? "attachment";
            ContentType type = ContentType.TryParse((string)a["contentType"] ?? "", out var ct) ? ct : new ContentType("application", "octet-stream");
            byte[] bytes = a["contentBytes"] == null ? new byte[0] : Convert.FromBase64String((string)a["contentBytes"]);
            bool inline = (bool?)a["isInline"] == true;
            return new MimePart(type)
            {
                Content = new MimeContent(new MemoryStream(bytes)),
                ContentTransferEncoding = ContentEncoding.Base64,
                ContentDisposition = new ContentDisposition(inline ? ContentDisposition.Inline : ContentDisposition.Attachment),
                FileName = name,
                ContentId = string.IsNullOrEmpty((string)a["contentId"]) ? (inline ? MimeKit.Utils.MimeUtils.GenerateMessageId() : null) : (string)a["contentId"]
            };
        }

        public JsonObject AddAttachment(string messageId, JsonObject a)
        {
            string file = PathOf(messageId, false);
            var m = MimeMessage.Load(file);
            var part = NewPart(a);
            if (m.Body is Multipart mixed && mixed.ContentType.IsMimeType("multipart", "mixed"))
            {
                mixed.Add(part);
            }
            else
            {
                m.Body = new Multipart("mixed") { m.Body, part };
            }
            m.WriteTo(file);
            return AttachmentJson(AttachmentParts(MimeMessage.Load(file)).Last());
        }
    }
}
