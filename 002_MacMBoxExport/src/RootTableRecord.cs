/*
 * Plain record for one source-to-destination entry. The constructor keeps the caller's usersP list
 * by reference, so later changes to that list show up here. usersF always starts empty, admin
 * defaults to 0, and any exception in the constructor is swallowed.
 */
using System.Collections.Generic;


namespace MacMBoxExport
{
	public class RootTableRecord
	{
		public string uid;
		public string source;
		public string sEmail;
		public string dest;
		public string dEmail;
		public string ip;
		public List<string> users = new List<string> { };
		public List<string> usersF = new List<string> { };
		public int admin;
		public RootTableRecord(string uidP, string sourceP, string sEmailP, string destP, string dEmailP, string ipP, List<string> usersP, int adminP = 0)
		{
			try
			{
				uid = uidP;
				source = sourceP;
				sEmail = sEmailP;
				dest = destP;
				dEmail = dEmailP;
				ip = ipP;
				users.Clear();
				users = usersP;
				usersF.Clear();
				admin = adminP;
			}
			catch
			{

			}
		}
	}
}
