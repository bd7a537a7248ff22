/*
 * Loads the Aspose Email and Words licences, derives short MD5-based hex strings from byte arrays,
 * strings and XOR-masked email addresses, and keeps an encrypted licence-state config file under
 * the common application data folder. It also holds many public list fields and HTML fragments
 * that start empty or preset. The config file is written one encrypted line at a time with
 * Security.Encrypt. CreateConfigFile writes the verification line first, then
 * AddEntryInToConfigFile adds the licence-type line, and CreateNewConfigFileWithLicKey runs the
 * two in that order. ActivateLic builds a new config under a temporary name, renames the old file
 * to a ".envy" backup, then moves the new one into place. ReadEntryFromConfigFile and
 * CheckProductType read the file back line by line, decrypt each line and look for the product
 * marker.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Security.Cryptography;

using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System.Data;
using Aspose.Email.Storage.Mbox;
using System.Net.NetworkInformation;

using System.Net.Mail;
using System.Net.Security;


using System.Security.Authentication;

using System.Security.Cryptography.X509Certificates;
using Encoding = System.Text.Encoding;

using NReco.Csv;

using Syncfusion.DocIO;
using Syncfusion.DocIO.DLS;








namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        public List<string> ToList = new List<string>();
        public List<string> CcList = new List<string>();
        public List<string> BccList = new List<string>();
        public List<string> BodyList = new List<string>();
        public List<string> OfficeAdminUserList = new List<string>();

        public List<string> FromListF = new List<string>();
        public List<string> ToListF = new List<string>();
        public List<string> CcListF = new List<string>();
        public List<string> BccListF = new List<string>();
        public List<string> BodyListF = new List<string>();

        public List<string> inputListFin = new List<string>();
        public List<string> inputListFinFIDDll = new List<string>();
        public List<int> inputListFinArchFlag = new List<int>();
        public List<string> inputListFinRoot = new List<string>();
        public List<string> inputListAEmail = new List<string>();
        public List<int> TotEMailsPerFolderCountList = new List<int>();
        public List<string> inputListFinUserEmail = new List<string>();
        public List<string> strMailbox = new List<string>();
        public List<string> BodyListSource = new List<string>();

        public List<int> ConvertedEMailsPerFolderCountList = new List<int>();
        public List<int> DeletedAttPerFolderCountList = new List<int>();
        public List<int> FailedEMailsPerFolderCountList = new List<int>();
        public List<string> ExportedStatusList = new List<string>();

        public List<Aspose.Email.Storage.Pst.FolderInfo> inputListFinPSTFolderInfo = new List<Aspose.Email.Storage.Pst.FolderInfo>();
        public List<string> inputListFinOLMFolderInfo = new List<string>();
        public List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter> inputListFinMBOXFileInfo = new List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter>();

        public List<string> inputListFinCSVFolderInfo = new List<string>();
        public List<string> inputListFinCSVAttFolderInfo = new List<string>();

        public string MailBeeDelimeterDest;
        public List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter> inputListFinTBFileInfo = new List<Aspose.Email.Storage.Mbox.MboxrdStorageWriter>();
        public bool sourceLoginFlag;
        /// <summary>
        /// AppContext.BaseDirectory normally ends with a separator, and TrimEnd('/') removes it so
        /// callers can append "/name" without doubling it; only forward slashes are trimmed, so a
        /// trailing backslash would stay.
        /// </summary>
        public string ExecutableFilePath = System.AppContext.BaseDirectory.TrimEnd('/');

        /// <summary>
        /// Opening fragment only: html and body are left unclosed, so text appended to it must add
        /// the closing tags to make a complete document.
        /// </summary>
        public string strContentsDll = @"
<html xmlns=""http://www.w3.org/1999/xhtml"">
 <head>
  <meta http-equiv=""Content-Type"" content=""text/html; charset=UTF-8"">
 </head>
 <body bgcolor=""#FFF"">
";
        /// <summary>
        /// A styled div used as a title banner; it carries no html or body wrapper of its own and
        /// is meant to sit inside one of the opening fragments.
        /// </summary>
        public string bdyDll = @"<div style=""margin: 0px 0px -15px; border-width: 1px; border-style: solid; border-color: rgb(192, 192, 192); display: block; border-top-left-radius: 4px; border-radius: 4px; height: auto; overflow: hidden; position: relative; padding: 15px; color: rgb(255, 255, 255); text-shadow: rgba(0, 0, 0, 0.498039) 0px 1px 2px; line-height: 40px; background-color: rgb(179, 179, 179); font-size: 25px;"">                                    LanviTor Export Report                                </div>";
        /// <summary>
        /// A bare HTML5 opening fragment with an empty head; like the others it leaves body and
        /// html open.
        /// </summary>
        public string strContentsCalDll = @"
<!DOCTYPE html>
<html>
<head>
</head>
<body >
";

        public string strContentsConDll = @"
<html xmlns=""http://www.w3.org/1999/xhtml"">
 <head>
  <meta http-equiv=""Content-Type"" content=""text/html; charset=UTF-8"">
 </head>
 <body bgcolor=""#FFF"">
";
        /// <summary>
        /// Applies the Aspose Email and Aspose Words licences from embedded Base64 text, each in
        /// its own try block so a failure in the first does not stop the second.
        /// </summary>
        public void ReadEncodedLic()
        {
            try
            {


                string str = @"<ASPOSE_LICENSE_BASE64>";
                // The Base64 text is decoded to bytes, read as UTF-8 text, then turned back into
                // UTF-8 bytes so SetLicense can read it from a MemoryStream positioned at the
                // start.
                byte[] data = Convert.FromBase64String(str);
                string asposestr = Encoding.UTF8.GetString(data);

                System.IO.MemoryStream str1 = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(asposestr));

                Aspose.Email.License aspEmaillic = new Aspose.Email.License();
                // Any exception here is swallowed with no log entry, so a bad or rejected licence
                // leaves the library running unlicensed without notice.
                aspEmaillic.SetLicense(str1);

            }
            catch (Exception excep)
            {
            }

            try
            {




                string str = @"<ASPOSE_LICENSE_BASE64>";
                byte[] data = Convert.FromBase64String(str);
                string asposestr = Encoding.UTF8.GetString(data);

                System.IO.MemoryStream str1 = new System.IO.MemoryStream(Encoding.UTF8.GetBytes(asposestr));

                // Aspose.Words is referenced by full name because there is no using directive for
                // its namespace.
                Aspose.Words.License aspwordlic = new Aspose.Words.License();
                aspwordlic.SetLicense(str1);

            }
            catch (Exception excep)
            {
            }
          
        }

        /// <summary>
        /// MD5 gives 16 bytes and the loop keeps bytes 0, 4, 8 and 12, each as uppercase hex with
        /// no zero padding. For example, 0x0A becomes "A" and 0xFF becomes "FF", so the result is 4
        /// to 8 characters and its length depends on the byte values.
        /// </summary>
        public string GetMD5Hash(byte[] byteInput)
        {

            try
            {
                MD5CryptoServiceProvider objMD5 = new MD5CryptoServiceProvider();
                byte[] byteHash = objMD5.ComputeHash(byteInput);

                StringBuilder tmpMD5 = new StringBuilder();
                for (int i = 0; i < byteHash.Length; i = i + 4)
                {

                    tmpMD5.Append(byteHash[i].ToString("X"));

                }

                return tmpMD5.ToString();
            }
            catch (Exception excGetMD5Hash)
            {
                string strError = "GerErrFrmGetMD5Hash in Get Hash\r\nException:\r\n" + String.Format("{0}", excGetMD5Hash);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                // On failure the error is logged and an empty string is returned, so callers get
                // "" rather than an exception.
                return "";
            }


        }

        /// <summary>
        /// Hashes the ASCII bytes of the string, so any non-ASCII character is encoded as '?'
        /// before hashing and different inputs can collide.
        /// </summary>
        public string GetMD5Hash(String strInput)
        {

            try
            {
                Byte[] strbyteArray;
                strbyteArray = Encoding.ASCII.GetBytes(strInput);
                Byte[] byteHash;
                MD5CryptoServiceProvider objMD5 = new MD5CryptoServiceProvider();
                byteHash = objMD5.ComputeHash(strbyteArray);
                StringBuilder tmpMD5 = new StringBuilder();
                // Starting at 8 with a step of 12, the loop reads only byte 8, because the next
                // index, 20, is past the 16-byte hash; the result is one or two hex digits.
                for (int i = 8; i < byteHash.Length; i = i + 12)
                {

                    tmpMD5.Append(byteHash[i].ToString("X"));

                }

                return tmpMD5.ToString();
            }
            catch (Exception excGetMD5Hash)
            {
                string strError = "GerErrFrmGetMD5Hash in Get Hash\r\nException:\r\n" + String.Format("{0}", excGetMD5Hash);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                return "";
            }


        }

        /// <summary>
        /// Masks each character of the address with a key derived from iHashCode, then hashes the
        /// UTF-8 bytes through the byte-array GetMD5Hash overload. A null address throws inside the
        /// try and ends up as a logged error and "".
        /// </summary>
        public string GetEncryptedEmail(string strEmailAdd, int iHashCode)
        {
            try
            {
                char cch;
                // The cast keeps only the low 16 bits, so 0x10041 and 0x41 give the same key.
                cch = (char)iHashCode;
                int iCount = strEmailAdd.Length;
                char[] arrSwapped = new char[iCount];
                for (int iIndex = 0; iIndex < iCount; iIndex++)
                {
                    // Each UTF-16 code unit is XORed with the key. For example, 'a' (0x61) ^ 0x20
                    // gives 'A' (0x41); applying the same key again restores the original
                    // character.
                    arrSwapped[iIndex] = (char)(strEmailAdd[iIndex] ^ cch);
                }
                byte[] bytes = Encoding.UTF8.GetBytes(arrSwapped);
                string strHashCode = GetMD5Hash(bytes);
                if (strHashCode.Length <= 8)
                {
                    return "";
                }
                return strHashCode;
            }
            catch (Exception excGetMD5Hash)
            {
                string strError = "GerErrFrmGetMD5Hash in Get Hash\r\nException:\r\n" + String.Format("{0}", excGetMD5Hash);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                return "";
            }

        }


        #region
        /// <summary>
        /// Writes a config file recording the given licence type. If none exists it is created
        /// directly; otherwise the new file is built under a free temporary name and swapped in,
        /// with the old file kept as "&lt;config&gt;.envy".
        /// </summary>
        public bool ActivateLic(int iLicType)
        {


            string codeBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), ConstantsDll.PRODUCTROOTDIR, ConstantsDll.PRODUCTNAMEDIR);

            string strFilePath = Path.Combine(codeBase, ConstantsDll.CONFIGFILE);
            // First run: the config is created under its final name, and a failure there returns
            // false.
            if (!File.Exists(strFilePath))
            {
                if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType) == 1)
                {

                }
                else
                {
                    return false;
                }
            }
            else
            {
                // The current config exists, so the loop runs at least once and finds the first
                // free name. If TempFile1.envy already exists it tries TempFile2.envy, and so on.
                int iNumber = 1;
                string strTempFilePath = strFilePath;
                string strFileNewPath = "";
                while (File.Exists(strTempFilePath))
                {
                    strFileNewPath = "TempFile" + iNumber.ToString() + ".envy";
                    strTempFilePath = Path.Combine(codeBase, strFileNewPath);
                    iNumber = iNumber + 1;
                }
                // The temporary file is written with the same two-step create-then-add sequence as
                // a fresh config.
                int iRes = CreateNewConfigFileWithLicKey(strFileNewPath, iLicType);
                if (iRes != 1)
                {


                }
                else
                {
                    try
                    {
                        // Path.Combine with a single argument returns it unchanged. The old backup
                        // is removed first because File.Move throws when the destination already
                        // exists, which would abort the rename at the next step.
                        if (File.Exists(Path.Combine(strFilePath + ".envy")))
                        {
                            File.Delete(Path.Combine(strFilePath + ".envy"));
                        }
                    }
                    catch (Exception excMove)
                    {
                        string strError = "GerErrFrmMove in Move File\r\nException:\r\n" + String.Format("{0}", excMove);
                        bool blnReturn = LogDll.WriteErrorLog(strError + "\n");
                        return false;
                    }
                    // The current config becomes the backup, which frees its path for the
                    // temporary file.
                    File.Move(strFilePath, strFilePath + ".envy");
                    // After the rename the path is normally gone, so the temporary file is moved
                    // into it. If it still exists, it is deleted and a fresh config is written
                    // straight under CONFIGFILE, and the temporary file is left in place.
                    if (!File.Exists(strFilePath))
                    {
                        File.Move(Path.Combine(codeBase, strFileNewPath), strFilePath);
                    }
                    else
                    {
                        try
                        {
                            File.Delete(strFilePath);
                        }
                        catch (Exception excMove)
                        {
                            string strError = "GerErrFrmMove in Move File\r\nException:\r\n" + String.Format("{0}", excMove);
                            bool blnReturn = LogDll.WriteErrorLog(strError + "\n");
                            return false;
                        }
                        if (CreateNewConfigFileWithLicKey(ConstantsDll.CONFIGFILE, iLicType) == 1)
                        {

                        }
                        else
                        {
                            return false;
                        }

                    }



                }

            }
            return true;

        }
        /// <summary>
        /// Returns ConstantsDll.SUCCESS only when both the verification line and the licence-type
        /// line were written; any failure, including an exception, returns ConstantsDll.ERROR.
        /// </summary>
        public int CreateNewConfigFileWithLicKey(string strFile, int iLicType)
        {
            try
            {
                
                if (CreateConfigFile(strFile) != ConstantsDll.SUCCESS)
                {
                    return ConstantsDll.ERROR;
                }
                else
                {
                    string strLicType = "";

                    // This check stands apart from the if/else below. A value that matches none of
                    // the three constants leaves strLicType empty, and the empty string is still
                    // encrypted and written.
                    if ((iLicType == ConstantsDll.TRIALLICENCE))
                    {

                        strLicType = ConstantsDll.TRIALLIC;
                    }

                    if ((iLicType == ConstantsDll.ACTIVATEDLICENCE))
                    {
                        strLicType = ConstantsDll.ACTIVATEDLIC;
                    }
                    else if ((iLicType == ConstantsDll.EXPIREDLICENCE))
                    {
                        strLicType = ConstantsDll.EXPIREDLIC;
                    }

                    if (AddEntryInToConfigFile(strFile, strLicType) != ConstantsDll.SUCCESS)
                    {
                        return ConstantsDll.ERROR;
                    }
                    else
                    {
                        return ConstantsDll.SUCCESS;
                    }
                }
            }
            catch (Exception excCreateNewConfigFile)
            {

                string strError = "GerErrFrmCreateNewConfigFile in Create New Config File\r\nException:\r\n" + String.Format("{0}", excCreateNewConfigFile);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                
                return ConstantsDll.ERROR;
            }
    
        }

        /// <summary>
        /// FileMode.Create truncates an existing file, so any earlier contents under this name are
        /// lost before the encrypted verification line is written.
        /// </summary>
        public int CreateConfigFile(string strFileName)
        {
            try
            {

                 // The path is joined with "/" rather than Path.Combine, which matches the form
                 // used by the readers below.
                 string codeBase = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                if (!Directory.Exists(codeBase))
                {
                    // CreateDirectory also creates any missing parent folders, so the product root
                    // and product folder can both be absent.
                    Directory.CreateDirectory(codeBase);
                }

                using (FileStream Fs = new FileStream(codeBase + "/" + strFileName, FileMode.Create, FileAccess.Write))
                using (StreamWriter ConfigFileWriter = new StreamWriter(Fs))
                {
                    string strData = Security.Encrypt(ConstantsDll.PRODUCTNAMEDIR + ConstantsDll.FILECREATEDVERIFICATIONSTRING, ConstantsDll.ENC_DEC_KEY);
                    ConfigFileWriter.WriteLine(strData);
                }
            }
            catch (Exception excCreateConfig)
            {
                string strError = "GerErrFrmCreateConfig in Create New Config File\r\nException:\r\n" + String.Format("{0}", excCreateConfig);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                return ConstantsDll.ERROR;
            }
            return ConstantsDll.SUCCESS;
        }

        /// <summary>
        /// FileMode.Open needs the file to exist already, so this must run after CreateConfigFile.
        /// A missing file throws, is logged, and returns ConstantsDll.ERROR.
        /// </summary>
        public int AddEntryInToConfigFile(string strFileName, string strData)
        {

            try
            {



                string codeBase = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR;

                using (FileStream Fs = new FileStream(codeBase + "/" + strFileName, FileMode.Open, FileAccess.Write))
                using (StreamWriter ConfigFileWriter = new StreamWriter(Fs))
                {

                    string strDataToWrite = Security.Encrypt(strData, ConstantsDll.ENC_DEC_KEY);
                    ConfigFileWriter.WriteLine(strDataToWrite);
                }
            }
            catch (Exception excAddEntry)
            {
                string strError = "GerErrFrmAddEntry in Create New Config File\r\nException:\r\n" + String.Format("{0}", excAddEntry);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                return ConstantsDll.ERROR;
            }
            return ConstantsDll.SUCCESS;
        }


        /// <summary>
        /// Returns the text that follows the product marker in the first decrypted line containing
        /// it. It returns ConstantsDll.UNDEFINEDLICWITHDELIMITER when the file is missing or
        /// reading fails, and "" when no line matches.
        /// </summary>
        public string ReadEntryFromConfigFile()
        {

            string strLicVerificationsString = ConstantsDll.PRODUCTNAMEDIRWITHSLASH;
            string strLicString = "";
            try
            {



                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE;

                if (!File.Exists(strPath))
                {
                    return ConstantsDll.UNDEFINEDLICWITHDELIMITER;
                }

                using (StreamReader ConfigFileReader = new StreamReader(new FileStream(strPath, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = ConfigFileReader.ReadLine()) != null)
                    {
                        // Lines are decrypted with ENC_DEC_KEY, the same key CreateConfigFile and
                        // the two-argument AddEntryInToConfigFile use when writing.
                        string strDecrytLine = Security.Decrypt(line, ConstantsDll.ENC_DEC_KEY);

                        if (strDecrytLine.Contains(strLicVerificationsString))
                        {
                            // Contains matches the marker anywhere in the line, but Substring
                            // drops the first marker-length characters from the start, so the
                            // result is the licence text only when the line begins with the
                            // marker.
                            strLicString = strDecrytLine.Substring(strLicVerificationsString.Length);
                            break;
                        }

                    }
                }
            }
            catch (Exception excAddEntry)
            {
                string strError = "GerErrFrmAddEntry in Create New Config File\r\nException:\r\n" + String.Format("{0}", excAddEntry);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                strLicString = ConstantsDll.UNDEFINEDLICWITHDELIMITER;
            }

            return strLicString;

        }

        /// <summary>
        /// Returns ConstantsDll.ERROR if the config is missing or unreadable, LICENSEEXPIRED or
        /// LICENSETRIAL when a marked line holds the matching value, and SUCCESS when no marked
        /// line matches either value.
        /// </summary>
        public int CheckProductType()
        {
            string strLicString = "";
            int iReturnVal = ConstantsDll.SUCCESS;
            try
            {

                string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE;
                iReturnVal = ConstantsDll.SUCCESS;
                if (!File.Exists(strPath))
                {
                    return ConstantsDll.ERROR;
                }
                

                using (StreamReader ConfigFileReader = new StreamReader(new FileStream(strPath, FileMode.Open, FileAccess.Read)))
                {
                    string line;
                    while ((line = ConfigFileReader.ReadLine()) != null)
                    {
                        // Lines here are decrypted with ConstantsDll.SECURITY_KEY, which is the
                        // key the one-argument AddEntryInToConfigFile writes with.
                        string strDecrytLine = Security.Decrypt(line, ConstantsDll.SECURITY_KEY);

                        if (strDecrytLine.Contains(ConstantsDll.PRODUCTNAMEDIRWITHSLASH))
                        {
                            // The first PREFIXLICBYTENO characters are dropped before the
                            // comparison, so the stored value must begin right after that
                            // fixed-length prefix.
                            strLicString = strDecrytLine.Substring(ConstantsDll.PREFIXLICBYTENO);

                            // The loop stops at the first expired or trial match; any other marked
                            // line is skipped and the search goes on.
                            if (strLicString == ConstantsDll.UNDEFINEDLICWITHDELIMITER)
                            {
                                iReturnVal = ConstantsDll.LICENSEEXPIRED;
                                break;
                            }
                            else if (strLicString == ConstantsDll.TRIALLIC)
                            {
                                iReturnVal = ConstantsDll.LICENSETRIAL;
                                break;
                            }
                        }

                    }
                }
            }
            catch (Exception excAddEntry)
            {
                string strError = "GerErrFrmChkLicActivated in Create New Config File\r\nException:\r\n" + String.Format("{0}", excAddEntry);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
                iReturnVal = ConstantsDll.ERROR;
            }


            return iReturnVal;

        }

        /// <summary>
        /// Writes one line encrypted with SECURITY_KEY into the existing config file. There is no
        /// return value, so a failure shows up only in the error log.
        /// </summary>
        public void AddEntryInToConfigFile(string strData)
        {
            try
            {



                using (FileStream Fs = new FileStream(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "/" + ConstantsDll.PRODUCTROOTDIR + "/" + ConstantsDll.PRODUCTNAMEDIR + "/" + ConstantsDll.CONFIGFILE, FileMode.Open, FileAccess.Write))
                using (StreamWriter ConfigFileWriter = new StreamWriter(Fs))
                {
                    strData = Security.Encrypt(strData, ConstantsDll.SECURITY_KEY);
                    ConfigFileWriter.WriteLine(strData);
                }
            }
            catch (Exception excAdd)
            {
                string strError = "GerErrFrmAdd in Create New Config File\r\nException:\r\n" + String.Format("{0}", excAdd);
                bool blnReturn = LogDll.WriteErrorLog("\n" + strError + "\n");
            }
        }
        #endregion


    }
}
