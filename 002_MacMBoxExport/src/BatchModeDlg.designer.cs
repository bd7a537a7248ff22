using Foundation;

namespace MacMBoxExport
{
	partial class BatchModeDlg
	{
		[Outlet]
		AppKit.NSTextField EmailEdit { get; set; }

		[Outlet]
		AppKit.NSSecureTextField PassEdit { get; set; }

		[Outlet]
		AppKit.NSTextField AccountsText { get; set; }

		[Action ("AddButtonClick:")]
		partial void AddButtonClick (Foundation.NSObject sender);

		[Action ("StartButtonClick:")]
		partial void StartButtonClick (Foundation.NSObject sender);

		[Action ("CancelButtonClick:")]
		partial void CancelButtonClick (Foundation.NSObject sender);
	}
}
