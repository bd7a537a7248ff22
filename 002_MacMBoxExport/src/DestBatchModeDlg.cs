using System;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	/// <summary>
	/// Destination batch-mode sheet (segue "DestBatchModeDlg"). The user adds destination
	/// accounts; they go to ConstantsDll.BatchModeEmailListDest and BatchModePassListDest, matched
	/// by index. For an IMAP destination (bBatModeIMAPFlagDest) the host and port typed here
	/// become BatchModeHostDest and BatchModePortDest.
	/// </summary>
	[Register ("DestBatchModeDlg")]
	public partial class DestBatchModeDlg : NSViewController
	{
		private ViewController _presentor;
		/// <summary>
		/// Raised by Cancel: destination batch mode is off again.
		/// </summary>
		public event EventHandler OffTab1CheckBox;
		/// <summary>
		/// Raised by Start once at least one account is in the lists.
		/// </summary>
		public event EventHandler StartProcessing;

		public ViewController Presentor {
			get {
				return _presentor;
			}
			set {
				_presentor = value;
			}
		}

		public DestBatchModeDlg (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Starts from empty lists; the host box is shown only for an IMAP destination.
		/// </summary>
		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			ClearLists ();
			AccountsText.StringValue = "";
			HostBox.Hidden = !ConstantsDll.bBatModeIMAPFlagDest;
		}

		void ClearLists ()
		{
			ConstantsDll.BatchModeEmailListDest.Clear ();
			ConstantsDll.BatchModePassListDest.Clear ();
		}

		void ShowWarning (string message, string text)
		{
			NSAlert alert = new NSAlert {
				AlertStyle = NSAlertStyle.Warning,
				Icon = NSImage.ImageNamed (NSImageName.Caution),
				InformativeText = text,
				MessageText = message
			};
			alert.RunModal ();
		}

		/// <summary>
		/// Appends the typed account and clears the fields. The password may stay empty, since
		/// Outlook.com and Hotmail destinations sign in through the browser.
		/// </summary>
		partial void AddButtonClick (NSObject sender)
		{
			string sEmail = EmailEdit.StringValue.Trim ();
			if (sEmail.Length == 0) {
				ShowWarning ("Missing Email", "You have not entered an email address.");
				return;
			}
			ConstantsDll.BatchModeEmailListDest.Add (sEmail);
			ConstantsDll.BatchModePassListDest.Add (PassEdit.StringValue.Trim ());
			AccountsText.StringValue = string.Join ("\n", ConstantsDll.BatchModeEmailListDest);
			EmailEdit.StringValue = "";
			PassEdit.StringValue = "";
		}

		/// <summary>
		/// Turns destination batch mode on and hands over to the window, which starts the run.
		/// </summary>
		partial void StartButtonClick (NSObject sender)
		{
			if (ConstantsDll.BatchModeEmailListDest.Count == 0) {
				ShowWarning ("Missing User Input", "You have not added any account.");
				return;
			}
			if (ConstantsDll.bBatModeIMAPFlagDest) {
				if (HostEdit.StringValue.Trim ().Length == 0 || PortEdit.StringValue.Trim ().Length == 0) {
					ShowWarning ("Missing Host", "You have not entered the IMAP host and port.");
					return;
				}
				ConstantsDll.BatchModeHostDest = HostEdit.StringValue.Trim ();
				ConstantsDll.BatchModePortDest = PortEdit.StringValue.Trim ();
			}
			ConstantsDll.bBatchModeFlagDest = true;
			DismissViewController (this);
			StartProcessing?.Invoke (this, EventArgs.Empty);
		}

		partial void CancelButtonClick (NSObject sender)
		{
			ClearLists ();
			ConstantsDll.bBatchModeFlagDest = false;
			DismissViewController (this);
			OffTab1CheckBox?.Invoke (this, EventArgs.Empty);
		}
	}
}
