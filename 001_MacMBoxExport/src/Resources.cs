/*
 * Holds the literal pieces used to write the message XML. These include element open and close
 * tags, attribute-name prefixes ending in "=", quote and slash punctuation, escapes for & and <,
 * and suffixes that name the failing section in error-log lines.
 */
namespace MacMBoxExport.Properties
{
    /// <summary>
    /// Texts of CreateXMLFile (AttachmentExporter.2): the name of the message template that ships
    /// beside the executable (OLMMessage.xml), the markers it holds and the attribute names of the
    /// attachment and address elements written into it.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Starts with a slash so it can be appended straight to a directory path.
        /// </summary>
        internal const string str5454 = "/OLMMessage.xml";
        internal const string str172 = " ";
        internal const string str213 = "\"";
        internal const string str206 = "/";
        /// <summary>
        /// {0} takes the exception; one of the " in CreateXMLFile ..." suffixes follows it.
        /// </summary>
        internal const string str147 = "Exception: {0}";
        internal const string str5455 = "com.microsoft.__Attachments";
        internal const string str5456 = "<messageAttachmentList>";
        internal const string str5459 = "<messageAttachment";
        internal const string str5460 = ".";
        internal const string str5461 = "0";
        /// <summary>
        /// Each attribute prefix ends in "=", so a value wrapped in str213 quotes can follow it
        /// directly.
        /// </summary>
        internal const string strAttachExtension = "OPFAttachmentContentExtension=";
        internal const string strAttachSize = "OPFAttachmentContentFileSize=";
        internal const string str5462 = "OPFAttachmentContentID=";
        internal const string strAttachMimeType = "OPFAttachmentContentType=";
        internal const string str5463 = "OPFAttachmentName=";
        internal const string str5464 = "\\";
        internal const string str5465 = "OPFAttachmentURL=";
        internal const string str5466 = "/>";
        internal const string str5469 = "</messageAttachmentList>";
        internal const string str5470 = "<OPFMessageCopyBody>";
        internal const string str5474 = "</OPFMessageCopyBody>";
        internal const string str5472 = "<OPFMessageCopyHTMLBody>";
        internal const string str5473 = "</OPFMessageCopyHTMLBody>";
        /// <summary>
        /// Escape pairs: str5475 becomes str5476 and str5477 becomes str5478. When both are
        /// replaced in one text, &amp; must go first, or the &amp; of a new &amp;lt; would be
        /// escaped again into &amp;amp;lt;.
        /// </summary>
        internal const string str5475 = "&";
        internal const string str5476 = "&amp;";
        internal const string str5477 = "<";
        internal const string str5478 = "&lt;";
        internal const string str5480 = "<OPFMessageCopyCCAddresses>";
        internal const string str5490 = "</OPFMessageCopyCCAddresses>";
        internal const string str5481 = "<emailAddress ";
        internal const string str5482 = "OPFContactEmailAddressAddress=";
        internal const string str5483 = "OPFContactEmailAddressName=";
        /// <summary>
        /// Unlike the two prefixes above, this closes the emailAddress element itself, with the
        /// type fixed at "0".
        /// </summary>
        internal const string str5484 = "OPFContactEmailAddressType=\"0\"/>";
        internal const string str5491 = "<OPFMessageCopyToAddresses>";
        internal const string str5500 = "<OPFMessageCopyToAddresses>";
        internal const string str5499 = "</OPFMessageCopyToAddresses>";
        internal const string str5493 = "<OPFMessageCopyFromAddresses>";
        internal const string str5495 = "<OPFMessageCopyFromAddresses>";
        internal const string str5494 = "</OPFMessageCopyFromAddresses>";
        internal const string str5503 = "<OPFMessageCopySubject>";
        internal const string str5504 = "</OPFMessageCopySubject>";
        internal const string str5513 = "-";
        internal const string str5514 = "T";
        internal const string str5515 = ":";
        internal const string str5518 = "<OPFMessageCopyReceivedTime>";
        internal const string str5519 = "</OPFMessageCopyReceivedTime>";
        internal const string str5521 = "<OPFMessageCopySentTime>";
        internal const string str5522 = "</OPFMessageCopySentTime>";
        internal const string str5524 = "<OPFMessageCopyModDate>";
        internal const string str5525 = "</OPFMessageCopyModDate>";
        internal const string str5527 = "<OPFMessageGetHasHTML>";
        internal const string str5528 = "</OPFMessageGetHasHTML>";
        internal const string str5529 = "1";
        /// <summary>
        /// Each suffix starts with a space and names the part of CreateXMLFile that threw, so
        /// error-log lines can be told apart.
        /// </summary>
        internal const string str5457 = " in CreateXMLFile attachment list";
        internal const string str5458 = " in CreateXMLFile attachment content id";
        internal const string str5467 = " in CreateXMLFile attachment";
        internal const string str5468 = " in CreateXMLFile mail attachment";
        internal const string str5471 = " in CreateXMLFile attachments";
        internal const string str5479 = " in CreateXMLFile body";
        internal const string str5492 = " in CreateXMLFile cc";
        internal const string str5497 = " in CreateXMLFile from";
        internal const string str5502 = " in CreateXMLFile to";
        internal const string str5508 = " in CreateXMLFile subject";
        internal const string str5520 = " in CreateXMLFile received time";
        internal const string str5523 = " in CreateXMLFile sent time";
        internal const string str5526 = " in CreateXMLFile modified time";
        internal const string str5531 = " in CreateXMLFile html flag";
        internal const string str5532 = " in CreateXMLFile";
    }
}
