using System;
using Xunit;

namespace MacMBoxExport.Tests
{
    public class ResumeInfoTests
    {
        // The resume point of the copy to Exchange (bkThreadTab4Next_DoWorkOffice365), kept per source,
        // account and target folder in the info file until the folder is done.
        [Fact]
        public void ResumePointIsKeptPerFolderUntilTheFolderIsDone()
        {
            string key = ConstantsDll.SMI + ConstantsDll.TWOFOUR + "test1@localhost" + ConstantsDll.TWOFOUR + "Inbox " + Guid.NewGuid().ToString("N");
            string other = key + " 2";
            int start = 1, otherStart = 1;
            bool done = false;
            LogDll.FindEntryInInfoFile(key, ref start, ref done);
            Assert.Equal(1, start);

            LogDll.AddEntryToInfoFile(key, 9);
            LogDll.AddEntryToInfoFile(other, 3);
            LogDll.AddEntryToInfoFile(key, 57);
            LogDll.FindEntryInInfoFile(key, ref start, ref done);
            Assert.Equal(57, start);

            LogDll.RemoveEntryFromInfoFile(key);
            start = 1;
            LogDll.FindEntryInInfoFile(key, ref start, ref done);
            LogDll.FindEntryInInfoFile(other, ref otherStart, ref done);
            LogDll.RemoveEntryFromInfoFile(other);
            Assert.Equal(1, start);
            Assert.Equal(3, otherStart);
        }
    }
}
