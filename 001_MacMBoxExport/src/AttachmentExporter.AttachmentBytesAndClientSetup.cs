using System;

using System.IO;
using System.Net.Http.Headers;
using Microsoft.Graph;
using Microsoft.Graph.Models;
using Microsoft.Identity.Client;

using File = System.IO.File;
using Directory = System.IO.Directory;
namespace MacMBoxExport
{
    using ConstantsDll = EngineConstantsDll;

    public partial class AttachmentExporter
    {
        /// <summary>
        /// Saves the attachment bytes under DFP/strTempItem and adds a counter to the name when a
        /// file with that name already exists. Returns false after logging any failure, including a
        /// name that escapes the item folder.
        /// </summary>
        public bool SaveGraphAttachmentToFolder(string DFP, string strTempItem,
               string strAttachmentName, FileAttachment att)
        {
            try
            {
                // Uses "/" as the separator. GetFullPath in IsInsideFolder normalises it on both
                // Windows and Unix.
                string attachmentPath = DFP + @"/" + strTempItem;

                // CreateDirectory also builds any missing parent folders, and it does nothing when
                // the folder already exists.
                if (!Directory.Exists(attachmentPath) == true)
                {
                    DirectoryInfo di = Directory.CreateDirectory(attachmentPath);
                }

                // combine full save path with file name to form full file name and path for saving attachment file to local
                string fullSaveFilePath = attachmentPath + @"/" + strAttachmentName;

                // the attachment file must be saved directly inside the item folder
                if (!IsInsideFolder(attachmentPath, fullSaveFilePath))
                {
                    // Thrown here so that the catch below logs it and the method returns false
                    // without writing anything.
                    throw new IOException("Attachment name does not resolve to a file inside the item folder: " + strAttachmentName);
                }

                // keep original name of the attachment to use as a base when checking duplicate and adding an incrementing counter
                string orgFullSaveFilePath = fullSaveFilePath;

                // add Counter to file name  in case of duplicate attachment names
                int c = ConstantsDll.FOUR;

                // need to check for files with same name inside folder and add an incrementing counter to the file name
                while (File.Exists(fullSaveFilePath))
                {
                    // some files with the same name exist , rename the file with a counter
                    // use this to break full path and  file name into its parts to be used to  add a counter
                    FileInfo fi = new FileInfo(orgFullSaveFilePath);
                    // The counter name is always built from the original name, so each pass
                    // replaces the previous candidate instead of stacking counters onto it.
                    string pth = fi.DirectoryName;   // get path
                    string inFilName = fi.Name;   // gets file name test.png
                    string inExt = fi.Extension;  // gets file extension .png

                    // remove extension  from file name and save to be used with counter file name creation
                    string fileNameWithoutExt = inFilName.Remove(inFilName.Length - inExt.Length, inExt.Length);

                    // get the attachment file name with counter and full save path
                    fullSaveFilePath = attachmentPath + @"/" + fileNameWithoutExt
                 + ConstantsDll.NINE + c + inExt;

                    // The loop ends at the first free name. Files created by another writer after
                    // the check can still be overwritten by WriteAllBytes.
                    c = c + 1;
                }

                // the original full save path may have been changed by the counter so we need to save the attachment data with the new full save path
                File.WriteAllBytes(fullSaveFilePath + @"", att.ContentBytes);

                return ConstantsDll.TRUE;


            }
            catch (Exception e)
            {
                string xStrErrMessage = string.Format(ConstantsDll.TWELVE, e);
                bool logStatus;
                logStatus = (LogDll.WriteErrorLog(ConstantsDll.THIRTEEN + xStrErrMessage + ConstantsDll.FOURTEEN));
            }
            return ConstantsDll.FALSE;
        }

        /// <summary>
        /// Returns true only when filePath resolves strictly below folder. The trailing separator
        /// keeps a sibling such as "item10" from matching base "item1", and the length check
        /// rejects the folder itself.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            string baseFull = Path.GetFullPath(folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(filePath);
            // Ordinal comparison is case-sensitive, so on a case-insensitive file system a path
            // differing only in letter case from the folder is rejected, never accepted.
            return full.StartsWith(baseFull, StringComparison.Ordinal) && full.Length > baseFull.Length;
        }



        public void RegisterSyncfusionLicense()
        {
            try
            {
                Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense(ConstantsDll.FIFTEEN);
            }
            catch (Exception e)
            {
                string xStrErrMessage = string.Format(ConstantsDll.TWELVE, e);
                bool logStatus;
                logStatus = (LogDll.WriteErrorLog(ConstantsDll.THIRTEEN + xStrErrMessage + ConstantsDll.SIXTEEN));
            }

        }

        public void RegisterMailBeeLicense()
        {

            try
            {
                MailBee.Global.LicenseKey = ConstantsDll.SEVENTEEN;
            }
            catch (Exception e)
            {
                string xStrErrMessage = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(ConstantsDll.THIRTEEN + xStrErrMessage + ConstantsDll.EIGHTEEN);
            }

        }

        /// <summary>
        /// Builds the Graph client for the source account from its stored access token. A missing
        /// or failed token result is only logged, so graphClient keeps its previous value.
        /// </summary>
        public void CreateMSGraphObj()
        {

            try
            {

                var tokenValue = ConstantsDll.result.AccessToken;
                ConstantsDll.graphClient = new GraphServiceClient(new AccessTokenCredential(tokenValue),
                    ConstantsDll.GRAPH_URL);


            }
            catch (Exception e)
            {
                string xStrErrMessage = string.Format(ConstantsDll.TWELVE, e);
                LogDll.WriteErrorLog(ConstantsDll.THIRTEEN + xStrErrMessage + ConstantsDll.TWENTY);
            }

        }

        /// <summary>
        /// Target-account counterpart of CreateMSGraphObj, and it fails the same way.
        /// </summary>
        public void CreateMSGraphObjTar()
        {

            try
            {

                var tokenValue = ConstantsDll.resultTar.AccessToken;
                ConstantsDll.graphClientTar = new GraphServiceClient(new AccessTokenCredential(tokenValue),
                    ConstantsDll.GRAPH_URL);


            }
            catch (Exception e)
            {
                string xStrErrMessage = string.Format(ConstantsDll.TWELVE, e);
                bool logStatus;
                logStatus = (LogDll.WriteErrorLog(ConstantsDll.THIRTEEN + xStrErrMessage + ConstantsDll.TWENTYONE));
            }

        }
    }


}
