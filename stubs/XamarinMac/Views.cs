// Stand-in for Xamarin.Mac's AppKit views and controls: headless, with plain state (no drawing, no layout).
using System;
using System.Collections.Generic;
using System.Globalization;
using CoreGraphics;
using Foundation;

namespace AppKit
{
	public enum NSCellStateValue : long { Mixed = -1, Off = 0, On = 1 }
	public enum NSButtonType : ulong { Switch = 3 }
	public enum NSLineBreakMode : ulong { TruncatingTail = 4 }
	public enum NSRectEdge : ulong { MinYEdge = 1 }

	public class NSResponder : NSObject
	{
		public NSResponder() { }
		protected NSResponder(IntPtr handle) : base(handle) { }
		public virtual bool BecomeFirstResponder() => true;
	}

	public class NSAppearance : NSObject
	{
		internal NSAppearance(string name) { Name = name; }
		public string Name { get; }
	}

	public class NSView : NSResponder
	{
		internal readonly List<NSView> Subviews = new List<NSView>();
		internal NSWindow window;
		// The enclosing outlet object from the storyboard (an NSView or an NSTabViewItem), for "is it on screen".
		internal NSObject Container;

		public NSView() { }
		public NSView(CGRect frameRect) { Frame = frameRect; }
		protected NSView(IntPtr handle) : base(handle) { }

		public virtual bool Hidden { get; set; }
		public CGRect Frame { get; set; }
		public string ToolTip { get; set; }
		public string Identifier { get; set; }
		public NSWindow Window => window ?? (Container as NSView)?.Window;
		/// <summary>
		/// Always gives the light Aqua appearance in this stub, whereas AppKit gives the appearance
		/// actually in effect for the view, which can be a dark one.
		/// </summary>
		public NSAppearance GetEffectiveAppearance() => new NSAppearance("NSAppearanceNameAqua");
		/// <summary>
		/// The view is not taken out of any earlier parent's Subviews list, unlike AppKit, which
		/// removes a view from its current superview before adding it to the new one.
		/// </summary>
		public void AddSubview(NSView aView) { Subviews.Add(aView); aView.Container = this; }
		public void LayoutSubtreeIfNeeded() { }
	}

	public class NSControl : NSView
	{
		string stringValue = "";
		internal string ActionSelector;
		internal NSViewController Owner;
		internal System.Xml.Linq.XElement Segue;

		public NSControl() { }
		public NSControl(CGRect frameRect) : base(frameRect) { }
		protected NSControl(IntPtr handle) : base(handle) { }

		public virtual string StringValue { get => stringValue; set => stringValue = value ?? ""; }
		public double DoubleValue
		{
			get { double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var d); return d; }
			set => StringValue = value.ToString(CultureInfo.InvariantCulture);
		}
		public bool Enabled { get; set; } = true;
		/// <summary>
		/// Leaves Frame unchanged in this stub, whereas AppKit resizes the control to fit its
		/// content.
		/// </summary>
		public void SizeToFit() { }
		public event EventHandler Activated;
		internal void RaiseActivated() => Activated?.Invoke(this, EventArgs.Empty);
	}

	public class NSCell : NSObject
	{
		string title = "";
		public virtual string Title { get => title; set => title = value ?? ""; }
		public NSLineBreakMode LineBreakMode { get; set; }
	}

	public class NSButtonCell : NSCell
	{
		readonly NSButton button;
		public NSButtonCell() { }
		internal NSButtonCell(NSButton owner) { button = owner; }
		public override string Title
		{
			get => button != null ? button.Title : base.Title;
			set { if (button != null) button.Title = value; else base.Title = value; }
		}
		public NSAttributedString AttributedTitle { get => new NSAttributedString(Title); set => Title = value?.Value; }
		public NSColor BackgroundColor { get; set; }
	}

	public class NSPopUpButtonCell : NSButtonCell { }

	public class NSTextFieldCell : NSCell
	{
		readonly NSTextField owner;
		public NSTextFieldCell() { }
		internal NSTextFieldCell(NSTextField field) { owner = field; }
		public override string Title
		{
			get => owner != null ? owner.StringValue : base.Title;
			set { if (owner != null) owner.StringValue = value; else base.Title = value; }
		}
	}

	public class NSButton : NSControl
	{
		string title = "";
		NSButtonCell cell;
		// A check box or radio button: a click changes State before the action runs.
		internal bool Toggles;

		public NSButton() { }
		public NSButton(CGRect frameRect) : base(frameRect) { }
		protected NSButton(IntPtr handle) : base(handle) { }

		public string Title { get => title; set => title = value ?? ""; }
		public NSButtonCell Cell => cell ??= new NSButtonCell(this);
		public NSCellStateValue State { get; set; }
		public bool Bordered { get; set; } = true;
		public bool AllowsMixedState { get; set; }
		public void SetButtonType(NSButtonType aType) { Toggles = aType == NSButtonType.Switch; }
	}

	public class NSTextField : NSControl
	{
		NSTextFieldCell cell;
		public NSTextField() { }
		public NSTextField(CGRect frameRect) : base(frameRect) { }
		protected NSTextField(IntPtr handle) : base(handle) { }

		public NSTextFieldCell Cell => cell ??= new NSTextFieldCell(this);
		public NSColor TextColor { get; set; }
		public NSColor BackgroundColor { get; set; }
		public bool Bordered { get; set; }
		public bool Editable { get; set; } = true;
		public bool Selectable { get; set; } = true;
	}

	public class NSSecureTextField : NSTextField { }

	public class NSComboBox : NSTextField
	{
		internal readonly List<NSObject> Items = new List<NSObject>();
		public nint Count => Items.Count;
		public nint SelectedIndex { get; private set; } = -1;
		public void Add(NSObject @object) => Items.Add(@object);
		public NSObject GetItemObject(nint index) => Items[(int)index];
		public void RemoveAll() { Items.Clear(); SelectedIndex = -1; }
		public void SelectItem(nint itemIndex)
		{
			if (itemIndex < -1 || itemIndex >= Items.Count) throw new ArgumentOutOfRangeException(nameof(itemIndex));
			SelectedIndex = itemIndex;
			if (itemIndex >= 0) StringValue = Items[(int)itemIndex].ToString();
		}
	}

	public class NSMenuItem : NSObject
	{
		public NSMenuItem(string title) { Title = title; }
		public string Title { get; set; }
	}

	public class NSPopUpButton : NSButton
	{
		internal readonly List<NSMenuItem> Items = new List<NSMenuItem>();
		public NSPopUpButton() { }
		protected NSPopUpButton(IntPtr handle) : base(handle) { }

		public nint IndexOfSelectedItem { get; private set; } = -1;
		public NSMenuItem SelectedItem => IndexOfSelectedItem >= 0 ? Items[(int)IndexOfSelectedItem] : null;
		public NSRectEdge PreferredEdge { get; set; }

		public void AddItems(string[] itemTitles)
		{
			foreach (var t in itemTitles)
			{
				Items.RemoveAll(i => i.Title == t);
				Items.Add(new NSMenuItem(t));
			}
			if (IndexOfSelectedItem < 0 && Items.Count > 0) IndexOfSelectedItem = 0;
		}
		public void RemoveAllItems() { Items.Clear(); IndexOfSelectedItem = -1; }
		public void SelectItem(nint index)
		{
			if (index < -1 || index >= Items.Count) throw new ArgumentOutOfRangeException(nameof(index));
			IndexOfSelectedItem = index;
		}
		public void SelectItem(string title) => IndexOfSelectedItem = Items.FindIndex(i => i.Title == title);
	}

	public class NSImageView : NSControl
	{
		public NSImageView() { }
		public NSImageView(CGRect frameRect) : base(frameRect) { }
		public NSImage Image { get; set; }
	}

	public class NSProgressIndicator : NSView
	{
		internal bool Animating;
		public double DoubleValue { get; set; }
		public void StartAnimation(NSObject sender) => Animating = true;
		public void StopAnimation(NSObject sender) => Animating = false;
	}

	public class NSDatePicker : NSControl { }

	public class NSBox : NSView
	{
		public NSColor FillColor { get; set; }
	}

	public class NSScrollView : NSView { }

	public class NSSplitView : NSView { }

	public class NSTabViewItem : NSObject
	{
		internal NSTabView TabView;
		public string Label { get; set; } = "";
	}

	public class NSTabView : NSView
	{
		internal readonly List<NSTabViewItem> Items_ = new List<NSTabViewItem>();
		internal NSTabViewItem Selected;
		public NSTabViewItem Item(nint index) => Items_[(int)index];
		public NSTabViewItem[] Items => Items_.ToArray();
		public void Select(NSTabViewItem tab)
		{
			if (!Items_.Contains(tab)) throw new ArgumentException("not an item of this tab view", nameof(tab));
			Selected = tab;
		}
		internal void Add(NSTabViewItem tab) { Items_.Add(tab); tab.TabView = this; Selected ??= tab; }
	}
}
