/*
 * Minimal presented dialog whose only behaviour is to dismiss itself through the controller stored
 * in Presentor; Presentor must be set before the button is clicked, because ButtonClick
 * dereferences it.
 */
using System;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
	[Register ("CustomDialogController")]

	public partial class CustomDialogController : NSViewController
	{
		private NSViewController _presentor;
		public CustomDialogController (IntPtr handle) : base (handle)
		{
			
		}
		public NSViewController Presentor {
			get {
				return _presentor;
			}
			set {
				_presentor = value;	
			}
		}
		public override void ViewWillAppear ()
		{
			base.ViewWillAppear ();

		}

		partial void ButtonClick (NSObject sender)
		{
			Presentor.DismissViewController (this);
		}

	}
}
