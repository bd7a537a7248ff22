namespace MacMBoxExport
{
    /// <summary>The application's sign-in parameters handed to the Graph token providers.</summary>
    public class AccessParameters
    {
        public string TenantId { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        public string UserId { get; set; }
    }
}
