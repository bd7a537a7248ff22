/*
 * Single-column table model: a list of titled rows whose count is the table's row count, read by
 * row index in Tab1TableDelegate.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;
using CoreGraphics;

namespace MacMBoxExport
{
	public class Tab1Table
	{
		public string Title { get; set; } = "";
		public Tab1Table()
		{
		}
		public Tab1Table(string title)
		{
			Title = title;
		}
	}

	public class Tab1TableDataSource : NSTableViewDataSource
	{
		
		public List<Tab1Table> Tab1TableList = new List<Tab1Table>();
		public Tab1TableDataSource()
		{
		}	
		public override nint GetRowCount(NSTableView tableView)
		{
			return Tab1TableList.Count;
		}
	}
}
