using AppKit;

namespace MacMBoxExport
{
	public partial class ViewController : NSViewController
	{
		// The last interactive source sign-in (Tab1E_Login keeps it here).
		Microsoft.Identity.Client.AuthenticationResult authenticationResultSource;

		/// <summary>
		/// Brings the app and its main window back in front after a sign-in in the browser. Must
		/// run on the main thread, which is why the callers go through BeginInvokeOnMainThread.
		/// </summary>
		public void BringWindowFront()
		{
			NSApplication.SharedApplication.ActivateIgnoringOtherApps(true);
			View.Window.MakeKeyAndOrderFront(this);
		}
	}
}
