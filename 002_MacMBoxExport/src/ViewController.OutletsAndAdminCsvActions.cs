/*
 * Holds the view controller's Interface Builder outlets and a set of action handlers for buttons,
 * pop-ups and check boxes. The main handler lets the user pick one CSV file and has
 * Constants.exporter parse it. When OfficeAdminUserList comes back non-empty, the rest of the work
 * goes to AdminCSVThread on a BackgroundWorker, while the Tab2 destination controls are locked and
 * a stop button is shown. Failure paths show an alert, clear the two click flags and queue
 * Tab2UIStatusUpdatePostOLMScan on the main thread. The remaining handlers open a help file or
 * alert, pick a destination folder kept in both DestPathField and strDestFilePathTab3, and enable
 * or disable dependent controls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Principal;
using Foundation;
using AppKit;
using System.Diagnostics;
using System.Linq.Expressions;
using Path = System.IO.Path;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        /// <summary>
        /// Each [Outlet] property is filled in by the storyboard or nib loader when the view is
        /// loaded, so it is null before then. The property name must match the outlet name in
        /// Interface Builder, or the connection is lost.
        /// </summary>
        [Outlet]
        private NSTextField EDLabel { get; set; }

        [Outlet]
        private NSButton EmailBkReports { get; set; }

        [Outlet]
        private NSPopUpButton EMonth { get; set; }

        [Outlet]
        private NSPopUpButton EYear { get; set; }

        [Outlet]
        private NSButton FilterOptions { get; set; }

        [Outlet]
        private NSProgressIndicator FirstProgressBar { get; set; }

        [Outlet]
        private NSTextField Help1 { get; set; }

        [Outlet]
        private NSTextField HostExServer { get; set; }

        [Outlet]
        private NSTextField HostTextExSer { get; set; }

        [Outlet]
        private NSButton NextButton { get; set; }

        [Outlet]
        private NSPopUpButtonCell PopupCellExportType { get; set; }

        [Outlet]
        private NSPopUpButton PopupExportType { get; set; }

        [Outlet]
        private NSPopUpButton PopupNameCon { get; set; }

        [Outlet]
        private NSTextField ProdNameLabelText1 { get; set; }

        [Outlet]
        private NSTextField ProdNameLabelText2 { get; set; }

        [Outlet]
        private NSPopUpButton SDate { get; set; }

        [Outlet]
        private NSTextField SDLabel { get; set; }

        [Outlet]
        private NSButton SelectEmailBkSource { get; set; }

        [Outlet]
        private NSPopUpButton SMonth { get; set; }

        [Outlet]
        private NSButton SourceAdminFlag { get; set; }

        [Outlet]
        private NSButton SourceAdminFlagHelp { get; set; }

        [Outlet]
        private NSTextField SourceAdminFlagText { get; set; }

        [Outlet]
        private SourceListView SourceList { get; set; }

        [Outlet]
        private NSButton StartEmailBk { get; set; }

        [Outlet]
        private NSButton StopButton { get; set; }

        [Outlet]
        private NSPopUpButton SYear { get; set; }

        /// <summary>
        /// The Tab1 outlets from here to Tab1TableColumn1 are not read or written by any handler in
        /// this file.
        /// </summary>
        [Outlet]
        private NSTabViewItem Tab1 { get; set; }

        [Outlet]
        private NSButton Tab1AddFiles { get; set; }

        [Outlet]
        private NSButton Tab1AddFolder { get; set; }

        [Outlet]
        private NSButton Tab1BatchModeCheck { get; set; }

        [Outlet]
        private NSTextField Tab1BatchModeCheckLabel { get; set; }

        [Outlet]
        private NSBox Tab1Box1 { get; set; }

        [Outlet]
        private NSButton Tab1Box1PassHelp { get; set; }

        [Outlet]
        private NSTextField Tab1Box2HostText { get; set; }

        [Outlet]
        private NSTextField Tab1Box2PortText { get; set; }

        [Outlet]
        private NSProgressIndicator Tab1BusyCursor { get; set; }

        [Outlet]
        private NSTextField Tab1ConnectionStatusText { get; set; }

        [Outlet]
        private NSTextField Tab1Email { get; set; }

        [Outlet]
        private NSTextField Tab1EmailText { get; set; }

        [Outlet]
        private NSButton Tab1Help1 { get; set; }

        [Outlet]
        private NSTextField Tab1Host { get; set; }

        [Outlet]
        private NSBox Tab1HostBox { get; set; }

        [Outlet]
        private NSButton Tab1HostHelp { get; set; }

        [Outlet]
        private NSScrollView Tab1LeftPane { get; set; }

        [Outlet]
        private NSButton Tab1LoginButton { get; set; }

        [Outlet]
        private NSTextField Tab1Pass { get; set; }

        [Outlet]
        private NSTextField Tab1PassText { get; set; }

        [Outlet]
        private NSTextField Tab1Port { get; set; }

        [Outlet]
        private NSProgressIndicator Tab1ProgressBar { get; set; }

        [Outlet]
        private NSButton Tab1Remove { get; set; }

        [Outlet]
        private NSButton Tab1RemoveAll { get; set; }

        [Outlet]
        private NSButton Tab1ResetButton { get; set; }

        [Outlet]
        private NSView Tab1RightPAne { get; set; }

        [Outlet]
        private NSSplitView Tab1SplitView { get; set; }

        [Outlet]
        private NSTableView Tab1Table { get; set; }

        [Outlet]
        private NSTableColumn Tab1TableColumn1 { get; set; }

        /// <summary>
        /// Of the Tab2 outlets, AdminCsvClick uses Tab2WaitCursor, Tab2WaitMessage2, Tab2Combo,
        /// Tab2Box1DestPathBrowseBT, Tab2Box1DestPathText and Tab2StopButton. BrowseButtonClick
        /// uses none of them and writes DestPathField instead.
        /// </summary>
        [Outlet]
        private NSTabViewItem Tab2 { get; set; }

        [Outlet]
        private NSButton Tab2AdminRadio { get; set; }

        [Outlet]
        private NSButton Tab2AMailBox { get; set; }

        [Outlet]
        private NSButton Tab2BatchModeCheck { get; set; }

        [Outlet]
        private NSTextField Tab2BatchModeCheckLabel { get; set; }

        [Outlet]
        private NSButton Tab2Box1DestPathBrowseBT { get; set; }

        [Outlet]
        private NSTextField Tab2Box1DestPathEdit { get; set; }

        [Outlet]
        private NSButton Tab2Box1DestPathHelp { get; set; }

        [Outlet]
        private NSTextField Tab2Box1DestPathText { get; set; }

        [Outlet]
        private NSBox Tab2Box2 { get; set; }

        [Outlet]
        private NSBox Tab2Box3 { get; set; }

        [Outlet]
        private NSTextField Tab2Box3EmailEdit { get; set; }

        [Outlet]
        private NSTextField Tab2Box3EmailText { get; set; }

        [Outlet]
        private NSTextField Tab2Box3HostEdit { get; set; }

        [Outlet]
        private NSButton Tab2Box3HostHelp { get; set; }

        [Outlet]
        private NSTextField Tab2Box3HostText { get; set; }

        /// <summary>
        /// NSSecureTextField hides the characters typed into it; Tab2Box4PassEdit and
        /// Tab3Box4EditPassword use the same type.
        /// </summary>
        [Outlet]
        private NSSecureTextField Tab2Box3PassEdit { get; set; }

        [Outlet]
        private NSTextField Tab2Box3PassText { get; set; }

        [Outlet]
        private NSTextField Tab2Box3PortEdit { get; set; }

        [Outlet]
        private NSTextField Tab2Box3PortText { get; set; }

        [Outlet]
        private NSTextField Tab2Box3Server { get; set; }

        [Outlet]
        private NSBox Tab2Box4 { get; set; }

        [Outlet]
        private NSButton Tab2Box4ACheck { get; set; }

        [Outlet]
        private NSButton Tab2Box4AdminCheck { get; set; }

        [Outlet]
        private NSTextField Tab2Box4EmailEdit { get; set; }

        [Outlet]
        private NSTextField Tab2Box4EmailText { get; set; }

        [Outlet]
        private NSSecureTextField Tab2Box4PassEdit { get; set; }

        [Outlet]
        private NSTextField Tab2Box4PassText { get; set; }

        [Outlet]
        private NSButton Tab2Box4PCheck { get; set; }

        [Outlet]
        private NSTextField Tab2Box4ServerEdit { get; set; }

        [Outlet]
        private NSTextField Tab2Box4ServerText { get; set; }

        [Outlet]
        private NSPopUpButton Tab2Combo { get; set; }

        [Outlet]
        private NSPopUpButton Tab2Combo2 { get; set; }

        [Outlet]
        private NSBox Tab2Combo2Label { get; set; }

        [Outlet]
        private NSButton Tab2DefaultFolder { get; set; }

        [Outlet]
        private NSButton Tab2FilterOptionButton { get; set; }

        [Outlet]
        private NSScrollView Tab2LeftPane { get; set; }

        [Outlet]
        private NSOutlineView Tab2OutlineView { get; set; }

        [Outlet]
        private NSButton Tab2PdfCheck1 { get; set; }

        [Outlet]
        private NSButton Tab2PdfCheck2 { get; set; }

        [Outlet]
        private NSTextField Tab2PdfCheck2Label { get; set; }

        [Outlet]
        private NSTextField Tab2PdfCheck3Label { get; set; }

        [Outlet]
        private NSButton Tab2PMailBox { get; set; }

        [Outlet]
        private NSSplitView Tab2SplitView { get; set; }

        [Outlet]
        private NSButton Tab2StartBackup { get; set; }

        [Outlet]
        private NSButton Tab2StopButton { get; set; }

        [Outlet]
        private NSOutlineView Tab2Table { get; set; }

        [Outlet]
        private NSTableColumn Tab2TableColumn1 { get; set; }

        [Outlet]
        private NSProgressIndicator Tab2WaitCursor { get; set; }

        [Outlet]
        private NSTextField Tab2WaitMessage { get; set; }

        [Outlet]
        private NSTextField Tab2WaitMessage2 { get; set; }

        /// <summary>
        /// None of the Tab3 outlets below is read or written by the handlers in this file.
        /// </summary>
        [Outlet]
        private NSTabViewItem Tab3 { get; set; }

        [Outlet]
        private NSButton Tab3AttCheck { get; set; }

        [Outlet]
        private NSButton Tab3AttDocCheck { get; set; }

        [Outlet]
        private NSButton Tab3AttExtCheck { get; set; }

        [Outlet]
        private NSButton Tab3AttExtHelp { get; set; }

        [Outlet]
        private NSButton Tab3AttPdfCheck { get; set; }

        [Outlet]
        private NSButton Tab3AttSaveCheck { get; set; }

        [Outlet]
        private NSButton Tab3AttSizeCheck { get; set; }

        [Outlet]
        private NSTextField Tab3AttSizeEdit { get; set; }

        [Outlet]
        private NSTextField Tab3AttSizeLabel { get; set; }

        [Outlet]
        private NSButton Tab3AttUserDefinedExtCheck { get; set; }

        [Outlet]
        private NSTextField Tab3AttUserDefinedExtCheckEdit { get; set; }

        [Outlet]
        private NSButton Tab3AttXlsCheck { get; set; }

        [Outlet]
        private NSBox Tab3Box1 { get; set; }

        [Outlet]
        private NSBox Tab3Box2 { get; set; }

        [Outlet]
        private NSButton Tab3Box2DestBrowseButton { get; set; }

        [Outlet]
        private NSTextField Tab3Box2DestEdit { get; set; }

        [Outlet]
        private NSTextField Tab3Box2DestText { get; set; }

        [Outlet]
        private NSButton Tab3Box2THelp { get; set; }

        [Outlet]
        private NSBox Tab3Box3 { get; set; }

        [Outlet]
        private NSPopUpButton Tab3Box3C2 { get; set; }

        [Outlet]
        private NSTextField Tab3Box3Text { get; set; }

        [Outlet]
        private NSBox Tab3Box4 { get; set; }

        [Outlet]
        private NSTextField Tab3Box4EditEmail { get; set; }

        [Outlet]
        private NSTextField Tab3Box4EditHost { get; set; }

        [Outlet]
        private NSSecureTextField Tab3Box4EditPassword { get; set; }

        [Outlet]
        private NSTextField Tab3Box4EditPort { get; set; }

        [Outlet]
        private NSTextField Tab3Box4TeaxPass { get; set; }

        [Outlet]
        private NSTextField Tab3Box4Text { get; set; }

        [Outlet]
        private NSTextField Tab3Box4TextEmail { get; set; }

        [Outlet]
        private NSTextField Tab3Box4TextHost { get; set; }

        [Outlet]
        private NSTextField Tab3Box4TextPort { get; set; }

        [Outlet]
        private NSButton Tab3Check1 { get; set; }

        [Outlet]
        private NSButton Tab3Check1BccCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1BccHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1BccText { get; set; }

        [Outlet]
        private NSButton Tab3Check1BodyCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1BodyHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1BodyText { get; set; }

        [Outlet]
        private NSButton Tab3Check1CcCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1CcHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1CcText { get; set; }

        [Outlet]
        private NSDatePicker Tab3Check1Date1 { get; set; }

        [Outlet]
        private NSDatePicker Tab3Check1Date2 { get; set; }

        [Outlet]
        private NSButton Tab3Check1DateRangeCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1FromCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1FromHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1FromText { get; set; }

        [Outlet]
        private NSButton Tab3Check1SizeCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1SizeHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1SizeLabel { get; set; }

        [Outlet]
        private NSPopUpButton Tab3Check1SizePopup { get; set; }

        [Outlet]
        private NSTextField Tab3Check1SizeText { get; set; }

        [Outlet]
        private NSButton Tab3Check1SubCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1SubHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1SubText { get; set; }

        [Outlet]
        private NSButton Tab3Check1ToCheck { get; set; }

        [Outlet]
        private NSButton Tab3Check1ToHelp { get; set; }

        [Outlet]
        private NSTextField Tab3Check1ToText { get; set; }

        [Outlet]
        private NSButton Tab3Check2 { get; set; }

        [Outlet]
        private NSButton Tab3Check21 { get; set; }

        [Outlet]
        private NSButton Tab3Check22 { get; set; }

        [Outlet]
        private NSButton Tab3ExtractEmailCheck { get; set; }

        [Outlet]
        private NSButton Tab3ExtractEmailCheck1 { get; set; }

        [Outlet]
        private NSButton Tab3SingleVCF { get; set; }

        [Outlet]
        private NSButton Tab3StartBackup { get; set; }

        /// <summary>
        /// The Tab4 outlets are likewise not touched by the handlers in this file.
        /// </summary>
        [Outlet]
        private NSTabViewItem Tab4 { get; set; }

        [Outlet]
        private NSTextField Tab4FileCount { get; set; }

        [Outlet]
        private NSTextField Tab4FileCountStatusText { get; set; }

        [Outlet]
        private NSTextField Tab4FolderCountStatusText { get; set; }

        [Outlet]
        private NSTextField Tab4ItemCountStatusText { get; set; }

        [Outlet]
        private NSProgressIndicator Tab4ProgressBar { get; set; }

        [Outlet]
        private NSTextField Tab4StatusText { get; set; }

        [Outlet]
        private NSTextField Tab4StatusText2 { get; set; }

        [Outlet]
        private NSTextField Tab4StatusText3 { get; set; }

        [Outlet]
        private NSTableView Tab4Table { get; set; }

        [Outlet]
        private NSTableColumn Tab4TableColumn1 { get; set; }

        [Outlet]
        private NSTableColumn Tab4TableColumn2 { get; set; }

        [Outlet]
        private NSTableColumn Tab4TableColumn3 { get; set; }

        [Outlet]
        private NSTableColumn Tab4TableColumn4 { get; set; }

        [Outlet]
        private NSObject TabNew { get; set; }

        [Outlet]
        private NSTabView TabObj { get; set; }

        [Outlet]
        private NSTabView TabView { get; set; }

        /// <summary>
        /// The selector string must match the action wired in Interface Builder; its trailing colon
        /// means the method takes one sender argument.
        /// </summary>
        [Action("AdminCsvClick:")] 
        void AdminCsvClick(NSObject sender) 
        {
            // The catch handles only NullReferenceException; other exception types pass out of
            // this handler.
            try
            {
                // iAdminCSVButtonClickFlag is a re-entry guard: 1 means a click is being handled,
                // 0 means free. A second click while it is 1 only gets an info alert.
                if (iAdminCSVButtonClickFlag == 1)
                {
                    new NSAlert()
                    {
                        // The alert uses the informational style with the system info icon.
                        // RunModal blocks until it is dismissed, and the early return then leaves
                        // the flag and the running work untouched.
                        AlertStyle = NSAlertStyle.Informational,
                        InformativeText = "User enumeration from csv is already in progress...",
                        Icon = NSImage.ImageNamed(NSImageName.Info),
                        MessageText = "Info"
                    }.RunModal();
                    return;
                }
                // The flag is set before the panel opens. Each return path below, and the
                // NullReferenceException catch, clear it again.
                iAdminCSVButtonClickFlag = 1;
                // This stays empty unless the panel returns a URL.
                var selectedUrl = "";
                var openPanel = NSOpenPanel.OpenPanel;
                openPanel.CanChooseFiles = true;
                openPanel.AllowsMultipleSelection = false;
                openPanel.CanChooseDirectories = false;
                // Only files with the csv extension can be chosen, and at most one of them.
                openPanel.AllowedFileTypes = new string[] { "csv" };
                // RunModal blocks until the panel closes. 1 is the OK response; anything else,
                // such as Cancel, goes to the else branch, which only clears the guard.
                nint clicked = openPanel.RunModal();
                if (clicked == 1)
                {
                    // Before parsing, Tab2Combo and the destination path controls are disabled and
                    // the stop button is made usable, so the target cannot be changed while users
                    // are being read.
                    Tab2WaitCursor.StartAnimation(this);
                    Tab2WaitMessage2.StringValue = "Analysing users. Please wait...";
                    Tab2Combo.Enabled = false;
                    DestPathField.Enabled = false;
                    Tab2Box1DestPathBrowseBT.Enabled = false;
                    Tab2Box1DestPathText.Enabled = false;
                   
                    Tab2StopButton.Enabled = true;
                    Tab2StopButton.Hidden = false;
                    // With multiple selection off there is at most one URL; the loop keeps the
                    // path of the last one.
                    foreach (var url in openPanel.Urls)
                    {
                        selectedUrl = url.Path;
                    }
                    // readCSV reports failure by returning false. The user list checked next is
                    // read from the same exporter object.
                    if (!Constants.exporter.readCSV(selectedUrl))
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Informational,
                            InformativeText = "Error in loading csv file.",
                            Icon = NSImage.ImageNamed(NSImageName.Info),
                            MessageText = "Error"
                        }.RunModal();
                        // Both flags are cleared. The UI refresh is queued with
                        // BeginInvokeOnMainThread rather than run inline, so it runs after this
                        // handler returns.
                        iAdminCSVButtonClickFlag = 0;
                        iAdminCSVButtonClickFlagG = 0;
                        BeginInvokeOnMainThread(() => {
                            Tab2UIStatusUpdatePostOLMScan();
                        });
                        return;
                    }
                    // For example, a CSV that loads but yields 0 users takes the else branch and
                    // gets its own alert, while 1 or more users start the worker.
                    if (Constants.exporter.OfficeAdminUserList.Count > 0)
                    {
                        // BackgroundWorker runs AdminCSVThread on a thread-pool thread, so
                        // RunWorkerAsync returns at once. No RunWorkerCompleted or progress
                        // handler is attached here.
                        BackgroundWorker ab = new BackgroundWorker();
                        ab.DoWork += AdminCSVThread;
                        ab.RunWorkerAsync();
                    }
                    else
                    {
                        new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Informational,
                            InformativeText = "Error in fetching users from csv file.",
                            Icon = NSImage.ImageNamed(NSImageName.Info),
                            MessageText = "Error"
                        }.RunModal();
                        iAdminCSVButtonClickFlag = 0;
                        iAdminCSVButtonClickFlagG = 0;
                        BeginInvokeOnMainThread(() => {
                            Tab2UIStatusUpdatePostOLMScan();
                        });
                        return;
                    }
                    // Clearing the flag here means it guards only the span of this handler, not
                    // the worker's run. iAdminCSVButtonClickFlagG is left as it is on this path.
                    iAdminCSVButtonClickFlag = 0;
                }
                else
                {
                    // Cancel path: the controls were not touched, so only the guard needs
                    // resetting.
                    iAdminCSVButtonClickFlag = 0;
                }
            }
            catch (NullReferenceException ane)
            {
                // The exception is formatted through the TWELVE template and tagged VC.ACC.01 so
                // the log entry can be traced to this handler. Unlike the other failure paths, no
                // alert or UI reset happens here.
                string errorStr = String.Format(ConstantsDll.TWELVE, ane);
                LogDll.WriteErrorLog(" " + errorStr + " in VC.ACC.01");
                iAdminCSVButtonClickFlag = 0;
            }
        }

        [Action("AdminCSVHelpClick:")] 
        void AdminCSVHelpClick(NSObject sender)
        {
            try
            {
                // NSWorkspace opens ADMIN_CSV_HELP. A failure is only
                // logged, and the user sees no alert.
                NSWorkspace.SharedWorkspace.OpenFile(ConstantsDll.ADMIN_CSV_HELP);
            }
            catch (Exception ae)
            {
                // The tag VC.ACHC.001 marks this handler's entries in the error log.
                String aeErrorStr = String.Format(ConstantsDll.TWELVE, ae);
                LogDll.WriteErrorLog(" " + aeErrorStr + " in VC.ACHC.001");

            }
        }

        [Action("AuthComboClick:")] 
        void AuthComboClick(NSObject sender) 
        {
        }

        [Action("AuthHelpClick:")] 
        void AuthHelpClick(NSObject sender) 
        {
            // RunModal blocks until the user dismisses the alert; its body text comes from
            // ConstantsDll.TAB2_AUTH_HELP_TEXT.
            new NSAlert ()
            {
                AlertStyle = NSAlertStyle.Informational,
                InformativeText = ConstantsDll.TAB2_AUTH_HELP_TEXT,
                MessageText = "Help",
                Icon = NSImage.ImageNamed(NSImageName.Info)
            }.RunModal();
        }

        [Action("AuthResetClick:")] 
        void AuthResetClick(NSObject sender) 
        {
            // Re-enables DestPopupAuth and AuthCombo; the values selected in them are left as they
            // were.
            DestPopupAuth.Enabled = true;
            AuthCombo.Enabled = true;
        }

        [Action ("BrowseButtonClick:")]
        void BrowseButtonClick (NSObject sender)
        {
            try
            {
                // This is a folder picker: files cannot be chosen, and only one directory can be
                // selected.
                var openPanel = NSOpenPanel.OpenPanel;
                openPanel.CanChooseFiles = false;
                openPanel.AllowsMultipleSelection = false;
                openPanel.CanChooseDirectories = true;
                // Only the OK response (1) changes anything. Cancel keeps the earlier destination
                // in both DestPathField and strDestFilePathTab3.
                nint clicked = openPanel.RunModal();
                if (clicked == 1) {
                    string destFilePathTab3 = openPanel.Url.Path;
                    DestPathField.StringValue = destFilePathTab3;

                    // strDestFilePathTab3 holds the same path as DestPathField. Both are set
                    // together here and in the catch, so the two stay in step.
                    strDestFilePathTab3 = destFilePathTab3;
                }
            }
            catch(Exception ex)
            {
                // On any exception the error is logged and shown in a warning alert, and the
                // destination falls back to the user's Desktop folder.
                string exErrorStr = String.Format(ConstantsDll.TWELVE, ex);
                LogDll.WriteErrorLog(" " + exErrorStr + " in BrowseButtonClick func");
                new NSAlert ()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = "Error003: Error occured during destination folder selection. " + exErrorStr + " " + "Desktop has been set as a destination folder.",
                    Icon = NSImage.ImageNamed(NSImageName.Info)
                }.RunModal();
                // Environment.GetFolderPath is called once for the field and once for the stored
                // path, giving the same Desktop path in both.
                DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);

            }
        }

        [Action("ChangeLangCheckClick:")] 
        void ChangeLangCheckClick(NSObject sender) 
        {
            // NSCellStateValue has Off, On and Mixed. Only Off disables the popup, so a Mixed
            // state enables it just like On.
            if (ChangeLangCheck.State == NSCellStateValue.Off)
            {
                ChangeLangPopup.Enabled = false;
            }
            else
            {
                ChangeLangPopup.Enabled = true;
            }
        }
    }
}
