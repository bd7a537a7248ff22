// Stand-in for Aspose.Email's MapiCalendar, MapiTask and MAPI recipients (not served here): iCalendar
// through Ical.Net, .msg through MsgKit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Aspose.Email.Calendar;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using Ical.Net.Serialization;

namespace Aspose.Email.Mapi
{
    /// <summary>
    /// Only the To type is defined in this stub, unlike Aspose.Email, which also has originator, Cc
    /// and Bcc recipient types.
    /// </summary>
    public enum MapiRecipientType
    {
        MAPI_TO = 1
    }

    public enum TaskSaveFormat
    {
        Msg
    }

    public class MapiRecipient
    {
        public string EmailAddress { get; set; }
        public string DisplayName { get; set; }
        public MapiRecipientType RecipientType { get; set; }
    }

    public class MapiRecipientCollection : List<MapiRecipient>
    {
        public void Add(string address, string displayName, MapiRecipientType type)
        {
            Add(new MapiRecipient { EmailAddress = address, DisplayName = displayName, RecipientType = type });
        }
    }

    public class MapiElectronicAddress
    {
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
    }

    public class MapiCalendarTimeZone
    {
        public string KeyName { get; set; }
    }

    public class MapiCalendarAttendees
    {
        public MapiRecipientCollection AppointmentRecipients { get; set; } = new MapiRecipientCollection();
        public bool ResponseRequested { get; set; } = true;
    }

    public class MapiCalendarEventRecurrence
    {
        public RecurrenceRule RecurrencePattern { get; set; }
    }

    public class MapiCalendar : MapiMessageItemBase
    {
        private string bodyHtml;

        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public MapiCalendarTimeZone StartDateTimeZone { get; set; }
        public MapiCalendarTimeZone EndDateTimeZone { get; set; }
        public bool IsAllDay { get; set; }
        public MapiElectronicAddress Organizer { get; set; }
        public MapiCalendarAttendees Attendees { get; set; } = new MapiCalendarAttendees();
        public MapiRecipientCollection Recipients { get { return Attendees.AppointmentRecipients; } }
        public bool ReminderSet { get; set; }
        public int ReminderDelta { get; set; }
        public string ReminderFileParameter { get; set; }
        public MapiCalendarEventRecurrence Recurrence { get; set; } = new MapiCalendarEventRecurrence();
        public BodyContentType BodyType { get; private set; }

        public string BodyHtml
        {
            get { return bodyHtml ?? System.Net.WebUtility.HtmlEncode(Body ?? string.Empty); }
        }

        public void SetBodyContent(string content, BodyContentType type)
        {
            BodyType = type;
            if (type == BodyContentType.Html)
            {
                bodyHtml = content;
                Body = MailMessage.HtmlToText(content ?? string.Empty);
            }
            else
            {
                Body = content;
            }
        }

        public void Save(string path)
        {
            Save(path, AppointmentSaveFormat.Ics);
        }

        public void Save(string path, AppointmentSaveFormat format)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                Save(fs, format);
        }

        public void Save(Stream stream, AppointmentSaveFormat format)
        {
            if (format == AppointmentSaveFormat.Msg)
                WriteMsg(stream);
            else
                ToICalendar(stream);
        }

        private void WriteMsg(Stream stream)
        {
            string from = Organizer?.EmailAddress ?? string.Empty;
            using (MsgKit.Appointment a = new MsgKit.Appointment(new MsgKit.Sender(from, Organizer?.DisplayName ?? from), Subject ?? string.Empty))
            {
                a.Location = Location;
                a.MeetingStart = StartDate;
                a.MeetingEnd = EndDate;
                a.AllDay = IsAllDay;
                a.BodyText = Body;
                if (bodyHtml != null)
                    a.BodyHtml = bodyHtml;
                foreach (MapiRecipient r in Attendees.AppointmentRecipients)
                    if (!string.IsNullOrEmpty(r.EmailAddress))
                        a.Recipients.AddTo(r.EmailAddress, r.DisplayName ?? string.Empty);
                a.Save(stream);
            }
        }

        internal CalendarEvent ToEvent()
        {
            CalendarEvent e = new CalendarEvent
            {
                Summary = Subject,
                Description = Body,
                Location = Location,
                DtStart = Cal.Date(StartDate, StartDateTimeZone?.KeyName, IsAllDay),
                DtEnd = Cal.Date(EndDate, EndDateTimeZone?.KeyName, IsAllDay)
            };
            if (Organizer != null && !string.IsNullOrEmpty(Organizer.EmailAddress))
                e.Organizer = new Organizer("mailto:" + Organizer.EmailAddress) { CommonName = Organizer.DisplayName };
            foreach (MapiRecipient r in Attendees.AppointmentRecipients)
                if (!string.IsNullOrEmpty(r.EmailAddress))
                    e.Attendees.Add(new Attendee("mailto:" + r.EmailAddress) { CommonName = r.DisplayName, Rsvp = Attendees.ResponseRequested });
            if (Categories != null && Categories.Length > 0)
                e.Categories = Categories.ToList();
            if (Recurrence?.RecurrencePattern != null)
                e.RecurrenceRule = Recurrence.RecurrencePattern;
            if (ReminderSet)
                e.Alarms.Add(new Alarm { Action = "DISPLAY", Description = "Reminder", Trigger = new Trigger(Duration.FromMinutes(-ReminderDelta)) });
            return e;
        }

        internal void ToICalendar(Stream stream)
        {
            Ical.Net.Calendar cal = new Ical.Net.Calendar();
            cal.Events.Add(ToEvent());
            Cal.Write(cal, stream);
        }

        internal static MapiCalendar FromICalendar(Stream stream)
        {
            Ical.Net.Calendar cal = Cal.Read(stream);
            CalendarEvent e = cal.Events.FirstOrDefault();
            return e == null ? null : FromEvent(e);
        }

        internal static MapiCalendar FromEvent(CalendarEvent e)
        {
            MapiCalendar c = new MapiCalendar
            {
                Subject = e.Summary,
                Body = e.Description,
                Location = e.Location,
                IsAllDay = e.IsAllDay,
                StartDate = Cal.Value(e.DtStart),
                EndDate = e.DtEnd != null ? Cal.Value(e.DtEnd) : Cal.Value(e.DtStart),
                StartDateTimeZone = new MapiCalendarTimeZone { KeyName = e.DtStart?.TzId },
                EndDateTimeZone = new MapiCalendarTimeZone { KeyName = (e.DtEnd ?? e.DtStart)?.TzId }
            };
            if (e.Organizer != null)
                c.Organizer = new MapiElectronicAddress { EmailAddress = Cal.Mail(e.Organizer.Value), DisplayName = e.Organizer.CommonName };
            foreach (Attendee a in e.Attendees)
                c.Attendees.AppointmentRecipients.Add(Cal.Mail(a.Value), a.CommonName, MapiRecipientType.MAPI_TO);
            if (e.Categories != null && e.Categories.Count > 0)
                c.Categories = e.Categories.ToArray();
            c.Recurrence.RecurrencePattern = e.RecurrenceRule;
            Alarm alarm = e.Alarms.FirstOrDefault();
            if (alarm?.Trigger?.Duration != null)
            {
                c.ReminderSet = true;
                c.ReminderDelta = (int)Math.Abs(alarm.Trigger.Duration.Value.ToTimeSpanUnspecified().TotalMinutes);
            }
            return c;
        }
    }

    public class MapiTask : MapiMessageItemBase
    {
        public MapiTask(string subject, string body, DateTime startDate, DateTime dueDate)
        {
            Subject = subject;
            Body = body;
            StartDate = startDate;
            DueDate = dueDate;
        }

        public DateTime StartDate { get; set; }
        public DateTime DueDate { get; set; }

        public void Save(string path, TaskSaveFormat format)
        {
            using (FileStream fs = new FileStream(path, FileMode.Create, FileAccess.Write))
            using (MsgKit.Task t = new MsgKit.Task(new MsgKit.Sender(string.Empty, string.Empty), Subject ?? string.Empty))
            {
                t.BodyText = Body;
                if (StartDate != DateTime.MinValue)
                    t.StartDate = StartDate;
                if (DueDate != DateTime.MinValue)
                    t.DueDate = DueDate;
                t.Save(fs);
            }
        }

        internal void ToICalendar(Stream stream)
        {
            Ical.Net.Calendar cal = new Ical.Net.Calendar();
            Todo t = new Todo { Summary = Subject, Description = Body };
            if (StartDate != DateTime.MinValue)
                t.DtStart = Cal.Date(StartDate, null, false);
            if (DueDate != DateTime.MinValue)
                t.Due = Cal.Date(DueDate, null, false);
            if (Categories != null && Categories.Length > 0)
                t.Categories = Categories.ToList();
            cal.Todos.Add(t);
            Cal.Write(cal, stream);
        }

        internal static MapiTask FromICalendar(Stream stream)
        {
            Ical.Net.Calendar cal = Cal.Read(stream);
            Todo t = cal.Todos.FirstOrDefault();
            if (t == null)
                return null;
            return new MapiTask(t.Summary, t.Description, t.DtStart != null ? Cal.Value(t.DtStart) : DateTime.MinValue, t.Due != null ? Cal.Value(t.Due) : DateTime.MinValue)
            {
                Categories = t.Categories != null && t.Categories.Count > 0 ? t.Categories.ToArray() : new string[0]
            };
        }
    }

    // Ical.Net helpers shared by the calendar classes.
    internal static class Cal
    {
        public static CalDateTime Date(DateTime value, string tzId, bool allDay)
        {
            if (allDay)
                return new CalDateTime(value.Year, value.Month, value.Day);
            if (!string.IsNullOrEmpty(tzId) && value.Kind != DateTimeKind.Utc)
                return new CalDateTime(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), tzId);
            return new CalDateTime(value.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(value, DateTimeKind.Utc) : value.ToUniversalTime(), "UTC");
        }

        public static DateTime Value(CalDateTime d)
        {
            if (d == null)
                return DateTime.MinValue;
            return d.IsUtc ? DateTime.SpecifyKind(d.Value, DateTimeKind.Utc) : d.Value;
        }

        public static string Mail(Uri uri)
        {
            if (uri == null)
                return null;
            string s = uri.OriginalString;
            return s.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? s.Substring(7) : s;
        }

        public static void Write(Ical.Net.Calendar cal, Stream stream)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(new CalendarSerializer().SerializeToString(cal));
            stream.Write(bytes, 0, bytes.Length);
        }

        public static Ical.Net.Calendar Read(Stream stream)
        {
            return Ical.Net.Calendar.Load(new StreamReader(stream, Encoding.UTF8).ReadToEnd());
        }
    }
}
