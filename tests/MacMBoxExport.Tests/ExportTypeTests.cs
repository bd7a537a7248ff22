using MacMBoxExport;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class ExportTypeTests
    {
        // A title of the destination list gives the worker type of its case in GetSelectedExportType:
        // the PST case (the value an unknown title falls back to), a case that reads a numbered EM
        // member, one that reads a named member, and the Office 365 case (EM.MSGRAPH).
        [Theory]
        [InlineData(ConstantsDll.SP, 0)]
        [InlineData("EML", 1)]
        [InlineData("EMLX", 2)]
        [InlineData(ConstantsDll.FOS, 16)]
        public void DestinationTitleGivesItsWorkerType(string title, int type)
        {
            Assert.Equal(type, new AttachmentExporter().GetSelectedExportType(title));
        }
    }
}
