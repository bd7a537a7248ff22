/*
 * Works out PST folder targets and temporary EML/PDF output names for the MacMBox export, using
 * Aspose.Email's PST folder API and shared constants from ConstantsDll.
 * GetOrCreatePstContactFolderPath walks a slash-separated path below a starting folder, reusing or
 * adding each level, and leaves the ref argument on the deepest folder. PreparePdfExportPaths
 * empties a working directory under the temp path. It then picks unused .eml and .pdf names by
 * adding numeric suffixes, and checks each name by creating and deleting an empty file. When that
 * check fails, it falls back to shorter names.
 */
using Aspose.Email;
using Aspose.Email.Storage.Pst;
using System;
using System.Collections.Generic;
using System.IO;
using static ConstantsDll;

namespace MacMBoxExport
{
    /// <summary>
    /// This class is used to perform action related to MacMBox Migration
    /// </summary>
    public partial class AttachmentExporter
    {
        /// <summary>
        /// This code is used to find out the parent and the sub folder of the particular folder
        /// </summary>
        public void GetOrCreatePstContactFolderPath(string str, ref FolderInfo folderInfo_Write, bool blContactEntry)
        {
            // The path is consumed one segment at a time: each pass handles the text before the
            // first slash and then removes it. The final segment, which has no slash after it, is
            // handled in the else branch, where index stays -1 and so ends the loop.
            string strFolderPath = str;
            int index = 0;
            //if str contains / then it has subfolders
            while (index != -1)
            {
                index = strFolderPath.IndexOf(Convert.ToChar("/"));
                if (index != -1)
                {
                    string strFolder = strFolderPath.Substring(0, index);
                    if (folderInfo_Write.GetSubFolder(strFolder) == null)
                    {
                        // A new folder gets the Contact container class when its name ends in
                        // "-notes" (any case) or the caller marks the entry as a contact.
                        // Otherwise it is added with the default class.
                        if (strFolder.ToLower().EndsWith("-notes") | blContactEntry == true)
                        {
                            // An intermediate segment named exactly "Notes" is kept as a plain
                            // folder even for contact entries. The final segment has no such
                            // exception.
                            if (strFolder != "Notes")
                            {
                                folderInfo_Write = folderInfo_Write.AddSubFolder(strFolder, ContainerClass.Contact);

                            }
                            else
                            {
                                folderInfo_Write = folderInfo_Write.AddSubFolder(strFolder);
                            }
                        }
                        else
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strFolder);
                        }
                    }
                    else
                    {
                        folderInfo_Write = folderInfo_Write.GetSubFolder(strFolder);

                    }
                    // Drops the segment and its slash, so "A/B/C" becomes "B/C" while
                    // folderInfo_Write has moved down to A.
                    strFolderPath = strFolderPath.Remove(0, index + 1);
                }
                else
                {
                    if (folderInfo_Write.GetSubFolder(strFolderPath) == null)
                    {
                        if (strFolderPath.ToLower().EndsWith("-notes") | blContactEntry == true)
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strFolderPath, ContainerClass.Contact);
                        }
                        else
                        {
                            folderInfo_Write = folderInfo_Write.AddSubFolder(strFolderPath);
                        }
                    }
                    else
                    {
                        folderInfo_Write = folderInfo_Write.GetSubFolder(strFolderPath);
                    }
                }
            }
        }

        /// <summary>
        /// THis is used to set up the file paths for import/export
        /// </summary>
        public int PreparePdfExportPaths(ref string strAttPath, ref string strActualName, string strFileSavingName, string DFP, string str, ref string strActualPDFName, int index)
        {
            // All output names use the working directory under the system temp path, which must
            // end with the TEN constant before PRODUCTROOTDIR is appended.
            strAttPath = Path.GetTempPath();
            if (strAttPath.Substring(strAttPath.Length - 1, 1) != TEN)
            {
                strAttPath = strAttPath + TEN;
            }
            try
            {
                //Make root directory to store the valid emails and invalid email..
                strAttPath = strAttPath + PRODUCTROOTDIR + "\\";

                //If directory not exists, Create and if exists delete files from the folder..
                if (!System.IO.Directory.Exists(strAttPath))
                {
                    DirectoryInfo di = Directory.CreateDirectory(strAttPath);
                }
                else
                {
                    // Only files are deleted, including those in subdirectories. The
                    // subdirectories themselves stay in place.
                    foreach (string file in Directory.EnumerateFiles(strAttPath, "*.*", SearchOption.AllDirectories))
                    {
                        File.Delete(file);
                    }
                }
            }
            catch (Exception exCreateDirectory)
            {
                // A failure here is logged and the method continues on to build the names anyway.
                string StrMessage = string.Format(TWELVE, exCreateDirectory);
                LogDll.WriteErrorLog(REPLACEMENTCHARACTER + StrMessage + "Making directory -> Directory for valid email's attachment..");
            }

            // The .eml name joins DFP, str and the saving name. On a clash, NINE plus a counter is
            // inserted, giving name, name+NINE+"1", name+NINE+"2" and so on until no file exists.
            strActualName = DFP + TEN + str + TEN + strFileSavingName + ".eml";
            int appendingIndex = 1;
            while (File.Exists(strActualName) == true)
            {
                strActualName = DFP + TEN + str + TEN + strFileSavingName + NINE + appendingIndex.ToString() + ".eml";
                appendingIndex += 1;
            }


            try
            {
                // An over-long name is cut to its first 256 characters before the extension is
                // added again, and the counter loop then runs on the cut name.
                if (strActualName.Length > 255)
                {
                    string name = strActualName.Remove(256, (strActualName.Length - 256));
                    strActualName = name;
                    strActualName = strActualName + ".eml";
                    int i = 1;
                    while (File.Exists(strActualName) == true)
                    {
                        strActualName = name + NINE + i.ToString() + ".eml";
                        i = i + 1;
                    }
                }
                // Creating and closing an empty file checks whether the path can be written. The
                // check file is removed again at the Exists test below.
                File.Create(strActualName).Close();
            }
            catch (Exception exFileCreate)
            {
                string StrMessage = string.Format(TWELVE, exFileCreate);
                LogDll.WriteErrorLog(REPLACEMENTCHARACTER + StrMessage + "Creating files(*.eml) during conversion process..");
            }

            if (File.Exists(strActualName) == true)
            {
                File.Delete(strActualName);
            }
            else
            {
                // If the file could not be created, the str part is dropped and a new unused name
                // is searched directly under DFP. This fallback name is not checked by creating a
                // file.
                strActualName = DFP + TEN + strFileSavingName.ToString() + ".eml";
                int fallbackIndex = 1;
                while (File.Exists(strActualName) == true)
                {
                    strActualName = DFP + TEN + strFileSavingName.ToString() + NINE + fallbackIndex.ToString() + ".eml";
                    fallbackIndex += 1;
                }
            }

            strActualPDFName = DFP + TEN + str + TEN + strFileSavingName + ".pdf";
            if (File.Exists(strActualPDFName) == true)
            {
                strActualPDFName = string.Empty;
                // On a clash the PDF name gets a single suffix taken from
                // ConvertedEMailsPerFolderCountList at index. Unlike the .eml name, it is not
                // checked again for a second clash.
                strActualPDFName = DFP + TEN + str + TEN + strFileSavingName + NINE + ConvertedEMailsPerFolderCountList[index].ToString() + ".pdf";
            }

            try
            {
                if (strActualPDFName.Length > 255)
                {
                    string name = strActualPDFName.Remove(256, (strActualPDFName.Length - 256));
                    strActualPDFName = name;
                    strActualPDFName = strActualPDFName + ".pdf";
                    int i = 1;
                    while (File.Exists(strActualPDFName) == true)
                    {
                        strActualPDFName = name + NINE + i.ToString() + ".pdf";
                        i = i + 1;
                    }
                }
                File.Create(strActualPDFName).Close();
            }
            catch (Exception exFileCreate)
            {
                string StrMessage = string.Format(TWELVE, exFileCreate);
                LogDll.WriteErrorLog(REPLACEMENTCHARACTER + StrMessage + "*.eml file not deleted for pdf..");
            }
            if (File.Exists(strActualPDFName) == true)
            {
                File.Delete(strActualPDFName);
            }
            else
            {
                // If the PDF check file could not be created, the name becomes just DFP, TEN and
                // that per-folder count.
                strActualPDFName = DFP + TEN + ConvertedEMailsPerFolderCountList[index].ToString() + ".pdf";
            }
            // The result is always 0. The computed names reach the caller only through the ref
            // parameters.
            return 0;
        }

    }
}
