namespace MacMBoxExport
{
    /// <summary>The argument a per-folder BackgroundWorker gets: the folder's index.</summary>
    public class ThreadParam
    {
        public string name;
        public int index;
        public int count;

        public ThreadParam(string name, int index, int count)
        {
            this.name = name;
            this.index = index;
            this.count = count;
        }
    }
}
