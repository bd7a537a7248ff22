// Stand-in for NReco.Csv's CsvReader (not served here): reads delimited rows with quoted fields
// (doubled quotes, delimiters and line breaks inside quotes), one row per Read().
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace NReco.Csv
{
    public class CsvReader
    {
        private readonly TextReader reader;
        private readonly string delimiter;
        private readonly List<string> fields = new List<string>();

        public CsvReader(TextReader rdr, string delimiter)
        {
            reader = rdr;
            this.delimiter = string.IsNullOrEmpty(delimiter) ? "," : delimiter;
        }

        public string this[int idx]
        {
            get { return fields[idx]; }
        }

        public bool Read()
        {
            fields.Clear();
            if (reader.Peek() < 0)
            {
                return false;
            }
            var field = new StringBuilder();
            bool quoted = false;
            bool wasQuoted = false;
            while (true)
            {
                int c = reader.Read();
                if (c < 0)
                {
                    break;
                }
                if (quoted)
                {
                    if (c == '"')
                    {
                        if (reader.Peek() == '"')
                        {
                            reader.Read();
                            field.Append('"');
                        }
                        else
                        {
                            quoted = false;
                        }
                    }
                    else
                    {
                        field.Append((char)c);
                    }
                    continue;
                }
                if (c == '"' && field.Length == 0 && !wasQuoted)
                {
                    quoted = true;
                    wasQuoted = true;
                    continue;
                }
                if (c == '\r' || c == '\n')
                {
                    if (c == '\r' && reader.Peek() == '\n')
                    {
                        reader.Read();
                    }
                    break;
                }
                field.Append((char)c);
                if (EndsWithDelimiter(field))
                {
                    field.Length -= delimiter.Length;
                    fields.Add(field.ToString());
                    field.Clear();
                    wasQuoted = false;
                }
            }
            fields.Add(field.ToString());
            return true;
        }

        private bool EndsWithDelimiter(StringBuilder sb)
        {
            if (sb.Length < delimiter.Length)
            {
                return false;
            }
            for (int i = 0; i < delimiter.Length; i++)
            {
                if (sb[sb.Length - delimiter.Length + i] != delimiter[i])
                {
                    return false;
                }
            }
            return true;
        }
    }
}
