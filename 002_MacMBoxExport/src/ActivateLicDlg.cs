/*
 * Drives the license activation dialog: it shows the product name, checks that the email and key
 * fields are filled, and compares the upper-cased key with two values that AttachmentExporter
 * derives from the email under two ConstantsDll hash codes. A match on the first calls
 * ActivateLic(2) and a match on the second calls ActivateLic(3). On success it shows an alert,
 * raises HideActButton and dismisses itself. The exporter is created in ViewWillAppear and reused
 * by ApplyButtonClick, so Apply depends on the view having appeared first. Failures are written to
 * the error log rather than shown.
 */
using System;
using System.Net.Mail;
using AppKit;
using Foundation;
using CoreGraphics;




namespace MacMBoxExport
{
	[Register ("ActivateLicDlg")]
	public partial class ActivateLicDlg : NSViewController
	{
		private NSViewController _presentor;
		/// <summary>
		/// Created in ViewWillAppear; both the Apply-enable check and ApplyButtonClick call through
		/// this instance.
		/// </summary>
		AttachmentExporter class1Obj;
		/// <summary>
		/// Raised after a successful activation, just before the dialog dismisses itself.
		/// </summary>
		public event EventHandler HideActButton;

		public NSViewController Presentor {
			get {
				return _presentor;
			}
			set {
				_presentor = value; 
			}
		}

		public ActivateLicDlg (IntPtr handle) : base (handle)
		{
		}

		public override void AwakeFromNib ()
		{
			base.AwakeFromNib();
			// Any failure while recolouring the label is swallowed so that nib loading continues.
			try
			{
				if (ConstantsDll.iBKModeG == 2)
				{
					ProdNameLabelText.TextColor = NSColor.White;
				}
			}
			catch
			{

			}
		}

		public override void ViewWillAppear ()

		{
			base.ViewWillAppear ();
			
			try {

				ProdNameLabelText.StringValue = ConstantsDll.PRODUCTNAMEFORIMAGE1;
				// View.Window must already exist here; if it does not, the outer catch logs the
				// error and the rest of the setup is skipped.
				View.Window.StandardWindowButton (NSWindowButton.ZoomButton).Hidden = true;
				try {
					class1Obj = new AttachmentExporter ();
				} catch (Exception ex) {
					var message = string.Format ("{0} exception caught", ex);
					LogDll.WriteErrorLog (" " + message+ " in VC.VWA04512");
				}
				// Apply stays enabled only for the demo edition (TWOFIVE, as the window reads it).
				if (class1Obj.ReadEntryFromConfigFile () != ConstantsDll.TWOFIVE) {
					ApplyButton.Enabled = false;
				}


				
			} catch (Exception ex) 
			{
				string str = string.Format ("{0} exception caught", ex);
				LogDll.WriteErrorLog (" "+str + " in ALDLG.VWA.001");
			}
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Presentation uses PreferredContentSize, so setting it here keeps the size the view
			// has in the nib.
			PreferredContentSize = View.Frame.Size;
		}

		internal void RaiseHideActButton()
		{
			HideActButton?.Invoke( this, EventArgs.Empty );
		}


		partial void ApplyButtonClick (NSObject sender)
		{
			try {
				


				var sEmail = EmailText.StringValue;
				// An empty field stops with a warning before any key check is made.
				if (sEmail.Length <= 0) {
					NSAlert alert = new NSAlert ();
					alert.AlertStyle = NSAlertStyle.Warning;
					alert.Icon = NSImage.ImageNamed (NSImageName.LockLockedTemplate);
					alert.MessageText = ConstantsDll.TENTHREETEN;
					alert.RunModal ();
					return;
				}
				var sLic = LicText.StringValue;
				if (sLic.Length <= 0) {
					NSAlert alert = new NSAlert ();
					alert.AlertStyle = NSAlertStyle.Warning;
					alert.Icon = NSImage.ImageNamed (NSImageName.LockLockedTemplate);
					alert.MessageText = ConstantsDll.TENTHREENINE;
					alert.RunModal ();
					return;
				}
				// The typed key is upper-cased before an exact string comparison, so the case the
				// user types does not affect the match.
				string str1 = sLic.ToUpper ();
				// Each comparison recomputes the value from the email, and the hash code that
				// matches decides the mode number passed to ActivateLic.
				if (class1Obj.GetEncryptedEmail (sEmail, ConstantsDll.HASHCODE1) == str1) {
					if (class1Obj.ActivateLic (2)) {
						NSAlert alert = new NSAlert ();
						alert.AlertStyle = NSAlertStyle.Informational;
						alert.InformativeText = ConstantsDll.TENTHREESIX;
						alert.MessageText = ConstantsDll.TENTHREESEVEN;
						alert.Icon = NSImage.ImageNamed (NSImageName.LockUnlockedTemplate);
						alert.RunModal ();
						// Subscribers are notified while the dialog still exists, then it is
						// dismissed.
						RaiseHideActButton ();
						DismissViewController ((NSViewController)this);
						return;
					}
				} else if (class1Obj.GetEncryptedEmail (sEmail, ConstantsDll.HASHCODE2) == str1) {
					if (class1Obj.ActivateLic (3)) {
						NSAlert alert = new NSAlert ();
						alert.AlertStyle = NSAlertStyle.Informational;
						alert.InformativeText = ConstantsDll.TENTHREESIX;
						alert.MessageText = ConstantsDll.TENTHREESEVEN;
						alert.Icon = NSImage.ImageNamed (NSImageName.LockUnlockedTemplate);
						alert.RunModal ();
						RaiseHideActButton ();
						DismissViewController ((NSViewController)this);
						return;
					}
				} else {
					// Neither derived value matched, so a warning is shown and the dialog stays
					// open.
					NSAlert alert = new NSAlert ();
					alert.AlertStyle = NSAlertStyle.Warning;
					alert.Icon = NSImage.ImageNamed (NSImageName.LockLockedTemplate);
					alert.MessageText = ConstantsDll.TENTHREEEIGHT;
					alert.RunModal ();
				}
			} catch (Exception ex) {
				string str = string.Format ("{0} exception caught", ex);
				LogDll.WriteErrorLog (" "+str + " in ALDLG.ABC.001");
			}
		}

		partial void OKButtonClick (NSObject sender)
		{
			// When the dialog is shown as its own window rather than presented by another
			// controller, there is nothing to dismiss, so the window is closed instead.
			if (PresentingViewController == null) {
				View.Window.Close ();
				return;
			}
			DismissViewController (this);
		}
	}
}
