/*
 * Saves each attachment of a MAPI message into strAttPath under a name that no existing file uses.
 * It then rewrites the HTML body file at str in place so that a header of date, sender,
 * recipients, subject and attachment names comes first. The attachment loop runs first because it
 * fills strAttachmentParsed, which the header lists. Every attachment and header field has its own
 * try, so a failure is logged and the rest continue.
 */
#pragma warning disable CS8602
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable IDE0063
using System;
using System.IO;

namespace MacMBoxExport;

public partial class AttachmentExporter
{
    /// <summary>
    /// Returns 1 whenever it completes. strAttachmentParsed is appended to, not reset, so text
    /// passed in by the caller is kept. bdy ends up equal to the text written back to str.
    /// </summary>
    public int ExportMessageToFile(string strAttPath, Aspose.Email.Mapi.MapiMessage mapiMessage, ref string strAttachmentParsed, Aspose.Email.MailMessage mailMessage, string str, ref string bdy)
    {
        foreach
        (
            Aspose.Email.Mapi.MapiAttachment mapiAttachment
                in
            mapiMessage.Attachments
        )
        {
            try
            {
                // Takes the first non-null of long file name, display name and file name. The
                // fallback name applies only when all three are null. An empty, non-null name is
                // kept and is not added to the attachment list.
                string strNm = "";
                if (mapiAttachment.LongFileName != null)
                {
                    strNm = mapiAttachment.LongFileName;
                }
                else if (mapiAttachment.DisplayName != null)
                {
                    strNm = mapiAttachment.DisplayName;
                }
                else if (mapiAttachment.FileName != null)
                {
                    strNm = mapiAttachment.FileName;
                }
                else
                {
                    strNm = "unknw.txt";
                }

                if (strNm.Length > 0)
                {
                    strAttachmentParsed = strAttachmentParsed + strNm;
                    strAttachmentParsed = strAttachmentParsed + " ";
                }

                // Replaces characters that Windows forbids in file names with underscores, so
                // "a/b:c.txt" becomes "a_b_c.txt" and stays one file inside strAttPath.
                strNm = strNm.Replace('#', '_');
                strNm = strNm.Replace('%', '_');
                strNm = strNm.Replace('*', '_');
                strNm = strNm.Replace('\\', '_');
                strNm = strNm.Replace(':', '_');
                strNm = strNm.Replace('<', '_');
                strNm = strNm.Replace('>', '_');
                strNm = strNm.Replace('?', '_');
                strNm = strNm.Replace('/', '_');
                strNm = strNm.Replace('|', '_');
                strNm = strNm.Replace('"', '_');

                string fullNm = strAttPath + ConstantsDll.TEN + strNm;

                // fullNmEx never changes, so each retry rebuilds the name from the original base
                // and only the counter moves. If report.pdf exists, the next try is report + NINE
                // + 1 + .pdf, then report + NINE + 2 + .pdf.
                string fullNmEx = fullNm;
                int i = 1;

                while (File.Exists(fullNm))
                {
                    FileInfo fileInfo = new(fullNmEx);
                    string name = fileInfo.Name;
                    string extension = fileInfo.Extension;

                    string strWIthoutExtension = name.Remove(name.Length - extension.Length, extension.Length);

                    fullNm = strAttPath + ConstantsDll.TEN + strWIthoutExtension + ConstantsDll.NINE + i + extension;

                    i++;
                }

                // Saving happens only once a free name is found, so earlier attachments with the
                // same name are not overwritten.
                mapiAttachment.Save(fullNm);
            }
            catch (Exception ex)
            {
                string msg = string.Format(ConstantsDll.TWELVE, ex);

                _ = LogDll.WriteErrorLog("File : " + msg + "   For Non - FILTERED");
            }
        }

        // This discards whatever bdy held on entry.
        bdy = "DeliveryDate: ";

        try
        {
            // The mail date is used only when the delivery time text is empty.
            if (mapiMessage.DeliveryTime.ToString().Length > 0)
            {
                bdy = bdy + "<br> <b> Date : </b>" + mapiMessage.DeliveryTime.ToString() + "</br>";
            }
            else if (mailMessage.Date.ToString().Length > 0)
            {
                bdy = bdy + "<br> <b> Date : </b>" + mailMessage.Date.ToString() + "</br>";
            }
        }
        catch (Exception ex)
        {
            string msg = string.Format(ConstantsDll.TWELVE, ex);

            _ = LogDll.WriteErrorLog("File : " + msg + " For Non - Date");
        }

        try
        {
            if (mailMessage.From.ToString().Length > 0)
            {
                // Angle brackets are removed rather than HTML-encoded.
                string from = mailMessage.From.ToString();
                from = from.Replace("<", "");
                from = from.Replace(">", "");

                bdy = bdy + "<br> <b> From : </b>" + from + "</br>";
            }
        }
        catch (Exception ex)
        {
            string msg = string.Format(ConstantsDll.TWELVE, ex);

            _ = LogDll.WriteErrorLog("File : " + msg + " For Non - From");
        }

        try
        {
            if (mailMessage.To.ToString().Length > 0)
            {
                string to = mailMessage.To.ToString();
                to = to.Replace("<", "");
                to = to.Replace(">", "");

                bdy = bdy + "<br> <b> To : </b>" + to + "</br>";
            }
        }
        catch (Exception ex)
        {
            string msg = string.Format(ConstantsDll.TWELVE, ex);

            _ = LogDll.WriteErrorLog("File : " + msg + " For Non -  To");
        }

        try
        {
            // CC and BCC are checked by count, so an empty list adds no line.
            if (mailMessage.CC.Count > 0)
            {
                string strCC = mailMessage.CC.ToString();
                strCC = strCC.Replace("<", "");
                strCC = strCC.Replace(">", "");

                bdy = bdy + "<br> <b> CC : </b>" + strCC + "</br>";
            }
        }
        catch (Exception ex)
        {
            string msg = string.Format(ConstantsDll.TWELVE, ex);

            _ = LogDll.WriteErrorLog("File : " + msg + " For Non - CC");
        }

        try
        {
            if (mailMessage.Bcc.Count > 0)
            {
                string strBCC = mailMessage.Bcc.ToString();
                strBCC = strBCC.Replace("<", "");
                strBCC = strBCC.Replace(">", "");

                bdy = bdy + "<br> <b> BCC : </b>" + strBCC + "</br>";
            }
        }
        catch (Exception ex)
        {
            string msg = string.Format(ConstantsDll.TWELVE, ex);

            _ = LogDll.WriteErrorLog("File : " + msg + " For Non - BCC");
        }

        try
        {
            if (mailMessage.Subject.ToString().Length > 0)
            {
                bdy = bdy + "<br> <b> Subject: </b>" + System.Net.WebUtility.HtmlEncode(mailMessage.Subject.ToString()) + "</br>";
            }
        }
        catch (Exception ex)
        {
            string msg = string.Format(ConstantsDll.TWELVE, ex);

            _ = LogDll.WriteErrorLog("File : " + msg + " For Non - SUB");
        }

        // Exceptions from reading or writing the body file are not caught and reach the caller.
        byte[] bytes = File.ReadAllBytes(str);

        if (strAttachmentParsed.Length > 0)
        {
            bdy = bdy + "<br> <b> Attachments: </b>" + System.Net.WebUtility.HtmlEncode(strAttachmentParsed.ToString()) + "</br>";
        }

        bdy = bdy + "<hr>";

        // The old body is decoded as UTF-8 and placed after the header and rule. It is then
        // re-encoded and written back over the same path.
        bdy = bdy + System.Text.Encoding.UTF8.GetString(bytes);

        bdy = bdy + "</hr>";

        byte[] bytes2 = System.Text.Encoding.UTF8.GetBytes(bdy);

        File.WriteAllBytes(str, bytes2);

        return 1;
    }
}
