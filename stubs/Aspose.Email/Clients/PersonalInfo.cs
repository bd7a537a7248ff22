// Stand-in for Aspose.Email's PersonalInfo.Contact (not served here), as far as the EWS client's GetMailboxes returns it.
using System.Collections.Generic;

namespace Aspose.Email.PersonalInfo
{
    public class EmailAddress
    {
        public string Address { get; set; }
    }

    public class Contact
    {
        public List<EmailAddress> EmailAddresses { get; } = new List<EmailAddress>();
    }
}
