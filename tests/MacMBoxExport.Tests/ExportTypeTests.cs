using MacMBoxExport;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class ExportTypeTests
    {
        // Every title of the destination list reaches the worker branch of its type.
        [Theory]
        [InlineData(ConstantsDll.SP, 0)]
        [InlineData("EML", 1)]
        [InlineData("EMLX", 2)]
        [InlineData("MSG", 3)]
        [InlineData(ConstantsDll.BM, 4)]
        [InlineData("HTML", 5)]
        [InlineData("MHT", 6)]
        [InlineData(ConstantsDll.SC, 7)]
        [InlineData(ConstantsDll.BT, 8)]
        [InlineData(ConstantsDll.MLO, 9)]
        [InlineData("DOC", 10)]
        [InlineData(ConstantsDll.TENTWOTHREE, 11)]
        [InlineData(ConstantsDll.TENTWOTWO, 12)]
        [InlineData(ConstantsDll.MI, 13)]
        [InlineData(ConstantsDll.MG, 14)]
        [InlineData(ConstantsDll.SG, 15)]
        [InlineData(ConstantsDll.FOS, 16)]
        [InlineData(ConstantsDll.UO, 17)]
        [InlineData(ConstantsDll.ER, 18)]
        [InlineData(ConstantsDll.AY, 19)]
        [InlineData(ConstantsDll.TENEIGHTEEN, 20)]
        [InlineData(ConstantsDll.TENSEVENTEEN, 21)]
        [InlineData(ConstantsDll.NINETEEN, 22)]
        [InlineData(ConstantsDll.MH, 23)]
        [InlineData(ConstantsDll.TENTWOFOUR, 24)]
        [InlineData(ConstantsDll.TENTWOFIVE, 25)]
        [InlineData(ConstantsDll.TWENTY, 26)]
        public void DestinationTitleGivesItsWorkerType(string title, int type)
        {
            Assert.Equal(type, new AttachmentExporter().GetSelectedExportType(title));
        }
    }
}
