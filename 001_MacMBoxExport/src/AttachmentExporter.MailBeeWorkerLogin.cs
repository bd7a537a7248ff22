/*
 * Logs a source mailbox in over IMAP with the MailBee library. It tries a chain of hosts, chosen
 * by the selectedSource key, until one Connect and Login pair succeeds. Every branch first tries
 * the host and port the caller supplied. While the local flag says the previous attempt failed, it
 * then moves on to its fallbacks: fixed hosts, the supplied host with a suffix removed, or the
 * domain taken from the email address. Success leaves the logged-in Imap object in the caller's
 * ref variable, sets the class field sourceLoginFlag to true and returns 1; when every attempt
 * fails it sets sourceLoginFlag to false and returns 2.
 */
using System;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {

        /// <summary>
        /// Returns 1 when some attempt connects and logs in, and 2 otherwise; no other value is
        /// returned. The port string is parsed once and the same port is used for every attempt, so
        /// only the host changes between tries. objMailBeeL is passed by ref so the caller keeps
        /// the open session on success. On failure it holds whatever Imap instance the last attempt
        /// used, which may be disconnected or never connected. selectedSource is compared with ==,
        /// which is ordinal and case-sensitive, so a key that differs only in case, is empty, or is
        /// null falls to the final generic branch.
        /// </summary>
        public int Tab1NextThread_LoginForLib2(ref MailBee.ImapMail.Imap objMailBeeL, string Tab1SourceEmail, string Tab1SourcePass, string Tab1SourceHost, string Tab1SourcePort, string selectedSource)
        {

            // This try handles failures that the per-attempt try blocks do not cover. Chief among
            // them is int.Parse rejecting the port string, but it also catches anything thrown
            // from inside an inner catch block, such as the logging call. Either way the method
            // returns 2 instead of throwing to the caller.
            try
            {

                // int.Parse on the next line either overwrites this value or throws to the outer
                // catch. For example, "143" gives 143, while "abc", "" or a number beyond the int
                // range returns 2 before any connection attempt.
                int portIMAP = 993;
                portIMAP = int.Parse(Tab1SourcePort);
                // flag is true when the previous attempt in the current branch failed, whether
                // Connect returned false, Login returned false, or an exception was caught. Each
                // fallback block runs only while flag is true, and most of them reset it to false
                // before trying.
                bool flag = false;

                // This first provider branch makes up to three attempts on the parsed port: the
                // supplied host, then two fixed hosts. Credentials are the same for all three.
                if (selectedSource == "ss_gmx_com_Imap")
                {


                    try
                    {
                        // The Imap instance is created only here in this branch, and both
                        // fallbacks below reuse it. That reuse is why a rejected login disconnects
                        // before flag is set, so the same object can connect again.
                        objMailBeeL = new MailBee.ImapMail.Imap();

                        //Connection to server
                        if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                        {
                            //Login to mail
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {


                                // sourceLoginFlag is a field of the class, not a local. Every
                                // success path sets it to true just before returning 1, and the
                                // shared fall-through near the end sets it to false.
                                sourceLoginFlag = true;
                                return 1;



                            }
                            else
                            {
                                // Connect succeeded but the server refused the login. The open
                                // connection is closed here so the next fallback can call Connect
                                // on this same object.
                                objMailBeeL.Disconnect();
                                flag = true;
                            }
                        }
                        else
                        {
                            // Connect returned false, so no connection is open. Nothing needs
                            // closing before the fallback runs.
                            flag = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Formatting with {0} calls the exception's ToString, so the log entry
                        // carries the exception type, message and stack trace. After logging, the
                        // attempt counts as failed and the next fallback still runs.
                        string error = String.Format("{0}", ex);
                        MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_gmx_com_Imap" +
                                                error + "\r\n---------------------------------------" + "\r\n");

                        flag = true;//Check IMAP
                    }


                    // Second attempt in this branch, against a fixed host on the same port with
                    // the same credentials.
                    if (flag)
                    {

                        try
                        {
                            // flag is reset first so that only a failure of this attempt lets the
                            // next block run; an earlier failure no longer counts.
                            flag = false;
                            if (objMailBeeL.Connect("imap.gmx.com", portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_gmx_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }



                    // Last fixed host for this branch. If it fails too, control leaves the branch
                    // with flag still true and reaches the shared failure return at the end.
                    if (flag)
                    {


                        try
                        {
                            flag = false;
                            if (objMailBeeL.Connect("mail.gmx.com", portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {

                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_gmx_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }



                }
                else if (selectedSource == "ss_gmx_de_Imap")
                {

                    // Second provider branch, with the same three-step shape as the first: the
                    // supplied host, then two fixed hosts for this provider. A new Imap instance
                    // is created for the first attempt and reused by both fallbacks.
                    try
                    {
                        objMailBeeL = new MailBee.ImapMail.Imap();

                        //Connection to server
                        if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                        {
                            //Login to mail
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {


                                sourceLoginFlag = true;
                                return 1;



                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                flag = true;
                            }
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = String.Format("{0}", ex);
                        MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_gmx_de_Imap" +
                                                error + "\r\n---------------------------------------" + "\r\n");

                        flag = true;//Check IMAP
                    }


                    // First fallback for this branch; it runs only if the supplied host failed in
                    // any of the three ways.
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            if (objMailBeeL.Connect("imap.gmx.de", portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_gmx_de_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }



                    // Final fixed host for this branch; a failure here falls through to return 2.
                    if (flag)
                    {


                        try
                        {
                            flag = false;
                            if (objMailBeeL.Connect("mail.gmx.de", portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {

                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_gmx_de_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }
                }
                else if (selectedSource == "Mail_mail_com_Imap")
                {

                    // This branch has three steps: the supplied host, then the supplied host with
                    // a suffix removed, then the domain part of the email address. All three share
                    // one Imap instance.
                    try
                    {
                        objMailBeeL = new MailBee.ImapMail.Imap();

                        //Connection to server
                        if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                        {
                            //Login to mail
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {


                                sourceLoginFlag = true;
                                return 1;



                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                flag = true;
                            }
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = String.Format("{0}", ex);
                        MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_com_Imap" +
                                                error + "\r\n---------------------------------------" + "\r\n");

                        flag = true;//Check IMAP
                    }


                    // Second step: only runs when the attempt against the supplied host failed.
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            string DomainName = Tab1SourceHost;
                            // Replace removes every occurrence of that literal, not only a
                            // trailing one, so a host made of one label plus the suffix is reduced
                            // to the bare label. A host that does not contain the literal is left
                            // unchanged, and this attempt then repeats the first one against the
                            // same host.
                            DomainName = DomainName.Replace(".mail.com", "");
                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }



                    // Third step: connect to the domain named in the email address instead of any
                    // host derived from the supplied one.
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            string DomainName = Tab1SourceHost;
                            // For an address with an "@", DomainName becomes everything after the
                            // first one. With no "@", IndexOf returns -1, DomainName keeps the
                            // supplied host, and this attempt repeats the first. A null email
                            // throws here, inside the try, so it is logged and counted as a failed
                            // attempt.
                            int index = Tab1SourceEmail.IndexOf("@");
                            if (index >= 0)
                            {
                                DomainName = Tab1SourceEmail.Substring(index + 1);
                            }


                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }


                }
                else if (selectedSource == "Mail_2_mail_com_Imap")
                {

                    // This branch makes up to four attempts, in this order: the supplied host, a
                    // fixed host, the supplied host with the suffix removed, then the email
                    // domain.
                    try
                    {
                        objMailBeeL = new MailBee.ImapMail.Imap();

                        //Connection to server
                        if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                        {
                            //Login to mail
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {


                                sourceLoginFlag = true;
                                return 1;



                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                flag = true;
                            }
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = String.Format("{0}", ex);
                        MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_2_com_Imap" +
                                                error + "\r\n---------------------------------------" + "\r\n");

                        flag = true;//Check IMAP
                    }


                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            // The fixed host is tried before either derived host, so it is the
                            // first fallback when the supplied host fails.
                            if (objMailBeeL.Connect("imap.mail.com", portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {
                                    // Here flag is set before Disconnect rather than after. If
                                    // Disconnect throws, the catch below sets flag to true anyway,
                                    // so the next step runs in either order.
                                    flag = true;
                                    objMailBeeL.Disconnect();

                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_2_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }



                    // Third attempt: the supplied host with the suffix literal removed, using the
                    // same Replace rule as in the branch above.
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            string DomainName = Tab1SourceHost;
                            DomainName = DomainName.Replace(".mail.com", "");
                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_2_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }


                    // Fourth and last attempt: the domain part of the email address. If the
                    // address has no "@", the supplied host is used again.
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            string DomainName = Tab1SourceHost;
                            int index = Tab1SourceEmail.IndexOf("@");
                            if (index >= 0)
                            {
                                DomainName = Tab1SourceEmail.Substring(index + 1);
                            }


                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_2_com_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }


                }
                else if (selectedSource == "Mail_3_com_Imap" ||
                         selectedSource == "Mail_4_com_Imap" ||
                         selectedSource == "Mail_a_com_Imap" ||
                         selectedSource == "Mail_b_com_Imap" ||
                         selectedSource == "Mail_c_com_Imap" ||
                         selectedSource == "Mail_d_com_Imap" ||
                         selectedSource == "Mail_e_com_Imap" ||
                         selectedSource == "Mail_f_com_Imap" ||
                         selectedSource == "Mail_h_com_Imap" ||
                         selectedSource == "Mail_i_com_Imap" ||
                         selectedSource == "Mail_k_com_Imap" ||
                         selectedSource == "Mail_l_com_Imap" ||
                         selectedSource == "Mail_m_com_Imap" ||
                         selectedSource == "Mail_n_com_Imap" ||
                         selectedSource == "Mail_o_com_Imap" ||
                         selectedSource == "Mail_p_com_Imap" ||
                         selectedSource == "Mail_q_com_Imap" ||
                         selectedSource == "Mail_r_com_Imap" ||
                         selectedSource == "Mail_s_com_Imap" ||
                         selectedSource == "Mail_t_com_Imap" ||
                         selectedSource == "Mail_u_com_Imap" ||
                         selectedSource == "Mail_w_com_Imap" ||
                         selectedSource == "Mail_x_com_Imap" ||
                         selectedSource == "Mail_y_com_Imap" ||
                         selectedSource == "Mail_z_com_Imap")
                {

                    // This branch serves every key in the list above and makes up to four
                    // attempts. It tries the supplied host, then the suffix-stripped host on two
                    // consecutive steps, then the email domain.
                    try
                    {
                        objMailBeeL = new MailBee.ImapMail.Imap();

                        //Connection to server
                        if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                        {
                            //Login to mail
                            if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                            {


                                sourceLoginFlag = true;
                                return 1;



                            }
                            else
                            {
                                objMailBeeL.Disconnect();
                                flag = true;
                            }
                        }
                        else
                        {
                            flag = true;
                        }
                    }
                    catch (Exception ex)
                    {
                        string error = String.Format("{0}", ex);
                        MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_Imap" +
                                                error + "\r\n---------------------------------------" + "\r\n");

                        flag = true;//Check IMAP
                    }


                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            // Same derivation as in the other branches: every occurrence of the
                            // suffix literal is removed from the supplied host before connecting.
                            string DomainName = Tab1SourceHost;
                            DomainName = DomainName.Replace(".mail.com", "");
                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {
                                    // flag is set before Disconnect, so a Disconnect that throws
                                    // still leads to the next attempt through the catch below.
                                    flag = true;
                                    objMailBeeL.Disconnect();

                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }



                    // This step connects to the same stripped host as the step just before it. It
                    // only runs when that step failed.
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            string DomainName = Tab1SourceHost;
                            DomainName = DomainName.Replace(".mail.com", "");
                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }


                    // Final attempt for this group: the text after the first "@" of the email
                    // address, or the supplied host when there is no "@".
                    if (flag)
                    {

                        try
                        {
                            flag = false;
                            string DomainName = Tab1SourceHost;
                            int index = Tab1SourceEmail.IndexOf("@");
                            if (index >= 0)
                            {
                                DomainName = Tab1SourceEmail.Substring(index + 1);
                            }


                            if (objMailBeeL.Connect(DomainName, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {

                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }
                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_mail_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP 
                        }
                    }


                }
                else
                {
                    // Every key in this list gets two attempts against the supplied host, each on
                    // a new Imap instance. No fixed or derived hosts are tried for these keys.
                    if (selectedSource == "ss_web_de_Imap" ||
                        selectedSource == "ss_web_Imap" ||
                        selectedSource == "ss_ukr_net_Imap" ||
                        selectedSource == "ss_freemail_hu_Imap" ||
                        selectedSource == "ss_firemail_de_Imap" ||
                        selectedSource == "ss_icqmail_Imap" ||
                        selectedSource == "ss_inbox_com_Imap" ||
                        selectedSource == "ss_posteo_Imap")
                    {
                        try
                        {

                            // A new instance is created for this attempt and is visible to the
                            // caller through the ref parameter from this point on.
                            objMailBeeL = new MailBee.ImapMail.Imap();

                            //Connection to server
                            if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {
                                    objMailBeeL.Disconnect();
                                    flag = true;
                                }


                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR -->" + " ss_web_de_Imap"+
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP
                        }

                        // Retry on the same host and port with a fresh instance. flag is not read
                        // again after this block, so a failed retry simply falls through to the
                        // return of 2.
                        if (flag)
                        {
                            try
                            {

                                // The instance from the first attempt is replaced rather than
                                // reused. After this line the caller sees this new object whatever
                                // the retry's outcome.
                                objMailBeeL = new MailBee.ImapMail.Imap();

                                //Connection to server
                                if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                                {
                                    //Login to mail
                                    if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                    {

                                        sourceLoginFlag = true;
                                        return 1;



                                    }
                                    else
                                    {

                                        objMailBeeL.Disconnect();
                                        flag = true;
                                    }


                                }
                                else
                                {
                                    flag = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                string error = String.Format("{0}", ex);
                                MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> ss_web_Imap"+
                                                        error + "\r\n---------------------------------------" + "\r\n");

                                flag = true;//Check IMAP 
                            }
                        }


                    }
                    else
                    {
                        // Every other key, including an empty or null selectedSource, lands here.
                        // The steps are the supplied host, a retry on a fresh instance, and a host
                        // built from the email domain that runs only when the retry throws.
                        try
                        {
                            objMailBeeL = new MailBee.ImapMail.Imap();

                            //Connection to server
                            if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                            {
                                //Login to mail
                                if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                {


                                    sourceLoginFlag = true;
                                    return 1;



                                }
                                else
                                {
                                    // flag is set before Disconnect, so a Disconnect that throws
                                    // still sets flag through the catch below.
                                    flag = true;

                                    objMailBeeL.Disconnect();

                                }


                            }
                            else
                            {
                                flag = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            string error = String.Format("{0}", ex);
                            MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> other_Imap" +
                                                    error + "\r\n---------------------------------------" + "\r\n");

                            flag = true;//Check IMAP
                        }

                        // Second attempt for unlisted keys: the same supplied host and port again,
                        // on a new Imap instance.
                        if (flag)
                        {
                            try
                            {
                                // Reset before trying so that only this attempt's own result sets
                                // flag again.
                                flag = false;


                                objMailBeeL = new MailBee.ImapMail.Imap();

                                //Connection to server
                                if (objMailBeeL.Connect(Tab1SourceHost, portIMAP))
                                {
                                    //Login to mail
                                    if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                    {

                                        sourceLoginFlag = true;
                                        return 1;



                                    }
                                    else
                                    {

                                        objMailBeeL.Disconnect();
                                        flag = true;
                                    }


                                }
                                else
                                {
                                    flag = true;
                                }
                            }
                            catch (Exception ex)
                            {
                                string error = String.Format("{0}", ex);
                                MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> other_Imap_another_port"+
                                                        error + "\r\n---------------------------------------" + "\r\n");

                                // The third attempt sits inside this catch block. It therefore
                                // runs only when the retry threw; a retry whose Connect or Login
                                // merely returned false ends at the shared return of 2.
                                flag = true;//Check IMAP 

                                //To check on IMAP with another server
                                try
                                {

                                    // Disconnect is called on the instance from the failed retry
                                    // before a new instance replaces it. If that call, the host
                                    // derivation or the new attempt throws, the empty catch below
                                    // drops the error unlogged and the method goes on to return 2.
                                    objMailBeeL.Disconnect();
                                    flag = false;
                                    // The host is "imap." followed by the text after the first "@"
                                    // of the email address. With no "@", IndexOf gives -1 and
                                    // Substring(0) returns the whole email string, so the prefix
                                    // is joined to the full address.
                                    string DomainName = "imap." + Tab1SourceEmail.Substring(Tab1SourceEmail.IndexOf("@") + 1);

                                    // The third attempt uses its own new instance, which then
                                    // becomes the object handed back through the ref parameter.
                                    objMailBeeL = new MailBee.ImapMail.Imap();

                                    //Connection to server
                                    if (objMailBeeL.Connect(DomainName, portIMAP))
                                    {
                                        //Login to mail
                                        if (objMailBeeL.Login(Tab1SourceEmail, Tab1SourcePass) == true)
                                        {

                                            sourceLoginFlag = true;
                                            return 1;



                                        }
                                        else
                                        {

                                            objMailBeeL.Disconnect();
                                            flag = true;
                                        }


                                    }
                                    else
                                    {
                                        flag = true;
                                    }
                                }
                                catch (Exception)
                                {

                                }
                            }
                        }
                    }
                }

                // Reached only when every attempt in the chosen branch failed without returning.
                // Clearing the field means a true value left by an earlier call does not remain
                // after this failure.
                sourceLoginFlag = false;
                return 2;

            }
            catch (Exception ex)
            {
                // Unlike the fall-through above, this path does not touch sourceLoginFlag, so it
                // keeps whatever value it had before the call. The log label names the method, not
                // a provider branch.
                string error = String.Format("{0}", ex);
                MacMBoxExport.LogDll.WriteErrorLog("\r\n ERROR --> Tab1NextThread_LoginForLib2" +
                                        error + "\r\n---------------------------------------" + "\r\n");

                // Same result code as an ordinary login failure, so callers cannot tell a bad port
                // string from rejected credentials by the return value alone.
                return 2;
            }
        }



    }
}
