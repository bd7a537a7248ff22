namespace A
{
    // The obfuscator's table of the code's own strings and numbers is not part of the source and is
    // not rebuilt: without it, a key stands for itself.
    public static class Literals
    {
        public static string Get(int key)
        {
            return key.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }
    }

    public static class IntLiterals
    {
        public static int Get(int key)
        {
            return key;
        }
    }
}

namespace ResourceTable
{
    // The same table as namespace A, under the name AttachmentExporter.28 and .42 use.
    public static class Literals
    {
        public static string Get(int key)
        {
            return A.Literals.Get(key);
        }
    }

    public static class IntLiterals
    {
        public static int Get(int key)
        {
            return A.IntLiterals.Get(key);
        }
    }
}
