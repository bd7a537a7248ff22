/*
 * Converts calendar appointments in both directions between Aspose.Email's MapiCalendar and
 * Microsoft Graph's Event. CreateSingleCalendar reads the organizer, categories, body, start and
 * end times with their zone key names, location and attendees from a MapiCalendar and builds a new
 * Event. It writes each time as a zero-padded "Y-MM-ddTHH:mm:ss" string without an offset, and
 * carries the zone separately in TimeZone. CreateMapiCalendarFromGraph goes the other way, filling
 * a caller-supplied MapiCalendar and wrapping most fields in their own try block so that one bad
 * field does not stop the others. Errors in the first direction are logged through LogDll with the
 * ConstantsDll.TWELVE format, while most errors in the reverse direction are swallowed without a
 * log entry.
 */
using System;
using System.Collections.Generic;
using Aspose.Email.Mapi;
using Aspose.Email;
using Microsoft.Graph.Models;
namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Returns a new Event built from the calendar, or null only when building the Event object
        /// itself throws; failures while reading dates or attendees are logged and replaced with
        /// fallbacks instead.
        /// </summary>
        public Event CreateSingleCalendar(MapiCalendar mapiCalendar)
        {
            // A null Organizer is tolerated by the null-conditional reads, so the Event still gets
            // an Organizer object whose Address and Name are null.
            MapiElectronicAddress mapiElectronicAddress = mapiCalendar.Organizer;
            Recipient recipient = new Recipient
            {
                EmailAddress = new EmailAddress
                {
                    Address = mapiElectronicAddress?.EmailAddress,
                    Name = mapiElectronicAddress?.DisplayName
                }
            };
            // Categories are copied into a new List<string>, which is the type Graph's
            // Event.Categories accepts.
            List<string> cstrList = new List<string>();
            foreach (string category in mapiCalendar.Categories)
                cstrList.Add(category);
            bool isAllDay = mapiCalendar.IsAllDay;
            string subject = mapiCalendar.Subject;
            // Content starts empty with Text type, so a body type matching none of the three
            // branches produces an empty plain-text body.
            string empty1 = string.Empty;
            BodyType newContentType = BodyType.Text;
            if (mapiCalendar.BodyType == Aspose.Email.Mapi.BodyContentType.PlainText)
            {
                empty1 = mapiCalendar.Body;
                newContentType = BodyType.Text;
            }
            else if (mapiCalendar.BodyType == Aspose.Email.Mapi.BodyContentType.Html)
            {
                empty1 = mapiCalendar.BodyHtml;
                newContentType = BodyType.Html;
            }
            else if (mapiCalendar.BodyType == Aspose.Email.Mapi.BodyContentType.Rtf)
            {
                // RTF bodies are exported through the plain-text Body property and marked as Text,
                // so RTF formatting does not reach the Event.
                empty1 = mapiCalendar.Body;
                newContentType = BodyType.Text;
            }
            ItemBody itemBody = new ItemBody
            {
                ContentType = new BodyType?(newContentType),
                Content = empty1
            };
            string str1 = "";
            string empty2 = string.Empty;
            try
            {
                // Each date part is converted to text and left-padded to two digits, e.g. month 3
                // gives "3" and then "03", while 12 stays "12"; any exception is logged and the
                // part falls back to "01".
                empty2 = mapiCalendar.StartDate.Month.ToString();
                if (empty2.Length == 1)
                    empty2 = "0" + empty2;
                if (empty2.Length == 0)
                    empty2 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty2 = "01";
            }
            string empty3 = string.Empty;
            try
            {
                empty3 = mapiCalendar.StartDate.Day.ToString();
                if (empty3.Length == 1)
                    empty3 = "0" + empty3;
                if (empty3.Length == 0)
                    empty3 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty3 = "01";
            }
            string empty4 = string.Empty;
            try
            {
                empty4 = mapiCalendar.StartDate.Hour.ToString();
                if (empty4.Length == 1)
                    empty4 = "0" + empty4;
                if (empty4.Length == 0)
                    empty4 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty4 = "01";
            }
            string empty5 = string.Empty;
            try
            {
                empty5 = mapiCalendar.StartDate.Minute.ToString();
                if (empty5.Length == 1)
                    empty5 = "0" + empty5;
                if (empty5.Length == 0)
                    empty5 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty5 = "01";
            }
            string empty6 = string.Empty;
            try
            {
                empty6 = mapiCalendar.StartDate.Second.ToString();
                if (empty6.Length == 1)
                    empty6 = "0" + empty6;
                if (empty6.Length == 0)
                    empty6 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty6 = "01";
            }
            // The start string joins the parts with no offset or fractional seconds, e.g. year Y,
            // month 3, day 7, hour 9, minute 5, second 0 gives "Y-03-07T09:05:00"; the year is not
            // padded.
            str1 = mapiCalendar.StartDate.Year.ToString() + "-" + empty2 + "-" + empty3 + "T" + empty4 + ":" + empty5 + ":" + empty6;
            // The zone is taken from the MAPI zone's KeyName; a null StartDateTimeZone leaves the
            // Graph TimeZone null.
            string keyName1 = mapiCalendar.StartDateTimeZone?.KeyName;
            string str3 = "";
            string empty7 = string.Empty;
            try
            {
                // The end date parts use the same padding and the same "01" fallback as the start.
                empty7 = mapiCalendar.EndDate.Month.ToString();
                if (empty7.Length == 1)
                    empty7 = "0" + empty7;
                if (empty7.Length == 0)
                    empty7 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty7 = "01";
            }
            string empty8 = string.Empty;
            try
            {
                empty8 = mapiCalendar.EndDate.Day.ToString();
                if (empty8.Length == 1)
                    empty8 = "0" + empty8;
                if (empty8.Length == 0)
                    empty8 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty8 = "01";
            }
            string empty9 = string.Empty;
            try
            {
                empty9 = mapiCalendar.EndDate.Hour.ToString();
                if (empty9.Length == 1)
                    empty9 = "0" + empty9;
                if (empty9.Length == 0)
                    empty9 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty9 = "01";
            }
            string empty10 = string.Empty;
            try
            {
                empty10 = mapiCalendar.EndDate.Minute.ToString();
                if (empty10.Length == 1)
                    empty10 = "0" + empty10;
                if (empty10.Length == 0)
                    empty10 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty10 = "01";
            }
            string empty11 = string.Empty;
            try
            {
                empty11 = mapiCalendar.EndDate.Second.ToString();
                if (empty11.Length == 1)
                    empty11 = "0" + empty11;
                if (empty11.Length == 0)
                    empty11 = "01";
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
                empty11 = "01";
            }
            // The end string uses the same layout as the start string, and its zone comes from
            // EndDateTimeZone in the same way.
            str3 = mapiCalendar.EndDate.Year.ToString() + "-" + empty7 + "-" + empty8 + "T" + empty9 + ":" + empty10 + ":" + empty11;
            string keyName2 = mapiCalendar.EndDateTimeZone?.KeyName;
            string location = mapiCalendar.Location;
            // A Location object is always attached, even when the MAPI location is null.
            Microsoft.Graph.Models.Location newLocation = new Microsoft.Graph.Models.Location();
            newLocation.DisplayName = location;
            List<Microsoft.Graph.Models.Attendee> newList = new List<Microsoft.Graph.Models.Attendee>();
            // If enumeration fails partway, the attendees already added are kept and the error is
            // logged, so the Event can carry a partial attendee list.
            try
            {
                using (IEnumerator<MapiRecipient> enumerator = mapiCalendar.Attendees.AppointmentRecipients.GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        MapiRecipient recipient1 = enumerator.Current;
                        // Only the address and display name are mapped; the recipient type is not
                        // copied to the Graph attendee.
                        newList.Add(new Microsoft.Graph.Models.Attendee
                        {
                            EmailAddress = new EmailAddress
                            {
                                Address = recipient1.EmailAddress,
                                Name = recipient1.DisplayName
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
            }
            try
            {
                // The Event takes every value gathered above; only an exception during this
                // construction makes the method log and return null.
                return new Event
                {
                    Start = new DateTimeTimeZone
                    {
                        DateTime = str1,
                        TimeZone = keyName1
                    },
                    End = new DateTimeTimeZone
                    {
                        DateTime = str3,
                        TimeZone = keyName2
                    },
                    Attendees = newList,
                    Location = newLocation,
                    Body = itemBody,
                    IsAllDay = new bool?(isAllDay),
                    Categories = cstrList
                   ,
                    Organizer = recipient,
                    Subject = subject
                };
            }
            catch (Exception ex)
            {
                LogDll.WriteErrorLog(string.Format(ConstantsDll.TWELVE, ex));
            }
            return null;
        }

        /// <summary>
        /// Writes into the caller's MapiCalendar and returns true, unless an exception escapes the
        /// per-field try blocks. A null evn.Categories makes the array allocation throw outside any
        /// inner try, and the outer catch then logs and returns false. Fields whose source values
        /// fail to convert are left as they were on the incoming calendar.
        /// </summary>
        public bool CreateMapiCalendarFromGraph(ref MapiCalendar mapiCalendar, Event evn)
        {
            try
            {
                try
                {
                    // If the Graph start cannot be converted, the empty catch leaves StartDate
                    // unchanged.
                    mapiCalendar.StartDate = evn.Start.ToDateTime();
                }
                catch
                {
                }
                try
                {
                    mapiCalendar.EndDate = evn.End.ToDateTime();
                }
                catch
                {
                }
                try
                {
                    // The Graph time-zone string is stored unchanged as the MAPI zone KeyName,
                    // mirroring how CreateSingleCalendar reads KeyName back out.
                    MapiCalendarTimeZone mapiCalendarTimeZone = new MapiCalendarTimeZone();
                    mapiCalendarTimeZone.KeyName = evn.Start.TimeZone;
                    mapiCalendar.StartDateTimeZone = mapiCalendarTimeZone;
                }
                catch
                {
                }
                try
                {
                    MapiCalendarTimeZone mapiCalendarTimeZone = new MapiCalendarTimeZone();
                    mapiCalendarTimeZone.KeyName = evn.End.TimeZone;
                    mapiCalendar.EndDateTimeZone = mapiCalendarTimeZone;
                }
                catch
                {
                }
                try
                {
                    // A missing Organizer or EmailAddress throws here and is caught, leaving the
                    // calendar's organizer untouched.
                    MapiElectronicAddress electronicAddress = new MapiElectronicAddress();
                    electronicAddress.DisplayName = evn.Organizer.EmailAddress.Name;
                    electronicAddress.EmailAddress = evn.Organizer.EmailAddress.Address;
                    mapiCalendar.Organizer = electronicAddress;
                }
                catch
                {
                }
                // The array is sized from Categories.Count; if copying stops early, the remaining
                // slots stay null and are still assigned below.
                string[] strArray = new string[evn.Categories.Count];
                try
                {
                    int index = 0;
                    using (IEnumerator<string> enumerator = evn.Categories.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            string current = enumerator.Current;
                            strArray[index] = current;
                            index += 1;
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    mapiCalendar.Categories = strArray;
                }
                catch
                {
                }
                try
                {
                    MapiCalendar mapiCalendar1 = mapiCalendar;
                    bool? isAllDay = evn.IsAllDay;
                    // A null IsAllDay becomes false.
                    bool valueOrDefault = isAllDay.GetValueOrDefault();
                    mapiCalendar1.IsAllDay = valueOrDefault;
                }
                catch
                {
                }
                try
                {
                    mapiCalendar.Subject = evn.Subject;
                }
                catch
                {
                }
                try
                {
                    // Text and Html are tested separately, so only those two content types set a
                    // body; a null Body throws in both checks and leaves the body unchanged.
                    if (evn.Body.ContentType.GetValueOrDefault() == Microsoft.Graph.Models.BodyType.Text)
                        mapiCalendar.SetBodyContent(evn.Body.Content, Aspose.Email.Mapi.BodyContentType.PlainText);
                }
                catch
                {
                }
                try
                {
                    if (evn.Body.ContentType.GetValueOrDefault() == Microsoft.Graph.Models.BodyType.Html)
                        mapiCalendar.SetBodyContent(evn.Body.Content, Aspose.Email.Mapi.BodyContentType.Html);
                }
                catch
                {
                }
                try
                {
                    mapiCalendar.Location = evn.Location.DisplayName;
                }
                catch
                {
                }
                // A fresh attendee collection replaces any existing one, and every Graph attendee
                // is added as a MAPI_TO recipient without consulting its Graph attendee type.
                MapiCalendarAttendees attendees = new MapiCalendarAttendees();
                try
                {
                    using (IEnumerator<Microsoft.Graph.Models.Attendee> enumerator = evn.Attendees.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            Microsoft.Graph.Models.Attendee attendee = enumerator.Current;
                            attendees.AppointmentRecipients.Add(attendee.EmailAddress.Address, attendee.EmailAddress.Name, Aspose.Email.Mapi.MapiRecipientType.MAPI_TO);
                        }
                    }
                }
                catch
                {
                }
                try
                {
                    // The collection is assigned even if the loop above failed, so the calendar
                    // may receive a partial or empty attendee list.
                    mapiCalendar.Attendees = attendees;
                }
                catch
                {
                }
                try
                {
                    // A reminder is set only when the value is present and above zero, e.g. 15
                    // sets ReminderSet true and ReminderDelta 15, while null or 0 leaves the
                    // reminder fields as they were.
                    int? startMinutesBeforeStart = evn.ReminderMinutesBeforeStart;
                    int num = 0;
                    if (startMinutesBeforeStart.GetValueOrDefault() > num & startMinutesBeforeStart.HasValue)
                    {
                        mapiCalendar.ReminderSet = true;
                        MapiCalendar mapiCalendar1 = mapiCalendar;
                        startMinutesBeforeStart = evn.ReminderMinutesBeforeStart;
                        int valueOrDefault = startMinutesBeforeStart.Value;
                        mapiCalendar1.ReminderDelta = valueOrDefault;
                    }
                }
                catch
                {
                }
                // This runs outside any inner try, after the new attendee collection has been
                // assigned, so it applies to that collection; an exception here goes to the outer
                // catch and the method returns false.
                mapiCalendar.Attendees.ResponseRequested = false;
                return true;
            }
            catch(Exception ex)
            {
                // The formatted exception is logged with the procedure name, and control falls
                // through to return false.
                string message = string.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog("An exception occurred in the CreateMapiCalendarFromGraph function. Exception: " + message + " PROCEDURE : CreateMapiCalendarFromGraph INPUT : ");
            }
            return false;
        }
    }
}
