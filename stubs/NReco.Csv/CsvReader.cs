// Stand-in for NReco.Csv's CsvReader (not served here): one row per Read(), parsed by CsvHelper's
// reader (no header row, empty lines kept as rows).
using System.IO;

namespace NReco.Csv
{
    public class CsvReader
    {
        private readonly CsvHelper.CsvReader reader;

        public CsvReader(TextReader rdr, string delimiter)
        {
            reader = CsvHelper.CsvReader.Create(rdr, new CsvHelper.CsvReaderOptions { Separator = delimiter[0], HasHeader = false, SkipEmptyLines = false });
        }

        public string this[int idx]
        {
            get { return reader.GetString(idx); }
        }

        public bool Read()
        {
            return reader.Read();
        }
    }
}
