using System.IO;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class StartTests
    {
        // The window opens as a user sees it: the providers in the sidebar with the first one
        // selected, the destination list, the Demo edition's batch box and activation button.
        [Fact]
        public void WindowOpensWithProvidersAndDestinations()
        {
            string home = Directory.CreateTempSubdirectory().FullName;
            string output = Session.Run("show SourceList\nshow Tab2Combo\nshow Tab1BatchModeCheck\nshow ActLic\nquit\n", home);
            Assert.Contains("SourceList SourceListView rows=84 selected=1", output);
            Assert.Contains("window title: MacMBoxExport (Demo)", output);
            Assert.Contains("1&1 Mail", output);
            Assert.Contains("IMAP Server", output);
            Assert.Contains("selected=\"Outlook(.pst)\"", output);
            Assert.Contains("Tab1BatchModeCheck", output);
            Assert.DoesNotContain("exception:", output);
            Directory.Delete(home, true);
        }
    }
}
