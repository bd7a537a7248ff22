/*
 * Registered under the name AppDelegate so Cocoa can bind it; both empty overrides leave launch
 * and quit to AppKit's defaults.
 */
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    [Register("AppDelegate")]
    public class AppDelegate : NSApplicationDelegate
    {
        public override void DidFinishLaunching(NSNotification notification)
        {
        }

        public override void WillTerminate(NSNotification notification)
        {
        }
    }
}
