/*
 * Holds only string constants for the CSV writer: the separators for fields, lines and attachment
 * lists, the pairs of characters used in file names, and the texts of its log messages. Nothing
 * here runs, and each value is fixed at compile time.
 */
namespace A.DCsv
{
    // Texts of the CSV writer (AttachmentExporter.4): the characters made safe in attachment file
    // names, the field separators and the log texts.
    public static class Constants
    {
        public const string Str_Comma = ",";
        /// <summary>
        /// Despite its name, Str_LineBreakFirstChar holds two characters, carriage return and line
        /// feed.
        /// </summary>
        public const string Str_LineBreakFirstChar = "\r\n";
        public const string Str_LineBreakSecondChar = " ";
        public const string Str_AttachmentSeparator = ";";
        public const string Str_Bagslash = "/";
        public const string Str_LeftSquareBracket = "(";
        public const string Char_DEL = "\u007F";
        public const string Char_NUL = "";
        public const string Char_QuotationMark = "\"";
        public const string Char_ApostropheSign = "'";
        public const string Char_BagslashStart = "\\";
        public const string Char_BagslashEnd = "/";
        public const string Char_DiagonalLine = "_";
        public const string Char_ColonStart = ":";
        /// <summary>
        /// Char_ColonEnd, Char_QuestionMarkEnd and Char_AsteriskEnd are the fullwidth forms U+FF1A,
        /// U+FF1F and U+FF0A of the colon, question mark and asterisk.
        /// </summary>
        public const string Char_ColonEnd = "\uFF1A";
        public const string Char_StdColon = "_";
        public const string Char_QuestionMarkStart = "?";
        public const string Char_QuestionMarkEnd = "\uFF1F";
        public const string Char_AsteriskStart = "*";
        public const string Char_AsteriskEnd = "\uFF0A";
        public const string Char_UnderlineSign = "_";
        public const string Char_RightSquareBracketStart = "<";
        public const string Char_LeftCornerBracket = "(";
        public const string Str_HitChkLog = " ";
        public const string Str_GetCSVBodyMessageF = " in GetCSVBody";
        public const string Str_GetCSVBodyMessageFTwo = " in GetCSVBody attachments";
        public const string Str_GetCSVBodyMessageFThree = " in GetCSVBody attachment save";
        public const string Str_GetCSVBodyMessageFFour = " in GetCSVBody line";
        public const string Str_GetCSVBodyMessageFFive = " in GetCSVBody message";
    }

    public static class Languages
    {
        /// <summary>
        /// The {0} placeholder takes one value through string.Format, giving for example
        /// "Exception: timeout".
        /// </summary>
        public const string Str_EnHitLogFileExceptionFormat = "Exception: {0}";
    }
}
