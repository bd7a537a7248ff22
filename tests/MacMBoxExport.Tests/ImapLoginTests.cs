using MailBee.ImapMail;
using Xunit;

namespace MacMBoxExport.Tests
{
    // The local Dovecot (started with the other local servers by Session.StartServers).
    public sealed class Dovecot
    {
        public const string Host = "127.0.0.1", Port = "10143", Password = "secret";

        public Dovecot()
        {
            Session.StartServers();
        }
    }

    // Signing in to a source account: Tab1NextThread_LoginForLib2, as bkThreadTab4Next_DoWorkOffice365
    // calls it.
    public class ImapLoginTests : IClassFixture<Dovecot>
    {
        const string Source = ConstantsDll.SMI, Account = "test3@localhost";
        readonly AttachmentExporter ae = new AttachmentExporter();

        [Fact]
        public void SourceLoginRefusesWrongPassword()
        {
            Imap src = null;
            ae.sourceLoginFlag = true;
            Assert.Equal(2, ae.Tab1NextThread_LoginForLib2(ref src, Account, "wrong", Dovecot.Host, Dovecot.Port, Source));
            Assert.False(ae.sourceLoginFlag);
        }

        // A provider entry fills in the host and port, and an address typed as "@name" gets the
        // provider's domain, all of which the sign-in then uses.
        [Fact]
        public void ProviderEntryCompletesHostAndAddress()
        {
            string email = "@taro", host = "", port = "";
            ae.Tab1LoginProcDll(ConstantsDll.ONEAND1_HS, ref email, ref host, ref port, "", "");
            Assert.Equal(ConstantsDll.ONEAND1_HOST, host);
            Assert.Equal(ConstantsDll.IMAP_PORT, port);
            Assert.Equal("@taro" + ConstantsDll.ONEAND1_ID, email);
        }
    }
}
