namespace MacMBoxExport
{
    /// <summary>The header writeEmailAddr puts at the start of a new address file.</summary>
    public static class Class2
    {
        public const string FileEmail1 = "<html><head><meta charset=\"utf-8\"></head><body><table><tbody>";
    }
}
