using System;
using System.IO;

namespace MacMBoxExport
{
    /// <summary>
    /// Uploads the backup files to Google Drive. The Google Drive service is a plain stand-in:
    /// each profile's drive is a local folder under GoogleDrive/ beside the Dropbox stand-in's, and
    /// signing in always succeeds, leaving a token in the program's token folder.
    /// </summary>
    public class GoogleDriveAPIV3Dll
    {
        public delegate void MessageToService1(string message);

        public static event MessageToService1 UpdateStatusMessageToMainApp1;

        static string TokenDir
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR, ConstantsDll.TokFile); }
        }

        public static bool GetAuth()
        {
            Directory.CreateDirectory(TokenDir);
            File.WriteAllText(Path.Combine(TokenDir, "token"), ConstantsDll.strSelectedGDProfile);
            return true;
        }

        public static void upload()
        {
            try
            {
                DropBoxImplDll.Upload(Path.Combine(DropBoxImplDll.CloudRoot("GoogleDrive"), ConstantsDll.strSelectedGDProfile), message => UpdateStatusMessageToMainApp1?.Invoke(message));
            }
            catch (Exception e)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, e) + " in GoogleDriveAPIV3Dll.upload");
            }
        }
    }
}
