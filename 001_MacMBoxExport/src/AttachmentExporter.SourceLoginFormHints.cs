/*
 * Chooses a set of hints for the selected source. Three compares the source name against groups of
 * entries in the A.Literals table and fills in two ints and two strings for the caller. IsOneOf
 * does the lookup, fetching each literal by key and comparing it to the source.
 */
namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {

        /// <summary>
        /// Results come back through the ref parameters. ih and iuh are always reset first. th and
        /// th1 keep whatever the caller passed in unless the matching branch assigns them, so
        /// callers should initialise them.
        /// </summary>
        public void Three(string selectedSource, ref int ih, ref int iuh, ref string th, ref string th1)
        {
            ih = A.IntLiterals.Get(7989);
            iuh = A.IntLiterals.Get(7993);

            // A null source leaves only the two int defaults in place.
            if (selectedSource == null)
            {
                return;
            }

            // The groups are tested in order and the first match wins. Anything that matches no
            // group keeps the defaults.
            if (IsOneOf(selectedSource, 11077, 14430, 14532, 14539, 14546))
            {
                ih = A.IntLiterals.Get(8281);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 14553))
            {
                ih = A.IntLiterals.Get(8285);
                th = A.Literals.Get(16452);
                th1 = A.Literals.Get(16590);
            }
            else if (IsOneOf(selectedSource, 12069, 14447, 14560, 14574, 14585, 14607, 12296, 14634, 14675, 12128, 12050, 14741, 14856, 15006))
            {
                ih = A.IntLiterals.Get(8289);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 14464, 15176, 11784, 14881, 12168))
            {
                ih = A.IntLiterals.Get(8293);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 15402, 15439, 14764, 15021))
            {
                // This group and the single-entry one below set iuh instead of ih, so ih keeps its
                // default here.
                iuh = A.IntLiterals.Get(8297);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 14787))
            {
                th = A.Literals.Get(16802);
                th1 = A.Literals.Get(16946);
                iuh = A.IntLiterals.Get(8301);
            }
            else if (IsOneOf(selectedSource, 10478, 10489))
            {
                ih = A.IntLiterals.Get(8305);
                th = A.Literals.Get(17152);
                th1 = A.Literals.Get(16946);
            }
            else if (IsOneOf(selectedSource, 14481, 14498, 14567, 14596, 12086, 15081, 12105, 14810, 14906, 11363, 15036, 11617, 15255, 15276, 12332))
            {
                ih = A.IntLiterals.Get(8309);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 15297))
            {
                ih = A.IntLiterals.Get(8313);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 15502, 15551, 14515, 14616, 15189, 15202, 12230, 14708, 15100, 15119, 15138, 12309, 14833, 14931, 14956, 14981, 15051, 15066, 15228, 10538, 12147, 15318, 15339, 16336, 12195))
            {
                ih = A.IntLiterals.Get(8317);
                th = A.Literals.Get(16357);
            }
            else if (IsOneOf(selectedSource, 15604, 15381))
            {
                ih = A.IntLiterals.Get(8321);
                th = A.Literals.Get(17294);
                th1 = A.Literals.Get(16946);
            }
            else if (IsOneOf(selectedSource, 15215))
            {
                ih = A.IntLiterals.Get(8325);
                th = A.Literals.Get(17436);
                th1 = A.Literals.Get(16946);
            }
            else if (IsOneOf(selectedSource, 14625, 15157, 12271))
            {
                ih = A.IntLiterals.Get(8329);
                th = A.Literals.Get(16357);
            }
        }

        /// <summary>
        /// Scans the keys in order and stops at the first literal equal to value. The == operator
        /// on strings compares contents ordinally, not references. With no keys it returns false.
        /// </summary>
        private static bool IsOneOf(string value, params int[] literalKeys)
        {
            foreach (int key in literalKeys)
            {
                if (value == A.Literals.Get(key))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
