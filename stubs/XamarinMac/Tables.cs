// Stand-in for Xamarin.Mac's AppKit table and outline views: rows come from the data source, cells from the delegate.
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Foundation;

namespace AppKit
{
	public class NSTableColumn : NSObject
	{
		public string Title { get; set; } = "";
		public string Identifier { get; set; } = "";
	}

	public class NSTableCellView : NSView
	{
		public NSTextField TextField { get; set; }
		public NSImageView ImageView { get; set; }
	}

	public class NSTableViewDataSource : NSObject
	{
		public virtual nint GetRowCount(NSTableView tableView) => 0;
	}

	public class NSTableViewDelegate : NSObject
	{
		public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;
		public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
		public virtual void SelectionDidChange(NSNotification notification) { }
	}

	public class NSOutlineViewDataSource : NSObject
	{
		public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;
		public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;
		public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;
		public virtual NSObject GetObjectValue(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
	}

	public class NSOutlineViewDelegate : NSObject
	{
		public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
		public virtual bool ShouldSelectItem(NSOutlineView outlineView, NSObject item) => true;
		public virtual void SelectionDidChange(NSNotification notification) { }
	}

	public class NSTableView : NSControl
	{
		internal readonly List<NSTableColumn> Columns = new List<NSTableColumn>();
		// Prototype cell views from the storyboard, by identifier.
		internal readonly Dictionary<string, XElement> Prototypes = new Dictionary<string, XElement>();

		public NSTableView() { }
		protected NSTableView(IntPtr handle) : base(handle) { }

		public NSTableViewDataSource DataSource { get; set; }
		public NSTableViewDelegate Delegate { get; set; }
		public nint SelectedRow { get; internal set; } = -1;
		public nint ClickedRow { get; internal set; } = -1;

		/// <summary>
		/// With no columns defined, this stub adds one untitled column and returns it, unlike
		/// AppKit, which returns an empty array for a table without columns.
		/// </summary>
		public NSTableColumn[] TableColumns()
		{
			if (Columns.Count == 0) Columns.Add(new NSTableColumn());
			return Columns.ToArray();
		}
		/// <summary>
		/// Does nothing in this stub, while AppKit reloads rows and cells from the data source;
		/// here rows and cell views are read from the data source and delegate each time they are
		/// asked for.
		/// </summary>
		public virtual void ReloadData() { }
		public void ScrollRowToVisible(nint row) { }
		public NSView MakeView(string identifier, NSObject owner) =>
			identifier != null && Prototypes.TryGetValue(identifier, out var e) ? Storyboard.MakeCellView(e) : null;

		/// <summary>
		/// The byExtendingSelection argument is ignored, so the selection is always a single row,
		/// whereas AppKit adds the row to the existing selection when it is true.
		/// </summary>
		public void SelectRow(nint row, bool byExtendingSelection)
		{
			if (row < 0 || row >= RowCount) return;
			SelectedRow = row;
			NotifySelection();
		}

		internal virtual nint RowCount => DataSource?.GetRowCount(this) ?? 0;
		internal virtual bool ShouldSelect(nint row) => Delegate == null || Delegate.ShouldSelectRow(this, row);
		internal virtual void NotifySelection() => Delegate?.SelectionDidChange(new NSNotification("NSTableViewSelectionDidChangeNotification", this));
		internal virtual NSView CellView(NSTableColumn column, nint row) => Delegate?.GetViewForItem(this, column, row);
		internal virtual int Level(nint row) => 0;
		internal virtual string CellText(NSTableColumn column, nint row) => Text(CellView(column, row));

		internal static string Text(NSObject view)
		{
			switch (view)
			{
				case NSTableCellView c:
					var box = c.Subviews.Find(v => v is NSButton) as NSButton;
					var mark = box == null ? "" : box.State == NSCellStateValue.On ? "[x] " : box.State == NSCellStateValue.Mixed ? "[-] " : "[ ] ";
					return mark + (c.TextField?.StringValue ?? "");
				case NSControl ctl: return ctl.StringValue;
				case null: return "";
				default: return view.ToString();
			}
		}
	}

	public class NSOutlineView : NSTableView
	{
		readonly HashSet<NSObject> expanded = new HashSet<NSObject>();
		readonly List<(NSObject item, int level)> rows = new List<(NSObject, int)>();

		public NSOutlineView() { }
		protected NSOutlineView(IntPtr handle) : base(handle) { }

		public new NSOutlineViewDataSource DataSource { get; set; }
		public new NSOutlineViewDelegate Delegate { get; set; }

		public void ExpandItem(NSObject item, bool expandChildren)
		{
			if (DataSource == null) return;
			if (item != null)
			{
				if (!DataSource.ItemExpandable(this, item)) return;
				expanded.Add(item);
				if (!expandChildren) return;
			}
			var n = DataSource.GetChildrenCount(this, item);
			for (nint i = 0; i < n; i++)
			{
				var child = DataSource.GetChild(this, i, item);
				if (item == null) ExpandItem(child, expandChildren);
				else if (child != null) ExpandItem(child, true);
			}
		}

		public NSObject ItemAtRow(nint row) { Walk(); return row >= 0 && row < rows.Count ? rows[(int)row].item : null; }

		// The visible rows: the top level, and the children of every expanded item.
		void Walk()
		{
			rows.Clear();
			if (DataSource != null) Add(null, 0);
		}
		void Add(NSObject parent, int level)
		{
			var n = DataSource.GetChildrenCount(this, parent);
			for (nint i = 0; i < n; i++)
			{
				var child = DataSource.GetChild(this, i, parent);
				rows.Add((child, level));
				if (child != null && expanded.Contains(child) && DataSource.ItemExpandable(this, child)) Add(child, level + 1);
			}
		}

		internal override nint RowCount { get { Walk(); return rows.Count; } }
		internal override bool ShouldSelect(nint row) => Delegate == null || Delegate.ShouldSelectItem(this, ItemAtRow(row));
		internal override void NotifySelection() => Delegate?.SelectionDidChange(new NSNotification("NSOutlineViewSelectionDidChangeNotification", this));
		internal override NSView CellView(NSTableColumn column, nint row) => Delegate?.GetView(this, column, ItemAtRow(row));
		internal override int Level(nint row) { Walk(); return rows[(int)row].level; }
		internal override string CellText(NSTableColumn column, nint row) =>
			Delegate != null ? Text(CellView(column, row)) : Text(DataSource?.GetObjectValue(this, column, ItemAtRow(row)));
	}
}
