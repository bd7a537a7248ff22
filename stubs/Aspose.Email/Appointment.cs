// Stand-in for Aspose.Email's Calendar.Appointment (not served here): one iCalendar event through Ical.Net.
using System;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;
using Ical.Net.CalendarComponents;
using Ical.Net.DataTypes;
using MimeKit;

namespace Aspose.Email.Calendar
{
    /// <summary>
    /// Imitates an appointment as a single iCalendar event, read and written through Ical.Net. Load
    /// and FromICalendar take only the first event of a stream and give null when there is none;
    /// ToCalendar builds a calendar holding one event and marks each attendee for reply.
    /// RequestApointment writes that calendar with method REQUEST into a quoted-printable UTF-8
    /// text/calendar part, wrapped as an alternate view.
    /// </summary>
    public enum AppointmentSaveFormat
    {
        Ics,
        Msg
    }

    public class Appointment
    {
        public Appointment(string location, DateTime startDate, DateTime endDate, MailAddress organizer, MailAddressCollection attendees)
        {
            Location = location;
            StartDate = startDate;
            EndDate = endDate;
            Organizer = organizer;
            Attendees = attendees ?? new MailAddressCollection();
        }

        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Summary { get; set; }
        public string Description { get; set; }
        public MailAddress Organizer { get; set; }
        public MailAddressCollection Attendees { get; set; }
        public RecurrenceRule Recurrence { get; set; }

        public static Appointment Load(string path)
        {
            using (FileStream fs = File.OpenRead(path))
                return FromICalendar(fs);
        }

        internal static Appointment FromICalendar(Stream stream)
        {
            CalendarEvent e = Cal.Read(stream).Events.FirstOrDefault();
            if (e == null)
                return null;
            MailAddressCollection attendees = new MailAddressCollection();
            foreach (Attendee a in e.Attendees)
                attendees.Add(new MailAddress(Cal.Mail(a.Value), a.CommonName));
            MailAddress organizer = e.Organizer == null ? null : new MailAddress(Cal.Mail(e.Organizer.Value), e.Organizer.CommonName);
            DateTime start = Cal.Value(e.DtStart);
            return new Appointment(e.Location, start, e.DtEnd != null ? Cal.Value(e.DtEnd) : start, organizer, attendees)
            {
                Summary = e.Summary,
                Description = e.Description,
                Recurrence = e.RecurrenceRule
            };
        }

        internal Ical.Net.Calendar ToCalendar(string method)
        {
            CalendarEvent e = new CalendarEvent
            {
                Summary = Summary,
                Description = Description,
                Location = Location,
                DtStart = Cal.Date(StartDate, null, false),
                DtEnd = Cal.Date(EndDate, null, false)
            };
            if (Organizer != null)
                e.Organizer = new Organizer("mailto:" + Organizer.Address) { CommonName = Organizer.DisplayName };
            foreach (MailAddress a in Attendees)
                e.Attendees.Add(new Attendee("mailto:" + a.Address) { CommonName = a.DisplayName, Rsvp = true });
            if (Recurrence != null)
                e.RecurrenceRule = Recurrence;
            Ical.Net.Calendar cal = new Ical.Net.Calendar();
            if (method != null)
                cal.Method = method;
            cal.Events.Add(e);
            return cal;
        }

        // The meeting request as a text/calendar view for a mail message.
        public AlternateView RequestApointment()
        {
            MemoryStream ms = new MemoryStream();
            Cal.Write(ToCalendar("REQUEST"), ms);
            ms.Position = 0;
            MimePart part = new MimePart("text", "calendar") { Content = new MimeContent(ms), ContentTransferEncoding = ContentEncoding.QuotedPrintable };
            part.ContentType.Parameters.Add("method", "REQUEST");
            part.ContentType.Charset = "utf-8";
            return new AlternateView(part);
        }
    }
}
