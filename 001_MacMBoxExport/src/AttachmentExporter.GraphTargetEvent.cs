/*
 * Creates a calendar event in the target mailbox through the Graph client held in ConstantsDll,
 * then patches the new event with extended properties copied from the source event's organizer.
 * Each of the two Graph calls gets at most one retry, made only when the formatted exception text
 * contains "Inefficient Request" or "code: 429" and RefreshOTar returns true. Other failures are
 * logged and the method returns null.
 */
using Azure.Core;
using Microsoft.Graph.Models;
using System;
using System.Collections.Generic;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// event1 is the source event and folderID the target calendar id;
        /// event1.Organizer.EmailAddress must be set, or building the patch throws, is logged and
        /// the method returns null.
        /// </summary>
        public Event CreateEventInTarget(Event event1, string folderID)
        {
            // Stays null when both create attempts fail, which skips the patch step below.
            Event event2 = null;

            try
            {
                // Blocks on the async Graph call, so the caller gets a finished result or an
                // exception.
                event2 = ConstantsDll.graphClientTar.Me.Calendars[folderID].Events.PostAsync(event1).GetAwaiter().GetResult();
            }
            catch (Exception ex1)
            {
                string errorMessage1 = string.Format(ConstantsDll.TWELVE, ex1);
                LogDll.WriteErrorLog("CreateEventInTarget - Could not Create Event in Target\n" + errorMessage1 + " - so will RefreshAccessToken on Target and retry");
                // Only throttling-style messages reach the refresh-and-retry branch; for any other
                // message event2 stays null.
                if ((errorMessage1.IndexOf("Inefficient Request") == -1) && (errorMessage1.IndexOf("code: 429") == -1))
                {
                    //skip this message, fails even after refresh.
                }
                else
                {
                    // A failed refresh ends the method here, without a second create attempt.
                    if (!RefreshOTar())
                    {
                        LogDll.WriteErrorLog("CreateEventInTarget - Could not Refresh access token for Target Mailbox. Skip this Event\n");
                        return null;
                    }
                    else
                        try
                        {
                            event2 = ConstantsDll.graphClientTar.Me.Calendars[folderID].Events.PostAsync(event1).GetAwaiter().GetResult();
                        }
                        catch (Exception ex2)
                        {
                            string errorMessage2 = string.Format(ConstantsDll.TWELVE, ex2);
                            bool res2 = LogDll.WriteErrorLog("CreateEventInTarget - Could not Create Event in Target\n" + errorMessage2 + " - even after Refresh mailbox");
                        }
                }
            }

            // Sending only these properties leaves the fields set at creation untouched by the
            // patch.
            Event event3 = null;
            try
            {
                if (event2 != null)
                {
                    event3 = new()
                    {
                        SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>()
                    {
                        new SingleValueLegacyExtendedProperty
                        {
                            // The three properties share one property-set GUID and differ only by
                            // name.
                            Id = "String {42b57923-acc2-3a08-82f4-6575167b56e1} Name originalauthoraddress",
                            Value = event1.Organizer.EmailAddress.Name
                        },
                         new SingleValueLegacyExtendedProperty
                        {
                            Id = "String {42b57923-acc2-3a08-82f4-6575167b56e1} Name originalauthortype",
                            Value = "SMTP"
                        },
                          new SingleValueLegacyExtendedProperty
                        {
                            Id = "String {42b57923-acc2-3a08-82f4-6575167b56e1} Name originalauthoremail",
                            Value = event1.Organizer.EmailAddress.Address
                        }
                    }
                    };
                    // Returns the service's copy of the event after the patch.
                    return ConstantsDll.graphClientTar.Me.Calendars[folderID].Events[event2.Id].PatchAsync(event3).GetAwaiter().GetResult();
                }
            }
            catch (Exception ex3)
            {
                string errorMessage3 = string.Format(ConstantsDll.TWELVE, ex3);
                LogDll.WriteErrorLog("CreateEventInTarget - Could not Create Event in Target\n" + errorMessage3 + " - so will RefreshAccessToken on Target and retry");
                // Only PatchAsync can raise a throttling message here, so by this point event2 was
                // created and event3 was built.
                if ((errorMessage3.IndexOf("Inefficient Request") == -1) && (errorMessage3.IndexOf("code: 429") == -1))
                {
                    //skip this message, fails even after refresh.
                }
                else
                {
                    if (!RefreshOTar())
                    {
                        LogDll.WriteErrorLog("CreateEventInTarget - Could not Refresh access token for Target Mailbox. Skip this Event\n");
                        return null;
                    }
                    else
                        try
                        {
                            // Reuses the same event id and patch body for the single retry.
                            return ConstantsDll.graphClientTar.Me.Calendars[folderID].Events[event2.Id].PatchAsync(event3).GetAwaiter().GetResult();
                        }
                        catch (Exception ex4)
                        {
                            string errorMessage4 = string.Format(ConstantsDll.TWELVE, ex4);
                            bool res4 = LogDll.WriteErrorLog("CreateEventInTarget - Could not Create Event in Target\n" + errorMessage4 + " - so will RefreshAccessToken on Target and retry");
                        }
                }
            }
            // Reached when creation failed, or the patch failed without throttling, or failed
            // again after the refresh.
            return null;
        }
    }
}
