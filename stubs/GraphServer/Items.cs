// Stand-in for the Graph service's contacts and calendars: .vcf files (vCard 3, the fields the program
// reads) under <mailbox>/Contacts and .ics files (through Ical.Net) under <mailbox>/Calendar.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Ical.Net;
using Calendar = Ical.Net.Calendar;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;

namespace GraphServer
{
    public partial class Mailbox
    {
        private static readonly (string Graph, string Vcf)[] TextFields =
        {
            ("displayName", "FN"), ("jobTitle", "TITLE"), ("nickName", "NICKNAME"), ("fileAs", "SORT-STRING"), ("profession", "ROLE"),
            ("businessHomePage", "URL"), ("personalNotes", "NOTE"), ("manager", "X-MS-MANAGER"),
            ("assistantName", "X-MS-ASSISTANT"), ("spouseName", "X-MS-SPOUSE")
        };
        private static readonly string[] NameFields = { "surname", "givenName", "middleName", "title", "generation" };
        private static readonly string[] AddressFields = { "street", "city", "state", "postalCode", "countryOrRegion" };
        private static readonly (string Graph, string Type)[] Addresses = { ("businessAddress", "WORK"), ("homeAddress", "HOME"), ("otherAddress", "POSTAL") };

        private string ContactsRoot => Path.Combine(root, ContactsDir);

        private string CalendarRoot => Path.Combine(root, CalendarDir);

        private string ContactFolder(string folderId)
        {
            return folderId.Length == 0 ? ContactsRoot : Within(PathOf(folderId, true), ContactsRoot);
        }

        private static string Within(string dir, string top)
        {
            if (dir != top && !dir.StartsWith(top + Path.DirectorySeparatorChar, StringComparison.Ordinal))
            {
                throw new StoreException(404, "ErrorItemNotFound", "The specified object was not found in the store.");
            }
            return dir;
        }

        public IReadOnlyList<Func<JsonObject>> ContactFolders()
        {
            return SortedDirs(ContactsRoot).Select(d => (Func<JsonObject>)(() => ContactFolderJson(d))).ToList();
        }

        private JsonObject ContactFolderJson(string dir)
        {
            return new JsonObject
            {
                ["id"] = Id(Rel(dir)),
                ["displayName"] = Path.GetFileName(dir),
                ["parentFolderId"] = Id(Rel(Path.GetDirectoryName(dir)))
            };
        }

        public JsonObject CreateContactFolder(JsonObject body)
        {
            string parentId = (string)body["parentFolderId"];
            Directory.CreateDirectory(ContactsRoot);
            string parent = string.IsNullOrEmpty(parentId) || parentId == Id(ContactsDir) ? ContactsRoot : ContactFolder(parentId);
            return ContactFolderJson(NewFolder(parent, (string)body["displayName"]));
        }

        public IReadOnlyList<Func<JsonObject>> Contacts(string folderId)
        {
            return SortedFiles(ContactFolder(folderId), "*.vcf").Select(f => (Func<JsonObject>)(() => ContactJson(f))).ToList();
        }

        public JsonObject CreateContact(string folderId, JsonObject contact)
        {
            string file = NewFile(ContactFolder(folderId), ".vcf");
            File.WriteAllText(file, ToVcf(contact));
            return ContactJson(file);
        }

        // Splits a vCard value at unescaped separators and undoes the escapes.
        private static List<string> VcfSplit(string value, char separator)
        {
            var parts = new List<string>();
            var sb = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    char n = value[++i];
                    sb.Append(n == 'n' || n == 'N' ? '\n' : n);
                }
                else if (value[i] == separator)
                {
                    parts.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append(value[i]);
                }
            }
            parts.Add(sb.ToString());
            return parts;
        }

        private JsonObject ContactJson(string file)
        {
            var c = new JsonObject
            {
                ["id"] = Id(Rel(file)),
                ["parentFolderId"] = Id(Rel(Path.GetDirectoryName(file))),
                ["emailAddresses"] = new JsonArray(),
                ["businessPhones"] = new JsonArray(),
                ["homePhones"] = new JsonArray(),
                ["imAddresses"] = new JsonArray(),
                ["children"] = new JsonArray(),
                ["categories"] = new JsonArray()
            };
            string text = Regex.Replace(File.ReadAllText(file), @"\r?\n[ \t]", "");
            foreach (string raw in text.Split('\n'))
            {
                string line = raw.TrimEnd('\r');
                int colon = line.IndexOf(':');
                if (colon < 0)
                {
                    continue;
                }
                string[] head = line.Substring(0, colon).Split(';');
                string name = head[0].Substring(head[0].IndexOf('.') + 1).ToUpperInvariant();
                string types = string.Join(",", head.Skip(1)).ToUpperInvariant();
                string value = line.Substring(colon + 1);
                string single = VcfSplit(value, '\0')[0];
                var field = TextFields.FirstOrDefault(f => f.Vcf == name);
                if (field.Graph != null)
                {
                    c[field.Graph] = single;
                }
                else if (name == "N")
                {
                    var parts = VcfSplit(value, ';');
                    for (int i = 0; i < NameFields.Length && i < parts.Count; i++)
                    {
                        if (parts[i].Length > 0)
                        {
                            c[NameFields[i]] = parts[i];
                        }
                    }
                }
                else if (name == "ORG")
                {
                    var parts = VcfSplit(value, ';');
                    c["companyName"] = parts[0];
                    if (parts.Count > 1)
                    {
                        c["department"] = parts[1];
                    }
                }
                else if (name == "EMAIL")
                {
                    c["emailAddresses"].AsArray().Add(new JsonObject { ["address"] = single });
                }
                else if (name == "TEL")
                {
                    if (types.Contains("CELL"))
                    {
                        c["mobilePhone"] = single;
                    }
                    else
                    {
                        c[types.Contains("HOME") ? "homePhones" : "businessPhones"].AsArray().Add(single);
                    }
                }
                else if (name == "ADR")
                {
                    var parts = VcfSplit(value, ';');
                    var address = new JsonObject();
                    for (int i = 0; i < AddressFields.Length; i++)
                    {
                        address[AddressFields[i]] = i + 2 < parts.Count ? parts[i + 2] : "";
                    }
                    c[types.Contains("WORK") ? "businessAddress" : types.Contains("HOME") ? "homeAddress" : "otherAddress"] = address;
                }
                else if (name == "CATEGORIES")
                {
                    VcfSplit(value, ',').ForEach(v => c["categories"].AsArray().Add(v));
                }
                else if (name == "X-MS-CHILD")
                {
                    c["children"].AsArray().Add(single);
                }
                else if (name == "X-MS-IMADDRESS" || name == "IMPP")
                {
                    c["imAddresses"].AsArray().Add(single);
                }
            }
            // Graph keeps a name for each address. Here every address takes the contact's display
            // name, or else the address itself, so names sent on create are lost.
            foreach (var e in c["emailAddresses"].AsArray())
            {
                e["name"] = (string)c["displayName"] ?? (string)e["address"];
            }
            return c;
        }

        private static string VcfEscape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace(";", "\\;").Replace(",", "\\,").Replace("\r\n", "\\n").Replace("\n", "\\n");
        }

        /// <summary>
        /// Only the fields written below are stored. Other contact properties Graph keeps, such as
        /// birthday, are lost on create.
        /// </summary>
        private static string ToVcf(JsonObject c)
        {
            var sb = new StringBuilder("BEGIN:VCARD\r\nVERSION:3.0\r\n");
            void Line(string name, IEnumerable<string> values, char separator = ';')
            {
                var list = values.ToList();
                if (list.Any(v => !string.IsNullOrEmpty(v)) || name == "N" || name == "FN")
                {
                    sb.Append(name).Append(':').Append(string.Join(separator, list.Select(VcfEscape))).Append("\r\n");
                }
            }
            IEnumerable<string> Strings(string key) => (c[key] as JsonArray ?? new JsonArray()).Select(v => (string)v);
            string S(JsonNode node, string key) => (string)node?[key];

            string display = S(c, "displayName") ?? string.Join(" ", new[] { S(c, "givenName"), S(c, "surname") }.Where(v => !string.IsNullOrEmpty(v)));
            Line("FN", new[] { display });
            Line("N", NameFields.Select(f => S(c, f)));
            foreach (var f in TextFields.Where(f => f.Graph != "displayName"))
            {
                Line(f.Vcf, new[] { S(c, f.Graph) });
            }
            Line("ORG", new[] { S(c, "companyName"), S(c, "department") });
            foreach (var e in c["emailAddresses"] as JsonArray ?? new JsonArray())
            {
                Line("EMAIL;TYPE=INTERNET", new[] { S(e, "address") });
            }
            foreach (string p in Strings("businessPhones"))
            {
                Line("TEL;TYPE=WORK,VOICE", new[] { p });
            }
            foreach (string p in Strings("homePhones"))
            {
                Line("TEL;TYPE=HOME,VOICE", new[] { p });
            }
            Line("TEL;TYPE=CELL", new[] { S(c, "mobilePhone") });
            foreach (var a in Addresses)
            {
                if (c[a.Graph] is JsonObject address)
                {
                    Line("ADR;TYPE=" + a.Type, new[] { "", "" }.Concat(AddressFields.Select(f => S(address, f))));
                }
            }
            foreach (string child in Strings("children"))
            {
                Line("X-MS-CHILD", new[] { child });
            }
            foreach (string im in Strings("imAddresses"))
            {
                Line("X-MS-IMADDRESS", new[] { im });
            }
            Line("CATEGORIES", Strings("categories"), ',');
            return sb.Append("END:VCARD\r\n").ToString();
        }

        // Calendars: <mailbox>/Calendar itself (the default calendar) and each directory inside it.
        public IReadOnlyList<Func<JsonObject>> Calendars()
        {
            Directory.CreateDirectory(CalendarRoot);
            return new[] { CalendarRoot }.Concat(SortedDirs(CalendarRoot)).Select(d => (Func<JsonObject>)(() => CalendarJson(d))).ToList();
        }

        private JsonObject CalendarJson(string dir)
        {
            // canEdit is always true here, while Graph reports false for calendars the user can
            // only read.
            return new JsonObject
            {
                ["id"] = Id(Rel(dir)),
                ["name"] = Path.GetFileName(dir),
                ["isDefaultCalendar"] = dir == CalendarRoot,
                ["canEdit"] = true
            };
        }

        public JsonObject CreateCalendar(JsonObject body)
        {
            Directory.CreateDirectory(CalendarRoot);
            return CalendarJson(NewFolder(CalendarRoot, (string)body["name"]));
        }

        private string CalendarFolder(string calendarId)
        {
            return Within(PathOf(calendarId, true), CalendarRoot);
        }

        public IReadOnlyList<Func<JsonObject>> Events(string calendarId)
        {
            return SortedFiles(CalendarFolder(calendarId), "*.ics").Select(f => (Func<JsonObject>)(() => EventJson(f))).ToList();
        }

        public JsonObject CreateEvent(string calendarId, JsonObject ev)
        {
            string file = NewFile(CalendarFolder(calendarId), ".ics");
            File.WriteAllText(file, ToIcs(ev));
            return EventJson(file);
        }

        // A PATCH overlays the given properties on the stored event.
        public JsonObject UpdateEvent(string eventId, JsonObject changes)
        {
            string file = PathOf(eventId, false);
            var ev = EventJson(file);
            foreach (var p in changes)
            {
                ev[p.Key] = p.Value?.DeepClone();
            }
            // Only what ToIcs writes survives the rewrite. Other event properties a PATCH may set,
            // such as importance or showAs, are dropped here, while Graph keeps them.
            File.WriteAllText(file, ToIcs(ev));
            return EventJson(file);
        }

        private static JsonObject Time(CalDateTime t)
        {
            if (t == null)
            {
                return null;
            }
            return new JsonObject
            {
                ["dateTime"] = t.Value.ToString("yyyy-MM-dd'T'HH:mm:ss.fffffff", CultureInfo.InvariantCulture),
                ["timeZone"] = t.IsUtc || string.IsNullOrEmpty(t.TzId) ? "UTC" : t.TzId
            };
        }

        private static JsonObject Person(string name, Uri address)
        {
            string a = address == null ? "" : Regex.Replace(address.OriginalString, "^mailto:", "", RegexOptions.IgnoreCase);
            return new JsonObject { ["emailAddress"] = new JsonObject { ["name"] = name ?? a, ["address"] = a } };
        }

        private JsonObject EventJson(string file)
        {
            var e = Calendar.Load(File.ReadAllText(file)).Events.First();
            string html = e.Properties["X-ALT-DESC"]?.Value?.ToString();
            var trigger = e.Alarms.FirstOrDefault()?.Trigger?.Duration;
            int? reminder = trigger == null ? null : (int)-trigger.Value.ToTimeSpanUnspecified().TotalMinutes;
            var attendees = e.Attendees.Select(a => (JsonNode)Person(a.CommonName, a.Value)).ToArray();
            foreach (var a in attendees)
            {
                // Every attendee is reported as required; Graph also reports optional and resource
                // attendees.
                a["type"] = "required";
            }
            return new JsonObject
            {
                ["id"] = Id(Rel(file)),
                ["iCalUId"] = e.Uid,
                ["subject"] = e.Summary ?? "",
                ["body"] = new JsonObject { ["contentType"] = html != null ? "html" : "text", ["content"] = html ?? e.Description ?? "" },
                ["start"] = Time(e.DtStart),
                ["end"] = Time(e.DtEnd ?? e.DtStart),
                ["isAllDay"] = e.IsAllDay,
                ["location"] = new JsonObject { ["displayName"] = e.Location ?? "" },
                // An event stored without an organizer is the mailbox owner's own, as the service reports it.
                ["organizer"] = Person(e.Organizer?.CommonName, e.Organizer?.Value ?? new Uri("mailto:" + Path.GetFileName(root))),
                ["attendees"] = new JsonArray(attendees),
                ["categories"] = new JsonArray(e.Categories.Select(v => (JsonNode)v).ToArray()),
                ["isReminderOn"] = reminder != null,
                ["reminderMinutesBeforeStart"] = reminder ?? 0
            };
        }

        private static CalDateTime ToCalDateTime(JsonNode t, bool allDay)
        {
            if (t == null || !DateTime.TryParse((string)t["dateTime"], CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime value))
            {
                return null;
            }
            string zone = (string)t["timeZone"];
            if (allDay)
            {
                return new CalDateTime(DateOnly.FromDateTime(value));
            }
            return new CalDateTime(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), string.IsNullOrEmpty(zone) ? "UTC" : zone, true);
        }

        private static string ToIcs(JsonObject j)
        {
            bool allDay = (bool?)j["isAllDay"] == true;
            var e = new CalendarEvent
            {
                Uid = (string)j["iCalUId"] ?? Guid.NewGuid().ToString(),
                Summary = (string)j["subject"],
                Location = (string)j["location"]?["displayName"],
                DtStart = ToCalDateTime(j["start"], allDay),
                DtEnd = ToCalDateTime(j["end"], allDay)
            };
            string content = (string)j["body"]?["content"];
            if (string.Equals((string)j["body"]?["contentType"], "html", StringComparison.OrdinalIgnoreCase))
            {
                var alt = new CalendarProperty("X-ALT-DESC", content);
                alt.AddParameter("FMTTYPE", "text/html");
                e.AddProperty(alt);
            }
            else
            {
                e.Description = content;
            }
            string organizer = (string)j["organizer"]?["emailAddress"]?["address"];
            if (!string.IsNullOrEmpty(organizer))
            {
                e.Organizer = new Organizer("mailto:" + organizer) { CommonName = (string)j["organizer"]["emailAddress"]["name"] };
            }
            foreach (var a in j["attendees"] as JsonArray ?? new JsonArray())
            {
                string address = (string)a?["emailAddress"]?["address"];
                if (!string.IsNullOrEmpty(address))
                {
                    e.Attendees.Add(new Attendee("mailto:" + address) { CommonName = (string)a["emailAddress"]["name"] });
                }
            }
            foreach (var category in j["categories"] as JsonArray ?? new JsonArray())
            {
                e.Categories.Add((string)category);
            }
            int minutes = (int?)j["reminderMinutesBeforeStart"] ?? 0;
            if (minutes > 0 && (bool?)j["isReminderOn"] != false)
            {
                e.Alarms.Add(new Alarm { Action = "DISPLAY", Trigger = new Trigger(Duration.FromMinutes(-minutes)) });
            }
            var calendar = new Calendar();
            calendar.Events.Add(e);
            return new CalendarSerializer().SerializeToString(calendar);
        }
    }
}
