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
    }
}
