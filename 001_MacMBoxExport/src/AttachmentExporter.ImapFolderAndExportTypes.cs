/*
 * Converts between export-type codes and their display labels, and makes sure a nested folder path
 * exists on an IMAP server. CreateIMAPFolder walks the path one segment at a time, creating each
 * missing level. If the server answers with a "BAD UNRECOGNIZED" error, it retries that level with
 * a "2" suffix. On success it writes the path it actually used back through the ref parameter.
 * GetExportTypeString turns codes 0–26 into label text, and GetSelectedExportType maps those same
 * labels, plus further names, to an EM value.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using Aspose.Email.Clients;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {




        #region -------------CreateIMAPFolder

        /// <summary>
        /// imap 처리
        /// </summary>
        public int CreateIMAPFolder(ref string dir, Aspose.Email.Clients.Imap.ImapClient imapClient)
        {
            // Starts at 0 rather than -1 so the loop body runs at least once.
            int index = 0;

            // dir1 holds the part of the path not yet consumed, and is shortened by one segment on
            // each pass.
            string dir1 = dir;


            // dir2 accumulates the server-side path built so far. Every later segment is appended
            // to it, so a "2" suffix added at a parent level carries into all child paths.
            string dir2 = "";

            try
            {
                while (index != -1)
                {
                    index = dir1.IndexOf(imapClient.Delimiter);


                    // Taking this branch means a delimiter was found, so this is an intermediate
                    // level. For example, "A/B" with delimiter "/" gives index 1 and segment "A".
                    if (index > -1)
                    {


                        string str = dir1.Substring(0, index);

                        // The first segment becomes the path on its own; later ones are joined
                        // with the delimiter. Tracing "A/B": "A" on the first pass, then "A/B" on
                        // the second.
                        if (dir2.Length <= 0) dir2 = str;
                        else dir2 = dir2 + imapClient.Delimiter + str;

                        Aspose.Email.Clients.Imap.ImapFolderInfo folderInfo = imapClient.CurrentFolder;
                        // Creation is attempted only when the cumulative path is absent, so levels
                        // that already exist are reused untouched.
                        if (!imapClient.ExistFolder(dir2))
                        {
                            try
                            {
                                imapClient.CreateFolder(dir2);

                            }
                            catch (Exception e)
                            {
                                string res = String.Format("{0}", e);
                                bool rt = LogDll.WriteErrorLog("-----------Exception-----------\r\n" + res + "\r\n");
                                // The match is case-insensitive against the full exception text.
                                // Only this error gets a second attempt; any other creation
                                // failure ends the method with 1.
                                if (res.ToUpper().Contains("BAD UNRECOGNIZED"))
                                {
                                    try
                                    {
                                        // The suffix is applied to the whole cumulative path, so
                                        // the retry creates "A2" rather than "A". The retried path
                                        // is checked first in case it already exists.
                                        dir2 += "2";
                                        if (!imapClient.ExistFolder(dir2)) imapClient.CreateFolder(dir2);
                                    }
                                    catch (Exception e1)
                                    {
                                        string res1 = String.Format("{0}", e1);
                                        bool rt1 = LogDll.WriteErrorLog("-----------Exception-----------\r\n" + res1 + "\r\n2nd try");
                                        return 3;
                                    }
                                }
                                else return 1;
                            }
                        }

                        // Drops the consumed segment and one following character. For "A/B" with
                        // index 1, this leaves "B" for the next pass.
                        dir1 = dir1.Remove(0, index + 1);
                    }
                    else
                    {

                        // Taking this branch means no delimiter remains, so dir1 is the last
                        // segment. A path with no delimiter at all, such as "Inbox", arrives here
                        // on the first pass.
                        if (dir2.Length <= 0) dir2 = dir1;
                        else dir2 = dir2 + imapClient.Delimiter + dir1;

                        // An existing final folder counts as success; the loop ends and dir2 is
                        // returned as is.
                        if (imapClient.ExistFolder(dir2)) break;
                        else
                        {
                            try
                            {
                                // The break after a successful create leaves the loop. Without it,
                                // the loop would repeat with index still -1 and append the segment
                                // again.
                                imapClient.CreateFolder(dir2);
                                break;
                            }
                            catch (Exception e)
                            {
                                string res = String.Format("{0}", e);
                                LogDll.WriteErrorLog("-----------Exception-----------\r\n" + res + "\r\n");
                                // This applies the same retry rule as for intermediate levels, but
                                // with return codes 2 and 4 for the final segment.
                                if (res.ToUpper().Contains("BAD UNRECOGNIZED"))
                                {
                                    try
                                    {
                                        dir2 += "2";
                                        if (!imapClient.ExistFolder(dir2)) imapClient.CreateFolder(dir2);
                                    }
                                    catch (Exception e1)
                                    {
                                        string res1 = String.Format("{0}", e1);
                                        bool rt = LogDll.WriteErrorLog("-----------Exception-----------\r\n" + res1 + "\r\n2nd try");
                                        return 4;
                                    }
                                }
                                else return 2;
                            }
                            // This is reached after a successful retry, and ends the loop with the
                            // "2"-suffixed path in dir2.
                            break;
                        }
                    }

                }
            }
            catch (Exception e)
            {
                string res = String.Format("{0}", e);
                LogDll.WriteErrorLog("-----------Exception-----------\r\n" + res + "\r\n");
                return 5;
            }
            dir = dir2;

            return 0;
        }

        #endregion


        /// <summary>
        /// 메일 내보내기 변환 형식을 문자열로 반환
        /// </summary>
        public string GetExportTypeString(int ExportType)
        {
            // Codes outside 0–26 fall through to the default case and yield this empty string.
            string strExportType = "";

            // These labels are the exact keys matched by GetSelectedExportType. Changing the text
            // in one method without the other breaks that lookup, including the unusual spacing
            // and casing in case 24.
            switch (ExportType)
            {
                case 0:
                    strExportType = "Outlook(.pst)";
                    break;
                case 1:
                    strExportType = "EML";
                    break;
                case 2:
                    strExportType = "MSG";
                    break;
                case 3:
                    strExportType = "Office 365";
                    break;
                case 4:
                    strExportType = "MBOX";
                    break;
                case 5:
                    strExportType = "IMAP";
                    break;
                case 6:
                    strExportType = "HTML";
                    break;
                case 7:
                    strExportType = "PDF";
                    break;
                case 8:
                    strExportType = "MHT";
                    break;
                case 9:
                    strExportType = "google drive";
                    break;
                case 10:
                    strExportType = "DropBox";
                    break;
                case 11:
                    strExportType = "AWS S3";
                    break;
                case 12:
                    strExportType = "Azure Blog Storage";
                    break;
                case 13:
                    strExportType = "Rackspace Cloud Files";
                    break;
                case 14:
                    strExportType = "Generic Storage Provider";
                    break;
                case 15:
                    strExportType = "Generic IMAP Server (.pst)";
                    break;
                case 16:
                    strExportType = "Generic IMAP Server (EML)";
                    break;
                case 17:
                    strExportType = "Gmail IMAP Server (EML)";
                    break;
                case 18:
                    strExportType = "Office365 IMAP Server (EML)";
                    break;
                case 19:
                    strExportType = "Rediffmail IMAP Server (EML)";
                    break;
                case 20:
                    strExportType = "MDaemon IMAP Server (EML)";
                    break;
                case 21:
                    strExportType = "Yahoo Mail IMAP Server (EML)";
                    break;
                case 22:
                    strExportType = "GMX Mail IMAP Server (EML)";
                    break;
                case 23:
                    strExportType = "Naver Mail IMAP Server (EML)";
                    break;
                case 24:
                    strExportType = "대한민국 사업자 방식 IMAP Serv(eML)";
                    break;
                case 25:
                    strExportType = "대한민국 직장인 방식 IMAP Server (EML)";
                    break;
                case 26:
                    strExportType = "zoho mail IMAP Server (EML)";
                    break;
                default:
                    break;




            }

            return strExportType;

        }


        /// <summary>
        /// 현재 선택된 메일 형식을 코드(int)로 반환
        /// </summary>
        public int GetSelectedExportType(string str)
        {
            // This default is also the result for any label not listed below, so an unknown or
            // null string cannot be told apart from "Outlook(.pst)".
            int iEM = (int)EM.FENLERA_01; // 선택된 메일 형식
            

            // Matching is exact and case-sensitive, so the text must be character-identical to
            // GetExportTypeString's output or to the extra names further down.
            switch (str)
            {
                case "Outlook(.pst)":
                    iEM = (int)EM.FENLERA_01;
                    break;
                case "EML":
                    iEM = (int)EM.FENLERA_02;
                    break;
                case "MSG":
                    iEM = (int)EM.FENLERA_03;
                    break;
                // This entry uses EM.MSGRAPH rather than a numbered FENLERA member.
                case "Office 365":
                    iEM = (int)EM.MSGRAPH;
                    break;
                case "MBOX":
                    iEM = (int)EM.FENLERA_05;
                    break;
                case "IMAP":
                    iEM = (int)EM.FENLERA_06;
                    break;
                case "HTML":
                    iEM = (int)EM.FENLERA_07;
                    break;
                case "PDF":
                    iEM = (int)EM.FENLERA_08;
                    break;
                case "MHT":
                    iEM = (int)EM.FENLERA_09;
                    break;
                case "google drive":
                    iEM = (int)EM.FENLERA_10;
                    break;
                case "DropBox":
                    iEM = (int)EM.FENLERA_11;
                    break;
                case "AWS S3":
                    iEM = (int)EM.FENLERA_12;
                    break;
                case "Azure Blog Storage":
                    iEM = (int)EM.FENLERA_13;
                    break;
                case "Rackspace Cloud Files":
                    iEM = (int)EM.FENLERA_14;
                    break;
                case "Generic Storage Provider":
                    iEM = (int)EM.FENLERA_15;
                    break;
                case "Generic IMAP Server (.pst)":
                    iEM = (int)EM.FENLERA_16;
                    break;
                case "Generic IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_17;
                    break;
                case "Gmail IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_18;
                    break;
                case "Office365 IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_19;
                    break;
                case "Rediffmail IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_20;
                    break;
                case "MDaemon IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_21;
                    break;
                case "Yahoo Mail IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_22;
                    break;
                case "GMX Mail IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_23;
                    break;
                case "Naver Mail IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_24;
                    break;
                case "대한민국 사업자 방식 IMAP Serv(eML)":
                    iEM = (int)EM.FENLERA_25;
                    break;
                case "대한민국 직장인 방식 IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_26;
                    break;
                case "zoho mail IMAP Server (EML)":
                    iEM = (int)EM.FENLERA_27;
                    break;
                // The labels from here on have no counterpart in GetExportTypeString.
                case "EMLX":
                    iEM = (int)EM.EMLX;
                    break;
                case "CSV":
                    iEM = (int)EM.CSV;
                    break;
                case "Thunderbird":
                    iEM = (int)EM.THUNDERBIRD;
                    break;
                case "OLM":
                    iEM = (int)EM.OLM;
                    break;
                case "DOC":
                    iEM = (int)EM.DOC;
                    break;
                case "DOCX":
                    iEM = (int)EM.DOCX;
                    break;
                // These short names are aliases: "IMAP Server", "Gmail", "Rediffmail" and "Yahoo"
                // resolve to the same EM values as "IMAP", "Gmail IMAP Server (EML)", "Rediffmail
                // IMAP Server (EML)" and "Yahoo Mail IMAP Server (EML)".
                case "IMAP Server":
                    iEM = (int)EM.FENLERA_06;
                    break;
                case "Gmail":
                    iEM = (int)EM.FENLERA_18;
                    break;
                case "G Suite":
                    iEM = (int)EM.GSUITE;
                    break;
                case "Outlook":
                    iEM = (int)EM.OUTLOOKCOM;
                    break;
                case "Rediffmail":
                    iEM = (int)EM.FENLERA_20;
                    break;
                case "Yahoo":
                    iEM = (int)EM.FENLERA_22;
                    break;
                case "Exchange Server":
                    iEM = (int)EM.EXCHANGESERVER;
                    break;
                case "Hotmail":
                    iEM = (int)EM.HOTMAIL;
                    break;
                case "Delete Attachments":
                    iEM = (int)EM.DELETEATTACHMENTS;
                    break;
                case "Extract Email Addresses":
                    iEM = (int)EM.EXTRACTEMAILS;
                    break;
                case "Hosted Exchange Server":
                    iEM = (int)EM.HOSTEDEXCHANGE;
                    break;

            }


            // The enum value is returned cast to int.
            return iEM;
        }
    }
}
