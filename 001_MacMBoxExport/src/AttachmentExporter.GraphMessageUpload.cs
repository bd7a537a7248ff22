/*
 * Converts an Aspose.Email MailMessage into a Microsoft Graph Message and creates it in one mail
 * folder of the signed-in user through the shared client ConstantsDll.graphClientTar. The body,
 * recipient lists, a composed timestamp string and the regular attachments are built first, each
 * in its own try block that writes to LogDll.WriteErrorLog and then lets the method carry on with
 * whatever was built. The message is then posted in one create call; if that call fails with
 * token-related error text, RefreshOTar is called and the post is retried once. Only after a
 * created message with an Id comes back are the linked resources of the message and its alternate
 * views uploaded one by one as attachments on that message. The created Graph message is returned,
 * or null when it could not be built or posted.
 */
using System;
using System.IO;
using System.Collections.Generic;

// MS Graph API's
using Microsoft.Graph.Models;
using Aspose.Email;
using Aspose.Email.Mapi;
using Stream = System.IO.Stream;


namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Builds and posts one message, blocking until the Graph calls finish. flag becomes the
        /// IsRead value of the new item and folderID picks the target folder under Me.MailFolders.
        /// ConstantsDll.graphClientTar must already be set up, because every Graph call goes
        /// through it. The result is the message the create call returned. It is null when the
        /// token refresh fails, when the Graph message could not be built, when the create call
        /// fails, or when any exception reaches the outer catch.
        /// </summary>
        public Microsoft.Graph.Models.Message CreateMessageMSGraph(MailMessage mailMessage, Boolean flag, string folderID)
        {
            // Becomes true if the message or any alternate view has linked resources. It is read
            // only after the create call succeeds, to decide whether the second upload phase runs.
            Boolean isInlineAttachments = false;
            try
            {
                // These defaults, an empty string sent as Html, stay in place when BodyType
                // matches none of the three branches below or when reading the body throws.
                String BODY_TEXT = string.Empty;
                BodyType BODY_CONTENT_TYPE = BodyType.Html;
                try
                {
                    // Plain-text bodies are taken from Body and sent with the Graph Text content
                    // type.
                    if (mailMessage.BodyType == BodyContentType.PlainText)
                    {
                        BODY_TEXT = mailMessage.Body;
                        BODY_CONTENT_TYPE = BodyType.Text;
                    }
                    else if (mailMessage.BodyType == BodyContentType.Html)
                    {
                        // HTML bodies come from HtmlBody rather than Body, so the markup is kept
                        // and Graph receives it as Html.
                        BODY_TEXT = mailMessage.HtmlBody;
                        BODY_CONTENT_TYPE = BodyType.Html;
                    }
                    else if (mailMessage.BodyType == BodyContentType.Rtf)
                    {
                        // RTF bodies are read from Body and sent as Text, so Graph receives no RTF
                        // content type.
                        BODY_TEXT = mailMessage.Body;
                        BODY_CONTENT_TYPE = BodyType.Text;
                    }
                }
                catch (Exception crtMsgEx)
                {
                    // The error is logged and the method continues, so the message is still
                    // created with whatever body values were set before the failure.
                    String Msg1 = String.Format(ConstantsDll.TWELVE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE + ConstantsDll.TWENTY_TWO);
                }

                // Each To address becomes a Graph Recipient with its address and display name. If
                // an exception is thrown partway through, the list keeps the recipients added
                // before it and the rest are dropped.
                List<Recipient> toList = new List<Recipient>();
                try
                {
                    foreach (var recip in mailMessage.To)
                    {
                        string rAddress = recip.Address;
                        toList.Add(new Recipient
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress
                            {
                                Address = rAddress,
                                Name = recip.DisplayName
                            }
                        });
                    }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.TWENTY_FOUR);
                }

                // The CC list is built the same way as the To list, with its own catch so that a
                // failure here does not affect the To or Bcc lists.
                List<Recipient> ccList = new List<Recipient>();
                try
                {
                    foreach (MailAddress recip in mailMessage.CC)
                    {
                        string rAddress = recip.Address;
                        ccList.Add(new Recipient
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress
                            {
                                Address = rAddress,
                                Name = recip.DisplayName
                            }
                        });
                    }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.HEADER_SIX);
                }

                // The Bcc recipients are copied in the same way. A failure is logged with its own
                // trailing constant, ConstantsDll.HEADER_SEVEN.
                List<Recipient> bccList = new List<Recipient>();
                try
                {
                    foreach (MailAddress recip in mailMessage.Bcc)
                    {
                        string rAddress = recip.Address;
                        bccList.Add(new Recipient
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress
                            {
                                Address = rAddress,
                                Name = recip.DisplayName
                            }
                        });
                    }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.HEADER_SEVEN);
                }

                // Reply-to addresses from ReplyToList go into the Graph ReplyTo list in the same
                // way.
                List<Recipient> replyToList = new List<Recipient>();
                try
                {
                    foreach (MailAddress recip in mailMessage.ReplyToList)
                    {
                        string rAddress = recip.Address;
                        replyToList.Add(new Recipient
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress
                            {
                                Address = rAddress,
                                Name = recip.DisplayName
                            }
                        });
                    }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.HEADER_EIGHT);
                }

                // The month is padded to two characters. Month 3 gives the one-character string
                // "3", so ConstantsDll.ZERO_STR is put in front of it; month 11 already has two
                // characters and is left alone. If reading the date throws, the catch uses
                // ZERO_STR twice.
                String mapiMonth = string.Empty;
                try
                {
                    string mm = mailMessage.Date.Month.ToString();
                    mapiMonth = mm;
                    if (mapiMonth.Length == 1) { mapiMonth = ConstantsDll.ZERO_STR + mapiMonth; }

                    if (mapiMonth.Length == 0) { mapiMonth = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR; }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.FIVE + ConstantsDll.FIVE);

                    mapiMonth = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR;
                }


                // The day of the month is padded in the same way as the month, with the same
                // two-ZERO_STR fallback in the catch.
                String mapiDay = string.Empty;
                try
                {
                    string mm = mailMessage.Date.Day.ToString();
                    mapiDay = mm;
                    if (mapiDay.Length == 1) { mapiDay = ConstantsDll.ZERO_STR + mapiDay; }

                    if (mapiDay.Length == 0) { mapiDay = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR; }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.FIVE + ConstantsDll.SIX);

                    mapiDay = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR;
                }


                // The hour is taken from Date.Hour, in the range 0 to 23, and padded so that for
                // example hour 9 gets ZERO_STR in front of it.
                String mapiHour = string.Empty;
                try
                {
                    string mm = mailMessage.Date.Hour.ToString();
                    mapiHour = mm;
                    if (mapiHour.Length == 1) { mapiHour = ConstantsDll.ZERO_STR + mapiHour; }

                    if (mapiHour.Length == 0) { mapiHour = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR; }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.FIVE + ConstantsDll.SEVEN);

                    mapiHour = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR;
                }

                // Minutes are padded like the other parts, so a value from 0 to 9 gets the
                // ZERO_STR prefix.
                String mapiMinute = string.Empty;
                try
                {
                    string mm = mailMessage.Date.Minute.ToString();
                    mapiMinute = mm;
                    if (mapiMinute.Length == 1) { mapiMinute = ConstantsDll.ZERO_STR + mapiMinute; }

                    if (mapiMinute.Length == 0) { mapiMinute = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR; }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.FIVE + ConstantsDll.HEADER_NINE);

                    mapiMinute = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR;
                }

                // Seconds use the same padding rule. The catch here logs the error but sets no
                // fallback value.
                String mapiSecond = string.Empty;
                try
                {
                    string mm = mailMessage.Date.Second.ToString();
                    mapiSecond = mm;
                    if (mapiSecond.Length == 1) { mapiSecond = ConstantsDll.ZERO_STR + mapiSecond; }

                    if (mapiSecond.Length == 0) { mapiSecond = ConstantsDll.ZERO_STR + ConstantsDll.ZERO_STR; }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                        + ConstantsDll.FIVE + ConstantsDll.TEN);
                }
                // The parts are joined in the order Year DASH month DASH day LETTER_T hour COLON
                // minute COLON second. The year is not padded. The string is passed as the value
                // of both time extended properties below.
                String mapiReceivedTm = mailMessage.Date.Year.ToString() + ConstantsDll.DASH
                    + mapiMonth + ConstantsDll.DASH + mapiDay + ConstantsDll.LETTER_T + mapiHour + ConstantsDll.COLON + mapiMinute
                    + ConstantsDll.COLON + mapiSecond;

                // hasAttachments is taken from the source attachment count before any conversion
                // runs, and is passed to the Graph message as HasAttachments.
                Boolean hasAttachments = false;
                int aCount = mailMessage.Attachments.Count;
                if (aCount > 0) { hasAttachments = true; }
                List<Microsoft.Graph.Models.Attachment> attachments = new List<Microsoft.Graph.Models.Attachment>();
                try
                {
                    if (aCount > 0)
                    {
                        foreach (var attachment in mailMessage.Attachments)
                        {
                            // The position is reset to 0 so that CopyTo reads the whole content
                            // even if the stream was read earlier. It also assumes the stream can
                            // seek.
                            Stream aStream = attachment.ContentStream;
                            aStream.Position = 0;
                            byte[] dByte = null;
                            string attachFileName = attachment.Name;
                            // The name falls back from attachment.Name to the content-disposition
                            // file name and then to the content-type name. Each step runs only
                            // when the previous value has zero length.
                            if (attachFileName.Length <= 0) { attachFileName = attachment.ContentDisposition.FileName; }
                            if (attachFileName.Length <= 0) { attachFileName = attachment.ContentType.Name; }
                            // For media types that contain ConstantsDll.CSS, ConstantsDll.LETTER_S
                            // is added to the name. It is not added when the last character
                            // already matches, because IndexOf starts searching at Length - 1 and
                            // so checks only the final character.
                            if (attachment.ContentType.MediaType.IndexOf(ConstantsDll.CSS) != -1)
                            {
                                if (attachFileName.IndexOf(ConstantsDll.LETTER_S, attachFileName.Length - 1) == -1) { attachFileName += ConstantsDll.LETTER_S; }
                            }
                            string oDataType = ConstantsDll.FILE_ATTACHMENT;
                            // The stream is copied into a byte array because the Graph
                            // FileAttachment carries its content as ContentBytes. The MemoryStream
                            // is disposed once the array has been taken.
                            using (var memoryStream = new MemoryStream())
                            {
                                aStream.CopyTo(memoryStream);
                                dByte = memoryStream.ToArray();
                            }
                            // Regular attachments go inside the create request itself. IsInline
                            // comes from the content disposition, and Size is the stream length
                            // cast to Int32.
                            attachments.Add(new Microsoft.Graph.Models.FileAttachment()
                            {
                                Name = attachFileName,
                                ContentId = attachment.ContentId,
                                ContentBytes = dByte,
                                ContentType = attachment.ContentType.MediaType,
                                OdataType = oDataType,
                                IsInline = attachment.ContentDisposition.Inline,
                                Size = (Int32)attachment.ContentStream.Length
                            });
                        } // foreach(var attachment in mailMessage.Attachments)
                    } // if(aCount > 0)
                }
                catch (Exception crtMsgEx)
                {
                    // One failing attachment ends the loop. The attachments already converted stay
                    // in the list and are still sent with the message.
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.FIVE
                        + ConstantsDll.HEADER_TEN);
                }

                try
                {
                    // Linked resources on the message itself mark it as having inline content that
                    // needs the second upload phase.
                    if (mailMessage.LinkedResources.Count > 0)
                    {
                        isInlineAttachments = true;
                    }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.FIVE
                        + ConstantsDll.ELEVEN);
                }
                try
                {
                    // Linked resources inside any alternate view also set the flag, since these
                    // usually carry images that an HTML view refers to.
                    if (mailMessage.AlternateViews.Count > 0)
                    {
                        foreach (AlternateView altView in mailMessage.AlternateViews)
                        {
                            if (altView.LinkedResources.Count > 0)
                            {
                                isInlineAttachments = true;
                            }
                        }
                    }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.FIVE
                        + ConstantsDll.TWELVE);
                }

                try
                {
                    if (mailMessage.Subject.IndexOf(ConstantsDll.SUBJECT_RE, StringComparison.Ordinal) != 0)
                    { mailMessage.Subject.Remove(0, 3); }
                    if (mailMessage.Subject.IndexOf(ConstantsDll.SUBJECT_FW, StringComparison.Ordinal) != 0)
                    { mailMessage.Subject.Remove(0, 3); }
                    if (attachments.Count > 0) { hasAttachments = false; }
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.FIVE
                        + ConstantsDll.THIRTEEN);
                }


                // tarMsg stays null if building it throws, for example when From is missing. In
                // that case no Graph call is made and the method returns null through sentMsg.
                Microsoft.Graph.Models.Message tarMsg = null;
                try
                {
                    // Sender gets only the From address, while From gets the address and the
                    // display name. Regular attachments travel in this same request. Three
                    // single-value extended properties are set by the ids in ConstantsDll:
                    // MAPI_ISREAD with ZERO_STR, and both MAPI_MESSAGE_SUBMIT_TIME and
                    // MAPI_MESSAGE_DELIVERY_TIME with the same composed timestamp.
                    tarMsg = new Microsoft.Graph.Models.Message
                    {
                        Subject = mailMessage.Subject,
                        Body = new Microsoft.Graph.Models.ItemBody
                        {
                            ContentType = BODY_CONTENT_TYPE,
                            Content = BODY_TEXT
                        },
                        IsRead = flag,
                        ToRecipients = toList,
                        CcRecipients = ccList,
                        BccRecipients = bccList,
                        ReplyTo = replyToList,
                        Sender = new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress
                            {
                                Address = mailMessage.From.Address.ToString()
                            }
                        },
                        From = new Microsoft.Graph.Models.Recipient
                        {
                            EmailAddress = new Microsoft.Graph.Models.EmailAddress
                            {
                                Address = mailMessage.From.Address.ToString(),
                                Name = mailMessage.From.DisplayName
                            }
                        },
                        HasAttachments = hasAttachments,
                        Attachments = attachments,
                        SingleValueExtendedProperties = new List<SingleValueLegacyExtendedProperty>
                        {
                            new SingleValueLegacyExtendedProperty
                            {
                                Id = ConstantsDll.MAPI_ISREAD,
                                Value = ConstantsDll.ZERO_STR
                            },
                            new SingleValueLegacyExtendedProperty
                            {
                                Id = ConstantsDll.MAPI_MESSAGE_SUBMIT_TIME,
                                Value = mapiReceivedTm
                            },
                            new SingleValueLegacyExtendedProperty
                            {
                                Id = ConstantsDll.MAPI_MESSAGE_DELIVERY_TIME,
                                Value = mapiReceivedTm
                            }
                        }
                    };
                }
                catch (Exception crtMsgEx)
                {
                    string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                    Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.FIVE
                        + ConstantsDll.FOURTEEN);
                }

                Microsoft.Graph.Models.Message sentMsg = null;

                if (tarMsg != null)
                {
                    try
                    {
                        // The async Graph call is blocked on with GetAwaiter().GetResult(), so the
                        // calling thread waits for it. A failure is thrown as the original
                        // exception rather than as an AggregateException.
                        sentMsg = ConstantsDll.graphClientTar.Me.MailFolders[folderID].Messages.PostAsync(tarMsg).GetAwaiter().GetResult();
                    }
                    catch (Exception crtMsgEx)
                    {
                        // The whole exception text is formatted and then searched for the
                        // ConstantsDll.TKN_EXPIRED and TKN_INVALID markers, using ordinal
                        // comparison.
                        string Msg1 = string.Format(ConstantsDll.TWELVE, crtMsgEx);
                        Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.FIVE
                            + ConstantsDll.FIFTEEN);
                        if (Msg1.IndexOf(ConstantsDll.TKN_EXPIRED, StringComparison.Ordinal) != -1 || Msg1.IndexOf(ConstantsDll.TKN_INVALID, StringComparison.Ordinal) != -1)
                        {
                            // If the refresh fails, the method logs the error and returns null
                            // right away, so it makes no further Graph calls. If the refresh
                            // succeeds, the same tarMsg is posted once more.
                            if (!RefreshOTar())
                            {
                                Boolean Flag4 = LogDll.WriteErrorLog(ConstantsDll.SIXTEEN);
                                return null;
                            }
                            else
                            {
                                try
                                {
                                    sentMsg = ConstantsDll.graphClientTar.Me.MailFolders[folderID].Messages.PostAsync(tarMsg).GetAwaiter().GetResult();
                                }
                                catch (Exception crtMsgEx2)
                                {
                                    // A failed retry is only logged. sentMsg then stays null, so
                                    // the inline phase is skipped and the method returns null.
                                    string Msg2 = string.Format(ConstantsDll.TWELVE, crtMsgEx2);
                                    Boolean Flag2 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg2 + ConstantsDll.FIVE
                                        + ConstantsDll.SEVENTEEN);
                                }
                            }
                        }
                    }
                } // if(tarMsg != null)

                // The inline uploads need sentMsg.Id to address the created message, so they run
                // only after a successful create call.
                if (sentMsg != null)
                {
                    if (isInlineAttachments == true)
                    {
                        try
                        {
                            // Each message-level linked resource is posted as its own attachment
                            // under Messages[sentMsg.Id].Attachments, and the upload result is not
                            // used.
                            if (mailMessage.LinkedResources.Count > 0)
                            {
                                foreach (Aspose.Email.LinkedResource linkedResource in mailMessage.LinkedResources)
                                {
                                    Stream aStream = linkedResource.ContentStream;
                                    aStream.Position = 0;
                                    byte[] dByte = null;
                                    try
                                    {
                                        using (var memoryStream = new MemoryStream())
                                        {
                                            aStream.CopyTo(memoryStream);
                                            dByte = memoryStream.ToArray();
                                        }
                                    }
                                    catch (Exception crtMsgEx)
                                    {
                                        // If copying fails, dByte stays null, but the attachment
                                        // object is still built and the upload is still tried.
                                        string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                                        Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY_FIVE + Msg1);
                                    }

                                    // Here the name falls back to the content-type name when the
                                    // file name is null or empty.
                                    string attachFileName = linkedResource.ContentDisposition.FileName;
                                    if (string.IsNullOrEmpty(attachFileName)) { attachFileName = linkedResource.ContentType.Name; }

                                    // Besides the typed properties, AdditionalData adds two
                                    // entries: one keyed ConstantsDll.NET_OD_AT holding the same
                                    // constant, and one keyed ConstantsDll.NET_CNT_MT holding the
                                    // media type.
                                    var oAttachment = new Microsoft.Graph.Models.FileAttachment
                                    {
                                        Name = attachFileName,
                                        ContentId = linkedResource.ContentId,
                                        ContentBytes = dByte,
                                        ContentType = linkedResource.ContentType.MediaType,
                                        OdataType = ConstantsDll.FILE_ATTACHMENT,
                                        IsInline = linkedResource.ContentDisposition.Inline,
                                        Size = (Int32)linkedResource.ContentStream.Length,
                                        AdditionalData = new Dictionary<string, object>
                                        {
                                            {ConstantsDll.NET_OD_AT, ConstantsDll.NET_OD_AT},
                                            {ConstantsDll.NET_CNT_MT, linkedResource.ContentType.MediaType}
                                        }
                                    };

                                    // An exception on any upload ends this loop, so the remaining
                                    // message-level resources are not sent. The alternate-view
                                    // phase below still runs because it has its own try block.
                                    var upAttachResult = ConstantsDll.graphClientTar.Me.MailFolders[folderID].Messages[sentMsg.Id].Attachments.PostAsync(oAttachment).GetAwaiter().GetResult();
                                } // foreach(LinkedResource linkedResource in mailMessage.LinkedResources)
                            }// if(mailMessage.LinkedResources.Count > 0)
                        }
                        catch (Exception crtMsgEx)
                        {
                            String Msg1 = String.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                            Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY_FIVE + Msg1);
                        }

                        // Attach AlternateViews that contain Embedded Images
                        try
                        {
                            if (mailMessage.AlternateViews.Count > 0)
                            {
                                // Every linked resource of every alternate view is uploaded to the
                                // created message. This does not check whether the same resource
                                // was already sent in the message-level pass above.
                                foreach (AlternateView altView in mailMessage.AlternateViews)
                                {
                                    if (altView.LinkedResources.Count > 0)
                                    {
                                        foreach (Aspose.Email.LinkedResource linkedResource in altView.LinkedResources)
                                        {
                                            byte[] dByte = null;
                                            Stream aStream = linkedResource.ContentStream;
                                            // The position is reset before copying, for the same
                                            // reason as with the regular attachments.
                                            aStream.Position = 0;
                                            using (var memoryStream = new MemoryStream())
                                            {
                                                aStream.CopyTo(memoryStream);
                                                dByte = memoryStream.ToArray();
                                            }
                                            // The file name falls back to the content-type name
                                            // when the disposition file name has zero length.
                                            string cntDisposition = linkedResource.ContentDisposition.FileName;
                                            if (cntDisposition.Length <= 0) { cntDisposition = linkedResource.ContentType.Name; }

                                            var oAttachment = new Microsoft.Graph.Models.FileAttachment
                                            {
                                                Name = cntDisposition,
                                                ContentId = linkedResource.ContentId,
                                                ContentBytes = dByte,
                                                ContentType = linkedResource.ContentType.MediaType,
                                                OdataType = ConstantsDll.FILE_ATTACHMENT,
                                                IsInline = linkedResource.ContentDisposition.Inline,
                                                Size = (Int32)linkedResource.ContentStream.Length,
                                                AdditionalData = new Dictionary<string, object>
                                                {
                                                    {ConstantsDll.NET_OD_AT, ConstantsDll.NET_OD_AT},
                                                    {ConstantsDll.NET_CNT_MT, linkedResource.ContentType.MediaType}
                                                }
                                            };
                                            // Uploads are sent one at a time and block the thread.
                                            // The first exception stops all remaining
                                            // alternate-view uploads and is logged below.
                                            var upAttachResult = ConstantsDll.graphClientTar.Me.MailFolders[folderID].Messages[sentMsg.Id].Attachments.PostAsync(oAttachment).GetAwaiter().GetResult();
                                        } // foreach(LinkedResource linkedResource in altView.LinkedResources)
                                    }// if(altView.LinkedResources.Count > 0)
                                } // foreach(AlternateView altView in mailMessage.AlternateViews)
                            }//if(mailMessage.AlternateViews.Count > 0)
                        }
                        catch (Exception crtMsgEx)
                        {
                            string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, crtMsgEx);
                            Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY_FIVE + Msg1);
                        }
                    }// if(isInlineAttachments == true)
                }// if(sentMsg != null)

                // The created message is returned even if some or all inline uploads failed, since
                // those failures are only logged.
                return sentMsg;
            } // try
            catch (Exception e2)
            {
                // Exceptions not caught by an inner block, such as a null Attachments collection
                // or a failing inline-phase check, end up here. They are logged, and the method
                // returns null.
                string Msg1 = string.Format(ConstantsDll.TWENTY_THREE, e2);
                Boolean Flag1 = LogDll.WriteErrorLog(ConstantsDll.TWENTY + Msg1 + ConstantsDll.TWENTY_ONE
                    + ConstantsDll.THIRTY_SIX);
            }
            return null;
        } // public Microsoft.Graph.Models.Message CreateMessageMSGraph(MailMessage mailMessage, Boolean flag, string folderID)
    } // public partial class AttachmentExporter

}
