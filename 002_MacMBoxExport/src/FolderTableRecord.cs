/*
 * Plain mutable record holding a folder name, a second name and four integers, all set once by the
 * constructor; uNameP is the second parameter even though it is assigned last.
 */
namespace MacMBoxExport
{
	public class FolderTableRecord
	{
		public string fName;
		public string uName;
		public int uidValidity;
		public int uidNext;
		public int lastEmailReadID;
		public int status;
		public FolderTableRecord(string fNameP,string uNameP, int uidValidityP, int uidNextP, int lastEmailReadIDP, int statusP)
		{
			fName = fNameP;
			uidValidity = uidValidityP;
			uidNext = uidNextP;
			lastEmailReadID = lastEmailReadIDP;
			status = statusP;
			uName = uNameP;

		}
	}
}
