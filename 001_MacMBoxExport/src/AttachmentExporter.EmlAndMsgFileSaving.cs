/*
 * Builds output file paths for exported messages and writes messages to them with Aspose.Email.
 * The naming methods start from a folder, subfolder and base-name path and append a counter while
 * a file of that name exists. They shorten paths over a length limit and probe the chosen path by
 * creating and deleting an empty file, falling back to a count-based name if that probe fails. The
 * save methods write a MailMessage or MapiContact to a path the caller passes in, while two checks
 * serialize a message to memory and compare its size with a threshold.
 */
using System;
using A;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        #region NameEmlFile Tasks
        /// <summary>
        /// Returns its result through the ref strActualName and, for one export type only,
        /// strTempFileName1; for other types strTempFileName1 keeps whatever the caller passed in.
        /// </summary>
        public int NameEmlFile(ref String strActualName, String DFP, String str, String strFileSavingName, int index, ref String strTempFileName1, int iExportType)
        {
            strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + Literals.Get(19965);

            Int32 i1 = IntLiterals.Get(10689);

            // A candidate is skipped if either the plain name or the name with the extra
            // export-type suffix exists, so both final forms stay free. Each retry rebuilds the
            // whole path with separator NINE and the counter, then advances the counter by its
            // step.
            while (System.IO.File.Exists(strActualName) || (iExportType == IntLiterals.Get(10753) && System.IO.File.Exists(strActualName + Literals.Get(20020))))
            {
                strActualName = String.Empty;
                strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + ConstantsDll.NINE + (i1).ToString() + Literals.Get(19965);
                i1 += IntLiterals.Get(10729);
            }
            try
            {
                // Remove(start, Length - k) leaves exactly k characters, where k is
                // IntLiterals.Get(10741): those before the start index plus whatever follows the
                // removed run. The extension is then re-added and a second counter loop runs on
                // the shortened stem. If the start and count run past the end, Remove throws, and
                // the catch below logs it.
                if (strActualName.Length > IntLiterals.Get(10733))
                {
                    String s1 = "";
                    s1 = strActualName.Remove(IntLiterals.Get(10737), strActualName.Length - IntLiterals.Get(10741));
                    strActualName = s1;
                    strActualName = strActualName + Literals.Get(19965);
                    Int32 i2 = IntLiterals.Get(10745);

                    while (System.IO.File.Exists(strActualName) || (iExportType == IntLiterals.Get(10753) && System.IO.File.Exists(strActualName + Literals.Get(20020))))
                    {
                        strActualName = s1 + ConstantsDll.NINE + (i2).ToString() + Literals.Get(19965);
                        i2 += IntLiterals.Get(10749);
                    }
                }

                // Creating and closing an empty file tests that the path can actually be written;
                // it is deleted again below so only the name is kept.
                var outFile = System.IO.File.Create(strActualName);
                outFile.Close();
            }
            catch (Exception ex)
            {
                String str1 = String.Format(ConstantsDll.TWELVE, ex);

                bool boolVal = LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(19974));
            }
            // If the probe file is missing because creation failed, or it cannot be deleted, the
            // name falls back to DFP plus ConvertedEMailsPerFolderCountList[index] and the
            // extension. That fallback drops the subfolder and base name and is not checked
            // against existing files. index must be within the list, or the lookup throws out of
            // this method.
            if (System.IO.File.Exists(strActualName))
            {
                try
                {
                    System.IO.File.Delete(strActualName);
                }
                catch (Exception ex)
                {
                    String str1 = String.Format(ConstantsDll.TWELVE, ex);

                    bool boolVal = LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(19997));
                    strActualName = DFP + ConstantsDll.TEN + ConvertedEMailsPerFolderCountList[index] + Literals.Get(19965);
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.TEN + ConvertedEMailsPerFolderCountList[index] + Literals.Get(19965);
            }
            // For this export type the final name gets one more suffix, and a separate temporary
            // MSG path is built for the conversion in SaveEmlOrEmlx.
            if (iExportType == IntLiterals.Get(10753))
            {
                strActualName = strActualName + Literals.Get(20020);
                // The temporary path is built from the base name without any counter or
                // shortening, so it can differ from the stem chosen for strActualName.
                strTempFileName1 = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + Literals.Get(20023);
            }
            return IntLiterals.Get(10785);
        }

        #endregion

        #region SaveEmlOrEmlx Tasks
        /// <summary>
        /// strTempFileName1 must be the path that NameEmlFile produced for this export type.
        /// </summary>
        public int SaveEmlOrEmlx(int iExportType, ref Aspose.Email.MailMessage mailMessage, String strActualName, String strTempFileName1)
        {
            // For this export type the message is saved with the default MSG options to the
            // temporary path, loaded back and saved from that copy in EMLX format, and the
            // temporary file is then removed. Every other type is written directly as EML, and no
            // exception is caught here.
            if (iExportType == IntLiterals.Get(10789))
            {
                mailMessage.Save(strTempFileName1, Aspose.Email.SaveOptions.DefaultMsg);
                Aspose.Email.MailMessage newMailMessage = Aspose.Email.MailMessage.Load(strTempFileName1);
                newMailMessage.Save(strActualName, Aspose.Email.SaveOptions.CreateSaveOptions(Aspose.Email.MailMessageSaveType.EmlxFormat));
                if (System.IO.File.Exists(strTempFileName1))
                {
                    System.IO.File.Delete(strTempFileName1);
                }
            }
            else
            {
                //Save the Mail Message as .eml format
                mailMessage.Save(strActualName, Aspose.Email.SaveOptions.DefaultEml);
            }
            return IntLiterals.Get(10793);
        }

        #endregion

        #region TwentyTwo Tasks
        /// <summary>
        /// This works like NameEmlFile with the MSG extension, except that the fallback name uses
        /// iCurConvertedEMailsPerFolder.
        /// </summary>
        public int NameMsgFile(ref String strActualName, String DFP, String str, String strFileSavingName, int iCurConvertedEMailsPerFolder)
        {
            // Unlike the EML naming, the existence checks look only at the plain name, with no
            // second suffix variant. The fallback name uses the integer argument's text instead of
            // a list lookup.
            strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + Literals.Get(20023);

            Int32 i1 = IntLiterals.Get(10825);

            while (System.IO.File.Exists(strActualName))
            {
                strActualName = String.Empty;
                strActualName = DFP + ConstantsDll.TEN + str + ConstantsDll.TEN + strFileSavingName + ConstantsDll.NINE + (i1).ToString() + Literals.Get(20023);
                i1 += IntLiterals.Get(10865);
            }
            try
            {
                if (strActualName.Length > IntLiterals.Get(10869))
                {
                    String s1 = "";
                    s1 = strActualName.Remove(IntLiterals.Get(10873), strActualName.Length - IntLiterals.Get(10877));
                    strActualName = s1;
                    strActualName = strActualName + Literals.Get(20023);
                    Int32 i2 = IntLiterals.Get(10881);

                    while (System.IO.File.Exists(strActualName))
                    {
                        strActualName = s1 + ConstantsDll.NINE + (i2).ToString() + Literals.Get(20023);
                        i2 += IntLiterals.Get(10885);
                    }
                }

                var outFile = System.IO.File.Create(strActualName);
                outFile.Close();
            }
            catch (Exception ex)
            {
                String str1 = String.Format(ConstantsDll.TWELVE, ex);

                bool boolVal = LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(20032));
            }
            if (System.IO.File.Exists(strActualName))
            {
                try
                {
                    System.IO.File.Delete(strActualName);
                }
                catch (Exception ex)
                {
                    String str1 = String.Format(ConstantsDll.TWELVE, ex);

                    LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(20059));
                    strActualName = DFP + ConstantsDll.TEN + iCurConvertedEMailsPerFolder + Literals.Get(20023);
                }
            }
            else
            {
                strActualName = DFP + ConstantsDll.TEN + iCurConvertedEMailsPerFolder + Literals.Get(20023);
            }
            return IntLiterals.Get(10889);
        }

        #endregion

        #region TwentyThree - Method
        public int SaveAsUnicodeMsg(ref Aspose.Email.MailMessage mailMessage, String strActualName)
        {
            // Saves in the Unicode Outlook message format, and PreserveOriginalDates keeps the
            // message's own dates in the saved file.
            Aspose.Email.MsgSaveOptions opt = new Aspose.Email.MsgSaveOptions(Aspose.Email.MailMessageSaveType.OutlookMessageFormatUnicode);
            opt.PreserveOriginalDates = true;
            mailMessage.Save(strActualName, opt);
            return IntLiterals.Get(10897);
        }

        #endregion

        #region TwentyFour - Method
        public int SaveContactAsMsg(ref Aspose.Email.Mapi.MapiContact mapiMessageItem, String strActualName)
        {
            // The contact is written in Msg format to the given path, which is not checked or
            // renamed here.
            mapiMessageItem.Save(strActualName, Aspose.Email.Mapi.ContactSaveFormat.Msg);
            return IntLiterals.Get(10905);
        }

        #endregion

        #region TwentyFive - Method
        /// <summary>
        /// Serializes the message as EML into a private memory stream and returns one constant when
        /// the stream is shorter than the threshold. Otherwise, or after a logged exception, it
        /// falls through to the final return.
        /// </summary>
        public bool TwoFive(Aspose.Email.MailMessage mailMessage)
        {
            try
            {
                System.IO.MemoryStream memoryStream =
                    new System.IO.MemoryStream();
                mailMessage.Save(memoryStream, Aspose.Email.SaveOptions.DefaultEml);
                if (memoryStream.Length < IntLiterals.Get(10909))
                {
                    return IntLiterals.Get(10913) != 0;
                }
            }
            catch (Exception ex)
            {
                String str1 = String.Format(ConstantsDll.TWELVE, ex); bool boolVal = LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(20086));
            }
            return IntLiterals.Get(10917) != 0;
        }

        #endregion

        #region TwentySix - Method
        /// <summary>
        /// Same size test as TwoFive, but writes into the caller's stream. Because Length is the
        /// stream's total length, any bytes already in it count toward the threshold, and the
        /// serialized data stays there for the caller.
        /// </summary>
        public bool TwoSix(Aspose.Email.MailMessage mailMessage, ref System.IO.MemoryStream memoryStream)
        {
            try
            {
                mailMessage.Save(memoryStream, Aspose.Email.SaveOptions.DefaultEml);
                if (memoryStream.Length < IntLiterals.Get(10921))
                {
                    return IntLiterals.Get(10925) != 0;
                }
            }
            catch (Exception ex)
            {
                String str1 = String.Format(ConstantsDll.TWELVE, ex); bool boolVal = LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(20086));
            }
            return IntLiterals.Get(10929) != 0;
        }

        #endregion

        #region TwentySeven - Method
        /// <summary>
        /// Forms a sibling name by cutting a fixed number of trailing characters from strActualName
        /// and appending a new suffix. Only when that result is too long is the name shortened
        /// again from strActualName, given a different suffix and counter-checked against existing
        /// files. The catch logs the error and repeats the plain substring-and-suffix form.
        /// </summary>
        public int NameDocFile(ref string strDOCFileName, String strActualName)
        {
            Int32 i1 = strActualName.Length;
            try
            {
                strDOCFileName = strActualName.Substring(IntLiterals.Get(10933), i1 - IntLiterals.Get(10937));
                strDOCFileName = strDOCFileName + Literals.Get(20113);
                if (strDOCFileName.Length > IntLiterals.Get(10941))
                {
                    String s1 = "";
                    s1 = strActualName.Remove(IntLiterals.Get(10945), strActualName.Length - IntLiterals.Get(10949));
                    strDOCFileName = s1;
                    strDOCFileName = strDOCFileName + Literals.Get(18282);
                    Int32 i2 = IntLiterals.Get(10953);
                    while (System.IO.File.Exists(strDOCFileName))
                    {
                        strDOCFileName = s1 + ConstantsDll.NINE + (i2).ToString() + Literals.Get(18282);
                        i2 += IntLiterals.Get(10957);
                    }
                }
            }
            catch (Exception ex)
            {
                String str1 = String.Format(ConstantsDll.TWELVE, ex);

                bool boolVal = LogDll.WriteErrorLog(Literals.Get(2729) + str1 + Literals.Get(20120));
                strDOCFileName = strActualName.Substring(IntLiterals.Get(10961), i1 - IntLiterals.Get(10965));
                strDOCFileName = strDOCFileName + Literals.Get(20113);
            }
            return IntLiterals.Get(10969);
        }

        #endregion
    }
}
