/*
 * Row model for the Tab4 status table: five text columns, each defaulting to an empty string, held
 * in a list whose count is the row count. Tab4TableDelegate picks which column to show by the
 * table column's title.
 */
using System;
using System.Collections.Generic;

using AppKit;
using Foundation;
using CoreGraphics;


namespace MacMBoxExport
{
	public class Tab4Table 
	{
		public string FirstColumn { get; set; }="";
		public string SecondColumn { get; set; }="";
		public  string ThirdColumn { get; set; }="";
		public string ForthColumn { get; set; }="";
		public string FifthColumn { get; set; }="";
	
		public Tab4Table()
		{
		}
		public Tab4Table(string FirstColumn,
		                 string SecondColumn,
		                 string ThirdColumn,
		                 string ForthColumn,
		                 string FifthColumn)
		{
			this.FirstColumn = FirstColumn;
			this.SecondColumn = SecondColumn;
			this.ThirdColumn = ThirdColumn;
			this.ForthColumn = ForthColumn;
			this.FifthColumn = FifthColumn;
		}
	}

	public class Tab4TableDataSource :NSTableViewDataSource 
	{
		
		/// <summary>
		/// Rows are read by index, so row numbers follow list order.
		/// </summary>
		public List<Tab4Table> Tab4TableList = new List<Tab4Table>();
		public Tab4TableDataSource()
		{
		}	
		public override nint GetRowCount(NSTableView tableView)
		{
			return Tab4TableList.Count;
		}
	}
}
