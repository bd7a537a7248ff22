/*
 * Feeds an NSOutlineView from a tree of Node objects with a single visible root. The null item,
 * which is the outline's top level, has exactly one child, tdsNode, and each Node's children come
 * from its NodeList by index. Expandability follows HasChildren, and the displayed value is the
 * node's Name. Every method logs exceptions and returns a fallback (0, false or the root) so the
 * outline keeps drawing.
 */
using System;

using Foundation;
using AppKit;
using CoreGraphics;

namespace MacMBoxExport
{
	public class Tab2TableDataSource : NSOutlineViewDataSource
	{
		
		protected Node tdsNode;
		public Tab2TableDataSource()
		{
		}
		public Tab2TableDataSource(Node tmpNode)
		{
			this.tdsNode = tmpNode;
		}
		public override nint GetChildrenCount(NSOutlineView outlineView, NSObject item)
		{
			try
			{
				if (item == null)
				{
					// The top level always shows exactly one row, the root node.
					return 1;
				}
				Node n = item as Node;
				if (n != null)
				{
					return n.NodeList.Count;
				}
				return 0;
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TDS.GetChildrenCount");
				return 0;
			}
		}

		public override bool ItemExpandable(NSOutlineView outlineView, NSObject item)
		{
			try
			{
				if (item != null)
				{
					Node n = item as Node;
					if (n != null)
					{
						return n.HasChildren;
					}
					return false;
				}
				if (this.tdsNode != null)
				{
					return this.tdsNode.HasChildren;
				}
				return false;

			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TDS.ItemExpandable");
				return false;
			}
		}

		public override NSObject GetObjectValue (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			try
			{
				if (item == null)
				{
					return new NSString(tdsNode.Name);
				}

				Node n = item as Node;
				if (n != null)
				{
					return new NSString(n.Name);
				}
				// An item that is not a Node is displayed as an empty string.
				return new NSString();
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TDS.GetObjectValue");
				return new NSString(tdsNode.Name);
			}
		}

		public override NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item)

		{
			try
			{
				if (item == null)
				{
					return tdsNode;
				}

				return ((item as Node).NodeList[(int)childIndex]);
			}
			catch (Exception ex)
			{
				string str = string.Format("{0} exception caught", ex);
				LogDll.WriteErrorLog(" "+str + " in T2TDS.GetChild");
				// A non-Node item or an out-of-range index falls back to the root node.
				return tdsNode;
			}
		}
	}
}
