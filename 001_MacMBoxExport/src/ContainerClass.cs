namespace MacMBoxExport
{
    /// <summary>The container class of the contact folders added to a PST.</summary>
    public static class ContainerClass
    {
        public const string Contact = "IPF.Contact";
    }
}
