using System;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	/// <summary>
	/// Source batch-mode sheet (segue "BatchModeDlg"). The user adds accounts one by one; they go
	/// to ConstantsDll.BatchModeEmailList, BatchModePassList and BatchModeFlagList, matched by
	/// index, which BatchMode_Thread then signs in to in turn. The host and port come from the
	/// main window.
	/// </summary>
	[Register ("BatchModeDlg")]
	public partial class BatchModeDlg : NSViewController
	{
		private ViewController _presentor;
		/// <summary>
		/// Raised by Cancel: batch mode is off again.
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

		public BatchModeDlg (IntPtr handle) : base (handle)
		{
		}

		/// <summary>
		/// Each opening starts from empty lists, so accounts of an earlier run are not signed in
		/// to again.
		/// </summary>
		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();
			ClearLists ();
			AccountsText.StringValue = "";
		}

		void ClearLists ()
		{
			ConstantsDll.BatchModeEmailList.Clear ();
			ConstantsDll.BatchModePassList.Clear ();
			ConstantsDll.BatchModeFlagList.Clear ();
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
		/// Appends the typed account (both fields required) and clears the fields for the next
		/// one. AccountsText lists the addresses added so far, one a line.
		/// </summary>
		partial void AddButtonClick (NSObject sender)
		{
			string sEmail = EmailEdit.StringValue.Trim ();
			string sPass = PassEdit.StringValue.Trim ();
			if (sEmail.Length == 0) {
				ShowWarning ("Missing Email", "You have not entered an email address.");
				return;
			}
			if (sPass.Length == 0) {
				ShowWarning ("Missing Password", "You have not entered a password.");
				return;
			}
			ConstantsDll.BatchModeEmailList.Add (sEmail);
			ConstantsDll.BatchModePassList.Add (sPass);
			ConstantsDll.BatchModeFlagList.Add (true);
			AccountsText.StringValue = string.Join ("\n", ConstantsDll.BatchModeEmailList);
			EmailEdit.StringValue = "";
			PassEdit.StringValue = "";
		}

		/// <summary>
		/// Turns batch mode on and hands over to the window, which signs in to the accounts on a
		/// background worker.
		/// </summary>
		partial void StartButtonClick (NSObject sender)
		{
			if (ConstantsDll.BatchModeEmailList.Count == 0) {
				ShowWarning ("Missing User Input", "You have not added any account.");
				return;
			}
			ConstantsDll.bBatchModeFlag = true;
			DismissViewController (this);
			StartProcessing?.Invoke (this, EventArgs.Empty);
		}

		partial void CancelButtonClick (NSObject sender)
		{
			ClearLists ();
			ConstantsDll.bBatchModeFlag = false;
			DismissViewController (this);
			OffTab1CheckBox?.Invoke (this, EventArgs.Empty);
		}
	}
}
