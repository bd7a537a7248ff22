// Stand-in for Xamarin.Mac's AppKit view controllers, windows and storyboard segues (presentation is a stack of current controllers).
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSWindowButton : ulong { CloseButton = 0, ZoomButton = 2 }

	public class NSWindow : NSResponder
	{
		readonly Dictionary<NSWindowButton, NSButton> buttons = new Dictionary<NSWindowButton, NSButton>();
		internal NSViewController Controller;

		string title = "";
		// What the user sees of the window's title bar: each new title is printed.
		public string Title
		{
			get { return title; }
			set { if (value != title) { title = value; AppKit.NSApplication.Out.WriteLine("window title: " + value); } }
		}
		public NSButton StandardWindowButton(NSWindowButton b) => buttons.TryGetValue(b, out var x) ? x : buttons[b] = new NSButton();
		public void MakeKeyAndOrderFront(NSObject sender) { }
		// Closing a presented controller's window takes it off screen.
		public void Close() { if (Controller != null) NSApplication.Dismiss(Controller); }
	}

	public class NSStoryboardSegue : NSObject
	{
		public NSStoryboardSegue(string identifier, NSObject sourceController, NSObject destinationController)
		{
			Identifier = identifier;
			SourceController = sourceController;
			DestinationController = destinationController;
		}
		public string Identifier { get; }
		public NSObject SourceController { get; }
		public NSObject DestinationController { get; }
	}

	public class NSViewController : NSResponder
	{
		NSView view;
		internal Storyboard.Scene Scene;
		internal bool Loaded;

		public NSViewController() { }
		protected NSViewController(IntPtr handle) : base(handle) { }

		public NSView View
		{
			// As in AppKit, the first use of View loads the view and runs ViewDidLoad.
			get { if (view == null) { View = new NSView(); if (!Loaded && Scene != null) { Loaded = true; ViewDidLoad(); } } return view; }
			set { view = value; if (view != null) view.window ??= new NSWindow { Controller = this }; }
		}
		public virtual NSObject RepresentedObject { get; set; }
		public CGSize PreferredContentSize { get; set; }
		public NSViewController PresentingViewController { get; internal set; }

		public virtual void ViewDidLoad() { }
		public virtual void ViewWillAppear() { }
		public virtual void ViewDidAppear() { }
		public virtual void ViewWillDisappear() { }
		public virtual void ViewDidDisappear() { }
		public virtual void PrepareForSegue(NSStoryboardSegue segue, NSObject sender) { }

		public void DismissViewController(NSViewController viewController) => NSApplication.Dismiss(viewController);
	}
}
