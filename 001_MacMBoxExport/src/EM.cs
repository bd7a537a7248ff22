namespace MacMBoxExport
{
    /// <summary>
    /// The export types GetSelectedExportType returns for the destination titles, numbered as the
    /// workers branch on them: 0 PST, 1 EML, 2 EMLX, 3 MSG, 4 MBOX, 5 HTML, 6 MHT, 7 CSV,
    /// 8 Thunderbird, 9 OLM, 10 DOC, 11 DOCX, 12 PDF, 13 IMAP server, 14 Gmail, 15 G Suite,
    /// 16 Office 365, 17 Outlook.com, 18 Rediffmail, 19 Yahoo, 20 Dropbox, 21 Google Drive,
    /// 22 Exchange Server, 23 Hotmail, 24 delete attachments, 25 extract e-mail addresses,
    /// 26 Hosted Exchange. Titles that no worker handles keep the PST default.
    /// </summary>
    public enum EM
    {
        FENLERA_01 = 0,
        FENLERA_02 = 1,
        EMLX = 2,
        FENLERA_03 = 3,
        FENLERA_05 = 4,
        FENLERA_07 = 5,
        FENLERA_09 = 6,
        CSV = 7,
        THUNDERBIRD = 8,
        OLM = 9,
        DOC = 10,
        DOCX = 11,
        FENLERA_08 = 12,
        FENLERA_06 = 13,
        FENLERA_18 = 14,
        GSUITE = 15,
        MSGRAPH = 16,
        OUTLOOKCOM = 17,
        FENLERA_20 = 18,
        FENLERA_22 = 19,
        FENLERA_11 = 20,
        FENLERA_10 = 21,
        EXCHANGESERVER = 22,
        HOTMAIL = 23,
        DELETEATTACHMENTS = 24,
        EXTRACTEMAILS = 25,
        HOSTEDEXCHANGE = 26,
        FENLERA_12 = 0,
        FENLERA_13 = 0,
        FENLERA_14 = 0,
        FENLERA_15 = 0,
        FENLERA_16 = 0,
        FENLERA_17 = 13,
        FENLERA_19 = 16,
        FENLERA_21 = 0,
        FENLERA_23 = 0,
        FENLERA_24 = 0,
        FENLERA_25 = 0,
        FENLERA_26 = 0,
        FENLERA_27 = 0
    }
}
