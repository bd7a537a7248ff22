using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
    /// <summary>The window's globals: the one exporter, the selected folders' ids and the cloud helpers.</summary>
    public static class Constants
    {
        public static AttachmentExporter exporter;
        public static List<string> inputListFinFID = new List<string>();
        public static NSObject nSObject;
        public static DropBoxImplDll dropBoxImpl;
        public static GoogleDriveAPIV3Dll googleDriveAPIV3;
    }
}
