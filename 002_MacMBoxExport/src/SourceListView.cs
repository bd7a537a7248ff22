using System;
using System.Collections.Generic;
using Foundation;
using AppKit;
using CoreGraphics;

namespace MacMBoxExport
{
	/// <summary>
	/// The provider sidebar. Initialize must run before AddItem, because it creates the data
	/// source that holds the items. Every heading is a row, followed by its children once
	/// expanded, so with one heading row 0 is the heading and row N its N-th provider.
	/// </summary>
	[Register("SourceListView")]
	public class SourceListView : NSOutlineView
	{
		public SourceListDataSource Data
		{
			get { return (SourceListDataSource)DataSource; }
		}

		public SourceListView(IntPtr handle) : base(handle)
		{
		}

		public void Initialize()
		{
			DataSource = new SourceListDataSource();
			Delegate = new SourceListDelegate();
		}

		public void AddItem(SourceListItem item)
		{
			Data.Items.Add(item);
		}
	}

	/// <summary>
	/// A heading (created with a title only) or a provider entry (title and image name).
	/// </summary>
	public class SourceListItem : NSObject
	{
		public string Title { get; }
		public string ImageName { get; }
		public List<SourceListItem> Items { get; } = new List<SourceListItem>();

		public SourceListItem(string title)
		{
			Title = title;
		}

		public SourceListItem(string title, string imageName)
		{
			Title = title;
			ImageName = imageName;
		}

		public void AddItem(string title, string imageName)
		{
			Items.Add(new SourceListItem(title, imageName));
		}
	}

	/// <summary>
	/// Outline source over the headings; a null item is the top level.
	/// </summary>
	public class SourceListDataSource : NSOutlineViewDataSource
	{
		public List<SourceListItem> Items { get; } = new List<SourceListItem>();

		List<SourceListItem> ChildrenOf(NSObject item)
		{
			if (item == null)
			{
				return Items;
			}
			return ((SourceListItem)item).Items;
		}

		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			return ChildrenOf(item).Count;
		}

		public override NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			return ChildrenOf(item)[(int)childIndex];
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			return ChildrenOf(item).Count > 0;
		}

		/// <summary>
		/// Counts rows as the expanded sidebar shows them (the window expands all items before
		/// selecting). Returns null for a row outside the list, such as ClickedRow -1.
		/// </summary>
		public SourceListItem ItemForRow(int row)
		{
			if (row < 0)
			{
				return null;
			}
			int index = 0;
			foreach (SourceListItem heading in Items)
			{
				if (index == row)
				{
					return heading;
				}
				index++;
				if (row < index + heading.Items.Count)
				{
					return heading.Items[row - index];
				}
				index += heading.Items.Count;
			}
			return null;
		}
	}

	/// <summary>
	/// Builds each sidebar row: an icon at x 2 (providers only) and the title at x 22.
	/// </summary>
	public class SourceListDelegate : NSOutlineViewDelegate
	{
		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			SourceListItem entry = (SourceListItem)item;
			NSTableCellView CellView = new NSTableCellView();
			CellView.TextField = new NSTextField(new CGRect(22, 0, 400, 16));
			CellView.AddSubview(CellView.TextField);
			CellView.TextField.BackgroundColor = NSColor.Clear;
			CellView.TextField.Bordered = false;
			CellView.TextField.Editable = false;
			CellView.TextField.Selectable = false;
			CellView.TextField.StringValue = entry.Title;
			if (entry.ImageName != null)
			{
				CellView.ImageView = new NSImageView(new CGRect(2, 0, 16, 16));
				CellView.AddSubview(CellView.ImageView);
				CellView.ImageView.Image = NSImage.ImageNamed(entry.ImageName);
			}
			return CellView;
		}
	}
}
