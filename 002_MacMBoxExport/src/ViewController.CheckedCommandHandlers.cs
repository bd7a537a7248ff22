/*
 * Each of 238 numbered handlers on ViewController makes exactly one call, with no condition, into
 * one of the controller's own methods. The only arguments anywhere are the fixed ConstantsDll
 * pairs passed to ChangeColumnName. Most handlers forward to UpdateExportStatus. The rest reach
 * UpdateProgressBar, UpdateIntermediateProgressBar, IMAPAppendAlert, Connection1Alert1,
 * Connection1Alert, MainThreadCompleteProc, EnableStartBackupButton, DisableStartBackupButton and
 * OnExportCompleteInCaseOfError. No handler reads or writes a field, so every effect happens
 * inside those target methods. Because many numbers lead to the same target, the number in a
 * handler's name is the only thing that tells those handlers apart.
 */
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {

        /// <summary>
        /// None of these handlers has an access modifier, so each is private to ViewController and
        /// can be reached only from code in one of the class's partial parts, directly or through a
        /// delegate. Each takes no arguments and returns void, so any of them fits an Action.
        /// CheckedCommand1 through CheckedCommand20 all forward to UpdateExportStatus, so these
        /// twenty are interchangeable.
        /// </summary>
        void CheckedCommand1()
        {
            // UpdateExportStatus gets no argument from here. Whatever it shows cannot depend on
            // which handler called it and must come from somewhere other than this call.
            UpdateExportStatus();
        }
        void CheckedCommand2()
        {
            UpdateExportStatus();
        }
        void CheckedCommand3()
        {
            UpdateExportStatus();
        }
        void CheckedCommand4()
        {
            UpdateExportStatus();
        }
        void CheckedCommand5()
        {
            UpdateExportStatus();
        }
        void CheckedCommand6()
        {
            UpdateExportStatus();
        }
        void CheckedCommand7()
        {
            UpdateExportStatus();
        }
        void CheckedCommand8()
        {
            UpdateExportStatus();
        }
        void CheckedCommand9()
        {
            UpdateExportStatus();
        }
        void CheckedCommand10()
        {
            UpdateExportStatus();
        }
        void CheckedCommand11()
        {
            UpdateExportStatus();
        }
        void CheckedCommand12()
        {
            UpdateExportStatus();
        }
        void CheckedCommand13()
        {
            UpdateExportStatus();
        }
        void CheckedCommand14()
        {
            UpdateExportStatus();
        }
        void CheckedCommand15()
        {
            UpdateExportStatus();
        }
        void CheckedCommand16()
        {
            UpdateExportStatus();
        }
        void CheckedCommand17()
        {
            UpdateExportStatus();
        }
        void CheckedCommand18()
        {
            UpdateExportStatus();
        }
        void CheckedCommand19()
        {
            UpdateExportStatus();
        }
        void CheckedCommand20()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand21 is the first of five handlers that call IMAPAppendAlert; the others are
        /// 59, 120, 156 and 221. Each one sits between runs of UpdateExportStatus handlers, and a
        /// change to IMAPAppendAlert reaches all five at once.
        /// </summary>
        void CheckedCommand21()
        {
            IMAPAppendAlert();
        }
        void CheckedCommand22()
        {
            UpdateExportStatus();
        }
        void CheckedCommand23()
        {
            UpdateExportStatus();
        }
        void CheckedCommand24()
        {
            UpdateExportStatus();
        }
        void CheckedCommand25()
        {
            UpdateExportStatus();
        }
        void CheckedCommand26()
        {
            UpdateExportStatus();
        }
        void CheckedCommand27()
        {
            UpdateExportStatus();
        }
        void CheckedCommand28()
        {
            UpdateExportStatus();
        }
        void CheckedCommand29()
        {
            UpdateExportStatus();
        }
        void CheckedCommand30()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand31 and CheckedCommand32 both call UpdateIntermediateProgressBar with no
        /// argument. Two calls in a row through them cannot carry different progress values, and
        /// what the bar shows is whatever the method finds when it runs.
        /// </summary>
        void CheckedCommand31()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand32()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand33()
        {
            UpdateExportStatus();
        }
        void CheckedCommand34()
        {
            UpdateExportStatus();
        }
        void CheckedCommand35()
        {
            UpdateExportStatus();
        }
        void CheckedCommand36()
        {
            UpdateExportStatus();
        }
        void CheckedCommand37()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand38, 39 and 40 call UpdateProgressBar, UpdateIntermediateProgressBar,
        /// UpdateProgressBar in that order. The same three-handler pattern appears again at 91 to
        /// 93, 133 to 135 and 191 to 193. Changing the target of one of these groups leaves the
        /// other three as they were.
        /// </summary>
        void CheckedCommand38()
        {
            UpdateProgressBar();
        }
        void CheckedCommand39()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand40()
        {
            UpdateProgressBar();
        }
        /// <summary>
        /// CheckedCommand41 through CheckedCommand58 make eighteen handlers in a row that all call
        /// UpdateExportStatus.
        /// </summary>
        void CheckedCommand41()
        {
            UpdateExportStatus();
        }
        void CheckedCommand42()
        {
            UpdateExportStatus();
        }
        void CheckedCommand43()
        {
            UpdateExportStatus();
        }
        void CheckedCommand44()
        {
            UpdateExportStatus();
        }
        void CheckedCommand45()
        {
            UpdateExportStatus();
        }
        void CheckedCommand46()
        {
            UpdateExportStatus();
        }
        void CheckedCommand47()
        {
            UpdateExportStatus();
        }
        void CheckedCommand48()
        {
            UpdateExportStatus();
        }
        void CheckedCommand49()
        {
            UpdateExportStatus();
        }
        void CheckedCommand50()
        {
            UpdateExportStatus();
        }
        void CheckedCommand51()
        {
            UpdateExportStatus();
        }
        void CheckedCommand52()
        {
            UpdateExportStatus();
        }
        void CheckedCommand53()
        {
            UpdateExportStatus();
        }
        void CheckedCommand54()
        {
            UpdateExportStatus();
        }
        void CheckedCommand55()
        {
            UpdateExportStatus();
        }
        void CheckedCommand56()
        {
            UpdateExportStatus();
        }
        void CheckedCommand57()
        {
            UpdateExportStatus();
        }
        void CheckedCommand58()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand59 calls IMAPAppendAlert, the same target as 21, 120, 156 and 221.
        /// </summary>
        void CheckedCommand59()
        {
            IMAPAppendAlert();
        }
        void CheckedCommand60()
        {
            UpdateExportStatus();
        }
        void CheckedCommand61()
        {
            UpdateExportStatus();
        }
        void CheckedCommand62()
        {
            UpdateExportStatus();
        }
        void CheckedCommand63()
        {
            UpdateExportStatus();
        }
        void CheckedCommand64()
        {
            UpdateExportStatus();
        }
        void CheckedCommand65()
        {
            UpdateExportStatus();
        }
        void CheckedCommand66()
        {
            UpdateExportStatus();
        }
        void CheckedCommand67()
        {
            UpdateExportStatus();
        }
        void CheckedCommand68()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand69 through CheckedCommand75 call, in order: UpdateIntermediateProgressBar,
        /// UpdateProgressBar, MainThreadCompleteProc, EnableStartBackupButton twice,
        /// OnExportCompleteInCaseOfError and DisableStartBackupButton. CheckedCommand166 through
        /// CheckedCommand172 repeat that exact order.
        /// </summary>
        void CheckedCommand69()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand70()
        {
            UpdateProgressBar();
        }
        void CheckedCommand71()
        {
            // MainThreadCompleteProc is called directly on whichever thread runs CheckedCommand71,
            // because the handler does no dispatching. AppKit requires view work to happen on the
            // main thread, so that requirement has to be met by the caller or inside
            // MainThreadCompleteProc.
            MainThreadCompleteProc();
        }
        /// <summary>
        /// CheckedCommand72 and CheckedCommand73 each do nothing but call EnableStartBackupButton,
        /// as do 169, 170, 236 and 237. That makes six handlers with the same effect.
        /// </summary>
        void CheckedCommand72()
        {
            EnableStartBackupButton();
        }
        void CheckedCommand73()
        {
            EnableStartBackupButton();
        }
        /// <summary>
        /// OnExportCompleteInCaseOfError is called from only two handlers, this one and
        /// CheckedCommand171.
        /// </summary>
        void CheckedCommand74()
        {
            OnExportCompleteInCaseOfError();
        }
        /// <summary>
        /// DisableStartBackupButton is called from three handlers: this one, 172 and 238.
        /// </summary>
        void CheckedCommand75()
        {
            DisableStartBackupButton();
        }
        /// <summary>
        /// CheckedCommand76, 77 and 82 call Connection1Alert1. CheckedCommand84 calls
        /// Connection1Alert, which is a separate method. Swapping one name for the other changes
        /// which method runs.
        /// </summary>
        void CheckedCommand76()
        {
            Connection1Alert1();
        }
        void CheckedCommand77()
        {
            Connection1Alert1();
        }
        /// <summary>
        /// CheckedCommand78, 79 and 80 pass fixed pairs of ConstantsDll values to ChangeColumnName.
        /// Handlers 79 and 80 share THREETWO as the first argument and differ only in the second:
        /// THREETHREE or FOURONE. A renamed or changed constant affects this trio and the identical
        /// trio at 173 to 175.
        /// </summary>
        void CheckedCommand78()
        {
            ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
        }
        void CheckedCommand79()
        {
            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
        }
        void CheckedCommand80()
        {
            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
        }
        void CheckedCommand81()
        {
            UpdateExportStatus();
        }
        void CheckedCommand82()
        {
            Connection1Alert1();
        }
        void CheckedCommand83()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand84 is the only handler that calls Connection1Alert rather than
        /// Connection1Alert1.
        /// </summary>
        void CheckedCommand84()
        {
            Connection1Alert();
        }
        void CheckedCommand85()
        {
            UpdateExportStatus();
        }
        void CheckedCommand86()
        {
            UpdateExportStatus();
        }
        void CheckedCommand87()
        {
            UpdateExportStatus();
        }
        void CheckedCommand88()
        {
            UpdateExportStatus();
        }
        void CheckedCommand89()
        {
            UpdateExportStatus();
        }
        void CheckedCommand90()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand91, 92 and 93 repeat the UpdateProgressBar, UpdateIntermediateProgressBar,
        /// UpdateProgressBar order from 38 to 40.
        /// </summary>
        void CheckedCommand91()
        {
            UpdateProgressBar();
        }
        void CheckedCommand92()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand93()
        {
            UpdateProgressBar();
        }
        /// <summary>
        /// CheckedCommand94 through CheckedCommand119 make twenty-six handlers in a row, all
        /// calling UpdateExportStatus.
        /// </summary>
        void CheckedCommand94()
        {
            UpdateExportStatus();
        }
        void CheckedCommand95()
        {
            UpdateExportStatus();
        }
        void CheckedCommand96()
        {
            UpdateExportStatus();
        }
        void CheckedCommand97()
        {
            UpdateExportStatus();
        }
        void CheckedCommand98()
        {
            UpdateExportStatus();
        }
        void CheckedCommand99()
        {
            UpdateExportStatus();
        }
        void CheckedCommand100()
        {
            UpdateExportStatus();
        }
        void CheckedCommand101()
        {
            UpdateExportStatus();
        }
        void CheckedCommand102()
        {
            UpdateExportStatus();
        }
        void CheckedCommand103()
        {
            UpdateExportStatus();
        }
        void CheckedCommand104()
        {
            UpdateExportStatus();
        }
        void CheckedCommand105()
        {
            UpdateExportStatus();
        }
        void CheckedCommand106()
        {
            UpdateExportStatus();
        }
        void CheckedCommand107()
        {
            UpdateExportStatus();
        }
        void CheckedCommand108()
        {
            UpdateExportStatus();
        }
        void CheckedCommand109()
        {
            UpdateExportStatus();
        }
        void CheckedCommand110()
        {
            UpdateExportStatus();
        }
        void CheckedCommand111()
        {
            UpdateExportStatus();
        }
        void CheckedCommand112()
        {
            UpdateExportStatus();
        }
        void CheckedCommand113()
        {
            UpdateExportStatus();
        }
        void CheckedCommand114()
        {
            UpdateExportStatus();
        }
        void CheckedCommand115()
        {
            UpdateExportStatus();
        }
        void CheckedCommand116()
        {
            UpdateExportStatus();
        }
        void CheckedCommand117()
        {
            UpdateExportStatus();
        }
        void CheckedCommand118()
        {
            UpdateExportStatus();
        }
        void CheckedCommand119()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand120 calls IMAPAppendAlert in the middle of the UpdateExportStatus handlers
        /// around it.
        /// </summary>
        void CheckedCommand120()
        {
            IMAPAppendAlert();
        }
        void CheckedCommand121()
        {
            UpdateExportStatus();
        }
        void CheckedCommand122()
        {
            UpdateExportStatus();
        }
        void CheckedCommand123()
        {
            UpdateExportStatus();
        }
        void CheckedCommand124()
        {
            UpdateExportStatus();
        }
        void CheckedCommand125()
        {
            UpdateExportStatus();
        }
        void CheckedCommand126()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand127()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand128()
        {
            UpdateExportStatus();
        }
        void CheckedCommand129()
        {
            UpdateExportStatus();
        }
        void CheckedCommand130()
        {
            UpdateExportStatus();
        }
        void CheckedCommand131()
        {
            UpdateExportStatus();
        }
        void CheckedCommand132()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand133, 134 and 135 are another UpdateProgressBar,
        /// UpdateIntermediateProgressBar, UpdateProgressBar group.
        /// </summary>
        void CheckedCommand133()
        {
            UpdateProgressBar();
        }
        void CheckedCommand134()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand135()
        {
            UpdateProgressBar();
        }
        void CheckedCommand136()
        {
            UpdateExportStatus();
        }
        void CheckedCommand137()
        {
            UpdateExportStatus();
        }
        void CheckedCommand138()
        {
            UpdateExportStatus();
        }
        void CheckedCommand139()
        {
            UpdateExportStatus();
        }
        void CheckedCommand140()
        {
            UpdateExportStatus();
        }
        void CheckedCommand141()
        {
            UpdateExportStatus();
        }
        void CheckedCommand142()
        {
            UpdateExportStatus();
        }
        void CheckedCommand143()
        {
            UpdateExportStatus();
        }
        void CheckedCommand144()
        {
            UpdateExportStatus();
        }
        void CheckedCommand145()
        {
            UpdateExportStatus();
        }
        void CheckedCommand146()
        {
            UpdateExportStatus();
        }
        void CheckedCommand147()
        {
            UpdateExportStatus();
        }
        void CheckedCommand148()
        {
            UpdateExportStatus();
        }
        void CheckedCommand149()
        {
            UpdateExportStatus();
        }
        void CheckedCommand150()
        {
            UpdateExportStatus();
        }
        void CheckedCommand151()
        {
            UpdateExportStatus();
        }
        void CheckedCommand152()
        {
            UpdateExportStatus();
        }
        void CheckedCommand153()
        {
            UpdateExportStatus();
        }
        void CheckedCommand154()
        {
            UpdateExportStatus();
        }
        void CheckedCommand155()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand156 calls IMAPAppendAlert. It is followed by nine UpdateExportStatus
        /// handlers, 157 to 165, the same count that follows 21 and 59.
        /// </summary>
        void CheckedCommand156()
        {
            IMAPAppendAlert();
        }
        void CheckedCommand157()
        {
            UpdateExportStatus();
        }
        void CheckedCommand158()
        {
            UpdateExportStatus();
        }
        void CheckedCommand159()
        {
            UpdateExportStatus();
        }
        void CheckedCommand160()
        {
            UpdateExportStatus();
        }
        void CheckedCommand161()
        {
            UpdateExportStatus();
        }
        void CheckedCommand162()
        {
            UpdateExportStatus();
        }
        void CheckedCommand163()
        {
            UpdateExportStatus();
        }
        void CheckedCommand164()
        {
            UpdateExportStatus();
        }
        void CheckedCommand165()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand166 through CheckedCommand172 call the same methods in the same order as
        /// 69 to 75, including the single OnExportCompleteInCaseOfError call at 171.
        /// </summary>
        void CheckedCommand166()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand167()
        {
            UpdateProgressBar();
        }
        void CheckedCommand168()
        {
            MainThreadCompleteProc();
        }
        void CheckedCommand169()
        {
            EnableStartBackupButton();
        }
        void CheckedCommand170()
        {
            EnableStartBackupButton();
        }
        void CheckedCommand171()
        {
            OnExportCompleteInCaseOfError();
        }
        void CheckedCommand172()
        {
            DisableStartBackupButton();
        }
        /// <summary>
        /// CheckedCommand173, 174 and 175 pass the same ConstantsDll pairs to ChangeColumnName as
        /// 78, 79 and 80. Each pair appears exactly twice in this class.
        /// </summary>
        void CheckedCommand173()
        {
            ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
        }
        void CheckedCommand174()
        {
            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
        }
        void CheckedCommand175()
        {
            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
        }
        void CheckedCommand176()
        {
            UpdateExportStatus();
        }
        void CheckedCommand177()
        {
            UpdateExportStatus();
        }
        void CheckedCommand178()
        {
            UpdateExportStatus();
        }
        void CheckedCommand179()
        {
            UpdateExportStatus();
        }
        void CheckedCommand180()
        {
            UpdateExportStatus();
        }
        void CheckedCommand181()
        {
            UpdateExportStatus();
        }
        void CheckedCommand182()
        {
            UpdateExportStatus();
        }
        void CheckedCommand183()
        {
            UpdateExportStatus();
        }
        void CheckedCommand184()
        {
            UpdateExportStatus();
        }
        void CheckedCommand185()
        {
            UpdateExportStatus();
        }
        void CheckedCommand186()
        {
            UpdateExportStatus();
        }
        void CheckedCommand187()
        {
            UpdateExportStatus();
        }
        void CheckedCommand188()
        {
            UpdateExportStatus();
        }
        void CheckedCommand189()
        {
            UpdateExportStatus();
        }
        void CheckedCommand190()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand191, 192 and 193 are the fourth and last UpdateProgressBar,
        /// UpdateIntermediateProgressBar, UpdateProgressBar group.
        /// </summary>
        void CheckedCommand191()
        {
            UpdateProgressBar();
        }
        void CheckedCommand192()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand193()
        {
            UpdateProgressBar();
        }
        /// <summary>
        /// CheckedCommand194 through CheckedCommand220 make twenty-seven handlers in a row calling
        /// UpdateExportStatus, the longest unbroken run here.
        /// </summary>
        void CheckedCommand194()
        {
            UpdateExportStatus();
        }
        void CheckedCommand195()
        {
            UpdateExportStatus();
        }
        void CheckedCommand196()
        {
            UpdateExportStatus();
        }
        void CheckedCommand197()
        {
            UpdateExportStatus();
        }
        void CheckedCommand198()
        {
            UpdateExportStatus();
        }
        void CheckedCommand199()
        {
            UpdateExportStatus();
        }
        void CheckedCommand200()
        {
            UpdateExportStatus();
        }
        void CheckedCommand201()
        {
            UpdateExportStatus();
        }
        void CheckedCommand202()
        {
            UpdateExportStatus();
        }
        void CheckedCommand203()
        {
            UpdateExportStatus();
        }
        void CheckedCommand204()
        {
            UpdateExportStatus();
        }
        void CheckedCommand205()
        {
            UpdateExportStatus();
        }
        void CheckedCommand206()
        {
            UpdateExportStatus();
        }
        void CheckedCommand207()
        {
            UpdateExportStatus();
        }
        void CheckedCommand208()
        {
            UpdateExportStatus();
        }
        void CheckedCommand209()
        {
            UpdateExportStatus();
        }
        void CheckedCommand210()
        {
            UpdateExportStatus();
        }
        void CheckedCommand211()
        {
            UpdateExportStatus();
        }
        void CheckedCommand212()
        {
            UpdateExportStatus();
        }
        void CheckedCommand213()
        {
            UpdateExportStatus();
        }
        void CheckedCommand214()
        {
            UpdateExportStatus();
        }
        void CheckedCommand215()
        {
            UpdateExportStatus();
        }
        void CheckedCommand216()
        {
            UpdateExportStatus();
        }
        void CheckedCommand217()
        {
            UpdateExportStatus();
        }
        void CheckedCommand218()
        {
            UpdateExportStatus();
        }
        void CheckedCommand219()
        {
            UpdateExportStatus();
        }
        void CheckedCommand220()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand221 is the last of the five IMAPAppendAlert handlers.
        /// </summary>
        void CheckedCommand221()
        {
            IMAPAppendAlert();
        }
        void CheckedCommand222()
        {
            UpdateExportStatus();
        }
        void CheckedCommand223()
        {
            UpdateExportStatus();
        }
        void CheckedCommand224()
        {
            UpdateExportStatus();
        }
        void CheckedCommand225()
        {
            UpdateExportStatus();
        }
        void CheckedCommand226()
        {
            UpdateExportStatus();
        }
        void CheckedCommand227()
        {
            UpdateExportStatus();
        }
        void CheckedCommand228()
        {
            UpdateExportStatus();
        }
        void CheckedCommand229()
        {
            UpdateExportStatus();
        }
        void CheckedCommand230()
        {
            UpdateExportStatus();
        }
        void CheckedCommand231()
        {
            UpdateExportStatus();
        }
        /// <summary>
        /// CheckedCommand232 through CheckedCommand238 call, in order:
        /// UpdateIntermediateProgressBar twice, UpdateProgressBar, MainThreadCompleteProc,
        /// EnableStartBackupButton twice and DisableStartBackupButton. Unlike the runs at 69 to 75
        /// and 166 to 172, this one makes no OnExportCompleteInCaseOfError call.
        /// </summary>
        void CheckedCommand232()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand233()
        {
            UpdateIntermediateProgressBar();
        }
        void CheckedCommand234()
        {
            UpdateProgressBar();
        }
        /// <summary>
        /// As with 71 and 168, MainThreadCompleteProc runs on whatever thread invokes
        /// CheckedCommand235.
        /// </summary>
        void CheckedCommand235()
        {
            MainThreadCompleteProc();
        }
        void CheckedCommand236()
        {
            EnableStartBackupButton();
        }
        void CheckedCommand237()
        {
            EnableStartBackupButton();
        }
        /// <summary>
        /// CheckedCommand238 is the last handler and the third to call DisableStartBackupButton.
        /// </summary>
        void CheckedCommand238()
        {
            DisableStartBackupButton();
        }
    }
}
