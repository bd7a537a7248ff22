/*
 * Gives ViewController a long run of parameterless, void-returning private methods. Each body is a
 * single call to one other ViewController member, either with no arguments or, for
 * ChangeColumnName, with a fixed pair of ConstantsDll values. Because each one matches the shape
 * of System.Action, any of them can be passed as a method group wherever such a delegate is
 * expected, and the forwarded call runs synchronously on whatever thread invokes it. Most forward
 * to UpdateExportStatus; the rest go to the progress-bar updates, the start-button enable and
 * disable calls, the completion and error handlers, the alerts or ChangeColumnName. None reads or
 * writes a field, so none keeps state between calls, and when they run is left to their callers.
 */
using Foundation;
using AppKit;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Fixes both arguments at compile time so the call needs no parameters; TWOSIXONE is
        /// passed first and TWOSEVENONE second. The same pair, in the same order, is used again by
        /// xv and abq, so changing the constants here changes only what this one method sends.
        /// </summary>
        private void xb() {
            ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
        }
        /// <summary>
        /// Identical in body to every other UpdateExportStatus wrapper. Each is still its own
        /// method, so retargeting this one alters only the callers that use the name xc and leaves
        /// the rest untouched.
        /// </summary>
        private void xc() {
            UpdateExportStatus();
        }
        private void xd() {
            UpdateExportStatus();
        }
        private void xe() {
            UpdateExportStatus();
        }
        private void xf() {
            UpdateExportStatus();
        }
        private void xg() {
            UpdateExportStatus();
        }
        private void xh() {
            UpdateExportStatus();
        }
        private void xi() {
            UpdateExportStatus();
        }
        private void xj() {
            UpdateExportStatus();
        }
        private void xk() {
            UpdateExportStatus();
        }
        private void xl() {
            UpdateExportStatus();
        }
        /// <summary>
        /// Calls UpdateIntermediateProgressBar, a different member from UpdateProgressBar. Wrappers
        /// such as xm, xn, yj and zv use the intermediate one, while xo, yi and yk use the other,
        /// so swapping a name between the two groups changes which update runs.
        /// </summary>
        private void xm() {
            UpdateIntermediateProgressBar();
        }
        private void xn() {
            UpdateIntermediateProgressBar();
        }
        /// <summary>
        /// Retargeting xo to the intermediate variant would change what every holder of this method
        /// group triggers, since the method carries no state that could tell its callers apart.
        /// </summary>
        private void xo() {
            UpdateProgressBar();
        }
        /// <summary>
        /// MainThreadCompleteProc is reached from exactly three wrappers here: xp, abl and aek.
        /// Editing one of them changes only the path through that name.
        /// </summary>
        private void xp() {
            MainThreadCompleteProc();
        }
        /// <summary>
        /// xq and xr are two separate wrappers around the same EnableStartBackupButton call. The
        /// same pairing recurs as abm/abn and as ael/aem.
        /// </summary>
        private void xq() {
            EnableStartBackupButton();
        }
        private void xr() {
            EnableStartBackupButton();
        }
        /// <summary>
        /// xs is the only wrapper in this set that reaches OnExportCompleteInCaseOfError.
        /// </summary>
        private void xs() {
            OnExportCompleteInCaseOfError();
        }
        /// <summary>
        /// Connection1Alert1 and Connection1Alert are different members despite the similar names.
        /// xt, xz, abo and abs call the first, while yb, abu and aeo call the second, so mixing the
        /// names up retargets the alert.
        /// </summary>
        private void xt() {
            Connection1Alert1();
        }
        /// <summary>
        /// DisableStartBackupButton is reached only from xu and abp.
        /// </summary>
        private void xu() {
            DisableStartBackupButton();
        }
        /// <summary>
        /// Passes the same constant pair as xb, in the same order. The two are interchangeable as
        /// delegates, yet each name stands on its own, so editing one leaves the other unchanged.
        /// </summary>
        private void xv() {
            ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
        }
        /// <summary>
        /// THREETWO is the first argument here and in xx, but the second argument differs:
        /// THREETHREE here and FOURONE there. xw and xx therefore call the same member with
        /// different input and are not interchangeable.
        /// </summary>
        private void xw() {
            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
        }
        private void xx() {
            ChangeColumnName(ConstantsDll.THREETWO, ConstantsDll.FOURONE);
        }
        private void xy() {
            UpdateExportStatus();
        }
        private void xz() {
            Connection1Alert1();
        }
        private void ya() {
            UpdateExportStatus();
        }
        private void yb() {
            Connection1Alert();
        }
        private void yc() {
            UpdateExportStatus();
        }
        private void yd() {
            UpdateExportStatus();
        }
        private void ye() {
            UpdateExportStatus();
        }
        private void yf() {
            UpdateExportStatus();
        }
        private void yg() {
            UpdateExportStatus();
        }
        private void yh() {
            UpdateExportStatus();
        }
        /// <summary>
        /// yi, yj and yk form the run UpdateProgressBar, UpdateIntermediateProgressBar,
        /// UpdateProgressBar. The same three-call pattern appears again as aac/aad/aae, ada/adb/adc
        /// and aev/aew/aex.
        /// </summary>
        private void yi() {
            UpdateProgressBar();
        }
        private void yj() {
            UpdateIntermediateProgressBar();
        }
        private void yk() {
            UpdateProgressBar();
        }
        /// <summary>
        /// Every wrapper from yl through zk forwards to UpdateExportStatus. They differ only in
        /// name, so a caller holding any one of them makes the same call.
        /// </summary>
        private void yl() {
            UpdateExportStatus();
        }
        private void ym() {
            UpdateExportStatus();
        }
        private void yn() {
            UpdateExportStatus();
        }
        private void yo() {
            UpdateExportStatus();
        }
        private void yp() {
            UpdateExportStatus();
        }
        private void yq() {
            UpdateExportStatus();
        }
        private void yr() {
            UpdateExportStatus();
        }
        private void ys() {
            UpdateExportStatus();
        }
        private void yt() {
            UpdateExportStatus();
        }
        private void yu() {
            UpdateExportStatus();
        }
        private void yv() {
            UpdateExportStatus();
        }
        private void yw() {
            UpdateExportStatus();
        }
        private void yx() {
            UpdateExportStatus();
        }
        private void yy() {
            UpdateExportStatus();
        }
        private void yz() {
            UpdateExportStatus();
        }
        private void za() {
            UpdateExportStatus();
        }
        private void zb() {
            UpdateExportStatus();
        }
        private void zc() {
            UpdateExportStatus();
        }
        private void zd() {
            UpdateExportStatus();
        }
        private void ze() {
            UpdateExportStatus();
        }
        private void zf() {
            UpdateExportStatus();
        }
        private void zg() {
            UpdateExportStatus();
        }
        private void zh() {
            UpdateExportStatus();
        }
        private void zi() {
            UpdateExportStatus();
        }
        private void zj() {
            UpdateExportStatus();
        }
        private void zk() {
            UpdateExportStatus();
        }
        /// <summary>
        /// IMAPAppendAlert is reached from five wrappers: zl, aaz, acj, ady and afs. Each sits
        /// inside a longer run of UpdateExportStatus wrappers.
        /// </summary>
        private void zl() {
            IMAPAppendAlert();
        }
        private void zm() {
            UpdateExportStatus();
        }
        private void zn() {
            UpdateExportStatus();
        }
        private void zo() {
            UpdateExportStatus();
        }
        private void zp() {
            UpdateExportStatus();
        }
        private void zq() {
            UpdateExportStatus();
        }
        private void zr() {
            UpdateExportStatus();
        }
        private void zs() {
            UpdateExportStatus();
        }
        private void zt() {
            UpdateExportStatus();
        }
        private void zu() {
            UpdateExportStatus();
        }
        /// <summary>
        /// zv and zw are consecutive wrappers for UpdateIntermediateProgressBar, as are xm/xn
        /// earlier and act/acu later.
        /// </summary>
        private void zv() {
            UpdateIntermediateProgressBar();
        }
        private void zw() {
            UpdateIntermediateProgressBar();
        }
        private void zx() {
            UpdateExportStatus();
        }
        private void zy() {
            UpdateExportStatus();
        }
        private void zz() {
            UpdateExportStatus();
        }
        private void aaa() {
            UpdateExportStatus();
        }
        private void aab() {
            UpdateExportStatus();
        }
        private void aac() {
            UpdateProgressBar();
        }
        private void aad() {
            UpdateIntermediateProgressBar();
        }
        private void aae() {
            UpdateProgressBar();
        }
        /// <summary>
        /// aaf through aay all forward to UpdateExportStatus. The run ends just before aaz, which
        /// goes to IMAPAppendAlert instead.
        /// </summary>
        private void aaf() {
            UpdateExportStatus();
        }
        private void aag() {
            UpdateExportStatus();
        }
        private void aah() {
            UpdateExportStatus();
        }
        private void aai() {
            UpdateExportStatus();
        }
        private void aaj() {
            UpdateExportStatus();
        }
        private void aak() {
            UpdateExportStatus();
        }
        private void aal() {
            UpdateExportStatus();
        }
        private void aam() {
            UpdateExportStatus();
        }
        private void aan() {
            UpdateExportStatus();
        }
        private void aao() {
            UpdateExportStatus();
        }
        private void aap() {
            UpdateExportStatus();
        }
        private void aaq() {
            UpdateExportStatus();
        }
        private void aar() {
            UpdateExportStatus();
        }
        private void aas() {
            UpdateExportStatus();
        }
        private void aat() {
            UpdateExportStatus();
        }
        private void aau() {
            UpdateExportStatus();
        }
        private void aav() {
            UpdateExportStatus();
        }
        private void aaw() {
            UpdateExportStatus();
        }
        private void aax() {
            UpdateExportStatus();
        }
        private void aay() {
            UpdateExportStatus();
        }
        private void aaz() {
            IMAPAppendAlert();
        }
        private void aba() {
            UpdateExportStatus();
        }
        private void abb() {
            UpdateExportStatus();
        }
        private void abc() {
            UpdateExportStatus();
        }
        private void abd() {
            UpdateExportStatus();
        }
        private void abe() {
            UpdateExportStatus();
        }
        private void abf() {
            UpdateExportStatus();
        }
        private void abg() {
            UpdateExportStatus();
        }
        private void abh() {
            UpdateExportStatus();
        }
        private void abi() {
            UpdateExportStatus();
        }
        /// <summary>
        /// From abj through abq the targets follow the same order as xn through xv. The one
        /// difference is that no OnExportCompleteInCaseOfError step sits between the second
        /// EnableStartBackupButton call and Connection1Alert1.
        /// </summary>
        private void abj() {
            UpdateIntermediateProgressBar();
        }
        private void abk() {
            UpdateProgressBar();
        }
        private void abl() {
            MainThreadCompleteProc();
        }
        private void abm() {
            EnableStartBackupButton();
        }
        private void abn() {
            EnableStartBackupButton();
        }
        private void abo() {
            Connection1Alert1();
        }
        private void abp() {
            DisableStartBackupButton();
        }
        /// <summary>
        /// This is the third wrapper passing TWOSIXONE and TWOSEVENONE. THREETWO is passed only by
        /// xw and xx.
        /// </summary>
        private void abq() {
            ChangeColumnName(ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
        }
        private void abr() {
            UpdateExportStatus();
        }
        private void abs() {
            Connection1Alert1();
        }
        private void abt() {
            UpdateExportStatus();
        }
        /// <summary>
        /// abu forwards to Connection1Alert, not Connection1Alert1. It sits two methods after abs,
        /// which calls the other alert.
        /// </summary>
        private void abu() {
            Connection1Alert();
        }
        private void abv() {
            UpdateExportStatus();
        }
        private void abw() {
            UpdateExportStatus();
        }
        private void abx() {
            UpdateExportStatus();
        }
        private void aby() {
            UpdateExportStatus();
        }
        private void abz() {
            UpdateExportStatus();
        }
        private void aca() {
            UpdateExportStatus();
        }
        private void acb() {
            UpdateExportStatus();
        }
        private void acc() {
            UpdateExportStatus();
        }
        private void acd() {
            UpdateExportStatus();
        }
        private void ace() {
            UpdateExportStatus();
        }
        private void acf() {
            UpdateExportStatus();
        }
        private void acg() {
            UpdateExportStatus();
        }
        private void ach() {
            UpdateExportStatus();
        }
        private void aci() {
            UpdateExportStatus();
        }
        /// <summary>
        /// acj is an IMAPAppendAlert wrapper placed between runs of UpdateExportStatus wrappers.
        /// Its neighbours aci and ack both call UpdateExportStatus.
        /// </summary>
        private void acj() {
            IMAPAppendAlert();
        }
        private void ack() {
            UpdateExportStatus();
        }
        private void acl() {
            UpdateExportStatus();
        }
        private void acm() {
            UpdateExportStatus();
        }
        private void acn() {
            UpdateExportStatus();
        }
        private void aco() {
            UpdateExportStatus();
        }
        private void acp() {
            UpdateExportStatus();
        }
        private void acq() {
            UpdateExportStatus();
        }
        private void acr() {
            UpdateExportStatus();
        }
        private void acs() {
            UpdateExportStatus();
        }
        /// <summary>
        /// act and acu both forward to UpdateIntermediateProgressBar with nothing between them.
        /// </summary>
        private void act() {
            UpdateIntermediateProgressBar();
        }
        private void acu() {
            UpdateIntermediateProgressBar();
        }
        private void acv() {
            UpdateExportStatus();
        }
        private void acw() {
            UpdateExportStatus();
        }
        private void acx() {
            UpdateExportStatus();
        }
        private void acy() {
            UpdateExportStatus();
        }
        private void acz() {
            UpdateExportStatus();
        }
        private void ada() {
            UpdateProgressBar();
        }
        private void adb() {
            UpdateIntermediateProgressBar();
        }
        private void adc() {
            UpdateProgressBar();
        }
        /// <summary>
        /// Every wrapper from ade through adx forwards to UpdateExportStatus. The next one, ady,
        /// switches to IMAPAppendAlert.
        /// </summary>
        private void ade() {
            UpdateExportStatus();
        }
        private void adf() {
            UpdateExportStatus();
        }
        private void adg() {
            UpdateExportStatus();
        }
        private void adh() {
            UpdateExportStatus();
        }
        private void adi() {
            UpdateExportStatus();
        }
        private void adj() {
            UpdateExportStatus();
        }
        private void adk() {
            UpdateExportStatus();
        }
        private void adl() {
            UpdateExportStatus();
        }
        private void adm() {
            UpdateExportStatus();
        }
        private void adn() {
            UpdateExportStatus();
        }
        private void ado() {
            UpdateExportStatus();
        }
        private void adp() {
            UpdateExportStatus();
        }
        private void adq() {
            UpdateExportStatus();
        }
        private void adr() {
            UpdateExportStatus();
        }
        private void ads() {
            UpdateExportStatus();
        }
        private void adt() {
            UpdateExportStatus();
        }
        private void adu() {
            UpdateExportStatus();
        }
        private void adv() {
            UpdateExportStatus();
        }
        private void adw() {
            UpdateExportStatus();
        }
        private void adx() {
            UpdateExportStatus();
        }
        private void ady() {
            IMAPAppendAlert();
        }
        private void adz() {
            UpdateExportStatus();
        }
        private void aea() {
            UpdateExportStatus();
        }
        private void aeb() {
            UpdateExportStatus();
        }
        private void aec() {
            UpdateExportStatus();
        }
        private void aed() {
            UpdateExportStatus();
        }
        private void aee() {
            UpdateExportStatus();
        }
        private void aef() {
            UpdateExportStatus();
        }
        private void aeg() {
            UpdateExportStatus();
        }
        private void aeh() {
            UpdateExportStatus();
        }
        /// <summary>
        /// Starting at aei, the targets follow the same order as abj through abn. After the two
        /// EnableStartBackupButton wrappers, however, the run continues with UpdateExportStatus and
        /// then Connection1Alert, instead of Connection1Alert1 and DisableStartBackupButton.
        /// </summary>
        private void aei() {
            UpdateIntermediateProgressBar();
        }
        private void aej() {
            UpdateProgressBar();
        }
        private void aek() {
            MainThreadCompleteProc();
        }
        private void ael() {
            EnableStartBackupButton();
        }
        private void aem() {
            EnableStartBackupButton();
        }
        private void aen() {
            UpdateExportStatus();
        }
        /// <summary>
        /// aeo is the last wrapper reaching Connection1Alert. No wrapper after it calls either
        /// alert of the Connection1Alert pair.
        /// </summary>
        private void aeo() {
            Connection1Alert();
        }
        private void aep() {
            UpdateExportStatus();
        }
        private void aeq() {
            UpdateExportStatus();
        }
        private void aer() {
            UpdateExportStatus();
        }
        private void aes() {
            UpdateExportStatus();
        }
        private void aet() {
            UpdateExportStatus();
        }
        private void aeu() {
            UpdateExportStatus();
        }
        private void aev() {
            UpdateProgressBar();
        }
        private void aew() {
            UpdateIntermediateProgressBar();
        }
        private void aex() {
            UpdateProgressBar();
        }
        /// <summary>
        /// aey through afr all forward to UpdateExportStatus. The run is broken by afs, the last
        /// IMAPAppendAlert wrapper.
        /// </summary>
        private void aey() {
            UpdateExportStatus();
        }
        private void aez() {
            UpdateExportStatus();
        }
        private void afa() {
            UpdateExportStatus();
        }
        private void afb() {
            UpdateExportStatus();
        }
        private void afc() {
            UpdateExportStatus();
        }
        private void afd() {
            UpdateExportStatus();
        }
        private void afe() {
            UpdateExportStatus();
        }
        private void aff() {
            UpdateExportStatus();
        }
        private void afg() {
            UpdateExportStatus();
        }
        private void afh() {
            UpdateExportStatus();
        }
        private void afi() {
            UpdateExportStatus();
        }
        private void afj() {
            UpdateExportStatus();
        }
        private void afk() {
            UpdateExportStatus();
        }
        private void afl() {
            UpdateExportStatus();
        }
        private void afm() {
            UpdateExportStatus();
        }
        private void afn() {
            UpdateExportStatus();
        }
        private void afo() {
            UpdateExportStatus();
        }
        private void afp() {
            UpdateExportStatus();
        }
        private void afq() {
            UpdateExportStatus();
        }
        private void afr() {
            UpdateExportStatus();
        }
        private void afs() {
            IMAPAppendAlert();
        }
        /// <summary>
        /// aft through agb resume forwarding to UpdateExportStatus with no argument.
        /// </summary>
        private void aft() {
            UpdateExportStatus();
        }
        private void afu() {
            UpdateExportStatus();
        }
        private void afv() {
            UpdateExportStatus();
        }
        private void afw() {
            UpdateExportStatus();
        }
        private void afx() {
            UpdateExportStatus();
        }
        private void afy() {
            UpdateExportStatus();
        }
        private void afz() {
            UpdateExportStatus();
        }
        private void aga() {
            UpdateExportStatus();
        }
        private void agb() {
            UpdateExportStatus();
        }
        /// <summary>
        /// agc is the final wrapper and forwards to UpdateIntermediateProgressBar, unlike the
        /// UpdateExportStatus run just before it.
        /// </summary>
        private void agc() {
            UpdateIntermediateProgressBar();
        }
    }
}
