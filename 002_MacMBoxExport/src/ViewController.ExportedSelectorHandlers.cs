/*
 * Registers a long set of parameterless Objective-C selectors on the view controller, each a short
 * string given by the Export attribute, so that code holding only a selector name can reach the
 * controller's UI routines through the Objective-C runtime. Every handler forwards to one named
 * method of the same partial class and keeps no state of its own. Many selectors share a target,
 * so the string a caller sends decides which routine runs. Lookup is by string at run time, so the
 * compiler never checks that a sent selector matches one declared here.
 */
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		/// <summary>
		/// The Objective-C runtime matches the string in Export, not the C# method name. Renaming
		/// the method is harmless, but changing the string breaks every caller that sends the old
		/// name. No colon follows the name, so the selector takes no argument, which matches the
		/// empty parameter list. This handler and the next thirteen, through bc, all call
		/// RefreshTab2.
		/// </summary>
		[Export("ao")]
		void ao ()
		{
			RefreshTab2 ();
		}

		[Export("ap")]
		void ap ()
		{
			RefreshTab2 ();
		}

		[Export("aq")]
		void aq ()
		{
			RefreshTab2 ();
		}

		[Export("ar")]
		void ar ()
		{
			RefreshTab2 ();
		}

		[Export("at")]
		void at ()
		{
			RefreshTab2 ();
		}

		[Export("au")]
		void au ()
		{
			RefreshTab2 ();
		}

		[Export("av")]
		void av ()
		{
			RefreshTab2 ();
		}

		[Export("aw")]
		void aw ()
		{
			RefreshTab2 ();
		}

		[Export("ax")]
		void ax ()
		{
			RefreshTab2 ();
		}

		[Export("ay")]
		void ay ()
		{
			RefreshTab2 ();
		}

		[Export("az")]
		void az ()
		{
			RefreshTab2 ();
		}

		[Export("ba")]
		void ba ()
		{
			RefreshTab2 ();
		}

		[Export("bb")]
		void bb ()
		{
			RefreshTab2 ();
		}

		[Export("bc")]
		void bc ()
		{
			RefreshTab2 ();
		}

		/// <summary>
		/// From bh through bo, eight selectors route to three IMAP alert routines in two identical
		/// runs: two to IMAPLoginAlert, one to IMAPTimeOutAlert and one to IMAPAlert, then the same
		/// four again. Which alert appears depends only on the string the caller sends.
		/// </summary>
		[Export("bh")]
		void bh ()
		{
			IMAPLoginAlert ();
		}

		[Export("bi")]
		void bi ()
		{
			IMAPLoginAlert ();
		}

		[Export("bj")]
		void bj ()
		{
			IMAPTimeOutAlert ();
		}

		[Export("bk")]
		void bk ()
		{
			IMAPAlert ();
		}

		[Export("bl")]
		void bl ()
		{
			IMAPLoginAlert ();
		}

		[Export("bm")]
		void bm ()
		{
			IMAPLoginAlert ();
		}

		[Export("bn")]
		void bn ()
		{
			IMAPTimeOutAlert ();
		}

		[Export("bo")]
		void bo ()
		{
			IMAPAlert ();
		}

		/// <summary>
		/// bp is the only selector here that leads to BringWindowFront.
		/// </summary>
		[Export("bp")]
		void bp ()
		{
			BringWindowFront ();
		}


		/// <summary>
		/// cb is the only entry point here to updateGUI; C# names are case-sensitive, so the
		/// lower-case spelling must match the declaration exactly.
		/// </summary>
		[Export("cb")]
		void cb ()
		{
			updateGUI ();
		}


		/// <summary>
		/// OnExportCompleteInCaseOfError is reached from two selectors, eb here and md further
		/// down.
		/// </summary>
		[Export("eb")]
		void eb ()
		{
			OnExportCompleteInCaseOfError ();
		}

		/// <summary>
		/// ec is the only selector for MboxErrorAlert.
		/// </summary>
		[Export("ec")]
		void ec ()
		{
			MboxErrorAlert ();
		}

		/// <summary>
		/// Connection1Alert1 and Connection1Alert are distinct targets. ed, kk, kn, mf, mv and na
		/// call the first, while jr, kp, lc and nc call the second, so swapping the two changes
		/// which alert a caller gets.
		/// </summary>
		[Export("ed")]
		void ed ()
		{
			Connection1Alert1 ();
		}

		/// <summary>
		/// DisableStartBackupButton is reached through ee, je, kl and me.
		/// </summary>
		[Export("ee")]
		void ee ()
		{
			DisableStartBackupButton ();
		}


		/// <summary>
		/// These three handlers pass fixed pairs of ConstantsDll values to ChangeColumnName. eg and
		/// eh share THREETWO as the first argument and differ only in the second. The same three
		/// pairs are sent again by mw, mx and my.
		/// </summary>
		[Export("ef")]
		void ef ()
		{
			ChangeColumnName (ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
		}

		[Export("eg")]
		void eg ()
		{
			ChangeColumnName (ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
		}

		[Export("eh")]
		void eh ()
		{
			ChangeColumnName (ConstantsDll.THREETWO, ConstantsDll.FOURONE);
		}

		/// <summary>
		/// From here on, most selectors call UpdateExportStatus with no argument, so every one of
		/// them has the same effect. Any difference in what it shows cannot come from these
		/// handlers, which pass nothing.
		/// </summary>
		[Export("ei")]
		void ei ()
		{
			UpdateExportStatus ();
		}

		[Export("ej")]
		void ej ()
		{
			UpdateExportStatus ();
		}

		[Export("ek")]
		void ek ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// Progress updates come in triples of UpdateProgressBar, UpdateIntermediateProgressBar and
		/// UpdateProgressBar: el, em and en here, then er-es-et, fc-fd-fe and fz-ga-gb.
		/// </summary>
		[Export("el")]
		void el ()
		{
			UpdateProgressBar ();
		}

		[Export("em")]
		void em ()
		{
			UpdateIntermediateProgressBar ();
		}


		[Export("en")]
		void en ()
		{
			UpdateProgressBar ();
		}

		[Export("eo")]
		void eo ()
		{
			UpdateExportStatus ();
		}

		[Export("ep")]
		void ep ()
		{
			UpdateExportStatus ();
		}

		[Export("eq")]
		void eq ()
		{
			UpdateExportStatus ();
		}

		[Export("er")]
		void er ()
		{
			UpdateProgressBar ();
		}

		[Export("es")]
		void es ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("et")]
		void et ()
		{
			UpdateProgressBar ();
		}

		[Export("eu")]
		void eu ()
		{
			UpdateExportStatus ();
		}

		[Export("ev")]
		void ev ()
		{
			UpdateExportStatus ();
		}

		[Export("ew")]
		void ew ()
		{
			UpdateExportStatus ();
		}

		[Export("ex")]
		void ex ()
		{
			UpdateExportStatus ();
		}

		[Export("ey")]
		void ey ()
		{
			UpdateExportStatus ();
		}

		[Export("ez")]
		void ez ()
		{
			UpdateExportStatus ();
		}

		[Export("fa")]
		void fa ()
		{
			UpdateExportStatus ();
		}

		[Export("fb")]
		void fb ()
		{
			UpdateExportStatus ();
		}

		[Export("fc")]
		void fc ()
		{
			UpdateProgressBar ();
		}

		[Export("fd")]
		void fd ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("fe")]
		void fe ()
		{
			UpdateProgressBar ();
		}

		[Export("ff")]
		void ff ()
		{
			UpdateExportStatus ();
		}

		[Export("fg")]
		void fg ()
		{
			UpdateExportStatus ();
		}

		[Export("fh")]
		void fh ()
		{
			UpdateExportStatus ();
		}

		[Export("fi")]
		void fi ()
		{
			UpdateExportStatus ();
		}

		[Export("fj")]
		void fj ()
		{
			UpdateExportStatus ();
		}

		[Export("fk")]
		void fk ()
		{
			UpdateExportStatus ();
		}

		[Export("fl")]
		void fl ()
		{
			UpdateExportStatus ();
		}

		[Export("fm")]
		void fm ()
		{
			UpdateExportStatus ();
		}

		[Export("fn")]
		void fn ()
		{
			UpdateExportStatus ();
		}

		[Export("fo")]
		void fo ()
		{
			UpdateExportStatus ();
		}

		[Export("fp")]
		void fp ()
		{
			UpdateExportStatus ();
		}

		[Export("fq")]
		void fq ()
		{
			UpdateExportStatus ();
		}

		[Export("fr")]
		void fr ()
		{
			UpdateExportStatus ();
		}

		[Export("fs")]
		void fs ()
		{
			UpdateExportStatus ();
		}

		[Export("ft")]
		void ft ()
		{
			UpdateExportStatus ();
		}

		[Export("fu")]
		void fu ()
		{
			UpdateExportStatus ();
		}

		[Export("fv")]
		void fv ()
		{
			UpdateExportStatus ();
		}

		[Export("fw")]
		void fw ()
		{
			UpdateExportStatus ();
		}

		[Export("fx")]
		void fx ()
		{
			UpdateExportStatus ();
		}

		[Export("fy")]
		void fy ()
		{
			UpdateExportStatus ();
		}

		[Export("fz")]
		void fz ()
		{
			UpdateProgressBar ();
		}

		[Export("ga")]
		void ga ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("gb")]
		void gb ()
		{
			UpdateProgressBar ();
		}

		[Export("gc")]
		void gc ()
		{
			UpdateExportStatus ();
		}

		[Export("gd")]
		void gd ()
		{
			UpdateExportStatus ();
		}

		[Export("ge")]
		void ge ()
		{
			UpdateExportStatus ();
		}

		[Export("gf")]
		void gf ()
		{
			UpdateExportStatus ();
		}

		[Export("gg")]
		void gg ()
		{
			UpdateExportStatus ();
		}

		[Export("gh")]
		void gh ()
		{
			UpdateExportStatus ();
		}

		[Export("gi")]
		void gi ()
		{
			UpdateExportStatus ();
		}

		[Export("gj")]
		void gj ()
		{
			UpdateExportStatus ();
		}

		[Export("gk")]
		void gk ()
		{
			UpdateExportStatus ();
		}

		[Export("gl")]
		void gl ()
		{
			UpdateExportStatus ();
		}

		[Export("gm")]
		void gm ()
		{
			UpdateExportStatus ();
		}

		[Export("gn")]
		void gn ()
		{
			UpdateExportStatus ();
		}

		[Export("go")]
		void go ()
		{
			UpdateExportStatus ();
		}

		[Export("gp")]
		void gp ()
		{
			UpdateExportStatus ();
		}

		[Export("gq")]
		void gq ()
		{
			UpdateExportStatus ();
		}

		[Export("gr")]
		void gr ()
		{
			UpdateExportStatus ();
		}

		[Export("gs")]
		void gs ()
		{
			UpdateExportStatus ();
		}

		[Export("gt")]
		void gt ()
		{
			UpdateExportStatus ();
		}

		[Export("gu")]
		void gu ()
		{
			UpdateExportStatus ();
		}

		[Export("gv")]
		void gv ()
		{
			UpdateExportStatus ();
		}

		[Export("gw")]
		void gw ()
		{
			UpdateExportStatus ();
		}

		[Export("gx")]
		void gx ()
		{
			UpdateExportStatus ();
		}

		[Export("gy")]
		void gy ()
		{
			UpdateExportStatus ();
		}

		[Export("gz")]
		void gz ()
		{
			UpdateExportStatus ();
		}

		[Export("ha")]
		void ha ()
		{
			UpdateExportStatus ();
		}

		[Export("hb")]
		void hb ()
		{
			UpdateExportStatus ();
		}

		[Export("hc")]
		void hc ()
		{
			UpdateExportStatus ();
		}

		[Export("hd")]
		void hd ()
		{
			UpdateExportStatus ();
		}

		[Export("he")]
		void he ()
		{
			UpdateExportStatus ();
		}

		[Export("hf")]
		void hf ()
		{
			UpdateExportStatus ();
		}

		[Export("hg")]
		void hg ()
		{
			UpdateExportStatus ();
		}

		[Export("hh")]
		void hh ()
		{
			UpdateExportStatus ();
		}

		[Export("hi")]
		void hi ()
		{
			UpdateExportStatus ();
		}

		[Export("hj")]
		void hj ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// hk and hl both call UpdateIntermediateProgressBar before hm calls UpdateProgressBar. The
		/// intermediate call also appears in pairs at jo-jp, kz-la and lm-ln.
		/// </summary>
		[Export("hk")]
		void hk ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("hl")]
		void hl ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("hm")]
		void hm ()
		{
			UpdateProgressBar ();
		}

		/// <summary>
		/// In this file, MainThreadCompleteProc is always followed by EnableStartBackupButton:
		/// hn-ho, hp-hq, kc-kd, kf-kg, ly-lz, mb-mc and mt-mu. Declaration order does not set call
		/// order, though; a caller sends each name separately and decides the sequence itself.
		/// </summary>
		[Export("hn")]
		void hn ()
		{
			MainThreadCompleteProc ();
		}

		[Export("ho")]
		void ho ()
		{
			EnableStartBackupButton ();
		}

		[Export("hp")]
		void hp ()
		{
			MainThreadCompleteProc ();
		}

		[Export("hq")]
		void hq ()
		{
			EnableStartBackupButton ();
		}

		/// <summary>
		/// ShowXButton is reached through hr, jc and ki.
		/// </summary>
		[Export("hr")]
		void hr ()
		{
			ShowXButton ();
		}



		/// <summary>
		/// jb, ke, kh and ma all forward to CreatFolderFailedAlert.
		/// </summary>
		[Export("jb")]
		void jb ()
		{
			CreatFolderFailedAlert ();
		}

		[Export("jc")]
		void jc ()
		{
			ShowXButton ();
		}

		/// <summary>
		/// Besides its pairs with MainThreadCompleteProc, EnableStartBackupButton also stands alone
		/// at jd and kj and closes each failure triple further down.
		/// </summary>
		[Export("jd")]
		void jd ()
		{
			EnableStartBackupButton ();
		}

		[Export("je")]
		void je ()
		{
			DisableStartBackupButton ();
		}

		[Export("jf")]
		void jf ()
		{
			UpdateExportStatus ();
		}

		[Export("jg")]
		void jg ()
		{
			UpdateExportStatus ();
		}

		[Export("jh")]
		void jh ()
		{
			UpdateExportStatus ();
		}

		[Export("ji")]
		void ji ()
		{
			UpdateExportStatus ();
		}

		[Export("jj")]
		void jj ()
		{
			UpdateExportStatus ();
		}

		[Export("jk")]
		void jk ()
		{
			UpdateExportStatus ();
		}

		[Export("jl")]
		void jl ()
		{
			UpdateExportStatus ();
		}

		[Export("jm")]
		void jm ()
		{
			UpdateExportStatus ();
		}

		[Export("jn")]
		void jn ()
		{
			UpdateExportStatus ();
		}

		[Export("jo")]
		void jo ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("jp")]
		void jp ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("jq")]
		void jq ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// jr is the first handler in the file that calls Connection1Alert, without the trailing 1.
		/// </summary>
		[Export("jr")]
		void jr ()
		{
			Connection1Alert ();
		}

		[Export("js")]
		void js ()
		{
			UpdateExportStatus ();
		}

		[Export("jt")]
		void jt ()
		{
			UpdateExportStatus ();
		}

		[Export("ju")]
		void ju ()
		{
			UpdateExportStatus ();
		}

		[Export("jv")]
		void jv ()
		{
			UpdateExportStatus ();
		}

		[Export("jw")]
		void jw ()
		{
			UpdateExportStatus ();
		}

		[Export("jx")]
		void jx ()
		{
			UpdateExportStatus ();
		}

		[Export("jy")]
		void jy ()
		{
			UpdateExportStatus ();
		}

		[Export("jz")]
		void jz ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("ka")]
		void ka ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("kb")]
		void kb ()
		{
			UpdateProgressBar ();
		}

		[Export("kc")]
		void kc ()
		{
			MainThreadCompleteProc ();
		}

		[Export("kd")]
		void kd ()
		{
			EnableStartBackupButton ();
		}

		[Export("ke")]
		void ke ()
		{
			CreatFolderFailedAlert ();
		}

		[Export("kf")]
		void kf ()
		{
			MainThreadCompleteProc ();
		}

		[Export("kg")]
		void kg ()
		{
			EnableStartBackupButton ();
		}

		[Export("kh")]
		void kh ()
		{
			CreatFolderFailedAlert ();
		}

		[Export("ki")]
		void ki ()
		{
			ShowXButton ();
		}

		[Export("kj")]
		void kj ()
		{
			EnableStartBackupButton ();
		}

		[Export("kk")]
		void kk ()
		{
			Connection1Alert1 ();
		}

		[Export("kl")]
		void kl ()
		{
			DisableStartBackupButton ();
		}

		[Export("km")]
		void km ()
		{
			UpdateExportStatus ();
		}

		[Export("kn")]
		void kn ()
		{
			Connection1Alert1 ();
		}

		[Export("ko")]
		void ko ()
		{
			UpdateExportStatus ();
		}

		[Export("kp")]
		void kp ()
		{
			Connection1Alert ();
		}

		[Export("kq")]
		void kq ()
		{
			UpdateExportStatus ();
		}

		[Export("kr")]
		void kr ()
		{
			UpdateExportStatus ();
		}

		[Export("ks")]
		void ks ()
		{
			UpdateExportStatus ();
		}

		[Export("kt")]
		void kt ()
		{
			UpdateExportStatus ();
		}

		[Export("ku")]
		void ku ()
		{
			UpdateExportStatus ();
		}

		[Export("kv")]
		void kv ()
		{
			UpdateExportStatus ();
		}

		[Export("kw")]
		void kw ()
		{
			UpdateExportStatus ();
		}

		[Export("kx")]
		void kx ()
		{
			UpdateExportStatus ();
		}

		[Export("ky")]
		void ky ()
		{
			UpdateExportStatus ();
		}

		[Export("kz")]
		void kz ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("la")]
		void la ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("lb")]
		void lb ()
		{
			UpdateExportStatus ();
		}

		[Export("lc")]
		void lc ()
		{
			Connection1Alert ();
		}

		[Export("ld")]
		void ld ()
		{
			UpdateExportStatus ();
		}

		[Export("le")]
		void le ()
		{
			UpdateExportStatus ();
		}

		[Export("lf")]
		void lf ()
		{
			UpdateExportStatus ();
		}

		[Export("lg")]
		void lg ()
		{
			UpdateExportStatus ();
		}

		[Export("lh")]
		void lh ()
		{
			UpdateExportStatus ();
		}

		[Export("li")]
		void li ()
		{
			UpdateExportStatus ();
		}

		[Export("lj")]
		void lj ()
		{
			UpdateExportStatus ();
		}

		[Export("lk")]
		void lk ()
		{
			UpdateExportStatus ();
		}

		[Export("ll")]
		void ll ()
		{
			UpdateExportStatus ();
		}

		[Export("lm")]
		void lm ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("ln")]
		void ln ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("lo")]
		void lo ()
		{
			UpdateExportStatus ();
		}

		[Export("lp")]
		void lp ()
		{
			UpdateExportStatus ();
		}

		[Export("lq")]
		void lq ()
		{
			UpdateExportStatus ();
		}

		[Export("lr")]
		void lr ()
		{
			UpdateExportStatus ();
		}

		[Export("ls")]
		void ls ()
		{
			UpdateExportStatus ();
		}

		[Export("lt")]
		void lt ()
		{
			UpdateExportStatus ();
		}

		[Export("lu")]
		void lu ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// lv is the only selector for IMAPAppendAlert. By contrast, the login alert has four
		/// selectors and the timeout and general IMAP alerts have two each.
		/// </summary>
		[Export("lv")]
		void lv ()
		{
			IMAPAppendAlert ();
		}

		[Export("lw")]
		void lw ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("lx")]
		void lx ()
		{
			UpdateProgressBar ();
		}

		[Export("ly")]
		void ly ()
		{
			MainThreadCompleteProc ();
		}

		[Export("lz")]
		void lz ()
		{
			EnableStartBackupButton ();
		}

		[Export("ma")]
		void ma ()
		{
			CreatFolderFailedAlert ();
		}

		[Export("mb")]
		void mb ()
		{
			MainThreadCompleteProc ();
		}

		[Export("mc")]
		void mc ()
		{
			EnableStartBackupButton ();
		}

		[Export("md")]
		void md ()
		{
			OnExportCompleteInCaseOfError ();
		}

		[Export("me")]
		void me ()
		{
			DisableStartBackupButton ();
		}

		[Export("mf")]
		void mf ()
		{
			Connection1Alert1 ();
		}

		/// <summary>
		/// Three runs of ChangeTab2StatusTextFailure, StopTab2ProgressBar and
		/// EnableStartBackupButton sit at mg-mi, mj-ml and mm-mo. The run at mp-mq calls
		/// ChangeTab2StatusTextSuccess and StopTab2ProgressBar, with no EnableStartBackupButton
		/// after it in this file.
		/// </summary>
		[Export("mg")]
		void mg ()
		{
			ChangeTab2StatusTextFailure ();
		}

		[Export("mh")]
		void mh ()
		{
			StopTab2ProgressBar ();
		}

		[Export("mi")]
		void mi ()
		{
			EnableStartBackupButton ();
		}

		[Export("mj")]
		void mj ()
		{
			ChangeTab2StatusTextFailure ();
		}

		[Export("mk")]
		void mk ()
		{
			StopTab2ProgressBar ();
		}

		[Export("ml")]
		void ml ()
		{
			EnableStartBackupButton ();
		}

		[Export("mm")]
		void mm ()
		{
			ChangeTab2StatusTextFailure ();
		}

		[Export("mn")]
		void mn ()
		{
			StopTab2ProgressBar ();
		}

		[Export("mo")]
		void mo ()
		{
			EnableStartBackupButton ();
		}

		[Export("mp")]
		void mp ()
		{
			ChangeTab2StatusTextSuccess ();
		}

		[Export("mq")]
		void mq ()
		{
			StopTab2ProgressBar ();
		}

		/// <summary>
		/// mr is the only route to ShowStopButton, which is a separate target from ShowXButton.
		/// </summary>
		[Export("mr")]
		void mr ()
		{
			ShowStopButton ();
		}

		/// <summary>
		/// CallTab4 has this single selector.
		/// </summary>
		[Export("ms")]
		void ms ()
		{
			CallTab4 ();
		}

		[Export("mt")]
		void mt ()
		{
			MainThreadCompleteProc ();
		}

		[Export("mu")]
		void mu ()
		{
			EnableStartBackupButton ();
		}

		[Export("mv")]
		void mv ()
		{
			Connection1Alert1 ();
		}

		/// <summary>
		/// mw, mx and my send exactly the same ChangeColumnName arguments as ef, eg and eh, so both
		/// names in each pair give the same result. Editing the constants in one handler without
		/// its twin makes them diverge.
		/// </summary>
		[Export("mw")]
		void mw ()
		{
			ChangeColumnName (ConstantsDll.TWOSIXONE, ConstantsDll.TWOSEVENONE);
		}

		[Export("mx")]
		void mx ()
		{
			ChangeColumnName (ConstantsDll.THREETWO, ConstantsDll.THREETHREE);
		}

		[Export("my")]
		void my ()
		{
			ChangeColumnName (ConstantsDll.THREETWO, ConstantsDll.FOURONE);
		}

		[Export("mz")]
		void mz ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// na sends the same call as mf and mv, so any of the three strings raises
		/// Connection1Alert1.
		/// </summary>
		[Export("na")]
		void na ()
		{
			Connection1Alert1 ();
		}

		[Export("nb")]
		void nb ()
		{
			UpdateExportStatus ();
		}

		[Export("nc")]
		void nc ()
		{
			Connection1Alert ();
		}

		[Export("nd")]
		void nd ()
		{
			UpdateExportStatus ();
		}

		[Export("ne")]
		void ne ()
		{
			UpdateExportStatus ();
		}

		[Export("nf")]
		void nf ()
		{
			UpdateExportStatus ();
		}

		[Export("ng")]
		void ng ()
		{
			UpdateExportStatus ();
		}

		[Export("nh")]
		void nh ()
		{
			UpdateExportStatus ();
		}

		[Export("ni")]
		void ni ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// nj, nk and nl repeat the progress, intermediate, progress triple one last time.
		/// </summary>
		[Export("nj")]
		void nj ()
		{
			UpdateProgressBar ();
		}

		[Export("nk")]
		void nk ()
		{
			UpdateIntermediateProgressBar ();
		}

		[Export("nl")]
		void nl ()
		{
			UpdateProgressBar ();
		}

		[Export("nm")]
		void nm ()
		{
			UpdateExportStatus ();
		}

		[Export("no")]
		void no ()
		{
			UpdateExportStatus ();
		}

		[Export("np")]
		void np ()
		{
			UpdateExportStatus ();
		}

		[Export("nq")]
		void nq ()
		{
			UpdateExportStatus ();
		}

		[Export("nr")]
		void nr ()
		{
			UpdateExportStatus ();
		}

		/// <summary>
		/// ns is the last UpdateExportStatus selector. Any new handler must export a string not
		/// already used here, or one selector would name two C# targets in this class.
		/// </summary>
		[Export("ns")]
		void ns ()
		{
			UpdateExportStatus ();
		}




	}
}
