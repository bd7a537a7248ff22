/*
 * Renders each Node as a cell with a tri-state checkbox, an icon and a name, and turns checkbox
 * clicks into Node.State changes. GetNodeObjState maps the states as 1 off, 2 on and 3 mixed. On a
 * click the handler computes the new state, ShowAllNodes copies it down through the leaf children,
 * and ReloadData redraws every cell from State. ShowAllParent uses CheckChildCheckBoxState to
 * derive each parent's state upward from its children.
 */
using System;
using System.IO;
using System.Linq;
using AppKit;
using Foundation;
using CoreGraphics;


namespace MacMBoxExport
{
	public class Tab2TableDelegate : NSOutlineViewDelegate
	{
		
		public Tab2TableDelegate()
		{

		}

		public Tab2TableDelegate (Tab2TableDataSource datasource)
		{
		}

		/// <summary>
		/// Walks from node up to the root. Each node gets state when all its children already hold
		/// it, and 3 otherwise; for example, with state 2, children {2,2} give 2 and children {2,1}
		/// give 3. A root whose children are all 1 is then forced to 1.
		/// </summary>
		public void ShowAllParent(Node node, int state)
		{
			try
			{
				if (null == node)
					return;

				if (node != null)
				{
					if (CheckChildCheckBoxState(node, state) == 0)
					{
						node.State = state;
					}
					else
					{
						node.State = 3; // State 3 is mixed
					}
					if (node.Parent == null && node.HasChildren)
					{
						int CheckBoxStatus = 0;
						foreach (Node n in node.leaf)
						{
							if (n.State != 1)
								CheckBoxStatus++;
						}
						if (CheckBoxStatus == 0)
						{
							node.State = 1;
						}

					}

					ShowAllParent(node.Parent, state);
				}
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TD.ShowAllParent");
			}
		}
		/// <summary>
		/// Returns 1 as soon as one leaf child differs from state and 0 otherwise; a node without
		/// children returns 0, so it simply takes state.
		/// </summary>
		public int CheckChildCheckBoxState(Node node, int state)
		{
			try
			{
				int ResultVar = state;
				int ReturnVal = 0;

				if (node.HasChildren != null && node.HasChildren == true)
				{
					foreach (Node n in node.leaf)
					{
						if (ResultVar != n.State)
						{
							ReturnVal = 1;
							break;
						}
					}
				}
				return ReturnVal;
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TD.CheckChildCheckBoxState");
				return 0;
			}
		}
		/// <summary>
		/// Pushes state to every descendant depth-first; the node itself keeps whatever the caller
		/// set.
		/// </summary>
		public void ShowAllNodes(Node node, int state)
		{
			try
			{
				if (node.HasChildren == true)
				{
					foreach (Node n in node.leaf)
					{
						n.State = state;
						ShowAllNodes(n, state);
					}
				}
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TD.ShowAllNodes");
			}
		}
		/// <summary>
		/// Climbs parents until it reaches a node whose Name equals its UserEmail and marks that
		/// node selected; the node or one of its ancestors must match, because Parent is followed
		/// without a null check.
		/// </summary>
		public void SelectParentBatchMode(Node node)
		{
			if (node.Name == node.UserEmail)
			{
				node.State = 2;
				return;
			}
			SelectParentBatchMode(node.Parent);
		}
		public override NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			Node NodeObj;
			NSButton chkbox;
			string ImageName;
			try
			{
				NodeObj = (Node)item;
				// A new cell is built on every call rather than reused, with the checkbox at x=5,
				// the icon at x=22 and the text at x=42.
				NSTableCellView CellView = new NSTableCellView();
				// create the parent cell
				CellView.TextField = new NSTextField(new CGRect(42, 0, 800, 16));
				CellView.AddSubview(CellView.TextField);

				CellView.TextField.BackgroundColor = NSColor.Clear;
				CellView.TextField.Bordered = false;
				CellView.TextField.Editable = false;
				CellView.TextField.Selectable = false;
				CellView.TextField.StringValue = NodeObj.Name;
				CellView.TextField.ToolTip = NodeObj.Name;

				// Add the checkbox
				chkbox = new NSButton(new CGRect(5, 0, 16, 16));
				CellView.AddSubview(chkbox);
				chkbox.SetButtonType(NSButtonType.Switch);
				chkbox.AllowsMixedState = true;
				chkbox.State = GetNodeObjState(NodeObj);
				try
				{ 
					// The handler captures NodeObj. A state of 1 becomes 2, and any other state,
					// including mixed 3, becomes 1; for example, clicking a mixed folder turns off
					// the folder and its whole subtree.
					chkbox.Activated += delegate (object sender, EventArgs e)
					{
						NSButton btn = (NSButton)sender;
						if (NodeObj.Parent == null)
						{
							if (NodeObj.State == 1)
							{
								NodeObj.State = 2;
								if (ConstantsDll.batch_mode == 1)
								{
									SelectParentBatchMode(NodeObj);
								}
							}
							else if (NodeObj.State == 2)
							{
								NodeObj.State = 1;
							}
							else
							{
								NodeObj.State = 1;
							}
						}
						else
						{
							if (NodeObj.State == 1) // Not Selected
							{
								NodeObj.State = 2;

								if (ConstantsDll.batch_mode == 1)
								{
									SelectParentBatchMode(NodeObj);
								}
							}
							else if (NodeObj.State == 2) // Selected
							{
								if (NodeObj.HasChildren)
								{
									NodeObj.State = 1;
								}
								else
								{
									NodeObj.State = 1;
								}
							}
							else
							{
								NodeObj.State = 1;
							}
						}
						// Descendants take the new state, then ReloadData rebuilds the cells so
						// every checkbox reads State again.
						ShowAllNodes(NodeObj, NodeObj.State);
						outlineView.ReloadData();
					};
				}
				catch (Exception ex)
				{
					string str = string.Format("{0} exception caught", ex);
					LogDll.WriteErrorLog(" "+str + " in T2TD.GetView1");
				}

				// Add the image
				CellView.ImageView = new NSImageView(new CGRect(22, 0, 16, 16));
				CellView.AddSubview(CellView.ImageView);
				ImageName = "Folder.png";
				// Only the "Email Folders" and "Email Users" columns get an image; other columns
				// keep an empty image view.
				switch (tableColumn.Title)
				{
					case "Email Folders":
					case "Email Users":
						// Keywords are checked in order against the lower-cased, trimmed name, and
						// the first hit wins: "Inbox Notes" gets Inbox.png because inbox is tested
						// before notes.
						if (NodeObj.Name.ToLower().Trim().Contains("address book") ||
						   NodeObj.Name.ToLower().Trim().Contains("contacts") ||
						   NodeObj.Name.ToLower().Trim().Contains("blacklist") ||
						   NodeObj.Name.ToLower().Trim().Contains("whitelist") || NodeObj.Name.ToLower().Trim().Contains("kontakte") || NodeObj.Name.ToLower().Trim().Contains("adressbuch"))
						{
							ImageName = "Contact.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("calendar") || NodeObj.Name.ToLower().Trim().Contains("kalender"))
						{
							ImageName = "Calender.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("deleted items"))
						{
							ImageName = "Deleted.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("drafts"))
						{
							ImageName = "Draft.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("inbox"))
						{
							ImageName = "Inbox.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("sent items"))
						{
							ImageName = "Sent.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("notes"))
						{
							ImageName = "Notes.png";
						}
						else if (NodeObj.Name.ToLower().Trim().Contains("tasks"))
						{
							ImageName = "Task.png";
						}
						// These checks run after the keyword tests and override them;
						// BatchModeUser is tested last, so it wins over Fid 999.
						if (NodeObj.Fid == 99)
						{
							ImageName = "user.png";
						}
						if (NodeObj.Fid == 999)
						{
							ImageName = "admin.png";
						}
						if (NodeObj.BatchModeUser == 1)
						{
							ImageName = "user.png";
						}
						CellView.ImageView.Image = NSImage.ImageNamed(ImageName);
						CellView.TextField.StringValue = NodeObj.Name;
						break;
				}
				return CellView;
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TD.GetView2");
				return new NSOutlineView();
			}
		}
		/// <summary>
		/// Inverse of GetNodeObjState: On gives 2, Off gives 1, Mixed gives 3, and anything else
		/// gives 1.
		/// </summary>
		int GetCheckboxState(NSButton checkbox)
		{
			try
			{
				switch (checkbox.State)
				{
					case NSCellStateValue.On:
						return 2;
					case NSCellStateValue.Off:
						return 1;
					case NSCellStateValue.Mixed:
						return 3;
					default:
						return 1;
				}
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TD.GetCheckboxState");
				return 1;
			}
		}

		NSCellStateValue GetNodeObjState(Node NodeObj)
		{
			try
			{
				switch (NodeObj.State)
				{
					case 2:
						return NSCellStateValue.On;
					case 1:
						return NSCellStateValue.Off;
					case 3:
						return NSCellStateValue.Mixed;
					default:
						return NSCellStateValue.Off;
				}
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TD.GetNodeObjState");
				return NSCellStateValue.Off;
			}
		}

		/// <summary>
		/// Appends one line to DirInfo.txt on the user's Desktop, creating the file if needed, and
		/// returns false on any exception.
		/// </summary>
		public bool WriteLog(string strMessage)
		{
			try
			{
				string path = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
				FileStream outStream = new FileStream(path + "/DirInfo.txt", FileMode.Append, FileAccess.Write);
				StreamWriter writer = new StreamWriter(outStream);
				writer.WriteLine(strMessage);
				writer.Close();
				outStream.Close();
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}

}
