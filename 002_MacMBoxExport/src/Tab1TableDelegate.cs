/*
 * Supplies read-only, tail-truncated text cells for the Tab1 table, reusing views registered under
 * "ProdCell" and filling them from the data source row.
 */
using System;
using AppKit;
using Foundation;
using CoreGraphics;

namespace MacMBoxExport
{
	public class Tab1TableDelegate : NSTableViewDelegate
	{
		const string CellIdentifier = "ProdCell";
		Tab1TableDataSource DataSource;
		public Tab1TableDelegate()
		{
		}
		/// <summary>
		/// The parameterless constructor leaves DataSource null, so GetViewForItem needs this
		/// constructor.
		/// </summary>
		public Tab1TableDelegate(Tab1TableDataSource datasource)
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
			// Other columns get the view back unchanged, so a reused cell keeps whatever text it
			// showed before.
			if (tableColumn.Title == "Files/ Folders")
			{
				view.StringValue = DataSource.Tab1TableList[(int)row].Title;
				view.ToolTip = DataSource.Tab1TableList[(int)row].Title;
			}
			return view;
		}
	}
}
