using System.Collections.Generic;
using Foundation;

namespace MacMBoxExport
{
	/// <summary>
	/// One folder (or user, or group) in the Tab2 folder tree. It is the item object of
	/// Tab2TableDataSource and Tab2TableDelegate, hence an NSObject. State codes: 1 unchecked,
	/// 2 checked, 3 mixed. NodeList and leaf are the same list of children.
	/// </summary>
	public class Node : NSObject
	{
		public int State { get; set; }
		public string Name { get; set; }
		public string FullName { get; set; }
		public string root { get; set; }
		public Node Parent { get; set; }
		public List<Node> NodeList { get; } = new List<Node>();
		// Fid 99 marks a mailbox node, 999 the admin node and 101 the root.
		public long Fid { get; set; }
		public int fileCount { get; set; }
		// ArchFol: 0 normal folder, 1 archive folder, 2 archive group node.
		public int ArchFol { get; }
		public string UpdatedStr { get; }
		public string AdminEmail { get; }
		public string UserEmail { get; }
		// 1 for the user node of a batch-mode account.
		public int BatchModeUser { get; }
		public string FItemID { get; }

		public List<Node> leaf
		{
			get { return NodeList; }
		}

		public bool HasChildren
		{
			get { return NodeList.Count > 0; }
		}

		/// <summary>
		/// parentId and treeFlag are taken for the callers' sake; nothing reads them back.
		/// </summary>
		public Node(string name, string fullName, string rootP, long fid, long parentId, int state, long treeFlag, int fileCountP, int archFol, string updatedStr, string adminEmail, string userEmail, int batchModeUser, string fItemId)
		{
			Name = name;
			FullName = fullName;
			root = rootP;
			Fid = fid;
			State = state;
			fileCount = fileCountP;
			ArchFol = archFol;
			UpdatedStr = updatedStr;
			AdminEmail = adminEmail;
			UserEmail = userEmail;
			BatchModeUser = batchModeUser;
			FItemID = fItemId;
		}
	}

	/// <summary>
	/// Check-state code assigned straight to Node.State.
	/// </summary>
	public static class NodeCheckState
	{
		public const int Checked = 2;
	}

	/// <summary>
	/// Holds the check-state enum that callers cast to int for Node.State.
	/// </summary>
	public class NodeState
	{
		public enum CheckState
		{
			Checked = 2
		}
	}
}
