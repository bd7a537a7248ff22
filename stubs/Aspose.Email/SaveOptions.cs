// Stand-in for Aspose.Email's save options (SaveOptions, MsgSaveOptions, MailMessageSaveType): which file form MailMessage.Save writes.
namespace Aspose.Email
{
    public enum MailMessageSaveType
    {
        EmlFormat,
        EmlxFormat,
        HtmlFormat,
        MHtmlFormat,
        OutlookMessageFormat,
        OutlookMessageFormatUnicode
    }

    public class SaveOptions
    {
        internal SaveOptions(MailMessageSaveType type)
        {
            SaveType = type;
        }

        internal MailMessageSaveType SaveType { get; }

        public static SaveOptions DefaultEml { get { return new SaveOptions(MailMessageSaveType.EmlFormat); } }
        public static SaveOptions DefaultHtml { get { return new SaveOptions(MailMessageSaveType.HtmlFormat); } }
        public static SaveOptions DefaultMhtml { get { return new SaveOptions(MailMessageSaveType.MHtmlFormat); } }
        public static SaveOptions DefaultMsg { get { return new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormat); } }

        public static SaveOptions CreateSaveOptions(MailMessageSaveType type)
        {
            return type == MailMessageSaveType.OutlookMessageFormat || type == MailMessageSaveType.OutlookMessageFormatUnicode
                ? new MsgSaveOptions(type) : new SaveOptions(type);
        }
    }

    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType type) : base(type) { }

        public bool PreserveOriginalDates { get; set; }
    }
}
