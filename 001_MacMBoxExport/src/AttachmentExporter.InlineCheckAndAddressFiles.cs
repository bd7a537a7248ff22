/*
 * Decides whether an Outlook attachment counts as inline, and writes email addresses into a shared
 * file under a folder. IsInlineAttachment picks a rule set by the message's body type: content-ID
 * and hidden properties for plain text, the rendered-in-body flag plus a content-ID match against
 * the HTML body for HTML, and the attach method for RTF. The two address writers share one file
 * layout. A new file gets the Class2.FileEmail1 text followed by a closing table tag; each entry
 * is then a comma-separated, HTML-encoded line followed by another closing table tag.
 */
using Aspose.Email;
using Aspose.Email.Clients.Exchange.WebService;
using System;
using System.Collections.Generic;
using System.Text;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Unlike the other branches, the HTML branch reads the body text itself, so its result
        /// depends on both the attachment and the message body.
        /// </summary>
        public bool IsInlineAttachment(Aspose.Email.Mapi.MapiAttachment att, Aspose.Email.Mapi.MapiMessage msg)
        {
            switch (msg.BodyType)
            {
                    case Aspose.Email.Mapi.BodyContentType.PlainText:
                    // For plain-text bodies a content ID in either string form, or a hidden marker
                    // in either form, is enough to count as inline; no flag or body check is made.
                    return (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID) ||
                               att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID_W)) ||
                            (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACHMENT_HIDDEN) ||
                            att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACHMENT_HIDDEN_W));
                case Aspose.Email.Mapi.BodyContentType.Html:
                    // Flags present means the rendered-in-body bit is tested; flags absent skips
                    // straight to the signature-filename checks below.
                    if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACHMENT_FLAGS))
                    {
                        // A missing or null flags value becomes 0 through GetValueOrDefault, so
                        // masking leaves only the rendered-in-body bit and the comparison below
                        // asks whether that bit is set.
                        var tmp = att.GetPropertyLong(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACHMENT_FLAGS).GetValueOrDefault() &
                                  Aspose.Email.Mime.MimeConstant.ATTACH_FLAG_RENDERED_IN_BODY;
                        if (tmp == Aspose.Email.Mime.MimeConstant.ATTACH_FLAG_RENDERED_IN_BODY)
                        {
                            if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID) ||
                                att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID_W))
                            {
                                // The first content-ID property is preferred when both forms
                                // exist; the second form is read only when the first is absent.
                                var content_id =
                                    att.Properties.ContainsKey(
                                        Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID)
                                        ? att.Properties[Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID]
                                            .GetString()
                                        : att.Properties[Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_CONTENT_ID_W]
                                            .GetString();
                                // A plain substring test: a content ID of "img1" matches a body
                                // containing "cid:img1", and also any longer ID that contains
                                // "img1".
                                if (msg.BodyHtml.Contains(content_id)) return true;
                            }

                            // Rendered-in-body attachments whose content ID is missing or not
                            // found in the body still count as inline only when they carry a
                            // hidden marker in either form.
                            if ((!att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACHMENT_HIDDEN)) &&
                                (!att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACHMENT_HIDDEN_W)))
                                return false;

                            return true;

                        }

                        // With flags present but the rendered bit clear, only an attachment whose
                        // short or long filename is exactly "smime.p7s" is treated as inline;
                        // every other one falls through to false.
                        if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_FILENAME) &&
                            att.GetPropertyString(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_FILENAME) == "smime.p7s")
                            return true;
                        if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_LONG_FILENAME) &&
                            att.GetPropertyString(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_LONG_FILENAME) ==
                            "smime.p7s")
                            return true;
                    }
                    else if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_FILENAME) &&
                             att.GetPropertyString(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_FILENAME) ==
                             "smime.p7s")
                    {
                        // This and the next branch repeat the "smime.p7s" filename test for
                        // attachments that have no flags property.
                        return true;
                    }
                    else if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_LONG_FILENAME) &&
                             att.GetPropertyString(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_LONG_FILENAME) ==
                             "smime.p7s")
                    {
                        return true;
                    }

                    return false;
                    
                    case Aspose.Email.Mapi.BodyContentType.Rtf:
                    if (att.Properties.ContainsKey(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_METHOD))
                        return (att.GetPropertyLong(Aspose.Email.Mapi.MapiPropertyTag.PR_ATTACH_METHOD)==2);
                    return false;
                               // Any body type other than plain text, HTML or RTF throws instead
                               // of guessing.
                               default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Both branches write the same entry; only a missing file first gets the Class2.FileEmail1
        /// text and a closing table tag.
        /// </summary>
        public void writeEmailAddr(string path,string file, Aspose.Email.MailAddress data)
        {
            
            // The path is joined with a forward slash whether or not path already ends in one.
            var fullpath = path + "/" + file;
            if (!System.IO.File.Exists(fullpath))
            {
                // WriteAllText replaces any content, but it runs only when the file does not yet
                // exist.
                System.IO.File.WriteAllText(fullpath,Class2.FileEmail1,System.Text.Encoding.UTF8);

                System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                // Commas in the display name and original address become spaces so they cannot add
                // fields to the comma-separated line; "Doe, Jane" becomes "Doe  Jane". The Address
                // field is encoded without this replacement.
                var name = data.DisplayName.Replace(",", " ");
                var address = data.OriginalAddressString.Replace(",", " ");
                var line = System.Net.WebUtility.HtmlEncode(data.Address) + "," + System.Net.WebUtility.HtmlEncode(name) + "," + System.Net.WebUtility.HtmlEncode(address);
                System.IO.File.AppendAllText(fullpath, line);
                System.IO.File.AppendAllText(fullpath, "</tbody></table>");
            }
            else
            {
                // The same entry format as for a new file, appended after whatever the file
                // already holds.
                var name = data.DisplayName.Replace(",", " ");
                var address = data.OriginalAddressString.Replace(",", " ");
                var line = System.Net.WebUtility.HtmlEncode(data.Address) + "," + System.Net.WebUtility.HtmlEncode(name) + "," + System.Net.WebUtility.HtmlEncode(address);
                System.IO.File.AppendAllText(fullpath, line);
                System.IO.File.AppendAllText(fullpath, "</tbody></table>");
            }
        }

        /// <summary>
        /// Returns the path wrapped in double quotes; the path text itself is left unchanged.
        /// </summary>
        public string ImagePathToHtml(string imagePath) {
            return "\""+imagePath+"\"";
        }

        /// <summary>
        /// Tries to parse the string as a mail address first and, if anything in that attempt
        /// throws, writes the raw string into all three fields instead.
        /// </summary>
        public void writeEmailAddrFromBody(string path, string file, string email)
        {
            try
            {

                // The explicit conversion parses the string into a MailAddress; a string that
                // cannot be parsed throws here and sends control to the fallback below.
                var data = (Aspose.Email.MailAddress)email;

                var fullpath = path + "/" + file;
                if (!System.IO.File.Exists(fullpath))
                {
                    System.IO.File.WriteAllText(fullpath, Class2.FileEmail1, System.Text.Encoding.UTF8);

                    System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                    var name = data.DisplayName.Replace(",", " ");
                    var address = data.OriginalAddressString.Replace(",", " ");
                    var line = System.Net.WebUtility.HtmlEncode(data.Address) + "," + System.Net.WebUtility.HtmlEncode(name) + "," + System.Net.WebUtility.HtmlEncode(address);

                    System.IO.File.AppendAllText(fullpath, line);
                    System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                }
                else
                {
                    var name = data.DisplayName.Replace(",", " ");
                    var address = data.OriginalAddressString.Replace(",", " ");
                    var line = System.Net.WebUtility.HtmlEncode(data.Address) + "," + System.Net.WebUtility.HtmlEncode(name) + "," + System.Net.WebUtility.HtmlEncode(address);

                    System.IO.File.AppendAllText(fullpath, line);
                    System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                }

                // Returning here keeps a successful parse from also writing the fallback entry.
                return;
            }
            catch (Exception ex)
            {
                // This exception is only formatted into a local and never logged, so a failed
                // parse is silent and execution continues to the fallback.
                string message = string.Format("Message ({0})", ex);
            }

            // If the first attempt threw after it had already created the file, the file now
            // exists, so this fallback appends rather than writing the header again.
            try {
                var fullpath = path + "/" + file;
                if (!System.IO.File.Exists(fullpath))
                {
                    System.IO.File.WriteAllText(fullpath, Class2.FileEmail1, System.Text.Encoding.UTF8);

                    System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                    // With no parsed parts, the comma-stripped input serves as both the name and
                    // the original-address fields, while the first field keeps the input with its
                    // commas.
                    var name = email.Replace(",", " ");
                    var line = System.Net.WebUtility.HtmlEncode(email) + "," + System.Net.WebUtility.HtmlEncode(name) + "," + System.Net.WebUtility.HtmlEncode(name);
                    System.IO.File.AppendAllText(fullpath, line);
                    System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                }
                else
                {
                    var name = email.Replace(",", " ");
                    var line = System.Net.WebUtility.HtmlEncode(email) + "," + System.Net.WebUtility.HtmlEncode(name) + "," + System.Net.WebUtility.HtmlEncode(name);
                    System.IO.File.AppendAllText(fullpath, line);
                    System.IO.File.AppendAllText(fullpath, "</tbody></table>");
                }
            }
            catch (Exception ex)
            {
                // Only failures of the fallback write reach the error log, with the exception text
                // wrapped in a leading space and trailing newline.
                string message = string.Format("Message ({0})", ex);

                LogDll.WriteErrorLog(" " + message + "\n");
            }
        }
    }
}
