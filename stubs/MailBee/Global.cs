// Stand-in for MailBee.NET's Global licence setting (not served here): no key is valid for it.
using System.ComponentModel;

namespace MailBee
{
    public static class Global
    {
        public static string LicenseKey
        {
            set { throw new LicenseException(typeof(Global), null, "The MailBee.NET license key is not valid."); }
        }
    }
}
