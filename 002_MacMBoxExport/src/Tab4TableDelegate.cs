/*
 * Supplies read-only, tail-truncated text cells for the Tab4 table, reusing views under "ProdCell"
 * and choosing the Tab4Table property by column title.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace MacMBoxExport
{
	public class Tab4TableDelegate : NSTableViewDelegate
	{
		const string CellIdentifier = "ProdCell";
		Tab4TableDataSource DataSource;
		public Tab4TableDelegate()
		{
		}
		public Tab4TableDelegate(Tab4TableDataSource datasource)
		{
			this.DataSource = datasource;
		}

		public override bool ShouldSelectRow(NSTableView tableView, nint row)
		{
			return true;
		}
		public override NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row)
		{
			var view = (NSTextField)tableView.MakeView(CellIdentifier, this);
			if (view == null)
			{
				view = new NSTextField();
				view.Identifier = CellIdentifier;
				view.BackgroundColor = NSColor.Clear;
				view.Bordered = false;
				view.Selectable = false;
				view.Editable = false;
				view.Cell.LineBreakMode = NSLineBreakMode.TruncatingTail;
			}
			// Several titles share a property: "Converted Counts" and "Processed Counts" both show
			// ThirdColumn, and "Failed Counts", "Att Removed" and "Email Extracted" all show
			// ForthColumn. An unlisted title leaves a reused view's earlier text in place.
			switch (tableColumn.Title)
			{
				case "Folders":
					view.StringValue = DataSource.Tab4TableList[(int)row].FirstColumn;
					// Only the Folders column gets a tooltip, so names cut off by truncation can
					// still be read in full.
					view.ToolTip = DataSource.Tab4TableList[(int)row].FirstColumn;
					break;
				case "Total Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].SecondColumn;
					break;
				case "Converted Counts":
				case "Processed Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].ThirdColumn;
					break;
				case "Failed Counts":
					view.StringValue = DataSource.Tab4TableList[(int)row].ForthColumn;
					break;
				case "Status":
					view.StringValue = DataSource.Tab4TableList[(int)row].FifthColumn;
					break;
				case "Att Removed" :
				case "Email Extracted":
					view.StringValue = DataSource.Tab4TableList[(int)row].ForthColumn;
					break;
			}
			return view;
		}
	}
}
