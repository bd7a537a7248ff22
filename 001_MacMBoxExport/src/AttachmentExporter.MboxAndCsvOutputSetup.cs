/*
 * Prepares the output for exporting one mail folder and moves messages between the two mail
 * libraries. NameMboxFile and PrepareCsvPaths build output paths under the root DFP from the
 * folder item strTempItem and create the matching subfolders. OpenMboxWriter and
 * OpenMboxWriterForAppend wrap a FileStream in an MboxrdStorageWriter. SelectImapFolderAndCount
 * selects an IMAP folder and reads its message count, and NINETEEN copies a MailBee message into
 * an Aspose message through a MemoryStream. Results come back through ref parameters, and the int
 * return values are fixed codes rather than success flags, except in the two writer openers.
 */
using System;
using System.IO;
using Aspose.Email.Storage.Mbox;
using MailBee.ImapMail;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        #region ----CREATE FOLDERS

        /// <summary>
        /// Builds strActualName from DFP, strTempItem, the text after its last ConstantsDll.TEN and
        /// ConstantsDll.TWOEIGHT, and creates the folder DFP + TEN + strTempItem if it is missing.
        /// It then shortens overlong names, picks an unused name, and creates and deletes an empty
        /// file at that path. Errors are only logged, and it always returns 0.
        /// </summary>
        public int NameMboxFile(ref string strActualName, string strTempItem, string DFP)
        {

            #region ---CREATE FOLDERS
            try
            {

                int I = 0;
                // LastIndexOf returns -1 when TEN is absent, so Substring(I + 1) becomes
                // Substring(0) and yields all of strTempItem. For example, "Inbox" gives the same
                // name as the else branch. The else branch runs only when TEN is the first
                // character.
                I = strTempItem.LastIndexOf(ConstantsDll.TEN);
                if (I != 0)
                {

                    string strTempItem3 = strTempItem.Substring(I + 1);
                    strActualName = DFP + ConstantsDll.TEN + strTempItem + ConstantsDll.TEN + strTempItem3 + ConstantsDll.TWOEIGHT;
                }
                else
                {
                    strActualName = DFP + ConstantsDll.TEN + strTempItem + ConstantsDll.TEN + strTempItem + ConstantsDll.TWOEIGHT;
                }
                //Get the subfolder and join with the root where we are creating it and then create. 
                if (System.IO.Directory.Exists(DFP + ConstantsDll.TEN + strTempItem) == false)
                {
                    //Then create the folder
                    System.IO.DirectoryInfo dFolder = Directory.CreateDirectory(DFP + ConstantsDll.TEN + strTempItem);
                }

            }
            catch (System.Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                bool Bretvl = LogDll.WriteErrorLog(ConstantsDll.ERRORMSG + strErr + "  'at strActualName: start return false;");
                // Falls back to a file directly under DFP, without the subfolder, so the second
                // block still has a path to work with.
                strActualName = DFP + ConstantsDll.TEN + strTempItem + ConstantsDll.TWOEIGHT;
            }
            #endregion -- CREATE FOLDERS

            #region --CREATE A BLANK FILE

            try
            {
                int iTempCounterForRename = 1;
                // 260 characters is the classic Windows MAX_PATH limit. Longer paths get a shorter
                // file name before the probe file is created.
                if (strActualName.Length > 260)
                {
                    string strActualNameOnly = Path.GetFileNameWithoutExtension(strActualName);
                    // Keeps the folder and only the last 100 characters of the file name, without
                    // its extension, which is added back below.
                    strActualNameOnly = Path.GetDirectoryName(strActualName) + ConstantsDll.TEN + strActualNameOnly.Substring(Math.Max(0, strActualNameOnly.Length - 100));
                    strActualName = strActualNameOnly;
                    strActualName = strActualName + ConstantsDll.TWOEIGHT;
                    iTempCounterForRename = 1;

                    // Only runs for shortened names. It inserts ConstantsDll.NINE and a counter
                    // before TWOEIGHT, counting up from 1. If the base name and base + NINE + 1
                    // both exist, the loop ends on base + NINE + 2.
                    while (System.IO.File.Exists(strActualName) == true)
                    {
                        strActualName = strActualNameOnly + ConstantsDll.NINE + iTempCounterForRename + ConstantsDll.TWOEIGHT;
                        iTempCounterForRename = iTempCounterForRename + 1;
                    }
                }

                // Creating, closing and deleting an empty file checks that the path can be written
                // without leaving a file behind. If this throws, strActualName keeps the last name
                // chosen.
                System.IO.File.Create(strActualName).Close();
                if (System.IO.File.Exists(strActualName) == true)
                {
                    System.IO.File.Delete(strActualName);
                }
            }
            catch (System.Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                bool Bretvl = LogDll.WriteErrorLog(ConstantsDll.ERRORMSG + strErr + " '   i had to create a progression of names here");
                
            }

            #endregion --CREATE A BLANK FILE
            return 0;
        }
        #endregion --CREATE FOLDERS


        #region---OPEN M-BOX FILE---------

        /// <summary>
        /// FileMode.Create truncates any existing file at strActualName. Returns 1 when both the
        /// stream and the writer are assigned, and 0 after logging a failure.
        /// </summary>
        public int OpenMboxWriter(ref FileStream writeStream, string strActualName, ref MboxrdStorageWriter mboxrdStorageWriter)
        {

            //Open the m-box file for writing
            try
            {
                

                //Create the file, empty
                writeStream = new FileStream(strActualName, FileMode.Create, FileAccess.ReadWrite);
                //Create m-box
                mboxrdStorageWriter = new MboxrdStorageWriter(writeStream, true);
                
              

            }
            catch (System.Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                bool Bretvl = LogDll.WriteErrorLog(ConstantsDll.ERRORMSG + strErr + "  'start return false;");
                // The ref parameter keeps the caller's value if construction fails, so any writer
                // the caller passed in is the one disposed here.
                if (!object.ReferenceEquals(mboxrdStorageWriter, null))
                    mboxrdStorageWriter.Dispose();
                return 0;
            }

            return 1;
        }

        #endregion-OPEN M-BOX FILE----------



        #region --CREATEING FOLDERS FOD CSV CONVERSIONS

        /// <summary>
        /// Names the CSV file the same way NameMboxFile names the mbox file, but with ".csv", and
        /// creates a separate strTempItem + "_CSV" directory. CreateDirectory does nothing if that
        /// directory already exists. Always returns 1.
        /// </summary>
        public int PrepareCsvPaths(ref string strCsvFileName, ref string strCsvAttDir, string strTempItem, string DFP)
        {

            try
            {

                int I = strTempItem.LastIndexOf(ConstantsDll.TEN);
                if (I != 0)
                {

                    string strTempItem3 = strTempItem.Substring(I + 1);
                    strCsvFileName = DFP + ConstantsDll.TEN + strTempItem + ConstantsDll.TEN + strTempItem3 + ".csv";
                }
                else
                {
                    strCsvFileName = DFP + ConstantsDll.TEN + strTempItem + ConstantsDll.TEN + strTempItem + ".csv";
                }
                try
                {
                    strCsvAttDir = DFP + ConstantsDll.TEN + strTempItem + "_CSV";
                    //Then create the folder
                    System.IO.DirectoryInfo dFolder = Directory.CreateDirectory(strCsvAttDir);
                }
                catch (System.Exception ex)
                {
                    string strErr = string.Format(ConstantsDll.TWELVE, ex);
                    bool Bretvl = LogDll.WriteErrorLog(ConstantsDll.ERRORMSG + strErr + "  I had to use DFP as attachment directory");
                    // When the directory cannot be created, both outputs fall back to DFP itself,
                    // and the CSV file takes the ConstantsDll.PRODUCTROOTDIR name.
                    strCsvAttDir = DFP;
                    strCsvFileName = DFP + ConstantsDll.TEN + ConstantsDll.PRODUCTROOTDIR + ".csv";
                }

            }
            catch (System.Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                // The ref outputs keep whatever values were set before the exception.
                bool Bretvl = LogDll.WriteErrorLog(ConstantsDll.ERRORMSG + strErr + "  'start return false;   unable to create folders for csv ");
                
            }

            return 1;
        }
        #endregion

        #region ---OPEN FILESTREAM FOR TEXTBODIES

        /// <summary>
        /// Unlike OpenMboxWriter, this keeps existing content and writes at the end, creating the
        /// file if it is absent. FileMode.Append is only accepted together with FileAccess.Write.
        /// On failure it returns 0 without disposing anything.
        /// </summary>
        public int OpenMboxWriterForAppend(ref FileStream writeStreamTB, string fileNameTB, ref MboxrdStorageWriter mboxrdStorageWriterTB)
        {

            //Open the m-box file for writing
            try
            {


                writeStreamTB= new FileStream(fileNameTB, FileMode.Append, FileAccess.Write);
                //Create m-box
                mboxrdStorageWriterTB = new MboxrdStorageWriter(writeStreamTB, true);



            }
            catch (System.Exception ex)
            {
                string strErr = string.Format(ConstantsDll.TWELVE, ex);
                bool Bretvl = LogDll.WriteErrorLog(ConstantsDll.ERRORMSG + strErr + "  'start return false;");
                return 0;
            }

            return 1;
        }
        #endregion

        /// <summary>
        /// The bool from SelectFolder is not checked, and exceptions are not caught, so they reach
        /// the caller. MessageCount is read after selection so that it describes item. Always
        /// returns 1.
        /// </summary>
        public int SelectImapFolderAndCount(ref Imap imapClientObjMailBee, ref int iTotMailBeeCount, string item)
        {
          
            bool bret = imapClientObjMailBee.SelectFolder(item);
            iTotMailBeeCount = imapClientObjMailBee.MessageCount;



            return 1;

        }

        
            /// <summary>
            /// Converts a MailBee message into an Aspose message by saving it into streamMailBee
            /// and loading from there. Always returns 1.
            /// </summary>
            public int NINETEEN(ref MailBee.Mime.MailMessage mailMessageMailBee, ref Aspose.Email.MailMessage mailMessage, ref System.IO.MemoryStream streamMailBee)
            {
                mailMessageMailBee.SaveMessage(streamMailBee);
                // SaveMessage leaves the position at the end of the written data, so rewinding is
                // needed for Load to read the message from its start.
                streamMailBee.Position = 0;
                mailMessage = Aspose.Email.MailMessage.Load(streamMailBee);
            return 1;

        }
    }

}
