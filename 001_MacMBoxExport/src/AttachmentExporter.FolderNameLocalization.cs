/*
 * Normalizes a mail-folder name to a fixed set of bracketed tokens and returns the folder-kind
 * suffix for one of eight language codes. The single method works in two passes over the same
 * string. The first pass checks whether the name ends with a known suffix for the chosen language
 * and, if so, replaces the whole name through the ref parameter with its token. The second pass
 * reads the possibly rewritten name, finds which token it ends with, and returns that language's
 * suffix. The caller therefore gets two results: the rewritten name and the returned suffix.
 */
namespace MacMBoxExport
{
   
    public partial class AttachmentExporter
    {
        /// <summary>
        /// Takes a folder name by ref and a language code, and returns a space-prefixed suffix
        /// naming the folder kind, or an empty string. For example, with "EN" and "Inbox notlar",
        /// the first pass sets strText to "&lt; notlar &gt;" and the method returns " notlar".
        /// Callers should expect strText to be overwritten completely, so any prefix such as
        /// "Inbox" is lost. If strText is null and the language code is recognized, the first
        /// EndsWith call throws a NullReferenceException.
        /// </summary>
        public string ReturnLanguageText(ref string strText, string selectedLang)
        {
            // Stays empty unless a token is found in the second pass. An unknown language code or
            // an unmatched name therefore returns an empty string.
            string strRetVal = string.Empty;
            // The language code is compared with ordinal, case-sensitive string equality, so "en"
            // or " EN" match no branch. For any code other than the eight listed, the method
            // returns an empty string and leaves strText unchanged.
            if (selectedLang == "EN")
            {
                // First pass. EndsWith is culture-sensitive and matches case exactly, so "Inbox
                // Notlar" is not matched here. Only the first suffix that matches in this else-if
                // chain applies. On a match, the whole string is replaced by the token, not just
                // its ending.
                if (strText.EndsWith(" sonbelleği"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" silinmiş"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" notlar"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" görevler"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" eklenti"))
                {
                    // The suffix " eklenti" maps to the token "< ek >" rather than a token built
                    // from the same word. The second pass accepts both "< ek >" and "<eklenti>",
                    // so either form produces the same returned suffix.
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" taslakları"))
                {
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" posta gönderildi"))
                {
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" gönderiyor"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" gerçeği"))
                {
                    // The token contains an i followed by a combining dot. The second pass
                    // compares against the identical character sequence, so both literals must be
                    // kept in exactly this form for the match to succeed.
                    strText = "< i̇ş >";
                }
                // Second pass. It runs whether or not the first pass changed strText, so a name
                // that already ends with a token still yields a suffix. For example, "Archive <
                // NOTLAR >" lowercases to "archive < notlar >", returns " notlar", and is left
                // unchanged. Lowercasing uses the current culture.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " sonbelleği";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " silinmiş";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " notlar";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " görevler";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    // This single return value covers both the spaced "< ek >" token and the
                    // unspaced "<eklenti>" form checked above.
                    strRetVal = " eklenti";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " taslakları";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " posta gönderildi";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " gönderiyor";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " gerçeği";
                }
            }
            else if (selectedLang == "PT")
            {
                // This block has the same two-pass structure, with English-language suffixes
                // mapped onto the shared tokens. For example, "Work business" becomes "< i̇ş >"
                // and the method returns " business". A name ending in " Business" does not match,
                // because the first pass is case-sensitive.
                if (strText.EndsWith(" cache"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" deleted"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" notes"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" tasks"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" extension"))
                {
                    // The suffix " extension" also appears in the FR block. The same name
                    // therefore gives the same token under either code, and only selectedLang
                    // decides which block runs.
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" drafts"))
                {
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" mail sent"))
                {
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" mails in vault"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" business"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup mirrors the PT suffixes above, so each token maps back to
                // the same string that produced it in the first pass.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " cache";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " deleted";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " notes";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " tasks";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " extension";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " drafts";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " mail sent";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " mails in vault";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " business";
                }
            }
            else if (selectedLang == "DE")
            {
                // The suffix " cache" is shared by the PT, DE, FR and SV blocks. The token "<
                // sonbelleği >" is reached from it under each of those codes.
                if (strText.EndsWith(" cache"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" gelöscht"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" notizen"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" aufgaben"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" erweiterung"))
                {
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" entwürfe"))
                {
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" mail gesendet"))
                {
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" mail im tresor"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" geschäft"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup returns the DE suffixes. A name that already carries a token
                // is handled the same way as one rewritten just above.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " cache";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " gelöscht";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " notizen";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " aufgaben";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " erweiterung";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " entwürfe";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " mail gesendet";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " mail im tresor";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " geschäft";
                }
            }
            else if (selectedLang == "FR")
            {
                // This block has the same structure for FR. Its suffixes include accented
                // characters, such as in " supprimé" and " tâches", which must match exactly
                // because this pass does not lowercase.
                if (strText.EndsWith(" cache"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" supprimé"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" remarques"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" tâches"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" extension"))
                {
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" brouillons"))
                {
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" courrier envoyé"))
                {
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" vault à l'intérieur"))
                {
                    // This multi-word suffix must match in full, including the apostrophe and the
                    // accented characters. A shorter ending such as " l'intérieur" alone does not
                    // select this token.
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" entreprise"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup returns the FR suffixes. Each token maps back to the same
                // string checked in the first pass of this block.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " cache";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " supprimé";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " remarques";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " tâches";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " extension";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " brouillons";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " courrier envoyé";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " vault à l'intérieur";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " entreprise";
                }
            }
            else if (selectedLang == "ES")
            {
                // This block has the same structure for ES. The " mail gesendet" suffix checked
                // below is the same string used in the DE and NL blocks. A name with that ending
                // therefore maps to "< gönderilmiş posta >" under any of those three codes.
                if (strText.EndsWith(" caché"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" eliminado"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" notas"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" tareas"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" extensión"))
                {
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" borradores"))
                {
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" mail gesendet"))
                {
                    // This string is identical to the DE and NL entries. The token is the same
                    // whichever of those codes is selected.
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" correos dentro del almacén"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" negocio"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup returns the ES suffixes, including " mail gesendet" for the
                // sent-mail token, which matches what the first pass accepted.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " caché";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " eliminado";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " notas";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " tareas";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " extensión";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " borradores";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " mail gesendet";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " correos dentro del almacén";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " negocio";
                }
            }
            else if (selectedLang == "NL")
            {
                // This block has the same structure for NL. Some of its suffixes are the same
                // strings as in other blocks: " borradores" as in ES, and " mail gesendet" as in
                // DE and ES.
                if (strText.EndsWith(" verborgen"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" verwijderd"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" notities"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" taken"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" uitbreiding"))
                {
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" borradores"))
                {
                    // This is the same literal as in the ES block. A name ending in " borradores"
                    // maps to "< taslaklar >" under both the ES and NL codes.
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" mail gesendet"))
                {
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" mail in de kluis"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" bedrijf"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup returns the NL suffixes, mirroring the strings accepted in
                // the first pass of this block.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " verborgen";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " verwijderd";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " notities";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " taken";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " uitbreiding";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " borradores";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " mail gesendet";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " mail in de kluis";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " bedrijf";
                }
            }
            else if (selectedLang == "EL")
            {
                // This block has the same structure for EL. Because the first pass is
                // case-sensitive, " Γεγονότα" below matches only with a capital first letter,
                // while " γεγονότα" would not match. The second pass lowercases only strText, not
                // this literal.
                if (strText.EndsWith(" κρυφή μνήμη"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" διαγραμμένο"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" σημειώσεις"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" Γεγονότα"))
                {
                    // This is the only suffix with a capital letter. It is returned unchanged in
                    // the second pass, so the returned text keeps the capital.
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" επέκταση"))
                {
                    strText = "< ek >";
                }
                else if (strText.EndsWith("ρίζωμα"))
                {
                    // Unlike the other entries, this suffix has no leading space. It matches any
                    // name ending in these characters, including a single word with no separator,
                    // for example a name that is exactly "ρίζωμα".
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" courrier envoyé"))
                {
                    // This is the same literal as the sent-mail suffix in the FR block. Under EL
                    // it maps to the same token.
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" λήψη στο vault"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" επιχείριση"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup returns the EL suffixes. The sent-mail token yields the same
                // string as under FR.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " κρυφή μνήμη";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " διαγραμμένο";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " σημειώσεις";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " Γεγονότα";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " επέκταση";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    // This value is returned without a leading space, unlike every other suffix.
                    // Anything that appends it directly gets no separator before it.
                    strRetVal = "ρίζωμα";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " courrier envoyé";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " λήψη στο vault";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " επιχείριση";
                }
            }
            else if (selectedLang == "SV")
            {
                // This block has the same structure for SV. " cache" is shared with PT, DE and FR,
                // and the multi-word suffixes below must match in full to select their tokens.
                if (strText.EndsWith(" cache"))
                {
                    strText = "< sonbelleği >";
                }
                else if (strText.EndsWith(" raderat"))
                {
                    strText = "< silinmiş >";
                }
                else if (strText.EndsWith(" anteckningar"))
                {
                    strText = "< notlar >";
                }
                else if (strText.EndsWith(" uppgifter"))
                {
                    strText = "< görevler >";
                }
                else if (strText.EndsWith(" förlängning"))
                {
                    strText = "< ek >";
                }
                else if (strText.EndsWith(" utkast"))
                {
                    strText = "< taslaklar >";
                }
                else if (strText.EndsWith(" posta skickat"))
                {
                    strText = "< gönderilmiş posta >";
                }
                else if (strText.EndsWith(" skickar i valvet"))
                {
                    strText = "< kasadaki postalar >";
                }
                else if (strText.EndsWith(" företag"))
                {
                    strText = "< i̇ş >";
                }
                // This reverse lookup returns the SV suffixes. A name already ending with a token,
                // in any case, gets the matching suffix here without being rewritten.
                if (strText.ToLower().EndsWith("< sonbelleği >"))
                {
                    strRetVal = " cache";
                }
                else if (strText.ToLower().EndsWith("< silinmiş >"))
                {
                    strRetVal = " raderat";
                }
                else if (strText.ToLower().EndsWith("< notlar >"))
                {
                    strRetVal = " anteckningar";
                }
                else if (strText.ToLower().EndsWith("< görevler >"))
                {
                    strRetVal = " uppgifter";
                }
                else if (strText.ToLower().EndsWith("< ek >") || strText.ToLower().EndsWith("<eklenti>"))
                {
                    strRetVal = " förlängning";
                }
                else if (strText.ToLower().EndsWith("< taslaklar >"))
                {
                    strRetVal = " utkast";
                }
                else if (strText.ToLower().EndsWith("< gönderilmiş posta >"))
                {
                    strRetVal = " posta skickat";
                }
                else if (strText.ToLower().EndsWith("< kasadaki postalar >"))
                {
                    strRetVal = " skickar i valvet";
                }
                else if (strText.ToLower().EndsWith("< i̇ş >"))
                {
                    strRetVal = " företag";
                }
            }
            // The return value is empty when the language code is unrecognized or the name ends
            // with neither a known suffix nor a token. In both cases strText is also left
            // unchanged. Otherwise strText may now hold only the token.
            return strRetVal;
        }
    }
}
