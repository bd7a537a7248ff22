/*
 * Checks whether a given name appears inside any entry of one of five class-level lists (body,
 * from, to, cc, bcc), with one method per list. Each method scans its list with a substring test
 * and returns true at the first entry that contains the name. Any exception is written to the
 * error log and reported as false. Callers therefore see a failure the same way as no match.
 */
using System;
using System.Collections.Generic;

namespace MacMBoxExport
{
    public partial class AttachmentExporter
    {
        #region Search List Methods

        /// <summary>
        /// The flag starts at true and either failing test clears it, so the result is true only
        /// for a non-empty list that holds a matching entry. For example, the entry
        /// "docs/report.pdf" matches the name "report.pdf".
        /// </summary>
        public bool FindFileInBodyFList(string strName)
        {
            try
            {
                bool boolVar = true;


                if (BodyListF.Count == 0) boolVar = false;

                // Find stops at the first entry for which the predicate holds and returns null
                // when none does.
                if (BodyListF.Find(x => x.Contains(strName)) == null) boolVar = false;


                return boolVar;

            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Method Error Exception: {0}", ex);
                // The method name is read through reflection, so the log line says which search
                // failed.
                bool boolCompleted = LogDll.WriteErrorLog("Error Exception In Method <" + System.Reflection.MethodBase.GetCurrentMethod().Name + ">" + strMessage + "<//Log>");
                                              return false;
            }
        }

        /// <summary>
        /// This is the same test as the body search, applied to the from list.
        /// </summary>
        public bool FindFileInFromFList(string strName)
        {
            try
            {
                bool boolVar = true;


                if (FromListF.Count == 0) boolVar = false;
   
                    if (FromListF.Find(x => x.Contains(strName)) == null) boolVar = false;


                return boolVar;

            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Method Error Exception: {0}", ex);
                bool boolCompleted = LogDll.WriteErrorLog("Error Exception In Method <" + System.Reflection.MethodBase.GetCurrentMethod().Name + ">" + strMessage + "<//Log>");
                                              return false;
            }
        }





        /// <summary>
        /// This is the same test, applied to the to list.
        /// </summary>
        public bool FindFileInToFList(string strName)
        {
            try
            {
                bool boolVar = true;


                if (ToListF.Count == 0) boolVar = false;

                if (ToListF.Find(x => x.Contains(strName)) == null) boolVar = false;


                return boolVar;

            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Method Error Exception: {0}", ex);
                bool boolCompleted = LogDll.WriteErrorLog("Error Exception In Method <" + System.Reflection.MethodBase.GetCurrentMethod().Name + ">" + strMessage + "<//Log>");
                                              return false;
            }
        }




        /// <summary>
        /// This is the same test, applied to the cc list.
        /// </summary>
        public bool FindFileInCcFList(string strName)
        {
            try
            {
                bool boolVar = true;


                if (CcListF.Count == 0) boolVar = false;

                if (CcListF.Find(x => x.Contains(strName)) == null) boolVar = false;


                return boolVar;

            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Method Error Exception: {0}", ex);
                bool boolCompleted = LogDll.WriteErrorLog("Error Exception In Method <" + System.Reflection.MethodBase.GetCurrentMethod().Name + ">" + strMessage + "<//Log>");
                                              return false;
            }
        }


        /// <summary>
        /// This is the same test, applied to the bcc list.
        /// </summary>
        public bool FindFileInBccFList(string strName)
        {
            try
            {
                bool boolVar = true;


                if (BccListF.Count == 0) boolVar = false;

                if (BccListF.Find(x => x.Contains(strName)) == null) boolVar = false;


                return boolVar;

            }
            catch (Exception ex)
            {
                string strMessage = string.Format("Method Error Exception: {0}", ex);
                bool boolCompleted = LogDll.WriteErrorLog("Error Exception In Method <" + System.Reflection.MethodBase.GetCurrentMethod().Name + ">" + strMessage + "<//Log>");
                                             // An exception inside the predicate also ends here
                                             // and comes back as false.
                                             return false;
            }
        }





        #endregion
    }
}
