using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;
using Microsoft.Graph.Models;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The CSV backup (type 7: mail, contacts and calendars in bkThreadTab4Next_DoWorkSO) and the admin's
    // user list.
    public class CsvTests
    {
        readonly AttachmentExporter ae = new AttachmentExporter();

        // A mail record: date, subject, body, sender, To, Cc, attachment names, attachment folder; the
        // attachment is saved into the folder PrepareCsvPaths made for the CSV's attachments.
        [Fact]
        public void MessageRecordListsItsFieldsAndSavesTheAttachment()
        {
            using var dir = new TempDir();
            string csv = "", attDir = "";
            ae.PrepareCsvPaths(ref csv, ref attDir, "Inbox", dir.Path);
            Aspose.Email.MailMessage mail = SampleMail.Load(out MapiMessage mapi);

            string[] fields = ae.GetCSVStringFromEmail(mapi, mail, attDir).Split('\u0015', StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Trim('\u0014')).ToArray();
            Assert.Equal(new[] { new DateTime(2024, 3, 5, 9, 7, 2).ToString(), SampleMail.Subject }, fields.Take(2));
            Assert.Contains(SampleMail.Text, fields[2]);
            Assert.Equal(new[] { "alice@example.com", "Bob Stone", "carol@example.com", SampleMail.Attachment + ";", attDir }, fields.Skip(3));
            Assert.Equal(SampleMail.AttachmentText, File.ReadAllText(Path.Combine(attDir, SampleMail.Attachment)).Trim());
        }

        // A contact record (quoted fields ended by a comma), from a Graph contact (the service
        // gives empty lists, not nulls).
        [Fact]
        public void ContactRecordHasNameCompanyJobEmailAndPhones()
        {
            var contact = new Contact
            {
                GivenName = "Ann", Surname = "Lee", CompanyName = "Acme", JobTitle = "Buyer", MobilePhone = "+44 20 7946 0000",
                EmailAddresses = new List<EmailAddress> { new EmailAddress { Name = "Ann Lee", Address = "ann@example.com" } },
                BusinessPhones = new List<string> { "+44 20 7946 0001" }, HomePhones = new List<string>(),
                Children = new List<string>(), ImAddresses = new List<string>(), Categories = new List<string>()
            };
            var mapi = new MapiContact();
            ae.CreateMapiContactFromGraph(ref mapi, contact);
            string[] fields = ae.GetCSVString(mapi).Split(',');
            Assert.Equal(new[] { "\"\"", "\"Ann\"", "\"\"", "\"Lee\"", "\"\"", "\"Acme\"", "\"\"", "\"Buyer\"" }, fields.Take(8));
            Assert.Contains("\"ann@example.com\"", fields);
            Assert.Contains("\"+44 20 7946 0000\"", fields);
            Assert.Contains("\"+44 20 7946 0001\"", fields);
        }

        // A calendar record (quoted, comma-ended fields), from a Graph event.
        [Fact]
        public void CalendarRecordHasSubjectTimesAndLocation()
        {
            var evn = new Event
            {
                Subject = "Budget review", IsAllDay = false, ReminderMinutesBeforeStart = 15,
                Start = new DateTimeTimeZone { DateTime = "2024-03-05T09:00:00.0000000", TimeZone = "UTC" },
                End = new DateTimeTimeZone { DateTime = "2024-03-05T10:30:00.0000000", TimeZone = "UTC" },
                Location = new Location { DisplayName = "Room 4" }, Categories = new List<string>(), Attendees = new List<Attendee>()
            };
            var mapi = new MapiCalendar();
            Assert.True(ae.CreateMapiCalendarFromGraph(ref mapi, evn));
            string line = ae.GetCalendarCSVString(mapi);
            Assert.StartsWith(string.Join(",", "\"Budget review\"", Quote(new DateTime(2024, 3, 5, 9, 0, 0)),
                Quote(new DateTime(2024, 3, 5, 10, 30, 0)), "\"False\"", "\"Yes\""), line);
            Assert.EndsWith(",,\"\",\"\",\"Room 4\",\"\",", line);
        }

        static string Quote(DateTime t)
        {
            return "\"" + t + "\"";
        }

        // The admin's CSV of users (AdminCsvClick, readCSV): the first column of each row.
        [Fact]
        public void UsersCsvFillsTheAdminList()
        {
            using var dir = new TempDir();
            string file = Path.Combine(dir.Path, "users.csv");
            File.WriteAllText(file, "ann@example.com,Ann Lee\n\"bob@example.com\",\"Stone, Bob\"\ncarol@example.com\n");
            Assert.True(ae.readCSV(file));
            Assert.Equal(new[] { "ann@example.com", "bob@example.com", "carol@example.com" }, ae.OfficeAdminUserList);
        }
    }
}
