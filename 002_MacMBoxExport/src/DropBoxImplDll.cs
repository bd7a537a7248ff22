using System;
using System.IO;

namespace MacMBoxExport
{
    /// <summary>
    /// Uploads the backup files to Dropbox. The Dropbox service is a plain stand-in: the
    /// account is a local folder, Dropbox/ under the directory named by the environment variable
    /// MBOXEXPORT_CLOUD_DIR (default ~/CloudDrives), and signing in always succeeds.
    /// </summary>
    public class DropBoxImplDll
    {
        public delegate void MessageToService(string message);

        public event MessageToService UpdateStatusMessageToMainApp;

        internal static string CloudRoot(string service)
        {
            string root = Environment.GetEnvironmentVariable("MBOXEXPORT_CLOUD_DIR");
            if (string.IsNullOrEmpty(root))
                root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "CloudDrives");
            return Path.Combine(root, service);
        }

        // Copies each queued file under PathForDropBox (on the final pass, iLastUpload 1, every file
        // left there) to the same place under the account's RootPathForDropBox folder, then renames
        // the local file with ".upload", which marks it as sent; each upload is reported once.
        internal static void Upload(string accountFolder, Action<string> report)
        {
            string[] files = ConstantsDll.iLastUpload == 1
                ? Directory.GetFiles(ConstantsDll.PathForDropBox, ConstantsDll.FOURSEVEN, SearchOption.AllDirectories)
                : ConstantsDll.lUploadFiles.ToArray();
            foreach (string file in files)
            {
                if (!File.Exists(file) || file.EndsWith(".upload"))
                    continue;
                string target = Path.Combine(accountFolder, ConstantsDll.RootPathForDropBox, Path.GetRelativePath(ConstantsDll.PathForDropBox, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target, true);
                File.Move(file, file + ".upload");
                report?.Invoke(target);
            }
        }

        public static void GetDropBoxAuth()
        {
            Directory.CreateDirectory(CloudRoot("Dropbox"));
            ConstantsDll.DAccessCode = "local";
        }

        public static void StartDropBoxSaving()
        {
            try
            {
                Upload(CloudRoot("Dropbox"), message => Constants.dropBoxImpl?.UpdateStatusMessageToMainApp?.Invoke(message));
            }
            catch (Exception e)
            {
                LogDll.WriteErrorLog(" " + string.Format(ConstantsDll.TWELVE, e) + " in DropBoxImplDll.StartDropBoxSaving");
            }
        }
    }
}
