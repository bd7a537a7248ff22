using Foundation;
using System.CodeDom.Compiler;

namespace MacMBoxExport
{
	partial class CustomDialogController
	{
		[Action ("ButtonClick:")]
		partial void ButtonClick (Foundation.NSObject sender);

		void ReleaseDesignerOutlets ()
		{
		}
	}
}
