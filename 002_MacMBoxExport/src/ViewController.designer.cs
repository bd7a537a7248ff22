using Foundation;

namespace MacMBoxExport
{
	partial class ViewController
	{
		[Action ("SourceListViewClick:")]
		partial void SourceListViewClick (Foundation.NSObject sender);

		[Action ("StartEmailBackupClick:")]
		partial void StartEmailBackupClick (Foundation.NSObject sender);

		[Action ("StopButtonClick:")]
		partial void StopButtonClick (Foundation.NSObject sender);

		[Action ("SYearClick:")]
		partial void SYearClick (Foundation.NSObject sender);

		[Action ("Tab1Box1PassHelpClick:")]
		partial void Tab1Box1PassHelpClick (Foundation.NSObject sender);

		[Action ("Tab1Help1Click:")]
		partial void Tab1Help1Click (Foundation.NSObject sender);

		[Action ("Tab1HostClick:")]
		partial void Tab1HostClick (Foundation.NSObject sender);

		[Action ("Tab1LoginClick:")]
		partial void Tab1LoginClick (Foundation.NSObject sender);

		[Action ("Tab1ResetClick:")]
		partial void Tab1ResetClick (Foundation.NSObject sender);

		[Action ("Tab2Box3HostHelpClick:")]
		partial void Tab2Box3HostHelpClick (Foundation.NSObject sender);

		[Action ("Tab2Box4ACheckClick:")]
		partial void Tab2Box4ACheckClick (Foundation.NSObject sender);

		[Action ("Tab2Box4PCheckClick:")]
		partial void Tab2Box4PCheckClick (Foundation.NSObject sender);

		[Action ("Tab2DefaultFolderClick:")]
		partial void Tab2DefaultFolderClick (Foundation.NSObject sender);

		[Action ("Tab2FilterOptionButtonClick:")]
		partial void Tab2FilterOptionButtonClick (Foundation.NSObject sender);
	}
}
